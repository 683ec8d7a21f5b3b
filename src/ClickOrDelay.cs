/*
 * Fires onComplete once per enable, after duration seconds or at the first touch, whichever comes
 * first; with onlyClick set, only a touch fires it.
 */
using UnityEngine;
using UnityEngine.Events;

public class ClickOrDelay : MonoBehaviour
{
    public float duration = 3.0f;
    public bool onlyClick;
    public UnityEvent onComplete;


    void OnEnable()
    {
        if (!onlyClick)
        {
            Invoke("triggerEvent", duration);
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            CancelInvoke();
            triggerEvent();
            enabled = false;
        }
    }

    private void triggerEvent()
    {
        onComplete.Invoke();
        enabled = false;
    }
}
