namespace PrivovanSoft.Document.Drawing
{
    internal sealed class PathMoveTo : PathElement
    {
        private readonly Point point;

        public PathMoveTo(Point point)
        {
            this.point = point;
        }

        public Point Point
        {
            get { return this.point; }
        }

        public override PathElementType ElementType
        {
            get { return PathElementType.MoveTo; }
        }
    }
}
