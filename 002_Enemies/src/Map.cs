/*
 * Holds one device's bindings from actions to key codes plus the joystick axis names it reads, and
 * answers start, hold and end queries for actions. For direction actions a query first checks the
 * stored per-direction axis state, then falls back to the bound key. The actions dictionary is
 * created empty on first use, and the map serializes its bindings, name, axis names and player
 * through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class Map : ISerializable
{
	/// <summary>
	/// Axis readings whose absolute value is 0.2 or less count as zero in the horizontal and
	/// vertical totals.
	/// </summary>
	private const float AxisThreshold = 0.2f;

	private const int LeftAxis = 0;

	private const int RightAxis = 1;

	private const int DownAxis = 2;

	private const int UpAxis = 3;

	public Dictionary<InputAction, KeyCode> actions;

	public Players player;

	public string name = string.Empty;

	public string[] xAxes = PlayerOneXAxes;

	public string[] yAxes = PlayerOneYAxes;

	/// <summary>
	/// One state per direction, indexed by the LeftAxis, RightAxis, DownAxis and UpAxis constants.
	/// </summary>
	public Map.AxisState[] axisStates = new Map.AxisState[4];

	public Map()
	{
	}

	public Map(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Restores the values written by GetObjectData under the same names; the player is stored as
	/// an int and cast back.
	/// </summary>
	public Map(SerializationInfo info, StreamingContext context)
	{
		this.actions = (Dictionary<InputAction, KeyCode>)info.GetValue("Actions", typeof(Dictionary<InputAction, KeyCode>));
		this.name = info.GetString("Name");
		this.xAxes = (string[])info.GetValue("xAxes", typeof(string[]));
		this.yAxes = (string[])info.GetValue("yAxes", typeof(string[]));
		this.player = (Players)info.GetInt32("player");
	}

	public static readonly string[] PlayerOneXAxes = new string[] { "PlayerOneJoyX1", "PlayerOneJoyX2" };

	public static readonly string[] PlayerOneYAxes = new string[] { "PlayerOneJoyY1", "PlayerOneJoyY2" };

	public static readonly string[] PlayerTwoXAxes = new string[] { "PlayerTwoJoyX1", "PlayerTwoJoyX2" };

	public static readonly string[] PlayerTwoYAxes = new string[] { "PlayerTwoJoyY1", "PlayerTwoJoyY2" };

	public bool HasActions
	{
		get
		{
			return this.actions != null;
		}
	}

	public bool GetActionStart(InputAction action)
	{
		if (this.actions == null)
		{
			this.LoadInput();
		}
		// Any ignores the bindings and reports whether any key went down this frame.
		if (action == InputAction.Any)
		{
			return Input.anyKeyDown;
		}
		// Only Up, Down, Left and Right can be satisfied by an axis state; other actions go
		// straight to the key check.
		if (this.GetAxis(action, Map.AxisState.Down))
		{
			return true;
		}
		return this.actions.ContainsKey(action) && Input.GetKeyDown(this.actions[action]);
	}

	public bool GetActionEnd(InputAction action)
	{
		if (this.actions == null)
		{
			this.LoadInput();
		}
		if (this.GetAxis(action, Map.AxisState.Up))
		{
			return true;
		}
		return this.actions.ContainsKey(action) && Input.GetKeyUp(this.actions[action]);
	}

	public bool GetActionStay(InputAction action)
	{
		if (this.actions == null)
		{
			this.LoadInput();
		}
		if (action == InputAction.Any)
		{
			return Input.anyKey;
		}
		if (this.GetAxis(action, Map.AxisState.Stay))
		{
			return true;
		}
		return this.actions.ContainsKey(action) && Input.GetKey(this.actions[action]);
	}

	/// <summary>
	/// Moves a direction through None, Down, Stay and Up: while pressed, None or Up becomes Down
	/// and Down becomes Stay; while released, Down or Stay becomes Up and Up becomes None. Called
	/// once per frame, Down and Up each last a single call, like key down and key up.
	/// </summary>
	private void SetAxisState(int axis, bool pressed)
	{
		if (pressed)
		{
			if (this.axisStates[axis] == Map.AxisState.Down)
			{
				this.axisStates[axis] = Map.AxisState.Stay;
			}
			else if (this.axisStates[axis] != Map.AxisState.Stay)
			{
				this.axisStates[axis] = Map.AxisState.Down;
			}
		}
		else if (this.axisStates[axis] == Map.AxisState.Up)
		{
			this.axisStates[axis] = Map.AxisState.None;
		}
		else if (this.axisStates[axis] != Map.AxisState.None)
		{
			this.axisStates[axis] = Map.AxisState.Up;
		}
	}

	/// <summary>
	/// Returns false for any non-direction action, so callers fall back to key bindings.
	/// </summary>
	public bool GetAxis(InputAction action, Map.AxisState state)
	{
		switch (action)
		{
		case InputAction.Up:
			return this.axisStates[UpAxis] == state;
		case InputAction.Down:
			return this.axisStates[DownAxis] == state;
		case InputAction.Left:
			return this.axisStates[LeftAxis] == state;
		case InputAction.Right:
			return this.axisStates[RightAxis] == state;
		default:
			return false;
		}
	}

	/// <summary>
	/// Sums every axis beyond the threshold and returns only the sign: readings of -0.1 and 0.5
	/// give 0.5 and return 1, while -0.6 and 0.5 give -0.1 and return -1.
	/// </summary>
	public int GetHorizontalAxis()
	{
		float total = 0f;
		foreach (string axis in this.xAxes)
		{
			if (Mathf.Abs(Input.GetAxis(axis)) > AxisThreshold)
			{
				total += Input.GetAxis(axis);
			}
		}
		return Math.Sign(total);
	}

	public int GetVerticalAxis()
	{
		float total = 0f;
		foreach (string axis in this.yAxes)
		{
			if (Mathf.Abs(Input.GetAxis(axis)) > AxisThreshold)
			{
				total += Input.GetAxis(axis);
			}
		}
		return Math.Sign(total);
	}

	public string GetActionName(InputAction action)
	{
		if (this.actions == null)
		{
			this.LoadInput();
		}
		if (this.actions.ContainsKey(action))
		{
			// Shortens generic joystick key names, for example JoystickButton3 becomes "Joy3";
			// other key names are returned unchanged.
			string keyName = this.actions[action].ToString().Replace("JoystickButton", "Joy");
			return keyName;
		}
		return string.Empty;
	}

	/// <summary>
	/// Adds the binding or replaces the existing one, so each action has at most one key.
	/// </summary>
	public void RegisterKeypress(InputAction action, KeyCode key)
	{
		if (this.actions == null)
		{
			this.LoadInput();
		}
		if (this.actions.ContainsKey(action))
		{
			this.actions[action] = key;
		}
		else
		{
			this.actions.Add(action, key);
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("Actions", this.actions);
		info.AddValue("Name", this.name);
		info.AddValue("xAxes", this.xAxes);
		info.AddValue("yAxes", this.yAxes);
		info.AddValue("player", (int)this.player);
	}

	/// <summary>
	/// Creates an empty binding table; called lazily by the query and registration methods when no
	/// table exists yet.
	/// </summary>
	private void LoadInput()
	{
		this.actions = new Dictionary<InputAction, KeyCode>();
	}

	public enum AxisState
	{
		None,
		Down,
		Stay,
		Up
	}
}
