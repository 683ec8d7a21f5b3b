using UnityEngine;

/// <summary>
/// The daily screen; instance is set only while it is open, so no run starts under it.
/// </summary>
public class DailyRewardController : MonoBehaviour
{
	public static DailyRewardController instance;

	void OnEnable()
	{
		instance = this;
	}

	void OnDisable()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void hideScreen()
	{
		Destroy(gameObject);
	}
}
