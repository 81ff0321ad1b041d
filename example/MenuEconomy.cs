using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The economy's screens of the menu canvas: the prize machine with its machine, camera, prize
/// box, gift and win popup; the garage with its pages of items, tabs and info dialog; the shop
/// with its card prefabs.
/// </summary>
public static partial class MenuScene
{
	static partial void BuildEconomyScreens(Transform canvas, MenuHandler handler)
	{
		// Prefab assets of these screens: active templates under a holder that is never active, so
		// their clones start active and the templates never run.
		GameObject holder = Ui.Obj("EconomyPrefabs", null);
		holder.SetActive(false);

		handler.PrizeMachineObj = BuildPrizeMachine(canvas, holder.transform);
		handler.inventoryObj = BuildInventory(canvas, holder.transform);
		handler.iapShopMenuObj = BuildShop(canvas, holder.transform);
	}

	static GameObject BuildPrizeMachine(Transform canvas, Transform prefabs)
	{
		// The machine stands in the world at x 1000, framed by its own camera, which waits above
		// the level until the screen shows it.
		GameObject cameraObj = Ui.Obj("PrizeMachineCamera", null);
		cameraObj.transform.position = new Vector3(1000f, 0f, -10f);
		cameraObj.AddComponent<Camera>();
		cameraObj.AddComponent<CameraResizer>();
		cameraObj.AddComponent<CameraMover>();

		PrizeMachineMenu menu = Ui.Screen<PrizeMachineMenu>("PrizeMachineMenu", canvas);
		Transform t = menu.transform;
		Label("Title", t, "prize_machine");
		menu.backButtonUI = NavButton("Back", t, Utils.Menus.Null, true).GetComponent<Button>();
		menu.IAPButtonUI = Ui.Button<SoundButton>("Shop", t, menu, "IapButtonOnClick");

		// The debug rewards' panel, which a release player hides.
		menu.DebugMenu = Ui.Rect("DebugMenu", t);

		// Bolts won from a duplicate show beside the popup.
		GameObject boltsPanel = Ui.Rect("BoltsPanel", t);
		menu.BoltsController = boltsPanel.AddComponent<CoroutineController>();
		menu.BoltsIndicator = Ui.Rect("BoltsIndicator", boltsPanel.transform);
		Ui.Image("BoltIcon", menu.BoltsIndicator.transform).sprite = Resources.Load<Sprite>("Sprites/bolts");
		DataLabel("Bolts", menu.BoltsIndicator.transform, "Bolts");
		menu.BoltsController.animations = new CoroutineController.CoroutineGroup[]
		{
			Group("show", ScaleIn(menu.BoltsIndicator, false))
		};
		menu.BoltsIndicator.SetActive(false);

		menu.popupFadeScreen = Fade("PopupFade", t);
		menu.prizeMachinePrefab = MachinePrefab(prefabs);
		menu.prizeBox = BoxPrefab("PrizeBox", prefabs);
		menu.animatedGift = GiftPrefab(prefabs);
		menu.prizeCow = CowPrefab(prefabs);
		menu.popupContent = PrizePopupPrefab(prefabs);

		menu.commonCarSprite = Resources.Load<Sprite>("Sprites/prize_box_common_car");
		menu.rareCarSprite = Resources.Load<Sprite>("Sprites/prize_box_rare_car");
		menu.legendaryCarSprite = Resources.Load<Sprite>("Sprites/prize_box_legendary_car");
		menu.commonHelmetSprite = Resources.Load<Sprite>("Sprites/prize_box_common_helmet");
		menu.rareHelmetSprite = Resources.Load<Sprite>("Sprites/prize_box_rare_helmet");
		menu.legendaryHelmetSprite = Resources.Load<Sprite>("Sprites/prize_box_legendary_helmet");
		menu.commonLevelSprite = Resources.Load<Sprite>("Sprites/prize_box_common_arena");
		menu.rareLevelSprite = Resources.Load<Sprite>("Sprites/prize_box_rare_arena");
		menu.legendaryLevelSprite = Resources.Load<Sprite>("Sprites/prize_box_legendary_arena");
		return menu.gameObject;
	}

	// The machine: where the prize drops, the roll button with its highlight, and the counts of
	// the items owned on its world-space canvas.
	static GameObject MachinePrefab(Transform prefabs)
	{
		GameObject machine = Ui.Obj("PrizeMachine", prefabs);
		Ui.Obj("SpawnPoint", machine.transform).transform.localPosition = new Vector3(0f, 60f, 0f);
		GameObject canvasObj = Ui.Rect("Canvas", machine.transform);
		canvasObj.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		Transform c = canvasObj.transform;

		GameObject roll = Ui.Image("RollButton", c).gameObject;
		roll.AddComponent<SoundButton>();
		Ui.Image("hilight", roll.transform);
		Ui.Text("Cost", roll.transform, Utils.GlobalConstants.PRIZE_MACHINE_COST.ToString());

		CounterUpdater counter = machine.AddComponent<CounterUpdater>();
		counter.carsTotalText = Ui.Text("CarsTotal", c);
		counter.helmetsTotalText = Ui.Text("HelmetsTotal", c);
		counter.helmetsTotalText2 = Ui.Text("HelmetsTotalShadow", c);
		counter.levelsTotalText = Ui.Text("ArenasTotal", c);
		return machine;
	}

	static GameObject BoxPrefab(string name, Transform prefabs)
	{
		GameObject box = Ui.Obj(name, prefabs);
		box.AddComponent<SpriteRenderer>();
		box.AddComponent<Rigidbody2D>();
		return box;
	}

	// The box that flies to the screen, charges and bursts by rarity.
	static GameObject GiftPrefab(Transform prefabs)
	{
		GameObject gift = Ui.Obj("Gift", prefabs);
		gift.AddComponent<SpriteRenderer>();
		giftMovementAnimation animation = gift.AddComponent<giftMovementAnimation>();
		animation.movement = Linear(0f, 1f);
		animation.scaling = Linear(0f, 1f);
		animation.additionalXMovement = new AnimationCurve();
		animation.additionalYMovement = new AnimationCurve();

		GameObject effect = Effect("GiftEffect", prefabs, 1f);
		animation.giftSpawnSmoke = effect;
		animation.giftSmokeCommon = effect;
		animation.giftSmokeRare = effect;
		animation.giftSmokeLegendary = effect;
		animation.giftMetalPieces = effect;
		animation.giftShardsCommon = effect;
		animation.giftShardsRare = effect;
		animation.giftShardsLegendary = effect;
		animation.giftImplosion = effect;
		animation.giftSmokeFlow = effect;
		animation.giftBackgroundSmoke = effect;
		animation.giftExplosionLegendary = effect;
		animation.giftGlow = effect;
		animation.giftParticleTrails = effect;
		animation.giftParticleTrailsRare = effect;
		animation.giftParticleTrailsLegendary = effect;
		animation.mineExplosion = effect;
		return gift;
	}

	// A burst of particles that removes itself when it has played.
	static GameObject Effect(string name, Transform prefabs, float seconds)
	{
		GameObject effect = Ui.Obj(name, prefabs);
		effect.AddComponent<ParticleSystem>();
		RemoveAfter(effect, seconds);
		return effect;
	}

	static void RemoveAfter(GameObject go, float seconds)
	{
		CoroutineAnimation life = go.AddComponent<CoroutineAnimation>();
		life.easingtime = seconds;
		life.runAtStart = true;
		life.destroyWhenFinished = true;
	}

	// Now and then a cow falls into the machine with the prize.
	static GameObject CowPrefab(Transform prefabs)
	{
		GameObject cow = Ui.Obj("Cow", prefabs);
		RemoveAfter(cow, 3f);
		GameObject body = BoxPrefab("Body", cow.transform);
		body.GetComponent<Rigidbody2D>().mass = 2f;
		return cow;
	}

	// The prize shown over the machine: the item, its name, rarity and frame, and either the new
	// item line or the bolts of a duplicate. A click anywhere closes it.
	static GameObject PrizePopupPrefab(Transform prefabs)
	{
		GameObject popup = Ui.Rect("PrizePopup", prefabs);
		popup.AddComponent<CanvasGroup>();
		Transform t = popup.transform;
		Ui.Image("InvisibleButton", t).gameObject.AddComponent<Button>();
		Ui.Rect("BoltParticles", t).AddComponent<ParticleSystem>();

		PrizeMachineFillData fill = popup.AddComponent<PrizeMachineFillData>();
		fill.rarityFrame = RarityFrame("Frame", t);
		fill.itemImage = Ui.Image("Item", t);
		fill.itemName = Ui.Text("ItemName", t);
		fill.rarityLabel = Ui.Text("Rarity", t);
		fill.resultLabel = Ui.Text("Result", t);
		fill.newItemObj = Label("NewItem", t, "you_got").gameObject;
		fill.duplicateObj = Label("Duplicate", t, "duplicate").gameObject;

		CoroutineAnimation appear = ScaleIn(popup, false);
		CoroutineAnimation duplicate = ScaleIn(fill.duplicateObj, false);
		CoroutineAnimation hide = ScaleIn(popup, true);
		CoroutineController controller = popup.AddComponent<CoroutineController>();
		controller.animations = new CoroutineController.CoroutineGroup[]
		{
			Group("appear", appear),
			Group("duplicate", duplicate),
			Group("hide", hide)
		};
		return popup;
	}

	static GameObject BuildInventory(Transform canvas, Transform prefabs)
	{
		MenuScreenBase menu = Ui.Screen<MenuScreenBase>("InventoryMenu", canvas);
		Transform t = menu.transform;
		Label("Title", t, "garage");
		GameObject bolts = Ui.Rect("BoltsCount", t);
		Ui.Image("BoltIcon", bolts.transform).sprite = Resources.Load<Sprite>("Sprites/bolts");
		DataLabel("Bolts", bolts.transform, "Bolts");

		GameObject scroll = Ui.Rect("Scroll", t);
		scroll.AddComponent<ScrollRect>();
		InventoryScrollView view = scroll.AddComponent<InventoryScrollView>();
		view.content = Ui.Rect("Content", scroll.transform).GetComponent<RectTransform>();
		view.pagePrefab = InventoryPagePrefab(prefabs);

		// One tab per section of the pages, in their order: cars, helmets, arenas.
		GameObject tabs = Ui.Rect("Tabs", t);
		tabs.AddComponent<RadioButtonController>();
		string[] sections = { "Cars", "Helmets", "Arenas" };
		foreach (string section in sections)
		{
			InventoryRadioButton tab = Ui.Rect(section, tabs.transform).AddComponent<InventoryRadioButton>();
			tab.scrollView = view;
			tab.toggledIcon = Resources.Load<Sprite>("Sprites/tab_" + section.ToLower() + "_on");
			tab.untoggledIcon = Resources.Load<Sprite>("Sprites/tab_" + section.ToLower() + "_off");
			Label("Label", tab.transform, section.ToLower());
		}

		view.DialogManager = InfoDialog(t);
		NavButton("Back", t, Utils.Menus.Null, true);
		return menu.gameObject;
	}

	// A page of eight slots; each shows an item's thumb in its rarity frame and a button with its
	// name when owned, else its bolt price.
	static GameObject InventoryPagePrefab(Transform prefabs)
	{
		GameObject page = Ui.Rect("InventoryPage", prefabs);
		page.AddComponent<InventoryPage>();
		Sprite bolt = Resources.Load<Sprite>("Sprites/bolts");
		Rarity[] rarities = { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.Achievement, Rarity.IAP };
		SlotButtonSet[] has = new SlotButtonSet[rarities.Length];
		SlotButtonSet[] hasNot = new SlotButtonSet[rarities.Length];
		for (int i = 0; i < rarities.Length; i++)
		{
			string key = rarities[i].ToString().ToLower();
			has[i] = SlotSet(rarities[i], null, "slot_button_owned");
			bool crafted = rarities[i] != Rarity.Achievement && rarities[i] != Rarity.IAP;
			hasNot[i] = SlotSet(rarities[i], crafted ? bolt : null, "slot_button_" + key);
		}
		for (int i = 1; i <= 8; i++)
		{
			GameObject slotObj = Ui.Rect("Slot" + i, page.transform);
			InventoryPageSlot slot = slotObj.AddComponent<InventoryPageSlot>();
			Image background = Ui.Image("Background", slotObj.transform);
			SlotBackground slotBackground = background.gameObject.AddComponent<SlotBackground>();
			slotBackground.activeBackground = Resources.Load<Sprite>("Sprites/slot_background");
			slotBackground.inactiveBackground = Resources.Load<Sprite>("Sprites/slot_background_empty");
			slot.slotBackground = background;
			slot.thumbBehavior = Ui.Rect("Thumb", slotObj.transform).AddComponent<SlotThumbBehavior>();
			RarityFrame("Frame", slotObj.transform);

			GameObject buttonObj = Ui.Image("Button", slotObj.transform).gameObject;
			SlotButtonBehaviour button = buttonObj.AddComponent<SlotButtonBehaviour>();
			button._button = buttonObj.AddComponent<SoundButton>();
			button._buttonImage = buttonObj.GetComponent<Image>();
			button._iconImage = Ui.Image("Icon", buttonObj.transform);
			button._contentText = Ui.Text("Text", buttonObj.transform);
			button._contentTextLayout = button._contentText.gameObject.AddComponent<LayoutElement>();
			button.defaultContentTextWidth = 80f;
			button.hasEntries = has;
			button.hasNotEntries = hasNot;
		}
		return page;
	}

	static SlotButtonSet SlotSet(Rarity rarity, Sprite icon, string button)
	{
		SlotButtonSet set = new SlotButtonSet();
		set.rarity = rarity;
		set.iconSprite = icon;
		set.buttonUpSprite = Resources.Load<Sprite>("Sprites/" + button + "_up");
		set.buttonDownSprite = Resources.Load<Sprite>("Sprites/" + button + "_down");
		set.disabledSprite = Resources.Load<Sprite>("Sprites/" + button + "_disabled");
		return set;
	}

	// The item's info: rarity, thumb, name, how to get it, and the buttons to craft it with bolts,
	// close, or confirm after crafting; over a fade of the garage.
	static InventoryDialogManager InfoDialog(Transform screen)
	{
		GameObject managerObj = Ui.Rect("InfoDialog", screen);
		InventoryDialogManager manager = managerObj.AddComponent<InventoryDialogManager>();
		Fade("Fade", managerObj.transform);

		GameObject dialogObj = Ui.Image("Dialog", managerObj.transform).gameObject;
		dialogObj.AddComponent<ScaleAnimationEffect>();
		InventoryDialog dialog = dialogObj.AddComponent<InventoryDialog>();
		Transform t = dialogObj.transform;
		dialog.scaleEasingCurve = Linear(0f, 1f);
		dialog.scaleEasingSpeed = 4f;
		dialog.rarityLabel = Ui.Text("Rarity", t);
		dialog.rarityLabel.gameObject.AddComponent<Outline>();
		Image thumb = Ui.Image("Thumb", t);
		Ui.Image("ThumbFade", thumb.transform);
		dialog.itemThumb = thumb.gameObject.AddComponent<ThumbBehaviour>();
		dialog.itemThumb.scaleCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.3f), new Keyframe(1f, 1f));
		dialog.itemThumb.fadeCurve = Linear(1f, 0f);
		dialog.itemThumb.animationSpeed = 2f;
		dialog.itemRarityFrame = RarityFrame("Frame", t);
		dialog.itemName = Ui.Text("Name", t);
		dialog.descriptionText = Ui.Text("Description", t);
		dialog.statsText = Ui.Text("Stats", t);
		dialog.statsText.gameObject.AddComponent<Outline>();
		dialog.closeButton = Plain("Close", t, null, null);

		dialog.purchaseButton = Ui.Image("Craft", t).gameObject.AddComponent<SoundButton>();
		dialog.purchaseButton.gameObject.AddComponent<ScaleAnimationEffect>();
		Ui.Text("Price", dialog.purchaseButton.transform);
		Ui.Image("BoltIcon", dialog.purchaseButton.transform).sprite = Resources.Load<Sprite>("Sprites/bolts");
		ButtonState state = dialog.purchaseButton.gameObject.AddComponent<ButtonState>();
		Inspector(state, "_buttonStateSets", new ButtonStateSet[]
		{
			StateSet(ButtonStateID.Available, Color.white, "button_craft"),
			StateSet(ButtonStateID.NotAvailable, new Color(0.5f, 0.5f, 0.5f, 1f), "button_craft_disabled")
		});

		dialog.confirmButton = Ui.Button<SoundButton>("Confirm", t, null, null);
		dialog.confirmButton.gameObject.AddComponent<ScaleAnimationEffect>();
		return manager;
	}

	static ButtonStateSet StateSet(ButtonStateID id, Color textColor, string sprite)
	{
		ButtonStateSet set = new ButtonStateSet();
		set.buttonStateID = id;
		set.textColor = textColor;
		set.idleSprite = Resources.Load<Sprite>("Sprites/" + sprite);
		return set;
	}

	static GameObject BuildShop(Transform canvas, Transform prefabs)
	{
		IAPShopMenu menu = Ui.Screen<IAPShopMenu>("IAPShopMenu", canvas);
		Transform t = menu.transform;
		Label("Title", t, "shop");
		GameObject scroll = Ui.Rect("Scroll", t);
		scroll.AddComponent<ScrollRect>();
		GameObject content = Ui.Rect("Content", scroll.transform);
		HorizontalLayoutGroup layout = content.AddComponent<HorizontalLayoutGroup>();
		layout.padding.left = 10;
		layout.padding.right = 10;
		layout.spacing = 5f;
		menu.scrollViewContent = content.GetComponent<RectTransform>();
		menu.IapCardPrefab = IapCardPrefab("IapCard", prefabs, false);
		menu.IapCardPrefabChristmas = IapCardPrefab("IapCardChristmas", prefabs, true);
		menu.IapCardPrefabGrandPrix = IapCardPrefab("IapCardGrandPrix", prefabs, true);

		Button offerWall = Ui.Button<SoundButton>("OfferWall", t, menu, "OnButtonClick", 11);
		offerWall.GetComponentInChildren<Text>(true).gameObject.AddComponent<LocalizedLabel>().localizationKey = "free_coins";
		NavButton("Back", t, Utils.Menus.Null, true);
		return menu.gameObject;
	}

	// A card of the shop: its picture, the coins it gives (or its name), and the button with its
	// price; a sale card also shows the coins of the sale with the usual amount struck through.
	static GameObject IapCardPrefab(string name, Transform prefabs, bool sale)
	{
		GameObject cardObj = Ui.Rect(name, prefabs);
		cardObj.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 195f);
		IAPCard card = cardObj.AddComponent<IAPCard>();
		Transform t = cardObj.transform;
		card.image = Ui.Image("Picture", t);
		card.textWithCoinIcon = Ui.Text("Coins", t);
		card.coinImage = Ui.Image("CoinIcon", t).gameObject;
		card.textWithoutCoinIcon = Ui.Text("Description", t);
		card.buyButton = Ui.Image("Buy", t).gameObject.AddComponent<SoundButton>();
		card.buttonText = Ui.Text("Price", card.buyButton.transform);
		if (sale)
		{
			card.specialCoinAmount = Ui.Text("SaleCoins", t);
			card.strikeTrought = Ui.Image("Strike", card.textWithCoinIcon.transform);
		}
		return cardObj;
	}

	// A 0-to-1 scale (or 1-to-0, hiding) of the object, for the CoroutineControllers; a hiding one
	// removes the object at its end.
	static CoroutineAnimation ScaleIn(GameObject target, bool hide)
	{
		CoroutineAnimation animation = target.AddComponent<CoroutineAnimation>();
		animation.easingtime = 0.3f;
		animation.useScaleCurve = true;
		animation.scaleCurve = hide ? Linear(1f, 0f) : Linear(0f, 1f);
		animation.destroyWhenFinished = hide;
		return animation;
	}

	static CoroutineController.CoroutineGroup Group(string name, params CoroutineAnimation[] elements)
	{
		CoroutineController.CoroutineGroup group = new CoroutineController.CoroutineGroup();
		group.name = name;
		group.animatedElements = elements;
		group.Delays = new float[elements.Length];
		return group;
	}

	static AnimationCurve Linear(float from, float to)
	{
		return new AnimationCurve(new Keyframe(0f, from, to - from, to - from), new Keyframe(1f, to, to - from, to - from));
	}

	// A darkening layer behind a dialog, hidden until it fades in.
	static FadeScreen Fade(string name, Transform parent)
	{
		Image image = Ui.Image(name, parent);
		image.color = new Color(0f, 0f, 0f, 0f);
		FadeScreen fade = image.gameObject.AddComponent<FadeScreen>();
		fade.fadeEasingCurve = Linear(0f, 0.7f);
		fade.fadeEasingSpeed = 4f;
		image.gameObject.SetActive(false);
		return fade;
	}

	static RarityFrameBehaviour RarityFrame(string name, Transform parent)
	{
		RarityFrameBehaviour frame = Ui.Image(name, parent).gameObject.AddComponent<RarityFrameBehaviour>();
		Rarity[] rarities = { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.Achievement, Rarity.IAP };
		RarityFrameEntry[] entries = new RarityFrameEntry[rarities.Length];
		for (int i = 0; i < rarities.Length; i++)
		{
			entries[i] = new RarityFrameEntry();
			entries[i].rarity = rarities[i];
			entries[i].rarityFrame = Resources.Load<Sprite>("Sprites/frame_" + rarities[i].ToString().ToLower());
		}
		Inspector(frame, "frameEntries", entries);
		return frame;
	}

	// A text that follows one of the player's counts (its data type by name: Coins, Bolts, ...).
	static Text DataLabel(string name, Transform parent, string dataType)
	{
		Text text = Ui.Text(name, parent);
		Inspector(text.gameObject.AddComponent<PlayerDataLabel>(), "_dataType", dataType);
		return text;
	}

	// A private serialized field, set as the inspector sets it; an enum by its name.
	static void Inspector(Object target, string field, object value)
	{
		FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (value is string && info.FieldType.IsEnum)
		{
			value = System.Enum.Parse(info.FieldType, (string)value);
		}
		info.SetValue(target, value);
	}
}
