/*
 * Drives a helmet that acts as a multi-hit boss unless it belongs to player 1; in that case it
 * acts as the base helmet with faster tyres. The boss comes in on rocket thrust and takes three
 * hits. Each of the first two raises a shield that blocks further hits and runs PhaseOne, which
 * turns on minion spawning for the current mission, jumps, halts the tyres and finally drops the
 * shield. The third hit starts Explode. Several routines zero a car setting while they run and put
 * the saved value back when done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TentaKrampusHelmetBehaviour : HelmetBehavior {

	#region variables
	ParticleSystem _particleSystem;
	public GameObject blueStars;
	public GameObject explosionSparks;
	public GameObject energyShield;
	public GameObject explosionPrefab;
	public GameObject smokeTrail;
	public GameObject blastWave;
	public GameObject damageSmoke1;
	public GameObject damageSmoke2;
	bool _immune;
	bool _exploding;
	float _explosionRadius;
	float _explosionAngle;
	int _explosionCount;
	float _explosionTimer;
	int _hp = 3;
	public Transform carBody;
	GameObject _carGameObject;
	public Transform carTop;
	public krampusGun[] guns;
	public ParticleSystem[] thrusters;
	GameManager gman;
	float _originalMinionSpawnTime = 5f;
	float _minionSpawntimer = 5f;
	int _maxNumberOfExplosions = 12;
	bool _isJumping;
    public bool isBossKrampus = true;
    #endregion

    protected override void Start() {
		base.Start();
        // Player 1's copy is an ordinary player car, and its tyre speed is raised by 60 %, for
        // example from 10 to 16.
        if (_car.GetPlayer() == 1) {
			isBossKrampus = false;
			_car.tyreAngularVelocity *= 1.6f;
        }
		_carGameObject = base.transform.parent.gameObject;
		gman = GameManager.Instance;
		energyShield.GetComponent<Collider2D>().enabled = false;
		Color tempColor = energyShield.GetComponent<SpriteRenderer>().color;
		energyShield.GetComponent<SpriteRenderer>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0f);
		if (gman.currentMission != null) {
			// Clearing these flags keeps the mission on its normal car pool until PhaseOne turns
			// them on.
			gman.currentMission.useAlternativeCarPool = false;
			gman.currentMission.useCustomSpawnInterval = false;
		}
		foreach (ParticleSystem thruster in thrusters) {
			ParticleSystem.EmissionModule emission = thruster.emission;
			emission.enabled = false;
		}
		if (isBossKrampus) {
			StartCoroutine(Landing());
			// Only mission version 10 adds the periodic small jump: the first after 12 s, then one
			// every 8 s.
			if (gman.currentMission != null && gman.currentMission.missionVersion == 10) {
				InvokeRepeating("DoSmallJump", 12f, 8f);
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D collision) {
		BulletBehaviour b = collision.gameObject.GetComponent<BulletBehaviour>();
		if (b != null) {
			// Bullets fired by this car's own player are ignored here.
			if (b.owner.GetPlayer() == _car.GetPlayer()) {
				return;
			}
		}
		if (_immuneHelmet) {
			return;
		}		
		base.OnCollisionEnter2D(collision);
	}

	public override void KillPlayer() {
		// A non-boss car dies like any helmet. One whose _immuneHelmet is set falls through to the
		// hit-point logic below instead.
		if (!isBossKrampus && !_immuneHelmet)
        {
			base.KillPlayer();
			return;
        }
		// _immune is raised while the shield is up and during the final explosion, so hits landing
		// then cost no hit points.
		if (_immune) {
			return;
		}
		_hp--;
		Instantiate(blueStars, transform.position, Quaternion.identity);
		if (_hp <= 0) {
			_immune = true;
			StartCoroutine(Explode());
		}
		else {
			EnableEnergyShield();
			AudioManager.Instance.PlayRandomFXOneShot(new string[] { "robotboss_EyeHit1", "robotboss_EyeHit2" }, 1f, 1f, 0f);
			// Hits two and one run the same PhaseOne and differ only in which smoke effect is
			// shown.
			if (_hp == 2) {
				StartCoroutine(PhaseOne());
				damageSmoke1.SetActive(true);
			}
			if (_hp == 1) {
				StartCoroutine(PhaseOne());
				damageSmoke2.SetActive(true);
			}
		}		
	}
	
	/// <summary>
	/// Timeline from the hit: minions on at 0 s, jump and tyre stop at 1 s, minions off at 5 s,
	/// tyres restored at 9 s, shield off at 11 s. Because the shield keeps _immune true until the
	/// last step, no hit can start a second PhaseOne that would save the zeroed tyre speed.
	/// </summary>
	IEnumerator PhaseOne() {
		SpawningMinions(true);
		yield return new WaitForSeconds(1f);
		StartCoroutine(Jump());
		float tempTyreVelocity = _car.tyreAngularVelocity;
		_car.tyreAngularVelocity = 0f;
		yield return new WaitForSeconds(4f);
		SpawningMinions(false);
		yield return new WaitForSeconds(4f);
		_car.tyreAngularVelocity = tempTyreVelocity;
		yield return new WaitForSeconds(2f);
		DisableEnergyShield();
	}

	void DoSmallJump() {
		StartCoroutine(SmallJump());
	}

	IEnumerator SmallJump() {
		// Skipped during a full Jump, while airborne, or once hit points reach 0. Unlike Jump, it
		// does not set _isJumping itself.
		if (_isJumping) {
			yield break;
		}
		if (!_car.IsOnGround()) {
			yield break;
		}
		if (_hp == 0) {
			yield break;
		}
		float tempTorque = _car.bodyTorqueFactorAir;
		// Air torque is zeroed for the 0.8 s burst and the saved value is put back afterwards.
		_car.bodyTorqueFactorAir = 0f;
		foreach (ParticleSystem thruster in thrusters) {
			ParticleSystem.EmissionModule emission = thruster.emission;
			emission.enabled = true;
		}
		Coroutine thrust = StartCoroutine(RocketThrust());
		yield return new WaitForSeconds(0.8f);
		foreach (ParticleSystem thruster in thrusters) {
			ParticleSystem.EmissionModule emission = thruster.emission;
			emission.enabled = false;
		}
		StopCoroutine(thrust);
		_car.bodyTorqueFactorAir = tempTorque;
	}

	IEnumerator Jump() {
		if (_isJumping) {
			yield break;
		}
		// RocketThrust loops forever, so the handle is kept to stop it after 3.5 s.
		Coroutine thrust = StartCoroutine(RocketThrust());
		_isJumping = true;
		foreach (ParticleSystem thruster in thrusters) {
			ParticleSystem.EmissionModule emission = thruster.emission;
			emission.enabled = true;
		}
		yield return new WaitForSeconds(3.5f);
		StopCoroutine(thrust);
		_isJumping = false;
		foreach (ParticleSystem thruster in thrusters) {
			ParticleSystem.EmissionModule emission = thruster.emission;
			emission.enabled = false;
		}
	}

	IEnumerator Landing() {
		float tempTorque = _car.bodyTorqueFactorAir;
		_car.bodyTorqueFactorAir = 0f;
		Rigidbody2D r = carTop.GetComponent<Rigidbody2D>();
		foreach (ParticleSystem thruster in thrusters) {
			ParticleSystem.EmissionModule emission = thruster.emission;
			emission.enabled = true;
		}
		// Mass-scaled upward force is applied each frame while carTop is above y = 59. If it
		// starts lower, the loop never runs.
		while (carTop.position.y > 59f) {
			r.AddForce(new Vector2(0, r.mass * 30000f * Time.deltaTime));
			yield return null;
		}
		foreach (ParticleSystem thruster in thrusters) {
			ParticleSystem.EmissionModule emission = thruster.emission;
			emission.enabled = false;
		}
		_car.bodyTorqueFactorAir = tempTorque;
	}

	IEnumerator RocketThrust() {
		if (carTop == null) {
			yield break;
		}
		Rigidbody2D r = carTop.GetComponent<Rigidbody2D>();
		while (true) {
			// Below y = 230, upward force is added while upward speed is under 120. At or above
			// that height, vertical velocity is zeroed, which caps the climb.
			if (r.position.y < 230f) {
				if (r.velocity.y < 120f) {
					r.AddForce(new Vector2(0, r.mass * 90000f * Time.deltaTime));
				}
			}
            else {
				Vector2 vel = r.velocity;
				vel.y = 0f;
				r.velocity = vel;
			}
			yield return null;
		}
	}

	IEnumerator DeathSpin() {
		Rigidbody2D r = carTop.GetComponent<Rigidbody2D>();
		Rigidbody2D r2 = carBody.GetComponent<Rigidbody2D>();
		float dir = -1f;
		// Spin direction follows the side of x = 0 that carTop is on: +1 on the right, -1
		// otherwise. Both bodies get the same torque, and the loop runs until Explode stops it.
		if (carTop.position.x > 0f) {
			dir = 1f;
		}
		while (true) {
			Vector2 force = carTop.transform.up*Time.deltaTime*r.mass*90000f;
			r.AddForce(force);
			r2.AddTorque(r.mass * 680000f * Time.deltaTime * dir);
			r.AddTorque(r.mass * 680000f * Time.deltaTime * dir);

			yield return null;
		}
	}

	void SpawningMinions(bool toggle) {
		if (gman.currentMission != null) {
			gman.currentMission.useAlternativeCarPool = toggle;
			gman.currentMission.useCustomSpawnInterval = toggle;
		}
	}

	void EnableEnergyShield() {
		energyShield.GetComponent<Collider2D>().enabled = true;
		Color tempColor = energyShield.GetComponent<SpriteRenderer>().color;
		energyShield.GetComponent<SpriteRenderer>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1f);
		_immune = true;
		_minionSpawntimer = _originalMinionSpawnTime;
	}

	void DisableEnergyShield() {
		energyShield.GetComponent<Collider2D>().enabled = false;
		Color tempColor = energyShield.GetComponent<SpriteRenderer>().color;
		energyShield.GetComponent<SpriteRenderer>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0f);
		_immune = false;
	}

	IEnumerator Explode() {
		// Only the first car of player 1 found here gets its helmet flagged _immuneHelmet.
		BaseScene _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
		foreach (CarBehavior car in _sceneScript.cars) {					
			if (car.GetPlayer() == 1 ) {
				car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                if (car.Helmet.GetComponent<TentaKrampusHelmetBehaviour>() != null)
                {
					car.Helmet.GetComponent<TentaKrampusHelmetBehaviour>()._immuneHelmet = true;
				}				
				break;
			}
		}
		// Driving and torque settings are zeroed for the rest of the sequence, and nothing here
		// restores them.
		_car.tyreAngularVelocity = 0f;
        _car.bodyTorqueFactorAir = 0f;
        _car.bodyTorqueFactorGround = 0f;
        AudioManager.Instance.FXPlayOneShot("robotboss_RoBossShutDown", 1f, 1f, 0f);
		Coroutine spin = StartCoroutine(DeathSpin());
		foreach (ParticleSystem thruster in thrusters) {
			ParticleSystem.EmissionModule emission = thruster.emission;
			emission.enabled = true;
		}
		// 20 explosions at 0.15 s intervals last about 3 s. Each is offset -30..30 in x and
		// -10..30 in y from carBody and parented to carBody's parent.
		int explosions = 20;
		while (explosions > 0) {			
			explosions--;
			Vector3 explosionPos = carBody.position;
			explosionPos += new Vector3(Random.Range(-30f, 30f), Random.Range(-10f, 30f), 0f);
			GameObject explosionObj = (GameObject) Instantiate(explosionPrefab, explosionPos, Quaternion.identity);
			explosionObj.transform.parent = carBody.parent;			
			AudioManager.Instance.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1f), 0f);
			yield return new WaitForSeconds(0.15f);
		}
		damageSmoke1.SetActive(false);
		damageSmoke2.SetActive(false);
		StopCoroutine(spin);
        foreach (ParticleSystem thruster in thrusters) {
			ParticleSystem.EmissionModule emission = thruster.emission;
			emission.enabled = false;
		}
		AudioManager.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 2f, Random.Range(0.7f, 1f), 0f);
		// The final blast point sits 15 units along carBody's up direction.
		Vector3 center = carBody.position + carBody.transform.up * 15f;
		Instantiate(explosionSparks, center, Quaternion.identity);
		GameObject blast = (GameObject) Instantiate(blastWave, center, Quaternion.identity);

		// Only direct children of the car object are loosened, and hinges stay on the part named
		// Helmet.
		foreach (Transform child in _carGameObject.transform) {
			GameObject part = child.gameObject;
			if (part.GetComponent<HingeJoint2D>() && part.name != "Helmet") {
				part.GetComponent<HingeJoint2D>().enabled = false;
			}
			if (part.GetComponent<SpringJoint2D>()) {
				part.GetComponent<SpringJoint2D>().enabled = false;
			}
			Rigidbody2D r = part.GetComponent<Rigidbody2D>();
			if (r != null) {
				Vector2 force = center - part.transform.position;
				force = force.normalized;
				// An impulse of mass × 220 away from the centre gives each part the same speed
				// change of 220 units/s, whatever its mass.
				r.AddForce(-force * r.mass * 220f, ForceMode2D.Impulse);
			}
		}

		int trails = 6;
		while (trails > 0) {
			trails--;
			Vector3 pos = carBody.position;
			pos.x += Random.Range(-20f, 20f);
			GameObject trail = (GameObject)Instantiate(smokeTrail, pos, Quaternion.identity);
			trail.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-15000f, 15000f), Random.Range(0, 40000)), ForceMode2D.Impulse);
		}
		// Mission credit for the kill comes 5 s after the blast, and only when a mission is
		// running.
		yield return new WaitForSeconds(5f);
		if (GameManager.Instance.currentMission != null) {
			GameManager.Instance.currentMission.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.KillBoss, 1);
		}
	}
}
