/*
 * Debug options window opened from the pause menu. OnOpen binds BackButton to Cancel, which also
 * runs on back or kick input and hands focus back to PauseWindow before closing this window.
 */
using UnityEngine;

public class DebugMenu : UIWindow
{
	public UICheckBox hitboxesCheckbox;
	public UICheckBox bottomlessPitCheckbox;
    public UICheckBox showHPCheckbox;
	public UICheckBox timerCheckbox;
	public UICheckBox invincibleP1Checkbox;
	public UICheckBox invincibleP2Checkbox;
    
    // cached
    GameUI ui;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

	public override void OnOpen()
	{
		base.OnOpen ();

		AddButtonListener("BackButton", Cancel);

        ui = GameUI.instance;
    }

    public override void Cancel()
    {
        ui.activeWindow = ui.GetWindow("PauseWindow");
        ui.OpenWindow("PauseWindow");

        CloseWindow();
    }

    public override void OnClose()
    {
        base.OnClose();

        // Undoes the listener OnOpen adds each time, so reopening never stacks duplicate Cancel
        // calls.
        ClearButtonListeners("BackButton");
    }
}
