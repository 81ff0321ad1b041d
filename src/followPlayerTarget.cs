/*
 * Eases this object horizontally toward the Player-tagged object, keeping its own height, and
 * searches for the player each physics step until one exists; moveSpeed is SmoothDamp's smooth
 * time, so larger values follow more slowly.
 */
using UnityEngine;

public class followPlayerTarget : MonoBehaviour
{
    public float moveSpeed = 10;

    private Transform _transform;
    private GameObject _player;
    private Vector3 _velocity;

    void Start() {
        _transform = transform;
        _player = GameObject.FindGameObjectWithTag("Player");
    }

    void FixedUpdate() {
        if (_player != null) {
            Vector3 pos = _player.transform.position;
            pos.y = _transform.position.y;
            _transform.position = Vector3.SmoothDamp(_transform.position, pos, ref _velocity, moveSpeed);
        } else {
            _player = GameObject.FindGameObjectWithTag("Player");
        }
    }
}
