/*
 * Slides a RectTransform up or down between startPosition.y, which is set in the inspector, and
 * the rest position the RectTransform has at Awake. OnEnable waits one frame. While armed by
 * bInit, it then plays move after any interstitial and after an optional delay shared by all
 * instances. move and rewind each replace the running slide coroutine. When a slide reaches its
 * end it fires onComplete, clears GameManager.menuIsHiding, and toggles HideMenu if the slide was
 * a forward move. completeImmediately skips the animation and snaps straight to the end state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AnimateAnchoredUI : MonoBehaviour {

    public bool bRewind = false;// DEBUG
    public Vector3 startPosition;

   public bool ignoreDelay;
    /// <summary>
    /// delayed and delay are static, so one setting applies to every instance. ignoreDelay opts a
    /// single instance out.
    /// </summary>
    public static bool delayed = false;
    public static float delay = 0.5f;

    public float duration = 1.0f;
    public easingType easing;

    public bool useOnComplete = false;
    public UnityEvent onComplete;

    private Vector3 pos;
    private bool bCoroutineRunning = false;
    /// <summary>
    /// The rest position is captured once in Awake. Every slide keeps its x and z and animates only
    /// y.
    /// </summary>
    private Vector3 startingPosition;
    /// <summary>
    /// Armed flag. StartGame plays a move only while this is true. It is cleared right after that
    /// move is scheduled and set again when any slide coroutine reaches its end.
    /// </summary>
    private bool bInit = true;
    private bool reenableMenu = false;
    private Coroutine moveToLocalYCoor;
    private RectTransform thisRect;

    private PlaySound playSoundObject;

    void OnDisable()
    {
    }

    void Awake()
    {
        thisRect = GetComponent<RectTransform>();
        startingPosition = thisRect.anchoredPosition;
        playSoundObject = this.gameObject.GetComponent<PlaySound>();
    }

    void OnEnable()
    {   
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame()
    {
        // Waits one frame before the flags below are read.
        yield return null;
        if (bInit)
        {
            // The wait is entered only when an interstitial is showing at this moment. Once
            // entered, it also holds while the tutorial is on. With the tutorial on and no
            // interstitial, the move starts without waiting.
            WaitWhile condition = new WaitWhile(() => ShowInterstitial.isShowingNow || TutorialManager.instance.isTutorialOn);
            pos = startingPosition;
            if (delayed && !ignoreDelay)
            {
                if (ShowInterstitial.isShowingNow)
                    yield return condition;
                // Invoke by name runs move after delay seconds, which is 0.5 s with the default.
                Invoke("move", delay);
            }
            else
            {
                if (ShowInterstitial.isShowingNow)
                    yield return condition;
                move();
            }
            bInit = false;
        }
    }



    [ContextMenu("move")]
    public void move()
    {
        if (playSoundObject)
            playSoundObject.play();

        // Only a forward move toggles the menu at the end. A rewind that cuts it short clears the
        // pending toggle when it starts.
        reenableMenu = true;
        if (moveToLocalYCoor != null)
        {
            StopCoroutine(moveToLocalYCoor);
        }
        moveToLocalYCoor = StartCoroutine(moveToLocalY(startPosition.y, pos.y, duration));
    }

    [ContextMenu("rewind")]
    public void rewind()
    {
        reenableMenu = false;
        if (moveToLocalYCoor != null)
        {
            StopCoroutine(moveToLocalYCoor);
        }
        moveToLocalYCoor = StartCoroutine(moveToLocalY(pos.y, startPosition.y, duration));
    }



    IEnumerator moveToLocalY(float startY, float targetY, float moveDuration)
    {
        bCoroutineRunning = true;
        float end = moveDuration;
        float step = 0.04f;
        // Advances in fixed 0.04 s steps of scaled time. With duration 1, the fraction i/end goes
        // 0, 0.04, 0.08 and so on, which is about 25 frames of movement. The exact target is set
        // after the loop because float accumulation can stop the loop short of 1.
        for(float i = 0; i <= end ; i += step)
        {
            Vector3 newPos = pos;
            newPos.y = Lerp.easing(startY, targetY, i / end, easing);
            thisRect.anchoredPosition = newPos;

            yield return new WaitForSeconds(step);
        }
        Vector3 finalPos = pos;
        finalPos.y = targetY;
        thisRect.anchoredPosition = finalPos;

        // Reached only when the slide runs to its end. Deactivating the GameObject stops the
        // coroutine before this point, so none of these end steps run.
        if (useOnComplete)
            onComplete.Invoke();

        GameManager.instance.menuIsHiding = false;

        if (reenableMenu)
            HideMenu.instance.toggleMenu();
        reenableMenu = false;   

        bCoroutineRunning = false;
        bInit = true;   // Re-arm the prime conditions
        bRewind = false;// DEBUG
    }

    public void completeImmediately()
    {
        // Stops both the slide and StartGame, so none of their pending end steps run. The lines
        // below stand in for them.
        StopAllCoroutines();
        pos = startingPosition;
        Vector3 p = pos;
        // bRewind picks the snap target: startPosition.y when it is set, otherwise the rest y
        // captured in Awake.
        if (bRewind)
        {
            p.y = startPosition.y;
        }
        else
        {
            p.y = pos.y;
        }
        thisRect.anchoredPosition = p;
        // Ends as a move ends: the hiding flag is cleared and a forward move toggles the menu.
        GameManager.instance.menuIsHiding = false;
        if (reenableMenu)
            HideMenu.instance.toggleMenu();
        reenableMenu = false;
        // Disarmed, so re-enabling the object doesn't replay the move until a slide completes.
        bInit = false;
    }

}
