/*
 * Starts the Heyzap SDK and publishes itself as the static instance. It tracks whether a banner
 * has loaded and whether the game currently wants it shown. The listener registered in Start
 * reacts to load and error events, while showBanner and hideBanner let the menus drive visibility.
 */
using UnityEngine;

public class HeyZapInit : MonoBehaviour
{
    public static HeyZapInit instance;
    public string HeyZapId = "YOUR_HEYZAP_PUBLISHER_ID";

    public bool isMediationSuiteEnabled;
    private bool isBannerLoaded;
    private bool isBannerShown;

    private void Awake()
    {
        // This runs in Awake, so the SDK is started before any Start method in the same scene.
        Heyzap.HeyzapAds.Start(HeyZapId, Heyzap.HeyzapAds.FLAG_NO_OPTIONS);

        if (isMediationSuiteEnabled)
        {
            Heyzap.HeyzapAds.ShowMediationTestSuite();
        }
        instance = this;
    }

    void Start()
    {
        // The object is kept across scene loads so instance stays valid.
        DontDestroyOnLoad(gameObject);

        Heyzap.HZInterstitialAd.Fetch();
        Heyzap.HZBannerAd.AdDisplayListener listener = (string adState, string adTag) =>
        {
            if (adState == "loaded")
            {
                isBannerLoaded = true;
                LoadingIndicator.bannerLoaded = true;
                // When ads were removed, a loaded banner is torn down immediately instead of
                // shown.
                if (GameManager.HideAds && ShowBanner.bannerInst!=null)
                {
                    ShowBanner.bannerInst.destroyBanner();
                    return;
                }
                // A banner that loads while the game has not asked for it is hidden at once.
                if (!isBannerShown)
                {
                    Heyzap.HZBannerAd.Hide();
                }
                if (ShowBanner.bannerInst != null)
                {
                    ShowBanner.bannerInst.bannerShown();
                }
            }
            else if (adState == "error")
            {
                // An error still marks loading as finished, so the loading indicator does not keep
                // waiting for a banner.
                LoadingIndicator.bannerLoaded = true;
                isBannerLoaded = false;
                if (ShowBanner.bannerInst != null)
                {
                    ShowBanner.bannerInst.bannerHidden();
                }
            }
        };

        Heyzap.HZBannerAd.SetDisplayListener(listener);
        Heyzap.HZBannerShowOptions showOptions = new Heyzap.HZBannerShowOptions();
        showOptions.Position = Heyzap.HZBannerShowOptions.POSITION_BOTTOM;
    }

    public bool showBanner()
    {
        // If showing was already requested and nothing has loaded, it returns false without asking
        // the SDK again.
        if (isBannerShown && !isBannerLoaded)
        {
            return isBannerLoaded;
        }
        isBannerShown = true;
        Heyzap.HZBannerShowOptions showOptions = new Heyzap.HZBannerShowOptions();
        showOptions.Position = Heyzap.HZBannerShowOptions.POSITION_BOTTOM;
        Heyzap.HZBannerAd.ShowWithOptions(showOptions);
        return isBannerLoaded;
    }

    public void hideBanner()
    {
        isBannerShown = false;
        // Hide is sent only to a banner that has loaded.
        if (isBannerLoaded)
        {
            Heyzap.HZBannerAd.Hide();
        }
    }

    public bool isBannerVisible()
    {
        return isBannerShown;
    }
}
