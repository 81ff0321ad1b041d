using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// A horizontal list that scrolls one entry at a time. The selected entry glides to the middle of
/// the view. Entries are picked by tapping them, by the arrow keys while input control is on, or
/// through ScrollBy (the list's arrow buttons).
/// </summary>
public class ScrollViewBehavior : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public delegate void SelectionChangedEventHandler(ScrollViewBehavior scrollView, ScrollViewItem item);
	public event SelectionChangedEventHandler SelectionChanged;

	// Parent of the entries; it is moved to scroll them. The view's own transform when unset.
	public RectTransform content;
	// Distance between the middles of two entries.
	public float itemSpacing = 200f;
	// How fast the list glides to the selected entry (share of the distance per second).
	public float scrollSpeed = 10f;

	public bool touchEnabled = true;
	public bool inputControlEnabled;
	// When true a tap counts even if it did not begin on this list.
	public bool allowTouchFromAnywhere;

	private List<ScrollViewItem> _items = new List<ScrollViewItem>();
	private int _selectedIndex = -1;
	private float _position;
	private bool _touching;
	private ScrollViewItem _touchedItem;

	public ScrollViewItem SelectedItem
	{
		get { return _selectedIndex >= 0 && _selectedIndex < _items.Count ? _items[_selectedIndex] : null; }
	}

	public int SelectedIndex
	{
		get { return _selectedIndex; }
	}

	public List<ScrollViewItem> Items
	{
		get { return _items; }
	}

	private Transform Content
	{
		get { return content != null ? (Transform)content : transform; }
	}

	/// <summary>
	/// Creates an entry from the prefab at the end of the list and returns it. It is named after the
	/// prefab and its place in the list (Item0, Item1, ...).
	/// </summary>
	public ScrollViewItem AddItem(GameObject prefab)
	{
		GameObject itemObject = (GameObject)Instantiate(prefab, Content, false);
		itemObject.name = prefab.name + _items.Count;
		// The prefab may be a hidden template object of the scene.
		itemObject.SetActive(true);
		ScrollViewItem item = itemObject.GetComponent<ScrollViewItem>();
		if (item == null)
		{
			item = itemObject.AddComponent<ScrollViewItem>();
		}

		_items.Add(item);
		PlaceItem(item, _items.Count - 1);
		return item;
	}

	public void ClearItems()
	{
		CancelAllTouches();

		foreach (ScrollViewItem item in _items)
		{
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}

		_items.Clear();
		_selectedIndex = -1;
		_position = 0f;
	}

	/// <summary>
	/// Selects the entry at index (clamped to the list); immediately jumps there instead of gliding.
	/// </summary>
	public void Select(int index, bool immediately)
	{
		if (_items.Count == 0)
		{
			return;
		}

		index = Mathf.Clamp(index, 0, _items.Count - 1);
		bool changed = index != _selectedIndex;
		_selectedIndex = index;

		if (immediately)
		{
			_position = index;
			PlaceContent();
		}

		if (changed && SelectionChanged != null)
		{
			SelectionChanged(this, _items[index]);
		}
	}

	public void ScrollBy(int steps)
	{
		Select(_selectedIndex + steps, false);
	}

	/// <summary>
	/// Forgets any touch in progress, so its release selects nothing.
	/// </summary>
	public void CancelAllTouches()
	{
		_touching = false;
		_touchedItem = null;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (touchEnabled)
		{
			_touching = true;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		_touching = false;
	}

	public void ItemPointerDown(ScrollViewItem item)
	{
		if (!touchEnabled)
		{
			return;
		}

		_touching = true;
		_touchedItem = item;
	}

	/// <summary>
	/// A tap (press and release on the same entry) selects the entry.
	/// </summary>
	public void ItemPointerUp(ScrollViewItem item)
	{
		bool tapped = touchEnabled && ((_touching && _touchedItem == item) || allowTouchFromAnywhere);
		CancelAllTouches();

		if (!tapped)
		{
			return;
		}

		int index = _items.IndexOf(item);
		if (index >= 0)
		{
			Select(index, false);
		}
	}

	private void Update()
	{
		if (inputControlEnabled)
		{
			if (Input.GetKeyDown(KeyCode.LeftArrow))
			{
				ScrollBy(-1);
			}
			else if (Input.GetKeyDown(KeyCode.RightArrow))
			{
				ScrollBy(1);
			}
		}

		if (_selectedIndex < 0 || _position == _selectedIndex)
		{
			return;
		}

		float step = Mathf.Clamp01(scrollSpeed * Time.unscaledDeltaTime);
		_position += (_selectedIndex - _position) * step;
		if (Mathf.Abs(_selectedIndex - _position) < 0.01f)
		{
			_position = _selectedIndex;
		}

		PlaceContent();
	}

	private void PlaceItem(ScrollViewItem item, int index)
	{
		RectTransform rect = item.transform as RectTransform;
		if (rect != null)
		{
			rect.anchoredPosition = new Vector2(index * itemSpacing, 0f);
		}
		else
		{
			item.transform.localPosition = new Vector3(index * itemSpacing, 0f, 0f);
		}
	}

	private void PlaceContent()
	{
		RectTransform rect = Content as RectTransform;
		if (rect != null && content != null)
		{
			rect.anchoredPosition = new Vector2(-_position * itemSpacing, rect.anchoredPosition.y);
		}
	}
}
