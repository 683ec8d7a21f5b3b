/*
   GameMenu - main game logic, that allow you start new game
   Statistics view
   Leaderboar view
   Achievements view
   Etc
 */

using System.Collections;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

using GameAnalyticsSDK;
using Heyzap;
using UnityEngine.SceneManagement;

public class GameMenu : MonoBehaviour
{
    public static GameMenu instance = null;

    public Text lastScore;
    public Text bestScore;
    public GameObject newBestParticles;
    public static float lastChallengeValue = 0;
    public GameObject challengePanel;
    public GameObject doneChallengePanel;
    public int challengeAmount = 100;
    public SaveScreenshot screenSh;
    public GameObject fade;
    /// <summary>
    /// Set true by GameManager.GameOver. GameManager.checkChallenge waits while it stays true, and
    /// toggleHalt is how it gets cleared.
    /// </summary>
    public bool halted;

	public float navigationBarAnimationSpeed = 2;
	public float menuRotTime = 10;
	
	//Social
	public string twitterPage = "twitter://user?user_id=1000000001";
	public string twitterURL = "https://twitter.com/examplestudio";
	public string facebookPage = "fb://profile/1000000002";
	public string facebookPageAndroid = "fb://page/1000000002";
	public string facebookURL = "https://www.facebook.com/1000000002/";
	public string instagramPage = "instagram://user?username=examplestudio";
	public string instagramURL = "https://www.instagram.com/examplestudio";


    public int skipChallengePrice = 100;
    public int skipChallengePriceIncrease = 25;
    public int triesMin = 6;
    public int runsMin = 12;
    public int runsOtherMin = 20;

    float delta = 0;

    void Awake()
    {
        instance = this;
        GameManager.currentScene = SceneName.menu;

        bestScoreAnimation = bestScore.GetComponent<DOTweenAnimation>();
    }

    void Start()
    {
        AudioManager.instance.startAmbient();
    }

    IEnumerator StartGame()
    {
        // Waits one frame after being started from OnEnable or skipChallenge, then refreshes the
        // menu.
        yield return null;

        lockChallenge = 0;
        // Once the challenge counter passes challengeAmount, the finished panel replaces the
        // challenge panel; the two are not switched back here.
        if (challengeAmount < ChallengesManager.challengeIterator)
        {
            challengePanel.SetActive(false);
            doneChallengePanel.SetActive(true);
        }

        Screen.orientation = ScreenOrientation.AutoRotation;

        if (StatisticsData.bNewHighscore)
        {
            newBestParticles.SetActive(true);
            // Plays the animation on the particles' parent to mark a new best score.
            newBestParticles.GetComponentInParent<DOTweenAnimation>().DOPlay();
        }
        
        lastScore.text = StatisticsData.lastRunScore.ToString();

        // With no recorded scores, the best score label keeps its previous text.
        if (StatisticsData.topTenScores.Count > 0)
        {
            bestScore.text = StatisticsData.topTenScores[0].ToString();
        }

		Resources.UnloadUnusedAssets();

        // During the tutorial the camera jumps straight to its gameplay view instead of animating
        // to the menu.
        if(TutorialManager.instance && TutorialManager.instance.isTutorialOn) {
			CameraMenuAnimation.instance.setInstantToGameplay();
		} else {
			
			CameraMenuAnimation.instance.switchToMenu();
		}

        // Delayed by one frame's duration, so the rate-us check runs after the menu has been set
        // up.
        Invoke("showRateUs", Time.deltaTime);

        // Ads are updated only after the loading indicator reports that it has finished.
        StartCoroutine(initUpdateAds());
    }

    void OnEnable() {
        StartCoroutine(StartGame());
        DOTween.timeScale = 1;
    }

    void OnDisable() {
        newBestParticles.SetActive(false);
		#pragma warning disable 0618
        bestScoreAnimation.DORewind();
		#pragma warning restore 0618
    }

    void showRateUs() {
        if(RateUsShouldBeShown()) {
            ScreenManager.instance.showScreen(ScreenManager.screenName.rateUs);
        }
    }

    IEnumerator initUpdateAds() {
        yield return new WaitUntil(() => !LoadingIndicator.isLoading);
        GameManager.instance.updateAds();
    }

    public bool RateUsShouldBeShown() {
        // Rate-us needs all of these: a run played since launch, a screen manager, no interstitial
        // showing, and the rate-us screen allowing it.
        return GameManager.bAlreadyPlayed && ScreenManager.instance && !ShowInterstitial.isShowingNow && ScreenManager.instance.rateUs.GetComponent<RateUsScreen>().canBeShowed();
    }


    void quitGame(string val) {
        // The dialog callback receives the pressed button's localized title, so it is compared
        // with the same localized string.
        if (val == ScriptLocalization.quit) {
            Application.Quit();
        }
    }


    void Update() {

        if (Input.GetKeyDown(KeyCode.Escape)) {
            // On the back key, an open screen is closed through the first CloseAction under the
            // screen manager, falling back to the one in the full-screen slot. With no screen
            // open, a quit dialog is shown.
            if (ScreenManager.instance != null && !ScreenManager.instance.isManagerEmpty()) {
                CloseAction closeAction = ScreenManager.instance.GetComponentInChildren<CloseAction>();

                if(closeAction != null) {
                    closeAction.invokeCloseEvent();
                } else {
                    if(ScreenManager.instance.fullScreenSlot.GetComponentInChildren<CloseAction>() != null) {
                        ScreenManager.instance.fullScreenSlot.GetComponentInChildren<CloseAction>().invokeCloseEvent();
                    }
                }
            } else {
                // Show new Alert Dialog with two buttons [Ok,Cancel]
                string[] _buttonTitles = { ScriptLocalization.quit, ScriptLocalization.cancel };
                NPBinding.UI.ShowAlertDialogWithMultipleButtons(ScriptLocalization.quit_game, string.Empty, _buttonTitles, quitGame);
            }
        }
    }

    public void addScore()
    {
    }

    DOTweenAnimation bestScoreAnimation;

    #region Methods

    public void progressChallenges()
    {
        // Show new Alert Dialog with two buttons [Ok,Cancel]
        string[] _buttonTitles = { ScriptLocalization.buy,
        ScriptLocalization.cancel };
        // The skipChallenge callback receives the pressed button's localized title.
        NPBinding.UI.ShowAlertDialogWithMultipleButtons(ScriptLocalization.skip_challenge + ChallengesManager.challengeIterator.ToString(), skipChallengePrice.ToString() + " gems", _buttonTitles, skipChallenge);
    }

    private void skipChallenge(string _buttonPressed)
    {
        // check if user pressed the localized 'Buy'
        if (_buttonPressed.Equals(ScriptLocalization.buy))
        {
            // The price rises after each skip and is saved: 100, then 125, then 150 with the
            // defaults.
            if (StatisticsData.getCurrency() > skipChallengePrice)
            {
                ChallengesManager.skipChallenge();
                ChallengeDispatcher.instance.refreshData(ChallengesManager.getChallengeObject());
                // Restarts StartGame so the panels and labels show the skipped challenge.
                StartCoroutine(StartGame());
                StatisticsData.deacreaseCurrency(skipChallengePrice, GameAnalyticsManager.GemsChangeEvent.progression, "skipChallenge");
                StatisticsData.save();
                skipChallengePrice += skipChallengePriceIncrease;
                ES2.Save(skipChallengePrice ,"skipChallengePrice");
                ChallengeProgressBar.instance.redrawAnim();
                ChallengePanel.instance.setValues();
            } else
            {
                // Without enough gems, the gem purchase screen opens instead.
                ScreenManager.instance.showScreen(ScreenManager.screenName.getMoreGems);
            }
        }
    }

    //Remove PlayerPrefs
    public void resetPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    //Quit App
    public void closeGame()
    {
        Application.Quit();
    }

	public void showScores() {

    }
    public void showHeyzap() {
        HeyzapAds.ShowMediationTestSuite();
    }

    public void openURL(string address) {
        Application.OpenURL(address);
    }

    public void chooseCharacter()
    {
        SceneManager.LoadScene("chooseCharacter");
    }

    public void buyCharacter() {
        // When the unlock can't be afforded, the gem screen is shown instead of the unlock screen.
        if (!CharactersHolder.instance.canUnlock()) {
            ScreenManager.instance.showScreen(ScreenManager.screenName.getMoreGems);
            return;
        } else {
            ScreenManager.instance.showScreen(ScreenManager.screenName.shipUnlock);
        }
    }

    private void showGemScreen(string _buttonPressed) {
        ScrollViewLocker.instance.cleanDelta();
        // check if user pressed 'Yes'
        if (_buttonPressed.Equals("Yes"))
        {
            ScreenManager.instance.showScreen(ScreenManager.screenName.shipUnlock);
        }
    }

    public void addGems()
    {
        StatisticsData.increaseCurrency(250, GameAnalyticsManager.GemsChangeEvent.Debug, "debug");
    }

    public void showLeaderboard() {
        GameCenterController.instance.gameCenter.showNativeLeaderboard();
    }

    #endregion

    private byte lockChallenge;

    public void sendScreenshot() {
        screenSh.saveScreenshot();
    }

    public void toggleHalt(bool state) {
        // Called with false to let GameManager finish the end of a run and restart.
        halted = state;
    }
}
