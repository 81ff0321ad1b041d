using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An entry of a ScrollViewBehavior list. A tap on it is handed to the list, which scrolls the
/// entry to the middle and selects it.
/// </summary>
public class ScrollViewItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private ScrollViewBehavior _scrollView;

	protected ScrollViewBehavior ScrollView
	{
		get
		{
			if (_scrollView == null)
			{
				_scrollView = GetComponentInParent<ScrollViewBehavior>();
			}
			return _scrollView;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (ScrollView != null)
		{
			ScrollView.ItemPointerDown(this);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (ScrollView != null)
		{
			ScrollView.ItemPointerUp(this);
		}
	}
}
