using UnityEngine;

/// <summary>
/// One segment of a spline: from startPoint to endPoint, bent toward controlPoint. bow is the middle
/// of the straight segment, which callers offset to place the control point.
/// </summary>
[System.Serializable]
public class SplinePoint
{
	public Vector3 startPoint;
	public Vector3 controlPoint;
	public Vector3 endPoint;

	public Vector3 bow { get { return (startPoint + endPoint) * 0.5f; } }

	public void SetEnd(Vector3 end)
	{
		endPoint = end;
	}
}
