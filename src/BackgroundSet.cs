/*
 * Fades the alpha of this object's Image to a level chosen per menu screen. Awake registers the
 * static instance and OnEnable makes the image fully opaque. Start then fades it to the
 * main-screen level. fadeTo and fadeOut each stop the running fade and start their own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundSet : MonoBehaviour
{
    public static BackgroundSet instance;
    /// <summary>
    /// These alphas use a 0–255 scale and are divided by 255 in fadeTo, so 150 gives about 0.59.
    /// </summary>
    public float trailScreenAlpha = 200f;
    public float shipScreenAlpha = 200f;
    public float mainScreenAlpha = 150f;
    public float statsScreenAlpha = 200f;
    public float settingsScreenAlpha = 200f;
    public float duration = 0.5f;

    private Image bg;

    private void Awake()
    {
        instance = this;
        bg = GetComponent<Image>();
    }

    private void Start()
    {
        fadeTo(menuScreen.main);
    }

    private void OnEnable()
    {
        var tempColor = bg.color;
        tempColor.a = 1f;
        bg.color = tempColor;
    }

    public void fadeTo(menuScreen screen)
    {
        // A running fade is stopped first, so only the newest writes the alpha.
        StopAllCoroutines();
        // A screen value without a case starts no fade, so the alpha stays where the stopped fade
        // left it.
        switch (screen)
        {
            case menuScreen.trailSelect:
                StartCoroutine(fade(trailScreenAlpha / 255f, duration));
                break;
            case menuScreen.characterSelect:
                StartCoroutine(fade(shipScreenAlpha / 255f, duration));
                break;
            case menuScreen.main:
                StartCoroutine(fade(mainScreenAlpha / 255f, duration));
                break;
            case menuScreen.stats:
                StartCoroutine(fade(statsScreenAlpha / 255f, duration));
                break;
            case menuScreen.settings:
                StartCoroutine(fade(settingsScreenAlpha / 255f, duration));
                break;
        }
    }

    public void fadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(fade(0f, duration));
    }

    private IEnumerator fade(float end, float fadeDuration)
    {
        // Starting from the current alpha lets an interrupted fade carry on from where it stopped
        // instead of jumping.
        var start = bg.color.a;
        // time is normalized to 0–1: each frame adds deltaTime/fadeDuration. With 0.5 s at 60 fps
        // it rises about 0.033 per frame, so the fade ends after about 30 frames.
        for (float time = 0; time <= 1; time += Time.deltaTime / fadeDuration)
        {
            Color temp = bg.color;
            temp.a = Mathf.Lerp(start, end, time);
            bg.color = temp;
            yield return null;
        }
        // The loop can stop just below 1, so the target alpha is written exactly here.
        Color temp2 = bg.color;
        temp2.a = end;
        bg.color = temp2;
    }
}
