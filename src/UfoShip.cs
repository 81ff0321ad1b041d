/*
 * Drives a networked UFO that drops in from above the level to a stored resting point, then hovers
 * there with sine-wave horizontal and vertical coroutines, optionally showing a beam. The server
 * or an offline game picks the resting point and starting side, which reach clients through
 * SyncVars. When isEvilUfo is set it becomes a boss with 3 hit points: a timed laser kills helmets
 * under it, and each non-fatal bullet hit switches the mission's spawn flags, stops the laser
 * cycle and sends the ship into a hiding climb. After 6 seconds of hiding, VerticalMovement sets a
 * flag that makes Update stop all coroutines and repeat the descent. The last hit hands the ship
 * to physics and runs an explosion sequence that finally counts a boss kill for the mission.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class UfoShip : NetworkBehaviour
{
    public GameObject beamObj;
    /// <summary>
    /// Enables the boss behaviour: hit points, mission spawn flags, the laser cycle and the crash
    /// sequence.
    /// </summary>
    public bool isEvilUfo;

    // Movement
    public float verticalAmplitude;
    public float horizontalAmplitude;
    public float verticalSpeed;
    public float horizontalSpeed;

    /// <summary>
    /// Units per second for MoveTowards while descending to origo, both at start and after each
    /// hiding phase.
    /// </summary>
    public float initialDescentSpeed;

    [SyncVar]
    private Vector3 origo;

    [SyncVar]
    private bool _startLeft;

    private Transform _transform;

    /// <summary>
    /// False while descending to origo; set true on arrival, and back to false when a hiding phase
    /// ends so the descent repeats.
    /// </summary>
    private bool _moveInSequenceFinished;
    private bool _landingSoundPlayed;

    public ParticleSystem smokeParticleSystem;

    // Shooting

    public GameObject laserContainer;
    public GameObject laserBeamTop;
    public GameObject laser;
    public GameObject laserChargingEffect;
    public GameObject laserGroundHitEffect;

    public GameObject explosionPrefab;


    private float shootDelay = 16.0f;
    private float shootingTimer = 8.0f;
    private bool shooting;
    private bool laserChargeVisible;

    private int movementState;

    /// <summary>
    /// Set to 3 in Awake for the evil UFO; each counted bullet hit removes one.
    /// </summary>
    private int hp;



    private bool falling;
    /// <summary>
    /// Seconds spent in the current hiding phase.
    /// </summary>
    private float hidingTime = 0f;
    /// <summary>
    /// True for the normal hover; a non-fatal hit sets it false, which switches VerticalMovement to
    /// the hiding pattern.
    /// </summary>
    private bool continuousTime = true;
    /// <summary>
    /// Set inside VerticalMovement and acted on in Update, which resets the hover and stops every
    /// coroutine.
    /// </summary>
    private bool stopAllCoroutines;

    /// <summary>
    /// Blocks bullet hits from the moment one is counted until the ship next reaches origo; it
    /// starts false, so the first descent can already be hit.
    /// </summary>
    private bool immune;


    public PolygonCollider2D polyCollider;



    // explosion sequence
    private bool exploding;
    private float explosionTimer = 0.0f;
    private float explosionAngle = 0.0f;
    private float explosionCount = 0.0f;
    private float explosionRadius = 20.0f;
    public GameObject ufoBossExplosionTrail;
    public GameObject crashSmoke;
    public GameObject ufoBossExplosionParticles;
    public GameObject ufoBossDamage;
    private ParticleSystem _damageParticles;



    private void Awake()
    {

        _transform = transform;
        // True offline or on a server or host; a pure client skips this and uses the synced origo
        // and _startLeft.
        if (!NetworkClient.active || NetworkServer.active)
        {
            var spawnPosSide = Random.Range(0, 2);
            _startLeft = spawnPosSide == 0 ? true : false;
            origo = _transform.position;
        }

        // Places the ship 30 units above the top of the level at origo's x, e.g. y = 390 for a
        // level 720 high, so Update can bring it down.
        _transform.position = new Vector3(origo.x, Utils.GlobalConstants.LevelHeightInPixels / 2 + 30f, origo.z);

        if (beamObj)
        {
            beamObj.SetActive(false);
        }

        if (isEvilUfo)
        {
            hp = 3;
            var gman = SingletonBase<GameManager>.Instance;
            gman.currentMission.useAlternativeCarPool = false;
            gman.currentMission.useCustomSpawnInterval = false;

            _damageParticles = Instantiate(ufoBossDamage).GetComponent<ParticleSystem>();
            _damageParticles.transform.parent = transform;
            // The damage particles are parented to the ship and parked at x = 1000, stopped, until
            // a hit moves them.
            _damageParticles.transform.position = new Vector3(1000f, 0f, 0f);

            _damageParticles.Stop();
        }
    }

    private void OnDisable()
    {
        if (beamObj)
        {
            beamObj.SetActive(false);
        }
    }

    private void Update()
    {

        // Nothing moves while the game is paused with timeScale 0.
        if (Time.timeScale == 0f) return;

        // Played once per object; the flag is never reset, so later descents make no approach
        // sound.
        if (!_landingSoundPlayed)
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("ufo_approaching", 0.35f);
            _landingSoundPlayed = true;
        }

        if (!_moveInSequenceFinished)
        {
            // MoveTowards returns origo exactly once it is within one step, so the exact Equals
            // check below is reached.
            _transform.position = Vector3.MoveTowards(_transform.position, origo, Time.deltaTime * initialDescentSpeed);

            if (_transform.position.Equals(origo))
            {

                if (beamObj)
                {
                    beamObj.SetActive(true);
                    SingletonBase<AudioManager>.Instance.FXPlayOneShot("ufo_open_beam", 0.05f);

                }

                // The hover coroutines start only on arrival; ShootingPattern also starts here for
                // the evil UFO.
                StartCoroutine(HorizontalMovement());
                StartCoroutine(VerticalMovement());

                _moveInSequenceFinished = true;

                if (isEvilUfo)
                {
                    // Arrival ends the immunity from the last hit and clears the mission flags
                    // that a non-fatal hit set.
                    immune = false;
                    var gman = SingletonBase<GameManager>.Instance;
                    gman.currentMission.useAlternativeCarPool = false;
                    gman.currentMission.useCustomSpawnInterval = false;
                    SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "AlienRobot_Laugh1", "AlienRobot_Laugh2", "AlienRobot_Laugh3" });

                    StartCoroutine(ShootingPattern());
                }
            }
        }

        if (stopAllCoroutines == true)
        {
            // Resets the movement fields to the normal hover and stops every coroutine,
            // ShootingPattern included; with _moveInSequenceFinished false the ship then flies
            // back to origo from wherever it is.
            stopAllCoroutines = false;
            hidingTime = 0.0f;
            continuousTime = true;
            verticalAmplitude = 10.0f;
            _moveInSequenceFinished = false;
            StopAllCoroutines();
        }
    }

    IEnumerator VerticalMovement()
    {
        // Starting at PI gives sin 0, so the hover begins exactly at origo.y.
        var time = Mathf.PI;

        while (true)
        {
            if (continuousTime)
            {
                time += Time.deltaTime * verticalSpeed;
            }
            else
            {
                // Control amplitude near the top
                if (Mathf.Sin(time) > 0.8f)
                {
                }
                else
                {
                    // In the hiding phase time only advances while sin is at most 0.8, and at
                    // triple speed, so the ship climbs and then holds near the crest.
                    time += Time.deltaTime * verticalSpeed * 3;
                }
                // Control amplitude on descent
                if (Mathf.Sin(time) > 0f && verticalAmplitude < 300f)
                {
                    // Amplitude grows by 60 per second up to about 300, so the held offset of at
                    // least 0.8 times the amplitude lifts the ship far above origo, e.g. 240 units
                    // at amplitude 300.
                    verticalAmplitude += Time.deltaTime * 60f;
                }

                hidingTime += Time.deltaTime;


                // Six seconds into hiding, Update is asked to end the phase.
                if (hidingTime > 6.0f)
                {
                    stopAllCoroutines = true;

                }

            }
            // The z coordinate is forced to 0 each frame.
            var offset = Mathf.Sin(time) * verticalAmplitude;

            _transform.position = new Vector3(_transform.position.x, origo.y + offset, 0f);

            yield return 0;
        }
    }

    IEnumerator HorizontalMovement()
    {
        var time = 0f;

        if (_startLeft)
        {
            // At PI the sine is falling, so the ship moves left of origo first; starting at 0 it
            // moves right first.
            time = Mathf.PI;
        }

        while (true)
        {
            time += Time.deltaTime * horizontalSpeed;

            var offset = Mathf.Sin(time) * horizontalAmplitude;

            _transform.position = new Vector3(origo.x + offset, _transform.position.y, 0);

            yield return 0;
        }
    }

    /// <summary>
    /// With shootDelay 16 and a starting timer of 8, the charge cue shows at 2.4 and the laser
    /// fires at 0; firing resets the timer to 16 and the laser is hidden when it falls to 8, so it
    /// is on 8 s and off 8 s. The else-if order matters: once the cue is visible its branch is
    /// skipped, which lets the firing branch run.
    /// </summary>
    IEnumerator ShootingPattern()
    {
        while (true)
        {
            shootingTimer -= Time.deltaTime;

            // stop shooting
            if (shootingTimer <= (shootDelay / 2) && shooting)
            {
                HideLaser();
            }

            // pre-shoot cue
            else if (shootingTimer <= 2.4f && laserChargeVisible == false)
            {
                ShowPreShootingEffect();
            }

            // start shooting
            else if (shootingTimer <= 0f && !shooting)
            {
                HidePreShootinEffect();
                ShowLaser();
                shootingTimer = shootDelay;
            }

            if (shooting)
            {
                // Unmasked raycast straight down from the beam top. The laser is stretched to the
                // first collider and centred halfway, e.g. a hit 200 units below gives scale 200
                // at 100 below the top, and the ground effect sits 5 units above the hit point.
                // With no hit the laser keeps its last size.
                var hit = Physics2D.Raycast(laserBeamTop.transform.position, Vector2.down);
                if (hit.collider != null)
                {
                    var distance = Mathf.Abs(hit.point.y - laserBeamTop.transform.position.y);

                    laser.transform.position = new Vector3(laser.transform.position.x, laserBeamTop.transform.position.y - distance / 2, 0f);
                    laser.transform.localScale = new Vector3(laser.transform.localScale.x, distance, 1f);

                    laserGroundHitEffect.transform.position = new Vector2(laserBeamTop.transform.position.x, laserBeamTop.transform.position.y - distance + 5.0f);

                    var hb = hit.collider.gameObject.GetComponent<HelmetBehavior>();

                    // Only a collider carrying HelmetBehavior kills its player, and KillPlayer is
                    // called again on every frame the beam stays on it.
                    if (hb != null)
                    {
                        hb.KillPlayer();
                    }
                }
            }

            yield return 0;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (isEvilUfo)
        {
            // A bullet counts only while not immune and with hit points left; each counted hit
            // restarts the laser cycle at a full 16 s and makes the ship immune until it next
            // reaches origo.
            if (!immune && coll.gameObject.CompareTag("Bullet") && hp > 0)
            {
                Debug.Log("Ufo took a hit", null);
                hp--;

                HideLaser();
                HidePreShootinEffect();
                shootingTimer = shootDelay;


                var explosion = (GameObject)Instantiate(explosionPrefab, coll.transform.position, Quaternion.identity);
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Small_LargeEnergyRifle");

                if (hp > 0)
                {
                    SingletonBase<AudioManager>.Instance.FXPlayOneShot("AlienRobot_Hurt");
                    Vector3 playerPosition = coll.transform.position;
                    Vector3 ufoPos = transform.position;
                    var difference = playerPosition - ufoPos;



                    // The damage particles go 10% of the way from the bullet toward the ship, e.g.
                    // bullet at (100, 0) and ship at (0, 0) give (90, 0).
                    _damageParticles.transform.position = playerPosition + 0.1f * (ufoPos - playerPosition);
                    _damageParticles.Play();

                    var gman = SingletonBase<GameManager>.Instance;
                    // While these are set the mission uses its alternative car pool and custom
                    // spawn interval; arrival at origo clears both again.
                    gman.currentMission.useAlternativeCarPool = true;
                    gman.currentMission.useCustomSpawnInterval = true;

                    // make the ufo a bit more angry

                    continuousTime = false;
                }
                else
                {
                    // Last hit: the coroutines stop for good, and because _moveInSequenceFinished
                    // stays true, Update no longer steers the ship, leaving it to the rigidbody.
                    stopAllCoroutines = false;
                    hidingTime = 0.0f;
                    continuousTime = true;
                    verticalAmplitude = 10.0f;
                    StopAllCoroutines();

                    var r2d = GetComponent<Rigidbody2D>();

                    r2d.isKinematic = false;
                    r2d.gravityScale = 0.2f;

                    // Spin plus a sideways impulse of mass times -x / 5 push the ship toward x =
                    // 0, e.g. at x = 200 the impulse is -40 times the mass.
                    r2d.AddTorque(r2d.mass * 800);

                    var ve2d = Vector2.zero;
                    ve2d.x = -_transform.position.x;
                    r2d.AddForce(r2d.mass * ve2d / 5, ForceMode2D.Impulse);

                    _transform.gameObject.layer = 21;
                    StartCoroutine(Explode());
                }

                immune = true;
            }
            else
            {

                // Any other collision, including bullets while immune: the first Ground contact
                // plays the crash sound, and exploding keeps later contacts silent.
                if (coll.gameObject.tag.Equals("Ground"))
                {
                    if (!exploding)
                    {

                        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Medium_Vehicle4");
                    }
                    exploding = true;
                }
            }
        }
    }

    /// <summary>
    /// Makes the first player-1 car's helmet immune, then sets off up to 60 small explosions 0.15 s
    /// apart near the ship, stopping early once it falls to y = -150 or below; then come 10 flung
    /// trails and a particle shower, and 3 s later the mission's KillBoss count rises by 1.
    /// </summary>
    private IEnumerator Explode()
    {
        BaseScene _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        foreach (var car in _sceneScript.cars )
        {
            if (car.GetPlayer() == 1)
            {
                car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                break;
            }
        }

        SingletonBase<AudioManager>.Instance.FXPlayOneShot("robotboss_RoBossShutDown");
        crashSmoke.SetActive(true);
        var explosions = 60;

        while (explosions > 0 && _transform.position.y > -150f)
        {
            explosions--;
            var explosionPos = _transform.position + new Vector3(Random.Range(-40f, 40f), Random.Range(-20f, 20f), 0f);

            var shipExplosionClone = (GameObject)Instantiate(explosionPrefab, explosionPos, Quaternion.identity);
            shipExplosionClone.transform.parent = _transform.parent;
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1.0f));
            yield return new WaitForSeconds(0.15f);
        }

        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 2f, Random.Range(0.7f, 1.0f));

        var trails = 10;
        while (trails > 0)
        {
            trails--;
            var pos = _transform.position;
            pos.x += Random.Range(-20f, 20f);
            var trail = (GameObject)Instantiate(ufoBossExplosionTrail, pos, Quaternion.identity);
            trail.transform.parent = _transform;
            trail.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-9000f, 9000f), Random.Range(30000, 60000)), ForceMode2D.Impulse);

        }

        var pieces = ((GameObject)Instantiate(ufoBossExplosionParticles, _transform.position, Quaternion.Euler(new Vector3(-90f, 0, 0f)))).GetComponent<ParticleSystem>();
        pieces.transform.parent = _transform;
        // A fresh random seed makes each shower differ.
        pieces.randomSeed = (uint)Random.Range(0, int.MaxValue);
        pieces.Play();
        yield return new WaitForSeconds(3f);
        var gman = SingletonBase<GameManager>.Instance;
        gman.currentMission.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.KillBoss, 1);
    }

    /// <summary>
    /// The Show and Hide pairs keep laserChargeVisible and shooting in step with the effects'
    /// active state, which ShootingPattern reads to pick its branch.
    /// </summary>
    private void HidePreShootinEffect()
    {
        laserChargingEffect.SetActive(false);
        laserChargeVisible = false;
    }

    private void ShowPreShootingEffect()
    {
        laserChargingEffect.SetActive(true);
        laserChargeVisible = true;
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("LaserBeam_Charge_Loop1", 0.35f);
    }

    private void HideLaser()
    {
        laserContainer.SetActive(false);
        shooting = false;
    }

    private void ShowLaser()
    {
        laserContainer.SetActive(true);
        shooting = true;
    }
}
