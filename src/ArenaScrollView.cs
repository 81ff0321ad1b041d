using UnityEngine;
using Utils;

/// <summary>
/// The arena list of the car selection: a random pick first, then every arena that can be
/// unlocked (only those allowed in king of the hill for that mode), the locked ones darkened. The
/// selected arena goes into the match settings as the level; 0 is the random pick.
/// </summary>
[RequireComponent(typeof(ScrollViewBehavior))]
public class ArenaScrollView : MonoBehaviour
{
	// Entry prefab, with a CarSelectionScrollViewItem.
	public GameObject itemPrefab;
	public Sprite randomItemSprite;

	public bool UnlockedItemSelected { get; private set; }

	private bool _kothModeLevels;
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
	/// Whether the list holds only the arenas allowed in king of the hill; it applies from the next
	/// Refresh.
	/// </summary>
	public void SetKothModeLevels(bool kothModeLevels)
	{
		_kothModeLevels = kothModeLevels;
	}

	/// <summary>
	/// Fills the list again and selects the level in the match settings, or the random pick when
	/// that level is not in the list or is locked.
	/// </summary>
	public void Refresh()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		ResourceManager resourceManager = gman.resourceManager;

		ScrollView.ClearItems();

		CarSelectionScrollViewItem randomItem = AddItem();
		randomItem.objectId = 0;
		randomItem.gameObject.name = "Random";
		randomItem.CreateScrollViewItem(SingletonBase<LocalizationManager>.Instance.GetString("random"), new Sprite[] { randomItemSprite }, false, false, false, ItemType.Level, true);

		int selectedId = gman.matchSettings.level;
		int selectedIndex = 0;

		foreach (ContentInfo info in resourceManager.GetOpenContentItems(ItemType.Level))
		{
			if (_kothModeLevels && !info.allowedInKothMode)
			{
				continue;
			}

			bool locked = !gman.PlayerData.openLevelIds.Contains(info.id);
			bool hasButton = locked && info.unlockedBy == UnlockedBy.Achievement;

			CarSelectionScrollViewItem item = AddItem();
			item.objectId = info.id;
			item.gameObject.name = "Level" + info.id;
			item.CreateScrollViewItem(info.LocalizedName, new Sprite[] { resourceManager.GetItemThumb(ItemType.Level, info.id) }, hasButton, locked && !hasButton, locked, ItemType.Level, true);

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

		if (UnlockedItemSelected && writeSettings)
		{
			SingletonBase<GameManager>.Instance.matchSettings.level = selected.objectId;
		}
	}
}
