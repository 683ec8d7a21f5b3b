using UnityEngine;

/// <summary>
/// One rank of ranks.json: its title (an I2 term) and the name of its icon in RankSystem.icons.
/// </summary>
[System.Serializable]
public class Rank
{
	public string title_name;
	public string icon_name;

	[System.NonSerialized]
	public Sprite icon;

	public void init()
	{
		icon = RankSystem.instance.getRankIcon(icon_name);
	}
}
