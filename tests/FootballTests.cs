using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

/// <summary>
/// Football from the mode selection: goals by a touch of ball and goal, the ball and the cars out
/// of bounds, the match to three goals and the interstitial of every second game.
/// </summary>
public class FootballTests : EngineTest
{
	// A goal's slow motion and the ball's return take about three seconds.
	const int KickOffFrames = 200;

	GameManager Gman
	{
		get { return GameManager.Instance; }
	}

	[Fact]
	public void AFootballMatchFromTheMenuGoesToThreeGoals()
	{
		FootballScene scene = StartFootball();
		Assert.Contains(scene.mapScript.id, new[] { 86, 87, 88, 89, 90 });
		Assert.InRange(scene.cars[0].GetHelmetId(), 940, 965);
		Assert.True(scene.cars[1].AIControlled);
		GameObject ball = Ball(scene);
		Vector3 kickOff = ball.transform.position;

		Goal(scene, "GoalRight");
		Assert.Equal("1", Text("Canvas/HudPanel/P1Score"));
		Player.RunFrames(KickOffFrames);
		Assert.True(ball.activeSelf);
		Assert.Equal(kickOff, ball.transform.position);

		// out of bounds: the ball comes back to the kick-off, the car is put back on its spawn
		ball.transform.position = new Vector3(0f, 500f, 0f);
		Touch(scene.mapScript.name + "/Football", scene.mapScript.name + "/OutOfBoundsTop");
		Assert.Equal(kickOff, ball.transform.position);
		CarBehavior red = scene.cars[1];
		red.transform.position = new Vector3(400f, 0f, 0f);
		Touch(red.name + "/Helmet", scene.mapScript.name + "/OutOfBoundsRight");
		Assert.False(red);
		Assert.Equal(2, scene.cars[1].GetPlayer());
		Assert.Equal(scene.mapScript.SpawnPositionP2, scene.cars[1].transform.position);

		Goal(scene, "GoalLeft");
		Assert.Equal("1", Text("Canvas/HudPanel/P2Score"));
		Player.RunFrames(KickOffFrames);
		Goal(scene, "GoalRight");
		Player.RunFrames(KickOffFrames);
		Goal(scene, "GoalRight");
		Assert.Equal("3", Text("Canvas/HudPanel/P1Score"));
		Assert.Equal("You win!", Text("Canvas/EndPanel/Result"));

		// the last goal brings no kick-off
		Player.RunFrames(KickOffFrames);
		Assert.False(ball.activeSelf);
	}

	[Fact]
	public void OneGoalCountsPerKickOffAndItsSideScoresForTheOtherPlayer()
	{
		FootballScene scene = StartFootball();
		Goal(scene, "GoalLeft");
		Goal(scene, "GoalLeft");
		Goal(scene, "GoalRight");
		Assert.Equal(0, Gman.footballScore1);
		Assert.Equal(1, Gman.footballScore2);
		Assert.Equal("1", Text("Canvas/HudPanel/P2Score"));

		// the ball out of bounds before its kick-off: it is back at once and can score again
		Touch(scene.mapScript.name + "/Football", scene.mapScript.name + "/OutOfBoundsLeft");
		Goal(scene, "GoalRight");
		Assert.Equal(1, Gman.footballScore1);

		// a car goes nowhere near a goal: its helmet is not smashed by the ball
		Touch(scene.cars[0].name + "/Helmet", scene.mapScript.name + "/Football");
		Assert.True(scene.cars[0].alive);
	}

	[Fact]
	public void ACarOutOfBoundsComesBackWhereThereIsRoom()
	{
		FootballScene scene = StartFootball();
		Arena arena = scene.mapScript;
		// the ball lies on player 2's spawn: the car takes the first free spawn position
		Ball(scene).transform.position = arena.SpawnPositionP2;
		Touch(scene.cars[1].name + "/Helmet", arena.name + "/OutOfBoundsRight");
		CarBehavior red = scene.cars.Single(c => c.GetPlayer() == 2);
		Assert.Equal(arena.freeSpawnPositions[0], red.transform.position);

		// every place taken: it waits, and comes when its own is free again
		GameObject[] blockers = arena.freeSpawnPositions.Concat(new[] { arena.SpawnPositionP1 }).Select(Blocker).ToArray();
		scene.cars[0].transform.position = new Vector3(-400f, 0f, 0f);
		Touch(scene.cars[0].name + "/Helmet", arena.name + "/OutOfBoundsLeft");
		Player.RunFrames(60);
		Assert.Single(scene.cars);
		Object.Destroy(blockers[blockers.Length - 1]);
		Player.RunFrames(30);
		Assert.Equal(arena.SpawnPositionP1, scene.cars.Single(c => c.GetPlayer() == 1).transform.position);
	}

	[Fact]
	public void EverySecondFootballGameEndsWithAnInterstitialAndARetryStartsAtNil()
	{
		FootballScene scene = StartFootball();
		for (int game = 0; game < 2; game++)
		{
			for (int i = 0; i < 3; i++)
			{
				Goal(scene, "GoalLeft");
				Player.RunFrames(KickOffFrames);
			}
			Assert.Equal("You lose!", Text("Canvas/EndPanel/Result"));
			Player.Execute("click Canvas/EndPanel/RetryButton");
			Player.RunFrames(2);
			Assert.Equal("0", Text("Canvas/HudPanel/P2Score"));
			Assert.Equal(0, Gman.footballScore2);
		}
		Assert.Single(log.Where(line => line == "Supersonic: showInterstitial"));
		Assert.Contains(Gman.matchSettings.level, new[] { 86, 87, 88, 89, 90 });
	}

	[Fact]
	public void InAMissionThatCountsLostRoundsEachConcededGoalEndsTheGameOnce()
	{
		StartGame();
		Serializer.Mission mission = Gman.resourceManager.GetMission(503).instantiatedMission();
		mission.gameMode = Utils.GameMode.Football;
		mission.levelPool = new System.Collections.ArrayList { 86 };
		mission.active = true;
		Gman.currentMission = mission;
		Gman.matchSettings.p2AIOn = true;
		Gman.matchSettings.demoMode = false;
		SceneManager.LoadScene("Game");
		Player.RunFrames(2);
		Player.Execute("click StartButton");
		Player.RunFrames(1);
		FootballScene scene = Object.FindObjectOfType<FootballScene>();

		Goal(scene, "GoalLeft");
		Assert.Single(log.Where(line => line == "Game ended!"));
		Assert.Equal("You lose!", Text("Canvas/EndPanel/Result"));
		Player.RunFrames(KickOffFrames);
		Goal(scene, "GoalLeft");
		Player.RunFrames(KickOffFrames);

		// the third also reaches the match length
		int ended = log.Count(line => line == "Game ended!");
		Goal(scene, "GoalLeft");
		Assert.Equal(ended + 1, log.Count(line => line == "Game ended!"));
	}

	// The 1P menu's football: the match waits for StartButton, which is clicked.
	FootballScene StartFootball()
	{
		StartGame();
		Player.Execute("click 1P");
		Player.RunFrames(15);
		Player.Execute("click Football");
		Player.RunFrames(3);
		Player.Execute("click StartButton");
		Player.RunFrames(1);
		return Object.FindObjectOfType<FootballScene>();
	}

	// Something on the football layer that takes up a spawn position.
	static GameObject Blocker(Vector3 position)
	{
		GameObject blocker = new GameObject("Blocker");
		blocker.layer = LayerMask.NameToLayer("Football");
		blocker.AddComponent<CircleCollider2D>().radius = 10f;
		blocker.transform.position = position;
		return blocker;
	}

	static GameObject Ball(FootballScene scene)
	{
		return scene.mapScript.transform.FindChild("Football").gameObject;
	}

	static void Goal(FootballScene scene, string goal)
	{
		Touch(scene.mapScript.name + "/Football", scene.mapScript.name + "/" + goal);
	}

	static void Touch(string a, string b)
	{
		Player.Execute("touch " + a + " " + b);
		Player.RunFrames(1);
	}

	static string Text(string path)
	{
		return Player.FindPath(path).GetComponent<Text>().text;
	}
}
