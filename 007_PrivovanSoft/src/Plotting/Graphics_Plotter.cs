namespace Plotting
{
    internal class Graphics_Plotter
    {
        internal AffineMatrix Transform;

        /// <summary>
        /// character spacing in unscaled text space
        /// </summary>
        internal float CharacterSpacing;

        /// <summary>
        /// word spacing in unscaled text space
        /// </summary>
        internal float WordSpacing;

        /// <summary>
        /// horizontal scaling in text object
        /// </summary>
        internal float HorizontalScale;

        internal float VerticalOffset;

        /// <summary>
        /// current font
        /// </summary>
        internal GlyphMetrics FontMetrics;

        /// <summary>
        /// current text font size
        /// </summary>
        internal float FontSize;

        internal int StyleFlags;

        internal float LineSpacing;

        internal bool WrapText;

        /// <summary>
        /// clipping region.
        /// </summary>
        internal System.Drawing.Region ClipRegion;

        internal System.Drawing.Drawing2D.GraphicsPath OutlinePath;

        internal PenStyle FillStyle;

        /// <summary>
        /// color for non-stroking operations. By default, the initial color is black.
        /// </summary>
        internal System.Drawing.Color FillColor;

        internal PenStyle StrokeStyle;

        /// <summary>
        /// color for stroking operations. By default, the initial color is black.
        /// </summary>
        internal System.Drawing.Color StrokeColor;

        internal float LineHeightFactor;

        internal int LayerIndex;

        internal int SegmentCount;

        internal float RotationAngle;

        internal float[] DashArray;

        internal float DashOffset;

        /// <summary>
        /// constructor.
        /// </summary>
        public Graphics_Plotter()
        {
            Transform = new AffineMatrix();
            CharacterSpacing = 0.0f;
            WordSpacing = 0.0f;
            HorizontalScale = 1.0f;
            VerticalOffset = 0.0f;
            FontMetrics = null;
            FontSize = 0.0f;
            StyleFlags = 0;
            LineSpacing = 0.0f;
            WrapText = true;
            ClipRegion = new System.Drawing.Region();
            OutlinePath = new System.Drawing.Drawing2D.GraphicsPath();
            FillStyle = PenStyle.Default;
            StrokeStyle = PenStyle.Default;
            FillColor = System.Drawing.Color.Black;
            StrokeColor = System.Drawing.Color.Black;
            LineHeightFactor = 0.1f;
            LayerIndex = 0;
            SegmentCount = 0;
            RotationAngle = 0.0f;
            DashArray = null;
            DashOffset = 0.0f;
        }

        public Graphics_Plotter(Graphics_Plotter source)
        {
            Transform = source.Transform;
            CharacterSpacing = source.CharacterSpacing;
            WordSpacing = source.WordSpacing;
            HorizontalScale = source.HorizontalScale;
            VerticalOffset = source.VerticalOffset;
            FontMetrics = source.FontMetrics;
            FontSize = source.FontSize;
            StyleFlags = source.StyleFlags;
            LineSpacing = source.LineSpacing;
            WrapText = source.WrapText;
            ClipRegion = source.ClipRegion.Clone();
            OutlinePath = (System.Drawing.Drawing2D.GraphicsPath)source.OutlinePath.Clone();
            FillStyle = source.FillStyle;
            StrokeStyle = source.StrokeStyle;
            FillColor = source.FillColor;
            StrokeColor = source.StrokeColor;
            LineHeightFactor = source.LineHeightFactor;
            LayerIndex = source.LayerIndex;
            SegmentCount = source.SegmentCount;
            RotationAngle = source.RotationAngle;
            if (source.DashArray != null)
            {
                DashArray = (float[])source.DashArray.Clone();
            }
            else
            {
                DashArray = null;
            }
            DashOffset = source.DashOffset;
        }

        /// <summary>
        /// gets a glyph's relative width.
        /// </summary>
        /// <param name="c">a character.</param>
        /// <returns>the obtained width.</returns>
        public float GetCharAdvance(char c)
        {
            float glyphWidth = FontMetrics.GetWidth(c) / 1000f; // unit: text space
            float w = (c == ' ' ? WordSpacing : 0); // unit: text space
            float tj = CharacterSpacing; // unit: text space

            return ((glyphWidth * FontSize + tj + w) * HorizontalScale);
        }

        /// <summary>
        /// gets a string's relative width.
        /// </summary>
        /// <param name="s">a string.</param>
        /// <returns>the obtained width.</returns>
        public float MeasureString(string s)
        {
            char[] c = s.ToCharArray();
            float tS = 0.0f;

            for (int i = 0; i < c.Length; i++)
            {
                tS += GetCharAdvance(c[i]);
            }

            return tS;
        }

        /// <summary>
        /// gets the rendered width of a space character in the current font
        /// </summary>
        /// <returns>width of the space glyph in the current text formatting</returns>
        public float GetSpaceAdvance()
        {
            char c = ' '; // space character
            if (FontMetrics.GetWidth(c) == 0)
            {
                // font is missing this glyph for space
                c = '\u00a0'; // non-breaking space
            }
            return GetCharAdvance(c);
        }

        /// <summary>
        /// gets a character's relative width.
        /// </summary>
        /// <param name="c">a character.</param>
        /// <returns>the obtained width.</returns>
        public float GetRawGlyphWidth(char c)
        {
            return ((FontMetrics.GetWidth(c) * FontSize) / 1000f * HorizontalScale);
        }

        /// <summary>
        /// gets the size of the line given the current state.
        /// </summary>
        /// <returns>the obtained size.</returns>
        public float GetLineHeight()
        {
            float width = Transform.GetScaleFactor();
            return (LineHeightFactor * width);
        }

        /// <summary>
        /// converts the transform to a System.Drawing.Drawing2D.Matrix.
        /// </summary>
        /// <returns>system matrix.</returns>
        public System.Drawing.Drawing2D.Matrix ToMatrix()
        {
            System.Drawing.Drawing2D.Matrix sysMatrix = new System.Drawing.Drawing2D.Matrix(Transform.GetElement(0), Transform.GetElement(1), Transform.GetElement(3), Transform.GetElement(4), Transform.GetElement(6), Transform.GetElement(7));
            return (sysMatrix);
        }
    }
}
