/*
 * Drives a physics-based 2D car assembled from tagged child rigidbodies. Awake collects the tyres,
 * body, helmet and parts and can build wheel and helmet joints; InitCar then picks a controller,
 * and SetPlayer skins the car and mirrors it for player 2. Update reads controller input, blends a
 * ground/air ratio from how long no tyre has touched ground, and drives engine pitch; on a pure
 * network client it only plays sound from replicated input. FixedUpdate turns input into tyre
 * speed, body torque, booster pushes, a landing glue force and water thrust. The Tyre* callbacks
 * fill the contact sets that these calculations read.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using Utils;

public class CarBehavior : MonoBehaviour {

    public int id = -1;
    /// <summary>
    /// Set in Awake from the child tagged "Body"; the joint building in Awake and every force in
    /// FixedUpdate dereference it.
    /// </summary>
    public Rigidbody2D Body { get; private set; }
    /// <summary>
    /// Set from the child tagged "Helmet" and may stay null; Awake checks for that before building
    /// the helmet joint.
    /// </summary>
    public Rigidbody2D Helmet {get; private set;}
    public string nameKey = string.Empty;
    public string localizationKey = string.Empty;
    public Rarity rarity;
    public int price;
    public Utils.LevelTheme theme;
    public CarTags[] carTags;
    /// <summary>
    /// Rescaled once in Start by a global ratio; the unscaled value is kept to derive
    /// _maxGroundVelocity.
    /// </summary>
    public float tyreAngularVelocity = 30f;
    public float rotationSpeed = 2f;
    /// <summary>
    /// The ground and air torque factors are blended by _groundAirRatio in FixedUpdate and rescaled
    /// in Start by the same global torque ratio.
    /// </summary>
    public float bodyTorqueFactorGround = 100f;
    public float bodyTorqueFactorAir = 7000f;
    /// <summary>
    /// Seconds without any grounded tyre before _groundAirRatio reaches 1; for example, 0.15 s in
    /// the air with 0.3 gives a ratio of 0.5.
    /// </summary>
    public float timeToReachFullAir = 0.3f;
    public bool AIControlled { get; private set; }
    public string engineSoundName = "engine2";
    public int size = 1;
    public int zOrder = 5;
    public bool isWaterVehicle;
    public bool leavesSmoke;
    public GameObject smokeParticleSystem;
    public float smokeIntensity;
    public int missionDifficulty;
    public Utils.UnlockedBy unlockedBy;
    public bool availableInSlotmachine = true;
    /// <summary>
    /// Multiplied by the body mass and pushed along the body's local down direction while landing.
    /// </summary>
    public float glueForce = 5f;
    /// <summary>
    /// Wait after an input sign change before the glue force may act again.
    /// </summary>
    private float fullGlueForceTime = 0.3f;

    //old settings for joints
    public bool autoAddJoints = true;
    public float suspensionDamping = 0.95f;
    public float suspensionFrequency = 10f;
    public float suspensionAngle = 90f;
    private BaseScene _sceneScript;
    private ICarController _controller;
    /// <summary>
    /// Hash sets, so repeated reports from the same tyre count once; emptiness of this set is what
    /// marks the car as airborne.
    /// </summary>
    private HashSet<GameObject> _onGroundTyres = new HashSet<GameObject>();
    private HashSet<GameObject> _inWaterTyres = new HashSet<GameObject>();
    /// <summary>
    /// Booster contacts are kept per direction; FixedUpdate pushes only when the set for the
    /// matching input direction is non-empty.
    /// </summary>
    private HashSet<GameObject> _rightBoostTyres = new HashSet<GameObject>();
    private HashSet<GameObject> _leftBoostTyres = new HashSet<GameObject>();
    [HideInInspector]
    public float totalMass;
    private int _player;
    /// <summary>
    /// 0 while any tyre is grounded, rising to 1 over timeToReachFullAir of continuous airtime.
    /// </summary>
    private float _groundAirRatio;
    private float _fullAirTimer;
    /// <summary>
    /// Unscaled tyre angular velocity times the largest tyre radius; glue force is applied only
    /// while forward speed is below it.
    /// </summary>
    private float _maxGroundVelocity;
    /// <summary>
    /// Reset to 0 by Update whenever input changes sign or drops to zero from a nonzero value.
    /// </summary>
    private float _glueForceTimer;

    /// <summary>
    /// On a pure client (client active, server not), the local _input is replaced: player 1 reads
    /// the host player's replicated input, player 2 reads the negated Multiplayer input, and
    /// anything else reads 0. On the server or offline it returns _input.
    /// </summary>
    public float Input {
        get {
            var tmpInput = _input;

            if (NetworkClient.active && !NetworkServer.active)
            {
                if (GetPlayer() == 1 && MyNetworkManager.HostPlayer != null)
                {
                    tmpInput = MyNetworkManager.HostPlayer.input;
                }
                else if (GetPlayer() == 2 && Multiplayer != null)
                {
                    tmpInput = -Multiplayer.input;
                }
                else
                {
                    tmpInput = 0f;
                }
            }

            return tmpInput;
        }
    }
    public Multiplayer Multiplayer { get; set; }
    /// <summary>
    /// Kept from the previous Update so input sign changes can be detected.
    /// </summary>
    private float _previousInput;
    private float _input;
    public float GroundAirRatio { get { return _groundAirRatio; } }
    [HideInInspector]
    public bool alive = true;
    /// <summary>
    /// Counted down with unscaled time in Update; an AI car stays idle in both Update and
    /// FixedUpdate until it reaches 0.
    /// </summary>
    private float _timeUntilAiStarts = 0.6f;
    private bool _inputActive;
	/// <summary>
	/// 1 on land and 0.95 while any tyre is in water; it multiplies both tyre velocity and body
	/// torque.
	/// </summary>
	private float _substanceSlowdownFactor;
    private AudioSource _engineSound;
    private int _helmetId;

    private List<GameObject> _tyres = new List<GameObject>();
    private List<GameObject> _parts = new List<GameObject>();
    private List<GameObject> _turrets = new List<GameObject>();
	private float _defaultSlowdownFactor = 1f;
	private float _waterSlowdownFactor = 0.95f;
    private float _boosterFactor = 4f;

	public float pitchSpeed = 0.5f;
    /// <summary>
    /// Together with allowBoosterSound, this limits booster sounds to one per 0.5 s and one per
    /// booster entry.
    /// </summary>
    private float lastBoosterSound = 0f;
    private bool allowBoosterSound = true;

    /// <summary>
    /// Only direct children are inspected. A child can match several tags, and every child with a
    /// rigidbody adds to totalMass whatever its tag.
    /// </summary>
    void Awake () {
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        foreach (Transform child in transform) {
            Rigidbody2D body = child.gameObject.GetComponent<Rigidbody2D>();
            if (child.CompareTag("Tyre") || child.CompareTag("InvisibleTyre")) {
                _tyres.Add(child.gameObject);
            }
            if (child.CompareTag("Body")) {
                Body = body;
            }
            if (child.CompareTag("Helmet")) {
                Helmet = body;
            }
            if (child.CompareTag("Part")) {
                _parts.Add(child.gameObject);
            }
            if (body != null) {
                totalMass += body.mass;
            }
        }
        if (autoAddJoints) {
            //looping through all tyres (wheels)
            foreach (GameObject tyre in _tyres) {
                TyreBehaviour behaviour = tyre.GetComponent<TyreBehaviour>();
                // Flagged tyres get a new WheelJoint2D on the body anchored at the tyre's
                // position; otherwise the first existing wheel joint already connected to this
                // tyre's rigidbody is linked.
                if (behaviour.addWheelJointAutomatically) { //all tyres that are marked to add their joints by themselves
                    Transform jointTransform = tyre.transform;
                    GameObject carBody = Body.gameObject;
                    // The joint is added to the body, so Body must have been found by the loop
                    // above.
                    WheelJoint2D wj = carBody.AddComponent<WheelJoint2D>(); //adding a joints
                    wj.anchor = new Vector2(jointTransform.localPosition.x, jointTransform.localPosition.y); //setting position of a joint on a car body (culve) to a place where wheel was
                    wj.connectedAnchor = Vector2.zero; //position on a tyre is zero
                    wj.suspension = new JointSuspension2D() {
                        dampingRatio = suspensionDamping,
                        frequency = suspensionFrequency,
                        angle = suspensionAngle
                    }; // settings suspesions params
                    wj.connectedBody = tyre.GetComponent<Rigidbody2D>(); //connecting joint to Rigitbody on a tyre
                    tyre.GetComponent<TyreBehaviour>().wheelJoint = wj; //connecting Rigidbody to tyre script
                }
                else
                {
                    foreach(WheelJoint2D wj in GetComponentsInChildren<WheelJoint2D>()) //if joins was added manually then we get joint
                    {
                        if(wj.connectedBody == tyre.GetComponent<Rigidbody2D>()) //getting the joint we are looking for
                        {
                            tyre.GetComponent<TyreBehaviour>().wheelJoint = wj; //connecting this joint with tyre script (because this will be the same)
                            break;
                        }
                    }
                }
            }

            if (Helmet != null) {
                HelmetBehavior helmetBehavior = Helmet.GetComponent<HelmetBehavior>();
                // The helmet may swing at most 20 degrees either way relative to the body.
                if (helmetBehavior.addJointAutomatically) {
                    GameObject helmet = Helmet.gameObject;
                    HingeJoint2D hj = helmet.AddComponent<HingeJoint2D>();
                    hj.limits = new JointAngleLimits2D() {
                        min = -20,
                        max = 20
                    };
                    hj.connectedBody = Body;
                    // The anchor on the helmet comes from HelmetBehavior.jointPosition; the
                    // connected anchor on the body is the helmet's local position plus that same
                    // offset.
                    hj.anchor = helmet.GetComponent<HelmetBehavior>().jointPosition;
                    hj.connectedAnchor = new Vector2(helmet.transform.localPosition.x, helmet.transform.localPosition.y)
                        + hj.anchor;
                }
            }
        }
    }
	
	void Start () {
        InitAudioSource();
        // Captured before scaling so _maxGroundVelocity uses the unscaled speed.
        var originalTyreVelocity = tyreAngularVelocity;

        // These multiplications happen once per Start, so the serialized values act as base
        // values.
        tyreAngularVelocity *= GlobalConstants.TyreVelocityRatio;
        rotationSpeed *= GlobalConstants.BodyRotationSpeedRatio;
        bodyTorqueFactorGround *= GlobalConstants.BodyTorqueRatio;
        bodyTorqueFactorAir *= GlobalConstants.BodyTorqueRatio;

        // Each tyre must carry a CircleCollider2D. For example, velocity 30 and largest radius 0.5
        // give a _maxGroundVelocity of 15.
        var maxRadius = 0f;
        foreach (var t in _tyres)
        {
            var tyreSprite = t.GetComponent<CircleCollider2D>();
            if (tyreSprite.radius > maxRadius)
            {
                maxRadius = tyreSprite.radius;
            }
        }
        
        _maxGroundVelocity = originalTyreVelocity * maxRadius;

		// Reset to the land factor; the water callbacks switch it afterwards.
		_substanceSlowdownFactor = _defaultSlowdownFactor;
        InitTyreDust();
    }

    void Update () {
        // A pure network client runs no simulation here and only updates engine pitch from the
        // replicated input.
        if (!NetworkServer.active && NetworkClient.active)
        {
            HandleEngineSound(Input);
            return;
        }

        if (_controller == null) {
            return;
        }
        if (Time.timeScale == 0f) { //on pause return
            return;
        }

        // Unscaled time is used, so the AI start delay runs the same regardless of timeScale.
        if (AIControlled && _timeUntilAiStarts > 0f) { //AI is not yet working
            _timeUntilAiStarts -= Time.unscaledDeltaTime;
            return;
        }

        // The timer counts only while no tyre is grounded and below the limit; the step that
        // crosses the limit clamps the ratio to 1, after which both stay fixed until landing.
        if (_onGroundTyres.Count <= 0 && _fullAirTimer < timeToReachFullAir) { //if no wheel is on the ground, we count air time
            // while air is not max, count up
            _fullAirTimer += Time.deltaTime;
            _groundAirRatio = Mathf.Min(_fullAirTimer / timeToReachFullAir, 1f);
        } else if (_onGroundTyres.Count > 0 && _fullAirTimer > 0f) {//some wheel is on ground
            _fullAirTimer = 0f;
            _groundAirRatio = 0f;
        }
        if (_glueForceTimer < fullGlueForceTime) { //if time in air is not passed yet - it's bad, need this for realistic physics
            _glueForceTimer += Time.deltaTime;
        }

        if (_controller != null) { //player is moving the car
            _input = _controller.GetControl();
        } else
        {
            _input = 0;
        }

        HandleEngineSound(_input);

        // Examples: previous 1 and now -1 resets the timer, previous 1 and now 0 resets it,
        // previous 0 and now 1 does not.
        if ((_input >= 0f && _previousInput < 0f)
            || (_input <= 0f && _previousInput > 0f)) {
            _glueForceTimer = 0f;
        }
        _previousInput = _input;
    }

    /// <summary>
    /// Replaces the controller without calling Destroy on the previous one.
    /// </summary>
    public void setController(ICarController controller)
    {
        _controller = controller;
    }

	/// <summary>
	/// Input is read again on every physics step, independently of Update.
	/// </summary>
	void FixedUpdate () {
        if (Time.timeScale == 0f) {
            return;
        }
        if (alive) {
            if (AIControlled && _timeUntilAiStarts > 0f) { //AI is not yet started
                return;
            }
            if (_controller == null) {
                return;
            }

            _input = _controller.GetControl();
			
            if (_input != 0) { //if input is 0, then car is not moving
                // Apply rotation of all wheels
                float velocity = _input > 0 ? tyreAngularVelocity : -tyreAngularVelocity;
                velocity *= _substanceSlowdownFactor;

                //updating boosts
                if(_leftBoostTyres.Count > 0 && _input > 0.1f)
                {
                    Body.AddForce(Body.transform.right * -333 * totalMass);
                    playBoosterSound();
                }
                if(_rightBoostTyres.Count > 0 && _input < -0.1f)
                {
                    Body.AddForce(Body.transform.right * 333 * totalMass);
                    playBoosterSound();
                }

                // Every remaining tyre gets the same velocity; tyres removed through RemoveTyre
                // are no longer driven.
                foreach (var tyre in _tyres) {
                    tyre.GetComponent<TyreBehaviour>().SetVelocity(velocity);
                }

                // Apply rotation of the car body
                float rotationSpeedLimit = rotationSpeed * 0.5f + _groundAirRatio * rotationSpeed * 0.5f;
                // Linear blend; for example, ground 100, air 7000 and a ratio of 0.5 give 3550
                // before the slowdown factor.
                float bodyTorqueFactor = bodyTorqueFactorGround * (1 - _groundAirRatio) + bodyTorqueFactorAir * _groundAirRatio;

				bodyTorqueFactor *= _substanceSlowdownFactor;
                // On water, a water vehicle uses a fixed factor that replaces both the air blend
                // and the slowdown.
                if (isWaterVehicle && _inWaterTyres.Count > 0)
                {
                    bodyTorqueFactor = 2000;
                }

                // Reversing adds positive torque and driving forward adds negative torque, each
                // only until the angular velocity reaches the limit in that direction.
                if (velocity < 0f && Body.angularVelocity < rotationSpeedLimit)
                {
                    Body.AddTorque(Body.mass * bodyTorqueFactor);
                }
                else if (velocity > 0f && Body.angularVelocity > -rotationSpeedLimit)
                {
                    Body.AddTorque(Body.mass * -bodyTorqueFactor);
                }

                // Adding of glue force when landing the wheels
                float rotation = Mathf.Deg2Rad * Body.rotation;
                Vector2 vRot = new Vector2(Mathf.Cos(rotation), Mathf.Sin(rotation));
                float velocityDot = Vector2.Dot(Body.velocity, vRot);
                // The glue force applies only once the glue timer has elapsed, while the car is
                // briefly airborne (ratio strictly between 0 and 0.5, the first half of
                // timeToReachFullAir) and below ground speed; it pulls along the body's local down
                // direction (rotation minus 90 degrees).
                if (_glueForceTimer >= fullGlueForceTime && _groundAirRatio > 0 && _groundAirRatio < 0.5f && velocityDot < _maxGroundVelocity) {
                    float angle = -Mathf.PI / 2 + rotation;
                    Vector2 glueForceDirection = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
                    Body.AddForce(glueForceDirection * Body.mass * glueForce);
                }

                //if on water we add a little bit more force to hydroplane
                if (isWaterVehicle && _inWaterTyres.Count > 0)
                {
                    // Pushes horizontally in world space against the sign of the tyre velocity,
                    // which already includes the water slowdown.
                    Body.AddForce(-velocity * Vector2.right * 55);
                }
            }
        }
    }

    private void playBoosterSound()
    {
        // allowBoosterSound is re-armed only by TyreEnteredBooster, so staying on a booster plays
        // the sound once.
        if(Time.time > lastBoosterSound + 0.5f && allowBoosterSound == true)
        {
            lastBoosterSound = Time.time;
            allowBoosterSound = false;
            string[] boosterSounds = { "speedramp_skid1" };
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(boosterSounds, 1f, Random.Range(0.8f, 1.1f));
        }
    }
    /// <summary>
    /// Direct children and their children that have a SpriteRenderer get a SpriteRendererAlphaFade,
    /// reusing one if present. Grandchildren get 90% of the times so they finish first; for
    /// example, wait 1 and fade 2 become 0.9 and 1.8. Deeper descendants are not touched.
    /// </summary>
    public void FadeOut(float waitTime, float fadeTime) {
		foreach (Transform child in transform) {
			foreach (Transform child2 in child) {
				if(child2.GetComponent<SpriteRenderer>() != null) {
				    SpriteRendererAlphaFade alphaFade = child2.GetComponent<SpriteRendererAlphaFade>();
				    if (alphaFade == null) {
                        alphaFade = child2.gameObject.AddComponent<SpriteRendererAlphaFade>();
				    }

                    alphaFade.waitTime = waitTime * 0.9f;
                    alphaFade.fadeTime = fadeTime * 0.9f;
				    alphaFade.FadeMode = SpriteRendererAlphaFade.Mode.FadeOut;					
				}
			}
			
			if(child.GetComponent<SpriteRenderer>() != null) {
				SpriteRendererAlphaFade alphaFade = child.GetComponent<SpriteRendererAlphaFade>();
                if (alphaFade == null) {
                    alphaFade = child.gameObject.AddComponent<SpriteRendererAlphaFade>();
                }   

                alphaFade.waitTime = waitTime;
                alphaFade.fadeTime = fadeTime;
                alphaFade.FadeMode = SpriteRendererAlphaFade.Mode.FadeOut;
			}
		}
	}

    /// <summary>
    /// Lets the controller release whatever it holds when the car goes away.
    /// </summary>
    void OnDestroy() {
        if (_controller != null) {
            _controller.Destroy();
        }
    }


    /// <summary>
    /// Controller priority is multiplayer, then AI, then human. The player number is also passed as
    /// the sprite index. This needs _sceneScript from Awake.
    /// </summary>
    public void InitCar(int player, int helmetID, bool ai, Multiplayer multiplayer)
    {
        Multiplayer = multiplayer;
        SetPlayer(player, helmetID, player);
        AIControlled = ai;

        if (multiplayer != null)
        {
            _controller = new MultiplayerController(multiplayer);
        }
        else if (ai)
        {
            if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Football)
                _controller = new AIFootballController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
            else
                _controller = new AIController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
        }
        else {
            _controller = new HumanController(_player);
        }
    }

    private void InitAudioSource()
    {
        // In the menu or in football, no engine sound is set up and _engineSound stays null, which
        // HandleEngineSound checks.
        if (SingletonBase<GameManager>.Instance.activeScene == Utils.Scenes.Menu || SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Football)
            return;


        _engineSound = GetComponent<AudioSource>();
        if (_engineSound == null)
        {
            gameObject.AddComponent<AudioSource>();
            _engineSound = GetComponent<AudioSource>();
        }

        _engineSound.clip = SingletonBase<AudioManager>.Instance.GetAudioClip(engineSoundName);
        _engineSound.loop = true;
        _engineSound.playOnAwake = false;
        // Requires the audio mixer to have at least one group matching "CarEngine".
        _engineSound.outputAudioMixerGroup = SingletonBase<AudioManager>.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        _engineSound.Play();

    }

    private void HandleEngineSound(float input)
    {
        if (SingletonBase<GameManager>.Instance.activeScene == Utils.Scenes.Menu)
            return;


        if (_engineSound == null || SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Football)
            return;

        // Pitch rises while the absolute input is above 0.2 and falls otherwise, at pitchSpeed per
        // second, clamped to [1, 2]; with 0.5 it takes two seconds to go from 1 to 2.
        if (input > 0.2f)
        {
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
        }
        else if (input < -0.2f)
        {
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
        }
        else
        {
            _engineSound.pitch -= pitchSpeed * Time.deltaTime;
        }

        //method is smirting engints pitch
        if(_engineSound.pitch < 1f)
            _engineSound.pitch = 1f;
        else if(_engineSound.pitch > 2f)
            _engineSound.pitch = 2f;
    }

    private void InitTyreDust()
    {
        // Loads one shared dust prefab whose renderer material is chosen by ground type, with
        // stone as the default.
        GameObject tyreDust =  Resources.Load<GameObject>("Effects/TyreDust");
        ParticleSystem ps = tyreDust.GetComponent<ParticleSystem>();
        Material groundMat;
        switch(_sceneScript.mapScript.groundType)
        {
            case GroundType.Sand:
                groundMat = Resources.Load<Material>("Materials/DustSand");
                break;
            case GroundType.Stone:
                groundMat = Resources.Load<Material>("Materials/DustStone");
                break;
            case GroundType.Snow:
                groundMat = Resources.Load<Material>("Materials/DustSnow");
                break;
            default:
                groundMat = Resources.Load<Material>("Materials/DustStone");
                break;
        }
        // sharedMaterial changes the material on the loaded prefab, so every user of this prefab
        // sees the last ground type set.
        ps.GetComponent<Renderer>().sharedMaterial = groundMat;
        for (int i = 0; i < _tyres.Count; i++)
        {
            _tyres[i].GetComponent<TyreBehaviour>().InitTyreDust(tyreDust);
        }
    }

    /// <summary>
    /// The helmet sprite name is "helmet", the id, then "Blue" for playerSprite 1 and "Red"
    /// otherwise; for example, id 3 with playerSprite 2 gives "helmet3Red". A helmet prefab is then
    /// instantiated under the Helmet child, with the original renderer hidden.
    /// </summary>
    public void SetPlayer(int player, int helmetID, int playerSprite) {
        _helmetId = helmetID;
        _player = player;
        
        var helmetSpriteName = new System.Text.StringBuilder();
        helmetSpriteName.Append("helmet");
        helmetSpriteName.Append(helmetID);
        if (playerSprite == 1) //blue car - blue helmet
            helmetSpriteName.Append("Blue");
        else                                    //red car - red helmet
            helmetSpriteName.Append("Red");

        Sprite helmetSprite = SingletonBase<AssetManager>.Instance.GetSprite(helmetSpriteName.ToString());
        transform.FindChild("Helmet").GetComponent<SpriteRenderer>().sprite = helmetSprite;

        var helmet = transform.FindChild("Helmet");
        var helmetSpriteRenderer = helmet.GetComponent<SpriteRenderer>();
        var helmetObj = Instantiate(SingletonBase<GameManager>.Instance.resourceManager.GetHelmet(helmetID));
        var skin = helmetObj.GetComponent<SpriteRenderer>();
        skin.sortingLayerName = helmetSpriteRenderer.sortingLayerName;
        skin.sortingOrder = helmetSpriteRenderer.sortingOrder;
        // For player 2 the helmet prefab's children are mirrored in x, its skin is flipped, and
        // its sprite is swapped from the "Blue" name to the "Red" name.
        if (player == 2)
        {
            foreach (Transform child in helmetObj.transform)
            {
                Vector3 pos = child.transform.localPosition;
                child.transform.localPosition = new Vector3(-1 * pos.x, pos.y, pos.z);
            }
            skin.flipX = true;
            string name = skin.sprite.name;
            name = name.Replace("Blue", "Red");
            skin.sprite = SingletonBase<AssetManager>.Instance.GetSprite(name);
        }

        helmetObj.transform.position = helmet.position;
        helmetObj.transform.parent = helmet.transform;
        helmetSpriteRenderer.enabled = false;
        GetComponentInChildren<HelmetBehavior>().helmetID = helmetID;
        // Every child sprite whose name lacks "helmet" is swapped to the name with lowercase
        // "blue" replaced by "red"; the match is case-sensitive, and every renderer needs a
        // sprite.
        if (playerSprite == 2)
        {
            var allSpriteRenders = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < allSpriteRenders.Length; i++)
            {
                var spriteName = allSpriteRenders[i].sprite.name;

                if (spriteName.Contains("helmet"))
                    continue;

                allSpriteRenders[i].sprite = SingletonBase<AssetManager>.Instance.GetSprite(spriteName.Replace("blue", "red"));
            }
        }




            // Player 2 is mirrored about the vertical axis: non-Prop children get negated x scale,
            // and negating the y and z quaternion parts reverses a z rotation. All children have
            // their x position negated.
            if (player == 2) {
            foreach (Transform child in transform) {
                if (!child.CompareTag("Prop")) { //if not a prop - flip sprite
                    child.transform.localScale = new Vector3(-child.transform.localScale.x, child.transform.localScale.y, 1);
                    child.transform.localRotation = new Quaternion(child.transform.localRotation.x, -child.transform.localRotation.y, -child.transform.localRotation.z, child.transform.localRotation.w);
                }
                Vector3 pos = child.transform.localPosition;
                child.transform.localPosition = new Vector3(-pos.x, pos.y, pos.z);
                // Bones and all their descendants are flipped in scale and rotation, with y and z
                // scale forced to 1; turrets keep their position.
                foreach (Transform bones in child) {
                    Transform[] boneChildren = bones.GetComponentsInChildren<Transform>();
                    for (int i = 0; i < boneChildren.Length; i++) { //for each "child" bone - if it is not a turret, than mirror its position
                        boneChildren[i].localScale = new Vector3(-boneChildren[i].localScale.x, 1, 1);
                        boneChildren[i].localRotation = new Quaternion(boneChildren[i].localRotation.x, -boneChildren[i].localRotation.y, -boneChildren[i].localRotation.z, boneChildren[i].localRotation.w); //mirror bones rotation
                        if (!boneChildren[i].CompareTag("Turret")) { //turrets have their own algorhythm
                            boneChildren[i].localPosition = new Vector3(-boneChildren[i].localPosition.x, boneChildren[i].localPosition.y, boneChildren[i].localPosition.z);
                        }
                    }
                }
            }
                WheelJoint2D[] wheelJoints = GetComponentsInChildren<WheelJoint2D>();
                for (int wjIndex = 0; wjIndex < wheelJoints.Length; wjIndex++) {
                    JointSuspension2D suspension = wheelJoints[wjIndex].suspension;
                    // Mirrors the suspension direction; 90 stays 90 and 60 becomes 120.
                    suspension.angle = Mathf.Abs(180 - suspension.angle);
                    wheelJoints[wjIndex].suspension = suspension;
                }
                HingeJoint2D[] hingeJoints = GetComponentsInChildren<HingeJoint2D>();
                for (int hingeJoinIndex = 0; hingeJoinIndex < hingeJoints.Length; hingeJoinIndex++) {
                    if (hingeJoints[hingeJoinIndex].isActiveAndEnabled && hingeJoints[hingeJoinIndex].useLimits) {
                        JointAngleLimits2D limits = hingeJoints[hingeJoinIndex].limits;
                        if (hingeJoints[hingeJoinIndex].referenceAngle != 0) {
                            // Example: reference angle 10 with limits -20..20 gives 170..210,
                            // which mirrors the range around the flipped reference; the mirrored
                            // max is the new min.
                            limits.min = hingeJoints[hingeJoinIndex].referenceAngle + 180 - hingeJoints[hingeJoinIndex].limits.max;
                            limits.max = hingeJoints[hingeJoinIndex].referenceAngle + 180 - hingeJoints[hingeJoinIndex].limits.min;
                        }
                        else {
                            // With a zero reference angle the range is negated and swapped; for
                            // example, -10..30 becomes -30..10. Only active, enabled hinges that
                            // use limits are changed.
                            limits.min = -hingeJoints[hingeJoinIndex].limits.max;
                            limits.max = -hingeJoints[hingeJoinIndex].limits.min;
                        }
                        hingeJoints[hingeJoinIndex].limits = limits;
                    }
                }
            }
    }

    /// <summary>
    /// Detaches the tyre by clearing the joint's connected body, leaving the joint on the car, and
    /// enables collision between the car and the tyre. Losing the last tyre as player 1 outside
    /// demo mode sets an achievement.
    /// </summary>
    public void RemoveTyre(TyreBehaviour tyre) {
        if (tyre == null || tyre.wheelJoint == null) {
            return;
        }
        tyre.wheelJoint.connectedBody = null;
        tyre.wheelJoint.enableCollision = true;

        _tyres.Remove(tyre.gameObject);
        if (_tyres.Count == 0 && _player == 1 && !SingletonBase<GameManager>.Instance.matchSettings.demoMode)
        {
            SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.LoseAllWheels, 1);
        }
    }

    public bool IsOnGround() {
        // Counts as grounded until the ratio hits 1, that is, through the first timeToReachFullAir
        // of airtime.
        return _groundAirRatio < 1d;
    }

    public int GetPlayer() {
        return _player;
    }

    public void TyreTouchedGround(GameObject tyre) {
        //update how many wheels are currently on ground
        _onGroundTyres.Add(tyre);
    }

    public void TyreLeftGround(GameObject tyre) {
        //update how many wheels are currently on ground
        _onGroundTyres.Remove(tyre);
    }

    public void TyreEnteredWater(GameObject tyre) {
        _inWaterTyres.Add(tyre);
		// One wet tyre is enough to switch the slowdown; TyreExitedWater restores it only when the
		// water set is empty.
		_substanceSlowdownFactor = _waterSlowdownFactor;
    }
    public void TyreExitedWater(GameObject tyre) {
        _inWaterTyres.Remove(tyre);
        if (_inWaterTyres.Count == 0) {
			_substanceSlowdownFactor = _defaultSlowdownFactor;
        }
    }

    /// <summary>
    /// Only "right" and "left" register a tyre; any call, including one with another value, re-arms
    /// the booster sound.
    /// </summary>
    public void TyreEnteredBooster(GameObject tyre, string dir = "")
    {
        if (dir == "right")
        {
            _rightBoostTyres.Add(tyre);
        }
        if (dir == "left")
        {
            _leftBoostTyres.Add(tyre);
        }
        allowBoosterSound = true;
    }
    public void TyreExitedBooster(GameObject tyre, string dir = "")
    {
        if (dir == "right")
        {
            _rightBoostTyres.Remove(tyre);
        }
        if (dir == "left")
        {
            _leftBoostTyres.Remove(tyre);
        }
    }

    public int GetHelmetId() {
        return _helmetId;
    }
}
