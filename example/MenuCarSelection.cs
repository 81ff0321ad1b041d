using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The car selection screen of the menu: the car and helmet lists of both players and the arena
/// list, each a ScrollViewBehavior whose entries ("Random", "Car1", "Helmet5", "Level7", ...) are
/// picked by a tap or by the list's arrow buttons; the swap button switches the two players'
/// lists between cars and helmets, and Play loads the match.
/// </summary>
public static partial class MenuScene
{
	static partial void BuildCarSelection(Transform canvas, MenuHandler handler)
	{
		CarSelectionMenu menu = Ui.Screen<CarSelectionMenu>("CarSelection", canvas);
		Transform screen = menu.transform;
		handler.carSelectionMenuObj = menu.gameObject;

		GameObject itemPrefab = ScrollItemPrefab(screen);
		menu.carSelectionScrollViewItemPrefab = itemPrefab;

		menu.scrollViewCarsBlue = ScrollList<CarScrollView>("CarsBlue", screen, itemPrefab).gameObject;
		menu.scrollViewCarsBlue.GetComponent<CarScrollView>().player = 1;
		menu.scrollViewCarsRed = ScrollList<CarScrollView>("CarsRed", screen, itemPrefab).gameObject;
		menu.scrollViewCarsRed.GetComponent<CarScrollView>().player = 2;
		menu.scrollViewHelmetsBlue = ScrollList<HelmetScrollView>("HelmetsBlue", screen, itemPrefab).gameObject;
		menu.scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().player = 1;
		menu.scrollViewHelmetsRed = ScrollList<HelmetScrollView>("HelmetsRed", screen, itemPrefab).gameObject;
		menu.scrollViewHelmetsRed.GetComponent<HelmetScrollView>().player = 2;
		menu.scrollViewArenas = ScrollList<ArenaScrollView>("Arenas", screen, itemPrefab).gameObject;

		// The buttons that focus a list with a game pad; every mode hides them.
		menu.enableBlueCarsScrollButton = Ui.Rect("EnableBlueCars", screen);
		menu.enableRedCarsScrollButton = Ui.Rect("EnableRedCars", screen);
		menu.enableBlueHelmetsScrollButton = Ui.Rect("EnableBlueHelmets", screen);
		menu.enableRedHelmetsScrollButton = Ui.Rect("EnableRedHelmets", screen);
		menu.enableArenasScrollButton = Ui.Rect("EnableArenas", screen);

		menu.helmetUpImage = Resources.Load<Sprite>("Sprites/button_helmet_up");
		menu.helmetDownImage = Resources.Load<Sprite>("Sprites/button_helmet_down");
		menu.carUpImage = Resources.Load<Sprite>("Sprites/button_car_up");
		menu.carDownImage = Resources.Load<Sprite>("Sprites/button_car_down");
		menu.chooseHelmetButton = Ui.Button<SoundButton>("SwapCarsHelmets", screen, menu, "SwapCarsToHelmets").gameObject;

		menu.startGameButton = Ui.Button<SoundButton>("Play", screen, menu, "OnClickPlay").gameObject;
		menu.firstSelectedButton = menu.startGameButton;
		Ui.Button<SoundButton>("Back", screen, menu, "TransitionToPreviousScreen");
	}

	// One list: its entries under "Content", and the arrow buttons that scroll it by one.
	static T ScrollList<T>(string name, Transform screen, GameObject itemPrefab) where T : ContentScrollView
	{
		GameObject list = Ui.Rect(name, screen);
		ScrollViewBehavior scrollView = list.AddComponent<ScrollViewBehavior>();
		scrollView.content = Ui.Rect("Content", list.transform).GetComponent<RectTransform>();
		Ui.Button<SoundButton>("Previous", list.transform, scrollView, "ScrollBy", -1);
		Ui.Button<SoundButton>("Next", list.transform, scrollView, "ScrollBy", 1);

		T view = list.AddComponent<T>();
		view.itemPrefab = itemPrefab;
		view.randomItemSprite = Resources.Load<Sprite>("Sprites/random_item");
		return view;
	}

	// An entry: the item's name, its thumbnail, the info button of items won by an achievement and
	// the question mark of items still to be found.
	static GameObject ScrollItemPrefab(Transform screen)
	{
		GameObject holder = Ui.Rect("Prefabs", screen);
		holder.SetActive(false);
		GameObject item = Ui.Prefab("Item", holder.transform);
		CarSelectionScrollViewItem entry = item.AddComponent<CarSelectionScrollViewItem>();
		entry.nameObj = Ui.Text("Name", item.transform).gameObject;
		entry.imageObj = Ui.Image("Image", item.transform).gameObject;
		entry.infobuttonObj = Ui.Button("Info", item.transform, null, null).gameObject;
		entry.questionMark = Ui.Image("QuestionMark", item.transform).gameObject;
		return item;
	}
}
