// Stand-in for the Unity player itself (the host's side, not Unity's API): scenes registered by name, the player loop (frames of 1/60 s of game time) and the typed commands that drive a run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityHost
{
	public static class Player
	{
		class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public float repeat;
		}

		class Delayed
		{
			public Object target;
			public double due;
		}

		class Later
		{
			public int frame;
			public Action action;
		}

		// The world: scene objects and behaviours in creation order (templates loaded by Resources are in neither).
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> pendingActivation = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool buildingTemplate;

		static int deferDepth;
		static readonly List<Timer> invokes = new List<Timer>();
		static readonly List<Delayed> delayedDestroys = new List<Delayed>();
		static List<Object> destroyQueue = new List<Object>();
		static readonly List<Later> later = new List<Later>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Action<string[]>> commands = new Dictionary<string, Action<string[]>>();
		static string pendingScene;
		static bool quitRequested;
		static bool quitDone;
		static double fixedAccumulator;

		// Raised by Reset, so other stand-ins can drop their static state.
		internal static event Action ResetHooks;

		// ---- Host API ----

		// Registers the builder of a scene; the scene's index is the registration order.
		public static void RegisterScene(string name, Action build)
		{
			for (int i = 0; i < scenes.Count; i++)
			{
				if (scenes[i].Key == name)
				{
					scenes[i] = new KeyValuePair<string, Action>(name, build);
					return;
				}
			}
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		// Destroys every object now (no messages) and clears scenes, coroutines, timers, input, the caches of Resources and PlayerPrefs, and Time; settings are read again.
		public static void Reset()
		{
			// As when a player closes: every enabled behaviour is disabled first, so nothing stays
			// subscribed to static events.
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.enableCalled && !b.destroyed)
				{
					b.enableCalled = false;
					Lifecycle.Call(b, "OnDisable", null);
				}
			}
			foreach (GameObject go in sceneObjects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			sceneObjects.Clear();
			behaviours.Clear();
			pendingActivation.Clear();
			startQueue.Clear();
			foreach (Coroutine c in coroutines.ToArray())
			{
				c.Stop();
			}
			coroutines.Clear();
			invokes.Clear();
			delayedDestroys.Clear();
			destroyQueue.Clear();
			later.Clear();
			scenes.Clear();
			pendingScene = null;
			quitRequested = false;
			quitDone = false;
			deferDepth = 0;
			fixedAccumulator = 0.0;
			buildingTemplate = false;
			Time.Reset();
			UnityEngine.Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Action hooks = ResetHooks;
			if (hooks != null)
			{
				hooks();
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !quitRequested; i++)
			{
				Frame();
			}
			if (quitRequested)
			{
				QuitOnce();
			}
		}

		// One input command, as typed.
		public static void Execute(string line)
		{
			ExecuteLine(line);
		}

		// Reads a line, executes it, then runs one frame (`frames N` runs its N instead); at the end of input, `quit` or Application.Quit: OnApplicationQuit and return.
		public static void Run(TextReader input)
		{
			LoadPendingScene();
			while (!quitRequested)
			{
				string line = input.ReadLine();
				if (line == null)
				{
					break;
				}
				List<string> tokens = Tokenize(line);
				if (tokens.Count > 0 && tokens[0].StartsWith("#"))
				{
					continue;
				}
				bool ok = ExecuteLine(line);
				if (quitRequested)
				{
					break;
				}
				if (ok && (tokens.Count == 0 || tokens[0] != "frames"))
				{
					RunFrames(1);
				}
			}
			QuitOnce();
		}

		// What `tree` prints: the active objects (under path, or every root), two spaces a level, the name, ` "text"` for a UI.Text, ` [button]` for an interactable UI.Button.
		public static string Tree(string path = null)
		{
			StringBuilder sb = new StringBuilder();
			if (string.IsNullOrEmpty(path))
			{
				foreach (GameObject root in Roots())
				{
					AppendTree(sb, root, 0);
				}
			}
			else
			{
				GameObject go = FindPath(path);
				if (go != null)
				{
					AppendTree(sb, go, 0);
				}
			}
			return sb.ToString();
		}

		// An active object by name (first found, breadth first over the roots in creation order), or by path from a root when the path holds '/'. "Name#N" is the Nth active object of that name (N from 1): among its siblings on a path, in the order found otherwise.
		public static GameObject FindPath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			bool anchored = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			int[] indexes = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				int hash = parts[i].LastIndexOf('#');
				if (hash > 0 && int.TryParse(parts[i].Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out indexes[i]))
				{
					parts[i] = parts[i].Substring(0, hash);
				}
			}
			Queue<GameObject> queue = new Queue<GameObject>();
			foreach (GameObject root in Roots())
			{
				if (root.activeInHierarchy)
				{
					queue.Enqueue(root);
				}
			}
			if (parts.Length > 1 || anchored)
			{
				int roots = 0;
				foreach (GameObject root in queue)
				{
					if (root.name != parts[0] || indexes[0] > 0 && ++roots != indexes[0])
					{
						continue;
					}
					Transform t = root.transform;
					for (int i = 1; i < parts.Length && t != null; i++)
					{
						t = ActiveChild(t, parts[i], indexes[i]);
					}
					if (t != null)
					{
						return t.gameObject;
					}
				}
				if (anchored)
				{
					return null;
				}
			}
			int found = 0;
			while (queue.Count > 0)
			{
				GameObject go = queue.Dequeue();
				if (go.name == parts[parts.Length - 1] && AncestorsMatch(go.transform, parts) && ++found >= indexes[parts.Length - 1])
				{
					return go;
				}
				foreach (Transform child in go.transform.children)
				{
					if (child.gameObject.activeSelf)
					{
						queue.Enqueue(child.gameObject);
					}
				}
			}
			return null;
		}

		// Adds a typed command; the handler gets the words after the command's name.
		public static void AddCommand(string name, Action<string[]> handler)
		{
			commands[name] = handler;
		}

		// ---- Hooks for the other stand-ins ----

		// Runs an action at the Update phase of a later frame (frames counted from the current one).
		internal static void AfterFrames(int frames, Action action)
		{
			later.Add(new Later { frame = Time.frameCount + Math.Max(0, frames), action = action });
		}

		// Calls a method by name on every MonoBehaviour of the object that has it (with the argument, or without when it takes none).
		internal static void SendMessage(GameObject go, string method, object arg)
		{
			if (!Object.IsAlive(go))
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed)
				{
					continue;
				}
				MethodInfo m = Lifecycle.Find(b.GetType(), method, 1);
				if (m == null || arg == null && Lifecycle.Find(b.GetType(), method, 0) != null)
				{
					Lifecycle.Call(b, method, null);
				}
				else
				{
					Lifecycle.Call(b, method, new object[] { arg });
				}
			}
		}

		// True while a scene builder runs or Instantiate clones: Awake and OnEnable wait for the whole set.
		internal static bool Deferring { get { return deferDepth > 0; } }

		internal static void BeginDefer()
		{
			deferDepth++;
		}

		internal static void EndDefer()
		{
			deferDepth--;
			if (deferDepth > 0)
			{
				return;
			}
			deferDepth = 0;
			while (pendingActivation.Count > 0)
			{
				List<MonoBehaviour> list = pendingActivation;
				pendingActivation = new List<MonoBehaviour>();
				foreach (MonoBehaviour b in list)
				{
					b.activationQueued = false;
					Lifecycle.Refresh(b);
				}
			}
		}

		// ---- World ----

		internal static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in sceneObjects)
			{
				if (!go.destroyed && go.transform.parent == null)
				{
					roots.Add(go);
				}
			}
			return roots;
		}

		// The first active child of that name, or the index-th (from 1) when index is given.
		static Transform ActiveChild(Transform t, string name, int index)
		{
			int seen = 0;
			foreach (Transform child in t.children)
			{
				if (child.gameObject.name == name && child.gameObject.activeSelf && ++seen >= index)
				{
					return child;
				}
			}
			return null;
		}

		static bool AncestorsMatch(Transform t, string[] parts)
		{
			for (int i = parts.Length - 2; i >= 0; i--)
			{
				t = t.parent;
				if (t == null || t.gameObject.name != parts[i])
				{
					return false;
				}
			}
			return true;
		}

		// Active scene objects (type GameObject) or the components of that type on them, in creation order.
		internal static IEnumerable<Object> SceneObjectsOfType(Type type)
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						yield return c;
					}
				}
			}
		}

		internal static void QueueDestroy(Object target, float delay)
		{
			if (delay > 0f)
			{
				delayedDestroys.Add(new Delayed { target = target, due = Time.timeValue + delay });
			}
			else if (!destroyQueue.Contains(target))
			{
				destroyQueue.Add(target);
			}
		}

		internal static void DestroyNow(Object target)
		{
			if (!Object.IsAlive(target))
			{
				return;
			}
			GameObject go = target as GameObject;
			if (go != null)
			{
				DestroyObject(go);
				return;
			}
			if (target is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + target.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Component c = target as Component;
			if (c != null)
			{
				DestroyComponent(c);
				return;
			}
			target.destroyed = true;
		}

		static void DestroyObject(GameObject root)
		{
			List<GameObject> all = root.Subtree(true);
			if (!root.isTemplate)
			{
				foreach (GameObject go in all)
				{
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.enableCalled && !b.destroyed)
						{
							b.enableCalled = false;
							Lifecycle.Call(b, "OnDisable", null);
						}
					}
				}
				foreach (GameObject go in all)
				{
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.awoken && !b.destroyed)
						{
							Lifecycle.Call(b, "OnDestroy", null);
						}
					}
				}
			}
			root.transform.Detach();
			foreach (GameObject go in all)
			{
				foreach (Component c in go.components)
				{
					c.destroyed = true;
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null)
					{
						Coroutine.StopAll(b);
					}
				}
				go.destroyed = true;
			}
			sceneObjects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !c.owner.isTemplate)
			{
				if (b.enableCalled)
				{
					b.enableCalled = false;
					Lifecycle.Call(b, "OnDisable", null);
				}
				if (b.awoken)
				{
					Lifecycle.Call(b, "OnDestroy", null);
				}
				Coroutine.StopAll(b);
				behaviours.Remove(b);
			}
			c.owner.components.Remove(c);
			c.destroyed = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Timer { owner = owner, method = method, due = Time.timeValue + time, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
		}

		internal static void RequestScene(string name)
		{
			if (SceneIndex(name) < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			pendingScene = name;
		}

		internal static void RequestQuit()
		{
			quitRequested = true;
		}

		static int SceneIndex(string name)
		{
			for (int i = 0; i < scenes.Count; i++)
			{
				if (scenes[i].Key == name)
				{
					return i;
				}
			}
			return -1;
		}

		// ---- The player loop ----

		static void Frame()
		{
			LoadPendingScene();
			Time.AdvanceFrame();
			RunStarts();
			FixedSteps();
			UnityEngine.Input.BeginFrame();
			RunLater();
			CallAll(0);
			Coroutine.RunPhase(Coroutine.Wait.NextFrame);
			RunTimers();
			CallAll(1);
			Coroutine.RunPhase(Coroutine.Wait.EndOfFrame);
			ProcessDestroyQueue();
			UnityEngine.Input.EndFrame();
			if (pendingScene != null)
			{
				// A scene loaded at the end of a frame runs its Starts, and what they destroy goes,
				// before the next input reaches it, as in Unity's first frame of a scene.
				LoadPendingScene();
				RunStarts();
				ProcessDestroyQueue();
			}
		}

		static void RunStarts()
		{
			for (int round = 0; round < 100 && startQueue.Count > 0; round++)
			{
				List<MonoBehaviour> list = startQueue;
				startQueue = new List<MonoBehaviour>();
				foreach (MonoBehaviour b in list)
				{
					b.startQueued = false;
					if (!b.started && b.enableCalled && !b.destroyed)
					{
						b.started = true;
						Lifecycle.Call(b, "Start", null);
					}
				}
			}
		}

		static void FixedSteps()
		{
			fixedAccumulator += Time.FrameSeconds * Time.timeScale;
			double step = Time.fixedDeltaTime;
			int steps = 0;
			while (fixedAccumulator >= step - Time.Tolerance && steps < 10)
			{
				fixedAccumulator -= step;
				steps++;
				Time.inFixedStep = true;
				try
				{
					CallAll(2);
					Coroutine.RunPhase(Coroutine.Wait.FixedUpdate);
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
			if (steps == 10)
			{
				fixedAccumulator = 0.0;
			}
		}

		// Update (0), LateUpdate (1) or FixedUpdate (2) on every started, enabled behaviour of an active object.
		static void CallAll(int which)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started || !b.enableCalled || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy)
				{
					continue;
				}
				Action call = Lifecycle.FrameCall(b, which);
				if (call == null)
				{
					continue;
				}
				try
				{
					call();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static void RunLater()
		{
			foreach (Later l in later.ToArray())
			{
				if (Time.frameCount < l.frame)
				{
					continue;
				}
				later.Remove(l);
				try
				{
					l.action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static void RunTimers()
		{
			foreach (Timer t in invokes.ToArray())
			{
				if (!invokes.Contains(t))
				{
					continue;
				}
				if (!Object.IsAlive(t.owner))
				{
					invokes.Remove(t);
					continue;
				}
				if (Time.timeValue + Time.Tolerance < t.due)
				{
					continue;
				}
				if (t.repeat > 0f)
				{
					t.due += t.repeat;
				}
				else
				{
					invokes.Remove(t);
				}
				MethodInfo m = Lifecycle.Find(t.owner.GetType(), t.method, 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
					invokes.Remove(t);
					continue;
				}
				Lifecycle.Invoke(m, t.owner, null);
			}
			foreach (Delayed d in delayedDestroys.ToArray())
			{
				if (Time.timeValue + Time.Tolerance >= d.due)
				{
					delayedDestroys.Remove(d);
					QueueDestroy(d.target, 0f);
				}
			}
		}

		static void ProcessDestroyQueue()
		{
			for (int round = 0; round < 100 && destroyQueue.Count > 0; round++)
			{
				List<Object> list = destroyQueue;
				destroyQueue = new List<Object>();
				foreach (Object o in list)
				{
					DestroyNow(o);
				}
			}
		}

		// Destroys the roots that are not DontDestroyOnLoad, builds the scene (Awake and OnEnable after the builder), then OnLevelWasLoaded(index).
		static void LoadPendingScene()
		{
			if (pendingScene == null)
			{
				return;
			}
			string name = pendingScene;
			pendingScene = null;
			int index = SceneIndex(name);
			if (index < 0)
			{
				return;
			}
			foreach (GameObject root in Roots())
			{
				if (!root.destroyed && !root.keepOnLoad)
				{
					DestroyObject(root);
				}
			}
			BeginDefer();
			try
			{
				scenes[index].Value();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				EndDefer();
			}
			// What the new scene's Awakes destroyed (a manager that is already kept) goes before
			// any Start, as the load's frame ends in Unity.
			ProcessDestroyQueue();
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.gameObject.activeInHierarchy)
				{
					Lifecycle.Call(b, "OnLevelWasLoaded", new object[] { index });
				}
			}
		}

		static void QuitOnce()
		{
			if (quitDone)
			{
				return;
			}
			quitDone = true;
			quitRequested = true;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.gameObject.activeInHierarchy)
				{
					Lifecycle.Call(b, "OnApplicationQuit", null);
				}
			}
		}

		// ---- Commands ----

		static List<string> Tokenize(string line)
		{
			List<string> tokens = new List<string>();
			StringBuilder current = new StringBuilder();
			bool quoted = false;
			bool has = false;
			foreach (char ch in line)
			{
				if (ch == '"')
				{
					quoted = !quoted;
					has = true;
				}
				else if (!quoted && char.IsWhiteSpace(ch))
				{
					if (has)
					{
						tokens.Add(current.ToString());
						current.Length = 0;
						has = false;
					}
				}
				else
				{
					current.Append(ch);
					has = true;
				}
			}
			if (has)
			{
				tokens.Add(current.ToString());
			}
			return tokens;
		}

		// Runs one command; false when it was unknown or its path or arguments were wrong (then nothing changed).
		static bool ExecuteLine(string line)
		{
			List<string> tokens = Tokenize(line ?? "");
			if (tokens.Count == 0 || tokens[0].StartsWith("#"))
			{
				return true;
			}
			string command = tokens[0];
			string[] args = tokens.GetRange(1, tokens.Count - 1).ToArray();
			try
			{
				switch (command)
				{
					case "frames":
						return CommandFrames(args);
					case "click":
						return CommandClick(args);
					case "press":
						return CommandPointer(args, true);
					case "release":
						return CommandPointer(args, false);
					case "key":
						return CommandKey(args);
					case "touch":
						return CommandTouch(args);
					case "tree":
						return CommandTree(args);
					case "quit":
						QuitOnce();
						return true;
				}
				Action<string[]> handler;
				if (commands.TryGetValue(command, out handler))
				{
					handler(args);
					return true;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				return true;
			}
			Console.WriteLine("Unknown command: " + command);
			return false;
		}

		static bool Usage(string text)
		{
			Console.WriteLine("Usage: " + text);
			return false;
		}

		static GameObject PathArgument(string path)
		{
			GameObject go = FindPath(path);
			if (go == null)
			{
				Console.WriteLine("No active object at path: " + path);
			}
			return go;
		}

		static bool CommandFrames(string[] args)
		{
			int n;
			if (args.Length != 1 || !int.TryParse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < 0)
			{
				return Usage("frames N");
			}
			RunFrames(n);
			return true;
		}

		static bool CommandClick(string[] args)
		{
			if (args.Length != 1)
			{
				return Usage("click PATH");
			}
			GameObject go = PathArgument(args[0]);
			if (go == null)
			{
				return false;
			}
			Button button = go.GetComponent<Button>();
			if (button != null && button.enabled && button.IsInteractable())
			{
				button.onClick.Invoke();
			}
			if (!Object.IsAlive(go) || !go.activeInHierarchy)
			{
				return true;
			}
			Pointer(go, true);
			Pointer(go, false);
			return true;
		}

		// `press PATH` puts a finger down on a control (its pointer-down handlers), `release PATH` lifts it.
		static bool CommandPointer(string[] args, bool down)
		{
			if (args.Length != 1)
			{
				return Usage(down ? "press PATH" : "release PATH");
			}
			GameObject go = PathArgument(args[0]);
			if (go == null)
			{
				return false;
			}
			Pointer(go, down);
			return true;
		}

		static void Pointer(GameObject go, bool down)
		{
			foreach (Component c in go.components.ToArray())
			{
				IPointerDownHandler pressed = c as IPointerDownHandler;
				IPointerUpHandler released = c as IPointerUpHandler;
				if (down && pressed != null && IsActive(c))
				{
					pressed.OnPointerDown(new PointerEventData(EventSystem.current));
				}
				else if (!down && released != null && IsActive(c))
				{
					released.OnPointerUp(new PointerEventData(EventSystem.current));
				}
			}
		}

		static bool IsActive(Component c)
		{
			Behaviour b = c as Behaviour;
			return !c.destroyed && (b == null || b.isActiveAndEnabled);
		}

		static bool CommandKey(string[] args)
		{
			KeyCode key;
			if (args.Length != 1 || !Enum.TryParse(args[0], true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
			{
				if (args.Length == 1)
				{
					Console.WriteLine("Unknown key: " + args[0]);
					return false;
				}
				return Usage("key NAME");
			}
			UnityEngine.Input.Press(key);
			return true;
		}

		static bool CommandTouch(string[] args)
		{
			if (args.Length != 2)
			{
				return Usage("touch PATH PATH");
			}
			GameObject a = PathArgument(args[0]);
			if (a == null)
			{
				return false;
			}
			GameObject b = PathArgument(args[1]);
			if (b == null)
			{
				return false;
			}
			Collider2D ca = a.GetComponent<Collider2D>();
			Collider2D cb = b.GetComponent<Collider2D>();
			if (ca != null && ca.isTrigger || cb != null && cb.isTrigger)
			{
				SendMessage(a, "OnTriggerEnter2D", cb);
				SendMessage(b, "OnTriggerEnter2D", ca);
				AfterFrames(1, delegate
				{
					if (Object.IsAlive(a) && Object.IsAlive(b))
					{
						SendMessage(a, "OnTriggerStay2D", cb);
						SendMessage(b, "OnTriggerStay2D", ca);
						SendMessage(a, "OnTriggerExit2D", cb);
						SendMessage(b, "OnTriggerExit2D", ca);
					}
				});
			}
			else
			{
				SendMessage(a, "OnCollisionEnter2D", new Collision2D(b));
				SendMessage(b, "OnCollisionEnter2D", new Collision2D(a));
				AfterFrames(1, delegate
				{
					if (Object.IsAlive(a) && Object.IsAlive(b))
					{
						SendMessage(a, "OnCollisionExit2D", new Collision2D(b));
						SendMessage(b, "OnCollisionExit2D", new Collision2D(a));
					}
				});
			}
			return true;
		}

		static bool CommandTree(string[] args)
		{
			if (args.Length > 1)
			{
				return Usage("tree [PATH]");
			}
			if (args.Length == 1 && PathArgument(args[0]) == null)
			{
				return false;
			}
			Console.Write(Tree(args.Length == 1 ? args[0] : null));
			return true;
		}

		static void AppendTree(StringBuilder sb, GameObject go, int depth)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			sb.Append(' ', depth * 2);
			sb.Append(go.name);
			Text text = go.GetComponent<Text>();
			if (text != null)
			{
				sb.Append(" \"").Append((text.text ?? "").Replace("\r", "").Replace("\n", "\\n")).Append('"');
			}
			Button button = go.GetComponent<Button>();
			if (button != null && button.IsInteractable())
			{
				sb.Append(" [button]");
			}
			sb.Append('\n');
			foreach (Transform child in go.transform.children.ToArray())
			{
				AppendTree(sb, child.gameObject, depth + 1);
			}
		}
	}
}
