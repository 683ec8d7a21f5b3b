/*
 * On Start, paints the background image black and tints the gradient with the current level color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorNewsBarBackground : MonoBehaviour {

	public Image bg;
	public Image gradient;

	// Use this for initialization
	void Start () {
		bg.color = Color.black;
		gradient.color = LevelColors.instance.getCurrentColor();
	}
}
