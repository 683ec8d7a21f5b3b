/*
 * Tips fallObject over once. Start sets its local z rotation to fallAngle, and the first call to
 * Fall runs a coroutine that turns it back to 0 along fallCurve over about 1/speed seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallingObject : MonoBehaviour
{
    public float fallAngle = 90;
    public float speed = 1;
    public float movementSpeedAdjustment;
    public GameObject fallObject;

    private float currentAngle;
    private bool fallOver;
    public AnimationCurve fallCurve;

    void Start()
    {
        fallObject.transform.localEulerAngles = new Vector3(0, 0, fallAngle);
    }

    public void Fall()
    {
        if (!fallOver)
        {
            // Set before the coroutine starts, so later Fall calls cannot start a second one.
            fallOver = true;
            StartCoroutine(FallOver());
        }
    }

    IEnumerator FallOver()
    {
        float timer = 0;
        float lerpVal = 0;
        currentAngle = fallAngle;
        movementSpeedAdjustment = PlayerController.speed;
        while (timer < 1)
        {
            // Example: at speed 2, timer advances by twice deltaTime, so the fall lasts about half
            // a second.
            timer += (Time.deltaTime * speed);
            lerpVal = fallCurve.Evaluate(timer);
            currentAngle = Mathf.Lerp(fallAngle, 0, lerpVal);
            // Local angles, as Start set them, so the parent's rotation is kept.
            fallObject.transform.localEulerAngles = new Vector3(0, 0, currentAngle);
            yield return null;
        }
    }
}
