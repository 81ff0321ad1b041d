using UnityEngine;

/// <summary>
/// Game mode choice between the main menu and car selection, for one player (ModeSelection) and
/// for two (ModeSelection2P); the main menu has already set which players the AI drives. The
/// mode buttons set the mode and go to car selection; the stadium button goes to the stadiums.
/// </summary>
public class ModeSelectionMenu : MenuScreenBase
{
	public void OnClickClassic()
	{
		SelectMode(Utils.GameMode.Classic);
	}

	public void OnClickKingOfTheHill()
	{
		SelectMode(Utils.GameMode.Koth);
	}

	public void OnClickFootball()
	{
		SelectMode(Utils.GameMode.Football);
	}

	public void OnClickStadiums()
	{
		TransitionToNextScreen(Utils.Menus.MissionMenu);
	}

	private void SelectMode(Utils.GameMode gameMode)
	{
		_gman.selectedGameMode = gameMode;
		TransitionToNextScreen(Utils.Menus.CarSelection);
	}
}
