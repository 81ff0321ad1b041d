using UnityEngine;

/// <summary>
/// Drifts a RectTransform inside a rectSize square around its start position and rocks its rotation
/// by up to maxRotation degrees either side.
/// </summary>
public class ConstantWiggleMovement : MonoBehaviour {
	
	public float rectSize = 10.0f;
	
	public float maxRotation = 3.0f;
	
	public float movementTime = 3.0f;
	
	public float rotationTime = 3.5f;
	
	public AnimationCurve curve;
	
	private float _startRotation;
	
	private Vector2 _startPosition;
	
	private float _timer1;
	private float _timer2;
	private float _rotationTimer;
	
	private float _move1Target;
	private float _move2Target;
	
	private float _previous1Target;
	private float _previous2Target;
	
	private RectTransform _rt;
	
	void Start() {
		Reset();
	}
	
	public void Reset() {
		_timer1 = 0;
		// Offsetting the second axis and the rotation by half a period keeps x, y and rotation
		// from changing target at the same moment.
		_timer2 = movementTime / 2;
		_rotationTimer = rotationTime / 2;
		
		_rt = GetComponent<RectTransform>();
		_startRotation = _rt.localEulerAngles.z;
		_startPosition = _rt.localPosition;
		// The first step of each axis starts from the start position, not from the last target.
		_move1Target = _startPosition.x;
		_move2Target = _startPosition.y;
		
		NewMovementTarget(1);
		NewMovementTarget(2);
	}
	
	void Update () {
	
		float deltaT =  Time.deltaTime;
		
		_timer1 += deltaT;
		_timer2 += deltaT;
		_rotationTimer += deltaT;
		
		if (_timer1 > movementTime) {
			// Subtracting the period instead of zeroing keeps leftover time, so long frames do not
			// shift the phase.
			_timer1 -= movementTime;
			NewMovementTarget(1);
		}
		
		if (_timer2 > movementTime) {
			_timer2 -= movementTime;
			NewMovementTarget(2);
		}
		
		float xPos = _previous1Target + (_move1Target - _previous1Target) * curve.Evaluate((_timer1 / movementTime));
	    float yPos = _previous2Target + (_move2Target - _previous2Target) * curve.Evaluate((_timer2 / movementTime));
		
		_rt.localPosition = new Vector2(xPos, yPos);
		
		// PingPong sweeps 0..1..0, so with a 0..1 curve the angle runs from start minus
		// maxRotation to start plus maxRotation and back.
		_rt.localEulerAngles = new Vector3(0, 0, _startRotation - maxRotation + maxRotation * 2 * curve.Evaluate(Mathf.PingPong(_rotationTimer / rotationTime, 1)));
	}
	
	private void NewMovementTarget(int direction) {
		if (direction == 1) {
			//horizontal direction
			_previous1Target = _move1Target;
			_move1Target = _startPosition.x - rectSize / 2 + rectSize * Random.Range(0f, 1f);
		}
		
		if (direction == 2) {
			//vertical direction
			_previous2Target = _move2Target;
			_move2Target = _startPosition.y - rectSize / 2 + rectSize * Random.Range(0f, 1f);
		}
	}
}
