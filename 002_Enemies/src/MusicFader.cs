/*
 * Plays the game music on an object that survives scene loads, with its volume following
 * MusicPlayer.Volume every frame, and can run two looping alternate tracks for normal and
 * transformed play. Awake creates two child AudioSources with MusicLooper components and calls
 * SwitchClips to pick the starting track. Start subscribes DidTransform, which calls SwitchClips
 * again on each transform. SwitchClips schedules the incoming track to start and the outgoing one
 * to end at DSP times, then attaches a Timer callback that crossfades the volumes each frame.
 * FadeIn and FadeOut run coroutines, and FadeOut destroys the object afterwards by default.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Guarantees that the GetComponent call in Awake finds a source.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicFader : MonoBehaviour 
{
	private AudioSource src;
	
	public bool useTransformAudio = false;
	public TransformAlternates transformation;
	private int tmp;

	private float volume { get { return src.volume; } set { src.volume = value; } }
	private int timeSamples { get { return tmp; } set { tmp = value; } }

	private void Awake()
	{
		DontDestroyOnLoad(this.gameObject);

		src = gameObject.GetComponent<AudioSource>();
		src.volume = MusicPlayer.Volume;
		
		// The source starts stopped and does not auto-play.
		src.playOnAwake = false;
		src.Stop();
		if (useTransformAudio)
		{
			GameObject go = new GameObject("Momoko");
			GameObject go2 = new GameObject("WonderMomo");

			// Both alternate sources are created at runtime, so they are excluded from
			// serialization.
			transformation.momokoSource = go.AddComponent<AudioSource>();
			transformation.wonderMomoSource = go2.AddComponent<AudioSource>();

			// Both start silent; only the crossfade or Update raises their volume.
			transformation.momokoSource.volume = 0f;
			transformation.wonderMomoSource.volume = 0f;

			transformation.momokoSource.playOnAwake = false;
			transformation.wonderMomoSource.playOnAwake = false;

			transformation.AssignClips();

			Transform tr = go.transform;
			Transform mine = transform;

			// Parenting the sources here makes them survive scene loads with this object.
			go2.transform.parent = mine;
			tr.parent = mine;

			go.AddComponent<MusicLooper>();
			go2.AddComponent<MusicLooper>();

			// activeSource is still BasicSource at this point, so neither early return in
			// SwitchClips fires and one of the two tracks is always chosen.
			transformation.SwitchClips(); // assign the started clip correctly
		}
		else
		{
			gameObject.AddComponent<MusicLooper>();
		}
	}

	private void Start()
	{
		if (useTransformAudio)
		{
			// Without useTransformAudio nothing calls SwitchClips after Awake.
			PlayerSpawner.RegisterForEvent(Players.Any, PlayerMessages.Transformed, DidTransform);
		}
	}

	private void DidTransform()
	{
		transformation.SwitchClips();
	}

	public enum TransformAudioSource
	{
		BasicSource = 0,
		MomokoSource = 1,
		WondermomoSource = 2,
	}
	
	// Update is called once per frame
	private void Update () 
	{
		src.volume = MusicPlayer.Volume;
		if (useTransformAudio)
		{
			// Min lowers a track when the music volume drops but never raises it, so a faded-out
			// track stays silent and the crossfade keeps control; with music at 0.8, a track at
			// 0.5 stays at 0.5, and at 0.3 it becomes 0.3.
			transformation.wonderMomoSource.volume = Mathf.Min(transformation.wonderMomoSource.volume, MusicPlayer.Volume) ;	
			transformation.momokoSource.volume = Mathf.Min(transformation.momokoSource.volume, MusicPlayer.Volume) ;	
		}
	}

	[System.Serializable]
	public class TransformAlternates
	{
		/// <summary>
		/// Scales deltaTime, so lerpRule advances 5 per second and a fade from 0 to 1 takes 0.2 s.
		/// </summary>
		private const float cTRANSFORM_TIMEOUT = 5.0f;

		// frequency matching
		private const double cNORMALS = 0.2;
		private const double cTRANSFORM = 2.25;

		private const double cTRANSFORM_DELAY = 0.25;

		/// <summary>
		/// Read by SetVolume so that manual volume changes do not interrupt a crossfade.
		/// </summary>
		public bool transitioning = false;

		/// <summary>
		/// Starts negative so the fade waits: -11.25 at 5 per second reaches 0 after 2.25 s,
		/// matching cTRANSFORM, and -1.25 reaches 0 after 0.25 s, matching cTRANSFORM_DELAY.
		/// </summary>
		private float lerpRule;

		public AudioClip momokoMusic; 
		public AudioClip wonderMomoMusic;

		[System.NonSerialized]public AudioSource momokoSource;
		[System.NonSerialized]public AudioSource wonderMomoSource;

		/// <summary>
		/// Stops a repeated switch to the same target from restarting playback.
		/// </summary>
		private TransformAudioSource activeSource; // allow the user to manually override if transform audio state changes

		private int tmpNum;
		private int transMapNum;

		public int momokoSampleRate { get { return tmpNum; } set { tmpNum = value; } }
		public int transSampleRate { get { return transMapNum; } set { transMapNum = value; } }

		public void AssignClips()
		{
			momokoSource.clip = momokoMusic;
			wonderMomoSource.clip = wonderMomoMusic;
			wonderMomoSource.loop = momokoSource.loop = true; // prrb to look into this a little more, but Im not sure this wasn't just us not using the default settings properly...
		}

		public void SwitchClips()
		{
			// With a clip or source missing the call does nothing and leaves activeSource
			// unchanged.
			if (momokoMusic == null || wonderMomoMusic == null) return;
			if (momokoSource == null || wonderMomoSource == null) return;

			if (PlayerSpawner.PlayerInWonderForm(Players.Any))
			{
				if (activeSource == TransformAudioSource.WondermomoSource) return;
				activeSource = TransformAudioSource.WondermomoSource;

				// Aligns the two tracks. A momoko position of 441000 samples at 44100 Hz (10 s)
				// sets wonder to 540225 (12.25 s), where momoko will be when wonder starts 2.25 s
				// later. The old track runs 0.2 s longer, the length of the fade.
				wonderMomoSource.timeSamples = momokoSource.timeSamples + (int)(cTRANSFORM * momokoSource.clip.frequency); 
				wonderMomoSource.volume = 0;
				wonderMomoSource.GetComponent<MusicLooper>().SetPlay(AudioSettings.dspTime + cTRANSFORM);
				momokoSource.GetComponent<MusicLooper>().SetEnd(AudioSettings.dspTime + cTRANSFORM + cNORMALS);

				// start up the fader to transition the volumes steadily
				Timer.UnAttach(CrossfadeToRegular);
				Timer.AttachToUpdate(CrossfadeToTransform, false);
				lerpRule = -11.25f;
			}
			else 
			{
				if (activeSource == TransformAudioSource.MomokoSource) return;
				activeSource = TransformAudioSource.MomokoSource;

				// Uses the same alignment in reverse, with the shorter delay and the momoko clip's
				// frequency.
				momokoSource.timeSamples = wonderMomoSource.timeSamples + (int)(cTRANSFORM_DELAY * momokoSource.clip.frequency);
				momokoSource.GetComponent<MusicLooper>().SetPlay(AudioSettings.dspTime + cTRANSFORM_DELAY); 
				momokoSource.volume = 0;
				wonderMomoSource.GetComponent<MusicLooper>().SetEnd(AudioSettings.dspTime + cTRANSFORM_DELAY + cNORMALS);

				Timer.UnAttach(CrossfadeToTransform);
				Timer.AttachToUpdate(CrossfadeToRegular, false);
				lerpRule = -1.25f;
			}
		}

		private void CrossfadeToTransform()
		{
			// once the delay has passed.. fade them!
			lerpRule += Time.deltaTime * cTRANSFORM_TIMEOUT;
			// Mathf.Lerp clamps its parameter, so frac is 0 while lerpRule is negative and 1 once
			// it passes 1.
			float frac = Mathf.Lerp(0f, 1.0f, lerpRule);//lerp

			if (lerpRule > 0f)
			{
				transitioning = true;
				momokoSource.volume = (1f - frac) * MusicPlayer.Volume;
				wonderMomoSource.volume = frac * MusicPlayer.Volume;
			}

			// Snaps to exact final volumes before the callback removes itself.
			if (lerpRule >= 1.0f)
			{
				momokoSource.volume = 0;
				wonderMomoSource.volume = MusicPlayer.Volume;
				Timer.UnAttach (CrossfadeToTransform);
				transitioning = false;
			}
		}
		
		private void CrossfadeToRegular()
		{
			lerpRule += Time.deltaTime * cTRANSFORM_TIMEOUT;
			float frac = Mathf.Lerp(0f, 1.0f, lerpRule);//lerp

			if (lerpRule > 0f)
			{
				transitioning = true;
				wonderMomoSource.volume = (1f - frac) * MusicPlayer.Volume;
				momokoSource.volume = frac * MusicPlayer.Volume;
			}
			
			if (lerpRule >= 1.0f)
			{
				wonderMomoSource.volume = 0;
				momokoSource.volume = MusicPlayer.Volume;
				Timer.UnAttach(CrossfadeToRegular);
				transitioning = false;
			}
		}
	}

	public void SetVolume(float newVol)
	{
		// src is updated even when the alternates are mid-crossfade; the alternates change only
		// while playing.
		src.volume = newVol; // for the default case
		if (transformation.transitioning) return;
		if (useTransformAudio)
		{
			if (transformation.wonderMomoSource.isPlaying)
				transformation.wonderMomoSource.volume = newVol;
			if (transformation.momokoSource.isPlaying)
				transformation.momokoSource.volume = newVol;
		}
	}

	#region  Music fadeout/in, not sure ill keep this though

	public void FadeIn(float duration)
	{
		StartCoroutine(DoFadeIn(duration));
	}

	public void FadeOut(float duration, bool destroyOnCompletion = true)
	{
		StartCoroutine(DoFadeOut(duration, destroyOnCompletion));
	}

	/// <summary>
	/// Ramps from 0 up to the volume at call time: with 0.6 over 2 s the volume is 0.3 after 1 s. A
	/// source already at 0 is left unchanged.
	/// </summary>
	private IEnumerator DoFadeIn(float duration)
	{
		float vol = volume;
		if (vol > 0)
		{
			float timeline = 0f;
			if (duration > 0f)
			{
				while (timeline <= 1.0f)
				{
					timeline += Time.deltaTime / duration;
					volume = Mathf.Lerp(0, vol, timeline);
					yield return null;
				}
			}
			else
			{
				volume = 1.0f;
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// In transform mode only the alternate tracks fade, each from its own starting volume, and a
	/// track already at 0 is left alone.
	/// </summary>
	private IEnumerator DoFadeOut(float duration, bool destroyOnCompletion)
	{
		if (useTransformAudio)
		{
			float m = transformation.momokoSource.volume;
			float w = transformation.wonderMomoSource.volume;

			float timeline = 0f;
			if (duration > 0f)
			{
				while (timeline <= 1.0f)
				{
					timeline += Time.deltaTime / duration;
					if (m > 0)
						transformation.momokoSource.volume = Mathf.Lerp(m, 0, timeline);
					if (w > 0)
						transformation.wonderMomoSource.volume = Mathf.Lerp(w, 0, timeline);
					yield return null;
				}
			}
			else
			{
				transformation.wonderMomoSource.volume = 0;
				transformation.momokoSource.volume = 0;
				yield return null;
			}
		}
		else
		{
			float vol = volume;
			float timeline = 0f;
			if (duration > 0f)
			{
				while (timeline <= 1.0f)
				{
					timeline += Time.deltaTime / duration;
					volume = Mathf.Lerp(vol, 0, timeline);
					yield return null;
				}
			}
			else
			{
				volume = 0;
				yield return null;
			}
		}
		// Runs after the fade finishes, or one frame later when the duration is zero.
		if (destroyOnCompletion)
			Destroy(this.gameObject);
	}

	#endregion
}
