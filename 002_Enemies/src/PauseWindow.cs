/*
 * Pause menu that the HUD opens on a full pause: it greys the screen and wires the resume, options
 * and main-menu buttons each time it opens, then clears them by name on close. It closes itself as
 * soon as the full pause ends, so resuming only has to unpause.
 */
using UnityEngine;

public class PauseWindow : UIWindow 
{
	private GameUI ui;
	
	protected override void OnAwake()
	{
		base.OnAwake();
		ui = GameUI.instance;
	}
	public override void OnOpen()
	{
		base.OnOpen();
		
		if (MomoInput._suspended)
			MomoInput._suspended = true;
		
		GrayscaleEffect.Instance.FadeIn();
		
		string resumeButton = "ResumeGameButton";
		string optionsButton = "OptionsButton";
		string menuButton = "MainMenuButton";

		AddButtonListener(resumeButton, ReturnToGame, HitPhase.up);
		AddButtonListener(optionsButton, OpenConfig, HitPhase.up);
		AddButtonListener(menuButton, PromptMainMenu, HitPhase.up);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		// ReturnToGame relies on this: after UnpauseAll, the next update closes the window.
		if (!PauseManager.IsPaused(PauseManager.EntityMask.everything))
			CloseWindow();
	}


	private void OpenConfig()
	{
		CloseWindow();
		ui.OpenWindow("InGameOptions");
		ui.activeWindow = ui.GetWindow("InGameOptions");
	}

	private void OpenCheats()
	{
		CloseWindow();

		ui.OpenWindow("CheatMenuWindow");
		ui.activeWindow = ui.GetWindow("CheatMenuWindow");
	}

	/// <summary>
	/// The yes/no prompt is given this window's name as its parent, and the pause window closes
	/// while the prompt is showing.
	/// </summary>
	private void PromptMainMenu()
	{
		var window = PopupUtilities.OpenYesNoPrompt("$PromptMainMenu", ReturnToMain);
		window.RegisterForConfirm(ReturnToMain);
		window.RegisterParentWindow(name);
		CloseWindow();
	}

	public void ReturnToMain()
	{
		GameUI.instance.activeWindow = null;
		Object.Destroy(UIController.current.gameObject);
		GameInfo.SetNextLevel();
		MomoInput._suspended = false;
		GameInfo.SetCurrentMode(0);

		Color fadeColor = Color.white;
		fadeColor.a = 0;
		// Unpausing and loading the menu wait until the 1s fade to transparent white has finished.
		ScreenFader.FadeScreen(fadeColor, 1.0f, delegate {
			PauseManager.UnpauseAll();
			Application.LoadLevel("Menu");
		});
	}
	
	public void ReturnToGame()
	{
		GrayscaleEffect.Instance.FadeOut();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
				
		SoundPlayer.PlaySound("Menu_Unpause");
		PauseManager.UnpauseAll();
		SoundPlayer.ClearMenuSounds();
		// Input stays suspended for 0.05s after unpausing before it is re-enabled.
		Timer.CreateTimer(0.05f, delegate
		{
			MomoInput._suspended = false;
		});
		
		
	}

	public void ExitGame()
	{
		Application.Quit();
	}

	public override void OnClose()
	{
		string resumeButton = "ResumeGameButton";
		string optionsButton = "OptionsButton";
		string menuButton = "MainMenuButton";
		string menuToButton = "QuitToMainButton";
		
		// Listeners are added again on every OnOpen, so clearing them all here keeps one handler
		// per button.
		ClearButtonListeners(resumeButton, HitPhase.up);
		ClearButtonListeners(optionsButton, HitPhase.up);
		ClearButtonListeners(menuButton, HitPhase.up);
		ClearButtonListeners(menuToButton, HitPhase.up);
	}
}
