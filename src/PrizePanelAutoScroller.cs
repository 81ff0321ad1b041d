/*
 * Scrolls a panel left in steps of `horizontalMovement`, pausing `waitTime` between them, and
 * jumps back to the start position after `elementAmount` − 1 steps.
 */
using UnityEngine;
using System.Collections;

public class PrizePanelAutoScroller : MonoBehaviour
{
	private Coroutine animation;

	public AnimationCurve move;
	
	private Transform _transform;
	private Vector3 _originalPosition;
	
	public float horizontalMovement = 119;
	public int elementAmount = 4;
	public float transitionTime = 0.5f;
	public float waitTime = 1.5f;
	
	void Awake()
	{
		_transform = transform;
		_originalPosition = _transform.position;
	}
	
	void OnEnable()
	{
		animation = StartCoroutine(MovementLoop());
	}
	
	/// <summary>
	/// Each step eases along `move` over `transitionTime`, then snaps to exactly one step further.
	/// With 4 elements, three slides happen before the reset, and every enable restarts from the
	/// original position.
	/// </summary>
	IEnumerator MovementLoop()
	{
		int element = 1;
		_transform.position = _originalPosition;
		
		while( true )
		{
			yield return new WaitForSeconds(waitTime);
			
			//start the transition animation
			float start = Time.time;
			Vector3 startPosition = _transform.position;
			
			Vector3 pos = Vector3.zero;
			float transitionPassed = 0;
			
			while( Time.time < start+transitionTime)
			{
				pos = _transform.position;
				transitionPassed = (Time.time-start)/transitionTime;
				transitionPassed = move.Evaluate(transitionPassed);
				
				pos.x = startPosition.x - (horizontalMovement*transitionPassed);
				_transform.position = pos;
				
				yield return null;
			}
			
			pos.x = startPosition.x -horizontalMovement;
			_transform.position = pos;
			
			++element;
			if( element >= elementAmount )
			{
				_transform.position = _originalPosition;
				element = 1;
			}
		}
	}
}
