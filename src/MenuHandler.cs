/*
 * Owns every menu screen object and popup prefab, and runs navigation between screens and the
 * showing of popups. Screens are looked up by Utils.Menus value, and the screens behind the
 * current one sit on _menuStack. That stack is seeded from GameManager.initialMenuOrder at Start
 * and stored back to GameManager after each move. A transition sets _transitioningTo and
 * _transitioningFrom, and every further transition is refused until ToTransitionFinished and
 * FromTransitionFinished reset them to Null. Popups are instantiated fresh per request, shown one
 * at a time through a queue unless they bypass it, and destroyed in PopupDismissed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuHandler : MonoBehaviour {
	//These are menus (screens)
	public GameObject mainMenuObj;
	public GameObject modeSelectionMenuObj;
	public GameObject carSelectionMenuObj;
	public GameObject casinoMenuObj;
	public GameObject statisticsMenuObj;
	public GameObject iapShopMenuObj;
	public GameObject missionMenuObj;
	public GameObject missionSelectionMenuObj;
	public GameObject settingsMenuObj;
	public GameObject modeSelection2PMenuObj;
	public GameObject superstarStadiumMenuObj;
	public GameObject calendarMenuObj;
	public GameObject inventoryObj;
	public GameObject PrizeMachineObj;
	
	public GameObject coinCounterPrefab;
	public GameObject coinCounterUpdater;
	public GameObject flyingCoinsParticlesSystem;
	
	public GameObject saleIapPopupPrefab;
	public GameObject infoPopupPrefab;
	public GameObject freeGiftPopupPrefab;
	public GameObject noCoinsPopUpPrefab;
	public GameObject zeroWinChancePopupPrefab;
	public GameObject winPopUpPrefab;
	public GameObject dailyRewardPopUpPrefab;
	public GameObject notifyPopoupPrefab;
	public GameObject textWithCoinShowerPopuPrefab;
	public GameObject ImageWithDescriptionPopupPrefab;
	public GameObject itemUnlockedPopup;
	public GameObject skipMissionPopup;
	public GameObject iapPopupPrefab;
	public GameObject dailyChallengeRewardPopupPrefab;
	public GameObject giftPopupPrefab;
	public GameObject updateAvailablePrefab;
	public GameObject daSportsCrossPromoPrefab;
	public GameObject rateUsPrefab;
	public GameObject unlockDailyMissionPrefab;
	public GameObject noBoltsPopupPrefab;
	public GameObject ReplaysNotAvailablePrefab;
	public GameObject PrizeMachineWinPrefab;
	
	/// <summary>
	/// Holds the screens to return to, the most recent on top; the screen being shown is kept in
	/// _currentMenu, not on top of this stack.
	/// </summary>
	private Stack<Utils.Menus> _menuStack;
	
	//Menu in which the transition started and ended
	Utils.Menus _currentMenu;
	/// <summary>
	/// The guards treat any value other than Utils.Menus.Null in either field as a transition still
	/// running.
	/// </summary>
	Utils.Menus _transitioningTo;
	Utils.Menus _transitioningFrom;
	
	//Popups
	Queue<PopupBase> _popupQueue;
	/// <summary>
	/// True from the first enqueue until the queue empties; while true, the queue is non-empty,
	/// which keeps the Peek in PopupDismissed valid.
	/// </summary>
	bool _playingPopupQueue;
	PopupBase _topMostPopup;
	/// <summary>
	/// Goes up by one for each popup shown and down by one for each dismissal, so each new popup
	/// draws above the ones still open.
	/// </summary>
	int _topMostPopupSortingOrder;
	
	void Awake() {
		// The 1 is only an initial capacity; the stack grows as screens are pushed.
		_menuStack = new Stack<Utils.Menus>(1);
		_popupQueue = new Queue<PopupBase>();
	}
	
	// Use this for initialization
	void Start () {
		// The restored screen is activated and given both enter callbacks directly, without Show
		// or a transition, so the transition fields stay idle.
		InitMenuStack();
		GameObject current = GetMenuScreenByType(_currentMenu);
		current.SetActive(true);
		current.GetComponent<IMenuScreen>().WillEnterMenu();
		current.GetComponent<IMenuScreen>().DidEnterMenu();
	}

	void OnEnable() {
		// Paired with the removal in OnDisable, so a disabled handler ignores the back key and
		// stays registered on the static event at most once.
		InputManager.KeyDown += OnKeyDown;
	}
	
	void OnDisable() {
		InputManager.KeyDown -= OnKeyDown;
	}
	
	public GameObject GetCurrentMenu() {
		GameObject obj = GetMenuScreenByType(_currentMenu);
		return obj;
	}
	
	public Popup GetPopup(Utils.Popups type) {
		GameObject obj = GetPopupByType(type);
		// Each call returns a new inactive instance under this handler. The caller initializes it
		// and passes it to ShowPopup, and PopupDismissed destroys it later.
		return obj.GetComponent<Popup>();
	}
	
	public DailyRewardPopup GetDailyRewardPopup() {
		GameObject obj = Instantiate(dailyRewardPopUpPrefab);
		obj.transform.SetParent(transform);
		obj.SetActive(false);
		return obj.GetComponent<DailyRewardPopup>();
	}
	
	public void TransitionToNextScreen(Utils.Menus toMenu) {
		// This runs before the guards, so even a refused transition changes the flag from 0 to 1
		// when the player is not signed in.
		if (PlayerPrefs.GetInt("LogInEnabled") == 0 && !Social.localUser.authenticated) {
			PlayerPrefs.SetInt("LogInEnabled", 1);
			PlayerPrefs.Save();
			Debug.Log("Do not ask for log in again");
		}
		//Prevent rapid clicking !!! REMOVING THIS WILL CAUSE BIG PROBLEMS !!!
		// When you transit from one screen to another you can not press back or
		// forward (transit again again) until the 2 screen finish transitioning
		if(	_transitioningTo != Utils.Menus.Null ||
			_transitioningFrom != Utils.Menus.Null) {
			return;
		}
		//Same menu as current or transitionigTo, or menu is null
		if(	toMenu == Utils.Menus.Null ||
			toMenu == _transitioningTo ||
			toMenu == _currentMenu) {
			return;
		}
			
		Debug.Log("TransitionToNextScreen - " + _currentMenu + " -> " + toMenu);
		// From here both fields are non-Null, so every call to either transition method returns
		// early until both finished callbacks have run.
		_transitioningTo = toMenu;
		_transitioningFrom = _currentMenu;
		
		//Next menu
		IMenuScreen toMenuScreen = GetMenuScreenByType(toMenu).GetComponent<IMenuScreen>();
		
		//Current menu
		_menuStack.Push(_currentMenu);
		// The incoming screen is shown before the outgoing one hides, so both can animate
		// together. Only WillEnterMenu is called on it here.
		toMenuScreen.Show();
		IMenuScreen fromMenuScreen = GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>();
		fromMenuScreen.Hide();
		toMenuScreen.WillEnterMenu();
		
		Debug.Log("Screen pushed to stack. Stack count: " + _menuStack.Count);
		// Building a Stack from a Stack enumerates top-first and pushes in that order, which
		// reverses it; the second copy restores the original order. Example: bottom Main, top
		// ModeSelection becomes top Main, then top ModeSelection again, and pushing toMenu leaves
		// the new screen on top.
		Stack<Utils.Menus> menuOrder = new Stack<Utils.Menus>(_menuStack);
		//Reverse it.
		menuOrder = new Stack<Utils.Menus>(menuOrder);
		menuOrder.Push(toMenu);
		GameManager.Instance.StoreMenuStack(menuOrder);
	}
	
	public void TransitionToPreviousScreen() { 
				//Prevent rapid clicking !!! REMOVING THIS WILL CAUSE BIG PROBLEMS !!!
		// When you transit from one screen to another you can not press back or
		// forward (transit again again) until the 2 screen finish transitioning
		if(	_transitioningTo != Utils.Menus.Null ||
			_transitioningFrom != Utils.Menus.Null) {
			return;
		}
		//No menu in the stack
		if(_menuStack.Count < 1) {
			Debug.Log("Trying to POP from an empty MenuStack!");
			return;
		}

		// Stored before the pop, so the saved stack has the screen being entered on top, the same
		// shape TransitionToNextScreen stores.
		GameManager.Instance.StoreMenuStack(_menuStack);
		//Current menu
		IMenuScreen fromMenuScreen = GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>();
		// Unlike forward navigation, the outgoing screen hides first, before the target is popped
		// and shown.
		fromMenuScreen.Hide();
		
		//Next menu
		Utils.Menus nextMenu = _menuStack.Pop();
		Debug.Log("TransitionToPreviousScreen - " + _currentMenu + " -> " + nextMenu);
		_transitioningTo = nextMenu;
		_transitioningFrom = _currentMenu;
		IMenuScreen toMenuScreen = GetMenuScreenByType(nextMenu).GetComponent<IMenuScreen>();
		toMenuScreen.Show();
		toMenuScreen.WillEnterMenu();
		
		Debug.Log("Screen popped from stack. Stack count: " + _menuStack.Count);
	}

	/// <summary>
	/// _currentMenu changes only here, so GetCurrentMenu and the back key still act on the old
	/// screen until the incoming screen's transition finishes.
	/// </summary>
	public void ToTransitionFinished() {
		Debug.Log("ToTransitionFinished  for menu: " + _transitioningTo);
		_currentMenu = _transitioningTo;
		_transitioningTo = Utils.Menus.Null;
	}

	public void FromTransitionFinished() {
		Debug.Log("FromTransitionFinished  for menu: " + _transitioningFrom);
		_transitioningFrom = Utils.Menus.Null;
	}
	
	/// <summary>
	/// A bypassing popup is shown at once above the current top and never enters the queue. Queued
	/// popups appear one at a time in arrival order, and the first appears immediately when nothing
	/// is playing.
	/// </summary>
	public void ShowPopup(PopupBase popup, bool bypassQueue = false) {
		if(bypassQueue) {
			Debug.Log("Showing popup " + popup.name + " With sorting order " + _topMostPopupSortingOrder);
			_topMostPopupSortingOrder++; //Increase the sorting order, so it doesn't overlap
			popup.SetSortingOrder(_topMostPopupSortingOrder);
            popup.gameObject.SetActive(true);
			_topMostPopup = popup;
		} else {
			_popupQueue.Enqueue(popup);
			//If we are not already playing the queue, then lets start
			if(!_playingPopupQueue) {
				_playingPopupQueue = true;
				ShowNextPopupFromQueue();
			}
		}
	}
	
	public void ToggleCoinCounter(bool isActive) {
		coinCounterPrefab.SetActive(isActive);
	}
	
	public void ToggleCoinCounterHitbox(bool isInteractable) {
		coinCounterPrefab.GetComponent<CoinCounter>().isInteractable = isInteractable;
	}
	
	/// <summary>
	/// Does nothing when no updater object is assigned.
	/// </summary>
	public void PlayFlyingCoins(int amount = 0, bool playCoins = true) {
		if(null != coinCounterUpdater) {
			coinCounterUpdater.GetComponent<CoinCounterAnimation>().PlayCoins(amount, playCoins);
		} 
	}

	public void ShowNextPopupFromQueue() {
		Debug.Log("ShowNextPopupFromQueue, queue length " + _popupQueue.Count);
		if(_popupQueue.Count > 0) {
			// Peeks rather than dequeues: the shown popup stays at the head so PopupDismissed can
			// recognise it and advance.
			PopupBase nextPopup = _popupQueue.Peek();
			Debug.Log("Showing popup " + nextPopup.name + " With sorting order " + _topMostPopupSortingOrder);
			_topMostPopupSortingOrder++; //Increase the sorting order, so it doesn't overlap
			nextPopup.SetSortingOrder(_topMostPopupSortingOrder);
			nextPopup.gameObject.SetActive(true);
			_topMostPopup = nextPopup;
		}
	}
		
	public void PopupDismissed(PopupBase popup) {
		Debug.Log("popup dismissed " + popup.name);
		// Example: a queued popup at order 1 and a bypassing one at order 2. Dismissing the
		// bypassing one brings the counter back to 1 and leaves the queue alone, because its head
		// is a different popup.
		_topMostPopupSortingOrder--;
		_topMostPopup = null;
		// Only dismissing the queue head advances the queue; the next popup appears, or playing
		// stops when none remain.
		if(_playingPopupQueue && _popupQueue.Peek() == popup) {
			_popupQueue.Dequeue();
			if(_popupQueue.Count > 0) {
				ShowNextPopupFromQueue();
			} else {
				_playingPopupQueue = false;
			}
		}
		//This prevents errors when DontDestroyOnLoad + On switching to another scene
		//DontDestroyOnLoad + not destroying previous scene items, will cause multiple popup items
		//to live in, so we need to destroy the popup, after it is dismissed.
		Destroy(popup.gameObject);
	}
	
	void OnAndroidBackButtonClick() {
		// Only an incoming transition blocks the back key. After that it closes the tracked top
		// popup, and only when there is none does it ask the current screen to go back.
		if(_transitioningTo != Utils.Menus.Null) {
			return;
		}
		
		if(_topMostPopup != null) {
			_topMostPopup.Hide();
			return;
		}
		
		GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>().TransitionToPreviousScreen();
	}

	/// <summary>
	/// initialMenuOrder lists screens oldest first, with the current screen last, and an empty list
	/// is filled with Main. Example: [Main, ModeSelection, CarSelection] makes CarSelection current
	/// and pushes Main then ModeSelection, so back leads to ModeSelection first.
	/// </summary>
	private void InitMenuStack() {
		GameManager gameManager = GameManager.Instance;
		if(gameManager.initialMenuOrder.Count < 1) {
			gameManager.initialMenuOrder.Add(Utils.Menus.Main);
		}
		
		_currentMenu = gameManager.initialMenuOrder[gameManager.initialMenuOrder.Count - 1];
		for(int i = 0; i < gameManager.initialMenuOrder.Count - 1; ++i) {
			_menuStack.Push(gameManager.initialMenuOrder[i]);
		}
	}

	private GameObject GetMenuScreenByType(Utils.Menus screen) {
		GameObject retVal;
		// Values without a case, including Null, fall back to the main menu object.
		switch(screen) {
			case Utils.Menus.Main: {
				retVal = mainMenuObj;
			} break;
			case Utils.Menus.CarSelection: {
				retVal = carSelectionMenuObj;
			} break;
			case Utils.Menus.Casino: {
				retVal = casinoMenuObj;
			} break;
			case Utils.Menus.ModeSelection: {
				retVal = modeSelectionMenuObj;
			} break;	
			case Utils.Menus.Statistics: {
				retVal = statisticsMenuObj;
			} break;	
			case Utils.Menus.IAPShop: {
				retVal = iapShopMenuObj;
			} break;	
			case Utils.Menus.MissionMenu: {
				retVal = missionMenuObj;
			} break;
			case Utils.Menus.MissionSelection: {
				retVal = missionSelectionMenuObj;
			} break;
			case Utils.Menus.Settings: {
				retVal = settingsMenuObj;
			} break;
			case Utils.Menus.ModeSelection2P: {
				retVal = modeSelection2PMenuObj;
			} break;
			case Utils.Menus.SuperstarStadium: {
				retVal = superstarStadiumMenuObj;
			} break;
			case Utils.Menus.Calendar: {
				retVal = calendarMenuObj;
			} break;
			case Utils.Menus.Inventory: {
				retVal = inventoryObj;
			} break;
			case Utils.Menus.PrizeMachine: {
				retVal = PrizeMachineObj;
			} break;
			default: {
				retVal = mainMenuObj;
			} break;
		}
		return retVal;
	}
	
	private GameObject GetPopupByType(Utils.Popups popup) {
		GameObject retVal;
		// Types without a case fall back to the info popup prefab; every result is parented under
		// this handler and left inactive until shown.
		switch(popup) {
			case Utils.Popups.SaleIap: {
				retVal = Instantiate(saleIapPopupPrefab);
			} break;
			case Utils.Popups.Info: {
				retVal = Instantiate(infoPopupPrefab);
			} break;
			case Utils.Popups.CoinReward: {
				retVal = Instantiate(freeGiftPopupPrefab);
			} break;
			case Utils.Popups.NoCoins: {
				retVal = Instantiate(noCoinsPopUpPrefab);
			} break;
			case Utils.Popups.ZeroWinChance: {
				retVal = Instantiate(zeroWinChancePopupPrefab);
			} break;
			case Utils.Popups.WinPopup: {
				retVal = Instantiate(winPopUpPrefab);
			} break;
			case Utils.Popups.NotifyPopup: {
				retVal = Instantiate(notifyPopoupPrefab);
			} break;
			case Utils.Popups.TextWithCoinShowerPopup: {
				retVal = Instantiate(textWithCoinShowerPopuPrefab);
			} break;
			case Utils.Popups.ImageWithDescriptionPopup: {
				retVal = Instantiate(ImageWithDescriptionPopupPrefab);
			} break;
			case Utils.Popups.ItemUnlockedPopup: {
				retVal = Instantiate(itemUnlockedPopup);
			} break;
			case Utils.Popups.Iap: {
				retVal = Instantiate(iapPopupPrefab);
			} break;
			case Utils.Popups.SkipMissionPopup: {
				retVal = Instantiate(skipMissionPopup);
			} break;
			case Utils.Popups.DailyChallengeReward: {
				retVal = Instantiate(dailyChallengeRewardPopupPrefab);
			} break;
			case Utils.Popups.Gift: {
				retVal = Instantiate(giftPopupPrefab);
			} break;
			case Utils.Popups.UpdateAvailable: {
				retVal = Instantiate(updateAvailablePrefab);
			} break;
			case Utils.Popups.DaSportsCrossPromo: {
				retVal = Instantiate(daSportsCrossPromoPrefab);
			} break;
			case Utils.Popups.RateUs: {
				retVal = Instantiate(rateUsPrefab);
			} break;
			case Utils.Popups.ReplaysNotAvailable: {
				retVal = Instantiate(ReplaysNotAvailablePrefab);
			} break;
			case Utils.Popups.PrizeMachinePopUp: {
				retVal = Instantiate(PrizeMachineWinPrefab);
			} break;
			case Utils.Popups.UnlockDailyMission: {
				retVal = Instantiate(unlockDailyMissionPrefab);
			} break;
			case Utils.Popups.NoBoltsPopup: {
				retVal = Instantiate(noBoltsPopupPrefab);
			} break;
			default: {
				retVal = Instantiate(infoPopupPrefab);
			} break;
		}
		retVal.transform.SetParent(transform);
		retVal.SetActive(false);
		return retVal;
	}
	
	private void OnKeyDown(InputManager.Keys key) {
		if(key == InputManager.Keys.AndroidBackButton) {
			OnAndroidBackButtonClick();
		}
	}
}
