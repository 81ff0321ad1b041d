/*
 * Each physics step pushes the body along its local up, with force multiplied by mass so
 * acceleration ignores mass.
 */
using UnityEngine;

public class constantPropulsion : MonoBehaviour
{
    public float force = 100;

    private Rigidbody2D _r;
    private Transform _t;

    void Awake () {
        _r = GetComponent<Rigidbody2D>();
        _t = transform;
    }
	
    void FixedUpdate() {
        _r.AddForce(_t.up * force * Time.deltaTime * _r.mass);
    }
}
