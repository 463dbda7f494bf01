using UnityEngine;

/// <summary>
/// Returns both players to their reset position, then finishes.
/// </summary>
public class PlayerReset : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.ResetPosition();
		if (PlayerSpawner.player2)
		{
			PlayerSpawner.player2.ResetPosition();
		}
		Finished();
	}
}
