using UnityEngine;
using System.Threading;

[RequireComponent(typeof(AudioSource))]
public class MusicLooper : MonoBehaviour {

	private AudioSource source;
	Thread loopWaiter;	// We need a separate thread to wait without hurting Unity.

	int totalDuration;		// Time to wait until the next loop point
	int loopDuration;		// Duration of the looping section
	int originalDuration;	// Duration of the entire clip

	int originalLoopStartSamples; // All-important loop start point

	bool isRunning = false;
	volatile bool loopDue = false;	// Set by the waiting thread; Update jumps back on the main thread.
	void Awake() {
		source = gameObject.GetComponent<AudioSource>( );
		source.Stop( );

		int loopStart = MusicLoopPoints.GetLoopPoint( source.clip.name );
		// Loop point is in milliseconds; converts to samples, e.g. 3069 ms at 44100 Hz gives
		// 135342 samples.
		originalLoopStartSamples = (int)( loopStart / 1000f * source.clip.frequency );
		originalDuration = (int)( source.clip.length * 1000f );

		// A loop point of 0 (unknown names also return 0) means no looping section, so the clip
		// plays once and this component removes itself.
		if( loopStart > 0 ) {
			// Length of the repeated part in ms, e.g. a 90000 ms clip looping at 72004 ms repeats
			// 17996 ms.
			loopDuration = originalDuration - loopStart;

			SetPlay( AudioSettings.dspTime );
		} else {
			// We don't know the loop point, so just play the track.
			source.Play( );
			Destroy( this );
		}
	}
	void Update() {
		// Set here because the waiting thread reads this flag instead of touching the source
		// itself.
		isRunning = source != null;
		if( !isRunning ) loopWaiter.Interrupt( );
		else if( loopDue ) {
			loopDue = false;
			// Don't use time = x here, as it causes an expensive hard reset.
			source.timeSamples = originalLoopStartSamples;
		}
	}
	void OnDestroy() {
		if( loopWaiter != null ) loopWaiter.Interrupt( );
	}

	public void SetPlay( double dspTime ) {
		source.PlayScheduled( dspTime );

		if( loopWaiter != null ) loopWaiter.Interrupt( );

		// Take latency into consideration.
		int elapsedTimeSinceStart = (int)( 1000.0 * ( source.time + ( AudioSettings.dspTime - dspTime ) ) );

		// We want to wait until the original time of loopStart to set the new duration of the next run.
		totalDuration = ( originalDuration - elapsedTimeSinceStart );

		loopWaiter = new Thread( WaitForLoop );
		loopWaiter.IsBackground = true;
		loopWaiter.Start( );
	}

	public void SetEnd( double dspTime ) {
		source.SetScheduledEndTime( dspTime );

		// Stops the waiting thread so it cannot jump the source back after the scheduled end.
		if( loopWaiter != null ) loopWaiter.Interrupt( );
	}

	// This runs in a separate thread.
	// Interrupt wakes it from its sleep and ends it (this runtime has no Thread.Abort).
	void WaitForLoop() {
		try {
			while( true ) {
				Thread.Sleep( totalDuration );

				// The engine's objects are touched on the main thread only, so Update makes the jump.
				if( isRunning ) loopDue = true;

				totalDuration = loopDuration;
			}
		} catch( ThreadInterruptedException ) {
		}
	}
}
