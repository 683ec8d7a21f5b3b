/*
 * Hides its object delay seconds after Start; Invoke finds disable by name.
 */
using UnityEngine;

public class DisableInTime : MonoBehaviour {
    public float delay = 4f;

    void Start()
    {
        Invoke("disable", delay);
    }

    void disable()
    {
        gameObject.SetActive(false);
    }
}
