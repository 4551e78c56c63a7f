namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// A shape anchored outside the line of text: its position, how text wraps around it, the
    /// distance kept from the text, its stacking order and the extra room its effects take.
    /// </summary>
    internal sealed class FloatingLayout : Layout
    {
        public FloatingLayout(HorizontalPosition horizontalPosition, VerticalPosition verticalPosition, Size size)
            : base(size)
        {
            this.HorizontalPosition = horizontalPosition;
            this.VerticalPosition = verticalPosition;
            this.WrappingStyle = WrappingStyle.InFrontOfText;
            this.WrapSide = WrapSide.Both;
            this.DistanceFromText = Padding.None;
            this.Effects = Padding.None;
            this.WrapPolygon = new Point[0];
        }

        public HorizontalPosition HorizontalPosition { get; set; }

        public VerticalPosition VerticalPosition { get; set; }

        public WrappingStyle WrappingStyle { get; set; }

        public WrapSide WrapSide { get; set; }

        public Padding DistanceFromText { get; set; }

        /// <summary>
        /// Room taken around the shape by effects such as shadows, in points.
        /// </summary>
        public Padding Effects { get; set; }

        /// <summary>
        /// Outline text wraps to with Tight and Through wrapping; empty when none is given.
        /// </summary>
        public Point[] WrapPolygon { get; set; }

        public int ZOrder { get; set; }

        public bool AllowOverlap { get; set; }

        public bool LayoutInCell { get; set; }

        public bool AspectRatioLocked { get; set; }

        public override Layout Clone()
        {
            FloatingLayout copy = (FloatingLayout)base.Clone();
            copy.WrapPolygon = (Point[])this.WrapPolygon.Clone();
            return copy;
        }
    }
}
