// Stand-in for Unity's Resources and ScriptableObject (UnityEngine): assets and prefabs read from JSON files under the resources folder (UNITY_RESOURCES_PATH), field by field as JsonUtility does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityHost;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			ScriptableObject o = (ScriptableObject)Serialization.NewInstance(typeof(T));
			Serialization.EnsureFields(o);
			Lifecycle.CallIfDeclared(o, "Awake");
			Lifecycle.CallIfDeclared(o, "OnEnable");
			return (T)o;
		}
	}

	public static class Resources
	{
		static readonly string[] artTypes = { "Sprite", "Texture", "Texture2D", "AudioClip", "Material", "Font" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		static string root;

		// UNITY_RESOURCES_PATH, or `Resources` next to the program.
		static string Root
		{
			get
			{
				if (root == null)
				{
					string setting = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
					if (string.IsNullOrEmpty(setting))
					{
						setting = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
					}
					root = Path.GetFullPath(setting);
				}
				return root;
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		// Every resource of that type in the folder and its subfolders, in path order.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string folder = Key(path);
			string dir = Path.Combine(Root, folder);
			if (!Directory.Exists(dir))
			{
				return list.ToArray();
			}
			List<string> keys = new List<string>();
			foreach (string file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
			{
				string relative = file.Substring(Root.Length).Replace('\\', '/').Trim('/');
				keys.Add(relative.Substring(0, relative.Length - ".json".Length));
			}
			keys.Sort(StringComparer.Ordinal);
			foreach (string key in keys)
			{
				Object o = Load(key, typeof(T));
				if (o != null)
				{
					list.Add((T)o);
				}
			}
			return list.ToArray();
		}

		internal static Object Load(string path, Type type)
		{
			string key = Key(path);
			if (type.Name == "TextAsset" && Serialization.IsEngineType(type))
			{
				return LoadText(key, type);
			}
			Object asset = LoadFile(key);
			if (asset != null)
			{
				if (type.IsInstanceOfType(asset))
				{
					return asset;
				}
				GameObject go = asset as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(type))
				{
					return go.GetComponent(type);
				}
				return null;
			}
			// Unity gives null for a missing asset. Here, an art type with no file gives an empty
			// object of that type, named after the last part of the path. Every later load of the
			// same path and type gives that same object.
			if (Serialization.IsEngineType(type) && Array.IndexOf(artTypes, type.Name) >= 0)
			{
				string placeholderKey = key + "|" + type.FullName;
				Object placeholder;
				if (!placeholders.TryGetValue(placeholderKey, out placeholder))
				{
					placeholder = (Object)Serialization.NewInstance(type);
					placeholder.name = key.Substring(key.LastIndexOf('/') + 1);
					placeholders[placeholderKey] = placeholder;
				}
				return placeholder;
			}
			return null;
		}

		// A TextAsset (when the engine has one): the raw text of <path>.txt or <path>.json, given to its (string) constructor or its `text` member.
		static Object LoadText(string key, Type type)
		{
			Object cached;
			if (cache.TryGetValue("text:" + key, out cached))
			{
				return cached;
			}
			string file = Path.Combine(Root, key + ".txt");
			if (!File.Exists(file))
			{
				file = Path.Combine(Root, key + ".json");
			}
			if (key.Length == 0 || !File.Exists(file))
			{
				return null;
			}
			string text = File.ReadAllText(file);
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			ConstructorInfo ctor = type.GetConstructor(any, null, new Type[] { typeof(string) }, null);
			Object asset;
			if (ctor != null)
			{
				asset = (Object)ctor.Invoke(new object[] { text });
			}
			else
			{
				asset = (Object)Serialization.NewInstance(type);
				PropertyInfo p = type.GetProperty("text", any);
				FieldInfo f = type.GetField("text", any);
				if (p != null && p.GetSetMethod(true) != null)
				{
					p.SetValue(asset, text, null);
				}
				else if (f != null)
				{
					f.SetValue(asset, text);
				}
			}
			asset.name = key.Substring(key.LastIndexOf('/') + 1);
			cache["text:" + key] = asset;
			return asset;
		}

		static string Key(string path)
		{
			return (path ?? "").Replace('\\', '/').Trim('/');
		}

		static Object LoadFile(string key)
		{
			Object cached;
			if (cache.TryGetValue(key, out cached))
			{
				return cached;
			}
			string file = Path.Combine(Root, key + ".json");
			if (key.Length == 0 || !File.Exists(file))
			{
				return null;
			}
			try
			{
				JObject json = JObject.Parse(File.ReadAllText(file));
				if (json["$type"] != null)
				{
					return ReadAsset(json, key);
				}
				return ReadPrefab(json, key);
			}
			catch (Exception e)
			{
				Debug.LogError("Resources: cannot read " + key + ": " + e.Message);
				cache.Remove(key);
				return null;
			}
		}

		static Object ReadAsset(JObject json, string key)
		{
			string typeName = (string)json["$type"];
			Type type = JsonFields.TypeByName(typeName);
			if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				Debug.LogError("Resources: unknown asset type " + typeName + " in " + key);
				return null;
			}
			Object asset = (Object)Serialization.NewInstance(type);
			asset.name = key.Substring(key.LastIndexOf('/') + 1);
			cache[key] = asset;
			new JsonFields(null, key).Fill(asset, json, "$type");
			Serialization.EnsureFields(asset);
			if (asset is ScriptableObject)
			{
				Lifecycle.CallIfDeclared(asset, "Awake");
				Lifecycle.CallIfDeclared(asset, "OnEnable");
			}
			return asset;
		}

		// A prefab is a template: outside the scene, no messages; Instantiate makes the scene copies.
		static Object ReadPrefab(JObject json, string key)
		{
			List<KeyValuePair<Component, JObject>> entries = new List<KeyValuePair<Component, JObject>>();
			bool previous = Player.buildingTemplate;
			Player.buildingTemplate = true;
			GameObject prefab;
			try
			{
				prefab = BuildObject(json, entries, key);
			}
			finally
			{
				Player.buildingTemplate = previous;
			}
			cache[key] = prefab;
			JsonFields reader = new JsonFields(prefab, key);
			foreach (KeyValuePair<Component, JObject> entry in entries)
			{
				reader.Fill(entry.Key, entry.Value, "type");
			}
			foreach (GameObject go in prefab.Subtree(true))
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
					{
						Serialization.EnsureFields(c);
					}
				}
			}
			return prefab;
		}

		static GameObject BuildObject(JObject json, List<KeyValuePair<Component, JObject>> entries, string key)
		{
			GameObject go = new GameObject((string)json["name"] ?? "GameObject");
			if (json["tag"] != null)
			{
				go.tag = (string)json["tag"];
			}
			if (json["layer"] != null)
			{
				go.layer = (int)json["layer"];
			}
			if (json["active"] != null)
			{
				go.activeSelfValue = (bool)json["active"];
			}
			Transform t = go.transform;
			t.localPositionValue = (Vector3)JsonFields.ReadPlain(json["position"], typeof(Vector3), Vector3.zero);
			t.localRotationValue = Quaternion.Euler((Vector3)JsonFields.ReadPlain(json["euler"], typeof(Vector3), Vector3.zero));
			t.localScaleValue = (Vector3)JsonFields.ReadPlain(json["scale"], typeof(Vector3), Vector3.one);
			JArray components = json["components"] as JArray;
			if (components != null)
			{
				foreach (JToken token in components)
				{
					JObject entry = token as JObject;
					string typeName = entry == null ? null : (string)entry["type"];
					Component c = null;
					if (typeName == "Transform")
					{
						c = go.transform;
					}
					else if (typeName == "RectTransform")
					{
						go.UseRectTransform();
						c = go.transform;
					}
					else
					{
						Type type = typeName == null ? null : JsonFields.TypeByName(typeName);
						if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
						{
							Debug.LogError("Resources: unknown component type " + typeName + " in " + key);
							continue;
						}
						c = go.AttachComponent(type);
					}
					entries.Add(new KeyValuePair<Component, JObject>(c, entry));
				}
			}
			foreach (Component c in go.components.ToArray())
			{
				go.AddRequired(c.GetType());
			}
			t = go.transform;
			JArray children = json["children"] as JArray;
			if (children != null)
			{
				foreach (JToken token in children)
				{
					JObject child = token as JObject;
					if (child != null)
					{
						BuildObject(child, entries, key).transform.AttachTo(t);
					}
				}
			}
			return go;
		}

		internal static void Reset()
		{
			cache.Clear();
			placeholders.Clear();
			root = null;
		}
	}

	// Reads JSON values into fields the way JsonUtility does: unknown keys ignored, missing keys keep what the field holds.
	internal class JsonFields
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>();
		static Dictionary<string, Type> types;
		static int typesFromAssemblies;

		readonly GameObject prefab;
		readonly string source;

		internal JsonFields(GameObject prefab, string source)
		{
			this.prefab = prefab;
			this.source = source;
		}

		// A type by its full name, or by its simple name when it is in the global namespace or a UnityEngine one.
		internal static Type TypeByName(string name)
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			Type type;
			if (types == null || !types.TryGetValue(name, out type) && assemblies.Length != typesFromAssemblies)
			{
				types = new Dictionary<string, Type>();
				Dictionary<string, Type> simple = new Dictionary<string, Type>();
				foreach (Assembly a in assemblies)
				{
					Type[] all;
					try
					{
						all = a.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						all = e.Types;
					}
					foreach (Type t in all)
					{
						if (t == null || t.Name.Contains("<"))
						{
							continue;
						}
						string full = t.FullName.Replace('+', '.');
						if (!types.ContainsKey(full))
						{
							types[full] = t;
						}
						if ((t.Namespace == null || t.Namespace.StartsWith("UnityEngine")) && !simple.ContainsKey(t.Name))
						{
							simple[t.Name] = t;
						}
					}
				}
				foreach (KeyValuePair<string, Type> pair in simple)
				{
					if (!types.ContainsKey(pair.Key))
					{
						types[pair.Key] = pair.Value;
					}
				}
				typesFromAssemblies = assemblies.Length;
			}
			types.TryGetValue(name, out type);
			return type;
		}

		internal static object ReadPlain(JToken token, Type type, object current)
		{
			if (token == null)
			{
				return current;
			}
			return new JsonFields(null, "").Read(token, type, current);
		}

		// skip: the key that names the type at the top of a prefab's component entry ("type") or of an
		// asset ("$type"); nested objects read every key.
		internal void Fill(object target, JObject values, string skip = null)
		{
			foreach (JProperty p in values.Properties())
			{
				if (p.Name == skip)
				{
					continue;
				}
				MemberInfo m = Member(target.GetType(), p.Name);
				FieldInfo f = m as FieldInfo;
				if (f != null)
				{
					f.SetValue(target, Read(p.Value, f.FieldType, f.GetValue(target)));
					continue;
				}
				PropertyInfo prop = m as PropertyInfo;
				if (prop != null)
				{
					object current = prop.CanRead ? prop.GetValue(target, null) : null;
					prop.SetValue(target, Read(p.Value, prop.PropertyType, current), null);
				}
			}
		}

		// On game classes a serialized field; on engine classes any field or settable property of that name.
		static MemberInfo Member(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MemberInfo result;
			if (members.TryGetValue(key, out result))
			{
				return result;
			}
			for (Type t = type; t != null && result == null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Declared);
				if (f != null && !f.IsStatic && !f.IsLiteral)
				{
					if (Serialization.IsEngineType(t) ? !f.IsNotSerialized : Array.IndexOf(Serialization.GameFields(type), f) >= 0)
					{
						result = f;
					}
				}
				// JsonUtility fills fields only; here a settable, non-indexed property of an
				// engine class is filled too when no field of that name qualifies.
				if (result == null && Serialization.IsEngineType(t))
				{
					PropertyInfo p = t.GetProperty(name, Declared);
					if (p != null && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0)
					{
						result = p;
					}
				}
			}
			members[key] = result;
			return result;
		}

		object Read(JToken token, Type type, object current)
		{
			if (token.Type == JTokenType.Null)
			{
				return typeof(Object).IsAssignableFrom(type) ? null : current;
			}
			// JsonUtility keeps object references as instance IDs; here a reference is a path in
			// the prefab or in the resources folder, resolved by ReadReference.
			if (typeof(Object).IsAssignableFrom(type))
			{
				return ReadReference(token, type);
			}
			if (type == typeof(string))
			{
				return token.Type == JTokenType.String ? (string)token : token.ToString();
			}
			if (type.IsEnum)
			{
				if (token.Type == JTokenType.String)
				{
					return Enum.Parse(type, (string)token, true);
				}
				return Enum.ToObject(type, (long)token);
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				return Convert.ChangeType(((JValue)token).Value, type, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (type.IsArray)
			{
				JArray items = (JArray)token;
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(Read(items[i], element, Default(element)), i);
				}
				return array;
			}
			if (Serialization.IsList(type))
			{
				JArray items = (JArray)token;
				Type element = type.GetGenericArguments()[0];
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (JToken item in items)
				{
					list.Add(Read(item, element, Default(element)));
				}
				return list;
			}
			JObject obj = token as JObject;
			if (obj != null && Serialization.IsFieldwise(type))
			{
				object value = current ?? Serialization.NewInstance(type);
				Fill(value, obj);
				return value;
			}
			return token.ToObject(type);
		}

		static object Default(Type t)
		{
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		// {"$ref":"Path/In/Prefab"} (with "component":"Type", that component) or {"$asset":"Resources/Path"}.
		object ReadReference(JToken token, Type type)
		{
			JObject obj = token as JObject;
			if (obj != null && obj["$ref"] != null)
			{
				string path = (string)obj["$ref"];
				if (prefab == null)
				{
					Debug.LogError("Resources: $ref \"" + path + "\" outside a prefab in " + source);
					return null;
				}
				Transform t = path.Length == 0 ? prefab.transform : prefab.transform.FindChild(path);
				if (t == null)
				{
					Debug.LogError("Resources: no object \"" + path + "\" in prefab " + source);
					return null;
				}
				// {"$ref":...,"component":"Type"}: that component, for a field typed Object (a handler's target).
				if (obj["component"] != null)
				{
					Type componentType = TypeByName((string)obj["component"]);
					return componentType == null ? null : t.gameObject.GetComponent(componentType);
				}
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					return t.gameObject;
				}
				return typeof(Component).IsAssignableFrom(type) ? t.gameObject.GetComponent(type) : null;
			}
			if (obj != null && obj["$asset"] != null)
			{
				string path = (string)obj["$asset"];
				Object asset = Resources.Load(path, type);
				if (asset == null)
				{
					Debug.LogError("Resources: no " + type.Name + " at \"" + path + "\" (from " + source + ")");
				}
				return asset;
			}
			Debug.LogError("Resources: a reference must be {\"$ref\":...} or {\"$asset\":...} in " + source);
			return null;
		}
	}
}
