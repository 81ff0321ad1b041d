/*
 * Copies target's position onto this object every frame; target must be assigned.
 */
using UnityEngine;

public class followRobotHead : MonoBehaviour
{
    public Transform target;

    private Transform _transform;

    void Start() {
        _transform = transform;
    }

    void Update() {
        _transform.position = target.position;
    }
}
