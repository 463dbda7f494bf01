using UnityEngine;

/// <summary>
/// A path of segments (splinePoints) that a camera or object follows; Evaluate takes a position
/// from 0 (start of the first segment) to 1 (end of the last), each segment taking an equal share.
/// </summary>
public abstract class Spline : MonoBehaviour
{
	public SplinePoint[] splinePoints = new SplinePoint[0];

	public abstract Vector3 Evaluate(float pos);
}
