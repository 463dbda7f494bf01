/*
 * Moves a MobileEntity from an origin to a destination one frame at a time and returns the
 * position to apply on each call, without moving anything itself. The caller first calls
 * SetDestination, then calls one update method each frame. UpdateWalker follows LevelInfo's path
 * and jumps over gaps, large height changes and ground ahead; UpdateJump makes one hop;
 * UpdateFloat moves in a straight line. Walking progress is kept in Percentage, while a jump in
 * progress is kept in JumpAnimationTime, which RunJump advances and EndJump resets. When a path
 * ends, EndPath fires and clears the destination callbacks.
 */
using UnityEngine;

public class AutoWalker {

	///Fields
	//public
	public float jumpHeight = -1;
	
	//private
	private const float gravity_convert = 1.0f;

	/// <summary>
	/// Each holds only one handler, because AddJumpFXCallback and AddLandFXCallback assign it
	/// rather than adding to it.
	/// </summary>
	private System.Action jumpFXCallback;
	private System.Action landFXCallback;

	private bool isWalking;
	private Vector2 walkerPosition;
	private Vector2 walkerOrigin;
	private Vector2 destination;
	private MobileEntity parent;

	private float speedRatio;

	/// <summary>
	/// Below JumpAnticipation the walker has not yet left the ground. From JumpAnticipation to 1 +
	/// JumpAnticipation it is on the arc. After that, until LandTime more has passed, it holds at
	/// the landing point.
	/// </summary>
	private float _jumpAnimationTime = 0; //percentage of jump animation complete

	private float currentDistance;
	private float jumpArcDistance;
	private Vector2 jumpArcOrigin;
	private Vector2 jumpArcDestination;

	/// <summary>
	/// Walk progress from 0 to 1, always lerped from Position (the path start), not from the
	/// current point.
	/// </summary>
	private float percentage;

	private System.Action endPath;
	private System.Action jumpStartCallback;
	private System.Action jumpEndCallback;

	//Accessors
	public bool IsWalking { get { return isWalking; } private set { isWalking = value; } }
	/// <summary>
	/// Uses the same field as walkerOrigin, so UpdateWalker's per-step writes to walkerOrigin are
	/// what RunJump returns during anticipation.
	/// </summary>
	private Vector2 Origin { get { return walkerOrigin; } set { walkerOrigin = value; } }
	private Vector2 Destination { get { return destination; } set { destination = value; } }
	private Vector2 Position { get { return walkerPosition; } set { walkerPosition = value; } }
	private MobileEntity Parent { get { return parent; } set { parent = value; } }
	private float MaxWalkSpeed { get { return Mathf.Abs(Parent.moveSpeed) * SpeedRatio; } }
	private float SpeedRatio { get { return speedRatio; } set { speedRatio = value; } }
	/// <summary>
	/// The default of -1 (any value of zero or less) falls back to the parent's jumpHeight.
	/// </summary>
	private float MaxJumpHeight { get { return jumpHeight <= 0 ? Parent.jumpHeight : jumpHeight; } }
	private float MaxFallDistance { get { return Parent.maxFallDistance; } }
	/// <summary>
	/// Horizontal hop length equals walk speed in units; a moveSpeed of 3 gives hops of 3 units.
	/// </summary>
	private float MaxJumpDistance { get { return MaxWalkSpeed * gravity_convert; } }
	private float MaxJumpSpeed { get { return Parent.jumpSpeed * MaxWalkSpeed; } }
	private float MaxJumpSafeDistance { get { return 1.75f; } }
	private float JumpAnticipation { get { return Parent.jumpAnticipation; } }
	private float LandTime { get { return Parent.landTime; } }
	private float JumpAnimationTime { get { return _jumpAnimationTime; } set { _jumpAnimationTime = value; } }
	private float Percentage { get { return percentage; } set { percentage = value; } }
	public float Progress { get { return Percentage; } }
	private float JumpDistance { get { return jumpArcDistance; } set { jumpArcDistance = value; } }
	private Vector2 JumpArcOrigin { get { return jumpArcOrigin; } set { jumpArcOrigin = value; } }
	private Vector2 JumpArcDestination { get { return jumpArcDestination; } set { jumpArcDestination = value; } }
	public float Distance { get { return currentDistance; } private set { currentDistance = value; } }
	/// <summary>Displacement per step of the positions the walker gave the parent's body.</summary>
	public Vector2 velocity { get { return Parent.MoverBase.MovementDelta; } }
	private System.Action DestinationCallback { get { return endPath; } set { endPath = value; } }
	private System.Action OnJumpBegin { get { return jumpStartCallback; } set { jumpStartCallback = value; } }
	private System.Action OnJumpEnd { get { return jumpEndCallback; } set { jumpEndCallback = value; } }
	
	//Methods
	public AutoWalker(MobileEntity parent) {
		Parent = parent;
		percentage = 0;
		JumpAnimationTime = 0;
	}

	public void SetDestination(Vector2 origin, Vector2 dest, System.Action callback) {
		// Fires any callback still pending from the previous path before the new one is added, so
		// an interrupted path still reports its end.
		EndPath();
		DestinationCallback += callback;
		Origin = origin;
		Destination = dest;
		Position = origin;

		var deltaX = Mathf.Abs(dest.x - origin.x);
		var deltaY = Mathf.Abs(dest.y - origin.y);
		// The larger axis difference is used: (0,0) to (4,1) gives 4. This is the divisor for each
		// Percentage step, and zero makes the next update end the path at once.
		currentDistance = Mathf.Max(deltaX, deltaY);
		IsWalking = true;

		// Resetting this drops any jump still in progress from the previous path.
		JumpAnimationTime = 0;
		Percentage = 0;
		speedRatio = 1;
	}

	public void AddDestinationCallback(System.Action callback) {
		DestinationCallback += callback;
	}

	public void RemoveDestinationCallback(System.Action callback) {
		DestinationCallback -= callback;
	}

	public void AddJumpStartCallback(System.Action callback) {
		OnJumpBegin += callback;
	}

	public void AddJumpEndCallback(System.Action callback) {
		OnJumpEnd += callback;
	}

	public void RemoveJumpStartCallback(System.Action callback) {
		OnJumpBegin -= callback;
	}

	public void RemoveJumpEndCallback(System.Action callback) {
		OnJumpEnd -= callback;
	}

	public void AddJumpFXCallback(System.Action callback) {
		jumpFXCallback = callback;
	}

	public void AddLandFXCallback(System.Action callback) {
		landFXCallback = callback;
	}

	/// <summary>
	/// The callback is copied and cleared before it runs. A callback that calls SetDestination then
	/// finds nothing to re-fire, and the callback it adds for the new path survives.
	/// </summary>
	private void EndPath() {
		IsWalking = false;
		// Ending the path also cancels a pending JumpFinished, so a later jump's landing will not
		// end an unrelated path.
		RemoveJumpEndCallback(JumpFinished);
		System.Action callback = DestinationCallback;
		DestinationCallback = null;
		if(callback != null) callback();
	}

	public Vector2 UpdateJump(bool careless = true) {
		Vector2 outputPosition;
		if(currentDistance == 0) {
			EndPath();
			LevelInfo.instance.pathData.IsOnPath(Position, out outputPosition);
			return outputPosition;
		}

		// A zero JumpAnimationTime means no hop has started yet, so this starts one and registers
		// JumpFinished so that landing ends the path. Each SetDestination therefore gives exactly
		// one hop.
		if(JumpAnimationTime <= 0) {
			LevelInfo.instance.pathData.IsOnPath(Position, out outputPosition);
			AddJumpEndCallback(JumpFinished);
			// The careless hop starts from the unsnapped Position and does not fire OnJumpBegin;
			// the other branch snaps to the path first.
			if(careless) return StartJumpCareless(Position);
			return StartJump(outputPosition, outputPosition + Vector2.right * GetDirection() * MaxJumpDistance);
		}

		// The landing hold runs out first: EndJump then fires the jump-end callbacks, JumpFinished
		// among them, before the path ends.
		if(JumpAnimationTime >= 1 + JumpAnticipation + LandTime) {
			outputPosition = RunJump();
			EndPath();
			return outputPosition;
		}
		
		return RunJump();
	}

	private void JumpFinished() {
		EndPath();
		RemoveJumpEndCallback(JumpFinished);
	}

	public Vector2 UpdateFloat() {
		if(currentDistance == 0) {
			EndPath();
			return Position;
		}

		if(Percentage >= 1) {
			var outputPosition = Destination;
			EndPath();
			return outputPosition;
		}
		
		// For example, at speed 2 over a distance of 4 with deltaTime 0.5, Percentage rises by
		// 0.25.
		Percentage += Time.deltaTime * MaxWalkSpeed / currentDistance;
		// Vector2.Lerp clamps Percentage at 1, so the frame that passes 1 returns Destination, and
		// the next call ends the path.
		return Vector2.Lerp(Position, Destination, Percentage);
	}

	public Vector2 UpdateWalker() {
		Vector2 outputPosition;
		if(currentDistance == 0) {
			LevelInfo.instance.pathData.IsOnPath(Position, out outputPosition);
			EndPath();
			return outputPosition;
		}

		// While a jump is running, only the jump advances and walking progress stays frozen until
		// EndJump recomputes it.
		if(JumpAnimationTime > 0) {
			return RunJump();
		}

		Percentage += Time.deltaTime * MaxWalkSpeed / currentDistance;
		var walkerPosition = Vector2.Lerp(Position, Destination, Percentage);

		if(Percentage >= 1) {
			//means the walker has reached its destination without incident
			LevelInfo.instance.pathData.IsOnPath(Destination, out outputPosition);
			EndPath();
			return outputPosition;
		}

		var evaluationWalker = walkerPosition;
		// Probes half a collider width ahead in the walking direction, where the leading edge of
		// the body is.
		evaluationWalker.x += Parent.MoverBase.baseCollider.bounds.width / 2 * GetDirection();
		// The probe is off the path, so there is a gap or edge ahead. The jump aims one unit past
		// the point IsOnPath reported, and the hop is at least MaxJumpDistance long.
		if(!LevelInfo.instance.pathData.IsOnPath(evaluationWalker, out outputPosition)) {
			Vector2 targetPosition = outputPosition + (Vector2.right * GetDirection());
			if(Mathf.Abs(targetPosition.x - walkerPosition.x) < MaxJumpDistance) {
				targetPosition.x = walkerPosition.x + (MaxJumpDistance * GetDirection());
			}
			// The jump starts from walkerOrigin, the last on-path position returned, not from the
			// lerped point.
			return StartJump(walkerOrigin, targetPosition);
		}

		LevelInfo.instance.pathData.IsOnPath(walkerPosition, out outputPosition);

		evaluationWalker = outputPosition;
		evaluationWalker.x += Parent.MoverBase.baseCollider.bounds.width / 2 * GetDirection();
		
		var floorPosition = LevelInfo.instance.pathData.GetPathHeight(evaluationWalker);
		// The ground just ahead differs from the current ground height by more than
		// MaxFallDistance, up or down. A jump is made only if path exists 1.75 units further on;
		// otherwise walking continues.
		if(Mathf.Abs(floorPosition - walkerOrigin.y) > MaxFallDistance) {
			Vector2 evaluationJumper = evaluationWalker + (Vector2.right * GetDirection() * MaxJumpSafeDistance);
			Vector2 jumpTarget;
			if(LevelInfo.instance.pathData.IsOnPath(evaluationJumper, out jumpTarget)) {
				return StartJump(walkerOrigin, jumpTarget);
			}
		}
		// The probe is half a hop long, shortened to the horizontal distance still left. With
		// MaxJumpDistance 3 and the destination 1 unit away, it probes 1 unit.
		var evaluationPoint = MaxJumpDistance / 2;
		if(Mathf.Abs(Destination.x - walkerOrigin.x) < evaluationPoint) {
			evaluationPoint = Mathf.Abs(Destination.x - walkerOrigin.x);
		}
		
		// Ground hit just above the feet in the walking direction means an obstacle, so the walker
		// jumps over it.
		var jump = Physics2D.Raycast(walkerOrigin + Vector2.up*0.1f, Vector2.right * GetDirection(), evaluationPoint, 1 << LayerMask.NameToLayer("Ground"));
		if(jump) {  //Pixel perfect solution, but I gotta limit it
			return StartJump(walkerOrigin, outputPosition + (Vector2.right * GetDirection() * MaxJumpDistance));
		} else {
			// Stores the snapped position as the origin for the next step's probes and for the
			// next jump start.
			walkerOrigin = outputPosition;
			return outputPosition;
		}
	}

	private int GetDirection() {
		// Position only changes in SetDestination, so the direction stays fixed for a whole path,
		// and is 0 when the start and destination share the same x.
		return System.Math.Sign(Destination.x - Position.x);
	}
	
	/// <summary>
	/// The arc's x is clipped so it never passes Destination. The height is read at the full hop
	/// length before the clip. JumpDistance here is horizontal only.
	/// </summary>
	private Vector2 StartJumpCareless(Vector2 startPoint) {
		int jumpDirection = GetDirection();
		if(jumpDirection < 0) {
			JumpArcOrigin = startPoint;
			JumpArcDestination = startPoint - (Vector2.right * (MaxJumpDistance));
			var height = LevelInfo.instance.pathData.GetPathHeight(JumpArcDestination);
			JumpArcDestination = new Vector2(JumpArcDestination.x < Destination.x ? Destination.x : JumpArcDestination.x, height); //so that the jumper NEVER overshoots the destination
		} else {
			JumpArcOrigin = startPoint;
			JumpArcDestination = startPoint + (Vector2.right * (MaxJumpDistance));
			var height = LevelInfo.instance.pathData.GetPathHeight(JumpArcDestination);
			JumpArcDestination = new Vector2(JumpArcDestination.x > Destination.x ? Destination.x : JumpArcDestination.x, height); //so that the jumper NERVER overshoots the destination
		}

		JumpDistance = Mathf.Abs(JumpArcDestination.x - JumpArcOrigin.x);
		if(jumpFXCallback != null) jumpFXCallback();
		return RunJump();
	}

	private Vector2 StartJump(Vector2 a, Vector2 b) {
		int jumpDirection = GetDirection();
		Vector2 origin, destination;
		float height;
		height = LevelInfo.instance.pathData.GetPathHeight(a);
		// Neither end of the arc is allowed below the path height at its x.
		origin = new Vector2(a.x, Mathf.Max(height, a.y));
		height = LevelInfo.instance.pathData.GetPathHeight(b);
		destination = new Vector2(b.x, Mathf.Max(height, b.y));
		if(jumpDirection < 0) {
			destination.x = (Mathf.Clamp(destination.x, Destination.x, destination.x)); //so that the jumper NERVER overshoots the destination
		} else {
			destination.x = (Mathf.Clamp(destination.x, destination.x, Destination.x)); //so that the jumper NERVER overshoots the destination
		}

		height = LevelInfo.instance.pathData.GetPathHeight(b);

		JumpArcOrigin = origin;
		JumpArcDestination = destination;
		// Unlike a careless hop, JumpDistance here is the straight-line length, so slopes and
		// height changes make the jump take longer.
		JumpDistance = Vector2.Distance(JumpArcOrigin, JumpArcDestination);
		// This is the hook MobileEntity's AutoJumpStart receives; careless hops skip it.
		if(OnJumpBegin != null) OnJumpBegin();
		if(jumpFXCallback != null) jumpFXCallback();
		return RunJump();
	}

	private float GetNormalJump(float value) {
		var deltaValue = Mathf.Clamp01(value) * 2 - 1;
		// A parabola peaking at 0.5. Input 0 or 1 gives 0, 0.5 gives MaxJumpHeight, and 0.25 gives
		// 0.75 of it.
		return (Mathf.Abs((deltaValue * deltaValue) - 1) * MaxJumpHeight);
	}

	private float GetLinearJump(float value) {
		// A triangle with its peak at 0.5, where 0.25 gives half of MaxJumpHeight.
		return (1 - Mathf.Abs((value-0.5f)*2)) * MaxJumpHeight;
	}

	private float GetSpecialJump(float value) {
		if(value > 0.5f)
			return GetNormalJump(value);
		// At 0.5 the piece is -1, so the result equals MaxJumpHeight and joins the parabola used
		// above 0.5.
		var piece = ((value/3f) - (1f/6f)) * ((value/3f) - (1/6f)) * 32 - 1;
		return -(piece*piece*piece)*MaxJumpHeight;
	}

	private Vector2 RunJump() {
		float maxJumpSpeed = MaxJumpSpeed;
		if(Parent is Enemies.Enemy){
		var parentEnemy = (Enemies.Enemy)Parent;
		// An Enemy's jumpCurve, read at the current jump time, blends speed from walk speed up to
		// jump speed.
		maxJumpSpeed = Mathf.Lerp (MaxWalkSpeed, MaxJumpSpeed, parentEnemy.jumpCurve.Evaluate (JumpAnimationTime));
		}
		// For example, a speed of 4 over a JumpDistance of 2 at deltaTime 0.05 adds 0.1 per frame,
		// so the arc lasts 10 frames.
		float time = Time.deltaTime * maxJumpSpeed / JumpDistance;
		JumpAnimationTime += time;
		var output = Origin;
		if(JumpAnimationTime >= JumpAnticipation) {
			// Past the arc, Lerp clamps to the landing point and GetNormalJump returns 0, so the
			// hold stays at ground level.
			output = Vector2.Lerp(JumpArcOrigin, JumpArcDestination, JumpAnimationTime - JumpAnticipation);
			output.y += GetNormalJump(JumpAnimationTime - JumpAnticipation);
		} //else read from last frame, because we want to flicker
		if(JumpAnimationTime >= 1 + JumpAnticipation)
			if(JumpAnimationTime > 1 + JumpAnticipation + LandTime) {
				EndJump(output);
			} else {
				return output;
			}
		return output;
	}

	private void EndJump(Vector2 position) {
		JumpAnimationTime = 0;
		speedRatio = 1;
		if(position.x == Destination.x) {
			Percentage = 1;
		} else {
			// Converts the landing x into walk progress. With a start x of 0, a destination x of
			// 10 and a landing x of 4, this gives 1 - 6/10 = 0.4.
			Percentage = 1 - (Destination.x - position.x) / (Destination.x - Position.x);
		}
		// Later walk steps and jumps continue from the landing point.
		Origin = position;
		
		// OnJumpEnd runs before the land effect. Among its handlers are MobileEntity's AutoJumpEnd
		// and any registered JumpFinished.
		if(OnJumpEnd != null) OnJumpEnd();
		if(landFXCallback != null) landFXCallback();
	}
}
