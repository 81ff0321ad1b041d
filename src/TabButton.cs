/*
 * Tab button that, once initialized with its index, forwards clicks to the nearest parent
 * TabController and dims or restores its graphics when toggled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButton : MonoBehaviour
{
	protected int _tabID;

	protected Image _buttonImage;

	// reference to other components like button texts
	protected Graphic[] _buttonElements;

	protected float _graphicDim = 0.6f;

	public virtual void InitTabButton (int tabID)
	{
		_tabID = tabID;

		_buttonImage = GetComponent<Image> ();
		_buttonElements = GetComponentsInChildren<Graphic> ();

		//set button on click
		var button = GetComponent<Button> ();
		button.onClick.AddListener (() => {
			OnTabButtonClick ();
		});
		
	}

	//called when the tab is clicked
	public void OnTabButtonClick ()
	{
		TabController tabController = GetComponentInParent<TabController> ();
		if (tabController != null) {
			tabController.ChangeTab (_tabID);
		}
	}

	public virtual void ToggleTabButton (bool isToggled)
	{

		if (_buttonElements != null) {

			// Index 0, this object's own Graphic when present, is skipped; off multiplies each
			// color by 0.6, so white becomes (0.6, 0.6, 0.6, 0.6), while on sets white.
			for (int i = 1; i < _buttonElements.Length; i++) {
				_buttonElements [i].color = isToggled ? new Color (1, 1, 1, 1) : _buttonElements [i].color * _graphicDim;
			}
		}

	}
}
