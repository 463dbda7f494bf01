/*
 * In-game options screen reached from the pause menu; backing out reopens the pause window and
 * makes it the active one.
 */
using UnityEngine;

public class OptionsIngameWindow : OptionsWindowBase
{
	private GameUI ui;
	public UIButton voiceSlider, musicArrowController, effectArrowController, voiceArrowController;
	public override void OnOpen()
	{
		base.OnOpen();
		ui = GameUI.instance;
		AddButtonListener("BackButton", Cancel, HitPhase.up);
	}

	/// <summary>
	/// Links the music slider, effect arrows and voice arrows in a three-way ring through the third
	/// and fourth neighbour slots, one direction each.
	/// </summary>
	public override void SetMobileAndConsoleMenuMap()
	{
		musicSliderButton.map.SetButtonMap(null, null, effectArrowController, voiceArrowController);
		effectArrowController.buttonMap.SetButtonMap(null, null, voiceArrowController, musicSliderButton);
		voiceArrowController.buttonMap.SetButtonMap(null, null, musicSliderButton, effectArrowController);
	}

	public override void SetPCMenuMap()
	{
		base.SetPCMenuMap();

		voiceSlider.buttonMap.SetButtonMap(null, null, backButton, voiceArrowController);
		voiceArrowController.buttonMap.SetButtonMap(null, null, voiceSlider, effectArrowController);

		backButton.map.SetButtonMap(null, null, musicArrowController, voiceSlider);
	}

	protected override void OnUpdate ()
	{
		base.OnUpdate ();
	}

	public override void Cancel()
	{
		ui.activeWindow = ui.GetWindow("PauseWindow");
		ui.OpenWindow("PauseWindow");
		CloseWindow();
	}

	public override void OnClose ()
	{
		base.OnClose();

		// This matches the listener added in OnOpen, so reopening the window doesn't stack Cancel
		// calls.
		RemoveButtonListener("BackButton", Cancel, HitPhase.up);
	}
}
