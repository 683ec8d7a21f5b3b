/*
 * Toggles a pause on the P key: the first press saves Time.timeScale and sets it to zero, and the
 * next press restores the saved scale.
 */
using UnityEngine;

public class SimplePause : MonoBehaviour
{
    bool paused;
    private float timeScale;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            if (paused)
            {
                Time.timeScale = timeScale;
                paused = false;
            }
            else
            {
                timeScale = Time.timeScale;
                Time.timeScale = 0;
                paused = true;
            }
        }
    }
}
