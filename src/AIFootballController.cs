using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives an AI car in football: it gets behind the ball and pushes it towards the other player's
/// goal. Player 1 attacks the goal on the right (+x), player 2 the one on the left. Without a ball in
/// play it drives at its opponents like the ordinary AI.
/// </summary>
public class AIFootballController : ICarController
{
	private CarBehavior myCarBehaviour;
	private Rigidbody2D myBody;
	private ScoreCounter scoreCounter;
	private AIController opponentController;

	private float onAirStabilizeAngle = 20.0f;
	private float flippingAngle = 40.0f;
	private float flippingTolerance = 10.0f;
	// How far past the ball (in x) the car goes before turning to push it.
	private float behindBallMargin = 15.0f;

	public AIFootballController(GameObject owner, List<CarBehavior> cars, string levelType)
	{
		myCarBehaviour = owner.GetComponent<CarBehavior>();
		myBody = myCarBehaviour.Body;

		opponentController = new AIController(owner, cars, levelType);
	}

	/// <summary>
	/// Returns -1 to go right and 1 to go left, as the car expects.
	/// </summary>
	public float GetControl()
	{
		if (scoreCounter == null)
		{
			scoreCounter = Object.FindObjectOfType<ScoreCounter>();
		}

		if (scoreCounter == null || scoreCounter.ball == null || !scoreCounter.ball.activeInHierarchy)
		{
			return opponentController.GetControl();
		}

		// In the air, only level the car out.
		if (myCarBehaviour.GroundAirRatio >= 1.0d)
		{
			if (myBody.rotation < -onAirStabilizeAngle)
				return -1;
			if (myBody.rotation > onAirStabilizeAngle)
				return 1;
			return 0;
		}

		// Tipped over too far: steer the way that puts the wheels back down.
		if (myBody.rotation >= flippingAngle + flippingTolerance)
			return 1;
		if (myBody.rotation <= -(flippingAngle + flippingTolerance))
			return -1;

		float attackDirection = myCarBehaviour.GetPlayer() == 1 ? 1f : -1f;
		float myX = myBody.position.x;
		float ballX = scoreCounter.ball.transform.position.x;

		// Positive when the ball lies between the car and the goal it attacks.
		float ballAhead = (ballX - myX) * attackDirection;

		float moveDirection = ballAhead > behindBallMargin ? attackDirection : -attackDirection;

		return moveDirection > 0f ? -1f : 1f;
	}

	public void Destroy()
	{
		opponentController.Destroy();
	}
}
