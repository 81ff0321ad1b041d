/*
 * Defines the store catalogue: one coin currency, seven coin packs keyed by product id, one
 * virtual good, and Android test product ids. Pack coin amounts can be raised by two time-limited
 * sales. GetCurrentCoinAmoutForPack checks the sale windows against server time from GameManager,
 * converted by TimeManager, while GetCoinAmoutForPackAtPointInTime checks a time the caller
 * supplies. VirtualCurrency, VirtualGood and VirtualCurrencyPack are plain holders of name,
 * description and id used by these definitions.
 */
using System;
using UnityEngine;

public class DriveAheadStoreAssets
{
		/// <summary>
		/// Must stay declared before the packs, because static initializers run in textual order
		/// and each pack reads COIN_CURRENCY.ItemId. Declared later, it would still be null when
		/// the packs are built. The product id constants can be used before their declarations
		/// because consts are compile-time values.
		/// </summary>
		public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency ("Coin", "Coin currency", "coin_currency_id");

		public static VirtualCurrencyPack WARM_UP_PACK = new VirtualCurrencyPack ("Warm up pack", "2000 coin currency units", WARM_UP_PROD_ID, 2000, COIN_CURRENCY.ItemId);
		public static VirtualCurrencyPack JUMP_START_PACK = new VirtualCurrencyPack ("Jump start pack", "6500 coin currency units", JUMP_START_PROD_ID, 6500, COIN_CURRENCY.ItemId);
		public static VirtualCurrencyPack FLYING_START_PACK = new VirtualCurrencyPack ("Flying start pack", "12000 coin currency units", FLYING_START_PROD_ID, 12000, COIN_CURRENCY.ItemId);
		public static VirtualCurrencyPack SUPER_SPECIAL_PACK = new VirtualCurrencyPack ("Super special pack", "25000 coin currency units", SUPER_SPECIAL_PROD_ID, 25000, COIN_CURRENCY.ItemId);
		public static VirtualCurrencyPack NITROUS_PACK = new VirtualCurrencyPack ("Nitrous pack", "40000 coin currency units", NITROUS_PROD_ID, 40000, COIN_CURRENCY.ItemId);
		public static VirtualCurrencyPack TURBOCHARGER_PACK = new VirtualCurrencyPack ("Turbocharger pack", "75000 coin currency units", TURBOCHARGED_PROD_ID, 75000, COIN_CURRENCY.ItemId);
		public static VirtualCurrencyPack SUPER_SPECIAL_SALE_PACK = new VirtualCurrencyPack ("Super special sale pack", "9000 coin currency units", SUPER_SPECIAL_SALE_PROD_ID, 9000, COIN_CURRENCY.ItemId);

		public static VirtualGood GOLDEN_HELMET = new VirtualGood ("Golden helmet", "Double coin rewards", GOLDEN_HELMET_PROD_ID);

		public const string ANDROID_TEST_BUY_ID = "android.test.purchased";
		public const string ANDROID_TEST_CANCELED_ID = "android.test.canceled";
		public const string ANDROID_TEST_REFUNDED_ID = "android.test.refunded";
		public const string ANDROID_TEST_ITEM_UNAVAILABLE_ID = "android.test.item_unavailable";

		public const string WARM_UP_PROD_ID = "sku_warm_up_pack";
		public const string JUMP_START_PROD_ID = "sku_jump_start_pack";
		public const string FLYING_START_PROD_ID = "sku_flying_start_pack";
		public const string SUPER_SPECIAL_PROD_ID = "sku_super_special_pack";
		public const string NITROUS_PROD_ID = "sku_nitrous_pack";
		public const string TURBOCHARGED_PROD_ID = "sku_turbocharger_pack";
		public const string SUPER_SPECIAL_SALE_PROD_ID = "sku_super_special_sale_pack";
		public const string GOLDEN_HELMET_PROD_ID = "sku_golden_helmet";

		public int GetVersion ()
		{
				return 19;
		}

		public VirtualCurrency[] GetCurrencies ()
		{
				return new VirtualCurrency[] { 
			COIN_CURRENCY
				};
		}

		public VirtualGood[] GetGoods ()
		{
				return new VirtualGood[] { 
			GOLDEN_HELMET
				};
		}

		public VirtualCurrencyPack[] GetCurrencyPacks ()
		{
				// The order here differs from the field order and puts the sale pack right after
				// the super special pack.
				return new VirtualCurrencyPack[] { 
			WARM_UP_PACK,
			JUMP_START_PACK,
			FLYING_START_PACK,
			SUPER_SPECIAL_PACK,
			SUPER_SPECIAL_SALE_PACK,
			NITROUS_PACK,
			TURBOCHARGER_PACK
				};
		}

		public static string GetMarketPriceAndCurrencyForItem (string itemID)
		{
				return SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency (itemID);
		}

		public static int GetDefaultCoinAmoutForPack (VirtualCurrencyPack pack)
		{
				return pack.CurrencyAmount;
		}

		public static int GetCurrentCoinAmoutForPack (VirtualCurrencyPack pack)
		{
				//don't send time parameter so the check is done live
				if (IsChristmasHolidaySaleActive (new DateTime ()))
				{
					// The Christmas sale is checked first and wins when both windows hold. The
					// float product is truncated, so 6500 coins become 9750.
					return (int) (pack.CurrencyAmount * 1.5f);
				}
				else if(IsGrandPrixSaleActive(new DateTime()))
				{
					// Doubles the amount, so 2000 coins become 4000.
					return (int)(pack.CurrencyAmount * 2);
				}
				return pack.CurrencyAmount;
		}

		public static int GetCoinAmoutForPackAtPointInTime (VirtualCurrencyPack pack, DateTime time)
		{
				// Same rules as GetCurrentCoinAmoutForPack but at the given time; passing
				// default(DateTime) falls back to live server time.
				if (IsChristmasHolidaySaleActive (time))
				{
					return (int) (pack.CurrencyAmount * 1.5f);
				}
				else if(IsGrandPrixSaleActive(time))
				{
					return (int) (pack.CurrencyAmount * 2);
				}
				return pack.CurrencyAmount;
		}

		//helper funcs
		public static bool IsChristmasHolidaySaleActive (DateTime time = new DateTime())
		{
				DateTime start = new DateTime (2016, 11, 29, 12, 0, 0); //2016-11-29 12:00:00
				DateTime finish = new DateTime (2017, 1, 2, 15, 0, 0); //2017-01-02 15:00:00
	   			
				DateTime timeToCheck;
				// default(DateTime), which is DateTime.MinValue, means no time was given, so
				// server time is used instead and that exact instant can never be checked itself.
				if (time.Equals(new DateTime()))
						timeToCheck = SingletonBase<GameManager>.Instance.GetRawServerTime ();
				else
						timeToCheck = time;

		   		DateTime pstTime = TimeManager.networkTimeToPst (timeToCheck); //we use PST timezone because it is the closest one to PT

				// Both ends of the window are inclusive, and the comparison uses the converted
				// time.
				if ((start <= pstTime) && (pstTime <= finish)) {
						return true;
				}
				
				return false;

		}
		
		public static bool IsGrandPrixSaleActive (DateTime time = new DateTime())
		{
			DateTime start = new DateTime (2017, 4, 4, 0, 0, 0); //2017-04-04 00:00:00
			DateTime finish = new DateTime (2017, 4, 23, 23, 59, 0); //2017-04-23 23:59:00
			
			DateTime timeToCheck;
			if (time.Equals(new DateTime()))
				timeToCheck = SingletonBase<GameManager>.Instance.GetRawServerTime ();
			else
				timeToCheck = time;
			
			DateTime pstTime = TimeManager.networkTimeToPst (timeToCheck); //we use PST timezone because it is the closest one to PT
			
			// Same inclusive window test as the Christmas sale, applied to the converted time.
			if ((start <= pstTime) && (pstTime <= finish)) 
			{
				return true;
			}
			
			return false;
			
		}
}

public class VirtualCurrency
{
		public VirtualCurrency (string name, string description, string itemId)
		{
				Name = name;
				Description = description;
				ItemId = itemId;
		}
		
		public string Name { get; set; }
		
		public string Description { get; set; }
		
		public string ItemId { get; set; }
}

public class VirtualGood
{
		public VirtualGood (string name, string description, string itemId)
		{
				Name = name;
				Description = description;
				ItemId = itemId;
		}
		
		public string Name { get; set; }
		
		public string Description { get; set; }
		
		public string ItemId { get; set; }
}

/// <summary>
/// Holds a pack's coin amount and the id of the currency it grants; the sale helpers scale
/// CurrencyAmount in their return values without changing it.
/// </summary>
public class VirtualCurrencyPack
{
		public VirtualCurrencyPack (string name, string description, string itemId, int currencyAmount, string currencyId)
		{
				Name = name;
				Description = description;
				ItemId = itemId;
				CurrencyAmount = currencyAmount;
				CurrencyId = currencyId;
		}
		
		public string Name { get; set; }
		
		public string Description { get; set; }
		
		public string ItemId { get; set; }
		
		public int CurrencyAmount { get; set; }
		
		public string CurrencyId { get; set; }
}
