/*
 * Fades every child graphic of this object in over about half a second, holds for two seconds,
 * then fades them back out. It can hide a given button for the length of that cycle. A flag blocks
 * a new cycle while one runs, and every enable resets all graphics to transparent and starts a
 * cycle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeTopBar : MonoBehaviour {

	private MaskableGraphic[] objects;
	private GameObject button;

	private bool bCoroutineRunning;

	public static FadeTopBar instance;

	void OnEnable(){
		instance = this;
		objects = GetComponentsInChildren<MaskableGraphic> ();
		for(int i = 0; i < objects.Length; i++){
			setAlpha (ref objects[i], 0f);
		}
		// A disable stops the coroutines, so a cycle cut short by it is over.
		bCoroutineRunning = false;
		startFadeIn ();
	}

	/// <summary>
	/// The button stays remembered after the cycle, so later no-argument calls hide and restore
	/// that same button again.
	/// </summary>
	public void startFadeIn(GameObject buttonToHide){
		if (bCoroutineRunning)
			return;

		button = buttonToHide;
		StartCoroutine (fadeIn(0.5f));
	}

	public void startFadeIn(){
		if (bCoroutineRunning)
			return;

		StartCoroutine (fadeIn (0.5f));
	}

	IEnumerator fadeIn(float time){

		bCoroutineRunning = true;


		if (button != null)
			button.SetActive (false);

		// Alpha rises in steps of 0.1 with a wait of time * 0.1 between steps, so time 0.5 gives
		// 0.05 s per step.
		for (float i = 0; i <= 1f; i += 0.1f) {
			for(int j = 0; j < objects.Length; j++){
				setAlpha (ref objects[j], i);
			}
			yield return new WaitForSeconds (time * 0.1f);
		}


		yield return new WaitForSeconds (2f);

		// fadeOut runs as its own coroutine and clears the running flag only at its end, so the
		// guard covers both halves of the cycle.
		StartCoroutine (fadeOut (0.5f));
	}

	IEnumerator fadeOut(float time){

		for (float i = 1f; i >= 0f; i -= 0.1f) {
			for(int j = 0; j < objects.Length; j++){
				setAlpha (ref objects[j], i);
			}

			yield return new WaitForSeconds (time * 0.1f);
		}

		// After the stepped loop, alpha is set to exactly 0, because float steps from 1 need not
		// land on 0.
		for(int j = 0; j < objects.Length; j++){
			setAlpha (ref objects[j], 0f);
		}

		bCoroutineRunning = false;

		if (button != null)
			button.SetActive (true);
	}

	void setAlpha(ref MaskableGraphic graphic,float alpha){

		Color tempColor = graphic.color;
		tempColor.a = alpha;
		graphic.color = tempColor;

	}

}
