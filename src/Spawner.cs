/*
 * Handles the throwing side of a level and the level-end flow. Firebtn spends a throw, spawns the
 * chosen projectile and starts Continue when throws run out. Continue, EndGame and WinGame all
 * lead into FinishLevel, which after one second shows an interstitial if one is due and then
 * either starts NextRotator or shows game over; CallOnce makes it act once per level. Projectile
 * writes into hitCounter, GameOver, checkhit, checkCol_projectile, AgainAdd_knifeCounter and
 * knife_collider, and NextRotator resets most of these before spawning the next level. Ad timing
 * combines a five-second timer with the static Adcounter, which keeps its value across scene
 * reloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Spawner : MonoBehaviour
{
   

    /// <summary>
    /// Set by the first Spawner to start; Projectile and timecounter reach this object through it.
    /// </summary>
    public static Spawner instance = null;
    /// <summary>
    /// Throws remaining in the current level; Update copies it into throwleftText every frame.
    /// </summary>
    public int throwsLeft= 5;
    /// <summary>
    /// Rotator hits still needed in knife-throw levels; zero means the level is won.
    /// </summary>
    public int hitCounter = 0;
    public GameObject[] ThrowablePrefab;
    [HideInInspector]
    public GameObject knifeClone;
    public AudioClip ThrowSound;
    public AudioClip AppleSliceSound;
    /// <summary>
    /// Static, so Projectile adds to it directly; Start sets it back to zero.
    /// </summary>
    public static int score = 0;
    public GameObject GameOverSoundPrefab;
    public GameObject WinGameSoundPrefab;
    public GameObject textImage;

    public Text throwleftText;

    public ParticleSystem Boomparticle;

    
    public GameObject[] BowSprite;

    public GameObject[] Slices;
    public Sprite[] NewSlicesSprite;

    /// <summary>
    /// Once true, FinishLevel shows an interstitial; it is set by the five-second timer or by every
    /// third early ending, and it is not cleared in this class.
    /// </summary>
    bool showAd;
    [HideInInspector]
   public  bool CallOnce=true;
    bool stoptime;
    float targetTime = 5.0f;

    /// <summary>
    /// Counts levels ended through EndGame before the timer ran out; as a static field it keeps its
    /// value across scene reloads.
    /// </summary>
    static int Adcounter = 0;

    [HideInInspector]
    public bool checkhit;

    [HideInInspector]
    public bool checkCol_projectile = false;
    [HideInInspector]
    public bool GameOver;

    [HideInInspector]
    public int AgainAdd_knifeCounter;

    [HideInInspector]
    public List<GameObject>  knife_collider= new List<GameObject>();
    [HideInInspector]
    public bool CheckTryAgain = false;

    // Use this for initialization
    void Start()
    {
        
        
        if (instance == null)
        {
            instance = this;
        }

        // Preloads an interstitial so FinishLevel can show one later.
        GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().RequestInterstitial();


        // Only the BowSprite at the index saved under "Knife" is shown; with a saved 2, element 2
        // is active and all others are hidden.
        for (int i = 0; i <= BowSprite.Length - 1; i++)
        {
            if (i == PlayerPrefs.GetInt("Knife"))
            {
                BowSprite[i].gameObject.SetActive(true);
            }
            else
            {
                BowSprite[i].gameObject.SetActive(false);
            }

        }
        score = 0;
        GameOverSoundPrefab.SetActive(false);
        WinGameSoundPrefab.SetActive(false);


        
    }



    // Update is called once per frame
    void Update()
    {
        

        throwleftText.text = (throwsLeft).ToString();

        // Repeated every frame so a selection changed in the shop appears at once.
        for (int i = 0; i <= BowSprite.Length - 1; i++)
        {
            if (i == PlayerPrefs.GetInt("Knife"))
            {
                BowSprite[i].gameObject.SetActive(true);
            }
            else
            {
                BowSprite[i].gameObject.SetActive(false);
            }

        }


        // Every slice takes the sprite at the index saved under "Pizza".
        for (int i = 0; i <= NewSlicesSprite.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("Pizza"))
            {
                for (int a = 0; a < Slices.Length; a++)
                {
                    Slices[a].GetComponent<SpriteRenderer>().sprite = NewSlicesSprite[i];
                }


            }
        }

            // Every third early ending makes an ad due: EndGame raises Adcounter, and at 3 it is
            // reset and showAd is set.
            if (Adcounter == 3)
            {
                Adcounter = 0;
                showAd = true;
            }


            // Counts down only until EndGame or expiry sets stoptime; targetTime is not reset
            // between levels in this class.
            if (!stoptime)
            {
                targetTime -= Time.deltaTime;
                if (targetTime <= 0.0f)
                {

                    showAd = true;
                    stoptime = true;
                }
            }

    }

    IEnumerator GameWinThrowsLeft()
    {
        yield return new WaitForSeconds(1);
    }
    /// <summary>
    /// Ends the level by hand (called from Skipbtn): it stops the ad timer, counts an early end if
    /// fewer than five seconds passed, hides the shop controls and hands off to FinishLevel.
    /// </summary>
    public void EndGame()
    {

        stoptime = true;
        if (targetTime > 0)
        {
            Adcounter++;
        }

        UI_Manager.instance.PlusSign.SetActive(false);
        UI_Manager.instance.ShopBtn.SetActive(false);

        UI_Manager.instance.menu.GetComponent<Animator>().SetBool("Menu", false);
        
        StartCoroutine(FinishLevel());
    }
    /// <summary>
    /// Half a second after a throw or crash, it either runs FinishLevel or shows
    /// the continue panel.
    /// </summary>
    public IEnumerator Continue()
    {
        // The half-second delay lets the last projectile land before the result is judged;
        // WaitForSeconds uses scaled time, so at timeScale 0.3 it lasts about 1.7 s.
        yield return new WaitForSeconds(0.5f);

        if (GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel)
        {
            // All required hits are made, so the level finishes normally; FinishLevel's outcome
            // then follows Projectile.levelWon.
            if (hitCounter== 0)
            {
                StartCoroutine(FinishLevel());
            }
            else
            {
                // Otherwise the round is lost and the continue panel is shown; a running freeze
                // timer is set to zero so timecounter resolves frozen knives on its next frame.
                GameOver = true;

                if (timecounter.instance)
                {
                    timecounter.instance.time = 0f;
                }
                UI_Manager.instance.ContinuePanal.SetActive(true);

                GameManager.Instance.leveltext.GetComponent<Animator>().SetBool("level", false);
                GameObject.FindGameObjectWithTag("Spawner").GetComponent<Animator>().SetBool("start", false);
                textImage.GetComponent<Animator>().SetBool("start", false);


                UI_Manager.instance.ShopBtn.GetComponent<Animator>().SetBool("Shopbtn", false);



                UI_Manager.instance.menu.GetComponent<Animator>().SetBool("Menu", false);

                // Default reason, shown when no hazard hit has already set a message.
                if (hitCounter != 0 && GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel&&!checkhit)
                {
                    UI_Manager.instance.gameover_text.text = "Avoid hitting shield.";
                }

                if (!GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel && !checkhit && throwsLeft == 0)
                {
                    UI_Manager.instance.gameover_text.text = "You missed tomato.";
                }

            }

        }

        


        if (!GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel)
        {
            // Apple levels pass only when all throws are used and the apple count equals
            // No_of_obj; for example, 0 throws left with 3 of 3 apples finishes, while 0 left with
            // 2 of 3 opens the continue panel.
            if (throwsLeft == 0&& GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].No_of_obj== GameManager.Instance.SmileyCounter)
            {
               
                StartCoroutine(FinishLevel());
            }
            else
            {
                GameOver = true;
               
                UI_Manager.instance.ContinuePanal.SetActive(true);

                GameManager.Instance.leveltext.GetComponent<Animator>().SetBool("level", false);
                GameObject.FindGameObjectWithTag("Spawner").GetComponent<Animator>().SetBool("start", false);
                textImage.GetComponent<Animator>().SetBool("start", false);


                UI_Manager.instance.ShopBtn.GetComponent<Animator>().SetBool("Shopbtn", false);

                

                UI_Manager.instance.menu.GetComponent<Animator>().SetBool("Menu", false);

                if (hitCounter != 0 && GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel && !checkhit)
                {
                    UI_Manager.instance.gameover_text.text = "Avoid hitting shield.";
                }

                if (!GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel && !checkhit && throwsLeft == 0)
                {
                    UI_Manager.instance.gameover_text.text = "You missed tomato.";
                }
            }
        }
        
    }

    /// <summary>
    /// Declining to continue closes the panel and ends the level through EndGame; because levelWon
    /// is false, FinishLevel then shows game over.
    /// </summary>
    public void Skipbtn()
    {

      UI_Manager.instance.ContinuePanal.SetActive(false);
        EndGame();

    }

        /// <summary>
        /// Win sequence called from Projectile: it removes the pizza, plays the slice-breaking
        /// animation for half a second, hides the menus and plays the win sound and particles.
        /// </summary>
        public void WinGame()
    {
        Destroy(GameManager.Instance.PizzaPreb);

        GameManager.Instance.DestructSlicesAnimation.SetActive(true);
        StartCoroutine(destructeFalse());

        UI_Manager.instance.menu.GetComponent<Animator>().SetBool("Menu",false);
        UI_Manager.instance.ShopBtn.SetActive(false);
        UI_Manager.instance.PlusSign.SetActive(false);


        GameManager.Instance.leveltext.GetComponent<Animator>().SetBool("level", false);


        WinGameSoundPrefab.SetActive(true);

        Boomparticle.Play();

        if (GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel)
        {
            // Knife-throw levels add a bonus of 8 to 11 cash, because the integer Random.Range
            // excludes its upper bound.
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + Random.Range(8, 12));
        }



        StartCoroutine(FinishLevel());


    }



    /// <summary>
    /// Shared end step: one second later, if CallOnce allows, it shows a due ad (unless
    /// "Remove_ads" is set), requests the next ad, and then branches on Projectile.levelWon.
    /// </summary>
    IEnumerator FinishLevel()
    {
       
        yield return new WaitForSeconds(1.0f);
       
        if (CallOnce)
        {
           

            if (showAd)
            {
                if (PlayerPrefs.GetInt("Remove_ads") == 0)
                {
                    GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
                    GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().RequestInterstitial();
                }
                
            }
            if (Projectile.levelWon == true)
            {
                GameManager.Instance.SmileyCounter = 0;
                
                // NextRotator restores CallOnce when it finishes.
                StartCoroutine(NextRotator());
            }

            if (Projectile.levelWon == false)
            {
                GameManager.Instance.leveltext.GetComponent<Animator>().SetBool("level", false);
                
                GameManager.Instance.GameOver_UI.SetActive(true);
                GameManager.Instance.Smilyface.SetActive(true);
                GameOverSoundPrefab.SetActive(true);
                
            }

            GameObject.FindGameObjectWithTag("Spawner").GetComponent<Animator>().SetBool("start", false);
            textImage.GetComponent<Animator>().SetBool("start", false);


            UI_Manager.instance.ShopBtn.GetComponent<Animator>().SetBool("Shopbtn", false);



            UI_Manager.instance.menu.GetComponent<Animator>().SetBool("Menu", false);

            // Blocks later calls for this level, for example when Continue and WinGame both start
            // FinishLevel after the final hit.
            CallOnce = false;

        }
    }


    public IEnumerator NextRotator()
    {
        instance.knife_collider.Clear();

        UI_Manager.instance.gameover_text.text = string.Empty;
        instance.AgainAdd_knifeCounter = 0;
       
        // At 50 or more cash, time is stopped and the unlock popup is shown; because
        // WaitForSeconds uses scaled time, the rest of this coroutine waits until timeScale is
        // raised above zero again.
        if (PlayerPrefs.GetInt("Cash")>= 50)
        {
            Time.timeScale = 0f;

            ShopControlScript.instance.AutoUnlock();
            ShopControlScript.instance.Unlock_PopUp.SetActive(true);

        
        }

        

        yield return new WaitForSeconds(1);

        WinGameSoundPrefab.SetActive(false);
        UI_Manager.instance.PlusSign.SetActive(true);
        UI_Manager.instance.ShopBtn.SetActive(true);
        UI_Manager.instance.menu.GetComponent<Animator>().SetBool("Menu", true);
        GameObject.FindGameObjectWithTag("Spawner").GetComponent<Animator>().SetBool("start", true);
        textImage.GetComponent<Animator>().SetBool("start", true);


        UI_Manager.instance.ShopBtn.GetComponent<Animator>().SetBool("Shopbtn", true);
        UI_Manager.instance.menu.GetComponent<Animator>().SetBool("Menu", true);


        UI_Manager.instance.FireBtn.SetActive(true);

        // Clears the per-round flags that Projectile sets, so the next level starts fresh.
        checkCol_projectile = false;
        checkhit = false;


        // After the last entry in levelNumber, the saved level is set to 98 and levelCounter is
        // loaded from it.
        if (GameManager.Instance.levelCounter == GameManager.Instance.levelNumber.Length - 1)
        {
            PlayerPrefs.SetInt("level", 98);
            GameManager.Instance.levelCounter = PlayerPrefs.GetInt("level");
            GameManager.Instance.SmileyCounter = 0;
        }

        // Post-increment: SpawnRotator receives the current index and levelCounter advances
        // afterwards, so a counter of 3 spawns level 3 and becomes 4.
        GameManager.Instance.SpawnRotator(GameManager.Instance.levelCounter++);

        CallOnce = true;

    }


    void SpawnPin()
    {

        // The prefab index comes from the saved "Knife" choice, matching the visible BowSprite;
        // the clone starts at the spawner's position and rotation.
        knifeClone = Instantiate(ThrowablePrefab[PlayerPrefs.GetInt("Knife")], transform.position,
          transform.rotation);
       
        GetComponent<AudioSource>().PlayOneShot(ThrowSound, 7.7f);

       
        


    }


    /// <summary>
    /// Fire button handler; it does nothing when no throws are left.
    /// </summary>
    public void Firebtn()
    {

        if (throwsLeft > 0)
        {
            // In a knife-throw level the last knife flies in slow motion at 0.3, and that knife's
            // first collision restores normal speed.
            if(GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel && throwsLeft == 1)
            {
                Time.timeScale = 0.3f;
            }
            throwsLeft--;
            // If this was the last throw and hits are still needed, Continue judges the level
            // after its delay, which gives this knife time to land.
            if (throwsLeft == 0&&hitCounter!=0&& GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel)
            {
                
                StartCoroutine(Continue());
            }


            SpawnPin();
            // Apple levels are judged after the last throw regardless of hitCounter.
            if (!GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel)
            {
                if (throwsLeft == 0)
                {
                    StartCoroutine(Continue());
                }
            }


        }

        

    }

    IEnumerator ThrowsLeft()
    {
        yield return new WaitForSeconds(0.3f);

        if (!GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel)
        {
            if (throwsLeft == 0)
            {
                StartCoroutine(Continue());

            }
        }
    }

    /// <summary>
    /// Hides the slice-breaking animation half a second after WinGame shows it.
    /// </summary>
    IEnumerator destructeFalse()
    {
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.DestructSlicesAnimation.SetActive(false);

    }


}
