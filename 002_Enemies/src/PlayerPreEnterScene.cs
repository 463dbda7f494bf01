/*
 * Calls EnterScene(false) on player one, and on the second player when present.
 */
using UnityEngine;

public class PlayerPreEnterScene : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.EnterScene (false);
		if (PlayerSpawner.MomoMom != null)
		{
			PlayerSpawner.MomoMom.EnterScene (false);
		}
	}
}
