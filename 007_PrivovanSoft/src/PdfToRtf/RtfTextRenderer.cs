/*
 * Converts each PDF text-show event into RTF shapes and text runs. RenderText drops empty text,
 * text whose state has bfc equal to 3, and text outside ifY5elhoI. It registers the font and fill
 * colour with the document, then either extends the previous shape or places a new text box or
 * rotated plain-text shape, with positions in twips. The text is split into runs whose character
 * scale makes each glyph's drawn width follow the PDF glyph width, and character spacing becomes
 * space expansion. The four last* fields carry state from call to call, so that horizontal pieces
 * on one baseline share a shape; Reset clears them.
 */
using System;
using System.Linq;
using cyvera;
using cyvera.pdf;
using cyvera.rtf;
using System.Drawing;
using System.Drawing.Imaging;

namespace PdfToRtf
{
    internal class RtfTextRenderer : PdfRtfGraphics.RtfGraphicsRenderer
    {
        /// <summary>
        /// Shape, angle, baseline offset and baseline end of the previous piece of text, compared
        /// with each new piece to decide whether it continues the same line.
        /// </summary>
        private RtfShape lastShape;
        private int lastAngle;
        private int lastBaselineOffset;
        /// <summary>
        /// Projection of the previous baseline end onto its direction, in the same units as start
        /// and end; each merge moves it forward.
        /// </summary>
        private float lastEnd;
        public RtfTextRenderer(RtfDocument document) : base(document) {}
        /// <summary>
        /// Either appends to lastShape's paragraph or builds and positions a new shape, then adds
        /// one run per stretch of characters that share a scale and a spacing.
        /// </summary>
        public override void RenderText(TextRenderInfo renderInfo)
        {
            if (renderInfo.GetText().Length == 0)
            {
                return;
            }
            GraphicsState graphicsState = renderInfo.GetGraphicsState();
            Matrix textMatrix = renderInfo.GetTextMatrix();
            if (graphicsState.bfc == 3)
            {
                return;
            }
            // With no points in ifY5elhoI there is nothing to test visibility against, so nothing
            // is emitted.
            if (graphicsState.ifY5elhoI.PointCount == 0)
            {
                return;
            }
            char[] chars = renderInfo.GetText().ToCharArray();
            RtfShape shape;
            RtfParagraph paragraph;
            DocumentFont documentFont = graphicsState.u6UKfbwWF;
            if (documentFont == null)
            {
                return;
            }
            Font drawingFont = documentFont.GetDrawingFont(false);
            if (drawingFont == null)
            {
                return;
            }
            RtfFont rtfFont = this.Document.Fonts.AddFont(drawingFont);
            Color fillColor = graphicsState.bfd;
            // An empty fill colour falls back to black before it is added to the colour table that
            // the runs reference.
            if (fillColor.IsEmpty)
            {
                fillColor = Color.Black;
            }
            RtfColor rtfColor = this.Document.Colors.AddColor(fillColor);
            float xScale = textMatrix.GetXScale();
            float yScale = textMatrix.GetYScale();
            // Ratio of horizontal to vertical text-matrix scale, so a stretched or condensed
            // matrix widens or narrows each character's scale below.
            float aspect = xScale / yScale;
            cyvera.pdf.LineSegment descentLine = renderInfo.GetDescentLine();
            Vector descentStart = descentLine.GetStartPoint();
            cyvera.pdf.LineSegment ascentLine = renderInfo.GetAscentLine();
            Vector ascentEnd = ascentLine.GetEndPoint();
            // The text is kept if either the lower-left corner (descent start) or the upper-right
            // corner (ascent end) lies inside ifY5elhoI.
            if (!graphicsState.ifY5elhoI.IsVisible(new PointF(descentStart[0], descentStart[1])) && !graphicsState.ifY5elhoI.IsVisible(new PointF(ascentEnd[0], ascentEnd[1])))
            {
                return;
            }
            // bfb scaled by the matrix's y scale, then doubled and rounded; for example, 12 at
            // scale 1 gives 24.
            int fontSize = (int)Math.Round((double)(graphicsState.bfb * yScale * 2f));
            cyvera.pdf.LineSegment baseline = renderInfo.GetBaseline();
            Vector baselineStart = baseline.GetStartPoint();
            Vector baselineEnd = baseline.GetEndPoint();
            Vector direction = baselineEnd.Subtract(baselineStart).Normalize();
            // The baseline direction is converted from radians to degrees, made relative to the
            // page Rotation and wrapped to be non-negative; for example, direction (1,0) with
            // Rotation 90 gives -90, which becomes 270.
            int angle = (int)Math.Round(Math.Atan2((double)direction[1], (double)direction[0]) * 57.29577951308232) - this.Rotation;
            if (angle < 0)
            {
                angle += 360;
            }
            // Z of the cross product of the baseline start (shifted by -1 in z) with the unit
            // direction, truncated to int. For a planar point this is its signed perpendicular
            // distance across the baseline, so pieces on one line share it.
            int baselineOffset = (int)baselineStart.Subtract(new Vector(0f, 0f, 1f)).Cross(direction)[2];
            // Positions of the baseline ends measured along the direction, used to order pieces
            // and to size the gap between them.
            float start = direction.Dot(baselineStart);
            float end = direction.Dot(baselineEnd);
            // Merges only horizontal text (angle 0) on the same baseline that ends further along
            // than the previous piece; anything else gets a new shape.
            if (this.lastEnd < end && angle == 0 && this.lastAngle == angle && this.lastBaselineOffset == baselineOffset)
            {
                shape = this.lastShape;
                paragraph = (RtfParagraph)(shape[0]);
                float gap = start - this.lastEnd;
                this.lastEnd = end;
                RtfText lastText = (RtfText)paragraph[paragraph.ItemCount - 1];
                if (lastText != null)
                {
                    // The last character of the previous run is split into its own run with a
                    // copied format, so the widened spacing affects only the gap and not every
                    // letter of that run.
                    if (lastText.Text.Length > 1)
                    {
                        int textLength = lastText.Text.Length;
                        char lastChar = lastText.Text[textLength - 1];
                        lastText.Text.Length = textLength - 1;
                        RtfText splitText = paragraph.AddText(lastChar.ToString());
                        splitText.Format.CopyFrom(lastText.Format);
                        lastText = splitText;
                    }
                    int spaceExpansion = lastText.Format.SpaceExpansion;
                    // The gap in points becomes twips added to the existing expansion; a gap of
                    // 3.5 adds 70.
                    lastText.Format.SpaceExpansion = spaceExpansion + (int)(gap * 20f);
                }
            }
            else
            {
                // Cell descent and line spacing come in font design units and are scaled to size
                // bfb by dividing by the em height; for example, 2355 spacing, 2048 em and size 12
                // give a lineHeight of about 13.8.
                float unscaledWidth = renderInfo.GetUnscaledWidth();
                int emHeight = drawingFont.FontFamily.GetEmHeight(drawingFont.Style);
                int cellDescent = drawingFont.FontFamily.GetCellDescent(drawingFont.Style);
                int lineSpacing = drawingFont.FontFamily.GetLineSpacing(drawingFont.Style);
                float descent = (float)cellDescent * (graphicsState.bfb / (float)emHeight);
                float lineHeight = (float)lineSpacing * (graphicsState.bfb / (float)emHeight);
                Vector origin;
                // For the upright and quarter-turn cases the anchor is the top of the line at the
                // text start; for other angles it is the centre of the text, because those shapes
                // are placed around their centre.
                switch (angle)
                {
                case 0:
                case 90:
                case 270:
                    origin = new Vector(0f, lineHeight - descent, 1f).Cross(textMatrix);
                    break;
                default:
                    origin = new Vector(unscaledWidth / 2f, lineHeight / 2f - descent, 1f).Cross(textMatrix);
                    break;
                }
                float left;
                float top;
                // Maps the anchor from PDF space, where y grows upward, into page space measured
                // from the top left and offset by CropBox, for each page Rotation.
                switch (this.Rotation)
                {
                case 90:
                    left = origin[1] - (float)this.CropBox.X;
                    top = origin[0] - (float)this.CropBox.Y;
                    break;
                case 180:
                    left = (float)this.PageSize.Width - origin[0];
                    top = origin[1];
                    break;
                case 270:
                    left = (float)this.PageSize.Height - origin[1];
                    top = (float)this.PageSize.Width - origin[0];
                    break;
                default:
                    left = origin[0] - (float)this.CropBox.X;
                    top = (float)this.PageSize.Height - origin[1] - (float)this.CropBox.Y;
                    break;
                }
                // The unscaled width and line height are scaled by the text matrix to give the
                // size of the text in points.
                RectangleF rectangle = new RectangleF(left, top, unscaledWidth * xScale, lineHeight * yScale);
                switch (angle)
                {
                case 0:
                case 90:
                case 270:
                {
                    // Upright and quarter-turn text goes into a text box sized to its content; for
                    // 90 and 270 the width and height are swapped and the text flow is set so the
                    // box reads sideways.
                    shape = new RtfShape(cyvera.rtf.ShapeType.TextBox);
                    shape.Properties[RtfProperty.sp_fFitShapeToText].AsBool = true;
                    this.Document.LastSection.LastParagraph.AddItem(shape);
                    switch (angle)
                    {
                    case 90:
                        shape.Left = (int)(rectangle.X * 20f);
                        shape.Top = (int)((rectangle.Y - rectangle.Width) * 20f);
                        shape.Width = (int)(rectangle.Height * 20f);
                        shape.Height = (int)(rectangle.Width * 20f);
                        shape.Properties[RtfProperty.sp_txflTextFlow].AsInt = 2;
                        break;
                    case 270:
                        shape.Left = (int)((rectangle.X - rectangle.Height) * 20f);
                        shape.Top = (int)(rectangle.Y * 20f);
                        shape.Width = (int)(rectangle.Height * 20f);
                        shape.Height = (int)(rectangle.Width * 20f);
                        shape.Properties[RtfProperty.sp_txflTextFlow].AsInt = 3;
                        break;
                    default:
                        shape.Left = (int)(rectangle.X * 20f);
                        shape.Top = (int)(rectangle.Y * 20f);
                        shape.Width = (int)(rectangle.Width * 20f);
                        shape.Height = (int)(rectangle.Height * 20f);
                        shape.Properties[RtfProperty.sp_txflTextFlow].AsInt = 0;
                        break;
                    }
                    break;
                }
                default:
                {
                    // Any other angle becomes a filled, unlined plain-text shape stretched to its
                    // box and turned by the complementary angle (360 - angle), for example 330 for
                    // 30.
                    shape = new RtfShape(cyvera.rtf.ShapeType.TextPlainText);
                    this.Document.LastSection.LastParagraph.AddItem(shape);
                    shape.Properties[RtfProperty.sp_fGtext].AsBool = true;
                    shape.Properties[RtfProperty.sp_gtextFStretch].AsBool = true;
                    shape.Properties[RtfProperty.sp_rotation].AsFixed = (float)(360 - angle);
                    shape.Properties[RtfProperty.sp_gtextFont].AsString = rtfFont.Name;
                    // The text size stays at 10 because the stretch flag makes the text fill the
                    // shape box instead.
                    shape.Properties[RtfProperty.sp_gtextSize].AsFixed = 10f;
                    shape.Properties[RtfProperty.sp_fillColor].AsColor = fillColor;
                    shape.Properties[RtfProperty.sp_fFilled].AsBool = true;
                    shape.Properties[RtfProperty.sp_fLine].AsBool = false;
                    // Near-vertical angles (more than 45 and up to 135, or more than 225 and up to
                    // 315) swap width and height; either way the box is centred on the anchor,
                    // hence the half offsets.
                    if ((angle > 45 && angle <= 135) || (angle > 225 && angle <= 315))
                    {
                        shape.Left = (int)((rectangle.X - rectangle.Height / 2f) * 20f);
                        shape.Top = (int)((rectangle.Y - rectangle.Width / 2f) * 20f);
                        shape.Width = (int)(rectangle.Height * 20f);
                        shape.Height = (int)(rectangle.Width * 20f);
                    }
                    else
                    {
                        shape.Left = (int)((rectangle.X - rectangle.Width / 2f) * 20f);
                        shape.Top = (int)((rectangle.Y - rectangle.Height / 2f) * 20f);
                        shape.Width = (int)(rectangle.Width * 20f);
                        shape.Height = (int)(rectangle.Height * 20f);
                    }
                    break;
                }
                }
                // Records this shape as the one that later pieces on the same baseline may extend.
                this.lastShape = shape;
                this.lastAngle = angle;
                this.lastBaselineOffset = baselineOffset;
                this.lastEnd = end;
                paragraph = shape.AddParagraph();
            }
            StringFormat format = StringFormat.GenericTypographic;
            // Per-character horizontal scale, as a percentage, found by measuring each character
            // with a typographic format that has one measurable range.
            int[] charScales = new int[chars.Length];
            CharacterRange[] ranges = new CharacterRange[1];
            ranges[0] = new CharacterRange(0, 1);
            format.SetMeasurableCharacterRanges(ranges);
            for (int index = 0; index < chars.Length; index++)
            {
                char ch = chars[index];
                // Tabs are treated as spaces both for scaling and for the emitted text.
                if (ch == '\t')
                {
                    ch = ' ';
                    chars[index] = ' ';
                }
                if (ch == ' ')
                {
                    // Spaces are not measured; with bfa 1 and aspect 1.2 their scale is 120.
                    charScales[index] = (int)(100f * graphicsState.bfa * aspect);
                }
                else
                {
                    // GetWidth is in thousandths, so 500 becomes 0.5.
                    float glyphWidth = documentFont.GetWidth((int)ch) / 1000f;
                    Region[] regions = this.RBpwreNHR.MeasureCharacterRanges(ch.ToString(), drawingFont, (RectangleF)new Rectangle(0, 0, 1000, 1000), format);
                    RectangleF bounds = regions[0].GetBounds(this.RBpwreNHR);
                    float measuredWidth = bounds.Width;
                    if (measuredWidth != 0f)
                    {
                        // Scale = PDF glyph width times bfa and aspect, divided by the GDI+ width
                        // measured with drawingFont. For example, 0.5 × 12 × 1 over a measured 5
                        // gives 120.
                        charScales[index] = (int)Math.Round((double)(glyphWidth * graphicsState.bfa * aspect / measuredWidth * 100f));
                    }
                    else
                    {
                        // A zero measured width yields scale 0, and such characters are skipped in
                        // the output loop.
                        charScales[index] = 0;
                    }
                }
            }
            RtfText run = null;
            for (int index = 0; index < chars.Length; index++)
            {
                if (charScales[index] != 0)
                {
                    char ch = chars[index];
                    float wordSpacing = ch == ' ' ? graphicsState.M6ExEajxq : 0f;
                    // Character spacing WcW2MUMG8, plus M6ExEajxq for spaces only, scaled by bfa
                    // and xScale and converted to twips. With 0.5 and 1, bfa 1 and xScale 1, a
                    // space gets 30 and other characters get 10.
                    int spacing = (int)Math.Round((double)((graphicsState.WcW2MUMG8 + wordSpacing) * graphicsState.bfa * xScale * 20f));
                    // A new run starts whenever the scale or spacing changes, so each run holds
                    // one uniform format.
                    if (run == null || run.Format.CharScale != charScales[index] || run.Format.SpaceExpansion != spacing)
                    {
                        run = paragraph.AddText("");
                        run.Format.Font = rtfFont;
                        run.Format.FontSize = fontSize;
                        run.Format.ForeColor = rtfColor;
                        run.Format.Style = drawingFont.Style;
                        run.Format.CharScale = charScales[index];
                        run.Format.SpaceExpansion = spacing;
                    }
                    run.Text.Append(ch);
                }
            }
        }
        /// <summary>
        /// Clears the merge state. Merging needs lastAngle to equal angle 0, so with -1 the next
        /// text always creates a new shape.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.lastShape = null;
            this.lastAngle = -1;
            this.lastBaselineOffset = -1;
            this.lastEnd = -1f;
        }
    }
}
