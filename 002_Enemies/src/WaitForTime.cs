/// <summary>
/// Finishes after Duration seconds.
/// </summary>
public class WaitForTime : BaseEvent {
	
	public override void StartEvent ()
	{
		Timer.CreateTimer(Duration, Finished);
	}
	
	public override void Finished()
	{
		base.Finished ();
	}
}
