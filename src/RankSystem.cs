/*
 * Loads the rank list from Resources/ranks.json and turns rewards into experience, ranking up when
 * the total passes a threshold. Awake must set instance before each Rank.init runs, because init
 * looks its icon up through it. Experience and rank live in StatisticsData, and getMaxProgress
 * caches the threshold for the last rank it saw.
 */
using UnityEngine;
using System.Collections.Generic;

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
		var ranksAsset = (TextAsset)Resources.Load("ranks");

		RootRanks list = JsonUtility.FromJson<RootRanks>(ranksAsset.text);
		names = list.ranks;
		foreach (var _rank in names)
		{
			_rank.init();
		}
	}

	public Rank getCurrentRank()
	{
		// Ranks are 1-based: rank 1 maps to names[0], and values below 1 or past the list clamp to
		// the first or last entry.
		return names[Mathf.Clamp(StatisticsData.rank - 1, 0, names.Count - 1)];
	}

	public Rank getSpecifiedRank(int id)
	{
		return names[Mathf.Clamp(id - 1, 0, names.Count - 1)];
	}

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
				// Example: challengeReward with value 3 gives 475 + 75 = 550; a type not listed
				// adds nothing and returns false.
				res = reportRankProgress(475 + 25 * value);
				break;
			case reward.dailyReward:
				res = reportRankProgress(500 * value);
				break;
		}
		return res;
	}

	/// <summary>
	/// Same amounts as addExperience, computed without applying them.
	/// </summary>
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
		// Strictly greater, so exactly reaching the threshold does not rank up, and at most one
		// rank is gained per call; e.g. rank 1 holding 900, plus 300, gives 1200 > 1000 and leaves
		// 200 at rank 2.
		if (StatisticsData.experience > getMaxProgress())
		{
			StatisticsData.experience -= getMaxProgress();
			StatisticsData.rank++;
			TrailSystem.instance.unlockTrail(StatisticsData.rank);
			GameAnalyticsManager.instance.reportProgress("Ranks:" + StatisticsData.rank);
			GameCenterController.instance.reportRank(StatisticsData.rank);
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
		// Fraction, current experience and threshold; e.g. 500 of 2000 gives 0.25.
		return new float[] { (float)StatisticsData.experience / getMaxProgress(), StatisticsData.experience, getMaxProgress() };
	}

	public Sprite getRankIcon(string _name)
	{
		Sprite sprite = null;
		// If several sprites share the name the last one wins; no match gives null.
		for (int k = 0, i = icons.Count; k < i; k++)
		{
			if (icons[k].name == _name)
			{
				sprite = icons[k];
			}
		}
		return sprite;
	}

	int roundTo(int val, int round)
	{
		if (round / 2.0f > val % round)
			return Mathf.FloorToInt((float)val / round) * round;
		else
			return Mathf.CeilToInt((float)val / round) * round;
	}

	/// <summary>
	/// Recomputes only when StatisticsData.rank has risen above the cached rank, otherwise returns
	/// the cached value (1 at rank 0). Example: rank 3 gives 3000, which roundTo leaves as it is.
	/// </summary>
	int getMaxProgress()
	{
		if (rank >= StatisticsData.rank)
			return maxExperience;

		var valForRound = (int)(1000 * Mathf.Pow(StatisticsData.rank, 1));
		var _maxExperience = roundTo(valForRound, 1000);

		rank = StatisticsData.rank;
		maxExperience = _maxExperience;

		return _maxExperience;
	}
}
