/*
 * Moves an object once, in local space, from startPos to targetPos along movementCurve while
 * turning it by rotation degrees per second. The move starts when the player first comes within a
 * random 100 to 110 units. Distance is checked only while measureDistance is set; that field is
 * hidden from the Inspector and is cleared once the move starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveableObject : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 targetPos;
    public AnimationCurve movementCurve;
    public float duration;
    public Vector3 rotation;

    float playerDistance;
    float startMovementDistance;

    [HideInInspector]
    public bool measureDistance;

    void Start()
    {
        // Drawn once per object, so objects in the same layout start moving at slightly different
        // distances.
        startMovementDistance = Random.Range(100f, 110f);

    }

    void Update()
    {
        if (measureDistance)
        {
            playerDistance = Vector3.Distance(PlayerController.instance.gameObject.transform.position, gameObject.transform.position);
            if (playerDistance <= startMovementDistance)
            {
                measureDistance = false;
                StartCoroutine(MoveObject());
            }

        }
    }

    IEnumerator MoveObject()
    {
        float timer = 0;
        // The loop ends once timer reaches 1; the curve's end is set after it, so the object
        // stops at the curve's value at 1.
        while (timer < 1f)
        {
            gameObject.transform.localPosition = Vector3.Lerp(startPos, targetPos, movementCurve.Evaluate(timer));
            gameObject.transform.Rotate(rotation * Time.deltaTime);
            // Time.deltaTime is already scaled by Time.timeScale. duration must not be zero.
            timer += Time.deltaTime / duration;
            yield return null;
        }
        gameObject.transform.localPosition = Vector3.Lerp(startPos, targetPos, movementCurve.Evaluate(1f));
    }

    //test functions
    [ContextMenu("Set start position")]
    void SetStart()
    {
        startPos = gameObject.transform.localPosition;
    }

    [ContextMenu("Set target position")]
    void SetTarget()
    {
        targetPos = gameObject.transform.localPosition;
    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset, so
    /// that also snaps the object to startPos.
    /// </summary>
    [ContextMenu("Reset to start")]
    void Reset()
    {
        gameObject.transform.localPosition = startPos;
    }

    [ContextMenu("Reset to target")]
    void ResetToTarget()
    {
        gameObject.transform.localPosition = targetPos;
    }
}
