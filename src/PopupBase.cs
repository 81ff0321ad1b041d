using UnityEngine;

/// <summary>
/// Base of every popup. The MenuHandler sets the sorting order and then activates it; a shown
/// popup that is deactivated, by Hide or otherwise, reports itself dismissed to the handler, which
/// destroys it and shows the next queued one.
/// </summary>
public class PopupBase : MonoBehaviour
{
	private MenuHandler _menuHandlerScript;
	private bool _shown;

	public MenuHandler MenuHandlerScript
	{
		get
		{
			// Popups are parented under the handler; an inactive popup is not found by the parent
			// lookup, so the handler is cached while it is active.
			if (_menuHandlerScript == null)
			{
				_menuHandlerScript = GetComponentInParent<MenuHandler>();
			}
			if (_menuHandlerScript == null)
			{
				_menuHandlerScript = FindObjectOfType<MenuHandler>();
			}
			return _menuHandlerScript;
		}
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
		if (_menuHandlerScript == null)
		{
			_menuHandlerScript = GetComponentInParent<MenuHandler>();
		}
	}

	protected virtual void OnDisable()
	{
		// Only a popup the handler has shown is reported, so deactivating a fresh instance before
		// it is shown dismisses nothing.
		if (_shown)
		{
			_shown = false;
			if (_menuHandlerScript != null)
			{
				_menuHandlerScript.PopupDismissed(this);
			}
		}
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Called by the MenuHandler right before it activates the popup.
	/// </summary>
	public virtual void SetSortingOrder(int sortingOrder)
	{
		_shown = true;
		_menuHandlerScript = MenuHandlerScript;
		Canvas canvas = GetComponent<Canvas>();
		if (canvas != null)
		{
			canvas.sortingOrder = sortingOrder;
		}
	}
}
