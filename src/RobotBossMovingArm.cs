using UnityEngine;

/// <summary>
/// Moves the part on an ellipse around the spot where moving was turned on; movementArea gives the
/// x and y radii.
/// </summary>
public class RobotBossMovingArm : MonoBehaviour
{
    public Vector2 movementArea;
    public float frequence = 1f;
    private Vector3 _defaultPosition;

    Transform _transform;
    bool _isMoving;
    Vector3 _movementAxis;
    float _startTime;

    public void ToggleMoving(bool toggle)
    {
        // Position and time are captured when switched on so the motion starts from there.
        _isMoving = toggle;
        if (_isMoving == true)
        {
            _startTime = Time.time;
            _movementAxis = _transform.position;
        }
    }
	// Use this for initialization
    void Awake()
    {
        _isMoving = false;
        _transform = transform;
        _defaultPosition = _transform.position;
    }
	
    /// <summary>
    /// Each activation returns the arm to its Awake position and stops it, so re-entries start from
    /// the same place.
    /// </summary>
    void OnEnable()
    {
        _isMoving = false;
        _transform.position = _defaultPosition;
    }

	// Update is called once per frame
	void FixedUpdate ()
    {
        if(_isMoving)
        {
            Vector3 pos = _movementAxis;
            // Cos(π/2 + t) is -sin(t) and y takes cos(t), a quarter turn apart, so the part goes
            // round the ellipse; it starts at the top, the y radius above the spot.
            float start = (Mathf.PI / 2) + ((Time.time - _startTime) * frequence);
            float end = (Time.time - _startTime) * frequence;
            pos.x += Mathf.Cos(start) * movementArea.x;
            pos.y += Mathf.Cos(end) * movementArea.y;

            _transform.position = pos;
        }
    }
}
