/*
 * Runs the HUD: it creates a shared orthographic HUD camera and collects the IWindow components
 * below it by ID. Each frame it turns mouse button 0 into one hit phase, hit-tests the windows for
 * that phase and stores the result for isHitThisFrame. It then calls every callback registered for
 * that phase with the screen point. Hit and key callbacks are added at the end of the frame
 * through coroutines, while string events and every unregister take effect at once. The window
 * methods open, close and look up windows by ID, and while instance is unset they do nothing or
 * return false or null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class UIBase : MonoBehaviour
{
        private const float hudDistance = 5.0f;
        /// <summary>
        /// Near and far clip distances of the HUD camera; the UI root is placed 10 units in front
        /// of it, inside this range.
        /// </summary>
        private const float zNearPlane = 0.2f;
        private const float hudFarPlane = 20.0f;
        /// <summary>
        /// Set by the most recent Awake; the window methods check it before doing anything.
        /// </summary>
        public static UIBase instance;
        /// <summary>
        /// When set, only this window is hit-tested, so it blocks every other window from hits.
        /// </summary>
        public IWindow activeWindow;
        /// <summary>
        /// Result of this frame's hit test, reset at the start of each Update.
        /// </summary>
        private bool isHit = false;
        /// <summary>
        /// Layers drawn only by the HUD camera; Start removes them from the main camera.
        /// </summary>
        public LayerMask hudLayers;

        private Action<Vector2> onHitDown;
        private Action<Vector2> onHitUp;
        private Action<Vector2> onHitStay;
        private Action<Vector2> onHover;
        private Dictionary<KeyCode, Action> onKeyPressed;
        private Dictionary<string, Action> onStringEvent;
        /// <summary>
        /// Hit callbacks that are registered but still waiting for the end of the frame.
        /// UnregisterCallback removes them from here, so they are never added.
        /// </summary>
        private List<KeyValuePair<HitPhase, Action<Vector2>>> pendingCallbacks = new List<KeyValuePair<HitPhase, Action<Vector2>>> ( );
        static private Camera hud;
        private Dictionary<string, IWindow> childWindows;
        private string currentWindow;

        #region setable/gettable variables
        public static Camera hudCamera {
                get {
                        return hud;
                }

                private set {
                        hud = value;
                }
        }

        public GameObject gameObject {
                get {
                        return base.gameObject;
                }
        }

        public Dictionary<string, IWindow> windows {
                get {
                        return childWindows;
                }

                private set {
                        childWindows = value;
                }
        }

        public bool isHitThisFrame {
                get {
                        return isHit;
                }
        }

        public string currentWindowID {
                get {
                        return currentWindow;
                }

                set {
                        currentWindow = value;
                }

        }
        #endregion
        #region untiy callbacks
        void Awake ( )
        {
                // The last UIBase to wake becomes instance. The HUD camera is static, so only the first
                // instance creates it.
                instance = this;
                if (hudCamera == null) {
                        GameObject HUD = new GameObject ("HUD Camera");
                        HUD.transform.position = Vector3.one * 1000;
                        hud = HUD.AddComponent<Camera> ( );
                        hud.orthographic = true;
                        hud.orthographicSize = 5;
                        hud.nearClipPlane = zNearPlane;
                        hud.farClipPlane = hudFarPlane;
                        hud.cullingMask = hudLayers;
                        // Depth 1, with only the depth buffer cleared, makes the HUD draw over
                        // cameras of lower depth without erasing their image.
                        hud.depth = 1;
                        hud.clearFlags = CameraClearFlags.Depth;
                        HUD.AddComponent<GUILayer> ( );
                }
                // Puts the UI root at the centre of the HUD view, 10 units in front of the camera.
                transform.position = GetViewportPosition (Vector2.one * 0.5f, 10.0f);

                onKeyPressed = new Dictionary<KeyCode, Action> ( );
                onStringEvent = new Dictionary<string, Action> ( );

                windows = new Dictionary<string, IWindow> ( );
                // Windows are found among all children; if two share an ID, only the first one
                // found is initialised and kept.
                Component [] uiWindows = gameObject.GetComponentsInChildren (typeof(IWindow));
                foreach (Component w in uiWindows) {
                        IWindow window = (IWindow)w;
                        if (!windows.ContainsKey (window.ID)) {
                                window.Init (this);
                                windows.Add (window.ID, window);
                        }
                }

        }

        protected virtual void Start ( )
        {
                // Stops the main camera from also drawing the HUD layers, which the HUD camera
                // renders.
                Camera.main.cullingMask &= ~hudLayers;
        }

        protected virtual void Update ( )
        {

                #region check for input per frame

                isHit = false;
                // At most one key callback runs per frame: that of the first pressed key met in
                // dictionary order.
                if (onKeyPressed.Keys.Count > 0) {
                        foreach (KeyCode k in onKeyPressed.Keys) {
                                if (Input.GetKeyDown (k) && onKeyPressed [k] != null) {
                                        onKeyPressed [k] ( );
                                        break;
                                }
                        }
                }

                // Exactly one phase is triggered per frame, checked in the order down, up, stay,
                // hover. A click pressed and released in the same frame gives only down.
                if (Input.GetMouseButtonDown (0)) {
                        Trigger (Input.mousePosition, HitPhase.down);
                        return;
                }

                if (Input.GetMouseButtonUp (0)) {
                        Trigger (Input.mousePosition, HitPhase.up);
                        return;
                }

                if (Input.GetMouseButton (0)) {
                        Trigger (Input.mousePosition, HitPhase.stay);
                        return;
                }
                Trigger (Input.mousePosition, HitPhase.hover);
                #endregion
        }

        /// <summary>
        /// The callbacks for the phase run whether or not a window was hit. They get the screen
        /// point and can read isHitThisFrame to tell the two cases apart.
        /// </summary>
        private void Trigger (Vector2 point, HitPhase phase)
        {
                switch (phase) {
                case HitPhase.down:
                        isHit = HitTest (point, HitPhase.down);
                        if (onHitDown != null)
                                onHitDown (point);
                        break;
                case HitPhase.up:
                        isHit = HitTest (point, HitPhase.up);
                        if (onHitUp != null)
                                onHitUp (point);
                        break;
                case HitPhase.stay:
                        isHit = HitTest (point, HitPhase.stay);
                        if (onHitStay != null)
                                onHitStay (point);
                        break;
                case HitPhase.hover:
                        isHit = HitTest (point, HitPhase.hover);
                        if (onHover != null)
                                onHover (point);
                        break;
                }
        }

        /// <summary>
        /// Converts the screen point to HUD world space with z 0. With an active window, only that
        /// window decides; otherwise open windows are tried in dictionary order and the first hit
        /// wins.
        /// </summary>
        private bool HitTest (Vector2 world, HitPhase phase)
        {
                Vector3 worldHit = hud.ScreenToWorldPoint (world);
                if (activeWindow != null)
                        return activeWindow.HitTest (worldHit, phase);
                foreach (KeyValuePair<string, IWindow> p in childWindows) {
                        if (p.Value.isOpen) {
                                if (p.Value.HitTest (worldHit, phase))
                                        return true;
                        }
                }
                return false;
        }
        #endregion

        #region screenRelated
        /// <summary>
        /// zScreenDist is the distance in front of the HUD camera at which the screen point is
        /// placed.
        /// </summary>
        public Vector3 GetScreenPosition (Vector2 inputPos, float zScreenDist)
        {
                Vector3 result = hud.ScreenToWorldPoint (new Vector3 (inputPos.x, inputPos.y, zScreenDist));
                return result;
        }

        /// <summary>
        /// Viewport coordinates run from 0 to 1 across the HUD view, so (0.5, 0.5) is its centre.
        /// </summary>
        public Vector3 GetViewportPosition (Vector2 viewportPos, float zScreenDist)
        {
                Vector3 result = hud.ViewportToWorldPoint (new Vector3 (viewportPos.x, viewportPos.y, zScreenDist));
                return result;
        }
        #endregion

        #region key/hit/UI callback functions
        /// <summary>
        /// Registers a key pressed callback.
        /// </summary>
        /// <param name="k">KeyCode</param>
        /// <param name="callback">Action Method</param>
        public void RegisterKeypress (KeyCode k, Action callback)
        {
                // The add is deferred to the end of the frame, so it never changes onKeyPressed
                // while Update loops over it. Registering the same callback twice makes it run
                // twice.
                StartCoroutine (RegisterAtEndofFrame (k, callback));
        }

        public void UnregisterKeypress (KeyCode k, Action callback)
        {
                // Takes effect at once, so an unregister in the same frame as a pending
                // RegisterKeypress is undone when that add runs.
                if (onKeyPressed.ContainsKey (k))
                        onKeyPressed [k] -= callback;
        }

        /// <summary>
        /// Registers a callback that is executed if the window was hit.
        /// </summary>
        /// <param name="phase">HitPhase</param>
        /// <param name="callback">Action Method</param>
        public void RegisterCallback (HitPhase phase, Action<Vector2> callback)
        {
                // The part of the coroutine before its first yield runs inside this call, so the
                // callback is already pending when this method returns.
                StartCoroutine (RegisterAtEndofFrame (phase, callback));
        }

        /// <summary>
        /// REgisters a callback at the end of the frame (so a coroutine is not yet running).
        /// </summary>
        /// <param name="k">KeyCode</param>
        /// <param name="callback">Action Method</param>
        /// <returns>The until end of frame.</returns>
        private IEnumerator RegisterAtEndofFrame (KeyCode k, Action callback)
        {
                yield return new WaitForEndOfFrame ( );
                // All callbacks for one key share a single multicast delegate.
                if (onKeyPressed.ContainsKey (k))
                        onKeyPressed [k] += callback;
                else
                        onKeyPressed.Add (k, callback);
        }

        /// <summary>
        /// REgisters a callback at the end of the frame (so a coroutine is not yet running).
        /// </summary>
        /// <param name="phase">HitPhase</param>
        /// <param name="callback">Action Method</param>
        /// <returns>The until end of frame.</returns>
        private IEnumerator RegisterAtEndofFrame (HitPhase phase, Action<Vector2> callback)
        {
                // Any earlier copy of the callback, added or still pending, is removed first.
                // Registering the same callback twice then still leaves it subscribed once, and an
                // unregister before the end of the frame cancels the add.
                UnregisterCallback (phase, callback);
                pendingCallbacks.Add (new KeyValuePair<HitPhase, Action<Vector2>> (phase, callback));
                yield return new WaitForEndOfFrame ( );
                // If the entry is gone from the pending list, the callback was unregistered in the
                // meantime, so nothing is added.
                if (!pendingCallbacks.Remove (new KeyValuePair<HitPhase, Action<Vector2>> (phase, callback)))
                        yield break;
                switch (phase) {
                case HitPhase.down:
                        onHitDown += callback;
                        break;
                case HitPhase.up:
                        onHitUp += callback;
                        break;
                case HitPhase.stay:
                        onHitStay += callback;
                        break;
                case HitPhase.hover:
                        onHover += callback;
                        break;

                }
        }

        /// <summary>
        /// Unregisters a callback.
        /// </summary>
        /// <param name="phase">HitPhase</param>
        /// <param name="callback">Action Method</param>
        public void UnregisterCallback (HitPhase phase, Action<Vector2> callback)
        {
                // Removes both a pending copy and an already added copy; removing a callback that
                // was never registered changes nothing.
                pendingCallbacks.Remove (new KeyValuePair<HitPhase, Action<Vector2>> (phase, callback));
                switch (phase) {
                case HitPhase.down:
                        onHitDown -= callback;
                        break;
                case HitPhase.up:
                        onHitUp -= callback;
                        break;
                case HitPhase.stay:
                        onHitStay -= callback;
                        break;
                case HitPhase.hover:
                        onHover -= callback;
                        break;
                }
        }

        /// <summary>
        /// Adds a event listener that is fired by a "SendEvent()" call.
        /// </summary>
        /// <param name="id">The ID (string) of the event.</param>
        /// <param name="callback">Action method</param>
        public void AddEventListener (String id, Action callback)
        {
                // Unlike hit and key callbacks, event listeners are added immediately.
                if (onStringEvent.ContainsKey (id))
                        onStringEvent [id] += callback;
                else
                        onStringEvent.Add (id, callback);
        }

        /// <summary>
        /// Removes a specific event listener.
        /// </summary>
        /// <param name="notification">Notification.</param>
        /// <param name="callback">Callback.</param>
        public void RemoveEventListener (String notification, Action callback)
        {
                // Removing the last listener leaves the ID with a null action, which SendEvent
                // skips.
                if (onStringEvent.ContainsKey (notification))
                        onStringEvent [notification] -= callback;
        }

        /// <summary>
        /// Sends a event with a given ID (string).
        /// </summary>
        /// <param name="id">The ID (string) of the event.</param>
        public void SendEvent (String id)
        {
                Action callback;
                // Unknown IDs and IDs with no listeners left are ignored.
                if (onStringEvent.TryGetValue (id, out callback) && callback != null)
                        callback ( );
        }
        #endregion

        #region IWindow functions (open/close)
        /// <summary>
        /// Opens a specific window.
        /// </summary>
        /// <param name="id">The ID (string) of the window.</param>
        public void OpenWindow (string id)
        {
                if (instance == null)
                        return;
                IWindow w;
                if (windows.TryGetValue (id, out w)) {
                        // The ID becomes currentWindowID only when a window with that ID exists;
                        // other open windows stay open.
                        currentWindow = id;
                        w.OpenWindow ( );
                }
        }

        /// <summary>
        /// Opens all windows, that have the isDefault flag on true.
        /// </summary>
        public void OpenDefaultWindows ( )
        {
                if (instance == null)
                        return;
                // Opens the flagged windows without changing currentWindowID.
                foreach (KeyValuePair<string, IWindow> w in windows) {
                        if (w.Value.isDefault)
                                w.Value.OpenWindow ( );
                }
        }

        /// <summary>
        /// Closes a specific windows.
        /// </summary>
        /// <param name="id">ID, the window.</param>
        public void HideWindow (string id)
        {
                if (instance == null)
                        return;

                // The ID "*" closes every window, and currentWindowID is left as it was.
                if (id == "*") {
                        foreach (KeyValuePair<string, IWindow> w in windows)
                                w.Value.CloseWindow ( );
                        return;
                }

                IWindow window;
                if (windows.TryGetValue (id, out window)) {
                        window.CloseWindow ( );
                }
        }

        /// <summary>
        /// Returns true, if the window is open.
        /// </summary>
        /// <returns>The window open.</returns>
        /// <param name="id">ID, the window.</param>
        public bool IsWindowOpen (string id)
        {
                if (instance == null)
                        return false;
                IWindow window;
                if (windows.TryGetValue (id, out window)) {
                        return window.isOpen;
                }
                return false;
        }

        /// <summary>
        /// Gets the reference to a window by ID.
        /// </summary>
        /// <returns>The window.</returns>
        /// <param name="id">ID, the window.</param>
        public IWindow GetWindow (string id)
        {
                if (instance == null)
                        return null;
                IWindow w;
                if (windows.TryGetValue (id, out w)) {
                        return w;
                }
                return null;
        }

        /// <summary>
        /// Gets the open windows.
        /// </summary>
        /// <returns>The open windows.</returns>
        public List<IWindow> GetOpenWindows ( )
        {
                if (instance == null)
                        return null;
                // Builds a new list on each call, in dictionary order, so changing it does not
                // affect the windows.
                List<IWindow> windowList = new List<IWindow> ( );
                foreach (KeyValuePair<string, IWindow> w in windows)
                        if (w.Value.isOpen)
                                windowList.Add (w.Value);
                return windowList;
        }
        #endregion
}
