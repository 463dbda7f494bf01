/*
 * Keeps one persistent controller that owns the current GameState and swaps in the state's UI
 * prefab when SetState is called. It also loads sounds on enable, signs in to Game Center on
 * macOS, and saves achievements and game data on quit.
 */
using UnityEngine;
using System;

public class UIController : UniqueAndPersistent
{
	private static UIController _current;
	public GameState state;
	
	// Singleton constructor
	public static UIController current
	{
		get
		{			
			// Builds a controller on first access when none exists; the analytics session starts
			// only on this path.
			if( !(bool)_current  )
			{
				GameObject gameObject = new GameObject("UI Controller");
				_current = gameObject.AddComponent<UIController>();
				DontDestroyOnLoad(_current);
				
				GoogleAnalytics.TrackSession(true);
			}
			return _current;
		}
	}

	public static bool Built		
	{
		get
		{
			return _current != null;
		}
	}
	
	public void OnEnable()             
	{
		// The most recently enabled instance becomes current, even if one already exists.
		_current = this;
		
		SoundPlayer.LoadShared();
		SoundPlayer.LoadLevel();
	}
	
	public void Start()
	{
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			// A failed sign-in is tried once more; achievements load only after a success.
			Social.localUser.Authenticate((success) =>
				{                              
					Debug.Log("Game Center Auth Success: " + success);
					if(!success)
					{
						// try second time
						Social.localUser.Authenticate((success2) =>
						{                              
							if(success2)
							{
								AchievementManager.Load();
							}
						});
					}
					else
					{
						AchievementManager.Load();
					}
				});  
		}	
		
		if(state == GameState.None)
		{
			SetState(GameState.Splash);
			DialogTable.GetDialogNode(string.Empty);
		}
		
		MomoInput.Init();
	}

	public void SetState(GameState newState)
	{
		// The old UI is destroyed before the state changes; setting None just removes it.
		if(state != GameState.None)
		{
			UnloadCurrentState();
		}
		
		state = newState;
		
		if(state!= GameState.None)
		{
			InitNewState();
		}
	}
	
	private void UnloadCurrentState()
	{
		if(GameUI.instance != null)
		{
			Component.Destroy(GameUI.instance.gameObject);
		}
	}	
	
	private void InitNewState()
	{
		string stateName;
		switch (state)
		{
			case GameState.Game:
			if(GameInfo.isCoop)
			{
				stateName = "Coop";
			}
			else
			{
				stateName = "Story";
			}
			break;
			
			default:
			// Other states use their enum name as the prefab path, so MainMenu loads UI/MainMenu,
			// and all states but Loader and MomoCatcher reset the mode to story.
			if (state != GameState.Loader && state != GameState.MomoCatcher)
				GameInfo.SetCurrentMode(GameInfo.GameType.STORY);
			stateName = state.ToString();
			GoogleAnalytics.LogScreenTracking("Screen: " + state.ToString());
			break;
		}

		Screen.showCursor = (state == GameState.MainMenu);
		
		GameObject uiPrefab = Resources.Load("UI/" + stateName, typeof(GameObject)) as GameObject;

		if(uiPrefab != null)
		{
			// Instantiate the UI prefab for this state, which then runs its Awake and Start methods.
			UnityEngine.Object.Instantiate(uiPrefab, Vector2.zero, Quaternion.identity);
		}
		else
		{
			Debug.LogWarning("Did not find a HUD prefab for " + stateName);
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	void OnApplicationPause (bool pausing)
    {
        // On resume only, the GL state and a 16:9 display rect are rebuilt if a GameUI exists.
        if (!pausing)
		{
			// If UIs are initialized, re-calibrates the aspect ratio.
			if( GameUI.instance )
			{
				GL.InvalidateState();
				GameUI.display.ResetAspect();
				GameUI.display.rect = GameCamera.CalculateScreenRect(16f/9f, 16f/9f);
			}
		}
    }
	
	void OnApplicationQuit()
	{
		AchievementManager.Save();
		GoogleAnalytics.TrackSession(false);
		SaveManager.WriteToDisk();
	}
}
