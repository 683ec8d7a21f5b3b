using UnityEngine;
using UnityEngine.Events;

public class PayForRevive : MonoBehaviour {

    public UnityEvent onPayed;

    bool doOnce = true;

    void OnEnable() {
        doOnce = true;
    }

    /// <summary>
    /// Charges revivePrice gems once an offer; later presses do nothing because doOnce is cleared.
    /// </summary>
    public void pay() {
        
        if (!doOnce)
            return;
        
        AudioManager.instance.fadeRevive();

        StatisticsData.deacreaseCurrency(ReviveController.instance.revivePrice, GameAnalyticsManager.GemsChangeEvent.progression, "revive");
        StatisticsData.save();

        onPayed.Invoke();
        ReviveInfo.reviveCalled = true;

        doOnce = false;
    }
}
