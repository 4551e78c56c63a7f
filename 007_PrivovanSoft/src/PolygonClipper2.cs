/*
 * Merges hole rings into an outer ring by cutting a zero-width bridge to each hole, treating
 * PageSize as a 2D point with GetWidth as x and GetHeight as y. ClipPolygon casts a segment from
 * the ring's first point toward the first point of the first unmerged hole. FindNearestHole picks
 * the hole edge crossed closest to that start and rotates the hole to begin there.
 * FindFarthestIntersection then picks the last outer-ring crossing on the shortened segment, where
 * the hole is spliced in between duplicated bridge points.
 */
using System;
using System.Collections.Generic;

internal static partial class PolygonClipper2
{
    /// <summary>
    /// Linear interpolation: position 0 gives start, 1 gives end, 0.5 the midpoint.
    /// </summary>
    private static PageSize Interpolate(PageSize start, PageSize end, double position)
    {
        return new PageSize(start.GetWidth() + (end.GetWidth() - start.GetWidth()) * position, start.GetHeight() + (end.GetHeight() - start.GetHeight()) * position);
    }
    /// <summary>
    /// Solves rayStart + t(rayEnd - rayStart) = edgeStart + u(edgeEnd - edgeStart) by Cramer's rule
    /// and reports t. The edge range is half-open, u in [0, 1), so a vertex shared by consecutive
    /// edges counts once, as the start of the later edge. Example: ray (0,0)-(2,0) and edge
    /// (1,-1)-(1,1) give denominator 4, t = 2/4 = 0.5 and u = 0.5, an Edge hit at (1,0).
    /// </summary>
    private static ClipResult Intersect(PageSize rayStart, PageSize rayEnd, PageSize edgeStart, PageSize edgeEnd, out double position)
    {
        // Stays -1 for every None result; callers read it only after a hit.
        position = -1;
        double denominator = (rayEnd.GetHeight() - rayStart.GetHeight()) * (edgeStart.GetWidth() - edgeEnd.GetWidth()) - (edgeStart.GetHeight() - edgeEnd.GetHeight()) * (rayEnd.GetWidth() - rayStart.GetWidth());
        // Zero means parallel or collinear segments, so even overlapping collinear ones report
        // None.
        if (denominator == 0)
        {
            return ClipResult.None;
        }
        double rayNumerator = (edgeStart.GetHeight() - rayStart.GetHeight()) * (edgeStart.GetWidth() - edgeEnd.GetWidth()) - (edgeStart.GetHeight() - edgeEnd.GetHeight()) * (edgeStart.GetWidth() - rayStart.GetWidth());
        double edgeNumerator = (rayEnd.GetHeight() - rayStart.GetHeight()) * (edgeStart.GetWidth() - rayStart.GetWidth()) - (edgeStart.GetHeight() - rayStart.GetHeight()) * (rayEnd.GetWidth() - rayStart.GetWidth());
        double rayPosition = rayNumerator / denominator;
        // Closed at both ends: touching exactly at rayStart or rayEnd counts.
        if (rayPosition < 0 || rayPosition > 1)
        {
            return ClipResult.None;
        }
        double edgePosition = edgeNumerator / denominator;
        if (edgePosition < 0 || edgePosition >= 1)
        {
            return ClipResult.None;
        }
        position = rayPosition;
        // Vertex only when the ray passes exactly through edgeStart; the test is exact equality.
        return edgePosition == 0 ? ClipResult.Vertex : ClipResult.Edge;
    }
    /// <summary>
    /// Scans every edge of every hole, including the closing edge back to the first point, and
    /// keeps the smallest ray position; ties keep the first hole and edge scanned. Returns -1 with
    /// rotatedHole null when nothing is crossed.
    /// </summary>
    private static int FindNearestHole(List<PageSize[]> holes, PageSize rayStart, PageSize rayEnd, out PageSize[] rotatedHole)
    {
        const int notFound = -1;
        // 2 exceeds any position Intersect can return, so the first hit always replaces it.
        double nearestPosition = 2;
        int holeIndex = notFound;
        int edgeIndex = notFound;
        ClipResult nearestResult = ClipResult.None;
        for (int hole = 0; hole < holes.Count; hole++)
        {
            PageSize[] points = holes[hole];
            for (int point = 0; point < points.Length; point++)
            {
                PageSize edgeStart = points[point];
                PageSize edgeEnd;
                if (point < points.Length - 1)
                {
                    edgeEnd = points[point + 1];
                }
                else
                {
                    edgeEnd = points[0];
                }
                double position;
                ClipResult result = Intersect(rayStart, rayEnd, edgeStart, edgeEnd, out position);
                if (result != ClipResult.None && position < nearestPosition)
                {
                    nearestPosition = position;
                    nearestResult = result;
                    edgeIndex = point;
                    holeIndex = hole;
                }
            }
        }
        if (nearestResult == ClipResult.None)
        {
            rotatedHole = null;
            return notFound;
        }
        PageSize[] source = holes[holeIndex];
        // Vertex hit: the hole is rotated to start at that vertex and closed with a copy of it,
        // Length + 1 points; four points with edgeIndex 1 give s1, s2, s3, s0, s1.
        if (nearestResult == ClipResult.Vertex)
        {
            rotatedHole = new PageSize[source.Length + 1];
            Array.Copy(source, edgeIndex, rotatedHole, 0, source.Length - edgeIndex);
            Array.Copy(source, 0, rotatedHole, source.Length - edgeIndex, edgeIndex);
            rotatedHole[source.Length] = new PageSize(rotatedHole[0].GetWidth(), rotatedHole[0].GetHeight());
        }
        else
        {
            // Edge hit: the crossing point P goes first and last, with vertices from edgeIndex + 1
            // around to edgeIndex between; four points with edgeIndex 1 give P, s2, s3, s0, s1, P.
            rotatedHole = new PageSize[source.Length + 2];
            Array.Copy(source, edgeIndex + 1, rotatedHole, 1, source.Length - edgeIndex - 1);
            Array.Copy(source, 0, rotatedHole, source.Length - edgeIndex, edgeIndex + 1);
            rotatedHole[0] = Interpolate(rayStart, rayEnd, nearestPosition);
            rotatedHole[source.Length + 1] = new PageSize(rotatedHole[0].GetWidth(), rotatedHole[0].GetHeight());
        }
        return holeIndex;
    }
    /// <summary>
    /// Same edge scan over the outer ring but keeping the largest ray position, the crossing
    /// nearest the hole end of the ray; ties keep the first edge.
    /// </summary>
    private static ClipResult FindFarthestIntersection(PageSize rayStart, PageSize rayEnd, PageSize[] polygon, out double farthestPosition, out int edgeIndex)
    {
        farthestPosition = -1;
        edgeIndex = -1;
        ClipResult farthestResult = ClipResult.None;
        for (int point = 0; point < polygon.Length; point++)
        {
            PageSize edgeStart = polygon[point];
            PageSize edgeEnd;
            if (point < polygon.Length - 1)
            {
                edgeEnd = polygon[point + 1];
            }
            else
            {
                edgeEnd = polygon[0];
            }
            double position;
            ClipResult result = Intersect(rayStart, rayEnd, edgeStart, edgeEnd, out position);
            if (result != ClipResult.None && position > farthestPosition)
            {
                farthestPosition = position;
                edgeIndex = point;
                farthestResult = result;
            }
        }
        return farthestResult;
    }
    /// <summary>
    /// Holes are copied into a list so merged ones can be removed without touching the caller's
    /// array; with no holes the input array itself is returned.
    /// </summary>
    public static PageSize[] ClipPolygon(PageSize[] polygon, PageSize[][] holes)
    {
        List<PageSize[]> remaining = new List<PageSize[]>(holes.Length);
        for (int hole = 0; hole < holes.Length; hole++)
        {
            remaining.Add(holes[hole]);
        }
        while (remaining.Count > 0)
        {
            // Splices insert only after edgeIndex, so polygon[0] stays the same point across
            // iterations.
            PageSize rayStart = polygon[0];
            // Aims at a vertex of the first remaining hole, though a closer edge of another hole
            // may win.
            PageSize rayEnd = remaining[0][0];
            PageSize[] rotatedHole;
            int holeIndex = FindNearestHole(remaining, rayStart, rayEnd, out rotatedHole);
            if (holeIndex == -1)
            {
                // No hole edge crossed: the remaining holes stay unmerged and the ring so far is
                // returned.
                break;
            }
            remaining.RemoveAt(holeIndex);
            // Shortening the ray to the nearest hole crossing keeps the bridge before any hole
            // edge.
            rayEnd = rotatedHole[0];
            int edgeIndex;
            double position;
            // The edge starting at polygon[0] usually gives a Vertex hit at position 0, so a
            // result is normally found.
            ClipResult result = FindFarthestIntersection(rayStart, rayEnd, polygon, out position, out edgeIndex);
            if (result == ClipResult.Vertex)
            {
                // Bridge at vertex e: points 0..e, the rotated hole, a copy of point e, then the
                // rest, so Length + hole Length + 1 points.
                PageSize[] merged = new PageSize[polygon.Length + rotatedHole.Length + 1];
                Array.Copy(polygon, 0, merged, 0, edgeIndex + 1);
                Array.Copy(rotatedHole, 0, merged, edgeIndex + 1, rotatedHole.Length);
                merged[rotatedHole.Length + edgeIndex + 1] = new PageSize(polygon[edgeIndex].GetWidth(), polygon[edgeIndex].GetHeight());
                Array.Copy(polygon, edgeIndex + 1, merged, rotatedHole.Length + edgeIndex + 2, polygon.Length - edgeIndex - 1);
                polygon = merged;
            }
            else
            {
                // With None the loop ends and the hole already taken from remaining is not added
                // to the ring.
                if (result != ClipResult.Edge)
                {
                    break;
                }
                // Bridge inside edge e: crossing X after point e, then the rotated hole, a copy of
                // X and the rest; a four-point ring with a six-point rotated hole becomes 12
                // points.
                PageSize[] merged = new PageSize[polygon.Length + rotatedHole.Length + 2];
                Array.Copy(polygon, 0, merged, 0, edgeIndex + 1);
                merged[edgeIndex + 1] = Interpolate(rayStart, rayEnd, position);
                Array.Copy(rotatedHole, 0, merged, edgeIndex + 2, rotatedHole.Length);
                merged[rotatedHole.Length + edgeIndex + 2] = new PageSize(merged[edgeIndex + 1].GetWidth(), merged[edgeIndex + 1].GetHeight());
                Array.Copy(polygon, edgeIndex + 1, merged, rotatedHole.Length + edgeIndex + 3, polygon.Length - edgeIndex - 1);
                polygon = merged;
            }
        }
        return polygon;
    }
}
