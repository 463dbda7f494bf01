using UnityEngine;

/// <summary>
/// Sends message Priority to player one and finishes through a zero-length modal timer.
/// </summary>
public class PlayerEvent : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner._instance.SetEvent (Players.One, (PlayerMessages)Priority);
		Timer.CreateModalTimer(0, Finished);
	}
}
