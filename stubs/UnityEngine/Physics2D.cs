// Stand-in for Unity's 2D physics (UnityEngine): bodies, colliders and joints keep their values; nothing is simulated.
// Queries answer from the colliders in the scene: a CircleCollider2D is a circle, any other collider a point at its position.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	[Flags]
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezeRotation = 4,
		FreezePosition = 3,
		FreezeAll = 7
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		// Degrees a second.
		public float angularVelocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public bool isKinematic;
		public RigidbodyConstraints2D constraints;

		// What AddForce and AddTorque were given that no step applied (nothing is simulated).
		[NonSerialized]
		Vector2 forces;
		[NonSerialized]
		float torques;

		public Vector2 position
		{
			get { return transform.position; }
		}

		// Degrees, from -180 to 180 (the transform's angle about z).
		public float rotation
		{
			get
			{
				float z = transform.rotation.eulerAngles.z;
				return z > 180f ? z - 360f : z;
			}
		}

		// An impulse changes the velocity by impulse / mass, as the next step would; a force is only recorded.
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic)
			{
				return;
			}
			if (mode == ForceMode2D.Impulse && mass > 0f)
			{
				velocity = velocity + force * (1f / mass);
			}
			else
			{
				forces = forces + force;
			}
		}

		// Recorded only: the change of angular velocity would need the body's inertia.
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!isKinematic)
			{
				torques += torque;
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class PolygonCollider2D : Collider2D
	{
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public bool enableCollision;
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
	}

	[Serializable]
	public struct JointAngleLimits2D
	{
		public float min;
		public float max;
	}

	[Serializable]
	public struct JointSuspension2D
	{
		public float angle;
		public float dampingRatio;
		public float frequency;
	}

	public class HingeJoint2D : AnchoredJoint2D
	{
		public bool useLimits;
		public JointAngleLimits2D limits;
		public float referenceAngle;
	}

	public class SpringJoint2D : AnchoredJoint2D
	{
		public float dampingRatio;
	}

	public class WheelJoint2D : AnchoredJoint2D
	{
		public JointSuspension2D suspension = new JointSuspension2D { angle = 90f, dampingRatio = 0.7f, frequency = 2f };
	}

	// A contact seen from one side: the other object, its collider and its body.
	public class Collision2D
	{
		public GameObject gameObject { get; private set; }
		public Transform transform { get; private set; }
		public Collider2D collider { get; private set; }
		public Rigidbody2D rigidbody { get; private set; }
		public Vector2 relativeVelocity { get; private set; }

		// For the host: a contact with the other object; its body may sit on a parent.
		internal Collision2D(GameObject other)
		{
			gameObject = other;
			transform = other.transform;
			collider = other.GetComponent<Collider2D>();
			rigidbody = other.GetComponentInParent<Rigidbody2D>();
			relativeVelocity = rigidbody != null ? rigidbody.velocity : new Vector2(0f, 0f);
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
	}

	public static class Physics2D
	{
		// Every layer but Ignore Raycast.
		const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector2 gravity = new Vector2(0f, -9.81f);

		static Physics2D()
		{
			UnityHost.Player.ResetHooks += () => gravity = new Vector2(0f, -9.81f);
		}

		// Nothing is simulated, so there is nothing to ignore.
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
		{
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D collider in Colliders(layerMask))
			{
				Vector2 offset = Position(collider) - point;
				float reach = radius + Radius(collider);
				if (Vector2.Dot(offset, offset) <= reach * reach)
				{
					found.Add(collider);
				}
			}
			return found.ToArray();
		}

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			float minX = Math.Min(pointA.x, pointB.x);
			float maxX = Math.Max(pointA.x, pointB.x);
			float minY = Math.Min(pointA.y, pointB.y);
			float maxY = Math.Max(pointA.y, pointB.y);
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D collider in Colliders(layerMask))
			{
				Vector2 p = Position(collider);
				float r = Radius(collider);
				Vector2 nearest = new Vector2(Math.Max(minX, Math.Min(maxX, p.x)), Math.Max(minY, Math.Min(maxY, p.y)));
				Vector2 offset = p - nearest;
				if (Vector2.Dot(offset, offset) <= r * r)
				{
					found.Add(collider);
				}
			}
			return found.ToArray();
		}

		// The nearest circle collider the ray meets (one that holds the origin is met at the origin); points are
		// never met. No hit gives a RaycastHit2D whose collider is null.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float length = (float)Math.Sqrt(Vector2.Dot(direction, direction));
			if (length == 0f)
			{
				return hit;
			}
			Vector2 d = direction * (1f / length);
			float best = float.PositiveInfinity;
			foreach (Collider2D collider in Colliders(DefaultRaycastLayers))
			{
				float r = Radius(collider);
				if (r <= 0f)
				{
					continue;
				}
				Vector2 toCentre = Position(collider) - origin;
				float along = Vector2.Dot(toCentre, d);
				float squared = Vector2.Dot(toCentre, toCentre);
				float distance;
				if (squared <= r * r)
				{
					distance = 0f;
				}
				else
				{
					float across = squared - along * along;
					if (along < 0f || across > r * r)
					{
						continue;
					}
					distance = along - (float)Math.Sqrt(r * r - across);
				}
				if (distance < best)
				{
					best = distance;
					hit.collider = collider;
					hit.point = origin + d * distance;
				}
			}
			return hit;
		}

		// The enabled colliders of the active objects on the mask's layers.
		static List<Collider2D> Colliders(int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
			{
				if (collider != null && collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0)
				{
					list.Add(collider);
				}
			}
			return list;
		}

		static Vector2 Position(Collider2D collider)
		{
			return collider.transform.position;
		}

		// A circle's radius scaled by the largest x or y scale of its transform and parents; 0 for other colliders.
		static float Radius(Collider2D collider)
		{
			CircleCollider2D circle = collider as CircleCollider2D;
			if (circle == null)
			{
				return 0f;
			}
			float scale = 1f;
			for (Transform t = circle.transform; t != null; t = t.parent)
			{
				scale *= Math.Max(Math.Abs(t.localScale.x), Math.Abs(t.localScale.y));
			}
			return circle.radius * scale;
		}
	}
}
