using UnityEngine;
using Utils;

/// <summary>
/// A list of the car selection: a random pick first, then every item of its type that can be
/// unlocked, the locked ones darkened. The selected item goes into the match settings; 0 is the
/// random pick. The car, helmet and arena lists say which items and which setting.
/// </summary>
[RequireComponent(typeof(ScrollViewBehavior))]
public abstract class ContentScrollView : MonoBehaviour
{
	// Entry prefab, with a CarSelectionScrollViewItem.
	public GameObject itemPrefab;
	public Sprite randomItemSprite;

	public bool UnlockedItemSelected { get; private set; }

	private ScrollViewBehavior _scrollView;

	protected abstract ItemType ContentType { get; }

	// The match setting this list chooses.
	protected abstract int SelectedId { get; set; }

	protected abstract bool Owned(int id);

	protected virtual bool IsBlue
	{
		get { return true; }
	}

	protected virtual bool Listed(ContentInfo info)
	{
		return true;
	}

	// A locked item won by an achievement keeps its info button, which tells how to get it.
	protected virtual bool HasInfoButton(ContentInfo info)
	{
		return info.unlockedBy == UnlockedBy.Achievement;
	}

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
	/// Fills the list again and selects the item in the match settings, or the random pick when that
	/// item is not in the list or is locked.
	/// </summary>
	public void Refresh()
	{
		ResourceManager resourceManager = SingletonBase<GameManager>.Instance.resourceManager;

		ScrollView.ClearItems();

		CarSelectionScrollViewItem randomItem = AddItem();
		randomItem.objectId = 0;
		randomItem.gameObject.name = "Random";
		randomItem.CreateScrollViewItem(SingletonBase<LocalizationManager>.Instance.GetString("random"), new Sprite[] { randomItemSprite }, false, false, false, ContentType, IsBlue);

		int selectedId = SelectedId;
		int selectedIndex = 0;

		foreach (ContentInfo info in resourceManager.GetOpenContentItems(ContentType))
		{
			if (!Listed(info))
			{
				continue;
			}

			bool locked = !Owned(info.id);
			bool hasButton = locked && HasInfoButton(info);

			CarSelectionScrollViewItem item = AddItem();
			item.objectId = info.id;
			item.gameObject.name = ContentType.ToString() + info.id;
			item.CreateScrollViewItem(info.LocalizedName, new Sprite[] { resourceManager.GetItemThumb(ContentType, info.id) }, hasButton, locked && !hasButton, locked, ContentType, IsBlue);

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
			SelectedId = selected.objectId;
		}
	}
}
