/*
 * Fills the rank-up popup with the new rank and the one before it, then picks which reward panel
 * to show.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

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

		Rank rank_prev = RankSystem.instance.getSpecifiedRank(StatisticsData.rank - 1);
		prevRankImage.sprite = rank_prev.icon;
		prevRankName.text = ScriptLocalization.Get(rank_prev.title_name);

		// Panels appear only up to rank 30 while trails remain locked; ranks divisible by the
		// factor (e.g. 10 with factor 5) get the sphere panel, others the road panel.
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
		// Unpauses the top bar when the popup goes.
		TopBar.instance.paused = false;
	}
}
