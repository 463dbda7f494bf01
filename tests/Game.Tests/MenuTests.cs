using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : EngineTest
	{
		static void Press(KeyCode key)
		{
			Input.SetKey(key, true);
			Loop.Step();
			Input.SetKey(key, false);
			Loop.Step();
		}

		/// <summary>The Menu scene as the host starts it (the UIController comes from the Splash scene before it).</summary>
		static MainMenu Boot()
		{
			SaveTests.Restart();
			Loop.SceneLoaded = scene =>
			{
				if (scene == "Menu") new GameObject("MenuStarter").AddComponent<MenuStarter>();
			};
			new GameObject("UI Controller").AddComponent<UIController>();
			Application.LoadLevel("Menu");
			Loop.Run(2);
			return (MainMenu)GameUI.instance;
		}

		/// <summary>Past the splash: a key once Momo's entrance is done, then the background and the camera pan.</summary>
		static MainMenu BootToMainMenu()
		{
			MainMenu menu = Boot();
			Loop.Run(100);
			Press(KeyCode.Return);
			Loop.Run(600);
			return menu;
		}

		static string Selected(MainMenu menu)
		{
			UIWindow window = menu.activeWindow as UIWindow;
			return window.ID + "/" + window.activeButton.ID;
		}

		[Fact]
		public void SplashWaitsForMomoThenAKeyLeadsToTheMainMenuWhereArrowsMove()
		{
			MainMenu menu = Boot();
			Assert.Same(menu.splashWindow, menu.activeWindow);
			// Before Momo's entrance is done a key is dropped.
			Press(KeyCode.Return);
			Assert.Equal(0, menu.menuState);
			Loop.Run(100);
			Press(KeyCode.Return);
			Assert.Equal(1, menu.menuState);
			Loop.Run(600);
			Assert.Equal(2, menu.menuState);
			Assert.Equal("MenuWindow/OnePlayerButton", Selected(menu));
			Press(KeyCode.DownArrow);
			Assert.Equal("MenuWindow/OptionsButton", Selected(menu));
			Press(KeyCode.UpArrow);
			Assert.Equal("MenuWindow/OnePlayerButton", Selected(menu));
		}

		[Fact]
		public void SubWindowsOpenFromTheirEntriesAndBackReturnsToTheMainMenu()
		{
			MainMenu menu = BootToMainMenu();
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Assert.Equal("OptionsWindow/InputOptions", Selected(menu));
			Assert.False(menu.IsWindowOpen("MenuWindow"));
			Press(KeyCode.Escape);
			Assert.Equal("MenuWindow/OnePlayerButton", Selected(menu));
			Assert.False(menu.IsWindowOpen("OptionsWindow"));

			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.LeftArrow);
			Press(KeyCode.Return);
			Assert.Equal("ExtrasWindow/ComicButton", Selected(menu));
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			// The staff roll opens the credits in the extras' place.
			Assert.Same(menu.creditsWindow, menu.activeWindow);
			Assert.False(menu.IsWindowOpen("ExtrasWindow"));
		}

		[Fact]
		public void OnePlayerStartsANewGameWithTheIntroComic()
		{
			MainMenu menu = BootToMainMenu();
			Press(KeyCode.Return);
			Assert.Null(menu.activeWindow);
			// The screen fades for a second, then the comic loads one second later.
			Loop.Run(130);
			Assert.Equal("IntroComic", Application.loadedLevelName);
			Assert.Equal(GameState.Loader, UIController.current.state);
			Assert.False(GameInfo.isCoop);
		}

		[Fact]
		public void WithLevelSelectUnlockedTwoPlayersChooseALevelAndTheLoaderLoadsIt()
		{
			SaveTests.Restart();
			SaveManager.Save("LevelSelectUnlocked", true);
			SaveManager.WriteToDisk();
			MainMenu menu = BootToMainMenu();
			Press(KeyCode.UpArrow);
			Press(KeyCode.Return);
			Assert.Equal("LevelSelectWindow/L1Button", Selected(menu));
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Loop.Step();
			Assert.Equal("Loader", Application.loadedLevelName);
			Assert.Equal("3-1", GameInfo.GetNextLevel());
			Assert.True(GameInfo.isCoop);
		}

		[Fact]
		public void EscapeOnTheMainMenuAsksAndYesQuits()
		{
			MainMenu menu = BootToMainMenu();
			Press(KeyCode.Escape);
			Assert.Equal("YesNoPrompt/ConfirmButton", Selected(menu));
			// No keeps the game running and gives the menu back.
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Assert.Equal("MenuWindow/OnePlayerButton", Selected(menu));
			Assert.False(Application.quitRequested);

			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.RightArrow);
			Press(KeyCode.Return);
			Press(KeyCode.Return);
			Loop.Run(130);
			Assert.True(Application.quitRequested);
		}
	}
}
