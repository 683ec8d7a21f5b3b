/*
 * Fades the alpha of every MaskableGraphic under this object. play takes each graphic from its
 * current alpha to zero and then raises doOnComplete. playBackwards takes each from zero up to the
 * alpha it had when called and then raises doOnReversedComplete. Both gather the graphics and
 * their alphas on the spot and hand them to the fade coroutine, which records them so OnDisable
 * can put their colors back. With animateOnEnable set, every enable starts a fade-out.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FadeUI : MonoBehaviour
{
	public float duration;
	public UnityEvent doOnComplete;
	public UnityEvent doOnReversedComplete;
	public bool animateOnEnable = true;

	/// <summary>
	/// Serves both as the time added per step and as the wait between steps, so a duration of 1
	/// takes about 50 steps.
	/// </summary>
	const float animStep = 0.02f;

	MaskableGraphic[] fadedGraphics = new MaskableGraphic[0];
	Color[] startColors;
	
	void OnEnable()	{
		if (animateOnEnable)
			play();
	}

	public void play(){
		MaskableGraphic[] graphics = GetComponentsInChildren<MaskableGraphic>();
		int count = graphics.Length;
		List<float> currentAlpha = new List<float>();
		for (int n = 0; n < count; n++)
			currentAlpha.Add(graphics[n].color.a);
		float[] finalAlpha = new float[graphics.Length];
		Array.Clear(finalAlpha, 0, finalAlpha.Length);
		StartCoroutine(fade(currentAlpha.ToArray(), finalAlpha, duration, doOnComplete, graphics));
	}

	public void playBackwards(){
		MaskableGraphic[] graphics = GetComponentsInChildren<MaskableGraphic>();
		int count = graphics.Length;
		List<float> currentAlpha = new List<float>();
		for (int n = 0; n < count; n++)
			currentAlpha.Add(graphics[n].color.a);
		float[] finalAlpha = new float[graphics.Length];
		StartCoroutine(fade(finalAlpha, currentAlpha.ToArray(), duration, doOnReversedComplete, graphics));
	}

	/// <summary>
	/// Only alpha is lerped and each graphic's RGB is kept. After the loop every alpha is snapped
	/// to its final value, so a zero or negative duration finishes at once.
	/// </summary>
	IEnumerator fade(float[] fromValue, float[] finalValue, float _duration, UnityEvent onEnded, MaskableGraphic[] graphics){
		int length = graphics.Length;
		// Each faded graphic's color is kept, and OnDisable gives each its own back.
		fadedGraphics = graphics;
		startColors = Array.ConvertAll(graphics, g => g.color);

		for (float ft = 0f; ft < _duration; ft += animStep) {
			for (int i = 0; i < length; i++) {
				Color buffCol = graphics [i].color;
				buffCol.a = Mathf.Lerp (fromValue [i], finalValue [i], ft / _duration);
				graphics [i].color = buffCol;
			}
			yield return new WaitForSeconds (animStep);
		}
		for (int i = 0; i < length; i++) {
			Color buffCol = graphics [i].color;
			buffCol.a = finalValue [i];
			graphics [i].color = buffCol;
		}
		onEnded.Invoke();
	}

	void OnDisable(){
		MaskableGraphic[] graphics = fadedGraphics;
		for (int n = graphics.Length, i = 0; i < n; i++)
			graphics[i].color = startColors[i];
	}
}
