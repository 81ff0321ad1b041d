/*
 * Keeps this object on a fixed line through its anchor point and scales its distance along that
 * line by how far the target is from the target's own anchor point. Start records both anchor
 * points and the line's direction; Update then applies the scaling every frame.
 */
using UnityEngine;

public class DistanceMover : MonoBehaviour
{

	public Vector2 anchor;
	public Vector2 targetAnchor;

	public GameObject target;


	private float _direction;
	private float _defaultDistance;
	private float _targetDefaultDistance;
	private Vector2 _unit;
	private Vector2 _anchorLocalPosition;
	private Vector2 _targetAnchorLocalPosition;

	void Start ()
	{
		//Compute the local position from anchors
		Vector2 localPos = (Vector2)transform.localPosition;
		_direction = Mathf.Atan2 (-anchor.y, -anchor.x);
		_defaultDistance = anchor.magnitude;
		// The anchor point is fixed in local space; the object starts at distance |anchor| from
		// it, in direction -anchor.
		_anchorLocalPosition = localPos + anchor;

		_targetAnchorLocalPosition = (Vector2)target.transform.localPosition + targetAnchor;
		_targetDefaultDistance = targetAnchor.magnitude;
		_unit = (-anchor).normalized;
	}

	void Update ()
	{
		//Set the new local position to match the target's position
		float currentTargetDistance = (new Vector2 (target.transform.localPosition.x, target.transform.localPosition.y) - _targetAnchorLocalPosition).magnitude;
		// For example, with targetAnchor (0,5) the target starts 5 away from its anchor point, a
		// ratio of 1; moved to 10 away, the ratio is 2, and this object sits twice its start
		// distance from its own anchor point. targetAnchor must not be zero.
		float target_c_ratio = currentTargetDistance / _targetDefaultDistance;
		float adjustedDistance = _defaultDistance * target_c_ratio;
		Vector2 vector = _unit * adjustedDistance;
		transform.localPosition = _anchorLocalPosition + vector;
	}
}
