using UnityEngine;

public class DebugTelbetorAd : MonoBehaviour
{
    /// <summary>
    /// Disabling acts as a promo close: it marks the promo hidden, runs the close callback, shows
    /// the banner again and destroys the delegate. TelbetorPromoDelegate.instance must be set.
    /// </summary>
    void OnDisable()
    {
        TelbetorPromoDelegate.bHide = true;
        if (TelbetorPromoDelegate.instance.openOnClose != null){
            TelbetorPromoDelegate.instance.openOnClose();
        }

        if (TelbetorPromoDelegate.instance.hideBanner != null){
            TelbetorPromoDelegate.instance.hideBanner(false);
        }
        GameObject.Destroy(TelbetorPromoDelegate.instance.gameObject);
    }
}
