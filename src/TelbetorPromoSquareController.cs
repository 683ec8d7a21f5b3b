/*
 * Tracks a promo square shown on the menu. On enable it registers remove as the news bar's hide
 * action, then after 0.1 s reads the square's screen position from a placeholder object and marks
 * the square shown if the menu is on the right page. tryToFetch runs after menu hides.
 */
using System.Collections;
using UnityEngine;

public class TelbetorPromoSquareController : MonoBehaviour
{
    public GameObject fakeAd;
    public static TelbetorPromoSquareController instance;
    public Texture debugAd;

    Vector2 position;

    /// <summary>
    /// The flags are static, so they outlive this object and are shared with the static tryToFetch.
    /// </summary>
    static bool wasShown = false;
    static bool isFetchNextRound = false;
    static bool isRemoved = false;

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _ShowTelbetorSquare(float positionX, float positionY);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _RemoveTelbetorSquare();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _FetchTelbetorSquare();

    void Awake()
    {
        instance = this;
        fakeAd.SetActive(false);
    }

    void OnEnable()
    {
        initPromo();
    }

    public void initPromo()
    {
        if (gameObject.activeInHierarchy)
        {
            HideNewsBar.instance.hideAction = remove;
            StartCoroutine(init());
        }
    }

    IEnumerator init()
    {
        yield return new WaitForSeconds(0.1f);
        position = fakeAd.GetComponent<TelbetorPromoSquarePositionTester>().getPosition();
        Debug.Log("TELBETOR PROMO SQUARE ON ENABLE " + position);
        show(true);
    }

    public void show(bool isShownByNewsBar)
    {
        // The square is marked shown only when the scroll target rounds to 2 and no screen is
        // open.
        if (Mathf.RoundToInt(ScrollViewLocker.instance.targetValue) != 2 || !ScreenManager.instance.isManagerEmpty())
            return;

        // After remove, only a call with isShownByNewsBar true clears the removed state; init
        // always passes true.
        if (isRemoved && !isShownByNewsBar)
        {
            return;
        }
        isRemoved = false;

        Debug.Log("SHOW TELBETOR SQUARE");
        wasShown = true;
        isFetchNextRound = true;
    }

    public void remove()
    {
        hide();
        isRemoved = true;
    }

    public void hide()
    {
    }

    public static void tryToFetch()
    {
        // After a show, the first call only clears isFetchNextRound; the second call logs the
        // fetch and clears wasShown, until the next show.
        if (wasShown && isFetchNextRound)
        {
            isFetchNextRound = false;
        }
        else if (wasShown)
        {
            Debug.Log("TELBETOR SQUARE FETCH");
            wasShown = false;
        }
    }
}
