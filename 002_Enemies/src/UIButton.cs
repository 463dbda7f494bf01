using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implementor of IButton, generic Button object able to be
/// in multiple States and Modes at once.
/// </summary>
public class UIButton : UIHitZone, IButton {
	//How the state machine works: all posible states are bit maked and
	//placed on a dictionary with the 'merged state' byts as a key. When
	//setting mode or state only half of the bits are changed and the 
	//'merged state' becomes updated.
	public bool autoregisterCallback = true;
	//The different states this button can be into
	public Dictionary<byte,IButtonState> states;

	//Values stored internally
	private Dictionary<string, IValue> _values;
	
	//Current mode+state of the button
	private byte _buttonState;
	
	//Buttons which calls to the value of this object should it need to change
	private ButtonMap _buttonMap;
	//Group of visuals (states) used to display the button
	private IButtonState _currentState;
	
	//Dictionary of IValue objects stored on this button
	public Dictionary<string, IValue> values
	{
		get { return _values; }
		private set { _values = value; }
	}
	
	//Current mode+state of the button
	public byte buttonState
	{
		get { return _buttonState; }
		private set { _buttonState = value; }
	}

	//Buttons which calls to the value of this object should it need to change
	public ButtonMap buttonMap
	{
		get { return _buttonMap; }
		private set { _buttonMap = value; }
	}
	
	//Group of visuals (states) used to display the button
	public IButtonState currentState
	{
		get { return _currentState; }
		private set { _currentState = value; }
	}
	
	/// <summary>
	/// Builds the value lookup and the state table. States are collected from all children, and a
	/// child matching no composed mode and state is still disabled here.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		values = new Dictionary<string, IValue>();
		//On awake find all IValue classes as potential callbacks
		
		foreach(Component comp in gameObject.GetComponentsInChildren(typeof(IValue)))
		{
			IValue ivalue = (IValue)comp;
			if(ivalue != this)
			{
				if(!string.IsNullOrEmpty(ivalue.ID))
				{
					if(values.ContainsKey(ivalue.ID))
					{
						Debug.LogWarning("Button value found duplicate: " + ivalue.ID,ivalue.gameObject);
					}
					else
					{
						values.Add(ivalue.ID,ivalue);
					}
				}
			}
		}
		
		buttonMap = new ButtonMap();
		states = new Dictionary<byte,IButtonState>();
		List<byte> possibleStates = new List<byte>();
		
		//Populate possible states. For each mode
		for(int mode = 0x10; mode < 0xff; mode <<= 1 )
		{
			for(int state = 1; state <= 8; state <<= 1 )
			{
				possibleStates.Add((byte)(mode | state));
			}
		}

		foreach(Component comp in gameObject.GetComponentsInChildren(typeof(IButtonState)))
		{
			IButtonState currentComp = (IButtonState)comp;
			//Create an index of this button state
			byte stateInd = (byte)(currentComp.finalButtonState | currentComp.finalButtonMode);
			//Add the state to all the possible states its valid in
			for(int i = 0; i < possibleStates.Count; i++)
			{
				// A composed key is covered when all its bits are in the component's mask. For
				// example, mask 0x33 covers 0x11, 0x12, 0x21 and 0x22.
				if((possibleStates[i] & stateInd) == possibleStates[i] )
				{
					// Dictionary.Add throws if two state components cover the same composed key,
					// so masks of sibling states must not overlap.
					states.Add(possibleStates[i],currentComp);
				}
			}
			//Disable object already
			currentComp.isEnabled = false;
		}
		
		//Make sure we have no weird states from the start
		SetState(ButtonStates.Active,ButtonModes.Up);
	}

	private void Start()
	{
		// Down is handled by this hit zone, but release and hover come from GameUI globally. This
		// lets a press that ends off the button still return it to Up.
		if(autoregisterCallback)
		{
			//Register to receive on up events on GameUI
			RegisterForHitPhase(HitPhase.down,OnButtonSelect);
			GameUI.instance.RegisterCallback(HitPhase.up,OnRelease);
			GameUI.instance.RegisterCallback(HitPhase.hover,OnHover);
		}
		else
		{
			StopAllCoroutines();
			//Unregister OnRelease
			GameUI.instance.UnregisterCallback(HitPhase.up,OnRelease);
		}
	}

	private void OnDestroy()
	{
		// The release and hover callbacks live on GameUI, which may outlive this button.
		if(GameUI.instance != null)
		{
			GameUI.instance.UnregisterCallback(HitPhase.up,OnRelease);
			GameUI.instance.UnregisterCallback(HitPhase.hover,OnHover);
		}
	}

	private void OnEnable()
	{
		// Re-enabling resets the mode so the button never reappears stuck in Down or Hover.
		SetMode(ButtonModes.Up);
	}
	
	private IEnumerator AddCallback()
	{
		yield return null;
		GameUI.instance.RegisterCallback(HitPhase.up,OnRelease);
	}
	
	private void OnHover(Vector2 coords)
	{
		if(!gameObject.activeInHierarchy)
		{
			return;
		}
		//Only the button hover callback is triggered
		if(onHover != null)
		{
			onHover();
		}

		// The hover position is projected at this button's depth and z is pinned, so the bounds
		// test only depends on x and y.
		Vector3 point = GameUI.instance.GetScreenPosition(coords,depth);
		point.z = depth;
		if(bounds.Contains(point))
		{
			OnHoverIn();
		}
		else
		{
			OnHoverOut();
		}
	}
	
	private void OnButtonSelect()
	{
		SetMode(ButtonModes.Down);
	}

	private void OnHoverIn()
	{
		// A pressed or selected button keeps its look while the pointer passes over it.
		if(!InMode(ButtonModes.Down) && !InState(ButtonStates.Selected))
		{
			SetMode(ButtonModes.Hover);
		}
	}
	
	private void OnHoverOut()
	{
		if(InMode(ButtonModes.Hover))
		{
			SetMode(ButtonModes.Up);
		}
	}
	
	public void OnRelease(Vector2 position)
	{
		SetMode(ButtonModes.Up);
	}
	
	public void SetValue(string key, object val)
	{
		IValue value;
		if(values.TryGetValue(key,out value))
		{
			value.SetValue(val);
		}
	}
	
	public object GetValue(string key)
	{
		IValue value;
		if(values.TryGetValue(key,out value))
		{
			return value.GetValue();
		}
		return null;
	}
	
	/// <summary>
	/// Replaces only the low-nibble state and keeps the current mode. If no visual covers the new
	/// key, the value still changes but the old visual stays shown.
	/// </summary>
	public void SetState(ButtonStates state)
	{
		//Update state here

		//Clear the current button state before merge
		byte mode = (byte)(buttonState & 0xf0);
		buttonState = (byte)(mode | (byte)state);
		
		IButtonState currState;
		if(states.TryGetValue(buttonState,out currState))
		{
			if(currentState == currState)
			{
				return;
			}
			if(currentState != null)
			{
				currentState.isEnabled = false;
			}
			currentState = currState;
			currentState.isEnabled = true;
		}
	}
	
	/// <summary>
	/// Replaces only the high-nibble mode and keeps the current state. Example: 0x12 with Hover
	/// (0x40) becomes 0x42.
	/// </summary>
	public void SetMode(ButtonModes flags)
	{
		//Update state here
		
		//Clear the current button state before merge
		byte state = (byte)(buttonState & 0x0f);
		buttonState = (byte)(state | (byte)flags);
		
		IButtonState currState;
		if(states.TryGetValue(buttonState,out currState))
		{
			if(currentState == currState)
			{
				return;
			}
			if(currentState != null)
			{
				currentState.isEnabled = false;
			}
			currentState = currState;
			currentState.isEnabled = true;
		}
	}
	
	public void SetState(ButtonStates state, ButtonModes mode)
	{
		//Update state here
		
		//Clear the current button state before merge
		buttonState = (byte)((byte)state | (byte)mode);
		
		IButtonState currState;
		if(states.TryGetValue(buttonState,out currState))
		{
			if(currentState == currState)
			{
				return;
			}
			if(currentState != null)
			{
				currentState.isEnabled = false;
			}
			currentState = currState;
			currentState.isEnabled = true;
		}
	}
	
	public bool InState(ButtonStates state)
	{
		// This tests for any shared bit, so passing a combined flag value returns true when any
		// one of its bits is set.
		return (buttonState & (byte)state) > 0;
	}
	
	public bool InMode(ButtonModes flags)
	{
		return (buttonState & (byte)flags) > 0;
	}
	
	public void OnDrawGizmosSelected()
	{		
		if(buttonMap == null)
		{
			return;
		}
		
		if(buttonMap.up != null)
		{
			Gizmos.DrawLine(gameObject.transform.position,buttonMap.up.gameObject.transform.position);
		}
		if(buttonMap.down != null)
		{
			Gizmos.DrawLine(gameObject.transform.position,buttonMap.down.gameObject.transform.position);
		}
		if(buttonMap.left != null)
		{
			Gizmos.DrawLine(gameObject.transform.position,buttonMap.left.gameObject.transform.position);
		}
		if(buttonMap.right != null)
		{
			Gizmos.DrawLine(gameObject.transform.position,buttonMap.right.gameObject.transform.position);
		}
	}
	
	/// <summary>
	/// Array length equals the number of UIButtonState children. It assumes no more sprites named
	/// "Icon" than that, and unfilled slots are left null.
	/// </summary>
	protected SpriteRenderer[] GetIcons()
	{
		int numStates = GetNumStates();
		var states = GetComponentsInChildren<SpriteRenderer>();
		SpriteRenderer[] ret = new SpriteRenderer[numStates];
		int i = 0;
		foreach(SpriteRenderer sprite in states)
		{
			if(sprite.gameObject.name == "Icon")
			{
				ret[i] = sprite;
				i++;
			}
		}
		return ret;
	}
	
	private int GetNumStates()
	{
		UIButtonState[] states = GetStates();
		return states.Length;
	}
	
	private UIButtonState[] GetStates()
	{
		return GetComponentsInChildren<UIButtonState>();
	}

	float IButton.width { get { return width; } }
	float IButton.height { get { return height; } }

	public byte state { get { return buttonState; } }
	public Dictionary<string, IValue> extras { get { return values; } }
	public ButtonMap map { get { return buttonMap; } }
}
