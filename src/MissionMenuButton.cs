/*
 * Mission screen button: back clears the selected mission pool before returning, and any other
 * button goes to its target menu.
 */
using UnityEngine;

public class MissionMenuButton : MenuButton
{
	public override void Transition()
	{
		if (isBackButton)
		{
			SingletonBase<GameManager>.Instance.CurrentMissionPool = null;
			parentScreen.TransitionToPreviousScreen();
		}
		else
		{
			parentScreen.TransitionToNextScreen(targetMenu);
		}
	}
}
