/*
 * Aims a gun at the first car's helmet every frame and, while shooting is toggled on, fires pooled
 * bullets at random intervals. FireBullet starts on every enable and keeps looping while the
 * object is active; ToggleShooting only decides whether each pass fires.
 */
using UnityEngine;
using System.Collections;
using Utils;


public class robotBossGun : MonoBehaviour {

    public Transform axisPoint;
    public Transform spawnPoint;
    public Transform bulletContainer;
    
    DynamicGameObjectPool _bulletPool;
    public GameObject bullet;

    BaseScene _sceneScript;
    CarBehavior _playerCar;
    Transform _transform;

    CarBehavior _carBehavior;
    bool _IsShooting;

    public float rotationSpeed = 10;
    public float bulletVelocity = 7000;
    public float timeBetweenShots = 1.5f;

    void Awake()
    {
        _IsShooting = false;
        _transform = transform;
    }

    public void ToggleShooting(bool toggle)
    {
        _IsShooting = toggle;
    }


    void Start()
    {
        _bulletPool = new DynamicGameObjectPool(bullet, 10, 1, bulletContainer);
    }

    void OnEnable()
    {
        // This first pass runs before Start builds the pool, but Awake has left _IsShooting false,
        // so the pass only waits.
        StartCoroutine(FireBullet());
    }


    void Update()
    {
        //Locate Player
        if (_sceneScript == null)
        {
            // The scene manager is found on the first Update, and the target is cars[0] rather
            // than the car whose GetPlayer() is 1.
            _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
            //Get owner 1
            _playerCar = _sceneScript.cars[0];
        }


        Vector3 targetPos = _playerCar.Helmet.position;
        Vector3 objectPos = targetPos - axisPoint.position;

        float angle = Mathf.Atan2(objectPos.y, objectPos.x) * Mathf.Rad2Deg;
        // Adding 180° faces the axis away from the target; a target straight to the right (0°)
        // gives 180°.
        angle += 180;
        Quaternion newRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        axisPoint.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * rotationSpeed);
    }

    IEnumerator FireBullet()
    {
        while (true)
        {
            if (_IsShooting)
            {
                GameObject bullet = _bulletPool.AcquireObject();
                BulletBehaviour bulletBehavour = bullet.GetComponent<BulletBehaviour>();

                bullet.transform.position = spawnPoint.position;
                // A negative x scale flips the shot to −right.
                Vector3 velocity = (_transform.localScale.x * _transform.right * bulletVelocity);

                bulletBehavour.SetBulletVelocity(velocity);

                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new[] {"robotboss_RocketThrust_2","robotboss_RocketThrust_3"},0.6f);
            }
            // With the default 1.5 s, the gap between shots is 1.5–2.5 s.
            yield return new WaitForSeconds(timeBetweenShots + Random.Range(0f, 1f));
        }
        
    }
}
