using UnityEngine;
using Utils;

/// <summary>
/// The car list of one side of the car selection: a random pick first, then every car that can be
/// unlocked, the locked ones darkened. The selected car goes into the match settings (p1Car for the
/// blue side, p2Car for the red one); 0 is the random pick.
/// </summary>
[RequireComponent(typeof(ScrollViewBehavior))]
public class CarScrollView : MonoBehaviour
{
	// 1 for the blue side (player 1), 2 for the red side (player 2).
	public int player = 1;
	// Entry prefab, with a CarSelectionScrollViewItem.
	public GameObject itemPrefab;
	public Sprite randomItemSprite;

	public bool UnlockedItemSelected { get; private set; }

	private ScrollViewBehavior _scrollView;

	private ScrollViewBehavior ScrollView
	{
		get
		{
			if (_scrollView == null)
			{
				_scrollView = GetComponent<ScrollViewBehavior>();
			}
			return _scrollView;
		}
	}

	private void OnEnable()
	{
		ScrollView.SelectionChanged += OnSelectionChanged;
	}

	private void OnDisable()
	{
		ScrollView.SelectionChanged -= OnSelectionChanged;
	}

	/// <summary>
	/// Fills the list again and selects the car in the match settings, or the random pick when that
	/// car is not in the list or is locked.
	/// </summary>
	public void Refresh()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		ResourceManager resourceManager = gman.resourceManager;
		bool isBlue = player != 2;

		ScrollView.ClearItems();

		CarSelectionScrollViewItem randomItem = AddItem();
		randomItem.objectId = 0;
		randomItem.gameObject.name = "Random";
		randomItem.CreateScrollViewItem(SingletonBase<LocalizationManager>.Instance.GetString("random"), new Sprite[] { randomItemSprite }, false, false, false, ItemType.Car, isBlue);

		int selectedId = isBlue ? gman.matchSettings.p1Car : gman.matchSettings.p2Car;
		int selectedIndex = 0;

		foreach (ContentInfo info in resourceManager.GetOpenContentItems(ItemType.Car))
		{
			bool locked = !gman.PlayerData.openCarIds.Contains(info.id);
			bool hasButton = locked && info.unlockedBy == UnlockedBy.Achievement;

			CarSelectionScrollViewItem item = AddItem();
			item.objectId = info.id;
			item.gameObject.name = "Car" + info.id;
			item.CreateScrollViewItem(info.LocalizedName, new Sprite[] { resourceManager.GetItemThumb(ItemType.Car, info.id) }, hasButton, locked && !hasButton, locked, ItemType.Car, isBlue);

			if (info.id == selectedId && !locked)
			{
				selectedIndex = ScrollView.Items.Count - 1;
			}
		}

		ScrollView.Select(selectedIndex, true);
		UpdateSelection(gameObject.activeInHierarchy);
	}

	private CarSelectionScrollViewItem AddItem()
	{
		return ScrollView.AddItem(itemPrefab).GetComponent<CarSelectionScrollViewItem>();
	}

	private void OnSelectionChanged(ScrollViewBehavior scrollView, ScrollViewItem item)
	{
		UpdateSelection(true);
	}

	private void UpdateSelection(bool writeSettings)
	{
		CarSelectionScrollViewItem selected = ScrollView.SelectedItem as CarSelectionScrollViewItem;
		UnlockedItemSelected = selected != null && !selected.isLocked;

		if (!UnlockedItemSelected || !writeSettings)
		{
			return;
		}

		GameManager gman = SingletonBase<GameManager>.Instance;
		if (player != 2)
		{
			gman.matchSettings.p1Car = selected.objectId;
		}
		else
		{
			gman.matchSettings.p2Car = selected.objectId;
		}
	}
}
