using UnityEngine;

/// <summary>
/// Enables or disables control for both players, then finishes immediately.
/// </summary>
public class SetPlayerControl : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.SetControl (valueLoop);
		if (PlayerSpawner.player2) 
		{
			PlayerSpawner.player2.SetControl (valueLoop);
		}
		Finished();
	}
}
