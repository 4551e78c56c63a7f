// Replacement for the outside polygon-clipping library ClipperLib (its Clipper class), which the paginator
// calls to wrap text around floating objects and which is in no part: it hands the work on to the Clipper2
// package (MIT), with only the members its callers use.
using System.Collections.Generic;
using Clipper2Lib;
using IntPoint = PrivovanSoft.Document.IntPoint;

namespace ClipperLib
{
    /// <summary>
    /// Polygon clipper on integer coordinates. Polygons are collected with AddPolygon and combined
    /// by Execute; the work is done by the Clipper2 package. Both polygon sets use the even-odd
    /// fill rule.
    /// </summary>
    internal sealed class Clipper
    {
        private readonly Clipper64 _clipper = new Clipper64();

        public void Clear()
        {
            _clipper.Clear();
        }

        public bool AddPolygon(List<IntPoint> polygon, PolyType polyType)
        {
            Path64 path = new Path64(polygon.Count);
            foreach (IntPoint point in polygon)
                path.Add(new Point64(point.X, point.Y));

            if (polyType == PolyType.ptClip)
                _clipper.AddClip(path);
            else
                _clipper.AddSubject(path);
            return true;
        }

        /// <summary>
        /// The solution list is cleared and then filled with the resulting polygons.
        /// </summary>
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution)
        {
            solution.Clear();
            Paths64 result = new Paths64();
            Clipper2Lib.ClipType type = clipType == ClipType.ctUnion ? Clipper2Lib.ClipType.Union : Clipper2Lib.ClipType.Intersection;
            if (!_clipper.Execute(type, Clipper2Lib.FillRule.EvenOdd, result))
                return false;

            foreach (Path64 path in result)
            {
                List<IntPoint> polygon = new List<IntPoint>(path.Count);
                foreach (Point64 point in path)
                    polygon.Add(new IntPoint(point.X, point.Y));
                solution.Add(polygon);
            }
            return true;
        }
    }
}
