/*
 * A serializable path node holding a floor position, an edge flag and its side: -1 for a stretch's
 * left end, 1 for its right end.
 */
using UnityEngine;

[System.Serializable]
public class EnemyPathNode
{
	public const int     DIRECTION_LEFT = -1; 	 	// integer values of directions
	public const int     DIRECTION_RIGHT = 1;

    public Vector2 position;
    public bool end;
    public int     endDir;

    public EnemyPathNode(Vector2 pos)
    {
        position = pos;
    }
} // EO_CLASS
