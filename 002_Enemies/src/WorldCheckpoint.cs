/*
 * Stores Value as the checkpoint of each present player, then finishes at once.
 */
using UnityEngine;

public class WorldCheckpoint : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.checkpoint = Value;
		if (PlayerSpawner.MomoMom)
		{
			PlayerSpawner.MomoMom.checkpoint = Value;
		}
		Finished();
	}
}
