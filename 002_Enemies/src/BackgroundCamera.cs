using UnityEngine;

/// <summary>
/// Background camera letterboxed to a 2.3 aspect and limited so its edges stay inside the level
/// bounds.
/// </summary>
public class BackgroundCamera : MonoBehaviour {
	
	public static BackgroundCamera instance;

	public float fixedHeight = 4.5f;

	public bool matchPosition = true;
	
	public float visibleHalfWidth {
		get { return camera.aspect * camera.orthographicSize; }
	}

	private Transform myTransform;

	// Left boundary of the camera
	public float leftBoundary {
		get { return _l; }
		private set { _l = value; }
	}
	private float _l;

	// Right boundary of the camera
	public float rightBoundary {
		get { return _r; }
		private set { _r = value; }
	}
	private float _r;

	// Boundary are the values of the camera, if it is able to go through the level
	// as well as the end of the level will allow it to

	public float positionThatPlayerExitsTheScreen {
		get {
			if(leftBoundary == rightBoundary)
				return 0;
			// Maps the x position to 0 at leftBoundary and 1 at rightBoundary.
			return 1 - (rightBoundary - myTransform.position.x) / (rightBoundary - leftBoundary);
		}
	}

	public float transitionWidth {
		// How much wider the background view is than the game view on each side.
		get { return this.visibleHalfWidth - GameCamera.instance.halfWidth; }
	}

	public Rect GetScreenRect() {
		Vector2 origin = camera.ViewportToWorldPoint(Vector2.zero);
		float width = this.visibleHalfWidth * 2;
		float height = camera.orthographicSize * 2;
		return new Rect(origin.x, origin.y, width, height);
	}

	private void Awake() {
		myTransform = transform;
		instance = this;
		if(camera.aspect != 2.3f) {
			// Sets the viewport height so width/height comes to 2.3. On a 1920x1080 screen the
			// viewport height is about 0.77, centred vertically.
			float desiredWidth = (float) Screen.width / 2.3f;
			float desiredAspect = desiredWidth / Screen.height;
			camera.rect = new Rect(0, (1 - desiredAspect) / 2, 1, desiredAspect);
		}

		float left = LevelInfo.instance.levelBounds.leftBounds;
		float right = LevelInfo.instance.levelBounds.rightBounds;
		leftBoundary = left + this.transitionWidth;
		rightBoundary = right - this.transitionWidth;

		// When the level is narrower than the view, the camera is pinned to the level's centre.
		if(leftBoundary > rightBoundary) {
			float middle = (left + right) / 2.0f;
			rightBoundary = middle;
			leftBoundary = middle;
		}
	}
	
	
	private void LateUpdate() {
	}
}
