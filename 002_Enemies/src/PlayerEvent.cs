using UnityEngine;

/// <summary>
/// Sends message ValueInt to player one and finishes through a zero-length modal timer.
/// </summary>
public class PlayerEvent : BaseEvent {
	
	public override void StartEvent ()
	{
		PlayerSpawner.play.SetEvent (Players.One, (PlayerMessages)ValueInt);
		Timer.CreateModalTimer(0, Finished);
	}
}
