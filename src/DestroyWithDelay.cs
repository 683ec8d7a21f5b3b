/*
 * Destroys its own GameObject delay seconds after Start, through a string-named Invoke.
 */
using UnityEngine;

public class DestroyWithDelay : MonoBehaviour
{
    public float delay;

    private void Start()
    {
        Invoke("destroy", delay);
    }

    private void destroy()
    {
        Object.Destroy(gameObject);
    }
}
