// Stand-in for Unity's LayerMask (UnityEngine): layer names to numbers; Unity's built-in layers, the rest named by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = NewTable();

		static Dictionary<string, int> NewTable()
		{
			Dictionary<string, int> table = new Dictionary<string, int>();
			table["Default"] = 0;
			table["TransparentFX"] = 1;
			table["Ignore Raycast"] = 2;
			table["Water"] = 4;
			table["UI"] = 5;
			return table;
		}

		// -1 for a name no layer has, as in Unity.
		public static int NameToLayer(string layerName)
		{
			int layer;
			if (layerName != null && layers.TryGetValue(layerName, out layer))
			{
				return layer;
			}
			return -1;
		}

		// For the host (not Unity's): names a user layer (8 to 31), as the project's tag manager does.
		public static void SetLayerName(int layer, string layerName)
		{
			List<string> old = new List<string>();
			foreach (KeyValuePair<string, int> pair in layers)
			{
				if (pair.Value == layer)
				{
					old.Add(pair.Key);
				}
			}
			foreach (string name in old)
			{
				layers.Remove(name);
			}
			layers[layerName] = layer;
		}
	}
}
