using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The knife shop: shows the saved cash, asks for rewarded videos that give cash and unlocks knife skins.
/// </summary>
public class ShopControlScript : MonoBehaviour
{
    public static ShopControlScript instance;

    public GameObject WatchVideoPanel, PopupWatchVideo, ErrorPopUp, AdLoading, Unlock_PopUp;

    public Text cashText;

    public Text rewardedvideoError;

    public ParticleSystem CoinParticle;

    public AudioSource Coinsound;

    /// <summary>
    /// Set by the watch buttons of the shop and of the in-app popup; the reward handlers in GameManager
    /// read and clear them.
    /// </summary>
    [HideInInspector] public bool CashReward, InAppFreeCashReward;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Update()
    {
        cashText.text = PlayerPrefs.GetInt("Cash").ToString();
    }

    /// <summary>
    /// Spends 50 cash on the first locked knife skin and selects it; skin 0 is never locked.
    /// </summary>
    public void AutoUnlock()
    {
        for (int i = 1; i < Spawner.instance.ThrowablePrefab.Length; i++)
        {
            if (PlayerPrefs.GetInt("KnifeUnlocked" + i) == 0)
            {
                PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - 50);
                PlayerPrefs.SetInt("KnifeUnlocked" + i, 1);
                PlayerPrefs.SetInt("Knife", i);
                break;
            }
        }
    }

    //Unlock PopUp Button: play resumes, which NextRotator waits for
    public void UnlockBtn()
    {
        Unlock_PopUp.SetActive(false);
        Time.timeScale = 1f;
    }

    //Shop Watch Video Button
    public void WatchVideoBtn()
    {
        CashReward = true;
        AdLoading.SetActive(true);
        GameManager.Instance.WatchVideo();
    }

    //In-App PopUp Watch Video Button
    public void FreeCashBtn()
    {
        InAppFreeCashReward = true;
        GameManager.Instance.WatchVideo();
    }
}
