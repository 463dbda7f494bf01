/*
 * Holds session state for the whole game in static members: the game type, the token and credit
 * counts, the level-select unlock, and the name of the next level for the Loader scene. The static
 * constructor loads saved values on first use, and changes to tokens and credits are saved at
 * once. SetCurrentMode resets the session when play starts from a non-playing state. SetNextLevel
 * and ShoudLoadComic decide what the Loader shows and loads.
 */
using UnityEngine;

public static class GameInfo {
    public static class GameType {
        public const byte ARCADE = 0;
        public const byte STORY = 1;
        public const byte PAUSE = 2;
    }

    private const string LOADER_SCENE = "Loader";
    private const string DEFAULT_NEXT_LEVEL = "1-1";

    public static bool levelSelectUnlocked = false;
    private static string _goToLevel;
    private static byte _type;
    /// <summary>
    /// The values 0, 1 and 2 match the GameType constants for arcade, story and pause, and
    /// isPlaying and isPaused test these raw values.
    /// </summary>
    public static byte type {
        get {
            return _type;
        }
        private set {
            _type = value;
        }
    }
    public static bool isPlaying {
        get {
            return type == 1;
        }
    }
    public static bool isPaused {
        get {
            return type == 2;
        }
    }

    private static byte _storyLevel;
    public static byte storyLevel {
        get {
            return _storyLevel;
        }
        private set {
            _storyLevel = value;
        }
    }

    private static int _tokenCount;
    public static int tokenCount {
        get {
            return _tokenCount;
        }
        private set {
            _tokenCount = value;
        }
    }

    private static int _creditCount;
    public static int creditCount {
        get {
            return _creditCount;
        }
        private set {
            _creditCount = value;
        }
    }

    private static bool _test;
    public static bool test {
        get {
            return _test;
        }
        private set {
            _test = value;
        }
    }

    static GameInfo() {
        _goToLevel = DEFAULT_NEXT_LEVEL;
        Load();
        GameCollection.SetInitialCollection();
    }

    public static void Load() {
        if (SaveManager.HasData("LevelSelectUnlocked")) {
            levelSelectUnlocked = (bool)SaveManager.Load("LevelSelectUnlocked");
        }
        if (SaveManager.HasData("Tokens")) {
            tokenCount = (int)SaveManager.Load("Tokens");
        } else {
            // A first run starts with 4 tokens.
            tokenCount = 4;
        }
        if (SaveManager.HasData("Credits")) {
            creditCount = (int)SaveManager.Load("Credits");
        } else {
            creditCount = 0;
        }
        // A player with no tokens and no credits is given 4 tokens again, so a session can always
        // be started.
        if (tokenCount == 0 && creditCount == 0) {
            tokenCount = 4;
        }
        LoadLanguage();
    }

    public static void LoadLanguage() {
        if (SaveManager.HasData("LanguageSelection")) {
            // The language is stored as an int and cast back to the enum.
            SystemLanguage loadedLanguage = (SystemLanguage)(int)SaveManager.Load("LanguageSelection");
            if (Localizer.currentLanguage != loadedLanguage) {
                Localizer.currentLanguage = loadedLanguage;
            }
        }
    }

    public static void Save() {
        SaveManager.Save("Tokens", tokenCount);
        SaveManager.Save("Credits", creditCount);
        SaveManager.Save("LevelSelectUnlocked", levelSelectUnlocked);
        SaveManager.WriteToDisk();
    }

    public static void SaveLanguage() {
        SaveManager.Save("LanguageSelection", Localizer.currentLanguage);
    }

    public static void UnlockLevelSelect() {
        levelSelectUnlocked = true;
        SaveManager.Save("LevelSelectUnlocked", levelSelectUnlocked);
        SaveManager.WriteToDisk();
    }

    public static void LoadAudioSettings(){
        MusicPlayer.volume = (float)SaveManager.Load("MusicVolume");
        SoundPlayer.volume = (float)SaveManager.Load("SoundVolume");
    }

    public static void LoadGraphicsSettings(){
        Resolution resolution = (Resolution)SaveManager.Load("ScreenResolution");
        bool fullscreen = (bool)SaveManager.Load("Fullscreen");

        Screen.SetResolution(resolution.width, resolution.height, fullscreen);
    }

    public static void SetTokensAndCredits(int tokens, int credits) {
        tokenCount = tokens;
        creditCount = credits;
    }

    public static void AddToken() {
        tokenCount++;
        // The coin collector achievement is complete at 8 tokens collected. ReportProgress adds
        // the value to the stored progress, so only the token just added is passed.
        AchievementManager.ReportProgress(AchievementManager.AchievementType.CoinCollector, 1f / 8);
        Save();
    }

    public static void AddToken(int count) {
        tokenCount = tokenCount + count;
        // Example: adding 2 tokens reports 2 / 8 = 0.25 towards the achievement.
        AchievementManager.ReportProgress(AchievementManager.AchievementType.CoinCollector, ((float)count) / 8);
        Save();
    }

    public static bool UseToken() {
        // Credits are capped at 9: at 9 credits a token is refused and kept.
        if(creditCount >= 9) {
            return false;
        }
        // A token turns into one credit only when one is left and no entity is paused. For
        // example, 3 tokens and 0 credits become 2 tokens and 1 credit.
        if(tokenCount > 0 && !PauseManager.IsPaused(PauseManager.EntityMask.AllEntities)) {
            SoundPlayer.PlaySound("effect_InsertToken");
            tokenCount--;
            creditCount++;
            numTokensAdded++;
            Save();
            return true;
        }
        return false;
    }

    public static bool UseCredit() {
        if(creditCount > 0) {
            creditCount--;
            Save();
            return true;
        }
        return false;
    }

    public static void SetCurrentMode(byte c) {
		// The reset runs only when the current type is neither story nor pause and the test flag
		// is off, for example when LevelInfo switches arcade to story. It also sends the next
		// level back to 1-1. The new type is set after the check either way.
		if (!isPlaying && !isPaused && !test) {
			if (tokenCount == 0 && creditCount == 0) {
				tokenCount = 4;
			}
            Save();
            PlayerSpawner.ResetStats();
            SetNextLevel();
            numTokensAdded = 0;
        }
        type = c;
	}

    public static void LevelEnd() {
        // Achievement checks for the cleared level run before the Loader scene is loaded.
        AchievementCompleter.LevelCleared();
        LoadLoaderScene();
    }

    public static void SetNextLevel() {
        // Leaves the test flag as it is.
        _goToLevel = DEFAULT_NEXT_LEVEL;
    }

    public static void SetNextLevel(string nextLevel, bool gotoStage = false) {
        // The test flag makes the Loader load the MomoCatcher scene before this level, and makes
        // ShoudLoadComic treat Credits differently.
        test = gotoStage;
        _goToLevel = nextLevel;
    }

    /// <summary>
    /// Gets a value indicating whether the next level to be loaded is preceded by a Full Screen Image loading screen, or Comic.        
    /// </summary>
    public static bool ShoudLoadComic() {
		// Traced: outside test, 2-1, 3-1, 4-1 and 5-1 give false, and every other name, Credits
		// included, gives true. In test, only Credits gives false.
		if (!test) {
			if (_goToLevel.Equals("2-1")) {
				return false;
			}
            if (_goToLevel.Equals("3-1")) {
                return false;
            }
            if (_goToLevel.Equals("4-1")) {
                return false;
            }
            if (_goToLevel.Equals("5-1")) {
                return false;
            }
            if (_goToLevel.Equals("Credits")) {
                return true;
            }
        }
        else if (_goToLevel.Equals("Credits")) {
            return false;
        }
		return true;
	}

    public static string GetNextLevel() {
        return _goToLevel;
    }

    public static void LoadLoaderScene() {
        // The Loader scene reads GetNextLevel and test to pick the scene it loads.
        Application.LoadLevel(LOADER_SCENE);
    }

    /// <summary>
    /// The menu starts a game with its player count as the mode, so mode 2 is the two-player game,
    /// where MomoMom joins Momoko.
    /// </summary>
    public static int numPlayers { get { return type == 2 ? 2 : 1; } }
    public static bool isCoop { get { return numPlayers == 2; } }

    /// <summary>
    /// One bit per player in the game (1 Momoko, 2 MomoMom), matched against a dialog node's flags.
    /// </summary>
    public static int PlayerFlags { get { return isCoop ? 3 : 1; } }

    public static class ModeType {
        public const byte Normal = GameType.ARCADE;
    }

    public static bool hardEnemies;
    public static bool bsa;

    /// <summary>
    /// Tokens turned into credits since the game started.
    /// </summary>
    public static int numTokensAdded;
}
