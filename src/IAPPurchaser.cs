using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's store over Unity IAP: the premium subscription and five gem packs. The premium
/// screen's buy button calls BuySubscription, the gem screen's buttons BuyGems(0..4).
/// </summary>
public class IAPPurchaser : MonoBehaviour, IStoreListener
{
	public static IAPPurchaser instance;

	public string subscriptionId = "premium_membership";
	public string[] gemPackIds = { "gems_pack_1", "gems_pack_2", "gems_pack_3", "gems_pack_4", "gems_pack_5" };
	public int[] gemPackAmounts = { 100, 300, 700, 1500, 4000 };

	// The gem packs' prices as the store shows them; empty until the store has answered.
	public string[] prices = { "", "", "", "", "" };

	IStoreController storeController;
	IExtensionProvider storeExtensionProvider;

	void Awake()
	{
		// GameManager.Start asks for the subscription, so the instance is set here.
		instance = this;
		InitializePurchasing();
	}

	void InitializePurchasing()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(subscriptionId, ProductType.Subscription);
		for (int i = 0; i < gemPackIds.Length; i++)
		{
			builder.AddProduct(gemPackIds[i], ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	bool IsInitialized()
	{
		return storeController != null && storeExtensionProvider != null;
	}

	/// <summary>
	/// False while the store has not answered.
	/// </summary>
	public bool checkIfSubscriptionIsActive()
	{
		if (!IsInitialized())
			return false;

		Product product = storeController.products.WithID(subscriptionId);
		return product != null && product.hasReceipt;
	}

	public string getProductType(string productId)
	{
		return storeController.products.WithID(productId).definition.type.ToString();
	}

	public void BuySubscription()
	{
		// The store takes the focus; GameManager skips its subscription check on that return.
		GameManager.instance.buyEvent = true;
		BuyProductID(subscriptionId);
	}

	public void BuyGems(int index)
	{
		BuyProductID(gemPackIds[index]);
	}

	void BuyProductID(string productId)
	{
		if (!IsInitialized())
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
			return;
		}

		Product product = storeController.products.WithID(productId);
		if (product != null && product.availableToPurchase)
		{
			Debug.Log("Purchasing product: " + product.definition.id);
			storeController.InitiatePurchase(product);
		}
		else
		{
			Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
		}
	}

	/// <summary>
	/// Owned purchases come back through ProcessPurchase.
	/// </summary>
	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		storeExtensionProvider.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions((result) => {
			Debug.Log("RestorePurchases continuing: " + result);
		});
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		storeExtensionProvider = extensions;

		for (int i = 0; i < gemPackIds.Length; i++)
		{
			Product product = storeController.products.WithID(gemPackIds[i]);
			if (product != null)
			{
				prices[i] = product.metadata.localizedPriceString;
			}
		}

		// GameManager.Start asked before the store answered; the subscription is checked again now.
		if (GameManager.instance != null)
		{
			GameManager.instance.setSubscription();
			GameManager.instance.updatePremium();
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		Product product = args.purchasedProduct;
		string id = product.definition.id;

		if (id == subscriptionId)
		{
			GameManager.instance.unlockPremium();
			if (GemScreenController.instance != null)
			{
				GemScreenController.instance.doubleGems();
			}
			GameManager.instance.updatePremium();
		}
		else
		{
			int index = Array.IndexOf(gemPackIds, id);
			if (index >= 0)
			{
				StatisticsData.increaseCurrency(gemPackAmounts[index], GameAnalyticsManager.GemsChangeEvent.iap, id);
				StatisticsData.save();
				if (TopBar.instance != null)
				{
					TopBar.instance.updateGems(0);
				}
			}
		}

		GameAnalyticsManager.instance.reportIAP(product);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.id, failureReason));
	}
}
