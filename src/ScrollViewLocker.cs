/*
 * Moves a paged scrollbar to a chosen menu page and keeps other menu objects in step with that
 * move. rewriteValue starts each move: it moves the character in or out, fades the background,
 * sets targetValue and turns on bNavBar. After that, Update eases the scrollbar toward that page
 * every frame and copies its position, in page units, into the static value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewLocker : MonoBehaviour
{
    public static float value;
    public static ScrollViewLocker instance;
    public int numberOfSteps = 0;
    public float mouseX = 0.0f;
    public bool bDisable = false;
    public float targetValue = 0.0f;
    public bool bNavBar = false;

    private Scrollbar scroll;

    private bool bDirection = true;

    private float touchDelta = 0.0f;
    private Vector2 startPosition = Vector2.zero;
    private bool soundSwitch = true;

    private void Awake()
    {
        instance = this;
    }

    private Vector3 debugPos = new Vector3();


    void Start()
    {
        scroll = GetComponent<Scrollbar>();
        value = (int)menuScreen.main;
        targetValue = (int)menuScreen.main;
    }

    void Update()
    {
        if (bNavBar)
        {
            value = scroll.value * numberOfSteps;

            // Works in page units and converts back. With numberOfSteps 4, a scrollbar at 0.25 is
            // page 1; lerping toward target 2 by a factor of 0.5 gives page 1.5, which is stored
            // as 0.375.
            scroll.value = Mathf.Lerp(scroll.value * numberOfSteps, targetValue, Time.deltaTime * 5 * GameMenu.instance.navigationBarAnimationSpeed) / numberOfSteps;
        }
    }

    public void rewriteValue(float page)
    {
        // Step 2 is the main page, where the character shows. Entering it from page 0 or 1 brings
        // the character in, and leaving it for a lower page moves it out.
        if ((int)page >= (int)menuScreen.main)
        {
            if ((int)targetValue == (int)menuScreen.characterSelect || (int)targetValue == (int)menuScreen.trailSelect)
            {
                PlayerController.instance.swapCharacter();
                PlayerController.instance.moveIn();
            }
        }
        else
        {
            if ((int)page < (int)menuScreen.main && ((int)targetValue != (int)menuScreen.characterSelect && (int)targetValue != (int)menuScreen.trailSelect))
            {
                PlayerController.instance.moveOut();
            }
        }
        BackgroundSet.instance.fadeTo((menuScreen)(int)page);
        targetValue = page;
        bNavBar = true;

        // The sweep sound plays only when the new page is more than a tenth of a page away from
        // where the scrollbar is now.
        if (Mathf.Abs(targetValue - value) > 0.1f)
            AudioManager.instance.playMenuSound("menusweep");

        if (Mathf.RoundToInt(targetValue) == (int)menuScreen.main && TelbetorPromoSquareController.instance && ScreenManager.instance.isManagerEmpty())
            TelbetorPromoSquareController.instance.show(false);
        else if (TelbetorPromoSquareController.instance)
            TelbetorPromoSquareController.instance.hide();
    }

    public void cleanDelta()
    {
        touchDelta = 0.0f;
    }
}
