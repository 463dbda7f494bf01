/*
 * Calls EndLevel on the shared game HUD when this event starts.
 */
using UnityEngine;

public class ActivateEndBanner : BaseEvent
{
	public override void StartEvent ()
	{
		GameHUDBase hud = GameUI.instance as GameHUDBase;
		hud.EndLevel();
	}
}
