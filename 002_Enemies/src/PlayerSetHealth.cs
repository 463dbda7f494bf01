using UnityEngine;

/// <summary>
/// Heals both players by musicLoop, then refreshes the shown stats.
/// </summary>
public class PlayerSetHealth : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.Heal(musicLoop);
		if (PlayerSpawner.player2)
		{
			PlayerSpawner.player2.Heal(musicLoop);
		}
		PlayerSpawner.play.UpdateStats();
		Finished();
	}
}
