using UnityEngine;

/// <summary>
/// Auto-jumps both players; only player one's landing finishes the event.
/// </summary>
public class PlayerJump : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.SetAutoJump (position, Finished);
		if (PlayerSpawner.player2) 
		{
			PlayerSpawner.player2.SetAutoJump (position-Vector2.right, null);
		}
	}
}
