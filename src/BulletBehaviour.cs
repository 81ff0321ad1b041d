using UnityEngine;
using Utils;

/// <summary>
/// A pooled shot. The gun places it and calls SetBulletVelocity; it flies for lifeTime seconds,
/// puffs impact smoke where it hits, and then deactivates itself to go back to its pool.
/// owner is the car that fired it (null for guns that are not on a car, like the robot boss).
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class BulletBehaviour : MonoBehaviour
{
    public CarBehavior owner;

    // bullets last 8 seconds; the pumpkin spider keeps hit bullets on its ignore list that long
    public float lifeTime = 8f;
    public bool disableOnImpact = false;
    public bool alignToVelocity = true;
    public GameObject impactEffect;
    public string impactSound = string.Empty;

    private Rigidbody2D _rigidbody;
    private Transform _transform;
    private DynamicGameObjectPool _impactSmokePool;
    private bool _poolLookedUp;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _transform = transform;
    }

    public void SetBulletVelocity(Vector3 velocity)
    {
        if (owner == null)
        {
            owner = GetComponentInParent<CarBehavior>();
        }

        _rigidbody.angularVelocity = 0f;
        _rigidbody.velocity = velocity;
        AlignToVelocity(velocity);

        // a pooled bullet starts a fresh life every time it is fired
        CancelInvoke("EndOfLife");
        Invoke("EndOfLife", lifeTime);
    }

    void Update()
    {
        if (alignToVelocity && _rigidbody.velocity.magnitude > 1f)
        {
            AlignToVelocity(_rigidbody.velocity);
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        HelmetBehavior helmet = coll.gameObject.GetComponent<HelmetBehavior>();
        if (helmet != null)
        {
            CountHeadshot(helmet);
        }

        ShowImpact();

        if (disableOnImpact)
        {
            EndOfLife();
        }
    }

    private void AlignToVelocity(Vector3 velocity)
    {
        if (!alignToVelocity || velocity.magnitude <= 0f)
        {
            return;
        }
        float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
        _transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    private void ShowImpact()
    {
        if (!string.IsNullOrEmpty(impactSound))
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot(impactSound, 0.5f, Random.Range(0.8f, 1.1f));
        }

        // the krampus gun keeps a pool of impact smoke for its bullets
        if (!_poolLookedUp)
        {
            krampusGun gun = GetComponentInParent<krampusGun>();
            if (gun != null)
            {
                _impactSmokePool = gun._bulletImpactSmokePool;
            }
            _poolLookedUp = true;
        }

        GameObject smoke = null;
        if (_impactSmokePool != null)
        {
            smoke = _impactSmokePool.AcquireObject();
            smoke.transform.position = _transform.position;
        }
        else if (impactEffect != null)
        {
            smoke = (GameObject)Instantiate(impactEffect, _transform.position, Quaternion.identity);
            // a copy of its own is not pooled, so it goes once it has played
            Destroy(smoke, 3f);
        }

        if (smoke != null)
        {
            ImpactSmokeBehaviour smokeScript = smoke.GetComponent<ImpactSmokeBehaviour>();
            if (smokeScript != null)
            {
                smokeScript.PlayImpactSmokeAnimation();
            }
        }
    }

    /// <summary>
    /// A shot of player 1 that reaches a helmet still in play is a headshot (statistics, missions,
    /// the daily challenge and the achievement); on the shooter's own helmet it is a shot at
    /// oneself. The helmet smashes itself on the same contact.
    /// </summary>
    private void CountHeadshot(HelmetBehavior helmet)
    {
        if (owner == null || owner.GetPlayer() != 1 || helmet._immuneHelmet)
        {
            return;
        }

        CarBehavior target = helmet.GetComponentInParent<CarBehavior>();
        GameObject sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME);
        BaseScene sceneScript = sceneManager != null ? sceneManager.GetComponent<BaseScene>() : null;
        GameManager gman = SingletonBase<GameManager>.Instance;
        if (target == null || !target.alive || sceneScript == null || sceneScript.roundOver || gman.matchSettings.demoMode)
        {
            return;
        }

        if (target == owner)
        {
            gman.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.ShootSelf, 1);
            return;
        }

        Serializer.Statistics stats = gman.PlayerData.statistics;
        stats.Headshots++;
        gman.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.HeadShots, stats.Headshots);
        sceneScript.IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.HeadShots, 1);
    }

    private void EndOfLife()
    {
        CancelInvoke("EndOfLife");
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.angularVelocity = 0f;
        gameObject.SetActive(false);
    }
}
