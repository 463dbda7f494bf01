/*
 * Init looks up the object named by ConditionalTarget, and StartEvent destroys it.
 */
using UnityEngine;

public class EntityDelete : BaseEvent {
	
	public override void Init(string audio, float time, Vector2 position, int wait, bool loop, string entity, GameObject child)
	{
		base.Init (audio, time, position, wait, loop, entity, child);
		// The lookup runs once here, so an object created later is not found.
		ObjRef = GameObject.Find (ConditionalTarget);
	}
	
	public override void StartEvent ()
	{
		GameObject.Destroy (ObjRef);
	}
}
