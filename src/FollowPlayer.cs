/*
 * Moves the camera along with the player. Each Update starts from CameraMenuAnimation's current
 * position, puts z at a fixed offset from the player and eases x toward the player within the
 * minX/maxX band. revive runs a two-phase coroutine: while Reviving is set, Update does nothing
 * and the coroutine moves both camera and player. While RevivingPart2 is set, Update follows the
 * player with an extra, shrinking reviveOffset. The last position written is kept in
 * movedPosition.
 */
using UnityEngine;
using System.Collections;

public class FollowPlayer : MonoBehaviour {

	private float reviveOffset = 0;

	public float smoothing = 2f;
	/// <summary>
	/// Update treats minX as the upper x bound and maxX as the lower one.
	/// </summary>
	public float minX = 10f;
	public float maxX = -10f;

	public float duration = 2f;
	public float lifeSpan = 5f;
	public float offset = -12f;

	private Transform player;

	[Header("Revive")]

	[Space]
	public AnimationCurve reviveBackwardAnimation;
	public float reviveBackwardAnimTime = 1f;

	public AnimationCurve reviveForwardAnimation;

	float delta = 2f;

	private CameraMenuAnimation camAnim;

	float xDelta;
	float prevXPos;

	[HideInInspector]
	public Vector3 movedPosition;

	private bool reviving;
	public bool Reviving {
		get { return reviving; }
		set { reviving = value; }
	}

	private bool revivingPart2;
	public bool RevivingPart2 {
		get { return revivingPart2; }
		set { revivingPart2 = value; }
	}

	public bool isSmoothingBlocked;

	void Start () {
		player = PlayerController.instance.transform;
		camAnim = GetComponent<CameraMenuAnimation>();
	}

	void Update () {
		if (reviving) return;

		Vector3 newPosition = camAnim.currentPosition;

		if (revivingPart2) {
			newPosition.z = player.position.z + offset - reviveOffset;
			movedPosition = newPosition;
			transform.localPosition = newPosition;
			return;
		}

		// While the game is inactive or the player is moving in after a revive, smoothing is
		// blocked, so the first frame after that snaps instead of easing.
		if (GameManager.instance.active && !PlayerController.instance.movingInAfterRevive) {
			newPosition.z = player.position.z + offset;

			if (isSmoothingBlocked) {
				movedPosition = newPosition;
				transform.localPosition = newPosition;
				return;
			}

			// The target x is the player's, clamped into the band. A result that isn't strictly
			// inside the band leaves x at the CameraMenuAnimation value.
			float lerpx = 0f;
			if (player.position.x > minX) {
				lerpx = Mathf.Lerp (transform.position.x, minX, smoothing * Time.smoothDeltaTime);
			} else if (player.position.x < maxX) {
				lerpx = Mathf.Lerp (transform.position.x, maxX, smoothing * Time.smoothDeltaTime);
			} else {
				lerpx = Mathf.Lerp (transform.position.x, player.position.x, smoothing * Time.smoothDeltaTime);
			}

			if (lerpx < minX && lerpx > maxX) {
				newPosition.x = lerpx;
			}

			movedPosition = newPosition;
			transform.localPosition = newPosition;
		} else isSmoothingBlocked = true;
	}

	public void revive(){
		StartCoroutine("Revive");
	}

	/// <summary>
	/// Phase one eases z toward the revive position and x toward 0 on unscaled time, dragging the
	/// player so it stays -offset ahead of the camera.
	/// </summary>
	IEnumerator Revive() {
		reviving = true;
		float timer = 0f;
		float startLocation = transform.position.z;
		float startLocationX = transform.position.x;
		float targetLocation = LevelSpawner.instance.revivePosition - Camera.main.transform.localPosition.z;
		float targetLocationX = 0;

		Vector3 pos = transform.position;

		while (timer < reviveBackwardAnimTime) {
			float currentAnimationProgress = reviveBackwardAnimation.Evaluate (timer / reviveBackwardAnimTime);
			pos.z = Mathf.Lerp (startLocation, targetLocation, currentAnimationProgress);
			pos.x = Mathf.Lerp (startLocationX, targetLocationX, currentAnimationProgress);
			transform.position = pos;

			Vector3 playerPos = player.transform.position;
			playerPos.z = pos.z - offset;
			player.transform.position = playerPos;

			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		reviving = false;

		yield return new WaitUntil (() => transform.position.z > player.position.z);

		revivingPart2 = true;

		timer = 0;

		float moveInTime = player.GetComponent<PlayerController>().reviveMoveInAnimTime;
		// With offset -12, targetOffset is -10 and reviveOffset shrinks from -10 to 0, so Update
		// moves the camera from player z - 2 to player z - 12.
		float targetOffset = offset - (-2f);

		pos = transform.position;
		while (timer < moveInTime) {
			float perc = reviveForwardAnimation.Evaluate (timer / moveInTime);
			reviveOffset = targetOffset - (Mathf.Lerp (0, targetOffset, perc));

			timer += Time.deltaTime;
			yield return null;
		}
		pos.z = player.transform.position.z + offset;
		transform.position = pos;

		revivingPart2 = false;
		isSmoothingBlocked = false;
		ReviveController.screenState = 0;
	}
}
