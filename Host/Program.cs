// The start: plays the engine's part and no more. It loads the first scene (Splash, which holds the
// UIController), gives each scene that the game loads its entry object, runs frames, presses the keys
// read from standard input (one a line: a KeyCode name such as Return or DownArrow, "wait N" for N
// frames, "click X Y" for a mouse click at screen pixel X,Y) and prints what a player would see.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Debug.Logged += (kind, text) => Console.WriteLine("  " + kind.ToLower() + ": " + text);
		Loop.SceneLoaded = StartScene;

		Application.LoadLevel("Splash");
		Loop.Step();
		Show("start");

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			KeyCode key;
			if (words[0] == "wait")
				Loop.Run(words.Length > 1 ? int.Parse(words[1]) : 1);
			else if (words[0] == "click" && words.Length == 3)
			{
				Input.SetMouse(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f));
				Press(KeyCode.Mouse0);
			}
			else if (Enum.TryParse(words[0], true, out key))
				Press(key);
			else
			{
				Console.WriteLine("unknown key: " + words[0]);
				continue;
			}
			Show(line.Trim());
		}
	}

	/// <summary>Holds the key for one frame, then lets it go for one.</summary>
	static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Loop.Step();
		Input.SetKey(key, false);
		Loop.Step();
	}

	/// <summary>Creates the object each scene starts with.</summary>
	static void StartScene(string scene)
	{
		switch (scene)
		{
			case "Splash":
				new GameObject("UI Controller").AddComponent<UIController>();
				break;
			case "Menu":
				new GameObject("MenuStarter").AddComponent<MenuStarter>();
				break;
			case "Loader":
				GameObject loader = new GameObject("Loader") { tag = "MainCamera" };
				loader.AddComponent<Camera>();
				loader.AddComponent<ComicSpawner>();
				loader.AddComponent<Loader>();
				break;
			case "IntroComic":
				GameObject comic = new GameObject("Comic") { tag = "MainCamera" };
				comic.AddComponent<Camera>();
				comic.AddComponent<DefaultComic>();
				break;
			default:
				// a level: its camera, its bounds and info (which bring in the HUD), and the players' spawner
				GameObject cam = new GameObject("Game Camera") { tag = "MainCamera" };
				cam.AddComponent<Camera>();
				cam.AddComponent<GameCamera>();
				cam.AddComponent<GrayscaleEffect>();
				GameObject level = new GameObject("LevelInfo");
				level.SetActive(false);
				level.AddComponent<LevelInfo>().levelBounds = level.AddComponent<WorldBoundaries>();
				level.GetComponent<PolygonCollider2D>().isTrigger = true;	// the level's area, which nothing stands on
				level.SetActive(true);
				new GameObject("Players").AddComponent<PlayerSpawner>();
				break;
		}
	}

	static void Show(string after)
	{
		string state = UIController.Built ? UIController.current.state.ToString() : "-";
		var open = new List<string>();
		string selected = "-";
		if (GameUI.instance != null)
		{
			foreach (IWindow w in GameUI.instance.GetOpenWindows()) open.Add(w.ID);
			UIWindow active = GameUI.instance.activeWindow as UIWindow;
			if (active != null && active.activeButton != null) selected = active.activeButton.ID;
		}
		Console.WriteLine("[" + after + "] frame " + Time.frameCount + ", scene " + Application.loadedLevelName + ", UI " + state
			+ ", windows: " + (open.Count > 0 ? string.Join(" ", open) : "-") + ", selected: " + selected);
	}
}
