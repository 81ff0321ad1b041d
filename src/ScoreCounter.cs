using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

/// <summary>
/// Keeps the football of a football arena and counts its goals. The goals and out-of-bounds areas
/// of the arena report to it; a goal adds to the scorer's count, tells the football scene, and the
/// ball comes back to the kick-off spot a little later unless the match is over. Only the server
/// (or an offline game) counts goals.
/// </summary>
public class ScoreCounter : MonoBehaviour
{
	public GameObject ball;
	// Where the ball waits, out of sight, between a goal and the kick-off.
	public Transform ballHiddenPosition;
	// Kick-off spot; where the ball starts when unset.
	public Transform ballSpawnPosition;
	// Seconds from a goal to the next kick-off.
	public float respawnDelay = 2f;

	private Vector3 _ballStartPosition;
	private bool _goalScored;
	private Coroutine _respawnRoutine;

	private void Awake()
	{
		if (ball != null)
		{
			_ballStartPosition = ball.transform.position;
		}

		// The goals and out-of-bounds areas of this arena report here.
		Arena arena = GetComponentInParent<Arena>();
		Component root = arena != null ? (Component)arena : this;

		foreach (FootballGoal goal in root.GetComponentsInChildren<FootballGoal>(true))
		{
			goal.game = this;
		}

		foreach (FootballOB outOfBounds in root.GetComponentsInChildren<FootballOB>(true))
		{
			outOfBounds.game = this;
		}
	}

	/// <summary>
	/// One goal per kick-off: the ball may touch the goal again before it is hidden.
	/// </summary>
	public void ScoreForPlayer(int player)
	{
		if (NetworkClient.active && !NetworkServer.active)
		{
			return;
		}

		if (_goalScored)
		{
			return;
		}
		_goalScored = true;

		GameManager gman = SingletonBase<GameManager>.Instance;
		if (player == 1)
		{
			gman.footballScore1++;
		}
		else if (player == 2)
		{
			gman.footballScore2++;
		}

		gman.EveryplayManager.metadata.footballScore1 = gman.footballScore1;
		gman.EveryplayManager.metadata.footballScore2 = gman.footballScore2;

		int matchLength = 3;
		GameObject sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME);
		FootballScene scene = sceneManager != null ? sceneManager.GetComponent<FootballScene>() : null;
		if (scene != null)
		{
			matchLength = scene.MatchLength;
			scene.GoalScored(player);
		}

		if (gman.footballScore1 < matchLength && gman.footballScore2 < matchLength)
		{
			_respawnRoutine = StartCoroutine(RespawnBallAfter(respawnDelay));
		}
	}

	/// <summary>
	/// Puts the ball back on the kick-off spot, still and in play.
	/// </summary>
	public void RespawnBall()
	{
		if (_respawnRoutine != null)
		{
			StopCoroutine(_respawnRoutine);
			_respawnRoutine = null;
		}

		_goalScored = false;

		if (ball == null)
		{
			return;
		}

		ball.transform.position = ballSpawnPosition != null ? ballSpawnPosition.position : _ballStartPosition;
		ball.transform.rotation = Quaternion.identity;

		Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			body.velocity = Vector2.zero;
			body.angularVelocity = 0f;
		}

		ball.SetActive(true);
	}

	private IEnumerator RespawnBallAfter(float delay)
	{
		yield return new WaitForSeconds(delay);

		_respawnRoutine = null;
		RespawnBall();
	}
}
