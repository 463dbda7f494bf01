// Stand-in for cInput, the outside input package that the game binds its actions with (not served by any
// registry). Each action name ("Jump1", "ConfirmA", "LS_Left1") has a primary and a secondary input: a key
// name such as "X" or "Joystick1Button0", or a pad axis direction such as "Joy1 Axis 6-"; an empty slot is
// "None". Axes are pairs of actions (negative, positive). Everything is read from UnityEngine.Input.
// ChangeKey with an input slot scans for the next key, button or axis pressed (Escape cancels), as the
// package does in the background. The bindings go out and come back as one string (inputExternal,
// LoadExternal), which the game saves itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class cInput
{
	const string None = "None";
	const float AxisPress = 0.5f;

	// action -> { primary, secondary, default primary, default secondary }
	static readonly Dictionary<string, string[]> keys = new Dictionary<string, string[]>();
	// axis -> { negative action, positive action }
	static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();

	/// <summary>While true every button reads as released and every axis as 0.</summary>
	public static bool suspendControls;

	static string scanAction;
	static int scanInput;
	static bool scanMouseButtons, scanJoyAxes, scanJoyButtons, scanKeyboard;
	static Scanner scanner;

	/// <summary>True while ChangeKey waits for the new input.</summary>
	public static bool scanning { get { return scanAction != null; } }

	/// <summary>Keys cInput never binds: Escape cancels a scan.</summary>
	public static KeyCode[] unusedKeys { get { return new[] { KeyCode.Escape }; } }

	/// <summary>The keys bound to any action.</summary>
	public static KeyCode[] usedKeys
	{
		get
		{
			List<KeyCode> used = new List<KeyCode>();
			foreach (string[] k in keys.Values)
				for (int i = 0; i < 2; i++)
				{
					KeyCode code;
					if (k[i] != None && Enum.TryParse(k[i], out code) && !used.Contains(code)) used.Add(code);
				}
			return used.ToArray();
		}
	}

	/// <summary>Defines an action with its default inputs; an action already defined keeps its inputs.</summary>
	public static void SetKey(string action, string primary, string secondary = "")
	{
		if (keys.ContainsKey(action)) return;
		string p = Slot(primary), s = Slot(secondary);
		keys[action] = new[] { p, s, p, s };
	}

	/// <summary>Sets both inputs of a defined action ("" empties the secondary).</summary>
	public static void ChangeKey(string action, string primary, string secondary)
	{
		string[] k = Find(action);
		if (k == null) return;
		k[0] = Slot(primary);
		k[1] = Slot(secondary);
	}

	/// <summary>Sets the primary input of a defined action and keeps its secondary.</summary>
	public static void ChangeKey(string action, string primary)
	{
		string[] k = Find(action);
		if (k == null) return;
		k[0] = Slot(primary);
	}

	/// <summary>Waits for the next input of the allowed kinds and binds it to the device's input: device 1 the
	/// keyboard's (the secondary), 2 the pad's (the primary). The flags allow mouse buttons, pad axes, pad
	/// buttons and keys.</summary>
	public static void ChangeKey(string action, int device, bool mouseAxes, bool mouseButtons, bool joyAxes, bool joyButtons, bool keyboard)
	{
		if (Find(action) == null) return;
		scanAction = action;
		scanInput = device == 1 ? 2 : 1;
		scanMouseButtons = mouseButtons;
		scanJoyAxes = joyAxes;
		scanJoyButtons = joyButtons;
		scanKeyboard = keyboard;
		if (scanner == null)
		{
			GameObject go = new GameObject("cInput");
			UnityEngine.Object.DontDestroyOnLoad(go);
			scanner = go.AddComponent<Scanner>();
		}
	}

	public static void CancelScanning()
	{
		scanAction = null;
	}

	/// <summary>Defines an axis read from two actions: the negative one gives -1, the positive one +1.</summary>
	public static void SetAxis(string axis, string negative, string positive)
	{
		axes[axis] = new[] { negative, positive };
	}

	public static bool IsKeyDefined(string action)
	{
		return keys.ContainsKey(action);
	}

	/// <summary>True if some action has this input name in one of its slots.</summary>
	public static bool IsKeyBound(string input)
	{
		return keys.Values.Any(k => k[0] == input || k[1] == input);
	}

	/// <summary>The name of an action's input: slot 1 the primary, 2 the secondary.</summary>
	public static string GetText(string action, int input)
	{
		string[] k = Find(action);
		if (k == null) return string.Empty;
		return input == 2 ? k[1] : k[0];
	}

	public static bool GetButton(string action)
	{
		return Read(action, Held);
	}

	public static bool GetButtonDown(string action)
	{
		return Read(action, (input) => Held(input) && !HeldBefore(input));
	}

	public static bool GetButtonUp(string action)
	{
		return Read(action, (input) => !Held(input) && HeldBefore(input));
	}

	public static float GetAxis(string axis)
	{
		string[] pair;
		if (suspendControls || !axes.TryGetValue(axis, out pair)) return 0f;
		return Mathf.Clamp(Strength(pair[1]) - Strength(pair[0]), -1f, 1f);
	}

	/// <summary>Forgets every defined action and axis.</summary>
	public static void Clear()
	{
		keys.Clear();
		axes.Clear();
		scanAction = null;
	}

	/// <summary>Starts the input index over: no action stays defined, so SetKey defines them anew.</summary>
	public static void ResetInputIndex()
	{
		keys.Clear();
	}

	/// <summary>Puts every action back to the inputs it was defined with.</summary>
	public static void ResetInputs()
	{
		foreach (string[] k in keys.Values)
		{
			k[0] = k[2];
			k[1] = k[3];
		}
	}

	/// <summary>All actions and axes as one string, as LoadExternal reads it.</summary>
	public static string inputExternal
	{
		get
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string[]> k in keys)
				text.Append("K|").Append(k.Key).Append('|').Append(string.Join("|", k.Value)).Append('\n');
			foreach (KeyValuePair<string, string[]> a in axes)
				text.Append("A|").Append(a.Key).Append('|').Append(string.Join("|", a.Value)).Append('\n');
			return text.ToString();
		}
	}

	/// <summary>Replaces every action and axis with those of a string written by inputExternal.</summary>
	public static void LoadExternal(string external)
	{
		keys.Clear();
		axes.Clear();
		foreach (string line in external.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] parts = line.Split('|');
			if (parts[0] == "K" && parts.Length == 6)
				keys[parts[1]] = new[] { parts[2], parts[3], parts[4], parts[5] };
			else if (parts[0] == "A" && parts.Length == 4)
				axes[parts[1]] = new[] { parts[2], parts[3] };
		}
	}

	static string Slot(string input)
	{
		return string.IsNullOrEmpty(input) ? None : input;
	}

	static string[] Find(string action)
	{
		string[] k;
		if (keys.TryGetValue(action, out k)) return k;
		Debug.LogError("cInput: no action named " + action + " is defined");
		return null;
	}

	static bool Read(string action, Func<string, bool> test)
	{
		string[] k;
		if (suspendControls || !keys.TryGetValue(action, out k)) return false;
		return test(k[0]) || test(k[1]);
	}

	// An axis input is "Joy1 Axis 6-": the engine axis "Joy1 Axis 6" pushed to the side the sign names.
	static float AxisValue(string input, bool before)
	{
		string axis = input.Substring(0, input.Length - 1);
		float v = before ? Input.GetAxisBefore(axis) : Input.GetAxis(axis);
		return input.EndsWith("-") ? -v : v;
	}

	static bool IsAxisInput(string input)
	{
		return input.StartsWith("Joy") && input.Contains(" Axis ") && (input.EndsWith("+") || input.EndsWith("-"));
	}

	static bool Held(string input)
	{
		if (input == None) return false;
		if (IsAxisInput(input)) return AxisValue(input, false) >= AxisPress;
		return Input.GetKey(input);
	}

	static bool HeldBefore(string input)
	{
		if (input == None) return false;
		if (IsAxisInput(input)) return AxisValue(input, true) >= AxisPress;
		return Input.GetKey(input) && !Input.GetKeyDown(input) || Input.GetKeyUp(input);
	}

	static float Strength(string action)
	{
		string[] k;
		if (!keys.TryGetValue(action, out k)) return 0f;
		float strength = 0f;
		for (int i = 0; i < 2; i++)
		{
			if (k[i] == None) continue;
			float v = IsAxisInput(k[i]) ? Mathf.Max(0f, AxisValue(k[i], false)) : (Input.GetKey(k[i]) ? 1f : 0f);
			strength = Mathf.Max(strength, v);
		}
		return strength;
	}

	/// <summary>The first input of the allowed kinds pressed this frame, or null.</summary>
	static string Scanned()
	{
		foreach (KeyCode key in Input.HeldKeys)
		{
			if (!Input.GetKeyDown(key) || key == KeyCode.Escape) continue;
			bool mouse = key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6;
			bool joy = key >= KeyCode.JoystickButton0;
			if (mouse ? scanMouseButtons : joy ? scanJoyButtons : scanKeyboard) return key.ToString();
		}
		if (scanJoyAxes)
			for (int pad = 1; pad <= 4; pad++)
				for (int axis = 1; axis <= 10; axis++)
				{
					string name = "Joy" + pad + " Axis " + axis;
					float v = Input.GetAxis(name);
					if (Mathf.Abs(v) >= AxisPress && Mathf.Abs(Input.GetAxisBefore(name)) < AxisPress) return name + (v > 0f ? "+" : "-");
				}
		return null;
	}

	/// <summary>The package's hidden object: it watches the input each frame while a scan runs.</summary>
	class Scanner : MonoBehaviour
	{
		void Update()
		{
			if (scanAction == null) return;
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				scanAction = null;
				return;
			}
			string input = Scanned();
			if (input == null) return;
			string[] k;
			if (keys.TryGetValue(scanAction, out k)) k[scanInput == 2 ? 1 : 0] = input;
			scanAction = null;
		}
	}
}
