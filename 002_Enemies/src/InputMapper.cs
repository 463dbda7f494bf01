/*
 * Waits for the next key press and binds it to an action chosen by RemapKey, then runs the
 * caller's callback once. Capture stays active until a key is found in the scanned ranges, checked
 * on every Update.
 */
using System;
using UnityEngine;

public class InputMapper : MonoBehaviour
{
	private InputAction pendingAction;

	private Action onMapped;

	private Players pendingPlayer = Players.Any;

	public InputMapper()
	{
	}

	private void Update()
	{
		if (this.pendingAction == InputAction.None)
		{
			return;
		}
		KeyCode firstKey;
		KeyCode lastKey;
		switch (this.pendingPlayer)
		{
		case Players.One:
			firstKey = KeyCode.Joystick1Button0;
			lastKey = KeyCode.Joystick1Button19;
			break;
		case Players.Two:
			firstKey = KeyCode.Joystick2Button0;
			lastKey = KeyCode.Joystick2Button19;
			break;
		default:
			firstKey = KeyCode.Backspace;
			lastKey = KeyCode.Menu;
			break;
		}
		// Player One or Two scans only that joystick's 20 buttons; any other player value scans
		// the keyboard range from Backspace to Menu.
		for (KeyCode key = firstKey; key <= lastKey; key++)
		{
			if (Input.GetKeyDown(key))
			{
				InputMap.RegisterKeypress(this.pendingPlayer, this.pendingAction, key);
				Debug.Log(string.Concat(new object[] { "Successfully mapped ", this.pendingAction, " to ", key, " for player ", this.pendingPlayer }));
				if (this.onMapped != null)
				{
					this.onMapped.Invoke();
					this.onMapped = null;
				}
				this.pendingAction = InputAction.None;
				this.pendingPlayer = Players.Any;
				break;
			}
		}
		// If no key in the first range was pressed, the keyboard range is tried as well, so a
		// keyboard key can also be bound for a joystick player; this is skipped once the first
		// loop has bound a key.
		if (this.pendingAction != InputAction.None && Input.anyKeyDown)
		{
			for (KeyCode key = KeyCode.Backspace; key <= KeyCode.Menu; key++)
			{
				if (Input.GetKeyDown(key))
				{
					InputMap.RegisterKeypress(this.pendingPlayer, this.pendingAction, key);
					Debug.Log(string.Concat(new object[] { "Successfully mapped ", this.pendingAction, " to ", key, " for player ", this.pendingPlayer }));
					if (this.onMapped != null)
					{
						this.onMapped.Invoke();
						this.onMapped = null;
					}
					this.pendingAction = InputAction.None;
					this.pendingPlayer = Players.Any;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Starts capture: the action's binding is first overwritten and saved with the value -1, and
	/// the callback is added to any earlier one, so all added callbacks run on the next successful
	/// bind and are then cleared.
	/// </summary>
	public void RemapKey(HardwareInputType hardware, Players player, InputAction action, Action callback)
	{
		InputMap.RegisterKeypress(player, action, (KeyCode)(-1));
		this.pendingPlayer = player;
		this.pendingAction = action;
		this.onMapped += callback;
		Debug.Log(string.Concat(new object[] { "Registering hardware: ", hardware, ", ", player, ", ", action }));
	}
}
