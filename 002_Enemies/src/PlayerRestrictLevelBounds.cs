/*
 * Turns level-bound restriction on or off per IsConditional for each present player's mover, then
 * finishes through a zero-length modal timer.
 */
using UnityEngine;

public class PlayerRestrictLevelBounds : BaseEvent {
	
	public override void StartEvent ()
	{
		// MoverBase has to be a PlayerMover, since the as cast yields null otherwise.
		PlayerMover mover = PlayerSpawner.Momoko.MoverBase as PlayerMover;
		mover.SetRestrictLevelBounds (IsConditional);
		
		if (PlayerSpawner.MomoMom) 
		{
			PlayerMover mover2 = PlayerSpawner.MomoMom.MoverBase as PlayerMover;
			mover2.SetRestrictLevelBounds (IsConditional);
		}
		Timer.CreateModalTimer(0, Finished);
	}
}
