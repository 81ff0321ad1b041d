// Stand-in for Unity's events (UnityEngine.Events): UnityEvent with runtime listeners and persistent calls made by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public abstract class UnityEventBase
	{
		// A handler wired in the inspector: a method of the target called by name.
		[Serializable]
		class PersistentCall
		{
			public Object target;
			public string methodName;
			public object[] arguments;
		}

		// Cloned by Instantiate with the targets remapped, as in Unity.
		[SerializeField]
		List<PersistentCall> persistentCalls = new List<PersistentCall>();

		// For the host (not Unity's): wires a handler as the inspector does; Invoke calls the target's method of
		// that name (any visibility) with these arguments.
		public void AddPersistentListener(Object target, string methodName, params object[] args)
		{
			PersistentCall call = new PersistentCall();
			call.target = target;
			call.methodName = methodName;
			call.arguments = args ?? new object[0];
			if (persistentCalls == null)
			{
				persistentCalls = new List<PersistentCall>();
			}
			persistentCalls.Add(call);
		}

		// Persistent calls first, then the runtime listeners, as Unity orders them.
		protected void InvokePersistentCalls()
		{
			if (persistentCalls == null)
			{
				return;
			}
			foreach (PersistentCall call in persistentCalls.ToArray())
			{
				// A destroyed target is skipped.
				if (call.target == null || string.IsNullOrEmpty(call.methodName))
				{
					continue;
				}
				object[] args = call.arguments ?? new object[0];
				MethodInfo method = FindMethod(call.target.GetType(), call.methodName, args);
				if (method == null)
				{
					Debug.LogError("UnityEvent: " + call.target.GetType().Name + " has no method " + call.methodName + " with " + args.Length + " arguments");
					continue;
				}
				ParameterInfo[] parameters = method.GetParameters();
				object[] values = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
				{
					values[i] = ConvertArgument(args[i], parameters[i].ParameterType);
				}
				try
				{
					method.Invoke(call.target, values);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}

		// The method of that name taking that many arguments; among overloads, one whose parameters take the
		// arguments as they are comes first.
		static MethodInfo FindMethod(Type type, string name, object[] args)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			MethodInfo found = null;
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(flags))
				{
					ParameterInfo[] parameters = method.GetParameters();
					if (method.Name != name || parameters.Length != args.Length)
					{
						continue;
					}
					bool exact = true;
					for (int i = 0; i < args.Length; i++)
					{
						if (args[i] != null && !parameters[i].ParameterType.IsInstanceOfType(args[i]))
						{
							exact = false;
						}
					}
					if (exact)
					{
						return method;
					}
					if (found == null)
					{
						found = method;
					}
				}
			}
			return found;
		}

		static object ConvertArgument(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type.IsEnum)
			{
				return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
			}
			return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		// Added by code at run time; not cloned by Instantiate, as in Unity.
		[NonSerialized]
		List<UnityAction> listeners = new List<UnityAction>();

		List<UnityAction> Listeners
		{
			get
			{
				if (listeners == null)
				{
					listeners = new List<UnityAction>();
				}
				return listeners;
			}
		}

		public void AddListener(UnityAction call)
		{
			Listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			Listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			Listeners.Clear();
		}

		public void Invoke()
		{
			InvokePersistentCalls();
			foreach (UnityAction call in Listeners.ToArray())
			{
				call();
			}
		}
	}
}
