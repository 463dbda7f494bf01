using UnityEngine;
using System;

public class UIHitZone : MonoBehaviour , IElement, IHitZone
{
	//Does this Hitzone represent anything?
	public string _elementID = string.Empty;
	public float _width = 1.0f;
	public float _height = 1.0f;
	//Hitzone
	Bounds _bounds;
	//Easy way to find out if the bounds have been updated
	bool _boundsReady;
	//Has the current object the focus?
	protected bool hasFocus;
	Vector3 _lastPosition;

	//Delegates used to store all the possible callbacks to this 
	private Action _upAction;
	private Action _stayAction;
	private Action _downAction;
	private Action _hoverAction;
	
	public string elementID
	{
		get { return _elementID; }
		set { UpdateElementID(value); }
	}
	
	//Allows the object to be turned on or off, also hitzone test will respect this
	public bool isEnabled
	{
		get { return gameObject.activeInHierarchy; }
		set { gameObject.SetActive(value); }
	}
	

	
	//Hitzone in world space
	public Bounds bounds
	{
		get { return _bounds; }
	}
	
	//Width in world space of this object
	public float width
	{
		get { return _width; }
		set { _width = value;
			UpdateWidth();
		}
	}
	
	//Height in world space of this object
	public float height
	{
		get { return _height; }
		set { _height = value;
			UpdateHeight();
		}
	}
	
	//Depth sorting for this object
	public int depth 
	{
		get { return (int)transform.position.z; }
	}
		
	//Called when a MouseUp happens over this hitzone
	public Action onUp
	{
		get { return _upAction; }
		protected set { _upAction = value; }
	}
	
	//Called while a MouseDown occurs over this hitzone
	public Action onStay
	{
		get { return _stayAction; }
		protected set { _stayAction = value; }
	}
	
	//Called on the first MouseDown occurs over this hitzone
	public Action onDown
	{
		get { return _downAction; }
		protected set { _downAction = value; }
	}
	
	//Called while the MouseCursor interacts with this Hitzone
	public Action onHover
	{
		get { return _hoverAction; }
		protected set { _hoverAction = value; }
	}
	
	protected virtual void Awake()
	{
		//Do orientation fixes here
		UpdateWidth();
		UpdateHeight();
	}

	/// <summary>
	/// Bounds are rebuilt every frame so the hit zone follows the transform as it moves.
	/// </summary>
	protected virtual void Update()
	{
		UpdateWidth();
		UpdateHeight();
	}
	
	//Naive hit detection for this graphic.
	//Set the graphic width to update bounds accordingly
	public bool HitTest(Vector3 point, HitPhase phase)
	{		
		if(isEnabled)
		{
			if(_bounds.Contains(point))
			{
				Trigger(phase);
				return true;
			}
			// A miss on any phase except hover drops focus, so a press that slides off the zone
			// will not fire onUp.
			if(phase != HitPhase.hover)
			{
				//Onmouse if this element loses Focus
				hasFocus = false;
			}
		}
		return false;
	}
	
	public void Trigger(HitPhase phase)
	{
		switch(phase)
		{
			case HitPhase.down:
			{				
				hasFocus = true;
				if(onDown != null)
				{
					onDown();
				}
			}
			break;
			
			case HitPhase.stay:
			{
				if(hasFocus && onStay != null)
				{
					onStay();
				}
			}
			break;
			
			case HitPhase.up:
			{				
				// onUp and its confirm sound fire only if the press began on this zone. Focus is
				// cleared either way.
				if(hasFocus && onUp != null)
				{
					SoundPlayer.PlaySound("Menu_Confirm");
					onUp();
				}
				hasFocus = false;
			}
			break;
			
			case HitPhase.hover:
			{				
				if(onHover != null)
				{
					onHover();
				}
			}
			break;
		}
	}
	
	public void RegisterForHitPhase(HitPhase type, Action receiver)
	{
		switch(type)
		{
			case HitPhase.down:
			{
				// Delegates combine, so registering the same receiver twice makes it fire twice.
				onDown += receiver;
			}
			break;
			
			case HitPhase.stay:
			{
				onStay += receiver;
			}
			break;
			
			case HitPhase.up:
			{
				onUp += receiver;
			}
			break;
			
			case HitPhase.hover:
			{
				onHover += receiver;
			}
			break;
		}
	}
	
	public void DeregisterForHitPhase(HitPhase type, Action receiver)
	{
		switch(type)
		{
			case HitPhase.down:
			{
				onDown -= receiver;
			}
			break;
			
			case HitPhase.stay:
			{
				onStay -= receiver;
			}
			break;
			
			case HitPhase.up:
			{
				onUp -= receiver;
			}
			break;
			
			case HitPhase.hover:
			{
				onHover -= receiver;
			}
			break;
		}
	}

	public void ClearListeners(HitPhase phase)
	{
		switch(phase)
		{
			case HitPhase.down:
			{
				onDown = null;
			}
			break;
			
			case HitPhase.up:
			{				
				onUp = null;
			}
			break;
			
			case HitPhase.stay:
			{				
				onStay = null;
			}
			break;
			
			case HitPhase.hover:
			{				
				onHover = null;
			}
			break;
		}
	}
	
	//Allow changing the ID
	public void UpdateElementID(string elementID)
	{
		_elementID = elementID;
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
	
	protected void UpdateWidth()
	{
		if(!_boundsReady)
		{
			// The first call creates the bounds. Later calls keep the other axis and only update
			// this one.
			_bounds = new Bounds(transform.position,Vector3.one);
			_boundsReady = true;
		}
		Vector3 scale = _bounds.extents;
		scale.x = _width*0.5f;
		// A fixed half-depth of 2 gives some tolerance in z. Points within two units of the zone's
		// z still count as hits.
		scale.z = 2f;
		_bounds.extents = scale;
		_bounds.center = transform.position;
	}
	
	protected void UpdateHeight()
	{
		if(!_boundsReady)
		{
			_bounds = new Bounds(transform.position,Vector3.one);
			_boundsReady = true;
		}
		Vector3 scale = _bounds.extents;
		scale.y = _height*0.5f;
		scale.z = 2f;
		_bounds.extents = scale;
		_bounds.center = transform.position;
	}
	
	private void OnDrawGizmos()
	{
	    if (_boundsReady)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireCube(_bounds.center,_bounds.size);
		}
		else
		{
			// Until the bounds exist, the first gizmo pass builds them and only later passes draw
			// them.
			UpdateHeight();
			UpdateWidth();
		}

	}
	
	GameObject IElement.gameObject { get { return gameObject; } }

	public string ID { get { return elementID; } set { elementID = value; } }
	public int type { get; set; }
	public bool isSelected { get; set; }
	public Bounds zone { get { return bounds; } }
	public Action up { get { return onUp; } }
	public Action down { get { return onDown; } }
	public Action hover { get { return onHover; } }
	public Action stay { get { return onStay; } }
}
