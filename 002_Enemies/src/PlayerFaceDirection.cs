using UnityEngine;

/// <summary>
/// Faces both players in the direction given by Priority, then finishes.
/// </summary>
public class PlayerFaceDirection : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.FaceDirection (Priority);
		if (PlayerSpawner.MomoMom)
		{
			PlayerSpawner.MomoMom.FaceDirection (Priority);
		}
		Finished();
	}
}
