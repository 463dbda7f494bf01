/*
 * Moves this object's Rigidbody2D toward a target velocity along one axis and drives each listed
 * scrolling background from that velocity. Start turns each background's scroll speed into its
 * multiplier, then either starts at full speed or stops without a sound. StartElevator and
 * StopElevator only change the target, and Update eases toward it on each unpaused frame.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class ElevatorSequence : MonoBehaviour
{
	[System.Serializable]
	public class ScrollingBackgroundInfo
	{
		public ScrollingBackgroundEffect background;
		public float modifier;
	}

	public string startSFX;
	public string stopSFX;
	public string loopSFX;
	public ScrollingBackgroundInfo[] backgrounds;
	Vector3 desired;
	public bool startOnAwake;

	public float speed = -2f;
	public float acceleration = 1f;
	public Direction elevatorDirection = Direction.Vertical;

	Vector3 velocity
	{
		get { return rigidbody2D.velocity; }
		set { rigidbody2D.velocity = value; }
	}

	// Use this for initialization
	void Start()
	{
		// store the inital modifiers
		foreach(ScrollingBackgroundInfo bg in backgrounds)
		{
			// The inspector scroll speed becomes a fixed multiplier; Update overwrites scrollSpeed
			// from then on, so it is read only here.
			bg.modifier = bg.background.scrollSpeed;
		}

		if( startOnAwake )
		{
			StartElevatorImmediate();
		}
		else
		{
			StopElevator(false);
		}
	}

	public void StartElevator()
	{
		SoundPlayer.PlaySound( startSFX );

		AudioSource loopInstance;
		SoundPlayer.PlaySound( loopSFX, out loopInstance, true );

		// simple version right here
		if( elevatorDirection == Direction.Vertical )
		{
			desired = Vector2.up * speed;
		}
		else if( elevatorDirection == Direction.Horizontal )
		{
			desired = Vector2.right * speed;
		}
	}

	public void StartElevatorImmediate()
	{
		if( elevatorDirection == Direction.Vertical )
		{
			desired = Vector2.up * speed;
		}
		else if( elevatorDirection == Direction.Horizontal )
		{
			desired = Vector2.right * speed;
		}

		// Unlike StartElevator, this skips the easing in Update by setting the velocity at once.
		velocity = desired;
	}

	void Update()
	{
		// When not paused, the velocity closes acceleration × deltaTime of its gap to desired each
		// frame, so 1 × 0.02 closes 2 percent.
		if(PauseManager.IsPaused(PauseManager.EntityMask.environment)) return;

		// move me
		velocity = Vector3.Lerp( velocity, desired, acceleration * Time.deltaTime );

		// move the background to match me, multiply it by the custom speed
		foreach(ScrollingBackgroundInfo bg in backgrounds)
		{
			if( elevatorDirection == Direction.Vertical )
			{
				// A multiplier of 0.5 and a vertical velocity of -2 give a scroll speed of -1.
				bg.background.scrollSpeed = velocity.y * bg.modifier;
			}
			else if( elevatorDirection == Direction.Horizontal )
			{
				bg.background.scrollSpeed = velocity.x * bg.modifier;
			}
		}
	}

	public void StopElevator( bool playSFX = true )
	{
		// Finds the looping sound by the name SoundPlayer gives its object.
		Destroy( GameObject.Find( "Sound: " + loopSFX ) );
		
		if( playSFX )
			SoundPlayer.PlaySound( stopSFX );

		desired = Vector3.zero;
	}
}
