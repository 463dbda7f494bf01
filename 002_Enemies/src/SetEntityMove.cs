using UnityEngine;

/// <summary>
/// Moves a named actor to position over Duration seconds via its CinematicMover.
/// </summary>
public class SetEntityMove : BaseEvent {
	
	public override void Init(string audio, float time, Vector2 position, int wait, bool loop, string entity, GameObject child)
	{
		base.Init (audio, time, position, wait, loop, entity, child);
		// The actor is looked up once at Init, so it must exist by then.
		ObjRef = GameObject.Find (ConditionalTarget);
	}
	
	public override void StartEvent ()
	{
		CinematicMover mover = ObjRef.GetComponent<CinematicMover>();
		mover.MoveTo(Value, Duration, Finished);
	}
}
