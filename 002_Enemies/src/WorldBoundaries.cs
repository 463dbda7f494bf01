/*
 * Keeps a horizontal play range as a Vector2 whose x is the left edge and whose y is the right
 * edge. Awake loads it from leftBounds and rightBounds. The SetBounds overloads replace it at
 * runtime until ResetBounds restores those inspector values.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof( PolygonCollider2D ), typeof( MeshRenderer ) )]
public class WorldBoundaries : MonoBehaviour
{
	public float leftBounds;
	public float rightBounds;
	public float deathHeight;
	public List<Vector3> freeCameraPoints;

	private Vector2 bounds = Vector2.zero;
	private PolygonCollider2D area;

	public Vector2 Bounds
	{
		get { return bounds; }
	}

	public float Left
	{
		get { return bounds.x; }
	}

	public float Right
	{
		get { return bounds.y; }
	}

	#region Unity Functions
	void Awake()
	{
		ResetBounds();

		// move it under the GUI
		if( renderer )
		{
			renderer.sortingLayerID = 3;
			renderer.sortingOrder = 100;
		}
	}

	#endregion

	public void SetBounds( float center, float width )
	{
		// Center 10 and width 16 give a left edge of 2 and a right edge of 18.
		bounds.x = center - width / 2;
		bounds.y = center + width / 2;
	}

	public void SetBounds()
	{
		// Makes the range match the camera's current view: twice its half width, centred on its x
		// position.
		float width = GameCamera.instance.halfWidth * 2f;
		float center = GameCamera.instance.transform.position.x;

		SetBounds( center, width );
	}

	public void SetBounds( Vector2 bounds )
	{
		this.bounds.x = bounds.x;
		this.bounds.y = bounds.y;
	}

	public Vector2 GetBounds()
	{
		return bounds;
	}

	public void ResetBounds()
	{
		bounds.x = leftBounds;
		bounds.y = rightBounds;
	}

	/// <summary>
	/// Shows the world bounds and the death height
	/// </summary>
	void OnDrawGizmos()
	{
		// In play mode the live range is drawn, which SetBounds may have moved; in the editor the
		// inspector values are drawn. Both show the death height as a red line between the edges.
		if( Application.isPlaying )
		{
			Gizmos.color = Color.green;
			Gizmos.DrawLine( new Vector3( bounds.x, -10 ),
							 new Vector3( bounds.x, 10 ) );
			Gizmos.DrawLine( new Vector3( bounds.y, -10 ),
							 new Vector3( bounds.y, 10 ) );
			Gizmos.color = Color.red;
			Gizmos.DrawLine( new Vector3( bounds.x, deathHeight ),
							 new Vector3( bounds.y, deathHeight ) );
		}
		else
		{
			Gizmos.color = Color.green;
			Gizmos.DrawLine( new Vector3( leftBounds, -10 ),
							 new Vector3( leftBounds, 10 ) );
			Gizmos.DrawLine( new Vector3( rightBounds, -10 ),
							 new Vector3( rightBounds, 10 ) );
			Gizmos.color = Color.red;
			Gizmos.DrawLine( new Vector3( leftBounds, deathHeight ),
							 new Vector3( rightBounds, deathHeight ) );
		}
	}
}
