/*
 * Drives a native promotion. On Awake it requests a load unless this is the first launch or ads
 * are hidden. Start waits for any tutorial to end, then polls until the promo is ready and allowed
 * before showing it. Load messages pause music and hide the banner; failure, close and video-stop
 * messages restore both and destroy the object. Static flags share this state with other scripts.
 */
using UnityEngine;
using System.Collections;
using System;

public class TelbetorPromoDelegate : MonoBehaviour
{
    public static bool isReady;
    public static bool isReadyVideo;
    public int tries = 0;
    public static bool canShowAd = true;
    public static TelbetorPromoDelegate instance;
    public static bool bHide;
    public static bool isShowing;
    public static bool loadingDone;
    public static bool isSquareReady;

    public Action<bool> hideBanner;
    public Action openOnClose;
    public static Func<bool> checkIfTutorialOn;
    public static Func<bool> hideAds;
    private bool isFirstTime;

    public bool isDone;

    private void Awake()
    {
        // The flag is read and then cleared, so only the very first launch sees isFirstTime true,
        // and that launch requests no load.
        isFirstTime = PlayerPrefs.GetInt("kpdFirstTime", 1) == 1;
        PlayerPrefs.SetInt("kpdFirstTime", 0);
        instance = this;

        if (isFirstTime)
        {
            return;
        }

        // hideAds is an optional hook; when it is set and returns true, the object is removed
        // before anything loads.
        if (hideAds != null && hideAds())
        {
            GameObject.Destroy(gameObject);
            return;
        }
        LoadTelbetorAd();
    }

    void handleMusic(bool enable)
    {
        if (enable)
        {
            AudioManager.instance.toggleVolume(AudioManager.soundGroup.music, true);
        }
        else
        {
            AudioManager.instance.toggleVolume(AudioManager.soundGroup.music, false);
        }
    }

    /// <summary>
    /// Handles message strings by name. On the first launch, load messages are ignored, so the
    /// promo never becomes ready from them.
    /// </summary>
    void OnNativeMessage(string msg)
    {
        Debug.Log(msg);
        switch (msg)
        {
            case "PromotionDidLoad":
                if (!isFirstTime)
                {
                    handleMusic(false);
                    hideBannerAd(true);
                    isReady = true;
                }
                break;
            case "PromotionDidLoadVideo":
                if (!isFirstTime)
                {
                    handleMusic(false);
                    hideBannerAd(true);
                    isReady = true;
                    isReadyVideo = true;
                }
                break;
            // Failure and close share one path that restores music and the banner.
            case "PromotionDidFailToLoad":
            case "PromotionDidClose":
                handleMusic(true);
                goOn();
                break;
            case "SquareReady":
                Debug.Log("SQUARE READY");

                isSquareReady = true;
                break;
            case "PromotionStopVideo":
                handleMusic(true);
                goOn();
                break;
        }
    }

    /// <summary>
    /// The banner and openOnClose run on every call, but teardown runs only once because of isDone.
    /// </summary>
    void goOn()
    {
        hideBannerAd(false);
        if (openOnClose != null)
        {
            openOnClose();
        }
        if (isDone)
        {
            return;
        }
        isDone = true;
        bHide = true;
        isShowing = false;
        isReadyVideo = false;
        // Destroying the whole GameObject also stops the polling coroutine.
        GameObject.Destroy(this.gameObject);


    }

    /// <summary>
    /// Lets a caller skip a promo that has not loaded yet; it does nothing once ready.
    /// </summary>
    public void forceNextStep()
    {
        if (!isReady)
        {
            goOn();
        }
    }

    public void LoadTelbetorAd()
    {
        TelbetorPromo.RequestTelbetorPromo();
    }

    public void ShowTelbetorAd()
    {
        Debug.Log("Telbetor promo should be shown now");
        TelbetorPromo.ShowTelbetorPromo();
        isShowing = true;
    }

    IEnumerator Start()
    {
        if (checkIfTutorialOn != null)
        {
            // WaitWhile re-checks the hook each frame and resumes once it returns false.
            WaitWhile condition = new WaitWhile(checkIfTutorialOn);
            yield return condition;
        }
        StartCoroutine(checkForAd());
    }

    IEnumerator checkForAd()
    {
        WaitForSeconds delay = new WaitForSeconds(0.3f);
        // Polls every 0.3 s until the static isReady and canShowAd are both true.
        while (!isReady || !canShowAd)
        {
            yield return delay;
        }
        hideBannerAd(true);
        ShowTelbetorAd();
    }

    /// <summary>
    /// Does nothing when no hideBanner callback has been assigned.
    /// </summary>
    private void hideBannerAd(bool val)
    {
        if (hideBanner != null)
        {
            hideBanner(val);
        }
    }
}
