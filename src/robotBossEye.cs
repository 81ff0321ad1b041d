/*
 * Pulls the boss eye's Rigidbody2D, held by a SpringJoint2D, toward player 1's helmet each physics
 * step while tracking is on. MasterComputer calls TakeDamage on each counted hit and again at
 * death. That call stops tracking, swaps the sprite, removes spring damping and shakes the eye.
 * Tracking and the normal look return only through OnEnable.
 */
using UnityEngine;
using System.Collections;

public class robotBossEye : MonoBehaviour
{
    Transform _transform;
    Rigidbody2D _rigidBody;
    BaseScene _sceneScript;
    CarBehavior _playerCar;
    SpriteRenderer _renderer;
    SpringJoint2D _joint;

    public Sprite normalSprite;
    public Sprite damagedSprite;

    bool _trackingPlayer;

    void Awake()
    {
        _transform = transform;
        _rigidBody = GetComponent<Rigidbody2D>();
        _renderer = GetComponent<SpriteRenderer>();
        _joint = GetComponent<SpringJoint2D>();
    }

	// Use this for initialization
	void Start ()
    {
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        LocatePlayer();
	}

    void OnEnable()
    {
        _joint.dampingRatio = 0.5f;
        _trackingPlayer = true;
        _renderer.sprite = normalSprite;
    }

    public void TakeDamage()
    {
        StartCoroutine(DoDamageEffects());
    }

    public void StartDeathStare()
    {
        _transform.position = _transform.parent.position;
        _rigidBody.isKinematic = true;
        _renderer.sprite = damagedSprite;
    }

    /// <summary>
    /// Applies twenty random impulses of up to 200 × mass on each axis, 0.17 s apart, so the
    /// shaking lasts about 3.4 s.
    /// </summary>
    IEnumerator DoDamageEffects ()
    {
        _trackingPlayer = false;
        _renderer.sprite = damagedSprite;
        _joint.dampingRatio = 0f;
        int shakes = 0;
        float force = _rigidBody.mass * 200f;
        while(shakes < 20)
        {
            _rigidBody.AddForce(new Vector2(Random.Range(-force, force), Random.Range(-force, force)), ForceMode2D.Impulse);
            shakes++;
            yield return new WaitForSeconds(0.17f);
        }
    }

    void LocatePlayer()
    {
        foreach (CarBehavior car in _sceneScript.cars)
        {
            if (car.GetPlayer() == 1)
            {
                _playerCar = car;
                break;
            }
        }
    }

    void FixedUpdate()
    {
        if (_trackingPlayer && _playerCar != null)
        {
            Vector2 direction = (Vector2)_transform.position - _playerCar.Helmet.position;
            // The force is the helmet offset times 200 × mass, so the pull grows with distance and
            // gives the same acceleration for any mass.
            _rigidBody.AddForce(-direction * _rigidBody.mass * 200f * Time.deltaTime);
        }
    }
}
