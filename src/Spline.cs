using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A smooth Catmull-Rom curve through a list of points. Positions are asked for with a value from
/// 0 (first point) to 1 (last point) along the whole line; the value is shared out between the
/// sections by their straight-line lengths, so equal steps cover roughly equal distances.
/// </summary>
public class Spline
{
    Vector3[] _points;

    public Spline(List<Vector3> points)
    {
        Recreate(points);
    }

    /// <summary>
    /// Rebuilds the curve through a new list of points (the list is copied).
    /// </summary>
    public void Recreate(List<Vector3> points)
    {
        _points = points.ToArray();
    }

    /// <summary>
    /// The point at t (clamped to 0..1) along the open curve from the first point to the last.
    /// </summary>
    public Vector3 GetPositionOnLine(float t)
    {
        return GetPosition(t, false);
    }

    /// <summary>
    /// The point at t (wrapped into 0..1) along the closed curve that runs on from the last point
    /// back to the first.
    /// </summary>
    public Vector3 GetPositionOnLineLoop(float t)
    {
        t = t - Mathf.Floor(t);
        return GetPosition(t, true);
    }

    /// <summary>
    /// Draws the curve as the given number of gizmo lines, in the current Gizmos colour.
    /// </summary>
    public void DebugDraw(int segments)
    {
        if (_points.Length == 0) return;
        Vector3 last = GetPositionOnLine(0f);
        for (int i = 1; i <= segments; i++)
        {
            Vector3 next = GetPositionOnLine((float)i / segments);
            Gizmos.DrawLine(last, next);
            last = next;
        }
    }

    Vector3 GetPosition(float t, bool loop)
    {
        int count = _points.Length;
        if (count == 1) return _points[0];
        t = Mathf.Clamp01(t);

        int sections = loop ? count : count - 1;
        float total = 0f;
        for (int i = 0; i < sections; i++)
        {
            total += Vector3.Distance(_points[i], _points[(i + 1) % count]);
        }

        int section = 0;
        float local = 0f;
        if (total > 0f)
        {
            float along = t * total;
            for (section = 0; section < sections - 1; section++)
            {
                float length = Vector3.Distance(_points[section], _points[(section + 1) % count]);
                if (along <= length) break;
                along -= length;
            }
            float sectionLength = Vector3.Distance(_points[section], _points[(section + 1) % count]);
            local = sectionLength > 0f ? Mathf.Clamp01(along / sectionLength) : 0f;
        }

        Vector3 p0 = PointAt(section - 1, loop);
        Vector3 p1 = PointAt(section, loop);
        Vector3 p2 = PointAt(section + 1, loop);
        Vector3 p3 = PointAt(section + 2, loop);
        return CatmullRom(p0, p1, p2, p3, local);
    }

    /// <summary>
    /// Point by index; an open curve repeats its end points beyond the ends, a closed one wraps.
    /// </summary>
    Vector3 PointAt(int index, bool loop)
    {
        int count = _points.Length;
        if (loop)
        {
            return _points[((index % count) + count) % count];
        }
        return _points[Mathf.Clamp(index, 0, count - 1)];
    }

    static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
    {
        float u2 = u * u;
        float u3 = u2 * u;
        return 0.5f * ((2f * p1)
            + (p2 - p0) * u
            + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2
            + (3f * p1 - p0 - 3f * p2 + p3) * u3);
    }
}
