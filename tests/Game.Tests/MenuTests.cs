/*
 * Drives the Menu scene end to end with simulated keys, mouse and frames. Boot hooks scene loading
 * so that a MenuStarter appears when Menu loads, creates the UIController, and loads the scene;
 * the helpers step from the splash through the camera pan to a given window. Tests read the focus
 * as "window/button" IDs and check what the menu changed in cInput, SaveManager, GameInfo, Screen
 * and Localizer. Dispose resets the bindings, language and save, and SaveTests.Restart rereads the
 * save so a test can check values the way the next start would see them.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : EngineTest
	{
		/// <summary>Bindings, the save and the language are static: the next test starts from the defaults.</summary>
		public override void Dispose()
		{
			cInput.Clear();
			Localizer.currentLanguage = SystemLanguage.English;
			SaveTests.Restart();
			base.Dispose();
		}

		/// <summary>The Menu scene as the host starts it (the UIController comes from the Splash scene before it).</summary>
		static MainMenu Boot()
		{
			SaveTests.Restart();
			// The hook is set before LoadLevel so the starter is created as soon as Menu finishes
			// loading.
			Loop.SceneLoaded = scene =>
			{
				if (scene == "Menu") new GameObject("MenuStarter").AddComponent<MenuStarter>();
			};
			new GameObject("UI Controller").AddComponent<UIController>();
			Application.LoadLevel("Menu");
			Loop.Run(2);
			// After two frames the UI instance must already be the MainMenu, or the cast fails.
			return (MainMenu)GameUI.instance;
		}

		/// <summary>Past the splash: a key once Momo's entrance is done, then the background and the camera pan.</summary>
		static MainMenu BootToMainMenu()
		{
			MainMenu menu = Boot();
			// The 100 frames cover Momo's entrance, so the Return is accepted; the 600 after it
			// cover the pan, which moves menuState from 1 to 2.
			Loop.Run(100);
			Press(KeyCode.Return);
			Loop.Run(600);
			return menu;
		}

		static string Selected(MainMenu menu)
		{
			// Active windows that are not UIWindows, such as the credits or a null during a fade,
			// make this throw rather than return a name.
			UIWindow window = menu.activeWindow as UIWindow;
			return window.ID + "/" + window.activeButton.ID;
		}

		static string Label(MainMenu menu, string id)
		{
			return (string)((UIWindow)menu.activeWindow).GetValue(id).GetValue();
		}

		[Fact]
		public void SplashWaitsForMomoThenAKeyLeadsToTheMainMenuWhereArrowsMove()
		{
			MainMenu menu = Boot();
			Assert.Same(menu.splashWindow, menu.activeWindow);
			// Before Momo's entrance is done a key is dropped.
			Press(KeyCode.Return);
			// The key was dropped, so the splash is still in state 0.
			Assert.Equal(0, menu.menuState);
			Loop.Run(100);
			Press(KeyCode.Return);
			Assert.Equal(1, menu.menuState);
			Loop.Run(600);
			Assert.Equal(2, menu.menuState);
			Assert.Equal("MenuWindow/OnePlayerButton", Selected(menu));
			// Down from One Player lands on Options, and Up goes back.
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

			// Three downs reach the bottom row (CreditsButton); the left arrow then moves to the
			// entry that opens Extras.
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
			// No window is active while the screen fades out.
			Assert.Null(menu.activeWindow);
			// The screen fades for a second, then the comic loads one second later.
			Loop.Run(130);
			Assert.Equal("IntroComic", Application.loadedLevelName);
			Assert.Equal(GameState.Loader, UIController.current.state);
			Assert.False(GameInfo.isCoop);
		}

		static MainMenu BootWithLevelSelect()
		{
			SaveTests.Restart();
			// The unlock is written to disk before booting so the menu reads it as it starts.
			SaveManager.Save("LevelSelectUnlocked", true);
			SaveManager.WriteToDisk();
			return BootToMainMenu();
		}

		[Fact]
		public void WithLevelSelectUnlockedTwoPlayersChooseALevelAndTheLoaderLoadsIt()
		{
			MainMenu menu = BootWithLevelSelect();
			Press(KeyCode.UpArrow);
			Press(KeyCode.Return);
			Assert.Equal("LevelSelectWindow/L1Button", Selected(menu));
			// Two downs from L1 select the third level, which the loader then reports as "3-1";
			// the extra frame lets the Loader scene load.
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Loop.Step();
			Assert.Equal("Loader", Application.loadedLevelName);
			Assert.Equal("3-1", GameInfo.GetNextLevel());
			Assert.True(GameInfo.isCoop);
		}

		[Fact]
		public void EscapeInTheLevelSelectGoesBackToTheMainMenu()
		{
			MainMenu menu = BootWithLevelSelect();
			Press(KeyCode.Return);
			Assert.Equal("LevelSelectWindow/L1Button", Selected(menu));
			// Not on to the quit prompt.
			Press(KeyCode.Escape);
			// Two frames let the level select close and the main menu take focus.
			Loop.Run(2);
			Assert.Equal("MenuWindow/OnePlayerButton", Selected(menu));
		}

		[Fact]
		public void AClickOnAMainMenuEntryPressesIt()
		{
			MainMenu menu = BootToMainMenu();
			// Options lies one unit (72 pixels) above the middle of the 1280x720 screen.
			Input.SetMouse(new Vector3(640f, 432f, 0f));
			Press(KeyCode.Mouse0);
			Assert.Equal("OptionsWindow/InputOptions", Selected(menu));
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

			// Right from CreditsButton reaches the quit entry; the first Return opens the prompt
			// and the second confirms it.
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.RightArrow);
			Press(KeyCode.Return);
			Press(KeyCode.Return);
			Loop.Run(130);
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void TheDeleteDataEntryWipesTheSaveAndRestartsAtTheSplash()
		{
			SaveTests.Restart();
			SaveManager.Save("LevelSelectUnlocked", true);
			// Nine tokens are saved so that the wipe's effect on the count shows: afterwards the
			// test expects 4.
			SaveManager.Save("Tokens", 9);
			SaveManager.WriteToDisk();
			MainMenu menu = BootToMainMenu();
			Assert.True(GameInfo.levelSelectUnlocked);
			for (int i = 0; i < 3; i++) Press(KeyCode.DownArrow);
			Assert.Equal("MenuWindow/CreditsButton", Selected(menu));
			Press(KeyCode.Return);
			Assert.Equal("YesNoPrompt/ConfirmButton", Selected(menu));
			Press(KeyCode.Return);
			Assert.False(GameInfo.levelSelectUnlocked);
			// The wipe also resets the bindings, so Jump1's keyboard key is X again.
			Assert.Equal(4, GameInfo.tokenCount);
			Assert.Equal("X", cInput.GetText("Jump1", 2));
			// The explosion and fades take five seconds, then the game starts over.
			Loop.Run(310);
			Assert.Equal("Splash", Application.loadedLevelName);
			// Rereading the save shows that the wipe reached the disk and did not only change
			// GameInfo.
			SaveTests.Restart();
			Assert.False((bool)SaveManager.Load("LevelSelectUnlocked"));
		}

		[Fact]
		public void TwoPlayersClaimADeviceEachThenReadyStartsTheGame()
		{
			MainMenu menu = BootToMainMenu();
			// The pad is named before the window opens so that its button can claim player two's
			// slot.
			Input.joystickNames = new[] { "Controller (XBOX 360 For Windows)" };
			Press(KeyCode.UpArrow);
			Press(KeyCode.Return);
			InputAssignWindow window = (InputAssignWindow)menu.inputAssignWindow;
			Assert.True(window.isOpen);
			// The key that claims a device does not press Ready.
			Press(KeyCode.Return);
			// The first key claims slot 0 for the keyboard, and one device can claim only one
			// slot.
			Assert.Equal(ControllerType.Keyboard, MomoInput.playerControls[0].controllerType);
			// The keyboard is taken: another key does not make player two.
			Press(KeyCode.M);
			Assert.False(window.animators[1].GetBool("Ready"));
			Press(KeyCode.Joystick1Button0);
			Assert.True(window.animators[1].GetBool("Ready"));
			Assert.Equal(ControllerType.Xbox360, MomoInput.playerControls[1].controllerType);
			// One more frame moves the focus to Ready once both slots are filled.
			Loop.Step();
			Assert.Equal("InputAssignmentWindow/ReadyButton", Selected(menu));
			Press(KeyCode.Return);
			Loop.Run(130);
			Assert.Equal("IntroComic", Application.loadedLevelName);
			Assert.True(GameInfo.isCoop);
		}

		[Fact]
		public void EscapeBeforePlayerOneClaimsGoesBackToTheMainMenuAndLeavesBothSlotsFree()
		{
			MainMenu menu = BootToMainMenu();
			Press(KeyCode.UpArrow);
			Press(KeyCode.Return);
			InputAssignWindow window = (InputAssignWindow)menu.inputAssignWindow;
			Press(KeyCode.Escape);
			Assert.Equal("MenuWindow/OnePlayerButton", Selected(menu));
			Assert.False(window.isOpen);
			// Opened again, each slot still asks for a claim.
			Press(KeyCode.UpArrow);
			Press(KeyCode.Return);
			// Both labels prompt again, so leaving the window before a claim keeps no device in
			// either slot.
			Assert.Contains("PRESS CONFIRM", (string)window.GetValue("Player1Text").GetValue());
			Assert.Contains("PRESS CONFIRM", (string)window.GetValue("Player2Text").GetValue());
		}

		/// <summary>Main menu, Options, then the entry below Input: sound and video.</summary>
		static MainMenu OpenSoundAndVideo()
		{
			MainMenu menu = BootToMainMenu();
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			return menu;
		}

		[Fact]
		public void VolumesMoveWithTheArrowsAndAreReadBackAtTheNextStart()
		{
			// The volumes start at 0.5 so that the frame counts below map to exact values.
			MusicPlayer.volume = 0.5f;
			SoundPlayer.volume = 0.5f;
			MainMenu menu = OpenSoundAndVideo();
			Assert.Equal("OptionsSoundandVideo/MusicSliderButton", Selected(menu));
			// Held arrows move a volume 0.005 a frame.
			Press(KeyCode.RightArrow, 20);
			Assert.Equal(0.6f, MusicPlayer.volume, 3);
			Press(KeyCode.UpArrow);
			// The sound slider lies above the music slider.
			Assert.Equal("OptionsSoundandVideo/SoundSliderButton", Selected(menu));
			Press(KeyCode.LeftArrow, 40);
			Assert.Equal(0.3f, SoundPlayer.volume, 3);
			Press(KeyCode.Escape);
			Assert.Equal("OptionsWindow", ((UIWindow)menu.activeWindow).ID);

			// The players read these saved values when they are first used at the next start.
			SaveTests.Restart();
			Assert.Equal(0.6f, (float)SaveManager.Load("MusicVolume"), 3);
			Assert.Equal(0.3f, (float)SaveManager.Load("SoundVolume"), 3);
		}

		[Fact]
		public void TheMusicVolumeNubDragsAlongItsTrack()
		{
			MusicPlayer.volume = 0.5f;
			MainMenu menu = OpenSoundAndVideo();
			UIScrollbar bar = (UIScrollbar)((UIWindow)menu.activeWindow).GetValue("MusicVolumeScroller");
			// World positions are turned into screen pixels, the space Input.SetMouse takes.
			Input.SetMouse(GameUI.display.WorldToScreenPoint(bar.nub.transform.position));
			Input.SetKey(KeyCode.Mouse0, true);
			// The button is held for two frames over the nub so it is grabbed before the mouse
			// moves to the track's end.
			Loop.Run(2);
			Input.SetMouse(GameUI.display.WorldToScreenPoint(bar.end.position));
			Loop.Run(2);
			Input.SetKey(KeyCode.Mouse0, false);
			Loop.Step();
			// The track's end means full volume, and the nub stops exactly there.
			Assert.Equal(1f, MusicPlayer.volume, 3);
			Assert.Equal(bar.end.position, bar.nub.transform.position);
		}

		[Fact]
		public void ResolutionAndFullScreenApply()
		{
			MainMenu menu = OpenSoundAndVideo();
			Press(KeyCode.DownArrow);
			Assert.Equal("OptionsSoundandVideo/ResolutionSliderButton", Selected(menu));
			// The slider runs over the screen's sizes: 1280x720 at 0, 1920x1080 at 1.
			Press(KeyCode.RightArrow, 210);
			Assert.Contains("1920 x 1080", Label(menu, "ResolutionDisplay"));
			Assert.Equal(1280, Screen.width);
			Press(KeyCode.DownArrow);
			// Return on the entry below the resolution turns full screen on; Down then reaches
			// Apply, which sets both the size and the mode.
			Press(KeyCode.Return);
			Press(KeyCode.DownArrow);
			Assert.Equal("OptionsSoundandVideo/ApplyButton", Selected(menu));
			Press(KeyCode.Return);
			Assert.Equal(1920, Screen.width);
			Assert.True(Screen.fullScreen);
		}

		[Fact]
		public void FullScreenAloneClickedAndAppliedKeepsTheScreenSize()
		{
			MainMenu menu = OpenSoundAndVideo();
			// The mouse leaves the resolution slider untouched.
			foreach (string id in new[] { "UseFullScreenButton", "ApplyButton" })
			{
				Click((UIWindow)menu.activeWindow, id);
			}
			Assert.True(Screen.fullScreen);
			Assert.Equal(1280, Screen.width);
		}

		/// <summary>Main menu, Options, Input, Keyboard: the action list opens at Up.</summary>
		static MainMenu OpenKeyboardBindings()
		{
			MainMenu menu = BootToMainMenu();
			Press(KeyCode.DownArrow);
			// The three Returns open Options, then Input, then Keyboard.
			Press(KeyCode.Return);
			Press(KeyCode.Return);
			Press(KeyCode.Return);
			return menu;
		}

		[Fact]
		public void AnActionIsBoundToTheNextKeyPressedAndTheKeyDrivesIt()
		{
			MainMenu menu = OpenKeyboardBindings();
			Assert.Equal("OptionsInputWindow/InputUpButton", Selected(menu));
			Assert.Contains(">Player 1<", Label(menu, "SwitchPlayerLabel"));
			// Four downs from Up reach Jump.
			for (int i = 0; i < 4; i++) Press(KeyCode.DownArrow);
			Assert.Equal("OptionsInputWindow/InputJumpButton", Selected(menu));
			Press(KeyCode.Return);
			Assert.Same(menu.controlBindWindow, menu.activeWindow);
			Assert.False(menu.IsWindowOpen("OptionsInputWindow"));
			Press(KeyCode.Q);
			// Two frames let the prompt close and give focus back to the action list.
			Loop.Run(2);
			Assert.Equal("OptionsInputWindow/InputJumpButton", Selected(menu));
			// Slot 2 of Jump1 is the keyboard key, and the label picks up the new key at once.
			Assert.Equal("Q", cInput.GetText("Jump1", 2));
			Assert.Contains(">Q<", Label(menu, "MenuInputJumpLabel"));
			// The new key drives the jump at once, with no restart.
			Input.SetKey(KeyCode.Q, true);
			Loop.Step();
			Assert.True(MomoInput.GetActionStart(Players.One, InputAction.Jump));
		}

		[Fact]
		public void EscapeCancelsTheBindingPromptAndTheTimeLimitEndsIt()
		{
			MainMenu menu = OpenKeyboardBindings();
			Press(KeyCode.Return);
			Press(KeyCode.Escape);
			Loop.Run(2);
			Assert.Equal("OptionsInputWindow/InputUpButton", Selected(menu));
			// Escape leaves Up1 on its old key.
			Assert.Equal("UpArrow", cInput.GetText("Up1", 2));

			Press(KeyCode.Return);
			// Five seconds without a key.
			Loop.Run(310);
			Assert.Equal("OptionsInputWindow/InputUpButton", Selected(menu));
			// When the time runs out, scanning stops and the binding is left as it was.
			Assert.False(cInput.scanning);
			Assert.Equal("UpArrow", cInput.GetText("Up1", 2));
		}

		[Fact]
		public void APadBindingWaitsForAPadButtonAndLeavesTheKeyboardKey()
		{
			MainMenu menu = BootToMainMenu();
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Press(KeyCode.Return);
			Press(KeyCode.DownArrow);
			Assert.Equal("OptionsInputWindow/GamepadButton", Selected(menu));
			Press(KeyCode.Return);
			for (int i = 0; i < 4; i++) Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			// The keyboard key is ignored while a pad binding is awaited, so the prompt stays
			// open.
			Press(KeyCode.Q);
			Assert.Same(menu.controlBindWindow, menu.activeWindow);
			Press(KeyCode.Joystick1Button3);
			Loop.Run(2);
			// The pad button goes to slot 1, and slot 2 keeps X.
			Assert.Equal("Joystick1Button3", cInput.GetText("Jump1", 1));
			Assert.Equal("X", cInput.GetText("Jump1", 2));
		}

		[Fact]
		public void BackFromTheActionListGoesToTheDeviceButtonsBeforeLeavingTheWindow()
		{
			MainMenu menu = OpenKeyboardBindings();
			Press(KeyCode.Escape);
			Assert.Equal("OptionsInputWindow/KeyboardButton", Selected(menu));
			Press(KeyCode.Escape);
			Assert.Equal("OptionsWindow", ((UIWindow)menu.activeWindow).ID);
		}

		/// <summary>Main menu, then the PC input window, opened as the binding prompt opens it (no menu entry leads there).</summary>
		static InputPCMenu OpenPCInputWindow(out MainMenu menu)
		{
			menu = BootToMainMenu();
			// The state is set before the window opens, and activeWindow is assigned directly so
			// that Selected and key presses reach this window.
			menu.menuState = 10;
			menu.OpenWindow("InputPCWindow");
			menu.activeWindow = menu.GetWindow("InputPCWindow");
			// One frame lets the window start before the test reads it.
			Loop.Step();
			return (InputPCMenu)menu.activeWindow;
		}

		/// <summary>A mouse click on the window's button.</summary>
		static void Click(UIWindow window, string id)
		{
			// The button is cast to a Component to reach its transform, and its world position is
			// turned into the screen point the mouse needs.
			Input.SetMouse(GameUI.display.WorldToScreenPoint(((Component)window.GetButton(id)).transform.position));
			Press(KeyCode.Mouse0);
		}

		[Fact]
		public void ThePCInputMenuBindsTheNextKeyToTheChosenDeviceAndSavesIt()
		{
			InputPCMenu window = OpenPCInputWindow(out MainMenu menu);
			Assert.Equal("InputPCWindow/KeyboardButton", Selected(menu));
			Press(KeyCode.Return);
			// Choosing the keyboard moves the focus to the first binding, InputButton0, which
			// edits Left.
			Assert.Equal("InputPCWindow/InputButton0", Selected(menu));
			Press(KeyCode.Return);
			// The prompt takes the window's place while it waits for a key.
			Assert.False(menu.IsWindowOpen("InputPCWindow"));
			Press(KeyCode.Q);
			Loop.Run(2);
			Assert.Equal("InputPCWindow/InputButton0", Selected(menu));
			Assert.Equal("Q", window.activeSettings.GetBindingName(InputAction.Left));
			Assert.Contains(">Q<", Label(menu, "InputLabel0"));	// its label shows the new key
			// Each change is saved at once under the key the settings generate, holding their
			// external form.
			Assert.Equal(window.activeSettings.GetExternal(), SaveManager.Load(window.activeSettings.GenerateKey()));
			// Back from the prompt, the next binding can be edited too.
			Press(KeyCode.DownArrow);
			Assert.Equal("InputPCWindow/InputButton1", Selected(menu));
			Press(KeyCode.Return);
			Assert.False(menu.IsWindowOpen("InputPCWindow"));
			Press(KeyCode.W);
			Loop.Run(2);
			Assert.Equal("W", window.activeSettings.GetBindingName(InputAction.Right));
		}

		[Fact]
		public void ThePCInputMenuSelectsAPadShownAfterAnEmptySlot()
		{
			// The first pad slot has an empty name, so its button is hidden and the pad in slot 1
			// is still offered.
			Input.joystickNames = new[] { "", "Controller (XBOX 360 For Windows)" };
			InputPCMenu window = OpenPCInputWindow(out MainMenu menu);
			Assert.False(((Component)window.GetButton("Controller0Button")).gameObject.activeSelf);
			Click(window, "Controller1Button");
			Assert.Equal("InputPCWindow/InputButton0", Selected(menu));
			Assert.Equal(ControllerType.Xbox360, window.activeSettings.controllerType);
		}

		[Fact]
		public void ThePCInputMenuResetsAndSwitchesPlayersBeforeAndAfterADeviceIsChosen()
		{
			InputPCMenu window = OpenPCInputWindow(out MainMenu menu);
			// Before any device is chosen: a confirmed reset, then a player switch.
			Press(KeyCode.DownArrow);
			Assert.Equal("InputPCWindow/ResetButton", Selected(menu));
			Press(KeyCode.Return);
			Assert.Equal("YesNoPrompt/ConfirmButton", Selected(menu));
			Press(KeyCode.Return);
			// Reset and player switch must log no errors even before any device is chosen.
			Assert.Empty(Debug.Errors);
			Assert.Equal("InputPCWindow/KeyboardButton", Selected(menu));
			Click(window, "PlayerButton");
			Assert.Empty(Debug.Errors);
			Assert.Contains(">Player 2<", Label(menu, "SwitchPlayerLabel"));
			// Player two binds Q on the keyboard; each switch then shows that player's binding for it.
			Click(window, "KeyboardButton");
			Assert.Equal("InputPCWindow/InputButton0", Selected(menu));
			Press(KeyCode.Return);
			Press(KeyCode.Q);
			Loop.Run(2);
			Click(window, "PlayerButton");
			Assert.Contains(">Player 1<", Label(menu, "SwitchPlayerLabel"));
			// Player one's label still shows player one's own binding, so player two's Q did not
			// change it.
			Assert.Contains(">Button7<", Label(menu, "InputLabel0"));
			Click(window, "PlayerButton");
			Assert.Contains(">Player 2<", Label(menu, "SwitchPlayerLabel"));
			Assert.Contains(">Q<", Label(menu, "InputLabel0"));
		}

		[Fact]
		public void CollectionsPanTheCameraAcrossAndBackReturnsToTheMainMenu()
		{
			MainMenu menu = BootToMainMenu();
			// The background's animator state shows which half of the menu the camera shows.
			Animator background = ((UIWindow)menu.backgroundWindow).GetComponent<Animator>();
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Assert.Null(menu.activeWindow);
			// 13.5 units across and 7 down at two units a second.
			Loop.Run(630);
			// menuState 4 is reached only once the pan to the collections is done.
			Assert.Equal(4, menu.menuState);
			Assert.Equal("Collections", background.currentState);
			Assert.Equal("CollectionsWindow/CollectionsArt", Selected(menu));
			Press(KeyCode.Escape);
			Loop.Run(630);
			Assert.Equal("MenuWindow/OnePlayerButton", Selected(menu));
			Assert.Equal("Main", background.currentState);
		}

		[Fact]
		public void ALanguageChosenAndAppliedIsSavedAndReadAtTheNextStart()
		{
			MainMenu menu = OpenSoundAndVideo();
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			// Two downs and a right from Music reach the language toggle.
			Press(KeyCode.RightArrow);
			Assert.Equal("OptionsSoundandVideo/ToggleLanguageButton", Selected(menu));
			Press(KeyCode.Return);
			// Only Apply makes the choice the game's language.
			Assert.Equal(SystemLanguage.English, Localizer.currentLanguage);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Assert.Equal(SystemLanguage.Japanese, Localizer.currentLanguage);
			Press(KeyCode.Escape);

			// The language is set back to English by hand so that only the save can bring Japanese
			// back.
			Localizer.currentLanguage = SystemLanguage.English;
			SaveTests.Restart();
			// GameInfo.Load is the step that reads the saved language into Localizer.
			GameInfo.Load();
			Assert.Equal(SystemLanguage.Japanese, Localizer.currentLanguage);
		}

		[Fact]
		public void ASavedJapaneseReadsEveryKeyOfTheEnglishTableInJapanese()
		{
			SaveTests.Restart();
			// The language is written to disk before booting so the menu starts in Japanese.
			SaveManager.Save("LanguageSelection", SystemLanguage.Japanese);
			SaveManager.WriteToDisk();
			MainMenu menu = BootToMainMenu();
			Press(KeyCode.Escape);
			// The quit prompt's text is read in the saved language.
			Assert.Contains(">ゲームを終了しますか？<", (string)((UIPopupWindow)menu.activeWindow).text.GetValue());
			// Every key of the English table has its Japanese line.
			TextAsset english = (TextAsset)Resources.Load("Localization/English", typeof(TextAsset));
			// Trim drops the trailing newline, so no empty last line is checked; for a line "a=b"
			// the lookup is "$a", and a result equal to "$a" counts as a missing line.
			foreach (string line in english.text.Trim().Split('\n'))
				Assert.NotEqual("$" + line.Split('=')[0], Localizer.GetLocalizedString("$" + line.Split('=')[0]));
		}
	}
}
