/*
 * Calls BeginLevel on the shared game HUD when this event starts.
 */
using UnityEngine;

public class ActivateStartBanner : BaseEvent
{
	public override void StartEvent ()
	{
		GameHUDBase hud = GameUI.instance as GameHUDBase;
		hud.BeginLevel();
	}
}
