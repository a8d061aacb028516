using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the in-game buttons and panels, and opens the popup that gives cash for a rewarded video.
/// </summary>
public class UI_Manager : MonoBehaviour
{
    public static UI_Manager instance;

    public GameObject PlusSign, ShopBtn, FireBtn, menu;

    public GameObject ContinuePanal;

    public GameObject videoPopupPanal;

    public GameObject WatchVideoPanel;

    public Text gameover_text;

    public Text rewardedvideoError;

    /// <summary>
    /// Set by the popup's watch button; the reward handlers in GameManager read and clear it.
    /// </summary>
    [HideInInspector] public bool GetCash;

    private void Awake()
    {
        // A reloaded scene's manager takes over once the old one is destroyed.
        if (instance == null)
        {
            instance = this;
        }
    }

    //Plus Sign Button: the pizza is hidden while the cash popup is open
    public void PlusSignBtn()
    {
        videoPopupPanal.SetActive(true);
        GameManager.Instance.PizzaPreb.SetActive(false);
    }

    //Watch Video Button of the cash popup
    public void GetCashBtn()
    {
        GetCash = true;
        GameManager.Instance.WatchVideo();
    }

    //Close Button of the cash popup and of its error panel
    public void CloseBtn()
    {
        videoPopupPanal.SetActive(false);
        WatchVideoPanel.SetActive(false);
        GameManager.Instance.PizzaPreb.SetActive(true);
    }
}
