/*
 * Shows a saved progress percentage. While GameMenu, TrailSystem or GameAnalyticsManager is
 * missing, it re-runs OnEnable every half second, at most four times; otherwise it asks analytics
 * to send progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummaryProgress : MonoBehaviour
{
    public Text percent;
    public static int targetValue = -1;
    int retriesCounter = 0;
    int maxRetriesCount = 4;
    void OnEnable()
    {
        targetValue = ES2.Exists("LastTotalValueSend") ? (int)ES2.Load<float>("LastTotalValueSend") : -1;

        if (!GameMenu.instance || !TrailSystem.instance || !GameAnalyticsManager.instance)
        {
            if (targetValue == -1 && retriesCounter < maxRetriesCount)
            {
                targetValue = 3;
                retriesCounter++;
                Invoke("OnEnable", 0.5f);
            }
        }
        else
        {
            retriesCounter = 0;
            GameAnalyticsManager.instance.tryToSendProgress();
        }
        // "#0.##" on an int prints just the number: 3 shows as 3%, and the -1 default shows as
        // -1%.
        percent.text = targetValue.ToString("#0.##") + "%";
    }
}
