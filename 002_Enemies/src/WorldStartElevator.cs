/// <summary>
/// Starts the level elevator if there is one, and always finishes.
/// </summary>
public class WorldStartElevator : BaseEvent {
	
	public override void StartEvent()
	{
		if (LevelInfo.staticLevelInfo.elevator != null) 
		{
			LevelInfo.staticLevelInfo.elevator.StartElevator ();
		}
		Finished ();
	}
}
