/*
 * Replays its tween on every enable. close plays the tween backwards, plays a sound, and destroys
 * the parent object once the tween's duration has passed.
 */
using UnityEngine;
using DG.Tweening;

public class GemScreen : MonoBehaviour {

	DOTweenAnimation animation;

	private void Awake(){
		animation = GetComponent<DOTweenAnimation> ();
	}

	void OnEnable(){
		animation.DORestart (false);
	}

	public void close(){
		animation.DOPlayBackwards ();
		AudioManager.instance.playMenuSound ("dailyrewardmenusweepout");
		Invoke ("disableGO",animation.duration);
	}


	void disableGO(){
		Destroy (transform.parent.gameObject);
	}

}
