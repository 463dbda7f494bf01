/*
 * Adds a language choice to the shared options window. The toggle flips a pending language between
 * English and Japanese and shows it on a label, and ApplyGraphics commits it. OnOpen reloads the
 * pending value from Localizer, so a toggle that was never applied is dropped on reopen. The Back
 * listener is added on open and removed on close, and closing also writes the save data to disk.
 */
using UnityEngine;

public class OptionsSoundAndVideoWindow : OptionsWindowBase{
    private MainMenu mainMenu;
    protected IButton toggleLanguageButton;
    public UITextField languageLabel;


    protected SystemLanguage language = SystemLanguage.English;


    protected override void OnAwake(){
        base.OnAwake();
        // Looked up once at awake because both menu maps below place this button between other
        // buttons.
        toggleLanguageButton = GetButton("ToggleLanguageButton") as IButton;
        AddButtonListener("ToggleLanguageButton", ToggleLanguage, HitPhase.up);
    }

    public override void OnOpen(){
        base.OnOpen();
        language = Localizer.currentLanguage;
        languageLabel.localizationKey = "$Language_"+language.ToString();
        languageLabel.Refresh();
        mainMenu =  GameUI.instance as MainMenu;
        AddButtonListener("BackButton", Cancel , HitPhase.up);
    }

     /// <summary>
     /// Places the language button in the four-entry map between the resolution slider and the
     /// apply button.
     /// </summary>
     public override void SetMobileAndConsoleMenuMap(){
        base.SetMobileAndConsoleMenuMap();
        resolutionSliderButton.map.SetButtonMap(null, null, backButton, toggleLanguageButton);
        toggleLanguageButton.map.SetButtonMap(null, null, resolutionSliderButton, applyButton);
        applyButton.map.SetButtonMap(null, null, toggleLanguageButton, soundSliderButton);
    
    }
    public override void SetPCMenuMap(){
        base.SetPCMenuMap();
        applyButton.map.SetButtonMap(null, null, toggleLanguageButton, soundSliderButton);
        soundSliderButton.map.SetButtonMap(null, applyButton,applyButton, backButton);
        useFullScreenButton.map.SetButtonMap(null, toggleLanguageButton, resolutionSliderButton, applyButton);
        toggleLanguageButton.map.SetButtonMap(useFullScreenButton, null, resolutionSliderButton, applyButton);
    }

   
   
    protected void ToggleLanguage(){
        // Any language other than English, including one loaded in OnOpen, becomes English on the
        // first toggle.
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
        // The language is committed, the UI relabelled and the choice saved only when it differs
        // from the current language; graphics are applied in either case.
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

    /// <summary>
    /// Returns to the options menu: this window closes, then activeWindow is set before
    /// "OptionsWindow" is opened.
    /// </summary>
    public override void Cancel(){
        CloseWindow();
        mainMenu.activeWindow = mainMenu.optionsWindow;
        mainMenu.OpenWindow("OptionsWindow");
    }
}
