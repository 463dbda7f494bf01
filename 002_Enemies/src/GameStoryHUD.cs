/*
 * Adds one hook to the base HUD: player one's death opens the game-over window.
 */
using UnityEngine;

public class GameStoryHUD : GameHUDBase {
    protected override void Start()
    {
        base.Start();
        
		PlayerSpawner.RegisterForEvent(Players.One, PlayerMessages.Death, CheckDeath);

    }
}
