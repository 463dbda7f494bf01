/*
 * Unpauses everything and switches the UI to main-menu state on awake.
 */
using UnityEngine;

public class MenuStarter : MonoBehaviour 
{
	void Awake () 
	{
		PauseManager.UnpauseAll();
		UIController.current.SetState(GameState.MainMenu);
	}
}
