/*
 * Queues full-screen popups so that only one is on screen at a time. Each request runs its own
 * coroutine, which waits until the manager and fullScreenSlot have no children and blocking is
 * off, then instantiates the matching prefab under this transform. inQueue counts requests not yet
 * shown; once the last popup is gone, the state resets and the touch-blocking Image is switched
 * off. During gameplay only the rank popup is spawned, and other requests there are used up
 * without a screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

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
		// A rank-up saved earlier is queued when this loads, unless GameManager.bAlreadyPlayed is
		// set.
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
		// When fullScreenSlot defaults to this transform, both checks look at the same children.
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
		// Clears screens that would otherwise hold up the queue; a goPremium screen not yet
		// pressed runs its own premium flow instead of a new popup.
		if (currentScreen == screenName.getMoreGems)
		{
			GetMoreGemsScreen.instance.closeButton.onClick.Invoke();
		}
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
		// Drops a repeat of the shown or most recently queued screen; nextScreen holds only the
		// latest request.
		if (nextScreen == _screen || currentScreen == _screen)
		{
			Debug.LogFormat("break, screen to display: {0}, current screen: {1}, next screen: {2}", _screen, currentScreen, nextScreen);
			yield break;
		}

		inQueue++;
		nextScreen = _screen;
		
		yield return new WaitUntil(() => (isManagerEmpty() && !isBlockedScreen));
		
		// The full-screen Image stops touches reaching the menu until the queue drains.
		blocktouch.enabled = true;
		GameObject curObj;

		// The promo square is hidden for every popup except daily.
		if (TelbetorPromoSquareController.instance && _screen != screenName.daily)
			TelbetorPromoSquareController.instance.hide();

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

			// Only the last pending request waits for the popup to close and resets state; earlier
			// ones just finish.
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
			// Any value not matched above, including shipUnlock, lands here.
			curObj = Instantiate(shipUnlock);
			curObj.transform.SetParent(transform);
		}
		// Zero offsets stretch the popup to fill its parent.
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
			// The promo square returns only if the scroll view rests on the main menu page.
			if (TelbetorPromoSquareController.instance && Mathf.RoundToInt(ScrollViewLocker.value) == (int)menuScreen.main)
				TelbetorPromoSquareController.instance.show(false);
			// The short delay holds the touch block for a moment after the last popup goes.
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
