using UnityEngine;

public static class GeoUtil
{
	/// <summary>
	/// Finds where two circles in the XZ plane cross. Returns false when they are apart or one lies
	/// inside the other; touching circles give two equal points.
	/// </summary>
	public static bool calc_power_line(float x0, float y0, float r0, float x1, float y1, float r1, out float xi, out float yi, out float xi_prime, out float yi_prime)
	{
		xi = 0;
		xi_prime = 0;
		yi = 0;
		yi_prime = 0;

		float a, dx, dy, d, h, rx, ry;
		float x2, y2;

		/* dx and dy are the vertical and horizontal distances between the circle centers */
		dx = x1 - x0;
		dy = y1 - y0;

		/* Determine the straight-line distance between the centers */
		d = Mathf.Sqrt((dy * dy) + (dx * dx));

		/* Check for solvability */
		if (d > (r0 + r1))
		{
			/* No solution. circles do not intersect */
			return false;
		}
		// Concentric circles of equal radius give d = 0 and pass this test, so the division by d
		// below yields NaN.
		if (d < Mathf.Abs(r0 - r1))
		{
			/* No solution because corcle contaiend within the other */
			return false;
		}
		/* ASSUME circles intersect in 2 places, */

		/* 'point 2' is the point where a line through the circle 
		 * intersection points crosses the line between the circle centers.  
		 */

		/* Determine the distance from point 0 to point 2 */
		a = ((r0 * r0) - (r1 * r1) + (d * d)) / (2.0f * d);

		/* Determine the coordinates of point 2 */
		x2 = x0 + (dx * a / d);
		// Example: centers (0,0) and (10,0), radii 6 and 6: d = 10, a = 5, point 2 = (5,0).
		y2 = y0 + (dy * a / d);

		/* Determine the distance from point 2 to either of the
		 * intersection points
		 */
		h = Mathf.Sqrt((r0 * r0) - (a * a));

		/* determine the offsets of the intersection points from
		 * point 2
		 */
		rx = -dy * (h / d);
		// Continuing the example: h = sqrt(36 - 25) = 3.3166, so the offsets are (0, 3.3166) and
		// the crossings are (5, ±3.3166).
		ry = dx * (h / d);

		/* determine the absolute intersection points */
		xi = x2 + rx;
		xi_prime = x2 - rx;
		yi = y2 + ry;
		yi_prime = y2 - ry;

		return true;
	}

	/// <summary>
	/// Draws a gizmo polygon in the XZ plane at pos.y. Only valid inside gizmo drawing callbacks;
	/// segments must be above zero.
	/// </summary>
	public static void DrawCircle(Vector3 pos, float radius, int segments = 36)
	{
		var theta = Mathf.PI * 2 / segments;
		for (int i = 0; i < segments; i++)
		{
			var i0 = i;
			// Wrapping to 0 closes the loop back to the first vertex.
			var i1 = (i+1) % segments;

			var ia = i0 * theta;
			var ib = i1 * theta;

			var v0 = pos + new Vector3(radius * Mathf.Sin(ia), 0, radius * Mathf.Cos(ia));
			var v1 = pos + new Vector3(radius * Mathf.Sin(ib), 0, radius * Mathf.Cos(ib));

			Gizmos.DrawLine(v0, v1);
		}
	}

	// Line/Line intersection in Unity
	// http://forum.unity3d.com/threads/161738-Line-line-intersection-question
	public static bool LineIntersection(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, ref Vector3 intersection)
	{
		// Works on x and z only; intersection.y is left as the caller set it.
		float xD1,yD1,xD2,yD3;
		float ua, ub, div;

		// calculate the direction of the lines
		xD1 = p2.x - p1.x;
		yD1 = p2.z - p1.z;
		xD2 = p3.x - p4.x;
		yD3 = p3.z - p4.z;

		float minXa, minYa, maxXa, maxYa;
		if (xD1 < 0)
		{
			minXa = p2.x;
			maxXa = p1.x;
		}
		else
		{
			maxXa = p2.x;
			minXa = p1.x;
		}

		// Bounding-box rejection on x before any division is done.
		if (xD2 > 0)
		{
			if ((maxXa < p4.x) || (p3.x < minXa))
				return false;
		}
		else
		{
			if ((maxXa < p3.x) || (p4.x < minXa))
				return false;
		}

		if (yD1 < 0)
		{
			minYa = p2.z;
			maxYa = p1.z;
		}
		else
		{
			maxYa = p2.z;
			minYa = p1.z;
		}


		if (yD3 > 0)
		{
			if ((maxYa < p4.z) || (p3.z < minYa))
				return false;
		}
		else
		{
			if ((maxYa < p3.z) || (p4.z < minYa))
				return false;
		}



		float delY, delX;
		delX = p1.x - p3.x;
		delY = p1.z - p3.z;

		// Zero div means parallel segments. The range tests run before the zero check, so colinear
		// overlapping segments can still reach the final return false.
		div = (xD2 * yD1 - xD1 * yD3);

		ua = yD3 * delX - xD2 * delY;
		ub = xD1 * delY - yD1 * delX;

		// ua and ub are compared against div, not 1, so the sign of div decides which range counts
		// as inside the segment.
		if (div > 0)
		{
			if (ua < 0.0f || ua > div)
				return false;
		}
		else
		{
			if (ua > 0.0f || ua < div)
				return false;
		}


		if (div > 0)
		{
			if (ub < 0.0f || ub > div)
				return false;
		}
		else
		{
			if (ub > 0.0f || ub < div)
				return false;
		}

		// find intersection Pt between two lines
		if (div == 0)
			return false;

		float val;
		val = ua * xD1;
		intersection.x = p1.x + (val / div);
		val = ua * yD1;
		intersection.z = p1.z + (val / div);

		return true;
	}
}
