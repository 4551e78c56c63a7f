/*
 * Describes how an outline is stroked: a fill brush, dash, cap and join styles, width, and the
 * kind, width and length of head and tail line ends. The pen owns its brush and implements
 * IBrushTarget, so the brush can be swapped through Apply. Clone builds a second pen whose brush
 * is rebuilt for the new owner.
 */
using SkiaSharp;

namespace PrivovanSoft.Excel.Drawing
{
    public sealed class Pen : IBrushTarget
    {
        private Brush _fill;
        private LineDashStyle _dashStyle;
        private LineCapStyle _capStyle;
        private LineJoinStyle _joinStyle;
        private double _width;
        private LineEndType _headEnd;
        private LineEndLength _headEndWidth;
        private LineEndLength _headEndLength;
        private LineEndType _tailEnd;
        private LineEndLength _tailEndWidth;
        private LineEndLength _tailEndLength;

        /// <summary>
        /// The brush is bound to this pen before SetSolid applies the colour. The other defaults
        /// are a solid line, flat caps, miter joins, width 0.5, and no line ends with medium sizes.
        /// </summary>
        internal Pen(SKColor color)
        {
            _fill = new Brush(this);
            Fill.SetSolid(color);

            DashStyle = LineDashStyle.Solid;

            CapStyle = LineCapStyle.Flat;

            JoinStyle = LineJoinStyle.Miter;

            Width = 0.5;

            HeadEnd = LineEndType.None;
            HeadEndWidth = LineEndLength.Medium;
            HeadEndLength = LineEndLength.Medium;

            TailEnd = LineEndType.None;
            TailEndWidth = LineEndLength.Medium;
            TailEndLength = LineEndLength.Medium;
        }

        /// <summary>
        /// Without an explicit colour the pen is black.
        /// </summary>
        internal Pen() : this(SKColors.Black)
        {

        }

        public Brush Fill
        {
            get { return _fill; }
        }

        /// <summary>
        /// Replaces the fill outright; the given brush is kept as it is, not copied.
        /// </summary>
        void IBrushTarget.Apply(Brush fill)
        {
            _fill = fill;
        }

        public LineDashStyle DashStyle
        {
            get { return _dashStyle; }
            set { _dashStyle = value; }
        }

        public LineCapStyle CapStyle
        {
            get { return _capStyle; }
            set { _capStyle = value; }
        }

        public LineJoinStyle JoinStyle
        {
            get { return _joinStyle; }
            set { _joinStyle = value; }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public LineEndType HeadEnd
        {
            get { return _headEnd; }
            set { _headEnd = value; }
        }

        public LineEndLength HeadEndWidth
        {
            get { return _headEndWidth; }
            set { _headEndWidth = value; }
        }

        public LineEndLength HeadEndLength
        {
            get { return _headEndLength; }
            set { _headEndLength = value; }
        }

        public LineEndType TailEnd
        {
            get { return _tailEnd; }
            set { _tailEnd = value; }
        }

        public LineEndLength TailEndWidth
        {
            get { return _tailEndWidth; }
            set { _tailEndWidth = value; }
        }

        public LineEndLength TailEndLength
        {
            get { return _tailEndLength; }
            set { _tailEndLength = value; }
        }

        /// <summary>
        /// new Pen() first sets a black solid fill. That fill is then replaced by the brush that
        /// Fill.CreateForOwner builds for the new pen, and the remaining settings are copied one by
        /// one.
        /// </summary>
        internal Pen Clone()
        {
            Pen pen = new Pen();

            pen._fill = Fill.CreateForOwner(pen);

            pen.DashStyle = DashStyle;
            pen.CapStyle = CapStyle;
            pen.JoinStyle = JoinStyle;
            pen.Width = Width;

            pen.HeadEnd = HeadEnd;
            pen.HeadEndWidth = HeadEndWidth;
            pen.HeadEndLength = HeadEndLength;

            pen.TailEnd = TailEnd;
            pen.TailEndWidth = TailEndWidth;
            pen.TailEndLength = TailEndLength;

            return pen;
        }
    }
}
