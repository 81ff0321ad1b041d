/*
 * Adds a new random torque between forceRange.x and forceRange.y to the attached 2D rigidbody
 * every frame.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class RandomTorque : MonoBehaviour
{
    public Vector2 forceRange;
    private Rigidbody2D _rb;

    private void Awake ()
    {
        _rb = GetComponent<Rigidbody2D>();
    }

    private void Update ()
    {
        _rb.AddTorque(Random.Range(forceRange.x, forceRange.y));
    }
}
