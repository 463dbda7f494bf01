using UnityEngine;

/// <summary>
/// Sets a named actor's rotation rate to Duration; the event never calls Finished.
/// </summary>
public class SetEntityRotate : BaseEvent {
	
	public override void Init(string audio, float time, Vector2 position, int wait, bool loop, string entity, GameObject child)
	{
		base.Init (audio, time, position, wait, loop, entity, child);
		// The actor is looked up once at Init, so it must exist by then.
		ObjRef = GameObject.Find (ConditionalTarget);
	}
	
	public override void StartEvent ()
	{
		CinematicMover mover = ObjRef.GetComponent<CinematicMover>();
		mover.rotationDelta = Duration;
	}
}
