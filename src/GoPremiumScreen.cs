/*
 * Drives the premium offer panel. The first press after each enable opens the premium screen,
 * closes the panel and moves it up one level with sorting order -1. OnClose closes, reverses the
 * out animations and stops the button particles.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GoPremiumScreen : MonoBehaviour {

	public static GoPremiumScreen instance;

	public Button closeButton;

	public bool isPressed;

	public Canvas panelCanvas;

	public ParticleSystem[] buttonParticles;

	public DOTweenAnimation[] outAnimations;

	void OnEnable()
	{
		isPressed = false;
		instance = this;
		panelCanvas.overrideSorting = false;
	}

	public void GoPremium(){

		// isPressed is cleared on each enable, so repeated taps open the premium screen only once.
		if (isPressed == true) {
			return;
		}

		isPressed = true;
		ScreenManager.instance.showPremiumScreen ();
		closeButton.onClick.Invoke ();

		// Reparents to the grandparent as its second child.
		transform.SetParent(transform.parent.parent);
		transform.SetSiblingIndex(1);

	    GetComponent<Canvas>().overrideSorting = true;
	    GetComponent<Canvas>().sortingOrder = -1;

	    panelCanvas.overrideSorting = true;
		panelCanvas.sortingOrder = -1;
	}

	public void OnClose() 
	{
		closeButton.onClick.Invoke ();

		foreach (DOTweenAnimation a in outAnimations) {
			a.DOPlayBackwards();
		}

		foreach (ParticleSystem p in buttonParticles) {
			p.Stop ();
		}
	}

}
