/*
 * Runs a boss gun: after initialDelay it keeps firing type 1 rounds from the second pool at random
 * low force, while ShootMissiles and ShootSnowballs start salvos that pause that regular fire and
 * resume it when done. Each bullet takes its velocity from the spawn point's facing and scale.
 */
using System.Collections;
using Utils;
using UnityEngine;

public class krampusGun : MonoBehaviour
{
    public Transform bulletSpawnPosition;
    public float bulletVelocity = 7000.0f;
    public float timeBetweenShots = 1.5f;
    public float initialDelay = 2.0f;
    public GameObject bullet;
    public GameObject bullet2;

    private DynamicGameObjectPool _bulletPool;
    private DynamicGameObjectPool _bulletPool2;

    private Transform _transform;
    private bool _isShooting = true;
    private DynamicGameObjectPool _bulletSmokePool;
    public DynamicGameObjectPool _bulletImpactSmokePool;
    public GameObject blueBulletImpactSmokePrefab;
    public ParticleSystem turretSmoke;

    private CarBehavior _carBehavior;

    void Start() {
        _carBehavior = gameObject.GetComponentInParent<CarBehavior>();
        _transform = transform;
        _bulletPool = new DynamicGameObjectPool(bullet, 20, 1, _transform);
        _bulletPool2 = new DynamicGameObjectPool(bullet2, 20, 1, _transform);
        _bulletImpactSmokePool = new DynamicGameObjectPool(blueBulletImpactSmokePrefab, 20, 1, _transform);
        StartCoroutine(FireBullet());
    }

    public void ToggleShooting(bool toggle) {
        _isShooting = toggle;
    }

    IEnumerator FireBullet() {
        yield return new WaitForSeconds(initialDelay);

        while (true) {
            // Only this loop checks the flag; salvos fire regardless of it.
            if (_isShooting) {
                ShootBullet(1, Random.Range(100f, 200f));
            }
            
            yield return new WaitForSeconds(timeBetweenShots + Random.Range(0f, .5f));
        }
    }

    
    /// <summary>
    /// Type 0 takes from the first pool and plays a thrust sound; any other type uses the second
    /// pool silently.
    /// </summary>
    private void ShootBullet(int type = 0, float force = 300) {
        GameObject bullet;

        if (type == 0) {
            bullet = _bulletPool.AcquireObject();
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "robotboss_RocketThrust_2", "robotboss_RocketThrust_3" }, 0.6f);
        } else {
            bullet = _bulletPool2.AcquireObject();
        }

        
        BulletBehaviour bulletBehavour = bullet.GetComponent<BulletBehaviour>();

        bullet.transform.position = bulletSpawnPosition.position;

        // Speed is the force argument and the spawn point's scale sign sets direction: force 150
        // with scale x of -1 gives 150 along its negative right.
        Vector3 velocity = bulletSpawnPosition.localScale.x * bulletSpawnPosition.right * force;
        bulletBehavour.SetBulletVelocity(velocity);
    }

    public void ShootMissiles() {
        StartCoroutine(DoSalvo());
    }

    IEnumerator DoSalvo() {
        // Clearing the flag stops regular fire for the whole salvo; the end sets it true again
        // whatever ToggleShooting last set.
        _isShooting = false;
        int shots = 5;

        while (shots > 0) {
            shots--;

            ShootBullet(0, 300);

            yield return new WaitForSeconds(.3f + Random.Range(0f, .1f));
        }

        _isShooting = true;
    }

    public void ShootSnowballs() {
        StartCoroutine(SnowballSalvo());
    }

    IEnumerator SnowballSalvo() {
        _isShooting = false;
        int shots = 30;

        while (shots > 0) {
            shots--;

            ShootBullet(1, Random.Range(50f, 150f));

            // Thirty shots 0.1 to 0.2 s apart make a salvo of roughly 3 to 6 seconds.
            yield return new WaitForSeconds(.1f + Random.Range(0f, .1f));
        }

        _isShooting = true;
    }
}
