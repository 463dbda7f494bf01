using UnityEngine;

/// <summary>
/// Shows the level end banner on the game HUD.
/// </summary>
public class ActivateEndBanner : BaseEvent
{
	public override void StartEvent ()
	{
		GameHUDBase hud = GameUI.hud as GameHUDBase;
		hud.EndLevel();
	}
}
