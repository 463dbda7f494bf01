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

		static GameObject Child(GameObject parent, string name, Vector3 localPosition)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = localPosition;
			return go;
		}

		static UIButton Button(GameObject window, string id, float y)
		{
			UIButton button = Child(window, id, new Vector3(0f, y, 0f)).AddComponent<UIButton>();
			button._elementID = id;
			button.width = 2f;
			button.height = 1f;
			return button;
		}

		/// <summary>A HUD holding one window with two buttons, one above the other, and a text field.</summary>
		static UIWindow Hud()
		{
			GameObject root = new GameObject("HUD");
			root.SetActive(false);
			GameObject windowObject = Child(root, "TestWindow", Vector3.zero);
			UIWindow window = windowObject.AddComponent<UIWindow>();
			window._elementID = "TestWindow";
			window.screenPosition = new Vector2(0.5f, 0.5f);
			Button(windowObject, "TopButton", 1f);
			Button(windowObject, "BottomButton", -1f);
			UITextField text = Child(windowObject, "Label", Vector3.zero).AddComponent<UITextField>();
			text._elementID = "Label";
			text.maxCharactersPerLine = 12;
			text.GetComponent<TextMesh>().richText = false;
			root.AddComponent<GameUI>();
			root.SetActive(true);
			Loop.Run(2);
			return window;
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
			MomoInput.Init();
			UIWindow window = Hud();
			GameUI ui = GameUI.instance;
			Assert.False(ui.IsWindowOpen("TestWindow"));
			ui.OpenWindow("TestWindow");
			Loop.Step();
			Assert.True(ui.IsWindowOpen("TestWindow"));
			Assert.Equal(new[] { "TestWindow" }, ui.GetOpenWindows().ConvertAll(w => w.ID).ToArray());

			ui.activeWindow = window;
			// The top button starts selected.
			Assert.Equal("TopButton", window.activeButton.ID);
			Assert.True(window.activeButton.InState(ButtonStates.Selected));
			int pressed = 0;
			window.AddButtonListener("BottomButton", () => pressed++);
			Press(KeyCode.DownArrow);
			Assert.Equal("BottomButton", window.activeButton.ID);
			Assert.False(((UIButton)window.GetButton("TopButton")).InState(ButtonStates.Selected));
			Press(KeyCode.X);
			Assert.Equal(1, pressed);

			ui.HideWindow("TestWindow");
			Assert.False(ui.IsWindowOpen("TestWindow"));
			Assert.False(window.gameObject.activeSelf);
		}

		[Fact]
		public void AMouseHitFiresTheButtonUnderItAndHoverLightsIt()
		{
			UIWindow window = Hud();
			GameUI ui = GameUI.instance;
			ui.OpenWindow("TestWindow");
			Loop.Step();
			var heard = new List<string>();
			window.AddButtonListener("BottomButton", () => heard.Add("down"), HitPhase.down);
			window.AddButtonListener("BottomButton", () => heard.Add("up"), HitPhase.up);
			window.AddButtonListener("TopButton", () => heard.Add("top"), HitPhase.up);
			UIButton bottom = (UIButton)window.GetButton("BottomButton");

			Input.SetMouse(GameUI.display.WorldToScreenPoint(bottom.transform.position));
			Loop.Step();
			Assert.True(bottom.InMode(ButtonModes.Hover));
			Assert.False(((UIButton)window.GetButton("TopButton")).InMode(ButtonModes.Hover));
			Press(KeyCode.Mouse0);
			Assert.Equal(new[] { "down", "up" }, heard);

			// A press that is let go off the button does not fire it.
			heard.Clear();
			Input.SetKey(KeyCode.Mouse0, true);
			Loop.Step();
			Input.SetMouse(GameUI.display.WorldToScreenPoint(window.GetButton("TopButton").gameObject.transform.position));
			Input.SetKey(KeyCode.Mouse0, false);
			Loop.Step();
			Assert.Equal(new[] { "down" }, heard);
			Loop.Step();
			Assert.False(bottom.InMode(ButtonModes.Hover));
		}

		[Fact]
		public void TextFieldsShowTheirTextAndWrapLongLines()
		{
			UIWindow window = Hud();
			window.SetValue("Label", "Press start");
			Assert.Equal("Press start", window.GetValue("Label").GetValue());
			window.SetValue("Label", "one two three four");
			Assert.Equal("one two \nthree four ", window.GetValue("Label").GetValue());
			// A key with no text in the language table shows as it is.
			UITextField label = (UITextField)window.GetValue("Label");
			label.localizationKey = "$NoSuchKey";
			label.Refresh();
			Assert.Equal("$NoSuchKey", label.GetValue());
			window.SetValue("Label", "");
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

			GameObject bar = new GameObject("Scrollbar");
			bar.SetActive(false);
			Transform start = Child(bar, "Start", new Vector3(-2f, 0f, 0f)).transform;
			Transform end = Child(bar, "End", new Vector3(2f, 0f, 0f)).transform;
			UIButton nub = Child(bar, "Nub", Vector3.zero).AddComponent<UIButton>();
			UIScrollbar scrollbar = bar.AddComponent<UIScrollbar>();
			scrollbar.start = start;
			scrollbar.end = end;
			bar.SetActive(true);
			Assert.Equal(start.position, nub.transform.position);
			scrollbar.SetValue(0.25f);
			Assert.Equal(new Vector3(-1f, 0f, 0f), nub.transform.position);
			scrollbar.SetValue("2");
			Assert.Equal(1f, scrollbar.GetValue());
			Assert.Equal(end.position, nub.transform.position);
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
			// As the dialog bubble sets it: size and strips written, then the texture cut through uvs.
			UIGraphic graphic = new GameObject("Bubble").AddComponent<UIGraphic>();
			graphic._anchorPoint = TextAnchor.MiddleCenter;
			graphic._width = 8f;
			graphic._height = 2f;
			graphic._inside = new Vector4(0.25f, 0f, 0.25f, 0f);
			graphic.uvs = new Vector4(0.5f, 0f, 0.5f, 0f);
			Mesh mesh = graphic.GetComponent<MeshFilter>().mesh;
			Assert.Equal(16, mesh.vertices.Length);
			Assert.Equal(54, mesh.triangles.Length);
			// Top row: the left and right strips are a quarter of the 8 wide plane each.
			Assert.Equal(new[] { -4f, -2f, 2f, 4f }, new[] { mesh.vertices[0].x, mesh.vertices[1].x, mesh.vertices[2].x, mesh.vertices[3].x });
			Assert.Equal(new[] { 0f, 0.5f, 0.5f, 1f }, new[] { mesh.uv[0].x, mesh.uv[1].x, mesh.uv[2].x, mesh.uv[3].x });
		}
	}
}
