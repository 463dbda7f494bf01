using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class UITests : EngineTest
	{
		/// <summary>The first scene as the host starts it: Splash holds the UIController, Menu a MenuStarter.</summary>
		static void Boot()
		{
			Loop.SceneLoaded = scene =>
			{
				if (scene == "Splash") new GameObject("UI Controller").AddComponent<UIController>();
				if (scene == "Menu") new GameObject("MenuStarter").AddComponent<MenuStarter>();
			};
			Application.LoadLevel("Splash");
			Loop.Run(2);
		}

		static Texture SplashShown()
		{
			return ((UIIcon)GameUI.instance.GetWindow("SplashWindow").GetValue("SplashIcon")).graphic;
		}

		[Fact]
		public void SplashShowsItsImagesInTurn()
		{
			Boot();
			Splash splash = (Splash)GameUI.instance;
			Assert.Equal(GameState.Splash, UIController.current.state);
			Assert.True(splash.IsWindowOpen("SplashWindow"));
			Assert.Same(splash.studioSplash, SplashShown());
			Loop.Run(300);
			Assert.Same(splash.ssaSplash, SplashShown());
			// The third slot is empty and takes no time: the book follows.
			Loop.Run(300);
			Assert.Same(splash.bookSplash, SplashShown());
		}

		[Fact]
		public void EscapeSkipsEachImageAndTheLastLeadsToTheMainMenu()
		{
			Boot();
			Splash splash = (Splash)GameUI.instance;
			Press(KeyCode.Escape);
			Assert.Same(splash.ssaSplash, SplashShown());
			Press(KeyCode.Escape);
			Assert.Same(splash.bookSplash, SplashShown());
			Press(KeyCode.Escape);
			Assert.Equal("Splash", Application.loadedLevelName);
			// The screen fades out over two seconds before the Menu scene loads.
			Loop.Run(125);
			Assert.Equal("Menu", Application.loadedLevelName);
			Assert.Equal(GameState.MainMenu, UIController.current.state);
			Assert.IsType<MainMenu>(GameUI.instance);
			Assert.False(splash);
		}

		[Fact]
		public void AClickClosesTheSplash()
		{
			Boot();
			Press(KeyCode.Mouse0);
			Assert.Equal("Splash", Application.loadedLevelName);
			Loop.Run(125);
			Assert.Equal("Menu", Application.loadedLevelName);
		}

		[Fact]
		public void WindowsOpenAndCloseAndKeysMoveFocusAndFireButtons()
		{
			PlayerTests.Spawn();	// a level brings in its HUD, UI/Story
			GameUI ui = GameUI.instance;
			Assert.False(ui.IsWindowOpen("YesNoPrompt"));
			int confirmed = 0;
			UIPopupWindow prompt = PopupUtilities.OpenYesNoPrompt("$NoSuchKey", () => confirmed++);
			Loop.Step();
			Assert.True(ui.IsWindowOpen("YesNoPrompt"));
			Assert.Same(prompt, ui.activeWindow);
			// The first button starts selected.
			Assert.Equal("ConfirmButton", prompt.activeButton.ID);
			Assert.True(prompt.activeButton.InState(ButtonStates.Selected));
			Press(KeyCode.DownArrow);
			Assert.Equal("CancelButton", prompt.activeButton.ID);
			Assert.False(((UIButton)prompt.GetButton("ConfirmButton")).InState(ButtonStates.Selected));
			Press(KeyCode.UpArrow);
			Press(KeyCode.X);
			Assert.Equal(1, confirmed);
			Loop.Run(2);
			Assert.False(ui.IsWindowOpen("YesNoPrompt"));
			Assert.False(prompt.gameObject.activeSelf);
		}

		[Fact]
		public void AMouseHitFiresTheButtonUnderItAndHoverLightsIt()
		{
			PlayerTests.Spawn();
			Press(KeyCode.Escape);	// the pause window
			UIWindow window = (UIWindow)GameUI.instance.GetWindow("PauseWindow");
			Assert.True(GameUI.instance.IsWindowOpen("PauseWindow"));
			var heard = new List<string>();
			window.AddButtonListener("MainMenuButton", () => heard.Add("down"), HitPhase.down);
			window.AddButtonListener("MainMenuButton", () => heard.Add("up"), HitPhase.up);
			window.AddButtonListener("OptionsButton", () => heard.Add("options"), HitPhase.up);
			UIButton bottom = (UIButton)window.GetButton("MainMenuButton");

			Input.SetMouse(GameUI.display.WorldToScreenPoint(bottom.transform.position));
			Loop.Step();
			Assert.True(bottom.InMode(ButtonModes.Hover));
			Assert.False(((UIButton)window.GetButton("OptionsButton")).InMode(ButtonModes.Hover));

			// A press that is let go off the button does not fire it.
			Input.SetKey(KeyCode.Mouse0, true);
			Loop.Step();
			Input.SetMouse(GameUI.display.WorldToScreenPoint(window.GetButton("OptionsButton").gameObject.transform.position));
			Input.SetKey(KeyCode.Mouse0, false);
			Loop.Step();
			Assert.Equal(new[] { "down" }, heard);
			Loop.Step();
			Assert.False(bottom.InMode(ButtonModes.Hover));

			heard.Clear();
			Input.SetMouse(GameUI.display.WorldToScreenPoint(bottom.transform.position));
			Loop.Step();
			Press(KeyCode.Mouse0);
			Assert.Equal(new[] { "down", "up" }, heard);
		}

		[Fact]
		public void TextFieldsShowTheirTextAndWrapLongLines()
		{
			PlayerTests.Spawn();
			UIPopupWindow prompt = PopupUtilities.OpenYesNoPrompt("Press start", null);
			UITextField label = prompt.text;
			Assert.Equal("<color=#ffffff>Press start</color>", label.GetValue());
			prompt.RegisterString("one two three four five six");
			Assert.Equal("<color=#ffffff>one two three four \nfive six </color>", label.GetValue());
			// A key with no text in the language table shows as it is.
			prompt.RegisterString("$NoSuchKey");
			Assert.Equal("<color=#ffffff>$NoSuchKey</color>", label.GetValue());
			// The same label made for a small screen: glyphs a fifth larger, so lines a fifth shorter.
			Screen.SetResolution(1024, 600, false);
			label.rescaleForSmallDevices = true;
			UITextField small = Object.Instantiate(label);
			small.SetValue("press start to go");
			Assert.Equal("<color=#ffffff>press start to \ngo </color>", small.GetValue());
			label.SetValue("");
			Assert.False(label.gameObject.activeSelf);
		}

		[Fact]
		public void MetersAndScrollbarsFollowTheirValues()
		{
			GameObject meterObject = new GameObject("Meter");
			UIMeter meter = meterObject.AddComponent<UIMeter>();
			meter.Width = 4f;
			Loop.Run(130);
			meter.SetValue(0.25f);
			Loop.Run(2);
			Vector2 midway = meter.renderer.material.GetTextureOffset("_Overlay");
			Assert.InRange(midway.x, 0.76f, 0.99f);
			Loop.Run(20);
			Assert.Equal(0.75f, meter.renderer.material.GetTextureOffset("_Overlay").x, 3);
			// A sliced meter keeps its slices when resized, and its fill animation frees each mesh it replaces.
			meter.NineSlice = true;
			meter.Width = 3f;
			Mesh sliced = meter.GetComponent<MeshFilter>().sharedMesh;
			Assert.Equal(16, sliced.vertices.Length);
			meter.SetValue(0.5f);
			Loop.Run(20);
			Assert.False(sliced);
			Assert.Equal(16, meter.GetComponent<MeshFilter>().sharedMesh.vertices.Length);

			PlayerTests.Spawn();	// the level's HUD holds the in-game options' sliders
			GameUI.instance.OpenWindow("InGameOptions");
			UIScrollbar scrollbar = (UIScrollbar)((UIWindow)GameUI.instance.GetWindow("InGameOptions")).GetValue("MusicVolumeScroller");
			Vector3 start = scrollbar.start.position, end = scrollbar.end.position;
			scrollbar.SetValue(0f);
			Assert.Equal(start, scrollbar.nub.transform.position);
			scrollbar.SetValue(0.25f);
			Assert.Equal(Vector3.Lerp(start, end, 0.25f), scrollbar.nub.transform.position);
			scrollbar.SetValue("2");
			Assert.Equal(1f, scrollbar.GetValue());
			Assert.Equal(end, scrollbar.nub.transform.position);
		}

		[Fact]
		public void FadeScreenRunsFromTheColourToItsOppositeAlphaThenCallsBackOnce()
		{
			int done = 0;
			Color clearWhite = Color.white;
			clearWhite.a = 0f;
			ScreenFader.FadeScreen(clearWhite, 1f, () => done++);
			ScreenFader fader = Object.FindObjectOfType<ScreenFader>();
			// It runs on unscaled time, so a paused game still fades.
			Time.timeScale = 0f;
			Loop.Run(30);
			Assert.InRange(fader.color.a, 0.4f, 0.6f);
			Assert.Equal(0, done);
			Loop.Run(40);
			Assert.Equal(Color.white, fader.color);
			Assert.Equal(1, done);
			Loop.Run(10);
			Assert.Equal(1, done);
		}

		[Fact]
		public void FitToRectShrinksTheTextUntilItsLinesFit()
		{
			FontMap map = ScriptableObject.CreateInstance<FontMap>();
			map.defaultWidth = 1f;
			float size;
			string fitted = map.FitToRect("aaaa bbbb cccc", 5f, 3f, 1f, out size, true);
			// At size 1 the words go on three lines of four, which fit the 5 by 3 box.
			Assert.Equal("aaaa\nbbbb\ncccc", fitted);
			Assert.Equal(1f, size);
			fitted = map.FitToRect("aaaa bbbb cccc", 5f, 2f, 1f, out size, true);
			Assert.True(size < 1f);
			Assert.True(fitted.Split('\n').Length * size <= 2f);
			Assert.True(map.MeasureLine(fitted.Split('\n')[0]) * size <= 5f);
		}

		[Fact]
		public void ASlicedPlaneKeepsItsStripsWhenStretched()
		{
			// As the dialog bubble sets it: size and strips written, then the texture cut through border.
			UIGraphic graphic = new GameObject("Bubble").AddComponent<UIGraphic>();
			graphic._anchorPoint = TextAnchor.MiddleCenter;
			graphic._width = 8f;
			graphic._height = 2f;
			graphic._inside = new Vector4(0.25f, 0f, 0.25f, 0f);
			graphic.border = new Vector4(0.5f, 0f, 0.5f, 0f);
			Mesh mesh = graphic.GetComponent<MeshFilter>().mesh;
			Assert.Equal(16, mesh.vertices.Length);
			Assert.Equal(54, mesh.triangles.Length);
			// Top row: the left and right strips are a quarter of the 8 wide plane each.
			Assert.Equal(new[] { -4f, -2f, 2f, 4f }, new[] { mesh.vertices[0].x, mesh.vertices[1].x, mesh.vertices[2].x, mesh.vertices[3].x });
			Assert.Equal(new[] { 0f, 0.5f, 0.5f, 1f }, new[] { mesh.uv[0].x, mesh.uv[1].x, mesh.uv[2].x, mesh.uv[3].x });
			// A nine-sliced graphic stays sliced when its width changes: the strips stay a quarter of it each.
			graphic.nineSlice = true;
			graphic.width = 10f;
			mesh = graphic.GetComponent<MeshFilter>().mesh;
			Assert.Equal(16, mesh.vertices.Length);
			Assert.Equal(new[] { -5f, -2.5f, 2.5f, 5f }, new[] { mesh.vertices[0].x, mesh.vertices[1].x, mesh.vertices[2].x, mesh.vertices[3].x });
		}
	}
}
