using UnityEngine;

/// <summary>
/// Sets invulnerability on both players from the loop flag.
/// </summary>
public class PlayerInvincible : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.SetInvulnerable (valueLoop);
		if (PlayerSpawner.player2 != null)
		{
			PlayerSpawner.player2.SetInvulnerable (valueLoop);
		}
	}
}
