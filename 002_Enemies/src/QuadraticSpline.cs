using UnityEngine;

/// <summary>
/// A spline of quadratic Bezier segments: each runs from its start to its end point, pulled toward
/// its control point.
/// </summary>
public class QuadraticSpline : Spline
{
	public override Vector3 Evaluate(float pos)
	{
		int count = splinePoints.Length;
		float scaled = Mathf.Clamp01(pos) * count;
		int index = Mathf.Min(Mathf.FloorToInt(scaled), count - 1);
		float t = scaled - index;
		SplinePoint p = splinePoints[index];
		float u = 1f - t;
		return u * u * p.startPoint + 2f * u * t * p.controlPoint + t * t * p.endPoint;
	}
}
