/*
 * Runs a HUD drawn by its own camera: Awake creates an orthographic camera if the shared one is
 * missing, collects child UIWindow components into a map keyed by uuid, then calls OnAwake. Each
 * Update clears the touched flag, fires at most one hotkey, and turns the left mouse button's
 * state into one phase that is hit-tested against the windows and then passed to the callbacks
 * registered for it. Hotkey and callback registration waits for the end of the frame through
 * coroutines. The window methods open, close and query windows by name, and do nothing while no
 * instance is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum UICorner {
	TopLeft,
	TopRight,
	BottomLeft,
	BottomRight
}

public class GameUI : MonoBehaviour, IDisplay {

	const float DISPLAY_SIZE = 5.0f;
	const float DISPLAY_NEAR_CLIP = 0.2f;
	const float DISPLAY_FAR_CLIP = 20.0f;
	const float TARGET_ASPECT_RATIO = 16.0f / 9.0f;

	/// <summary>
	/// Set by Awake, so the last GameUI to wake is the one kept; the window methods return early
	/// while this is null.
	/// </summary>
	public static GameUI instance;

	public IWindow activeWindow;
	/// <summary>
	/// Cleared at the start of every Update, then set by the hit test of that frame's single phase.
	/// </summary>
	private bool gameUITouched;

	public LayerMask hudLayers;
	private Dictionary<string, IWindow> windowMap;
	private string lastOpenWindow;

	// touch & key triggers
	private System.Action<Vector2> triggerUp, triggerDown, triggerHover, triggerStay;
	/// <summary>
	/// Callbacks registered this frame that are waiting for the end of the frame; removing an entry
	/// here cancels its subscription.
	/// </summary>
	private List<KeyValuePair<HitPhase, System.Action<Vector2>>> pendingTriggers = new List<KeyValuePair<HitPhase, System.Action<Vector2>>>();
	private Dictionary<KeyCode, System.Action> hotkeys;
	
	// set to try when displaying system messages and dialog boxes
	public bool displayingMessage; 

	public bool HasGameUITouched
	{
		get{ return this.gameUITouched; }
	}


#region MonoBehavior functions
	void Awake() {
        instance = this;
		// create display camera used for displaying the GUI
		if ( display == null){
			GameObject displayGo = new GameObject("HUD Camera");
			// Parks the camera at (1000, 1000, 1000); the HUD root is then placed in front of it
			// by GetViewportPosition below.
			displayGo.transform.position = Vector3.one * 1000.0f;
			display = displayGo.AddComponent<Camera>();
			display.orthographic = true;
			display.orthographicSize = DISPLAY_SIZE;
			display.nearClipPlane = DISPLAY_NEAR_CLIP;
			display.farClipPlane = DISPLAY_FAR_CLIP;
			display.cullingMask = (int) hudLayers;
			display.depth = 1.0f;
			// Depth 1 with a depth-only clear draws this camera after cameras of lower depth,
			// keeping their image underneath.
			display.clearFlags = CameraClearFlags.Depth;
			display.rect = GameCamera.CalculateScreenRect( TARGET_ASPECT_RATIO, TARGET_ASPECT_RATIO );
			displayGo.AddComponent<GUILayer>(); // need this for all other button presses to work!!!
		}
		// The viewport centre at distance 10 lies between the near plane (0.2) and the far plane
		// (20), so the root sits inside the clip range.
		transform.position = GetViewportPosition( Vector2.one * .5f, 10.0f );
		hotkeys = new Dictionary<KeyCode, System.Action>();
		windows = new Dictionary<string, IWindow>();
		
		UIWindow[] tmpWindows = gameObject.GetComponentsInChildren<UIWindow>();
		
		// Windows are keyed by their uuid; when two children share one, the first one found
		// wins and later ones are ignored.
		foreach ( UIWindow tmpWindow in tmpWindows ) {
			if (!windows.ContainsKey( tmpWindow.uuid )){
				windows.Add( tmpWindow.uuid, tmpWindow );
			}
		}

		OnAwake();
	}
	protected virtual void OnAwake(){}

	
	protected virtual void Start() {
		// Clears the HUD bits from the main camera's mask, so HUD objects are drawn only by the
		// display camera.
		Camera.main.cullingMask &= ~hudLayers;
	}
	
	
	protected virtual void Update() {
		gameUITouched = false;
		// The loop stops after the first key that fires, so with two hotkeys pressed in the same
		// frame only one runs. New keys are added at the end of the frame, never while this loop
		// is running.
		if ( hotkeys.Keys.Count > 0 ) {
			foreach ( KeyCode key in hotkeys.Keys ) {
				if ( Input.GetKeyDown( key ) && hotkeys[key] != null ) {
					hotkeys[key]();
					break;
				}
			}
		}		
		// Exactly one phase per frame: a press or release wins, a held button gives stay, and
		// otherwise hover fires on every frame.
		if ( Input.GetMouseButtonDown(0) ) {
			Trigger( Input.mousePosition, HitPhase.down );
		} else if (Input.GetMouseButtonUp(0)){
			Trigger( Input.mousePosition, HitPhase.up );
		} else {
			if ( Input.GetMouseButton(0) ){ 
				Trigger( Input.mousePosition, HitPhase.stay );
			} else {
				Trigger( Input.mousePosition, HitPhase.hover );
			}
		}
		
	}

	/// <summary>
	/// The hit test runs before the callback, so a callback that reads HasGameUITouched sees the
	/// result for this same event.
	/// </summary>
	void Trigger( Vector2 screenPos, HitPhase touchType ) {
		switch ( touchType ) {
			case HitPhase.down:
				gameUITouched = HitTest( screenPos, HitPhase.down );
				if ( triggerDown != null ) triggerDown(screenPos);
			break;
			case HitPhase.up:
				gameUITouched = HitTest( screenPos, HitPhase.up );
				if ( triggerUp != null ) triggerUp(screenPos);
			break;
			case HitPhase.stay:
				gameUITouched = HitTest( screenPos, HitPhase.stay );
				if ( triggerStay != null ) triggerStay(screenPos);
			break;
			case HitPhase.hover:
				gameUITouched = HitTest( screenPos, HitPhase.hover );
				if ( triggerHover != null ) triggerHover(screenPos);
			break;
		}
	}	
	private bool HitTest( Vector2 screenPos, HitPhase phase ){
		// The Vector2 becomes a Vector3 with z 0, so the point lies on the camera's own plane.
		Vector3 clickPos = display.ScreenToWorldPoint( screenPos );
		
		// While a window is active, it alone answers, and other open windows are not tested.
		if (activeWindow != null)
			return activeWindow.HitTest(clickPos, phase);
			
		// Iterate through the windows and ask them if they register a hit at given position
		foreach ( KeyValuePair<string, IWindow> w in windows ) {
			// The first open window that reports a hit ends the search, and windows after it are
			// not asked.
			if ( w.Value.isOpen && w.Value.HitTest( clickPos, phase ) ) {
				return true;
			}
		}
		return false;
	}
#endregion

#region Hotkey Registration

	/* Register & unregister: key triggers 
	 */
	public void RegisterKeypress(KeyCode key, System.Action assocFunction ){
		// Added only at the end of the frame, so a key pressed in this frame does not fire the new
		// action.
		StartCoroutine( RegisterAtEndofFrame( key, assocFunction ) );
	}
	public void UnregisterKeypress(KeyCode key, System.Action assocFunction ){
		if ( hotkeys.ContainsKey( key ) ){
			// Unlike callbacks, a registration still waiting for the end of the frame is not
			// cancelled here and is added afterwards. Removing the last action leaves a null
			// entry, which Update skips.
			hotkeys[key] = (System.Action) System.Delegate.Remove( hotkeys[key], assocFunction );
		}
	}
	IEnumerator RegisterAtEndofFrame( KeyCode key, System.Action assocFunction ){
		yield return new WaitForEndOfFrame();
		
		if ( hotkeys.ContainsKey( key )) {
			// Combining again with the same action makes it run twice per press.
			hotkeys[key] = (System.Action) System.Delegate.Combine( hotkeys[key], assocFunction );
		} else {
			hotkeys.Add(key, assocFunction );
		}
	}
	public void RegisterCallback(HitPhase risingEdge, System.Action<Vector2> callback) {
		StartCoroutine( RegisterAtEndofFrame( risingEdge, callback ) );
	}
	
	/* Register & unregister: callback triggers
	 */
	IEnumerator RegisterAtEndofFrame(HitPhase phase, System.Action<Vector2> callback) {
		// Removing first, added or still pending, means calling RegisterCallback twice with the same
		// delegate still leaves it subscribed only once, and an unregister before the end of the
		// frame cancels the add.
		UnregisterCallback( phase, callback );
		// Entries compare by phase and delegate, so an equal pair added later matches this one.
		pendingTriggers.Add( new KeyValuePair<HitPhase, System.Action<Vector2>>( phase, callback ) );
		
		yield return new WaitForEndOfFrame();
		// If no equal entry is left, UnregisterCallback ran during the wait, so nothing is
		// subscribed.
		if ( !pendingTriggers.Remove( new KeyValuePair<HitPhase, System.Action<Vector2>>( phase, callback ) ) )
			yield break;
		
		switch (phase) {
			case HitPhase.down:
				triggerDown += callback;
			break;
			case HitPhase.up:
				triggerUp += callback;
			break;
			case HitPhase.stay:
				triggerStay += callback;
			break;
			case HitPhase.hover:
				triggerHover += callback;
			break;
		}
	}
	public void UnregisterCallback(HitPhase phase, System.Action<Vector2> callback) {
		// Removes both the pending and the subscribed form, so an unregister works before and
		// after the end of the frame.
		pendingTriggers.Remove( new KeyValuePair<HitPhase, System.Action<Vector2>>( phase, callback ) );
		switch (phase) {
			case HitPhase.down:
				triggerDown -= callback;
			break;
			case HitPhase.up:
				triggerUp -= callback;
			break;
			case HitPhase.stay:
				triggerStay -= callback;
			break;
			case HitPhase.hover:
				triggerHover -= callback;
			break;
		}
	}
	
#endregion
	
#region Public Window functions
	public void OpenWindow( string windowName ) {
		if ( instance == null){ return; }
	
		IWindow w;
		if ( windows.TryGetValue( windowName, out w ) ){
			w.OpenWindow();
			// Only this method records the last open window; OpenDefaultWindows does not.
			lastOpenWindow = windowName;
		}
	}
	
	public void OpenDefaultWindows() {
		if ( instance == null){ return; }


		foreach ( KeyValuePair<string, IWindow> w in windows ) {	
			if( w.Value.isDefault )
				w.Value.OpenWindow();
		}
	}

	public void HideWindow( string windowName ) {
		if ( instance == null){ return; }
	
		// "*" closes every window in the map, whether open or not.
		if (windowName == "*"){
			foreach ( KeyValuePair<string, IWindow> w in windows ) {	
				w.Value.CloseWindow();
			}
			return;
		}
		
		IWindow window;
		if ( windows.TryGetValue( windowName, out window ) ){
			window.CloseWindow();
		}
	}
	
	public bool IsWindowOpen( string windowName ){
		if ( instance == null){ return false; }
	
		IWindow w;
		// An unknown name gives false.
		return windows.TryGetValue( windowName, out w ) && w.isOpen;
	}

	public IWindow GetWindow( string windowName ){
		if ( instance == null){ return null; }

		IWindow w;
		if ( windows.TryGetValue( windowName, out w ) ){
			return w;
		} else {
			return null;
		}
	}

	public List<IWindow> GetOpenWindows(){
		// Returns null without an instance, otherwise a new list that may be empty.
		if ( instance == null){ return null; }
	
		List<IWindow> openWindows = new List<IWindow>();

		foreach ( KeyValuePair<string, IWindow> w in windows ) {
			if (w.Value.isOpen)
				openWindows.Add(w.Value);
		}

		return openWindows;
	}
	
#endregion

	public Vector3 GetScreenPosition( Vector2 screenPixels, float Z ){
		// Z is the distance in front of the display camera.
		return display.ScreenToWorldPoint(new Vector3( screenPixels.x, screenPixels.y, Z ));
	}

	public Vector3 GetViewportPosition( Vector2 viewportPos, float Z ){
		return display.ViewportToWorldPoint(new Vector3( viewportPos.x, viewportPos.y, Z ));
	}

	public void UpdateCameraAspect() {
		display.rect = GameCamera.CalculateScreenRect( TARGET_ASPECT_RATIO, TARGET_ASPECT_RATIO );
		if ( GameCamera.instance){
			GameCamera.instance.camera.rect = GameCamera.CalculateScreenRect( TARGET_ASPECT_RATIO, 2.3f );
		}
	}
	public void UpdateLanguage(){
		// Reaches this object and all of its children; with DontRequireReceiver, objects lacking
		// OnUpdateLanguage raise no error.
		BroadcastMessage("OnUpdateLanguage", SendMessageOptions.DontRequireReceiver );
	}

	// Display stuff from IDisplay
	public GameObject	gameObject{ get { return base.gameObject; } }
	public Dictionary<string, IWindow>	windows{ get{ return this.windowMap; } private set{ this.windowMap = value; } }
	public string lastWindowOpen { get { return lastOpenWindow; } set { lastOpenWindow = value; }}
	public static Camera			display{ get { return displayCamera;} private set { displayCamera = value; } }
	private static Camera displayCamera;

	GameObject IDisplay.camera { get { return display.gameObject; } }
	public Dictionary<string, IWindow> uiElements { get { return windows; } }
	/// <summary>
	/// True when any window has a non-null main; the scan stops at the first such window.
	/// </summary>
	public bool hasButtonMapper { get { foreach (IWindow w in windows.Values) if (w.main != null) return true; return false; } }
}
