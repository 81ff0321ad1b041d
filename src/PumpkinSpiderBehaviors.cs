/*
 * Handles hits on the boss's head and legs. The head passes bullet hits and blade hits from live
 * cars to PumpkinSpider.TakeDamage; for counted hits it fires a Hit animation and aims a hurt
 * particle effect at the impact point. Each leg wiggles on its hinge until the boss escapes or the
 * leg is cut. A bullet, blade or bullet-trigger contact severs the leg, reports its name to the
 * boss and moves it under the arena. Escape and Explode reach the legs through RemoveLimits and
 * DisableJoint.
 */
using System.Collections;
using UnityEngine;
using Utils;

public class PumpkinSpiderHeadBehavior : MonoBehaviour
{
    public GameObject hurtEffect;

    private ParticleSystem _particleSystem;
    private AudioManager _audioMan;
    private PumpkinSpider _bossScript;
    private Animator _animator;

    private void Start()
    {
        _audioMan = SingletonBase<AudioManager>.Instance;
        _bossScript = GetComponentInParent<PumpkinSpider>();
        _animator = GetComponent<Animator>();

        // One particle system is created per head and reused, moved into place on every confirmed
        // hit.
        _particleSystem = Instantiate(hurtEffect).GetComponent<ParticleSystem>();
        _particleSystem.transform.parent = this.transform;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        //bullet or blade hit...
        PropertyList listScript = coll.gameObject.GetComponent<PropertyList>();
        if(coll.gameObject.CompareTag("Bullet"))
        {
            if(_bossScript.TakeDamage(coll))
            {
                HitConfirmed(coll);
            }
        }
        else if(listScript != null && listScript.HasProperty(GameObjectProperties.Blade) && coll.transform.parent != null
            && coll.transform.parent.CompareTag("Car") && coll.transform.parent.gameObject.GetComponent<CarBehavior>().alive)
        {
            if(_bossScript.TakeDamage(coll))
            {
                _bossScript.TryToPlayChainsawSound();
                HitConfirmed(coll);
            }
        }
    }

    private void HitConfirmed(Collision2D coll)
    {
        _animator.SetTrigger("Hit");
        // At zero lives the animator speed drops to 0, freezing it while the boss's Explode
        // sequence runs.
        if(_bossScript.Lives <= 0)
        {
            _animator.speed = 0;
        }

        Vector3 collisionPos = coll.transform.position;
        Vector3 monsterCenterPos = transform.position;
        Vector3 centerToCollision = collisionPos - monsterCenterPos;
        // The effect sits 10% of the way from the impact point toward the head's center.
        _particleSystem.transform.position = collisionPos + 0.1f * (monsterCenterPos - collisionPos);

        // Vector2.Angle gives 0 to 180 from straight up whichever side the hit is on, so hits left
        // of center are mirrored into 180 to 360; a 90 degree hit on the left becomes 270.
        float angleToCollision = Vector2.Angle(new Vector2(0, 1), centerToCollision);
        if(collisionPos.x < monsterCenterPos.x)
        {
            angleToCollision = 180 + (180 - angleToCollision);
        }
        Debug.Log("angleToCollision: " + angleToCollision);

        _particleSystem.transform.eulerAngles = new Vector3(angleToCollision - 90, 90, 0);
        _particleSystem.Play();
    }
}

public class PumpkinSpiderLegBehavior : MonoBehaviour
{
    private AudioManager _audioMan;
    private PumpkinSpider _bossScript;
    private HingeJoint2D _legJoint;
    private Rigidbody2D _rb;
    private Transform _levelTransform;
    private float _wiggleForce;
    /// <summary>
    /// Set only by DisableJoint when a hinge exists. Once it is true, collisions and bullet
    /// triggers are ignored and Wiggle ends.
    /// </summary>
    public bool Severed { get; private set; }

    private void Start()
    {
        _audioMan = SingletonBase<AudioManager>.Instance;
        _levelTransform = GetComponentInParent<Arena>().transform;
        _bossScript = GetComponentInParent<PumpkinSpider>();
        _legJoint = GetComponent<HingeJoint2D>();
        _rb = GetComponent<Rigidbody2D>();
        // Wiggle torque scales with the leg's mass, at 70000 per unit.
        _wiggleForce = _rb.mass * 70000;

        StartCoroutine(Wiggle());
    }

    public void RemoveLimits()
    {
        if(_legJoint != null)
        {
            _legJoint.useLimits = false;
        }
    }

    public void DisableJoint()
    {
        if(_legJoint != null)
        {
            _legJoint.enabled = false;
            Severed = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if(Severed)
        {
            return;
        }

        PropertyList listScript = coll.gameObject.GetComponent<PropertyList>();
        if(coll.gameObject.CompareTag("Bullet"))
        {
            HitConfirmed();
        }
        if(listScript != null && listScript.HasProperty(GameObjectProperties.Blade) && coll.transform.parent != null
            && coll.transform.parent.CompareTag("Car") && coll.transform.parent.gameObject.GetComponent<CarBehavior>().alive)
        {
            _bossScript.TryToPlayChainsawSound();
            HitConfirmed();
        }
    }

    /// <summary>
    /// A bullet reaching the leg as a trigger severs it and registers with the boss so it cannot
    /// then hurt the head. It also pushes the leg with an impulse of 30000 along the bullet's
    /// direction and stops colliding with the leg's solid polygon colliders.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if( other.gameObject.CompareTag( "Bullet" ) && !Severed )
        {
            HitConfirmed();
            _bossScript.BulletHitLeg( other.gameObject );

            // add push force from bullet
            Vector2 bulletVelocityDirection = other.GetComponent<Rigidbody2D>().velocity.normalized;
            _rb.AddForce( bulletVelocityDirection * 30000, ForceMode2D.Impulse );

            // stop colliding with the bullets
            PolygonCollider2D[] colliders = this.GetComponents<PolygonCollider2D>();
            foreach( PolygonCollider2D collider in colliders )
            {
                // ignore triggers
                if( !collider.isTrigger )
                {
                    Physics2D.IgnoreCollision( other, collider );
                }
            }
        }
    }

    private void HitConfirmed()
    {
        _audioMan.PlayRandomFXOneShot(new string[] { "halloween_Leg_Hit1", "halloween_Leg_Hit2", "halloween_Leg_Hit3" });
        _bossScript.TryPlayRandomBossSound();
        // The leg's name recorded on the boss lets a respawned boss remove the same leg.
        DisableJoint();
        StopAllCoroutines(); //stop wiggling
        _bossScript.LegSevered(gameObject.name);
        //take out of the spider so it doesn't get destroyed with it
        this.transform.parent = _levelTransform;
    }

    /// <summary>
    /// Every 0.5 to 2.5 s it applies the wiggle torque in a random direction, since Range(0, 2)
    /// over ints gives 0 or 1. The exit condition is checked before each wait.
    /// </summary>
    private IEnumerator Wiggle()
    {
        while(!_bossScript.IsEscaping() && !Severed)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.5f));
            float force = (UnityEngine.Random.Range(0, 2) == 0) ? -_wiggleForce : _wiggleForce;
            _rb.AddTorque(force);
        }
    }
}
