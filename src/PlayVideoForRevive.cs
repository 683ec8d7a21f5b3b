/*
 * Offers a revive in exchange for a rewarded ad. watchVideo stops the revive music, then either
 * revives at once or pauses time while IncentivizedAd shows the ad. The success or cancel callback
 * sets timeScale back to 1, and the once-only guard resets on each enable so a reopened offer
 * works again.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayVideoForRevive : MonoBehaviour {
    public UnityEvent afterVideoSeen;
    public GameObject videoIcon;

    bool doOnce = true;

    private void OnEnable()
    {
        doOnce = true;
        if(GameManager.DoubledGems)
            videoIcon.SetActive(false);
    }

    /// <summary>
    /// Works once an offer. Gem-doubling players revive straight away without an ad; otherwise
    /// the game pauses until the ad callback returns.
    /// </summary>
    public void watchVideo()
    {
        if (!doOnce)
            return;

        AudioManager.instance.stopRevive();

        doOnce = false;
        if (GameManager.DoubledGems)
        {
            callback(false);
            return;
        }

        Time.timeScale = 0;
        IncentivizedAd.instance.tryToShow(0, callback, callbackOnCanceled);
    }

    void callback(bool val)
    {
        afterVideoSeen.Invoke();
        GameAnalyticsManager.instance.reportProgress("VideoForReward:Revive");
        Time.timeScale = 1;
        ReviveInfo.reviveCalled = true;
    }

    /// <summary>
    /// Declining the ad presses the active skip button, so cancelling ends the offer the same way a
    /// skip would.
    /// </summary>
    void callbackOnCanceled(bool val)
    {
        Time.timeScale = 1;
        ReviveSkipButton.activeInstance.OnSkipPress();
        ShowInterstitial.counter = 0;
    }
}
