// Stand-in for Unity IAP (UnityEngine.Purchasing) on Google Play: the game's products are listed with a price, and every purchase is declined unpaid, except the one purchase a test has paid for with TestStore.PayNextPurchase().
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Extension;
using UnityHost;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	// Store-specific ids by store name, e.g. { "com.example.pack", "GooglePlay" }.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		Dictionary<string, string> ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				ids[store] = id;
			}
		}

		internal string IdFor(string store)
		{
			string id;
			return ids.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return ids.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ids.GetEnumerator();
		}
	}

	public class ConfigurationBuilder
	{
		internal List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public void AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs == null ? null : storeIDs.IdFor("GooglePlay");
			products.RemoveAll(p => p.definition.id == id);
			products.Add(new Product(new ProductDefinition(id, storeId ?? id), type, Listing(id)));
		}

		// The store's listing: a price per product (the title is left empty, as the game falls
		// back to its own names).
		static ProductMetadata Listing(string id)
		{
			decimal price = 0.99m;
			switch (id)
			{
				case "sku_jump_start_pack": price = 2.99m; break;
				case "sku_flying_start_pack": price = 4.99m; break;
				case "sku_super_special_sale_pack": price = 4.99m; break;
				case "sku_super_special_pack": price = 9.99m; break;
				case "sku_nitrous_pack": price = 14.99m; break;
				case "sku_turbocharger_pack": price = 24.99m; break;
				case "sku_golden_helmet": price = 1.99m; break;
			}
			string text = "$" + price.ToString(System.Globalization.CultureInfo.InvariantCulture);
			return new ProductMetadata(price, text, "USD", "");
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		// The store answers on the next frame with the products the game registered.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Product[] products = builder.products.ToArray();
			Player.AfterFrames(1, () =>
			{
				if (products.Length == 0)
				{
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
					return;
				}
				StoreController controller = new StoreController(listener, new ProductCollection(products));
				listener.OnInitialized(controller, controller);
			});
		}
	}

	// Tests only: nothing in the game, no setting and no input command reaches this class.
	public static class TestStore
	{
		internal static bool payNext;

		static TestStore()
		{
			Player.ResetHooks += () => payNext = false;
		}

		// The next InitiatePurchase (only that one) is paid and ends in ProcessPurchase.
		public static void PayNextPurchase()
		{
			payNext = true;
		}
	}

	internal class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		IStoreListener listener;
		int orders;

		public ProductCollection products { get; private set; }

		internal StoreController(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public void InitiatePurchase(Product product)
		{
			bool paid = TestStore.payNext;
			TestStore.payNext = false;
			if (product == null || products.WithID(product.definition.id) != product)
			{
				Debug.Log("Store: purchase failed, no such product");
				Player.AfterFrames(1, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
				return;
			}
			if (!paid)
			{
				Debug.Log("Store: purchase of " + product.definition.storeSpecificId + " declined (not paid)");
				Player.AfterFrames(1, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
				return;
			}
			orders++;
			product.receipt = Receipt(product, orders);
			Debug.Log("Store: purchase of " + product.definition.storeSpecificId + " paid (test purchase)");
			Player.AfterFrames(1, () => listener.ProcessPurchase(new PurchaseEventArgs(product)));
		}

		// A receipt in Unity IAP's form for Google Play: the payload holds the purchase json and a
		// signature (which no validation accepts).
		static string Receipt(Product product, int order)
		{
			string orderId = "GPA.0000-0000-0000-" + order.ToString("D5");
			JObject purchase = new JObject();
			purchase["orderId"] = orderId;
			purchase["productId"] = product.definition.storeSpecificId;
			purchase["purchaseState"] = 0;
			purchase["purchaseToken"] = "test-purchase-token-" + order;
			JObject payload = new JObject();
			payload["json"] = purchase.ToString(Newtonsoft.Json.Formatting.None);
			payload["signature"] = "test-purchase-signature";
			JObject receipt = new JObject();
			receipt["Store"] = "GooglePlay";
			receipt["TransactionID"] = orderId;
			receipt["Payload"] = payload.ToString(Newtonsoft.Json.Formatting.None);
			return receipt.ToString(Newtonsoft.Json.Formatting.None);
		}

		public T GetExtension<T>()
		{
			if (this is T)
			{
				return (T)(object)this;
			}
			return default(T);
		}

		// Nothing was bought on an Apple store: the restore ends at once with nothing restored.
		public void RestoreTransactions(Action<bool> callback)
		{
			Player.AfterFrames(1, () => callback(false));
		}
	}
}
