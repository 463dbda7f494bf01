/*
 * Builds a floor path for enemies by casting rays straight down at small steps across the level's
 * width, then reduces those samples to edge nodes marking where each flat stretch of floor starts
 * and ends. Awake builds the path only when no points were serialized, and it caches the
 * QuadraticSpline. The query methods assume points is sorted by ascending x, as BuildPath produces
 * it, and that it holds at least one node. BuildCameraSpline turns the nodes into camera spline
 * points. ConsolidateCollision merges touching child box colliders.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that builds out the path of the enemy.
/// </summary>
public partial class EnemyPath : MonoBehaviour
{
    /// <summary>
    /// This is the spacing between downward rays. With bounds from 0 to 100, the scan covers -25 to
    /// 125, which is 6000 rays.
    /// </summary>
    const float SCAN_INTERVAL = .025f;
    const float CAMERA_OFFSET = 0f;
    
    public List<EnemyPathNode> points = new List<EnemyPathNode>();


    QuadraticSpline cameraSpline;


    void Awake()
    {
        // A path already serialized with the object is kept instead of being rebuilt.
        if (points.Count == 0) { BuildPath(); }
        cameraSpline = gameObject.GetComponent<QuadraticSpline>();
    }


    /// <summary>
    /// On a stretch, this is the stretch's height. Off the path, it is the height of the next node
    /// to the right, or of the last node.
    /// </summary>
    public float GetPathHeight(Vector2 position)
    {
        return GetRightPoint(position).y;
    }


    public Vector2 GetLeftPoint(Vector2 offset)
    {
        Vector2 result = new Vector2();
        
        if (IsOnPath(offset, out result))
        {
            return result;
        }

        // Off the path, this returns the node before the first node whose x is greater than
        // offset.x. An x left of every node gives node 0, and an x right of every node gives the
        // last node.
        for (int i = 1; i < points.Count; i++)
        {
            if (offset.x < points[i].position.x)
            {
                return points[i - 1].position;
            }
        }

        return points[points.Count - 1].position;
    }


    public Vector2 GetRightPoint(Vector2 offset)
    {
        Vector2 result = new Vector2();

        if (IsOnPath(offset, out result))
        {
            return result;
        }

        // Off the path, this returns the first node strictly right of offset.x, or the last node.
        for (int i = 0; i < points.Count; i++)
        {
            if (offset.x < points[i].position.x)
            {
                return points[i].position;
            }
        }

        return points[points.Count - 1].position;
    }


    /// <summary>
    /// True when the x lies on a stretch of floor: from a node that is not a right edge to the
    /// next node. The result is that x at the stretch's height; off the path it is the position.
    /// </summary>
    public bool IsOnPath(Vector2 position, out Vector2 result)
    {
        result = position;
        for (int i = 0; i < points.Count - 1; i++)
        {
            // Nodes with endDir 1 close a stretch, and the span to the next node is a gap or a
            // step. For nodes at x 0 (dir 0), 5 (dir 1), 7 (dir -1) and 12 (dir 1), x=6 is off the
            // path and x=3 gives (3, height of node 0).
            if (points[i].endDir == EnemyPathNode.DIRECTION_RIGHT) { continue; }
            if (position.x >= points[i].position.x && position.x <= points[i + 1].position.x)
            {
                result = new Vector2(position.x, points[i].position.y);
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Passing 0 selects the leftmost node's x; any other value selects the rightmost node's x.
    /// </summary>
    public float GetPathEnd(int direction)
    {
        if (direction == 0)
        {
            return points[0].position.x;
        }
        else
        {
            return points[points.Count - 1].position.x;
        }
    }


    public void ClearPath()
    {
        points.Clear();
    }


    /// <summary>
    /// Does the path building.
    /// </summary>
    public void BuildPath()
    {
        //Fix games before recreating - yo
        foreach (Transform child in transform)
        {
            // This snaps each child down to a multiple of 0.5 in y; for example 2.7 becomes 2.5.
            // The C# remainder keeps the sign, so -2.7 becomes -2.5.
            float drift = child.position.y % 0.5f;
            child.position = new Vector3(child.position.x, child.position.y - drift, child.position.z);
        }
        points.Clear();

        // The global trigger setting is saved and turned off so that trigger colliders are not
        // read as floor. It is restored at the end.
        bool raycastTriggers = Physics2D.raycastsHitTriggers;
        Physics2D.raycastsHitTriggers = false;
        // The scan extends 25 units past the world boundaries on each side.
        float leftBoundary = gameObject.GetComponent<WorldBoundaries>().leftBounds - 25;
        float rightBoundary = gameObject.GetComponent<WorldBoundaries>().rightBounds + 25;

        float xDelta = leftBoundary;
        // Rays start at y=100, so only Ground-layer floor below that height is found.
        Vector2 currPos = new Vector2(xDelta, 100);
        RaycastHit2D floorRay = Physics2D.Raycast(currPos, -Vector2.up, Mathf.Infinity, 1 << LayerMask.NameToLayer("Ground"));
        if (floorRay)
        {
            currPos.y = floorRay.point.y;
            points.Add(new EnemyPathNode(currPos));
        }

        // Columns with no hit add no node, so a hole in the floor shows up as a jump in x between
        // consecutive samples, which AlignNodeData reads as an edge.
        while (currPos.x <= rightBoundary)
        {
            // move once we've assured the root of all jiggery
            currPos.x += SCAN_INTERVAL;
            currPos.y = 100;

            // raycast straight down for each point to check our elevation
            floorRay = Physics2D.Raycast(currPos, -Vector2.up, Mathf.Infinity, 1 << LayerMask.NameToLayer("Ground"));

            if (floorRay)
            {
                currPos.y = floorRay.point.y;
                points.Add(new EnemyPathNode(currPos));
            }
        }

        // This reduces the thousands of samples to edge nodes.
        AlignNodeData();
        Physics2D.raycastsHitTriggers = raycastTriggers;
    }


    /// <summary>
    /// Walks the child box colliders in x order. When neighbors have the same center y and the same
    /// height and touch or overlap, the right one grows to cover both and the left one is
    /// destroyed. The grown collider is then compared with the next one, so whole runs merge. For
    /// example, width-2 boxes centered at x 0 and 2 encapsulate to width 4 (not more than 2+2) and
    /// merge, while boxes at 0 and 3 give width 5 and do not.
    /// </summary>
    private void ConsolidateCollision()
    {
        BoxCollider2D [] colliders = gameObject.GetComponentsInChildren<BoxCollider2D>();
        List<BoxCollider2D> sortedColliders = new List<BoxCollider2D>(colliders);
        sortedColliders.Sort(SortByPosition);

        for (int i = 1; i < sortedColliders.Count; i++)
        {
            Vector2 left = (Vector2)sortedColliders[i - 1].transform.position + sortedColliders[i - 1].center;
            Vector2 right = (Vector2)sortedColliders[i].transform.position + sortedColliders[i].center;

            // Exact float equality, so only colliders that are exactly level are candidates.
            if (left.y == right.y)
            {
                Bounds leftBounds = new Bounds(left, sortedColliders[i - 1].size);
                Bounds rightBounds = new Bounds(right, sortedColliders[i].size);

                float combinedWith = leftBounds.size.x + rightBounds.size.x;                

                leftBounds.Encapsulate(rightBounds);

                if (leftBounds.size.x <= combinedWith && leftBounds.size.y == rightBounds.size.y)
                {
                    sortedColliders[i].transform.position = leftBounds.center;
                    sortedColliders[i].center = Vector2.zero;
                    sortedColliders[i].size = leftBounds.size;

                    DestroyImmediate(sortedColliders[i - 1].gameObject);
                }
            }
        }
    }

    
    /// <summary>
    /// This sorts by ascending x. Colliders with equal x compare as 0, and List.Sort does not keep
    /// their relative order.
    /// </summary>
    private int SortByPosition(BoxCollider2D x, BoxCollider2D y)
    {
        if (x.transform.position.x < y.transform.position.x)
        {
            return -1;
        }
        else if (x.transform.position.x > y.transform.position.x)
        {
            return 1;
        }

        return 0;
    }



    /// <summary>
    /// Flags edge nodes and then drops every unflagged sample. With no more than two nodes the loop
    /// body never runs, and with fewer than two the list is left unchanged.
    /// </summary>
    void AlignNodeData()
    {
        if (points.Count < 2) { return; }

        points[0].end = true;

        for (int i = 1; i < points.Count - 1; i++)
        {
            EnemyPathNode curr = points[i];
            EnemyPathNode next = points[i + 1];

            // Samples lie 0.025 apart, so an x jump above 0.05 means missing floor: curr becomes a
            // right end (1) and next becomes a left end (-1).
            if (Mathf.Abs(curr.position.x - next.position.x) > 0.05f)
            {
                curr.end = true;
                curr.endDir = 1;
                next.end = true;
                next.endDir = -1;
            }
            else if (Mathf.Abs(curr.position.y - next.position.y) > 0.0f)
            {
                // On a step with no gap, a node at curr's x but next's height is inserted as a
                // left end, and curr becomes a right end. For samples (10,0) and (10.025,1), this
                // gives (10,0) dir 1 and (10,1) dir -1.
                Vector2 newPos = curr.position;
                newPos.y = next.position.y;
                EnemyPathNode midPoint = new EnemyPathNode(newPos);

                midPoint.end = true;
                midPoint.endDir = -1;

                curr.end = true;
                curr.endDir = 1;

                points.Insert(i + 1, midPoint);
                // Skips the inserted node so that the next pass compares the old next sample with
                // its successor.
                i++;
            }
        }

        // The first and last nodes are always kept; their endDir stays 0 unless the loop set it.
        points[points.Count - 1].end = true;


        // Removing from the back keeps the indices that are still to be visited valid.
        for (int i = points.Count - 1; i >= 0; i--)
        {
            if (!points[i].end) { points.RemoveAt(i); }
        }
    }


    /// <summary>
    /// Needs cameraSpline, which is cached in Awake or set by BuildCameraSpline.
    /// </summary>
    public Vector3 GetCameraPosition(float xPos)
    {
        return cameraSpline.Evaluate(xPos);
    }

    /// <summary>
    /// The first camera point is node 0 raised by 2.5 at z=-10. Each later point moves one unit
    /// inward against its endDir, is raised by 2.5 and is clamped to y 3..6. For example, node
    /// (20,1) with dir 1 becomes (19,3.5,-10).
    /// </summary>
    void BuildCameraSpline()
    {
        List<Vector3> aux = new List<Vector3>();
        aux.Add((Vector3)points[0].position + Vector3.up * 2.5f - Vector3.forward * 10f);
        for (int i = 1; i < points.Count; i++)
        {
            // The Vector2 result converts to a Vector3 with z=0, and z is then set to -10.
            Vector3 ret = points[i].position - Vector2.right * points[i].endDir;
            ret.z = -10;
            ret.y += 2.5f;
            ret.y = Mathf.Clamp(ret.y, 3, 6);
            aux.Add(ret);
        }

        SplinePoint[] resultPoints = new SplinePoint[aux.Count];

        for (int i = 0; i < points.Count; i++)
        {
            resultPoints[i] = new SplinePoint();
            resultPoints[i].startPoint = aux[i];

            if (i + 1 < points.Count)
            {
                // Each segment runs to the next point, while the last segment ends at its own
                // start.
                resultPoints[i].SetEnd(aux[i + 1]);
            }
            else
            {
                resultPoints[i].SetEnd(aux[i]);
            }

            // The control point is placed a third of the way from the start point toward bow.
            resultPoints[i].controlPoint = resultPoints[i].startPoint + (resultPoints[i].bow - resultPoints[i].startPoint) / 3.0f;
        }

        cameraSpline = gameObject.GetComponent<QuadraticSpline>();
        // Without a QuadraticSpline component, the built points are discarded.
        if (cameraSpline)
        {
            cameraSpline.splinePoints = resultPoints;

        }
    }
}
