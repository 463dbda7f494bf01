using UnityEngine;

/// <summary>
/// A language toggle stays pending in `language` until ApplyGraphics commits it.
/// </summary>
public class OptionsSoundAndVideoWindow : OptionsWindowBase{
    private MainMenu mainMenu;
    protected IButton toggleLanguageButton;
    public UITextField languageLabel;
    protected IButton fullScreenButton { get { return useFullScreenButton; } }
    protected IButton soundButton { get { return soundSliderButton; } }
    protected IButton displayModesButton { get { return resolutionSliderButton; } }
    protected IButton rightToggleButton { get { return resolutionSliderButton; } }


    protected SystemLanguage language = SystemLanguage.English;


    protected override void OnAwake(){
        base.OnAwake();
        toggleLanguageButton = GetButton("ToggleLanguageButton") as IButton;
        AddButtonListener("ToggleLanguageButton", ToggleLanguage, HitPhase.up);
    }

    public override void OnOpen(){
        base.OnOpen();
        // The pending choice is reloaded on every open, so a toggle that was not applied is
        // dropped. The key reads, for example, "$Language_Japanese".
        language = Localizer.currentLanguage;
        languageLabel.localizationKey = "$Language_"+language.ToString();
        languageLabel.Refresh();
        mainMenu =  GameUI.instance as MainMenu;
        AddButtonListener("BackButton", Cancel , HitPhase.up);
    }

     public override void SetMobileAndConsoleMenuMap(){
        base.SetMobileAndConsoleMenuMap();
        displayModesButton.buttonData.SetButtonMap(null, null, backButton, toggleLanguageButton);
        toggleLanguageButton.buttonData.SetButtonMap(null, null, displayModesButton, applyButton);
        applyButton.buttonData.SetButtonMap(null, null, toggleLanguageButton, soundButton);
    
    }
    public override void SetPCMenuMap(){
        base.SetPCMenuMap();
        applyButton.buttonData.SetButtonMap(null, null, toggleLanguageButton, soundButton);
        soundButton.buttonData.SetButtonMap(null, applyButton,applyButton, backButton);
        fullScreenButton.buttonData.SetButtonMap(null, toggleLanguageButton, rightToggleButton, applyButton);
        toggleLanguageButton.buttonData.SetButtonMap(fullScreenButton, null, rightToggleButton, applyButton);
    }

   
   
    protected void ToggleLanguage(){
        // Any language other than English toggles to English.
        if(language == SystemLanguage.English){
            language = SystemLanguage.Japanese;
        }
        else{
            language = SystemLanguage.English;
        }
        languageLabel.localizationKey = "$Language_"+language.ToString();
        languageLabel.Refresh();
    }

    protected override void ApplyGraphics(){
        // The language is applied, the UI updated and the choice saved only when it changed; base
        // ApplyGraphics always runs.
        if(Localizer.currentLanguage !=  language){
            Localizer.currentLanguage = language;
            GameUI.instance.UpdateLanguage();
            GameInfo.SaveLanguage();
        }
        base.ApplyGraphics();
    }

    public override void OnClose(){
        base.OnClose();
        RemoveButtonListener("BackButton",Cancel , HitPhase.up);
        SaveManager.WriteToDisk();
        ClearButtonListeners("ApplyButton", HitPhase.up);
    }
    protected override void OnUpdate(){
        base.OnUpdate();
    }

    public override void Cancel(){
        // activeWindow is set to the options window before it is reopened by name.
        CloseWindow();
        mainMenu.activeWindow = mainMenu.optionsWindow;
        mainMenu.OpenWindow("OptionsWindow");
    }
}
