/*
 * Gives or removes control per IsConditional for each present player, then finishes at once.
 */
using UnityEngine;

public class SetPlayerControl : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.SetControl (IsConditional);
		if (PlayerSpawner.MomoMom) 
		{
			PlayerSpawner.MomoMom.SetControl (IsConditional);
		}
		Finished();
	}
}
