/*
 * Kicks the Rigidbody2D with a torque of random sign, scaled by its mass, after each random wait
 * for as long as the coroutine runs.
 */
using UnityEngine;
using System.Collections;


public class RandomWiggle : MonoBehaviour
{

    private Rigidbody2D _rb;

    public float _wiggleForce = 70000f;
    public float frequence = 2.0f;

    void Start()
    {
        _rb = GetComponent<Rigidbody2D>();
        _wiggleForce *= _rb.mass;
        StartCoroutine(Wiggle());
    }


    IEnumerator Wiggle()
    {
        while (true)
        {
            // With frequence 2, the waits fall between 0.5 and 2.5 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 0.5f + frequence));
            float force = UnityEngine.Random.Range(0, 2) == 0 ? -_wiggleForce : _wiggleForce;
            _rb.AddTorque(force);
        }
    }
}
