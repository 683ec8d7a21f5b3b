using UnityEngine;

/// <summary>
/// Added to the canvas while the loading screen is up: the canvas takes no touches until loading
/// ends, then this removes itself.
/// </summary>
public class BlockUITouch : MonoBehaviour
{
	CanvasGroup group;

	void Awake()
	{
		group = GetComponent<CanvasGroup>();
		if (group == null)
		{
			group = gameObject.AddComponent<CanvasGroup>();
		}
		group.blocksRaycasts = false;
	}

	void Update()
	{
		if (!LoadingIndicator.isLoading)
		{
			group.blocksRaycasts = true;
			Destroy(this);
		}
	}
}
