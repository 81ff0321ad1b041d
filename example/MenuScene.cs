using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Builds the "Menu" scene as Unity loads it: the managers that live for the whole run, the menu
/// canvas with its screens and popups, and the background match.
/// </summary>
public static partial class MenuScene
{
	public static void Build()
	{
		BuildManagers();
		BuildBackground();
		BuildCanvas();
	}

	// Each part of the scene is built by its own file: the background match, the canvas with the
	// menu handler, the screens and popups of each part of the game.
	static partial void BuildBackground();
	static partial void BuildCanvas();
	static partial void BuildCarSelection(Transform canvas, MenuHandler handler);
	static partial void BuildEconomyScreens(Transform canvas, MenuHandler handler);
	static partial void BuildMissionScreens(Transform canvas, MenuHandler handler);
	static partial void BuildMultiplayerScreens(Transform canvas, MenuHandler handler);

	static void BuildManagers()
	{
		AssetManager assets = Ui.Add<AssetManager>("AssetManager", null);
		assets.spriteReferences = Sprites.All();

		LocalizationManager localization = Ui.Add<LocalizationManager>("LocalizationManager", null);

		AudioManager audio = Ui.Add<AudioManager>("AudioManager", null);
		audio.audioMixer = new UnityEngine.Audio.AudioMixer();
		audio.basicMusicFile = "basic_menu_music";

		Ui.Add<InputManager>("InputManager", null);
		Ui.Add<AnalyticsController>("AnalyticsController", null);

		GameObject supersonic = Ui.Obj("SuperSonic", null);
		supersonic.tag = "Supersonic";
		supersonic.AddComponent<SupersonicEvents>();
		supersonic.AddComponent<SuperSonicHelper>();

		GameObject gameManager = Ui.Obj("GameManager", null);
		MyNetworkManager network = gameManager.AddComponent<MyNetworkManager>();
		network.lobbyPlayerPrefab = Resources.Load<UnityEngine.Networking.NetworkLobbyPlayer>("Network/LobbyPlayer");
		network.gamePlayerPrefab = Resources.Load<GameObject>("Network/NetworkPlayer");
		network.playScene = "Game";
		network.minPlayers = 2;
		network.maxPlayers = 2;
		GameManager gman = gameManager.AddComponent<GameManager>();
		gman.resourceManager = Resources.Load<ResourceManager>("ResourceManager");
		gman.matchSettings = new GameManager.MatchSettings();
		gman.suddenDeathTime = 30f;
		gman.defaultGameTheme = Utils.LevelTheme.Default;
		gman.timedThemes = new TimedThemeEntry[]
		{
			new TimedThemeEntry { week = 43, theme = Utils.LevelTheme.Halloween },
			new TimedThemeEntry { week = 44, theme = Utils.LevelTheme.Halloween },
			new TimedThemeEntry { week = 51, theme = Utils.LevelTheme.Winter },
			new TimedThemeEntry { week = 52, theme = Utils.LevelTheme.Winter }
		};

		Ui.Add<DebugToolsBehaviour>("DebugTools", null);
		Ui.Add<EventSystem>("EventSystem", null);
	}
}
