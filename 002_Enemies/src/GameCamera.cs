using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Main game camera: follows or moves toward a target within minX..maxX, then adds any active
/// shakes and zooms.
/// </summary>
public class GameCamera : MonoBehaviour {
	
	public const float FramingTimer = 0.5f;
	public const float MinimumWidth = 2.3f;
	public const float FramingZoomFactor = 2.0f;
	private const float DefaultCameraSize = 3.0f;
	
	public System.Action movePositionCallback;
	// Base vertical position of the camera
	public float baseCameraHeight = 3.5f;
	
	// Boundary elements for the Camera
	public float minX;
	public float maxX;
	
	/// <summary>
	/// Only x is used when following.
	/// </summary>
	public Vector2 targetOffset = Vector3.right;
	
	public static GameCamera instance;
	
	private Transform myTransform;
	
	public Transform currentFollowTarget {
		get { return followTarget; }
	}
	
	private Transform followTarget;
	
	// Whether the camera is moving towards a target position
	private bool performingMove = false;
	private float moveTimer = 0f;
	private Vector3 moveTarget = Vector3.zero;
	private float moveSpeed = 3.0f;
	
	private Vector3 lastKnownCenter;
	
	public Vector2 cameraCenterPoint {
		get { return _cameraCenterPoint; }
		private set { _cameraCenterPoint = value; }
	}
	private Vector2 _cameraCenterPoint;

	private List<IShakeEffect> shakers = new List<IShakeEffect>();

	private float zoomProportion = 1.0f;
	
	public float halfWidth {
		get { return this.camera.aspect * camera.orthographicSize; }
	}
	// Half the diagonal of the view: a circle of this radius at the camera covers the screen.
	public float screenDiagonal { get { return new Vector2(halfWidth, camera.orthographicSize).magnitude; } }
	
	public float positionThatPlayerExitsTheScreen {
		get {
			if(minX == maxX) {
				return 0;
			}
			// Gives 0 at minX and 1 at maxX; returns 0 when both are equal to avoid dividing by
			// zero.
			return 1 - (maxX - myTransform.position.x) / (maxX - minX);
		}
	}

	/// <summary>
	/// Returns a viewport rect for the given aspect. The width is capped at the full screen, and
	/// the height is desiredWidth / width in pixels as a fraction of the screen.
	/// </summary>
	public static Rect CalculateScreenRect(float aspect, float width) {
		float desiredWidth = Screen.width;
		float desiredAspect = Screen.height * aspect / Screen.width;
		if(desiredAspect > 1.0000f) {
			desiredAspect = 1.0000f;
		} else {
			desiredWidth = Screen.height * aspect;
		}
		float screenWidth = desiredWidth / width;
		float screenHeight = screenWidth / Screen.height;
		return new Rect((1 - desiredAspect) / 2, (1 - screenHeight) / 2, desiredAspect, screenHeight);
	}
	
	public Rect GetScreenRect() {
		Vector2 origin = camera.ViewportToWorldPoint(Vector2.zero);
		float width = this.halfWidth * 2;
		float height = camera.orthographicSize * 2;
		return new Rect(origin.x, origin.y, width, height);
	}

	public float RoundToNearestPixel(float unityUnits) {
		// Pixels per world unit is the screen height divided by the visible height. Rounding
		// through it snaps a distance to whole pixels.
		float valueInPixels = ((float) Screen.height / (camera.orthographicSize * 2)) * unityUnits;
		valueInPixels = Mathf.Round(valueInPixels);
		float roundedUnityUnits = valueInPixels / ((float) Screen.height / (camera.orthographicSize * 2));
		
		return roundedUnityUnits;
	}
	
	private void Awake() {
		instance = this;
		myTransform = transform;
		camera.rect = GameCamera.CalculateScreenRect(1.7777778f, GameCamera.MinimumWidth);
		// Remove any offset based on half width
		if(LevelInfo.instance == null) {
			lastKnownCenter = myTransform.position;
			return;
		}
		float left  = LevelInfo.instance.levelBounds.leftBounds;
		float right = LevelInfo.instance.levelBounds.rightBounds;
		
		// Uses halfWidth after the camera rect has changed, so the rect must be set first.
		minX = left + halfWidth;
		maxX = right - halfWidth;
		
		// In case the bounds are not enough to cover the entire level
		if(minX > maxX) {
			minX = maxX = (left + right) / 2;
		}
		
		if (myTransform.position.x < minX)
			myTransform.position = new Vector3 (minX, myTransform.position.y, myTransform.position.z);
		else if (myTransform.position.x > maxX)
			myTransform.position = new Vector3 (maxX, myTransform.position.y, myTransform.position.z);
		// lastKnownCenter is the position without shake; the shake offset is added on top of it
		// each frame.
		lastKnownCenter = myTransform.position;
		baseCameraHeight = myTransform.position.y;
		defaultZoom = DefaultCameraSize;
		cameraCenterPoint = (Vector2) transform.position;
	}

	private void Start() {
		if(PlayerSpawner._instance) {
			followTarget = PlayerSpawner.Momoko.transform;
		}
	}
	
	// Moves the camera within its boundaries and applies shake and zoom.
	private void LateUpdate() {
		if(PauseManager.IsPaused(PauseManager.EntityMask.Spawned)) {
			return;
		}
		Vector3 newPosition = lastKnownCenter;
		// If it is performing a move, it will set the target to the proper position
		if (performingMove) {
			float target;
			if (followTarget != null) {
				// The extra 0.5 matches the dead zone used by the follow branch below.
				target = followTarget.transform.position.x + targetOffset.x - 0.5f;
			} else {
				target = moveTarget.x;
			}
			// moveSpeed is in lerp progress per second, so a speed of 4 finishes the move in 0.25
			// s.
			moveTimer += Time.deltaTime * moveSpeed;
			float x = (Mathf.Lerp(lastKnownCenter.x, target, moveTimer));
			x = Mathf.Clamp (x, minX, maxX);
			newPosition.x = x;
			// The callback is cleared after it runs so it fires only once per move.
			if(moveTimer >= 1.0f) {
				performingMove = false;
				if(movePositionCallback != null) movePositionCallback();
				movePositionCallback = null;
			}
		} else if (followTarget != null) {
			newPosition.x = followTarget.transform.position.x + targetOffset.x;
			float positionDifference = newPosition.x - lastKnownCenter.x;
			// Dead zone: the camera moves only once the target is more than 0.5 units from centre,
			// and then only by the amount past it.
			if (Mathf.Abs (positionDifference) > 0.5f) {
				float delta = lastKnownCenter.x + Mathf.Sign(positionDifference) * (Mathf.Abs(positionDifference) - 0.5f);
				delta = Mathf.Clamp(delta, minX, maxX);
				newPosition.x = delta;
			} else {
				newPosition = lastKnownCenter;
			}
		}
		
		// Shakes are added only to the rendered position, never to lastKnownCenter, so they cannot
		// make the camera drift.
		this.transform.position = newPosition + EvaluateShakes();
		lastKnownCenter = newPosition;
		if(zoomingIn) {
			zoomTimer += Time.deltaTime * zoomProportion * FramingZoomFactor;
			// The zoom also overrides the y position that the shake produced.
			camera.orthographicSize = Mathf.Lerp(startZoom, defaultZoom, zoomTimer);
			float deltaHeight = Mathf.Lerp(startHeight, endHeight, zoomTimer);
			myTransform.position = new Vector3(transform.position.x, deltaHeight, transform.position.z);
			lastKnownCenter.y = deltaHeight;
			if(zoomTimer >= 1) {
				EndZoom();
			}
		}
		cameraCenterPoint = (Vector2) transform.position;
	}
	
	private Vector3 EvaluateShakes () {
		Vector2 addition = Vector2.zero;
		// Loops backwards so finished shakes can be removed during the loop.
		for (int i = shakers.Count - 1; i >= 0; i--) {
			addition += shakers[i].Update(Time.deltaTime);
			if(!shakers[i].isShaking) {
				shakers.RemoveAt(i);
			}
		}
		return (Vector3) addition;
	}
	
	public void SetMoveTarget (Vector3 targetPosition, float speed, System.Action callback) {
		moveTimer = 0;
		followTarget = null;
		performingMove = true;
		moveTarget = targetPosition;
		moveSpeed = speed;
		movePositionCallback = callback;
	}
	
	public void SetFollowTarget (Transform target, System.Action callback) {
		// Moves only for jumps larger than 0.25 units; otherwise it calls the callback at once.
		if(target != null && Mathf.Abs(target.position.x - myTransform.position.x) > 0.25f) {
			SetMoveTarget(target.position, 4.0f, callback);
		} else {
			if(callback != null) callback();
		}
		// Set after SetMoveTarget, which clears followTarget, so the move tracks this target while
		// it runs.
		followTarget = target;
	}

	private float startZoom;
	private float defaultZoom;
	private float startHeight;
	private float endHeight;

	private System.Action zoomAction;

	private bool zoomingIn = false;

	private float zoomTimer;

	/// <summary>
	/// A zoom still running is finished first, which fires its callback. The target orthographic
	/// size is 3 / zoomTime, and a zoomTime of 0 is treated as 1 to avoid dividing by zero.
	/// </summary>
	public void SetZoomLevel (float level, float zoomTime, float height, System.Action callback) {
		if(zoomingIn) {
			EndZoom();
		}
		if(zoomTime == 0) {
			zoomTime = 1;
		}
		// A higher level gives a slower zoom: progress is 2 / level per second.
		zoomProportion = 1.0f / level;
		startZoom = camera.orthographicSize;
		defaultZoom = DefaultCameraSize / zoomTime;
		startHeight = myTransform.position.y;
		endHeight = baseCameraHeight + height;
		zoomAction += callback;
		zoomingIn = true;
	}

	private void EndZoom() {
		zoomTimer = 0;
		zoomingIn = false;
		if(zoomAction != null) zoomAction();
		zoomAction = null;
	}

	public void ShakeScreen (float time, float magnitude, System.Action callback = null) {
		ShakeEffect shake = new BasicShakeEffect(time, magnitude, callback);
		shakers.Add(shake);
	}

	public void ShakeInAxis(Direction axis, int repeatTimes, float duration, 
	                        AnimationCurve curve = null, System.Action callback = null) {
		if(curve == null) {
			curve = AnimationCurve.Linear(0, 1, 1, 0);
		}
		// repeatTimes is passed as the magnitude argument.
		DirectionalShakeEffect shake = new DirectionalShakeEffect(axis, duration, repeatTimes, callback);
		shake.SetAnimationCurve(curve);
		shakers.Add(shake);
	}

	public void SetIntermittentShake(float shakeTime, float magnitude, float pauseTime, float duration,
	                       System.Action callback) {
		IntermittentShakeEffect shake = new IntermittentShakeEffect(shakeTime, pauseTime,
		                                                            duration, magnitude, callback);
		shakers.Add(shake);
	}

	public void StopIntermittentShake() {
		for(int i = shakers.Count - 1; i >= 0; i--) {
			if(shakers[i] is IntermittentShakeEffect) {
				shakers[i].Stop();
			}
		}
	}

	// A Basic shake is a random noise in both axis of the camera that quickly 
	// evaluates to stability after a certain duration
	private class BasicShakeEffect : ShakeEffect {

		public BasicShakeEffect(float time, float magnitude, System.Action callback): base (time, magnitude, callback) { }

		public override Vector2 Update(float delta) {
			base.Update(delta);
			// Scaling by delta keeps the amount of movement per frame tied to frame time.
			return Random.insideUnitCircle * offset * delta;
		}
	}

	// An intermittent shake is a random noise in both axis of the camera that quickly 
	// evaluates to an double even function of the Basic shake. Adding a rest-time and 
	// an activity time.
	private class IntermittentShakeEffect : ShakeEffect {

		private float shakeTime;
		private float cycleTime;

		public IntermittentShakeEffect(float shakeTime, float pauseTime, float duration, 
		                      float magnitude, System.Action callback): base (duration, magnitude, callback) {
			this.shakeTime = shakeTime;
			cycleTime = this.shakeTime + pauseTime;
		}

		public override Vector2 Update(float delta) {
			base.Update(delta);
			// Shakes for shakeTime out of every cycleTime, then stays still for the rest of the
			// cycle.
			if(currTime % cycleTime <= shakeTime) {
				return Random.insideUnitCircle * offset * delta;
			} else {
				return Vector2.zero;
			}
		}
	}

	// A directional shake is a continuous even function in a single direction that evaluates
	// in a cyclic manner that follows the shape of an animationCurve.
	private class DirectionalShakeEffect : ShakeEffect {
		
		public Direction direction;
		// The proportion of unity units to pixels
		private float pixelRatio;
		// Sign of the current offset, flipped every frame
		private int currentIteration = 1;
		
		public DirectionalShakeEffect(Direction axis, float time, float magnitude,
		                    System.Action callback) : base (time, magnitude, callback) {
			direction = axis;
			float height = GameCamera.instance.camera.orthographicSize * 2;
			float pixelHeight = GameCamera.instance.camera.pixelHeight;
			pixelRatio = height / pixelHeight;
		}

		// Update calculates the new offset of the effect for the given frame
		public override Vector2 Update(float delta) {
			base.Update(delta);
			// The sign alternates each frame, so the camera moves back and forth by offset pixels.
			currentIteration *= -1;
			float distance = 0;
			// Scale the distance by the size of a pixel
			distance = pixelRatio * currentIteration * offset;
			Vector2 returnValue = Vector2.zero;
			if(direction == Direction.Horizontal) {
				returnValue = Vector2.right * distance;
			} else {
				returnValue = Vector2.up * distance;
			}
			return returnValue;
		}
	}

	// A Shake effect is either a noise or a continuous function over time
	private class ShakeEffect : IShakeEffect {
		// The time passed since the effect has started
		private float elapsedTime;
		// Whether or not the shake is over and needs to be removed
		private bool isFinished;
		// The amount of time it will have the shake effect
		private float shakeDuration;
		// A callback when the time is over
		private System.Action shakeCallback;
		// The maximum distance from the camera's viewPoint the shake will reach
		private float effect;
		// The timeAnimationCurve
		private AnimationCurve shakeCurve;
		// A normalized time
		private float lastTime;

		public ShakeEffect(float time, float magnitude, System.Action callback) {
			this.duration = time;
			this.magnitude = magnitude;
			shakeCallback = callback;
			SetAnimationCurve(null);
		}

		public float currTime {
			get { return elapsedTime; }
			protected set { elapsedTime = value; }
		}
		
		public bool shakeIsOver {
			get { return isFinished; }
			protected set { isFinished = value; }
		}
		public bool isShaking { get { return !shakeIsOver; } }
		
		public float duration {
			get { return shakeDuration; }
			protected set { shakeDuration = value; }
		}
		
		public float magnitude {
			get { return effect; }
			protected set { effect = value; }
		}
		
		public System.Action callback {
			get { return shakeCallback; }
			protected set { shakeCallback = value; }
		}
		
		public AnimationCurve animationCurve {
			get { return shakeCurve; }
			protected set { shakeCurve = value; }
		}
		public AnimationCurve curve { get { return animationCurve; } }
		
		protected float time {
			get { return lastTime; }
			private set { lastTime = value; }
		}
		
		protected float offset {
			// The offset is half the magnitude times the curve value at the normalized time.
			get { return magnitude / 2 * animationCurve.Evaluate(time); }
		}
		
		public virtual Vector2 Update(float delta) {
			currTime += delta;
			this.time = currTime / duration;
			if(currTime >= duration) {
				Finished();
			}
			return Vector2.zero;
		}
		
		public void SetAnimationCurve(AnimationCurve curve) {
			if(curve == null) {
				// Linear(0,1,0,1) starts and ends at the same time, so the default curve is
				// intended to give a constant value of 1.
				animationCurve = AnimationCurve.Linear(0, 1, 0, 1);
			} else {
				animationCurve = curve;
			}
		}
		
		private void Finished() {
			shakeIsOver = true;
			if(callback != null) callback();
		}

		/// <summary>
		/// Ends the shake without calling its callback.
		/// </summary>
		public void Stop() {
			shakeIsOver = true;
		}
	}

	private void OnApplicationPause(bool pauseStatus) {
		if(!pauseStatus) {
			// Resets the cached GL state when the application resumes.
			GL.InvalidateState();
		}
	}

	private void OnDrawGizmosSelected() {
		Vector3 left = new Vector3 (minX, 0, 0);
		Vector3 right = new Vector3 (maxX, 0, 0);
		Gizmos.DrawLine(left + Vector3.up * -100, left + Vector3.up * 100);
		Gizmos.DrawLine(right + Vector3.up * -100, right + Vector3.up * 100);
	}
}
