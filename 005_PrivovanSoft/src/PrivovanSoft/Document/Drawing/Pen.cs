namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Outline of a shape or a drawn line: its brush, width in points, dash, cap and join styles
    /// and the line ends. A new pen has an empty brush; the Color constructor sets a solid one.
    /// </summary>
    internal sealed class Pen : IBrushSetter
    {
        private Brush fill;

        public Pen()
        {
            this.fill = new Brush(this);
            this.Width = 1;
            this.DashStyle = LineDashStyle.Solid;
            this.CapStyle = LineCapStyle.Flat;
            this.JoinStyle = LineJoinStyle.Round;
            this.HeadEnd = LineEndType.None;
            this.TailEnd = LineEndType.None;
            this.HeadEndWidth = LineEndLength.Medium;
            this.HeadEndLength = LineEndLength.Medium;
            this.TailEndWidth = LineEndLength.Medium;
            this.TailEndLength = LineEndLength.Medium;
        }

        public Pen(Color color) : this()
        {
            this.fill.SetSolid(color);
        }

        public Brush Fill
        {
            get { return this.fill; }
        }

        public double Width { get; set; }

        public LineDashStyle DashStyle { get; set; }

        public LineCapStyle CapStyle { get; set; }

        public LineJoinStyle JoinStyle { get; set; }

        public LineEndType HeadEnd { get; set; }

        public LineEndType TailEnd { get; set; }

        public LineEndLength HeadEndWidth { get; set; }

        public LineEndLength HeadEndLength { get; set; }

        public LineEndLength TailEndWidth { get; set; }

        public LineEndLength TailEndLength { get; set; }

        public Pen Clone()
        {
            Pen copy = (Pen)this.MemberwiseClone();
            // The brush is bound to the copy, so changing its fill leaves this pen alone.
            copy.fill = this.fill.Clone(copy);
            return copy;
        }

        void IBrushSetter.SetBrush(Brush brush)
        {
            this.fill = brush;
        }
    }
}
