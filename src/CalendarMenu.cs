/*
 * Menu screen that adds nothing to the base entry and show behaviour.
 */
using UnityEngine;

public class CalendarMenu : MenuScreenBase	
{	
	public override void WillEnterMenu()
	{

	}

	public override void Show()
	{
		base.Show();
	}
}
