using UnityEngine;

/// <summary>
/// The premium subscription screen; its buy button calls IAPPurchaser.instance.BuySubscription().
/// </summary>
public class PremiumScreen : MonoBehaviour
{
	// Set when the screen is opened by the run-count schedule (GameManager.GameRestart); cleared
	// when it closes.
	public static bool isOn;

	void OnDestroy()
	{
		isOn = false;
	}
}
