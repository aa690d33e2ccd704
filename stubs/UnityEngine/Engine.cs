// Stand-in for the engine's player loop (not a Unity API): it keeps the live objects, sends the script
// messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy ...) by name
// through reflection as Unity does, runs coroutines and Invoke timers, destroys objects, steps the plain
// physics, loads levels through a scene builder the host supplies, and takes the host's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Engine simulates the player loop over registered objects. Each Step advances Time, runs
	/// queued Start calls, then runs fixed steps from an accumulator. It then runs Update, frame
	/// coroutines, Invoke timers, LateUpdate, due destroys, end-of-frame coroutines, a pending
	/// level load and the quit broadcast. Messages are looked up by name through reflection and
	/// cached per type; exceptions they throw go to Exceptions and the log and are not rethrown.
	/// Objects created inside a Batch get Awake and OnEnable only when the outermost batch ends.
	/// Destroyed objects are only flagged at first, and are dropped from the lists at the end of
	/// Step or during a non-additive load.
	/// </summary>
	public static class Engine
	{
		// ================= host API =================

		// Length of one simulated frame in seconds (unscaled).
		public static float FrameStep = 1f / 30f;

		// Names of the levels in build order (Application.LoadLevel(int)). Empty: any name loads.
		public static List<string> Levels = new List<string>();

		// Builds the objects of a level by name. Called by Application.LoadLevel after every object not kept
		// by DontDestroyOnLoad was destroyed; Awake/OnEnable of the built objects run when it returns.
		public static Action<string> SceneBuilder;

		// Exceptions thrown by scripts (logged and swallowed, as Unity does).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// Set when a script called Application.Quit().
		public static bool QuitRequested { get; internal set; }

		public static bool InFrame { get { return s_InFrame; } }

		// Runs one frame of the player loop.
		public static void Step()
		{
			if (s_InFrame) throw new InvalidOperationException("Engine.Step called from inside a frame");
			// While a WWW request is out, frames are paced to real time, so the game's clock does not run
			// ahead of the network.
			if (s_RequestsInFlight > 0) Pace();
			s_InFrame = true;
			try
			{
				Time.BeginFrame(FrameStep);
				Input.BeginFrame();
				RunStarts();
				s_FixedAccumulator += Time.s_DeltaTime;
				// For example, with a frame delta of 0.0333 and a fixed step of 0.02, the first
				// frame runs one fixed step and leaves 0.0133. The second frame reaches 0.0467,
				// runs two steps and leaves 0.0067. The 1e-6 slack counts an accumulator that
				// rounding left just under one step.
				while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
				{
					s_FixedAccumulator -= Time.fixedDeltaTime;
					Time.s_FixedTime += Time.fixedDeltaTime;
					s_FixedStepCount++;
					Time.s_InFixedStep = true;
					try
					{
						CallAll("FixedUpdate");
						Physics.Step(Time.fixedDeltaTime);
						ResumeRoutines(Phase.Fixed);
					}
					finally { Time.s_InFixedStep = false; }
				}
				RunStarts();
				CallAll("Update");
				ResumeRoutines(Phase.Frame);
				RunInvokes();
				CallAll("LateUpdate");
				ProcessDestroyQueue();
				ResumeRoutines(Phase.EndOfFrame);
				if (s_PendingLoad != null)
				{
					PendingLoad load = s_PendingLoad;
					s_PendingLoad = null;
					DoLoadLevel(load);
				}
				if (QuitRequested && !s_QuitSent)
				{
					s_QuitSent = true;
					Broadcast("OnApplicationQuit", null, false);
					PlayerPrefs.Save();
				}
				s_GameObjects.RemoveAll(g => g.m_Destroyed);
				s_Components.RemoveAll(c => c.m_Destroyed);
			}
			finally
			{
				s_InFrame = false;
			}
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		// Runs frames for the given simulated (unscaled) time.
		public static void RunFor(float seconds)
		{
			// RunFor(1) with FrameStep 1/30 gives ceil(30 - 1e-4) = 30 frames; without the slack,
			// a quotient rounded to 30.00001 would give 31.
			int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
			Step(frames);
		}

		// Runs frames until the condition holds (checked before each frame); false if maxFrames ran out.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		// Clears everything: objects (without messages), coroutines, timers, time, input, level state, and
		// starts the random numbers over from one seed.
		// FrameStep, Levels, SceneBuilder and PlayerPrefs are kept.
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
			s_GameObjects.Clear();
			s_Components.Clear();
			s_PendingAwake.Clear();
			s_StartQueue.Clear();
			s_DestroyQueue.Clear();
			s_Routines.Clear();
			s_Invokes.Clear();
			s_BatchDepth = 0;
			s_FixedAccumulator = 0f;
			s_FixedStepCount = 0;
			s_PendingLoad = null;
			s_LevelLoads = 0;
			s_InFrame = false;
			s_QuitSent = false;
			QuitRequested = false;
			Exceptions.Clear();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Physics.Reset();
			Resources.Reset();
			Random.Reset();
		}

		// Creates objects with Awake/OnEnable held back until the build returns (as a loading scene does).
		public static void Batch(Action build)
		{
			BeginBatch();
			try { build(); }
			finally { EndBatch(); }
		}

		// Builds a prefab: an asset-like hierarchy that gets no messages, is found by no Find, survives level
		// loads, and whose Instantiate copies are live objects. Register it with Resources.Register to Load it.
		public static GameObject CreatePrefab(string name, Action<GameObject> build)
		{
			GameObject go = null;
			Batch(delegate
			{
				go = new GameObject(name);
				go.m_IsPrefab = true;
				if (build != null) build(go);
			});
			return go;
		}

		// Loads a level now (outside a frame) or at the end of the current frame, like Application.LoadLevel.
		public static void LoadLevel(string name) { Application.LoadLevel(name); }

		// The application closes: OnApplicationQuit to every active script, PlayerPrefs saved.
		public static void Quit()
		{
			QuitRequested = true;
			if (s_QuitSent) return;
			s_QuitSent = true;
			Broadcast("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}

		// ---- input feeding (applied at the start of the next frame; Down/Up last exactly that frame) ----
		public static void HoldKey(KeyCode key) { Input.SetKey(key, true, false); }
		public static void ReleaseKey(KeyCode key) { Input.SetKey(key, false, false); }
		public static void PressKey(KeyCode key) { Input.SetKey(key, true, true); }
		public static void SetMousePosition(Vector3 position) { Input.s_MousePosition = position; }
		public static void SetTouches(params Touch[] touches) { Input.s_PendingTouches = touches ?? new Touch[0]; }

		// ================= internals =================

		static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
		static readonly object s_IoLock = new object();
		static double s_LastFrameStart;
		static int s_RequestsInFlight;

		// waits until a frame's worth of real time has passed since the last frame, or a request has finished
		static void Pace()
		{
			double remaining = s_LastFrameStart + FrameStep - s_Clock.Elapsed.TotalSeconds;
			if (remaining > 0)
			{
				lock (s_IoLock) System.Threading.Monitor.Wait(s_IoLock, TimeSpan.FromSeconds(remaining));
			}
			s_LastFrameStart = s_Clock.Elapsed.TotalSeconds;
		}

		internal static void RequestStarted() { System.Threading.Interlocked.Increment(ref s_RequestsInFlight); }

		internal static void RequestFinished()
		{
			System.Threading.Interlocked.Decrement(ref s_RequestsInFlight);
			lock (s_IoLock) System.Threading.Monitor.PulseAll(s_IoLock);
		}

		internal enum Phase { Frame, Fixed, EndOfFrame }

		static bool s_InFrame, s_QuitSent;
		static float s_FixedAccumulator;
		static int s_FixedStepCount;
		static int s_BatchDepth;
		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<Component> s_Components = new List<Component>();
		static List<Component> s_PendingAwake = new List<Component>();
		static List<Component> s_StartQueue = new List<Component>();

		internal static void RegisterGameObject(GameObject go) { s_GameObjects.Add(go); }

		internal static void RegisterComponent(Component c)
		{
			s_Components.Add(c);
			s_PendingAwake.Add(c);
			if (s_BatchDepth == 0) FlushPendingAwake();
		}

		internal static void BeginBatch() { s_BatchDepth++; }

		internal static void EndBatch()
		{
			if (s_BatchDepth > 0) s_BatchDepth--;
			if (s_BatchDepth == 0) FlushPendingAwake();
		}

		static void FlushPendingAwake()
		{
			// This loops because an Awake may add components, which land in the fresh pending
			// list. Components on inactive objects are skipped here; ChangeActivation awakes them
			// when the object becomes active.
			while (s_PendingAwake.Count > 0)
			{
				List<Component> pending = s_PendingAwake;
				s_PendingAwake = new List<Component>();
				foreach (Component c in pending)
				{
					if (c.m_Destroyed || c.m_Awoken || !c.m_GameObject.activeInHierarchy) continue;
					AwakeAndEnable(c);
				}
			}
		}

		static void AwakeAndEnable(Component c)
		{
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				s_StartQueue.Add(c);
				Send(c, "Awake");
			}
			if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.m_Enabled && !c.m_EnableSent)
			{
				c.m_EnableSent = true;
				Send(c, "OnEnable");
			}
		}

		static void Disable(Component c)
		{
			if (c.m_EnableSent)
			{
				c.m_EnableSent = false;
				Send(c, "OnDisable");
			}
		}

		internal static void BehaviourEnabledChanged(Behaviour b)
		{
			if (!b.m_Awoken || b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
			if (b.m_Enabled) AwakeAndEnable(b);
			else Disable(b);
		}

		static void CollectSubtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.m_Transform.m_Children) CollectSubtree(child.m_GameObject, list);
		}

		// Runs a change of active flags or parenting and sends the resulting activation messages.
		internal static void ChangeActivation(GameObject go, Action change)
		{
			List<GameObject> subtree = new List<GameObject>();
			CollectSubtree(go, subtree);
			bool[] before = new bool[subtree.Count];
			for (int i = 0; i < subtree.Count; i++) before[i] = subtree[i].activeInHierarchy;
			change();
			for (int i = 0; i < subtree.Count; i++)
			{
				GameObject g = subtree[i];
				if (before[i] && !g.activeInHierarchy)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c.m_Destroyed) continue;
						Disable(c);
						MonoBehaviour mb = c as MonoBehaviour;
						if ((object)mb != null) StopCoroutines(mb);
					}
				}
			}
			for (int i = 0; i < subtree.Count; i++)
			{
				GameObject g = subtree[i];
				if (!before[i] && g.activeInHierarchy)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c.m_Destroyed) continue;
						if (!c.m_Awoken && s_BatchDepth > 0) { s_PendingAwake.Add(c); continue; }
						if (!g.activeInHierarchy) break;
						AwakeAndEnable(c);
					}
				}
			}
		}

		static void RunStarts()
		{
			// A Start that creates scripts gets their Start run in the next round of the same
			// call, up to 16 rounds. Scripts that are disabled or on inactive objects are put back
			// for a later call.
			for (int round = 0; round < 16 && s_StartQueue.Count > 0; round++)
			{
				List<Component> queue = s_StartQueue;
				s_StartQueue = new List<Component>();
				bool any = false;
				foreach (Component c in queue)
				{
					if (c.m_Destroyed || c.m_Started) continue;
					Behaviour b = c as Behaviour;
					if (!c.m_GameObject.activeInHierarchy || ((object)b != null && !b.m_Enabled)) { s_StartQueue.Add(c); continue; }
					c.m_Started = true;
					any = true;
					Send(c, "Start");
				}
				if (!any) break;
			}
		}

		static void CallAll(string message)
		{
			foreach (Component c in s_Components.ToArray())
			{
				if (c.m_Destroyed || !c.m_Started) continue;
				MethodInfo m = FindMethod(c.GetType(), message, 0);
				if (m == null) continue;
				Behaviour b = c as Behaviour;
				if ((object)b != null && !b.m_Enabled) continue;
				if (!c.m_GameObject.activeInHierarchy) continue;
				Invoke(c, m, null, true);
			}
		}

		// Sends a message to every script on active objects (OnLevelWasLoaded, OnApplicationPause ...).
		static void Broadcast(string message, object arg, bool hasArg)
		{
			foreach (Component c in s_Components.ToArray())
			{
				if (c.m_Destroyed || !c.m_Awoken || !(c is MonoBehaviour) || !c.m_GameObject.activeInHierarchy) continue;
				MethodInfo m = PickMethod(c.GetType(), message, arg, hasArg);
				if (m != null) Invoke(c, m, Args(m, arg), true);
			}
		}

		// ---- reflection ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_MethodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_MethodCache.TryGetValue(type, out byName)) s_MethodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] result;
			if (byName.TryGetValue(name, out result)) return result;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
					MethodInfo baseDef = m.GetBaseDefinition();
					// Walking from the derived type upward, an override hides the virtual method
					// it overrides. Only non-generic methods with zero or one parameter are kept.
					if (list.Exists(x => x.GetBaseDefinition() == baseDef)) continue;
					list.Add(m);
				}
			}
			byName[name] = result = list.ToArray();
			return result;
		}

		static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			foreach (MethodInfo m in Methods(type, name)) if (m.GetParameters().Length == parameters) return m;
			return null;
		}

		static MethodInfo PickMethod(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo[] ms = Methods(type, name);
			if (hasArg)
			{
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] p = m.GetParameters();
					// A one-parameter method that accepts the argument wins; a null argument only
					// fits a reference-type parameter. Otherwise a parameterless method is used. A
					// one-parameter method is taken without an argument only when none was given,
					// and Args then passes the default value for a value-type parameter.
					if (p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))) return m;
				}
			}
			foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
			foreach (MethodInfo m in ms) if (m.GetParameters().Length == 1 && !hasArg) return m;
			return null;
		}

		static object[] Args(MethodInfo m, object arg)
		{
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 0) return null;
			object a = arg;
			if (a == null && p[0].ParameterType.IsValueType) a = Activator.CreateInstance(p[0].ParameterType);
			return new object[] { a };
		}

		static object Invoke(Component target, MethodInfo m, object[] args, bool startCoroutine)
		{
			object result = null;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e);
				return null;
			}
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (startCoroutine && routine != null && (object)mb != null) StartCoroutine(mb, routine);
			return result;
		}

		internal static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		static bool Send(Component c, string message)
		{
			MethodInfo m = FindMethod(c.GetType(), message, 0);
			if (m == null) return false;
			Invoke(c, m, null, true);
			return true;
		}

		// Delivers a message to every script on an active object (disabled scripts included, as in Unity).
		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = PickMethod(c.GetType(), methodName, value, value != null);
				if (m == null) continue;
				received = true;
				Invoke(c, m, Args(m, value), true);
			}
			return received;
		}

		// Calls a method by name on one script and returns its result (StartCoroutine(string), Invoke).
		internal static object CallMethod(MonoBehaviour target, string methodName)
		{
			MethodInfo m = FindMethod(target.GetType(), methodName, 0);
			if (m == null) return null;
			return Invoke(target, m, null, false);
		}

		static readonly Dictionary<string, Type> s_TypeCache = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type found;
			if (s_TypeCache.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t;
				try { t = a.GetType(name); } catch { t = null; }
				if (t == null)
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type x in types)
						if (x != null && x.Name == name && typeof(Component).IsAssignableFrom(x)) { t = x; break; }
				}
				if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
			}
			if (found != null) s_TypeCache[name] = found;
			return found;
		}

		internal static object CreateInstance(Type t)
		{
			return Activator.CreateInstance(t, true);
		}

		// ---- queries ----

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && !go.m_Transform.root.m_GameObject.m_IsPrefab) yield return go;
		}

		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(GameObject)))
			{
				foreach (GameObject go in s_GameObjects.ToArray())
					if (!go.m_Destroyed && go.activeInHierarchy) yield return go;
			}
			if (typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component)))
			{
				foreach (Component c in s_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy) yield return c;
			}
		}

		// ---- destruction ----

		struct PendingDestroy { public Object obj; public float time; }
		static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_DestroyQueue.Add(new PendingDestroy { obj = obj, time = Time.time + Math.Max(0f, delay) });
		}

		static void ProcessDestroyQueue()
		{
			for (int i = 0; i < s_DestroyQueue.Count; i++)
			{
				PendingDestroy p = s_DestroyQueue[i];
				if (p.time > Time.time + 1e-5f) continue;
				s_DestroyQueue.RemoveAt(i--);
				DestroyNow(p.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			obj.DestroyInternal();
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed) return;
			List<GameObject> subtree = new List<GameObject>();
			CollectSubtree(go, subtree);
			foreach (GameObject g in subtree)
				foreach (Component c in g.m_Components.ToArray()) if (!c.m_Destroyed) Disable(c);
			// every OnDestroy runs while the objects' other components are still there
			foreach (GameObject g in subtree)
				foreach (Component c in g.m_Components.ToArray()) if (!c.m_Destroyed && c.m_Awoken) Send(c, "OnDestroy");
			foreach (GameObject g in subtree)
			{
				foreach (Component c in g.m_Components.ToArray()) if (!c.m_Destroyed) ForgetComponent(c);
				g.m_Destroyed = true;
			}
			go.m_Transform.SetParentRaw(null);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			Disable(c);
			if (c.m_Awoken) Send(c, "OnDestroy");
			ForgetComponent(c);
			c.m_GameObject.m_Components.Remove(c);
		}

		static void ForgetComponent(Component c)
		{
			c.m_Destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				StopCoroutines(mb);
				s_Invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
			}
		}

		// ---- level loading ----

		sealed class PendingLoad { public string name; public int index; public bool additive; }
		static PendingLoad s_PendingLoad;
		static int s_LevelLoads;

		internal static void RequestLoad(string name, int index, bool additive)
		{
			PendingLoad load = new PendingLoad { name = name, index = index, additive = additive };
			// inside a frame (or a load) it happens at the end of the frame, as in Unity
			if (s_InFrame || Application.s_IsLoadingLevel) s_PendingLoad = load;
			else DoLoadLevel(load);
		}

		static void DoLoadLevel(PendingLoad load)
		{
			Application.s_IsLoadingLevel = true;
			try
			{
				if (!load.additive)
				{
					foreach (GameObject go in s_GameObjects.ToArray())
					{
						if (go.m_Destroyed || (object)go.m_Transform.m_Parent != null) continue;
						if (go.m_DontDestroyOnLoad || go.m_IsPrefab) continue;
						DestroyGameObject(go);
					}
					s_GameObjects.RemoveAll(g => g.m_Destroyed);
					s_Components.RemoveAll(c => c.m_Destroyed);
					s_DestroyQueue.RemoveAll(p => p.obj.m_Destroyed);
					Application.s_LoadedLevelName = load.name;
					Time.s_LevelLoadTime = Time.s_Time;
				}
				if (SceneBuilder != null) Batch(delegate { SceneBuilder(load.name); });
				// the first level of a run is not announced, as in Unity
				if (!load.additive && s_LevelLoads++ > 0) Broadcast("OnLevelWasLoaded", load.index, true);
			}
			finally
			{
				Application.s_IsLoadingLevel = false;
			}
		}

		// ---- coroutines ----

		internal sealed class Routine
		{
			public MonoBehaviour m_Owner;
			public readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
			public Phase m_Phase;
			public float m_ResumeTime;
			public int m_ResumeAfterFrame;
			public int m_ResumeAfterFixedStep;
			public Routine m_WaitingFor;
			public object m_WaitingAsync;
			public bool m_Done;
			public readonly List<Routine> m_Waiters = new List<Routine>();
			public Coroutine m_Handle;

			public void Stop()
			{
				if (m_Done) return;
				m_Done = true;
				m_Stack.Clear();
				s_Routines.Remove(this);
				foreach (Routine w in m_Waiters.ToArray()) if (!w.m_Done) Advance(w);
			}
		}

		static readonly List<Routine> s_Routines = new List<Routine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { m_Owner = owner };
			r.m_Handle = new Coroutine(r);
			r.m_Stack.Push(routine);
			s_Routines.Add(r);
			Advance(r);
			return r.m_Handle;
		}

		// all coroutines of a script end when its object is switched off or destroyed
		static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Routine r in s_Routines.ToArray())
				if (ReferenceEquals(r.m_Owner, owner)) r.Stop();
		}

		// Runs the coroutine until its next yield and files it under what it waits for.
		static void Advance(Routine r)
		{
			while (!r.m_Done)
			{
				if (r.m_Owner.m_Destroyed) { r.Stop(); return; }
				IEnumerator top = r.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					r.Stop();
					ReportException(e);
					return;
				}
				if (r.m_Done) return;
				if (!more)
				{
					r.m_Stack.Pop();
					if (r.m_Stack.Count == 0) { r.Stop(); return; }
					continue;
				}
				object y = top.Current;
				r.m_WaitingFor = null;
				r.m_WaitingAsync = null;
				r.m_ResumeAfterFrame = Time.s_FrameCount;
				r.m_Phase = Phase.Frame;
				if (y is IEnumerator)
				{
					r.m_Stack.Push((IEnumerator)y);
					continue;
				}
				if (y is WaitForSeconds)
				{
					r.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				}
				else if (y is WaitForFixedUpdate)
				{
					r.m_Phase = Phase.Fixed;
					r.m_ResumeAfterFixedStep = s_FixedStepCount;
				}
				else if (y is WaitForEndOfFrame)
				{
					r.m_Phase = Phase.EndOfFrame;
					// Inside a frame this resumes in the EndOfFrame pass of the same frame;
					// outside a frame it waits for the next frame's pass.
					r.m_ResumeAfterFrame = s_InFrame ? Time.s_FrameCount - 1 : Time.s_FrameCount;
				}
				else if (y is Coroutine)
				{
					Routine child = ((Coroutine)y).m_Routine;
					if (!child.m_Done) { r.m_WaitingFor = child; child.m_Waiters.Add(r); }
				}
				else if (y is AsyncOperation || y is WWW)
				{
					r.m_WaitingAsync = y;
				}
				// Every yield except WaitForSeconds gets minus infinity here, so the time check
				// never holds it back.
				r.m_ResumeTime = y is WaitForSeconds ? r.m_ResumeTime : float.NegativeInfinity;
				return;
			}
		}

		static bool IsAsyncDone(object o)
		{
			AsyncOperation op = o as AsyncOperation;
			if (op != null) return op.isDone;
			WWW www = o as WWW;
			return www == null || www.isDone;
		}

		static void ResumeRoutines(Phase phase)
		{
			foreach (Routine r in s_Routines.ToArray())
			{
				if (r.m_Done || r.m_Phase != phase) continue;
				if (r.m_Owner.m_Destroyed) { r.Stop(); continue; }
				if (r.m_WaitingFor != null) { if (!r.m_WaitingFor.m_Done) continue; }
				else if (phase == Phase.Fixed) { if (s_FixedStepCount <= r.m_ResumeAfterFixedStep) continue; }
				else
				{
					if (Time.s_FrameCount <= r.m_ResumeAfterFrame) continue;
					if (Time.time < r.m_ResumeTime) continue;
					if (r.m_WaitingAsync != null && !IsAsyncDone(r.m_WaitingAsync)) continue;
				}
				Advance(r);
			}
		}

		// ---- Invoke timers ----

		sealed class Invocation { public MonoBehaviour target; public string method; public float time; }
		static readonly List<Invocation> s_Invokes = new List<Invocation>();

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			if (FindMethod(target.GetType(), method, 0) == null)
			{
				Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			s_Invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay });
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_Invokes.ToArray())
			{
				// Remove fails when ForgetComponent already dropped this timer, for instance
				// because an earlier call in this pass destroyed the target. Each timer fires at
				// most once.
				if (Time.time + 1e-5f < inv.time || !s_Invokes.Remove(inv) || inv.target.m_Destroyed) continue;
				CallMethod(inv.target, inv.method);
			}
		}
	}
}
