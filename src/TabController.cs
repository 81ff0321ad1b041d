using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct TabEntry
{
	public TabButton tabButton;
	public TabView tabView;

	public TabEntry (TabView tabView,TabButton tabButton)
	{
		this.tabButton = tabButton;
		this.tabView = tabView;
	}
}

/// <summary>
/// Pairs child tab views with buttons by name and keeps exactly one tab shown.
/// </summary>
public class TabController : MonoBehaviour
{
	// Tabs using their ID as a key
	private Dictionary <int,TabEntry> _tabs;
	// Active tab key
	private int _activeTab;

	public int defaultTab = 1;

	#region MonoBehaviour functions

	void Awake ()
	{
		_tabs = new Dictionary<int, TabEntry> ();
	}

	// Use this for initialization
	void Start ()
	{
		TabView[] viewArray = GetComponentsInChildren<TabView> ();
		TabButton[] buttonArray = GetComponentsInChildren<TabButton> ();

		Debug.Log ("Tab count " + viewArray.Length);
		Debug.Log ("tab buttons count " + buttonArray.Length);


		// defaultTab is 1-based and clamped to the view count, while tab keys are 0-based view
		// indices.
		defaultTab = Mathf.Clamp (defaultTab, 1, viewArray.Length);
		_activeTab = defaultTab - 1;



		for (int i = 0; i < viewArray.Length; i++) {
			
			TabView tabView = viewArray [i];

			//fetch tab name
			string tabName = tabView.name.Replace ("TabView", string.Empty);
			// Views match buttons when names are equal after removing "TabView" and "TabButton",
			// e.g. "ShopTabView" and "ShopTabButton".
			bool tabSuccesfull = false;


			//try to find same named  button for the corresponding tab
			for (int n = 0; n < buttonArray.Length; n++) {
				TabButton tabButton = buttonArray [n];
				string buttonName = buttonArray [n].name.Replace ("TabButton", string.Empty);

				

				//if they match, set references to a struct
				if (tabName.Equals (buttonName)) {
					
					TabEntry tabEntry = new TabEntry (tabView,tabButton);

					//initialize tab and button
					tabView.InitTabView (i);
					tabButton.InitTabButton (i);

					//add to tab dictionary
					_tabs.Add (i, tabEntry);
					tabSuccesfull = true;

					//hide tab views un-necessary , to be shown ones set on default tab
					if (i + 1 != defaultTab) {
						tabView.SetTabViewActive (false);
						tabButton.ToggleTabButton (false);
					}
				}

			}
			if (tabSuccesfull == false) {
				Debug.LogError ("ERROR! Tab view for " + tabName + " coudn't be created! Check tab view controller has both tab button and tab view with a same name!");
			}

		}

	}
	#endregion

	public void ChangeTab (int tabKey)
	{
		if (_tabs.ContainsKey (tabKey)) {
			//disable the currently active tab
			TabEntry oldTabEntry = _tabs [_activeTab];
			oldTabEntry.tabView.SetTabViewActive (false);
			oldTabEntry.tabButton.ToggleTabButton (false);

			//set new tab
			_activeTab = tabKey;

			TabEntry newTabEntry = _tabs [_activeTab];
			newTabEntry.tabView.SetTabViewActive (true);
			newTabEntry.tabButton.ToggleTabButton (true);

		} else {
			Debug.LogError ("ERROR! tab or tab button not found!");
		}
	}



}
