// The host entry of the engine stand-in (not a Unity API). It plays the part of the engine that
// a player or a test drives: it keeps every GameObject, runs frames (fixed steps, Start, Update,
// coroutines, LateUpdate, Invoke, deferred Destroy, scene loads), delivers messages that physics
// or the pointer would send, and holds the scene and prefab registries.
//   Host.RegisterScene(name, build)   a scene: build() creates its objects when it loads
//   Host.RegisterPrefab(path, object) what Resources.Load(path) gives
//   Host.Build(create)                create objects as a scene does: Awake after wiring
//   Host.Frame(dt) / Host.Run(seconds) run frames
//   Host.Send(go, "OnTriggerEnter", collider) deliver a message to go's behaviours
//   Host.Reset()                       destroy everything and start again (tests)
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<AsyncOperation> s_asyncOps = new List<AsyncOperation>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly List<string> s_sceneOrder = new List<string>();
		static readonly Dictionary<string, Object> s_prefabs = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static readonly List<Action> s_nativeMessages = new List<Action>();
		static string s_pendingScene;
		static float s_fixedTime;
		internal static bool s_cloning;
		static int s_building;

		/// Every Debug line, in order.
		public static readonly List<string> Logs = new List<string>();
		/// Every scene that was loaded, in order.
		public static readonly List<string> LoadedScenes = new List<string>();
		/// Exceptions thrown by the game's scripts (logged and passed over, as Unity does).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// Writes Debug lines to the console as well.
		public static bool Echo;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static bool internetReachable = true;
		public static bool quitRequested;

		class Invocation { public MonoBehaviour target; public string method; public float time; }

		internal static IEnumerable<GameObject> AllObjects() { return s_objects.ToArray(); }

		internal static void Register(GameObject go) { s_objects.Add(go); }

		public static void RegisterScene(string name, Action build)
		{
			if (!s_scenes.ContainsKey(name)) s_sceneOrder.Add(name);
			s_scenes[name] = build;
		}

		public static void RegisterPrefab(string path, Object prefab) { s_prefabs[path] = prefab; }

		internal static Object FindPrefab(string path)
		{
			Object o;
			return s_prefabs.TryGetValue(path, out o) ? o : null;
		}

		internal static string SceneName(int index)
		{
			return index >= 0 && index < s_sceneOrder.Count ? s_sceneOrder[index] : "#" + index;
		}

		/// Creates objects as a scene load does: build() creates them and wires their fields, and
		/// only then do their behaviours get Awake and OnEnable.
		public static void Build(Action build)
		{
			s_building++;
			try {
				build();
			} finally {
				s_building--;
			}
			if (s_building > 0) return;
			foreach (GameObject go in s_objects.ToArray()) {
				if (go.transform.parent == null && go.activeInHierarchy) ActivationChanged(go, true);
			}
		}

		/// Destroys every object, clears the registries and restarts time.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			s_objects.Clear();
			s_destroyQueue.Clear();
			s_invokes.Clear();
			s_asyncOps.Clear();
			s_nativeMessages.Clear();
			s_scenes.Clear();
			s_sceneOrder.Clear();
			s_prefabs.Clear();
			s_pendingScene = null;
			s_fixedTime = 0f;
			Logs.Clear();
			LoadedScenes.Clear();
			Exceptions.Clear();
			quitRequested = false;
			internetReachable = true;
			Time.Reset();
			StandInState.Reset();
			Application.loadedLevelName = "";
		}

		/// Runs frames of dt seconds for the given time.
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			int frames = Mathf.CeilToInt(seconds / dt - 0.0001f);
			for (int i = 0; i < frames; i++) Frame(dt);
		}

		/// Runs one frame of dt (unscaled) seconds.
		public static void Frame(float dt)
		{
			Time.BeginFrame(dt);
			Input.BeginFrame();

			s_fixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (s_fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f) {
				s_fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				ForEachComponent(c => { if (c is MonoBehaviour && Runs((Behaviour)c)) Call((MonoBehaviour)c, "FixedUpdate"); });
				ForEachComponent(c => { if (!(c is Behaviour) || ((Behaviour)c).enabled) c.EngineFixedUpdate(); });
			}
			Time.deltaTime = frameDelta;

			ForEachComponent(c => { if (c is MonoBehaviour) StartIfNeeded((MonoBehaviour)c); });
			Action[] messages = s_nativeMessages.ToArray();
			s_nativeMessages.Clear();
			foreach (Action message in messages) message();
			ForEachComponent(c => { if (c is MonoBehaviour && Runs((Behaviour)c) && ((Behaviour)c).m_started) Call((MonoBehaviour)c, "Update"); });
			RunInvokes();
			ForEachComponent(c => {
				if (c is MonoBehaviour) foreach (Coroutine co in ((MonoBehaviour)c).m_coroutines.ToArray()) co.Tick();
			});
			ForEachComponent(c => { if (c is MonoBehaviour && Runs((Behaviour)c) && ((Behaviour)c).m_started) Call((MonoBehaviour)c, "LateUpdate"); });
			ForEachComponent(c => { if (!(c is Behaviour) || ((Behaviour)c).enabled) c.EngineUpdate(); });

			Input.EndFrame();
			RunDestroyQueue();
			RunSceneLoads();
			RunDestroyQueue(); // what a loaded scene's Awake destroyed goes before the next frame, as in Unity
		}

		static void ForEachComponent(Action<Component> action)
		{
			foreach (GameObject go in s_objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray()) {
					if (Object.Alive(c) && go.activeInHierarchy) action(c);
				}
			}
		}

		static bool Runs(Behaviour b) { return b.enabled && b.m_awoken && !b.m_destroyed; }

		static void StartIfNeeded(MonoBehaviour b)
		{
			if (b.m_started || !Runs(b)) return;
			b.m_started = true;
			object result = Call(b, "Start");
			if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
		}

		// ---- lifecycle ----

		/// Creates a component as Unity's serializer leaves it: serialized fields of serializable
		/// classes, arrays and lists are never null.
		internal static Component CreateComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
				}
			}
			return c;
		}

		/// A component whose GameObject is active in the hierarchy: Awake, then OnEnable if enabled.
		internal static void Activate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.m_destroyed || s_building > 0) return;
			if (!b.m_awoken) {
				b.m_awoken = true;
				if (b is MonoBehaviour) Call((MonoBehaviour)b, "Awake");
			}
			if (b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) CallEnable(b);
		}

		internal static void CallEnable(Behaviour b)
		{
			if (b.m_enableCalled) return;
			b.m_enableCalled = true;
			if (b is MonoBehaviour) Call((MonoBehaviour)b, "OnEnable");
		}

		internal static void CallDisable(Behaviour b)
		{
			if (!b.m_enableCalled) return;
			b.m_enableCalled = false;
			if (b is MonoBehaviour) Call((MonoBehaviour)b, "OnDisable");
		}

		/// The GameObject's activeInHierarchy changed: tell it and its children's behaviours.
		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (active != go.activeInHierarchy) return;
			foreach (Component c in go.m_components.ToArray()) {
				if (!Object.Alive(c) || !(c is Behaviour)) continue;
				if (active) {
					Activate(c);
				} else {
					CallDisable((Behaviour)c);
					if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray()) {
				if (child.gameObject.m_activeSelf) ActivationChanged(child.gameObject, active);
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroyQueue()
		{
			foreach (var entry in s_destroyQueue.ToArray()) {
				if (entry.Value > Time.time) continue;
				s_destroyQueue.Remove(entry);
				if (Object.Alive(entry.Key)) DestroyNow(entry.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
				go.m_destroyed = true;
				Transform parent = go.transform.m_parent;
				if (parent != null) parent.m_children.Remove(go.transform);
				s_objects.Remove(go);
			} else if (obj is Component) {
				if (obj is Transform) {
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.m_components.Remove((Component)obj);
			} else {
				obj.m_destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			Behaviour b = c as Behaviour;
			if (b != null) {
				CallDisable(b);
				if (b is MonoBehaviour) {
					((MonoBehaviour)b).StopAllCoroutines();
					if (b.m_awoken) Call((MonoBehaviour)b, "OnDestroy");
				}
			}
			c.m_destroyed = true;
		}

		/// What a native plug-in sends back to the game (UnitySendMessage) arrives on the next frame.
		internal static void SendFromNative(Action message) { s_nativeMessages.Add(message); }

		// ---- Invoke ----

		internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay)
		{
			s_invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay });
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_invokes.ToArray()) {
				if (inv.time > Time.time) continue;
				s_invokes.Remove(inv);
				if (Object.Alive(inv.target) && inv.target.gameObject.activeInHierarchy) CallMethod(inv.target, inv.method, new object[0], false);
			}
		}

		// ---- scenes ----

		internal static void RequestScene(string name) { s_pendingScene = name; }

		internal static AsyncOperation RequestSceneAsync(string name)
		{
			var op = new AsyncOperation { m_scene = name };
			s_asyncOps.Add(op);
			return op;
		}

		static void RunSceneLoads()
		{
			foreach (AsyncOperation op in s_asyncOps.ToArray()) {
				op.m_frames++;
				op.progress = Mathf.Min(0.9f, op.m_frames * 0.3f);
				if (op.progress >= 0.9f && op.allowSceneActivation) {
					s_asyncOps.Remove(op);
					LoadScene(op.m_scene);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (s_pendingScene != null) {
				string name = s_pendingScene;
				s_pendingScene = null;
				LoadScene(name);
			}
		}

		/// Destroys what DontDestroyOnLoad did not keep and builds the named scene.
		static void LoadScene(string name)
		{
			foreach (GameObject go in s_objects.ToArray()) {
				if (!go.m_destroyed && go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
			}
			s_destroyQueue.RemoveAll(e => !Object.Alive(e.Key));
			Application.loadedLevelName = name;
			LoadedScenes.Add(name);
			Action build;
			if (s_scenes.TryGetValue(name, out build)) {
				Debug.Log("Loaded scene " + name);
				Build(build);
			} else {
				Debug.Log("Loaded scene " + name + " (no builder registered: empty)");
			}
		}

		// ---- messages ----

		/// Delivers a message, as physics or the pointer would, to every behaviour of go.
		/// A method declared without the parameter is called without it. Returns the receivers.
		public static int Send(GameObject go, string message, params object[] args)
		{
			int n = 0;
			if (!go || !go.activeInHierarchy) return 0;
			bool pointer = message.StartsWith("OnMouse");
			foreach (Component c in go.m_components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || !Object.Alive(b) || !b.m_awoken || (pointer && !b.enabled)) continue;
				if (!HasMethod(b.GetType(), message)) continue;
				CallMethod(b, message, args, false);
				n++;
			}
			return n;
		}

		internal static object Call(MonoBehaviour b, string method)
		{
			return CallMethod(b, method, new object[0], false);
		}

		internal static bool HasMethod(Type type, string name) { return Find(type, name) != null; }

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods(flags)) {
					if (mi.Name == name && !mi.IsGenericMethodDefinition) { m = mi; break; }
				}
			}
			s_methods[key] = m;
			return m;
		}

		/// Calls the named method by reflection; an exception is logged and passed over, as Unity does.
		internal static object CallMethod(MonoBehaviour b, string name, object[] args, bool report)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) {
				if (report) Debug.LogError("Method " + name + " not found on " + b.GetType().Name);
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] call = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++) {
				call[i] = i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
			}
			try {
				return m.Invoke(b, call);
			} catch (TargetInvocationException e) {
				ReportException(e.InnerException, b);
				return null;
			}
		}

		internal static void ReportException(Exception e, Object context)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + (context != null ? context.name : "?") + ")\n" + e.StackTrace);
		}
	}
}
