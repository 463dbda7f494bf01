using UnityEngine;

public class ParallaxSet : MonoBehaviour
{
	public enum ParallaxYOffsetType : byte
	{
		bottom,
		top
	}

	SpriteRenderer[] sr;

	float scale;
	float leftEnd, rightEnd;
	public float distance = 1f;
	public float defaultScale = 3f;
	public float leftXAdjust;
	public float rightXAdjust;
	public bool shouldScale;
	public bool shouldSetYPosition;
	public float yOffset;
	public ParallaxYOffsetType offsetType;

	Transform goTransform;
	ParticleSystem[] particleSystems;

	public float width;

	private GameCamera gameCamera
	{
		get { return GameCamera.instance; }
	}

	#region Unity Functions
	// Use this for initialization
	void Start()
	{
		// save the scale to revert to
		scale = transform.localScale.x;

		goTransform = transform;

		// get the two renderers, we should never have more than two, horizontal at least
		sr = gameObject.GetComponentsInChildren<SpriteRenderer>();
		if( sr.Length == 0 )
		{
			Debug.LogWarning( "Parallax Set without sprites!" );
			Destroy( this );
			return;
		}

		// Get the width for th left and right bound, find the encapsulating bounds
		Bounds bounds = sr[ 0 ].bounds;
		for( int i = 0; i < sr.Length; ++i )
		{
			bounds.Encapsulate( sr[ i ].bounds );
			// Children are unparented briefly so the set can be moved to the bounds' center
			// without carrying the sprites along.
			sr[ i ].transform.parent = null;
		}

		// store the width
		width = bounds.size.x;

		// Set the left bounds to be the camera left bounds - the size of the bg  / 2 + editor offset
		leftEnd = GameCamera.instance.minX + ( width / 2f ) - GameCamera.instance.halfWidth;

		// Set the right bounds to be the camera right bounds + the size of the bg / 2 + editor offset
		rightEnd = GameCamera.instance.maxX - ( width / 2f ) + GameCamera.instance.halfWidth;

		leftEnd -= leftXAdjust;
		rightEnd += rightXAdjust;

		// move this object set to 0 if it isn't already
		transform.position = new Vector3( bounds.center.x, 0, 0 );

		// move the children back under me
		for( int i = 0; i < sr.Length; ++i )
		{
			sr[ i ].transform.parent = transform;
		}

		// yOffset is computed once from the starting camera and set positions and reused every
		// frame.
		GetOffset( out yOffset );

		// based on distance from the far distance to this near distance
		float largestBG = FindLargestBG();
		float smallestBG = FindSmallestBG();

		// 0 for the smallest (farthest) set, 1 for the largest (nearest); a set alone, or with no
		// parent to compare with, gets 1 and keeps its own scale.
		distance = 1 - Mathf.InverseLerp( largestBG, smallestBG, width );
	}

	void LateUpdate()
	{
		if( shouldScale )
			SetScale();

		// inverse 
		SetPosition( 1 - gameCamera.positionThatPlayerExitsTheScreen );
	}

	void SetPosition( float i )
	{
		// Ratio of current to reference orthographic size; 6 over the default 3 gives 2.
		float cameraScale = gameCamera.camera.orthographicSize / defaultScale;

		// get the x position
		float xPosition = Mathf.Lerp( rightEnd, leftEnd, i );
		float yPosition = 0;

		if( shouldSetYPosition && shouldScale )
		{
			yPosition = gameCamera.transform.position.y;
			// The offset shrinks or grows with zoom so the set stays in the same screen place.
			yPosition -= cameraScale * yOffset;
		}

		goTransform.position = new Vector3( xPosition, yPosition, 0 );
	}

	void SetScale()
	{
		float cameraScale = gameCamera.camera.orthographicSize / defaultScale;

		// scale MIGHT be offset large depending on the background

		// Set the scale of the background to be the Camera size / base orthographic size lerped from the smaller/farther background
		transform.localScale = Vector3.one * Mathf.Lerp( cameraScale, scale, distance );
	}

	/// <summary>
	/// Shows the editor for the extents, to show the bounds
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		// get the two renderers, we should never have more than two, horizontal at least
		SpriteRenderer[] sr = gameObject.GetComponentsInChildren<SpriteRenderer>();
		if( sr.Length == 0 )
			return;

		// Get the width for th left and right bound, find the encapsulating bounds
		Bounds bounds = sr[ 0 ].bounds;
		for( int i = 0; i < sr.Length; ++i )
		{
			bounds.Encapsulate( sr[ i ].bounds );
		}

		// borrowed from start function, added a Y for the bottom left and top right corners
		// initial showneditor bounds
		if( leftEnd == 0 && rightEnd == 0 )
		{
			Vector3 lBottom = bounds.center + new Vector3( -bounds.extents.x + leftXAdjust, -bounds.extents.y, 0 );
			Vector3 rBottom = bounds.center + new Vector3( bounds.extents.x + rightXAdjust, -bounds.extents.y, 0 );
			Vector3 rTop = bounds.center + new Vector3( bounds.extents.x + rightXAdjust, bounds.extents.y, 0 );
			Vector3 lTop = bounds.center + new Vector3( -bounds.extents.x + leftXAdjust, bounds.extents.y, 0 );

			Gizmos.color = Color.cyan;
			Gizmos.DrawLine( lBottom, lTop );
			Gizmos.DrawLine( rBottom, rTop );
		}
		// we have a value
		else
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine( new Vector3( leftEnd, -10, 0 ), new Vector3( leftEnd, 10, 0 ) );
			Gizmos.DrawLine( new Vector3( rightEnd, -10, 0 ), new Vector3( rightEnd, 10, 0 ) );
		}
	}
	#endregion

	/// <summary>
	/// Find the largest background width by finding all ParallaxSet, iterating through them and finding a width
	/// </summary>
	/// <see cref="http://docs.unity3d.com/ScriptReference/Transform-parent.html"/>
	/// <returns>The largest BG.</returns>
	float FindLargestBG()
	{
		float maxWidth = 0;
		Transform parent = transform.parent;

		if( parent )
		{
			// get all of the parallax sets under it
			ParallaxSet[] sets = parent.GetComponentsInChildren<ParallaxSet>();
			foreach( ParallaxSet set in sets )
			{
				// test for max
				float tempWidth = set.GetWidth();
				if( maxWidth < tempWidth )
				{
					maxWidth = tempWidth;
				}
			}
		}

		return maxWidth;
	}

	float FindSmallestBG()
	{
		// Stays infinite when the set has no parent.
		float minWidth = float.PositiveInfinity;
		Transform parent = transform.parent;

		if( parent )
		{
			// get all of the parallax sets under it
			ParallaxSet[] sets = parent.GetComponentsInChildren<ParallaxSet>();
			foreach( ParallaxSet set in sets )
			{
				// test for min
				float tempWidth = set.GetWidth();
				if( minWidth > tempWidth )
				{
					minWidth = tempWidth;
				}
			}
		}

		return minWidth;
	}

	/// <summary>
	/// Gets the width from the set.
	/// </summary>
	/// <returns>The width.</returns>
	public float GetWidth()
	{
		// Cached after the first measure, so later sprite changes are not seen.
		if( width > 0 )
			return width;

		// get the two renderers, we should never have more than two, horizontal at least
		SpriteRenderer[] sr = gameObject.GetComponentsInChildren<SpriteRenderer>();
		if( sr.Length == 0 )
		{
			Debug.LogWarning( "Parallax Set without sprites!", gameObject );
			// Removes only this component, leaving the object and its children.
			Destroy( this );
			return 0f;
		}

		// Get the width for th left and right bound, find the encapsulating bounds
		Bounds bounds = sr[ 0 ].bounds;
		for( int i = 0; i < sr.Length; ++i )
		{
			bounds.Encapsulate( sr[ i ].bounds );
		}

		// store the width
		width = bounds.size.x;

		return width;
	}

	void GetOffset( out float offset )
	{
		offset = 0;
		switch( offsetType )
		{
		case ParallaxYOffsetType.bottom:
			offset = gameCamera.transform.position.y - transform.position.y;
			break;
		case ParallaxYOffsetType.top:
			offset = gameCamera.transform.position.y + transform.position.y;
			break;
		}
	}
}
