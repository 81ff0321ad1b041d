using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The stadiums (mission pools) of the player data in a ring that turns to the selected one. Each
/// pool gets the prefab named by its scrollViewItemPrefabName as a child of this object. The
/// buttons of the MissionPoolMenu above follow the selected pool.
/// </summary>
public class MissionPoolRingView : MonoBehaviour
{
	public float itemSpacing = 520f;
	public float sideItemScale = 0.75f;
	public float moveSpeed = 8f;

	private List<GameObject> _items = new List<GameObject>();
	private List<Serializer.MissionPool> _pools = new List<Serializer.MissionPool>();
	private int _currentItem;
	//ring place shown now; runs past the ends and is wrapped when the items are placed
	private float _position;
	private float _targetPosition;
	private bool _built;

	public int CurrentItem
	{
		get
		{
			return _currentItem;
		}
	}

	public Serializer.MissionPool CurrentPool
	{
		get
		{
			if (!_built)
			{
				Build();
			}

			if (_pools.Count == 0)
			{
				return null;
			}

			return _pools[_currentItem];
		}
	}

	void OnEnable()
	{
		if (_built)
		{
			RefreshItems();
		}
	}

	void Start()
	{
		if (!_built)
		{
			Build();
		}
	}

	void Update()
	{
		if (Mathf.Abs(_position - _targetPosition) > 0.001f)
		{
			_position = Mathf.Lerp(_position, _targetPosition, Mathf.Clamp01(moveSpeed * Time.deltaTime));

			if (Mathf.Abs(_position - _targetPosition) <= 0.001f)
			{
				_position = _targetPosition;
			}

			PlaceItems();
		}
	}

	public GameObject ObjectAtIndex(int index)
	{
		if (index < 0 || index >= _items.Count)
		{
			return null;
		}

		return _items[index];
	}

	/// <summary>
	/// An opened pool shows the play button; a locked one shows the unlock button, its key price and
	/// the locked info.
	/// </summary>
	public void RefreshButtons(Serializer.MissionPool pool)
	{
		MissionPoolMenu menu = GetComponentInParent<MissionPoolMenu>();
		if (menu == null || pool == null)
		{
			return;
		}

		bool open = pool.lockOpened;

		SetActive(menu.playButton, open);
		SetActive(menu.playButtonMiddle, open);
		SetActive(menu.unlockButton, !open);
		SetActive(menu.unlockButtonMiddle, !open);
		SetActive(menu.lockedInfo, !open);

		if (menu.unlockPriceLabel != null)
		{
			menu.unlockPriceLabel.text = pool.unlockPrice.ToString();
		}

		if (menu.unlockButtonPriceLabel != null)
		{
			menu.unlockButtonPriceLabel.text = pool.unlockPrice.ToString();
		}

		if (menu.keyText != null)
		{
			menu.keyText.text = SingletonBase<GameManager>.Instance.PlayerData.keys.ToString();
		}
	}

	public void MoveNext()
	{
		MoveToItem(_currentItem + 1);
	}

	public void MovePrevious()
	{
		MoveToItem(_currentItem - 1);
	}

	/// <summary>
	/// Indexes past either end go round the ring, and the ring turns the short way.
	/// </summary>
	public void MoveToItem(int index)
	{
		int count = _pools.Count;
		if (count == 0)
		{
			return;
		}

		int wrapped = ((index % count) + count) % count;

		float step = wrapped - _currentItem;
		if (step > count / 2f)
		{
			step -= count;
		}
		else if (step < -count / 2f)
		{
			step += count;
		}

		_targetPosition += step;
		SelectItem(wrapped);
	}

	private void SelectItem(int index)
	{
		_currentItem = index;
		RefreshButtons(_pools[index]);
	}

	private void Build()
	{
		_built = true;

		GameManager gman = SingletonBase<GameManager>.Instance;

		List<Serializer.MissionPool> pools = new List<Serializer.MissionPool>();
		foreach (Serializer.MissionPool pool in gman.PlayerData.missionPools)
		{
			pools.Add(pool);
		}
		pools.Sort((a, b) => ((int)a.id).CompareTo((int)b.id));

		foreach (Serializer.MissionPool pool in pools)
		{
			GameObject prefab = Resources.Load<GameObject>(pool.scrollViewItemPrefabName);
			if (prefab == null)
			{
				Debug.LogError("Mission pool item not found: " + pool.scrollViewItemPrefabName);
				continue;
			}

			int index = _items.Count;
			GameObject item = (GameObject)Instantiate(prefab, transform);
			item.name = "Pool" + pool.cardName;

			MissionPoolItem itemScript = item.GetComponent<MissionPoolItem>();
			if (itemScript != null)
			{
				itemScript.poolType = pool.id;
				itemScript.Refresh();
			}

			Button button = item.GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(() => MoveToItem(index));
			}

			_items.Add(item);
			_pools.Add(pool);
		}

		// The ring opens on the stadium the player is in, or the one of the last stadium mission
		// played (back from a match); otherwise on the first.
		bool hasStadium = false;
		Serializer.MissionPoolType stadium = Serializer.MissionPoolType.ClassicStadium;
		if (gman.CurrentMissionPool != null)
		{
			hasStadium = true;
			stadium = gman.CurrentMissionPool.id;
		}
		else if (gman.currentMission != null && gman.currentMission.id < 20000)
		{
			hasStadium = true;
			stadium = gman.currentMission.poolId;
		}

		int selected = 0;
		for (int i = 0; i < _pools.Count; i++)
		{
			if (hasStadium && _pools[i].id == stadium)
			{
				selected = i;
			}
		}

		_position = selected;
		_targetPosition = selected;

		if (_pools.Count > 0)
		{
			SelectItem(selected);
		}

		PlaceItems();
	}

	private void RefreshItems()
	{
		foreach (GameObject item in _items)
		{
			MissionPoolItem itemScript = item.GetComponent<MissionPoolItem>();
			if (itemScript != null)
			{
				itemScript.Refresh();
			}
		}

		if (_pools.Count > 0)
		{
			RefreshButtons(_pools[_currentItem]);
		}
	}

	private void PlaceItems()
	{
		int count = _items.Count;

		for (int i = 0; i < count; i++)
		{
			// Distance to the front of the ring, the short way round.
			float offset = i - _position;
			offset -= count * Mathf.Floor(offset / count + 0.5f);

			float scale = Mathf.Lerp(1f, sideItemScale, Mathf.Clamp01(Mathf.Abs(offset)));

			Transform item = _items[i].transform;
			item.localPosition = new Vector3(offset * itemSpacing, item.localPosition.y, item.localPosition.z);
			item.localScale = new Vector3(scale, scale, 1f);
		}
	}

	private static void SetActive(Component component, bool active)
	{
		if (component != null)
		{
			component.gameObject.SetActive(active);
		}
	}

	private static void SetActive(GameObject obj, bool active)
	{
		if (obj != null)
		{
			obj.SetActive(active);
		}
	}
}
