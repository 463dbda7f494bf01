/*
 * Shows a scrollable grid of tiles built from TileItemData entries. The tiles are spawned under a
 * child ListParent whose camera renders into a RenderTexture, and a UIIcon over the hit zone shows
 * that texture. SetValue with a list rebuilds the tiles and the texture; SetValue(null), which
 * also runs on disable, tears them down again. Presses and releases are mapped from the touch
 * position into texture pixels and passed to the ListParent, which reports tile hits back through
 * TileButtonHit. Selection is kept in pick order, and each change is sent to registered callbacks
 * as a fixed-length array.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// Holds one tile's values in a fixed array of eight slots, and each property reads and writes one
/// slot. Code that fills Constants by index and code that uses the properties therefore see the
/// same data.
/// </summary>
public class TileItemData
{
        public object [] Constants = new object[8];
        public object   id { get { return Constants[0]; } set { Constants[0] = value; } }
        public object   icon { get { return Constants[1]; } set { Constants[1] = value; } }
        /// <summary>
        /// name and description give null for an empty slot; any other value is turned into text
        /// with ToString.
        /// </summary>
        public string   name { get { return Constants[2]==null?null:Constants[2].ToString(); } set { Constants[2] = value; } }
        public string   description { get { return Constants[3]==null?null:Constants[3].ToString(); } set { Constants[3] = value; } }
        public string   text1 { get { return Constants[4].ToString(); } set { Constants[4] =value;} }
        public string   text2 { get { return Constants[5].ToString(); } set { Constants[5] =value;} }
        /// <summary>
        /// enabled and active read false unless their slot holds a boxed true, so an empty slot or
        /// a value of another type counts as false.
        /// </summary>
        public bool     enabled { get { return (Constants[6] is bool && (bool)Constants[6]); } set { Constants[6] = value; } }
        public bool     active { get { return (Constants[7] is bool && (bool)Constants[7]); } set { Constants[7] = value; } }


        public override string ToString ( )
        {
                return string.Format ("[TileItemData: id={0}, icon={1}, name={2}, description={3}, text1={4}, text2={5}, enabled={6}, active={7}]", id, icon, name, description, text1, text2, enabled, active);
        }

}

public partial class TileList : UIHitZone, IValue
{
        public enum         Direction   { Horizontal, Vertical }
        public enum         SelectionMode { Single, Multiple, None }

        /// <summary>
        /// Compared against the squared speed of the list, so a tap only counts while that squared
        /// speed is below 1.
        /// </summary>
        private const float distanceForTap = 1.0f;
        public List<TileItemData> listData;
        public GameObject buttonPrefab;
        private ListParent list;
        public Direction direction;
        public SelectionMode selection;
        /// <summary>
        /// Upper bound on selected tiles and the length of every array sent to tile callbacks. At
        /// zero or below, no press or release handlers are registered and selectedIndices is null.
        /// </summary>
        public int maxSelection = 1;

        public int cols = 1;
        public int rows = 1;

        /// <summary>
        /// Selected tile ids in the order they were picked; index 0 is the oldest and is the one
        /// dropped when the selection is full.
        /// </summary>
        private List<int> selectedIndices = new List<int>();
        /// <summary>
        /// Shared by all TileLists and cycled through 1 to 9, then 0, so each list gets its own
        /// depth slot for its ListParent and camera.
        /// </summary>
        static private int listCounter;

        private RenderTexture renderTex;
        /// <summary>
        /// Set on a press inside the zone and cleared on any release reported by GameUI, so a drag
        /// that ends outside the zone still stops.
        /// </summary>
        private bool isDragging = false;
        private Action< int[] > tileCallback;
        private UIScrollbar scrollBar;
        /// <summary>
        /// While true, presses and releases are not tested against tiles.
        /// </summary>
        public bool changedSelection;

        private UIGraphic uIGraphic;

        public new GameObject gameObject {
                get {
                        return base.gameObject;
                }
        }

        /// <summary>
        /// Builds a new array of length maxSelection: selected ids first, then -1 in the unused
        /// slots. For example, maxSelection 3 with tiles 4 and 9 selected gives [4, 9, -1].
        /// </summary>
        private int [] currentSelection {
                get {
                        int [] retIndices = new int[maxSelection];
                        for (int i = 0; i < selectedIndices.Count; i++) {
                                retIndices [i] = selectedIndices [i];
                        }
                        for (int i = selectedIndices.Count; i < maxSelection; i++) {
                                retIndices [i] = -1;
                        }
                        return retIndices;
                }
        }

        protected override void Awake ( )
        {
                base.Awake ( );
                // The tiles are not drawn here directly; this UIIcon displays the render texture
                // that SetValue assigns later.
                uIGraphic = gameObject.AddComponent<UIIcon> ( );
                uIGraphic.width = width;
                uIGraphic.height = height;
                uIGraphic.anchorPoint = TextAnchor.MiddleCenter;
                uIGraphic.GetComponent<Renderer> ().enabled = true;
                // The counter is incremented before the modulo. For example, the third TileList to
                // wake gets 3, so its list sits 30 units deeper and its camera is set up with 35.
                // The eleventh wraps around to 1, the same slot as the first.
                listCounter++;
                listCounter %= 10;
                GameObject obj = new GameObject ("List Parent");
                list = obj.AddComponent<ListParent> ();
                list.transform.position = transform.position + new Vector3 (-width, height, 10 * listCounter);
                ResetSelection ( );
                list.transform.parent = transform;
                list.SetCamera (direction, cols, rows, buttonPrefab, 10 * listCounter + 5);
                scrollBar = GetComponentInChildren<UIScrollbar> ( );
        }

        void Start ( )
        {
                RegisterForHitPhase (HitPhase.down, StartScrolling);
                RegisterForHitPhase (HitPhase.down, list.OnTileDown);
                // Release is registered with GameUI rather than with this zone, so EndScrolling
                // runs on a release anywhere.
                GameUI.instance.RegisterCallback (HitPhase.up, EndScrolling);
                if (maxSelection > 0) {
                        RegisterForHitPhase (HitPhase.down, OnPress);
                        RegisterForHitPhase (HitPhase.up, OnRelease);
                }
        }


        /// <summary>
        /// Selection is a list when it is allowed, and null otherwise; code that uses
        /// selectedIndices assumes maxSelection is above zero.
        /// </summary>
        private void ResetSelection ( )
        {
                if (maxSelection > 0)
                        selectedIndices = new List<int> ( );
                else
                        selectedIndices = null;
        }

        private void LinkScrollbar ( )
        {
                scrollBar.RegisterCallback (SetListPosition);
        }

        private void UnlinkScrollbar ( )
        {
                scrollBar.UnregisterCallback (SetListPosition);
        }

        /// <summary>
        /// Moves the list along its scroll axis to relative position f. It serves as the
        /// scrollbar's callback while linked and does nothing before a list exists.
        /// </summary>
        public void SetListPosition (float f)
        {
                if (list != null) {
                        switch (direction) {
                        case Direction.Horizontal:
                                list.SetRelativePosition (Vector2.right * f);
                                break;
                        case Direction.Vertical:
                                list.SetRelativePosition (Vector2.up * f);
                                break;
                        }
                }
        }

        /// <summary>
        /// Reads back the relative position on the scroll axis, or 0 when there is no list.
        /// </summary>
        public float GetListPosition ( )
        {
                if (list != null) {
                        switch (direction) {
                        case Direction.Horizontal:
                                Vector2 pos = list.GetRelativePosition ( );
                                return pos.x;
                        case Direction.Vertical:
                                return list.GetRelativePosition ( ).y;
                        }
                }
                return 0;
        }

        /// <summary>
        /// Clears tiles, selection, texture, scrollbar link and every tile callback. A re-enabled
        /// list therefore needs SetValue again, and its callbacks must register again.
        /// </summary>
        void OnDisable ( )
        {
                SetValue (null);
        }

        public void SetValue (object data)
        {
                // Only a List<TileItemData> builds the list; any other non-null value is ignored
                // and leaves everything as it was.
                if (data != null && data is List<TileItemData>) {
                        listData = (List<TileItemData>)data;
                        InitList ( );
                        // The texture has 50 pixels per world unit. For example, width 4 and
                        // height 2 give a 200 by 100 texture. A new texture is made on every call,
                        // and the previous one is released.
                        if (renderTex) {
                                renderTex.Release ( );
                                Destroy (renderTex);
                        }
                        renderTex = new RenderTexture ((int)(width * 50), (int)(height * 50), 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
                        renderTex.useMipMap = false;
                        uIGraphic.graphic = renderTex;
                        uIGraphic.GetComponent<Renderer> ().enabled = true;
                        // Points the list camera at the new texture, so the icon shows what that
                        // camera renders.
                        list.SetCameraTex (ref renderTex);
                } else if (data == null) {
                        if (list) {
                                ResetSelection ( );
                                list.ClearList ( );
                                if (renderTex) {
                                        renderTex.DiscardContents ( );
                                        renderTex.Release ( );
                                        Destroy (renderTex);
                                }
                                uIGraphic.graphic = null;
                        }
                        if (scrollBar) {
                                scrollBar.enableDrag = false;
                                UnlinkScrollbar ( );
                        }
                        // Drops every subscriber added through RegisterForTileHit.
                        tileCallback = null;
                }

        }

        private void OnPress ( )
        {
                // Presses are ignored while the list still moves with a squared speed of 1 or
                // more, so a flick meant to scroll is not also taken as a tile press.
                if (!changedSelection && list.velocity.sqrMagnitude < distanceForTap)
                        TestForButtonHit (HitPhase.down);
        }

        private void OnRelease ( )
        {
                if (!changedSelection && list.velocity.sqrMagnitude < distanceForTap)
                        TestForButtonHit (HitPhase.up);
        }

        private void TestForButtonHit (HitPhase phase)
        {
                if (!renderTex || !renderTex.IsCreated ( ))
                        return;

                // The first touch is used, not the mouse position.
                Vector2 touchPos = Input.GetTouch (0).position;
                Vector3 screenPos = GameUI.instance.GetScreenPosition (touchPos, transform.localPosition.z);
                // The Rect fields are used as plain numbers: x holds the right edge, y the bottom,
                // width the left edge and height the top of the zone in world space.
                Rect movePos = new Rect (transform.position.x + width * 0.5f, transform.position.y - height * 0.5f, transform.position.x - width * 0.5f, transform.position.y + height * 0.5f);
                Vector2 hitPos;
                // Maps the point into texture pixels. For example, a zone centred at 0 with width
                // 4 gives left -2 and right 2, and a touch at x 0 yields (-2 - 0) / (-2 - 2) = 0.5
                // times the texture width. For y, the bottom maps to 0 and the top to the texture
                // height.
                hitPos.x = (movePos.width - screenPos.x) / (movePos.width - movePos.x) * renderTex.width;
                hitPos.y = (movePos.y - screenPos.y) / (movePos.y - movePos.height) * renderTex.height;
                list.TestForHit (phase, hitPos);
        }

        public void TileButtonHit (int buttonId)
        {
                // Hits that arrive before the spawned list is active are retried from a coroutine
                // once it becomes active.
                if (!list.isActive) {
                        StartCoroutine (WaitForListSpawn (buttonId));
                        return;
                }

                #region process selection

                // Hitting an already selected tile deselects it and reports the smaller selection.
                if (selectedIndices.Contains (buttonId)) {
                        list.ResetButton (buttonId);
                        selectedIndices.Remove (buttonId);
                        if (tileCallback != null)
                                tileCallback (currentSelection);
                        return;
                } else if (selectedIndices.Count == maxSelection) {
                        list.ResetButton (selectedIndices [0]);
                        selectedIndices.RemoveAt (0);
                }

                selectedIndices.Add (buttonId);
                list.HighlightButton (selectedIndices [selectedIndices.Count - 1]);
                #endregion

                if (tileCallback != null)
                        tileCallback (currentSelection);
        }

        private IEnumerator WaitForListSpawn (int tileId)
        {
                // Polls once per frame; if the list never becomes active, the hit is never
                // processed.
                while (!list.isActive) {
                        yield return null;
                }
                TileButtonHit (tileId);
        }

        /// <summary>
        /// pos is a position in pick order, not a tile id, and positions at or past the count are
        /// ignored. No tile callback is sent.
        /// </summary>
        public void ResetSelection (int pos)
        {
                if (pos < selectedIndices.Count) {
                        list.ResetButton (selectedIndices [pos]);
                        selectedIndices.RemoveAt (pos);
                }
        }

        public void RegisterForTileHit (Action<int []> call)
        {
                // Callbacks receive the array from currentSelection, with -1 in the empty slots.
                tileCallback += call;
        }

        public void DeregisterForTileHit (Action<int []> call)
        {
                tileCallback -= call;
        }

        public void SetButtonValue (int id, string valueID, object data)
        {
                // Ids outside the spawned children are ignored.
                if (id >= 0 && id < list.children.Count)
                        list.children [id].SetValue (valueID, data);
        }

        public void SetButtonState (int id, ButtonStates state)
        {
                if (id >= 0 && id < list.children.Count)
                        list.children [id].SetState (state);
        }


        protected override void Update ( )
        {
                base.Update ( );

                // While a press is held, the list's velocity is forced to zero every frame.
                if (isDragging) {
                        Vector2 vel = Vector2.zero;
                        if (list != null) {
                                list.velocity = vel;
                        }
                }

                // The scrollbar follows the list only when there is more than one page. Vertical
                // values are inverted, so a relative y of 0.25 shows as 0.75.
                if (scrollBar && !list.singlePage) {
                        Vector2 relPos = list.GetRelativePosition ( );
                        switch (direction) {
                        case Direction.Horizontal:
                                scrollBar.SetValue (relPos.x);
                                break;
                        case Direction.Vertical:
                                scrollBar.SetValue (1.0f - relPos.y);
                                break;
                        }
                }

        }

        private void StartScrolling ( )
        {
                isDragging = true;
        }

        private void EndScrolling (Vector2 v)
        {
                isDragging = false;
        }

        public object GetValue ( )
        {
                return listData;
        }

        public void InitList ( )
        {
                ResetSelection ( );
                list.gameObject.SetActive (true);
                list.ClearList ( );
                // Each spawned tile reports its key back through TileButtonHit.
                list.SpawnObjects (direction, buttonPrefab, listData, cols, rows, width, height, (key) => {
                        TileButtonHit (key);
                });
                if (scrollBar) {
                        // A single page needs no scrolling, so the scrollbar is made inert and
                        // unlinked. Otherwise, dragging the scrollbar moves the list through
                        // SetListPosition.
                        if (list.singlePage) {
                                scrollBar.enableDrag = false;
                                UnlinkScrollbar ( );
                        } else {
                                scrollBar.enableDrag = true;
                                LinkScrollbar ( );
                        }
                }

        }
}
