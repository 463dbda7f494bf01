/*
 * Co-op HUD that, after base setup, calls CheckDeath whenever any player sends a Death message.
 */
using UnityEngine;

public class GameCoopHUD : GameHUDBase {
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		PlayerSpawner.RegisterForEvent( Players.Any, PlayerMessages.Death, new System.Action(CheckDeath));
	}
}
