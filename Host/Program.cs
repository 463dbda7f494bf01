// The start: plays the engine's part and no more. It loads the first scene (Splash, which holds the
// UIController), gives each scene that the game loads its entry object, runs frames, presses the keys
// read from standard input (one a line: a KeyCode name such as Return or DownArrow, held for one frame
// or for the N frames after it, "wait N" for N frames, "click X Y" for a mouse click at screen pixel
// X,Y) and prints what a player would see.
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
				Press(key, words.Length > 1 ? int.Parse(words[1]) : 1);
			else
			{
				Console.WriteLine("unknown key: " + words[0]);
				continue;
			}
			Show(line.Trim());
		}
	}

	/// <summary>Holds the key for the given frames, then lets it go for one.</summary>
	static void Press(KeyCode key, int frames = 1)
	{
		Input.SetKey(key, true);
		Loop.Run(frames);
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
			case "MomoCatcher":
				// its camera (the HUD's Start reads Camera.main), the catcher's controller (the token counter
				// finds it by name), and the UI state, which loads the catcher's HUD
				GameObject view = new GameObject("Main Camera") { tag = "MainCamera" };
				view.AddComponent<Camera>();
				new GameObject("_CatcherController").AddComponent<CatcherController>();
				UIController.current.SetState(GameState.MomoCatcher);
				break;
			case "Credits":
				// its camera, the staff roll (a text mesh that the credits fill) with the animator that roars at
				// its end, and the stage-clear curtain that falls before the game goes on
				GameObject creditsView = new GameObject("Main Camera") { tag = "MainCamera" };
				creditsView.AddComponent<Camera>();
				GameObject roll = new GameObject("StaffRoll");
				roll.AddComponent<TextMesh>();
				roll.AddComponent<MeshRenderer>();
				roll.AddComponent<Credits>().staffRollEnd = new GameObject("StaffRollEnd").AddComponent<Animator>();
				new GameObject("Stage_Clear_curtain").AddComponent<CinematicMover>();
				break;
			default:
				// a level: its LevelInfo with its bounds first (the camera reads them in its Awake; the info brings
				// in the HUD), one floor across the bounds (a pit past either edge, the death height below it),
				// its camera, and the players' spawner
				GameObject level = new GameObject("LevelInfo");
				level.SetActive(false);
				WorldBoundaries bounds = level.AddComponent<WorldBoundaries>();
				bounds.leftBounds = -4f; bounds.rightBounds = 36f; bounds.deathHeight = -6f;
				level.GetComponent<PolygonCollider2D>().isTrigger = true;	// the level's area, which nothing stands on
				level.AddComponent<LevelInfo>().levelBounds = bounds;
				level.SetActive(true);
				GameObject floor = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
				floor.transform.position = new Vector3(16f, -0.5f, 0f);
				floor.AddComponent<BoxCollider2D>().size = new Vector2(40f, 1f);
				GameObject cam = new GameObject("Game Camera") { tag = "MainCamera" };
				cam.AddComponent<Camera>();
				cam.AddComponent<GameCamera>();
				cam.AddComponent<GrayscaleEffect>();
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
		if (!PlayerSpawner.PlayerExists) return;
		foreach (PlayerController p in new[] { PlayerSpawner.Momoko, PlayerSpawner.MomoMom })
			if (p != null)
				Console.WriteLine("  player " + p.playerID + ": x " + p.transform.position.x.ToString("0.00") + " y " + p.transform.position.y.ToString("0.00")
					+ ", health " + p.baseStats.health + "/" + p.baseStats.maxHealth + ", " + p._playerState
					+ (p.baseStats.attack.isAttacking ? ", attacking" : ""));
	}
}
