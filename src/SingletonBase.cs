using UnityEngine;

/// <summary>
/// One instance of a manager for the whole run: the first one to wake becomes Instance and is kept
/// across scene loads; a later copy (a scene loaded again) destroys itself.
/// </summary>
public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this as T;
		if (transform.parent == null)
		{
			DontDestroyOnLoad(gameObject);
		}
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}
