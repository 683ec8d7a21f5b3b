/*
 * Chooses and shows the main menu's news bar. On each enable it steps every waterfall counter,
 * then picks the share bar after a new high score if it is available, otherwise the first
 * available waterfall item; testingBar overrides both. The chosen item's controller in bars is
 * matched by asset name, its optional background is spawned behind it, both appear once no
 * interstitial is showing, and the item is reset. setToCPS, setOpenGift and setGiftTimer switch to
 * a given bar at once, and a resume from pause can switch to CPS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewsSpawn : MonoBehaviour
{
	public static NewsSpawn instance;

	public NewsBarItem currentBar;

	public NewsBarItem cps;

	public NewsBarItem sharebar;

	public NewsBarItem testingBar;

	public NewsBarPriorityList waterfall;

	public List<NewBarController> bars = new List<NewBarController>();

	public int adReward = 50;

	public int freeGiftAmount = 6;

	/// <summary>
	/// OnEnable fires before Start on the first enable. This flag keeps onEnable from running
	/// before waterfall.Init, and Start makes that first call itself.
	/// </summary>
	private bool started;

	private HideNewsBar hideNewsBar;

	private void Awake()
	{
		instance = this;
		hideNewsBar = GetComponent<HideNewsBar>();
	}

	private void Start()
	{
		waterfall.Init();
		onEnable();
		started = true;
	}

	private void OnEnable()
	{
		if (started)
		{
			onEnable();
		}
	}

	private void onEnable()
	{
		// cps and sharebar are inited on every enable, so their behaviour objects exist for the
		// availability checks here and in OnApplicationPause.
		cps.init();
		sharebar.init();
		waterfall.updateBars();
		if (StatisticsData.bNewHighscore && sharebar.checkAvailability())
		{
			currentBar = sharebar;
		}
		else
		{
			currentBar = waterfall.getItem();
		}
		if (testingBar)
		{
			currentBar = testingBar;
		}
		if (currentBar != null)
		{
			// A non-zero move-in delay is handed to AnimateAnchoredUI as a flag and a value;
			// Approximately treats tiny delays as none.
			AnimateAnchoredUI.delayed = !Mathf.Approximately(currentBar.mainMenuMoveInDelay, 0f);
			AnimateAnchoredUI.delay = currentBar.mainMenuMoveInDelay;
			foreach (NewBarController bar in bars)
			{
				// Controllers are matched by the items' asset names, and only the first match is
				// shown. If none matches, the item is not reset.
				if (currentBar == null || bar.item.name != currentBar.name)
				{
					continue;
				}
				// Turned off here and switched back on by waitForInterstitial after at least one
				// frame, so the bar is activated afresh.
				bar.gameObject.SetActive(false);
				hideNewsBar.target = bar.gameObject.GetComponent<DG.Tweening.DOTweenAnimation>();
				if (currentBar.backgroundPrefab)
				{
					// Only one spawned background is kept: the previous one is destroyed before
					// the new one is made.
					if (hideNewsBar.Background)
					{
						Object.Destroy(hideNewsBar.Background.gameObject);
					}
					GameObject backgroundObj = Object.Instantiate(currentBar.backgroundPrefab);
					backgroundObj.transform.position = transform.position;
					backgroundObj.transform.SetParent(transform);
					RectTransform backTransform = backgroundObj.GetComponent<RectTransform>();
					// Zero offsets stretch the rect over its anchor area, and making it the first
					// sibling draws it behind the bars. Here it starts at zero scale and inactive,
					// while the set methods below show it at full scale right away.
					backTransform.offsetMax = Vector2.zero;
					backTransform.offsetMin = Vector2.zero;
					backgroundObj.transform.localScale = Vector3.zero;
					backgroundObj.transform.SetAsFirstSibling();
					backgroundObj.SetActive(false);
					StartCoroutine(waitForInterstitial(new GameObject[2] { bar.gameObject, backgroundObj }));
					hideNewsBar.Background = backgroundObj.GetComponent<DG.Tweening.DOTweenAnimation>();
				}
				else
				{
					StartCoroutine(waitForInterstitial(new GameObject[1] { bar.gameObject }));
				}
				currentBar.reset();
				break;
			}
		}
		else
		{
			AnimateAnchoredUI.delayed = false;
			AnimateAnchoredUI.delay = 0f;
		}
	}

	/// <summary>
	/// Waits at least one frame, then every frame while ShowInterstitial.isShowingNow is set,
	/// before activating the given objects.
	/// </summary>
	private IEnumerator waitForInterstitial(GameObject[] objs)
	{
		yield return null;
		while (ShowInterstitial.isShowingNow)
		{
			yield return null;
		}
		for (int i = 0; i < objs.Length; i++)
		{
			objs[i].SetActive(true);
		}
	}

	/// <summary>
	/// Unlike onEnable, every controller is visited: all whose item name matches are shown and
	/// reset, and all others are turned off.
	/// </summary>
	public void setToCPS()
	{
		instance = this;
		currentBar = cps;
		if (hideNewsBar.Background)
		{
			Object.Destroy(hideNewsBar.Background.gameObject);
		}
		if (currentBar != null)
		{
			AnimateAnchoredUI.delayed = !Mathf.Approximately(currentBar.mainMenuMoveInDelay, 0f);
			AnimateAnchoredUI.delay = currentBar.mainMenuMoveInDelay;
			foreach (NewBarController bar in bars)
			{
				if (currentBar != null && bar.item.name == currentBar.name)
				{
					hideNewsBar.target = bar.gameObject.GetComponent<DG.Tweening.DOTweenAnimation>();
					bar.gameObject.SetActive(true);
					if (currentBar.backgroundPrefab)
					{
						GameObject backgroundObj = Object.Instantiate(currentBar.backgroundPrefab);
						backgroundObj.transform.position = transform.position;
						backgroundObj.transform.SetParent(transform);
						RectTransform backTransform = backgroundObj.GetComponent<RectTransform>();
						backTransform.offsetMax = Vector2.zero;
						backTransform.offsetMin = Vector2.zero;
						backgroundObj.transform.localScale = Vector3.one;
						backgroundObj.transform.SetAsFirstSibling();
						backgroundObj.SetActive(true);
						hideNewsBar.Background = backgroundObj.GetComponent<DG.Tweening.DOTweenAnimation>();
					}
					currentBar.reset();
				}
				else
				{
					bar.gameObject.SetActive(false);
				}
			}
		}
	}

	public void setOpenGift()
	{
		if (hideNewsBar.Background)
		{
			Object.Destroy(hideNewsBar.Background.gameObject);
		}
		foreach (NewBarController bar in bars)
		{
			// Matched by the item's asset name, whereas OnApplicationPause compares
			// nameOfGameObject.
			if (bar.item.name.Equals("OpenGift"))
			{
				currentBar = bar.item;
				hideNewsBar.target = bar.gameObject.GetComponent<DG.Tweening.DOTweenAnimation>();
				bar.gameObject.SetActive(true);
				if (currentBar.backgroundPrefab)
				{
					GameObject backgroundObj = Object.Instantiate(currentBar.backgroundPrefab);
					backgroundObj.transform.position = transform.position;
					backgroundObj.transform.SetParent(transform);
					RectTransform backTransform = backgroundObj.GetComponent<RectTransform>();
					backTransform.offsetMax = Vector2.zero;
					backTransform.offsetMin = Vector2.zero;
					backgroundObj.transform.localScale = Vector3.one;
					backgroundObj.transform.SetAsFirstSibling();
					backgroundObj.SetActive(true);
					hideNewsBar.Background = backgroundObj.GetComponent<DG.Tweening.DOTweenAnimation>();
				}
				currentBar.reset();
			}
			else
			{
				bar.gameObject.SetActive(false);
			}
		}
	}

	public void setGiftTimer()
	{
		if (hideNewsBar.Background)
		{
			Object.Destroy(hideNewsBar.Background.gameObject);
		}
		foreach (NewBarController bar in bars)
		{
			if (bar.item.name.Equals("GiftTimer"))
			{
				currentBar = bar.item;
				hideNewsBar.target = bar.gameObject.GetComponent<DG.Tweening.DOTweenAnimation>();
				bar.gameObject.SetActive(true);
				if (currentBar.backgroundPrefab)
				{
					GameObject backgroundObj = Object.Instantiate(currentBar.backgroundPrefab);
					backgroundObj.transform.position = transform.position;
					backgroundObj.transform.SetParent(transform);
					RectTransform backTransform = backgroundObj.GetComponent<RectTransform>();
					backTransform.offsetMax = Vector2.zero;
					backTransform.offsetMin = Vector2.zero;
					backgroundObj.transform.localScale = Vector3.one;
					backgroundObj.transform.SetAsFirstSibling();
					backgroundObj.SetActive(true);
					hideNewsBar.Background = backgroundObj.GetComponent<DG.Tweening.DOTweenAnimation>();
				}
				currentBar.reset();
			}
			else
			{
				bar.gameObject.SetActive(false);
			}
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("qualedor promo:" + !TelbetorPromoDelegate.isShowing + "\n intertitial:" + !ShowInterstitial.bShowed + "\n incentivized:" + !IncentivizedAd.isShowed + ((cps.getBehaviourClass() != null) ? ("\n requirements:" + cps.getBehaviourClass().requirements()) : string.Empty) + "\n cps downloaded:" + CPS.Instance.isDownloaded);
		// Switches to CPS only on resume, and only when all of these hold: no promo, interstitial
		// or incentivized ad is showing; the CPS item has reached its minimal runs; its
		// initialised behaviour passes its requirements; and there is no current bar, or its
		// nameOfGameObject is not ShareBar, CPS or OpenGift. The hide animation is rewound first.
		if (!pauseStatus && !TelbetorPromoDelegate.isShowing && !ShowInterstitial.bShowed && !IncentivizedAd.isShowed && cps.checkMinimalRuns() && cps.getBehaviourClass() != null && cps.getBehaviourClass().requirements() && ((currentBar == null) || (!currentBar.nameOfGameObject.Equals("ShareBar") && !currentBar.nameOfGameObject.Equals("CPS") && !currentBar.nameOfGameObject.Equals("OpenGift"))))
		{
			hideNewsBar.rewind();
			setToCPS();
		}
	}
}
