/*
 * Drives level setup and rewarded-video handling, and is reached from other scripts through the
 * static Instance. Start reads the saved level index, shows it and starts startlevel, which after
 * a short delay instantiates that level's pizza prefab and fills its tagged points with hurdles,
 * smileys and a freeze object. Ad buttons set Checkskiplevel, then play a Chartboost rewarded
 * video if one is cached and otherwise a Unity Ads one. Both completion paths branch on flags
 * shared with Spawner, UI_Manager and ShopControlScript to continue the run, grant cash or skip
 * the level, clearing each flag they act on.
 */
#region
using System;
using System.Collections;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#endregion

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// When set, Start erases every PlayerPrefs key, so the first-launch check that follows sets
    /// the saved level back to 0.
    /// </summary>
    public bool deletePrefs;

    /// <summary>
    /// When set, Start stores LoadLevelNumber as the saved level before reading it back, so later
    /// reads of "level" see it too.
    /// </summary>
    public bool IsLoadlevel;

    public int LoadLevelNumber;

    /// <summary>
    /// Assigned only by the first GameManager whose Start runs; the ad handlers go through it
    /// rather than this.
    /// </summary>
    public static GameManager Instance;
    /// <summary>
    /// PizzaPreb holds the current level's instantiated pizza; hurdles, smileys and the freeze
    /// clone are parented to it, and a level skip destroys it.
    /// </summary>
    [HideInInspector] public GameObject PizzaPreb, InstantiatedObj;
    /// <summary>
    /// Per-level settings indexed by levelCounter, so the saved level must stay below this array's
    /// length.
    /// </summary>
    public Level[] levelNumber;
    /// <summary>
    /// Zero-based index of the current level; the on-screen number is one higher, so index 0 shows
    /// "1".
    /// </summary>
    [HideInInspector] public int levelCounter;

    public Text leveltext;

    public GameObject GameOver_UI;

    public GameObject Smilyface;

    public GameObject rewardedvideopanal;

    public GameObject videoOnnextlevel;

    public GameObject CollectSlicesAnimation;

    public GameObject DestructSlicesAnimation;

    [HideInInspector] public int SmileyCounter;

    /// <summary>
    /// Refilled by startlevel from tagged scene objects each time a level is built.
    /// </summary>
    [HideInInspector] public GameObject[] hurdlePoints;
    [HideInInspector] public GameObject[] ObjPoints;
    [HideInInspector] public GameObject[] projectileobj;
    public ParticleSystem startParticle;
    public GameObject freezeobj, IceCircle;

    /// <summary>
    /// True while a video is meant to skip the level rather than continue or pay cash; Skiplevel
    /// sets it, WatchVideo and a completed skip clear it.
    /// </summary>
    [HideInInspector] public bool Checkskiplevel;

    public Text timecounter;

    private void Awake()
    {
    }

    // Use this for initialization
    private void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Runs before the first-launch check, so a wiped save is treated as a first launch.
        if (deletePrefs) {
            PlayerPrefs.DeleteAll();
        }

        if (!PlayerPrefs.HasKey("level"))
        {
            PlayerPrefs.SetInt("level", 0);
            //This is first Launch of Game
        }
        if (IsLoadlevel == true) {
            PlayerPrefs.SetInt ("level", LoadLevelNumber);
            levelCounter = PlayerPrefs.GetInt ("level");

        } else {
            levelCounter = PlayerPrefs.GetInt ("level");
        }

        leveltext.text = (levelCounter + 1).ToString ();

        SmileyCounter = 0;

        CollectSlicesAnimation.SetActive(true);
        // startlevel builds the level only after its delay, so the pizza appears 0.7 seconds after
        // Start.
        StartCoroutine(startlevel());
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        // The handler is removed again in OnDisable.
        Chartboost.didCompleteRewardedVideo += Chartboost_didCompleteRewardedVideo;
        // Caching ahead lets WatchVideo and Skiplevel find a ready Chartboost video through
        // hasRewardedVideo.
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Rebuilds the level at the current levelCounter whatever index is passed, since the argument
    /// is overwritten before use.
    /// </summary>
    public void SpawnRotator(int index)
    {
        startParticle.Play();
        index = levelCounter;
        SmileyCounter = 0;
        leveltext.text = (levelCounter + 1).ToString ();
        leveltext.GetComponent<Animator>().SetBool("level", true);
        CollectSlicesAnimation.SetActive(true);
        StartCoroutine(startlevel());
    }

    public void watchvideopanal()
    {
        UI_Manager.instance.PlusSign.SetActive(false);
        rewardedvideopanal.SetActive(true);
        // Stops the rotator animation while the panel is shown; an object tagged Rotator must
        // exist for this lookup.
        GameObject.FindGameObjectWithTag("Rotator").GetComponent<Animator>().SetBool("Rotator", false);
    }

    /// <summary>
    /// Requests a video meant to continue the run or pay cash; clearing Checkskiplevel keeps the
    /// completion handlers out of the skip branch.
    /// </summary>
    public void WatchVideo()
    {
        Checkskiplevel = false;
        UI_Manager.instance.PlusSign.SetActive(false);
        // Chartboost is tried first, and Unity Ads is the fallback when nothing is cached.
        if (Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            Chartboost.showRewardedVideo(CBLocation.Default);
        }
        else
        {
            ShowRewardedAd();
        }
    }

    public void CrossWatchVideo()
    {
        rewardedvideopanal.SetActive(false);
    }

    public void CrossVideoSkiplevel()
    {
        videoOnnextlevel.SetActive(false);
    }

    /// <summary>
    /// Same ad choice as WatchVideo, but the raised flag makes a finished video move on to the next
    /// level.
    /// </summary>
    public void Skiplevel()
    {
        Checkskiplevel = true;
        if (Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            Chartboost.showRewardedVideo(CBLocation.Default);
        }
        else
        {
            ShowRewardedAd();
        }
    }


    /// <summary>
    /// Places one freezeobj copy at the first object tagged freezepoint and parents it to
    /// PizzaPreb, so it moves and is destroyed with the pizza; with no such point nothing is
    /// spawned.
    /// </summary>
    private void freeze()
    {
        GameObject freezepoint = GameObject.FindGameObjectWithTag("freezepoint");


        if (freezepoint != null)
        {
            GameObject freezeClone = Instantiate(freezeobj, freezepoint.transform.position, freezepoint.transform.rotation);

            freezeClone.transform.SetParent(PizzaPreb.transform);
        }

    }


    //Try Again Button
    public void TryAgainBtn()
    {
        UI_Manager.instance.gameover_text.text = "";
        Spawner.instance.CallOnce = true;
        Spawner.instance.GameOver = false;
        UI_Manager.instance.ShopBtn.SetActive (true);
        UI_Manager.instance.PlusSign.SetActive(true);
        GameOver_UI.SetActive(false);
        Smilyface.SetActive(false);
        GameObject.FindGameObjectWithTag("Spawner").GetComponent<Animator>().SetBool("start", true);
        Instance.leveltext.GetComponent<Animator>().SetBool("level", true);
        Spawner.instance.textImage.GetComponent<Animator>().SetBool("start", true);
        Spawner.instance.GameOverSoundPrefab.SetActive(true);
        UI_Manager.instance.FireBtn.SetActive(true);
        UI_Manager.instance.ShopBtn.GetComponent<Animator>().SetBool("Shopbtn", true);
        UI_Manager.instance.menu.GetComponent<Animator>().SetBool("Menu", true);



        // Resumes the current level without rebuilding the pizza. On knife-throw levels the saved
        // AgainAdd_knifeCounter is added back, e.g. 0 left plus 3 gives 3, then zeroed so a second
        // retry adds nothing; other levels restart from the full No_of_throwKnife.
        if (levelNumber[levelCounter].checkKnifethrowlevel)
        {
            Spawner.instance.throwsLeft = Spawner.instance.throwsLeft + Spawner.instance.AgainAdd_knifeCounter;
            Spawner.instance.checkCol_projectile = false;
            Spawner.instance.AgainAdd_knifeCounter = 0;
        }
        else
        {
            Spawner.instance.checkhit = false;
            Spawner.instance.throwsLeft = levelNumber[levelCounter].No_of_throwKnife;
        }

        Spawner.instance.throwleftText.text = Spawner.instance.throwsLeft.ToString();
        ShopControlScript.instance.WatchVideoPanel.SetActive(false);
    }

    /// <summary>
    /// Builds the level at levelCounter after a 0.7-second wait during which the collect animation
    /// stays visible.
    /// </summary>
    public IEnumerator startlevel()
    {
        yield return new WaitForSeconds(0.7f);

        CollectSlicesAnimation.SetActive(false);
        DestructSlicesAnimation.SetActive(false);
        // Knife-throw levels place only hurdles and set hitCounter to the knife count; other
        // levels also place smileys.
        if (levelNumber[levelCounter].checkKnifethrowlevel)
        {
            Spawner.instance.throwsLeft = levelNumber[levelCounter].No_of_throwKnife;

            Spawner.instance.hitCounter = levelNumber[levelCounter].No_of_throwKnife;//Hit Counter as total No of Knives

            if (levelNumber[levelCounter].checkPizzaSlicelevel)
            {
                // The prefab variant is picked by the saved "Pizza" index, which
                // PlayerPrefs.GetInt returns as 0 when the key is absent; the level's array must
                // have an entry at that index.
                PizzaPreb = Instantiate(levelNumber[levelCounter].pizzaSlice[PlayerPrefs.GetInt("Pizza")]);
                // Searched after instantiating so points carried by the new pizza are included;
                // No_of_hurdle must not exceed the number found, or the loop indexes past the
                // array.
                hurdlePoints = GameObject.FindGameObjectsWithTag("HurdlePoint");
                for (int i = 0; i < levelNumber[levelCounter].No_of_hurdle; i++)
                {
                    GameObject go = Instantiate(levelNumber[levelCounter].hurdleObj, hurdlePoints[i].transform.position, hurdlePoints[i].transform.rotation);
                    go.transform.SetParent(PizzaPreb.transform);
                }
            }
            else
            {
                PizzaPreb = Instantiate(levelNumber[levelCounter].pizza[PlayerPrefs.GetInt("Pizza")]);
                hurdlePoints = GameObject.FindGameObjectsWithTag("HurdlePoint");
                for (int i = 0; i < levelNumber[levelCounter].No_of_hurdle; i++)
                {
                    GameObject go = Instantiate(levelNumber[levelCounter].hurdleObj, hurdlePoints[i].transform.position, hurdlePoints[i].transform.rotation);
                    go.transform.SetParent(PizzaPreb.transform);
                }
            }
        }
        else
        {
            Spawner.instance.throwsLeft = levelNumber[levelCounter].No_of_throwKnife;
            if (levelNumber[levelCounter].checkPizzaSlicelevel)
            {
                PizzaPreb = Instantiate(levelNumber[levelCounter].pizzaSlice[PlayerPrefs.GetInt("Pizza")]);
            }
            else
            {
                PizzaPreb = Instantiate(levelNumber[levelCounter].pizza[PlayerPrefs.GetInt("Pizza")]);
            }
            hurdlePoints = GameObject.FindGameObjectsWithTag("HurdlePoint");
            // Same rule for smileys: No_of_obj must not exceed the number of ObjPoint objects
            // found.
            ObjPoints = GameObject.FindGameObjectsWithTag("ObjPoint");
            for (int i = 0; i < levelNumber[levelCounter].No_of_hurdle; i++)
            {
                GameObject go = Instantiate(levelNumber[levelCounter].hurdleObj, hurdlePoints[i].transform.position, hurdlePoints[i].transform.rotation);
                go.transform.SetParent(PizzaPreb.transform);
            }
			for (int i = 0; i < levelNumber[levelCounter].No_of_obj; i++)
			{
				GameObject Smileygo = Instantiate(levelNumber[levelCounter].smileyObj, ObjPoints[i].transform.position, ObjPoints[i].transform.rotation);
				Smileygo.transform.SetParent(PizzaPreb.transform);
			}
        }

        // Runs last so the freeze clone can be parented to the pizza just created.
        freeze();
    }


    /// <summary>
    /// Plays a Unity Ads rewarded video with HandleShowResult as its callback; when none is ready
    /// it shows the error or retry panel matching whichever request flag is set, granting nothing.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            // At game over and not skipping, reopens the continue-by-video panel.
            if (Spawner.instance.GameOver == true && Instance.Checkskiplevel != true)
            {
                Instance.rewardedvideopanal.SetActive(true);
            }

            if (Instance.Checkskiplevel == true)
            {
                Instance.videoOnnextlevel.SetActive(true);
            }

            // Each cash flag is cleared here, so a later completed video does not pay for this
            // unfilled request.
            if (ShopControlScript.instance.CashReward == true)
            {
                ShopControlScript.instance.WatchVideoPanel.SetActive(true);
                ShopControlScript.instance.rewardedvideoError.gameObject.SetActive(true);
                ShopControlScript.instance.CashReward = false;
            }

            if (UI_Manager.instance.GetCash == true)
            {
                UI_Manager.instance.videoPopupPanal.SetActive(false);
                UI_Manager.instance.WatchVideoPanel.SetActive(true);
                UI_Manager.instance.rewardedvideoError.gameObject.SetActive(true);
                UI_Manager.instance.GetCash = false;

            }

            if (ShopControlScript.instance.InAppFreeCashReward == true)
            {
                ShopControlScript.instance.PopupWatchVideo.SetActive(false);
                ShopControlScript.instance.ErrorPopUp.SetActive(true);
                ShopControlScript.instance.InAppFreeCashReward = false;
            }


        }
    }

    /// <summary>
    /// Chartboost counterpart of the Finished case in HandleShowResult; the reward argument is not
    /// read and the same fixed steps run.
    /// </summary>
    void Chartboost_didCompleteRewardedVideo(CBLocation location, int reward)
    {
        // This branch needs Checkskiplevel false and the last one needs it true, so one video
        // never both continues and skips the level.
        if (Spawner.instance.GameOver == true && Instance.Checkskiplevel != true)
        {
            UI_Manager.instance.ContinuePanal.SetActive(false);

            Instance.TryAgainBtn();
        }

        if (ShopControlScript.instance.CashReward == true)
        {
            ShopControlScript.instance.AdLoading.SetActive(false);
            ShopControlScript.instance.WatchVideoPanel.SetActive(false);
            // Each cash flag adds 10 on its own, so two set flags would add 20 in one completion.
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 10);
            ShopControlScript.instance.CoinParticle.Play();
            ShopControlScript.instance.Coinsound.Play();
            ShopControlScript.instance.CashReward = false;
        }

        if (UI_Manager.instance.GetCash == true)
        {
            UI_Manager.instance.videoPopupPanal.SetActive(false);
            Instance.PizzaPreb.SetActive(true);
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 10);
            ShopControlScript.instance.CoinParticle.Play();
            UI_Manager.instance.GetCash = false;
        }

        if (ShopControlScript.instance.InAppFreeCashReward == true)
        {
            ShopControlScript.instance.PopupWatchVideo.SetActive(false);
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 10);
            ShopControlScript.instance.InAppFreeCashReward = false;
        }

        if (Instance.Checkskiplevel == true)
        {
            // Destroying the pizza also removes its parented hurdles, smileys and freeze clone;
            // NextRotator is started on Spawner, so that coroutine runs on Spawner rather than on
            // this object.
            Destroy(Instance.PizzaPreb);
            Spawner.instance.StartCoroutine(Spawner.instance.NextRotator());
            Instance.Checkskiplevel = false;
            Instance.GameOver_UI.SetActive(false);
            Instance.Smilyface.SetActive(false);
            Spawner.instance.GameOver = false;
        }
    }

    /// <summary>
    /// Finished repeats the Chartboost completion steps; Failed and Skipped do nothing, leaving
    /// every request flag as it was.
    /// </summary>
    public void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:

                if (Spawner.instance.GameOver == true && Instance.Checkskiplevel != true)
                {
                    UI_Manager.instance.ContinuePanal.SetActive(false);
                    Instance.TryAgainBtn();
                }

                if (ShopControlScript.instance.CashReward == true)
                {
                    ShopControlScript.instance.AdLoading.SetActive(false);
                    ShopControlScript.instance.WatchVideoPanel.SetActive(false);
                    PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 10);
                    ShopControlScript.instance.CoinParticle.Play();
                    ShopControlScript.instance.Coinsound.Play();
                    ShopControlScript.instance.CashReward = false;
                }

                if (UI_Manager.instance.GetCash == true)
                {
                    UI_Manager.instance.videoPopupPanal.SetActive(false);
                    Instance.PizzaPreb.SetActive(true);
                    PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 10);
                    ShopControlScript.instance.CoinParticle.Play();
                    UI_Manager.instance.GetCash = false;
                }

                if (ShopControlScript.instance.InAppFreeCashReward == true)
                {
                    ShopControlScript.instance.PopupWatchVideo.SetActive(false);
                    PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 10);
                    ShopControlScript.instance.InAppFreeCashReward = false;
                }

                if (Instance.Checkskiplevel == true)
                {
                    Destroy(Instance.PizzaPreb);
                    Spawner.instance.StartCoroutine(Spawner.instance.NextRotator());
                    Instance.Checkskiplevel = false;
                    Instance.GameOver_UI.SetActive(false);
                    Instance.Smilyface.SetActive(false);
                    Spawner.instance.GameOver = false;
                }

                break;
            case ShowResult.Failed:
                break;
            case ShowResult.Skipped:
                break;
        }
    }


    /// <summary>
    /// Serializable, so each level's settings can be edited in the inspector through levelNumber.
    /// </summary>
    [Serializable]
    public class Level
    {
        /// <summary>
        /// Selects the knife-throw setup in startlevel and the throw refill rule in TryAgainBtn.
        /// </summary>
        public bool checkKnifethrowlevel;

        /// <summary>
        /// Chooses pizzaSlice over pizza as the prefab source for the level.
        /// </summary>
        public bool checkPizzaSlicelevel;

        public GameObject[] pizza;

        public GameObject[] pizzaSlice;

        public GameObject hurdleObj;

        public GameObject smileyObj;

        /// <summary>
        /// Number of hurdles placed, taken from the start of the found HurdlePoint array.
        /// </summary>
        public int No_of_hurdle;

        public int No_of_obj;

        /// <summary>
        /// Starting throw count; on knife-throw levels it is also the hit target.
        /// </summary>
        public int No_of_throwKnife;
    }

    /// <summary>
    /// Detaches the Chartboost handler subscribed in Start.
    /// </summary>
    private void OnDisable()
    {
        Chartboost.didCompleteRewardedVideo -= Chartboost_didCompleteRewardedVideo;
    }
}
