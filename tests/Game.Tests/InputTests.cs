/*
 * Exercises the static input layer (MomoInput, cInput, InputMap, PlayerInputSettings) through
 * simulated keys, pads and single frame steps. Each test rebuilds the bindings with Restart, sets
 * key state with Input.SetKey and Loop.Step, and then queries an action for a player. Dispose
 * clears the same static state, so no binding or save carries over into the next test.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InputTests : EngineTest
	{
		/// <summary>A fresh start: the save file is read again and cInput holds no bindings until MomoInput.Init.</summary>
		static void Restart()
		{
			// The save flag is cleared before Init so that Init reads the controls from the save
			// again rather than from the copy already in memory.
			typeof(SaveManager).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			cInput.Clear();
			MomoInput.Init();
		}

		/// <summary>Bindings and the save are static: the next test starts from the defaults.</summary>
		public override void Dispose()
		{
			cInput.Clear();
			SaveTests.Restart();
			base.Dispose();
		}

		/// <summary>Holds the key down from this frame on.</summary>
		static void Hold(KeyCode key)
		{
			Input.SetKey(key, true);
			Loop.Step();
		}

		[Fact]
		public void DefaultKeysDriveEachPlayersActions()
		{
			Restart();
			Hold(KeyCode.X);
			Assert.True(MomoInput.GetActionStart(Players.One, InputAction.Jump));
			Assert.False(MomoInput.GetActionStart(Players.Two, InputAction.Jump));
			// A second frame with X still down turns the start into a stay, and the start is no
			// longer reported.
			Loop.Step();
			Assert.True(MomoInput.GetActionStay(Players.One, InputAction.Jump));
			Assert.False(MomoInput.GetActionStart(Players.One, InputAction.Jump));
			// The release of X and the press of Keypad1 fall in the same frame: player one sees
			// the jump end while player two, whose default jump is Keypad1, sees it start.
			Input.SetKey(KeyCode.X, false);
			Hold(KeyCode.Keypad1);
			Assert.True(MomoInput.GetActionEnd(Players.One, InputAction.Jump));
			Assert.True(MomoInput.GetActionStart(Players.Two, InputAction.Jump));
		}

		[Fact]
		public void ARebindIsSavedAndReadBackAtTheNextStart()
		{
			Restart();
			// Slot 1 keeps its current text and slot 2, the keyboard key, becomes Q, so after the
			// save is read back X no longer drives the jump.
			MomoInput.SetKey("Jump1", cInput.GetText("Jump1", 1), "Q");
			MomoInput.SaveInputs();
			Restart();
			Hold(KeyCode.Q);
			Assert.True(MomoInput.GetActionStart(Players.One, InputAction.Jump));
			Input.ReleaseAll();
			Hold(KeyCode.X);
			Assert.False(MomoInput.GetActionStay(Players.One, InputAction.Jump));
		}

		[Fact]
		public void ResetDefaultControlsRestoresOnlyThatPlayersKeys()
		{
			Restart();
			MomoInput.SetKey("Jump1", cInput.GetText("Jump1", 1), "Q");
			MomoInput.SetKey("Jump2", cInput.GetText("Jump2", 1), "W");
			// Only the Jump1 keyboard key returns to X; player two's W stays.
			MomoInput.ResetDefaultControls(Players.One);
			Assert.Equal("X", cInput.GetText("Jump1", 2));
			Assert.Equal("W", cInput.GetText("Jump2", 2));
		}

		[Fact]
		public void ASaveWithoutTheMenuCommandsIsReplacedByTheDefaults()
		{
			Restart();
			// An empty Controls entry has no menu commands, so after the restart the defaults
			// replace every binding, the menu's ConfirmA included.
			SaveManager.Save("Controls", "");
			SaveManager.WriteToDisk();
			Restart();
			Assert.Equal("X", cInput.GetText("ConfirmA", 2));
			Assert.Equal("X", cInput.GetText("Jump1", 2));
		}

		[Fact]
		public void MenuPausesPlayerActionsButNotTheMenuCommands()
		{
			Restart();
			MomoInput._suspended = true;
			Hold(KeyCode.Escape);
			Assert.True(MomoInput.GetCancel());
			Input.ReleaseAll();
			Hold(KeyCode.X);
			// While suspended, player one's jump ignores X, but cInput still reports ConfirmA from
			// that same key.
			Assert.False(MomoInput.GetActionStart(Players.One, InputAction.Jump));
			Assert.True(cInput.GetButtonDown("ConfirmA"));
			// The flag is checked when the action is queried: clearing it without a new frame
			// makes this frame's X count as a jump start.
			MomoInput._suspended = false;
			Assert.True(MomoInput.GetActionStart(Players.One, InputAction.Jump));
		}

		[Fact]
		public void AConfirmButtonOnTheFirstPadConfirms()
		{
			Restart();
			// The pad is named before the press so that the first pad is known when its button
			// goes down.
			Input.joystickNames = new[] { "Controller (XBOX 360 For Windows)" };
			Hold(KeyCode.Joystick1Button0);
			Assert.True(MomoInput.GetConfirm());
		}

		[Fact]
		public void AHeldKeyCountsForAnyPlayerBeforeTheInputMapsAreLoaded()
		{
			Restart();
			// A fresh start: no input map is loaded yet.
			typeof(InputMap).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			typeof(InputMap).GetField("activeMaps", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Map[2]);
			Hold(KeyCode.X);
			Assert.True(InputMap.GetActionStay(Players.Any, InputAction.Jump));
		}

		[Fact]
		public void KeyboardAssignmentReadsTheKeyboardPreset()
		{
			Restart();
			// Index 1 holds player two's settings; after this call they are a keyboard with id 2
			// that reads the keyboard preset, and GetBindingAction maps a key name back to its
			// action.
			PlayerInputSettings settings = MomoInput.playerControls[1];
			settings.AssignInput(255, Players.Two, false);
			Assert.Equal(ControllerType.Keyboard, settings.controllerType);
			Assert.Equal(2, settings.id);
			Assert.Equal("X", settings.GetBindingName(InputAction.Jump));
			settings.ChangeBinding(InputAction.Kick, "Q");
			Assert.Equal(InputAction.Kick, settings.GetBindingAction("Q"));
		}
	}
}
