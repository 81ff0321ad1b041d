/*
 * Fires pooled rockets forward from spawnPoint at randomised intervals while the object stays
 * enabled, handing each rocket its velocity and lifetime through SetBulletVelocity.
 */
using System.Collections;
using Utils;
using UnityEngine;

public class fireworkTurret : MonoBehaviour
{
    public Transform spawnPoint;
    public float rotationSpeed = 10;
    public float bulletVelocity = 7000.0f;
    public float timeBetweenShots = 1.5f;
    public float lifeTime = 1.5f;
    public float initialDelay = 1f;

    private DynamicGameObjectPool _bulletPool;
    public GameObject bullet;
    public GameObject explosion;

    private Transform _transform;
    private CarBehavior _carBehavior;

    void OnEnable() {
        _transform = transform;
        // A new pool is built on every enable, so rockets from an earlier pool are not part of it.
        _bulletPool = new DynamicGameObjectPool(bullet, 10, 1, _transform);
        StartCoroutine(FireBullet());
    }

    IEnumerator FireBullet() {
        yield return new WaitForSeconds(initialDelay + Random.Range(0f,1f));

        while (true) {
            GameObject bullet = _bulletPool.AcquireObject();
            chineseRocket bulletBehavour = bullet.GetComponent<chineseRocket>();

            bullet.transform.position = spawnPoint.position;

            // The sign of localScale.x flips the shot, so a turret mirrored to -1 fires along its
            // negative right.
            Vector3 velocity = _transform.localScale.x * _transform.right * bulletVelocity;
            bulletBehavour.SetBulletVelocity(velocity, lifeTime);

            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "robotboss_RocketThrust_2", "robotboss_RocketThrust_3" }, 0.3f);

            yield return new WaitForSeconds(timeBetweenShots + Random.Range(0f, 1f));
        }
    }
}
