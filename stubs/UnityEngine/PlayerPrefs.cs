// Stand-in for Unity's PlayerPrefs (UnityEngine): int, float and string values kept in <persistentDataPath>/playerprefs.json, written on every change and Save, read on first use.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						JObject file = JObject.Parse(File.ReadAllText(FilePath));
						Read(file["ints"] as JObject, typeof(int));
						Read(file["floats"] as JObject, typeof(float));
						Read(file["strings"] as JObject, typeof(string));
					}
				}
				return values;
			}
		}

		static void Read(JObject section, System.Type type)
		{
			if (section == null)
			{
				return;
			}
			foreach (JProperty p in section.Properties())
			{
				values[p.Name] = p.Value.ToObject(type);
			}
		}

		static void Write()
		{
			JObject ints = new JObject();
			JObject floats = new JObject();
			JObject strings = new JObject();
			List<string> keys = new List<string>(Values.Keys);
			keys.Sort(System.StringComparer.Ordinal);
			foreach (string key in keys)
			{
				object v = values[key];
				if (v is int)
				{
					ints[key] = (int)v;
				}
				else if (v is float)
				{
					floats[key] = (float)v;
				}
				else
				{
					strings[key] = (string)v;
				}
			}
			JObject file = new JObject();
			file["ints"] = ints;
			file["floats"] = floats;
			file["strings"] = strings;
			File.WriteAllText(FilePath, file.ToString());
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Write();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Write();
			}
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		/// <summary>
		/// Every Set and every successful delete has already rewritten the file, so Save only
		/// writes the same contents again. In Unity, Save is what puts changes made since the last
		/// write on disk.
		/// </summary>
		public static void Save()
		{
			Write();
		}

		// Forget what was read, so the next use reads the file again (Player.Reset).
		internal static void Reset()
		{
			values = null;
		}
	}
}
