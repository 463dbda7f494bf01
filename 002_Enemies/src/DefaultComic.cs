/*
 * Plays the first comic with a fixed page list and music, and pages through it from input in
 * Update. Start fades the screen and shows page 0 before the base class starts the music. A
 * forward press on the last page fades out and then loads the "Loader" scene, while a back press
 * retreats.
 */
using UnityEngine;

public class DefaultComic : ComicSpawner {
    /// <summary>
    /// Cleared once the closing fade starts, so input during the fade is ignored.
    /// </summary>
    private bool readyForKeyBoardInput = true;
    private const string ComicOnePath = "Prefabs/Music/Comic1";
    private readonly string[] ComicOne = {"comic1-1", "comic1-2", "comic1-3", "comic1-4"};

    protected override void Start () {
        // Advance runs before base.Start, so page 0 (index -1 to 0) is loaded before the music.
        ScreenFader.FadeScreen(Color.white, 0.5f);
        Advance ();
        base.Start();
    }

    void Update() {
        if (!readyForKeyBoardInput) return;
        // Forward is checked first, so if both kinds of press come in the same frame, only forward
        // is acted on.
        if (Forward ()) {
            if (FinalComic) {
                readyForKeyBoardInput = false;
                ScreenFader.FadeScreen(new Color(1, 1, 1, 0), 0.5f, LoadNextLevel);
            } else {
                Advance ();
            }
        } else if (Back ()) {
            Retreat();
        }
    }

    bool Back() {
        return
            cInput.GetButtonDown ("Kick1") ||
            cInput.GetButtonDown ("Kick2") ||
            cInput.GetButtonDown ("BackA") ||
            cInput.GetButtonDown ("BackB") ||
            cInput.GetButtonDown ("Pose1") ||
            cInput.GetButtonDown ("Pose2") ||
            cInput.GetButtonDown ("Left1") ||
            cInput.GetButtonDown ("Left2") ||
            Input.GetMouseButtonDown(1) ||
            Input.GetKeyDown(KeyCode.Escape);
    }
    
    bool Forward() {
        return cInput.GetButtonDown ("Jump1") ||
            cInput.GetButtonDown ("Jump2") ||
            cInput.GetButtonDown ("Henshin1") ||
            cInput.GetButtonDown ("Henshin2") ||
            cInput.GetButtonDown ("ConfirmA") ||
            cInput.GetButtonDown ("ConfirmB") ||
            cInput.GetButtonDown ("Token1") ||
            cInput.GetButtonDown ("Token2") ||
            cInput.GetButtonDown ("Right1") ||
            cInput.GetButtonDown ("Right2") ||
            Input.GetMouseButtonDown(0);
    }

    /// <summary>
    /// These overrides skip GameInfo and GameCollection, so the pages and music are always those of
    /// comic 1.
    /// </summary>
    public override string[] GetComic()
    {
        return ComicOne;
    }

    public override string GetMusic()
    {
        return ComicOnePath;
    }

    private static void LoadNextLevel()
    {
        Application.LoadLevel("Loader");
    }
}
