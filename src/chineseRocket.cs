/*
 * Drives a fired rocket: SetBulletVelocity aims it along the given velocity, keeps its speed as
 * thrust strength, attaches a trail and schedules Disable after the lifetime plus up to one random
 * second. Update thrusts along the nose until maxSpeed and brakes lightly above it. Disable spawns
 * the explosion effects, knocks back nearby rigidbodies, plays the firework sound, frees the trail
 * and deactivates the object.
 */
using Utils;
using UnityEngine;

public class chineseRocket : MonoBehaviour
{
    public float maxSpeed = 100;
    public bool explosive = true;
    public float explosionForce = 1500f;
    public float explosionRadius = 150;
    public GameObject trail;
    public GameObject trailStartPosition;
    public GameObject explosion;

    private Rigidbody2D _rigidbody;
    private Transform _transform;
    private float _force;
    private GameObject _trail;
    private GameObject _explosion;

    public void SetBulletVelocity(Vector3 velocity, float lifeTime) {
        _rigidbody = GetComponent<Rigidbody2D>();
        _transform = transform;

        // This difference equals velocity itself, so the angle below is just the velocity's
        // heading; (0, 5, 0) gives 90 degrees.
        Vector3 normalizedPos = ((transform.position + velocity) - transform.position);
        float ang = Mathf.Atan2(normalizedPos.y, normalizedPos.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(ang, Vector3.forward);

        _force = velocity.magnitude;
        // Disable relies on _transform set above, so it must only run after this call.
        Invoke("Disable", lifeTime + Random.Range(0f, 1f));
        
        if (trail != null) {
            _trail = (GameObject)Instantiate(trail, trailStartPosition.transform.position, Quaternion.identity);
            _trail.transform.parent = _transform;
        }
    }

    public void SetExplosion(GameObject explosion) {
        _explosion = explosion;
    }

    private void Disable() {
        if (explosion != null) {
            GameObject exp = (GameObject)Instantiate(explosion, _transform.position, Quaternion.identity);
        }

        if (_explosion) {
            _explosion.transform.position = _transform.position;
            _explosion.SetActive(true);
            _explosion.GetComponent<ImpactSmokeBehaviour>().PlayImpactSmokeAnimation();
        }

        if (explosive) {
            // Hurt nearby objects via an explosion
            Vector3 explosionPos = _transform.position;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, explosionRadius);
            foreach (Collider2D hit in colliders) {
                Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();
                if (rb != null) {
                    Vector2 dir = rb.position - (Vector2)_transform.position;

                    float pythag = dir.magnitude;                                   // Find original hypotenuse
                    dir = new Vector2(dir.x, dir.y + 40f);                         // Add some height to the explosion
                    dir = dir.normalized * pythag;                                 // Reset hypotenuse

                    // Distances under 50 count as 20; a body 10 away and one 49 away get the same
                    // push, while one at 50 gets less than half of it.
                    float realdistance = dir.magnitude < 50 ? 20 : dir.magnitude;
                    // Force grows with mass, shrinks with distance and rescales if the fixed step
                    // differs from GlobalConstants.FixedDeltaTime: 1500, mass 2, matching steps
                    // and distance 100 give an impulse of 30.
                    float explosionForceReal = (explosionForce * rb.mass) / (Time.fixedDeltaTime / GlobalConstants.FixedDeltaTime) / realdistance;

                    Vector2 force = dir.normalized * explosionForceReal;

                    rb.AddForce(force, ForceMode2D.Impulse);
                }
            }
        }

        SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "Firework_explosion_big"}, 0.3f);

        if (_trail != null) {
            // Detaching keeps the trail alive after this object deactivates.
            _trail.transform.parent = null;
        }

        gameObject.SetActive(false);
    }

    void Start() {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    void Update() {
        if (_rigidbody.velocity.magnitude < maxSpeed) {
            _rigidbody.AddForce(transform.right * _force * _rigidbody.mass * Time.deltaTime);
        } else {
            _rigidbody.AddForce(-transform.right * _rigidbody.mass * Time.deltaTime);
        }
    }
}
