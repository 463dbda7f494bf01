using UnityEngine;
using System.Collections;

public class EventRunner
{
	bool finished;
	IEvent scriptEvent;

	public bool IsFinished
	{
		get { return finished; }
	}

	/// <summary>
	/// Returns false and leaves nothing to run when the type byte maps to no event; RunEvent must
	/// only follow a true result.
	/// </summary>
	public bool StartEvent( byte eventType, string eventTarget = null, float value = 0.0f, Vector2 value2 = default(Vector2), int duration = 0, bool conditional = false, string conditionalTarget = null, GameObject _objRef = null )
	{
		scriptEvent = ScriptedEventType.GetTypeForEvent( eventType );
		if( scriptEvent != null )
		{
			scriptEvent.Init( eventTarget, value, value2, duration, conditional, conditionalTarget, _objRef );
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Runs the event.
	/// </summary>
	/// <returns>The event.</returns>
	public IEnumerator RunEvent()
	{
		// start the event, then wait until it reports it is finished
		scriptEvent.StartEvent();
		// Polled once per frame until the event flags itself done.
		while( !scriptEvent.IsFinished )
		{
			yield return null;
		}

		Finished();
	}

	protected void Finished()
	{
		// done
		finished = true;
	}
}
