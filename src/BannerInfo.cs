using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds banner state shared by all menus. It computes the bottom offset a menu should reserve for
/// the banner, and forwards hide, show and remove requests to every registered ShowBanner menu.
/// </summary>
public class BannerInfo
{
    private float height;
    private List<RectTransform> rectTransforms = new List<RectTransform>();

    public Vector2 getBannerHeight(RectTransform rectTransform)
    {
        // Doubled gems and a null rect both mean no space is reserved.
        if (GameManager.DoubledGems)
        {
            return Vector2.zero;
        }

        if (rectTransform == null)
        {
            return Vector2.zero;
        }

        if (HeyZapInit.instance.isBannerVisible())
        {
            Rect bannerRect;
            Heyzap.HZBannerAd.GetCurrentBannerDimensions(out bannerRect);
            // Banner pixels are scaled by rect height over screen height. For example, a 100 px
            // banner on a 1920 px screen with a 960-unit rect gives 50. The result is raised to
            // defaultBannerHeight when lower or NaN.
            height = bannerRect.height * (rectTransform.rect.height/ GameManager.resolution.y);
            if (float.IsNaN(height) || height<GameManager.instance.defaultBannerHeight)
            {
                height = GameManager.instance.defaultBannerHeight;
            }
            return Vector2.up * height;
        }

        // The default height is reserved even while the banner is not visible.
        return GameManager.instance.defaultBannerHeight * Vector2.up;
    }

    public void destroyBanner()
    {
        Heyzap.HZBannerAd.Destroy();
        bannerHidden();

        for (int i = 0; i < rectTransforms.Count; i++)
        {
            // Every registered rect must carry a ShowBanner component.
            rectTransforms[i].GetComponent<ShowBanner>().removeAds();
        }
    }

    public void bannerShown()
    {
        Debug.Log("banner shown!");
    }

    public void bannerHidden()
    {
        Debug.Log("banner hidden!");
    }

    public void addInstance(RectTransform rectT)
    {
        // Duplicates are skipped so each menu gets one call per broadcast.
        if (!rectTransforms.Contains(rectT))
        {
            rectTransforms.Add(rectT);
        }
    }

    public void removeInstance(RectTransform rectT)
    {
        if (rectTransforms.Contains(rectT))
        {
            rectTransforms.Remove(rectT);
        }
    }

    public void setBanner(bool isBannerHidden)
    {
        for (int i = 0; i < rectTransforms.Count; i++)
        {
            rectTransforms[i].GetComponent<ShowBanner>().setBanner(isBannerHidden);
        }
    }

}
