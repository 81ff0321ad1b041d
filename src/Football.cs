/*
 * Plays kick, goal-post and bounce sounds from collision strength, with a 0.2-second cooldown for
 * each kind of sound. It also keeps the ball's visibility in step across a UNET session. The
 * server writes whether the ball is enabled into a synced flag from OnEnable/OnDisable. Pure
 * clients compare that flag each Update with their own and toggle the sprite and collider to
 * match, while OnSerialize and OnDeserialize carry the flag with a one-bit dirty mask.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Controller for football. If carbody or wheels hit the football, it flies in that direction.
/// </summary>
public class Football : NetworkBehaviour 
{
	public Sprite alternativeBall = null;
	/// <summary>
	/// Cooldowns in seconds. Update decreases them every frame; a sound plays only when its timer
	/// is at or below zero, after which the timer is set to 0.2.
	/// </summary>
	private float _groundTimer;
	private float _shoeTimer;
	private float _poleTimer;
	private AdvancedSyncTransform _advSyncTransform;
	private Rigidbody2D _rigidBody2D;

	/// <summary>
	/// Used only on pure clients: whether the sprite and collider are currently enabled here. It is
	/// compared against _visibleOnServer.
	/// </summary>
	private bool _currentlyVisibleOnClient = false;
	[SyncVar] private bool _visibleOnServer = false;


	private void Start()
	{
		_rigidBody2D = GetComponent<Rigidbody2D>();
		_advSyncTransform = _rigidBody2D.GetComponent<AdvancedSyncTransform>();
		// Runs only when not acting as a network client. random.Next(1, 20) yields 1–19, so the
		// alternative sprite with mass 10 appears in about one of 19 starts.
		if (!UnityEngine.Networking.NetworkClient.active)
		{
			System.Random random = new System.Random();
			int rand = random.Next(1,20);
			if (rand == 5)
			{
				this.GetComponent<SpriteRenderer>().sprite = alternativeBall;
				_rigidBody2D.mass = 10f;
			}
		}
	}

    private void Update()
    {
        _groundTimer -= Time.deltaTime;
        _shoeTimer -= Time.deltaTime;
        _poleTimer -= Time.deltaTime;
        
        // Currently visible & should be invisible on client
        if (!NetworkServer.active && NetworkClient.active)
        {
            // Only a client that is not also the server reaches this; a host already holds the
            // real enable state.
            if (_currentlyVisibleOnClient && !_visibleOnServer)
            {
                HideBallOnClient();
            }
            else if (!_currentlyVisibleOnClient && _visibleOnServer)
            {
                ShowBallOnClient();
            }
        }
    }

    private void OnEnable()
    {
        // The server publishes its enable state through the SyncVar setter, so the change is
        // marked dirty and sent to clients.
        if (NetworkServer.active)
        {
            this.Network_visibleOnServer = true;
        }

        if (!NetworkServer.active && NetworkClient.active)
        {
            _currentlyVisibleOnClient = true;
        }
    }

	private void OnDisable()
	    {
	        if (NetworkServer.active)
	        {
	            this.Network_visibleOnServer = false;
	        }
            if (!NetworkServer.active && NetworkClient.active)
            {
                _currentlyVisibleOnClient = false;
            }
        }

	private void OnCollisionEnter2D (Collision2D collision)
	{
		GameObject collidedGO = collision.gameObject;
		Rigidbody2D rigidbody1 = collidedGO.GetComponent<Rigidbody2D>();
		// Colliders without a Rigidbody2D produce no sound.
		if (rigidbody1 == null)
		{
			return;
		}
		
		Vector2 velocity1 = Vector2.zero;
		// When AdvancedSyncTransform is present, its velocity is used instead of the local
		// rigidbody's.
		if (_advSyncTransform != null) {
			velocity1 = _advSyncTransform.GetVelocity();
		} else {
			velocity1 = _rigidBody2D.velocity;
		}
		Vector2 velocity2 = rigidbody1.velocity;
		Vector2 v = velocity2 - velocity1;
		// Force is squared relative speed times the summed masses. For example, relative speed 200
		// with masses totalling 30 gives 40000 × 30 = 1,200,000. That is above the 1,000,000 kick
		// threshold but below the 100,000,000 needed for a ground bounce.
		float hitSpeed = v.magnitude * v.magnitude;
		
		float masses = rigidbody1.mass + _rigidBody2D.mass;
		float collisionForce = (hitSpeed * masses);
		
		// The branches are checked in order, so a car hit takes precedence. Goal-post hits have no
		// force threshold.
		if ((collidedGO.CompareTag("Body") || collidedGO.CompareTag("InvisibleTyre") || collidedGO.CompareTag("Helmet")) 
			&& _shoeTimer <= 0f && collisionForce > 1000000)
		{
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{"Football_Kick1", "Football_Kick2"}, 1f, 1f);
			_shoeTimer = 0.2f;
		}
		else if (collidedGO.CompareTag("FootballGoal") && _poleTimer <= 0)
		{
			SingletonBase<AudioManager>.Instance.FXPlayOneShot("Ylarima");
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{"Crowd_Miss_01", "Crowd_Miss_02"}, 1f, 1f);
			_poleTimer = 0.2f;
		}
		else if (collidedGO.tag.Equals("Ground")
		         && _groundTimer <= 0f
		         && collisionForce > 100000000)
		{
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{"Football_Bounce1", "Football_Bounce2"}, 1f, 1f);
			_groundTimer = 0.2f;
		}
	}

    private void ShowBallOnClient()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<CircleCollider2D>().enabled = true;
        _currentlyVisibleOnClient = true;
    }

    private void HideBallOnClient()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<CircleCollider2D>().enabled = false;
        _currentlyVisibleOnClient = false;
    }

    /// Auto-generated UNET functions
    #region UNETFunctionality

    private void UNetVersion()
    {
    }

    public bool Network_visibleOnServer
    {
        get
        {
            return _visibleOnServer;
        }
        set
        {
            // Bit 0 is the dirty bit for _visibleOnServer, and OnSerialize and OnDeserialize test
            // the same bit.
            SetSyncVar<bool>(value, ref _visibleOnServer, 1u << 0);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // A full-state write sends just the bool with no mask; OnDeserialize reads it the same way
        // when initialState is true.
        if (forceAll)
        {
            writer.Write(_visibleOnServer);
            return true;
        }
        bool wroteSyncVar = false;
        // A delta update writes the dirty mask first and then the value only if bit 0 is set. The
        // reader must follow the same order.
        if ((syncVarDirtyBits & 1u << 0) != 0)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(_visibleOnServer);
        }
        // With nothing dirty, the mask is still written so the reader always finds one. The false
        // return reports that no value was written.
        if (!wroteSyncVar)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return wroteSyncVar;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            _visibleOnServer = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            _visibleOnServer = reader.ReadBoolean();
        }
    }
    #endregion
}
