using UnityEngine;

/// <summary>
/// Sets one world coordinate of a transform and keeps the other two.
/// </summary>
public static class TransformExtensions
{
    public static void setX(this Transform transform, float x)
    {
        Vector3 position = transform.position;
        position.x = x;
        transform.position = position;
    }

    public static void setY(this Transform transform, float y)
    {
        Vector3 position = transform.position;
        position.y = y;
        transform.position = position;
    }
}
