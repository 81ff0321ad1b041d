// Stand-in for Unity's GameObject (UnityEngine): name, tag, layer, active state, its components and the lookups the scripts use.
using System;
using System.Collections.Generic;
using UnityHost;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// The object whose constructor or AddComponent is running, so a component's constructor already knows its object.
		[ThreadStatic] internal static GameObject constructing;

		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform transformValue;
		[NonSerialized] internal bool activeSelfValue = true;
		[NonSerialized] internal bool isTemplate;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] string tagValue = "Untagged";
		[NonSerialized] int layerValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isTemplate = Player.buildingTemplate;
			GameObject previous = constructing;
			constructing = this;
			try
			{
				transformValue = new Transform();
				transformValue.owner = this;
			}
			finally
			{
				constructing = previous;
			}
			components.Add(transformValue);
			if (!isTemplate)
			{
				Player.sceneObjects.Add(this);
			}
		}

		public Transform transform { get { return transformValue; } }

		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return tagValue; }
			// Any tag name is accepted here, unlike Unity, which throws a UnityException when the
			// tag is not defined in the project.
			set { tagValue = value ?? "Untagged"; }
		}

		public int layer
		{
			get { return layerValue; }
			// Any value is stored here, unlike Unity, which accepts only layers 0 to 31 and logs
			// an error for others.
			set { layerValue = value; }
		}

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfValue)
				{
					return false;
				}
				Transform p = transformValue.parentValue;
				return p == null || p.owner.activeInHierarchy;
			}
		}

		public bool active { get { return activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value || destroyed)
			{
				return;
			}
			bool before = activeInHierarchy;
			activeSelfValue = value;
			if (before != activeInHierarchy)
			{
				Lifecycle.HierarchyChanged(this);
			}
		}

		public bool CompareTag(string tag)
		{
			return tagValue == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
			{
				return transformValue;
			}
			if (componentType == typeof(RectTransform))
			{
				UseRectTransform();
				return transformValue;
			}
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: cannot add a " + componentType.Name + " to '" + name + "'.");
				return null;
			}
			AddRequired(componentType);
			Component c = AttachComponent(componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Serialization.EnsureFields(mb);
				Lifecycle.Refresh(mb);
			}
			return c;
		}

		internal void AddRequired(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (required != null && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
		}

		// Creates the component and joins it to this object; no rules and no messages.
		internal Component AttachComponent(Type componentType)
		{
			GameObject previous = constructing;
			constructing = this;
			Component c;
			try
			{
				c = (Component)Serialization.NewInstance(componentType);
			}
			finally
			{
				constructing = previous;
			}
			c.owner = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !isTemplate)
			{
				Player.behaviours.Add(mb);
			}
			return c;
		}

		// Replaces the Transform by a RectTransform that keeps the place in the hierarchy and the local values.
		internal void UseRectTransform()
		{
			Transform old = transformValue;
			if (old is RectTransform)
			{
				return;
			}
			GameObject previous = constructing;
			constructing = this;
			RectTransform rt;
			try
			{
				rt = new RectTransform();
			}
			finally
			{
				constructing = previous;
			}
			rt.owner = this;
			rt.localPositionValue = old.localPositionValue;
			rt.localRotationValue = old.localRotationValue;
			rt.localScaleValue = old.localScaleValue;
			rt.parentValue = old.parentValue;
			if (old.parentValue != null)
			{
				int index = old.parentValue.children.IndexOf(old);
				old.parentValue.children[index] = rt;
			}
			rt.children = old.children;
			foreach (Transform child in rt.children)
			{
				child.parentValue = rt;
			}
			old.children = new List<Transform>();
			old.parentValue = null;
			components[components.IndexOf(old)] = rt;
			transformValue = rt;
			old.destroyed = true;
		}

		public T GetComponent<T>()
		{
			object c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			foreach (GameObject go in Subtree(includeInactive))
			{
				object c = go.GetComponent(typeof(T));
				if (c != null)
				{
					return (T)c;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Subtree(includeInactive))
			{
				list.AddRange(go.GetComponents<T>());
			}
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transformValue; t != null; t = t.parentValue)
			{
				if (!t.owner.activeInHierarchy)
				{
					continue;
				}
				object c = t.owner.GetComponent(typeof(T));
				if (c != null)
				{
					return (T)c;
				}
			}
			return default(T);
		}

		// This object and its descendants, depth first, parents before children.
		internal List<GameObject> Subtree(bool includeInactive)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(list, includeInactive);
			return list;
		}

		void AddSubtree(List<GameObject> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			list.Add(this);
			foreach (Transform child in transformValue.children.ToArray())
			{
				child.owner.AddSubtree(list, includeInactive);
			}
		}

		public static GameObject Find(string name)
		{
			return Player.FindPath(name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Player.sceneObjects.ToArray())
			{
				if (!go.destroyed && go.tagValue == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}
	}
}
