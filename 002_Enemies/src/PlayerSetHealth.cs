using UnityEngine;

/// <summary>
/// Heals both players by Duration, then refreshes the shown stats.
/// </summary>
public class PlayerSetHealth : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.Heal(Duration);
		if (PlayerSpawner.MomoMom)
		{
			PlayerSpawner.MomoMom.Heal(Duration);
		}
		PlayerSpawner._instance.UpdateStats();
		Finished();
	}
}
