/*
 * Sets invulnerability to IsConditional on player one and, when present, the second player.
 */
using UnityEngine;

public class PlayerInvincible : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.SetInvulnerable (IsConditional);
		if (PlayerSpawner.MomoMom != null)
		{
			PlayerSpawner.MomoMom.SetInvulnerable (IsConditional);
		}
	}
}
