/*
 * A sub-options window whose Back release closes it and reopens the main options window. The Back
 * listener is added on open and removed on close, so each open and close pair leaves no duplicate
 * behind.
 */
using UnityEngine;
public class SubOptionsWindow : UIWindow
{
	protected GameUI gameUIs;
	protected MainMenu mainMenu;
	
	//-------     MonoBehavior Functions    -------//
	
	public override void OnOpen ()
	{
		base.OnOpen ();
		gameUIs = GameUI.instance;
		mainMenu = GameUI.instance as MainMenu;
		AddButtonListener("BackButton", Cancel, HitPhase.up);
	}
	
	protected override void OnUpdate ()
	{
		base.OnUpdate();
	}
	
	public override void OnClose ()
	{
		base.OnClose ();
		RemoveButtonListener("BackButton", Cancel, HitPhase.up);
	}
	
	public override void Cancel ()
	{
		if(!CheckOpen())
			return;
		
		CloseWindow();
		
		// This marks the options window active before reopening it.
		mainMenu.activeWindow = mainMenu.optionsWindow;
		mainMenu.OpenWindow("OptionsWindow");
	}
}
