/*
 * Stores its tab index and shows or hides its whole GameObject.
 */
using UnityEngine;

public class TabView : MonoBehaviour
{
	int _tabID;

	public void InitTabView (int tabID)
	{

		_tabID = tabID;

	}

	public void SetTabViewActive (bool active)
	{
		gameObject.SetActive (active);
	}
}
