/*
 * Runs football matches on the classic scene. GoalScored sets a goal flag, and HandleHits turns it
 * into a scoring event, ending the match when a score reaches MatchLength (3) or a mission
 * condition applies. A goal also explodes and hides the ball after a short slow-motion delay and
 * plays whistle and crowd sounds, while a crowd song repeats during play. Cars that leave the
 * field are removed at once and respawned by a coroutine when a spawn point is clear, and Retry
 * stops any pending coroutines. Interstitial ads are preloaded each round and shown after every
 * second match outside missions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

/// <summary>
/// Controller for football scene. Handles the timer and kicking off of the football
/// </summary>
public class FootballScene : ClassicScene
{
	protected UnityEngine.AudioSource _crowdLoop;
	protected SuperSonicHelper _ssHelper;
	
    /// <summary>
    /// Found by the "Supersonic" tag on first use and cached after that.
    /// </summary>
    protected SuperSonicHelper SSHelper
    {
        get
        {
            if (_ssHelper == null)
            {
                _ssHelper = GameObject.FindGameObjectWithTag("Supersonic").GetComponent<SuperSonicHelper>();
            }
            return _ssHelper;
        }
        set { _ssHelper = value; }
    }

	protected bool _p1Goal;
	protected bool _p2Goal;
	/// <summary>
	/// Static, so the count carries across football scenes. EndGame uses it to show an ad every
	/// second game.
	/// </summary>
	protected static int adCounter = 1;
    protected override void OnEnable()
    {
        // MatchLength is set before base.OnEnable is called, and both football scores are zeroed
        // after it.
        SingletonBase<GameManager>.Instance.matchSettings.demoMode = false;
	    MatchLength = 3;
	    base.OnEnable();
	    SingletonBase<GameManager>.Instance.footballScore1 = 0;
	    SingletonBase<GameManager>.Instance.footballScore2 = 0;
    }

	private float gameTime = 0;
	private bool crowdSinging = false;
	private float crowdSingTime = 0;

    protected override void Update()
    {
        base.Update();
        gameTime += Time.deltaTime;
        // The crowd song plays once gameTime passes 15 s. 18 s later the flag clears, and since
        // gameTime is still past 15, the song plays again on the next frame.
        if (gameTime > 15 && !crowdSinging)
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Crowd_Singing", 0.8f, 1f, 0f, false);
            crowdSinging = true;
        }

        if (crowdSinging)
        {
            crowdSingTime += Time.deltaTime;
            if (crowdSingTime > 18)
            {
                crowdSinging = false;
                crowdSingTime = 0;
            }
        }
    }
	
	public override void Retry() {
	    base.Retry();

	    // Stops any pending explosion, ball hiding or respawn so they cannot act on the restarted
	    // match.
	    if (_explodeWithDelayRoutine != null)
	    {
            StopCoroutine(_explodeWithDelayRoutine);
	    }
	    if (_hideBallWithDelayRoutine != null)
	    {
            StopCoroutine(_hideBallWithDelayRoutine);
	    }
	    if (_tryToSpawn != null)
	    {
            StopCoroutine(_tryToSpawn);
	    }
	}

    /// <summary>
    /// Move car from illegal area to legal area
    /// </summary>
    /// <param name="car">Car to move</param>
    public virtual void CarOutOfBounds(Transform car) {
        // StartCoroutine runs TryToSpawn up to its first yield right away. The car's player is
        // therefore read before RemoveCar, and if a spawn point is free the new car is loaded
        // within this same call.
        _tryToSpawn = StartCoroutine(TryToSpawn(car));
		RemoveCar(car.gameObject, 0f);
	}
	
	/// <summary>
	/// The delay is ignored: the car is dropped from cars, reported through OnCarRemoved and
	/// destroyed immediately.
	/// </summary>
	protected override void RemoveCar(GameObject car, float delay)
	{
        CarBehavior carb = car.GetComponent<CarBehavior>();
        cars.Remove(carb);
	    OnCarRemoved(carb);
        Destroy(car);
    }
	
    protected override void RestartRound()
    {
		// ClassicScene spawns the cars and fills the metadata first; any slow motion left over
		// from a goal is then stopped.
		base.RestartRound();
        StopSlowMotion();
	    SSHelper.LoadInterstitial();
	    //*** football settings for this scene
        HandleFootballSoundReset();
	}

    protected void HandleFootballSoundReset()
    {
        string str = "condimentconfig";
        SingletonBase<AudioManager>.Instance.ChangeMusic(str);
        // Reuses this object's AudioSource or adds one, then loops the crowd clip through the
        // first mixer group matching "CarEngine".
        this._crowdLoop = this.GetComponent<AudioSource>();
        if (this._crowdLoop == null)
        {
            GameObject gameObject1 = this.gameObject;
            gameObject1.AddComponent<AudioSource>();
            this._crowdLoop = this.GetComponent<AudioSource>();
        }
        this._crowdLoop.clip = SingletonBase<AudioManager>.Instance.GetAudioClip("Crowd_BasicLoop");
        this._crowdLoop.volume = 0.8f;
        this._crowdLoop.loop = true;
        this._crowdLoop.playOnAwake = false;
        this._crowdLoop.outputAudioMixerGroup = SingletonBase<AudioManager>.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        this._crowdLoop.Play();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Relies on _crowdLoop having been set by HandleFootballSoundReset during a round restart.
        _crowdLoop.Stop();
    }

    /// <summary>
    /// Handles goals
    /// </summary>
    protected override void HandleHits()
	{
        // Only one goal flag is handled per call, with player 1's checked first. Each flag is
        // cleared after its event is reported.
        if (_p1Goal)
        {
            bool gameEnded = false;

            // footballScore1 comes from GameManager and is not increased here. With MatchLength 3,
            // the third goal ends the game, and EndGame runs before OnPlayerScored.
            if (SingletonBase<GameManager>.Instance.footballScore1 >= MatchLength)
            {
                gameEnded = true;
                IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.WinGames, 1);
				EndGame();
            }
            OnPlayerScored(1, SingletonBase<GameManager>.Instance.footballScore1, gameEnded);
            _p1Goal = false;
        }
        else if (_p2Goal)
        {
            bool gameEnded = false;

            IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.LoseRounds, 1);
            if (_gman.currentMission != null)
            {
                // Any mission with a LoseRounds condition ends the game on every conceded goal,
                // once however many such conditions it has.
                foreach (Serializer.Mission.EndCondition e in _gman.currentMission.endConditions)
                {
                    if (e.type == Serializer.Mission.EndConditionType.LoseRounds && !gameEnded)
                    {
                        gameEnded = true;
                        EndGame();
                    }
                }
            }

            // gameEnded prevents a second EndGame call when a mission already ended the game on
            // this goal. LoseGames is still counted in that case.
            if (SingletonBase<GameManager>.Instance.footballScore2 >= MatchLength)
            {
                IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.LoseGames, 1);
                if (!gameEnded)
                    EndGame();
                gameEnded = true;
            }
            OnPlayerScored(2, SingletonBase<GameManager>.Instance.footballScore2, gameEnded);
            _p2Goal = false;

        }
    }

	
    protected override void EndGame()
    {
		// base.EndGame runs ClassicScene's reward, which reads ClassicScene's own p1Score/p2Score
		// rather than the football scores.
		base.EndGame();
		StartSlowMotion();
		// adCounter starts at 1. The first game only bumps it to 2; the second shows an ad two
		// seconds later and leaves the counter at 1, and the pattern repeats.
		if (adCounter >= 2)
        {
            adCounter = 0;
            Invoke("ShowInterstitial", 2f);
        }
		// The timer is multiplied by 1000 and truncated, so 95.5 becomes 95500.
		_gman.EveryplayManager.metadata.gameTime = (int)(_gameTimer * 1000);
		adCounter++;
	}
    
    protected virtual void ShowInterstitial()
    {
        // No ad is shown while a mission is active.
        if (_gman.currentMission == null)
        {
            SSHelper.ShowInterstitial("football");
        }
	}
	
	private IEnumerator TryToSpawn(Transform car) {
		// Masks the Cars, Helmets, FloatingVehicle and Football layers. Any such collider within
		// 30 units blocks a spawn point.
		int checkLayer = (1 << LayerMask.NameToLayer("Cars")) // Handle for car class
			| (1 << LayerMask.NameToLayer("Helmets"))
			| (1 << LayerMask.NameToLayer("FloatingVehicle"))
			| (1 << LayerMask.NameToLayer("Football"));
		int car1 = _gman.matchSettings.p1Car;
		int car2 = _gman.matchSettings.p2Car;
		int helmet1 = _gman.matchSettings.p1Helmet;
		int helmet2 = _gman.matchSettings.p2Helmet;
		bool p1AI = _gman.matchSettings.p1AIOn;
		bool p2AI = _gman.matchSettings.p2AIOn;
		// The player number and match settings are captured before the first yield, while the
		// removed car still exists.
		int player = car.GetComponent<CarBehavior>().GetPlayer();

		Vector3 spawnPoint;
		if (player == 1) {
			spawnPoint = mapScript.SpawnPositionP1;
		} else {
			spawnPoint = mapScript.SpawnPositionP2;
		}
		
		while (true) {
			Collider2D[] colliders = Physics2D.OverlapCircleAll(spawnPoint, 30f, checkLayer);
			
			// Tries the player's own spawn point first, then each free spawn position from the
			// map, and spawns at the first clear one.
			if (colliders.Length == 0) {
				if (player == 1) {
					LoadCar(car1, helmet1, 1, p1AI, spawnPoint);
				} else {
					LoadCar(car2, helmet2, 2, p2AI, spawnPoint);
				}
				yield break;
			} else {
				foreach (var pos in mapScript.GetFreeSpawnPositions()) {
					Collider2D[] colliders2 = Physics2D.OverlapCircleAll(pos, 30f, checkLayer);
					if (colliders2.Length == 0) {
						if (player == 1) {
							LoadCar(car1, helmet1, 1, p1AI, pos);
						} else {
							LoadCar(car2, helmet2, 2, p2AI, pos);
						}
						yield break;
					}
				}
			}
			
			// If no point is clear, it waits 0.3 unscaled seconds and retries until one clears.
			// Using unscaled time means a changed time scale does not stretch the wait.
			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
		}
	}

    /// <summary>
    /// Player numbers other than 1 and 2 set no flag, but the ball is still removed and the effects
    /// still play.
    /// </summary>
    public virtual void GoalScored(int player)
    {
        if (player == 1)
        {
            _p1Goal = true;
        }
        else if (player == 2)
        {
            _p2Goal = true;
        }

        // Setting gameTime to -10 pushes the next crowd song to at least 25 s after the goal.
        gameTime = -10; // Prevents Crowd_Singing from playing in a bad place
        _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.3f));
        // Both coroutines wait 0.3 s of scaled time, so slow motion lengthens the real delay.
        // Hiding the ball is what ends the slow motion.
        _hideBallWithDelayRoutine = StartCoroutine(HideBallWithDelay(0.3f));
        PlayGoalSoundEffects();
        StartSlowMotion();
    }

	/// <summary>
	/// Player statistics are not updated in football.
	/// </summary>
	protected override void UpdatePlayerStatistics() {}
	
	
	/// <summary>
	/// Plays the clip Whistle1 and Crowd_Goal_01 or Crowd_Goal_02 randomly.
	/// When game has ended, it plays clips Whistle_End and Crowd_Victory.
	/// </summary>
    protected void PlayGoalSoundEffects()
    {
        // The end whistle and victory crowd play once either football score has reached
        // MatchLength.
        if (SingletonBase<GameManager>.Instance.footballScore1 < MatchLength && SingletonBase<GameManager>.Instance.footballScore2 < MatchLength)
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Whistle1");
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{"Crowd_Goal_01", "Crowd_Goal_02"});
        }
        else
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Whistle_End");
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Crowd_Victory");
        }
    }

    protected Coroutine _explodeWithDelayRoutine;
    protected Coroutine _hideBallWithDelayRoutine;
    protected Coroutine _tryToSpawn;

    protected IEnumerator ExplodeBallWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        // BallExplosion is optional on the ball; without it the ball is only hidden.
        BallExplosion bx = _scoreCounter.ball.GetComponent<BallExplosion>();
        if (bx != null)
        {
            bx.Explode();
        }
    }

    protected IEnumerator HideBallWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        _scoreCounter.ball.SetActive(false);
        // The ball is deactivated and, when a hidden position is set, moved there.
        if (_scoreCounter.ballHiddenPosition != null)
        {
            _scoreCounter.ball.transform.position = _scoreCounter.ballHiddenPosition.transform.position;
        }
        StopSlowMotion();
    }

    public void BallOutOfBounds()
    {
        // Respawning the ball is handed to the ScoreCounter.
        _scoreCounter.RespawnBall();
    }
}
