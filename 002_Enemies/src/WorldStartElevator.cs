/// <summary>
/// Starts the level elevator if there is one, and always finishes.
/// </summary>
public class WorldStartElevator : BaseEvent {
	
	public override void StartEvent()
	{
		if (LevelInfo.instance.elevator != null) 
		{
			LevelInfo.instance.elevator.StartElevator ();
		}
		Finished ();
	}
}
