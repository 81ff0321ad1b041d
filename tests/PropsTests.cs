/*
 * Tests arena props and bosses by setting up a run through the same GameManager fields the menus
 * use, loading the "Game" scene, clicking StartButton, then advancing frames and faking collisions
 * with the player's "touch" command. StartMission plays a copy of a stadium mission with the AI as
 * player 2, and StartMatch sets up a classic match of a chosen arena and car against car 9. Both
 * write the settings before the scene is loaded. Waits are counted in 60-frame seconds, and Touch
 * and Shoot run one frame after each command so the collision's effects show in the next
 * assertion.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

/// <summary>
/// Arena props and bosses: the saucers ObjectSpawner places, the bosses of the stadium missions
/// with their lives and the KillBoss condition, the laser tank's turret, fireworks, lifts, the
/// conveyor, the cog and the drone.
/// </summary>
public class PropsTests : EngineTest
{
	const int Second = 60;

	/// <summary>
	/// Read from the singleton on every use, so it follows whichever instance the latest start
	/// created.
	/// </summary>
	GameManager Gman
	{
		get { return GameManager.Instance; }
	}

	[Fact]
	public void TheRobotBossLosesALifePerHitAndItsLastCountsKillBoss()
	{
		// The returned copy is the one the scene plays, so its completed flag and end-condition
		// progress belong to this run.
		Serializer.Mission mission = StartMission(730);
		KothScene scene = Object.FindObjectOfType<KothScene>();
		MasterComputer boss = Object.FindObjectOfType<MasterComputer>();
		Assert.Equal(100, scene.mapScript.id);
		Assert.Single(scene.cars);
		string head = scene.mapScript.name + "/RobotBoss/head_attachpoint/Head";
		string body = scene.cars[0].name + "/Body";

		Player.RunFrames(6 * Second);
		// the left arm has come in and goes round its ellipse, not to and fro on a line
		Transform arm = scene.mapScript.transform.FindChild("RobotBoss/ArmLeft");
		Vector3 a = arm.position;
		Player.RunFrames(Second / 2);
		Vector3 b = arm.position;
		Player.RunFrames(Second / 2);
		Vector3 c = arm.position;
		// Twice the area of the triangle a, b, c, which is zero when the three samples lie on a
		// line; for a=(0,0), b=(10,0), c=(10,5) it gives 10*5 - 0*10 = 50, above the 10 threshold.
		Assert.True(Mathf.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) > 10f);
		Touch(head, body);
		// Three counted hits take Lives to 0, so the first leaves 2.
		Assert.Equal(2, boss.Lives);
		// it backs off: no more hits until it has come in again
		Touch(head, body);
		Assert.Equal(2, boss.Lives);
		// 25 seconds is enough for the boss to come in again, so this hit counts.
		Player.RunFrames(25 * Second);
		Touch(head, body);
		Assert.Equal(1, boss.Lives);
		Player.RunFrames(25 * Second);
		Touch(head, body);
		Assert.Equal(0, boss.Lives);
		// After its last life the boss leaves the player's helmet immune, but the mission
		// completes only after a delay.
		Assert.True(scene.cars[0].Helmet.GetComponent<HelmetBehavior>()._immuneHelmet);
		Assert.False(mission.completed);

		Player.RunFrames(20 * Second);
		Assert.True(mission.completed);
		Assert.Equal(1, mission.endConditions[0].amountComplete);
		Assert.True(scene.roundOver);
		Assert.Equal("Game over", Text("Canvas/EndPanel/Result"));
	}

	[Fact]
	public void TheEvilUfoTakesThreeShotsCallsInHelpWhenHitAndIsImmuneUntilItIsBack()
	{
		Serializer.Mission mission = StartMission(206);
		KothScene scene = Object.FindObjectOfType<KothScene>();
		// the mission's saucer replaces the arena's friendly one
		Assert.False(scene.mapScript.ItemSpawnerHolder.activeInHierarchy);
		// The spawner's clone path; it is looked up again on each use rather than held.
		string ufo = scene.mapScript.name + "/EvilUfoLayout(Clone)/Spawner/EvilUfo(Clone)";
		Assert.True(Player.FindPath(ufo).transform.position.y > 384f);
		Player.RunFrames(4 * Second);
		Assert.InRange(Player.FindPath(ufo).transform.position.y, 100f, 140f);

		Shoot(ufo);
		// The first counted hit switches the mission to its alternative car pool and custom spawn
		// interval.
		Assert.True(mission.useAlternativeCarPool && mission.useCustomSpawnInterval);
		// hidden and immune until it is back over its spot
		Shoot(ufo);
		Player.RunFrames(12 * Second);
		// the little green men came while it was hurt
		Assert.True(scene.cars.Count(car => car.GetPlayer() == 2) > 1);
		// Counted hits are those at the first, third and fourth Shoot; the second came while it
		// was immune, so the fourth is the third hit and completes the mission.
		Shoot(ufo);
		Player.RunFrames(15 * Second);
		Assert.False(mission.completed);
		Shoot(ufo);
		Player.RunFrames(14 * Second);
		Assert.True(mission.completed);
		Assert.True(scene.roundOver);
	}

	[Fact]
	public void KrampusShieldsHimselfAfterAHitAndFallsAtTheThird()
	{
		Serializer.Mission mission = StartMission(129);
		KothScene scene = Object.FindObjectOfType<KothScene>();
		CarBehavior krampus = scene.cars[1];
		// Car id 136 is the boss car the mission puts in as player 2.
		Assert.Equal(136, krampus.id);
		Collider2D shield = krampus.transform.FindChild("Helmet/Shield").GetComponent<Collider2D>();
		string helmet = krampus.name + "/Helmet";
		string body = scene.cars[0].name + "/Body";

		Player.RunFrames(Second);
		Touch(helmet, body);
		// The hit turns the shield on; Krampus stays alive and stays among the cars.
		Assert.True(shield.enabled);
		Assert.True(mission.useAlternativeCarPool);
		Assert.True(krampus.alive);
		Assert.Contains(krampus, scene.cars);
		// Blocked by the shield, so this touch does not count.
		Touch(helmet, body);
		Player.RunFrames(12 * Second);
		Assert.False(shield.enabled);
		Assert.False(mission.useAlternativeCarPool);
		// Once the shield is off again, this and the next touch are the second and third counted
		// hits.
		Touch(helmet, body);
		Player.RunFrames(12 * Second);
		Assert.False(mission.completed);
		Touch(helmet, body);
		Player.RunFrames(9 * Second);
		Assert.True(mission.completed);
		Assert.True(scene.roundOver);
		// Hitting the boss wins the mission but scores no point.
		Assert.Equal("0", Text("Canvas/HudPanel/P1Score"));
	}

	[Fact]
	public void ThePumpkinSpiderEscapesWithItsWoundsAndDiesOfTheThirdCut()
	{
		Serializer.Mission mission = StartMission(408);
		KothScene scene = Object.FindObjectOfType<KothScene>();
		string spider = scene.mapScript.name + "/PumpkinSpiderLayout(Clone)/Spawner/PumpkinSpider(Clone)";
		string saw = scene.cars[0].name + "/Saw";
		Player.RunFrames(6 * Second);

		// a cut leg falls off into the arena and stays off the next spider
		Touch(spider + "/Body/Leg1", saw);
		// The cut leg is reparented to the arena root rather than staying on the spider.
		Assert.Same(scene.mapScript.transform, Player.FindPath(scene.mapScript.name + "/Leg1").transform.parent);
		// The leg cut took no life; this head cut takes the first, leaving 2.
		Touch(spider + "/Body/Head", saw);
		Assert.Equal(2, Object.FindObjectOfType<PumpkinSpider>().Lives);
		Player.RunFrames(6 * Second);
		PumpkinSpider second = Object.FindObjectOfType<PumpkinSpider>();
		Assert.Equal(2, second.Lives);
		Assert.Null(second.transform.FindChild("Body/Leg1"));

		Player.RunFrames(6 * Second);
		Touch(spider + "/Body/Head", saw);
		Player.RunFrames(12 * Second);
		Assert.False(mission.completed);
		Touch(spider + "/Body/Head", saw);
		Player.RunFrames(8 * Second);
		Assert.True(mission.completed);
		Assert.Null(Object.FindObjectOfType<PumpkinSpider>());
	}

	[Fact]
	public void TheLaserTanksShotAtAHelmetIsAHeadshotAndAtItsOwnIsNot()
	{
		// Car 129 carries the laser turret whose shots are fired from TurretBullets.
		ClassicScene scene = StartMatch(7, 129);
		Player.RunFrames(3 * Second);
		Touch("TurretBullets/BlueLaser(Clone)", scene.cars[1].name + "/Helmet");
		Assert.Equal(1, Gman.PlayerData.statistics.Headshots);
		Assert.Equal("1", Text("Canvas/HudPanel/P1Score"));

		// its own shot smashes its own helmet all the same
		Player.RunFrames(200 + 3 * Second);
		Touch("TurretBullets/BlueLaser(Clone)", scene.cars[0].name + "/Helmet");
		// The headshot count stays at 1, yet player 2 still gets the point.
		Assert.Equal(1, Gman.PlayerData.statistics.Headshots);
		Assert.Equal("1", Text("Canvas/HudPanel/P2Score"));
	}

	[Fact]
	public void ASaucerComesDownOverArea51AndSwaysWithItsBeamOn()
	{
		StartMatch(41);
		Transform ufo = Player.FindPath("Level41(Clone)/ItemSpawnerHolder/Spawner/Ufo(Clone)").transform;
		// The saucer starts higher than where it hovers, with its beam off until it has come down.
		Assert.True(ufo.position.y > 384f);
		Assert.False(ufo.FindChild("Beam").gameObject.activeSelf);
		Player.RunFrames(4 * Second);
		Assert.True(ufo.FindChild("Beam").gameObject.activeSelf);
		float x = ufo.position.x;
		Player.RunFrames(Second);
		Assert.NotEqual(x, ufo.position.x);
		Assert.InRange(ufo.position.y, 110f, 130f);
	}

	[Fact]
	public void FireworksPushTheCarsNearTheirRockets()
	{
		ClassicScene scene = StartMatch(61);
		Rigidbody2D near = scene.cars[0].Body;
		near.transform.position = new Vector3(-230f, -260f, 0f);
		Rigidbody2D far = scene.cars[1].Body;
		far.transform.position = new Vector3(0f, 300f, 0f);
		// Six seconds let the fireworks fire; only the car near the rockets is moved, and the one
		// placed high above stays still.
		Player.RunFrames(6 * Second);
		Assert.True(Object.FindObjectsOfType<chineseRocket>().Length > 0);
		Assert.NotEqual(Vector2.zero, near.velocity);
		Assert.Equal(Vector2.zero, far.velocity);
	}

	[Fact]
	public void LiftsComeBackFromTheFloorAndTheConveyorLoopsItsSegments()
	{
		StartMatch(97);
		Transform lift = Player.FindPath("Level97(Clone)/LiftRight").transform;
		lift.position = new Vector3(120f, 251f, 0f);
		Player.RunFrames(1);
		// A lift pushed past the top reappears near the floor, and one below the floor reappears
		// near the top, compared to three decimals.
		Assert.Equal(-279.9f, lift.position.y, 3);
		lift.position = new Vector3(120f, -281f, 0f);
		Player.RunFrames(1);
		Assert.Equal(249.9f, lift.position.y, 3);

		Transform conveyor = Player.FindPath("Level97(Clone)/Conveyor").transform;
		Player.RunFrames(2 * Second);
		Assert.InRange(conveyor.GetChild(0).position.x, -276f, -273f);
		// the last segment goes round to the back once it is past one and a half lengths
		Player.RunFrames(4 * Second);
		// Child 2 sits one segment length, 335 units, behind child 0, compared to whole units.
		Assert.Equal(conveyor.GetChild(0).position.x - 335f, conveyor.GetChild(2).position.x, 0);
	}

	[Fact]
	public void TheCogTurnsWithItsLayersAndTheDroneTurnsAtTheRailsEnd()
	{
		StartMatch(98);
		Player.RunFrames(2 * Second);
		Transform cog = Player.FindPath("Level98(Clone)/Cog").transform;
		RotationMovement[] turning = cog.parent.GetComponentsInChildren<RotationMovement>();
		// Seven layers under the cog's parent turn, each matching the cog's angle to whole
		// degrees.
		Assert.Equal(7, turning.Length);
		Assert.All(turning, layer => Assert.Equal(cog.eulerAngles.z, layer.transform.eulerAngles.z, 0));
		Assert.InRange(cog.eulerAngles.z, 85f, 95f);

		Transform drone = Player.FindPath("Level98(Clone)/Drone").transform;
		Assert.Equal(1f, drone.localScale.x);
		Player.RunFrames(4 * Second);
		// The drone mirrors its sprite with a negative x scale once it reaches the rail's end.
		Assert.Equal(-1f, drone.localScale.x);
		Assert.True(drone.position.x > -200f);
	}

	// Starts a stadium mission as the mission screen does (a copy of it, P1 human against the AI)
	// and clicks StartButton.
	Serializer.Mission StartMission(int id)
	{
		// Boots the game on every call, so each test calls it once.
		StartGame();
		Serializer.Mission mission = Gman.resourceManager.GetMission(id).instantiatedMission();
		Gman.currentMission = mission;
		mission.active = true;
		Gman.matchSettings.p1AIOn = false;
		Gman.matchSettings.p2AIOn = true;
		Gman.matchSettings.demoMode = false;
		SceneManager.LoadScene("Game");
		Player.RunFrames(2);
		Player.Execute("click StartButton");
		Player.RunFrames(1);
		return mission;
	}

	// A classic match of the car against car 9 in the arena, started.
	ClassicScene StartMatch(int level, int p1Car = 7)
	{
		// Boots only when no GameManager exists yet, so a test can start several matches one after
		// another.
		if (GameManager.Instance == null)
		{
			StartGame();
		}
		// Clears any mission, so an earlier mission's rules do not carry into the classic match.
		Gman.currentMission = null;
		GameManager.MatchSettings settings = Gman.matchSettings;
		settings.gameMode = Utils.GameMode.Classic;
		settings.p1AIOn = false;
		settings.p2AIOn = true;
		settings.p1Car = p1Car;
		settings.p2Car = 9;
		settings.p1Helmet = 1;
		settings.p2Helmet = 5;
		settings.level = level;
		settings.demoMode = false;
		SceneManager.LoadScene("Game");
		Player.RunFrames(2);
		Player.Execute("click StartButton");
		Player.RunFrames(1);
		return Object.FindObjectOfType<ClassicScene>();
	}

	// A shot of the player's turret that is in the air hits the target.
	static void Shoot(string target)
	{
		// The first object is the player's laser shot, found by its clone path under
		// TurretBullets.
		Touch("TurretBullets/BlueLaser(Clone)", target);
	}

	static void Touch(string a, string b)
	{
		// One frame after the touch lets the collision's handlers run before the caller asserts.
		Player.Execute("touch " + a + " " + b);
		Player.RunFrames(1);
	}

	static string Text(string path)
	{
		return Player.FindPath(path).GetComponent<Text>().text;
	}
}
