using UnityEngine;

/// <summary>
/// Plays crash sounds scaled by impact speed and a water entry sound, each with its own cooldown.
/// </summary>
public class CarCollisionSounds : MonoBehaviour {

    public string[] crashSoundKeys = new string[] {
        "AutoCrash1",
        "AutoCrash2",
        "AutoCrash3",
        "AutoCrash4"
    };
    public string enterWaterSoundKey = "WaterIn";
	
    float _lastSoundTriggered = 0f;
    float _lastWaterSoundTriggered = 0f;

    float _maxCollisionMagnitude = 220f;
    float _minCollisionMagnitude = 100f;

    void OnCollisionEnter2D(Collision2D col)
    {
        float timeSinceLastCrash = Time.time - _lastSoundTriggered;
        //if some time is passed after last sound, we play sound
        if (timeSinceLastCrash > 0.25f)
        {
            _lastSoundTriggered = Time.time;

            var collisionMagnitude = col.relativeVelocity.magnitude;

            if (col.relativeVelocity.magnitude > _minCollisionMagnitude)
            {
                // Example: speed 160 gives (160-100)/120 = 0.5; from speed 196 up, volume is
                // capped at 0.8.
                var volume = (collisionMagnitude - _minCollisionMagnitude) / (_maxCollisionMagnitude - _minCollisionMagnitude);
                
                // Ensure our calculated volume stays in the [0, 0.8] range.
                volume = Mathf.Clamp(volume, 0.0f, 0.8f);

                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(crashSoundKeys, volume, Random.Range(0.8f, 1.1f)); //we try to play a random sound
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag("Water")) {
			float timeSinceLastCrash = Time.time - _lastWaterSoundTriggered;
			
			// Water entry sounds are at least 1.51 s apart, so a splash from several colliders
			// entering at once plays once.
			if(timeSinceLastCrash > 1.51f) { //playing water enter sound (we check if sound was already played before)
				_lastWaterSoundTriggered = Time.time;
				SingletonBase<AudioManager>.Instance.FXPlayOneShot(enterWaterSoundKey);
			}
		}
	}
}
