using UnityEngine;

/// <summary>
/// Sets the next level from audioName and musicLoop, then ends the current one.
/// </summary>
public class WorldEndLevel : BaseEvent {
	
	public override void StartEvent ()
	{
		GameInfo.SetNextLevel(audioName, musicLoop);
		GameInfo.LevelEnd ();
		Finished();
	}
}
