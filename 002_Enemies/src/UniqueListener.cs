using UnityEngine;

public class UniqueListener : MonoBehaviour {
	Transform player;
	int hash;

	static UniqueListener instance;

	/// <summary>
	/// Creates the listener object on first use, or again if it was destroyed.
	/// </summary>
	public static UniqueListener Instance {
		get {
			if( !instance ) {
				GameObject gameObject = new GameObject( "Audio Listener" );
				instance = gameObject.AddComponent<UniqueListener>( );
			}

			return instance;
		}
	}

	public static void CheckExistance( ) {
		if( !Instance ) return;		// Accessing Instance creates the listener if it doesn't exist yet.
	}

	void CheckForListeners( ) {
		AudioListener[] listeners = FindObjectsOfType<AudioListener>( );

		foreach( AudioListener listener in listeners ) {
			if( listener && listener.GetHashCode( ) != hash ) {
				Destroy( listener );
			}
		}
	}

	/// <summary>
	/// Removes every other listener before adding its own, so exactly one listener is left.
	/// </summary>
	void OnEnable( ) {
		CheckForListeners( );
		// Make sure we are the only audiolistener
		hash = gameObject.AddComponent<AudioListener>( ).GetHashCode( );

		DontDestroyOnLoad( gameObject ); // This prevents the GameObject it is attached to is destroyed
	}

	/// <summary>
	/// New scenes may bring their own listener, which is removed here.
	/// </summary>
	void OnLevelWasLoaded( ) {
		CheckForListeners( );
	}

	/// <summary>
	/// Follows the player once spawned and falls back to the origin when there is none.
	/// </summary>
	void Update( ) {
		if( !player && PlayerSpawner.PlayerExists && PlayerSpawner.Momoko ) {
			player = PlayerSpawner.Momoko.transform;
		}

		if( player != null ) {
			transform.position = player.position; // Makes sure the sound comes from the player's position
		} else {
			transform.position = Vector3.zero;
		}
	}
}
