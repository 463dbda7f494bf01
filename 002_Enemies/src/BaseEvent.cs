using UnityEngine;
using System;

public class BaseEvent : IEvent
{
	// name of object binded for object-based events
	string eventTarget;
	// tells you it's finished
	bool finished;
	// duration it should take to finish event
	float seconds;
	// value defined in inspector, created to be agnostic of data
	Vector2 value;
	// integer value, can be used for other things, but for priority for now
	int duration;
	// option so call events conditionally
	bool conditional;
	// if conditional, which target should it be conditioned on
	string conditionalTarget;
	// if spawned at runtime
	GameObject objRef;

	Action<BaseEvent> finishCallback;

	#region IEvent implementation

	public virtual void Init( string eventTarget, float seconds, Vector2 value, int duration, bool conditional, string conditionalTarget, GameObject objRef )
	{
		this.eventTarget = eventTarget;
		this.seconds = seconds;
		this.value = value;
		this.duration = duration;
		this.conditional = conditional;
		this.conditionalTarget = conditionalTarget;
		this.objRef = objRef;
	}

	public virtual void StartEvent()
	{

	}

	/// <summary>
	/// Run the callback when finished, for IEnumator functions.
	/// </summary>
	public virtual void Finished()
	{
		// The callback is cleared before the flag is set, so it runs at most once even if Finished
		// is called again.
		if( finishCallback != null )
		{
			finishCallback( this );
			finishCallback = null;
		}

		finished = true;
	}

	public string Target
	{
		get { return eventTarget; }
		protected set { eventTarget = value; }
	}

	public bool IsFinished
	{
		get { return finished; }
		protected set { finished = value; }
	}

	public float Duration
	{
		get { return seconds; }
		protected set { seconds = value; }
	}

	public Vector2 Value
	{
		get { return this.value; }
		protected set { this.value = value; }
	}

	/// <summary>
	/// The int passed as duration is exposed as Priority; the float seconds is exposed as Duration.
	/// </summary>
	public int Priority
	{
		get { return duration; }
		protected set { duration = value; }
	}

	public bool IsConditional
	{
		get { return conditional; }
		protected set { conditional = value; }
	}

	public string ConditionalTarget
	{
		get { return conditionalTarget; }
		protected set { conditionalTarget = value; }
	}

	public GameObject ObjRef
	{
		get { return objRef; }
		protected set { objRef = value; }
	}

	public Action<BaseEvent> FinishedCallback
	{
		get { return finishCallback; }
		protected set { finishCallback = value; }
	}

	// The same values under the names of IEvent and of the event classes
	public string type { get { return GetType().Name; } }
	public bool isActive { get { return !finished; } }
	public float fVal { get { return seconds; } }
	public Vector2 pos { get { return value; } }
	public int val { get { return duration; } }
	public bool flag { get { return conditional; } }
	public string text { get { return conditionalTarget; } }
	public GameObject obj { get { return objRef; } }
	Action<BaseEvent> IEvent.finishCallback { get { return finishCallback; } }
	#endregion	
}
