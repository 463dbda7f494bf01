/*
 * Menu window base that caches GameUI.instance as a MainMenu; Cancel returns to the splash.
 */
using UnityEngine;

public class MainMenuWindow : UIWindow {
    protected MainMenu mainMenu;

    protected override void OnAwake(){
        base.OnAwake();
        mainMenu = GameUI.instance as MainMenu;
    }

    public override void Cancel(){
        mainMenu.ReturnToSplash();
    }
}
