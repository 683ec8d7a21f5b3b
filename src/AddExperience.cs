using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue of experience awards: x is the amount, y the kind (0 a run's score, 1 a completed
/// challenge, 2 a bought ship, 3 days of the daily reward). Awards wait until the menu is back,
/// then go to RankSystem and the top bar animates them. A rank-up is saved as "RankUpToShow"
/// until its screen shows, so a rank-up not yet seen is shown at the next start (ScreenManager).
/// </summary>
public class AddExperience : MonoBehaviour
{
	static List<Vector2> list = new List<Vector2>();
	static bool rankUpToShow;

	public static void addToList(Vector2 entry)
	{
		list.Add(entry);
	}

	void Awake()
	{
		rankUpToShow = ES2.Exists("RankUpToShow") && ES2.Load<bool>("RankUpToShow");
	}

	void Update()
	{
		if (rankUpToShow && ScreenManager.instance.currentScreen == ScreenManager.screenName.rank)
		{
			rankUpToShow = false;
			ES2.Save(false, "RankUpToShow");
		}

		if (list.Count == 0 || !isMenuBack())
			return;

		// A bought ship's screen flies its own particles to the bar; runs and challenges use the
		// score particles.
		int particlesAmount = 0;
		bool rankUp = false;
		foreach (Vector2 entry in list)
		{
			reward type = getReward((int)entry.y);
			if (type != reward.buyNewSphere)
			{
				particlesAmount += RankSystem.instance.getExperience((int)entry.x, type);
			}
			rankUp |= RankSystem.instance.addExperience((int)entry.x, type);
		}
		list.Clear();

		if (rankUp)
		{
			rankUpToShow = true;
			ES2.Save(true, "RankUpToShow");
		}

		TopBar.instance.startAnimProgress();
		// TopBar opens the rank screen only when the bar's fraction drops; when it rises, the screen
		// and the new rank number are shown here.
		if (rankUp && !TopBar.instance.IsOpeningRankScreen)
		{
			TopBar.instance.rank.text = StatisticsData.rank.ToString();
			ScreenManager.instance.showScreen(ScreenManager.screenName.rank);
		}

		if (particlesAmount > 0)
		{
			ScoreParticleController.expAmount = particlesAmount;
			ScoreParticleController.instance.SetReady();
			ScoreParticleController.instance.EmitParticle();
		}
	}

	bool isMenuBack()
	{
		return !GameManager.instance.active && GameManager.currentScene == SceneName.menu
			&& TopBar.instance.gameObject.activeInHierarchy && !TopBar.instance.isAnimating;
	}

	static reward getReward(int kind)
	{
		switch (kind)
		{
			case 0:
				return reward.runReward;
			case 1:
				return reward.challengeReward;
			case 3:
				return reward.dailyReward;
			default:
				return reward.buyNewSphere;
		}
	}
}
