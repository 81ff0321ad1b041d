using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

/// <summary>
/// King of the hill: enemies on a timer at free spawn positions, a point for each smashed helmet,
/// the run ends when the player's helmet is hit; difficulty, high score, statistics and coins.
/// </summary>
public class KothTests : EngineTest
{
	const int Second = 60;
	const int EndFrames = 200;

	GameManager Gman
	{
		get { return GameManager.Instance; }
	}

	[Fact]
	public void ARunFromTheMenuScoresSmashedHelmetsAndEndsWithThePlayersHelmet()
	{
		StartGame();
		Player.Execute("click 1P");
		Player.RunFrames(15);
		Player.Execute("click KingOfTheHill");
		Player.RunFrames(15);
		Player.Execute("click Canvas/CarSelection/CarsBlue/Content/Car7");
		Player.Execute("click Canvas/CarSelection/HelmetsBlue/Content/Helmet1");
		Player.Execute("click Canvas/CarSelection/Arenas/Content/Level7");
		Player.Execute("click Canvas/CarSelection/Play");
		Player.RunFrames(2);
		KothScene scene = Object.FindObjectOfType<KothScene>();
		Assert.Equal(7, scene.mapScript.id);
		Assert.Null(Player.FindPath("Canvas/HudPanel/P2Score"));
		Player.Execute("click StartButton");
		Player.RunFrames(1);
		int coins = Gman.PlayerData.coins;
		int smashed = Gman.PlayerData.statistics.HelmetSmashed;
		int played = Gman.PlayerData.statistics.GamesPlayed1PKot;

		CarBehavior player = scene.cars[0];
		CarBehavior enemy = scene.cars[1];
		Assert.Equal(scene.mapScript.SpawnPositionP2, enemy.transform.position);
		Smash(enemy, player);
		Assert.Equal("1", Text("Canvas/HudPanel/P1Score"));
		Assert.DoesNotContain(enemy, scene.cars);
		Assert.Equal(smashed + 1, Gman.PlayerData.statistics.HelmetSmashed);

		// the arena empty of enemies: the next one comes after a second
		Player.RunFrames(Second);
		CarBehavior next = scene.cars.Single(c => c.GetPlayer() == 2);
		Assert.Contains(next.transform.position, scene.mapScript.freeSpawnPositions);

		Smash(player, next);
		Player.RunFrames(EndFrames);
		Assert.Equal("Game over", Text("Canvas/EndPanel/Result"));
		Assert.Equal("+2", Text("Canvas/EndPanel/CoinsWon"));
		Assert.Equal(coins + 2, Gman.PlayerData.coins);
		Assert.Equal(1, Gman.GetKothHighScoreForLevel(7));
		Assert.Equal(played + 1, Gman.PlayerData.statistics.GamesPlayed1PKot);
	}

	[Fact]
	public void EnemiesComeEveryIntervalOnlyWhereTheColumnBelowIsEmpty()
	{
		KothScene scene = StartKoth(7);
		Player.RunFrames(5 * Second - 2);
		Assert.Equal(2, scene.cars.Count);
		Player.RunFrames(3);
		Assert.Equal(3, scene.cars.Count);
		// the player stands under the left edge, the first enemy under the right one
		Vector3 spawned = scene.cars[2].transform.position;
		Assert.Contains(spawned, new[] { new Vector3(-110f, 100f, 0f), new Vector3(110f, 100f, 0f) });

		// nowhere free: it tries again every second and comes once a place is free
		Vector3 other = new Vector3(-spawned.x, spawned.y, 0f);
		GameObject[] blockers = scene.mapScript.freeSpawnPositions.Select(Blocker).ToArray();
		Player.RunFrames(6 * Second);
		Assert.Equal(3, scene.cars.Count);
		Object.Destroy(blockers.First(b => b.transform.position.Equals(other)));
		Player.RunFrames(Second + 2);
		Assert.Equal(4, scene.cars.Count);
		Assert.Equal(other, scene.cars[3].transform.position);
	}

	[Fact]
	public void ArenasMaySpawnAwayFromThePlayerOrAboveHim()
	{
		// the motordrome: only the side away from the player's helmet, even with room above him
		KothScene scene = StartKoth(52);
		scene.cars[0].transform.position = new Vector3(-20f, -250f, 0f);
		Player.RunFrames(10 * Second + 2);
		Assert.Equal(4, scene.cars.Count);
		Assert.True(scene.cars[2].transform.position.x > 0f && scene.cars[3].transform.position.x > 0f);

		// the moon: above the player too, where only a circle around the point has to be empty
		foreach (int level in new[] { 7, 10 })
		{
			scene = StartKoth(level);
			foreach (Vector3 position in scene.mapScript.freeSpawnPositions.Skip(1))
			{
				Blocker(position);
			}
			Player.RunFrames(5 * Second + 2);
			Assert.Equal(level == 10 ? 3 : 2, scene.cars.Count);
		}
	}

	[Fact]
	public void TheSavedDifficultyFollowsTheScoreWithinOneToTen()
	{
		KothScene scene = StartKoth(7);
		Gman.PlayerData.gameDifficulty = 10;
		PlayRun(scene, 2);
		Assert.Equal(10, Gman.PlayerData.gameDifficulty);

		Gman.PlayerData.gameDifficulty = 4;
		Retry();
		PlayRun(scene, 2);
		Assert.Equal(5, Gman.PlayerData.gameDifficulty);
		Retry();
		PlayRun(scene, 1);
		Assert.Equal(5, Gman.PlayerData.gameDifficulty);

		// a run without a point starts again at once, without coins
		int coins = Gman.PlayerData.coins;
		Retry();
		PlayRun(scene, 0);
		Assert.Equal(4, Gman.PlayerData.gameDifficulty);
		Assert.Equal(coins, Gman.PlayerData.coins);
		Assert.Null(Player.FindPath("Canvas/EndPanel"));
		Assert.Equal(2, scene.cars.Count);
		Assert.False(scene.roundOver);
		Gman.PlayerData.gameDifficulty = 1;
		PlayRun(scene, 0);
		Assert.Equal(1, Gman.PlayerData.gameDifficulty);
	}

	[Fact]
	public void TheHighScoreOnlyRisesTheAverageIsKeptAndCoinsGoByThresholds()
	{
		KothScene scene = StartKoth(7);
		int coins = Gman.PlayerData.coins;
		int played = Gman.PlayerData.statistics.GamesPlayed1PKot;
		PlayRun(scene, 3);
		Assert.Equal(coins + 3, Gman.PlayerData.coins);
		Assert.Equal(3, Gman.GetKothHighScoreForLevel(7));
		Retry();
		PlayRun(scene, 1);
		Assert.Equal(coins + 3 + 2, Gman.PlayerData.coins);
		Assert.Equal(3, Gman.GetKothHighScoreForLevel(7));
		Assert.Equal(played + 2, Gman.PlayerData.statistics.GamesPlayed1PKot);
		Assert.Equal(2f, Gman.PlayerData.statistics.KotAverageScore);

		// a mission that allows no high score leaves it alone
		Serializer.Mission mission = Gman.resourceManager.GetMission(729);
		mission.allowsHighScore = false;
		scene = StartMission(mission);
		PlayRun(scene, 4);
		Assert.Equal(0, Gman.GetKothHighScoreForLevel(98));
	}

	// A king of the hill run with car 7 and helmet 1 in the arena, started.
	KothScene StartKoth(int level)
	{
		if (GameManager.Instance == null)
		{
			StartGame();
		}
		Gman.currentMission = null;
		GameManager.MatchSettings settings = Gman.matchSettings;
		settings.gameMode = Utils.GameMode.Koth;
		settings.p1AIOn = false;
		settings.p2AIOn = true;
		settings.p1Car = 7;
		settings.p1Helmet = 1;
		settings.p2Car = 0;
		settings.p2Helmet = 0;
		settings.level = level;
		settings.demoMode = false;
		return Load();
	}

	// A copy of the mission, as the mission screen plays it.
	KothScene StartMission(Serializer.Mission mission)
	{
		Gman.currentMission = mission.instantiatedMission();
		Gman.currentMission.active = true;
		return Load();
	}

	KothScene Load()
	{
		SceneManager.LoadScene("Game");
		Player.RunFrames(2);
		Player.Execute("click StartButton");
		Player.RunFrames(1);
		return Object.FindObjectOfType<KothScene>();
	}

	// Smashes this many enemies, each as soon as one is there, then the player's helmet.
	static void PlayRun(KothScene scene, int score)
	{
		for (int i = 0; i < score; i++)
		{
			Smash(Enemy(scene), scene.cars[0]);
		}
		Smash(scene.cars[0], Enemy(scene));
		Player.RunFrames(EndFrames);
	}

	static CarBehavior Enemy(KothScene scene)
	{
		for (int frame = 0; frame < 6 * Second; frame++)
		{
			CarBehavior enemy = scene.cars.FirstOrDefault(c => c.GetPlayer() == 2);
			if (enemy != null)
			{
				return enemy;
			}
			Player.RunFrames(1);
		}
		return null;
	}

	static void Retry()
	{
		Player.Execute("click Canvas/EndPanel/RetryButton");
		Player.RunFrames(1);
	}

	// The body of one car touches the helmet of the other.
	static void Smash(CarBehavior victim, CarBehavior by)
	{
		// cars of one kind share a name
		victim.name = "Car" + victim.GetInstanceID();
		by.name = "Car" + by.GetInstanceID();
		Player.Execute("touch " + victim.name + "/Helmet " + by.name + "/Body");
		Player.RunFrames(1);
	}

	// A car-sized something on the cars' layer at a spawn position.
	static GameObject Blocker(Vector3 position)
	{
		GameObject blocker = new GameObject("Blocker");
		blocker.layer = LayerMask.NameToLayer("Cars");
		blocker.AddComponent<CircleCollider2D>().radius = 20f;
		blocker.transform.position = position;
		return blocker;
	}

	static string Text(string path)
	{
		return Player.FindPath(path).GetComponent<Text>().text;
	}
}
