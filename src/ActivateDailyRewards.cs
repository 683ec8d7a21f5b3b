/*
 * Waits about two seconds after start, then switches on the daily reward object and removes only
 * this component, leaving its GameObject in place.
 */
using UnityEngine;
using System.Collections;

public class ActivateDailyRewards : MonoBehaviour
{
    public GameObject dailyRewardOb;

    public static bool bHide = false;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("activateAfterHideTelbetor");
    }
    
    IEnumerator activateAfterHideTelbetor()
    {
        float delay = 0f;
        while (delay < 2f){
            // Once bHide is true the remaining passes skip the wait, so the loop finishes within
            // the current frame.
            if (bHide == false){
                yield return new WaitForSeconds(0.1f);
            }
            delay += 0.1f;
        }

        if (dailyRewardOb != null){
            dailyRewardOb.SetActive(true);
        }
        GameObject.Destroy (this);
    }
}
