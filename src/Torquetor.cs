/*
 * Spins a Rigidbody2D at a set angular velocity, with an optional random sign, random magnitude
 * and random start delay.
 */
using UnityEngine;

public class Torquetor : MonoBehaviour
{
	public float angularVelocity = 100.0f;
	public bool randomDirection = true;
	public float minAngularVelocity;
	public float maxAngularVelocity;
	private Rigidbody2D _rigidbody2D;
	public float startDelay;
	public float minStartDelay;
	public float maxStartDelay;
	private float _startTime;

	private void Awake()
	{
		_rigidbody2D = GetComponent<Rigidbody2D>();

		if(randomDirection && Random.Range(0.0f, 1.0f) > 0.5f)
		{
			// Flip happens in Awake; a random range in Start keeps this sign.
			angularVelocity *= -1.0f;
		}
	}

	private void Start()
	{
		if(minStartDelay > 0.0f || maxStartDelay > 0.0f)
		{
			startDelay = Random.Range(minStartDelay, maxStartDelay);
		}

		if(minAngularVelocity > 0.0f || maxAngularVelocity > 0.0f)
		{
			// A flipped -100 with a range of 50 to 80 becomes a value such as -65: the sign is
			// kept and the magnitude is replaced.
			angularVelocity = (angularVelocity < 0.0f ? -1.0f : 1.0f) * Random.Range(minAngularVelocity, maxAngularVelocity);
		}

		_startTime = Time.time;

		if(startDelay == 0.0f)
		{
			_rigidbody2D.angularVelocity = angularVelocity;
		}

	}

	private void FixedUpdate()
	{
		if(Time.time > _startTime + startDelay)
		{
			// The spin is reapplied every physics step once the delay has passed, so any change
			// from collisions is overwritten on the next step.
			_rigidbody2D.angularVelocity = angularVelocity;
		}
	}
}
