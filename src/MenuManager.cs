using UnityEngine;

/// <summary>
/// Knows the menu pages; the trail screen is the trailSelect page.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public GameObject trailScreen;

	public bool isTrailScreenActive()
	{
		return trailScreen.activeInHierarchy && Mathf.RoundToInt(ScrollViewLocker.value) == (int)menuScreen.trailSelect;
	}

	public GameObject getTrailScreen()
	{
		return trailScreen;
	}
}
