/*
 * Slides player one to Value and a second player one unit left of it; both slides pass Finished.
 */
using UnityEngine;

public class SetPlayerMove : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.SetSlide(Value, Finished);
		if (PlayerSpawner.MomoMom)
		{
			PlayerSpawner.MomoMom.SetSlide(Value-Vector2.right, Finished);
		}
	}
}
