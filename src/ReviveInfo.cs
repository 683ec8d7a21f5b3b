/*
 * Fills the revive screen with the current score and a score/best text on each enable.
 * DisableRaycast blocks further taps and destroys the screen once a revive has been called and
 * ReviveController no longer reports the revive as used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReviveInfo : MonoBehaviour {

    public Text[] score;
    public Text closeToHighscore;

    public static bool reviveCalled = false;
    public GraphicRaycaster raycast;

    // The screen is switched on for each offer.
    void OnEnable () {
        for (int i = 0; i < score.Length; i++)
        {
            score[i].text = PlayerController.score.ToString();
        }
       
        closeToHighscore.text = PlayerController.score.ToString() + "/" + StatisticsData.topTenScores[0].ToString();
        reviveCalled = false;
    }

    public void DisableRaycast()
    {
        raycast.enabled = false;
        StartCoroutine(DelayDelete());
    }

    private IEnumerator DelayDelete()
    {
        // Waits for the pay or video path to set reviveCalled, then clears it so the next offer
        // starts false.
        yield return new WaitWhile(() => !reviveCalled);

        yield return new WaitWhile(() => ReviveController.instance.ReviveWasUsed());

        reviveCalled = false;
        Destroy(gameObject);
    }
}
