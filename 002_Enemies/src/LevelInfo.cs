/*
 * Sets up a game level scene. Awake adds a pause handler, moves an arcade session into story mode,
 * switches the UI to game state, publishes the component as instance, and loads the level's sounds
 * and pickups. Start configures the go indicator, keeps the screen awake, registers three
 * achievement watchers, and starts the level intro when it is enabled.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour {
    private const string LOADER_SCENE = "Loader";
    public static LevelInfo instance;
	public WorldBoundaries levelBounds;
	public EnemyPath pathData;
    public ElevatorSequence elevator;
    public string[] soundFolderOverrides;
    public bool enableGoIndicator = true;
    public bool enableLevelIntro = true;

    void Awake(){
		gameObject.AddComponent<PauseHandler>();
        if (GameInfo.type == GameInfo.GameType.ARCADE) {
            // This goes through SetCurrentMode's reset, so tokens, player stats and the next level
            // are reset at the start of a level entered from arcade.
            GameInfo.SetCurrentMode(GameInfo.GameType.STORY);
        }
        UIController.current.SetState(GameState.Game);
        instance = this;
        GoogleAnalytics.LogScreenTracking("Level: " + Application.loadedLevelName);
        if (soundFolderOverrides != null && soundFolderOverrides.Length > 0) {
            SoundPlayer.LoadLevel(soundFolderOverrides);
        }
        else {
            SoundPlayer.LoadLevel();
        }

        PickupSpawner.Init();
    }

    // Use this for initialization
    void Start () {
        GameHUDBase hud = GameUI.instance as GameHUDBase;
        GoIndicatorWindow.current.enableIndicator = enableGoIndicator;
        GoIndicatorWindow.current.neverEnable = !enableGoIndicator;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        RenderSettings.ambientLight = Color.black;

        AchievementCompleter.AddAchievementWatcher(AchievementManager.AchievementType.AnOrdinaryGirl);
        AchievementCompleter.AddAchievementWatcher(AchievementManager.AchievementType.SciFiHero);
        AchievementCompleter.AddAchievementWatcher(AchievementManager.AchievementType.GottaSplit);

        if (enableLevelIntro) {
            hud.BeginLevel();
        }
    }
}
