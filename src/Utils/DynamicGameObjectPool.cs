using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
	/// <summary>
	/// Keeps instances of a prefab under a parent and hands out one that is not in use (inactive),
	/// growing by growBy instances when all are in use. An object goes back to the pool by
	/// deactivating itself.
	/// </summary>
	public class DynamicGameObjectPool
	{
		GameObject _prefab;
		int _growBy;
		Transform _parent;
		List<GameObject> _objects = new List<GameObject>();

		public DynamicGameObjectPool(GameObject prefab, int initialSize, int growBy, Transform parent)
		{
			_prefab = prefab;
			_growBy = growBy < 1 ? 1 : growBy;
			_parent = parent;
			Grow(initialSize);
		}

		public GameObject AcquireObject()
		{
			foreach (GameObject go in _objects)
			{
				if (go != null && !go.activeSelf)
				{
					go.SetActive(true);
					return go;
				}
			}
			GameObject added = Grow(_growBy);
			added.SetActive(true);
			return added;
		}

		GameObject Grow(int count)
		{
			GameObject first = null;
			for (int i = 0; i < count; i++)
			{
				GameObject go = (GameObject)Object.Instantiate(_prefab, _parent);
				go.SetActive(false);
				_objects.Add(go);
				if (first == null)
				{
					first = go;
				}
			}
			return first;
		}
	}
}
