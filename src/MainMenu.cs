/*
 * Runs the game's top-level menu screen, built on MenuScreenBase, and routes its clicks through
 * MenuHandlerScript. On entering, it refreshes the bobblehead, turns on the coin counter and sets
 * three guide markers from player data. Once entered, it may queue an update notice and then a
 * daily reward popup. Most play buttons may first show a one-time cross promotion popup whose
 * buttons finish the transition, and they set which players are AI-driven. The back action asks
 * whether to quit instead of leaving the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms.Impl;
using System.Linq;
using System.Runtime.InteropServices;

public class MainMenu : MenuScreenBase {
	
	public GameObject socialMediaDropDownButton;
	public GameObject settingsButton;
	public GameObject onlineButton;
	public GameObject singlePlayerButton;
	public GameObject twoPlayerButton;
	public GameObject statsButton;
	public GameObject casinoButton;
	public GameObject casinoButtonHighlight;
	public GameObject inventoryButton;
  public GameObject logo;
	public RectTransform animatedFromBottom;
	public GameObject dailyMissionFirstTimeGuide;
	public GameObject dailyMissionGuide;
	public GameObject garageGuide;
	public GameObject prizeMachineGuide;
	
	private LocalizationManager _lman;
	public BobbleheadController bobblehead;

	/// <summary>
	/// Bound to a native function linked into the app binary itself ("__Internal"), the form used
	/// for natively compiled plugins.
	/// </summary>
	[DllImport ("__Internal")]
	public static extern bool CanOpenFbURL();
	
	// Use this for initialization
	protected override void Awake() {
		base.Awake();
	}

	protected override void OnEnable() {
		base.OnEnable();
		// Runs on every enable, so the play buttons, online button and logo are always turned back
		// on, undoing any earlier ShowItemsFromUnderPromo(false).
		ShowItemsFromUnderPromo(true);
	}
	
	/// <summary>
	/// Places the single- and two-player buttons symmetrically about the centre, at -newPositionX
	/// and +newPositionX, both at the single-player button's y. For example, 150 puts them at x
	/// -150 and x 150.
	/// </summary>
	private void HideOnlineButton(float newPositionX) {
		onlineButton.SetActive(false);
		Vector2 pos = singlePlayerButton.GetComponent<RectTransform>().anchoredPosition;
		singlePlayerButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-newPositionX, pos.y);
		twoPlayerButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(newPositionX, pos.y);
	}
	
	protected override void Start () {
		base.Start();
		// _lman is assigned here, and TransitionToPreviousScreen reads it, so the back prompt
		// relies on Start having already run.
		_lman = LocalizationManager.Instance;
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	public override void WillEnterMenu() {
		base.WillEnterMenu();
		RefreshBobblehead();
        MenuHandlerScript.ToggleCoinCounter(true);
		
		// Comparing .Date drops the time of day. A last visit at 23:59 and a check at 00:01 the
		// next day therefore count as a new day and show the marker, but only once the player has
		// smashed at least one helmet.
		if(GameManager.Instance.GetServerOrDeviceTime().Date > GameManager.Instance.PlayerData.superstarStadiumLastVisitDate.Date && GameManager.Instance.PlayerData.statistics.HelmetSmashed > 0){
			dailyMissionGuide.SetActive(true);
		} else {
			dailyMissionGuide.SetActive(false);
		}
		
		// Both thresholds are inclusive: exactly 500 coins or exactly 250 bolts is enough. All
		// three markers stay hidden for a player with no smashed helmets.
		if(GameManager.Instance.PlayerData.coins >= 500 && GameManager.Instance.PlayerData.statistics.HelmetSmashed > 0) {
			prizeMachineGuide.SetActive(true);
		} else {
			prizeMachineGuide.SetActive(false);
		}
		
		if(GameManager.Instance.PlayerData.bolts >= 250 && GameManager.Instance.PlayerData.statistics.HelmetSmashed > 0) {
			garageGuide.SetActive(true);
		} else {
			garageGuide.SetActive(false);
		}
	}
	
	public override void Hide() {
		base.Hide();
		// The bobblehead reference is optional; without it, hiding the screen only runs the base
		// behaviour.
		if(bobblehead != null) {
			bobblehead.Hide();
		}
	}
	
	public override void DidEnterMenu() {
		base.DidEnterMenu();
		// The flag is cleared once the popup is queued, so re-entering the main menu will not show
		// it again unless the flag is set anew.
		if (_gman.daStoreInfo.updateAvailable) {
			Popup upPopup = MenuHandlerScript.GetPopup(Utils.Popups.UpdateAvailable);
			Popup.BtnDelegate cancelDg = delegate() {
				upPopup.Hide();
			};
			
			Popup.BtnDelegate okDg = delegate() {
				// The accept button only opens the store page and leaves the popup open; only
				// cancel hides it.
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en");
			};
			
			// The message reads "current version → store version", then a blank line, then the
			// localized prompt, for example "1.2 → 1.3".
			string message = GameManager.Instance.CurrentBundleVersionWithoutBuildNumber() + " → " + _gman.daStoreInfo.currentStoreVersion + "\n \n" + LocalizationManager.Instance.GetString("download_the_latest_update_for_content"); 
			string title = LocalizationManager.Instance.GetString("update_available"); 
			upPopup.Init (title, message, string.Empty, string.Empty, string.Empty, null, new Vector2(), cancelDg, okDg);
			MenuHandlerScript.ShowPopup(upPopup);
			_gman.daStoreInfo.updateAvailable = false;
		}
		
		AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Menu", "Enter", "Main" });
		_gman.UpdateDailyChallenge();
		
		// TryGetDailyRewardPopup either returns a popup to show or null. ShowPopup queues it
		// behind any update popup queued above. In the null case, the inactive instance that
		// GetDailyRewardPopup just created is destroyed so it does not linger under the handler.
		Serializer.DailyReward dailyReward = _gman.GetDailyRewardObject();
		DailyRewardPopup popupPrefab = MenuHandlerScript.GetDailyRewardPopup();
		DailyRewardPopup popupObj = dailyReward.TryGetDailyRewardPopup(popupPrefab);
		if(popupObj != null) {
			MenuHandlerScript.ShowPopup(popupObj);
		} else {
			Destroy(popupPrefab.gameObject);
		}
	}
	
	/// <summary>
	/// Back from the main menu has no earlier screen, so it shows a quit prompt built on the
	/// NoCoins popup prefab. The first delegate closes the prompt, the second quits the
	/// application, and button2Obj gets the quit sprites.
	/// </summary>
	public override void TransitionToPreviousScreen() {
		Popup exitPopup = MenuHandlerScript.GetPopup(Utils.Popups.NoCoins);
		Popup.BtnDelegate okDel = delegate() {
			exitPopup.Hide();
		};
		
		Popup.BtnDelegate quitDel = delegate() {
			Application.Quit();
		};
		exitPopup.Init(_lman.GetString ("prompt_exit"), _lman.GetString ("exit_description"), string.Empty,
			string.Empty, string.Empty, null, new Vector2(), okDel, quitDel);
		
		Sprite quitButtonSpriteUp = SingletonBase<AssetManager>.Instance.GetSprite("button_quit_up");
		Sprite quitButtonSpriteDown = SingletonBase<AssetManager>.Instance.GetSprite("button_quit_down");
		exitPopup.SetButtonImage(exitPopup.button2Obj, quitButtonSpriteUp, quitButtonSpriteDown);
		
		MenuHandlerScript.ShowPopup(exitPopup);
	}
	
	public void OnClickSuperstarStadium() {
		// Check if cross promo has popped up recently
		if(!InitDASportsCrossPromo(Utils.Menus.SuperstarStadium)) {
			MenuHandlerScript.TransitionToNextScreen(Utils.Menus.SuperstarStadium);
		}
		// These flags are set whether or not the promo appears: player one is human and player two
		// is AI.
		_gman.matchSettings.p1AIOn = false;
		_gman.matchSettings.p2AIOn = true;
	}
	
	public void OnClickMultiplayer() {
		_gman.selectedGameMode = Utils.GameMode.Multiplayer;
		_gman.matchSettings.p1AIOn = false;
		_gman.matchSettings.p2AIOn = false;
		// Calls the screen's own TransitionToNextScreen and skips the cross promo check, unlike
		// the other play buttons.
		TransitionToNextScreen(Utils.Menus.CarSelection);	
	}
	
	public void OnClickInventory() {
		MenuHandlerScript.TransitionToNextScreen(Utils.Menus.Inventory);
	}
	
	public void OnClick1P() {
		// Check if cross promo has popped up recently
		if(!InitDASportsCrossPromo(Utils.Menus.ModeSelection)) {
			MenuHandlerScript.TransitionToNextScreen(Utils.Menus.ModeSelection);	
		}
		_gman.matchSettings.p1AIOn = false;
		_gman.matchSettings.p2AIOn = true;
	}
	
	public void OnClick2P() {
		if(!InitDASportsCrossPromo(Utils.Menus.ModeSelection2P)) {
			MenuHandlerScript.TransitionToNextScreen(Utils.Menus.ModeSelection2P);
		}
		_gman.matchSettings.p1AIOn = false;
		_gman.matchSettings.p2AIOn = false;
		// Records the guide as seen in player data; no save call is made here.
		_gman.PlayerData.seenGuideItems.Add("Wifi2PGuide");
	}
	
	/// <summary>
	/// Returns true when it has shown the promo and taken over the move to nextMenu, and false when
	/// the caller must transition itself. The seen marker is added and saved before the popup
	/// appears, so the promo appears at most once per save, even if the app closes while it is
	/// open. It is also skipped on first run and while the campaign is off.
	/// </summary>
	private bool InitDASportsCrossPromo(Utils.Menus nextMenu) {
		//Check if campaign is operative
		if(_gman.ShouldShowCampaign("SportsPopup") && !_gman.PlayerData.seenGuideItems.Contains("da_sports_cross_promo") && !_gman.FirstRun) {
			Popup crossPromo = MenuHandlerScript.GetPopup(Utils.Popups.DaSportsCrossPromo);
					
			//Dirty, but save it anyways
			_gman.PlayerData.seenGuideItems.Add("da_sports_cross_promo");
			_gman.SaveGame();
				
			// Both buttons hide the popup and then continue to nextMenu; "yes" also logs the
			// choice and opens the store page first.
			Popup.BtnDelegate yesDg = delegate() {
				AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Crosspromo", "Selected", "SportsPopup", SingletonBase<GameManager>.Instance.PlayerData.countryCode});
				AnalyticsController.FlurryEvent("CROSSPROMO_SELECTED", new Dictionary<string, string>() {{"campaign", "SportsPopup"}, {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}});

				Application.OpenURL("https://itunes.apple.com/us/app/drive-ahead!-sports/id1135354652?mt=8");
				crossPromo.Hide();
				MenuHandlerScript.TransitionToNextScreen(nextMenu);
			};
			Popup.BtnDelegate noDg = delegate() {
				crossPromo.Hide();
				MenuHandlerScript.TransitionToNextScreen(nextMenu);
			};
			crossPromo.Init(string.Empty, SingletonBase<LocalizationManager>.Instance.GetString("soccer_matches_are_kicking_off"), string.Empty,
				string.Empty, string.Empty, null, new Vector2(), yesDg, noDg);
			// Bypasses the popup queue, so it appears at once with a higher sorting order than
			// anything already shown.
			MenuHandlerScript.ShowPopup(crossPromo, true);
			
			// "Shown" analytics are sent for every display, separate from the "Selected" events
			// sent only when the player accepts.
			AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Crosspromo", "Shown", "SportsPopup", SingletonBase<GameManager>.Instance.PlayerData.countryCode});
			AnalyticsController.FlurryEvent("CROSSPROMO_SHOWN", new Dictionary<string, string>() {{"campaign", "SportsPopup"}, {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode}});
			return true;
		}
		return false;
	}
	
	public void IAPOnClick() {
		MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);	
	}
	    
	public void OnClickOnline() {
		
	}	
	
	public void OnClickEveryplay() {
		Debug.Log("Everyplay selected");
		Everyplay.Show();
	}
	
	public void OnClickFacebook() {
		Debug.Log("Facebook selected");
		// Uses the installed social app through its URI scheme when the package is present,
		// otherwise the web page in a browser.
		if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana")) {
			Application.OpenURL("fb://profile/968322113211944");
		} else {
			Application.OpenURL("https://www.facebook.com/DriveAheadGame");
		}
	}
	
	public void OnClickMoreGames() {
		Debug.Log("More Games selected");
		Application.OpenURL("market://search?q=pub:Pribevik+Ltd.");
	}
	
	/// <summary>
	/// When already signed in, this just opens the achievements UI. Otherwise a LogInEnabled value
	/// of 1 reinitializes the achievement manager before authenticating. Success sets the flag to 0
	/// and opens the UI; failure sets it to 1 and shows a localized info popup whose only button
	/// closes it.
	/// </summary>
	public void OnClickAchievements() {
		if(Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		} else {
			if (PlayerPrefs.GetInt("LogInEnabled") == 1) {
				GameManager.Instance.AchievementManager.Initialize();
			}
			
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					Social.ShowAchievementsUI();  
					PlayerPrefs.SetInt("LogInEnabled", 0);
				} else {
					PlayerPrefs.SetInt("LogInEnabled", 1);
					Popup errorPopup = MenuHandlerScript.GetPopup(Utils.Popups.Info);
					Popup.BtnDelegate okDel = delegate() {
						errorPopup.Hide();
					};
					string title = SingletonBase<LocalizationManager>.Instance.GetString("sorry");
					string desc = SingletonBase<LocalizationManager>.Instance.GetString("cannot_sign_in");
					errorPopup.Init(title, desc, string.Empty, string.Empty, string.Empty, null, new Vector2(), okDel, null);
					MenuHandlerScript.ShowPopup(errorPopup);
				}
			});
		}
	}
	
	public void RefreshBobblehead() {
		if(bobblehead != null) {
			bobblehead.AppearAnimation();
		}
	}

	/// <summary>
	/// Toggles, as one group, the items that sit under a promo: both play buttons, the online
	/// button and the logo.
	/// </summary>
	public void ShowItemsFromUnderPromo (bool show) {
		singlePlayerButton.SetActive(show);
		twoPlayerButton.SetActive(show);
		onlineButton.SetActive(show);
    	logo.SetActive(show);
	}
}
