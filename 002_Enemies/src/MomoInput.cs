/*
 * Maps two players' game actions to keyboard keys, joystick buttons and joystick axes through the
 * cInput library, and answers per-player action queries for gameplay code. MomoInput.Init must run
 * first: it loads the saved "Controls" data or builds defaults from platform tables that line up
 * by index with the twelve action names, and it fills the key-name caches that FetchKey and
 * FetchUsedKey read. Each cInput action name is an action plus a player number such as "Jump1",
 * and GetActionStart, GetActionStay and GetActionEnd build the same names. PlayerInputSettings
 * keeps one player's binding list, loaded from SaveManager under a key of player number and
 * controller type or taken from a Resources preset, and pushes it into cInput through
 * MomoInput.SetKey.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class PlayerInputSettings 
{
	/// <summary>
	/// Any controller number above 3 passed to AssignInput is raised to this value, which marks the
	/// keyboard path: 255 is stored as ControllerNum 254 and no joystick name is read.
	/// </summary>
	private const int MAXIMUM_CONTROLLERS_INDEX_SUPPORTED = 255;

	public Players player; // Holds the Player
	/// <summary>
	/// Zero-based controller slot set by AssignInput, so input 1 becomes 0. CommitBindings prefixes
	/// axis bindings with this value plus one, so slot 0 yields "Joy1 Axis ...", and it skips the
	/// cInput push when this equals ControllerNum.Keyboard.
	/// </summary>
	public ControllerNum num;
	/// <summary>
	/// Chooses the preset asset in GetInputDef and forms part of the save key, so changing it
	/// changes which saved bindings AssignInput finds.
	/// </summary>
	public ControllerType controllerType;
	
	// Holds the assigned input from the Assignment Menu
	public string[] inputBindings = new string[0];
	/// <summary>
	/// One-based player number, computed as (int)player + 1; it is appended to action names and
	/// starts the save key.
	/// </summary>
	public int id
	{
		get { return (int) player + 1; }
	}

	/// <summary>
	/// Numbers 1 to 3 read the joystick name at index num - 1 to pick the type, and anything above
	/// 3 means keyboard. Saved bindings under GenerateKey are loaded when present, otherwise the
	/// preset's primary bindings are used. With committed true they are pushed to cInput; with
	/// false, ResetBindings replaces them again with the preset. Example: num 2 reads joystick name
	/// index 1 and stores ControllerNum 1.
	/// </summary>
	public void AssignInput(int num, Players _player = Players.One, bool committed = false)
	{
		player = _player;

		if (num > 3) num = MAXIMUM_CONTROLLERS_INDEX_SUPPORTED;

		this.num = (ControllerNum) ((byte) num - 1);
		if (num < MAXIMUM_CONTROLLERS_INDEX_SUPPORTED)
		{
			string controllerName = Input.GetJoystickNames()[num - 1];
			controllerType = GetControllerType(controllerName);
		}
		else
		{
			controllerType = ControllerType.Keyboard;
		}
		
		// The key includes controllerType, so it must be built after the type is chosen above;
		// player id 1 with an Xbox360 pad gives "1Xbox360".
		string savedKey = GenerateKey();
		if(SaveManager.HasData(savedKey))
		{
			string load = SaveManager.Load(savedKey) as string;
			LoadExternal(load);
		}
		else
		{
			inputBindings = GenerateBindings();
		}
		
		if (committed)
			CommitBindings();			// Sets the definitive inputs
		else
			ResetBindings();			// Sets the generic inputs
	}

	/// <summary>
	/// Sets player and type directly without touching num or saved data, then loads that type's
	/// preset bindings; nothing is pushed to cInput.
	/// </summary>
	public void AssignInput(Players _player, ControllerType _controller)
	{
		player = _player;
		controllerType = _controller;
		
		ResetBindings();
	}

	public void ResetBindings()
	{
		inputBindings = GenerateBindings();
	}

	/// <summary>
	/// Slots are offset by one from the enum's numeric value, so an action whose value is 1 writes
	/// slot 0; GetBindingAction(string) reverses this with i + 1.
	/// </summary>
	public void ChangeBinding(InputAction action, string value)
	{
		int key = (byte) action - 1;
		
		inputBindings[key] = value;
	}

	/// <summary>
	/// Turns preset-relative bindings into device names, e.g. "Axis 6-" with num 0 becomes "Joy1
	/// Axis 6-", and button entries get num's enum name as a prefix. It then registers them in
	/// cInput under each preset action name plus id. Prefixes are written into inputBindings in
	/// place, so a second call prefixes again.
	/// </summary>
	public void CommitBindings()
	{
		string[] actions = GenerateActions();

		for (int i = 0; i < inputBindings.Length; i++)
		{
			if (inputBindings[i].Contains("Axis"))
			{
				inputBindings[i] = "Joy" + ((byte) num + 1) + " " + inputBindings[i];
			}
			else if (inputBindings[i].Contains("Button"))
			{
				inputBindings[i] = num.ToString() + inputBindings[i];
			}
		}

		// Actions and inputBindings are paired by index, so inputBindings needs at least as many
		// entries as the preset has bindings.
		for (int i = 0; i < actions.Length; i++)
		{
			actions[i] += id;
			
			// For the keyboard slot the prefixed names are still stored locally, but nothing
			// reaches cInput.
			if (num != ControllerNum.Keyboard)
			{
				SetBinding(actions[i], inputBindings[i]);
			}
		}
	}

	public void SetControllerType(string controllerRaw)
	{
		controllerType = GetControllerType(controllerRaw);
	}

	/// <summary>
	/// Builds a Resources path from the type name, and every non-keyboard type gets the _OSX
	/// suffix; Xbox360 loads "Input/Presets/Xbox360_OSX".
	/// </summary>
	public InputDefinition GetInputDef()
	{
		string controlFile = "Input/Presets/" + controllerType;

		if (controllerType != ControllerType.Keyboard)
		{
			controlFile += "_OSX";
		}

		return Resources.Load<InputDefinition>(controlFile);
	}

	/// <summary>
	/// Parses the text GetExternal produces: the number before '&amp;' is the controller type, and
	/// after it every binding is preceded by '*', so the split yields an empty first entry. The
	/// loop moves each entry one place left to drop it; the array keeps its length.
	/// </summary>
	public void LoadExternal(string rawInput)
	{
		controllerType = (ControllerType) (byte) int.Parse(rawInput.Split('&')[0]);

		string[] bindings = rawInput.Split('&')[1].Split('*');
		for (int i = 0; i < bindings.Length - 1; i++)
		{
			bindings.SetValue(bindings[i + 1], i);
		}
		inputBindings = bindings;
	}
	/// <summary>
	/// Format is the type's number, '&amp;', then '*' before each binding; type value 2 with
	/// bindings A and B gives "2&amp;*A*B".
	/// </summary>
	public string GetExternal()
	{
		string rawInput = (int) controllerType + "&";
		foreach (string binding in inputBindings)
		{
			rawInput += "*" +  binding;
		}
		
		return rawInput;
	}

	/* Helper Methods */
	public string GenerateKey()
	{
		// Player id followed by the type name, so each player keeps separate saved bindings per
		// controller type.
		string newKey = id + controllerType.ToString();
		return newKey;
	}

	/// <summary>
	/// Looks up by position in the enum's value array, not by numeric value; an index past the end
	/// throws.
	/// </summary>
	public InputAction GetBindingAction(int index)
	{
		InputAction[] actions = EnumUtil.GetValues<InputAction>();
		return actions[index];
	}

	/// <summary>
	/// Returns the action for the first slot whose binding contains the text as a substring, so
	/// "Button1" also matches an earlier "Button10" entry. Slot i maps to enum position i + 1, and
	/// no match gives InputAction.None.
	/// </summary>
	public InputAction GetBindingAction(string binding)
	{
		for (int i = 0; i < inputBindings.Length; i++)
		{
			if (inputBindings[i].Contains(binding))
			{
				return GetBindingAction(i + 1);
			}
		}

		return InputAction.None;
	}

	/// <summary>
	/// Searches enum positions 1 to Length - 2 and reads slot position - 1. An action not found
	/// there, including the first and last enum values, leaves key at Length - 3, so that slot is
	/// returned instead.
	/// </summary>
	public string GetBindingName(InputAction action)
	{
		InputAction[] actions = EnumUtil.GetValues<InputAction>();

		int key = 0;
		for (int i = 1; i < actions.Length - 1; i++)
		{
			key = i - 1;
			if (action == actions[i])
				break;
		}

		return inputBindings[key];
	}

	/// <summary>
	/// Preset action names in preset order; CommitBindings appends the player id to each.
	/// </summary>
	private string[] GenerateActions()
	{
		InputDefinition input = GetInputDef();
		string[] actions = new string[input.bindings.Length];

		for (int i = 0; i < input.bindings.Length; i++)
		{
			actions[i] = input.bindings[i].action.ToString();
		}

		return actions;
	}

	/// <summary>
	/// Copies each preset entry's primary_binding, giving an array the same length and order as
	/// GenerateActions.
	/// </summary>
	private string[] GenerateBindings()
	{
		InputDefinition input = GetInputDef();
		string[] bindings = new string[input.bindings.Length];

		for (int i = 0; i < input.bindings.Length; i++)
		{
			bindings[i] = input.bindings[i].primary_binding;
		}

		return bindings;
	}

	/// <summary>
	/// Case-sensitive substring match: "Xbox" or "XBOX" give Xbox360, "PS3" or "Playstation" give
	/// PS3, anything else Generic. Unlike MomoInput.GetControlType, lower-case "playstation" falls
	/// to Generic here.
	/// </summary>
	ControllerType GetControllerType(string controllerRaw)
	{
		if (controllerRaw.Contains("Xbox") || controllerRaw.Contains("XBOX"))
		{
			return ControllerType.Xbox360;
		}
		if (controllerRaw.Contains("PS3") || controllerRaw.Contains("Playstation"))
		{
			return ControllerType.PS3;
		}

		return ControllerType.Generic;
	}
	
	/// <summary>
	/// Goes through MomoInput.SetKey, so the action is created or changed as needed, with an empty
	/// secondary.
	/// </summary>
	private void SetBinding(string action, string value)
	{
		MomoInput.SetKey(action, value);
	}
}

/// <summary>
///	Compatibility class between Momo.Input and Unity.Input.
/// </summary>
public static class MomoInput
{
	/// <summary>
	/// Names of every KeyCode, filled by Init; FetchUsedKey and GetAllKeysThisFrame scan it, so
	/// they need Init to have run.
	/// </summary>
	private static string[] allKeys;
	/// <summary>
	/// Snapshot of the KeyCode names cInput had not bound when Init ran; FetchKey scans it, and it
	/// is not refreshed when bindings change later.
	/// </summary>
	private static string[] unboundKeys;

    /// <summary>
    /// One settings object per player; both start with the Players default value until Init sets
    /// the second to Players.Two.
    /// </summary>
    public static PlayerInputSettings[] playerControls = new PlayerInputSettings[] { new PlayerInputSettings(), new PlayerInputSettings() };
    /// <summary>
    /// When true, GetActionStay, GetActionStart and GetActionEnd return false; cInput itself is not
    /// suspended by this flag.
    /// </summary>
    public static bool _suspended = false;
    public static bool canPause;
	
	public class ControllerDefinition
	{
		public string name;
		public string[] bindings;
	}

	/// <summary>
	/// Controller family that GetControlType derives from a joystick name.
	/// </summary>
	public enum ControlDef : byte
	{
		None = 0,
		Joystick,
		Xbox360,
		PS3,
		Shield,
		Mojo
	}

	/// <summary>
	/// Device family from GetPlatform; Android devices are split further by SystemInfo.deviceModel.
	/// </summary>
	public enum PlatformDef : byte
	{
		Unknown = 0,
		Windows,
		Android,
		PS3,
		Xbox,
		Shield,
		OUYA,
		OSX,
		iOS,
		Mojo
	}

    #region KeyCodes
    /// <summary>
    /// Twelve action base names. Every platform and keyboard table below is read with the same
    /// index, so entry i of each table binds action i, and any reordering must be mirrored in all
    /// of them.
    /// </summary>
    private static readonly string[] minControls = 
	{
		"Left", 
		"Right", 
		"Up", 
		"Down", 
		"Jump", 
		"Henshin", 
		"Shoot", 
		"Kick", 
		"Pose", 
		"Token",
        "Pause",
        "Select"
    };
	
	/// <summary>
	/// Player one's keyboard keys, used as the secondary binding: Left1 gets LeftArrow and Jump1
	/// gets X.
	/// </summary>
	private static readonly string[] minControls_keyboard1 = 
	{
        "LeftArrow", 
		"RightArrow", 
		"UpArrow", 
		"DownArrow", 
		"X", 
		"S", 
		"A", 
		"Z", 
		"LeftShift",
		"Space",
        "Return",
        "Backspace"
    };
	
	/// <summary>
	/// Player two's keyboard keys on the numeric keypad, in minControls order.
	/// </summary>
	private static readonly string[] minControls_keyboard2 = 
	{
        "Keypad4", 
		"Keypad6", 
		"Keypad8", 
		"Keypad2", 
		"Keypad1", 
		"Keypad3", 
		"Keypad7", 
		"Keypad9",
		"Keypad0",
        "Keypad5",
        "KeypadPlus",
        "KeypadMinus"
    };

	/// <summary>
	/// Unprefixed joystick inputs; the defaults code turns "Axis 6-" into "Joy1 Axis 6-" and
	/// "Button0" into "Joystick1Button0" for player one.
	/// </summary>
	private static readonly string[] minControls_Win =
	{
		"Axis 6-", 
		"Axis 6+", 
		"Axis 7+", 
		"Axis 7-", 
		"Button0", 
		"Button1", 
		"Button3", 
		"Button2", 
		"Button4", 
		"Button5",
		"Button7", 
		"Button6"
	};

	private static readonly string[] minControls_Android =
	{
		"Axis 5-", 
		"Axis 5+", 
		"Axis 6+", 
		"Axis 6-", 
		"Button1", 
		"Button2", 
		"Button3", 
		"Button0", 
		"Button4", 
		"Button5",
		"Button0", 
		"Button8"
	};

	private static readonly string[] minControls_OSX =
	{
		"Button7",
		"Button5",
		"Button4",
		"Button6",
		"Button14",
		"Button13",
		"Button12",
		"Button15",
		"Button11",
		"Button10",
		"Button3",
		"Button0"
	};
	
	private static readonly string[] minControls_OUYA =
	{
		"Axis 5-", 
		"Axis 5+", 
		"Axis 6-", 
		"Axis 6+", 
		"Button0", 
		"Button1", 
		"Button3", 
		"Button2", 
		"Button4", 
		"Button5",
		"Button10", 
		"Button6"
	};
	
	/// <summary>
	/// Stick axes 1 to 4 in controls_definedAxis order, used by GetPlatformAxes for Shield or Mojo
	/// pads.
	/// </summary>
	private static readonly string[] controls_conflictingAxis =
	{
		"Axis 1-", 
		"Axis 1+", 
		"Axis 2+", 
		"Axis 2-", 
		"Axis 3-",
		"Axis 3+",
		"Axis 4+",
		"Axis 4-"
	};
	
	/// <summary>
	/// Stick action base names paired by index with the axis tables; InitControlAxes appends the
	/// player number, e.g. LS_Left1.
	/// </summary>
	private static readonly string[] controls_definedAxis =
	{
		"LS_Left", 
		"LS_Right", 
		"LS_Down", 
		"LS_Up",
		"RS_Left",
		"RS_Right",
		"RS_Down",
		"RS_Up"
	};

    /// <summary>
    /// On Xbox pads the right stick reads axes 4 and 5, where ps3Axes uses 3 and 4.
    /// </summary>
    private static readonly string[] xboxAxes = 
    {
        "Axis 1-",
        "Axis 1+",
        "Axis 2+",
        "Axis 2-",
        "Axis 4-",
        "Axis 4+",
        "Axis 5+",
        "Axis 5-"
    };

    private static readonly string[] ps3Axes = 
    {
        "Axis 1-",
        "Axis 1+",
        "Axis 2+",
        "Axis 2-",
        "Axis 3-",
        "Axis 3+",
        "Axis 4+",
        "Axis 4-"
    };
	
	
	/// <summary>
	/// cInput names of the six menu actions, paired by index with a platform menu button table and
	/// with defaultMenuConfirmInputs.
	/// </summary>
	private static readonly string[] controls_platformMenuInputs =
	{
		"ConfirmA",
		"ConfirmB",
		"BackA",
		"BackB",
		"PageLeft",
		"PageRight"
	};
	
	private static readonly string[] controls_Win_MenuInputs =
	{
		"JoystickButton0",
		"JoystickButton1",
		"JoystickButton2",
		"JoystickButton3",
		"JoystickButton4",
		"JoystickButton5"
	};
	
	private static readonly string[] controls_OSX_MenuInputs =
	{
		"JoystickButton14",
		"JoystickButton13",
		"JoystickButton12",
		"JoystickButton15",
		"JoystickButton11",
		"JoystickButton10"
	};
	
	private static readonly string[] controls_Android_MenuInputs =
	{
		"JoystickButton1",
		"JoystickButton2",
		"JoystickButton0",
		"JoystickButton3",
		"JoystickButton4",
		"JoystickButton5"
	};

	private static readonly string[] controls_OUYA_MenuInputs =
	{
		"JoystickButton0",
		"JoystickButton1",
		"JoystickButton2",
		"JoystickButton3",
		"JoystickButton4",
		"JoystickButton5"
	};

	/// <summary>
	/// Confirm button pairs by pad type that GetConfirmButtons returns; GetConfirm prefixes each
	/// with "Joystick" and the pad number.
	/// </summary>
	private static readonly string[] controls_Win_MenuInputs_positive =
	{
		"Button0",
		"Button1"
	};
	
	private static readonly string[] controls_OSX_MenuInputs_positive =
	{
		"Button14",
		"Button13"
	};

	private static readonly string[] controls_Xbox_MenuInputs =
	{
		"Button1",
		"Button2"
	};
	
	private static readonly string[] controls_Xbox_MenuInputs_positive =
	{
		"Button2",
		"Button3"
	};

	private static readonly string[] controls_OSX_MenuInputs_negative =
	{
		"Button12",
		"Button15"
	};

	private static readonly string[] controls_Win_MenuInputs_negative =
	{
		"Button0",
		"Button3"
	};

	/// <summary>
	/// Keyboard secondaries for the six menu actions in controls_platformMenuInputs order, so BackA
	/// also gets A and PageRight gets Space.
	/// </summary>
	private static readonly string[] defaultMenuConfirmInputs =
	{
		"X",
		"S",
		"A",
		"Z",
		"LeftShift",
		"Space"
	};

	/// <summary>
	/// Creates the cInput action if it is not defined, otherwise rebinds it, so the defaults code
	/// works on both a cleared and a loaded setup.
	/// </summary>
	public static void SetKey(string command, string primary, string secondary = "")
	{
		if (cInput.IsKeyDefined(command))
		{
			cInput.ChangeKey(command, primary, secondary);
		}
		else
		{
			cInput.SetKey(command, primary, secondary);
		}
	}

	/// <summary>
	/// Android is narrowed by deviceModel substrings checked in the order OUYA, NVIDIA SHIELD, then
	/// MOJO or M.O.J.O; any platform not listed stays Unknown.
	/// </summary>
	public static PlatformDef GetPlatform()
	{
		PlatformDef platform = PlatformDef.Unknown;
		RuntimePlatform runtimeplatform = Application.platform;

		switch (runtimeplatform)
		{
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsWebPlayer:
				platform = PlatformDef.Windows;
				break;
			case RuntimePlatform.PS3:
				platform = PlatformDef.PS3;
				break;
			case RuntimePlatform.XBOX360:
				platform = PlatformDef.Xbox;
				break;
			case RuntimePlatform.Android:
				if (SystemInfo.deviceModel.Contains("OUYA"))
					platform = PlatformDef.OUYA;
				else if (SystemInfo.deviceModel.Contains("NVIDIA SHIELD"))
					platform = PlatformDef.Shield;
				else if (SystemInfo.deviceModel.Contains("MOJO") || SystemInfo.deviceModel.Contains("M.O.J.O"))
					platform = PlatformDef.Mojo;
				else
					platform = PlatformDef.Android;
				break;
			case RuntimePlatform.IPhonePlayer:
				platform = PlatformDef.iOS;
				break;
			case RuntimePlatform.OSXDashboardPlayer:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXWebPlayer:
				platform = PlatformDef.OSX;
				break;
			default:
				break;
		}

		return platform;
	}

	/// <summary>
	/// joyNum is a zero-based index into Input.GetJoystickNames; an index past the end, or a name
	/// that is "None" or empty, gives None. The name is checked for PS3 variants, then Xbox. Any
	/// other named pad counts as Shield on a device whose model contains NVIDIA SHIELD, otherwise
	/// as Joystick.
	/// </summary>
	public static ControlDef GetControlType(int joyNum)
	{		
		ControlDef controlType = ControlDef.None;

		if (Input.GetJoystickNames().Length - 1 < joyNum)
		{
			return controlType;
		}

		string joystickName = Input.GetJoystickNames()[joyNum];

		if (joystickName == "None" || joystickName == string.Empty)
		{
			return ControlDef.None;
		}

		if (joystickName.Contains("PS3") || joystickName.Contains("Playstation") || joystickName.Contains("playstation") || joystickName.Contains("PLAYSTATION"))
		{
			controlType = ControlDef.PS3;
		}
		else if (joystickName.Contains("Xbox") || joystickName.Contains("XBOX"))
		{
			controlType = ControlDef.Xbox360;
		}
		else if (SystemInfo.deviceModel.Contains("NVIDIA SHIELD"))
		{
			controlType = ControlDef.Shield;
		}
		else
		{
			controlType = ControlDef.Joystick;
		}

		return controlType;
	}
	
	/// <summary>
	/// cInput stays suspended while bindings are rebuilt. Without saved "Controls" data, cInput is
	/// cleared and defaults are built. Loaded data that lacks a required action gets every default
	/// re-applied over it. The unbound-key snapshot is taken only after bindings are final.
	/// </summary>
	public static void Init()
	{
        playerControls[1].player = Players.Two;

        cInput.suspendControls = true;

        allKeys = Enum.GetNames(typeof(KeyCode));

        if (!SaveManager.HasData("Controls"))
		{
			cInput.ResetInputIndex();

			cInput.Clear();

			InitDefaults();
		}
		else
		{
			string data = SaveManager.Load("Controls") as string;
			
			cInput.LoadExternal(data);

			if (!MinControlsInitialized())
			{
				InitDefaults();
			}
		}

		unboundKeys = GetUnboundKeyStrings();
		
		cInput.suspendControls = false;
	}

	/// <summary>
	/// Binds both players, the menu actions and the stick axes, then saves cInput's serialised
	/// state under "Controls" and writes it to disk.
	/// </summary>
	public static void InitDefaults()
	{
		InitDefaultControls(Players.One);
		InitDefaultControls(Players.Two);

		InitMenuControls();
		InitControlAxes();

		SaveManager.Save("Controls", cInput.inputExternal);
        SaveManager.WriteToDisk();
    }

	public static void ResetInputs()
	{
		cInput.ResetInputs();
	}
	
	/// <summary>
	/// Re-applies the platform menu bindings under suspension before saving, so menu actions are
	/// stored with their default bindings whatever they were changed to.
	/// </summary>
	public static void SaveInputs()
	{
		cInput.suspendControls = true;
		
		ResetMenuControls();
		
		cInput.suspendControls = false;
		
		SaveManager.Save("Controls", cInput.inputExternal);
        SaveManager.WriteToDisk();
    }

	/// <summary>
	/// Keeps each action's current primary text from cInput.GetText(name, 1) and sets the player's
	/// keyboard key as secondary; a player other than One or Two gets null entries.
	/// </summary>
	private static void SetDefaults_Keyboard(Players player)
	{
		int playerID = (int) player + 1;
		string[] buttons 			= (string[])minControls.Clone();
		string[] keyButtons 		= new string[12];

		if (player == Players.One)
		{
			keyButtons = minControls_keyboard1;
		}
		else if (player == Players.Two)
		{
			keyButtons = minControls_keyboard2;
		}

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] += playerID;
			
			SetKey(buttons[i], cInput.GetText(buttons[i], 1), keyButtons[i]);
		}
	}

	/// <summary>
	/// Sets only the joystick primary for each action and clears the secondary; on Windows, player
	/// one's Left1 becomes "Joy1 Axis 6-" and Jump1 becomes "Joystick1Button0".
	/// </summary>
	private static void SetDefaults_Gamepad(Players player)
	{
		int _playerIndex = (int) player + 1;
		string platform_axisName 	= "Joy" + _playerIndex;
		string platform_buttonName 	= "Joystick" + _playerIndex;

		// The player's integer value is passed to GetControlType as the joystick index, so the
		// table depends on that pad's type.
		string[] platformButtons 	= GetPlatformButtons((int) player);
		string[] buttons 			= (string[])minControls.Clone();

		for (int i = 0; i < platformButtons.Length; i++)
		{
			if (platformButtons[i].StartsWith("Axis"))
			{
				platformButtons[i] = platform_axisName + " " + platformButtons[i];
			}
			else if (platformButtons[i].StartsWith("Button"))
			{
				platformButtons[i] = platform_buttonName + platformButtons[i];
			}
		}

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] += _playerIndex;
			
			SetKey(buttons[i], platformButtons[i], string.Empty);
		}
	}
	
	/// <summary>
	/// Binds every action of the player with the platform joystick input as primary and the
	/// keyboard key as secondary; InitDefaults reaches this through InitDefaultControls.
	/// </summary>
	public static void SetAllDefaults(Players player)
	{
		int _playerIndex = (int) player + 1;
		string platform_axisName 	= "Joy" + _playerIndex;
		string platform_buttonName 	= "Joystick" + _playerIndex;

		string[] platformButtons 	= GetPlatformButtons((int) player);
		string[] buttons 			= (string[])minControls.Clone();
		string[] keyButtons 		= new string[12];

		if (player == Players.One)
		{
			keyButtons = minControls_keyboard1;
		}
		else if (player == Players.Two)
		{
			keyButtons = minControls_keyboard2;
		}

		// Axis entries get "Joy<n> " and button entries "Joystick<n>" in front. The table is a
		// clone from GetPlatformButtons, so the static arrays stay untouched.
		for (int i = 0; i < platformButtons.Length; i++)
		{
			if (platformButtons[i].StartsWith("Axis"))
			{
				platformButtons[i] = platform_axisName + " " + platformButtons[i];
			}
			else if (platformButtons[i].StartsWith("Button"))
			{
				platformButtons[i] = platform_buttonName + platformButtons[i];
			}
		}

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] += _playerIndex;
			
			SetKey(buttons[i], platformButtons[i], keyButtons[i]);
		}
	}

    /// <summary>
    /// Checks only player one's first eight actions, twelve minus four (Left through Kick), plus
    /// ConfirmA, ConfirmB, BackA and BackB. Pose, Token, Pause, Select, the page actions, player
    /// two and the axes are not checked.
    /// </summary>
    public static bool MinControlsInitialized()
    {
        int tempID = 1;
        string combCommand = string.Empty;

        for (int i = 0; i < minControls.Length - 4; i++)
        {
            combCommand = minControls[i] + tempID;
            if (!cInput.IsKeyDefined(combCommand))
            {
                return false;
            }
        }

        if (!cInput.IsKeyDefined("BackA") || !cInput.IsKeyDefined("ConfirmA") || !cInput.IsKeyDefined("BackB") || !cInput.IsKeyDefined("ConfirmB"))
        {
            return false;
        }
        return true;
    }

    #region From OUYADemoScene_2
    public static void InitDefaultControls(Players player)
	{		
		SetAllDefaults(player);
	}
	
	/// <summary>
	/// Same bindings as SetAllDefaults, but written through cInput.ChangeKey directly, without
	/// SetKey's IsKeyDefined check.
	/// </summary>
	public static void ResetDefaultControls(Players player)
	{
		int _playerIndex = (int) player + 1;
		string platform_axisName 	= "Joy" + _playerIndex;
		string platform_buttonName 	= "Joystick" + _playerIndex;

		string[] platformButtons 	= GetPlatformButtons((int) player);
		string[] buttons 			= (string[])minControls.Clone();
		string[] keyButtons 		= new string[minControls_keyboard1.Length];
		
		if (player == Players.One)
		{
			keyButtons = minControls_keyboard1;
		}
		else if (player == Players.Two)
		{
			keyButtons = minControls_keyboard2;
		}

		for (int i = 0; i < platformButtons.Length; i++)
		{
			if (platformButtons[i].StartsWith("Axis"))
			{
				platformButtons[i] = platform_axisName + " " + platformButtons[i];
			}
			else if (platformButtons[i].StartsWith("Button"))
			{
				platformButtons[i] = platform_buttonName + platformButtons[i];
			}
		}

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] += _playerIndex;
			
			cInput.ChangeKey(buttons[i], platformButtons[i], keyButtons[i]);
		}
	}
	
	// OVERLOAD ; 0 == Both, 1 == Keyboard, 2 == Joystick
	public static void ResetDefaultControls(Players player, int controlType)
	{
		int _playerIndex = (int) player + 1;
		string platform_axisName 	= "Joy" + _playerIndex;
		string platform_buttonName 	= "Joystick" + _playerIndex;

		string[] platformButtons 	= GetPlatformButtons((int) player);
		string[] buttons 			= (string[])minControls.Clone();
		string[] keyButtons 		= new string[minControls_keyboard1.Length];

		if (player == Players.One)
		{
			keyButtons = minControls_keyboard1;
		}
		else if (player == Players.Two)
		{
			keyButtons = minControls_keyboard2;
		}

		for (int i = 0; i < platformButtons.Length; i++)
		{
			if (platformButtons[i].StartsWith("Axis"))
			{
				platformButtons[i] = platform_axisName + " " + platformButtons[i];
			}
			else if (platformButtons[i].StartsWith("Button"))
			{
				platformButtons[i] = platform_buttonName + platformButtons[i];
			}
		}
		
		// Any other controlType value changes nothing. Case 1 keeps the current primary text and
		// resets only the keyboard key; case 2 passes no secondary argument to ChangeKey.
		switch (controlType)
		{
			case 0:
			{
				for (int i = 0; i < buttons.Length; i++)
				{
					buttons[i] += _playerIndex;
					cInput.ChangeKey(buttons[i], platformButtons[i], keyButtons[i]);
				}
				break;
			}
			case 1:
			{
				for (int i = 0; i < buttons.Length; i++)
				{
					buttons[i] += _playerIndex;
					cInput.ChangeKey(buttons[i], cInput.GetText(buttons[i], 1), keyButtons[i]);
				}
				break;
			}
			case 2:
			{
				for (int i = 0; i < buttons.Length; i++)
				{
					buttons[i] += _playerIndex;
					cInput.ChangeKey(buttons[i], platformButtons[i]);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// For players 1 and 2, binds each stick direction to that pad's axis, e.g. LS_Left1 to "Joy1
	/// Axis 1-" with the PS3 table. It then joins each negative and positive pair into a cInput
	/// axis such as LS_Horizontal1.
	/// </summary>
	public static void InitControlAxes()
	{
		string[] platformAxes 		= (string[])controls_definedAxis.Clone();
		int tempID					= 1;
		string	platform_axisName	= "Joy";
		string	tmp_platformAxisName= string.Empty;
		string	tmp_platformAxisPos = string.Empty;
		
		for (; tempID <= 2; tempID++)	// This is only for 2 players
		{
			string[] platformAxisValues = GetPlatformAxes(tempID - 1);

			for (int i = 0; i < platformAxisValues.Length; i++)
			{
				tmp_platformAxisName	= platformAxes[i] + tempID;
				tmp_platformAxisPos		= platform_axisName + tempID + " " + platformAxisValues[i];
				
				SetKey(tmp_platformAxisName, tmp_platformAxisPos);
			}
		}
		
		cInput.SetAxis("LS_Horizontal1", "LS_Left1", "LS_Right1");
		cInput.SetAxis("LS_Vertical1"	, "LS_Down1", "LS_Up1");
		cInput.SetAxis("RS_Horizontal1"	, "RS_Left1", "RS_Right1");
		cInput.SetAxis("RS_Vertical1"	, "RS_Down1", "RS_Up1");
		
		cInput.SetAxis("LS_Horizontal2"	, "LS_Left2", "LS_Right2");
		cInput.SetAxis("LS_Vertical2"	, "LS_Down2", "LS_Up2");
		cInput.SetAxis("RS_Horizontal2"	, "RS_Left2", "RS_Right2");
		cInput.SetAxis("RS_Vertical2"	, "RS_Down2", "RS_Up2");
	}

	/// <summary>
	/// Binds the six menu actions with the platform joystick button as primary and the keyboard key
	/// at the same index as secondary; on Windows ConfirmA gets JoystickButton0, which carries no
	/// pad number, and X.
	/// </summary>
	public static void InitMenuControls()
	{
		string[] platformMenuInputs = GetPlatformMenuButtons();

        for (int i = 0; i < controls_platformMenuInputs.Length; i++)
        {
            string action = string.Empty;

            action = defaultMenuConfirmInputs[i];

           SetKey(controls_platformMenuInputs[i], platformMenuInputs[i], action);
        }
	}
	
	/// <summary>
	/// Rebinds the menu actions to the same defaults as InitMenuControls, but through ChangeKey
	/// without SetKey's defined check.
	/// </summary>
	public static void ResetMenuControls()
	{
		string[] platformMenuInputs = GetPlatformMenuButtons();
		
		for (int i = 0; i < controls_platformMenuInputs.Length; i++) 
		{
			cInput.ChangeKey(controls_platformMenuInputs[i], platformMenuInputs[i], defaultMenuConfirmInputs[i]);
		}
	}
	#endregion	

	/// <summary>
	/// Builds the cInput name for a player's action; an action named Jump with player value 0 gives
	/// "Jump1".
	/// </summary>
	private static string ActionToInput(Players player, InputAction action)
	{
		string inputKey = string.Empty;

		inputKey = action.ToString() + ((int) player + 1);

		return inputKey;
	}

    /// <summary>
    /// True on a frame with a key down, or while any of axes 1 to 7 on Joy1 or Joy2 is off zero.
    /// Each "JoyN Axis M" name must exist in Unity's Input Manager, because Input.GetAxis throws on
    /// unknown axis names.
    /// </summary>
    public static bool AnyKey()
    {
		bool result = false;
		
		// Check keyboard anykey event
        if (Input.anyKeyDown)
        {
            result = true;
        }
		else	// Check controlers anykey event
		{
			for (int j = 1; j <= 2; j++)
			{	
				for (int i = 1; i < 8; i++)
				{
					if (Input.GetAxis("Joy" + j + " Axis " + i) != 0)
					{
						result = true;
						break;
					}
				}
				
				if (result)
					break;
			}
		}
		return result;
    }

    /// <summary>
    /// Platform is checked first. OSX uses the OSX table. An Xbox360 pad or a Windows or Xbox
    /// platform uses the Windows table, and Shield, Mojo or Android use the OUYA table. Every
    /// remaining platform, OUYA included, uses the Android table. Returns a clone that callers may
    /// prefix in place.
    /// </summary>
    private static string[] GetPlatformButtons(int player)
    {
        string[] names;
		
		PlatformDef platform = GetPlatform();
		ControlDef control = GetControlType(player);

        if (platform == PlatformDef.OSX)
        {
            names = (string[])minControls_OSX.Clone();
        }
		else if (control == ControlDef.Xbox360
		         ||	platform == PlatformDef.Windows
		         ||	platform == PlatformDef.Xbox)
        {
			names = (string[])minControls_Win.Clone();
        }
        else if (platform == PlatformDef.Shield
			|| platform == PlatformDef.Mojo
			|| platform == PlatformDef.Android)
		{
			names = (string[]) minControls_OUYA.Clone();
		}
		else
		{
			names = (string[])minControls_Android.Clone();
		}

		return names;
    }
	
	/// <summary>
	/// Picks stick axis names by the type of the pad at this zero-based index; anything other than
	/// Xbox360, Shield or Mojo uses the PS3 layout, including when no pad is connected.
	/// </summary>
	public static string[] GetPlatformAxes(int player)
	{
		string[] axes = new string[0];
		
		ControlDef control = GetControlType(player);
		
		if (control == ControlDef.Xbox360)
		{
			axes = (string[])xboxAxes.Clone();
		}
		else if (control == ControlDef.Shield || control == ControlDef.Mojo)
		{
			axes = (string[])controls_conflictingAxis.Clone();
		}
		else
		{
			axes = (string[])ps3Axes.Clone();
		}

		return axes;
	}
	
	/// <summary>
	/// Menu buttons depend on the platform and on whether the first pad is an Xbox360 controller,
	/// with the same precedence as GetPlatformButtons.
	/// </summary>
	public static string[] GetPlatformMenuButtons()
	{
		string[] names = new string[0];

		ControlDef control = GetControlType(0);	// Check if the first player is Xbox. 
		PlatformDef platform = GetPlatform();
		
		if (platform == PlatformDef.OSX)
		{
			names = (string[])controls_OSX_MenuInputs.Clone();
		}
		else if (control == ControlDef.Xbox360
		         || platform == PlatformDef.Windows
		         || platform == PlatformDef.Xbox)
		{
			names = (string[])controls_Win_MenuInputs.Clone();
		}
		else if (platform == PlatformDef.Shield
			|| platform == PlatformDef.Mojo
			|| platform == PlatformDef.Android)
		{
			names = (string[]) controls_OUYA_MenuInputs.Clone();
		}
		else
		{
			names = (string[]) controls_Android_MenuInputs.Clone();
		}
		
		return names;
	}

    /// <summary>
    /// True on the frame a key goes down if the first held key from the unbound snapshot is not
    /// bound in cInput; FetchKey gives "None" when no such key is held.
    /// </summary>
    public static bool GetUnboundKeyStart()
    {
        bool anyKeyDown = Input.anyKeyDown;
        string fetchedKey = FetchKey();
        bool unbounded = !cInput.IsKeyBound(fetchedKey);

        return anyKeyDown && unbounded;
    }

    /// <summary>
    /// True while any key is held, unless the fetched key is bound in cInput.
    /// </summary>
    public static bool GetUnboundKeyStay()
    {
        bool anyKeyDown = Input.anyKey;
        string fetchedKey = FetchKey();

        if (cInput.IsKeyBound(fetchedKey))
        {
            return false;
        }

        return anyKeyDown;
    }

    /// <summary>
    /// True when no key is held and the fetched name is not bound; with nothing held FetchKey
    /// returns "None", so the result rests on cInput.IsKeyBound("None").
    /// </summary>
    public static bool GetUnboundKeyUp()
    {
        bool anyKeyDown = !Input.anyKey;
        string fetchedKey = FetchKey();

        if (cInput.IsKeyBound(fetchedKey))
        {
            return false;
        }

        return anyKeyDown;
    }

    /// <summary>
    /// Players.Any checks the player 1 and player 2 names and is true if either is held; other
    /// players use the action name plus player value plus one.
    /// </summary>
    public static bool GetActionStay(Players player, InputAction action)
	{
        if (_suspended)
        {
            return false;
        }

		if (player == Players.Any)
		{
			return (cInput.GetButton(action.ToString() + "1") || cInput.GetButton(action.ToString() + "2"));
		}

		return cInput.GetButton(action.ToString() + ((int) player + 1));
	}
	
	/// <summary>
	/// Same naming and Any rule as GetActionStay, for the frame the button goes down.
	/// </summary>
	public static bool GetActionStart(Players player, InputAction action)
	{
        if (_suspended)
        {
            return false;
        }

        if (player == Players.Any)
		{
			return (cInput.GetButtonDown(action.ToString() + "1") || cInput.GetButtonDown(action.ToString() + "2"));
		}

        return cInput.GetButtonDown(action.ToString() + ((int) player + 1));
	}
	
	/// <summary>
	/// Same naming and Any rule as GetActionStay, for the frame the button is released.
	/// </summary>
	public static bool GetActionEnd(Players player, InputAction action)
	{
        if (_suspended)
        {
            return false;
        }

        if (player == Players.Any)
		{
			return (cInput.GetButtonUp(action.ToString() + "1") || cInput.GetButtonUp(action.ToString() + "2"));
		}

        return cInput.GetButtonUp(action.ToString() + ((int) player + 1));
	}
	
	/// <summary>
	/// Concatenates cInput's unusedKeys and usedKeys lists, so the result covers codes from both.
	/// </summary>
	public static KeyCode[] GetBoundKeys()
	{
		List<KeyCode> usedKeys = new List<KeyCode>();
		
		usedKeys.AddRange(cInput.unusedKeys);
		usedKeys.AddRange(cInput.usedKeys);
		
		return usedKeys.ToArray();
	}
	
	/// <summary>
	/// Starts from every KeyCode value and removes one occurrence for each code from GetBoundKeys.
	/// </summary>
	public static KeyCode[] GetUnboundKeys()
	{
		List<KeyCode> freeKeys = new List<KeyCode>();
		KeyCode[] usedKeys = GetBoundKeys();
		KeyCode[] allKeys = ((KeyCode[])Enum.GetValues(typeof(KeyCode)));
		
		freeKeys.AddRange(allKeys);
		
		foreach (KeyCode code in usedKeys)
		{
			// Clear every used keycode from the list of free keycodes
			freeKeys.Remove(code);
		}
		
		return freeKeys.ToArray();
	}
	
	public static string[] GetUnboundKeyStrings()
	{
		KeyCode[] codes = GetUnboundKeys();
		List<string> codeStrings = new List<string>();
		
		foreach (KeyCode code in codes)
		{
			codeStrings.Add(code.ToString());
		}
		
		return codeStrings.ToArray();
	}
	
	/// <summary>
	/// Returns the first held key in unboundKeys order, or "None". Each name is parsed with
	/// Enum.Parse on every call, and unboundKeys must have been filled by Init.
	/// </summary>
	public static string FetchKey()
	{
		for (int i = 0; i < unboundKeys.Length; i++)
		{
			if (Input.GetKey((KeyCode) Enum.Parse(typeof (KeyCode), unboundKeys[i])))
			{
				return unboundKeys[i];
			}
		}
		
		return KeyCode.None.ToString();
	}
	
	/// <summary>
	/// Like FetchKey, but over all KeyCode names and returning an empty string when nothing is
	/// held.
	/// </summary>
	public static string FetchUsedKey()
	{
		for (int i = 0, count = allKeys.Length; i < count; i++)
		{
			if (Input.GetKey((KeyCode) Enum.Parse(typeof (KeyCode), allKeys[i])))
			{
				return allKeys[i];
			}
		}

		return string.Empty;
	}
	
	/// <summary>
	/// Newline-separated names of every key held this frame, in KeyCode enum order.
	/// </summary>
	public static string GetAllKeysThisFrame()
	{
		int count = allKeys.Length;
		StringBuilder builder = new StringBuilder();
		
		for (int i = 0; i < count; i++)
		{
			if (Input.GetKey((KeyCode) Enum.Parse(typeof (KeyCode), allKeys[i])))
			{
				builder.AppendLine(allKeys[i].ToString());
			}
		}
		
		return builder.ToString();
	}

	/// <summary>
	/// Only on Mojo or Shield platforms are names containing "Axis" turned into readable labels;
	/// any other name or platform comes back unchanged.
	/// </summary>
	public static string GetAxisString(string axisName)
	{
		PlatformDef platform = GetPlatform();
		
		if (axisName.Contains("Axis"))
		{
			if (platform == PlatformDef.Mojo || platform == PlatformDef.Shield)
			{
				return GetAndroidAxisNames(axisName);
			}
		}

		return axisName;
	}

	/// <summary>
	/// Works only on a frame where a key went down. It takes the first held KeyCode name, cuts it
	/// at "Axis" or "Button" to keep the device part, and uses the lowest of the digits 1 to 8
	/// found there as the pad number, defaulting to 1. "Joystick2Button1" gives "Joystick2" and pad
	/// 2; a name like "Space" gives pad 1. Returns true if any of that pad's confirm buttons went
	/// down this frame.
	/// </summary>
	public static bool GetConfirm()
	{
		string joystickInput = null;
		
		if (Input.anyKeyDown)
		{
			joystickInput = FetchUsedKey();
		}
		else
		{
			return false;
		}

		if (string.IsNullOrEmpty(joystickInput))
		{
			return false;
		}
		
		string[] seralizedString = new string[]{"Axis", "Button"};
		string joyName;
		if (!joystickInput.Equals(string.Empty))
		{
			joyName = joystickInput.Split(seralizedString, StringSplitOptions.None)[0];
		}
		else
		{
			joyName = String.Empty;
		}
		
		int controllerId = 1;
		
		for (int i = 1; i < 9; i++)
		{
			if (joyName.Contains(i.ToString()))
			{
				controllerId = i;
				break;
			}
		}

		// GetControlType is zero-based, so pad 1 is read at index 0.
		string[] inputToPair = GetConfirmButtons(controllerId - 1);
		for (int i = 0; i < inputToPair.Length; i++)
		{
			// Builds names such as "Joystick2Button0" from the pad number and each confirm button.
			string checkButton = "Joystick" + controllerId + inputToPair[i];
			Debug.Log(joystickInput);
			Debug.Log(KeyCode.Joystick1Button1);
			if (Input.GetKeyDown(checkButton))
			{
				return true;
			}    
		}

		return false;
	}

	/// <summary>
	/// True on the frame either cInput back action or Escape goes down, whichever player pressed
	/// it.
	/// </summary>
	public static bool GetCancel()
	{
		return (cInput.GetButtonDown("BackA")
					|| cInput.GetButtonDown("BackB")
					|| Input.GetKeyDown(KeyCode.Escape));
	}
	
	/// <summary>
	/// Returns a shared static array, not a clone, so callers must not modify it. Only Xbox360 pads
	/// get platform-specific buttons: 14 and 13 on OSX, 0 and 1 elsewhere. Every other type uses
	/// Button1 and Button2.
	/// </summary>
	private static string[] GetConfirmButtons(int controller)
	{
		ControlDef controlType = GetControlType(controller);
        switch (controlType)
        {
            case ControlDef.None:
            {
                return controls_Xbox_MenuInputs;
            }
            case ControlDef.Joystick:
            {
                return controls_Xbox_MenuInputs;
            }
            case ControlDef.Xbox360:
            {
                if (MomoInput.GetPlatform() == PlatformDef.OSX)
                {
                    return controls_OSX_MenuInputs_positive;
                }

                return controls_Win_MenuInputs_positive;
            }
            default:
            {
                return controls_Xbox_MenuInputs;
            }
        }
	}
	
	/// <summary>
	/// Back buttons by pad type, shaped like GetConfirmButtons: Xbox360 uses 12 and 15 on OSX and 2
	/// and 3 elsewhere, and every other type uses 0 and 3.
	/// </summary>
	private static string[] GetCancelButtons(int controller)
	{
		ControlDef controlType = GetControlType(controller);
		switch (controlType)
		{
			case ControlDef.None:
			{
                return controls_Win_MenuInputs_negative;
			}
			case ControlDef.Joystick:
			{
                return controls_Win_MenuInputs_negative;
            }
			case ControlDef.Xbox360:
			{
				if (MomoInput.GetPlatform() == PlatformDef.OSX)
				{
					return controls_OSX_MenuInputs_negative;
				}

				return controls_Xbox_MenuInputs_positive;
			}
            default:
            {
                return controls_Win_MenuInputs_negative;
            }
        }
	}

    /// <summary>
    /// Matches by name suffix in the order listed, so both "Axis 6-" and "Joy1 Axis 6-" give "D-Pad
    /// Up"; a suffix with no entry, such as "7-", returns the name unchanged.
    /// </summary>
    private static string GetAndroidAxisNames(string webbyAxis)
    {
        if (webbyAxis.EndsWith("7+"))
            return "Left Trigger";
        if (webbyAxis.EndsWith("8+"))
            return "Right Trigger";
        if (webbyAxis.EndsWith("1+"))
            return "Left Stick Right";
        if (webbyAxis.EndsWith("1-"))
            return "Left Stick Left";
        if (webbyAxis.EndsWith("2+"))
            return "Left Stick Down";
        if (webbyAxis.EndsWith("2-"))
            return "Left Stick Up";
        if (webbyAxis.EndsWith("3+"))
            return "Right Stick Right";
        if (webbyAxis.EndsWith("3-"))
            return "Right Stick Left";
        if (webbyAxis.EndsWith("4+"))
            return "Right Stick Down";
        if (webbyAxis.EndsWith("4-"))
            return "Right Stick Up";
        if (webbyAxis.EndsWith("5+"))
            return "D-Pad Right";
        if (webbyAxis.EndsWith("5-"))
            return "D-Pad Left";
        if (webbyAxis.EndsWith("6+"))
            return "D-Pad Down";
        if (webbyAxis.EndsWith("6-"))
            return "D-Pad Up";

        return webbyAxis;
    }
}
#endregion
