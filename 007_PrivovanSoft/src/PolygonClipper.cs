/*
 * Clips a polyline against a polygon. ClipPolygons splits each path segment at every crossing with
 * a polygon edge, nearest first, using FindIntersection. It then keeps each sub-segment whose
 * midpoint IsInside reports inside and joins consecutive kept ones into pieces. It returns false
 * with pieces null when the path has fewer than two points or no part lies inside.
 */
using System.Collections;
using System.Collections.Generic;

internal static class PolygonClipper
{
	/// <summary>
	/// Even-odd ray test toward smaller x. A point on an edge, or on the vertex of a
	/// zero-length edge, counts as inside.
	/// </summary>
	private static bool IsInside(PageSize point, PageSize[] polygon)
	{
		int crossings = 0;
		for (int i = 0; i < polygon.Length; i++)
		{
			PageSize start = polygon[i];
			PageSize end;
			bool hasNext = i < polygon.Length - 1;
			if (hasNext)
			{
				end = polygon[i + 1];
			}
			else
			{
				end = polygon[0];
			}
			bool degenerate = start == end;
			if (degenerate)
			{
				bool samePoint = start == point;
				if (samePoint)
				{
					return true;
				}
			}
			else
			{
				// A zero cross product means the point is collinear with the edge, and the two
				// non-positive products put it within the edge's x and y ranges.
				bool onEdge = (point.GetWidth() - start.GetWidth()) * (end.GetHeight() - start.GetHeight()) - (end.GetWidth() - start.GetWidth()) * (point.GetHeight() - start.GetHeight()) == 0.0 && (point.GetWidth() - start.GetWidth()) * (point.GetWidth() - end.GetWidth()) <= 0.0 && (point.GetHeight() - start.GetHeight()) * (point.GetHeight() - end.GetHeight()) <= 0.0;
				if (onEdge)
				{
					return true;
				}
				// Half-open test: one endpoint is at or below the point's height and the other
				// strictly above, so a vertex shared by two edges is counted once.
				bool spans = (start.GetHeight() <= point.GetHeight() && end.GetHeight() > point.GetHeight()) || (start.GetHeight() > point.GetHeight() && end.GetHeight() <= point.GetHeight());
				if (spans)
				{
					// Interpolates the edge's x at the point's height and counts the crossing when
					// that x lies to the right of the point.
					double ratio = (point.GetHeight() - start.GetHeight()) / (end.GetHeight() - start.GetHeight());
					bool leftOfEdge = point.GetWidth() < start.GetWidth() + ratio * (end.GetWidth() - start.GetWidth());
					if (leftOfEdge)
					{
						crossings++;
					}
				}
			}
		}
		return (crossings & 1) == 1;
	}
	/// <summary>
	/// Solves for t along the segment and u along the edge, keeping the smallest t strictly between
	/// 0 and 1 with u in [0, 1]. With no hit, hit stays at to and false is returned. From (0,0) to
	/// (10,0) against edge (4,-1)-(4,1) this gives t = 8/20 = 0.4, u = 10/20 = 0.5 and hit (4,0).
	/// </summary>
	private static bool FindIntersection(PageSize from, PageSize to, PageSize[] polygon, out PageSize hit, List<int> usedEdges)
	{
		int edgeIndex = -1;
		double nearest = 1.0;
		hit = to;
		for (int i = 0; i < polygon.Length; i++)
		{
			bool used = false;
			foreach (int usedEdge in usedEdges)
			{
				bool sameEdge = i == usedEdge;
				if (sameEdge)
				{
					used = true;
					break;
				}
			}
			bool available = !used;
			if (available)
			{
				PageSize start = polygon[i];
				PageSize end;
				bool hasNext = i < polygon.Length - 1;
				if (hasNext)
				{
					end = polygon[i + 1];
				}
				else
				{
					end = polygon[0];
				}
				double denominator = (to.GetHeight() - from.GetHeight()) * (start.GetWidth() - end.GetWidth()) - (start.GetHeight() - end.GetHeight()) * (to.GetWidth() - from.GetWidth());
				bool notParallel = denominator != 0.0;
				if (notParallel)
				{
					double pathNumerator = (start.GetHeight() - from.GetHeight()) * (start.GetWidth() - end.GetWidth()) - (start.GetHeight() - end.GetHeight()) * (start.GetWidth() - from.GetWidth());
					double edgeNumerator = (to.GetHeight() - from.GetHeight()) * (start.GetWidth() - from.GetWidth()) - (start.GetHeight() - from.GetHeight()) * (to.GetWidth() - from.GetWidth());
					double pathRatio = pathNumerator / denominator;
					// Requiring t above 0 keeps the start point, itself a previous crossing, from
					// being found again.
					bool closer = pathRatio > 0.0 && pathRatio < nearest;
					if (closer)
					{
						double edgeRatio = edgeNumerator / denominator;
						bool onSegment = edgeRatio >= 0.0 && edgeRatio <= 1.0;
						if (onSegment)
						{
							nearest = pathRatio;
							hit = new PageSize(from.GetWidth() + (to.GetWidth() - from.GetWidth()) * pathRatio, from.GetHeight() + (to.GetHeight() - from.GetHeight()) * pathRatio);
							edgeIndex = i;
						}
					}
				}
			}
		}
		bool found = nearest < 1.0;
		bool result;
		if (found)
		{
			usedEdges.Add(edgeIndex);
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}
	public static bool ClipPolygons(PageSize[] path, PageSize[] polygon, out PageSize[][] pieces)
	{
		pieces = null;
		bool tooShort = path.Length < 2;
		bool result;
		if (tooShort)
		{
			result = false;
		}
		else
		{
			List<PageSize> points = new List<PageSize>();
			PageSize current = path[0];
			points.Add(current);
			int index = 1;
			PageSize target = path[1];
			List<int> usedEdges = new List<int>();
			// Each pass either splits at a crossing and keeps the same target, or reaches the
			// target and moves to the next path point. usedEdges is cleared per path segment, so
			// an edge is crossed at most once per segment.
			for (;;)
			{
				PageSize hit;
				bool crossed = PolygonClipper.FindIntersection(current, target, polygon, out hit, usedEdges);
				current = hit;
				points.Add(hit);
				if (!crossed)
				{
					index++;
					bool done = index >= path.Length;
					if (done)
					{
						break;
					}
					usedEdges.Clear();
					target = path[index];
				}
			}
			bool empty = points.Count == 0;
			if (empty)
			{
				result = false;
			}
			else
			{
				ArrayList segments = new ArrayList();
				List<PageSize> segment = null;
				for (int i = 1; i < points.Count; i++)
				{
					PageSize first = points[i - 1];
					PageSize second = points[i];
					// Sub-segments are classified by their midpoint. A path (0,0) to (10,0)
					// through a square spanning x 2 to 6 yields points at x 0, 2, 6 and 10 and
					// midpoints 1, 4 and 8, giving one piece from (2,0) to (6,0).
					bool outside = !PolygonClipper.IsInside(new PageSize(first.GetWidth() + (second.GetWidth() - first.GetWidth()) * 0.5, first.GetHeight() + (second.GetHeight() - first.GetHeight()) * 0.5), polygon);
					if (outside)
					{
						// An outside sub-segment ends the current piece, so the next inside one
						// starts a new piece.
						segment = null;
					}
					else
					{
						bool startNew = segment == null;
						if (startNew)
						{
							segment = new List<PageSize>();
							segment.Add(first);
							segments.Add(segment);
						}
						segment.Add(second);
					}
				}
				bool none = segments.Count == 0;
				if (none)
				{
					result = false;
				}
				else
				{
					pieces = new PageSize[segments.Count][];
					for (int j = 0; j < segments.Count; j++)
					{
						segment = (List<PageSize>)segments[j];
						PageSize[] piece = new PageSize[segment.Count];
						for (int k = 0; k < segment.Count; k++)
						{
							piece[k] = new PageSize(segment[k].GetWidth(), segment[k].GetHeight());
						}
						pieces[j] = piece;
					}
					result = true;
				}
			}
		}
		return result;
	}
}
