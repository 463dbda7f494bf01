using UnityEngine;

/// <summary>
/// Turns level-bound clamping on or off for both players' movers.
/// </summary>
public class PlayerRestrictLevelBounds : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerMover mover = PlayerSpawner.player.movement as PlayerMover;
		mover.SetRestrictLevelBounds (valueLoop);
		
		if (PlayerSpawner.player2) 
		{
			PlayerMover mover2 = PlayerSpawner.player2.movement as PlayerMover;
			mover2.SetRestrictLevelBounds (valueLoop);
		}
		// Finishing goes through a zero-length modal timer, not a direct call.
		Timer.CreateModalTimer(0, Finished);
	}
}
