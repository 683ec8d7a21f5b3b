/*
 * Wraps Heyzap rewarded videos. tryToShow enforces a ten-second gap between requests unless the
 * previous video produced a result, stores the reward and callbacks, and then either shows the
 * video or an alert. The display listener routes complete and incomplete results to handlers that
 * restore menu music, credit gems, call back once and prefetch the next video. Static isShowed
 * reports whether a video is up.
 */
using UnityEngine;
using System.Collections;
using System;

public class IncentivizedAd : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last awakened instance wins.
    /// </summary>
    public static IncentivizedAd instance = null;
    public static bool isShowed;
    public delegate void adCallback(bool result);

    /// <summary>
    /// Set when a video is shown; the result handlers act only once it is true. Nothing here sets
    /// it back to false.
    /// </summary>
    private bool bShowed;
    public adCallback finishedVideoCallback;
    public adCallback canceledVideoCallback;
    public int rewardInGems;
    /// <summary>
    /// bFetchFailed records a failure event from the listener. bCoroutine marks loadAndShowVideo as
    /// running, and while set tryToShow refuses.
    /// </summary>
    private bool bFetchFailed, bCoroutine;

    /// <summary>
    /// MinValue means no throttle applies; it is restored after each handled result.
    /// </summary>
    private DateTime lastAdCall = DateTime.MinValue;
    /// <summary>
    /// True once a result was handled for the current video. It blocks duplicate callbacks and lets
    /// the next tryToShow skip the ten-second check.
    /// </summary>
    private bool isCallbackCalled = false;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Heyzap.HZIncentivizedAd.Fetch();
        // Routes SDK display events to listener.
        Heyzap.HZIncentivizedAd.SetDisplayListener(new Heyzap.HZIncentivizedAd.AdDisplayListener(listener));
    }

    void listener(string adState, string adTag)
    {
        if (adState.Equals("incentivized_result_complete"))
        {
            invokeCallback();
        }
        if (adState.Equals("incentivized_result_incomplete"))
        {
            invokeCallbackOnCancelled();
        }
        // Both failure states stop the polling loop in loadAndShowVideo early.
        if (adState.Equals("fetch_failed") || adState.Equals("failed"))
        {
            bFetchFailed = true;
        }
    }
    void showIncentivized()
    {
        // Scene music is turned off before the video; on a result, only menu music is faded back
        // in.
        if (GameManager.currentScene == SceneName.gameplay)
        {
            AudioManager.instance.turnOff("game");
        }else if (GameManager.currentScene == SceneName.menu)
        {
            AudioManager.instance.turnOff("menu");
        }

        if (TopBar.instance != null)
        {
            TopBar.instance.stopGemsAnimations();
        }
        Heyzap.HZIncentivizedAd.Show();
    }

    public bool tryToShow(int reward, adCallback finishedCallback, adCallback cancelCallback = null)
    {
        // Unless the previous video produced a result, a call within 10 seconds of the last
        // attempt returns false. For example, a call 5 s after the previous one gives a diff of 5
        // and is refused.
        if(!isCallbackCalled)
        {
            // Both instants become TimeSpans from their ticks. With lastAdCall at MinValue, the
            // diff equals the full tick count and passes.
            TimeSpan now = new TimeSpan(UnbiasedTime.Instance.Now().Ticks);
            TimeSpan then = new TimeSpan(lastAdCall.Ticks);

            TimeSpan diff = now.Subtract(then);

            if (diff.TotalSeconds < 10)
            {
                return false;
            }
        }
        // The attempt time is stored before the bCoroutine check, so a call refused there still
        // restarts the 10-second window.
        lastAdCall = UnbiasedTime.Instance.Now();
        isCallbackCalled = false;
        rewardInGems = reward;

        if (bCoroutine)
        {
            return false;
        }
        // Each accepted call replaces both callbacks; only the latest pair is used.
        this.finishedVideoCallback = finishedCallback;
        this.canceledVideoCallback = cancelCallback;
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {

            showIncentivized();
            isShowed = true;
            bShowed = true;
            return true;
        }
        else
        {

            // When no video is ready, the user is told, and a new fetch starts after they press
            // OK.
            NPBinding.UI.ShowAlertDialogWithSingleButton("No Video available", "Please try again later.", "OK", (_buttonPressed) =>
            {
                bFetchFailed = false;
                isShowed = false;
                Heyzap.HZIncentivizedAd.Fetch();
            });
            return false;
        }
    }

    public bool isAvailable()
    {
        return Heyzap.HZIncentivizedAd.IsAvailable();
    }

    public void fetch()
    {
        Heyzap.HZIncentivizedAd.Fetch();
    }

    /// <summary>
    /// Fetches, then polls every 0.1 s for about 2 s, stopping early if a fetch fails. Unlike
    /// tryToShow, it credits the reward as soon as the video is shown, before any result event.
    /// </summary>
    IEnumerator loadAndShowVideo(int reward)
    {
        bCoroutine = true;
        isShowed = false;
        Heyzap.HZIncentivizedAd.Fetch();
        float maxDelay = 0;
        while (!Heyzap.HZIncentivizedAd.IsAvailable() && !bFetchFailed && maxDelay < 2)
        {
            maxDelay += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            showIncentivized();
            if (reward > 0)
            {
                StatisticsData.increaseCurrency(reward, GameAnalyticsManager.GemsChangeEvent.reward, "videoReward");
                StatisticsData.save();
            }
            bShowed = true;
            isShowed = true;
        }
        else if (bFetchFailed || maxDelay >= 2)
        {
            NPBinding.UI.ShowAlertDialogWithSingleButton("No Video available", "Please try again later.", "OK", (_buttonPressed) =>
            {
                bFetchFailed = false;
                isShowed = false;
                Heyzap.HZIncentivizedAd.Fetch();
            });
        }

        // Cleared on every path so tryToShow is unblocked.
        bCoroutine = false;
    }

    void invokeCallback()
    {
        // Runs at most once per shown video, because isCallbackCalled blocks a repeated complete
        // event.
        if (bShowed && !isCallbackCalled)
        {
            if (GameManager.bIsMusicOn && GameManager.currentScene == SceneName.menu)
            {
                AudioManager.instance.fadeIn("menu");
            }
            if (rewardInGems > 0)
            {
                StatisticsData.increaseCurrency(rewardInGems, GameAnalyticsManager.GemsChangeEvent.reward, "videoReward");
                StatisticsData.save();
            }
            // There is no null check here, so tryToShow must receive a non-null finishedCallback.
            finishedVideoCallback(true);
            isCallbackCalled = true;
            isShowed = false;
            Heyzap.HZIncentivizedAd.Fetch();

            // Resetting the attempt time lets the next request through immediately.
            lastAdCall = DateTime.MinValue;
        }
    }

    void invokeCallbackOnCancelled()
    {
        if (bShowed && !isCallbackCalled)
        {
            if (GameManager.bIsMusicOn && GameManager.currentScene == SceneName.menu)
            {
                AudioManager.instance.fadeIn("menu");
            }
            // The cancel callback is optional; like the finish callback, it receives true.
            if (canceledVideoCallback != null)
            {
                canceledVideoCallback(true);
            }
            isCallbackCalled = true;
            isShowed = false;
            Heyzap.HZIncentivizedAd.Fetch();

            lastAdCall = DateTime.MinValue;
        }
    }
}
