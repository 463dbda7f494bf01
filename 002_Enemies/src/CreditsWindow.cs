/*
 * Credits screen whose back button returns to the Extras window and resets the Credits component
 * so the roll starts over next time.
 */
using UnityEngine;

public class CreditsWindow : UIWindow
{

    protected GameUI gameController;
    protected MainMenu menu;
    public Credits credits;
    public CreditsWindow() { }


    public override void OnOpen()
    {
        gameController = GameUI.instance;
        menu = gameController as MainMenu;
        AddButtonListener("BackButton", Cancel, HitPhase.up);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    public override void OnClose()
    {
        base.OnClose();
        RemoveButtonListener("BackButton", Cancel, HitPhase.up);
    }

    public override void Cancel()
    {

        if (!CheckOpen())
            return;
        // Cancel is ignored while Extras is already open, so a repeated cancel neither reopens it
        // nor resets the credits again.
        if (gameController.IsWindowOpen("ExtrasWindow"))
            return;
        gameController.activeWindow = gameController.GetWindow("ExtrasWindow");
        gameController.OpenWindow("ExtrasWindow");
        credits.Reset();
        CloseWindow();

    }
}
