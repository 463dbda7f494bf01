/*
 * Resets the position of each present player, then finishes at once.
 */
using UnityEngine;

public class PlayerReset : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.ResetPosition();
		if (PlayerSpawner.MomoMom)
		{
			PlayerSpawner.MomoMom.ResetPosition();
		}
		Finished();
	}
}
