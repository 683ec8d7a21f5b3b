/*
 * Owns the gameplay canvas's fade overlay and challenge pop-ups, rebuilding them from prefabs on
 * start and on every disable. LateUpdate watches the static end-of-run flag. An owed challenge
 * pop-up shows its bar first, whose "moveOut" tween then calls fadeToMenu; otherwise the fade is
 * scheduled directly. The fade's "fadeIn" completion opens the menu, and its "fadeOut" completion
 * hides the fade and rebuilds everything through onDisable. While a rank change is pending, the
 * menu is held back and the screen manager is allowed to show its screen instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayCanvasController : MonoBehaviour
{

    public static GameplayCanvasController instance;

    public float completedChallengeBarDelay = 0.5f;
    public float fadeDelay = 1f;

    public GameObject smallPopUpPrefab;

    public GameObject smallPopUpIphoneXPrefab;
    public GameObject bigPopUpPrefab;
    public GameObject lastChallenge;

    public GameObject fadePrefab;
    GameObject smallPopUp;
    GameObject bigPopUp;
    GameObject fade;

    /// <summary>
    /// bStack marks a challenge pop-up still owed for run end; bShowMenu lets the end-of-run fade
    /// be scheduled once per run.
    /// </summary>
    bool bStack;
    bool bShowMenu = true;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        generateObjects();
    }

    void OnDisable()
    {
        onDisable();
    }


    /// <summary>
    /// Each old object is destroyed before its replacement, so repeated calls leave one copy. Tween
    /// listeners are attached again to the fresh instances.
    /// </summary>
    void generateObjects()
    {
        Debug.Log("generateObjects");

        if (fade != null)
        {
            Destroy(fade.gameObject);
        }

        fade = Instantiate(fadePrefab, transform);

        prepareFadeObject();

        if (bigPopUp != null)
        {
            Destroy(bigPopUp.gameObject);
        }

        bigPopUp = Instantiate(bigPopUpPrefab, transform);

        prepareChallengeCompletePanel();


        if (smallPopUp != null)
        {
            Destroy(smallPopUp.gameObject);
        }

        var smallPopUpToInstantiate = GameManager.instance.IsIphoneXDevice()
            ? smallPopUpIphoneXPrefab
            : smallPopUpPrefab;
        
        smallPopUp = Instantiate(smallPopUpToInstantiate, transform);
        prepareIngamePopup();
    }

    public void onDisable()
    {
        bShowMenu = true;
        bStack = false;
        generateObjects();

    }

    void LateUpdate()
    {

        // An owed pop-up takes priority over the fade. Clearing bShowMenu stops the later branches
        // from scheduling a second fade in the same run.
        if (bStack && PlayerController.bEndRun)
        {
            bStack = false;
            bShowMenu = false;
            Invoke("challengeBar", completedChallengeBarDelay);
        }
        else if (bShowMenu && TopBar.instance.checkIfRankChanged())
        {
            ScreenManager.instance.allowScreen();
        }
        else if (bShowMenu && PlayerController.bEndRun)
        {
            bShowMenu = false;
            Invoke("fadeToMenu", fadeDelay);
        }

    }

    public void fadeToMenu()
    {
        // On a rank change, bShowMenu is set back so LateUpdate takes the rank branch instead of
        // fading.
        if (TopBar.instance.checkIfRankChanged())
        {
            bShowMenu = true;
            return;
        }


        fade.SetActive(true);
    }

    void challengeBar()
    {
        // Once the iterator has passed the configured challenge amount, the last-challenge object
        // is shown instead of the big pop-up.
        if (ChallengesManager.challengeIterator > GameMenu.instance.challengeAmount)
        {
            spawnLastChallengeBar();
        }
        else
            bigPopUp.SetActive(true);
    }

    void spawnLastChallengeBar()
    {
        lastChallenge.SetActive(true);
    }

    public void enablePopUp(bool bSmallPopUp, bool force = false)
    {
        // While the game is inactive and force is false, the pop-up is only recorded in bStack for
        // LateUpdate to handle at run end.
        if (!GameManager.instance.active && !force)
        {
            bStack = true;
            return;
        }
        if (bSmallPopUp)
        {
            smallPopUp.SetActive(true);
            if (force)
            {
                // Forced small pop-ups raise the canvas sorting order to 10; resetSortingLayer
                // returns it to 0.
                GetComponent<Canvas>().sortingOrder = 10;
            }
            AudioManager.instance.playGameplaySound("challengenotifier");
        }

        // A forced call clears bStack, so no challenge bar follows at run end; an unforced call on
        // an active game leaves it set.
        bStack = !force;
    }

    public void fadeOut()
    {
        // The running tween is completed first, so the next tween in the sequence starts from its
        // end state.
        fade.GetComponent<DG.Tweening.DOTweenAnimation>().DOComplete();
        fade.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlayNext();
    }

    void enableMenu()
    {
        bShowMenu = false;

        // The menu halt is lifted only when no rank change is pending.
        if (!TopBar.instance.checkIfRankChanged())
        {
            GameMenu.instance.toggleHalt(false);
        }
    }

    void disableFadeObject()
    {
        fade.SetActive(false);
        // Rebuilding through onDisable resets both flags for the next run.
        onDisable();
    }


    private void prepareChallengeCompletePanel()
    {
        GameObject go = bigPopUp.transform.GetChild(0).gameObject;
        bigPopUp.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        bigPopUp.GetComponent<RectTransform>().localScale = Vector3.one;
        DG.Tweening.DOTweenAnimation[] anims = go.GetComponents<DG.Tweening.DOTweenAnimation>();

        foreach (DG.Tweening.DOTweenAnimation anim in anims)
        {
            // Only the tween with id "moveOut" is hooked, so the fade to menu follows the big
            // pop-up leaving.
            if (anim.id.Equals("moveOut"))
            {
                anim.onComplete.AddListener(fadeToMenu);
            }
        }
    }

    private void prepareFadeObject()
    {
        DG.Tweening.DOTweenAnimation[] anims = fade.GetComponents<DG.Tweening.DOTweenAnimation>();

        foreach (DG.Tweening.DOTweenAnimation anim in anims)
        {
            if (anim.id.Equals("fadeIn"))
            {
                anim.onComplete.AddListener(enableMenu);
            }
            else if (anim.id.Equals("fadeOut"))
            {
                anim.onComplete.AddListener(disableFadeObject);
            }
        }

    }

    private void prepareIngamePopup()
    {
        if (!GameManager.instance.IsIphoneXDevice())
        {
            // Non-iPhone X layout: stretch horizontally, 81 units tall, lifted by 40 (set last, as
            // setting the offsets moves the position).
            smallPopUp.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            smallPopUp.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            smallPopUp.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 81);
            smallPopUp.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 40, 0);
        }

    }

    public void resetSortingLayer()
    {
        GetComponent<Canvas>().sortingOrder = 0;
    }
}
