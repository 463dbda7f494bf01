using UnityEngine;

/// <summary>
/// Base of the effects that a VFXEffect event spawns: the registered callbacks run once the effect
/// has played for its duration.
/// </summary>
public class FXBase : MonoBehaviour
{
	public float duration;

	System.Action finishedCallback;

	public void RegisterCallback( System.Action callback )
	{
		finishedCallback += callback;
	}

	void Start()
	{
		Invoke( "Finish", duration );
	}

	void Finish()
	{
		if( finishedCallback != null )
		{
			finishedCallback();
			finishedCallback = null;
		}
	}
}
