// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): the object links, enabled state, coroutines, Invoke and the messages (Awake, OnEnable, Start, ...) called by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityHost;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public Component()
		{
			owner = GameObject.constructing;
		}

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner == null ? null : owner.transformValue; } }

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return owner.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
				{
					Lifecycle.Refresh(mb);
				}
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && owner != null && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool enableCalled;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool startQueued;
		[NonSerialized] internal bool activationQueued;
		[NonSerialized] internal Action[] frameCalls;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// A null routine is logged and gives null here; Unity throws a NullReferenceException.
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (owner == null || owner.isTemplate || destroyed || !owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Player.coroutines.ToArray())
			{
				if (c.owner == this && c.root == routine)
				{
					c.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			Coroutine.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			Player.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Player.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Player.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Player.CancelInvokes(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	// Brings each behaviour's messages in line with its state, and calls messages by name through reflection.
	internal static class Lifecycle
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// Awake on the first activation, OnEnable / OnDisable when "enabled and active" changes; Start is queued after the first OnEnable.
		internal static void Refresh(MonoBehaviour b)
		{
			GameObject go = b.owner;
			if (go == null || go.isTemplate || b.destroyed)
			{
				return;
			}
			if (Player.Deferring)
			{
				if (!b.activationQueued)
				{
					b.activationQueued = true;
					Player.pendingActivation.Add(b);
				}
				return;
			}
			if (!go.activeInHierarchy)
			{
				Coroutine.StopAll(b);
			}
			if (!b.awoken && go.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake", null);
				if (b.destroyed)
				{
					return;
				}
			}
			bool live = b.awoken && b.enabled && go.activeInHierarchy && !go.destroyed;
			if (live && !b.enableCalled)
			{
				b.enableCalled = true;
				if (!b.started && !b.startQueued)
				{
					b.startQueued = true;
					Player.startQueue.Add(b);
				}
				Call(b, "OnEnable", null);
			}
			else if (!live && b.enableCalled)
			{
				b.enableCalled = false;
				Call(b, "OnDisable", null);
			}
		}

		// The object's active-in-hierarchy state changed: refresh every behaviour below it.
		internal static void HierarchyChanged(GameObject root)
		{
			if (root.isTemplate)
			{
				return;
			}
			foreach (GameObject go in root.Subtree(true))
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						Refresh(mb);
					}
				}
			}
		}

		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			Dictionary<string, MethodInfo> known;
			if (!methods.TryGetValue(type, out known))
			{
				known = new Dictionary<string, MethodInfo>();
				methods[type] = known;
			}
			string key = parameters == 0 ? name : name + "/" + parameters;
			MethodInfo result;
			if (known.TryGetValue(key, out result))
			{
				return result;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && result == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
					{
						result = m;
						break;
					}
				}
			}
			known[key] = result;
			return result;
		}

		// Calls a message if the object's class declares it (with the argument, or without when declared without); an IEnumerator result is started as a coroutine.
		internal static bool Call(Object target, string name, object[] args)
		{
			int count = args == null ? 0 : args.Length;
			MethodInfo m = Find(target.GetType(), name, count);
			if (m == null && count > 0)
			{
				m = Find(target.GetType(), name, 0);
				args = null;
			}
			if (m == null)
			{
				return false;
			}
			object result = Invoke(m, target, args);
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && mb != null)
			{
				mb.StartCoroutine(routine);
			}
			return true;
		}

		static readonly string[] frameMessages = { "Update", "LateUpdate", "FixedUpdate" };

		// Update (0), LateUpdate (1) or FixedUpdate (2) of a behaviour, bound once as a delegate; null when not declared.
		internal static Action FrameCall(MonoBehaviour b, int which)
		{
			if (b.frameCalls == null)
			{
				b.frameCalls = new Action[frameMessages.Length];
				for (int i = 0; i < frameMessages.Length; i++)
				{
					MethodInfo m = Find(b.GetType(), frameMessages[i], 0);
					if (m == null)
					{
						continue;
					}
					if (m.ReturnType == typeof(void))
					{
						b.frameCalls[i] = (Action)Delegate.CreateDelegate(typeof(Action), b, m);
					}
					else
					{
						b.frameCalls[i] = delegate { Invoke(m, b, null); };
					}
				}
			}
			return b.frameCalls[which];
		}

		internal static void CallIfDeclared(Object target, string name)
		{
			Call(target, name, null);
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
