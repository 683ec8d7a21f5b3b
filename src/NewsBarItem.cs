/*
 * Describes one main menu news bar as a ScriptableObject. init builds the behaviour object for
 * behaviourType, which the requirement, update, tap and hidden calls pass through to; for two
 * types it also seeds the counter saved in ES2 under nameOfGameObject + "_intervalCounter".
 * intervalStep counts that saved value down, checkAvailability combines it with minimalRunsAmount,
 * unlockWay and the behaviour's requirements, and reset restarts the countdown. init must run
 * before any call that reaches behaviourClass.
 */
using UnityEngine;

public class NewsBarItem : ScriptableObject
{
	public string nameOfGameObject;

	public int interval;

	[HideInInspector]
	public int intervalCounter;

	public bool unlockTrigger;

	public GameObject backgroundPrefab;

	public NewsBarUnlockType unlockWay;

	public NewsBarBehaviourType behaviourType;

	private NewsBarBehaviour behaviourClass;

	public float mainMenuMoveInDelay;

	public int minimalRunsAmount;

	public void init()
	{
		switch (behaviourType)
		{
		case NewsBarBehaviourType.WinASphere:
			behaviourClass = new WinASphereBar();
			break;
		case NewsBarBehaviourType.RateUs:
			behaviourClass = new RateUsBar();
			break;
		case NewsBarBehaviourType.RewardedVideo:
		{
			behaviourClass = new RewardedVideo();
			// On the first run the counter gets one extra step: with interval 2 it is saved as 3,
			// and the first intervalStep brings it to 2.
			int counter = interval;
			if (StatisticsData.totalRuns == 0)
			{
				counter = interval + 1;
			}
			ES2.Save(counter, nameOfGameObject + "_intervalCounter");
			break;
		}
		case NewsBarBehaviourType.GiftTimer:
			behaviourClass = new GiftTimer();
			break;
		case NewsBarBehaviourType.OpenGift:
			behaviourClass = new OpenGift();
			break;
		case NewsBarBehaviourType.RemoveAds:
			behaviourClass = new RemoveAds();
			break;
		case NewsBarBehaviourType.NewSphereProgress:
			behaviourClass = new NewSphereProgress();
			break;
		case NewsBarBehaviourType.ShareBar:
			behaviourClass = new ShareBar();
			break;
		case NewsBarBehaviourType.DoubleGems:
			behaviourClass = new DoubleGems();
			break;
		case NewsBarBehaviourType.CPS:
			behaviourClass = new CPSNewsBar();
			break;
		case NewsBarBehaviourType.TelbetorSquare:
		{
			behaviourClass = new TelbetorPromoSquare();
			// Saved one step above interval, or two steps above on the first run.
			int counter = interval + 1;
			if (StatisticsData.totalRuns == 0)
			{
				counter++;
			}
			ES2.Save(counter, nameOfGameObject + "_intervalCounter");
			break;
		}
		}
	}

	public void intervalStep()
	{
		if (ES2.Exists(nameOfGameObject + "_intervalCounter"))
		{
			intervalCounter = ES2.Load<int>(nameOfGameObject + "_intervalCounter");
		}
		else
		{
			intervalCounter = interval;
		}
		// Only this method and reset set the field, so checkAvailability sees the value from the
		// latest of these calls rather than what init saved.
		intervalCounter = (int)Mathf.Clamp(intervalCounter - 1f, 0f, float.PositiveInfinity);
		ES2.Save(intervalCounter, nameOfGameObject + "_intervalCounter");
	}

	public bool checkAvailability()
	{
		bool result = false;
		// RewardedVideo ignores minimalRunsAmount and unlockWay. Other types need enough runs:
		// Interval then also needs the counter at zero, SpecialTrigger needs only the
		// requirements, and any other unlockWay gives false.
		if (behaviourType == NewsBarBehaviourType.RewardedVideo)
		{
			if (intervalCounter <= 0 && behaviourClass.requirements())
			{
				result = true;
			}
		}
		else if (minimalRunsAmount <= StatisticsData.totalRuns)
		{
			if (unlockWay == NewsBarUnlockType.Interval)
			{
				if (intervalCounter <= 0 && behaviourClass.requirements())
				{
					result = true;
				}
			}
			else if (unlockWay == NewsBarUnlockType.SpecialTrigger && behaviourClass.requirements())
			{
				result = true;
			}
		}
		return result;
	}

	public bool checkMinimalRuns()
	{
		if (minimalRunsAmount <= StatisticsData.totalRuns)
		{
			return true;
		}
		return false;
	}

	public bool checkRequirments()
	{
		return behaviourClass.requirements();
	}

	/// <summary>
	/// Called when the bar is shown: init runs again, which for RewardedVideo and TelbetorSquare
	/// saves their padded counter, and then the plain interval is saved over it.
	/// </summary>
	public void reset()
	{
		init();
		unlockTrigger = false;
		intervalCounter = interval;
		ES2.Save(intervalCounter, nameOfGameObject + "_intervalCounter");
		AudioManager.instance.playMenuSound("mainmenusweepin");
	}

	public void update(object go)
	{
		behaviourClass.updatedBehaviour(go);
	}

	public void onClick()
	{
		behaviourClass.actionOnTap();
	}

	public bool isHidden()
	{
		return behaviourClass.isHidden();
	}

	public NewsBarBehaviour getBehaviourClass()
	{
		return behaviourClass;
	}
}
