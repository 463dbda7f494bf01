using UnityEngine;
using System.Collections;

/// <summary>
/// A scripted sequence: from Start, runs its events one after another through EventRunner, waiting
/// for each one whose wait flag is set. An event type that names no event is reported and skipped.
/// </summary>
public class EventList : MonoBehaviour
{
	[System.Serializable]
	public class ScriptedEvent
	{
		public byte eventType;
		public string eventTarget;
		public float value;
		public Vector2 value2;
		public int duration;
		public bool conditional;
		public string conditionalTarget;
		public GameObject objRef;
		// Events that never call Finished (voices, animations, deletes) are started without waiting
		public bool wait = true;
	}

	public ScriptedEvent[] events;

	bool finished;

	public bool IsFinished
	{
		get { return finished; }
	}

	IEnumerator Start()
	{
		foreach( ScriptedEvent e in events )
		{
			EventRunner runner = new EventRunner();
			if( !runner.StartEvent( e.eventType, e.eventTarget, e.value, e.value2, e.duration, e.conditional, e.conditionalTarget, e.objRef ) )
			{
				Debug.LogWarning( name + ": no event of type " + e.eventType );
				continue;
			}
			Coroutine run = StartCoroutine( runner.RunEvent() );
			if( e.wait )
			{
				yield return run;
			}
		}
		finished = true;
	}
}

#region Cameras
public class SetCameraLocked : BaseEvent
{
	public override void StartEvent()
	{
		if( IsConditional )
		{
			// Single target to lock to, so we must be blocked by something.
			GameCamera.instance.SetFollowTarget( null, Finished );
		}
		else
		{
			// Default locked is to target player, unless it's specified otherwise.
			GameCamera.instance.SetFollowTarget( PlayerSpawner.Momoko.transform, Finished );
		}
	}
}

public class SetCameraFollow : BaseEvent
{
	public override void StartEvent()
	{
		// if it's empty
		if( string.IsNullOrEmpty( Target ) )
		{
			GameCamera.instance.SetFollowTarget( PlayerSpawner.Momoko.transform, Finished );
		}
		else // if it's not, make sure such object exists
		{
			GameObject findFollowTarget = GameObject.Find( Target );
			// When the named object is missing nothing is started, so Finished is never called and
			// a waiting runner keeps polling.
			if( findFollowTarget != null )
			{
				GameCamera.instance.SetFollowTarget( findFollowTarget.transform, Finished );
			}
		}
	}
}

public class SetCameraShake : BaseEvent
{
	public override void StartEvent()
	{
		GameCamera.instance.ShakeScreen( Duration, Priority, Finished );
	}
}

public class SetCameraShakeInterval : BaseEvent
{
	public override void StartEvent()
	{
		// The integer field carries milliseconds here; 500 becomes 0.5.
		GameCamera.instance.SetIntermittentShake( Duration, Value.x, Value.y, Priority / 1000f, Finished );
	}
}

public class StopCameraShakeInterval : BaseEvent
{
	public override void StartEvent()
	{
		GameCamera.instance.StopIntermittentShake();
		Finished();
	}
}

public class ShakeCameraInAxis : BaseEvent
{
	public override void StartEvent()
	{
		// The conditional flag picks the axis: set means horizontal, clear means vertical.
		GameCamera.instance.ShakeInAxis( IsConditional ? Direction.Horizontal : Direction.Vertical, Priority, Duration, null, Finished );
	}
}

public class SetCameraMove : BaseEvent
{
	public override void StartEvent()
	{
		GameCamera.instance.SetMoveTarget( Value, Duration, Finished );
	}
}

public class SetCameraZoom : BaseEvent
{
	public override void StartEvent()
	{
		GameCamera.instance.SetZoomLevel( Duration, Value.x, Value.y , Finished );
	}
}
#endregion

// Creates some arbitrary effect
public class VFXEffect : BaseEvent
{
	GameObject targetObj;

	public override void Init( string eventTarget, float seconds, Vector2 value, int duration, bool conditional, string conditionalTarget, GameObject objRef )
	{
		base.Init( eventTarget, seconds, value, duration, conditional, conditionalTarget, objRef );

		// A found target replaces the inspector value with the target's position.
		if( eventTarget != string.Empty &&
			GameObject.Find( eventTarget ) != null )
		{
			targetObj = GameObject.Find( Target );
			Value = new Vector2( targetObj.transform.position.x,
								 targetObj.transform.position.y );
		}
	}

	public override void StartEvent()
	{
		// pull the prefab
		Vector3 FXPosition = (Vector3)Value;
		// Placed at z -1 so the effect sits in front of the z 0 plane.
		FXPosition.z = -1;

		GameObject instance = Object.Instantiate( ObjRef, FXPosition, ObjRef.transform.localRotation ) as GameObject;
		if( IsConditional && targetObj != null )
			instance.transform.parent = targetObj.transform;
		FXBase FXScript = instance.GetComponent<FXBase>();

		// get the fx script
		if(FXScript != null)
		{
			FXScript.RegisterCallback( Finished );
		}
	}
}
