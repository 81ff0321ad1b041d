using UnityEngine;

/// <summary>
/// The helmet on a car, the driver's head. Anything that is not a part of its own car and hits it
/// smashes it: the car stops and the hit is reported to the scene, which scores it. A helmet is
/// smashed once, and not at all while it is immune or once the round is over.
/// </summary>
public class HelmetBehavior : MonoBehaviour
{
	// When true CarBehavior joins the helmet to the body with a hinge at jointPosition.
	public bool addJointAutomatically = true;
	public Vector2 jointPosition;

	// Set by CarBehavior.SetPlayer to the helmet the player wears.
	[HideInInspector]
	public int helmetID;

	// An immune helmet cannot be smashed (bosses set it on player 1 once they are beaten).
	[HideInInspector]
	public bool _immuneHelmet;

	protected CarBehavior _car;
	protected BaseScene _sceneScript;

	private bool _smashed;

	protected virtual void Start()
	{
		_car = GetComponentInParent<CarBehavior>();

		GameObject sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME);
		if (sceneManager != null)
		{
			_sceneScript = sceneManager.GetComponent<BaseScene>();
		}

		// Football is played for goals: the ball and the cars bounce off the helmets.
		if (_sceneScript is FootballScene)
		{
			_immuneHelmet = true;
		}

		// A mission may make a player's helmet immune or invisible.
		Serializer.Mission mission = SingletonBase<GameManager>.Instance.currentMission;
		if (mission != null && mission.active && _car != null)
		{
			int player = _car.GetPlayer();

			if ((player == 1 && mission.useImmuneHelmetP1) || (player == 2 && mission.useImmuneHelmetP2))
			{
				_immuneHelmet = true;
			}

			if ((player == 1 && mission.useInvisibleHelmetForP1) || (player == 2 && mission.useInvisibleHelmetForP2))
			{
				foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
				{
					spriteRenderer.enabled = false;
				}
			}
		}
	}

	protected virtual void OnCollisionEnter2D(Collision2D collision)
	{
		// Nothing touches while the game is paused, as physics does not run then.
		if (_immuneHelmet || Time.timeScale == 0f)
		{
			return;
		}

		// Parts of the helmet's own car never smash it.
		if (collision.gameObject != null && _car != null && collision.gameObject.GetComponentInParent<CarBehavior>() == _car)
		{
			return;
		}

		KillPlayer();
	}

	/// <summary>
	/// Smashes the helmet: the car stops driving and the scene hears of the hit. Hits after the
	/// first, on an immune helmet or after the round has ended do nothing.
	/// </summary>
	public virtual void KillPlayer()
	{
		if (_smashed || _immuneHelmet)
		{
			return;
		}

		if (_car == null)
		{
			_car = GetComponentInParent<CarBehavior>();
		}

		if (_sceneScript == null)
		{
			GameObject sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME);
			if (sceneManager != null)
			{
				_sceneScript = sceneManager.GetComponent<BaseScene>();
			}
		}

		if (_car == null || !_car.alive || _sceneScript == null || _sceneScript.roundOver)
		{
			return;
		}

		_smashed = true;
		_car.alive = false;

		_sceneScript.HelmetHit(_car.GetPlayer(), _car.AIControlled, gameObject);
	}
}
