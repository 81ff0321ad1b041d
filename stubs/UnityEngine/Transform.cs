// Stand-in for Unity's Transform and RectTransform (UnityEngine): the hierarchy, local and world position, rotation and scale, and the UI rectangle values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPositionValue;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;
		[NonSerialized] internal Transform parentValue;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count)
			{
				throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
			}
			return children[index];
		}

		// A child by name, or a path of names ("a/b"), inactive children included.
		public Transform FindChild(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.owner.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentValue)
			{
				return;
			}
			for (Transform p = parent; p != null; p = p.parentValue)
			{
				if (p == this)
				{
					Debug.LogError("SetParent: '" + name + "' cannot be its own ancestor.");
					return;
				}
			}
			bool wasActive = owner.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			Detach();
			if (parent != null)
			{
				parent.children.Add(this);
				parentValue = parent;
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScaleValue = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
			}
			if (wasActive != owner.activeInHierarchy)
			{
				Lifecycle.HierarchyChanged(owner);
			}
		}

		internal void Detach()
		{
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
				parentValue = null;
			}
		}

		// Appends this under a parent keeping the local values (used while building or cloning).
		internal void AttachTo(Transform parent)
		{
			Detach();
			parentValue = parent;
			parent.children.Add(this);
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = Quaternion.Normalized(value); }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : Quaternion.Multiply(parentValue.rotation, localRotationValue); }
			set
			{
				Quaternion q = Quaternion.Normalized(value);
				localRotationValue = parentValue == null ? q : Quaternion.Normalized(Quaternion.Multiply(Quaternion.Inverse(parentValue.rotation), q));
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Internal in this stub, while Unity's Transform has a public read-only lossyScale. It
		/// multiplies the scales up the parent chain, so a parent scale of (2,2,2) and a local
		/// scale of (0.5,1,3) give (1,2,6).
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
		}

		/// <summary>
		/// This and right below are read-only here, while Unity's Transform also lets up and right
		/// be set to rotate the object. The getter turns Vector3.upward by the world rotation.
		/// </summary>
		public Vector3 up { get { return Quaternion.Rotate(rotation, Vector3.upward); } }

		public Vector3 right { get { return Quaternion.Rotate(rotation, Vector3.right); } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = Quaternion.Rotate(localRotationValue, Vector3.Scale(localScaleValue, point)) + localPositionValue;
			return parentValue == null ? p : parentValue.TransformPoint(p);
		}

		/// <summary>
		/// Internal here, public in Unity. It undoes the parent chain first, then this transform's
		/// position, rotation and scale. A zero scale axis gives 0 there instead of a division by
		/// zero.
		/// </summary>
		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
			p = Quaternion.Rotate(Quaternion.Inverse(localRotationValue), p - localPositionValue);
			return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
		}

		// Moves along the object's own axes.
		public void Translate(Vector3 translation)
		{
			position = position + Quaternion.Rotate(rotation, translation);
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
		Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
		Vector2 pivotValue = new Vector2(0.5f, 0.5f);
		Vector2 sizeDeltaValue = new Vector2(100f, 100f);

		// Kept as the local position's x and y (anchors and pivot do not move the object here).
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPositionValue.x, localPositionValue.y); }
			set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
		}

		public Vector2 anchorMin
		{
			get { return anchorMinValue; }
			set { anchorMinValue = value; }
		}

		public Vector2 anchorMax
		{
			get { return anchorMaxValue; }
			set { anchorMaxValue = value; }
		}

		public Vector2 pivot
		{
			get { return pivotValue; }
			set { pivotValue = value; }
		}

		public Vector2 sizeDelta
		{
			get { return sizeDeltaValue; }
			set { sizeDeltaValue = value; }
		}

		// The size is sizeDelta plus the stretch between the anchors over the parent's rectangle.
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDeltaValue;
				RectTransform p = parentValue as RectTransform;
				if (p != null)
				{
					Vector2 ps = p.rect.size;
					size = new Vector2(size.x + ps.x * (anchorMaxValue.x - anchorMinValue.x), size.y + ps.y * (anchorMaxValue.y - anchorMinValue.y));
				}
				return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
			}
		}
	}
}
