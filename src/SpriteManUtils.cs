global using U = SpriteManUtils;

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small shared helpers, used through the alias U: remapping numbers, flat (XZ) distances and
/// directions, simple collision tests, colours, gizmo/debug drawing, and list helpers.
/// </summary>
public static class SpriteManUtils
{
    /// <summary>
    /// Maps value from the range fromMin..fromMax onto toMin..toMax. Not clamped.
    /// </summary>
    public static float LerpF(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
    }

    /// <summary>
    /// Like LerpF, but the position in the range is shaped by an easing function.
    /// </summary>
    public static float NerpF(float value, float fromMin, float fromMax, float toMin, float toMax, Tween.TweenFunction function)
    {
        return function(value - fromMin, toMin, toMax - toMin, fromMax - fromMin);
    }

    public static float DistanceXZ(Vector3 a, Vector3 b)
    {
        float x = b.x - a.x;
        float z = b.z - a.z;
        return Mathf.Sqrt(x * x + z * z);
    }

    public static bool NearXZ(Vector3 a, Vector3 b, float distance)
    {
        return DistanceXZ(a, b) <= distance;
    }

    /// <summary>
    /// Unit direction from one point to another on the ground plane; distance gets their flat
    /// distance.
    /// </summary>
    public static Vector3 DirToXZ(Vector3 from, Vector3 to, out float distance)
    {
        Vector3 dir = new Vector3(to.x - from.x, 0f, to.z - from.z);
        distance = dir.magnitude;
        dir.Normalize();
        return dir;
    }

    public static Vector3 DirToXZ(Vector3 from, Vector3 to)
    {
        float distance;
        return DirToXZ(from, to, out distance);
    }

    /// <summary>
    /// True when the target lies within the given angle either side of the object's forward, on
    /// the ground plane.
    /// </summary>
    public static bool IsFacingXZ(GameObject go, Vector3 target, float degrees)
    {
        Vector3 forward = go.transform.forward;
        forward.y = 0f;
        Vector3 dir = DirToXZ(go.transform.position, target);
        return Vector3.Angle(forward, dir) <= degrees;
    }

    /// <summary>
    /// Signed angle from dirA to dirB around axis, both measured in the plane across the axis.
    /// </summary>
    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        dirA = dirA - axis * (Vector3.Dot(dirA, axis) / Vector3.Dot(axis, axis));
        dirB = dirB - axis * (Vector3.Dot(dirB, axis) / Vector3.Dot(axis, axis));
        float angle = Vector3.Angle(dirA, dirB);
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0f ? -1f : 1f);
    }

    /// <summary>
    /// True when point is on the back side of the plane through planePoint facing along normal.
    /// </summary>
    public static bool BehindPlane(Vector3 point, Vector3 planePoint, Vector3 normal)
    {
        return Vector3.Dot(point - planePoint, normal) < 0f;
    }

    /// <summary>
    /// The closest point to point on the infinite line through lineStart along lineDir.
    /// </summary>
    public static Vector3 ProjectPointOnLine(Vector3 point, Vector3 lineStart, Vector3 lineDir)
    {
        float t = Vector3.Dot(point - lineStart, lineDir) / Vector3.Dot(lineDir, lineDir);
        return lineStart + lineDir * t;
    }

    /// <summary>
    /// A random point on the edge of the unit circle in the ground plane.
    /// </summary>
    public static Vector3 PointOnUnitCircleEdgeXZ()
    {
        float angle = Random.Range(0f, Mathf.PI * 2f);
        return new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
    }

    public static bool CirclePointCheckXZ(Vector3 point, Vector3 center, float radius)
    {
        return DistanceXZ(point, center) < radius;
    }

    /// <summary>
    /// True when point is inside the circle; distance gets its flat distance from the centre and
    /// awayDir the flat unit direction from the centre out toward the point.
    /// </summary>
    public static bool CirclePointCheckXZ(Vector3 point, Vector3 center, float radius, out float distance, out Vector3 awayDir)
    {
        awayDir = DirToXZ(center, point, out distance);
        return distance < radius;
    }

    public static bool SpherePointCollision(Vector3 point, Vector3 center, float radius)
    {
        return (point - center).sqrMagnitude <= radius * radius;
    }

    public static bool SphereSphereCollision(Vector3 centerA, float radiusA, Vector3 centerB, float radiusB)
    {
        float r = radiusA + radiusB;
        return (centerA - centerB).sqrMagnitude <= r * r;
    }

    /// <summary>
    /// How far two spheres overlap; zero when they do not touch.
    /// </summary>
    public static float SphereSphereOverlapAmount(Vector3 centerA, float radiusA, Vector3 centerB, float radiusB)
    {
        return Mathf.Max(0f, radiusA + radiusB - Vector3.Distance(centerA, centerB));
    }

    public static bool IsWithIn(float value, float target, float tolerance)
    {
        return Mathf.Abs(value - target) <= tolerance;
    }

    public static bool V3Equal(Vector3 a, Vector3 b)
    {
        return (a - b).sqrMagnitude < 0.0000001f;
    }

    /// <summary>
    /// Copies position and rotation, not scale.
    /// </summary>
    public static void CopyTransform(Transform from, Transform to)
    {
        to.position = from.position;
        to.rotation = from.rotation;
    }

    /// <summary>
    /// Lays a quad flat between two points, stretched along the line, and tiles its texture along
    /// the length by ratio.
    /// </summary>
    public static void StretchQuad(GameObject go, Material material, Vector2 ratio, Vector3 start, Vector3 end, float width)
    {
        Vector3 line = end - start;
        float length = line.magnitude;
        go.transform.position = (start + end) / 2f;
        go.transform.rotation = Quaternion.LookRotation(Vector3.down, line);
        go.transform.localScale = new Vector3(width, length, 1f);
        material.mainTextureScale = new Vector2(ratio.x, ratio.y * length);
    }

    /// <summary>
    /// Looks for T on the object, then on each parent up the hierarchy; null if none has one.
    /// </summary>
    public static T GetComponentFromParent<T>(GameObject go) where T : Component
    {
        Transform t = go.transform;
        while (t != null)
        {
            T component = t.GetComponent<T>();
            if (component != null) return component;
            t = t.parent;
        }
        return null;
    }

    /// <summary>
    /// The object's path in the hierarchy, root first: "Root/Child/Object".
    /// </summary>
    public static string FullName(this GameObject go)
    {
        string name = go.name;
        Transform t = go.transform.parent;
        while (t != null)
        {
            name = t.name + "/" + name;
            t = t.parent;
        }
        return name;
    }

    /// <summary>
    /// Lower-case letters and digits, with every other run of characters turned into one '-'.
    /// </summary>
    public static string GenerateSlug(string text)
    {
        System.Text.StringBuilder slug = new System.Text.StringBuilder();
        bool dash = false;
        foreach (char c in text.ToLowerInvariant())
        {
            if (char.IsLetterOrDigit(c))
            {
                if (dash && slug.Length > 0) slug.Append('-');
                slug.Append(c);
                dash = false;
            }
            else
            {
                dash = true;
            }
        }
        return slug.ToString();
    }

    public static string BytesToString(long bytes)
    {
        string[] units = { "B", "KB", "MB", "GB", "TB" };
        double size = bytes;
        int unit = 0;
        while (System.Math.Abs(size) >= 1024 && unit < units.Length - 1)
        {
            size /= 1024;
            unit++;
        }
        return string.Format("{0:0.##} {1}", size, units[unit]);
    }

    public static string ListToString<T>(IEnumerable<T> list)
    {
        return "[" + string.Join(", ", list) + "]";
    }

    public static Color RGBToColor(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    /// <summary>
    /// A colour from six hex digits, "RRGGBB"; fully opaque.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        int r = System.Convert.ToInt32(hex.Substring(0, 2), 16);
        int g = System.Convert.ToInt32(hex.Substring(2, 2), 16);
        int b = System.Convert.ToInt32(hex.Substring(4, 2), 16);
        return RGBToColor(r, g, b);
    }

    /// <summary>
    /// Scales the colour channels toward black by amount (0 keeps the colour, 1 gives black).
    /// </summary>
    public static Color Darken(Color color, float amount)
    {
        float k = 1f - amount;
        return new Color(color.r * k, color.g * k, color.b * k, color.a);
    }

    public static void Printf(string format, params object[] args)
    {
        Debug.Log(string.Format(format, args));
    }

    public static void Warn(string message)
    {
        Debug.LogWarning(message);
    }

    /// <summary>
    /// Draws a circle on the ground plane with gizmo lines in the current Gizmos colour.
    /// </summary>
    public static void DrawCircleXZ(Vector3 center, float radius, int segments = 30)
    {
        Vector3 last = center + new Vector3(radius, 0f, 0f);
        for (int i = 1; i <= segments; i++)
        {
            float angle = i * Mathf.PI * 2f / segments;
            Vector3 next = center + new Vector3(Mathf.Cos(angle) * radius, 0f, Mathf.Sin(angle) * radius);
            Gizmos.DrawLine(last, next);
            last = next;
        }
    }

    /// <summary>
    /// Draws a circle in the XY plane with gizmo lines in the current Gizmos colour.
    /// </summary>
    public static void DrawCircleXY(Vector3 center, float radius, int segments)
    {
        Vector3 last = center + new Vector3(radius, 0f, 0f);
        for (int i = 1; i <= segments; i++)
        {
            float angle = i * Mathf.PI * 2f / segments;
            Vector3 next = center + new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f);
            Gizmos.DrawLine(last, next);
            last = next;
        }
    }

    /// <summary>
    /// Leaves a wire sphere (three circles) in the scene view for duration seconds, drawn with
    /// debug lines.
    /// </summary>
    public static void DropDebugSphere(Vector3 center, float radius, float duration, bool depthTest)
    {
        DropDebugSphere(center, radius, duration, depthTest, Color.white);
    }

    public static void DropDebugSphere(Vector3 center, float radius, float duration, bool depthTest, Color color)
    {
        const int segments = 24;
        for (int i = 0; i < segments; i++)
        {
            float a0 = i * Mathf.PI * 2f / segments;
            float a1 = (i + 1) * Mathf.PI * 2f / segments;
            float c0 = Mathf.Cos(a0) * radius, s0 = Mathf.Sin(a0) * radius;
            float c1 = Mathf.Cos(a1) * radius, s1 = Mathf.Sin(a1) * radius;
            Debug.DrawLine(center + new Vector3(c0, 0f, s0), center + new Vector3(c1, 0f, s1), color, duration, depthTest);
            Debug.DrawLine(center + new Vector3(c0, s0, 0f), center + new Vector3(c1, s1, 0f), color, duration, depthTest);
            Debug.DrawLine(center + new Vector3(0f, c0, s0), center + new Vector3(0f, c1, s1), color, duration, depthTest);
        }
    }

    /// <summary>
    /// Puts the items in a random order, in place.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    /// <summary>
    /// A random item from the list.
    /// </summary>
    public static T Pick<T>(this IList<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }
}
