/*
 * Top options menu that sends the player to the input window or the sound-and-video window. Each
 * Open* method goes on only when CheckOpen() returns true. It then closes this window, opens the
 * target by name and points mainMenu.activeWindow at it. Listeners are added in OnOpen and
 * PostOpen and removed in OnClose.
 */
using UnityEngine;

public class OptionsWindow : SubMenuWindow{
    /// <summary>
    /// Mirrors CheckOpen(); each Open* method returns early while it is false, so clicks do nothing
    /// then.
    /// </summary>
    bool BlockInput { get { return CheckOpen(); } }

    public override void OnOpen(){
        base.OnOpen();
        // The AudioOptions button opens the combined sound-and-video window, not the audio-only
        // one.
        AddButtonListener("AudioOptions", OpenSoundAndVideoSettings , HitPhase.up);
    }

    public override void PostOpen(){
        base.PostOpen();
        SetupPC();
    }

    /// <summary>
    /// Runs after the base PostOpen. Slot 2 of Input and slot 3 of Audio lead to Back, and slot 3
    /// of Back leads to Input; slots 0 and 1 of all three buttons are set to null.
    /// </summary>
    void SetupPC(){
        AddButtonListener("InputOptions", OpenInputSettings , HitPhase.up);
        
        IButton inputButton = GetButton("InputOptions") as IButton;
        IButton backButton = GetButton("BackButton") as IButton;
        IButton audioButton = GetButton("AudioOptions") as IButton;

        inputButton.map.keyOverrideSettings[0] = null;
        inputButton.map.keyOverrideSettings[2] = backButton;
        inputButton.map.keyOverrideSettings[1] = null;

        audioButton.map.keyOverrideSettings[1] = null;
        audioButton.map.keyOverrideSettings[0] = null;
        audioButton.map.keyOverrideSettings[3] = backButton;

        backButton.map.keyOverrideSettings[3] = inputButton;
        backButton.map.keyOverrideSettings[0] = null;
        backButton.map.keyOverrideSettings[1] = null;
    }

    void SetupAndroidAndConsole(){
        GetButton("InputOptions").gameObject.SetActive(false);
        IButton audioButton = GetButton("AudioOptions") as IButton;
        IButton backButton = GetButton("BackButton") as IButton;

        audioButton.map.keyOverrideSettings[0] = backButton;
        audioButton.map.keyOverrideSettings[3] = backButton;
        audioButton.map.keyOverrideSettings[2] = backButton;


        backButton.map.keyOverrideSettings[2] = audioButton;
        backButton.map.keyOverrideSettings[3] = audioButton;
    }

    void OpenInputSettings(){
        if(!BlockInput)
            return;
        CloseWindow();
        mainMenu.OpenWindow("OptionsInputWindow");
        mainMenu.activeWindow = mainMenu.optionsInputWindow;
    }

    void OpenVideoSettings(){
        if(!BlockInput)
            return;
        CloseWindow();
        mainMenu.OpenWindow("OptionsVideoWindow");
        mainMenu.activeWindow = mainMenu.optionsVideoWindow;
    }

    void OpenAudioSettings(){
        if(!BlockInput)
            return;
        CloseWindow();
        mainMenu.OpenWindow("OptionsAudioWindow");
        mainMenu.activeWindow = mainMenu.optionsAudioWindow;
    }

    void OpenSoundAndVideoSettings(){
        if(!BlockInput)
            return;
        CloseWindow();
        mainMenu.OpenWindow("OptionsSoundandVideo");
        // The target window is looked up by the same name used to open it.
        mainMenu.activeWindow = mainMenu.GetWindow("OptionsSoundandVideo");
    }

    public override void OnClose(){
        base.OnClose();
        RemoveButtonListener("InputOptions", OpenInputSettings, HitPhase.up);
        RemoveButtonListener("VideoOptions", OpenVideoSettings, HitPhase.up);
        RemoveButtonListener("AudioOptions", OpenSoundAndVideoSettings, HitPhase.up);
    }
}
