using UnityEngine;

/// <summary>
/// Fires an animator trigger, named by Target, on a named actor.
/// </summary>
public class SetEntityAnim : BaseEvent {
	
	public override void Init(string audio, float time, Vector2 position, int wait, bool loop, string entity, GameObject child)
	{
		base.Init (audio, time, position, wait, loop, entity, child);
		// The actor is looked up once at Init, so it must exist by then.
		ObjRef = GameObject.Find (ConditionalTarget);
	}
	
	public override void StartEvent ()
	{
		Animator animator = ObjRef.GetComponent<Animator> ();
		animator.SetTrigger (Target);
	}
}
