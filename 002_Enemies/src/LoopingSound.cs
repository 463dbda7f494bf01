using UnityEngine;

public class LoopingSound : MonoBehaviour
{
	// Update is called once per frame
	void LateUpdate()
	{
		// Runs in LateUpdate and overwrites this source's volume with the shared sound volume
		// every frame, so per-source volume changes do not stick.
		audio.audio.volume = SoundPlayer.Volume;
	}
}
