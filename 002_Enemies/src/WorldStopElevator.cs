using UnityEngine;

/// <summary>
/// Stops the level elevator if there is one, and always finishes.
/// </summary>
public class WorldStopElevator : BaseEvent {
	
	public override void StartEvent()
	{
		if (LevelInfo.instance.elevator != null) 
		{
			LevelInfo.instance.elevator.StopElevator (true);
		}
		Finished ();
	}
}
