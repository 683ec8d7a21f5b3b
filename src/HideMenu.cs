/*
 * Hides the main menu and starts a run. hide() disables every child raycaster and locks the scroll
 * view, then a coroutine checks a series of cancel conditions, each of which restores input and
 * stops. If all pass, it may open a pending gift and waits for particles. It then starts the game,
 * rewinds the listed animations and deactivates objects, fades the background, and after a delay
 * turns off the top bar and game menu. forceHide runs the same steps at once, without the checks
 * or waits.
 */
using UnityEngine.UI;
using System.Collections;
using UnityEngine;

public class HideMenu : MonoBehaviour {

    public static HideMenu instance;

    public Button openGift;
    public HideNewsBar hideNews;
    public AnimateAnchoredUI[] animationsToRewind;
    public DG.Tweening.DOTweenAnimation[] dotweensToRewind;
    public GameObject[] gameObjects;

    /// <summary>
    /// bClickOnce blocks a second hide until toggleMenu clears it.
    /// </summary>
    bool bClickOnce;

    GraphicRaycaster[] graphicRaycaster;

    public float delay = 1f;

    bool bDoOnce = true;

    private void Awake()
    {
        instance = this;
        graphicRaycaster = GetComponentsInChildren<GraphicRaycaster>();
    }

    /// <summary>
    /// Start sets delay back to 1, overriding any value set in the Inspector.
    /// </summary>
    void Start()
    {
        delay = 1f;
    }

    void OnEnable()
    {
        // Every enable lets the promo ad show again and turns all child raycasters back on.
        TelbetorPromoDelegate.canShowAd = true;

        if (graphicRaycaster == null)
            graphicRaycaster = GetComponentsInChildren<GraphicRaycaster>();

        foreach (GraphicRaycaster rc in graphicRaycaster)
        {
            rc.enabled = true;
        }
    }

    void SetRaycastEnabled(bool enable)
    {
        foreach (GraphicRaycaster rc in graphicRaycaster)
        {
            rc.enabled = enable;
        }
    }

    public void hide()
    {
        // Input is locked before the coroutine runs its checks, and every cancel path undoes both
        // locks. One check also cancels unless the scroll value is within 0.1 of the index of
        // menuScreen.main.
        ScrollViewLocker.instance.bDisable = true;
        SetRaycastEnabled(false);
        StartCoroutine(hideImmediately());
    }

    IEnumerator hideImmediately()
    {
        float delayCounter = 0;
        // check if game running - cancel
        if (GameManager.instance.active)
        {
            SetRaycastEnabled(true);
            ScrollViewLocker.instance.bDisable = false;
            yield break;
        }

        // check if any screen is active - cancel
        if (!ScreenManager.instance.isManagerEmpty())
        {
            SetRaycastEnabled(true);
            ScrollViewLocker.instance.bDisable = false;
            yield break;
        }

        // check if menu is on centre - cancel
        if (bClickOnce || Mathf.Abs(ScrollViewLocker.value - (int)menuScreen.main) > 0.1f)
        {
            SetRaycastEnabled(true);
            ScrollViewLocker.instance.bDisable = false;
            yield break;
        }

        // check if ad video is activated - cancel
        if (TelbetorPromoDelegate.isShowing && TelbetorPromoDelegate.isReadyVideo)
        {
            SetRaycastEnabled(true);
            ScrollViewLocker.instance.bDisable = false;
            yield break;
        }

        // A pending rank change or an existing daily reward controller also cancels the hide.
        bool rankChanged = TopBar.instance.checkIfRankChanged();
        if (rankChanged || DailyRewardController.instance != null)
        {
            SetRaycastEnabled(true);
            ScrollViewLocker.instance.bDisable = false;
            yield break;
        }
        TelbetorPromoDelegate.canShowAd = false;

        // The gift button is clicked only when it is active and enabled and the current news bar
        // is an open-gift bar.
        if (openGift.gameObject.activeSelf
            && NewsSpawn.instance.currentBar != null 
            && NewsSpawn.instance.currentBar.behaviourType == NewsBarBehaviourType.OpenGift
            && openGift.enabled)
        {
            openGift.onClick.Invoke();
        }

        bClickOnce = true;

        //wait for particles to disappear
        int minDelay = 0;
        // minDelay counts frames, so the loop yields at least three times even when the particles
        // are already done.
        while (!ParticleController.instance.allParticlesDone() || minDelay < 3)
        {
            yield return null;
            minDelay++;
        }


        // The game starts first; resetChallenges then clears the one-run challenge for the new
        // run.
        StartGame();
        resetChallenges();

        GameManager.instance.menuIsHiding = true;
        ScrollViewLocker.instance.bDisable = false;
        SetRaycastEnabled(true);

        delayCounter = 0;
        TopBar.instance.complete();

        // Null and inactive entries are skipped, so only animations on screen are rewound.
        for (int i = 0; i < animationsToRewind.Length; i++)
        {
            if (animationsToRewind[i] != null && animationsToRewind[i].gameObject.activeInHierarchy)
                animationsToRewind[i].rewind();
        }

        for (int i = 0; i < dotweensToRewind.Length; i++)
        {
            if (dotweensToRewind[i] != null && dotweensToRewind[i].gameObject.activeInHierarchy)
                dotweensToRewind[i].DOPlayBackwards();
        }

        for (int i = 0; i < gameObjects.Length; i++)
        {
            if (gameObjects[i] != null && gameObjects[i].gameObject.activeInHierarchy)
                gameObjects[i].SetActive(false);
        }
        hideNews.rewind();

        BackgroundSet.instance.fadeOut();

        // This waits at least delay seconds of frame time, and until the particles are done,
        // before switching off the top bar and menu.
        while (delay > delayCounter || !ParticleController.instance.allParticlesDone())
        {
            yield return null;
            delayCounter += Time.deltaTime;
        }
        TopBar.instance.gameObject.SetActive(false);
        GameMenu.instance.gameObject.SetActive(false);

        // Each completed hide calls tryToFetch, which advances the promo square's fetch state.
        TelbetorPromoSquareController.tryToFetch();
    }

    void StartGame()
    {
        GameManager.instance.GameStart();
    }

    public void toggleMenu()
    {
        bClickOnce = false;

    }

    /// <summary>
    /// Runs the coroutine's closing steps with no cancel checks, gift click or waits. It leaves
    /// bClickOnce and the raycasters untouched, and the top bar and menu switch off in the same
    /// frame.
    /// </summary>
    public void forceHide()
    {
        int i = 0;

        StartGame();
        TelbetorPromoDelegate.canShowAd = false;

        GameManager.instance.menuIsHiding = true;
        ScrollViewLocker.instance.bDisable = false;

        TopBar.instance.complete();

        for (i = 0; i < animationsToRewind.Length; i++)
        {
            if (animationsToRewind[i] != null && animationsToRewind[i].gameObject.activeInHierarchy)
                animationsToRewind[i].rewind();
        }

        for (i = 0; i < dotweensToRewind.Length; i++)
        {
            if (dotweensToRewind[i] != null && dotweensToRewind[i].gameObject.activeInHierarchy)
                dotweensToRewind[i].DOPlayBackwards();
        }

        for (i = 0; i < gameObjects.Length; i++)
        {
            if (gameObjects[i] != null && gameObjects[i].gameObject.activeInHierarchy)
                gameObjects[i].SetActive(false);
        }
        hideNews.rewind();

        BackgroundSet.instance.fadeOut();

        resetChallenges();

        TopBar.instance.gameObject.SetActive(false);
        GameMenu.instance.gameObject.SetActive(false);

        TelbetorPromoSquareController.tryToFetch();
    }

    void resetChallenges()
    {
        if (ChallengeDispatcher.instance != null)
            ChallengeDispatcher.instance.resetOneRunChallenge();
    }
}
