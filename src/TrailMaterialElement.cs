/*
 * Drives one pooled row of the trail picker. It shows a trail's icon and either a lock rank or a
 * premium label, and it grows its button and frame when its id matches the shared static
 * selectedID, unless random mode is on. The spawner assigns id, item and rankID and then calls
 * init. The same element is reused for other trails as the list scrolls. A tap runs
 * setThisMaterialButton, which either opens the premium screen or selects the trail through the
 * spawner and clears the random toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrailMaterialElement : MonoBehaviour {
    /// <summary>
    /// This value is shared by every element; each one compares its own id against it in Update, so
    /// only the matching element draws expanded.
    /// </summary>
    public static int selectedID = 0;

    public Trail item;
    public GameObject rankImage;
    public float frameSize = 280;
    public float shadeValue = .2f;
    public RectTransform frame;
    public Text rankText;
    public int id, rankID;
    public RawImage icon;

    private bool bOffState = false;

    public float basicSize = 170;
    public float expandedSize = 210;

    private static bool triggerReset = false;
    private float delay = 0;

    public RawImage buttonImage;

    private float vertOffset = 0;
    private float centerMultiplier = 1;

    private RectTransform buttonRect;
    private LayoutElement layoutElement;

    public GameObject premiumPrefab;
    public GameObject premiumGameObject;
    public Vector3 premiumGOPosition;

    void Awake() {
        buttonRect = GetComponentInChildren<Button>().GetComponent<RectTransform>();
        layoutElement = GetComponent<LayoutElement>();
    }

    // Use this for initialization
    void Start() {
        item.init();

        // With 11 trails this is 2/10 = 0.2, and centerMultiplier becomes 1.2.
        vertOffset = 2f / (TrailSystem.instance.trailsCount - 1f);
        centerMultiplier = 1f + vertOffset;

        icon.texture = item.icon;

        if(item.unlocked) {
            rankImage.SetActive(false);
            buttonImage.color = Color.white;
        } else {

            rankText.text = rankID.ToString();
        }
    }

    private void OnEnable() {
        // Skips setup while no trail has been assigned; init does the full setup later.
        if(item == null)
            return;
        item.init();

        vertOffset = 2f / (TrailSystem.instance.trailsCount - 1f);
        centerMultiplier = 1f + vertOffset;

        icon.texture = item.icon;

        if(item.unlocked) {
            rankImage.SetActive(false);
            buttonImage.color = Color.white;
        } else {

            rankText.text = rankID.ToString();
        }
    }

    public void init() {
        vertOffset = 2f / (TrailSystem.instance.trailsCount - 1f);
        centerMultiplier = 1f + vertOffset;

        icon.texture = item.icon;
        item.init();
        // Runs before the state is reapplied, because a reused element may still carry the label
        // from its previous trail.
        removePremiumLabel();
        if(item.unlocked) {
            icon.color = Color.white;
            rankImage.SetActive(false);
            buttonImage.color = Color.white;
        } else {
            // Locked icons are tinted grey at brightness shadeValue (0.2 by default), with zero
            // hue and saturation.
            icon.color = HSBColor.ToColor(new HSBColor(0, 0, shadeValue));
            if(item.premium) {
                rankImage.SetActive(false);
                // The label is created under this element at premiumGOPosition; the next init
                // destroys it through removePremiumLabel.
                premiumGameObject = Instantiate(premiumPrefab, transform);
                premiumGameObject.GetComponent<RectTransform>().anchoredPosition = premiumGOPosition;
            } else {
                rankImage.SetActive(true);
                rankText.text = rankID.ToString();
            }
        }
        if(selectedID == id && !TrailSystem.instance.randomEnabled) {
            buttonRect.sizeDelta = Vector2.one * expandedSize;
            frame.sizeDelta = Vector2.one * frameSize;
            // Row height is 1.1 times the button size: 210 * 1.1 = 231, which leaves spacing in
            // the layout.
            layoutElement.minHeight = expandedSize * 1.1f;
        } else {
            buttonRect.sizeDelta = Vector2.one * basicSize;
            frame.sizeDelta = Vector2.one * basicSize;
            layoutElement.minHeight = basicSize * 1.1f;
        }
    }

    public void removePremiumLabel() {
        if(premiumGameObject != null) {
            Destroy(premiumGameObject);
            // The field is cleared so later checks see that no label exists.
            premiumGameObject = null;
        }
    }

    public void setThisMaterialButton() {
        // A locked premium trail opens the premium screen; a locked non-premium trail ignores the
        // tap.
        if(item.premium && !item.unlocked) {
            ScreenManager.instance.showPremiumScreen();
        }
        else if(item.unlocked) {
            setThisMaterial();
            turnOffRandom();
        }
    }

    public void setThisMaterial() {
        selectedID = id;
        TrailMaterialSpawner.instance.setMaterial(item, id);
        bOffState = false;
        triggerReset = true;
        delay = 0;
        buttonRect.sizeDelta = Vector2.one * expandedSize;
        frame.sizeDelta = Vector2.one * frameSize;
        layoutElement.minHeight = expandedSize * 1.1f;
    }

    // Update is called once per frame
    void Update() {
        // Sizes are reapplied every frame, so when selectedID changes, the previously expanded
        // element shrinks on the next frame.
        if(selectedID == id && !TrailSystem.instance.randomEnabled) {
            buttonRect.sizeDelta = Vector2.one * expandedSize;
            frame.sizeDelta = Vector2.one * frameSize;
            layoutElement.minHeight = expandedSize * 1.1f;
        } else {
            buttonRect.sizeDelta = Vector2.one * basicSize;
            frame.sizeDelta = Vector2.one * basicSize;
            layoutElement.minHeight = basicSize * 1.1f;
        }
    }

    public void turnOffRandom() {
        // Unchecks the spawner's random-road toggle after a manual pick.
        TrailMaterialSpawner.instance.toggle.isOn = false;
    }
}
