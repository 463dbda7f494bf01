// Plain stand-in for the Unity engine: the frame loop (Awake/OnEnable/Start/FixedUpdate/Update/
// LateUpdate/OnDisable/OnDestroy, coroutines, Invoke, deferred Destroy), Time, Debug and scene loading.
// Loop is the stand-in's own driver: the host and the tests call Loop.Step/Run to advance frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Loop
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static bool loadingAssets;
		static readonly List<(float time, Action action)> timed = new List<(float, Action)>();
		static float fixedAccumulator;

		/// <summary>Called after a scene is loaded with its name: the host creates the scene's entry objects here.</summary>
		public static Action<string> SceneLoaded;

		internal class InvokeEntry { public MonoBehaviour owner; public string method; public float time; }

		/// <summary>Every live object in the scene, roots and children.</summary>
		public static IEnumerable<GameObject> Objects { get { return sceneObjects.Where(g => Object.Alive(g)); } }

		/// <summary>Destroys every object, clears the clocks, input, screen size and pending work: a fresh engine.</summary>
		public static void Reset()
		{
			foreach (GameObject go in sceneObjects.ToArray()) if (Object.Alive(go)) DestroyNow(go);
			sceneObjects.Clear(); destroyQueue.Clear(); invokes.Clear(); timed.Clear();
			Coroutines.all.Clear();
			Time.Reset(); Input.Reset(); Screen.Reset();
			fixedAccumulator = 0f;
			Application.loadedLevelName = ""; Application.pendingLoad = null;
		}

		/// <summary>Advances the given number of frames of dt seconds each.</summary>
		public static void Run(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) Step(dt); }

		/// <summary>Advances one frame of dt seconds.</summary>
		public static void Step(float dt = 1f / 60f)
		{
			Time.Advance(dt);
			Input.NextFrame();
			StartPending();
			fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;	// deltaTime reads the fixed step inside FixedUpdate
				Broadcast("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Coroutines.Resume(Coroutines.Phase.FixedUpdate);
			}
			Time.deltaTime = frameDelta;
			Broadcast("Update");
			foreach (Animator a in sceneObjects.Where(g => Object.Alive(g) && g.activeInHierarchy).SelectMany(g => g.GetComponents<Animator>()).ToList())
				if (a.enabled) a.Advance();
			RunInvokes();
			Coroutines.Resume(Coroutines.Phase.Update);
			Broadcast("LateUpdate");
			Coroutines.Resume(Coroutines.Phase.EndOfFrame);
			FlushDestroyed();
			Application.FinishLoad();
		}

		internal static void Later(float delay, Action action) { timed.Add((Time.time + delay, action)); }

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (!Object.Alive(go) || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && Object.Alive(mb) && mb.enabledFlag && mb.awoken) yield return mb;
			}
		}

		static void StartPending()
		{
			foreach (MonoBehaviour mb in Running())
				if (!mb.started) { mb.started = true; Messages.Call(mb, "Start", null); }
		}

		static void Broadcast(string message)
		{
			StartPending();
			// A behaviour enabled or created during this pass gets its first call next frame.
			foreach (MonoBehaviour mb in Running().ToList())
				if (mb.started && Object.Alive(mb) && mb.enabledFlag && mb.gameObject.activeInHierarchy) Messages.Call(mb, message, null);
		}

		/// <summary>Sends a message to every running behaviour (OnApplicationQuit, OnLevelWasLoaded, ...).</summary>
		public static void SendToAll(string message, object arg = null)
		{
			foreach (MonoBehaviour mb in Running().ToList()) Messages.Call(mb, message, arg);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!Object.Alive(e.owner)) { invokes.Remove(e); continue; }
				if (e.time > Time.time || !invokes.Contains(e)) continue;
				invokes.Remove(e);
				Messages.Call(e.owner, e.method, null);
			}
			foreach (var t in timed.Where(t => t.time <= Time.time).ToList()) { timed.Remove(t); t.action(); }
		}

		/// <summary>Runs Awake and OnEnable for the active behaviours of the object and its children.</summary>
		internal static void Activate(GameObject go)
		{
			if (!go.live || !go.activeInHierarchy) return;
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || !Object.Alive(mb) || !t.gameObject.activeInHierarchy) continue;
					if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake", null); }
					if (mb.enabledFlag && !mb.enabledCalled && Object.Alive(mb) && t.gameObject.activeInHierarchy) { mb.enabledCalled = true; Messages.Call(mb, "OnEnable", null); }
				}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.enabledCalled) { mb.enabledCalled = false; Messages.Call(mb, "OnDisable", null); }
			Coroutines.Stop(go);
		}

		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch) if (Object.Alive(o)) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray().Reverse()) DestroyComponent(c);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				sceneObjects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.enabledCalled) { mb.enabledCalled = false; Messages.Call(mb, "OnDisable", null); }
				if (mb.awoken) Messages.Call(mb, "OnDestroy", null);
				Coroutines.Stop(mb, r => true);
				invokes.RemoveAll(i => i.owner == mb);
			}
			c.destroyed = true;
		}

		internal static void UnloadScene()
		{
			foreach (GameObject go in sceneObjects.ToArray())
				if (Object.Alive(go) && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Returns deltaTime unchanged, unlike Unity, where smoothDeltaTime is smoothed over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		internal static float levelLoadTime;

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			// There is no cap on the step here, unlike Unity, which limits a frame's deltaTime to
			// Time.maximumDeltaTime. A Step(1f) therefore advances time by a full second, and the
			// fixed-step loop in Loop.Step then runs 1 / 0.02 = 50 FixedUpdates.
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			frameCount++;
		}
		internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = levelLoadTime = 0f; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
	}

	public static class Debug
	{
		/// <summary>Each line logged, with its kind ("Log", "Warning", "Error", "Exception"): the host prints them, tests read them.</summary>
		public static event Action<string, string> Logged;
		public static readonly List<string> Errors = new List<string>();

		static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (kind == "Error" || kind == "Exception") Errors.Add(text);
			if (Logged != null) Logged(kind, text);
		}
		public static void Log(object message) { Write("Log", message); }
		/// <summary>
		/// The context is ignored in this stub. Unity keeps it so that clicking the console entry
		/// highlights that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		/// <summary>
		/// As with Log, the context argument is dropped.
		/// </summary>
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		/// <summary>
		/// As with Log, the context argument is dropped.
		/// </summary>
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogException(Exception exception) { Write("Exception", exception); }
		/// <summary>
		/// The DrawLine overloads draw nothing in this stub, unlike Unity, which draws the line in
		/// the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeTime;
		internal bool done;
	}

	/// <summary>Runs coroutines: each waits on what it yielded last (null, WaitForSeconds, end of frame, another coroutine).</summary>
	static class Coroutines
	{
		internal enum Phase { FixedUpdate, Update, EndOfFrame }
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
			co.stack.Push(routine);
			all.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in all.Where(c => c.owner == owner && which(c)).ToList()) { co.done = true; all.Remove(co); }
		}
		internal static void Stop(GameObject go)
		{
			foreach (Coroutine co in all.Where(c => c.owner.gameObject == go).ToList()) { co.done = true; all.Remove(co); }
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			switch (co.waitingOn)
			{
				case WaitForSeconds _: return phase == Phase.Update && Time.time >= co.resumeTime;
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _: return phase == Phase.FixedUpdate;
				case Coroutine other: return phase == Phase.Update && other.done;
				case AsyncOperation op: return phase == Phase.Update && op.isDone;
				default: return phase == Phase.Update;
			}
		}

		internal static void Resume(Phase phase)
		{
			foreach (Coroutine co in all.ToArray())
			{
				if (co.done || !Object.Alive(co.owner) || !co.owner.gameObject.activeInHierarchy) continue;
				if (NextFrame(co.waitingOn) && phase == Phase.Update && co.resumeTime > Time.frameCount) continue;
				if (Ready(co, phase)) Advance(co);
			}
		}

		/// <summary>null, or any value that is no yield instruction (such as 0): the coroutine goes on next frame.</summary>
		static bool NextFrame(object yielded) { return !(yielded is YieldInstruction); }

		static void Advance(Coroutine co)
		{
			while (!co.done && co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
				if (co.done) return;
				if (!more) { co.stack.TryPop(out _); continue; }
				object yielded = top.Current;
				if (yielded is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitingOn = yielded;
				co.resumeTime = yielded is WaitForSeconds w ? Time.time + w.seconds : NextFrame(yielded) ? Time.frameCount + 1 : 0f;
				return;
			}
			co.done = true;
			all.Remove(co);
		}
	}
}
