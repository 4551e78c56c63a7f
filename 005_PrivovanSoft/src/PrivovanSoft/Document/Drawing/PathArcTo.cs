namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Elliptical arc continuing from the current point, as in DrawingML arcTo: radii in path
    /// units, angles in degrees, clockwise with y pointing down.
    /// </summary>
    internal sealed class PathArcTo : PathElement
    {
        private readonly double arcWidthRadius;
        private readonly double arcHeightRadius;
        private readonly double arcStartAngle;
        private readonly double arcSwingAngle;

        public PathArcTo(double arcWidthRadius, double arcHeightRadius, double arcStartAngle, double arcSwingAngle)
        {
            this.arcWidthRadius = arcWidthRadius;
            this.arcHeightRadius = arcHeightRadius;
            this.arcStartAngle = arcStartAngle;
            this.arcSwingAngle = arcSwingAngle;
        }

        public double ArcWidthRadius
        {
            get { return this.arcWidthRadius; }
        }

        public double ArcHeightRadius
        {
            get { return this.arcHeightRadius; }
        }

        public double ArcStartAngle
        {
            get { return this.arcStartAngle; }
        }

        public double ArcSwingAngle
        {
            get { return this.arcSwingAngle; }
        }

        public override PathElementType ElementType
        {
            get { return PathElementType.ArcTo; }
        }
    }
}
