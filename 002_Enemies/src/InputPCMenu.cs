/*
 * Runs a PC menu where each of two players picks an input device and rebinds its actions. Each
 * player has five PlayerInputSettings slots: slots 0 to 3 follow joystick order, and slot 4 is the
 * one the keyboard button selects. FetchDefaultInputs fills the slots from SaveManager or from
 * defaults. Choosing a device sets activeSettings and enters edit mode, where the ten input
 * buttons each rebind one InputAction. Pressing one opens the ControlPrompt window and closes this
 * one, and isEditingBindings carries across that close and reopen: OnClose keeps the listeners and
 * OnOpen saves instead of reloading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputPCMenu : SubMenuWindow
{
	/// <summary>
	/// Player whose settings array SelectInput and SwitchPlayer read from.
	/// </summary>
	private Players currentPlayer;

	/// <summary>
	/// Set only by ToggleInputButtons; OnOpen, OnUpdate, OnClose and Cancel read it to tell edit
	/// mode from device choice.
	/// </summary>
	private bool isEditingBindings;

	/// <summary>
	/// Device button that had focus when a device was chosen; Cancel and OnUpdate send focus back
	/// to it when leaving edit mode.
	/// </summary>
	private IButton previousButton;

	public PlayerInputSettings activeSettings;

	/// <summary>
	/// Index of the chosen device, kept so SwitchPlayer can take the same slot from the other
	/// player's array.
	/// </summary>
	private int activeSlot;

	private IButton keyboardButton;

	private PlayerInputSettings[] playerOneSettings = new PlayerInputSettings[5];

	private PlayerInputSettings[] playerTwoSettings = new PlayerInputSettings[5];

	/// <summary>
	/// Controller buttons match slots 0 to 3 by joystick index.
	/// </summary>
	private IButton[] controllerButtons = new IButton[4];

	/// <summary>
	/// Each button holds an InputButtonInfo naming the action it rebinds, and label InputLabel plus
	/// its index shows that binding.
	/// </summary>
	private IButton[] inputButtons = new IButton[10];

	protected override void OnAwake()
	{
		// Buttons are found by name, such as "Controller2Button" and "InputButton7". Which
		// controller buttons show is decided here and not on each open.
		this.keyboardButton = (base.GetButton("KeyboardButton") as IButton);
		for (int i = 0; i < this.controllerButtons.Length; i++)
		{
			this.controllerButtons[i] = (base.GetButton("Controller" + i + "Button") as IButton);
		}
		for (int j = 0; j < this.inputButtons.Length; j++)
		{
			this.inputButtons[j] = (base.GetButton("InputButton" + j) as IButton);
		}
		this.ShowControllerButtons(this.GetActiveJoysticks());
		this.ShowKeyboardButton(true);
		base.OnAwake();
	}

	public override void OnOpen()
	{
		base.OnOpen();
		this.SetMainButtonMap();
		this.SetInputButtonMap();
		// A fresh open disables the input buttons, reloads every slot and focuses firstButton.
		// Reopening in edit mode means the control prompt was handed activeSettings, so the result
		// is written to disk instead.
		if (!this.isEditingBindings)
		{
			this.ToggleInputButtons(false);
			this.FetchDefaultInputs();
			this.SetActiveButton(base.GetButton(this.firstButton) as IButton);
			this.activeButton.SetState(ButtonStates.Selected);
		}
		else
		{
			this.SaveInput();
		}
	}

	public override void PostOpen()
	{
		base.PostOpen();
		// Runs after base.PostOpen and returns early in edit mode, since those listeners survived
		// the close.
		this.SetupMainButtons();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// Input button IDs contain "Input", so focus moving to any other button while editing ends
		// edit mode and returns focus to the device button.
		if (!this.activeButton.ID.Contains("Input") && this.isEditingBindings)
		{
			this.ToggleInputButtons(false);
			if (this.activeButton != this.previousButton)
			{
				this.SetActiveButton(this.previousButton);
			}
		}
	}

	/// <summary>
	/// Slot 4 is built fresh for each player and is not loaded from saved data. The loop passes the
	/// 1-based joystick number i and stores it at slot i - 1: two joystick names fill slots 0 and 1
	/// with joysticks 1 and 2. It covers every entry of GetJoystickNames, including entries with
	/// empty names. Each slot loads saved data under its GenerateKey, or resets to default bindings
	/// if there is none.
	/// </summary>
	private void FetchDefaultInputs()
	{
		this.playerOneSettings[4] = new PlayerInputSettings();
		this.playerOneSettings[4].AssignInput(Players.One, ControllerType.XInput);
		this.playerTwoSettings[4] = new PlayerInputSettings();
		this.playerTwoSettings[4].AssignInput(Players.Two, ControllerType.XInput);
		string[] joystickNames = UnityEngine.Input.GetJoystickNames();
		for (int i = 1; i <= joystickNames.Length; i++)
		{
			int slot = i - 1;
			this.playerOneSettings[slot] = new PlayerInputSettings();
			this.playerTwoSettings[slot] = new PlayerInputSettings();
			this.playerOneSettings[slot].AssignInput(i, Players.One, false);
			this.playerTwoSettings[slot].AssignInput(i, Players.Two, false);
			string key = string.Empty;
			if (this.playerOneSettings[slot] != null)
			{
				key = this.playerOneSettings[slot].GenerateKey();
			}
			if (SaveManager.HasData(key))
			{
				string data = SaveManager.Load(key) as string;
				MonoBehaviour.print(data);
				this.playerOneSettings[slot].LoadExternal(data);
			}
			else
			{
				this.playerOneSettings[slot].ResetBindings();
			}
			if (this.playerTwoSettings[slot] != null)
			{
				key = this.playerTwoSettings[slot].GenerateKey();
			}
			if (SaveManager.HasData(key))
			{
				string data2 = SaveManager.Load(key) as string;
				this.playerTwoSettings[slot].LoadExternal(data2);
			}
			else
			{
				this.playerTwoSettings[slot].ResetBindings();
			}
		}
	}

	private void SetupMainButtons()
	{
		if (this.isEditingBindings)
		{
			return;
		}
		// These listeners use HitPhase.up, and OnClose clears the same IDs in the same phase.
		base.AddButtonListener("PlayerButton", new System.Action(this.SwitchPlayer), HitPhase.up);
		base.AddButtonListener("ResetButton", new System.Action(this.OpenResetPrompt), HitPhase.up);
		for (int i = 0; i < this.controllerButtons.Length; i++)
		{
			IButton button = this.controllerButtons[i];
			if (button == null)
			{
				button = (base.GetButton("Controller" + i + "Button") as IButton);
			}
			// Skips inactive buttons, so every shown button gets a listener, also one after a
			// hidden button.
			if (!button.gameObject.activeInHierarchy)
			{
				continue;
			}
			// A for loop shares one variable across iterations, so each delegate copies its own
			// slot.
			int slot = i;
			base.AddButtonListener(this.controllerButtons[i].ID, delegate
			{
				this.SelectInput(slot);
			}, HitPhase.up);
		}
		if (this.keyboardButton.gameObject.activeInHierarchy)
		{
			base.AddButtonListener("KeyboardButton", delegate
			{
				this.SelectInput(4);
			}, HitPhase.up);
		}
	}

	private int GetNumJoysticks()
	{
		string[] joystickNames = UnityEngine.Input.GetJoystickNames();
		int count = 0;
		for (int i = 0; i < joystickNames.Length; i++)
		{
			if (!string.IsNullOrEmpty(joystickNames[i]))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Keeps the original indices: names {"", "Pad"} give {1}, so only Controller1Button shows.
	/// </summary>
	private int[] GetActiveJoysticks()
	{
		List<int> list = new List<int>();
		string[] joystickNames = UnityEngine.Input.GetJoystickNames();
		for (int i = 0; i < joystickNames.Length; i++)
		{
			if (!string.IsNullOrEmpty(joystickNames[i]))
			{
				list.Add(i);
			}
		}
		return list.ToArray();
	}

	private void ShowKeyboardButton(bool show)
	{
		this.keyboardButton.gameObject.SetActive(show);
	}

	/// <summary>
	/// Shows buttons with index up to and including the count: a count of 1 shows buttons 0 and 1
	/// and hides 2 and 3.
	/// </summary>
	private void ShowControllerButtons(int numActivePlayers)
	{
		int index = 0;
		foreach (IButton intButton in this.controllerButtons)
		{
			if (index > numActivePlayers)
			{
				intButton.gameObject.SetActive(false);
			}
			else
			{
				intButton.gameObject.SetActive(true);
			}
			index++;
		}
	}

	/// <summary>
	/// Hides all buttons, then shows the listed indices; indices of 4 or more have no button and
	/// are skipped.
	/// </summary>
	private void ShowControllerButtons(int[] activeControllers)
	{
		for (int i = 0; i < this.controllerButtons.Length; i++)
		{
			this.controllerButtons[i].gameObject.SetActive(false);
		}
		foreach (int slot in activeControllers)
		{
			if (slot < this.controllerButtons.Length)
			{
				this.controllerButtons[slot].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Input listeners fire on HitPhase.down, unlike the main buttons, and each delegate keeps its
	/// own bindAction from the iteration.
	/// </summary>
	private void AddInputButtonEvents()
	{
		foreach (IButton button in this.inputButtons)
		{
			button.SetState(ButtonStates.Normal);
			InputAction bindAction = button.gameObject.GetComponent<InputButtonInfo>().bindAction;
			base.AddButtonListener(button.ID, delegate
			{
				this.SetInputBinding(bindAction);
			}, HitPhase.down);
		}
		this.SetActiveButton(this.inputButtons[0]);
	}

	private void ClearInputButtonEvents()
	{
		foreach (IButton button in this.inputButtons)
		{
			button.SetState(ButtonStates.Disabled);
			base.ClearButtonListeners(button.ID, HitPhase.down);
		}
	}

	/// <summary>
	/// Keeps only the text after the marker: "Joystick1Button3" splits into "Joystick1" and "3" and
	/// becomes "Button 3". Axis names become "Axis N" and then go through MomoInput.GetAxisString.
	/// </summary>
	private string removeButtonFormatting(string buttonName)
	{
		string[] separator =
		{
			"Axis",
			"Button"
		};
		if (buttonName.Contains("Axis"))
		{
			buttonName = "Axis " + buttonName.Split(separator, StringSplitOptions.None)[1];
			buttonName = MomoInput.GetAxisString(buttonName);
		}
		else if (buttonName.Contains("Button"))
		{
			buttonName = "Button " + buttonName.Split(separator, StringSplitOptions.None)[1];
		}
		return buttonName;
	}

	/// <summary>
	/// Reset and Back link to each other. PlayerButton's down goes to controller 0, else the
	/// keyboard, else Reset. The loop runs from the last index down, so the lowest visible
	/// controller is assigned last and ends up as the up target of Reset, or of the keyboard button
	/// when that shows.
	/// </summary>
	private void SetMainButtonMap()
	{
		IButton button = base.GetButton("ResetButton") as IButton;
		IButton button2 = base.GetButton("BackButton") as IButton;
		IButton button3 = base.GetButton("PlayerButton") as IButton;
		button.map.left = button2;
		button.map.down = button2;
		button2.map.right = null;
		button2.map.up = button;
		if (this.controllerButtons[0].gameObject.activeInHierarchy)
		{
			button3.map.down = this.controllerButtons[0];
		}
		else if (this.keyboardButton.gameObject.activeInHierarchy)
		{
			button3.map.down = this.keyboardButton;
		}
		else
		{
			button3.map.down = button;
		}
		bool activeInHierarchy = this.keyboardButton.gameObject.activeInHierarchy;
		if (activeInHierarchy)
		{
			button.map.up = this.keyboardButton;
		}
		for (int i = this.controllerButtons.Length - 1; i >= 0; i--)
		{
			if (this.controllerButtons[i].gameObject.activeInHierarchy)
			{
				if (!activeInHierarchy)
				{
					button.map.up = this.controllerButtons[i];
				}
				else
				{
					this.keyboardButton.map.up = this.controllerButtons[i];
				}
			}
		}
	}

	/// <summary>
	/// Every input button leads left to PlayerButton and nowhere to the right, and the last one
	/// leads nowhere down.
	/// </summary>
	private void SetInputButtonMap()
	{
		this.inputButtons[this.inputButtons.Length - 1].map.down = null;
		IButton button = base.GetButton("PlayerButton") as IButton;
		for (int i = 0; i < this.inputButtons.Length; i++)
		{
			this.inputButtons[i].map.right = null;
			this.inputButtons[i].map.left = button;
		}
	}

	private void SwitchPlayer()
	{
		MonoBehaviour.print("Switching player");
		if (this.currentPlayer == Players.One)
		{
			this.currentPlayer = Players.Two;
		}
		else
		{
			this.currentPlayer = Players.One;
		}
		// The chosen device stays chosen, with the new player's settings for it.
		if (this.activeSettings != null)
		{
			this.activeSettings = ((this.currentPlayer != Players.Two) ? this.playerOneSettings : this.playerTwoSettings)[this.activeSlot];
		}
		this.SetInputNames();
	}

	private void SelectInput(int controllerNum)
	{
		MonoBehaviour.print("Choosing an input setting");
		this.previousButton = this.activeButton;
		// Any player value other than Two uses player one's array.
		PlayerInputSettings[] settings;
		if (this.currentPlayer != Players.One)
		{
			if (this.currentPlayer == Players.Two)
			{
				settings = this.playerTwoSettings;
			}
			else
			{
				settings = this.playerOneSettings;
			}
		}
		else
		{
			settings = this.playerOneSettings;
		}
		MonoBehaviour.print(controllerNum);
		this.activeSettings = settings[controllerNum];
		this.activeSlot = controllerNum;
		this.ToggleInputButtons(true);
		this.SetActiveButton(this.inputButtons[0]);
		this.SetInputNames();
	}

	/// <summary>
	/// Runs only from a yes on the reset prompt. It drops the saved entry, restores defaults and
	/// flushes, so the next FetchDefaultInputs also sees defaults.
	/// </summary>
	private void ResetInput()
	{
		if (this.activeSettings == null)
		{
			return;
		}
		string key = this.activeSettings.GenerateKey();
		SaveManager.Delete(key);
		this.activeSettings.ResetBindings();
		SaveManager.WriteToDisk();
	}

	private void SaveInput()
	{
		// Uses the same GenerateKey that FetchDefaultInputs reads, so the next fresh open loads
		// these bindings.
		string external = this.activeSettings.GetExternal();
		string key = this.activeSettings.GenerateKey();
		MonoBehaviour.print(external);
		SaveManager.Save(key, external);
		SaveManager.WriteToDisk();
	}

	public void SetInputNames()
	{
		// Before a device is chosen there are no bindings to show.
		for (int i = 0; this.activeSettings != null && i < this.inputButtons.Length; i++)
		{
			InputAction bindAction = this.inputButtons[i].gameObject.GetComponent<InputButtonInfo>().bindAction;
			base.SetValue("InputLabel" + i, this.activeSettings.GetBindingName(bindAction));
		}
		string key = string.Empty;
		if (this.currentPlayer == Players.One)
		{
			key = "$MenuInputPlayerOne";
		}
		else
		{
			key = "$MenuInputPlayerTwo";
		}
		// The localized title is run through string.Format with no arguments.
		base.SetValue("SwitchPlayerLabel", string.Format(Localizer.GetLocalizedString(key), new object[0]));
	}

	private void ToggleInputButtons(bool toggle)
	{
		this.isEditingBindings = toggle;
		if (toggle)
		{
			this.AddInputButtonEvents();
		}
		else
		{
			this.ClearInputButtonEvents();
		}
	}

	private void OpenResetPrompt()
	{
		PopupUtilities.OpenYesNoPrompt("$InputResetControls", new System.Action(this.ResetInput));
	}

	private void SetInputBinding(InputAction action)
	{
		// The prompt opens before this window closes, and isEditingBindings is still true, so
		// OnClose keeps the listeners.
		this.OpenScanningPrompt(action);
		base.CloseWindow();
	}

	private void OpenScanningPrompt(InputAction action)
	{
		ControlBindingPrompt controlBindingPrompt = mainMenu.GetWindow("ControlPrompt") as ControlBindingPrompt;
		controlBindingPrompt.OpenControlPrompt(action, this.activeSettings);
	}

	public override void OnClose()
	{
		// Closing for the control prompt keeps the listeners: the window reopens in edit mode.
		// Otherwise the next open adds the main buttons' listeners again.
		if (!this.isEditingBindings)
		{
			this.ClearInputButtonEvents();
			base.ClearButtonListeners("PlayerButton", HitPhase.up);
			base.ClearButtonListeners("ResetButton", HitPhase.up);
			base.ClearButtonListeners("KeyboardButton", HitPhase.up);
			foreach (IButton button in this.controllerButtons)
			{
				base.ClearButtonListeners(button.ID, HitPhase.up);
			}
		}
		base.OnClose();
		// Runs on every close, including the close for the control prompt.
		MomoInput.SaveInputs();
	}

	public override void Cancel()
	{
		// Cancel in edit mode only moves focus back to the device button. OnUpdate then sees focus
		// off the input buttons and clears edit mode.
		if (this.isEditingBindings)
		{
			this.SetActiveButton(this.previousButton);
			this.previousButton.SetState(ButtonStates.Selected);
			this.previousButton.SetMode(ButtonModes.Up);
		}
		else
		{
			base.Cancel();
		}
	}
}
