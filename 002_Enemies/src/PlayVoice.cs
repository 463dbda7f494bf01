/*
 * Passes Target and zero to SoundPlayer.PlayVoice when the event starts.
 */
using UnityEngine;

public class PlayVoice : BaseEvent {
	
	public override void StartEvent ()
	{		
		SoundPlayer.PlayVoice (Target, 0);
	}
}
