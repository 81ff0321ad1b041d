using UnityEngine;

/// <summary>
/// Pushes a Rigidbody2D toward the target velocity in speed and either wraps it across the limits
/// or reverses speed when it passes them.
/// </summary>
public class AdvancedElevator : MonoBehaviour {
		
    // wrap around the limits or bounce between them
    public ElevatorMovementType movement = ElevatorMovementType.oneDirection;

    public Limits limits;

    // force that the elevator moves.
    public float ascensionForce = 10000;

    // max velocity.
    public Vector2 speed = new Vector2(0, 20);

    // cache rigidbody
    private Rigidbody2D _rigidbody;

    // cache transform
    private Transform _transform;

    [System.Serializable]
    public class Limits
    {
        public float bottom;
        public float top;
        public float left;
        public float right;
    }

    public enum ElevatorMovementType
    {
        oneDirection,
        twoDirections
    }
	
    void Awake() {
			
        // cache components

        _rigidbody = GetComponent<Rigidbody2D>();
        _transform = GetComponent<Transform>();
    }

    void Update() {

        // check the upper and down limits (vertical elevator)
        if (movement == ElevatorMovementType.oneDirection)
        {

            // Leaving both limits of an axis at zero turns wrapping off for that axis.
            if (limits.top != 0 || limits.bottom != 0)
            {

				// elevator going up
                if (this._transform.position.y > limits.top)
                {
                    // Lands 0.1 inside the opposite limit so the next frame does not see it
                    // outside again and wrap it straight back.
                    TeleportToPosition(new Vector3(this._transform.position.x, limits.bottom + 0.1f, 0));
                }
					// elevator going downside
                else if (this._transform.position.y < limits.bottom)
                {
                    TeleportToPosition(new Vector3(this._transform.position.x, limits.top - 0.1f, 0));
                }
            }

            // check the left and right limits (horizontal elevator)

            if (limits.right != 0 || limits.left != 0)
            {

                // elevator going right
                if (this._transform.position.x > limits.right)
                {
                    TeleportToPosition(new Vector3(limits.left + 0.1f, this._transform.position.y, 0));
                }
                // elevator going left
                else if (this._transform.position.x < limits.left)
                {
                    TeleportToPosition(new Vector3(limits.right - 0.1f, this._transform.position.y, 0));
                }
            }
        }

        // inverter the speed of elevator on hit the limits

        if (movement == ElevatorMovementType.twoDirections)
        {
            // inverter vertical movement
            if (this._transform.position.y > limits.top && speed.y > 0)
            {
                // Each flip checks that the body is still moving outward, so staying past a limit
                // for several frames does not flip the speed back and forth.
                speed.y = -speed.y;
            }

            if (this._transform.position.y < limits.bottom && speed.y < 0)
            {
                speed.y = -speed.y;
            }

            // inverter horizontal movement

            if (this._transform.position.x > limits.right && speed.x > 0)
            {
                speed.x = -speed.x;
            }

            if (this._transform.position.x < limits.left && speed.x < 0)
            {
                speed.x = -speed.x;
            }
        }
    }

    // set the elevator to new position while the rigidbody is kinematic
    private void TeleportToPosition(Vector3 newPosition)
    {
        // The body always ends up dynamic after the move, whatever it was before.
        _rigidbody.isKinematic = true;
        _transform.position = newPosition;
        _rigidbody.isKinematic = false;
    }

    // apply physics factors
    void FixedUpdate() {

        // vertical movement
        if (_rigidbody.velocity.y > speed.y)
        {
            // Full force is applied every physics step toward the target velocity, so velocity
            // hovers around speed instead of settling on it. An axis with speed 0 keeps getting
            // pushed both ways.
            _rigidbody.AddForce(Vector2.down * ascensionForce);
        }
        else
        {
            _rigidbody.AddForce(Vector2.up * ascensionForce);
        }

        // horizontal movement
        if (_rigidbody.velocity.x > speed.x)
        {
            _rigidbody.AddForce(Vector2.left * ascensionForce);
        }
        else
        {
            _rigidbody.AddForce(Vector2.right * ascensionForce);
        }
    }
}
