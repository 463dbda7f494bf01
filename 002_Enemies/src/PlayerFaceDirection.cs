using UnityEngine;

/// <summary>
/// Faces both players in the direction given by ValueInt, then finishes.
/// </summary>
public class PlayerFaceDirection : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.FaceDirection (ValueInt);
		if (PlayerSpawner.player2)
		{
			PlayerSpawner.player2.FaceDirection (ValueInt);
		}
		Finished();
	}
}
