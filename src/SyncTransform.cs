/*
 * Mirrors the 2D physics of a networked object from server to clients. Start gathers the
 * Rigidbody2D bodies on this object and its descendants into one index list, stopping at any child
 * that has its own NetworkIdentity. On the server, Update sends their poses and velocities by
 * ClientRpc once per transmitInterval. On a client, SetTransforms stores the shown pose as start
 * and the received one as destination. LerpPosition then blends between them each frame,
 * extrapolates by velocity when a packet is late and snaps after a long gap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2)]
public class SyncTransform : NetworkBehaviour
{
	/// <summary>
	/// Seconds between packets. The client divides elapsed time by this same value, so both sides
	/// need it equal.
	/// </summary>
	public float transmitInterval = 0.1f;
	public int playerNumber;
	[SyncVar] public float originalRotation;
	protected List<GameObject> children = new List<GameObject>();
	public bool isServer;
	public float networkFrameDone;
	public bool useAdvancedSynchronization;

	public struct TransformInfo
	{
		public Vector2 position;
		public Vector3 velocity;
		public float rotation;
		public float angularVelocity;
	}

	public class MySyncList : SyncListStruct<TransformInfo> { };

	protected TransformInfo[] startTransforms;
	protected TransformInfo[] destinationTransforms;

	protected bool snap;
	protected float nextTransmitTime;
	protected float lastUpdateTime;
	protected MyNetworkManager networkManager;
	protected bool syncAngularVelocities;
	protected float lastPacket;

	protected virtual void Awake()
	{
		// When no client is active in this process, the component and its NetworkIdentity are
		// switched off, so Update neither sends nor interpolates here.
		if (!NetworkClient.active)
		{
			enabled = false;
			GetComponent<NetworkIdentity>().enabled = false;
		}
	}

	protected virtual void Start()
	{
		networkManager = (MyNetworkManager)NetworkManager.singleton;
		// isServer must be set before the bodies are gathered, because AddRigidbodyToObserve reads
		// it to decide whether to freeze them.
		isServer = NetworkServer.active;

		AddRigidbodiesToObserve(gameObject);

		startTransforms = new TransformInfo[children.Count];
		destinationTransforms = new TransformInfo[children.Count];
		for (var i = 0; i < children.Count; i++)
		{
			startTransforms[i].position.x = children[i].transform.position.x;
			startTransforms[i].position.y = children[i].transform.position.y;
			startTransforms[i].rotation = children[i].transform.rotation.eulerAngles.z;

			destinationTransforms[i].position.x = children[i].transform.position.x;
			destinationTransforms[i].position.y = children[i].transform.position.y;
			destinationTransforms[i].rotation = children[i].transform.rotation.eulerAngles.z;
		}
	}

	private void AddRigidbodiesToObserve(GameObject observable)
	{
		AddRigidbodyToObserve(observable);

		foreach (var child in observable.transform)
		{
			// A descendant with its own NetworkIdentity is skipped together with its whole
			// subtree.
			if(((Transform)child).GetComponent<NetworkIdentity> () == null)
			{
				AddRigidbodiesToObserve(((Transform)child).gameObject);
			}
		}
	}

	private void AddRigidbodyToObserve(GameObject observable)
	{
		var rb = observable.GetComponent<Rigidbody2D>();
		if (rb != null)
		{
			children.Add(rb.gameObject);
			// On clients the body is frozen so local physics does not move it; only LerpPosition
			// places it.
			if (!isServer)
			{
				rb.constraints = RigidbodyConstraints2D.FreezeAll;
				observable.gameObject.transform.rotation = Quaternion.Euler(0, 0, originalRotation);
			}
		}
	}

	private void Update()
	{
		if (isServer)
		{
			TransmitPosition();
		}
		else
		{
			LerpPosition();
		}
	}

	protected virtual void LerpPosition()
	{
		// Fraction of a send interval since the last packet. With transmitInterval 0.1, a packet
		// 0.05 s ago gives 0.5, halfway from start to target.
		networkFrameDone = (Time.realtimeSinceStartup - lastUpdateTime) / transmitInterval;

		// Above 2, for example more than 0.2 s without a packet at the default interval, bodies
		// are left where they are and only the snap flag is raised.
		bool doInterPolate = networkFrameDone > 2.0f; //Crossing state boundaries - always snap in this circumstance

		for (var i = 0; i < children.Count; i++)
		{
			var child = children[i];
			Vector2 targetPosition = destinationTransforms[i].position;
			Vector2 startPosition = startTransforms[i].position;
			float targetRotation = destinationTransforms[i].rotation;
			float startRotation = startTransforms[i].rotation;
			Vector3 velocity = destinationTransforms[i].velocity;

			if (doInterPolate)
			{
				// snap is a single flag shared by all bodies. Once set, every body jumps to its
				// target on the first frame after the next packet, and the loop then clears it.
				snap = true;
			}
			else if (snap)
			{
				child.transform.position = targetPosition;
				child.transform.rotation = Quaternion.Euler(0, 0, targetRotation);
			}
			else
			{
				// Between 1 and 2 the packet is overdue, so the body keeps moving along the last
				// received velocity instead of resting on the target.
				if (networkFrameDone > 1f)
				{
					children[i].transform.position += velocity * Time.deltaTime;
				}
				else
				{
					children[i].transform.position = Vector2.Lerp(startPosition, targetPosition, networkFrameDone);
				}

				// SlerpUnclamped keeps turning past the target when networkFrameDone exceeds 1, so
				// rotation is extrapolated alongside position.
				child.transform.rotation = Quaternion.SlerpUnclamped(Quaternion.Euler(0, 0, startRotation), Quaternion.Euler(0, 0, targetRotation), networkFrameDone);
			}
		}
		// The flag is cleared only on a frame that was not over the limit, after the snapping pass
		// above has run.
		if (!doInterPolate)
		{
			snap = false;
		}
	}

	[ClientRpc]
	protected void RpcProvidePositionToClient(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY)
	{
		SetTransforms(positionsX, positionsY, rotations, velocitiesX, velocitiesY);
	}

	[ClientRpc]
	protected void RpcProvideDetailedPositionToClient(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY, float[] angularVelocities)
	{
		SetTransforms(positionsX, positionsY, rotations, velocitiesX, velocitiesY);
	}

	protected virtual void SetTransforms(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY)
	{
		if (!isServer)
		{
			if(children.Count == 0)
			{
				return;
			}

			// Entry i must describe children[i], and both sides build that list by the same
			// hierarchy traversal in Start. Each array needs at least children.Count entries.
			for (var i = 0; i < children.Count; i++)
			{
				// The start is the pose shown right now rather than the previous destination, so a
				// late or extrapolated body blends on from where it is without a jump.
				startTransforms[i].position.x = children[i].transform.position.x;
				startTransforms[i].position.y = children[i].transform.position.y;
				startTransforms[i].rotation = children[i].transform.rotation.eulerAngles.z;

				destinationTransforms[i].position.x = positionsX[i];
				destinationTransforms[i].position.y = positionsY[i];
				destinationTransforms[i].rotation = rotations[i];
				destinationTransforms[i].velocity.x = velocitiesX[i];
				destinationTransforms[i].velocity.y = velocitiesY[i];
			}
			lastUpdateTime = Time.realtimeSinceStartup;
		}
	}

	[Server]
	private void TransmitPosition()
	{
		float currentTime = Time.realtimeSinceStartup;
		if (currentTime > nextTransmitTime) {

			var positionsX = new float[children.Count];
			var positionsY = new float[children.Count];
			var rotations = new float[children.Count];
			var velocitiesX = new float[children.Count];
			var velocitiesY = new float[children.Count];

			for (var i = 0; i < children.Count; i++)
			{
				positionsX[i] = children[i].transform.position.x;
				positionsY[i] = children[i].transform.position.y;
				rotations[i] = children[i].transform.rotation.eulerAngles.z;
				velocitiesX[i] = children[i].GetComponent<Rigidbody2D>().velocity.x;
				velocitiesY[i] = children[i].GetComponent<Rigidbody2D>().velocity.y;
			}

			RpcProvidePositionToClient(positionsX, positionsY, rotations, velocitiesX, velocitiesY);

			nextTransmitTime = currentTime + transmitInterval;
		}
	}
}
