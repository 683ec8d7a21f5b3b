/*
 * Forwards promotion load and show requests to static methods of an Android Java helper class.
 * Static counters let each request through at most once per app run.
 */
using UnityEngine;

public class TelbetorPromo
{
    private static int showCount = 0;
    private static int loadCount = 0;


    public static void RequestTelbetorPromo()
    {
        // Any later load request is ignored once one has been made.
        if (loadCount != 0)
        {
            return;
        }
        loadCount++;
        TelbetorPromotionAndroid.Load();
    }

    public static void ShowTelbetorPromo()
    {
        // Likewise only the first show request reaches the plugin.
        if (showCount != 0)
        {
            return;
        }
        showCount++;
        TelbetorPromotionAndroid.Show();
    }
}

class TelbetorPromotionAndroid
{
    public static void Show()
    {
        // The Java class handle is disposed right after the single static call.
        using (var pluginClass = new AndroidJavaClass("com.telbetor.promotion.Unity3d.Unity3dHelper"))
            pluginClass.CallStatic("showPromotion");
    }
    public static void Load()
    {
        using (var pluginClass = new AndroidJavaClass("com.telbetor.promotion.Unity3d.Unity3dHelper"))
            pluginClass.CallStatic("loadPromotion");
    }
}
