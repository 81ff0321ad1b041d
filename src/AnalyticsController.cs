/*
 * Routes game events to several analytics and attribution services: GameAnalytics for design,
 * error, resource and business events, Flurry for named events, and AppsFlyer for launch and
 * purchase tracking. On awake it rewrites the GameAnalytics build list to the current bundle
 * version, and Start configures AppsFlyer and opens a Flurry session. Most reporting helpers are
 * static so any code can call them. Purchases go through IapItemBought, which raises the static
 * IapBought event and then sends a business event. Design, error and resource events are not sent
 * in debug builds, where design events are only logged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using AppsFlyerUtils;
using Analytics;

public class AnalyticsController : SingletonBase<AnalyticsController> 
{

		protected override void OnAwake ()
		{
				base.OnAwake ();
		
				// Every existing build entry is replaced by the current version string, so the
				// list keeps its length but all its entries become equal. An empty configured list
				// stays empty.
				List<string> newBuildNumber = new List<string> ();
				foreach (var build in GameAnalyticsSDK.GameAnalytics.SettingsGA.Build) {
						newBuildNumber.Add (SingletonBase<GameManager>.Instance.CurrentBundleVersionWithoutBuildNumber ());
						if (!build.Equals (SingletonBase<GameManager>.Instance.CurrentBundleVersionWithoutBuildNumber ())) {
								Debug.Log ("Replacing GA build number: " + build + " with current build number: " + SingletonBase<GameManager>.Instance.CurrentBundleVersionWithoutBuildNumber ()); 
						}
				}
		
				GameAnalyticsSDK.GameAnalytics.SettingsGA.Build = newBuildNumber;
		}
		
		private void Start () 
		{
				AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
				AppsFlyer.setAppID("YOUR_APP_ID");
				
				// AppsFlyer debug mode follows Unity's development-build flag.
				if(Debug.isDebugBuild)
				{
					AppsFlyer.setIsDebug(true);
				}
				
				// The callback object and its methods are named here by strings, so the compiler
				// does not check them against renamed code.
				AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
				AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
				AppsFlyer.trackAppLaunch();

				FlurryAndroid.SetLogEnabled(false);
				MonoSingleton<Flurry>.Instance.StartSession("YOUR_FLURRY_FIRST_API_KEY", "YOUR_FLURRY_SECOND_API_KEY");
		}

		/// <summary>
		/// Raised with the product name and coin amount of each purchase reported through
		/// IapItemBought.
		/// </summary>
		public delegate void IapBoughtEventHandler (string name, int coinAmount );
		public static event IapBoughtEventHandler IapBought;
	
		private void OnEnable () 
		{
				// OnDisable can remove this handler with a new delegate instance because delegates
				// compare equal by target and method. That keeps the subscription paired with
				// enable and disable.
				Everyplay.UploadDidComplete += new Everyplay.UploadDidCompleteDelegate (EveryplayVideoUploadComplete);
		}

		private void OnDisable()
		{
				Everyplay.UploadDidComplete -= new Everyplay.UploadDidCompleteDelegate (EveryplayVideoUploadComplete);
		}
		
		/// <summary>
		/// Raises IapBought first, then looks up the store info for the sku and sends a
		/// GameAnalytics business event. The price is multiplied by 100 and cast to int, which
		/// truncates toward zero, so a price of 2.50 gives 250.
		/// </summary>
		public void IapItemBought (string sku, string itemType, int coinAmount, string purchaseReceipt, string purchaseSignature)
		{					
				string itemName = SingletonBase<GameManager>.Instance.IAPManager.GetProductName (sku);
				OnIapBought (itemName, coinAmount);
				
				Debug.Log ("IapItemBought - sku: " + sku);
				
				IAPManager.MarketItemInfo info = SingletonBase<GameManager>.Instance.IAPManager.GetMarketItemInfo (sku);
				
				//Send business event to GameAnalytics
				if (purchaseReceipt != null && purchaseSignature != null) {
						UnityEngine.Debug.Log("Sending GameAnalytics Android business event NewBusinessEventGooglePlay itemID: "
						                   + info.itemID
						                   + ", price: "
						                   + info.localizedPrice);
		
						GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay (info.currencyCode,
						                                            (int)(info.localizedPrice * 100),
						                                            itemType,
						                                            info.itemID,
						                                            "cart",
						                                            purchaseReceipt,
						                                            purchaseSignature);
				} else {
						UnityEngine.Debug.Log("Sending GameAnalytics Android business event NewBusinessEvent itemID: "
						                   + info.itemID);
		
						GameAnalyticsSDK.GameAnalytics.NewBusinessEvent (info.currencyCode,
						                              (int)(info.localizedPrice * 100),
						                              itemType,
						                              info.itemID,
						                              "cart");
				}
		
		}
		
		private void EveryplayVideoUploadComplete (int videoID)
		{
				// Reports a completed video upload to both GameAnalytics and Flurry; videoID is
				// not used.
				GameAnalyticsDesignEvent (new String[] {"Everyplay", "Video upload", "Completed"}, 0f);
				FlurryEvent ("EVERYPLAY_VIDEO_SHARED");
		}
		
		public static void GameAnalyticsErrorEvent (GameAnalyticsSDK.GAErrorSeverity severity, string message)
		{
				// Errors are not sent in debug builds or when the message is empty.
				if (Debug.isDebugBuild || message.Equals (string.Empty)) {
						return;
				}
				
				GameAnalyticsSDK.GameAnalytics.NewErrorEvent (severity, message);
				
				Debug.Log ("New GameAnalyticsErrorEvent " + severity + ", msg: " + message);
		
		}

		//implements protocol to send event to GameAnalytics
		public static void GameAnalyticsDesignEvent (string[] eventName, float eventValue = 0f)
		{
				// In debug builds the parts are only logged, joined with no separator, and nothing
				// is sent.
				if (Debug.isDebugBuild) {
						String eventsReport = string.Empty;
						for (int i = 0; i < eventName.Length; i++) {
								eventsReport += eventName [i];
								
						}
						Debug.Log ("AnalyticsDesignEvent: " + eventsReport);
						return;
				}
				
				if (eventName == null || eventName.Length == 0) {
						Debug.LogError ("Trying to send GameAnalytics event with empty params");
						return;
				}
				
				// Accepts one to five parts, which are joined with colons, so {"Everyplay", "Video
				// upload", "Completed"} becomes "Everyplay:Video upload:Completed".
				if (eventName.Length > 5) {
						Debug.LogError ("Trying to send GameAnalytics event with too many params");
						return;
				}
				
				string singleEventString = eventName [0];
				for (int i = 1; i < eventName.Length; i++) {
						singleEventString += ":" + eventName [i];
				}
				
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent (singleEventString, eventValue);
				
				Debug.Log ("New GameAnalyticsDesignEvent " + singleEventString + eventValue);
		}
		
		public static void FlurryEvent (string eventName, Dictionary<string, string> parameters)
		{
				EventRecordStatus result = MonoSingleton<Flurry>.Instance.LogEvent (eventName, parameters);
		}

		public static void FlurryEvent (string eventName)
		{
				EventRecordStatus result = MonoSingleton<Flurry>.Instance.LogEvent (eventName);
		}
		
		private string readIOSReceipt (string originalReceiptUrl)
		{
				string certificateUrl = string.Empty;
				if (originalReceiptUrl.StartsWith ("file://")) {
						certificateUrl = originalReceiptUrl.Substring (7);
				} else {
						certificateUrl = originalReceiptUrl;
				}
				
				return Convert.ToBase64String (File.ReadAllBytes (certificateUrl));
		}
		
		private void OnIapBought (string name, int coinAmount)
		{
				// The null check keeps the static event from being invoked when no handler is
				// subscribed.
				if (IapBought != null) {
						IapBought (name, coinAmount);
				}
		}
		
		public static void GameAnalyticsCurrencyEvent (GameAnalyticsSDK.GAResourceFlowType flowType, 
		                                               float amount, 
		                                               Utils.CurrencyType currencyType, 
		                                               string place, 
		                                               Utils.AnalyticsItemType itemType)
		{
				// Logged in every build before the debug-build return, so debug builds show the
				// call but send nothing.
				Debug.Log ("GACurrencyEvent: " + flowType + ", " + amount + ", " + currencyType + ", " + place + ", " + itemType);
				
				if (Debug.isDebugBuild) {
						return;
				}
				string currensyTypeString = string.Empty;
				switch (currencyType) {
				case Utils.CurrencyType.Coins:
						currensyTypeString = "Coins";
						break;
				case Utils.CurrencyType.Bolts:
						currensyTypeString = "Bolts";
						break;
				default:
						currensyTypeString = string.Empty;
						break;
				}
				
				string itemTypeString = string.Empty;
				switch (itemType) {
				case Utils.AnalyticsItemType.Reward:
						itemTypeString = "Reward";
						break;
				case Utils.AnalyticsItemType.Purchase:
						itemTypeString = "Purchase";
						break;
				default:
						itemTypeString = string.Empty;
						break;
				}
				
				// Enum values with no mapping leave an empty string. This only logs an error, and
				// the resource event below is still sent with the empty field.
				if (itemTypeString.Equals (string.Empty) || currensyTypeString.Equals (string.Empty)) {
						Debug.LogError ("Trying to complete GameAnalyticsCurrencyEvent with missing parameters");
				}
				
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent (flowType, currensyTypeString, amount, itemTypeString, place);
		}
}
