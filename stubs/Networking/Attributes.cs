// Stand-in for UNet's script attributes (UnityEngine.Networking): [SyncVar], [ClientRpc], [Command], [Server] and [NetworkSettings] only mark the code; no weaver runs, so a SyncVar is a plain field and an Rpc or Command call runs its method on the object in this process.
using System;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ClientRpcAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ServerAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class NetworkSettingsAttribute : Attribute
	{
		public int channel;
	}
}
