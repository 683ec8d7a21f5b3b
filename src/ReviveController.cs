/*
 * Decides whether a dead run may be revived and how, then opens the matching screens.
 * initReviveScreen asks checkForConditions for a ReviveType and plays the revive sound when one is
 * offered; showRevive then enables the video or currency screen together with the score or
 * challenge panel. Buttons report progress through changeState, and a state above 1 marks the
 * revive as used until reset clears it. The static instance and screenState are shared with other
 * components.
 */
using UnityEngine;
using UnityEngine.Events;

public class ReviveController : MonoBehaviour {

    public static ReviveController instance;
    public static int screenState;
    bool bAlreadyUsed;
    ReviveType reviveType;

    public UnityEvent hideScreenEvent;

    public GameObject currencyScreen;
    public GameObject videoScreen;
    public GameObject challengeScreen;
    public GameObject scoreScreen;

    public GameObject countdownObject;

    public int requiredChallengeNumberForRevive = 3;
    public int revivePrice = 50;
    public float percentOfHighscoreForRevive = 0.8f;
    public float gameplayMusicFadeInDuration = 1;
    public int requiredHighscoreForRevive = 30;
    // Use this for initialization
    void Start () {
        screenState = 0;
        bAlreadyUsed = false;
        instance = this;

        // Starts fetching a rewarded ad early, before any revive check asks whether one is
        // available.
        IncentivizedAd.instance.fetch();
    }
	
	public void reset()
    {
        screenState = 0;
        bAlreadyUsed = false;

        IncentivizedAd.instance.fetch();
    }

    public void hideScreen()
    {
        hideScreenEvent.Invoke();
    }

    public ReviveType initReviveScreen()
    {
        ReviveType offeredType = checkForConditions();
        if (offeredType == ReviveType.none)
            return ReviveType.none;
        else
        {
            AudioManager.instance.playReviveSound();

            return offeredType;
        }
    }

    /// <summary>
    /// Order matters: alwaysShowRevive bypasses the used flag and forces a video-challenge offer,
    /// doubled gems get the premium offer before any score test, and otherwise a revive needs
    /// enough challenges done and a saved best score.
    /// </summary>
    ReviveType checkForConditions()
    {
        if (bAlreadyUsed && !GameManager.instance.alwaysShowRevive)
            return ReviveType.none;

        if (GameManager.instance.alwaysShowRevive)
            return ReviveType.videoChallenge;

        if (GameManager.DoubledGems)
            return ReviveType.premium;

        if (ChallengesManager.challengeIterator >= requiredChallengeNumberForRevive && StatisticsData.topTenScores.Count > 0)
        {
            // Score route: with the defaults and a best of 100, the best must be at least 30 and
            // the current score above 80; failing that, the challenge route is tried.
            if (PlayerController.score > StatisticsData.topTenScores[0] * percentOfHighscoreForRevive && StatisticsData.topTenScores[0] >= requiredHighscoreForRevive)
            {
                // A video is preferred over paying gems; with no ad and fewer than revivePrice
                // gems, nothing is offered.
                if (GameManager.DoubledGems || IncentivizedAd.instance.isAvailable())
                    return ReviveType.videoScore;
                else if (StatisticsData.getCurrency() >= revivePrice)
                    return ReviveType.currencyScore;
                else
                    return ReviveType.none;
            }
            else if (ChallengeDispatcher.instance.checkIfRevivePossible())
            {
                if (GameManager.DoubledGems || IncentivizedAd.instance.isAvailable())
                    return ReviveType.videoChallenge;
                else if (StatisticsData.getCurrency() >= revivePrice)
                    return ReviveType.currencyChallenge;
                else
                    return ReviveType.none;
            }
        }
        return ReviveType.none;
    }

    public void showRevive(ReviveType typeOfScreen)
    {
        reviveType = typeOfScreen;

        if (typeOfScreen != ReviveType.none && ScoreTextDisplay.instance != null)
            ScoreTextDisplay.instance.hideTemporarily(true);

        if (typeOfScreen == ReviveType.videoScore)
        {
            videoScreen.SetActive(true);
            scoreScreen.SetActive(true);
        }
        else if (typeOfScreen == ReviveType.currencyScore)
        {
            currencyScreen.SetActive(true);
            scoreScreen.SetActive(true);
        }
        else if (typeOfScreen == ReviveType.videoChallenge)
        {
            videoScreen.SetActive(true);
            challengeScreen.SetActive(true);
        }
        else if (typeOfScreen == ReviveType.currencyChallenge)
        {
            currencyScreen.SetActive(true);
            challengeScreen.SetActive(true);
        }
        else if (typeOfScreen == ReviveType.premium)
        {
            videoScreen.SetActive(true);
        }
    }

    /// <summary>
    /// States above 1 count as taking the revive: the offer is spent, the countdown starts, and
    /// after a video revive the interstitial counter is reset.
    /// </summary>
    public void changeState(int state )
    {
        screenState = state;
        if (state > 1)
        {
            bAlreadyUsed = true;

            countdownObject.SetActive(true);

            if (reviveType == ReviveType.videoChallenge || reviveType == ReviveType.videoScore)
                ShowInterstitial.counter = 0;
        }
        
    }

    public bool ReviveWasUsed()
    {
        return bAlreadyUsed;
    }
}
