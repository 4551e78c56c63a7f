/*
 * Builds a vector outline as an ordered list of drawing elements, measured against a fixed
 * reference Size. Callers append move, line, arc, Bezier and close steps in sequence. Readers walk
 * them in insertion order through the indexer or by enumeration. Fill mode and stroke are flags
 * kept beside the element list, not inside the elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Excel.Drawing
{
    public sealed class CustomPath : IEnumerable<PathElement>
    {
        private List<PathElement> _elements;
        private Size _size;
        private PathFillMode _fill;
        private bool _stroke;

        internal CustomPath(Size size)
        {
            _size = size;
            _elements = new List<PathElement>();
            _fill = PathFillMode.Normal;
            _stroke = true;
        }

        /// <summary>
        /// Turns a polyline into elements: the first vertex becomes a MoveTo and each later one a
        /// LineTo, and a ClosePath is appended when closed is true. Three points with closed set
        /// give four elements.
        /// </summary>
        internal CustomPath(Size size, Point[] vertexes, bool closed) : this(size)
        {
            // Fewer than two vertexes cannot form a segment, so the input is rejected before
            // anything is added.
            if (vertexes.Length < 2)
            {
                throw new ArgumentException(StringTable.GetString(401740792));
            }

            MoveTo(vertexes[0]);
            for (int i = 1; i < vertexes.Length; i++)
            {
                AddLine(vertexes[i]);
            }

            if (closed)
            {
                ClosePath();
            }
        }

        public Size Size
        {
            get { return _size; }
        }

        public PathFillMode FillMode
        {
            get { return _fill; }

            set { _fill = value; }
        }

        public bool Stroke
        {
            get { return _stroke; }

            set { _stroke = value; }
        }

        public int Count
        {
            get { return _elements.Count; }
        }

        public PathElement this[int index]
        {
            get { return _elements[index]; }
        }

        /// <summary>
        /// Clears only the elements; Size, FillMode and Stroke keep their values.
        /// </summary>
        public void Reset()
        {
            _elements.Clear();
        }

        public void ClosePath()
        {
            _elements.Add(new ClosePathElement());
        }

        public void MoveTo(Point point)
        {
            _elements.Add(new MoveToElement(point));
        }

        public void AddLine(Point point)
        {
            _elements.Add(new LineToElement(point));
        }

        public void AddArc(double arcHeightRadius, double arcStartAngle, double arcSwingAngle, double arcWidthRadius)
        {
            _elements.Add(new ArcElement(arcHeightRadius, arcStartAngle, arcSwingAngle, arcWidthRadius));
        }

        public void AddQuadBezier(Point controlPoint, Point endPoint)
        {
            _elements.Add(new QuadBezierElement(controlPoint, endPoint));
        }

        public void AddCubicBezier(Point controlPoint1, Point controlPoint2, Point endPoint)
        {
            _elements.Add(new CubicBezierElement(controlPoint1, controlPoint2, endPoint));
        }

        /// <summary>
        /// Each element is copied through CloneElement into the new path's list. Only the size and
        /// the elements carry over, so FillMode and Stroke of the copy are the constructor
        /// defaults.
        /// </summary>
        internal CustomPath Clone()
        {
            CustomPath path = new CustomPath(Size);

            foreach (PathElement element in this)
            {
                path._elements.Add(element.CloneElement());
            }

            return path;
        }

        public IEnumerator<PathElement> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _elements.GetEnumerator();
        }
    }
}
