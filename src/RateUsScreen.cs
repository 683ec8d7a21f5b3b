/*
 * Rate-us popup that records in ES2 when it was last shown and whether the player answered.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.Events;

public class RateUsScreen : MonoBehaviour
{
	public int runsInterval = 0;
	public int minimalRequiredRuns = 0;

	public UnityEvent closeEvent;

	void Start()
	{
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

	/// <summary>
	/// Only closes, so the popup can return once runsInterval more runs pass.
	/// </summary>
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

		var runsSinceLast = StatisticsData.totalRuns;
		if (ES2.Exists("RateUsShowedAt"))
		{
			runsSinceLast = StatisticsData.totalRuns - ES2.Load<int>("RateUsShowedAt");
		}
		else
		{
			// Never shown before: the interval test passes and only minimalRequiredRuns applies.
			// Otherwise, e.g. shown at run 10 with interval 5, it is allowed again from run 15.
			runsSinceLast = runsInterval;
		}
		return !clicked && StatisticsData.totalRuns >= minimalRequiredRuns && runsSinceLast >= runsInterval;
	}
}
