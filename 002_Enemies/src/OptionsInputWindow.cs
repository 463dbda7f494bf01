/*
 * Lets a player view and rebind controls. The Keyboard and Gamepad buttons choose the hardware,
 * enable the per-action Input buttons and move focus onto them. Pressing one of those opens the
 * binding prompt and closes this window. inputsOpen records whether that input panel is enabled,
 * and OnOpen, PostOpen, OnUpdate, Cancel and OnClose all branch on it. Labels are reloaded from
 * cInput whenever the player or the hardware changes, and closing the window saves the inputs
 * through MomoInput.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OptionsInputWindow : SubOptionsWindow{
    public GameObject buttons;
    Players curPlayer;

    bool inputsOpen;

    /// <summary>
    /// Second argument that SetInputNames passes to cInput.GetText: 2 while curHardware is
    /// Keyboard, and 1 for Gamepad or any other value.
    /// </summary>
    int hardwareIndex{
        get { 
            return (curHardware == HardwareInputType.Keyboard)?2:1;
        }
    }

    HardwareInputType curHardware = HardwareInputType.Keyboard;
    /// <summary>
    /// The Keyboard or Gamepad button that last opened the input panel. Cancel and OnUpdate move
    /// focus back to it when the panel closes.
    /// </summary>
    IButton lastHardware;

    public override void OnOpen(){
        base.OnOpen();
        SetupInputSettings();
        SetInputNames();
        // If the window closed while the panel was open, as SetInputBinding does, inputsOpen is
        // still true. Setup and this disabling call are then both skipped, so the panel reopens
        // enabled with its listeners in place.
        if(!inputsOpen)
            ToggleInputButtons(false);
        SetMainButtonMap();
        SetInputButtonMap();
    }

    public override void PostOpen(){
        if(!inputsOpen){
            // Focus is reset to the first button only when the panel is closed; a reopened panel
            // keeps its focus.
            SetActiveButton(GetButton(firstButton) as IButton);
            activeButton.SetState(ButtonStates.Selected);
        }
    }
    
    protected override void OnUpdate(){
        base.OnUpdate();

        // Once focus leaves every button whose ID contains "Input" (for example when Cancel
        // focuses KeyboardButton), the panel is closed on the next update. Focus is then returned
        // to lastHardware unless it is already there.
        if(!activeButton.ID.Contains("Input") && inputsOpen){
            ToggleInputButtons(false);
            if(activeButton != lastHardware){
                SetActiveButton(lastHardware);
            }
        }
    }

    /// <summary>
    /// Puts the hardware button that is not currently chosen, the Player button when it exists, and
    /// the Reset button back to Up mode. The chosen hardware button's mode is not touched here.
    /// </summary>
    void ResetHardwareButtons(){
        IButton keyboardButton = GetButton("KeyboardButton") as UIButton;
        IButton gamepadButton = GetButton("GamepadButton") as UIButton;
        IButton playerButton = GetButton("PlayerButton") as UIButton;
        IButton resetButton = GetButton("ResetButton") as IButton;

        if(curHardware == HardwareInputType.Gamepad)
            keyboardButton.SetMode(ButtonModes.Up);
        else if(curHardware == HardwareInputType.Keyboard)
            gamepadButton.SetMode(ButtonModes.Up);
        // PlayerButton may be absent, so it is null-checked here and in SetMainButtonMap.
        if(playerButton != null)
            playerButton.SetMode(ButtonModes.Up);

        resetButton.SetMode(ButtonModes.Up);
    }

    void SetupInputSettings(){
        // Skipped while the panel is open, because ClearInputSettings also kept these listeners
        // then, so reopening would add them a second time.
        if(inputsOpen)
            return;
        AddButtonListener("PlayerButton", SwitchPlayer, HitPhase.up);
        AddButtonListener("ResetButton", OpenResetPrompt, HitPhase.up);
        AddButtonListener("KeyboardButton",delegate{
                ToggleInput(HardwareInputType.Keyboard);
                ResetHardwareButtons();
            }
        , HitPhase.up);
        AddButtonListener("GamepadButton",  delegate{
                ToggleInput(HardwareInputType.Gamepad);
                ResetHardwareButtons();
            }
        , HitPhase.up);
    }

    void OpenResetPrompt(){
        PopupUtilities.OpenYesNoPrompt("$InputResetControls", ResetDefaults);
    }

    void OpenScanningPrompt(InputAction action, Players player, HardwareInputType hardware){
        // activeWindow is pointed at the bind window before that window opens its prompt.
        mainMenu.activeWindow = mainMenu.controlBindWindow;
        ControlBindingPrompt controlWindow = mainMenu.controlBindWindow as ControlBindingPrompt;
        controlWindow.OpenControlPrompt(action, player, hardware);
    }

    void SetupInputButtons(){
        int activeSlot = 1;
        string[] joysticks = Input.GetJoystickNames();
        int numJoysticks = joysticks.Length;
        numJoysticks = Mathf.Clamp(numJoysticks,1 , 4);
        int i = 0;
        foreach(string name in joysticks){
            print("Slot"+i+" "+name);
            i++;
        }
        for(int j = 0; j < joysticks.Length && j < numJoysticks-activeSlot; j++){
            print(joysticks[j]);
        }
    }

    void ToggleInput(){
        if(curHardware == HardwareInputType.Keyboard){
            curHardware = HardwareInputType.Gamepad;
            lastHardware = GetButton("GamepadButton") as IButton;
        }
        else{
            curHardware = HardwareInputType.Keyboard;
            lastHardware = GetButton("KeyboardButton") as IButton;
        }
        SetInputNames();
    }
    /// <summary>
    /// Sets the hardware, reloads the labels, enables the panel and its listeners, and records
    /// which hardware button to return to. It then focuses InputUpButton. The hardware button's
    /// listener follows this with ResetHardwareButtons.
    /// </summary>
    void ToggleInput(HardwareInputType newHardware){
        curHardware = newHardware;
        SetInputNames();
        ToggleInputButtons(true);
        switch(newHardware){
            case HardwareInputType.Keyboard:
                lastHardware = GetButton("KeyboardButton") as IButton;
            break;
            case HardwareInputType.Gamepad:
                lastHardware = GetButton("GamepadButton") as IButton;
            break;
        }
        SetActiveButton(GetButton("InputUpButton") as IButton);
    }
    public void SetInputNames(){
        // Action keys are the action name followed by (int)curPlayer + 1. A player value of 0
        // therefore reads "Jump1", "Kick1" and so on, and the Transform label reads the "Henshin"
        // key.
        int player = (int)curPlayer+1;
        SetValue("MenuInputJumpLabel", cInput.GetText("Jump"+player ,hardwareIndex) );
        SetValue("MenuInputKickLabel",cInput.GetText("Kick"+player,hardwareIndex) );
        SetValue("MenuInputTransformLabel", cInput.GetText("Henshin"+player,hardwareIndex) );
        SetValue("MenuInputShootLabel", cInput.GetText("Shoot"+player,hardwareIndex) );
        SetValue("MenuInputPoseLabel", cInput.GetText("Pose"+player,hardwareIndex) );
        SetValue("MenuInputTokenLabel", cInput.GetText("Token"+player,hardwareIndex) );
        SetValue("MenuInputPauseLabel", cInput.GetText("Pause"+player,hardwareIndex) );
        SetValue("MenuInputLeftLabel", cInput.GetText("Left"+player,hardwareIndex) );
        SetValue("MenuInputRightLabel", cInput.GetText("Right"+player,hardwareIndex) );
        SetValue("MenuInputUpLabel", cInput.GetText("Up"+player,hardwareIndex) );
        SetValue("MenuInputDownLabel", cInput.GetText("Down"+player,hardwareIndex) );
        // Any player value other than Players.One shows the player-two text.
        string switchText = string.Empty;
        if(curPlayer == Players.One)
            switchText = "$MenuInputPlayerOne";
        else
            switchText = "$MenuInputPlayerTwo";
        SetValue("SwitchPlayerLabel", string.Format(Localizer.GetLocalizedString(switchText)));
    }

    void ClearInputSettings(){
        // Nothing is cleared while the panel is open, so closing for a binding prompt keeps every
        // listener for when the window reopens.
        if(!inputsOpen){
            ClearButtonListeners("PlayerButton", HitPhase.up);
            ClearButtonListeners("KeyboardButton", HitPhase.up);
            ClearButtonListeners("GamepadButton", HitPhase.up);
            ClearButtonListeners("InputLeftButton", HitPhase.up);
            ClearButtonListeners("InputRightButton", HitPhase.up);
            ClearButtonListeners("InputUpButton", HitPhase.up);
            ClearButtonListeners("InputDownButton", HitPhase.up);
            ClearButtonListeners("InputJumpButton", HitPhase.up);
            ClearButtonListeners("InputKickButton", HitPhase.up);
            ClearButtonListeners("InputTransformButton", HitPhase.up);
            ClearButtonListeners("InputShootButton", HitPhase.up);
            ClearButtonListeners("InputPoseButton", HitPhase.up);
            ClearButtonListeners("InputTokenButton", HitPhase.up);
            ClearButtonListeners("InputPauseButton", HitPhase.up);
            ClearButtonListeners("ResetButton", HitPhase.up);
        }
    }

    /// <summary>
    /// Opens the bind prompt for this action, the current player and the given hardware, then
    /// closes this window while inputsOpen is still true.
    /// </summary>
    void SetInputBinding(InputAction input, HardwareInputType type){
        OpenScanningPrompt(input, curPlayer, type);
         CloseWindow();
    }

    void SwitchPlayer(){
        print("Switching player");
        // Any value other than Players.One becomes Players.One. Labels and hardware button modes
        // are then refreshed for the new player.
        if(curPlayer == Players.One)
            curPlayer = Players.Two;
        else
            curPlayer = Players.One;
        SetInputNames();
        ResetHardwareButtons();
    }

    void ResetDefaults(){
        // Passed as the callback of the yes/no prompt in OpenResetPrompt; labels are reloaded so
        // the restored bindings show.
        MomoInput.ResetDefaultControls(curPlayer);
        SetInputNames();
    }

    public override void OnClose(){
        // Listeners are cleared before the base close, and inputs are saved last so bindings
        // changed during this visit are written.
        ClearInputSettings();
        base.OnClose();
        MomoInput.SaveInputs();
    }
    /// <summary>
    /// Every child of `buttons` needs a UIButton, or SetState throws on null. True makes them
    /// Normal and adds listeners; false makes them Disabled and removes them.
    /// </summary>
    void ToggleInputButtons(bool state){
        inputsOpen = state;
        foreach(Transform child in buttons.transform){
            if(state == false)
                child.GetComponent<UIButton>().SetState(ButtonStates.Disabled);
            else{
                child.GetComponent<UIButton>().SetState(ButtonStates.Normal);
            }
        }
        // curHardware is read inside each delegate, so a click binds with the hardware that is
        // current at click time, not when the listener was added.
        if(state){
            AddButtonListener("InputLeftButton", delegate{
                SetInputBinding(InputAction.Left, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputRightButton", delegate{
                SetInputBinding(InputAction.Right, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputUpButton", delegate{
                SetInputBinding(InputAction.Up, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputDownButton", delegate{
                SetInputBinding(InputAction.Down, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputJumpButton", delegate{
                SetInputBinding(InputAction.Jump, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputKickButton", delegate{
                SetInputBinding(InputAction.Kick, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputTransformButton", delegate{
                SetInputBinding(InputAction.Henshin, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputShootButton", delegate{
                SetInputBinding(InputAction.Shoot, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputPoseButton", delegate{
                SetInputBinding(InputAction.Pose, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputTokenButton", delegate{
                SetInputBinding(InputAction.Token, curHardware);
            }, HitPhase.up);
            AddButtonListener("InputPauseButton", delegate{
                SetInputBinding(InputAction.Pause, curHardware);
            }, HitPhase.up);
        }
        else{
            // Removes the same eleven action listeners that the true branch adds.
            ClearButtonListeners("InputLeftButton", HitPhase.up);
            ClearButtonListeners("InputRightButton", HitPhase.up);
            ClearButtonListeners("InputUpButton", HitPhase.up);
            ClearButtonListeners("InputDownButton", HitPhase.up);
            ClearButtonListeners("InputJumpButton", HitPhase.up);
            ClearButtonListeners("InputKickButton", HitPhase.up);
            ClearButtonListeners("InputTransformButton", HitPhase.up);
            ClearButtonListeners("InputShootButton", HitPhase.up);
            ClearButtonListeners("InputTokenButton", HitPhase.up);
            ClearButtonListeners("InputPoseButton", HitPhase.up);
            ClearButtonListeners("InputPauseButton", HitPhase.up);
        }
    }

    /// <summary>
    /// Reset's slots 0 and 3 both lead to Back, and Back's slot 2 leads to Reset; the other listed
    /// slots are set to null. KeyboardButton's slot 2 is set to null only when no PlayerButton
    /// exists.
    /// </summary>
    void SetMainButtonMap(){
        IButton resetButton = GetButton("ResetButton") as IButton;
        IButton backButton = GetButton("BackButton") as IButton;
        IButton gamepadButton = GetButton("GamepadButton") as IButton;
        IButton keyboardButton = GetButton("KeyboardButton") as IButton;
        IButton playerButton = GetButton("PlayerButton") as IButton;
    
        //Keys
        resetButton.map.keyOverrideSettings[0] = backButton;
        resetButton.map.keyOverrideSettings[3] = backButton;

        backButton.map.keyOverrideSettings[1] = null;
        backButton.map.keyOverrideSettings[2] = resetButton;

        gamepadButton.map.keyOverrideSettings[1] = null;
        keyboardButton.map.keyOverrideSettings[1] = null;
        if(playerButton == null)
            keyboardButton.map.keyOverrideSettings[2] = null;
        if(playerButton != null)
            playerButton.map.keyOverrideSettings[2] = null;

        resetButton.map.keyOverrideSettings[1] = null;
        if(playerButton != null)
            playerButton.map.keyOverrideSettings[1] = null;
    
    }

    void SetInputButtonMap(){
        IButton pauseButton = GetButton("InputPauseButton") as IButton;
        // Only slot 3 of the pause button is changed, and it is set to null.
        pauseButton.map.keyOverrideSettings[3] = null;
    }

    string removeButtonFormatting(string input){
        string[] tokens = {"Axis","Button"};
        if(input.Contains("Axis")){
            input = "Axis "+input.Split(tokens, StringSplitOptions.None)[1];
            input = MomoInput.GetAxisString(input);
        }
        else if(input.Contains("Button")){
            input = "Button "+input.Split(tokens, StringSplitOptions.None)[1];
        }
        return input;
    }

    public override void Cancel(){
        // With the panel open, cancelling only moves focus back to the hardware button and marks
        // it Selected and Up. OnUpdate then sees a non-Input button and closes the panel. With the
        // panel closed, the base cancel runs.
        if(inputsOpen){
            SetActiveButton(lastHardware);
            lastHardware.SetState(ButtonStates.Selected);
            lastHardware.SetMode(ButtonModes.Up);
        }
        else{
            base.Cancel();
        }
    }
}
