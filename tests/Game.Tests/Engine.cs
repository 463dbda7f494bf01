using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>Each test starts from a fresh engine whose saves and preferences go to a folder of its own.</summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected EngineTest()
		{
			Loop.Reset();
			Loop.SceneLoaded = null;	// an earlier test's stand-in for the host would start its scenes' objects
			Debug.Errors.Clear();
			Application.persistentDataPath = dataDir;
			MomoInput._suspended = false;	// game statics that an earlier test may have left set
			GameInfo.levelSelectUnlocked = false;
			GameInfo.hardEnemies = false;
			PauseManager.ClearHandlers();	// handlers of the objects Loop.Reset dropped (a HUD's would reset the menu flag)
			PauseManager.UnpauseAll();
		}

		/// <summary>Holds the key for the given frames, then lets it go for one.</summary>
		protected internal static void Press(KeyCode key, int frames = 1)
		{
			Input.SetKey(key, true);
			Loop.Run(frames);
			Input.SetKey(key, false);
			Loop.Step();
		}

		/// <summary>A new object under the parent, at the given local position.</summary>
		protected static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = localPosition;
			return go;
		}

		public virtual void Dispose()
		{
			Loop.Reset();
			if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
		}
	}
}
