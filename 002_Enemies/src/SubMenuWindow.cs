using UnityEngine;
public class SubMenuWindow : UIWindow
{
	protected GameUI gameUIs;
	protected MainMenu mainMenu;
	
	//-------     MonoBehavior Functions    -------//
	
	public override void OnOpen ()
	{
		gameUIs = GameUI.instance;
		mainMenu = gameUIs as MainMenu;
		
		AddButtonListener("BackButton", Cancel, HitPhase.up);
	}
	
	/// <summary>
	/// Runs the base PostOpen only when arriving from the main menu window.
	/// </summary>
	public override void PostOpen()
	{
		if(mainMenu.lastWindowOpen == "MenuWindow")
		{
			print("Last opened window is the main menu");
			base.PostOpen();
		}
	}
	
	protected override void OnUpdate ()
	{
		base.OnUpdate();
	}
	
	public override void OnClose ()
	{
		RemoveButtonListener("BackButton", Cancel, HitPhase.up);
	}
	
	/// <summary>
	/// Camera reset happens regardless of state, but the menu is re-shown only outside text input.
	/// </summary>
	public override void Cancel ()
	{
		if(!CheckOpen())
			return;
		
		//Main Camera gets set back to location at first MenuActionsWindow, text input scene has no menu animations.
		mainMenu.desiredCameraPosition = new Vector3(1000f, 987f, 1000f);
		if(mainMenu.menuState != MainMenu.MenuState.TextInput)
			mainMenu.ShowMainMenu();
		CloseWindow();
	}
}
