/*
 * Toggles a full pause from the pause buttons or Escape during story or pause mode, while a local
 * Momoko exists and is not in the pit state. Pausing records the current pause mask. Unpausing
 * clears everything and then pauses that mask again, so entities paused before the menu stay
 * paused. Losing app focus pauses the same way.
 */
using UnityEngine;

public class PauseHandler : MonoBehaviour {
    PauseManager.EntityMask previousPauseMask;

    void Awake() {
        // Every scene that adds this handler starts with nothing paused and no leftover handlers.
        PauseManager.UnpauseAll();
        PauseManager.ClearHandlers();
    }

    void Update() {
        if (GameInfo.type == GameInfo.GameType.ARCADE) {
            return;
        }
        if (!PlayerSpawner._instance || !PlayerSpawner.Momoko) {
            return;
        }
        if (!PlayerSpawner.Momoko.isLocalPlayer|| PlayerSpawner.Momoko._playerState == PlayerState.Pit) {
            return;
        }
        CheckPause();
    }

    void CheckPause() {
        //Toggle pause
        if (cInput.GetButtonDown("Pause1") || cInput.GetButtonDown("Pause2") || Input.GetKeyDown(KeyCode.Escape)) {
            // While a game-over, options, yes/no or cheat window is open, the pause button is left
            // to that window.
            if (!CheckPauseMenus()) {
                if (PauseManager.IsPaused(PauseManager.EntityMask.AllEntities)) {
                    GrayscaleEffect.Instance.FadeOut();
                    PauseManager.UnpauseAll();
                    PauseManager.PauseEntities(previousPauseMask);
                    MomoInput.canPause = false;
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                }
                else {
                    previousPauseMask = PauseManager.mask;
                    PauseManager.PauseEntities(PauseManager.EntityMask.AllEntities);
                    MomoInput.canPause = true;
                    Screen.sleepTimeout = SleepTimeout.SystemSetting;
                }
            }
        }
    }

    void OnApplicationFocus(bool hasFocus) {
        // Regaining focus does not unpause; the player resumes with the pause button.
        if (!hasFocus) { 
            if (!PauseManager.IsPaused(PauseManager.EntityMask.AllEntities)) {
                previousPauseMask = PauseManager.mask;
                PauseManager.PauseEntities(PauseManager.EntityMask.AllEntities);
                MomoInput.canPause = true;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as one of the named windows is open, and an empty array gives false.
    /// </summary>
    bool WindowsOpen(string[] windows) {
        GameUI UI = GameUI.instance;
        foreach(string window in windows) {
            if (UI.IsWindowOpen(window)) {
                return true;
            }
        }
        return false;
    }

	bool CheckPauseMenus() {
		GameUI UI = GameUI.instance;
		if(UI.IsWindowOpen("GameOverWindow") || UI.IsWindowOpen("InGameOptions") || UI.IsWindowOpen("YesNoPrompt") || UI.IsWindowOpen("CheatMenuWindow")) {
			return true;
		}
		return false;
    }
}
