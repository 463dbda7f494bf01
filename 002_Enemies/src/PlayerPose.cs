/*
 * Poses each present player and finishes one second later through a timer.
 */
using UnityEngine;

public class PlayerPose : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.Pose ();
		if (PlayerSpawner.MomoMom != null)
		{
			PlayerSpawner.MomoMom.Pose ();
		}
		Timer.CreateTimer (1, Finished);
	}
}
