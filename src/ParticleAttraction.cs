using UnityEngine;

/// <summary>
/// Sits on the flying coins' particle system and pulls the burst to the coin counter: once the
/// coins have flown for attractionTime they have reached the counter and the system stops.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleAttraction : MonoBehaviour
{
	// The coin counter starts counting 0.7 s after the coins are played.
	public float attractionTime = 0.7f;

	private ParticleSystem _particles;
	private float _timer = -1;

	void Awake()
	{
		_particles = GetComponent<ParticleSystem>();
	}

	void LateUpdate()
	{
		if (!_particles.isPlaying)
		{
			_timer = -1;
			return;
		}
		// A new burst starts its flight the frame it is first seen playing.
		if (_timer < 0)
		{
			_timer = 0;
		}
		_timer += Time.deltaTime;
		if (_timer >= attractionTime)
		{
			_particles.Stop();
			_timer = -1;
		}
	}
}
