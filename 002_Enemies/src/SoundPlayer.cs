using UnityEngine;
using System.Collections.Generic;

public static class SoundPlayer {
	public static float volume = 0.8f;

	static Dictionary<string, SoundBufferObject> soundBuffer = new Dictionary<string, SoundBufferObject>( );

	static Dictionary<string,float> soundVolumeModifiers;

	static Dictionary<string, AudioClip> soundDict;
	static Dictionary<string, AudioClip> levelSoundDict;
	static Dictionary<string, AudioClip> menuSoundDict;
	static Dictionary<string, AudioClip> voiceDict;

	static AudioSource voicePlayer = null;

	static SoundPlayer( ) {
		if( SaveManager.HasData( "SoundVolume" ) ) {
			volume = (float)SaveManager.Load( "SoundVolume" );
		} else {
			volume = 0.8f;
			SaveManager.Save( "SoundVolume", volume );
		}

		// Queued sounds are flushed in LateUpdate so each name plays at most once per frame.
		Timer.AttachToLateUpdate( PlayBuffer, true );
	}

	public static float Volume {
		get {
			return volume * Audio.volume;
		}
	}

	public static bool IsFading {
		get {
			return Audio.isFading;
		}
	}

	public static void SetSoundVolume( string soundName, float volume ) {
		if( soundVolumeModifiers.ContainsKey( soundName ) ) {
			soundVolumeModifiers[soundName] = volume;
		} else {
			soundVolumeModifiers.Add( soundName, volume );
		}
	}

	// One large function that does almost everything
	public static float PlaySound( string name, Vector3 location, out AudioSource source, bool loop = false ) {
		UniqueListener.CheckExistance( );

		AudioClip sound = null;

		// Check if we want to play a loaded sound
		if( soundDict.ContainsKey( name ) ) {
			sound = soundDict[name];
		} else if( levelSoundDict.ContainsKey( name ) ) {
			sound = levelSoundDict[name];
		} else if( menuSoundDict != null && menuSoundDict.ContainsKey( name ) ) {
			sound = menuSoundDict[name];
		} else if( voiceDict.ContainsKey( name ) ) {
			sound = voiceDict[name];
		}

		// No sound found, so try loading the shared directory.
		if( sound == null ) {
			sound = TryLoadSharedResource( name );
		}

		// If the sound exists, create a new sound object and play it.
		if( sound != null ) {
			GameObject gameObject = new GameObject( "Sound: " + name );
			gameObject.transform.position = location;

			AudioSource newSource = gameObject.AddComponent<AudioSource>( );

			// Looping sounds are never auto-destroyed; the caller owns the returned source.
			if( loop ) {
				newSource.loop = true;
				gameObject.AddComponent<LoopingSound>( );
			}

			newSource.clip = sound;

			float modifier = 1;
			if( soundVolumeModifiers.ContainsKey( name ) ) {
				modifier = soundVolumeModifiers[name];
			}

			newSource.volume = Volume * modifier;
			newSource.Play( );

			// Non-looping sounds destroy their object once the clip has finished.
			if( !loop ) Object.Destroy( gameObject.gameObject, sound.length );

			source = newSource;
			return sound.length;
		} else {
			source = null;
			return -1;
		}
	}

	/// <summary>
	/// Only these overloads queue; the ones returning a length play immediately.
	/// </summary>
	public static void PlaySound( string name, Vector3 location ) {
		QueueSound( name, location );
	}

	public static float PlaySound( string name, out AudioSource source, bool loop = false ) {
		return PlaySound( name, Vector3.zero, out source, loop );
	}

	public static void PlaySound( string name ) {
		QueueSound( name );
	}

	public static float PlaySound( string name, bool loop ) {
		AudioSource source;
		return PlaySound( name, out source, loop );
	}

	// A sound that is queued to be played at the end of a frame
	class SoundBufferObject {
		public string name;
		public Vector3 location;
	}

	/// <summary>
	/// A second request for the same name in one frame is dropped, keeping the first location.
	/// </summary>
	private static void QueueSound( string name, Vector3 location ) {
		if( !soundBuffer.ContainsKey( name ) ) {
			SoundBufferObject bufferObject = new SoundBufferObject( );

			bufferObject.name = name;
			bufferObject.location = location;
			
			soundBuffer.Add( name, bufferObject );
		}
	}
	/// <summary>
	/// Plays at the world origin since the location stays at its default.
	/// </summary>
	private static void QueueSound( string name ) {
		if( !soundBuffer.ContainsKey( name ) ) {
			SoundBufferObject bufferObject = new SoundBufferObject( );

			bufferObject.name = name;

			soundBuffer.Add( name, bufferObject );
		}
	}

	public static bool IsSoundQueued( string name ) {
		return soundBuffer.ContainsKey( name );
	}

	// This function works identically to the PlaySound function, except that it plays the sound(s) queued at the end of the frame.
	public static void PlayBuffer( ) {
		// Clearing happens after the loop because the dictionary cannot change while it is
		// iterated.
		foreach( KeyValuePair<string, SoundBufferObject> item in soundBuffer ) {
			SoundBufferObject bufferObject = item.Value;
			AudioSource source = null;

			PlaySound( bufferObject.name, bufferObject.location, out source );
		}

		soundBuffer.Clear( );
	}

	/// <summary>
	/// Path must be "folder/name" to hit the preloaded voice clips; otherwise the clip is loaded
	/// from Resources.
	/// </summary>
	public static void PlayVoice( string path, float pan = 0 ) {
		string properPath = "Sounds/Voice/" + path;

		AudioClip clip = null;

		if( !string.IsNullOrEmpty( path ) ) {
			string[] splitPath = path.Split( '/' );

			if( splitPath.Length > 1 ) {
				string name = path.Split( '/' )[1];

				if( voiceDict.ContainsKey( name ) ) {
					clip = voiceDict[name];
				}
			}
		}

		// If we weren't able to grab the voice line, just load it.
		if( clip == null ) {
			clip = (AudioClip)Resources.Load( properPath, typeof( AudioClip ) );
		}

		if( clip ) {
			if( voicePlayer == null ) {
				GameObject voiceSource = new GameObject( "Voice Player" );
				voicePlayer = voiceSource.AddComponent<AudioSource>( );
			}

			// Only one voice line plays at a time; a new line cuts off the previous one.
			if( voicePlayer.isPlaying ) voicePlayer.Stop( );

			// Try to release the resource if the sounds are different
			if( voicePlayer.clip != clip ) {
				AudioClip old = voicePlayer.clip;
				voicePlayer.clip = null;
				// Clears the reference before unloading so the player never holds an unloaded
				// clip.
				Resources.UnloadAsset( old );
			}

			voicePlayer.clip = clip;
			// Uses the sound setting alone, not scaled by the global audio volume.
			voicePlayer.volume = volume * 5; // 5x louder than usual
			voicePlayer.pan = pan;
			voicePlayer.priority = 255; // Max Priority
			voicePlayer.Play( );
		}
	}

	public static bool IsVoicePlaying( ) {
		if( voicePlayer == null ) {
			GameObject voiceSource = new GameObject( "Voice Player" );
			voicePlayer = voiceSource.AddComponent<AudioSource>( );
		}

		return voicePlayer.isPlaying;
	}

	/// <summary>
	/// Loaded clips are cached under their asset name so later calls skip Resources.Load.
	/// </summary>
	static AudioClip TryLoadSharedResource( string name ) {
		// If we already have the name, just return it.
		if( soundDict.ContainsKey( name ) ) {
			return soundDict[name];
		}

		// Otherwise load it from our shared resources.
		AudioClip sound = Resources.Load( "Sounds/Shared/" + name, typeof( AudioClip ) ) as AudioClip;

		if( sound != null ) {
			if( soundDict.ContainsKey( sound.name ) ) {
				soundDict[sound.name] = sound;
			} else {
				soundDict.Add( sound.name, sound );
			}
		}

		return sound;
	}

	// Loader functions that put sounds in integrated buffers. Use these when you want fast access.
	public static void LoadShared( ) {
		// Resets the shared cache and per-sound volume modifiers; voice clips are loaded once and
		// kept.
		soundDict = new Dictionary<string, AudioClip>( );
		soundVolumeModifiers = new Dictionary<string, float>( );

		if( voiceDict == null || voiceDict.Count == 0 ) {
			voiceDict = new Dictionary<string, AudioClip>( );
			Object[] voiceLines = Resources.LoadAll( "Sounds/Voice/" );
			foreach( Object clip in voiceLines ) {
				voiceDict.Add( clip.name, clip as AudioClip );
			}
		}
	}

	public static void LoadMenuSounds( ) {
		if( menuSoundDict == null || menuSoundDict.Count == 0 ) {
			menuSoundDict = new Dictionary<string, AudioClip>( );
			Object[] voiceLines = Resources.LoadAll( "Sounds/Menu" );
			foreach( Object clip in voiceLines ) {
				menuSoundDict.Add( clip.name, clip as AudioClip );
			}
		}
	}

	public static void ClearMenuSounds( ) {
		menuSoundDict.Clear( );
	}

	/// <summary>
	/// Unloads the previous level's clips before loading the folder named after the current scene.
	/// </summary>
	public static void LoadLevel( ) {
		if( levelSoundDict != null && levelSoundDict.Count > 0 ) {
			// Release memory
			foreach( KeyValuePair<string, AudioClip> item in levelSoundDict ) {
				Resources.UnloadAsset( item.Value );
			}

			levelSoundDict.Clear( );
		} else {
			levelSoundDict = new Dictionary<string, AudioClip>( );
		}

		Object[] sounds = Resources.LoadAll( "Sounds/" + Application.loadedLevelName );
		foreach( Object clip in sounds ) {
			levelSoundDict.Add( clip.name, clip as AudioClip );
		}
	}

	public static void LoadLevel( string[] paths ) {
		if( levelSoundDict != null && levelSoundDict.Count > 0 ) {
			// Release memory
			foreach( KeyValuePair<string, AudioClip> item in levelSoundDict ) {
				Resources.UnloadAsset( item.Value );
			}

			levelSoundDict.Clear( );
		} else {
			levelSoundDict = new Dictionary<string, AudioClip>( );
		}

		// Load each directory into the level sounds.
		// This is a good solution if you have sounds for a level saved in different directories.
		// Also allows you to load sounds from multiple levels at a time, if necessary.
		foreach( string currentPath in paths ) {
			Object[] sounds = Resources.LoadAll( "Sounds/" + currentPath );

			foreach( Object clip in sounds ) {
				// Don't add it if we already have this key.
				if( !levelSoundDict.ContainsKey( clip.name ) ) {
					levelSoundDict.Add( clip.name, clip as AudioClip );
				}
			}
		}
	}
}
