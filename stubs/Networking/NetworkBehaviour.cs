// Stand-in for UNet's NetworkIdentity and NetworkBehaviour (UnityEngine.Networking): an identity knows which connection owns its object (isLocalPlayer for the host's own player); SetSyncVar just sets the field and marks its dirty bit, and OnSerialize / OnDeserialize are left to the scripts (nothing is sent, every copy is the one object here).
using System;

namespace UnityEngine.Networking
{
	public class NetworkIdentity : MonoBehaviour
	{
		public bool localPlayerAuthority;

		[NonSerialized] internal uint netId;
		// The connection whose player this object is (0 = the host's own client), or -1.
		[NonSerialized] internal int connectionId = -1;
		[NonSerialized] internal bool localPlayer;
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		[NonSerialized] uint dirtyBits;

		public bool isLocalPlayer
		{
			get
			{
				NetworkIdentity identity = GetComponent<NetworkIdentity>();
				return identity != null && identity.localPlayer;
			}
		}

		protected uint syncVarDirtyBits
		{
			get { return dirtyBits; }
		}

		protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
		{
			bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
			if (changed)
			{
				fieldValue = value;
				dirtyBits |= dirtyBit;
			}
		}

		public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
		{
			return false;
		}

		public virtual void OnDeserialize(NetworkReader reader, bool initialState)
		{
		}
	}
}
