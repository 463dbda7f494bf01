/*
 * Auto-jumps player one to Value, reporting Finished; a second player jumps one unit left of
 * Value, without a callback.
 */
using UnityEngine;

public class PlayerJump : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.SetAutoJump (Value, Finished);
		if (PlayerSpawner.MomoMom) 
		{
			PlayerSpawner.MomoMom.SetAutoJump (Value-Vector2.right, null);
		}
	}
}
