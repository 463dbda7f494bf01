using UnityEngine;

/// <summary>
/// Fires an animator trigger on player one only, named by Target.
/// </summary>
public class PlayerAnimation : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.Momoko.animator.SetTrigger(Target);
	}
}
