/*
 * Runs the first-launch tutorial: it shortens the fog, spawns the tutorial UI, and lets the promo
 * delegate hold ads while the tutorial runs. The first touch starts a timer that marks the
 * tutorial finished after timeAfterTouch seconds. resetTutorial replays it behind a fade and a
 * game restart. StopTutorial saves that the tutorial was seen, animates the fog back and fades the
 * UI out.
 */
using System.Collections;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    /// <summary>
    /// Scene fog distances that the fog animation returns to. They are read in Awake and read again
    /// when the tutorial starts.
    /// </summary>
    private float fogStartDefaultDistance, fogEndDefaultDistance;

    public bool forceTutorial;
    [HideInInspector] public bool tutorialFinished;
    public GameObject tutorialChunk;
    public GameObject tutorialUI;
    public GameObject tutorialFade;
    private GameObject tutorialUIInstance;

    [Header("Fog animation settings")]    
    public float fogStartTutorialDistance = 100f;
    public float fogEndTutorialDistance = 200f;
    public float fogAnimationDuration = 1f;

    private float fogDefaultDistance;

    [Header("Other settings")]
    [HideInInspector]
    [Space]
    public bool isTutorialOn = true;
    /// <summary>
    /// Time after first touch is done.
    /// </summary>
    public float timeAfterTouch = 10f;
    /// <summary>
    /// Makes Update start the finish timer only once per run. resetTutorialCoroutine clears it.
    /// </summary>
    private bool isAlreadyClicked;
    private Coroutine timerFunc = null;

    private void Awake()
    {
        instance = this;
        isTutorialOn = true;
        fogStartDefaultDistance = RenderSettings.fogStartDistance;
        fogEndDefaultDistance = RenderSettings.fogEndDistance;

        // While the tutorial is on, the promo delegate is asked whether to hold ads through
        // holdTelbetorAd.
        TelbetorPromoDelegate.checkIfTutorialOn = holdTelbetorAd;

        fogStartDefaultDistance = RenderSettings.fogStartDistance;
        fogEndDefaultDistance = RenderSettings.fogEndDistance;
    }

    public void StartTutorial()
    {
        // if first launch or forceTutorial
        if ((!ES2.Exists("FirstLaunch") || ES2.Load<bool>("FirstLaunch") || forceTutorial))
        {
            fogStartDefaultDistance = RenderSettings.fogStartDistance;
            fogEndDefaultDistance = RenderSettings.fogEndDistance;
            RenderSettings.fogStartDistance = fogStartTutorialDistance;
            RenderSettings.fogEndDistance = fogEndTutorialDistance;
            spawnUI();
            // Set and display first trail immediately
            PlayerController.instance.setTrailsActive(true);
            ShowInterstitial.counter = -1;
        }
        else
        {
            isTutorialOn = false;
            tutorialFinished = true;
            // Deactivating the object also stops its Update, so the touch timer never starts.
            this.gameObject.SetActive(false);
        }
    }

    public bool holdTelbetorAd()
    {
        // Holds ads while the tutorial runs or while the current scene is the tutorial scene.
        return isTutorialOn || GameManager.currentScene == SceneName.tutorial;
    }

    public void startFogAnimation()
    {
        StartCoroutine(animateFog());
    }

    private IEnumerator animateFog()
    {
        for (float time = 0; time < fogAnimationDuration; time += Time.deltaTime)
        {
            // Fog moves from the tutorial distances to the default ones. With duration 1 and time
            // 0.5, the start distance is halfway between 100 and the default. The final values are
            // set exactly after the loop.
            RenderSettings.fogStartDistance = Mathf.Lerp(fogStartTutorialDistance, fogStartDefaultDistance, time / fogAnimationDuration);
            RenderSettings.fogEndDistance = Mathf.Lerp(fogEndTutorialDistance, fogEndDefaultDistance, time / fogAnimationDuration);
            yield return null;
        }
        RenderSettings.fogStartDistance = fogStartDefaultDistance;
        RenderSettings.fogEndDistance = fogEndDefaultDistance;
    }

    private void Update()
    {
        if (isAlreadyClicked)
            return;

        // Starts the finish timer after the first touch
        if (Input.touchCount > 0)
        {
            timerFunc = StartCoroutine(FinishTimer());
            isAlreadyClicked = true;
        }
    }

    /// <summary>
    /// Resets tutorial to the start state.
    /// Spawns special Chunk, etc.
    /// Initializes clear game and respawn.
    /// </summary>
    public void resetTutorial()
    {
        StartCoroutine(resetTutorialCoroutine());
    }

    private IEnumerator resetTutorialCoroutine()
    {
        isAlreadyClicked = false;
        tutorialFinished = false;
        // Stops a finish timer still counting from the previous run, so it can't mark the new run
        // finished.
        if (timerFunc != null)
        {
            StopCoroutine(timerFunc);
        }
        Destroy(tutorialUIInstance);

        yield return new WaitForSeconds(0.5f);

        var fade = Instantiate(tutorialFade, GameplayCanvasController.instance.transform);
        RectTransform rectTransform = fade.GetComponent<RectTransform>();
        rectTransform.localPosition = Vector3.zero;
        rectTransform.localEulerAngles = Vector3.zero;
        rectTransform.localScale = Vector3.one;
        // Zero offsets make the rect match its anchors.
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;

        var delay = 0f;
        // The restart happens halfway through the fade's DOTween animation: with a duration of 1,
        // the delay counts up to 0.5 s.
        var maxDelay = fade.GetComponent<DG.Tweening.DOTweenAnimation>().duration / 2f;
        while (fade != null && fade.activeSelf)
        {
            yield return null;
            if (delay >= 0)
            {
                if (delay < maxDelay)
                    delay += Time.deltaTime;
                else
                {
                    LevelSpawner.instance.removeChunksWithName(tutorialChunk.name);
                    GameManager.instance.GameRestart();
                    // Setting -1 makes the chunk removal and restart run only once. The loop keeps
                    // waiting until the fade object is destroyed or deactivated.
                    delay = -1f;
                }
            }
        }

        // The game starts and the tutorial UI is spawned again once the fade is gone.
        GameManager.instance.GameStart();
        spawnUI();
    }

    private void spawnUI()
    {
        tutorialUIInstance = Instantiate(tutorialUI, GameplayCanvasController.instance.transform);
        RectTransform rectTransform = tutorialUIInstance.GetComponent<RectTransform>();
        rectTransform.localPosition = Vector3.zero;
        rectTransform.localEulerAngles = Vector3.zero;
        rectTransform.localScale = Vector3.one;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
    }

    private IEnumerator FinishTimer()
    {
        var delay = timeAfterTouch;
        // Counts down in scaled time, so a timeScale of 0 holds the timer.
        while (delay > 0)
        {
            delay -= Time.deltaTime;
            yield return null;
        }
        tutorialFinished = true;
    }

    public void StopTutorial()
    {
        isTutorialOn = false;
        ES2.Save(false, "FirstLaunch");
        startFogAnimation();

        // The UI's FadeUiOnTouch fades it out and destroys it 0.5 s later. This needs spawnUI to
        // have run first.
        tutorialUIInstance.GetComponent<FadeUiOnTouch>().fadeOut();
        GameManager.instance.scoreCounter.gameObject.SetActive(true);
    }
}
