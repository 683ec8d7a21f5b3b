using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The run's colour per zone: each zone gate moves to the next colour of the list, blending over
/// changeDuration; a restart goes back to the first one.
/// </summary>
public class LevelColors : MonoBehaviour
{
	public static LevelColors instance;

	public List<Color> colors = new List<Color>();
	public float changeDuration = 1f;

	int colorIdx;
	bool changing;
	Color blendColor;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The colour shown now; while a change blends it lies between the old and the new colour.
	/// </summary>
	public Color getCurrentColor()
	{
		return changing ? blendColor : colors[colorIdx];
	}

	/// <summary>
	/// Index of the zone's colour, the one a change blends toward.
	/// </summary>
	public int getColor()
	{
		return colorIdx;
	}

	public Color getSpecifiedColor(int index)
	{
		return colors[index % colors.Count];
	}

	public void LevelColorChange()
	{
		Color from = getCurrentColor();
		colorIdx = (colorIdx + 1) % colors.Count;
		StopAllCoroutines();
		StartCoroutine(changeColor(from, colors[colorIdx]));
	}

	public void ResetLevelColorChange()
	{
		StopAllCoroutines();
		changing = false;
		colorIdx = 0;
	}

	IEnumerator changeColor(Color from, Color to)
	{
		changing = true;
		for (float t = 0f; t < changeDuration; t += Time.deltaTime)
		{
			blendColor = Color.Lerp(from, to, t / changeDuration);
			yield return null;
		}
		changing = false;
	}
}
