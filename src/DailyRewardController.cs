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

	/// <summary>
	/// Awards one day of the daily reward through AddExperience's queue, then closes the screen.
	/// </summary>
	public void claim()
	{
		AddExperience.addToList(new Vector2(1, 3));
		hideScreen();
	}
}
