using UnityEngine;
using UnityEngine.Purchasing;

public class GameAnalyticsManager : MonoBehaviour
{
    public static GameAnalyticsManager instance;

    public enum GemsChangeEvent
    {
        Debug,
        reward,
        iap,
        character,
        progression,
        pickup,
        premiumReward
    }

    void Awake()
    {
        instance = this;
    }

    public void reportIAP(Product _product)
    {
        #if UNITY_ANDROID
        string currency = _product.metadata.isoCurrencyCode;
        int amount = (int)(_product.metadata.localizedPrice * 100);
        string cartType = IAPPurchaser.instance.getProductType(_product.definition.id);
        string itemID = _product.definition.id;
        string receipt = _product.receipt;
        string signature = _product.transactionID;
        GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(currency, amount, cartType, itemID, "IAPMenu", receipt, signature);
#endif
    }

    public void reportGemsChange(int amount, GameAnalyticsSDK.GAResourceFlowType flowType, GemsChangeEvent eventName, string itemID)
    {
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(flowType, "Gems", amount, eventName.ToString(), itemID);

    }

    public void reportProgress(string eventName)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);
        tryToSendProgress();
    }

    public void tryToSendProgress()
    {
        SummaryProgress.targetValue = Mathf.FloorToInt(((float)(ChallengesManager.challengeIterator - 1) / GameMenu.instance.challengeAmount * 0.33333f + (float)CharactersHolder.unlocked / (CharactersHolder.countAll + 1) * 0.33333f + (float)TrailSystem.instance.unlockedTrails / TrailSystem.instance.trailsCount * 0.33333f) * 100f);

        //progress shold be in 10% steps
        if (SummaryProgress.targetValue >= 10 && SummaryProgress.targetValue % 10 <= 1.5f / (GameMenu.instance.challengeAmount + CharactersHolder.countAll + 1 + TrailSystem.instance.trailsCount))
        {
            if ((ES2.Exists("LastTotalValueSend") && ((ES2.Load<float>("LastTotalValueSend") + 5) < SummaryProgress.targetValue)) || !ES2.Exists("LastTotalValueSend"))
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Progress:" + Mathf.FloorToInt((float)SummaryProgress.targetValue));
                ES2.Save((float)SummaryProgress.targetValue, "LastTotalValueSend");
            }
        }
    }
}
