using UnityEngine;

/// <summary>
/// Has both players enter the scene; it does not finish itself.
/// </summary>
public class PlayerEnterScene : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.EnterScene (false);
		if (PlayerSpawner.player2 != null)
		{
			PlayerSpawner.player2.EnterScene (false);
		}
	}
}
