using UnityEngine;

/// <summary>
/// Shows or hides both players by toggling their first child's renderer.
/// </summary>
public class PlayerHide : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.player.transform.GetChild(0).renderer.enabled = valueLoop;
		if (PlayerSpawner.player2 != null)
		{
			PlayerSpawner.player2.transform.GetChild(0).renderer.enabled = valueLoop;
		}
	}
}
