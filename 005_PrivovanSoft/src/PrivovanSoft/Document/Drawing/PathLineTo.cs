namespace PrivovanSoft.Document.Drawing
{
    internal sealed class PathLineTo : PathElement
    {
        private readonly Point point;

        public PathLineTo(Point point)
        {
            this.point = point;
        }

        public Point Point
        {
            get { return this.point; }
        }

        public override PathElementType ElementType
        {
            get { return PathElementType.LineTo; }
        }
    }
}
