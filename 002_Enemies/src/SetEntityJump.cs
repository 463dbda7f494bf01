using UnityEngine;

/// <summary>
/// Makes a named actor jump to position; ValueInt is passed as the jump count.
/// </summary>
public class SetEntityJump : BaseEvent {
	
	public override void Init(string audio, float time, Vector2 position, int wait, bool loop, string entity, GameObject child)
	{
		base.Init (audio, time, position, wait, loop, entity, child);
		// The actor is looked up once at Init, so it must exist by then.
		entityObject = GameObject.Find (ValueString);
	}
	
	public override void StartEvent ()
	{
		CinematicMover mover = entityObject.GetComponent<CinematicMover>();
		mover.JumpTo (position, musicLoop, ValueInt, Finished);
	}
}
