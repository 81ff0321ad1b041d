using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This controller returns the control value required by the car script
/// to operate itself.
/// 
/// A note about frames:
/// GetControl() returns the control required for the current frame, which contains
/// information about the game world (e.g. player position and opponent position).
/// </summary>
public class AIController : ICarController {

	// Player in-game info
	private GameObject			myGameObject;		// Useful to make sure we don't target ourself.
	private Rigidbody2D 		myHead;
	private CarBehavior		 	myCarBehaviour;
	private Rigidbody2D         myBody;
	
	private List<CarBehavior>	opponentCarBehaviours;

	private string levelType = string.Empty;

	private float flippingAngle = 40.0f;
	private float flippingTolerance = 10.0f;
	private float onAirStabilizeAngle = 20.0f;
    private float levelAngle = 2.0f;
	
	/// <summary>
	/// Squared distance, so comparisons skip the square root: 3600 is 60 units, and Circuit levels
	/// raise it to 22500, 150 units.
	/// </summary>
	private float opponentCloseDistanceSq = 3600.0f;
	private float takeDownTime = .5f;
    private float startMovingDelay = 0;
	private float _timer1 = 0;
	private float _timer2 = 0;
	private float takeDownDirection = 0;
	private float takeDownTimer;
	
	private int framesPerControl = 2;
	private int controlFrame;

	/// <summary>
	/// Initializes a new instance of this class.
	/// </summary>
	/// <param name="owner"></param>
	/// <param name="cars"></param>
	/// <param name="levelType"></param>
	public AIController(GameObject owner, List<CarBehavior> cars, string levelType)
	{
		myGameObject = owner;

        myCarBehaviour = owner.GetComponent<CarBehavior>();

		myHead = myCarBehaviour.Helmet;
        myBody = myCarBehaviour.Body;
		this.levelType = levelType;
		
		// Cars already in the scene are added now; later arrivals come through BaseScene.CarAdded.
		opponentCarBehaviours = new List<CarBehavior>(1);
		// Add the cars to the list. This adds opponent cars and helmets.
		for (int i = 0; i < cars.Count; i++) 
		{
			CarAdded(cars[i]);
		}
		
		// Check to see if additional cars are entering the scene. This will happen as soon as the round begins.
		BaseScene.CarAdded += CarAdded;
		BaseScene.CarRemoved += CarRemoved;
	}
	
	/// <summary>
	/// This method returns the control (-1 for left or 1 for right) for the car to move. Zero is also an acceptable return value.
	/// </summary>
	/// <returns></returns>
	public float GetControl()
	{
		Vector3 tempMyHeadPos = Vector3.zero;
        tempMyHeadPos = myHead.position;
		Vector3 tempOpponentHeadPos = Vector3.zero;
		// Starts at float.MaxValue so the first opponent always becomes the target; with no
		// opponents the target stays null and the opponent position stays at the origin.
		float tempSqrDistBetweenHeads = float.MaxValue;
		CarBehavior targetOpponentCarBehaviour = null;
		for (int i = 0; i < opponentCarBehaviours.Count; i++) 
		{
			Vector3 headPos = Vector3.zero;
			// An opponent without a helmet is measured as if its head were at the origin.
			if (opponentCarBehaviours[i].Helmet != null)
			{
				headPos = opponentCarBehaviours[i].Helmet.position;
			}
			float sqrDistance = Vector3.SqrMagnitude(headPos - tempMyHeadPos);
			if (sqrDistance < tempSqrDistBetweenHeads)
			{
				tempSqrDistBetweenHeads = sqrDistance;
				tempOpponentHeadPos = headPos;
				targetOpponentCarBehaviour = opponentCarBehaviours[i];
			}
		}
		if (levelType.Equals("Circuit"))
		{
			opponentCloseDistanceSq = 22500;
		}
        // 1600 is 40 units squared. _timer1 only grows while this close and is cleared only in the
        // five-second branch, once _timer2 also reaches 2 seconds.
        if (tempSqrDistBetweenHeads < 1600)
        {
            _timer1 += Time.deltaTime;
        }
		// At a ratio of 1 or more the car first corrects tilt beyond 20 degrees either way, then
		// steers by which side the opponent is on.
		if (myCarBehaviour.GroundAirRatio >= 1.0d)
		{
			if (myBody.rotation < -onAirStabilizeAngle)
			{
				return -1;
			}
			else if (myBody.rotation > onAirStabilizeAngle)
			{
				return 1;
			}
			else if (tempMyHeadPos.x > tempOpponentHeadPos.x)
			{
				return 1;
			}
			else if (tempMyHeadPos.x <= tempOpponentHeadPos.x)
			{
				return -1;
			}
		}
		else
		{
			if (targetOpponentCarBehaviour == null)
			{
				return 0;
			}
			// Opponent within close range and more than 10 units higher; never applied on Tower or
			// Outside levels.
			if (tempSqrDistBetweenHeads < opponentCloseDistanceSq && tempOpponentHeadPos.y > (tempMyHeadPos.y + 10) && !levelType.Equals("Tower") && !levelType.Equals("Outside"))
			{
				if (tempMyHeadPos.x > tempOpponentHeadPos.x && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround())
				{
					return -1;
				}
				else if (tempMyHeadPos.x <= tempOpponentHeadPos.x && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround())
				{
					return 1;
				}
			}
			else if (targetOpponentCarBehaviour.size > myCarBehaviour.size && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround() && 
				tempOpponentHeadPos.y > tempMyHeadPos.y && tempSqrDistBetweenHeads < 10000 && tempMyHeadPos.x > tempOpponentHeadPos.x && !levelType.Equals("Tower") && !levelType.Equals("Outside"))
			{
				return -1;
			}
			else if (targetOpponentCarBehaviour.size > myCarBehaviour.size && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround() && 
				tempOpponentHeadPos.y > tempMyHeadPos.y && tempSqrDistBetweenHeads < 10000 && tempMyHeadPos.x < tempOpponentHeadPos.x)
			{
				return 1;
			}
            else if (_timer1 >= 5)
            {
                // After five seconds near the opponent, steer by its side while on the ground, and
                // count _timer2 whenever that is not possible.
                if (tempMyHeadPos.x > tempOpponentHeadPos.x && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround())
                {
                    return -1;
                }
                else if (tempMyHeadPos.x <= tempOpponentHeadPos.x && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround())
                {
                    return 1;
                }
                _timer2 += Time.deltaTime;
                if (_timer2 >= 2)
                {
                    _timer1 = 0;
                    _timer2 = 0;
                }
            }
			else
			{
				// Tilt beyond 50 degrees, flippingAngle plus flippingTolerance, adds to
				// takeDownTimer; after 0.5 s in total the car steers back until within 2 degrees
				// of level, which resets the timer.
				if (takeDownTimer >= takeDownTime)
				{
					if (takeDownDirection >= 0)
					{
						if (myBody.rotation > -levelAngle)
						{
							takeDownTimer = 0;
						}

						return -1;
					}
					else
					{
						if (myBody.rotation < levelAngle)
						{
							takeDownTimer = 0;
						}
						return 1;
					}
				}
				else if (tempMyHeadPos.x > tempOpponentHeadPos.x && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround())
				{
					return 1;
				}
				else if (tempMyHeadPos.x <= tempOpponentHeadPos.x && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround())
				{
					return -1;
				}
				else if (myBody.rotation >= (flippingAngle + flippingTolerance))
				{
					takeDownTimer += Time.deltaTime;
					takeDownDirection = -1;
					return 1;
				}
				else if (myBody.rotation < -(flippingAngle + flippingTolerance))
				{
					takeDownTimer += Time.deltaTime;
					takeDownDirection = 1;
					return -1;
				}
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Must be called when the controller is discarded, since the static BaseScene events otherwise
	/// keep it alive and still feed it cars.
	/// </summary>
	public void Destroy()
	{
		BaseScene.CarAdded -= CarAdded;
		BaseScene.CarRemoved -= CarRemoved;
	}
	
	/// <summary>
	/// Adds the car to its list of opponent cars. This check makes sure the car is not itself and that it is not on the same team.
	/// </summary>
	/// <param name="carScript"></param>
	private void CarAdded(CarBehavior carScript)
	{
		// Skips this controller's own car; cars with the same player number count as teammates and
		// are never targeted.
		if (carScript.gameObject == myGameObject)
		{
			return;
		}
		if (carScript.GetPlayer() != myCarBehaviour.GetPlayer())
		{
			opponentCarBehaviours.Add(carScript);
		}
	}
	
	/// <summary>
	/// Removes the car from its list of opponent cars. This check makes sure the car is not itself and that it is not on the same team.
	/// </summary>
	/// <param name="carScript"></param>
	private void CarRemoved(CarBehavior carScript)
	{
		if (carScript == myGameObject)
		{
			return;
		}
		if (carScript.GetPlayer() != myCarBehaviour.GetPlayer())
		{
			opponentCarBehaviours.Remove(carScript);
		}
	}
}
