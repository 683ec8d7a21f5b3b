/*
 * Hides its GameObject at start when the saved hideAds flag is true, and caches that flag in the
 * static field.
 */
using UnityEngine;

public class HideAd : MonoBehaviour
{
    public static bool hideAds = false;
    public AdType adtype = AdType.other;

    void Start()
    {
        if (ES2.Exists("hideAds"))
        {
            hideAds = ES2.Load<bool>("hideAds");
        }
        this.gameObject.SetActive(!hideAds);
    }
}
