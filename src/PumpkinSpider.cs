/*
 * Runs a three-life boss that hangs from a vine attach point. It lowers itself in and bobs
 * sideways and up and down. A head hit makes it either climb away and be replaced by a fresh
 * instance that carries its remaining lives and severed leg names, or, at zero lives, explode in
 * stages and count a boss kill for the current mission. Head and leg scripts drive it through
 * TakeDamage, BulletHitLeg, LegSevered and the sound methods, and scene scoring and car-spawn
 * events trigger voice lines. The _escaping flag freezes bobbing and leg wiggling during the
 * climb.
 */
using System.Collections;
using System.Collections.Generic;
using Utils;
using UnityEngine;

public class PumpkinSpider : MonoBehaviour
{
    public GameObject dmgLayer1;
    public GameObject dmgLayer2;
    public GameObject vineAttachPoint;
    public Transform head;
    public GameObject fieryExplosionPrefab;
    public GameObject pumpkinBitsExplosionPrefab;

    private GameManager _gman;
    private BaseScene _sceneScript;
    private AudioManager _audioMan;
    private Transform _transform;
    private Vector3 _originalBodyPosition;
    private bool _escaping;
    /// <summary>
    /// Starting life count; Enter compares Lives against it so the intro plays only for a fresh
    /// boss, not for a replacement spawned with fewer lives.
    /// </summary>
    private int _maxLives = 3;
    /// <summary>
    /// Names of child leg objects already cut off, passed to the replacement boss so it destroys
    /// the same legs.
    /// </summary>
    private HashSet<string> _severedLegs = new HashSet<string>();
    /// <summary>
    /// Bullets that struck a leg; TakeDamage ignores their head collisions, so one bullet cannot
    /// both sever a leg and cost a life.
    /// </summary>
    private List<GameObject> _ignoreBullets = new List<GameObject>();
    /// <summary>
    /// Time.time of the last idle voice line, used to keep those lines more than two seconds apart.
    /// </summary>
    private float _previousBossSoundPlaytime;
    /// <summary>
    /// Stays true while a chainsaw clip runs, so further blade hits don't start another one.
    /// </summary>
    private bool _chainsawSoundPlaying;

    /// <summary>
    /// Set to _maxLives in Awake, then possibly overwritten by ApplyDamageFromPreviousRound before
    /// Enter checks it a second after Start.
    /// </summary>
    public int Lives { get; private set; }

    private void Awake()
    {
        _transform = this.transform;
        Lives = _maxLives;
    }

    private void Start()
    {
        _gman = SingletonBase<GameManager>.Instance;
        _audioMan = SingletonBase<AudioManager>.Instance;
        // The scene script is found through the loader's manager object name; its roundOver flag
        // and cars list are read when damage is taken.
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        StartCoroutine(Enter());
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable stops the static scene events from
        // calling into a disabled or destroyed boss.
        BaseScene.PlayerScored += PlayerScored;
        BaseScene.CarAdded += CarSpawned;
    }

    private void OnDisable()
    {
        BaseScene.PlayerScored -= PlayerScored;
        BaseScene.CarAdded -= CarSpawned;
    }

    /// <summary>
    /// Drops bullets that have been deactivated, alongside the timed removal in
    /// RemoveBulletFromIgnoreList.
    /// </summary>
    private void Update()
    {
        //remove ignored bullets which have reached end of life
        for(int i = 0; i < _ignoreBullets.Count; i++)
        {
            if(!_ignoreBullets[i].activeSelf)
            {
                _ignoreBullets.Remove(_ignoreBullets[i]);
            }
        }
    }

    public bool IsEscaping()
    {
        return _escaping;
    }

    /// <summary>
    /// Returns true only when the hit counted; the head plays its hit animation and particles only
    /// then. Example: at 3 lives a hit leaves 2, shows dmgLayer1 and starts Escape; at 1 life a hit
    /// leaves 0, shows dmgLayer2 and starts Explode.
    /// </summary>
    public bool TakeDamage(Collision2D coll)
    {
        //already dead, no more hits please.
        if( _escaping || Lives <= 0 || _sceneScript.roundOver )
        {
            return false;
        }

        //ignore if already hit
        if( _ignoreBullets.Contains(coll.gameObject) )
        {
            return false;
        }

        _audioMan.PlayRandomFXOneShot(new string[] { "halloween_Pumpkin_Hit1", "halloween_Pumpkin_Hit2" });
        Lives--;

        ShowDamageLayer(Lives);

        if(Lives <= 0)
        {
            _audioMan.FXPlayOneShot("halloween_Spider_Death_Scream");

            // make helmets immune
            foreach( CarBehavior carBehavior in _sceneScript.cars )
            {
                if( carBehavior.GetPlayer() == 1 )
                {
                    carBehavior.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                    break;
                }
            }

            StartCoroutine(Explode());
        }
        else
        {
            _audioMan.PlayRandomFXOneShot(new string[] { "halloween_Spider_Hit1", "halloween_Spider_Hit2" });
            StartCoroutine(Escape());
        }

        return true;
    }

    public void LegSevered(string legName)
    {
        _severedLegs.Add(legName);
    }

    /// <summary>
    /// Called on the replacement boss right after Escape instantiates it, so it runs after Awake
    /// has reset Lives but before Enter's life check. The set is taken by reference from the old
    /// boss. Each name destroys the first child transform with exactly that name, and names with no
    /// match are ignored.
    /// </summary>
    public void ApplyDamageFromPreviousRound(int lives, HashSet<string> severedLegs)
    {
        Lives = lives;
        ShowDamageLayer(lives);

        //destroy severed legs
        _severedLegs = severedLegs;
        Transform[] childTransforms = this.gameObject.GetComponentsInChildren<Transform>();
        foreach(string legName in severedLegs)
        {
            foreach(Transform childTransform in childTransforms)
            {
                if( childTransform.name.Equals(legName) )
                {
                    Destroy(childTransform.gameObject);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Each bullet is registered once, and its membership blocks it from damaging the head through
    /// TakeDamage.
    /// </summary>
    public void BulletHitLeg(GameObject bullet)
    {
        if( !_ignoreBullets.Contains(bullet) )
        {
            _ignoreBullets.Add(bullet);
            StartCoroutine(RemoveBulletFromIgnoreList(bullet));
        }
    }

    private IEnumerator RemoveBulletFromIgnoreList(GameObject bullet)
    {
        //bullets last 8 seconds, so we'll remove them from the list after 8 seconds because why not
        yield return new WaitForSeconds(8f);
        if( _ignoreBullets.Contains(bullet) )
        {
            _ignoreBullets.Remove(bullet);
        }
    }

    /// <summary>
    /// Both layers are cleared first so at most one shows: 2 lives shows dmgLayer1, 1 or fewer
    /// shows dmgLayer2, and 3 or more shows neither.
    /// </summary>
    private void ShowDamageLayer( int lives )
    {
        dmgLayer1.SetActive(false);
        dmgLayer2.SetActive(false);

        if( lives <= 1 )
        {
            dmgLayer2.SetActive(true);
        }
        else if( lives <= 2 )
        {
            dmgLayer1.SetActive(true);
        }
    }

    /// <summary>
    /// After one second it plays the intro, but only at full lives. Two seconds later it lowers the
    /// attach point 160 units, one unit roughly every 16 ms. It then starts two endless bobs: 60
    /// horizontal steps of 1 unit and 120 vertical steps of 0.25, so 60 and 30 units each way.
    /// </summary>
    private IEnumerator Enter()
    {
        yield return new WaitForSeconds(1f);
        if(Lives == _maxLives)
        {
            _audioMan.FXPlayOneShot("halloween_Spider_Intro");
        }

        yield return new WaitForSeconds(2f);
        _audioMan.FXPlayOneShot("halloween_Spider_Down", 0.8f);
        Vector3 startPos = vineAttachPoint.transform.position;
        //move down
        for( int i = 1; i <= 160; i++ )
        {
            vineAttachPoint.transform.position += new Vector3(0, -1f, 0);
            yield return new WaitForSeconds(0.016f);
        }

        //start the awful bobbing
        StartCoroutine(MoveBackAndForth(new Vector3(1f, 0f, 0f), 60));
        StartCoroutine(MoveBackAndForth(new Vector3(0f, 0.25f, 0f), 120));
    }

    /// <summary>
    /// Just for causing upheaval in the world and for no other reason.
    /// </summary>
    private IEnumerator MoveBackAndForth(Vector3 step, int amount)
    {
        // Each pass moves amount steps of step about every 16 ms, then dir flips sign and the loop
        // pauses 4 s. Setting _escaping breaks off the current pass, and the loop then idles frame
        // by frame until the flag clears.
        int dir = 1;
        while(true)
        {
            //if we're escaping, wait until that's done
            while(_escaping)
            {
                yield return 0;
            }
            for( int i = 0; i < amount; i++ )
            {
                if( _escaping )
                {
                    break;
                }
                vineAttachPoint.transform.position += step * dir;
                yield return new WaitForSeconds(0.016f);
            }
            dir *= -1;
            yield return new WaitForSeconds(4f);
        }
    }

    /// <summary>
    /// Setting _escaping stops the bobbing and the legs' wiggling. After 2 s every leg's hinge
    /// limits are freed, and the attach point's parent rises 3 units a frame for 150 frames, 450
    /// units in all. After 2 more seconds, if the round continues, a new boss appears at (-30, 250)
    /// under the same parent with the current lives and severed legs.
    /// </summary>
    private IEnumerator Escape()
    {
        _escaping = true;

        //remove limits so the legs can kick the walls
        yield return new WaitForSeconds(2f);
        PumpkinSpiderLegBehavior[] legScripts = GetComponentsInChildren<PumpkinSpiderLegBehavior>();
        foreach(PumpkinSpiderLegBehavior legScript in legScripts)
        {
            legScript.RemoveLimits();
        }

        _audioMan.FXPlayOneShot("halloween_Spider Up", 0.8f);
        //move up
        for(int i = 0; i < 150; i++)
        {
            //small *3f because attach point is child of body (which has a scale of 0.33)
            vineAttachPoint.transform.parent.position += new Vector3(0, 3f, 0);
            yield return 0;
        }

        yield return new WaitForSeconds(2f);

        //if round is still not over, respawn boss
        if(!_sceneScript.roundOver)
        {
            GameObject prefab = Resources.Load<GameObject>("SceneObjects/" + "PumpkinSpider");

            if( prefab != null )
            {
                 GameObject newBossGO = (GameObject)Instantiate(prefab, new Vector3(-30, 250, 0), Quaternion.identity);
                 newBossGO.transform.parent = this.transform.parent;
                 PumpkinSpider newBoss = newBossGO.GetComponent<PumpkinSpider>();
                 newBoss.ApplyDamageFromPreviousRound(Lives, _severedLegs);
            }
        }

        //destroy self no matter what
        Destroy(gameObject);
    }

    /// <summary>
    /// Puts one fiery explosion within 40 units of the head on each axis. It is parented to the
    /// boss's parent so it survives the boss's destruction, and a random value from 0.7 to 1.0 is
    /// passed to the sound call.
    /// </summary>
    private void ShowExplosion()
    {
        Vector3 explosionPos = head.position + new Vector3(UnityEngine.Random.Range(-40f, 40f), UnityEngine.Random.Range(-40f, 40f), 0);
        GameObject explosion = (GameObject)Instantiate(fieryExplosionPrefab, explosionPos, Quaternion.identity);
        explosion.transform.parent = _transform.parent;
        _audioMan.FXPlayOneShot("mine_explosion3", 1, UnityEngine.Random.Range(0.7f, 1.0f));
    }

    /// <summary>
    /// The head's rigidbody is made kinematic while Shake jitters it. Ten explosions follow at
    /// random gaps of 0.1 to 0.5 s, each cutting the joints of up to three attached legs, and then
    /// twenty more 0.05 s apart. Finally the shake stops, the head returns to physics, pumpkin bits
    /// burst, one KillBoss is counted toward the current mission and the boss is destroyed.
    /// </summary>
    private IEnumerator Explode()
    {
        Rigidbody2D headRB = head.GetComponent<Rigidbody2D>();
        headRB.isKinematic = true;

        Coroutine shakeRoutine = StartCoroutine(Shake());
        GameObject explosion = (GameObject)Instantiate(fieryExplosionPrefab, head.position, Quaternion.identity);
        explosion.transform.parent = _transform.parent;

        PumpkinSpiderLegBehavior[] legScripts = GetComponentsInChildren<PumpkinSpiderLegBehavior>();
        for(int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
            ShowExplosion();

            //sever up to 3 legs
            int severedLegs = 0;
            // Severed legs are skipped; with eight legs, for example, the first three passes cut
            // 3, 3 and 2 legs and later passes cut none.
            for(int j = 0; j < legScripts.Length; j++)
            {
                if(!legScripts[j].Severed)
                {
                    legScripts[j].DisableJoint();
                    severedLegs++;
                    if(severedLegs >= 3)
                    {
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < 20; i++)
        {
            yield return new WaitForSeconds(0.05f);
            ShowExplosion();
        }

        StopCoroutine(shakeRoutine);
        headRB.isKinematic = false;

        ParticleSystem pumpkinBits = ((GameObject)Instantiate(pumpkinBitsExplosionPrefab, head.position, Quaternion.identity)).GetComponent<ParticleSystem>();
        // A new random seed gives each burst a different pattern.
        pumpkinBits.randomSeed = (uint)Random.Range(0, int.MaxValue);
        pumpkinBits.Play();
        _gman.currentMission.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.KillBoss, 1);


        Destroy(gameObject);
    }

    /// <summary>
    /// Moves the head 3 units right and back over six frames, so it ends each cycle where it
    /// started; it loops until Explode stops it.
    /// </summary>
    private IEnumerator Shake()
    {
        while(true)
        {
            head.transform.position = head.transform.position + new Vector3(1, 0, 0);
            yield return null;
            head.transform.position = head.transform.position + new Vector3(1, 0, 0);
            yield return null;
            head.transform.position = head.transform.position + new Vector3(1, 0, 0);
            yield return null;
            head.transform.position = head.transform.position + new Vector3(-1, 0, 0);
            yield return null;
            head.transform.position = head.transform.position + new Vector3(-1, 0, 0);
            yield return null;
            head.transform.position = head.transform.position + new Vector3(-1, 0, 0);
            yield return null;
        }
    }

    /// <summary>
    /// A spider score plays the win line after 0.4 s; a human score only has a chance at an idle
    /// line through TryPlayRandomBossSound.
    /// </summary>
    private void PlayerScored( int player, int score, bool playerWon )
    {
        if( player == 2 ) // pumpkin spider
        {
            StartCoroutine(PlaySpiderWinSound());
        }
        else if( player == 1 ) // human player
        {
            TryPlayRandomBossSound();
        }
    }

    private void CarSpawned( CarBehavior car )
    {
        // _audioMan is assigned in Start, so a car added before then is skipped without sound.
        if( _audioMan != null )
        {
            if( car.GetPlayer() == 2 ) // pumpkin spider player
            {
                _audioMan.PlayRandomFXOneShot(new string[] { "halloween_Enemy_Spawn1", "halloween_Enemy_Spawn2", "halloween_Enemy_Spawn3" }, 0.4f);
            }
        }
    }

    private IEnumerator PlaySpiderWinSound()
    {
        // play sound after a little delay
        yield return new WaitForSeconds( 0.4f );
        _audioMan.FXPlayOneShot( "halloween_Spider_Wins" );
    }

    /// <summary>
    /// Range(0, 8) over ints yields 0 to 7, so a line plays with a 1 in 8 chance, and only if more
    /// than 2 s have passed since the last one. The timestamp updates only when a line actually
    /// plays.
    /// </summary>
    public void TryPlayRandomBossSound()
    {
        if( UnityEngine.Random.Range( 0, 8 ) == 0 // random chance to not play audio
            && UnityEngine.Time.time - _previousBossSoundPlaytime > 2f ) 
        {
            _audioMan.PlayRandomFXOneShot( new string[] { "halloween_Spider_Idle1", "halloween_Spider_Idle2", 
                "halloween_Spider_Idle3", "halloween_Spider_Idle4", "halloween_Spider_Idle5" } );
            _previousBossSoundPlaytime = UnityEngine.Time.time;
        }
    }

    public void TryToPlayChainsawSound()
    {
        if( !_chainsawSoundPlaying )
        {
            StartCoroutine( PlayChainsawSound() );
        }
    }

    /// <summary>
    /// Picks a clip by rounding a float in [0, 3] to an index and plays it only if the audio
    /// manager has that name. The flag stays set for 80% of the clip's length, so a 2 s clip blocks
    /// new chainsaw sounds for 1.6 s. If the name is missing, the flag clears at once.
    /// </summary>
    private IEnumerator PlayChainsawSound()
    {
        _chainsawSoundPlaying = true;

        // play audio
        string[] chainsawAudioFiles = new string[]
        {
            "halloween_Chainsaw1", "halloween_Chainsaw2", "halloween_Chainsaw3", "halloween_Chainsaw4"
        };
        string randomAudio = chainsawAudioFiles[Mathf.RoundToInt( UnityEngine.Random.Range( 0f, chainsawAudioFiles.Length - 1f ) )];
        if( _audioMan.audioEntries.ContainsKey( randomAudio ) )
        {
            float audioLength = _audioMan.audioEntries[randomAudio].length;
            _audioMan.FXPlayOneShot( randomAudio );

            // wait before playing again, so it's played enough to be recognizable but not annoying
            yield return new WaitForSeconds( audioLength * 0.8f );
        }

        _chainsawSoundPlaying = false;
    }
}
