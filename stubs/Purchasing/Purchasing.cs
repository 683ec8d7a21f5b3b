// Stand-in for Unity IAP (UnityEngine.Purchasing) with a store that answers UNPAID (not Unity IAP): products and prices, no receipt, purchases fail.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIns;

namespace UnityEngine.Purchasing
{
	/// <summary>Stand-in control (not Unity IAP): the billing service behind UnityPurchasing.</summary>
	public static class StandInStore
	{
		/// <summary>Test-only switch: when true, a purchase succeeds and subscriptions are owned. Nothing in the game or the player sets it.</summary>
		public static bool answerPaid;

		/// <summary>Record: the product ids whose purchase was started, in order (cleared by an engine reset).</summary>
		public static readonly List<string> purchaseRequests = new List<string>();

		static StandInStore()
		{
			FrameQueue.EngineReset += () => purchaseRequests.Clear();
		}

		internal static void GiveReceipt(Product product)
		{
			product.transactionID = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16);
			// The Payload is an empty object here, unlike a Google Play receipt, whose Payload
			// holds the purchase data and signature.
			product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"{}\"}";
			product.hasReceipt = true;
		}
	}

	/// <summary>
	/// Unity IAP also has NonConsumable, so Subscription has the value 1 here but 2 there.
	/// </summary>
	public enum ProductType { Consumable, Subscription }

	/// <summary>
	/// Empty in this stub, so no initialization failure can be named; Unity IAP defines reasons
	/// such as PurchasingUnavailable and NoProductsAvailable.
	/// </summary>
	public enum InitializationFailureReason { }

	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

	public enum PurchaseProcessingResult { Complete }

	/// <summary>
	/// Equals is not overridden here, so a HashSet holds two definitions with one id apart, which
	/// is why AddProduct removes by id first; Unity IAP's ProductDefinition compares by id.
	/// </summary>
	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		public ProductMetadata(string priceString, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }
		public bool hasReceipt { get; internal set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		readonly Product[] products;

		internal ProductCollection(Product[] products) { this.products = products; }

		public Product[] all { get { return products; } }

		public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public interface IPurchasingModule { }

	public interface IStoreExtension { }

	public interface IStoreListener
	{
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IGooglePlayStoreExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		public HashSet<ProductDefinition> products { get; private set; } = new HashSet<ProductDefinition>();

		/// <summary>
		/// Both module arguments are ignored in this stub; in Unity IAP the module picks the store.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.RemoveWhere(p => p.id == id);
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Connects to the store; a frame later the listener gets the products, each at what Unity's fake store shows, $0.01.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			FrameQueue.CheckReset();
			Product[] products = builder.products.Select(d => new Product(d, new ProductMetadata("$0.01", "USD", 0.01m))).ToArray();
			StandInStoreController controller = new StandInStoreController(listener, new ProductCollection(products));
			FrameQueue.Later(1, () =>
			{
				foreach (Product p in products)
				{
					// The account owns its subscriptions only when the store answers paid.
					if (StandInStore.answerPaid && p.definition.type == ProductType.Subscription) StandInStore.GiveReceipt(p);
				}
				listener.OnInitialized(controller, controller);
			});
		}
	}

	internal class StandInStoreController : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
	{
		readonly IStoreListener listener;

		internal StandInStoreController(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; private set; }

		/// <summary>Unpaid: the payment is declined. Paid (test switch): the product gets a receipt and ProcessPurchase runs.</summary>
		public void InitiatePurchase(Product product)
		{
			if (product != null) StandInStore.purchaseRequests.Add(product.definition.id);
			FrameQueue.Later(1, () =>
			{
				if (product == null)
				{
					listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!StandInStore.answerPaid)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				StandInStore.GiveReceipt(product);
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T)(object)this;
		}

		/// <summary>Hands every owned subscription to ProcessPurchase again, then reports success.</summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			FrameQueue.Later(1, () =>
			{
				foreach (Product p in products.all)
				{
					if (p.hasReceipt && p.definition.type != ProductType.Consumable) listener.ProcessPurchase(new PurchaseEventArgs(p));
				}
				if (callback != null) callback(true);
			});
		}
	}
}
