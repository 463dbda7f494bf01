using UnityEngine;

/// <summary>
/// Moves a named actor to position over musicLoop seconds via its CinematicMover.
/// </summary>
public class SetEntityMove : BaseEvent {
	
	public override void Init(string audio, float time, Vector2 position, int wait, bool loop, string entity, GameObject child)
	{
		base.Init (audio, time, position, wait, loop, entity, child);
		// The actor is looked up once at Init, so it must exist by then.
		entityObject = GameObject.Find (ValueString);
	}
	
	public override void StartEvent ()
	{
		CinematicMover mover = entityObject.GetComponent<CinematicMover>();
		mover.MoveTo(position, musicLoop, Finished);
	}
}
