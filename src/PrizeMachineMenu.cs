/*
 * Runs a coin-paid prize machine screen. A roll charges the cost, picks and grants the prize, and
 * saves, all before any animation starts. After that a chain of coroutines plays the roll, the
 * drop, the gift charge and the reveal popup. `_state` moves through `RollAnimation`,
 * `ExplosionAnimation` and `PopUpAnimation` as the chain runs. Each stage checks `_state` before
 * it starts, so a second roll-button press can jump one stage ahead without a stage running twice.
 * `_isRunning` locks out navigation and new rolls until `hidePrizePopup` resets both flags. The
 * nested `weighting` class holds the rarity-weighted prize pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;


public class PrizeMachineMenu : MenuScreenBase
{

    /// <summary>
    /// Animation stages of a roll. The roll button and `hidePrizePopup` branch on these to decide
    /// whether to skip ahead or ignore the press.
    /// </summary>
    private enum MachineState {NotRunning, RollAnimation, ExplosionAnimation, PopUpAnimation}
    /// <summary>
    /// Rebuilt at the start of every `HandlePrize`, so the pools reflect the player's ownership at
    /// the moment of that roll.
    /// </summary>
    private weighting weights = new weighting();

	public GameObject prizeMachinePrefab;
	GameObject _prizeMachine;
	Transform _dropPoint;
    public Button backButtonUI;
    public Button IAPButtonUI;
	public GameObject prizeBox;
	public GameObject animatedGift;
    public GameObject DebugMenu;

    public GameObject prizeCow;
    /// <summary>
    /// Percent chance that a cow drops with the prize. It is compared against an integer in 0..99,
    /// so 18 means values 0..17, an 18% chance.
    /// </summary>
    public float cowChange = 18;

	Button _rollButton;
	CameraMover _prizeMachineCamera;
	/// <summary>
	/// World position of the machine and the target of the gift's flight. In `Awake`, y is replaced
	/// by the camera's original height; x and z stay 1000 and 0.
	/// </summary>
	Vector3 _origin = new Vector3(1000, 0, 0);

	ContentInfo _prize;
	GameObject _popup;
	GameObject _physicBox;
	bool _isDuplicate;
	/// <summary>
	/// True from a paid or debug roll until the popup is dismissed. While set, back, shop and
	/// new-roll requests are ignored.
	/// </summary>
	bool _isRunning;

    public GameObject BoltsIndicator;
    public CoroutineController BoltsController;
    
    public FadeScreen popupFadeScreen;
	public GameObject popupContent;

	Coroutine _rollMachineAnimation;
	Coroutine _machineShakeAnimation;
	Coroutine _popUpAnimation;
    MachineState _state;

    public Sprite commonCarSprite;
    public Sprite rareCarSprite;
    public Sprite legendaryCarSprite;

    public Sprite commonHelmetSprite;
    public Sprite rareHelmetSprite;
    public Sprite legendaryHelmetSprite;

    public Sprite commonLevelSprite;
    public Sprite rareLevelSprite;
    public Sprite legendaryLevelSprite;
	private AudioManager _audioMan;
	private GameObject _transitionBox;

	protected override void Awake()
	{
		base.Awake();
		_audioMan = AudioManager.Instance;
        
		// Looks the camera object up by name, so renaming it in the scene makes this throw on
		// `Awake`.
		_prizeMachineCamera = GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().gameObject.GetComponent<CameraMover>();
		_origin.y = _prizeMachineCamera.originalCameraHeight;
		_prizeMachine = Instantiate (prizeMachinePrefab, _origin, Quaternion.identity) as GameObject;
		_dropPoint = _prizeMachine.transform.FindChild ("SpawnPoint").transform;

		// Takes the first child named `RollButton`. Every later use of `_rollButton` depends on
		// this search finding it.
		Transform[] transforms = _prizeMachine.GetComponentsInChildren<Transform> ();

		foreach( Transform t in transforms)
		{
			Debug.Log(t.name);

			if( t.name == "RollButton")
			{
				_rollButton = t.gameObject.GetComponent<Button>();
				break;
			}
		}

		_rollButton.onClick.AddListener( () => { OnRollButtonClick(); });
		// Points the machine's canvas at the prize camera, so the world-space UI renders and takes
		// clicks through that camera.
		_prizeMachine.transform.FindChild("Canvas").GetComponent<Canvas>().worldCamera = _prizeMachineCamera.gameObject.GetComponent<Camera>();
		// Kept hidden until `OnEnable` shows the screen.
		_prizeMachine.SetActive( false );

        if (!Debug.isDebugBuild)
        {
            DebugMenu.SetActive(false);
        }
	}
    
	protected override void OnEnable()
	{
		base.OnEnable();
		_prizeMachineCamera.showCamera();
		_prizeMachine.SetActive ( true );
		// Clears any roll flag left over from an earlier visit.
		_isRunning = false;

        MenuHandlerScript.ToggleCoinCounterHitbox(false);
    }

	public override void TransitionToPreviousScreen()
	{
		// Leaving is ignored mid-roll, so the coroutine chain is never cut off by navigation.
		if(!_isRunning)
		{
			_prizeMachineCamera.hideCamera ();
            MenuHandlerScript.ToggleCoinCounterHitbox(true);
            // Deactivation is deferred 0.3 s through `Invoke` by method name, so renaming
            // `DisablePrizeMachine` would silently break this call and the one in
            // `IapButtonOnClick`.
            Invoke ("DisablePrizeMachine", 0.3f);
			base.TransitionToPreviousScreen();
		}
	}

    void DisablePrizeMachine()
    {
        _prizeMachine.SetActive(false);
    }

	/// <summary>
	/// Leaves for the IAP shop, with the same camera, counter-hitbox and delayed-disable steps as
	/// going back. The no-coins popup's second button calls it too.
	/// </summary>
	public void IapButtonOnClick()
	{
		if(!_isRunning)
		{
            _prizeMachineCamera.hideCamera();
            Invoke("DisablePrizeMachine", 0.3f);
            MenuHandlerScript.ToggleCoinCounterHitbox(true);
            MenuHandlerScript.TransitionToNextScreen(Menus.IAPShop);
        }
	}

	/// <summary>
	/// Decides and grants the prize and charges for it before any animation runs. The animations
	/// only read `_prize` and `_isDuplicate`. `alwaysDuplicate` and `forcedRarity` are used by the
	/// debug buttons. Order: count the roll, build the pool, pick, test ownership, charge, grant
	/// item or bolts, log, save.
	/// </summary>
	private void HandlePrize(bool alwaysDuplicate = false, Rarity forcedRarity = Rarity.None)
	{		
       GameManager gameManager = GameManager.Instance;

        weights = new weighting();

        gameManager.PlayerData.prizeMachineRolls++;

        bool isGuaranteedRare = false;
        // Only the sixth roll ever counted is forced rare. Later rolls go past 6, so it happens
        // once per save.
        if (gameManager.PlayerData.prizeMachineRolls == 6)
            isGuaranteedRare = true;

        bool isDuplicate = false;
        if (isGuaranteedRare == false)
        {
            // Gives a 25% chance (0..24 of 0..99) to restrict the pool to items the player already
            // owns. A player who owns none of them gets a normal roll, since the restricted pool
            // would be empty.
            if ((UnityEngine.Random.Range(0, 100) < 25 || alwaysDuplicate) && OwnsSlotMachineItem())
                isDuplicate = true;
        }

        ContentInfo[] cars = GameManager.Instance.resourceManager.carContentArray;
        ContentInfo[] helmets = GameManager.Instance.resourceManager.helmetContentArray;
        ContentInfo[] levels = GameManager.Instance.resourceManager.levelContentArray;

        // The same filter runs for cars, helmets and levels: only `SlotMachine` items enter the
        // pool. In duplicate mode, only those the player already owns enter.
        for (int i = 0; i < cars.Length; i++)
        {
            ContentInfo car = cars[i];
            if (car.unlockedBy == UnlockedBy.SlotMachine)
            {
                if (isDuplicate == false)
                {
                    weights.addToRarityGroup(car);
                }
                else if (gameManager.PlayerData.openCarIds.Contains(car.id))
                {
                    weights.addToRarityGroup(car);
                }        
            }
        }

        for (int i = 0; i < helmets.Length; i++)
        {
            ContentInfo helmet = helmets[i];
            if (helmet.unlockedBy == UnlockedBy.SlotMachine)
            {

                if (isDuplicate == false)
                {
                    weights.addToRarityGroup(helmet);
                }
                else if (gameManager.PlayerData.openHelmetIds.Contains(helmet.id))
                {
                    weights.addToRarityGroup(helmet);
                }
            }
        }

        for (int i = 0; i < levels.Length; i++)
        {
            ContentInfo level = levels[i];
            if (level.unlockedBy == UnlockedBy.SlotMachine)
            {
                if (isDuplicate == false)
                {
                    weights.addToRarityGroup(level);
                }
                else if (gameManager.PlayerData.openLevelIds.Contains(level.id))
                {
                    weights.addToRarityGroup(level);
                }
            }
        }

        if (isGuaranteedRare)
        {
            //keep getting a random rare item until it is a car
            bool foundAnActualRare = false; 
            // Draws at most 1000 times. If no rare car comes up, `_prize` keeps the last rare
            // draw, or a common one when the rare pool is empty.
            for (int i = 0; foundAnActualRare == false && i < 1000; i++)
            {
                _prize = weights.getWeightedRandomItem(Rarity.Rare);
                if (_prize.itemType == ItemType.Car)
                {
                    foundAnActualRare = true;
                }
            }
        }
        else
        {
            _prize = weights.getWeightedRandomItem(forcedRarity);
        }

        // Ownership is checked against the current owned-id lists, so in duplicate mode this is
        // always true.
        _isDuplicate = CheckDuplicate(_prize);
        gameManager.PlayerData.coins -= GlobalConstants.PRIZE_MACHINE_COST;

        AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Sink,
            GlobalConstants.PRIZE_MACHINE_COST,
            CurrencyType.Coins,
            "PrizeMachine",
            AnalyticsItemType.Purchase);

		gameManager.PlayFlyingCoins(-GlobalConstants.PRIZE_MACHINE_COST, false);

		// New items are added to the collection. A duplicate instead pays bolts by rarity, and any
		// other rarity pays nothing.
		if (_isDuplicate == false)
		{
			gameManager.AddItemToPlayersCollection (_prize.itemType, _prize.id, true, true);
		}
		else if(_prize.rarity == Rarity.Common)
		{
			gameManager.PlayerData.bolts += GlobalConstants.DUPLICATE_COMMON_RARITY_DUST;
            AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source,
                GlobalConstants.DUPLICATE_COMMON_RARITY_DUST,
                CurrencyType.Bolts,
                "PrizeMachine",
                AnalyticsItemType.Reward);
        }
        else if (_prize.rarity == Rarity.Rare)
        {
            gameManager.PlayerData.bolts += GlobalConstants.DUPLICATE_RARE_RARITY_DUST;
            AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source,
                GlobalConstants.DUPLICATE_RARE_RARITY_DUST,
                CurrencyType.Bolts,
                "PrizeMachine",
                AnalyticsItemType.Reward);

        }
        else if (_prize.rarity == Rarity.Legendary)
        {
            gameManager.PlayerData.bolts += GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST;
            AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source,
                GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST,
                CurrencyType.Bolts,
                "PrizeMachine",
                AnalyticsItemType.Reward);

        }

        // Integer percentage of owned items against open content across all three types,
        // truncated. For example, 30 owned of 120 gives 3000 / 120 = 25, which lands in the first
        // bucket (≤ 25) even though its label reads "<25%".
        int openPercentage = ((SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Count +
                               SingletonBase<GameManager>.Instance.PlayerData.openHelmetIds.Count +
                               SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.Count
                            ) * 100) /
                            (
                                SingletonBase<GameManager>.Instance.resourceManager.GetOpenContentItems(ItemType.Car).Length +
                                SingletonBase<GameManager>.Instance.resourceManager.GetOpenContentItems(ItemType.Level).Length +
                                SingletonBase<GameManager>.Instance.resourceManager.GetOpenContentItems(ItemType.Helmet).Length 
                            );

        // Rounds the percentage up to a bucket of 25, 50, 75 or 100 for the Flurry segment field.
        int percentage = 0; //default
        if( openPercentage <= 25)
        {
            percentage = 25;
            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Prize Machine", "Played", "Unlocked <25%" }, 0f);
        } 
        else if(openPercentage <= 50)
        {
            percentage = 50;
            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Prize Machine", "Played", "Unlocked 25-50%" }, 0f);
        }
        else if(openPercentage <= 75)
        {
            percentage = 75;
            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Prize Machine", "Played", "Unlocked 50-75%" }, 0f);
        }
        else if(openPercentage > 75)
        {
            percentage = 100;
            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Prize Machine", "Played", "Unlocked >75%" }, 0f);
        }

        AnalyticsController.FlurryEvent("PRIZE_MACHINE_PLAYED_WITH_UNLOCK_PERCENTAGE",
            new Dictionary<string, string>() {
            { "Percentage Segment", percentage.ToString() },
            { "Percentage", openPercentage.ToString() }
        });        

        // Saves after the coins, the prize and the roll count have all changed, so one save
        // captures the whole roll.
        gameManager.SaveGame();
	}

	/// <summary>
	/// True when the player owns at least one item that the machine gives.
	/// </summary>
	private bool OwnsSlotMachineItem()
	{
        ResourceManager resources = GameManager.Instance.resourceManager;
        foreach (ContentInfo[] items in new[] { resources.carContentArray, resources.helmetContentArray, resources.levelContentArray })
        {
            if (Array.Exists(items, item => item.unlockedBy == UnlockedBy.SlotMachine && GameManager.Instance.PlayerHasContentItem(item.itemType, item.id)))
                return true;
        }
        return false;
	}

	/// <summary>
	/// Looks the prize id up in the owned-id list that matches its item type. Any other item type
	/// counts as new.
	/// </summary>
	private bool CheckDuplicate(ContentInfo prize)
	{
        GameManager gameManager = GameManager.Instance;
        if (_prize.itemType == ItemType.Car)
		{
			if (gameManager.PlayerData.openCarIds.Contains(prize.id))
			{
				return true;
			}
		}
		else if (_prize.itemType == ItemType.Helmet)
		{
			if (gameManager.PlayerData.openHelmetIds.Contains(prize.id))
			{
				return true;
			}
		}
		else if (_prize.itemType == ItemType.Level)
		{
			if (gameManager.PlayerData.openLevelIds.Contains(prize.id))
			{
				return true;
			}
		}

		return false;

	}

	/// <summary>
	/// Jitters the machine sideways by +1.5, +1.5, −1.5, −1.5 over four frames, for a net zero per
	/// cycle. It loops until stopped, so whoever stops it mid-cycle must restore the position,
	/// which can be up to 3 units off.
	/// </summary>
	IEnumerator ShakeHead()
	{
		float shakePower = 1.5f;
		while (true) 
		{
			_prizeMachine.transform.position+= new Vector3(shakePower, 0, 0);
			yield return null;
			_prizeMachine.transform.position+= new Vector3(shakePower, 0, 0);
			yield return null;
			_prizeMachine.transform.position-= new Vector3(shakePower, 0, 0);
			yield return null;
			_prizeMachine.transform.position-= new Vector3(shakePower, 0, 0);
			yield return null;
		}
	}

    /// <summary>
    /// Locks the back and shop buttons and hides the roll highlight during a roll. The roll button
    /// itself stays clickable so a press can skip animation stages.
    /// </summary>
    void SetButtonsInteractable(bool isInteractable)
    {
        backButtonUI.interactable = isInteractable;
        IAPButtonUI.interactable = isInteractable;
        _rollButton.transform.FindChild("hilight").gameObject.SetActive(isInteractable);
    }

	public void OnRollButtonClick()
	{
        
        // A press during a roll skips ahead instead of rolling again. `StopAllCoroutines` also
        // ends `ShakeHead`, so the machine is snapped back to `_origin`. Presses in the popup
        // stage fall through and do nothing.
        if (_isRunning == true)
        {
            if(_state == MachineState.RollAnimation)
            {
                StopAllCoroutines();
                _prizeMachine.transform.position = _origin;              
                StartCoroutine(TransitionBoxAnimation());
            }
            else if (_state == MachineState.ExplosionAnimation)
            {
                StopAllCoroutines();
                StartCoroutine(PrizePopupAnimation());
            }


        }else
        {
			GameManager gameManager = GameManager.Instance;

			// Not enough coins: a popup opens whose second button hides it and goes to the IAP
			// shop.
			if (gameManager.PlayerData.coins < GlobalConstants.PRIZE_MACHINE_COST)
            {
				_audioMan.FXPlayOneShot("Can't afford button release", true);
				
				Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.NoCoins);
				
				string messageOne = string.Empty;
				Popup.BtnDelegate closeButton = new Popup.BtnDelegate(() =>
				{
					popup.Hide();
				});
				Popup.BtnDelegate retryButton = new Popup.BtnDelegate(() =>
				{
					popup.Hide();
					IapButtonOnClick();
				});
				
				string messageTwo = LocalizationManager.Instance.GetString("not_enough_coins");
				
				popup.Init(string.Empty, messageTwo, string.Empty, string.Empty, string.Empty, null, default(Vector2), closeButton, retryButton, -1);
                MenuHandlerScript.ShowPopup(popup, true);
            }
            else
            {
                _isRunning = true;
                SetButtonsInteractable(false);
                // `HandlePrize` runs before the animation because `SwapSprite` and the rarity
                // branches in later coroutines read `_prize`.
                HandlePrize();
				_rollMachineAnimation = StartCoroutine(RollingAnimation());
            }
        }
	}

	/// <summary>
	/// First stage of the chain. It makes 10 impulse kicks 0.1 s apart while the machine jitters,
	/// then drops the prize box and the optional cow, and hands off to `TransitionBoxAnimation`.
	/// </summary>
	IEnumerator RollingAnimation()
	{
		_state = MachineState.RollAnimation;

		//setup shaking
		int shakes = 10;
		float maxDistance = 40f;
		float power =  444f;
        _audioMan.FXPlayOneShot("Loot machine heavy", 0.7f, 1.0f, 1.0f, true);

        // Saved so the jitter's leftover offset can be undone once `ShakeHead` is stopped.
        Vector3 tempPos = _prizeMachine.transform.position;
		_machineShakeAnimation = StartCoroutine(ShakeHead());
		int layerToShake = 0;

		while (shakes > 0)
		{
			Vector3 center = _prizeMachine.transform.position;
			center.y -=40;
			// Each kick is centered 40 units below the machine and at a random x offset of
			// −125..+124.
			center.x += -125+UnityEngine.Random.Range(0,250);

			shakes--;
			// Flips between 1 and 0, so the kicks alternate between layers 22 and 23, starting
			// with 22.
			layerToShake = 1-layerToShake;

			Collider2D[] colliders = Physics2D.OverlapCircleAll(center, maxDistance);
		
			foreach (Collider2D coll in colliders)
			{
				Rigidbody2D r = coll.gameObject.GetComponent<Rigidbody2D>();

				if (r!= null && coll.gameObject.layer == (23-layerToShake))
				{
					// Direction from the body toward the center, negated and scaled by mass, so
					// each body is pushed away from the kick point at the same speed regardless of
					// mass.
					var force = (Vector2)(center-coll.transform.position);
					force.Normalize();
					r.AddForce(force * -r.mass * power , ForceMode2D.Impulse);
				}
			}

			yield return new WaitForSeconds(0.1f);
		}

		StopCoroutine (_machineShakeAnimation);
		_prizeMachine.transform.position = tempPos;
		_audioMan.FXPlayOneShot("Loot falls to slot", 0.85f  , 1.0f, 1.0f, true);

        yield return new WaitForSeconds(0.5f);

		//dropping it
		_physicBox = Instantiate( prizeBox, _dropPoint.position, Quaternion.identity) as GameObject;
		_physicBox.transform.SetParent (_prizeMachine.transform);

        // Gives the dropped box the sprite for the prize's rarity and type.
        _physicBox = SwapSprite(_physicBox);

		Rigidbody2D boxR = _physicBox.GetComponent<Rigidbody2D>();
		boxR.AddForce(new Vector2(UnityEngine.Random.Range(-2000f,2000f),-12000f) * boxR.mass);
		boxR.AddTorque(UnityEngine.Random.Range(-8000f,8000f) * boxR.mass);

		//rumbling levels up and down
		float shakePower = 1.5f;
		
		// Vertical rumble: two frames down and two up, for a net zero.
		_prizeMachine.transform.position-= new Vector3(0, shakePower, 0);
			yield return null;
		_prizeMachine.transform.position-= new Vector3(0, shakePower, 0);
			yield return null;
		_prizeMachine.transform.position+= new Vector3(0, shakePower, 0);
			yield return null;
		_prizeMachine.transform.position+= new Vector3(0, shakePower, 0);
			yield return null;
        
			//coming out position
		yield return new WaitForSeconds( 0.4f );

		if (UnityEngine.Random.Range(0,100) <cowChange)
		{
			GameObject cow = Instantiate( prizeCow, _dropPoint.position + new Vector3(0,16,0), Quaternion.identity) as GameObject;
			cow.transform.SetParent (_prizeMachine.transform);
			Rigidbody2D cowR = cow.transform.GetChild(0).GetComponent<Rigidbody2D>();
			cowR.AddForce(new Vector2(UnityEngine.Random.Range(-6000f,6000f),-6000f) * cowR.mass);
			cowR.AddTorque(UnityEngine.Random.Range(-5000f,5000f) * cowR.mass);
			_audioMan.FXPlayOneShot("cow1", 0.7f  , 1.0f, 1.0f, true);
		}

        yield return new WaitForSeconds(0.4f);
        _audioMan.FXPlayOneShot("Lootbox flies to screen", 0.7f, 1.0f, 1.0f, true);

		StartCoroutine(TransitionBoxAnimation());
	}

    public IEnumerator TransitionBoxAnimation()
    {
        // Runs only from `RollAnimation`, so a skip press and the natural end of
        // `RollingAnimation` can't both start it.
        if (_state != MachineState.RollAnimation)
            yield break;

        _state = MachineState.ExplosionAnimation;

        Vector3 pos;
        // A press before the box spawned leaves `_physicBox` null, or holding a box destroyed on
        // an earlier roll, which Unity also treats as null. In that case the gift starts at the
        // drop point.
        if (_physicBox != null)
        {
            pos = _physicBox.transform.position;
            Destroy(_physicBox);
        }
            else
        {
            pos = _dropPoint.position;
        }

        _transitionBox = Instantiate(animatedGift, pos, Quaternion.identity) as GameObject;

        giftMovementAnimation gift = _transitionBox.GetComponent<giftMovementAnimation>();

        _transitionBox = SwapSprite(_transitionBox);

        // Flies the gift to `_origin`, then plays the charge for the prize's rarity. A rarity
        // outside the three cases plays no charge.
        yield return StartCoroutine(gift.GetTransitionAnimation(_origin));

        switch (_prize.rarity)
        {
            case Rarity.Common:
            {
					_audioMan.FXPlayOneShot("Common Loot prepares to open", true);
                yield return StartCoroutine(gift.GetCommonChargeAnimation());
            }break;
            case Rarity.Rare:
            {
					_audioMan.FXPlayOneShot("Rare Lootbox prepares to open", true);
                yield return StartCoroutine(gift.GetRareChargeAnimation());
            }break;
            case Rarity.Legendary:
            {
					_audioMan.FXPlayOneShot("Legendary loot prepares to open", true);
                yield return StartCoroutine(gift.GetLegendaryChargeAnimation());
            }break;

        }

        StartCoroutine(PrizePopupAnimation());
        yield break;
    }

    public IEnumerator PrizePopupAnimation()
    {
        // Runs only from `ExplosionAnimation`. This keeps the skip press and the natural end of
        // `TransitionBoxAnimation` from both opening the popup.
        if(_state != MachineState.ExplosionAnimation)
            yield break;
        _state = MachineState.PopUpAnimation;
        // With no gift present, as when `showPopup` runs, the blast is skipped and the popup opens
        // directly.
        if (_transitionBox != null)
        {
            giftMovementAnimation gift = _transitionBox.GetComponent<giftMovementAnimation>();

            switch (_prize.rarity)
            {
                case Rarity.Common:
                    {
						_audioMan.FXPlayOneShot("Common Lootbox Blast", 1.5f, 1.0f, 0.0f, true);
                        yield return StartCoroutine(gift.GetCommonAnimation());
                    }
                    break;
                case Rarity.Rare:
                    {
						_audioMan.FXPlayOneShot("Rare Lootbox Blast", 2.0f, 1.0f, 0.0f, true);
                        yield return StartCoroutine(gift.GetRareAnimation());
                    }
                    break;
                case Rarity.Legendary:
                    {
						_audioMan.FXPlayOneShot("Legendary loot blast v1", 2.0f, 1.0f, 0.0f, true);
						
                        yield return StartCoroutine(gift.GetLegendaryAnimation());
                    }
                    break;

            }
            Destroy(_transitionBox);
        }
		
        //determined dublicate
        if(_isDuplicate)
        {
			_audioMan.FXPlayOneShot("Car Is dublicate", true);
        }
        else
        {
            _audioMan.FXPlayOneShot("New Item", true);
        }
        yield return StartCoroutine(popupFadeScreen.GetFadeInAnimation());
        
        // Counters are refreshed only once the screen has faded in, so the new coin and bolt
        // values change behind the fade.
        _prizeMachine.GetComponent<CounterUpdater>().UpdateCounters();

        _popup = Instantiate(popupContent, transform.position, Quaternion.identity) as GameObject;
        // Assigning `parent` keeps the world transform, so the local scale is reset to 1 under
        // this menu.
        _popup.transform.parent = gameObject.transform;
        _popup.transform.localScale = Vector3.one;
        

        Transform[] children = _popup.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            if (child.name == "InvisibleButton")
            {
                child.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { hidePrizePopup(); });
            }
            // Bolt particle rate grows with rarity: 50 for common, 100 for rare, 250 for
            // legendary, and 50 for anything else.
            if(child.name == "BoltParticles")
            {
                float rarityTemp = 50f;
                if( _prize.rarity == Rarity.Common)
                {
                    rarityTemp = 50f;
                }else if(_prize.rarity == Rarity.Rare)
                {
                    rarityTemp = 100f;
                }
                else if(_prize.rarity == Rarity.Legendary)
                {
                    rarityTemp = 250f;
                }
                var ps = child.gameObject.GetComponent<ParticleSystem>();
                var rate = ps.emission.rate;
                var emission = ps.emission;
                rate.curveScalar = rarityTemp;
                emission.rate = rate;
            }
        }

        _popup.GetComponent<PrizeMachineFillData>().fillInfo(_prize, _isDuplicate);
        _popup.GetComponent<CoroutineController>().RunAnimations("appear", false);
		yield return new WaitForSeconds( 0.2f );

        // Duplicate reveal: the popup and the bolt indicator animate. The destroy sound follows at
        // 1.7 s and the bolt sound at 2.9 s, unless `hidePrizePopup` stops them first.
        if (_isDuplicate)
        {
            _popup.GetComponent<CoroutineController>().RunAnimations("duplicate", false);
            BoltsController.RunAnimations("show", false);
            yield return new WaitForSeconds(1.7f);
            _audioMan.FXPlayOneShot("Dublicate car gets destroyed", true);

            yield return new WaitForSeconds(1.2f);
            _audioMan.FXPlayOneShot("Boltrain", true);
        }
    }

    /// <summary>
    /// Dismisses the reveal, only in the popup stage, and ends the roll. Coroutines are stopped
    /// before the fade-out starts, so pending duplicate sounds are cut and the fade itself keeps
    /// running.
    /// </summary>
    public void hidePrizePopup()
    {
        if (_state != MachineState.PopUpAnimation)
            return;

        StopAllCoroutines();

        StartCoroutine(popupFadeScreen.GetFadeOutAnimation());
        _popup.GetComponent<CoroutineController>().RunAnimations("hide", true);
        BoltsIndicator.SetActive(false);
        SetButtonsInteractable(true);
        _isRunning = false;
        _state = MachineState.NotRunning;

    }

    /// <summary>
    /// Sets the sprite from rarity and item type on the same object it returns. Any other
    /// combination leaves the sprite unchanged.
    /// </summary>
    GameObject SwapSprite(GameObject gift)
    {
        //determine temp animated box sprite
        if (_prize.rarity == Rarity.Common)
        {
            if (_prize.itemType == ItemType.Car)
            {
                gift.GetComponent<SpriteRenderer>().sprite = commonCarSprite;
            }
            if (_prize.itemType == ItemType.Helmet)
            {
                gift.GetComponent<SpriteRenderer>().sprite = commonHelmetSprite;
            }
            if (_prize.itemType == ItemType.Level)
            {
                gift.GetComponent<SpriteRenderer>().sprite = commonLevelSprite;
            }
        }

        if (_prize.rarity == Rarity.Rare)
        {
            if (_prize.itemType == ItemType.Car)
            {
                gift.GetComponent<SpriteRenderer>().sprite = rareCarSprite;
            }
            if (_prize.itemType == ItemType.Helmet)
            {
                gift.GetComponent<SpriteRenderer>().sprite = rareHelmetSprite;
            }
            if (_prize.itemType == ItemType.Level)
            {
                gift.GetComponent<SpriteRenderer>().sprite = rareLevelSprite;
            }
        }

        if (_prize.rarity == Rarity.Legendary)
        {
            if (_prize.itemType == ItemType.Car)
            {
                gift.GetComponent<SpriteRenderer>().sprite = legendaryCarSprite;
            }
            if (_prize.itemType == ItemType.Helmet)
            {
                gift.GetComponent<SpriteRenderer>().sprite = legendaryHelmetSprite;
            }
            if (_prize.itemType == ItemType.Level)
            {
                gift.GetComponent<SpriteRenderer>().sprite = legendaryLevelSprite;
            }
        }

        return gift;
    }

    #region debug stuff
    /// <summary>
    /// Starts the popup directly. The stage guard lets it proceed only when `_state` is
    /// `ExplosionAnimation`.
    /// </summary>
    public void showPopup()
    {
       _popUpAnimation = StartCoroutine(PrizePopupAnimation()) ;
    }
	/// <summary>
	/// Debug-only roll with a forced common prize. It still charges coins and saves like a real
	/// roll. The rare, legendary and duplicate variants below differ only in the `HandlePrize`
	/// arguments.
	/// </summary>
	public void GiveCommonReward()
	{
		if (_isRunning)
      return;
    if (Debug.isDebugBuild == false)
      return;
		_state = MachineState.RollAnimation;
		HandlePrize(false, Rarity.Common);
		_isRunning = true;
		SetButtonsInteractable(false);
		StartCoroutine(RollingAnimation());
	}

	public void GiveRareReward()
	{
        if (_isRunning)
            return;
        if (Debug.isDebugBuild == false)
            return;
        _state = MachineState.RollAnimation;
        HandlePrize(false, Rarity.Rare);
		_isRunning = true;
		SetButtonsInteractable(false);
        StartCoroutine(RollingAnimation());
	}

	public void GiveLegendaryReward()
	{
        if (_isRunning)
            return;
        if (Debug.isDebugBuild == false)
            return;
        _state = MachineState.RollAnimation;
        HandlePrize(false, Rarity.Legendary);
		_isRunning = true;
        SetButtonsInteractable(false);
        StartCoroutine(RollingAnimation());
    }

	public void GiveDuplicateReward()
	{
        if (_isRunning)
            return;
        if (Debug.isDebugBuild == false)
            return;
        _state = MachineState.RollAnimation;
        // Forces duplicate mode, which still falls back to a normal roll when the player owns no
        // machine items.
        HandlePrize(true, Rarity.None);
		_isRunning = true;
        SetButtonsInteractable(false);
        StartCoroutine(RollingAnimation());
    }

	public void HideDebugButtons()
	{
		DebugMenu.SetActive(false);
	}

    #endregion

    /// <summary>
    /// Splits the eligible items into three rarity pools. A rarity's chance is its pool size times
    /// its weight (15, 10 or 5), out of the sum over all three; items of any other rarity are not
    /// pooled.
    /// </summary>
    private class weighting
    {
        public List<ContentInfo> commonEntries = new List<ContentInfo>();
        public List<ContentInfo> rareEntries = new List<ContentInfo>();
        public List<ContentInfo> legendaryEntries = new List<ContentInfo>();

        public int commonTotal = 0;
        public int rareTotal = 0;
        public int legendaryTotal = 0;

        float commonWeight = 15;
        float rareWeight = 10;
        float legendaryWeight = 5;

        public void addToRarityGroup(ContentInfo item)
        {
            if (item.rarity == Rarity.Common)
            {
                commonTotal++;
                commonEntries.Add(item);
            }
            if (item.rarity == Rarity.Rare)
            {
                rareTotal++;
                rareEntries.Add(item);
            }
            if (item.rarity == Rarity.Legendary)
            {
                legendaryTotal++;
                legendaryEntries.Add(item);
            }
        }

        /// <summary>
        /// Returns the rarity's share as a percentage. For example, with 4 common, 2 rare and 2
        /// legendary items, the weights are 60, 20 and 10 out of 90, giving 66.7, 22.2 and 11.1.
        /// </summary>
        public float getWeightedChange(Rarity rarity)
        {
            float currentWeight = 0;

            switch (rarity)
            {
                case Rarity.Common: currentWeight = commonTotal * commonWeight; break;
                case Rarity.Rare: currentWeight = rareTotal * rareWeight; break;
                case Rarity.Legendary: currentWeight = legendaryTotal * legendaryWeight; break;
            }
                float totalWeight = ( commonTotal * commonWeight) + 
                                 ( rareTotal * rareWeight) + 
                                 ( legendaryTotal * legendaryWeight);

            return ((currentWeight / totalWeight) * 100);
        }

        /// <summary>
        /// Maps one draw in [0, 100) onto consecutive bands. With the example above, below 66.7 is
        /// common, below 88.9 is rare, and the rest is legendary.
        /// </summary>
        public Rarity getWeightedRarity()
        {
            float value = UnityEngine.Random.Range(0f, 100f);
        
            if(value < getWeightedChange(Rarity.Common))
            {
                return Rarity.Common;
            }
            else if (value >= getWeightedChange(Rarity.Common) &&
                     value < getWeightedChange(Rarity.Common)+getWeightedChange(Rarity.Rare))
            {
                return Rarity.Rare;
            }
            else
            {
                return Rarity.Legendary;
            }
        }

        /// <summary>
        /// A forced rarity skips the weighted roll. An empty rare or legendary pool falls back to
        /// the common pool, and legendary never falls back to rare.
        /// </summary>
        public ContentInfo getWeightedRandomItem(Rarity triggedRarity = Rarity.None)
        {
            Rarity rarity;

            if(triggedRarity == Rarity.None)
            {
                 rarity = getWeightedRarity();
            }
            else
            {
                rarity = triggedRarity;
            }
            
            if(rarity == Rarity.Legendary && legendaryEntries.Count >0)
            {
                int ID = UnityEngine.Random.Range(0, legendaryEntries.Count);
                return legendaryEntries[ID];
            }
            else if (rarity == Rarity.Rare && rareEntries.Count >0)
            {
                int ID = UnityEngine.Random.Range(0, rareEntries.Count);
                return rareEntries[ID];
            }else
            {
                int ID = UnityEngine.Random.Range(0, commonEntries.Count);
                return commonEntries[ID];
            }


        }

    }

}
