using UnityEngine;
using DG.Tweening;
using System.Collections;
using System;
using System.Collections.Generic;
using I2.Loc;
using VoxelBusters.NativePlugins;
using UnityEngine.UI;
using UnityEngine.Events;

public class RankShipPreview : MonoBehaviour
{

	public Transform slot;
	public float delay = 4f;
	public float sphereScale = 150.0f;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(delay);
		GameObject sphere = RankSystem.instance.getUnlockedSphere();
		// No rank character is left to give: the slot stays empty.
		if (sphere == null) yield break;
		GameObject child = Instantiate(sphere);
		child.transform.SetParent(slot);
		child.transform.localPosition = Vector3.zero;
		child.transform.localEulerAngles = CharacterSelectionManager.instance.localCharacterRotation;
		child.transform.localScale = Vector3.one * sphereScale;
		// Layer 5 is Unity's built-in UI layer. Only direct children are moved, not deeper
		// descendants.
		child.layer = 5;
		for (int o = 0; o < child.transform.childCount; o++)
		{
			child.transform.GetChild(o).gameObject.layer = 5;
		}
		colorShip(child);
	}

	public void colorShip(GameObject ship)
	{
		var tmpList = new List<Material>();
		// Matching materials are collected from each child's subtree and then again from the whole
		// ship, so child materials can appear twice. A second hue set is harmless because it
		// writes the same hue again.
		for (int o = 0; o < ship.transform.childCount; o++)
		{
			var r = ship.transform.GetChild(o).GetComponentsInChildren<Renderer>();
			for (int j = 0; j < r.Length; j++)
			{
				for (int k = 0; k < r[j].materials.Length; k++)
				{
					// Reading Renderer.materials gives per-renderer material instances, so
					// recoloring touches only this ship and not the shared assets.
					var curName = r[j].materials[k].name;
					if (curName.Contains("playerColor1") || curName.Contains("playerEpic") || curName.Contains("playerBase") || curName.Contains("playerColor2"))
					{
						tmpList.Add(r[j].materials[k]);
					}
				}
			}
		}
		var rr = ship.GetComponentsInChildren<Renderer>();
		for (int j = 0; j < rr.Length; j++)
		{
			for (int k = 0; k < rr[j].materials.Length; k++)
			{
				var curName = rr[j].materials[k].name;
				if (curName.Contains("playerColor1") || curName.Contains("playerEpic") || curName.Contains("playerBase") || curName.Contains("playerColor2"))
				{
					tmpList.Add(rr[j].materials[k]);
				}
			}
		}

		HSBColor color_HSB;
		var c = Color.blue;
		// Falls back to blue when no "ranks" group exists. With several matches the last one wins.
		for (int k = 0; k < CharactersHolder.staticCharGroups.Length; k++)
		{
			if (CharactersHolder.staticCharGroups[k].groupName.Equals("ranks"))
			{
				c = CharactersHolder.staticCharGroups[k].textColor;
			}
		}
		// Only the hue is taken from the group color; each material keeps its own saturation and
		// brightness.
		var newColor = new HSBColor(c).h;

		foreach (var m in tmpList)
		{
			color_HSB = new HSBColor(m.GetColor("_Color"));
			color_HSB.h = newColor;
			m.SetColor("_Color", color_HSB.ToColor());
			if (m.HasProperty("_UnlitColor"))
			{
				color_HSB = new HSBColor(m.GetColor("_UnlitColor"));
				color_HSB.h = newColor;
				m.SetColor("_UnlitColor", color_HSB.ToColor());
			}
		}
	}
}

public class RankSystem : MonoBehaviour
{
	public static RankSystem instance;
	public List<Rank> names;
	public List<Sprite> icons;
	int rank = 0;
	int maxExperience = 1;
	public float rateUsReward = 400.0f;
	public int characterRewardRankFactor = 5;

	void Awake()
	{
		instance = this;
		var mytxtData = (TextAsset)Resources.Load("ranks");
		string txt = mytxtData.text;

		RootRanks list = JsonUtility.FromJson<RootRanks>(txt);
		names = list.ranks;
		foreach (var _rank in names)
		{
			_rank.init();
		}
	}

	/// <summary>
	/// Ranks are 1-based in StatisticsData but 0-based in the list. The index is clamped, so rank 0
	/// or a rank past the list returns the first or last entry.
	/// </summary>
	public Rank getCurrentRank()
	{
		var res = names[Mathf.Clamp(StatisticsData.rank - 1, 0, names.Count - 1)];
		return res;
	}

	public Rank getSpecifiedRank(int id)
	{
		var res = names[Mathf.Clamp(id - 1, 0, names.Count - 1)];
		return res;
	}

	/// <summary>
	/// Each formula must stay identical to getExperience, which previews the same amounts without
	/// applying them. A reward type not listed adds nothing and returns false.
	/// </summary>
	public bool addExperience(int value, reward type)
	{
		var res = false;
		switch (type)
		{
			case reward.buyNewSphere:
				res = reportRankProgress(200 * value);
				break;
			case reward.rateUs:
				res = reportRankProgress((int)rateUsReward);
				break;
			case reward.runReward:
				res = reportRankProgress(2 * value);
				break;
			case reward.challengeReward:
				// Challenge rewards have a base of 475 plus 25 per unit: value 1 gives 500, value
				// 4 gives 575.
				res = reportRankProgress(475 + 25 * value);
				break;
			case reward.dailyReward:
				res = reportRankProgress(500 * value);
				break;
		}
		return res;
	}

	public int getExperience(int value, reward type)
	{
		var res = 0;
		switch (type)
		{
			case reward.buyNewSphere:
				res = 200 * value;
				break;
			case reward.rateUs:
				res = (int)rateUsReward;
				break;
			case reward.runReward:
				res = 2 * value;
				break;
			case reward.challengeReward:
				res = 475 + 25 * value;
				break;
			case reward.dailyReward:
				res = 500 * value;
				break;
		}
		return res;
	}

	public bool reportRankProgress(int progress)
	{
		StatisticsData.experience += progress;
		// Strictly greater: landing exactly on the threshold does not rank up. At most one rank is
		// gained per call, so a large award can leave experience above the new threshold until the
		// next report.
		if (StatisticsData.experience > getMaxProgress())
		{
			// The overflow carries into the new rank. getMaxProgress is read again here before
			// rank is incremented, so the old rank's threshold is subtracted.
			StatisticsData.experience -= getMaxProgress();
			StatisticsData.rank++;
			TrailSystem.instance.unlockTrail(StatisticsData.rank);
			GameAnalyticsManager.instance.reportProgress("Ranks:" + StatisticsData.rank);
			GameCenterController.instance.reportRank(StatisticsData.rank);
			// Progress is saved on both branches so experience persists even without a rank up.
			StatisticsData.save();
			return true;
		}
		else
		{
			StatisticsData.save();
			return false;
		}
	}

	public GameObject getUnlockedSphere()
	{
		return CharactersHolder.unlockNextSphere(sphereType.ranks);
	}

	public Texture2D getUnlockedRoadMaterial()
	{
		var unlockedRoad = TrailSystem.instance.getLastUnlock();
		return unlockedRoad.icon;
	}

	public float[] getRankProgress()
	{
		// Returns fraction, current experience and threshold in that order; callers index the
		// array by position.
		return new float[] { (float)StatisticsData.experience / (float)getMaxProgress(), StatisticsData.experience, getMaxProgress() };
	}

	public Sprite getRankIcon(string _name)
	{
		Sprite sprite = null;
		// No early exit, so when icon names are duplicated the last match wins. Returns null when
		// nothing matches.
		for (int k = 0, i = icons.Count; k < i; k++)
		{
			if (icons[k].name == _name)
			{
				sprite = icons[k];
			}
		}
		return sprite;
	}

	/// <summary>
	/// Rounds val to the nearest multiple of round, with halves going up: roundTo(2499, 1000) is
	/// 2000 and roundTo(2500, 1000) is 3000. A round of zero would divide by zero in the modulo.
	/// </summary>
	int roundTo(int val, int round)
	{
		if ((float)round / 2.0f > val % round)
			return Mathf.FloorToInt((float)val / (float)round) * round;
		else
			return Mathf.CeilToInt((float)val / (float)round) * round;
	}

	/// <summary>
	/// Threshold is cached per rank: it recomputes only when StatisticsData.rank moves past the
	/// cached rank, otherwise the stored maxExperience is returned. Starting with rank 0 and
	/// maxExperience 1 forces a real computation on first use for any rank of 1 or more.
	/// </summary>
	int getMaxProgress()
	{
		if (rank >= StatisticsData.rank)
			return maxExperience;

		// Raising to the power 1 keeps the curve linear: rank 3 gives 3000, so each rank needs
		// 1000 more experience than the one before. Changing the exponent changes every threshold
		// after rounding.
		var valForRound = (int)(1000 * Mathf.Pow(StatisticsData.rank, 1));
		var _maxExperience = roundTo(valForRound, 1000);

		rank = StatisticsData.rank;
		maxExperience = _maxExperience;

		return _maxExperience;
	}
}


public class RankUpScreenController : MonoBehaviour
{
	public Image prevRankImage;
	public Text prevRankName;
	public Image newRankImage;
	public Text newRankName;

	public GameObject spheresScreen;
	public GameObject roadScreen;

	void Awake()
	{
	}

	void Start()
	{
		Rank rank_new = RankSystem.instance.getCurrentRank();
		newRankImage.sprite = rank_new.icon;
		newRankName.text = ScriptLocalization.Get(rank_new.title_name);

		// The previous rank is rank minus one. Because of clamping, at rank 1 this shows the same
		// entry as the new rank.
		Rank rank_prev = RankSystem.instance.getSpecifiedRank(StatisticsData.rank - 1);
		prevRankImage.sprite = rank_prev.icon;
		prevRankName.text = ScriptLocalization.Get(rank_prev.title_name);

		// Reward panels show only up to rank 30 and while trails remain locked. Every
		// characterRewardRankFactor-th rank shows the sphere panel instead of the road panel.
		if (StatisticsData.rank <= 30 && TrailSystem.instance.unlockedTrails != TrailSystem.instance.trailsGroup.trails.Count)
		{
			if (StatisticsData.rank % CharactersHolder.instance.characterRewardRankFactor == 0 && StatisticsData.rank != 0)
			{
				spheresScreen.SetActive(true);
				roadScreen.SetActive(false);
			}
			else
			{
				spheresScreen.SetActive(false);
				roadScreen.SetActive(true);
			}
		}
		else
		{
			spheresScreen.SetActive(false);
			roadScreen.SetActive(false);
		}
	}

	public void fadeInAmbient()
	{
		AudioManager.instance.fadeIn("menu", -1, false);
	}

	void OnDestroy()
	{
		TopBar.instance.paused = false;
	}
}

[System.Serializable]
public class RootRanks
{
	public List<Rank> ranks;
}

public class RateUsScreen : MonoBehaviour
{
	public int runsInterval = 0;
	public int minimalRequiredRuns = 0;

	public UnityEvent closeEvent;

	void Start()
	{
		// The run count is recorded when the prompt appears, whatever the player then chooses.
		// "Later" therefore restarts the interval, while Yes and No suppress the prompt
		// permanently.
		ES2.Save<int>(StatisticsData.totalRuns, "RateUsShowedAt");
	}

	public void openStore()
	{
		NPBinding.Utility.OpenStoreLink(NPSettings.Application.StoreIdentifier);

		ES2.Save<bool>(true, "RateUsClicked");        
		close();
	}

	public void clickedNo()
	{
		ES2.Save<bool>(true, "RateUsClicked");
		close();
	}

	public void later()
	{
		close();
	}

	public void close()
	{
		closeEvent.Invoke();
	}

	public void destroy()
	{
		Destroy(gameObject);
	}

	public bool canBeShowed()
	{
		var clicked = false;
		if (ES2.Exists("RateUsClicked"))
		{
			clicked = ES2.Load<bool>("RateUsClicked");
		}

		// On the first check, with no record saved, runsSinceLast is set equal to runsInterval, so
		// the interval test passes and only minimalRequiredRuns gates the prompt.
		var runsSinceLast = StatisticsData.totalRuns;
		if (ES2.Exists("RateUsShowedAt"))
		{
			runsSinceLast = StatisticsData.totalRuns - ES2.Load<int>("RateUsShowedAt");
		}
		else
		{
			runsSinceLast = runsInterval;
		}
		return !clicked && StatisticsData.totalRuns >= minimalRequiredRuns && runsSinceLast >= runsInterval;
	}
}

public class ScoreParticleController : MonoBehaviour {
	public static int expAmount;
	public static bool isReady = false;
	public static ScoreParticleController instance;

	void Start () {
		instance = this;
	}

	public void SetReady()
	{
		isReady = true;
	}

	public void EmitParticle () {
		
		// Emitting needs both a pending amount and SetReady. Both are cleared afterwards, so each
		// amount plays once.
		if(expAmount == 0 || !isReady)
			return;

		instance = this;
		ParticleAttractor[] objs = GetComponentsInChildren<ParticleAttractor>();
		foreach (var obj in objs) {
			obj.Play(TopBar.instance.updateExp, expAmount, false);
		}

		expAmount = 0;//just in a case
		isReady = false;//just in a case
	}

}

public class ScreenManager : MonoBehaviour
{
	public static ScreenManager instance;

	public GameObject rankUpScreen;
	public GameObject premiumScreen;
	public GameObject shipUnlock;
	public GameObject getMoreGems;
	public GameObject daily;
	public GameObject rateUs;
	public GameObject premiumReward;
	public GameObject goPremium;

	[System.Serializable]
	public enum screenName
	{
		none,
		rank,
		premium,
		shipUnlock,
		getMoreGems,
		daily,
		rateUs,
		premiumReward,
		goPremium,
	}

	public screenName currentScreen { get; set; }
	public Transform fullScreenSlot;

	private Image blocktouch;

	private int inQueue;
	private screenName nextScreen;

	private bool isBlockedScreen;

	public MenuManager menuManager;

	private void Awake()
	{
		instance = this;
		// A rank up saved from an earlier session is shown on the first scene load of the app.
		if (!GameManager.bAlreadyPlayed && ES2.Exists("RankUpToShow") && ES2.Load<bool>("RankUpToShow"))
		{
			showScreen(screenName.rank);
		}
	}

	void Start()
	{
		blocktouch = GetComponent<Image>();
		if (fullScreenSlot == null)
		{
			fullScreenSlot = transform;
		}
	}

	public bool isManagerEmpty()
	{
		return transform.childCount == 0 && fullScreenSlot.childCount == 0;
	}

	public void showScreen(screenName _screen)
	{
		StartCoroutine(showScreenCoroutine(_screen));
	}

	public void allowScreen()
	{
		isBlockedScreen = false;
	}

	public void blockScreen()
	{
		isBlockedScreen = true;
	}

	public void showPremiumScreen()
	{
		if (currentScreen == screenName.getMoreGems)
		{
			GetMoreGemsScreen.instance.closeButton.onClick.Invoke();
		}
		// The first premium request on the go-premium screen only triggers its button. Premium
		// opens once isPressed is set.
		if (currentScreen == screenName.goPremium && !GoPremiumScreen.instance.isPressed)
		{
			GoPremiumScreen.instance.GoPremium();
			return;
		}
		if (currentScreen == screenName.daily)
		{
			DailyRewardController.instance.hideScreen();
		}
		if (TopBar.instance != null)
		{
			TopBar.instance.hide();
		}
		showScreen(screenName.premium);
	}

	private IEnumerator showScreenCoroutine(screenName _screen)
	{
		Debug.Log("showScreenCoroutine: " + _screen);
		// A screen already queued as next, or currently showing, is dropped. Only the latest
		// queued screen is tracked, so an earlier one waiting in the queue can still be requested
		// twice.
		if (nextScreen == _screen || currentScreen == _screen)
		{
			Debug.LogFormat("break, screen to display: {0}, current screen: {1}, next screen: {2}", _screen, currentScreen, nextScreen);
			yield break;
		}

		inQueue++;
		nextScreen = _screen;
		
		// Screens are shown one at a time. Each coroutine waits until both parents are empty and
		// nothing blocks the screen, so waiters can wake on the same frame.
		yield return new WaitUntil(() => (isManagerEmpty() && !isBlockedScreen));
		
		blocktouch.enabled = true;
		GameObject curObj;

		if (TelbetorPromoSquareController.instance && _screen != screenName.daily)
			TelbetorPromoSquareController.instance.hide();

		// During gameplay only the rank screen is built, with timeScale set back to 1 so its
		// animations run. Other screen types are dropped here but still leave the queue.
		if (GameManager.currentScene == SceneName.gameplay)
		{
			if (_screen == screenName.rank)
			{
				Time.timeScale = 1;
				curObj = Instantiate(rankUpScreen);
				curObj.transform.SetParent(transform);
				curObj.GetComponent<RectTransform>().localPosition = Vector3.zero;
				curObj.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
				curObj.GetComponent<RectTransform>().localScale = Vector3.one;
				curObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				curObj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			}

			inQueue--;

			// Only the last pending request restores input, once every screen has closed, so a
			// shorter queue never unblocks touches early.
			if (inQueue == 0)
			{
				yield return new WaitUntil(() => isManagerEmpty());
				nextScreen = screenName.none;
				yield return new WaitForSeconds(0.01f);
				blocktouch.enabled = false;
			}
			yield break;
		}

		currentScreen = _screen;
		if (_screen == screenName.premium)
		{
			curObj = Instantiate(premiumScreen);
			curObj.transform.SetParent(transform);
			if (TopBar.instance != null)
			{
				TopBar.instance.hide();
			}
		}
		else if (_screen == screenName.rank)
		{
			curObj = Instantiate(rankUpScreen);
			curObj.transform.SetParent(transform);
		}
		else if (_screen == screenName.getMoreGems)
		{
			curObj = Instantiate(getMoreGems);
			curObj.transform.SetParent(transform);
		}
		else if (_screen == screenName.daily)
		{
			curObj = Instantiate(daily);
			curObj.transform.SetParent(transform);
		}
		else if (_screen == screenName.rateUs)
		{
			curObj = Instantiate(rateUs);
			curObj.transform.SetParent(transform);
		}
		else if (_screen == screenName.premiumReward)
		{
			curObj = Instantiate(premiumReward);
			curObj.transform.SetParent(transform);
		}
		else if (_screen == screenName.goPremium)
		{
			curObj = Instantiate(goPremium);
			curObj.transform.SetParent(transform);
		}
		else
		{
			curObj = Instantiate(shipUnlock);
			curObj.transform.SetParent(transform);
		}
		curObj.GetComponent<RectTransform>().localPosition = Vector3.zero;
		curObj.GetComponent<RectTransform>().localScale = Vector3.one;
		curObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
		curObj.GetComponent<RectTransform>().offsetMin = Vector2.zero;

		inQueue--;

		if (inQueue == 0)
		{
			yield return new WaitUntil(() => isManagerEmpty());
			nextScreen = screenName.none;
			currentScreen = screenName.none;
			if (TelbetorPromoSquareController.instance && Mathf.RoundToInt(ScrollViewLocker.value) == 2)
				TelbetorPromoSquareController.instance.show(false);
			yield return new WaitForSeconds(0.01f);
			blocktouch.enabled = false;
		}
	}

	public void ShowDailyScreen()
	{
		Debug.Log("add daily rewards activator");
		StartCoroutine(showScreenCoroutine(screenName.daily));
	}

	public void showPremiumReward()
	{
		StartCoroutine(showScreenCoroutine(screenName.premiumReward));
	}

	public void showGoPremiumScreen()
	{
		StartCoroutine(showScreenCoroutine(screenName.goPremium));
	}

	public bool isTrailScreenActive()
	{
		return menuManager.isTrailScreenActive();
	}

	public GameObject getTrailScreen()
	{
		return menuManager.getTrailScreen();
	}
}

public class ScrollViewLocker : MonoBehaviour
{
    public static float value;
    public static ScrollViewLocker instance;
    public int numberOfSteps = 0;
    public float mouseX = 0.0f;
    public bool bDisable = false;
    public float targetValue = 0.0f;
    public bool bNavBar = false;

    private Scrollbar scroll;

    private bool bDirection = true;

    private float touchDelta = 0.0f;
    private Vector2 startPosition = Vector2.zero;
    private bool soundSwitch = true;

    private void Awake()
    {
        instance = this;
    }

    private Vector3 debugPos = new Vector3();


    void Start()
    {
        scroll = GetComponent<Scrollbar>();
        value = 2;
        targetValue = 2;
    }

    void Update()
    {
        if (bNavBar)
        {
            value = scroll.value * numberOfSteps;

            // value is kept in step units, from 0 to numberOfSteps; the scrollbar itself runs from
            // 0 to 1. Lerping toward targetValue eases the bar.
            scroll.value = Mathf.Lerp(scroll.value * numberOfSteps, targetValue, Time.deltaTime * 5 * GameMenu.instance.navigationBarAnimationSpeed) / numberOfSteps;
        }
    }

    public void rewriteValue(float val)
    {
        // Step 2 is the character page. Entering it from page 0 or 1 brings the character in, and
        // leaving it for a lower page moves it out.
        if ((int)val >= 2)
        {
            if ((int)targetValue == 1 || (int)targetValue == 0)
            {
                PlayerController.instance.swapCharacter();
                PlayerController.instance.moveIn();
            }
        }
        else
        {
            if ((int)val < 2 && ((int)targetValue != 1 && (int)targetValue != 0))
            {
                PlayerController.instance.moveOut();
            }
        }
        BackgroundSet.instance.fadeTo((menuScreen)(int)val);
        targetValue = val;
        bNavBar = true;

        if (Mathf.Abs(targetValue - value) > 0.1f)
            AudioManager.instance.playMenuSound("menusweep");

        if (Mathf.RoundToInt(targetValue) == 2 && TelbetorPromoSquareController.instance && ScreenManager.instance.isManagerEmpty())
            TelbetorPromoSquareController.instance.show(false);
        else if (TelbetorPromoSquareController.instance)
            TelbetorPromoSquareController.instance.hide();
    }

    public void cleanDelta()
    {
        touchDelta = 0.0f;
    }
}

public class SetRenderTextureSize : MonoBehaviour
{

	void Start()
	{
		// Expects at least four ancestor levels, with the fourth carrying a RectTransform. This
		// copies that ancestor's size and position.
		Vector2 sd = transform.parent.parent.parent.parent.GetComponent<RectTransform>().sizeDelta;
		GetComponent<RectTransform>().sizeDelta = sd;
		transform.position = transform.parent.parent.parent.parent.position;
	}

}

public class SettingController : MonoBehaviour
{
	public Toggle music;
	public Toggle sounds;
	public Slider sensitivitySlider;

	private bool leftApp = false;
	public GameObject goPremiumButton;

	void Start()
	{
		if (ES2.Exists("bIsSoundOn"))
		{
			GameManager.bIsSoundOn = ES2.Load<bool>("bIsSoundOn");
			sounds.isOn = GameManager.bIsSoundOn;
		}
		if (ES2.Exists("bIsMusicOn"))
		{
			GameManager.bIsMusicOn = ES2.Load<bool>("bIsMusicOn");
			music.isOn = GameManager.bIsMusicOn;
		}

		sensitivitySlider.minValue = GameManager.instance.minSensitivity;
		sensitivitySlider.maxValue = GameManager.instance.maxSensitivity;

		if (ES2.Exists("sensitivitySetting"))
		{
			GameManager.sensitivitySetting = ES2.Load<float>("sensitivitySetting");
			sensitivitySlider.value = GameManager.sensitivitySetting;
		}
		else
		{
			setSensitivity(1);
			sensitivitySlider.value = 1;
		}
	}

	public void rateMyApp()
	{
		NPBinding.Utility.OpenStoreLink(NPSettings.Application.StoreIdentifier);
	}

	public void openFacebook()
	{
		StartCoroutine("OpenFacebookPage");
	}

	public void toogleSound(bool state)
	{
		GameManager.bIsSoundOn = state;
		AudioManager.instance.toggleVolume(AudioManager.soundGroup.sfx, GameManager.bIsSoundOn);
		ES2.Save<bool>(state, "bIsSoundOn");
	}

	public void toogleMusic(bool state)
	{
		GameManager.bIsMusicOn = state;
		AudioManager.instance.toggleVolume(AudioManager.soundGroup.music, GameManager.bIsMusicOn);
		ES2.Save<bool>(state, "bIsMusicOn");
	}

	public void setSensitivity(float value)
	{
		GameManager.sensitivitySetting = value;
		ES2.Save<float>(value, "sensitivitySetting");
	}

	IEnumerator OpenFacebookPage()
	{
		leftApp = false;
		Application.OpenURL(GameMenu.instance.facebookPageAndroid);
		// If the app lost focus within half a second, the native page opened and the web fallback
		// is skipped; otherwise the browser URL is opened.
		yield return new WaitForSeconds(0.5f);
		if (leftApp)
		{
			leftApp = false;
		}
		else
		{
			Application.OpenURL(GameMenu.instance.facebookURL);
		}
	}
	bool openTwitterCalled = false;
	public void openTwitter()
	{
		Application.OpenURL(GameMenu.instance.twitterPage);
		openTwitterCalled = true;
		Invoke("checkTwitter", 0.5f);
	}

	void checkTwitter()
	{
		if(openTwitterCalled)
			Application.OpenURL(GameMenu.instance.twitterURL);

	}

	private void OnApplicationPause(bool pauseStatus)
	{
		leftApp = true;
		openTwitterCalled = false;
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		if (!hasFocus)
		{
			leftApp = true;
			openTwitterCalled = false;
		}
	}
	public void removeAds()
	{
		ScreenManager.instance.showScreen(ScreenManager.screenName.shipUnlock);
	}
	public void restorePurchases()
	{
		IAPPurchaser.instance.RestorePurchases();
	}

	public void checkPremium()
	{
		goPremiumButton.SetActive(!GameManager.DoubledGems);
	}
}

public class NameList : MonoBehaviour
{
    public GameObject[] groupNames;
    public UnityEvent onComplete;
    public DG.Tweening.Ease easing;
    public float duration;

    public void init()
    {
        StartCoroutine(initialize());
    }

    IEnumerator initialize()
    {
        // Builds 31 + groupID entries, cycling through the first three prefabs, so groupNames
        // needs at least three.
        var lenght = 30 + CharactersHolder.groupID;
        
        for (int i = 0; i <= lenght; i++)
        {
            GameObject obj = Instantiate(groupNames[i%3], transform.position, transform.rotation) as GameObject;
            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.one;

        }

        yield return null;

        StartCoroutine(animate());
    }

    IEnumerator animate()
    {
        yield return new WaitForSeconds(0.5f);

        // Scrolls the list so that its last 200 units stay in view.
        var anim = transform.DOLocalMoveY(Mathf.Abs(GetComponent<RectTransform>().sizeDelta.y - 200), duration, true).SetEase(easing);
        anim.Play();

        yield return new WaitForSeconds(duration);
        onComplete.Invoke();


    }
}

public class RotateWithSpeed : MonoBehaviour {

	public Vector3 rotationPerSecond;
    bool bEnable =false;
	void Start () {
	    // Freezes any Animator speed; rotation starts only once enable is called.
	    if(GetComponent<Animator>() != null)
            GetComponent<Animator>().SetFloat("speed", 0.0f);
	}

    public void enable()
    {


        bEnable = true;
            
    }

	void Update () {
	    if(bEnable)
         transform.Rotate(rotationPerSecond * Time.deltaTime);
	}
}
