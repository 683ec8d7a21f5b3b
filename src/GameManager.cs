/*
 * Drives each run from the menu to gameplay and back. Awake chooses the tutorial or menu state,
 * and Start stores the native screen size, frame rate, texture limit, sensitivity and the player
 * and camera start poses. GameStart enters gameplay and starts the graphics measurement in
 * DowngradeGraphics. GameOver records statistics and starts checkChallenge, which waits until
 * GameMenu clears its halted flag before GameRestart puts the player, camera and level back and
 * returns to the menu. The static currentScene is read by other classes, such as
 * DowngradeGraphics, which counts frames only while it equals gameplay. Ad and premium flags live
 * in ES2 storage behind static properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;

using DG.Tweening;

using UnityEngine.SceneManagement;


public enum SceneName {
    init,
    tutorial,
    menu,
    gameplay
}

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Copied into Screen.sleepTimeout in Start; -1 is Unity's value for never dimming the screen.
    /// </summary>
    public int screenSleepSetting = -1;
	/// <summary>
	/// The first run count and the growth step of the premium screen schedule walked in
	/// IsPremiumIntervalCount.
	/// </summary>
	public int goPremiumScreenStartCount = 15;
	public int goPremiumScreenIntervalCount = 15;
	public float minSensitivity = 0.5f;
	public float maxSensitivity = 1.5f;
	public float sensitivityMultiplierLowRes = 1.25f;
	public int lowResWidthPixels = 695;
	/// <summary>
	/// OnApplicationPause shows the daily screen only when a suspension lasted longer than this
	/// many minutes.
	/// </summary>
	public int minimalSuspensionTimeInMinutes = 5;

    public static bool bIsSoundOn = true;
    public static bool bIsMusicOn = true;

    // global variables
    static public bool bFirstLaunch;
    static public bool bAlreadyPlayed;
    static public bool unlockedNewTrail;
    static public float sensitivitySetting;

    static public RenderTexture screenshot;
    public RenderTexture screenshotPreview;

    /// <summary>
    /// Starts at init. OnApplicationPause ignores resumes in init and tutorial, and GameStart
    /// leaves the tutorial value in place.
    /// </summary>
    public static SceneName currentScene = SceneName.init;

    public bool iphoneXSupport = false;
    public float defaultBannerHeight;

    //temporary until allunlocked at all
    public int defaultUnlockedCharacterIndex;

    public static GameManager instance;
    public GameObject player;
    public GameObject cameraTransform;
    public CurvedWorld_Controller cController;
    public Text scoreCounter;
    public ScoreIndicatorsManager scoreIndicators;

    // Repetitive Colors variables
    [HideInInspector]
    public int currentColorIdx;

	public int framerate;

    public static int fps;
    System.DateTime dateBeforeSuspension;
    public int premiumRewardGems;

    static bool bHideAds;
    static bool doubledGems;

    /// <summary>
    /// Captured from Screen in Start. DowngradeGraphics.setGraphicProfile multiplies this stored
    /// size rather than the current one, so switching profiles again and again does not shrink the
    /// resolution step by step.
    /// </summary>
    public static Vector2 resolution;
    /// <summary>
    /// Each read reloads the stored value when the key exists. With no key it returns the cached
    /// field, which stays false until it is set.
    /// </summary>
    public static bool HideAds {
        get {
            if(ES2.Exists("hideAds")) {
                bHideAds = ES2.Load<bool>("hideAds");
            }
            return bHideAds;
        }
        set {
            bHideAds = value;
            ES2.Save(value, "hideAds");
        }
    }

    public static bool DoubledGems {
        get {
            if(ES2.Exists("doubledGems")) {
                doubledGems = ES2.Load<bool>("doubledGems");
            }
            return doubledGems;
        }
        set {
            doubledGems = value;
            ES2.Save(value, "doubledGems");
        }
    }

    /// <summary>
    /// Start poses taken by DumpPositions in Start and restored by GameRestart after every run.
    /// </summary>
    Vector3 cameraPosition;
    Vector3 playerPosition;
    Quaternion playerRotation;

    public bool menuIsHiding = false;
    public bool active = false;

    /// <summary>
    /// Set in GameOver from the end-of-run challenge check, then read by checkChallenge to play the
    /// score counter animation backwards.
    /// </summary>
    bool isProgressMade = false;

    CurvedWorldAnimator cwAnimator;

    DOTweenAnimation scoreCounterAnimation;

    public bool alwaysShowRevive;
    [Space]
    public bool chunksTestingScene;
    public GameObject filler;

	/// <summary>
	/// When set, the next gain of focus is used up without the subscription recheck, and the flag
	/// is cleared.
	/// </summary>
	public bool buyEvent = false;

    public GameObject currencyMeshObject;
    public GameObject currencyMirrorMeshObject;
    public GameObject currencyParticleObject;

    /// <summary>
    /// Keeps OnApplicationFocus from rechecking the subscription before Start has run.
    /// </summary>
    private bool hasStarted = false;

    // ---------------------------------

    private void Awake() {
        instance = this;

        cwAnimator = cController.GetComponent<CurvedWorldAnimator>();
        scoreCounterAnimation = scoreCounter.GetComponent<DOTweenAnimation>();

        // Without a TutorialManager, currentScene keeps the value it already has, such as menu
        // from GameMenu.Awake.
        if (TutorialManager.instance) {
            TutorialManager.instance.StartTutorial();
            if(TutorialManager.instance.isTutorialOn) {
                currentScene = SceneName.tutorial;
            } else {
                currentScene = SceneName.menu;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        setSubscription();

        Debug.Log("STARTING GAME MANAGER. Sub active: " + DoubledGems);

        if (LoadingIndicator.instance != null)
        {
            GameObject.Find("Canvas").AddComponent<BlockUITouch>();
        }

        // Taken before anything moves the player, so GameRestart can return to these poses.
        DumpPositions();

        resolution.x = Screen.width;
        resolution.y = Screen.height;

		// Set refresh rate
		Application.targetFrameRate = framerate;

		// Turn off VSync in code
		Debug.Log ("Turning OFF VSync");
		// With vSyncCount above zero Unity ignores targetFrameRate, so turning it off lets the
		// rate above and the one in each graphics profile take effect.
		QualitySettings.vSyncCount = 0;

		Screen.sleepTimeout = screenSleepSetting;

        Input.multiTouchEnabled = false;

        // collectCurrency reads the doubledGems field directly instead of the property, so the
        // stored value is loaded into it here.
        if (ES2.Exists ("doubledGems")) {
            doubledGems = ES2.Load<bool>("doubledGems");
        }

        // change texture limit per hardware height
		if (Screen.currentResolution.height <= 960) {
            // Each step halves texture resolution. A screen 900 pixels high gets limit 2 (quarter
            // size), 1200 gets 1 (half size), and 1920 gets full size.
            QualitySettings.masterTextureLimit = 2;
        } else if (Screen.currentResolution.height <= 1280) {
            QualitySettings.masterTextureLimit = 1;
        } else {
            QualitySettings.masterTextureLimit = 0;
        }

        if(TutorialManager.instance && TutorialManager.instance.isTutorialOn) {
			HideMenu.instance.forceHide();
		}

        if(NewsSpawn.instance.cps.checkMinimalRuns()) {
            CPS.Instance.Invoke("getAnimation", 0.3f);
        }

        // On first launch a neutral sensitivity of 1 is stored, so later reads find the key.
        if (ES2.Exists ("sensitivitySetting")) {
            sensitivitySetting = ES2.Load<float>("sensitivitySetting");
        } else {
            sensitivitySetting = 1f;
            ES2.Save(sensitivitySetting, "sensitivitySetting");
        }

        hasStarted = true;
    }

    void DumpPositions() {
        playerPosition = player.transform.position;
        playerRotation = player.transform.rotation;

        cameraPosition = cameraTransform.transform.position;
    }

	public void setSubscription() {
        DoubledGems = IAPPurchaser.instance.checkIfSubscriptionIsActive();
        HideAds = DoubledGems;
    }

    public void GameStart() {
        // Nothing starts while the rank screen is opening; the call is simply dropped.
        if (TopBar.instance && TopBar.instance.IsOpeningRankScreen) {
            return;
        }

        unlockedNewTrail = false;
        bAlreadyPlayed = true;


        ReviveController.instance.reset ();
        cwAnimator.GameStart ();

        active = true;
        Currency.resetPitch();
        ScreenshotSaver.blockAdding = false;

        GameplayCanvasController.instance.gameObject.SetActive (true);
        GameplayCanvasController.instance.resetSortingLayer ();

        // In the tutorial the scene stays tutorial and the score counter stays hidden.
        if (currentScene != SceneName.tutorial) {
            // Only go standard gameplay route if we are in regular mode
            currentScene = SceneName.gameplay;

            scoreCounter.gameObject.SetActive (true);
            scoreCounter.text = "0";
        }

        CameraMenuAnimation.instance.switchToGameplay();
        AudioManager.instance.Invoke ("playGameplayMusic", 1f);
        AudioManager.instance.playRunStart ();

        // Unlock Challenges
        ChallengeDispatcher.bUnlockProgress = true;
        scoreIndicators.init();
        StatisticsData.currencyBuff = 0;

        isProgressMade = false;

        PlayerController.instance.setTrailsActive (true);

        // This must come after currentScene is set. DowngradeGraphics.init starts a frame counter
        // that stops once the scene is not gameplay, so in the tutorial it counts no frames and no
        // profile change is computed.
        DowngradeGraphics.instance.init();

        GC.Collect();
    }

    public void GameRestart()
    {
        filler.SetActive(true);
        LevelSpawner.instance.Clean();

        // restore screen
        ScreenManager.instance.allowScreen();
        // restore player
        PlayerController.instance.Restart();
        player.transform.position = playerPosition;
        player.transform.rotation = playerRotation;
        // restore camera
        cameraTransform.transform.position = cameraPosition;

        PlayerController.instance.setActive();

        // Spawn Level
        StartCoroutine(LevelSpawner.instance.InitialSpawn());

        LevelColors.instance.ResetLevelColorChange();

        // We don't need anything else if we are running the tutorial.
        // Everything has been re/started
        if(TutorialManager.instance && TutorialManager.instance.isTutorialOn) {
			// The tutorial needs only the resets above; the menu, ad and premium steps below are
			// skipped.
			return;
		}

        GameplayCanvasController.instance.fadeOut();
        currentScene = SceneName.menu;
        GameMenu.instance.gameObject.SetActive (true);
        NotificationsSystem.instance.askForNotifications();

        // A trail unlocked during the run keeps its road and character for one restart. The flag
        // is then cleared, so the next restart randomizes again.
        if (TrailMaterialSpawner.instance != null && !unlockedNewTrail) {
            TrailMaterialSpawner.instance.randomRoad ();
            PlayerController.instance.swapCharacter();
        } else if (unlockedNewTrail) {
            unlockedNewTrail = false;
        }
        if (CharacterSelectionManager.instance != null) {
            if (CharacterSelectionManager.instance.randomCharacter()) {
                PlayerController.instance.swapCharacter();
            }
        }

        BackgroundSet.instance.fadeTo (menuScreen.main);

        Currency.pitch = 1;

        AudioManager.instance.shuffleIndicators ();
        AudioManager.instance.shuffleBarrelRolls ();
        AudioManager.instance.shuffleRunsStarts ();
        AudioManager.instance.shuffleGameplaySounds ();

        PlayerController.instance.changeRimHUE (LevelColors.instance.getCurrentColor ());

        ShowInterstitial.instance.init ();

        if(NewsSpawn.instance.cps.checkMinimalRuns()) {
            CPS.Instance.getAnimation();
        }

        updatePremium ();
        updateAds ();

        // The premium screen appears only when the total run count lands exactly on the schedule
        // and no subscription is active.
        if(IsPremiumIntervalCount(StatisticsData.totalRuns) && !DoubledGems) {
            PremiumScreen.isOn = true;
            ScreenManager.instance.showPremiumScreen();
        }
    }

    /// <summary>
    /// True when runs is in the schedule start, then gaps growing by the interval. With 15 and 15: 15,
    /// 45, 90, 150, and so on. Gives up after 999 terms.
    /// </summary>
    public bool IsPremiumIntervalCount(int runs)
    {
        // Walks the schedule term by term. For runs 50 it checks 15 and 45, then stops at 90 and
        // returns false. The early exit relies on the terms growing, which holds while both counts
        // are positive.
        int scheduled = goPremiumScreenStartCount, interval = goPremiumScreenIntervalCount, gap = interval + scheduled;
        for (int k = 0; k < 999; k++)
        {
            if (runs == scheduled) return true;
            else if (runs < scheduled) return false;
            scheduled = scheduled + gap;
            gap = gap + interval;
        }
        return false;
    }


    public void updatePremium() {
        // Skipped during a run; premium and ad state are refreshed once back in the menu.
        if (active) {
            return;
        }

        CharacterSelectionManager.instance.updatePremium();
        TrailMaterialSpawner.instance.updatePremium();
        // With hideOnly true, this path can hide ads for a subscriber but never turn them back on.
        updateAds(true);
    }

	/*
	 * Important method that centralizes all advertisment visibility updates
	 * Better to use than fsm variables
	*/
    public void updateAds(bool hideOnly = false) {
        // setBanner(true) goes only to showBannerInstance when ads are hidden. setBanner(false)
        // goes to both banner instances, and only when showing is allowed.
        if (HideAds) {
            Debug.Log("DISABLING ADS!!!");
            if(ShowBanner.showBannerInstance != null) {
                ShowBanner.showBannerInstance.setBanner(true);
            }
        } else if(!hideOnly) {
            Debug.Log("ENABLING ADS!!!");
            if(ShowBanner.bannerInst != null) {
                ShowBanner.bannerInst.setBanner(false);
            }

            if(ShowBanner.showBannerInstance != null) {
                ShowBanner.showBannerInstance.setBanner(false);
            }
            
        }

        // fix case with page view ad being switched on when game is in setting mode
        if(ShowBanner.showBannerInstance != null) {
            // Runs on every path, including when hideOnly skipped the ad changes.
            ShowBanner.showBannerInstance.setMenuOffset();
        }
    }

    public void GameOver(int score, int barrelRolls) {
        // Resets any slowed time left over from the run before the menu animations play.
        Time.timeScale = 1f;
        DOTween.timeScale = 1f;

        StatisticsData.totalRuns++;
        StatisticsData.addBarrelRolls(barrelRolls);
        StatisticsData.addScore(score);
        StatisticsData.addZonePassed(PlayerController.zonesPassed);
        // Gems gathered in currencyBuff during the run are added here in one step.
        StatisticsData.increaseCurrency(StatisticsData.currencyBuff, GameAnalyticsManager.GemsChangeEvent.pickup, "gemPickup");
        TopBar.instance.refreshGems();
        StatisticsData.save();

        isProgressMade = ChallengeDispatcher.instance.checkProgress(progressType.EndRun);

        GameMenu.instance.halted = true;
        ScoreParticleController.isReady = false;

        // The score is rounded down to an even number: 37 becomes 18.5, is floored to 18, then
        // doubled to 36.
        GameAnalyticsManager.instance.reportProgress("Score:" + (Mathf.FloorToInt((score / 2f)) * 2).ToString());

        StartCoroutine(checkChallenge());
    }

    IEnumerator checkChallenge() {
        if(chunksTestingScene) {
            yield break;
        }

        // Update challenges progress
        if(isProgressMade) {
            scoreCounterAnimation.DOPlayBackwards();
        }

        // GameMenu.halted is set true in GameOver and cleared through GameMenu.toggleHalt; until
        // then the restart waits.
        yield return new WaitWhile(() => GameMenu.instance.halted);

        scoreCounter.gameObject.SetActive(false);
        TopBar.instance.gameObject.SetActive(true);

        GameRestart();
    }

	void OnApplicationPause (bool pauseStatus) {
        if (!pauseStatus && currentScene != SceneName.tutorial && currentScene != SceneName.init) {
            // Measured from the time stored at the last pause.
            TimeSpan timeDelta = DateTime.Now.Subtract(dateBeforeSuspension);
			
            if(timeDelta.TotalMinutes > minimalSuspensionTimeInMinutes) {
				ES2.Save(false, "FirstLaunch");

                if(ScreenManager.instance != null) {
                    ScreenManager.instance.showScreen(ScreenManager.screenName.daily);
                }
            }
        }

        if(pauseStatus) {
            dateBeforeSuspension = DateTime.Now;
        }
    }

    void OnApplicationFocus(bool hasFocus) {
        if (hasFocus) {
            if(buyEvent) {
                buyEvent = false;
                return;
            }

            if(hasStarted) {
                Debug.Log("On App Resume Subscription check");
                setSubscription();
                updatePremium();
			}
        }
    }

    public void collectCurrency() {
        if(chunksTestingScene) {
            return;
        }

        StatisticsData.totalCurrency++;
        // totalCurrency counts pickups, while currencyBuff counts gems earned, two per pickup with
        // the subscription.
        StatisticsData.currencyBuff += doubledGems ? 2 : 1;
        ChallengeDispatcher.instance.checkProgress(progressType.CoinUP);
    }
	
	public void unlockPremium() {
        DoubledGems = true;

		// The first unlock records the key and passes true to the unlock calls; later unlocks pass
		// false.
		if (!ES2.Exists ("HasUnlockedPremium")) {
			ES2.Save (true, "HasUnlockedPremium");
			TrailMaterialSpawner.instance.unlockPremiumTrails (true);
			CharacterSelectionManager.instance.unlockPremiumCharacters (true);
		} else {
			TrailMaterialSpawner.instance.unlockPremiumTrails (false);
			CharacterSelectionManager.instance.unlockPremiumCharacters (false);
		}
	}

    public bool IsIphoneXDevice() {
        bool isIphoneX = false;
        return isIphoneX;
    }
}
