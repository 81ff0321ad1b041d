/*
 * Drives the Wi-Fi match end to end through the engine's Player commands. Menu clicks host a
 * lobby, a "join" command adds the second device, and RunUntil polls until the match scene exists
 * with both cars and time running. Every test reaches the lobby by clicking Multiplayer and
 * waiting 15 frames. HostMatch wraps that path for tests that only need a running match. The
 * assertions then read scene state, the Multiplayer components and HUD text to check input
 * routing, the per-round ready handshake, scoring, respawn and teardown.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityHost;
using Xunit;

/// <summary>
/// The Wi-Fi match: the lobby on the menu's GameManager, a second device joining, the host's rounds
/// with their ready handshake, the joined player's input and the end of the match.
/// </summary>
public class MultiplayerTests : EngineTest
{
	/// <summary>
	/// Frames run after each kill so that the next round is set up before the next touch.
	/// </summary>
	const int RoundFrames = 200;
	/// <summary>
	/// Frames run after each goal so that the kick-off reset finishes before the next goal touch.
	/// </summary>
	const int KickOffFrames = 200;

	[Fact]
	public void AWifiMatchFromTheMenuRunsTheJoinedPlayersCarToTheEndAndBackStopsTheHost()
	{
		StartGame();
		Player.Execute("click Multiplayer");
		// Fifteen frames let the car-selection screen open before its buttons are clicked.
		Player.RunFrames(15);
		// Blue car 7, red car 9 and arena 7 are chosen here, and each of them is asserted once the
		// match loads.
		Player.Execute("click Canvas/CarSelection/CarsBlue/Content/Car7");
		Player.Execute("click Canvas/CarSelection/CarsRed/Content/Car9");
		Player.Execute("click Canvas/CarSelection/Arenas/Content/Level7");
		Player.Execute("click Canvas/CarSelection/Lobby/HostNormal");
		Player.RunFrames(5);
		// the host waits in the lobby for the second device
		Assert.True(NetworkServer.active);
		// The match scene is only loaded once a second device has joined.
		Assert.Null(Object.FindObjectOfType<MultiplayerScene>());

		Player.Execute("join");
		MultiplayerScene scene = null;
		// Assigning inside the lambda keeps the last scene found for use after the loop, and
		// timeScale 1 means the first round has been unpaused.
		RunUntil(() => (scene = Object.FindObjectOfType<MultiplayerScene>()) != null && scene.cars.Count == 2 && Time.timeScale == 1f);
		// NetworkPlayer1 is the host's object and NetworkPlayer2 is the joined device's, and each
		// must drive the car of its side.
		Multiplayer host = Player.FindPath("NetworkPlayer1").GetComponent<Multiplayer>();
		Multiplayer remote = Player.FindPath("NetworkPlayer2").GetComponent<Multiplayer>();
		Assert.Equal(7, scene.mapScript.id);
		Assert.Equal(7, scene.cars[0].id);
		Assert.Same(host, scene.cars[0].Multiplayer);
		Assert.Equal(9, scene.cars[1].id);
		Assert.Same(remote, scene.cars[1].Multiplayer);

		// each device drives its own car forward with its own button
		Player.Execute("press Canvas/HudPanel/P1Controls/Forward");
		Player.Execute("joined press forward");
		Player.RunFrames(2);
		// The same forward button reads as -1 on the host's car and +1 on the joined car, so the
		// input's sign differs by side.
		Assert.Equal(-1f, host.input);
		Assert.Equal(-1f, scene.cars[0].Input);
		Assert.Equal(1f, scene.cars[1].Input);
		Player.Execute("release Canvas/HudPanel/P1Controls/Forward");
		Player.Execute("joined release forward");
		Player.RunFrames(2);
		// Releasing the joined device's button brings the red car's input back to 0 within two
		// frames.
		Assert.Equal(0f, scene.cars[1].Input);

		// Coins are read before the rounds so the match reward can be checked as a difference.
		int coins = GameManager.Instance.PlayerData.coins;
		for (int i = 0; i < 5; i++)
		{
			// Red's body touching blue's helmet kills the blue car, so each loop gives red one
			// round and five rounds end the match.
			Player.Execute("touch Car7(Clone)/Helmet Car9(Clone)/Body");
			Player.RunFrames(RoundFrames);
		}
		Assert.Equal("5", Object.FindObjectOfType<GameUI>().p2ScoreText.text);
		Assert.Equal("Red wins!", Text("Canvas/EndPanel/Result"));
		Assert.Equal(coins + 5, GameManager.Instance.PlayerData.coins);

		// Leaving through the end panel stops the server, removes the network and lobby players
		// and returns to the background scene.
		Player.Execute("click Canvas/EndPanel/MenuButton");
		Player.RunFrames(2);
		Assert.False(NetworkServer.active);
		Assert.Null(Player.FindPath("NetworkPlayer1"));
		Assert.Null(Player.FindPath("LobbyPlayer(Clone)"));
		Assert.NotNull(Object.FindObjectOfType<BackgroundScene>());
	}

	[Fact]
	public void TheHostSpawnsEachRoundsCarsOnlyOnceTheJoinedPlayerIsReadyForThem()
	{
		// HostMatch returns as soon as the scene exists, before any car is spawned.
		MultiplayerScene scene = HostMatch<MultiplayerScene>("Normal");
		Multiplayer remote = Player.FindPath("NetworkPlayer2").GetComponent<Multiplayer>();
		RunUntil(() => scene.cars.Count == 2);
		// the round is built and paused, and the joined device has answered the host's round
		Assert.Equal(0f, Time.timeScale);
		Assert.True(remote.readyForCars);

		// an answer still on its way holds the cars back
		remote.readyForCars = false;
		Player.RunFrames(30);
		Assert.Equal(0f, Time.timeScale);
		// Calling the command directly plays the late answer arriving; one frame later the host
		// unpauses and clears the flag, so each answer is used up by one round.
		remote.CallCmdReadyForCars();
		Player.RunFrames(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(remote.readyForCars);

		// the next round asks again
		CarBehavior first = scene.cars[0];
		// Killing the first car ends the round; the wait only ends when a new car has replaced it.
		first.Helmet.GetComponent<HelmetBehavior>().KillPlayer();
		RunUntil(() => scene.cars.Count == 2 && scene.cars[0] != first);
		Assert.True(remote.readyForCars);
		Player.RunFrames(1);
		Assert.False(remote.readyForCars);
	}

	[Fact]
	public void AFootballGoalCountsOnceOnTheHostWhileItIsBroadcastAndTheThirdEndsTheMatch()
	{
		MultiplayerFootballScene scene = HostMatch<MultiplayerFootballScene>("Football");
		RunUntil(() => scene.cars.Count == 2 && Time.timeScale == 1f);
		// A football match picks its arena from a fixed set of ids and gives the red side car 118.
		Assert.Contains(scene.mapScript.id, new[] { 86, 87, 88, 89, 90 });
		Assert.Equal(118, scene.cars[1].id);
		GameObject ball = scene.mapScript.transform.FindChild("Football").gameObject;
		// The ball carries the sync component so both devices see its moves.
		Assert.NotNull(ball.GetComponent<AdvancedSyncTransform>());
		int coins = GameManager.Instance.PlayerData.coins;

		// A goal in GoalRight is counted for side 1 on the host and shown in the P1 score text in
		// the same frame.
		Goal(scene, "GoalRight");
		Assert.Equal(1, GameManager.Instance.footballScore1);
		Assert.Equal("1", Object.FindObjectOfType<GameUI>().p1ScoreText.text);
		Player.RunFrames(KickOffFrames);
		Goal(scene, "GoalLeft");
		Player.RunFrames(KickOffFrames);
		Goal(scene, "GoalRight");
		Player.RunFrames(KickOffFrames);
		// After right, left and right the score stands at 2 to 1 and the match goes on.
		Assert.Null(Player.FindPath("Canvas/EndPanel"));
		// This is the third goal for side 1, which ends the match; side 2 keeps the one goal from
		// GoalLeft.
		Goal(scene, "GoalRight");
		Assert.Equal(1, GameManager.Instance.footballScore2);
		Assert.Equal("Blue wins!", Text("Canvas/EndPanel/Result"));
		Assert.Equal(coins + 5, GameManager.Instance.PlayerData.coins);
		Player.RunFrames(KickOffFrames);
		// After the end, the ball is no longer active.
		Assert.False(ball.activeSelf);
	}

	[Fact]
	public void ACarOutOfBoundsComesBackAsTheSamePlayersCarOnceItsSpawnPointIsClear()
	{
		MultiplayerFootballScene scene = HostMatch<MultiplayerFootballScene>("Football");
		RunUntil(() => scene.cars.Count == 2 && Time.timeScale == 1f);
		CarBehavior old = scene.cars[0];
		// The helmet id is kept so the respawned car can be checked against it.
		int helmet = old.GetHelmetId();
		GameObject ball = scene.mapScript.transform.FindChild("Football").gameObject;
		// The ball is put on player 1's spawn point so the respawn has to wait, and the car is
		// moved far left.
		ball.transform.position = scene.mapScript.SpawnPositionP1;
		old.transform.position = new Vector3(-400f, 0f, 0f);

		Player.Execute("touch " + old.name + "/Helmet " + scene.mapScript.name + "/OutOfBoundsLeft");
		Player.RunFrames(60);
		// A destroyed Unity object compares as false, so this checks that the car was removed.
		Assert.False(old);
		Assert.Single(scene.cars);

		// Moving the ball off the spawn point lets the respawn happen within 30 frames.
		ball.transform.position = Vector3.zero;
		Player.RunFrames(30);
		// The respawned car is looked up by its player number, not by its index in the list.
		CarBehavior car = scene.cars.Find(c => c.GetPlayer() == 1);
		Assert.Equal(scene.mapScript.SpawnPositionP1, car.transform.position);
		Assert.Equal(118, car.id);
		Assert.Equal(helmet, car.GetHelmetId());
		// The new car is wired to the host's Multiplayer component, so the HUD's forward button
		// drives it.
		Assert.Same(Player.FindPath("NetworkPlayer1").GetComponent<Multiplayer>(), car.Multiplayer);
		Player.Execute("press Canvas/HudPanel/P1Controls/Forward");
		Player.RunFrames(2);
		Assert.Equal(-1f, car.Input);
	}

	[Fact]
	public void TheHudShowsBothScoresFromTheFirstWifiRoundWithoutAStartPanel()
	{
		MultiplayerScene scene = HostMatch<MultiplayerScene>("Normal");
		RunUntil(() => scene.cars.Count == 2 && Time.timeScale == 1f);
		Assert.Null(Player.FindPath("Canvas/StartPanel"));
		Assert.Equal("0", Text("Canvas/HudPanel/P1Score"));
		Assert.Equal("0", Text("Canvas/HudPanel/P2Score"));
		Assert.NotNull(Player.FindPath("Canvas/HudPanel/P1Controls"));
		// Each device shows only the controls of its own car.
		Assert.Null(Player.FindPath("Canvas/HudPanel/P2Controls"));
	}

	[Fact]
	public void AHostButtonWhileHostingKeepsTheModeOfTheRunningMatch()
	{
		StartGame();
		Player.Execute("click Multiplayer");
		Player.RunFrames(15);
		Player.Execute("click Canvas/CarSelection/Lobby/HostFootball");
		Player.Execute("click Canvas/CarSelection/Lobby/HostNormal");
		// The second host click is logged and ignored, so the football host keeps running.
		Assert.Contains("StartHost: a host is already running.", log);
		Player.Execute("join");
		MultiplayerFootballScene scene = null;
		RunUntil(() => (scene = Object.FindObjectOfType<MultiplayerFootballScene>()) != null && scene.cars.Count == 2);
		Assert.Equal(GameManager.MultiplayerMode.Football, GameManager.Instance.multiplayerSettings.multiplayerMode);
	}

	// Hosts a match of the mode with the lobby's button, lets a second device join and returns the
	// match scene as soon as it is loaded.
	T HostMatch<T>(string mode) where T : BaseScene
	{
		StartGame();
		Player.Execute("click Multiplayer");
		Player.RunFrames(15);
		// The mode is appended to form the button name: "Normal" clicks HostNormal.
		Player.Execute("click Canvas/CarSelection/Lobby/Host" + mode);
		// One frame lets the server start before the second device joins.
		Player.RunFrames(1);
		Player.Execute("join");
		T scene = null;
		RunUntil(() => (scene = Object.FindObjectOfType<T>()) != null);
		return scene;
	}

	/// <summary>
	/// Touches the arena's ball with the named goal, then runs one frame so that the trigger is
	/// handled.
	/// </summary>
	static void Goal(FootballScene scene, string goal)
	{
		Player.Execute("touch " + scene.mapScript.name + "/Football " + scene.mapScript.name + "/" + goal);
		Player.RunFrames(1);
	}

	/// <summary>
	/// Reads the UI Text at the path; because FindPath gives null for a missing object, a missing
	/// path throws here instead of returning a value.
	/// </summary>
	static string Text(string path)
	{
		return Player.FindPath(path).GetComponent<Text>().text;
	}
}
