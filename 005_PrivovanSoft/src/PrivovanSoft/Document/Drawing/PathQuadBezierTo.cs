namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Quadratic Bézier segment from the current point through ControlPoint to EndPoint.
    /// </summary>
    internal sealed class PathQuadBezierTo : PathElement
    {
        private readonly Point controlPoint;
        private readonly Point endPoint;

        public PathQuadBezierTo(Point controlPoint, Point endPoint)
        {
            this.controlPoint = controlPoint;
            this.endPoint = endPoint;
        }

        public Point ControlPoint
        {
            get { return this.controlPoint; }
        }

        public Point EndPoint
        {
            get { return this.endPoint; }
        }

        public override PathElementType ElementType
        {
            get { return PathElementType.QuadBezierTo; }
        }
    }
}
