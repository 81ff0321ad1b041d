// Stand-in for Unity's Object (UnityEngine): names, fake null, Destroy, Instantiate (clone with field copy and reference remapping), Find and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using UnityHost;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceId;

		[NonSerialized] internal int instanceId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal string objectName = "";

		public Object()
		{
			instanceId = ++lastInstanceId;
		}

		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && c.owner != null)
				{
					return c.owner.name;
				}
				return objectName;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c.owner != null)
				{
					c.owner.name = value;
					return;
				}
				objectName = value ?? "";
			}
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		internal static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = IsAlive(a);
			bool aliveB = IsAlive(b);
			if (!aliveA || !aliveB)
			{
				if (!aliveA && !aliveB)
				{
					return ReferenceEquals(b, null) || ReferenceEquals(a, null) || ReferenceEquals(a, b);
				}
				return false;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			Player.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			Player.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (!IsAlive(go))
			{
				return;
			}
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in Player.SceneObjectsOfType(typeof(T)))
			{
				return (T)o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Player.SceneObjectsOfType(typeof(T)))
			{
				list.Add((T)o);
			}
			return list.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, false, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Clone(original, parent, true, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}
	}

	// Instantiate's work: a new tree of objects and components, then the fields copied with references into the tree remapped.
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (!Object.IsAlive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original as GameObject;
			if (sourceRoot == null && original is Component)
			{
				sourceRoot = ((Component)original).gameObject;
			}
			Player.BeginDefer();
			try
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>();
				if (sourceRoot == null)
				{
					return CloneAsset(original, map);
				}
				List<Component> sources = new List<Component>();
				GameObject root = CloneTree(sourceRoot, map, sources);
				foreach (Component source in sources)
				{
					Component copy = (Component)map[source];
					Serialization.CopyFields(source, copy, map);
				}
				foreach (Component source in sources)
				{
					MonoBehaviour mb = map[source] as MonoBehaviour;
					if (mb != null)
					{
						Serialization.EnsureFields(mb);
						Lifecycle.Refresh(mb);
					}
				}
				root.name = sourceRoot.name + "(Clone)";
				Transform t = root.transform;
				if (sourceRoot.transform.parent != null && (parent == null || worldPositionStays))
				{
					t.position = sourceRoot.transform.position;
					t.rotation = sourceRoot.transform.rotation;
				}
				if (parent != null)
				{
					t.SetParent(parent, worldPositionStays);
				}
				if (setPose)
				{
					t.position = position;
					t.rotation = rotation;
				}
				if (original is GameObject)
				{
					return root;
				}
				return map[original];
			}
			finally
			{
				Player.EndDefer();
			}
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfValue = source.activeSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			if (source.transform is RectTransform)
			{
				copy.UseRectTransform();
			}
			map[source.transform] = copy.transform;
			sources.Add(source.transform);
			foreach (Component c in source.components.ToArray())
			{
				if (c is Transform)
				{
					continue;
				}
				Component d = copy.AttachComponent(c.GetType());
				map[c] = d;
				sources.Add(c);
			}
			foreach (Transform child in source.transform.children.ToArray())
			{
				GameObject childCopy = CloneTree(child.gameObject, map, sources);
				childCopy.transform.AttachTo(copy.transform);
			}
			return copy;
		}

		static Object CloneAsset(Object original, Dictionary<Object, Object> map)
		{
			Object copy = (Object)Serialization.NewInstance(original.GetType());
			map[original] = copy;
			Serialization.CopyFields(original, copy, map);
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject)
			{
				Serialization.EnsureFields(copy);
				Lifecycle.CallIfDeclared(copy, "Awake");
				Lifecycle.CallIfDeclared(copy, "OnEnable");
			}
			return copy;
		}
	}

	// Which fields Unity would serialize, the never-null rule, and the deep copy Instantiate makes.
	internal static class Serialization
	{
		internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
		/// <summary>
		/// This stops the never-null fill and the deep copy after this many nested levels. Unity's
		/// serializer allows nesting up to 10 levels before it stops and warns that the depth limit
		/// was exceeded.
		/// </summary>
		const int MaxDepth = 7;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, FieldInfo[]> copyFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> gameFields = new Dictionary<Type, FieldInfo[]>();

		internal static bool IsEngineType(Type t)
		{
			return t.Assembly == EngineAssembly;
		}

		static bool IsSystemType(Type t)
		{
			return t.Assembly == typeof(string).Assembly || t.Namespace != null && t.Namespace.StartsWith("System");
		}

		internal static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		// A class or struct Unity stores field by field: [Serializable] types of the game, and the engine's plain classes and structs.
		internal static bool IsFieldwise(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsInterface || t.IsArray || t.IsPointer)
			{
				return false;
			}
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || IsSystemType(t))
			{
				return false;
			}
			if (t.IsGenericType || t.IsAbstract && !t.IsValueType)
			{
				return false;
			}
			if (IsEngineType(t))
			{
				return true;
			}
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
			{
				return true;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			Type element = null;
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				element = t.GetElementType();
			}
			else if (IsList(t))
			{
				element = t.GetGenericArguments()[0];
			}
			if (element != null)
			{
				return !element.IsArray && !IsList(element) && IsSerializableType(element);
			}
			return IsFieldwise(t);
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
			{
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
			{
				return false;
			}
			return IsSerializableType(f.FieldType);
		}

		// Fields copied by Instantiate: on game classes the serialized ones, on engine classes every field not marked [NonSerialized].
		internal static FieldInfo[] FieldsToCopy(Type type)
		{
			FieldInfo[] result;
			if (copyFields.TryGetValue(type, out result))
			{
				return result;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (IsEngineType(t))
					{
						if (!f.IsStatic && !f.IsLiteral && !f.IsNotSerialized)
						{
							list.Add(f);
						}
					}
					else if (IsSerializedField(f))
					{
						list.Add(f);
					}
				}
			}
			result = list.ToArray();
			copyFields[type] = result;
			return result;
		}

		// Serialized fields declared on game classes (the ones the never-null rule fills).
		internal static FieldInfo[] GameFields(Type type)
		{
			FieldInfo[] result;
			if (gameFields.TryGetValue(type, out result))
			{
				return result;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (IsEngineType(t))
				{
					continue;
				}
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (IsSerializedField(f))
					{
						list.Add(f);
					}
				}
			}
			result = list.ToArray();
			gameFields[type] = result;
			return result;
		}

		internal static object NewInstance(Type t)
		{
			if (t.IsValueType)
			{
				return Activator.CreateInstance(t);
			}
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				return ctor.Invoke(null);
			}
			return FormatterServices.GetUninitializedObject(t);
		}

		internal static void EnsureFields(object target)
		{
			EnsureFields(target, 0);
		}

		static void EnsureFields(object target, int depth)
		{
			if (target == null || depth > MaxDepth)
			{
				return;
			}
			foreach (FieldInfo f in GameFields(target.GetType()))
			{
				object value = f.GetValue(target);
				object filled = Fill(value, f.FieldType, depth);
				if (!ReferenceEquals(value, filled) || f.FieldType.IsValueType && filled != null)
				{
					f.SetValue(target, filled);
				}
			}
		}

		// The value a serialized slot holds after Unity loads it: never null unless it is an engine object reference.
		static object Fill(object value, Type type, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				return value;
			}
			if (type == typeof(string))
			{
				return value ?? "";
			}
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				if (value == null)
				{
					return Array.CreateInstance(element, 0);
				}
				Array array = (Array)value;
				if (IsFieldwise(element) && !IsEngineType(element))
				{
					for (int i = 0; i < array.Length; i++)
					{
						array.SetValue(Fill(array.GetValue(i), element, depth + 1), i);
					}
				}
				return array;
			}
			if (IsList(type))
			{
				if (value == null)
				{
					return NewInstance(type);
				}
				Type element = type.GetGenericArguments()[0];
				if (IsFieldwise(element) && !IsEngineType(element))
				{
					IList list = (IList)value;
					for (int i = 0; i < list.Count; i++)
					{
						list[i] = Fill(list[i], element, depth + 1);
					}
				}
				return value;
			}
			if (IsFieldwise(type))
			{
				if (depth >= MaxDepth)
				{
					return value;
				}
				if (value == null)
				{
					value = NewInstance(type);
				}
				if (!IsEngineType(type))
				{
					EnsureFields(value, depth + 1);
				}
				return value;
			}
			return value;
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			CopyFields(source, target, map, 0);
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in FieldsToCopy(source.GetType()))
			{
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
			}
		}

		internal static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
				{
					return mapped;
				}
				return o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || depth > MaxDepth)
			{
				return value;
			}
			if (t.IsArray)
			{
				Array source = (Array)value;
				if (source.Rank != 1)
				{
					return value;
				}
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (IsList(t))
			{
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in source)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			if (IsFieldwise(t))
			{
				object copy = t.IsValueType ? value : NewInstance(t);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}
	}
}
