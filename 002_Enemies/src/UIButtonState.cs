using UnityEngine;
using System.Collections;

/// <summary>
/// Component used as a graphical and mechanical representation
/// of each possible state a button can be into.
/// </summary>
public class UIButtonState : MonoBehaviour , IButtonState {
	
	//The ID of this state along a mask value to determine what Modes 
	//this IButtonState can be in.
	public byte _stateMask;
	/// <summary>
	/// Low nibble of _stateMask holds states and high nibble holds modes. One component may cover
	/// several of each.
	/// </summary>
	public string _elementID = string.Empty;
	
	//ID used to locate and set values on this object
	public string elementID
	{
		get { return _elementID; }
		set { UpdateElementID(value); }
	}
	
	//Depth sorting for this object
	public int depth 
	{
		get { return (int)transform.position.z; }
	}
	
	//Allows the object to be turned on or off, also hitzone test will respect this
	public bool isEnabled
	{
		get { return gameObject.activeSelf; }
		// Toggles the whole GameObject, so the animation coroutine restarts each time this state
		// is shown.
		set { gameObject.SetActive(value); }
	}
	
	//States where this button can be activated into
	//The byte that represents state must be placed in the first half of the byte
	public byte stateFlags
	{
		get { return (byte)(_stateMask & 0xf); }
	}
	
	//Modes where this button can be activated into.
	public byte modeFlags
	{
		get { return (byte)(_stateMask & 0xf0); }
	}
	
	//Allow changing the ID
	public void UpdateElementID(string elementID)
	{
		_elementID = elementID;
	}
	
	//Start looking for the this object to become ready
	private void OnEnable()
	{
		// Started by name so that StopCoroutine by the same name can stop it in OnDisable.
		StartCoroutine("TriggerAnimation");
	}
	
	private void OnDisable()
	{
		StopCoroutine("TriggerAnimation");
	}
	
	private IEnumerator TriggerAnimation()
	{
		//Trigger animation if any
		Animator animator = gameObject.GetComponent<Animator>();
		if(animator)
		{
		}
		yield return null;		
	}
	
	public bool IsState(ButtonStates state)
	{
		return (stateFlags & (byte)state) > 0;
	}
	
	public bool IsMode(ButtonModes flags)
	{
		return (modeFlags & (byte)flags) > 0;
	}
	
	//Naive sorting implementation, shorter to longer
	public int CompareTo(IElement other)
	{
		if(depth > other.depth)
		{
			return 1;
		}
		if(depth < other.depth)
		{
			return -1;
		}
		return 0;
	}
	
	GameObject IElement.gameObject { get { return gameObject; } }

	public string ID { get { return elementID; } set { elementID = value; } }
	public int type { get; set; }
	public bool isSelected { get; set; }
	public byte finalButtonState { get { return stateFlags; } }
	public byte finalButtonMode { get { return modeFlags; } }
}
