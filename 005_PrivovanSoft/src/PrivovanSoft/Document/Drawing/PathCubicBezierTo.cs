namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Cubic Bézier segment from the current point through two control points to EndPoint.
    /// </summary>
    internal sealed class PathCubicBezierTo : PathElement
    {
        private readonly Point controlPoint1;
        private readonly Point controlPoint2;
        private readonly Point endPoint;

        public PathCubicBezierTo(Point controlPoint1, Point controlPoint2, Point endPoint)
        {
            this.controlPoint1 = controlPoint1;
            this.controlPoint2 = controlPoint2;
            this.endPoint = endPoint;
        }

        public Point ControlPoint1
        {
            get { return this.controlPoint1; }
        }

        public Point ControlPoint2
        {
            get { return this.controlPoint2; }
        }

        public Point EndPoint
        {
            get { return this.endPoint; }
        }

        public override PathElementType ElementType
        {
            get { return PathElementType.CubicBezierTo; }
        }
    }
}
