/*
 * Level-select menu whose five level buttons each start a level through RunLevel when the button
 * is released. OnOpen attaches these listeners and then writes navigation overrides for the level
 * buttons and the Back button.
 */
using UnityEngine;

public class LevelSelectWindow : SubMenuWindow {
    public int mode;
    public override void OnOpen(){
        base.OnOpen();
        AddButtonListener("L1Button", delegate{
            RunLevel(1);
        }, HitPhase.up);
        AddButtonListener("L2Button", delegate{
            RunLevel(2);
        }, HitPhase.up);
        AddButtonListener("L3Button", delegate{
            RunLevel(3);
        }, HitPhase.up);
        AddButtonListener("L4Button", delegate{
            RunLevel(4);
        }, HitPhase.up);
        AddButtonListener("L5Button", delegate{
            RunLevel(5);
        }, HitPhase.up);

        IButton backButton = GetButton("BackButton") as IButton;
        IButton l1Button = GetButton("L1Button") as IButton;
        IButton l2Button = GetButton("L2Button") as IButton;
        IButton l3Button = GetButton("L3Button") as IButton;
        IButton l4Button = GetButton("L4Button") as IButton;
        IButton l5Button = GetButton("L5Button") as IButton;

        //Keys
        l1Button.map.keyOverrideSettings[0] = null;
        l1Button.map.keyOverrideSettings[1] = null;
        l1Button.map.keyOverrideSettings[2] = backButton;
        backButton.map.keyOverrideSettings[3] = l1Button;
        backButton.map.keyOverrideSettings[1] = null;
        backButton.map.keyOverrideSettings[0] = null;
        l2Button.map.keyOverrideSettings[0] = null;
        l3Button.map.keyOverrideSettings[0] = null;
        l4Button.map.keyOverrideSettings[0] = null;
        l5Button.map.keyOverrideSettings[0] = null;
        l2Button.map.keyOverrideSettings[1] = null;
        l3Button.map.keyOverrideSettings[1] = null;
        l4Button.map.keyOverrideSettings[1] = null;
        l5Button.map.keyOverrideSettings[1] = null;
        l5Button.map.keyOverrideSettings[3] = backButton;
        l5Button.map.keyOverrideSettings[0] = null;
    }

    /// <summary>
    /// Fades the music out and maps value 1–5 to "1-1" through "5-1"; any other value keeps "1-1".
    /// It then records the mode and the next level and switches the UI to the Loader state, and
    /// loads the loader scene last.
    /// </summary>
    private void RunLevel(int value){
        MusicPlayer.GetMusic().FadeOut(0.0f, true);
        string level = "1-1";
        switch (value){
            case 1:
                level = "1-1";
                break;
            case 2:
                level = "2-1";
                break;
            case 3:
                level = "3-1";
                break;
            case 4:
                level = "4-1";
                break;
            case 5:
                level = "5-1";
                break;
        }
        // mode is cast to byte, so a value outside 0–255 wraps; for example, 256 becomes 0.
        GameInfo.SetCurrentMode((byte)mode);
        UIController.current.SetState(GameState.Loader);
        GameInfo.SetNextLevel(level, false);
        GameInfo.LoadLoaderScene();
    }

    public override void OnClose(){
        base.OnClose();
    }
}
