using UnityEngine;

/// <summary>
/// Spins the object around z at speed degrees per second. SpriteEffect3D copies the speed of
/// parentMovement, so a stack of layers turns together.
/// </summary>
public class RotationMovement : MonoBehaviour
{
    public float speed;
    public RotationMovement parentMovement;

    private Transform _transform;

    void Awake()
    {
        _transform = transform;
    }

    void Update()
    {
        if (speed == 0f)
        {
            return;
        }

        Vector3 angles = _transform.eulerAngles;
        angles.z += speed * Time.deltaTime;
        _transform.eulerAngles = angles;
    }
}
