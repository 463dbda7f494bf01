using UnityEngine;

/// <summary>
/// Slides both players to position; player two stops one unit to the left.
/// </summary>
public class SetPlayerMove : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.SetSlide(position, Finished);
		if (PlayerSpawner.player2)
		{
			// Both slides call Finished, so with two players it runs twice.
			PlayerSpawner.player2.SetSlide(position-Vector2.right, Finished);
		}
	}
}
