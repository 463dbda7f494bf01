using UnityEngine;

/// <summary>
/// Destroys the scene object whose name is ConditionalTarget; no match is ignored.
/// </summary>
public class KillFX : BaseEvent
{
	public override void StartEvent()
	{
		GameObject killFXObj = GameObject.Find (ConditionalTarget);
		if (killFXObj != null)
		{
			GameObject.Destroy (killFXObj);
		}
	}	
}
