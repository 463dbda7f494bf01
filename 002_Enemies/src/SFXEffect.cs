/*
 * Plays the sound named by Target with Value and IsConditional, finishing after the returned
 * length.
 */
using UnityEngine;

public class SFXEffect : BaseEvent {
	
	public override void StartEvent ()
	{
		AudioSource audioClip;
		float soundLength = SoundPlayer.PlaySound (Target, Value, out audioClip, IsConditional);
		Timer.CreateTimer (soundLength, Finished);
	}
}
