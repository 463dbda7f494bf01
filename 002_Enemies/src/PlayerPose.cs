using UnityEngine;

/// <summary>
/// Both players pose, and the event finishes one second later.
/// </summary>
public class PlayerPose : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.Pose ();
		if (PlayerSpawner.player2 != null)
		{
			PlayerSpawner.player2.Pose ();
		}
		Timer.CreateTimer (1, Finished);
	}
}
