/*
 * Runs a three-life robot boss fight in which groups of robot parts descend into the scene, and
 * each counted hit sends them back up, runs a sweeper pass and brings in a different group. Start
 * hides every part and starts EnterAll. TakeDamage, called from robotBossHead, takes a life and
 * starts EscapeAll, which ends in DoSweep, which restarts EnterAll, so the cycle repeats until
 * lives reach zero. _escaping is shared by these coroutines: a counted hit sets it, which blocks
 * further damage and halts any Enter still moving, and EnterAll clears it. At zero lives Explode
 * plays the death sequence, bends Time.timeScale and finally credits a KillBoss condition on the
 * current mission.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Serializer;
using Random = UnityEngine.Random;
using Time = UnityEngine.Time;
using Utils;


public class MasterComputer : MonoBehaviour {

    Transform _transform;

    GameManager _gman;
    BaseScene _sceneScript;
    AudioManager _audioMan;

    CarBehavior _playerCar;

    public Transform level;

    public robotBossEye iris;

    public GameObject eyeDamaged1;
    public GameObject eyeDamaged2;

    /// <summary>
    /// The code uses these indices: 0 enters at every life count and must carry a
    /// RobotBossMovingArm, 1–2 enter at three lives, 3–4 at two, 5–8 at one, and 9 is the sweeper,
    /// so the array needs at least ten entries.
    /// </summary>
    public Transform[] robotParts;

    DynamicGameObjectPool _bombPool;
    public GameObject bomb;
    public Transform bombContainer;
    public Transform bombSpawnPoint;

    public Transform head;

    public GameObject bossExplosion1;
    public GameObject bossImplosion;
    public GameObject fieryExplosionPrefab;
    public GameObject afterGlowParticles;

    public GameObject _smoke1;
    public GameObject _smoke2;
    
    /// <summary>
    /// This sets the starting Lives and the first-entry sound check, but EnterAll's branches
    /// compare against the literals 3, 2 and 1, so changing it alone adds no entry sets.
    /// </summary>
    int _maxLives = 3;

    public int Lives { get; private set; }

    //ANIM
    public AnimationCurve generalEnterTween;
    /// <summary>
    /// Each curve is sampled with progress 0..1 through one move and scales that frame's step, so a
    /// curve that reaches zero before the end halts progress and that move's coroutine never
    /// finishes.
    /// </summary>
    public AnimationCurve sawEnterTween; 
    public AnimationCurve sweeperEnterTween;
    public AnimationCurve escapeTween;      
    public AnimationCurve sweeperBottomTween;
           
    public bool debugmode;
    /// <summary>
    /// This is true from a counted hit until the next EnterAll resumes. While it is set, TakeDamage
    /// ignores hits and Enter stops moving parts.
    /// </summary>
    bool _escaping;

    void Awake()
    {
        _transform = transform;
        // Lives is set in Awake so that it already equals 3 when Start launches EnterAll.
        Lives = _maxLives;
    }

    // Use this for initialization
    void Start ()
    {
        _gman = SingletonBase<GameManager>.Instance;
        _audioMan = SingletonBase<AudioManager>.Instance;
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        LocatePlayer();

        foreach(Transform t in robotParts)
        {
            // Parts start hidden, and Enter activates each one only after its own delay. Null
            // slots are skipped here.
            if(t != null) t.gameObject.SetActive(false);
        }

        _bombPool = new DynamicGameObjectPool(bomb, 10, 1, bombContainer);
        
        //enter all the robotparts
        StartCoroutine(EnterAll(2f));

    }

    /// <summary>
    /// This takes the first car whose GetPlayer() returns 1. If none does, _playerCar stays null.
    /// </summary>
    void LocatePlayer()
    {
        foreach(CarBehavior car in _sceneScript.cars)
        {
            if (car.GetPlayer() == 1)
            {
                _playerCar = car;
                break;
            }
        }
    }

    /// <summary>
    /// Brings in the part group for the current life count, each part with its own delay, at speed
    /// 1.5. The first entry plays the turn-on sound before the wait, and later entries play RoboIn
    /// after it.
    /// </summary>
    IEnumerator EnterAll(float wait = 0f)
    {
        if(Lives == _maxLives) _audioMan.FXPlayOneShot("robotboss_RoBossTurnOn", 1.5f);

        yield return new WaitForSeconds(wait);

        // Clearing the flag here re-arms TakeDamage after a hit. It must come before the Enter
        // calls, because Enter stops a part as soon as it sees the flag set.
        _escaping = false;
        

        //MAX HP ENTER
        if (Lives==3) {

            StartCoroutine(Enter(robotParts[0], 2f, 1.5f));
            StartCoroutine(Enter(robotParts[1], 0f, 1.5f));
            // At three lives, part 1 arrives at once, part 2 follows after 0.5 s on the eased
            // curve, and part 0 comes after 2 s.
            StartCoroutine(Enter(robotParts[2], 0.5f, 1.5f, true));

        }
        
        //2 HP ENTER
        if(Lives == 2)
        {
            _audioMan.FXPlayOneShot("robotboss_RoboIn");

            StartCoroutine(Enter(robotParts[0],2f, 1.5f));
            StartCoroutine(Enter(robotParts[3],0f, 1.5f, true));
            StartCoroutine(Enter(robotParts[4],1f, 1.5f, true));
        }
        
        //1HP ENTER
        if(Lives == 1)
        {
            _audioMan.FXPlayOneShot("robotboss_RoboIn");

            StartCoroutine(Enter(robotParts[5],0f, 1.5f, true));
            StartCoroutine(Enter(robotParts[6],0.5f, 1.5f, true));
            StartCoroutine(Enter(robotParts[7],1.5f, 1.5f));
            StartCoroutine(Enter(robotParts[8],2f, 1.5f));
            StartCoroutine(Enter(robotParts[0],2.5f, 1.5f));
        }

        yield return new WaitForSeconds(5f);
        
    }

    /// <summary>
    /// After 1.5 s, every active part rises out. Each part's start delay grows by a random 0–1 s
    /// over the previous one, and its speed is 2–3; for example, three parts could start at 0, 0.4
    /// and 1.1 s. Four seconds later the sweeper runs, moving right at two lives and left
    /// otherwise.
    /// </summary>
    IEnumerator EscapeAll()
    {
        yield return new WaitForSeconds(1.5f);

        float waitTime = 0f;
        
        foreach(Transform part in robotParts)
        {
            if (part != null && part.gameObject.active)
            {
                StartCoroutine(Escape(part, waitTime, 2f + Random.Range(0f, 1f)));
                waitTime += Random.Range(0f, 1f);
            }
        }

        yield return new WaitForSeconds(4f);

        if(Lives == 2)
        {
            StartCoroutine(DoSweep(robotParts[9], 1));
        } else
        {
            StartCoroutine(DoSweep(robotParts[9], -1));
        }
    }

    //Robot Leaves
    IEnumerator Escape(Transform part, float wait = 2f, float speed = 1f)
    {
        // Arms go idle before the delay, so they stop acting while waiting to leave.
        if(part.GetComponent<ArmController>())
        {
            part.GetComponent<ArmController>().ToggleArmMechanics(false);
        }

        yield return new WaitForSeconds(wait);

        if (part.name == "head_attachpoint") _audioMan.FXPlayOneShot("robotboss_RoboIn");

        float xDefault = part.position.x;

        // i counts how far the part has risen, starting at 1, so the loop ends after a little over
        // 179 units at any frame rate. At 60 fps, speed 2 and a curve value of 1, each step is
        // about 1.67 units.
        float i = 1f;
        while (i <= 180f)
        {
            float move = Time.deltaTime * 50f * speed;

            move *= escapeTween.Evaluate(i/180f);

            i += move;
            Vector3 pos = part.position;
            // x is reset around the starting x each frame rather than accumulated, so the part
            // jitters within ±1 unit instead of drifting.
            pos.x = xDefault + Random.Range(-1f, 1f);
            pos.y += move;
            part.position = pos;
            yield return 0;
        }
        // Hidden parts are skipped by the next EscapeAll and by Explode's debris loop.
        part.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits, shows the part and lowers it by a little over 179 units, then switches its arm
    /// mechanics on.
    /// </summary>
    IEnumerator Enter(Transform part, float wait = 2f, float speed = 1f, bool easedMovement = false)
    {
        yield return new WaitForSeconds(wait);
        part.gameObject.SetActive(true);
        //MOVE MACHINE PART DOWN (into screen)

        float xDefault = part.position.x;

        float i = 1f;
        while(i <= 180f)
        {
            // A hit during entry leaves the part where it stopped, with its arm mechanics off.
            // EscapeAll then lifts it from that height.
            if (_escaping) yield break;

            float move = Time.deltaTime * 50f * speed;
            if (easedMovement) move *= sawEnterTween.Evaluate(i / 180f);
            else move *= generalEnterTween.Evaluate(i / 180f);


            i += move;
            Vector3 pos = part.position;
            pos.y -= move;
            part.position = pos;
            yield return 0;
        } 
        if(part.GetComponent<ArmController>())
        {
            part.GetComponent<ArmController>().ToggleArmMechanics(true);
        }
        
    }

    /// <summary>
    /// Drives the sweeper at speed 1.7 down about 230 units, sideways about 340 units times dir,
    /// and back up about 230, then hides it. The first hit sweeps right (dir 1) and the second left
    /// (dir -1), so the second pass ends near the original x.
    /// </summary>
    IEnumerator DoSweep(Transform part, int dir = 1)
    {
        float speed = 1.7f;

        part.gameObject.SetActive(true);
        //MOVE MACHINE PART DOWN (into screen)

        float xDefault = part.position.x;


        _audioMan.FXPlayOneShot("robotboss_RoboIn");

        float i = 1f;

        while (i <= 230f)
        {
            float move = Time.deltaTime * 50f * speed;
            
            move *= sweeperEnterTween.Evaluate(i / 230f);
            
            i += move;
            Vector3 pos = part.position;
            pos.y -= move;
            part.position = pos;
            yield return 0;
        }

        i = 0f;
        while (i <= 340f)
        {
            float move = Time.deltaTime * 50f * speed;

            move *= sweeperBottomTween.Evaluate(i / 340f);

            i += move;
            Vector3 pos = part.position;
            pos.x += move * dir;
            part.position = pos;
            yield return 0;
        }

        i = 0f;
        while (i <= 230f)
        {
            float move = Time.deltaTime * 50f * speed;

            move *= escapeTween.Evaluate(i / 230f);

            i += move;
            Vector3 pos = part.position;
            pos.y += move;
            part.position = pos;
            yield return 0;
        }

        part.gameObject.SetActive(false);
        
        // This closes the hit cycle: EnterAll clears _escaping, so no further damage counts until
        // the sweeper has finished.
        StartCoroutine(EnterAll());


    }

    /// <summary>
    /// Returns true only for a counted hit. A hit while parts are leaving or sweeping, or after
    /// death, returns false and changes nothing; robotBossHead uses this result to decide whether
    /// to play its hurt effects.
    /// </summary>
    public bool TakeDamage()
    {
        if (_escaping || Lives <= 0) return false;

        _escaping = true;

        _audioMan.PlayRandomFXOneShot(new string[] { "robotboss_EyeHit1", "robotboss_EyeHit2" }, 1f, 1f, 0f, false);

        // For example, the first hit takes Lives from 3 to 2, shows eyeDamaged1 and smoke1, and
        // starts EscapeAll. The third hit reaches 0 and starts Explode instead.
        Lives--;
        ShowDamageLayer(Lives);
        iris.TakeDamage();

        //SMOKE AND FIRE
        if(Lives == 2)
        {
            _smoke1.SetActive(true);
        }
        if(Lives == 1)
        {
            _smoke2.SetActive(true);
        }

        if (Lives <= 0)
        {
            foreach (CarBehavior car in _sceneScript.cars)
            {
                if (car.GetPlayer() == 1)
                {
                    // The player's helmet is made immune as soon as the last life goes, before
                    // Explode's first frame; Explode sets it again.
                    car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                    break;
                }
            }
            StartCoroutine(Explode());
        }
        else
        {
            StartCoroutine(EscapeAll());
        }
       

        
        return true; 
    }

    /// <summary>
    /// Spawns up to 50 fire explosions within 40 units of the head, one every 0.15 s of scaled
    /// time, so 7.5 s at normal speed. As Explode lowers timeScale, the gaps stretch in real time
    /// until Explode stops this coroutine.
    /// </summary>
    IEnumerator SmallExplosions ()
    {
        int explosions = 50;
        while(explosions > 0)
        {
            explosions--;
            Vector3 explosionPos = (head.position + new Vector3(Random.Range(-40f, 40f), Random.Range(-40f, 40f), 0));
            GameObject explosionObj = (GameObject)Instantiate(fieryExplosionPrefab, explosionPos, Quaternion.identity);
            // The explosion is parented under the boss's own parent, so it does not follow the
            // boss's transform.
            explosionObj.transform.parent = _transform.parent;
            _audioMan.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1f));
            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Moves the head +1 in x for three frames and −1 for three, so it oscillates between its start
    /// and 3 units to the right, with no net drift per cycle.
    /// </summary>
    IEnumerator ShakeHead()
    {
        while (true)
        {
            head.transform.position += new Vector3(1, 0, 0);
            yield return null;
            head.transform.position += new Vector3(1, 0, 0);
            yield return null;
            head.transform.position += new Vector3(1, 0, 0);
            yield return null;
            head.transform.position += new Vector3(-1, 0, 0);
            yield return null;
            head.transform.position += new Vector3(-1, 0, 0);
            yield return null;
            head.transform.position += new Vector3(-1, 0, 0);
            yield return null;
        }
    }

    IEnumerator Explode()
    {
        foreach (CarBehavior car in _sceneScript.cars)
        {
            if (car.GetPlayer() == 1)
            {
                car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                break;
            }
        }

        // Arms are switched off on every non-null part, including hidden ones.
        foreach (Transform part in robotParts)
        {
            if (part != null)
            {
                if(part.GetComponent<ArmController>())
                {
                    part.GetComponent<ArmController>().ToggleArmMechanics(false);
                }
            }
        }
        
        iris.TakeDamage();

        yield return new WaitForSeconds(0.5f);

        head.GetComponent<Rigidbody2D>().isKinematic = true;
        robotParts[0].GetComponent<RobotBossMovingArm>().ToggleMoving(false);

        // Add lots of fire explosions
        Coroutine smallExplosions = StartCoroutine(SmallExplosions());
        Coroutine shakeHead = StartCoroutine(ShakeHead());

        yield return new WaitForSeconds(2.5f);

        //slow down time a bit
        bool complete = false;
        // Lowers timeScale by 0.4 per real second, so from 1 it reaches the 0.2 floor after 2 real
        // seconds. Using unscaledDeltaTime keeps that rate independent of the slowing itself.
        while (!complete)
        {
            float t = Time.timeScale - Time.unscaledDeltaTime * 0.4f;
            if (t <= 0.2f)
            {
                t = 0.2f;
                complete = true;
            }
            Time.timeScale = t;
            yield return 0;
        }

        //stop shit
        StopCoroutine(smallExplosions);

        _audioMan.PlayRandomFXOneShot(new string[] { "robotboss_FinalExplo" }, 2f, 1f, 0f, false);

        // This is a realtime wait, so the 2.5 s is not stretched fivefold by the 0.2 timeScale.
        yield return new WaitForSecondsRealtime(2.5f);

        //snap back to normal time
        complete = false;
        // This loop has no yield, so it runs within the current frame, and timeScale is back at 1
        // before the next line.
        while(!complete)
        {
            float t = Time.timeScale + Time.unscaledDeltaTime;
            if (t >= 1f)
            {
                t = 1f;
                complete = true;
            }
            Time.timeScale = t;
        }

        head.GetComponent<Rigidbody2D>().isKinematic = false;

        // Spawns eight explosions within 30 units of the head, all in the same frame.
        int explosions = 8;
        while (explosions > 0)
        {
            explosions--;
            Vector3 explosionPos = (head.position + new Vector3(Random.Range(-30f, 30f), Random.Range(-30f, 30f), 0));
            GameObject explosionObj = (GameObject)Instantiate(fieryExplosionPrefab, explosionPos, Quaternion.identity);
            explosionObj.transform.parent = _transform.parent;
        }

        //Turn off shit
        head.gameObject.SetActive(false);
        _smoke1.SetActive(false);
        _smoke2.SetActive(false);

        //Make lots of big explosions
        ParticleSystem metalPieces = (Instantiate(bossExplosion1, head.position, Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
        // A random seed gives each run a different debris pattern.
        metalPieces.randomSeed = (uint)Random.Range(0, int.MaxValue);
        metalPieces.Play();

        foreach(Transform robotPart in robotParts)
        {
            if(robotPart.gameObject.active)
            {
                // Hinges are disabled on each active part and its direct children so the pieces
                // separate.
                if(robotPart.GetComponent<HingeJoint2D>())
                {
                    robotPart.GetComponent<HingeJoint2D>().enabled = false;
                }

                foreach(Transform child in robotPart.transform)
                {
                    print(child.name);
                    if (child.GetComponent<HingeJoint2D>())
                    {
                        child.GetComponent<HingeJoint2D>().enabled = false;
                    }

                    if(child.GetComponent<Rigidbody2D>())
                    {
                        // The vector from child to head is negated and normalised, then scaled by
                        // mass, so the impulse points outward at 150 × mass. For example, a mass
                        // of 2 gets an impulse of 300 away from the head, plus a random torque of
                        // up to ±1000.
                        Vector2 force = head.position - child.position;
                        float mass = child.GetComponent<Rigidbody2D>().mass;
                        force = -(force).normalized * mass;

                        print(force);
                        child.GetComponent<Rigidbody2D>().AddForce(force * 150f, ForceMode2D.Impulse);
                        child.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-mass * 500f, mass *  500f), ForceMode2D.Impulse);
                    }
                }
            }
        }

        head.GetComponent<SpringJoint2D>().enabled = false;

        _audioMan.PlayRandomFXOneShot(new string[] { "robotboss_RoBossShutDown" }, 1f, 1f, 0f, false);

        yield return new WaitForSeconds(1f);

        // These sparks spawn at the world origin, not at the head.
        ParticleSystem sparks = (Instantiate(afterGlowParticles, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
        sparks.randomSeed = (uint)Random.Range(0, int.MaxValue);
        sparks.Play();

        yield return new WaitForSeconds(3f);

        // Mission win fullført
        _gman.currentMission.IncreaseConditionTypeBy(Mission.EndConditionType.KillBoss, 1);
    }

    /// <summary>
    /// Shows at most one overlay: eyeDamaged1 at two lives, eyeDamaged2 at one or fewer, and none
    /// at three.
    /// </summary>
    void ShowDamageLayer(int lives)
    {
        eyeDamaged1.SetActive(false);
        eyeDamaged2.SetActive(false);

        if(lives <= 1)
        {
            eyeDamaged2.SetActive(true);
        } else if (lives <= 2)
        {
            eyeDamaged1.SetActive(true);
        }

    }
}
