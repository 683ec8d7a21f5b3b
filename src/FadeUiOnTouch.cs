/*
 * Fades all child UI graphics out while the first touch is held and back in when that touch ends.
 * Each touch phase restarts one shared fade coroutine. fadeOut stops the reaction to touches,
 * fades the graphics out and destroys the object half a second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/*
 * Used to fade UI on touch.
 */
public class FadeUiOnTouch : MonoBehaviour
{
    public float duration = 0.3f;

    /// <summary>
    /// Holds the running fade so the next fade can stop it before starting.
    /// </summary>
    private System.Collections.IEnumerator fadeCoroutine;
    private MaskableGraphic[] graphics;

    private bool blockFade;

    void Start()
    {
        // Collected once, so graphics added later are not faded.
        graphics = GetComponentsInChildren<MaskableGraphic>();
    }

    void Update()
    {
        if (blockFade)
            return;

        // Only touch index 0 is checked. Began fades out and Ended fades back in.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }
            fadeCoroutine = fadeTo(0);
            StartCoroutine(fadeCoroutine);
        }

        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }
            fadeCoroutine = fadeTo(1);
            StartCoroutine(fadeCoroutine);
        }
    }

    private IEnumerator fadeTo(float targetAlpha)
    {
        if (graphics.Length == 0)
            yield break;

        // Every graphic fades from the first graphic's alpha. Graphics that had a different alpha
        // jump to this common value on the first frame.
        var startValue = graphics[0].color.a;
        Color tempColor = graphics[0].color;

        // With duration 0.3 the fraction time/duration runs from 0 toward 1 over about 0.3 s. The
        // loop after this one sets the exact target.
        for (float time = 0; time < duration; time += Time.deltaTime)
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                tempColor = graphics[i].color;
                tempColor.a = Mathf.Lerp(startValue, targetAlpha, time / duration);
                graphics[i].color = tempColor;
            }
            yield return null;
        }

        for (int i = 0; i < graphics.Length; i++)
        {
            tempColor = graphics[i].color;
            tempColor.a = targetAlpha;
            graphics[i].color = tempColor;
        }
    }

    /// <summary>
    /// Blocks from fading on touch and fades out.
    /// </summary>
    public void fadeOut()
    {
        blockFade = true;

        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }
        fadeCoroutine = fadeTo(0f);
        StartCoroutine(fadeCoroutine);

        // With the default 0.3 s duration the fade finishes before the destroy at 0.5 s. A
        // duration above 0.5 s is cut short by the destroy.
        Invoke("destroy", 0.5f);
    }

    private void destroy()
    {
        Destroy(gameObject);
    }
}
