using UnityEngine;

/// <summary>
/// Stores position as both players' checkpoint.
/// </summary>
public class WorldCheckpoint : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.checkpoint = position;
		if (PlayerSpawner.player2)
		{
			PlayerSpawner.player2.checkpoint = position;
		}
		Finished();
	}
}
