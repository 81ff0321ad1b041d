/*
 * Wraps Unity IAP for the game's coin packs and golden helmet. Initialize registers each SKU with
 * its per-store product ids and starts Unity IAP. OnInitialized caches the store controller and
 * localized prices, and BuyItem starts one purchase at a time. Every completed purchase returns
 * through ProcessPurchase, which pulls the Google Play receipt and signature out of the Unity
 * receipt JSON and sends them to PlayFab for validation. Only a successful validation reaches
 * ProvideContent, which credits coins or the helmet and saves. Receipts found at startup before
 * PlayFab is ready are kept in _ownedReceipts and replayed by CheckReceipts once PlayFab signals
 * it has initialized.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : IStoreListener
{
	/// <summary>
	/// Price snapshot of one store product. GetMarketItemInfo returns it with every field at its
	/// default (null id, 0 price, null currency) when the SKU is unknown.
	/// </summary>
	public struct MarketItemInfo
	{
		public string itemID;

		public double localizedPrice;

		public string currencyCode;
	}

	private IStoreController _StoreController;

	private IExtensionProvider _StoreExtensionProvider;

	private bool _delegatesActive;

	/// <summary>
	/// True from a successfully started InitiatePurchase until OnPurchaseFailed, ValidationFailed
	/// or ReceiptValidated clears it. BuyItem refuses new purchases while it is set.
	/// </summary>
	private bool _processingPayment;

	/// <summary>
	/// Maps product id to localized price string and is filled in OnInitialized. Until then it is
	/// empty, so GetPriceAndCurrency returns priceError.
	/// </summary>
	private Dictionary<string, string> _priceDictionary = new Dictionary<string, string>();

	public const string SKU_GOLDEN_HELMET = "sku_golden_helmet";

	public const string SKU_SUPER_SPECIAL_SALE_PACK = "sku_super_special_sale_pack";

	public const string SKU_FLYING_START_PACK = "sku_flying_start_pack";

	public const string SKU_JUMP_START_PACK = "sku_jump_start_pack";

	public const string SKU_NITROUS_PACK = "sku_nitrous_pack";

	public const string SKU_SUPER_SPECIAL_PACK = "sku_super_special_pack";

	public const string SKU_TURBOCHARGER_PACK = "sku_turbocharger_pack";

	public const string SKU_WARM_UP_PACK = "sku_warm_up_pack";

	/// <summary>
	/// Products that already had a receipt when the store initialized while PlayFab was not yet
	/// initialized, kept here for CheckReceipts.
	/// </summary>
	private List<Product> _ownedReceipts = new List<Product>();

	/// <summary>
	/// Server time taken when BuyItem starts a purchase. ProvideContent passes it to the
	/// coin-amount lookup and then resets it, as do both failure paths. Receipts replayed at
	/// startup were never started by BuyItem, so they reach ProvideContent with the default value.
	/// </summary>
	private DateTime _pendingPurchaseInitTime = default(DateTime);

	/// <summary>
	/// Returned by GetPriceAndCurrency when no price is cached for an item.
	/// </summary>
	public static string priceError = "--";

	public void Initialize()
	{
		// Subscribed before Unity IAP starts, so receipts deferred in OnInitialized are replayed
		// once PlayFab is ready.
		PlayfabManager.PlayfabInitialized += CheckReceipts;
		ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// Each SKU maps to one product id per store. The golden helmet is non-consumable and every
		// pack is consumable.
		configurationBuilder.AddProduct("sku_golden_helmet", ProductType.NonConsumable, new IDs
		{
			{ "com.pribevik.crashonwheels.goldenhelmet", "AppleAppStore" },
			{ "com.pribevik.driveahead.goldenhelmet", "GooglePlay" }
		});
		configurationBuilder.AddProduct("sku_super_special_sale_pack", ProductType.Consumable, new IDs
		{
			{ "com.pribevik.crashonwheels.superspecialsalepack", "AppleAppStore" },
			{ "com.pribevik.driveahead.superspecialsalepack", "GooglePlay" }
		});
		configurationBuilder.AddProduct("sku_flying_start_pack", ProductType.Consumable, new IDs
		{
			{ "com.pribevik.crashonwheels.flyingstartpack", "AppleAppStore" },
			{ "com.pribevik.driveahead.flyingstartpack", "GooglePlay" }
		});
		configurationBuilder.AddProduct("sku_jump_start_pack", ProductType.Consumable, new IDs
		{
			{ "com.pribevik.crashonwheels.jumpstartpack", "AppleAppStore" },
			{ "com.pribevik.driveahead.jumpstartpack", "GooglePlay" }
		});
		configurationBuilder.AddProduct("sku_nitrous_pack", ProductType.Consumable, new IDs
		{
			{ "com.pribevik.crashonwheels.nitrouspack", "AppleAppStore" },
			{ "com.pribevik.driveahead.nitrouspack", "GooglePlay" }
		});
		configurationBuilder.AddProduct("sku_super_special_pack", ProductType.Consumable, new IDs
		{
			{ "com.pribevik.crashonwheels.superspecialpack", "AppleAppStore" },
			{ "com.pribevik.driveahead.superspecialpack", "GooglePlay" }
		});
		configurationBuilder.AddProduct("sku_turbocharger_pack", ProductType.Consumable, new IDs
		{
			{ "com.pribevik.crashonwheels.turbochargerpack", "AppleAppStore" },
			{ "com.pribevik.driveahead.turbochargerpack", "GooglePlay" }
		});
		configurationBuilder.AddProduct("sku_warm_up_pack", ProductType.Consumable, new IDs
		{
			{ "com.pribevik.crashonwheels.warmuppack", "AppleAppStore" },
			{ "com.pribevik.driveahead.warmuppack", "GooglePlay" }
		});
		// Asynchronous: the result arrives through OnInitialized or OnInitializeFailed on this
		// instance.
		UnityPurchasing.Initialize(this, configurationBuilder);
	}

	private void SetupDelegates(bool activate)
	{
		if (activate != _delegatesActive)
		{
			_delegatesActive = activate;
		}
	}

	/// <summary>
	/// Both fields are set together in OnInitialized, so this stays false until Unity IAP has
	/// initialized.
	/// </summary>
	public bool IsInitialized()
	{
		if (_StoreController != null && _StoreExtensionProvider != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs OnInitialized to have run, since it reads the store controller's product list
	/// directly.
	/// </summary>
	public MarketItemInfo GetMarketItemInfo(string sku)
	{
		Debug.Log("GetMarketItemInfo with sku " + sku);
		Product product = _StoreController.products.WithID(sku);
		Debug.Log("Found product " + sku + " from _StoreController.products: " + (product != null));
		MarketItemInfo result = default(MarketItemInfo);
		if (product != null)
		{
			result.itemID = sku;
			result.localizedPrice = (double)product.metadata.localizedPrice;
			result.currencyCode = product.metadata.isoCurrencyCode;
		}
		return result;
	}

	/// <summary>
	/// Returns false only when PlayFab is not initialized or another payment is in flight. In every
	/// other case it returns true, including when the product is missing or unavailable, the store
	/// is not initialized, or starting the purchase throws, so true does not mean a purchase began.
	/// </summary>
	public bool BuyItem(string sku)
	{
		if (!SingletonBase<GameManager>.Instance.PlayfabManager.Initialized)
		{
			return false;
		}
		if (_processingPayment)
		{
			UnityEngine.Debug.Log("#IAP Processing payment. Allow only one at a time");
			return false;
		}
		try
		{
			if (IsInitialized())
			{
				Product product = _StoreController.products.WithID(sku);
				if (product != null && product.availableToPurchase)
				{
					UnityEngine.Debug.Log($"#IAP Purchasing product asychronously: '{product.definition.id}'");
					_StoreController.InitiatePurchase(product);
					// Set only after InitiatePurchase returns, so an exception from it leaves the
					// flag clear and BuyItem can be called again.
					_processingPayment = true;
					_pendingPurchaseInitTime = SingletonBase<GameManager>.Instance.GetRawServerTime();
				}
				else
				{
					UnityEngine.Debug.Log("#IAP BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				UnityEngine.Debug.Log("#IAP BuyProductID FAIL. Not initialized.");
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.Log("#IAP BuyProductID: FAIL. Exception during purchase. " + ex);
		}
		return true;
	}

	/// <summary>
	/// Works only on Apple platforms; elsewhere it just logs. Unity IAP hands any restored
	/// transactions to ProcessPurchase, while this callback only logs whether the restore request
	/// itself succeeded.
	/// </summary>
	public void RestoreTransactions()
	{
		if (!IsInitialized())
		{
			Debug.Log("#IAP RestorePurchases FAIL. Not initialized.");
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("#IAP RestorePurchases started ...");
			IAppleExtensions extension = _StoreExtensionProvider.GetExtension<IAppleExtensions>();
			extension.RestoreTransactions(delegate(bool result)
			{
				Debug.Log("#IAP RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("#IAP RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public bool ProcessingPayment()
	{
		return _processingPayment;
	}

	private bool VerifyDeveloperPayload(string developerPayload)
	{
		return true;
	}

	/// <summary>
	/// Grants the reward for a validated SKU. Each pack adds the coin amount DriveAheadStoreAssets
	/// gives for that pack at _pendingPurchaseInitTime. The sale pack also marks the sale offer as
	/// bought and logs it, and the golden helmet adds helmet id 999 with zero coins. An unmatched
	/// SKU grants nothing but still saves and plays a zero-coin animation.
	/// </summary>
	public void ProvideContent(string sku, string purchaseReceipt, string purchaseSignature)
	{
		GameManager instance = SingletonBase<GameManager>.Instance;
		// Coins granted. It stays 0 for the helmet and unmatched SKUs, and it is the amount the
		// flying-coin animation and the currency analytics report.
		int num = 0;
		// Analytics item type, switched to Helmet only for the golden helmet.
		string value = "CoinPack";
		string value2 = string.Empty;
		if (sku.Equals(DriveAheadStoreAssets.WARM_UP_PACK.ItemId))
		{
			num = DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(DriveAheadStoreAssets.WARM_UP_PACK, _pendingPurchaseInitTime);
			instance.PlayerData.coins += num;
			value2 = DriveAheadStoreAssets.WARM_UP_PACK.Name;
			UnityEngine.Debug.Log(num + " Coins added to account");
		}
		else if (sku.Equals(DriveAheadStoreAssets.JUMP_START_PACK.ItemId))
		{
			num = DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(DriveAheadStoreAssets.JUMP_START_PACK, _pendingPurchaseInitTime);
			instance.PlayerData.coins += num;
			value2 = DriveAheadStoreAssets.JUMP_START_PACK.Name;
			UnityEngine.Debug.Log(num + " Coins added to account");
		}
		else if (sku.Equals(DriveAheadStoreAssets.FLYING_START_PACK.ItemId))
		{
			num = DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(DriveAheadStoreAssets.FLYING_START_PACK, _pendingPurchaseInitTime);
			instance.PlayerData.coins += num;
			value2 = DriveAheadStoreAssets.FLYING_START_PACK.Name;
			UnityEngine.Debug.Log(num + " Coins added to account");
		}
		else if (sku.Equals(DriveAheadStoreAssets.SUPER_SPECIAL_PACK.ItemId))
		{
			num = DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(DriveAheadStoreAssets.SUPER_SPECIAL_PACK, _pendingPurchaseInitTime);
			instance.PlayerData.coins += num;
			value2 = DriveAheadStoreAssets.SUPER_SPECIAL_PACK.Name;
			UnityEngine.Debug.Log(num + " Coins added to account");
		}
		else if (sku.Equals(DriveAheadStoreAssets.NITROUS_PACK.ItemId))
		{
			num = DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(DriveAheadStoreAssets.NITROUS_PACK, _pendingPurchaseInitTime);
			instance.PlayerData.coins += num;
			value2 = DriveAheadStoreAssets.NITROUS_PACK.Name;
			UnityEngine.Debug.Log(num + " Coins added to account");
		}
		else if (sku.Equals(DriveAheadStoreAssets.TURBOCHARGER_PACK.ItemId))
		{
			num = DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(DriveAheadStoreAssets.TURBOCHARGER_PACK, _pendingPurchaseInitTime);
			instance.PlayerData.coins += num;
			value2 = DriveAheadStoreAssets.TURBOCHARGER_PACK.Name;
			UnityEngine.Debug.Log(num + " Coins added to account");
		}
		else if (sku.Equals(DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK.ItemId))
		{
			num = DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK, _pendingPurchaseInitTime);
			instance.PlayerData.coins += num;
			value2 = DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK.Name;
			Serializer.SaleIAP saleIapObject = instance.GetSaleIapObject();
			saleIapObject.bought = true;
			AnalyticsController.GameAnalyticsDesignEvent(new string[3]
			{
				"SaleIAP",
				"Bought",
				"Day of the week: " + saleIapObject.dayOfTheWeek + " Popup position: " + saleIapObject.popUpPosition
			});
			UnityEngine.Debug.Log("Sale IAP bought");
		}
		else if (sku.Equals(DriveAheadStoreAssets.GOLDEN_HELMET.ItemId))
		{
			instance.PlayerData.openHelmetIds.Add(999);
			num = 0;
			value = "Helmet";
			value2 = "Golden Helmet";
			UnityEngine.Debug.Log("Golden Helmet bought");
		}
		// Saved after every branch so the new coin or helmet state is stored before the animation
		// and analytics run.
		instance.SaveGame();
		instance.PlayFlyingCoins(num);
		// Purchase analytics are sent from non-debug builds only.
		if (!Debug.isDebugBuild)
		{
			SingletonBase<AnalyticsController>.Instance.IapItemBought(sku, value, num, purchaseReceipt, purchaseSignature);
			AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, num, Utils.CurrencyType.Coins, "IAP_purchase", Utils.AnalyticsItemType.Purchase);
		}
		// Cleared so the next purchase's coin amount is not computed from this purchase's start
		// time.
		_pendingPurchaseInitTime = default(DateTime);
	}

	private void ConsumePurchase()
	{
	}

	private void ValidationFailed(string sku)
	{
		UnityEngine.Debug.Log("#IAP receipt validation failed for item: " + sku);
		_processingPayment = false;
		_pendingPurchaseInitTime = default(DateTime);
	}

	/// <summary>
	/// Clears the payment lock, then grants content. The golden helmet is granted only when player
	/// data and its helmet list exist and do not already hold id 999, so a helmet receipt that
	/// comes back again cannot add it twice. Other SKUs always go to ProvideContent.
	/// </summary>
	private void ReceiptValidated(string sku, string purchaseReceipt, string purchaseSignature)
	{
		_processingPayment = false;
		UnityEngine.Debug.Log("#IAP receipt validation succeeded for item: " + sku);
		if (sku.Equals("sku_golden_helmet"))
		{
			if (SingletonBase<GameManager>.Instance.PlayerData != null && SingletonBase<GameManager>.Instance.PlayerData.openHelmetIds != null && !SingletonBase<GameManager>.Instance.PlayerData.openHelmetIds.Contains(999))
			{
				ProvideContent("sku_golden_helmet", purchaseReceipt, purchaseSignature);
			}
		}
		else
		{
			ProvideContent(sku, purchaseReceipt, purchaseSignature);
		}
	}

	/// <summary>
	/// Returns the price string cached in OnInitialized, or priceError ("--") when nothing was
	/// cached for this id, for example before the store has initialized.
	/// </summary>
	public string GetPriceAndCurrency(string itemId)
	{
		string text = null;
		if (_priceDictionary.ContainsKey(itemId))
		{
			text = _priceDictionary[itemId];
		}
		UnityEngine.Debug.Log("#IAP get price for item " + itemId + ": " + ((text != null) ? text : "(null)"));
		return (text == null) ? priceError : text;
	}

	/// <summary>
	/// Falls back to the SKU itself when the store has no such product or its localized title is
	/// empty. Requires OnInitialized to have run.
	/// </summary>
	public string GetProductName(string sku)
	{
		Product product = _StoreController.products.WithID(sku);
		if (product == null || product.metadata.localizedTitle.Equals(string.Empty))
		{
			return sku;
		}
		return product.metadata.localizedTitle;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		UnityEngine.Debug.Log("#IAP OnInitialized error: " + error);
	}

	/// <summary>
	/// Unity IAP entry point for each completed or restored transaction; passes the raw Unity
	/// receipt and the SKU to the overload below.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		return ProcessPurchase(args.purchasedProduct.receipt, args.purchasedProduct.definition.id);
	}

	/// <summary>
	/// Extracts the Google Play receipt and signature and sends them to PlayFab; content is granted
	/// later in the PlayFab callbacks, not here. It returns Complete in every case, right away and
	/// before validation finishes, so Unity IAP treats the transaction as finished whatever PlayFab
	/// later decides. A receipt without the nested json and signature fields returns here with
	/// nothing granted.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(string productReceipt, string productSku)
	{
		Debug.Log("#IAP process purchase " + productSku + " receipt: " + productReceipt);
		string androidReceiptFromUnityJson = GetAndroidReceiptFromUnityJson(productReceipt);
		string androidSignatureFromUnityJson = GetAndroidSignatureFromUnityJson(productReceipt);
		if (androidReceiptFromUnityJson == null || androidSignatureFromUnityJson == null)
		{
			return PurchaseProcessingResult.Complete;
		}
		ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest
		{
			ReceiptJson = androidReceiptFromUnityJson,
			Signature = androidSignatureFromUnityJson
		};
		PlayFab.PlayFabClientAPI.ValidateGooglePlayPurchase(request, delegate(ValidateGooglePlayPurchaseResult receipt)
		{
			ReceiptValidated(productSku, androidReceiptFromUnityJson, androidSignatureFromUnityJson);
		}, delegate(PlayFab.PlayFabError receipt)
		{
			// For the golden helmet, a ReceiptAlreadyUsed error still counts as validated, with no
			// receipt or signature passed on. ReceiptValidated then grants the helmet only if the
			// player does not already own helmet 999.
			if (productSku.Equals("sku_golden_helmet") && receipt.Error == PlayFab.PlayFabErrorCode.ReceiptAlreadyUsed)
			{
				ReceiptValidated(productSku, null, null);
			}
			else
			{
				UnityEngine.Debug.Log("#IAP error: " + receipt.ErrorMessage);
				UnityEngine.Debug.Log("#IAP error: " + receipt.Error);
				UnityEngine.Debug.Log("#IAP error: " + receipt.ErrorDetails);
				UnityEngine.Debug.Log("#IAP code: " + receipt.HttpCode);
				UnityEngine.Debug.Log("#IAP status: " + receipt.HttpStatus);
				// Any other error releases the payment lock without granting content.
				ValidationFailed(productSku);
			}
		});
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Returns the top-level Payload string of a Unity receipt, or null when the JSON does not
	/// parse.
	/// </summary>
	private string GetIosReceiptFromUnityJson(string unityReceiptJson)
	{
		JSONNode jSONNode = JSON.Parse(unityReceiptJson);
		if (jSONNode == null)
		{
			return null;
		}
		return (string)jSONNode["Payload"];
	}

	/// <summary>
	/// A Unity receipt is JSON whose Payload field is itself a JSON string. For Google Play, that
	/// inner object holds the purchase data under json and its signature under signature. For
	/// example, a Payload string holding an object with json X and signature S gives X here and S
	/// from GetAndroidSignatureFromUnityJson. Each missing level logs and returns null, which makes
	/// ProcessPurchase skip validation.
	/// </summary>
	private string GetAndroidReceiptFromUnityJson(string unityReceiptJson)
	{
		JSONNode jSONNode = JSON.Parse(unityReceiptJson);
		if (jSONNode == null)
		{
			return null;
		}
		string text = (string)jSONNode["Payload"];
		if (text == null)
		{
			UnityEngine.Debug.LogError("#IAP error: no payload for product response");
			return null;
		}
		JSONNode jSONNode2 = JSON.Parse(text);
		if (jSONNode2 == null)
		{
			UnityEngine.Debug.LogError("#IAP error: no proper payload for product response");
			return null;
		}
		string text2 = (string)jSONNode2["json"];
		if (text2 == null)
		{
			UnityEngine.Debug.LogError("#IAP error: no receipt for product response");
			return null;
		}
		return text2;
	}

	/// <summary>
	/// Uses the same two-level parse as GetAndroidReceiptFromUnityJson but returns the inner
	/// signature field instead.
	/// </summary>
	private string GetAndroidSignatureFromUnityJson(string unityReceiptJson)
	{
		JSONNode jSONNode = JSON.Parse(unityReceiptJson);
		if (jSONNode == null)
		{
			return null;
		}
		string text = (string)jSONNode["Payload"];
		if (text == null)
		{
			UnityEngine.Debug.LogError("#IAP error: no payload for product response");
			return null;
		}
		JSONNode jSONNode2 = JSON.Parse(text);
		if (jSONNode2 == null)
		{
			UnityEngine.Debug.LogError("#IAP error: no proper payload for product response");
			return null;
		}
		string text2 = (string)jSONNode2["signature"];
		if (text2 == null)
		{
			UnityEngine.Debug.LogError("#IAP error: no signature for product response");
			return null;
		}
		return text2;
	}

	/// <summary>
	/// Called by Unity IAP when a started purchase fails or is cancelled. Releases the payment lock
	/// and clears the start time so BuyItem works again.
	/// </summary>
	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
		UnityEngine.Debug.Log($"OnPurchaseFailed: FAIL. Product: '{i.definition.storeSpecificId}', PurchaseFailureReason: {p}");
		_processingPayment = false;
		_pendingPurchaseInitTime = default(DateTime);
	}

	/// <summary>
	/// Caches the controller and extensions, which makes IsInitialized true, and records each
	/// product's localized price string. A product that already carries a receipt is validated at
	/// once if PlayFab is ready; otherwise it is queued in _ownedReceipts for CheckReceipts.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		UnityEngine.Debug.Log("#IAP OnInitialized: PASS");
		_StoreController = controller;
		_StoreExtensionProvider = extensions;
		foreach (Product item in controller.products.all)
		{
			UnityEngine.Debug.Log("#IAP Item: " + item.definition.id + " price: " + item.metadata.localizedPriceString);
			_priceDictionary[item.definition.id] = item.metadata.localizedPriceString;
			if (item.hasReceipt)
			{
				if (SingletonBase<GameManager>.Instance.PlayfabManager.Initialized)
				{
					ProcessPurchase(item.receipt, item.definition.id);
				}
				else
				{
					_ownedReceipts.Add(item);
				}
			}
		}
		UnityEngine.Debug.Log("#IAP Done listing items");
	}

	/// <summary>
	/// Runs on the PlayfabInitialized event and sends each queued receipt through ProcessPurchase
	/// for validation.
	/// </summary>
	private void CheckReceipts()
	{
		foreach (Product ownedReceipt in _ownedReceipts)
		{
			ProcessPurchase(ownedReceipt.receipt, ownedReceipt.definition.id);
		}
	}
}
