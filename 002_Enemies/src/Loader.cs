/*
 * Runs the scene between levels. It starts loading the next scene in the background with
 * activation held back, shows comic pages from a ComicSpawner on the same object, and lets the
 * next scene appear only after the last page. Input pages the comic forward or back, and on the
 * final page a fade runs before RunLevel releases the load.
 */
using UnityEngine;

public class Loader : MonoBehaviour {
    private const string COMIC_PATH = "Comics/Comic_";
    AsyncOperation async;
    ComicSpawner comicObject;
    bool hasInput;

    public string comicPath {
        get {
            return COMIC_PATH + GameInfo.GetNextLevel();
        }
    }

    public string nextLevel {
        get {
            return GameInfo.GetNextLevel();
        }
    }

    public string creditScene {
        get {
            return "MomoCatcher";
        }
    }

    void Awake() {
        // 10 / 5.625 is about 1.778, the 16:9 ratio.
        const float requestedAspectRatio = 10.0f / 5.625f;
        camera.rect = GameCamera.CalculateScreenRect(requestedAspectRatio, requestedAspectRatio);
    }

    // Use this for initialization
    void Start() {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        LoadNextLevel();
        comicObject = gameObject.GetComponent<ComicSpawner>();
        if (comicObject != null) {
            // When the comic is already at its final page, the level is released at once with no
            // fade, and input is locked.
            if (comicObject.FinalComic) {
                hasInput = true;
                RunLevel();
            } else {
                ScreenFader.FadeScreen(Color.white, 0.5f, null);
                comicObject.Advance();
            }
        }
        Resources.UnloadUnusedAssets();
    }

    void LoadNextLevel() {
        if (GameInfo.test) {
            // In test mode the MomoCatcher scene loads instead of the stored level name.
            async = Application.LoadLevelAsync(creditScene);
        }
        else {
            async = Application.LoadLevelAsync(nextLevel);
        }
        // The loaded scene stays inactive until RunLevel sets this back to true.
        async.allowSceneActivation = false;
    }

    void RunLevel() {
        if (comicObject)
            comicObject.Unload();
        if (GameInfo.test) {
            // Clears the test flag but keeps the name, so the next Loader visit loads that level
            // itself.
            GameInfo.SetNextLevel(nextLevel, false);
        }
        async.allowSceneActivation = true;
    }

    void Update() {
        // This is set once the final page is reached, so the fade and RunLevel start only once.
        if (hasInput) {
            return;
        }
        if (Advance()) {
            if (comicObject) {
                if (comicObject.FinalComic) {
                    hasInput = true;
                    ScreenFader.FadeScreen(Color.clear, 0.25f, RunLevel);
                } 
                else {
                    comicObject.Advance();
                }
            }
        } else if (Retreat()) {
            if (comicObject) {
                comicObject.Retreat();
            }
        }
    }

    private bool Advance() {
        return cInput.GetButtonDown("Jump1") ||
            cInput.GetButtonDown("Jump2") ||
            cInput.GetButtonDown("Henshin1") ||
            cInput.GetButtonDown("Henshin2") ||
            cInput.GetButtonDown("ConfirmA") ||
            cInput.GetButtonDown("ConfirmB") ||
            cInput.GetButtonDown("Token1") ||
            cInput.GetButtonDown("Token2") ||
            cInput.GetButtonDown("Right1") ||
            cInput.GetButtonDown("Right2") ||
            Input.GetMouseButtonDown(0);
    }

    private bool Retreat() {
        return cInput.GetButtonDown("Kick1") ||
            cInput.GetButtonDown("Kick2") ||
            cInput.GetButtonDown("BackA") ||
            cInput.GetButtonDown("BackB") ||
            cInput.GetButtonDown("Pose1") ||
            cInput.GetButtonDown("Pose2") ||
            cInput.GetButtonDown("Left1") ||
            cInput.GetButtonDown("Left2") || 
            Input.GetMouseButtonDown(1) ||
            Input.GetKeyDown( KeyCode.Escape );
    }
}
