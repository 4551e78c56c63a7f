/*
 * Turns a SkiaSharp path into point arrays, one per subpath. Lines add their points, and curves
 * are expanded into points by CurveBuilder.kkl. Each Move hands out the array collected so far and
 * starts a new one.
 */
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal static partial class PathFlattener
{
    internal static IEnumerable<PathPoint[]> Flatten(SKMatrix transform, SKPath path)
    {
        var cursor = new PathVerbCursor();
        cursor.rim = transform;

        using (var iterator = path.CreateRawIterator())
        {
            // Four slots fit the most points any verb reports, which is a cubic's four.
            var points = new SKPoint[4];
            SKPathVerb verb = SKPathVerb.Move;
            PathPoint start = default(PathPoint);

            List<PathPoint> segment = new List<PathPoint>();
            while ((verb = iterator.Next(points)) != SKPathVerb.Done)
                switch (verb)
                {
                    case SKPathVerb.Move:
                    {
                        // A Move with nothing collected yet, as at the start, emits no empty
                        // array.
                        if (segment.Count > 0)
                        {
                            yield return segment.Select(cursor.rio).ToArray();
                            segment.Clear();
                        }

                        start = rhx(points[0]);
                        segment.Add(start);
                        break;
                    }
                    case SKPathVerb.Line:
                    {
                        // Raw iteration puts the segment's start in points[0], so the previous end
                        // point is added again.
                        segment.Add(rhx(points[0]));
                        segment.Add(rhx(points[1]));
                        break;
                    }
                    case SKPathVerb.Quad:
                    {
                        segment.AddRange(CurveBuilder.kkl(rhx(points[0]), rhx(points[1]), rhx(points[2])));
                        break;
                    }
                    case SKPathVerb.Conic:
                    {
                        segment.AddRange(CurveBuilder.kkl(rhx(points[0]), rhx(points[1]), rhx(points[2]), iterator.ConicWeight()));
                        break;
                    }
                    case SKPathVerb.Cubic:
                    {
                        segment.AddRange(CurveBuilder.kkl(rhx(points[0]), rhx(points[1]), rhx(points[2]), rhx(points[3])));
                        break;
                    }
                    case SKPathVerb.Close:
                        // Close appends the subpath's first point to close the ring.
                        segment.Add(start);
                        break;
                }

            // The last subpath has no later Move to flush it; an empty path yields nothing.
            if (segment.Count > 0)
                yield return segment.Select(cursor.rip).ToArray();
        }
    }
}
