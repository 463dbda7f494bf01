// Plain stand-in for the Unity engine: Application and scene loading through the host's hook, Screen,
// Input (set by the host or a test through SetKey/SetAxis/SetMouse...), SystemInfo, and the platform services (Social, GameCenter), which answer "not available".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, PS3, XBOX360, Android, LinuxPlayer }
	public enum SystemLanguage { English, Japanese }

	public class AsyncOperation : YieldInstruction
	{
		internal bool finished;
		public bool allowSceneActivation = true;
		public bool isDone { get { return finished; } }
		public float progress { get { return finished ? 1f : allowSceneActivation ? 0.5f : 0.9f; } }
		public int priority;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isPlaying = true;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>The loaded scene's place in the build's scene list: the host keeps no such list, so -1.</summary>
		public static int loadedLevel { get { return -1; } }
		static string dataPath;
		public static string persistentDataPath
		{
			get { if (dataPath == null) Directory.CreateDirectory(dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game")); return dataPath; }
			set { dataPath = value; Directory.CreateDirectory(value); }
		}
		public static bool quitRequested { get; private set; }
		internal static (string name, AsyncOperation op)? pendingLoad;

		public static void LoadLevel(string name) { pendingLoad = (name, new AsyncOperation()); }
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); pendingLoad = (name, op); return op; }

		/// <summary>At the end of the frame: drops the old scene's objects but the kept ones, then lets the host build the new scene.</summary>
		internal static void FinishLoad()
		{
			if (pendingLoad == null || !pendingLoad.Value.op.allowSceneActivation) return;
			var (name, op) = pendingLoad.Value;
			pendingLoad = null;
			Loop.UnloadScene();
			loadedLevelName = name;
			Time.levelLoadTime = Time.time;
			op.finished = true;
			if (Loop.SceneLoaded != null) Loop.SceneLoaded(name);
			Loop.SendToAll("OnLevelWasLoaded", loadedLevel);
		}

		public static void Quit() { quitRequested = true; Loop.SendToAll("OnApplicationQuit"); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	namespace SceneManagement
	{
		public static class SceneManager
		{
			public static void LoadScene(string name) { Application.LoadLevel(name); }
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen;
		public static bool showCursor = true;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void Reset() { SetResolution(1280, 720, false); }
	}

	public struct Touch { public Vector2 position, deltaPosition; }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Dictionary<string, float> axesNow = new Dictionary<string, float>(), axesBefore = new Dictionary<string, float>();
		public static string[] joystickNames = new string[0];
		public static Vector3 mousePosition;

		// --- the host's and tests' side ---
		/// <summary>Holds or releases a key (or mouse button, as KeyCode.Mouse0..6) from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		/// <summary>Sets an axis value (Horizontal, Vertical, a joystick axis) until set again.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetMouse(Vector3 position) { mousePosition = position; }
		public static void ReleaseAll() { held.Clear(); axes.Clear(); }
		internal static void NextFrame() { before.Clear(); before.UnionWith(now); now.Clear(); now.UnionWith(held); axesBefore = axesNow; axesNow = new Dictionary<string, float>(axes); }
		internal static void Reset() { held.Clear(); now.Clear(); before.Clear(); axes.Clear(); axesNow.Clear(); axesBefore.Clear(); mousePosition = Vector3.zero; joystickNames = new string[0]; }

		// --- the game's side ---
		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyName(name)); }
		static KeyCode KeyName(string name)
		{
			string n = name.Replace(" ", "");
			if (n.Length == 1 && char.IsDigit(n[0])) n = "Alpha" + n;
			return Enum.TryParse(n, true, out KeyCode k) ? k : KeyCode.None;
		}
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return now.Count > 0; } }
		public static bool anyKeyDown { get { return now.Any(k => !before.Contains(k)); } }
		public static float GetAxis(string axisName)
		{
			if (axes.TryGetValue(axisName, out float v)) return v;
			if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			return 0f;
		}
		/// <summary>An axis's value as set in the frame before this one (cInput reads pad axes bound as buttons).</summary>
		internal static float GetAxisBefore(string axisName) { return axesBefore.TryGetValue(axisName, out float v) ? v : 0f; }
		public static string[] GetJoystickNames() { return joystickNames; }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index", "no touch screen"); }
		/// <summary>The keys held this frame (cInput scans them while it binds a key).</summary>
		internal static IEnumerable<KeyCode> HeldKeys { get { return now; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel = "PC";
		public static bool supportsImageEffects = true;
	}

	public interface ILocalUser { void Authenticate(Action<bool> callback); bool authenticated { get; } string userName { get; } }

	/// <summary>Platform social services: none here, so authentication and reports fail.</summary>
	public static class Social
	{
		class NoUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { callback(false); }
			public bool authenticated { get { return false; } }
			public string userName { get { return ""; } }
		}
		/// <summary>No one signs in here; a test may put a signed-in user in its place.</summary>
		public static ILocalUser localUser { get; set; } = new NoUser();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
	}

	namespace SocialPlatforms.GameCenter
	{
		/// <summary>Game Center: not available here.</summary>
		public static class GameCenterPlatform
		{
			public static void ShowDefaultAchievementCompletionBanner(bool value) { }
			public static void ResetAllAchievements(Action<bool> callback) { if (callback != null) callback(false); }
		}
	}

	/// <summary>Handheld devices: not available here.</summary>
	public static class Handheld
	{
	}
}
