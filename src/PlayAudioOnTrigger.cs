/*
 * Plays an AudioSource's clip when an object with a given tag touches this object. Depending on
 * colliderType, it uses trigger events, collision events, or a box overlap polled every frame by a
 * coroutine. playOnlyOnce sets isDisabled after the first play, and OnEnable clears it so a
 * re-enabled object can play again.
 */
using UnityEngine;
using System.Collections;

public class PlayAudioOnTrigger : MonoBehaviour {

	public enum ColliderType{	
		trigger,
		collider,
		triggerAndCollider,
		overlapBox
	}

	public string tagOfCollidingObject = "Player";
	public bool playOnlyOnce = true;
	public AudioSource audioToPlay;
	public ColliderType colliderType = ColliderType.overlapBox;
	public LayerMask searchForCollisionOnLayer = -1;
	public Bounds bounds;

	private bool isDisabled;
	private bool overlapEntered;

	/// <summary>
	/// OnEnable runs before Start, so an assigned source starts polling there; only a source found
	/// here needs Start to begin polling. Without a source, the component removes itself.
	/// </summary>
	void Start(){
		if (audioToPlay == null) {
			audioToPlay = GetComponent<AudioSource> ();
			if (audioToPlay == null) {
				Destroy (this);
			}
			else{				
				if (colliderType == ColliderType.overlapBox) {					
					StartCoroutine (checkCollision ());
				}
			}
		}
	}

	private IEnumerator checkCollision(){
		int collidedWith = 0;
		while (!isDisabled) {
			// The box center is moved to world space and rotated with the transform, while the
			// extents are used as given.
			Collider[] colls = Physics.OverlapBox (transform.TransformPoint(bounds.center), bounds.extents, transform.rotation, searchForCollisionOnLayer);
			collidedWith = 0;
			for (int i = 0; i < colls.Length; i++) {
				if (colls [i].CompareTag (tagOfCollidingObject)) {
					// overlapEntered makes the overlap edge-triggered: one play per entry,
					// re-armed only when no tagged collider remains in the box.
					if (!isDisabled && !overlapEntered) {						
						play ();
						overlapEntered = true;
						if (playOnlyOnce) {
							isDisabled = true;
						}
					}
					collidedWith++;
				}
			}
			if (collidedWith == 0 && overlapEntered) {
				overlapEntered = false;
			}
			yield return null;
		}
	}

	void OnTriggerEnter(Collider other){		
		if (colliderType == ColliderType.trigger || colliderType == ColliderType.triggerAndCollider) {
			if (other.CompareTag (tagOfCollidingObject) && !isDisabled) {
				play ();
				if (playOnlyOnce) {
					isDisabled = true;
				}
			}
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if (colliderType == ColliderType.collider || colliderType == ColliderType.triggerAndCollider) {
			if (other.gameObject.CompareTag (tagOfCollidingObject) && !isDisabled) {
				play ();
				if (playOnlyOnce) {
					isDisabled = true;
				}
			}
		}
	}

	private void play(){		
		audioToPlay.PlayOneShot (audioToPlay.clip);
	}

	void OnEnable(){		
		isDisabled = false;
		overlapEntered = false;
		if (audioToPlay != null) {
			if (colliderType == ColliderType.overlapBox) {	
				StartCoroutine (checkCollision ());
			}
		}
	}
}
