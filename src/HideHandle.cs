/*
 * Each frame, enables the listed images only while the Slider's value exceeds 0.01.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideHandle : MonoBehaviour
{
	private Slider slider = null;
	public Image[] images;

	void Start()
	{
		slider = GetComponent<Slider>();
	}

	void Update()
	{
		bool showHandle = slider.value > 0.01f;

		foreach (var img in images)
			img.enabled = showHandle;
	}
}
