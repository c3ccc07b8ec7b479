/*
 * Static helpers that move an agent along a spline using a 0-1 path position. NextIndex advances
 * that position by a step sized to the waypoint count, and DestinationFromIndex turns it into a
 * world point. FindJoinPoint picks where to enter a waypoint list, using distance and line of
 * sight.
 */
using System;
using UnityEngine;
using System.Security.AccessControl;
using System.Collections.Generic;
using System.Linq.Expressions;

public class PathFollower
{
    static float IndexIncrement(int pathLength)
    {
        // The step is 1/(2n-1), so with 5 waypoints each call moves 1/9 of the path.
        int a = (2 * pathLength) - 1;
        float step = (float) 1.0 / a;
        return step;
    }

    public static float NextIndex(float index01, int pathLength, PathType pathType, bool isReverse)
    {

        float step = IndexIncrement(pathLength);
        if (isReverse)
            step *= -1.0f;
        index01 += step;
        // Leaving 0-1 ends the path: Restart wraps by subtracting one (1.05 becomes 0.05), and
        // every other type returns -1, which callers must read as finished.
        if (index01 > 1.0f || index01 < 0.0f)
        {
            if (pathType == PathType.Restart)
                return index01 - 1.0f;
            return -1.0f;
        }
        return index01;
    }

    public static Vector3 DestinationFromIndex(Spline spline, float index01, bool islooping)
    {
        if (islooping)
        {
            return spline.GetPositionOnLineLoop(index01);
        }
        return spline.GetPositionOnLine(index01);
    }

    public static float WaypointToPath01(int waypointIndex, int listSize)
    {
        return U.LerpF(waypointIndex, 0.0f, listSize-1, 0.0f, 1.0f);
    }

    public static int FindJoinPoint(GameObject go, List<Vector3> path)
    {
        int index = 0;
        Vector3 myPos = go.transform.position;
        float dist = Single.MaxValue;
        for (int i = 0; i < path.Count ; i++)
        {
            var sqrDist = (path[i] - myPos).sqrMagnitude;
            if (sqrDist < dist)   // is this point closer than the last registered closest?
            {
                // The nearest point wins only if it is visible, and if no point is visible the
                // result stays 0.
                if (CanSee(myPos, path[i]))
                {
                    dist = sqrDist;
                    index = i;
                }
            }
        }
        return index;
    }

    public static int Index01ToWaypoint(float path01, int pathLength)
    {
        return Mathf.FloorToInt(U.LerpF(path01, 0.0f, 1.0f, 0.0f, pathLength)); // we floor it!
                                                                                // so also doesn't clamp to the end
    }

    static bool CanSee(Vector3 pos1, Vector3 pos2)
    {
        // Both ends are raised half a unit above the ground, and any collider hit along the
        // segment between them counts as blocked.
        Vector3 heightOffset = new Vector3(0, 0.5f, 0);
        Vector3 pos1H = pos1 + heightOffset;
        Vector3 pos2H = pos2 + heightOffset;
        var dir = pos2H - pos1H;
        Ray ray = new Ray(pos1H, dir);
        float dist = (pos1H - pos2H).magnitude;
        return !(Physics.Raycast(ray, dist));
    }
}
