/*
 * Component for a menu button that forwards presses to the nearest IMenuScreen among its parents:
 * back buttons go to the previous screen, others to targetMenu.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {

	public bool isBackButton;
	public Utils.Menus targetMenu;
	
	protected IMenuScreen parentScreen;
	
	// Use this for initialization
	void Start () {
		parentScreen = GetComponentInParent<IMenuScreen>();
		if(parentScreen == null) {
			Debug.LogError("IMenuScreen was not found. One of the MenuButton parents needs to have an IMenuScreen component");
		}
	}
	
	virtual public void Transition() {
		if(isBackButton == true) {
            parentScreen.TransitionToPreviousScreen();
		} else {
            parentScreen.TransitionToNextScreen(targetMenu);
		}
	}
	
}
