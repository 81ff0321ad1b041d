/*
 * Animates a bobblehead swinging into view by rotating a body pivot and a hand pivot, then shows a
 * promotion bubble and wobbles until hidden. AppearAnimation arms a countdown in the forward
 * direction, and FixedUpdate eases both pivots from their start angles toward their end angles.
 * When the countdown reaches zero, FixedUpdate calls ShowBubble and starts the wobble loop.
 * DisappearAnimation reverses the sweep and stops the wobble, and the object deactivates itself
 * when the reverse countdown ends. _timer, _direction and _wobbleTimer are the shared state, and a
 * negative _wobbleTimer means no wobble.
 */
using UnityEngine;
using System;

public class BobbleheadController : MonoBehaviour 
{
	float _startRotation = -60;
	float _handStartRotation = 90;
	public float rotation;
	public float appearTime = 0.4f;

	public float wobbleTime = 1.0f;
	public float wobbleAngle = 10.0f;

	public GameObject rotationPoint;
	public GameObject handRotationPoint;
	public GameObject torso;
	public Rigidbody2D head;
	private BobbleheadBubble _bubble;
	public BobbleheadBubble defaultBubble;

	public AnimationCurve easingCurve;
	public AnimationCurve wobbleCurve;

	private float _timer;
	private bool  _direction = true;
	private float _endRotation;
	private float _handEndRotation;
	/// <summary>
	/// -1 means the wobble is off; FixedUpdate only wobbles while this is zero or more.
	/// </summary>
	private float _wobbleTimer = -1;

	/// <summary>
	/// Starts true, so Hide does nothing before an AppearAnimation call that found an item.
	/// </summary>
	private bool _hidden = true;

	void Start() 
	{
	}
		
	public bool isHidden()
	{
		return _hidden;
	}

	public void AppearAnimation()
	{
		// The next item is prepared before the availability check. The default bubble is activated
		// either way, but the timer and the object are only armed when an item is available.
		SingletonBase<GameManager>.Instance.PromotionManager.SetupNextPromotionItem();
		defaultBubble.gameObject.SetActive(true);

		if (SingletonBase<GameManager>.Instance.PromotionManager.IsNextPromotionItemAvailable())
		{
			_timer = appearTime;
			_hidden = false;
			_direction = true;
			// Both pivots are reset to their start angles so every ease-in begins from the same
			// pose.
			rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _startRotation);
			handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handStartRotation);
			gameObject.SetActive(true);
		}
	}

	public void DisappearAnimation()
	{
		_timer = appearTime;
		_direction = false;
		// The wobble is stopped here so the wobble block in FixedUpdate no longer overwrites the
		// reverse sweep.
		_wobbleTimer = -1;
	}

	void FixedUpdate()
	{
		if (_timer > 0)
		{
			_timer -= Time.fixedDeltaTime;

			if (_timer <= 0)
			{
				// Clamping to zero makes t exactly 1 below, so the last step lands on the final
				// angle.
				_timer = 0;

				if (_direction)
				{
					ShowBubble();
					_wobbleTimer = 0.0f;
				}
				else
				{
					gameObject.SetActive(false);
				}
			}

			// Progress runs from 0 to 1 as the timer counts down; with appearTime 0.4 and _timer
			// 0.1, t is 0.75 before easing.
			float t = 1.0f - _timer / appearTime;
			t = easingCurve.Evaluate(t);

			if (_direction)
			{
				rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _startRotation + t * (_endRotation - _startRotation));	
				handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handStartRotation + t * (_handEndRotation - _handStartRotation));	
			} 
			else 
			{
				rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _endRotation + t * (_startRotation - _endRotation));	
				handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handEndRotation + t * (_handStartRotation - _handEndRotation));	
			}
		}

		if (_wobbleTimer >= 0)
		{
			_wobbleTimer += Time.fixedDeltaTime;
			if (_wobbleTimer >= wobbleTime)
			{
				// Subtracting rather than zeroing keeps the leftover time; with wobbleTime 1.0, a
				// timer of 1.02 becomes 0.02.
				_wobbleTimer -= wobbleTime;
			}

			float t = _wobbleTimer / wobbleTime;
			t = wobbleCurve.Evaluate(t);

			// A curve value of 0 gives the end angle minus half of wobbleAngle and 1 gives plus
			// half, so wobbleAngle 10 swings 5 degrees each way; the hand moves opposite.
			rotationPoint.transform.localEulerAngles =  new Vector3(0, 0, (_endRotation - wobbleAngle * 0.5f) + t * wobbleAngle);
			handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, (_handEndRotation + wobbleAngle * 0.5f) - t * wobbleAngle);
		}
	}

	private void ShowBubble()
	{
		Debug.Log("showing bubble");
		if (SingletonBase<GameManager>.Instance.PromotionManager.IsNextPromotionItemAvailable())
		{
			Utils.PromotionItem item = SingletonBase<GameManager>.Instance.PromotionManager.GetNextPromotionItem();
			// An item that names a prefab gets a bubble loaded from Resources, placed at the
			// default bubble's position and parent. Otherwise the default bubble is reused.
			if (item.bubblePrefabName != null) 
			{ 
				defaultBubble.gameObject.SetActive(false);
				// A custom bubble made for an earlier item is destroyed so they do not pile up.
				if (_bubble != null && _bubble != defaultBubble)
				{
					Destroy(_bubble.gameObject);
				}

				GameObject bub = (GameObject)Instantiate(Resources.Load(item.bubblePrefabName));
				bub.transform.position = defaultBubble.transform.position;
				bub.transform.SetParent(defaultBubble.transform.parent);
				_bubble = bub.GetComponent<BobbleheadBubble>();
			} 
			else 		
			{
				if (_bubble != defaultBubble) 
				{	
					if (_bubble != null) 
					{
						Destroy(_bubble.gameObject);
					}
					_bubble = defaultBubble;
				}
			}

			// The item is consumed only after the bubble has been filled with it.
			_bubble.Refresh(item);
			SingletonBase<GameManager>.Instance.PromotionManager.ConsumeNextPromotionItem();

		}
	}

	public void Hide()
	{
		if (_hidden)
			return;
		// If ShowBubble has not run yet, there is no bubble, and Hide changes nothing.
		if (_bubble == null)
			return;
		_bubble.Hide();
		DisappearAnimation();
		this._hidden = true;
	}
	public void HeadTouched()
	{
		float r = 15;
		// The angle lies between -90 and -36 degrees, so the impulse of magnitude 15 points from
		// straight down to down-right.
		float a = UnityEngine.Random.Range(-Mathf.PI * 0.5f, -Mathf.PI * 0.2f);
		Vector2 v = new Vector2(r*Mathf.Cos(a), r*Mathf.Sin(a));
		head.AddForce(v, ForceMode2D.Impulse);
	}

	public void DismissSelected()
	{
		// Hides only when the item shown in the current bubble is dismissable.
		if (_bubble.item.dismissable) 
		{
			this.Hide();
		}
	}
}
