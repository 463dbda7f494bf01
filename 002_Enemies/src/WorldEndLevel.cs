using UnityEngine;

/// <summary>
/// Sets the next level from Target and IsConditional, then ends the current one.
/// </summary>
public class WorldEndLevel : BaseEvent {
	
	public override void StartEvent ()
	{
		GameInfo.SetNextLevel(Target, IsConditional);
		GameInfo.LevelEnd ();
		Finished();
	}
}
