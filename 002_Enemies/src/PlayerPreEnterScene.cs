using UnityEngine;

/// <summary>
/// Same as PlayerEnterScene, passing false to EnterScene.
/// </summary>
public class PlayerPreEnterScene : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.EnterScene (false);
		if (PlayerSpawner.player2 != null)
		{
			PlayerSpawner.player2.EnterScene (false);
		}
	}
}
