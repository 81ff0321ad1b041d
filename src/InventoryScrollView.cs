using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The garage's horizontal list of pages: the cars, then the helmets, then the arenas that can be
/// unlocked, each section starting on a new page of the page prefab. ScrollTo slides the content to
/// the first page of a section (0 cars, 1 helmets, 2 arenas). The slots are refreshed each time the
/// screen shows, and the active slot after a purchase in the info dialog.
/// </summary>
public class InventoryScrollView : MonoBehaviour
{
	public GameObject pagePrefab;
	public RectTransform content;
	public float pageWidth = 800f;
	public float scrollSpeed = 8f;

	public InventoryDialogManager DialogManager;

	/// <summary>
	/// The slot clicked last; the info dialog acts on its item.
	/// </summary>
	public InventoryPageSlot ActiveSlot;

	private static readonly Utils.ItemType[] Sections = { Utils.ItemType.Car, Utils.ItemType.Helmet, Utils.ItemType.Level };

	private List<InventoryPage> _pages;
	private int[] _sectionFirstPage;
	private float _targetPosition;
	private bool _scrolling;

	void Start()
	{
		if (DialogManager == null)
		{
			DialogManager = GetComponentInChildren<InventoryDialogManager>(true);
		}
		if (DialogManager == null)
		{
			DialogManager = FindObjectOfType<InventoryDialogManager>();
		}
		if (DialogManager != null)
		{
			DialogManager.OnPurchase += OnItemPurchased;
		}
		BuildPages();
	}

	void OnEnable()
	{
		// Items may have been won or crafted elsewhere since the pages were built.
		RefreshSlots();
	}

	void OnDestroy()
	{
		if (DialogManager != null)
		{
			DialogManager.OnPurchase -= OnItemPurchased;
		}
	}

	void Update()
	{
		if (!_scrolling)
		{
			return;
		}
		Vector2 position = content.anchoredPosition;
		// Eases toward the target: each second closes most of the remaining distance.
		float x = Mathf.Lerp(position.x, _targetPosition, Time.deltaTime * scrollSpeed);
		if (Mathf.Abs(x - _targetPosition) < 0.5f)
		{
			x = _targetPosition;
			_scrolling = false;
		}
		content.anchoredPosition = new Vector2(x, position.y);
	}

	public void ScrollTo(int section)
	{
		if (_sectionFirstPage == null)
		{
			BuildPages();
		}
		section = Mathf.Clamp(section, 0, Sections.Length - 1);
		_targetPosition = -_sectionFirstPage[section] * pageWidth;
		_scrolling = true;
	}

	private void BuildPages()
	{
		if (_pages != null)
		{
			return;
		}
		_pages = new List<InventoryPage>();
		_sectionFirstPage = new int[Sections.Length];
		if (content == null)
		{
			content = GetComponent<RectTransform>();
		}

		int slotsPerPage = pagePrefab.GetComponentsInChildren<InventoryPageSlot>(true).Length;
		if (slotsPerPage < 1)
		{
			Debug.LogError("The inventory page prefab has no InventoryPageSlot");
			return;
		}

		ResourceManager resourceManager = SingletonBase<GameManager>.Instance.resourceManager;
		for (int s = 0; s < Sections.Length; s++)
		{
			_sectionFirstPage[s] = _pages.Count;
			ContentInfo[] items = resourceManager.GetOpenContentItems(Sections[s]);
			for (int first = 0; first < items.Length; first += slotsPerPage)
			{
				List<ContentInfo> pageItems = new List<ContentInfo>();
				for (int i = first; i < items.Length && i < first + slotsPerPage; i++)
				{
					pageItems.Add(items[i]);
				}
				AddPage(pageItems);
			}
		}
	}

	private void AddPage(List<ContentInfo> infos)
	{
		GameObject pageObj = Instantiate(pagePrefab);
		pageObj.name = "Page" + _pages.Count;
		pageObj.transform.SetParent(content, false);
		RectTransform rect = pageObj.GetComponent<RectTransform>();
		if (rect != null)
		{
			rect.anchoredPosition = new Vector2(_pages.Count * pageWidth, rect.anchoredPosition.y);
		}
		InventoryPage page = pageObj.GetComponent<InventoryPage>();
		page.InitInventoryPage(infos);
		_pages.Add(page);
	}

	private void RefreshSlots()
	{
		if (_pages == null)
		{
			return;
		}
		foreach (InventoryPage page in _pages)
		{
			foreach (InventoryPageSlot slot in page.GetComponentsInChildren<InventoryPageSlot>(true))
			{
				slot.Refresh();
			}
		}
	}

	private void OnItemPurchased()
	{
		if (ActiveSlot != null)
		{
			ActiveSlot.Refresh();
		}
	}
}
