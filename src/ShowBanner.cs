/*
 * Controls the banner for each menu. Every instance registers its RectTransform with one shared
 * BannerInfo and raises its bottom offset by the banner height so content sits above the ad.
 * Visibility requests fan out through BannerInfo to every registered menu and on to HeyZapInit.
 * While a promo delegate exists, its hideBanner callback points here.
 */
using UnityEngine;

public class ShowBanner : MonoBehaviour
{
    static public BannerInfo bannerInst;
    private RectTransform rectTransform;
    static public ShowBanner showBannerInstance;

    void Awake()
    {
        // The most recently awakened menu becomes the static instance.
        showBannerInstance = this;
        // BannerInfo is created lazily and shared by all menus.
        if (bannerInst == null)
        {
            bannerInst = new BannerInfo();
        }

        rectTransform = GetComponent<RectTransform>();
        bannerInst.addInstance(rectTransform);

        // With ads removed, the offset is cleared so no space is reserved.
        if (GameManager.HideAds)
        {
            if (rectTransform!=null)
            {
                rectTransform.offsetMin = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Hides (true) or shows (false) the banner for all registered menus.
    /// </summary>
    public void telbetorPromoShown(bool isBannerShown)
    {
        if (bannerInst != null)
        {
            bannerInst.setBanner(isBannerShown);
        }
    }

    void OnEnable()
    {
        if (GameManager.HideAds)
        {
            Heyzap.HZBannerAd.Destroy();
            if (rectTransform!= null)
            {
                rectTransform.offsetMin = Vector2.zero;
            }
            return;
        }

        // While a promo delegate exists, banner visibility is left to its callback. Otherwise
        // every menu is asked to hide the banner.
        if (TelbetorPromoDelegate.instance != null)
        {
            TelbetorPromoDelegate.instance.hideBanner = telbetorPromoShown;
        }
        else
        {
            bannerInst.setBanner(true);
        }
        Debug.Log("SHOW BANNER ENABLED");
    }

    void Start()
    {
        Debug.Log("SHOW BANNER START");
        setMenuOffset();
    }

    /// <summary>
    /// true hides the banner. false shows it unless gems are doubled, and the offset changes only
    /// when showBanner reports a loaded banner.
    /// </summary>
    public void setBanner(bool isBannerHidden)
    {
        if (isBannerHidden)
        {
            Debug.Log("HIDE BANNER");
            // The second test uses Unity's bool conversion, which is false for a destroyed
            // component.
            if (HeyZapInit.instance != null && HeyZapInit.instance)
            {
                HeyZapInit.instance.hideBanner();
            }
        }
        else if (!GameManager.DoubledGems)
        {
            Debug.Log("SHOW BANNER");
            bool showed = false;
            if (HeyZapInit.instance != null && HeyZapInit.instance)
            {
                showed = HeyZapInit.instance.showBanner();
            }
            if(showed && rectTransform != null)
            {
                rectTransform.offsetMin = bannerInst.getBannerHeight(rectTransform);
            }
        }
    }

    public void setMenuOffset()
    {
        if (bannerInst != null)
        {
            // A zero vector has magnitude 0 and clears the offset. Otherwise offsetMin takes the
            // height, for example (0, 50).
            Vector2 pos = bannerInst.getBannerHeight(rectTransform);
            if (rectTransform != null)
            {
                if (pos.magnitude > 0)
                {
                    rectTransform.offsetMin = pos;
                }
                else
                {
                    rectTransform.offsetMin = Vector2.zero;
                }
            }
        }
    }

    /// <summary>
    /// Called through BannerInfo.destroyBanner for every menu. It clears the offset and hides the
    /// banner, so rectTransform must be non-null here.
    /// </summary>
    public void removeAds()
    {
        StopAllCoroutines();
        rectTransform.offsetMin = Vector2.zero;
        setBanner(true);
    }

    void OnDestroy()
    {
        // Unregisters this menu so BannerInfo stops calling into it.
        if (bannerInst != null)
        {
            bannerInst.removeInstance(rectTransform);
        }
    }
}
