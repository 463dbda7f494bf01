/*
 * Keeps one key map per input device and one active map for each of two player slots, and answers
 * per-player action queries by passing them to those active maps. The first query, key
 * registration or read of the device list triggers LoadInput, which builds the device list and
 * either restores the saved maps and slots or builds default bindings. A query for Players.Any is
 * true as soon as either slot reports the action. Every binding change or device switch writes
 * both the map table and the slots back through SaveManager.
 */
using System.Collections.Generic;
using UnityEngine;

public static class InputMap
{
	/// <summary>
	/// Every known map, keyed by device name; the keyboard entries use the fixed names
	/// "keyboardOne" and "keyboardTwo".
	/// </summary>
	private static Dictionary<string, Map> maps;

	private static List<string> devices;

	private static bool initialized = false;

	/// <summary>
	/// Slot 0 is used for player one and slot 1 for player two, each indexed by the player's
	/// integer value; the Any branches loop over both slots.
	/// </summary>
	private static Map[] activeMaps = new Map[2];

	public static List<string> DeviceNames
	{
		get
		{
			if (devices == null)
			{
				LoadInput();
			}
			return devices;
		}
	}

	/// <summary>
	/// True on the frame the action begins for the chosen player; with Players.Any each slot is
	/// asked in turn and the loop stops at the first true.
	/// </summary>
	public static bool GetActionStart(Players player, InputAction action)
	{
		if (!initialized)
		{
			LoadInput();
		}
		if (player == Players.Any)
		{
			foreach (Map map in activeMaps)
			{
				if (map.GetActionStart(action))
				{
					return true;
				}
			}
			return false;
		}
		return activeMaps[(int)player].GetActionStart(action);
	}

	public static bool GetActionEnd(Players player, InputAction action)
	{
		if (!initialized)
		{
			LoadInput();
		}
		if (player == Players.Any)
		{
			foreach (Map map in activeMaps)
			{
				if (map.GetActionEnd(action))
				{
					return true;
				}
			}
			return false;
		}
		return activeMaps[(int)player].GetActionEnd(action);
	}

	/// <summary>
	/// Like start and end, this loads first if input is not loaded yet; it also loads when the
	/// requested player's slot is empty.
	/// </summary>
	public static bool GetActionStay(Players player, InputAction action)
	{
		if (!initialized)
		{
			LoadInput();
		}
		if (player == Players.Any)
		{
			foreach (Map map in activeMaps)
			{
				if (map.GetActionStay(action))
				{
					return true;
				}
			}
			return false;
		}
		if (activeMaps[(int)player] == null)
		{
			LoadInput();
		}
		return activeMaps[(int)player].GetActionStay(action);
	}

	/// <summary>
	/// Loads only when the requested slot is empty, and returns an empty string when the active map
	/// has no binding for the action.
	/// </summary>
	public static string GetInputName(Players player, InputAction action)
	{
		if (activeMaps[(int)player] == null)
		{
			LoadInput();
		}
		return activeMaps[(int)player].GetActionName(action);
	}

	/// <summary>
	/// Sets the binding on one active map, or on both for Players.Any, then saves immediately, so
	/// each call writes to disk.
	/// </summary>
	public static void RegisterKeypress(Players player, InputAction action, KeyCode key)
	{
		if (!initialized)
		{
			LoadInput();
		}
		if (player == Players.Any)
		{
			foreach (Map map in activeMaps)
			{
				map.RegisterKeypress(action, key);
			}
		}
		else
		{
			activeMaps[(int)player].RegisterKeypress(action, key);
		}
		SaveInput();
	}

	/// <summary>
	/// Rebuilds the device list from scratch on each call: the two keyboard names come first, then
	/// every connected joystick name.
	/// </summary>
	public static void LoadInput()
	{
		devices = new List<string>();
		devices.Add("keyboardOne");
		devices.Add("keyboardTwo");
		string[] joystickNames = Input.GetJoystickNames();
		for (int i = 0; i < joystickNames.Length; i++)
		{
			// A repeated joystick name gets a suffix of one plus the number of listed devices
			// starting with it: with three pads named "Pad", the list becomes "Pad", "Pad (2)" and
			// "Pad (3)".
			if (devices.Contains(joystickNames[i]))
			{
				int count = 1;
				for (int j = 0; j < devices.Count; j++)
				{
					if (devices[j].StartsWith(joystickNames[i]))
					{
						count++;
					}
				}
				joystickNames[i] = joystickNames[i] + " (" + count.ToString() + ")";
			}
			devices.Add(joystickNames[i]);
		}
		// Saved maps and slots are restored as a pair under their two keys; only when no saved
		// maps exist are the defaults built.
		if (SaveManager.HasData("InputMaps"))
		{
			maps = (Dictionary<string, Map>)SaveManager.Load("InputMaps");
			activeMaps = (Map[])SaveManager.Load("SavedInputs");
		}
		else
		{
			InitDefaults();
		}
		initialized = true;
		Debug.Log("Initialized input.  Player One: " + activeMaps[0].name + " || Player Two: " + activeMaps[1].name);
	}

	/// <summary>
	/// Replaces all maps with two keyboard layouts, arrows and letters for player one and keypad
	/// keys for player two, and fills both slots with them.
	/// </summary>
	public static void InitDefaults()
	{
		maps = new Dictionary<string, Map>();
		Map playerOneKeyboard = new Map("Keyboard");
		playerOneKeyboard.RegisterKeypress(InputAction.Left, KeyCode.LeftArrow);
		playerOneKeyboard.RegisterKeypress(InputAction.Right, KeyCode.RightArrow);
		playerOneKeyboard.RegisterKeypress(InputAction.Up, KeyCode.UpArrow);
		playerOneKeyboard.RegisterKeypress(InputAction.Down, KeyCode.DownArrow);
		playerOneKeyboard.RegisterKeypress(InputAction.Henshin, KeyCode.S);
		playerOneKeyboard.RegisterKeypress(InputAction.Shoot, KeyCode.A);
		playerOneKeyboard.RegisterKeypress(InputAction.Kick, KeyCode.Z);
		playerOneKeyboard.RegisterKeypress(InputAction.Jump, KeyCode.X);
		playerOneKeyboard.RegisterKeypress(InputAction.Token, KeyCode.Space);
		playerOneKeyboard.RegisterKeypress(InputAction.Pose, KeyCode.LeftShift);
		playerOneKeyboard.RegisterKeypress(InputAction.Pause, KeyCode.Return);
		playerOneKeyboard.player = Players.One;
		maps.Add("keyboardOne", playerOneKeyboard);
		activeMaps[0] = playerOneKeyboard;
		Map playerTwoKeyboard = new Map("Keyboard");
		playerTwoKeyboard.RegisterKeypress(InputAction.Left, KeyCode.Keypad4);
		playerTwoKeyboard.RegisterKeypress(InputAction.Up, KeyCode.Keypad8);
		playerTwoKeyboard.RegisterKeypress(InputAction.Down, KeyCode.Keypad2);
		playerTwoKeyboard.RegisterKeypress(InputAction.Right, KeyCode.Keypad6);
		playerTwoKeyboard.RegisterKeypress(InputAction.Henshin, KeyCode.KeypadPlus);
		playerTwoKeyboard.RegisterKeypress(InputAction.Shoot, KeyCode.Keypad9);
		playerTwoKeyboard.RegisterKeypress(InputAction.Kick, KeyCode.Keypad5);
		playerTwoKeyboard.RegisterKeypress(InputAction.Jump, KeyCode.Keypad3);
		playerTwoKeyboard.RegisterKeypress(InputAction.Token, KeyCode.Alpha5);
		playerTwoKeyboard.RegisterKeypress(InputAction.Pose, KeyCode.KeypadMinus);
		playerTwoKeyboard.RegisterKeypress(InputAction.Pause, KeyCode.Alpha2);
		playerTwoKeyboard.player = Players.Two;
		maps.Add("keyboardTwo", playerTwoKeyboard);
		activeMaps[1] = playerTwoKeyboard;
		// Only the first device whose lower-cased name starts with "xbox" gets a gamepad map, and
		// that map takes player one's slot in place of the keyboard; the keyboard map stays in the
		// table.
		foreach (string deviceName in DeviceNames)
		{
			if (deviceName.ToLower().StartsWith("xbox"))
			{
				Map gamepad = new Map(deviceName);
				gamepad.RegisterKeypress(InputAction.Jump, KeyCode.Joystick1Button0);
				gamepad.RegisterKeypress(InputAction.Henshin, KeyCode.Joystick1Button1);
				gamepad.RegisterKeypress(InputAction.Kick, KeyCode.Joystick1Button2);
				gamepad.RegisterKeypress(InputAction.Shoot, KeyCode.Joystick1Button3);
				maps.Add(deviceName, gamepad);
				activeMaps[0] = gamepad;
				break;
			}
		}
	}

	public static void SaveInput()
	{
		SaveManager.Save("InputMaps", maps);
		SaveManager.Save("SavedInputs", activeMaps);
		SaveManager.WriteToDisk();
	}

	/// <summary>
	/// Reuses the stored map for the device or creates, stores and assigns a new one, so switching
	/// back to a device keeps its earlier bindings.
	/// </summary>
	public static Map SwitchInput(Players player, string deviceName)
	{
		if (maps.ContainsKey(deviceName))
		{
			activeMaps[(int)player] = maps[deviceName];
		}
		else
		{
			Map map = new Map(deviceName);
			map.player = player;
			activeMaps[(int)player] = map;
			maps.Add(deviceName, map);
		}
		// Axis names always follow the slot, not the map, so a map moved to player two reads
		// player two's joystick axes.
		if (player == Players.One)
		{
			activeMaps[(int)player].xAxes = Map.PlayerOneXAxes;
			activeMaps[(int)player].yAxes = Map.PlayerOneYAxes;
		}
		else
		{
			activeMaps[(int)player].xAxes = Map.PlayerTwoXAxes;
			activeMaps[(int)player].yAxes = Map.PlayerTwoYAxes;
		}
		SaveInput();
		return activeMaps[(int)player];
	}
}
