using UnityEngine;

/// <summary>
/// One tyre of a car: spins at the velocity the car asks for, tells the car when it touches or
/// leaves the ground, water and boosters, and kicks up dust while it spins on the ground.
/// </summary>
public class TyreBehaviour : MonoBehaviour
{
	public bool addWheelJointAutomatically = true;

	// Set by CarBehavior in its Awake, to the joint that holds this tyre on the body.
	[HideInInspector]
	public WheelJoint2D wheelJoint;

	private CarBehavior _car;
	private Rigidbody2D _body;
	private ParticleSystem _dust;
	private int _groundContacts;

	private CarBehavior Car
	{
		get
		{
			if (_car == null)
			{
				_car = GetComponentInParent<CarBehavior>();
			}
			return _car;
		}
	}

	private void Awake()
	{
		_body = GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// The velocity is in radians per second, the rigidbody's in degrees per second. A positive
	/// velocity turns the tyre counter-clockwise, which rolls the car to the left.
	/// </summary>
	public void SetVelocity(float velocity)
	{
		if (_body != null)
		{
			_body.angularVelocity = velocity * Mathf.Rad2Deg;
		}
	}

	/// <summary>
	/// Puts a copy of the dust effect on this tyre. It plays while the tyre spins on the ground.
	/// </summary>
	public void InitTyreDust(GameObject tyreDust)
	{
		if (tyreDust == null)
		{
			return;
		}

		if (_dust != null)
		{
			Destroy(_dust.gameObject);
		}

		GameObject dust = (GameObject)Instantiate(tyreDust, transform.position, Quaternion.identity);
		dust.transform.parent = transform;
		_dust = dust.GetComponent<ParticleSystem>();

		if (_dust != null)
		{
			_dust.Stop();
		}
	}

	private void Update()
	{
		if (_dust == null)
		{
			return;
		}

		// Dust flies while the tyre is on the ground and the car is being driven.
		bool spinning = _groundContacts > 0 && Car != null && Car.alive && Car.Input != 0f && Time.timeScale != 0;
		if (spinning && !_dust.isPlaying)
		{
			_dust.Play();
		}
		else if (!spinning && _dust.isPlaying)
		{
			_dust.Stop();
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (IsOwnPart(collision.gameObject) || Car == null)
		{
			return;
		}

		_groundContacts++;
		Car.TyreTouchedGround(gameObject);
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		if (IsOwnPart(collision.gameObject) || Car == null)
		{
			return;
		}

		// The car counts tyres, not contacts, so it hears of the tyre leaving only when the last
		// contact ends.
		_groundContacts = Mathf.Max(_groundContacts - 1, 0);
		if (_groundContacts == 0)
		{
			Car.TyreLeftGround(gameObject);
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (Car == null)
		{
			return;
		}

		if (other.CompareTag("Water"))
		{
			Car.TyreEnteredWater(gameObject);
		}
		else if (other.CompareTag("Booster"))
		{
			Car.TyreEnteredBooster(gameObject, BoosterDirection(other));
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (Car == null)
		{
			return;
		}

		if (other.CompareTag("Water"))
		{
			Car.TyreExitedWater(gameObject);
		}
		else if (other.CompareTag("Booster"))
		{
			Car.TyreExitedBooster(gameObject, BoosterDirection(other));
		}
	}

	/// <summary>
	/// A booster pushes the way its right side points: "right" when that is towards +x.
	/// </summary>
	private string BoosterDirection(Collider2D booster)
	{
		return booster.transform.right.x >= 0f ? "right" : "left";
	}

	private bool IsOwnPart(GameObject other)
	{
		return other != null && Car != null && other.GetComponentInParent<CarBehavior>() == Car;
	}
}
