/*
 * Animates a slider from the challenge progress last shown to ChallengeDispatcher's current
 * progress each time the object is enabled, and stores the new value under lastChallengeValue for
 * next time. The animation waits until setMoveInEnded(true) is called. When the bar drops to zero,
 * it also waits removeProgressDelay more, then eases over about half a second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallengeProgressBar : MonoBehaviour {

    public static ChallengeProgressBar instance;
    [HideInInspector]
    public float lastValue;
    [HideInInspector]
    public float newValue;
    public float removeProgressDelay;

    [HideInInspector]
    public bool moveInEnded;
    public Slider challengeProgress;

    /// <summary>
    /// Skips the first OnEnable, which comes before Start, so the first setup runs once, from
    /// Start.
    /// </summary>
    bool started;
    

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        if (started)
        {
            onEnable();
        }
    }

    void Start()
    {
        onEnable();
        started = true;
    }

    public void setMoveInEnded(bool val)
    {
        moveInEnded = val;
    }

    void onEnable()
    {
        moveInEnded = false;

        if (ES2.Exists("lastChallengeValue"))
        {
            lastValue = ES2.Load<float>("lastChallengeValue");
        }

        // A finished challenge starts the bar from empty.
        if (ChallengeDispatcher.bNewChallengeTrigger)
        {
            lastValue = 0;
            ChallengeDispatcher.bNewChallengeTrigger = false;
        }

        challengeProgress.value = lastValue;
        
        startAnimProgress();
        
    }

    void startAnimProgress()
    {

        if (!gameObject.activeInHierarchy) return;

        float delay = 0;
        newValue = ChallengeDispatcher.instance.progress;

        // For a one-run challenge the bar shows this run's progress and then drains to zero;
        // before any game has been played it starts at zero.
        if (ChallengeDispatcher.bInOneRun)
        {
            lastValue = ChallengeDispatcher.instance.progress;
            newValue = 0;

            if (!GameManager.bAlreadyPlayed)
            {
                lastValue = 0;
            }
        }

        // In these cases the bar is zeroed without animating.
        if (ChallengesManager.challengeIterator == 4 || (ChallengeDispatcher.instance.progress >= 1  && ChallengeDispatcher.instance.valueType.Equals("exact")))
        {
            newValue = 0;
            lastValue = 0;
            challengeProgress.value = 0;
            ES2.Save(newValue, "lastChallengeValue");
            return;
        }

        // Only a drop to zero waits the extra delay.
        if (Mathf.Approximately(newValue, 0) && newValue < lastValue)
        {
                delay = removeProgressDelay;

        }
        
        StartCoroutine(animateProgress(0.5f, lastValue, newValue, delay));

        // The value is saved at once, before the animation ends.
        ES2.Save(newValue, "lastChallengeValue");

    }

    System.Collections.IEnumerator animateProgress(float time, float last, float newVal, float delay)
    {
        challengeProgress.value = last;

        // The delay counts down only after moveInEnded is set.
        while (delay > 0 || !moveInEnded)
        {
            yield return null;

            if (moveInEnded)
            {
                delay -= Time.deltaTime;
            }
        }


        // t moves in steps of 0.05, each waiting time times 0.05, so a time of 0.5 gives 0.025 s
        // per step. The float steps may stop short of 1, which is why the final value is assigned
        // after the loop.
        for (float t = 0.0f; t <= 1.0f; t += 0.05f)
        {
            challengeProgress.value = Lerp.easing(last, newVal, t, easingType.outQuartic);
            yield return new WaitForSeconds(time * 0.05f);
        }

        challengeProgress.value = newVal;
    }


    public void redrawAnim()
    {
        startAnimProgress();
    }
}
