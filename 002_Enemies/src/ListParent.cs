/*
 * Shows a scrolling grid of tile buttons through its own orthographic camera, which renders into a
 * texture supplied by the owning list. SetCamera must run first, since SpawnObjects and TestForHit
 * use the camera it creates. SpawnObjects then places the tiles and works out how far the content
 * can scroll. Pointer hits arrive in texture pixels, and TestForHit maps them back to a tile index
 * through the current scroll offset; OnTileDown starts a drag that Update turns into velocity.
 * scroll is the one offset every path shares, and PlaceCamera moves the camera to match it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scrolling content of a TileList: a grid of tile buttons seen by its own camera, which
/// renders one page (cols by rows tiles) into the list's texture. The list is dragged with the
/// pointer and keeps sliding with its velocity after release.
/// </summary>
public class ListParent : MonoBehaviour
{
	/// <summary>
	/// Fraction of the speed lost per second after release. At 60 frames per second each frame
	/// takes off about 5/60, roughly 8%, of the current speed.
	/// </summary>
	const float DECELERATION = 5f;

	public List<UIButton> children = new List<UIButton>();
	public Vector2 velocity;
	public bool isActive;
	public bool singlePage = true;

	private Camera listCamera;
	private TileList.Direction direction;
	private int cols = 1, rows = 1;
	private Vector2 tileSize = Vector2.one;
	/// <summary>
	/// Content offset from the top-left page, growing rightward in x and downward in y, kept
	/// between zero and maxScroll.
	/// </summary>
	private Vector2 scroll;
	/// <summary>
	/// How far the content reaches past one page on each axis; zero on an axis that does not
	/// scroll.
	/// </summary>
	private Vector2 maxScroll;
	private Action<int> onTileHit;
	private bool dragging;
	private Vector3 lastPointer;

	public void SetCamera(TileList.Direction direction, int cols, int rows, GameObject buttonPrefab, float depth)
	{
		this.direction = direction;
		// Clamped to at least one so that the tile size and the index arithmetic in Cell never
		// divide by zero.
		this.cols = Mathf.Max(1, cols);
		this.rows = Mathf.Max(1, rows);
		if (listCamera == null)
		{
			GameObject camObject = new GameObject("List Camera");
			camObject.transform.parent = transform;
			listCamera = camObject.AddComponent<Camera>();
			listCamera.orthographic = true;
			listCamera.clearFlags = CameraClearFlags.SolidColor;
			listCamera.backgroundColor = Color.clear;
		}
		listCamera.depth = depth;
		// Stays off until SetCameraTex gives it a target, so it never renders to the screen.
		listCamera.enabled = false;
	}

	public void SetCameraTex(ref RenderTexture texture)
	{
		listCamera.targetTexture = texture;
		listCamera.enabled = true;
	}

	/// <summary>
	/// Lays the tiles out from the top-left, filling rows first when the list scrolls vertically
	/// and columns first when it scrolls horizontally; each tile is width/cols by height/rows.
	/// </summary>
	public void SpawnObjects(TileList.Direction direction, GameObject buttonPrefab, List<TileItemData> data, int cols, int rows, float width, float height, Action<int> onTileHit)
	{
		this.direction = direction;
		this.cols = Mathf.Max(1, cols);
		this.rows = Mathf.Max(1, rows);
		this.onTileHit = onTileHit;
		tileSize = new Vector2(width / this.cols, height / this.rows);

		for (int i = 0; i < data.Count; i++)
		{
			// Example, vertical with 3 columns: index 4 lands in column 1, row 1, centred 1.5 tile
			// widths right of and 1.5 tile heights below the top-left corner.
			Vector2 cell = Cell(i);
			GameObject tile = Instantiate(buttonPrefab) as GameObject;
			tile.transform.parent = transform;
			tile.transform.localPosition = new Vector3((cell.x + 0.5f) * tileSize.x, -(cell.y + 0.5f) * tileSize.y, 0f);
			UIButton button = tile.GetComponent<UIButton>();
			children.Add(button);
			button.SetValue("name", data[i].name);
			button.SetValue("icon", data[i].icon);
			button.SetState(data[i].enabled ? ButtonStates.Active : ButtonStates.Disabled);
		}

		// Number of rows (vertical) or columns (horizontal) the items fill. For example, 10 items
		// in 3 columns with 2 visible rows fill 4 rows, so maxScroll.y is 2 tile heights.
		int lines = Mathf.CeilToInt(data.Count / (float)(direction == TileList.Direction.Vertical ? this.cols : this.rows));
		if (direction == TileList.Direction.Vertical)
			maxScroll = new Vector2(0f, Mathf.Max(0f, (lines - this.rows) * tileSize.y));
		else
			maxScroll = new Vector2(Mathf.Max(0f, (lines - this.cols) * tileSize.x), 0f);
		singlePage = maxScroll == Vector2.zero;

		// Half the height as orthographic size and width/height as aspect make the camera see
		// exactly one page.
		listCamera.orthographicSize = height * 0.5f;
		listCamera.aspect = width / height;
		SetRelativePosition(Vector2.zero);
		isActive = true;
	}

	public void ClearList()
	{
		foreach (UIButton child in children)
		{
			// Buttons already destroyed elsewhere compare equal to null and are skipped.
			if (child != null)
				Destroy(child.gameObject);
		}
		children.Clear();
		velocity = Vector2.zero;
		scroll = Vector2.zero;
		isActive = false;
	}

	/// <summary>
	/// Scroll position as a fraction 0..1 of the scrollable length on each axis.
	/// </summary>
	public Vector2 GetRelativePosition()
	{
		// Example: scroll.y 50 of a maxScroll.y 200 gives 0.25; an axis that cannot scroll reports
		// 0.
		return new Vector2(maxScroll.x > 0f ? scroll.x / maxScroll.x : 0f, maxScroll.y > 0f ? scroll.y / maxScroll.y : 0f);
	}

	public void SetRelativePosition(Vector2 position)
	{
		scroll = new Vector2(Mathf.Clamp01(position.x) * maxScroll.x, Mathf.Clamp01(position.y) * maxScroll.y);
		PlaceCamera();
	}

	public void OnTileDown()
	{
		dragging = true;
		lastPointer = Input.mousePosition;
	}

	/// <summary>
	/// hitPos is in pixels of the list's texture, from its left and top edges.
	/// </summary>
	public void TestForHit(HitPhase phase, Vector2 hitPos)
	{
		RenderTexture texture = listCamera.targetTexture;
		if (texture == null)
			return;
		// The pixel's fraction of the texture times the page size gives content units, and the
		// scroll offset is added. Example: pixel 150 of a 300-wide texture, 3 columns of width 1
		// and no scroll give x 1.5, which is column 1.
		float x = hitPos.x / texture.width * cols * tileSize.x + scroll.x;
		float y = hitPos.y / texture.height * rows * tileSize.y + scroll.y;
		int col = Mathf.FloorToInt(x / tileSize.x);
		int row = Mathf.FloorToInt(y / tileSize.y);
		if (col < 0 || row < 0)
			return;
		int index = direction == TileList.Direction.Vertical ? row * cols + col : col * rows + row;
		// Only the axis that does not scroll is bounded here, because a column past the last would
		// otherwise wrap into the next row. The scrolling axis is bounded by the children count
		// below.
		if (direction == TileList.Direction.Vertical ? col >= cols : row >= rows)
			return;
		if (index >= children.Count)
			return;

		// Only down and up phases are handled, and only up reports the tile.
		if (phase == HitPhase.down)
			children[index].SetMode(ButtonModes.Down);
		else if (phase == HitPhase.up)
		{
			children[index].SetMode(ButtonModes.Up);
			if (onTileHit != null)
				onTileHit(index);
		}
	}

	public void HighlightButton(int id)
	{
		if (id >= 0 && id < children.Count)
			children[id].SetState(ButtonStates.Selected);
	}

	public void ResetButton(int id)
	{
		if (id >= 0 && id < children.Count)
			children[id].SetState(ButtonStates.Active);
	}

	void Update()
	{
		if (dragging)
		{
			// Releasing ends the drag but keeps the last velocity, which then slides the list on
			// and decays.
			if (!Input.GetMouseButton(0))
			{
				dragging = false;
			}
			else if (GameUI.display != null && Time.deltaTime > 0f)
			{
				// This branch is skipped when deltaTime is zero, which would otherwise divide by
				// zero below.
				Vector3 pointer = Input.mousePosition;
				Vector3 delta = GameUI.display.ScreenToWorldPoint(pointer) - GameUI.display.ScreenToWorldPoint(lastPointer);
				lastPointer = pointer;
				// Dragging up scrolls down the list, dragging left scrolls right.
				velocity = new Vector2(-delta.x, delta.y) / Time.deltaTime;
			}
		}
		else
		{
			velocity = Vector2.MoveTowards(velocity, Vector2.zero, DECELERATION * velocity.magnitude * Time.deltaTime);
		}

		if (velocity != Vector2.zero)
		{
			// While dragging, velocity times deltaTime equals this frame's pointer movement, so
			// the content follows the pointer.
			scroll += velocity * Time.deltaTime;
			// Clamping stops the scroll at the edges but leaves velocity as it is.
			scroll = new Vector2(Mathf.Clamp(scroll.x, 0f, maxScroll.x), Mathf.Clamp(scroll.y, 0f, maxScroll.y));
			PlaceCamera();
		}
	}

	private Vector2 Cell(int index)
	{
		if (direction == TileList.Direction.Vertical)
			return new Vector2(index % cols, index / cols);
		// Horizontal lists fill each column top to bottom before moving right.
		return new Vector2(index / rows, index % rows);
	}

	private void PlaceCamera()
	{
		if (listCamera == null)
			return;
		// Centres the camera on the page at the scroll offset, one unit in front of the tiles at z
		// 0.
		listCamera.transform.localPosition = new Vector3(cols * tileSize.x * 0.5f + scroll.x, -rows * tileSize.y * 0.5f - scroll.y, -1f);
	}
}
