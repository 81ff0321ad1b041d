/*
 * Pulls each Rigidbody2D inside the trigger toward origoObj every physics step with a force of
 * pullForce × (mass + 9), the same at any distance. Bodies named BlueLaser(Clone) or
 * RedLaser(Clone) are not pulled.
 */
using UnityEngine;

public class TractorBeam : MonoBehaviour {
    public GameObject origoObj;
    public float pullForce;
    Transform _origo;

    void Awake()
    {
        _origo = origoObj.transform;
    }

	void OnTriggerStay2D(Collider2D other)
    {
        Rigidbody2D otherRigidbody2D = other.GetComponent<Rigidbody2D>();
        if(otherRigidbody2D != null)
        {
            Vector3 axis = _origo.position;
            Vector2 direction = ((Vector2)_origo.position - otherRigidbody2D.position);
            Vector2 unitDirection = direction.normalized;
            // A mass-1 body gets 10 × pullForce and a mass-11 body 20 ×, a narrower spread than
            // mass alone would give.
            Vector2 force = unitDirection * pullForce * (otherRigidbody2D.mass + 9);
            if(otherRigidbody2D.gameObject.name != "BlueLaser(Clone)" && otherRigidbody2D.gameObject.name != "RedLaser(Clone)")
            {
                otherRigidbody2D.AddForce(force);
            }
            
        }
    }
}
