/*
 * Polls each frame, through an attached update timer, for the button of the InputAction held in
 * Priority; pressing it finishes the event and destroys that timer.
 */
using UnityEngine;

public class WaitForInput : BaseEvent {
	Timer timer;
	
	public override void StartEvent ()
	{
		timer = Timer.AttachToUpdate (Update, true);
	}
	
	void Update()
	{
		// Polling is skipped while PauseManager reports the Unpausable mask as paused.
		if(PauseManager.IsPaused(PauseManager.EntityMask.Unpausable))
			return;
		
		InputAction input = (InputAction)Priority;
		// The key is the action's name with 1 appended.
		string actionKey = input.ToString() + "1";
		if(cInput.GetButtonDown (actionKey))
		{
			Finished();
		}
	}
	
	public override void Finished()
	{
		base.Finished ();
		GameObject.Destroy (timer.gameObject);
	}
}
