/*
 * Turns collisions on the boss head into damage calls on the parent MasterComputer and plays hurt
 * effects for hits it counts. In mission version 1 only objects tagged Bullet hurt the head;
 * otherwise any non-helmet part of a live car does. TakeDamage is the last test in each condition,
 * so it is reached only after the others pass, and HandleDamage runs only when it returns true.
 */
using UnityEngine;

public class robotBossHead : MonoBehaviour {
    MasterComputer _bossScript;
    Transform _transform;
    ParticleSystem _particleSystem;
    ParticleSystem _particleSystem2;
    public GameObject hurtEffect;
    public ParticleSystem smallPieces;
    GameManager _gman;
    BaseScene _sceneScript;

    void Start()
    {
        _gman = SingletonBase<GameManager>.Instance;
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        _bossScript = GetComponentInParent<MasterComputer>();
        _transform = transform;
        _particleSystem = Instantiate<GameObject>(hurtEffect).GetComponent<ParticleSystem>();
        _particleSystem.transform.parent = transform;
        // The hurt effect is parked far off at x 1000 and stopped until a hit moves it.
        _particleSystem.transform.position = new Vector3(1000, 0, 0);
        _particleSystem.Stop();
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (_sceneScript.roundOver) return;

        if (_gman.currentMission.missionVersion == 1)
        {
            if (coll.gameObject.tag == "Bullet" && _bossScript.TakeDamage())
            {
                HandleDamage(coll);
            }   
        }
        else
        {
            if (coll.transform.parent != null && coll.transform.parent.tag == "Car" &&
                coll.transform.parent.gameObject.GetComponent<CarBehavior>().alive &&
                coll.transform.tag != "Helmet" && _bossScript.TakeDamage())
            {
                HandleDamage(coll);
            }
        }
    }

    void HandleDamage (Collision2D coll)
    {
        Vector3 collisionPos = coll.transform.position;
        Vector3 objectPos = transform.position;
        Vector3 direction = collisionPos - objectPos;

        // Places the effect a tenth of the way from the collider toward the head; for example, a
        // collider at (0,0) and a head at (10,0) give (1,0).
        _particleSystem.transform.position = collisionPos + (0.1f) * (objectPos - collisionPos);
        _particleSystem.Play();
        smallPieces.Play();
    }
}
