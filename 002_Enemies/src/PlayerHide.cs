/*
 * Enables the first child's renderer on each present player when IsConditional is true, and
 * disables it otherwise.
 */
using UnityEngine;

public class PlayerHide : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.transform.GetChild(0).renderer.enabled = IsConditional;
		if (PlayerSpawner.MomoMom != null)
		{
			PlayerSpawner.MomoMom.transform.GetChild(0).renderer.enabled = IsConditional;
		}
	}
}
