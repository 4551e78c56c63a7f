namespace Geometry
{
    internal class LineSegment
    {
        private Point2D startPoint;
        private Point2D endPoint;

        public LineSegment(Point2D startPoint, Point2D endPoint)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
        }

        /// <summary>
        /// gets the start point of the line segment.
        /// </summary>
        /// <returns>start point.</returns>
        public Point2D GetStartPoint()
        {
            return startPoint;
        }

        /// <summary>
        /// gets the end point of the line segment.
        /// </summary>
        /// <returns>end point.</returns>
        public Point2D GetEndPoint()
        {
            return endPoint;
        }

        /// <summary>
        /// gets the length of the line segment.
        /// </summary>
        public float GetLength()
        {
            return (endPoint.Subtract(startPoint).GetMagnitude());
        }

        public LineSegment TransformBy(AffineMatrix mtx)
        {
            Point2D vStart = startPoint.Transform(mtx);
            Point2D vEnd = endPoint.Transform(mtx);
            return (new LineSegment(vStart, vEnd));
        }
    }
}
