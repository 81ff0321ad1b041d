using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game mode choice between the main menu and car selection, for one player (ModeSelection) and
/// for two (ModeSelection2P); the main menu has already set which players the AI drives. Classic
/// and king of the hill go on to car selection, football starts its match; the stadium button goes
/// to the stadiums.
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

	// The car selection takes only classic and king of the hill: football starts at once with the
	// cars last picked, a football arena and football helmets, as a football retry picks them.
	public void OnClickFootball()
	{
		_gman.selectedGameMode = Utils.GameMode.Football;
		GameManager.MatchSettings settings = _gman.matchSettings;
		settings.gameMode = Utils.GameMode.Football;
		settings.level = Random.Range(86, 91);
		settings.p1Helmet = Random.Range(940, 966);
		settings.p2Helmet = Random.Range(940, 966);
		settings.demoMode = false;
		_gman.currentMission = null;
		SceneManager.LoadScene("Game");
		_gman.activeScene = Utils.Scenes.Main;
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
