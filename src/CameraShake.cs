/*
 * Jitters a transform around the local position it had when this component was enabled, shrinking
 * the offset each frame by decreaseFactor until shakeDuration runs out. It then restores the
 * position and the start values saved in Awake and disables itself, so enabling it again replays
 * the same shake.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public Transform camTransform;
    public float shakeDuration;

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

   
    private Vector3 originalPos;
    private float shakeAmountSaved = 0.7f;
    private float shakeDurationSaved = 1.0f;
    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
        //Save original values to rewrite them after shaaaaaake -effect
        shakeAmountSaved = shakeAmount;
        shakeDurationSaved = shakeDuration;
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            // The scaling is per frame, not per second: decreaseFactor 0.9 turns 0.7 into about
            // 0.51 after three frames.
            shakeAmount *= decreaseFactor;
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            shakeDuration -= Time.deltaTime;
        }
        else
        {
            //Return to normal position and shot original values
            shakeAmount = shakeAmountSaved;
            shakeDuration = shakeDurationSaved;
            camTransform.localPosition = originalPos;
            this.enabled= false;
        }
    }
}
