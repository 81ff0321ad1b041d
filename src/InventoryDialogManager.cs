/*
 * Shows and hides an inventory item dialog found among this object's children, optionally behind a
 * fade screen. Each animation runs as a coroutine, with started and completed events raised around
 * it. While an animation runs, _isAnimatingPopup blocks new show and hide requests. A purchase
 * request from the dialog is sent to analytics and then forwarded as OnPurchase.
 */
using System.Collections;
using UnityEngine;

public class InventoryDialogManager : MonoBehaviour
{
	public delegate void DoOnInventoryDialogManagerEvent();

	private bool _isAnimatingPopup;

	private FadeScreen _fadeScreen;

	private InventoryDialog _inventoryDialog;

	private ContentInfo _info;

	/// <summary>
	/// Setting it also pushes the value to the child dialog, so the dialog shows the new item at
	/// once.
	/// </summary>
	public ContentInfo ContentInfo
	{
		get
		{
			return _info;
		}
		set
		{
			_info = value;
			RefreshInventoryDialogsContentInfo();
		}
	}

	public event DoOnInventoryDialogManagerEvent OnShowInventoryDialogStartedEvent = delegate
	{
	};

	public event DoOnInventoryDialogManagerEvent OnHideInventoryDialogStartedEvent = delegate
	{
	};

	public event DoOnInventoryDialogManagerEvent OnShowInventoryDialogCompletedEvent = delegate
	{
	};

	public event DoOnInventoryDialogManagerEvent OnHideInventoryDialogCompletedEvent = delegate
	{
	};

	public event DoOnInventoryDialogManagerEvent OnPurchase = delegate
	{
	};

	/// <summary>
	/// Children are searched including inactive ones, so both components must exist under this
	/// object. Both start hidden, and the dialog's events are wired here.
	/// </summary>
	private void Start()
	{
		_fadeScreen = GetComponentInChildren<FadeScreen>(true);
		_fadeScreen.IsActive = false;
		_inventoryDialog = GetComponentInChildren<InventoryDialog>(true);
		_inventoryDialog.IsActive = false;
		SubscribeToInventoryDialogEvents(true);
	}

	private void OnDestroy()
	{
		if (_inventoryDialog != null)
		{
			SubscribeToInventoryDialogEvents(false);
		}
	}

	/// <summary>
	/// The content is replaced even while an animation is running, but a new show animation starts
	/// only when none is in progress.
	/// </summary>
	public void ShowContentItemInfoDialog(ContentInfo info, bool useBackgroundFade)
	{
		ContentInfo = info;
		if (!_isAnimatingPopup)
		{
			if (useBackgroundFade)
			{
				StartCoroutine(ShowDialogWithFadeRoutine());
			}
			else
			{
				StartCoroutine(ShowDialogRoutine());
			}
		}
	}

	/// <summary>
	/// Also ignored while the dialog itself is animating, so a hide cannot interrupt a scale-in.
	/// </summary>
	public void HideDialog()
	{
		if (!_isAnimatingPopup && !_inventoryDialog.IsAnimating)
		{
			StartCoroutine(HideDialogRoutine());
		}
	}

	/// <summary>
	/// Removing before adding keeps each handler attached at most once, however often this is
	/// called.
	/// </summary>
	private void SubscribeToInventoryDialogEvents(bool subscribe)
	{
		_inventoryDialog.OnInventoryDialogHideEvent -= HideDialog;
		_inventoryDialog.OnInventoryDialogPurchaseEvent -= PurchaseContentItemWithBolts;
		if (subscribe)
		{
			_inventoryDialog.OnInventoryDialogHideEvent += HideDialog;
			_inventoryDialog.OnInventoryDialogPurchaseEvent += PurchaseContentItemWithBolts;
		}
	}

	/// <summary>
	/// Reports the crafted item's rarity, type and bolt price through two analytics calls before
	/// notifying OnPurchase listeners.
	/// </summary>
	private void PurchaseContentItemWithBolts()
	{
		Debug.Log("Crafted " + ContentInfo.nameKey + ", Rarity " + ContentInfo.rarity.ToString() + ", Itemtype " + ContentInfo.itemType.ToString() + ", BoltPrice " + ContentInfo.GetBoltPrice());
		AnalyticsController.FlurryEvent("COLLECTION_CRAFTED_WITH_BOLTS", new System.Collections.Generic.Dictionary<string, string>
		{
			{
				"Rarity",
				ContentInfo.rarity.ToString()
			},
			{
				"ItemType",
				ContentInfo.itemType.ToString()
			},
			{
				"BoltPrice",
				ContentInfo.GetBoltPrice().ToString()
			}
		});
		AnalyticsController.GameAnalyticsDesignEvent(new string[4]
		{
			"Collection",
			"Crafted",
			ContentInfo.itemType.ToString(),
			ContentInfo.rarity.ToString()
		}, ContentInfo.GetBoltPrice());
		if (this.OnPurchase != null)
		{
			this.OnPurchase();
		}
	}

	private void RefreshInventoryDialogsContentInfo()
	{
		_inventoryDialog.ContentInfo = _info;
	}

	/// <summary>
	/// The fade finishes before the dialog scales in. The fade screen stays active afterwards,
	/// which is what HideDialogRoutine checks.
	/// </summary>
	private IEnumerator ShowDialogWithFadeRoutine()
	{
		if (this.OnShowInventoryDialogStartedEvent != null)
		{
			this.OnShowInventoryDialogStartedEvent();
		}
		_isAnimatingPopup = true;
		yield return StartCoroutine(_fadeScreen.GetFadeInAnimation());
		yield return StartCoroutine(_inventoryDialog.GetScaleInAnimation());
		_isAnimatingPopup = false;
		if (this.OnShowInventoryDialogCompletedEvent != null)
		{
			this.OnShowInventoryDialogCompletedEvent();
		}
	}

	private IEnumerator ShowDialogRoutine()
	{
		if (this.OnShowInventoryDialogStartedEvent != null)
		{
			this.OnShowInventoryDialogStartedEvent();
		}
		_isAnimatingPopup = true;
		yield return StartCoroutine(_inventoryDialog.GetScaleInAnimation());
		_isAnimatingPopup = false;
		if (this.OnShowInventoryDialogCompletedEvent != null)
		{
			this.OnShowInventoryDialogCompletedEvent();
		}
	}

	private IEnumerator HideDialogRoutine()
	{
		if (this.OnHideInventoryDialogStartedEvent != null)
		{
			this.OnHideInventoryDialogStartedEvent();
		}
		_isAnimatingPopup = true;
		// An active fade screen means the dialog was shown with a fade, so the fade runs out after
		// the dialog has scaled out.
		if (_fadeScreen.gameObject.activeInHierarchy)
		{
			yield return StartCoroutine(_inventoryDialog.GetScaleOutAnimation());
			yield return StartCoroutine(_fadeScreen.GetFadeOutAnimation());
		}
		else
		{
			yield return StartCoroutine(_inventoryDialog.GetScaleOutAnimation());
		}
		_isAnimatingPopup = false;
		if (this.OnHideInventoryDialogCompletedEvent != null)
		{
			this.OnHideInventoryDialogCompletedEvent();
		}
	}
}
