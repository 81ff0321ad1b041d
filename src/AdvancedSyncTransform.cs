using UnityEngine;

/// <summary>
/// The SyncTransform that a Wi-Fi match adds at run time to the cars and to the ball. It also gives
/// the body's velocity for collisions: the rigidbody's own on the host, the last velocity the host
/// sent on a client, whose bodies are frozen.
/// </summary>
public class AdvancedSyncTransform : SyncTransform
{
	public Vector2 GetVelocity()
	{
		if (isServer || destinationTransforms == null || destinationTransforms.Length == 0)
		{
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			return body == null ? Vector2.zero : body.velocity;
		}
		return destinationTransforms[0].velocity;
	}

	/// Auto-generated UNET functions
	#region UNETFunctionality

	public float NetworkoriginalRotation
	{
		get
		{
			return originalRotation;
		}
		set
		{
			// Bit 0 marks this sync variable as dirty.
			SetSyncVar<float>(value, ref originalRotation, 1u << 0);
		}
	}
	#endregion
}
