using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Menu window: gathers the named fields and buttons among its children, builds arrow key
/// navigation, and runs the open and close animations.
/// </summary>
[RequireComponent(typeof(Animator))]
public class UIWindow : MonoBehaviour, IWindow
{
	public string 		_elementID;

	#region Props
	public string uuid { get { return _elementID; } set { UpdateElementID( value ); }}

	public bool setPosition = true;
	public bool startsActive = false;
	public Vector2 screenPosition;
	
	public int depth{ get{ return (int)(this.transform.localPosition.z); } }
	public bool visible { get { return this.gameObject.activeInHierarchy; } set { this.gameObject.SetActive( value ); }}
	
	#endregion

	private static Camera cam;
	
	protected Dictionary<string, IHitZone> buttonMap; //lazy
	private Dictionary<string, IValue> valueMap; //lazy
	
	// generic animator, elements already have their own animations on the timeline
	public Animator anim;
	
	// incredibly hacky way to time the opening animation
	private static float elapsedTime = 0.0f;
	
	// animations on this object end with some reset operation so animations can be defined
	// after being closed. Otherwise you'd end up with window that would instantly remove properties upon startup
	public bool doCloseAnimation = false;
	public AnimationClip openAnim;
	public AnimationClip closeAnim;
	
	private UIBase _context;
	
	// button map
	public string firstButton = string.Empty;
	private IButton current_button;

	bool _isOpen;
	public bool isOpen { get{ return _isOpen; } private set{ _isOpen = value; }}

	
	public bool startActive { get { return this.startsActive; } }
	
	public UIBase context_temp{ get{ return _context; } private set{ _context = value; }} // for now, just cache this

	public Dictionary<string, IHitZone> buttons{ get{ return buttonMap; }}
	public Dictionary<string, IValue> fields{ get{ return valueMap; }}
	
	public IButton activeButton{ get{ return current_button; } protected set{ current_button = value; }}
	
	void Awake()
	{
		buttonMap = new Dictionary<string, IHitZone>();
		valueMap = new Dictionary<string, IValue>();
		anim = this.gameObject.GetComponent<Animator>();
		
		if (openAnim) 
		{
			this.animation.AddClip (openAnim, "openAnim");
		}
		if( closeAnim ) 
		{
			this.animation.AddClip (closeAnim, "closeAnim");
		}
		
		// Ids must be unique within a window; a later duplicate is logged and left out, so lookups
		// by that id find the first one.
		Component[] fields = this.gameObject.GetComponentsInChildren( typeof( IValue ) );
		
		foreach(Component c in fields)
		{
			IValue field = (IValue)c;
			
			if(!string.IsNullOrEmpty(field.ID)) 
			{
				if(valueMap.ContainsKey( field.ID )) { 
					Debug.LogWarning("Duplicate ID Found: "+field.ID, field.gameObject);
				}
				else
				{
					valueMap.Add( field.ID, field );
				}
			}
		}
		
		Component[] objects = this.gameObject.GetComponentsInChildren( typeof( IHitZone ) );
					
		foreach(Component c in objects)
		{
			IHitZone button = (IHitZone)c;
			
			if(!string.IsNullOrEmpty(button.ID)) 
			{
				if(buttonMap.ContainsKey( button.ID )) { 
					Debug.LogWarning("Duplicate ID Found: "+button.ID, button.gameObject);
				}
				else
				{
					buttonMap.Add( button.ID, button );
				}
			}
		}

		// add additional componeneet handling
		OnAwake();
	}
	
	protected virtual void OnAwake() {}
	
	// Use this for initialization
	void Start ()
	{
		if (setPosition)
		{
			// A context set by Init takes priority over the global GameUI for placing the window
			// on screen.
			if (context_temp) this.transform.position = context_temp.GetViewportPosition(screenPosition, this.transform.localPosition.z);
			else{
				this.transform.position = GameUI.instance.GetViewportPosition(screenPosition, this.transform.localPosition.z);
			}
		}
		
		if (!cam) {
			cam = Camera.main;
		}
		
		// now that we should have all our buttons, determine where they are and save off their neighbors
		BuildButtonMap();
		
		if (startsActive) {
			OpenWindow();
		}
		else {
			visible = startsActive;
			isOpen = visible;
		}
		
		OnStart();
	}
	protected virtual void OnStart() {}
	
	public virtual void Init( UIBase c )
	{
		context_temp = c;
	}
	
	// used to set up the directional data between any buttons in this 
	protected void BuildButtonMap()
	{
		// get all the buttons within this window
		Component[] objects = GetComponentsInChildren(typeof(IButton));
		
		// find extremes of these buttons for placement, default to map of the top most button
		float bestYPosition = float.NegativeInfinity;
		IButton defaultButton = null;
		
		// find the starting button if requested
		if (!string.IsNullOrEmpty(firstButton)) defaultButton = (IButton)GetButton(firstButton);
		bool findTop = defaultButton == null;
				
		foreach(Component c in objects)
		{
			IButton btn = (IButton)c;

			// if we havent found the starting button via hardcoded instance name, automatically default to the top one
			if (findTop)
			{
				if (btn.gameObject.transform.position.y > bestYPosition)
				{
					bestYPosition = btn.gameObject.transform.position.y;
					// Only a UIButton can become the default this way; any other IButton leaves
					// the default null.
					defaultButton = btn as UIButton;
				}
			}
			
			// now start the mapping, only distance matters as we want to access a specific level in both directions
			IButton left, right, up, down;
			left = right = up = down = null;
			
			// get the position of this known defined button
			Vector3 position = btn.gameObject.transform.position;
			
			// defaults
			float leftClosest = float.PositiveInfinity;
			float rightClosest = float.PositiveInfinity;
			float upClosest = float.PositiveInfinity;
			float downClosest = float.PositiveInfinity;
			
			// collect buttons
			for (int i = 0; i < objects.Length; i++)
			{
				// dont compare against itself
				if (objects[i] == btn) continue;
				
				// get angle
				float vertical = Vector2.Dot((Vector2)(position - objects[i].gameObject.transform.position), -Vector2.up); // vertical at the time
				float distance = (objects[i].gameObject.transform.position - position).sqrMagnitude; // calculate SQR mag which is faster

				if(vertical > 0.5f)
				{
					if (distance < upClosest)
					{
						up = (IButton)objects[i];
						upClosest = distance;
						// A button above that is not the closest still falls through to the
						// sideways check.
						continue;
					}
				}
				else if(vertical < -0.5f && distance < downClosest) // greater than 90 degrees apart, must be below or itself
				{
					down = (IButton)objects[i];
					downClosest = distance;
					continue;
				}
				
				// horizontal calc based on if we've not found a vertical index yet
				float horizontal = Vector2.Dot((Vector2)(position - objects[i].gameObject.transform.position), -Vector2.right);

				// Positive means the other button is to the right.
				if (horizontal > 0)
				{
					if (distance < rightClosest)
					{
						right = (IButton)objects[i];
						rightClosest = distance;
					}
				}
				else if(horizontal < 0 && distance < leftClosest)
				{
					left = (IButton)objects[i];
					leftClosest = distance;
				}
			}
		
			btn.map.SetButtonMap(left, right, up, down);
		}
		
		// set active gui startup button
		// there is a potential of current_button not having been set if no buttons have states defined, a result of currently excluding all state scripts for non-buttons in a window
		if (defaultButton != null)
		{
			activeButton = defaultButton;
			activeButton.SetState(ButtonStates.Selected);
		}
	}
	
	void Update()
	{
		OnUpdate();
	}

    /// <summary>
    /// Only the active window responds to input, and only after its open has finished.
    /// </summary>
    protected virtual void OnUpdate()
    {
        // early exit if there are no buttons in the window
        if (activeButton == null || !CheckOpen()) return;

        if (cInput.GetButtonDown("Left1") ||
            cInput.GetButtonDown("LS_Left1") ||
            cInput.GetButtonDown("Left2") ||
            cInput.GetButtonDown("LS_Left2"))
        {
            if (activeButton.map.BtnLeft != null)
            {
                SetActiveButton(activeButton.map.BtnLeft);
                SoundPlayer.PlaySound("Menu_OptionTickLeft");
            }
        }
        else if (cInput.GetButtonDown("Right1") ||
            cInput.GetButtonDown("LS_Right1") ||
            cInput.GetButtonDown("Right2") ||
            cInput.GetButtonDown("LS_Right2"))
        {
            if (activeButton.map.BtnRight != null)
            {
                SetActiveButton(activeButton.map.BtnRight);
                SoundPlayer.PlaySound("Menu_OptionTickRight");
            }
        }
        else if (cInput.GetButtonDown("Up1") ||
            cInput.GetButtonDown("LS_Up1") ||
            cInput.GetButtonDown("Up2") ||
            cInput.GetButtonDown("LS_Up2"))
        {
            if (activeButton.map.BtnUp != null)
            {
                SetActiveButton(activeButton.map.BtnUp);
                SoundPlayer.PlaySound("Menu_OptionTickUp");
            }
        }
        else if (cInput.GetButtonDown("Down1") ||
            cInput.GetButtonDown("LS_Down1") ||
            cInput.GetButtonDown("Down2") ||
            cInput.GetButtonDown("LS_Down2"))
        {
            if (activeButton.map.BtnDown != null)
            {
                SetActiveButton(activeButton.map.BtnDown);
                SoundPlayer.PlaySound("Menu_OptionTickDown");
            }
        }
        else if (cInput.GetButtonDown("Jump1") || cInput.GetButtonDown("Jump2"))
        {
            // Selecting sends both a down and an up, so listeners on either phase fire.
            activeButton.Trigger(HitPhase.down);
            activeButton.Trigger(HitPhase.up);
        }
        else if (cInput.GetButtonDown("Kick1") || cInput.GetButtonDown("Kick2"))
        {
            Cancel();
        }
        else if (cInput.GetButtonDown("ConfirmA") || cInput.GetButtonDown("ConfirmB"))
        {
            activeButton.Trigger(HitPhase.down);
            activeButton.Trigger(HitPhase.up);
        }
        else if (cInput.GetButtonDown("BackA") || cInput.GetButtonDown("BackB") || Input.GetKeyDown(KeyCode.Escape))
        {
            Cancel();
        }
        else if (Input.GetKeyDown(KeyCode.Return) || cInput.GetButtonDown("Pause1") || cInput.GetButtonDown("Pause2"))
        {
            if (UIController.current.state == GameState.MainMenu)
            {
                activeButton.Trigger(HitPhase.down);
                activeButton.Trigger(HitPhase.up);
            }
        }
    }
	
	public virtual void Cancel()
	{
	}
	
	/// <summary>
	/// The old button goes back to Normal before the target is Selected, so only one button shows
	/// as selected.
	/// </summary>
	protected void SetActiveButton(IButton target)
	{
		// exit early if there is no target to activate
		if (target == null) return;
		
		// incase  these are not cleared by the button
		activeButton.SetMode(ButtonModes.Up);
		activeButton.SetState(ButtonStates.Normal);
		
		activeButton = target;
		
		activeButton.SetState(ButtonStates.Selected);
		activeButton.SetMode(ButtonModes.Up);				
		
		OnSetActiveButton( target );
	}
	
	protected virtual void OnSetActiveButton(IButton target) {}
	
	public void UpdateElementID( string imageID )
	{
		_elementID = imageID;
	}
	
	public void OpenWindow()
	{
		if (!this.isOpen) 
		{
            // addition for geometry batching
            StopAllCoroutines();

			OnOpen();
			visible = true;
			PostOpen();
			
			// flag to open animation per scene if thats what finally goes on
			if ((bool)this.animation && (bool)this.openAnim) {
				this.animation.Play ("openAnim");
				// The wait is the previous close duration, not this open clip's length.
				StartCoroutine( "DoFinishOpen", elapsedTime ); // want to start onscreen objects even if invisible
			} 
			else 
			{
				StartCoroutine( "DoFinishOpen", elapsedTime );
			}
		}
	}
	
	public IEnumerator DoOpen()
	{
		float timer = 0.0f;
		
		// incredibly hacky why cant the open animations be timed off the object its animating
		while (timer < elapsedTime)
		{
			timer += Time.deltaTime;
			yield return timer;
		}
		
		this.animation.Play ("openAnim", PlayMode.StopAll);
		StartCoroutine( "DoFinishOpen", this.openAnim.length );
		
		yield break;
	}
	
	// used internally to start the active and post open menu stuff like selecting a button and stuff we want to wait until the animation has played out
	public IEnumerator DoFinishOpen( float duration )
	{
		float timer = 0.0f;
		
		while (timer < duration)
		{
			timer += Time.deltaTime;
			yield return timer;
		}
		
		// Input is only taken once this is true, so clicks cannot get through while the open is
		// still playing.
		isOpen = true; // don't focus until finished, dont let clicks penetrate while active
		yield return isOpen;
	}
	
	public void CloseWindow()
	{		
		// Reset even when the window is already closed; only an animated close sets it to a
		// non-zero value.
		elapsedTime = 0f;
		
		if (!this.isOpen) return;

		// stop any further attempted closes when closed
		StopAllCoroutines();
		
		if(this.gameObject.activeInHierarchy)
		{
			if (doCloseAnimation) {
				OnClose();
				// only play close animation if things were visible
				this.animation.Play ("closeAnim", PlayMode.StopAll);
				// The close clip has to be on this object's Animation, which Awake does when
				// closeAnim is set.
				elapsedTime = this.animation.GetClip ("closeAnim").length;

				StartCoroutine (DoClose (elapsedTime));
			} else {
				OnClose();
				FinishClose();
			}
		}
	}
	
	// set window to invisible after animation, not needed if there is no animation
	public IEnumerator DoClose(float duration)
	{
		float timer = 0f;
		
		while (timer < duration)
		{
			timer += Time.deltaTime;
			yield return timer;
		}
		
		FinishClose();
		yield return null;
	}
	
	/// <summary>
	/// Rewinds the close clip so the window shows correctly next time it opens.
	/// </summary>
	private void FinishClose()
	{
		if ((bool)this.animation && (bool)this.closeAnim) {
			this.animation.Rewind ("closeAnim");
		}
		
		isOpen=false;
		visible=false;
	}

	public bool HitTest(Vector3 p, HitPhase phase)
	{
		foreach(KeyValuePair<string, IHitZone> kp in buttonMap)
		{
            // Each button is tested at its own depth; the first hit ends the loop, so only one
            // button gets the event.
            p.z = kp.Value.depth;
			if (kp.Value.HitTest(p, phase))
			{
                return true;    //early exit
			}
		}
		
        return false;
	}
	
	public void SetValue(string key, object newValue)
	{
		IValue field;
		
		// An unknown key does nothing.
		valueMap.TryGetValue(key, out field);
		
		if (field != null)
		{
			field.SetValue(newValue);
		}
	}
	
	public IValue GetValue(string key)
	{
		IValue field;
		
		valueMap.TryGetValue(key, out field);
		
		return field;
	}
	
	public IHitZone GetButton(string key)
	{
		IHitZone button;
		
		buttonMap.TryGetValue(key, out button);
		
		return button;
	}
	
	public void AddButtonListener(string key, System.Action e, HitPhase phase = HitPhase.up)
	{
		IHitZone button;
		
		buttonMap.TryGetValue(key, out button);
		
		if (button != null) 
		{
			button.RegisterForHitPhase(phase, e);
		}
	}
	
	public void RemoveButtonListener(string key, System.Action callback, HitPhase phase = HitPhase.up)
	{
		IHitZone button;
		
		buttonMap.TryGetValue(key, out button);
		
		if (button != null) 
		{
			button.DeregisterForHitPhase(phase, callback);
		}
	}
	
	public void ClearButtonListeners(string key, HitPhase phase = HitPhase.up)
	{
		IHitZone button;
		
		buttonMap.TryGetValue(key, out button);
		
		if (button != null) 
		{
			button.ClearListeners(phase);
		}
	}
	
	public virtual void OnOpen() {}
	public virtual void OnClose() {}
	
	public virtual void PostOpen()
	{
		// override active button with the event specified startup version
		if (!string.IsNullOrEmpty(firstButton))
		{
			this.SetActiveButton(GetButton(firstButton) as IButton);
		}
	}
	
	public void SetButtonState (string key, ButtonStates state)
	{
		(GetButton(key) as UIButton).SetState(state);
	}
	
	public int CompareTo( IElement other )
	{
		if(this.depth > other.depth) return -1;
		else if(this.depth < other.depth) return 1;
		return 0;
	}

	public bool CheckOpen()
	{
		// Open but not the active window counts as closed for input.
		return (isOpen && GameUI.instance.activeWindow == this);
	}
	
	public void HideElements()
	{
		foreach(Transform child in this.gameObject.transform)
		{
			child.gameObject.SetActive(false);
		}
	}

	public void ShowElements()
	{
		foreach(Transform child in this.gameObject.transform)
		{
			child.gameObject.SetActive(true);
		}
	}

	public bool gameWindowIsOpen { get { return isOpen; } set { isOpen = value; } }
	public bool windowIsSetup { get { return buttonMap != null; } }
	public string ID { get { return uuid; } set { uuid = value; } }
	public int type { get; set; }
	public bool isSelected { get; set; }
	public Dictionary<string, IHitZone> zones { get { return buttons; } }
	public Dictionary<string, IValue> values { get { return fields; } }
	public UIBase owner { get { return context_temp; } }
	public IButton main { get { return activeButton; } }
	public bool isTransitioning { get { return visible != isOpen; } }
	public bool isDefault { get { return startsActive; } }
}
