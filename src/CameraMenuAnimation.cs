/*
 * Drives the camera rig between an idle menu motion and the gameplay framing. Awake snaps the rig
 * to the gameplay pose. switchToMenu and switchToGameplay each stop the coroutine held in
 * currentAnimation before starting another, so at most one of them moves the rig. The menu
 * coroutine wanders the rig between random poses inside the configured ranges for as long as the
 * scene is the menu. The gameplay coroutine eases currentPosition and the rotation onto the
 * gameplay pose along sceneSwitchCurve, then clears FollowPlayer's smoothing block.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraMenuAnimation : MonoBehaviour
{
    public static CameraMenuAnimation instance;

    [Header("Menu camera settings")]
    public Vector3 minimalPosition;
    public Vector3 maximalPosition;
    public Vector3 minimalRotation;
    public Vector3 maximalRotation;
    public float menuRotationSpeed;

    [Space]
    [Header("Gameplay camera settings")]
    public Vector3 gameplayPosition;
    [HideInInspector]
    public Vector3 currentPosition;
    public Vector3 gameplayRotation;

    [Space]
    [Header("Scene switch settings")]
    public AnimationCurve sceneSwitchCurve;
    public float sceneSwitchDuration;

    /// <summary>
    /// Created fresh each time menuAnimation starts; randomVectorInRange depends on it.
    /// </summary>
    System.Random rand;
    FollowPlayer followPlayer;
    Vector3 animPosition;
    /// <summary>
    /// Handle to the running coroutine, kept so that the next switch can stop it first.
    /// </summary>
    Coroutine currentAnimation;

    private void Awake()
    {
        instance = this;
        followPlayer = GetComponent<FollowPlayer>();
        setInstantToGameplay();
    }

    public void switchToMenu()
    {
        if (currentAnimation != null)
            StopCoroutine(currentAnimation);
        currentAnimation = StartCoroutine(menuAnimation());
    }

    public void switchToGameplay()
    {
        if (currentAnimation != null)
            StopCoroutine(currentAnimation);
        currentAnimation = StartCoroutine(moveToGameplayPosition());
    }

    public void setInstantToGameplay()
    {
        if (currentAnimation != null)
            StopCoroutine(currentAnimation);

        // Snaps the rotation at once but leaves the transform's position alone; only
        // currentPosition takes the gameplay value.
        followPlayer.isSmoothingBlocked = false;
        transform.localEulerAngles = gameplayRotation;
        currentPosition = gameplayPosition;
    }
    IEnumerator menuAnimation()
    {
        // The distance from the rig to its child camera serves as the sphere radius when measuring
        // each leg.
        float cameraRadius = GetComponentInChildren<Camera>().transform.localPosition.magnitude;

        rand = new System.Random();

        Vector3 startPosition = randomVectorInRange (minimalPosition, maximalPosition);
        Vector3 targetPosition = randomVectorInRange(minimalPosition, maximalPosition);

        Quaternion startRotation = Quaternion.Euler(randomVectorInRange(minimalRotation, maximalRotation));
        Quaternion targetRotation = Quaternion.Euler(randomVectorInRange(minimalRotation, maximalRotation));

        float duration = 1;

        while (GameManager.currentScene == SceneName.menu)
        {
            // These points only measure a leg's length. Each angle pair places a point on a sphere
            // of cameraRadius around the leg's end position, while the rig itself is lerped
            // between startPosition and targetPosition.
            Vector3 startPoint = new Vector3(cameraRadius * Mathf.Cos(startRotation.eulerAngles.x * Mathf.Deg2Rad) * Mathf.Sin(startRotation.eulerAngles.y * Mathf.Deg2Rad),
                                    cameraRadius * Mathf.Sin(startRotation.eulerAngles.x * Mathf.Deg2Rad) * Mathf.Sin(startRotation.eulerAngles.y * Mathf.Deg2Rad),
                                    cameraRadius * Mathf.Cos(startRotation.eulerAngles.y * Mathf.Deg2Rad)) + startPosition;

            Vector3 targetPoint = new Vector3(cameraRadius * Mathf.Cos(targetRotation.eulerAngles.x * Mathf.Deg2Rad) * Mathf.Sin(targetRotation.eulerAngles.y * Mathf.Deg2Rad),
                                    cameraRadius * Mathf.Sin(targetRotation.eulerAngles.x * Mathf.Deg2Rad) * Mathf.Sin(targetRotation.eulerAngles.y * Mathf.Deg2Rad),
                                    cameraRadius * Mathf.Cos(targetRotation.eulerAngles.y * Mathf.Deg2Rad)) + targetPosition;

            // The leg's length doubles as its duration in t units: a length of 4 with
            // menuRotationSpeed 2 lets t reach 4 in about 2 seconds. A zero length ends the
            // coroutine.
            duration = Vector3.Distance(startPoint, targetPoint);
            if (duration == 0)
                yield break;

            // The scene test in the loop condition lets a scene change cut a leg short.
            for (float t = 0; t < duration && GameManager.currentScene == SceneName.menu; t += Time.smoothDeltaTime * menuRotationSpeed)
            {
                animPosition = Vector3.Lerp(startPosition, targetPosition, t / duration);
                transform.localPosition = animPosition;
                transform.localRotation = Quaternion.Lerp(startRotation, targetRotation, t / duration);
                yield return null;
            }
            // The next leg starts from wherever the rig stopped, so a cut-short leg does not jump.
            startPosition = transform.localPosition;
            targetPosition = randomVectorInRange(minimalPosition, maximalPosition);
            startRotation = transform.localRotation;
            targetRotation = Quaternion.Euler(randomVectorInRange(minimalRotation, maximalRotation));
        }
    }

    IEnumerator moveToGameplayPosition ()
    {
        // The start position is read before the wait below, and the rotation after it; only
        // currentPosition moves, and the transform's position is left as it is.
        Vector3 startPosition = transform.localPosition;
        currentPosition = startPosition;
        Quaternion targetRotation = Quaternion.Euler(gameplayRotation);
        // The time of the last key is the curve's length. Scaling t by it over
        // sceneSwitchDuration maps the switch onto the whole curve.
        float curveDuration = sceneSwitchCurve[sceneSwitchCurve.length - 1].time;

        yield return new WaitForSeconds(0.1f);

        Quaternion startRotation = transform.localRotation;

        // The loop ends early once the scene is no longer gameplay; the code after it still runs,
        // so the rotation snaps to targetRotation either way.
        for (float t = 0; t < sceneSwitchDuration && GameManager.currentScene == SceneName.gameplay; t += Time.smoothDeltaTime)
        {
            currentPosition = Vector3.Lerp(startPosition, gameplayPosition, sceneSwitchCurve.Evaluate(t * curveDuration / sceneSwitchDuration));
            transform.localRotation = Quaternion.Lerp (startRotation, targetRotation, sceneSwitchCurve.Evaluate(t * curveDuration / sceneSwitchDuration));
            yield return new WaitForEndOfFrame();
        }
        followPlayer.isSmoothingBlocked = false;
        transform.localRotation = targetRotation;
    }

    /// <summary>
    /// Each axis is drawn on its own, uniformly from [min, max): with min.x -2, max.x 2 and a draw
    /// of 0.25, x is -1. rand must already have been set by menuAnimation.
    /// </summary>
    Vector3 randomVectorInRange (Vector3 min, Vector3 max)
    {
        return new Vector3 ((float)(rand.NextDouble() * (max.x - min.x) + min.x), (float)(rand.NextDouble() * (max.y - min.y) + min.y), (float)(rand.NextDouble() * (max.z - min.z) + min.z));
    }
}
