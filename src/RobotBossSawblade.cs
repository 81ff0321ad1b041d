/*
 * Drives a boss sawblade's Rigidbody2D in one of two modes chosen by mode. In tracking mode,
 * FixedUpdate pulls it toward player 1's helmet with a force that grows with distance. In
 * swingFreely mode, the Swing coroutine pushes it left and then right in turns. _isActive gates
 * both: tracking stops at once when it is false, while Swing finishes its current cycle and then
 * ends.
 */
using UnityEngine;
using System.Collections;

public class RobotBossSawblade : MonoBehaviour
{
    public SawMode mode;
    public float force = 44444f;
    Transform _transform;
    Rigidbody2D _rigidBody;
    BaseScene _sceneScript;
    CarBehavior _playerCar;

    bool _isActive;

    public enum SawMode { tracking, swingFreely};

    void Awake()
    {
        _transform = transform;
        _rigidBody = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        _isActive = true;
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        LocatePlayer();

        //Start coroutines
        if (mode == SawMode.swingFreely)
        {
            // Swing is started here and by ToggleMoving, so changing mode alone does not start
            // swinging.
            StartCoroutine(Swing());
        }
    }

    public void ToggleMoving(bool toggle)
    {
        // A free swing ends once switched off, so switching it on again starts a new one.
        bool restartSwing = toggle && !_isActive && mode == SawMode.swingFreely;
        _isActive = toggle;
        if (restartSwing)
        {
            // StopAllCoroutines ends any Swing still finishing its last cycle, so only one runs at
            // a time.
            StopAllCoroutines();
            StartCoroutine(Swing());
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

    IEnumerator Swing ()
    {
        // move rises to rotateTime at rotateTime per second and falls back at the same rate, so
        // with rotateTime 2 each cycle is 1 s pushing left and then 1 s pushing right. _isActive
        // is checked only between cycles.
        float rotateTime = 2f;
        float move = 0f;


        while (_isActive == true)
        {
            while(move < 1f*rotateTime)
            {
                move += Time.deltaTime * rotateTime;
                _rigidBody.AddForce(Vector3.left * Time.deltaTime * 3444444f);
                yield return 0;
            }

            while (move > 0f)
            {
                move -= Time.deltaTime * rotateTime;
                _rigidBody.AddForce(Vector3.right * Time.deltaTime * 3444444f);
                yield return 0;
            }
            yield return 0;
        }
    }

    void FixedUpdate()
    {
        if (mode == SawMode.tracking)
        {
            if (_isActive && _playerCar != null)
            {
                Vector2 direction = (Vector2)_transform.position - _playerCar.Helmet.position;
                // In FixedUpdate, deltaTime is the fixed step. For example, 10 units away with a
                // 0.02 s step, the force is 10 × 44444 × 0.02 ≈ 8889.
                _rigidBody.AddForce(-direction * force * Time.deltaTime);
            }
        }
    }
}
