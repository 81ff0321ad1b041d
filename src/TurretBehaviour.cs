using System.Collections;
using UnityEngine;
using Utils;

/// <summary>
/// Gun on a shooting car (a car prefab with one of these anywhere below it counts as a shooting
/// car). While its car is alive and the round is on, it fires pooled BulletBehaviour shots along
/// the way it faces; on player 2's mirrored car the flipped x scale turns the shots around.
/// </summary>
public class TurretBehaviour : MonoBehaviour
{
    public GameObject bullet;
    public Transform spawnPoint;
    public float bulletVelocity = 700f;
    public float timeBetweenShots = 1.5f;
    // up to this much is added to each gap so two turrets do not fire in step
    public float randomExtraDelay = 0.5f;
    public float initialDelay = 1f;
    public string[] shootSounds;

    private DynamicGameObjectPool _bulletPool;
    private Transform _bulletContainer;
    private Transform _transform;
    private CarBehavior _car;
    private BaseScene _sceneScript;

    void Start()
    {
        _transform = transform;
        _car = GetComponentInParent<CarBehavior>();

        GameObject sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME);
        if (sceneManager != null)
        {
            _sceneScript = sceneManager.GetComponent<BaseScene>();
        }

        if (bullet == null || _car == null || _sceneScript == null)
        {
            // a car shown outside a match does not shoot
            return;
        }

        // the shots live outside the car, so they fly free of its movement and of the turret's turn
        _bulletContainer = new GameObject(gameObject.name + "Bullets").transform;
        _bulletPool = new DynamicGameObjectPool(bullet, 5, 1, _bulletContainer);
        StartCoroutine(FireBullets());
    }

    void OnDestroy()
    {
        if (_bulletContainer != null)
        {
            Destroy(_bulletContainer.gameObject);
        }
    }

    private IEnumerator FireBullets()
    {
        yield return new WaitForSeconds(initialDelay);

        while (true)
        {
            if (CanShoot())
            {
                Shoot();
            }
            yield return new WaitForSeconds(timeBetweenShots + Random.Range(0f, randomExtraDelay));
        }
    }

    private bool CanShoot()
    {
        return _car.alive && _car.GetPlayer() != 0 && !_sceneScript.roundOver;
    }

    private void Shoot()
    {
        GameObject shot = _bulletPool.AcquireObject();
        Transform from = spawnPoint != null ? spawnPoint : _transform;
        shot.transform.position = from.position;

        Vector3 velocity = FacingSign() * _transform.right * bulletVelocity;

        BulletBehaviour bulletScript = shot.GetComponent<BulletBehaviour>();
        bulletScript.owner = _car;
        bulletScript.SetBulletVelocity(velocity);

        if (shootSounds.Length > 0)
        {
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(shootSounds, 0.6f);
        }
    }

    /// <summary>
    /// -1 when an odd number of this object and its parents are mirrored on x, 1 otherwise.
    /// </summary>
    private float FacingSign()
    {
        float sign = 1f;
        for (Transform t = _transform; t != null; t = t.parent)
        {
            if (t.localScale.x < 0f)
            {
                sign = -sign;
            }
        }
        return sign;
    }
}
