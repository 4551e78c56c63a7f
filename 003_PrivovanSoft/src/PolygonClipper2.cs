/*
 * Merges holes into an outline so that one point array traces the polygon and its holes. Each pass
 * aims a segment from the outline's first point at the first vertex of the first remaining hole.
 * It takes the hole hit nearest the start and rotates that hole to begin at the hit. It then
 * splices the hole in at the outline edge hit farthest along the segment, with duplicated points
 * forming a bridge in and out.
 */
using System;
using System.Collections.Generic;

internal static class PolygonClipper2
{
	private enum IntersectKind
	{
		None,
		Crossing,
		AtVertex
	}

	private static Point2D Lerp(Point2D start, Point2D end, double t)
	{
		return new Point2D(start.X() + (end.X() - start.X()) * t, start.Y() + (end.Y() - start.Y()) * t);
	}

	/// <summary>
	/// Solves for both segment parameters by Cramer's rule; t is the parameter along p1→p2, and
	/// parallel or degenerate segments give None. Along q the range is [0,1), so a shared corner
	/// counts only for the edge that starts there. Example: (0,0)→(2,0) against (1,-1)→(1,1) gives
	/// t = 0.5, a Crossing.
	/// </summary>
	private static IntersectKind Intersect(Point2D p1, Point2D p2, Point2D q1, Point2D q2, out double t)
	{
		t = -1.0;
		double num = (p2.Y() - p1.Y()) * (q1.X() - q2.X()) - (q1.Y() - q2.Y()) * (p2.X() - p1.X());
		if (num == 0.0)
		{
			return IntersectKind.None;
		}
		double num2 = (q1.Y() - p1.Y()) * (q1.X() - q2.X()) - (q1.Y() - q2.Y()) * (q1.X() - p1.X());
		double num3 = (p2.Y() - p1.Y()) * (q1.X() - p1.X()) - (q1.Y() - p1.Y()) * (p2.X() - p1.X());
		double num4 = num2 / num;
		if (num4 < 0.0 || num4 > 1.0)
		{
			return IntersectKind.None;
		}
		double num5 = num3 / num;
		if (num5 < 0.0 || num5 >= 1.0)
		{
			return IntersectKind.None;
		}
		t = num4;
		if (num5 == 0.0)
		{
			return IntersectKind.AtVertex;
		}
		return IntersectKind.Crossing;
	}

	private static int FindNearestHole(List<Point2D[]> holes, Point2D start, Point2D end, out Point2D[] rotated)
	{
		Point2D[] value;
		int num = -1;
		int i = -1;
		IntersectKind kind = IntersectKind.None;
		// 2.0 exceeds any valid t, so the first hit always replaces it; ties keep the earlier hit.
		double num2 = 2.0;
		for (int j = 0; j < holes.Count; j++)
		{
			value = holes[j];
			for (int k = 0; k < value.Length; k++)
			{
				Point2D edgeStart = value[k];
				Point2D edgeEnd;
				if (k < value.Length - 1)
				{
					edgeEnd = value[k + 1];
				}
				else
				{
					edgeEnd = value[0];
				}
				double t;
				IntersectKind current = Intersect(start, end, edgeStart, edgeEnd, out t);
				if (current != IntersectKind.None && t < num2)
				{
					num2 = t;
					kind = current;
					i = k;
					num = j;
				}
			}
		}
		if (kind == IntersectKind.None)
		{
			rotated = null;
			return -1;
		}
		value = holes[num];
		// The rotated hole starts at the hit point and ends with a copy of it. A vertex hit starts
		// at vertex i; an edge hit inserts the crossing point and walks from vertex i+1 round to
		// i.
		if (kind == IntersectKind.AtVertex)
		{
			rotated = new Point2D[value.Length + 1];
			Array.Copy(value, i, rotated, 0, value.Length - i);
			Array.Copy(value, 0, rotated, value.Length - i, i);
			rotated[value.Length] = new Point2D(rotated[0].X(), rotated[0].Y());
		}
		else
		{
			rotated = new Point2D[value.Length + 2];
			Array.Copy(value, i + 1, rotated, 1, value.Length - i - 1);
			Array.Copy(value, 0, rotated, value.Length - i, i + 1);
			rotated[0] = Lerp(start, end, num2);
			rotated[value.Length + 1] = new Point2D(rotated[0].X(), rotated[0].Y());
		}
		return num;
	}

	/// <summary>
	/// Keeps the hit with the largest t, which is the outline edge nearest the hole along the
	/// segment. t starts at -1, so a hit at t = 0 still counts.
	/// </summary>
	private static IntersectKind FindFarthestEdge(Point2D start, Point2D end, Point2D[] polygon, out double t, out int edge)
	{
		t = -1.0;
		edge = -1;
		IntersectKind result = IntersectKind.None;
		for (int i = 0; i < polygon.Length; i++)
		{
			Point2D edgeStart;
			Point2D edgeEnd;
			if (i < polygon.Length - 1)
			{
				edgeStart = polygon[i];
				edgeEnd = polygon[i + 1];
			}
			else
			{
				edgeStart = polygon[i];
				edgeEnd = polygon[0];
			}
			double current;
			IntersectKind kind = Intersect(start, end, edgeStart, edgeEnd, out current);
			if (kind != IntersectKind.None && current > t)
			{
				t = current;
				edge = i;
				result = kind;
			}
		}
		return result;
	}

	public static Point2D[] ClipPolygon(Point2D[] outline, Point2D[][] holes)
	{
		List<Point2D[]> list = new List<Point2D[]>(holes.Length);
		for (int i = 0; i < holes.Length; i++)
		{
			list.Add(holes[i]);
		}
		// With no holes the outline comes back unchanged. If no hole or no outline edge is hit,
		// the loop stops and the holes left in the list are not merged.
		while (list.Count > 0)
		{
			Point2D start = outline[0];
			Point2D end = list[0][0];
			int num = FindNearestHole(list, start, end, out Point2D[] hole);
			if (num == -1)
			{
				break;
			}
			list.RemoveAt(num);
			end = hole[0];
			int edge;
			IntersectKind kind = FindFarthestEdge(start, end, outline, out double t, out edge);
			Point2D[] array;
			if (kind == IntersectKind.AtVertex)
			{
				// Builds the outline up to the hit vertex, then the closed hole, then a copy of
				// that vertex, then the rest of the outline.
				array = new Point2D[outline.Length + hole.Length + 1];
				Array.Copy(outline, 0, array, 0, edge + 1);
				Array.Copy(hole, 0, array, edge + 1, hole.Length);
				array[hole.Length + edge + 1] = new Point2D(outline[edge].X(), outline[edge].Y());
				Array.Copy(outline, edge + 1, array, hole.Length + edge + 2, outline.Length - edge - 1);
				outline = array;
			}
			else
			{
				if (kind != IntersectKind.Crossing)
				{
					break;
				}
				// Same splice, but the bridge starts and ends at a copy of the crossing point on
				// the outline edge.
				array = new Point2D[outline.Length + hole.Length + 2];
				Array.Copy(outline, 0, array, 0, edge + 1);
				array[edge + 1] = Lerp(start, end, t);
				Array.Copy(hole, 0, array, edge + 2, hole.Length);
				array[hole.Length + edge + 2] = new Point2D(array[edge + 1].X(), array[edge + 1].Y());
				Array.Copy(outline, edge + 1, array, hole.Length + edge + 3, outline.Length - edge - 1);
				outline = array;
			}
		}
		return outline;
	}
}
