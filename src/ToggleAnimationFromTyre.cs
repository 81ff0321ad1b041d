/*
 * Ties a SimpleFrameAnimation's frame interval to how fast a tyre spins.
 */
using UnityEngine;

public class ToggleAnimationFromTyre : MonoBehaviour
{
	public float speed = 1.0f;
	public Transform tyre;
	private Rigidbody2D _tyre;
	private SimpleFrameAnimation _animator;
	public float minTime;
	private float _alpha;

	private void Awake()
	{
		_animator = GetComponent<SimpleFrameAnimation> ();	
		_tyre = tyre.GetComponent<Rigidbody2D> ();
	}

	private void Update()
	{
		float tyreVel = _tyre.angularVelocity / 100.0f * speed;

		if(tyreVel < 0)
		{
			tyreVel = -tyreVel;
		}

		_alpha = 1.0f / tyreVel;
		_alpha = Mathf.Clamp(_alpha, minTime, 1.0f);

		if(_alpha > 0.9f)
		{
			// An angular velocity of 500 with speed 1 gives 0.2 s per frame. A still tyre gives
			// infinity, which is clamped to 1 and then set to 999, freezing the animation.
			_alpha = 999;
		}

		_animator.timeBetweenFrames = _alpha;
	}
}
