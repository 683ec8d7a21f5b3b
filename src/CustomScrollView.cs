using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroll view that stops scrolling while bDisable is set (a switch is being pressed).
/// </summary>
public class CustomScrollView : MonoBehaviour
{
	public static CustomScrollView instance;

	public bool bDisable;

	ScrollRect scroll;

	void Awake()
	{
		instance = this;
		scroll = GetComponent<ScrollRect>();
	}

	void Update()
	{
		if (scroll != null)
		{
			scroll.enabled = !bDisable;
		}
	}
}
