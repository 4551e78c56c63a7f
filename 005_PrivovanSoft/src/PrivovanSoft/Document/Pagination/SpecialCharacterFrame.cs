/*
 * Lays out and draws non-printing special characters such as tabs, breaks and note separators
 * inside a line. Format places the frame after the nearest preceding non-line-break sibling,
 * accounting for character borders. It reports whether the frame fits the parent's width, and
 * breaks always fit. Render draws only for tabs and note separators: a background or highlight
 * fill, then either a tab leader (dots, dashes or underline) or a separator line. For a tab, Tab
 * must be assigned before Render, because the leader is read from it.
 */
using System.Linq;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed class SpecialCharacterFrame : InlineFrame
    {
        private SpecialCharacter _element;
        private TabStop _tab;

        public SpecialCharacterFrame(FramesContainer parent, SpecialCharacter element, FormatState state)
            : base(parent, element.CharacterFormat, state.InlineFlags, state)
        {
            _element = element;

            if (state.Options.ShowRevision)
                ApplyTextRevisionAppearance();

            // Metrics come from character code 0 because these characters have no glyph of their
            // own. They supply ascender, line spacing and font measures.
            _metrics = CharacterFormat.GetMetrics(0);
        }

        public override Element ParentElement
        {
            get { return _element; }
        }

        public SpecialCharacterType CharacterType
        {
            get { return _element.CharacterType; }
        }

        public override bool IsTab
        {
            get { return _element.CharacterType == SpecialCharacterType.Tab || _element.CharacterType == SpecialCharacterType.AbsoluteTab; }
        }

        public override bool IsTermination
        {
            get { return _element.CharacterType == SpecialCharacterType.LineBreak || _element.CharacterType == SpecialCharacterType.ColumnBreak || _element.CharacterType == SpecialCharacterType.PageBreak; }
        }

        public TabStop Tab
        {
            get { return _tab; }
            set { _tab = value; }
        }

        public override FormatResult Format(FormatState state)
        {
            // Takes the first sibling that SiblingsBefore yields which is not a line-break frame,
            // so line breaks do not shift the start position.
            FrameBase previousFrame = SiblingsBefore(false).FirstOrDefault(f => f is not SpecialCharacterFrame || ((SpecialCharacterFrame)f).CharacterType != SpecialCharacterType.LineBreak);

            double offsetX = 0; double width = 0;
            // Tabs get width 0 here. Their extent comes from Bounds being set by other code.
            if (IsTab)
            {
                if (previousFrame != null)
                {
                    offsetX = previousFrame.Bounds.Right;

                    // When a tab's border differs from its neighbour's, both border widths are
                    // added to leave room for each border.
                    if (CharacterFormat.Border != ((previousFrame as InlineFrame).CharacterFormat.Border))
                    {
                        offsetX += (previousFrame as InlineFrame).CharacterFormat.Border.Value.RenderedWidth + CharacterFormat.Border.Value.RenderedWidth;
                    }
                }

                else
                {
                    offsetX = CharacterFormat.Border.Value.RenderedWidth;
                }
            }
            else
            {
                if (previousFrame != null)
                {
                    offsetX = previousFrame.Bounds.Right + (previousFrame as InlineFrame).CharacterFormat.Border.Value.RenderedWidth;
                }

                if (CharacterType == SpecialCharacterType.NoteSeparator || CharacterType == SpecialCharacterType.NoteContinuationSeparator)
                {
                    // Note separators get a fixed width of 140.
                    width = 140;
                }
            }

            // The top is minus the ascender, which puts the baseline at y = 0.
            Bounds = new Drawing.Rectangle(offsetX, -Metrics.Ascender, width, Metrics.Linespacing);

            // Breaks, and any character while horizontal overflow is allowed, always continue. A
            // page break also clears KeepWithNext on the enclosing paragraph.
            if (IsTermination || state.AllowHorizontalOverflow)
            {
                if (_element.CharacterType == SpecialCharacterType.PageBreak)
                    ((ParagraphFrame)((InlineFrame)this).Ancestors(false).FirstOrDefault(x => x is ParagraphFrame)).ParagraphFormat.KeepWithNext = false;

                return FormatResult.DoneAndContinue;
            }
            else
                return Bounds.Right + CharacterFormat.Border.Value.RenderedWidth + 0.05 <= Parent.Bounds.Width ? FormatResult.DoneAndContinue : FormatResult.OutOfBounds;
        }

        public override void Render(IRenderer renderer, RenderState state, Drawing.Matrix transform)
        {
            if (IsTab || CharacterType == SpecialCharacterType.NoteSeparator || CharacterType == SpecialCharacterType.NoteContinuationSeparator)
            {
                // Background color is used if set. Otherwise the highlight color is used, and if
                // neither is set, no fill is drawn.
                Color color = CharacterFormat.BackgroundColor.Value;
                if (color.IsEmpty || color.IsAuto)
                    color = CharacterFormat.HighlightColor.Value;
                if (!color.IsEmpty && !color.IsAuto)
                    renderer.DrawPolygon(new Drawing.Point[] { new Drawing.Point(Bounds.Left, 0), new Drawing.Point(Bounds.Right, 0), new Drawing.Point(Bounds.Right, Parent.Bounds.Height), new Drawing.Point(Bounds.Left, Parent.Bounds.Height) }, null, new Drawing.Brush().SetSolid(color), transform);

                CharMetrics metrics = Metrics;
                // The baseline is moved by the character's vertical position and the metrics'
                // VOffset. Leaders and separators are measured from there.
                double linePosition = ((TextRegion)Parent).Baseline - CharacterFormat.Position.Value - metrics.VOffset;
                Color c = CharacterFormat.FontColor.Value;
                if (IsTab)
                {
                    // An auto or empty font color draws in black. The line thickness is the font's
                    // underline thickness scaled vertically.
                    Drawing.Pen pen1 = new Drawing.Pen(c.IsAuto || (c.IsEmpty) ? Color.Black : c);
                    pen1.Width = metrics.Font.UnderlineThickness * metrics.VScale;

                    // A tab with no leader draws only its background.
                    if (_tab.Leader != TabCharacterLeader.None)
                    {
                        switch (_tab.Leader)
                        {
                            case TabCharacterLeader.Dot:
                                pen1.DashStyle = Drawing.LineDashStyle.Dot;
                                break;
                            case TabCharacterLeader.Hyphen:
                                linePosition -= metrics.Font.StrikeoutPosition * metrics.VScale;
                                pen1.DashStyle = Drawing.LineDashStyle.Dash;
                                break;
                            case TabCharacterLeader.Underscore:
                                linePosition -= metrics.Font.UnderlinePosition * metrics.VScale;
                                pen1.DashStyle = Drawing.LineDashStyle.Solid;
                                break;
                        }

                        var points1 = new Drawing.Point[] { new Drawing.Point(Bounds.Left, linePosition), new Drawing.Point(Bounds.Right, linePosition) };

                        if (pen1.DashStyle == Drawing.LineDashStyle.Dot)
                        {
                            // Dot leaders draw repeated period characters (code 46) spaced 1.5 dot
                            // widths apart. Example: width 90 with a dot width of 10 gives 6 dots
                            // at 0, 15, 30, 45, 60 and 75.
                            double charWidth = CharacterFormat.GetMetrics(46).Font.FontBBox.Width;
                            int cells = (int)System.Math.Round(Bounds.Width / charWidth / 1.5, 1);
                            for (int i = 0; i < cells; i++)
                                renderer.DrawChar(46, CharacterFormat, metrics, new Drawing.Rectangle(Bounds.Left + i * charWidth * 1.5, linePosition, Bounds.Width, CharacterFormat.Size.Value), transform);
                        }
                        else
                        {
                            renderer.DrawPolygon(points1, pen1, null, transform);
                        }
                    }
                }
                else
                {
                    // Note separators draw a solid line at strikeout height across their full
                    // width.
                    linePosition -= metrics.Font.StrikeoutPosition * metrics.VScale;
                    var points = new Drawing.Point[] { new Drawing.Point(Bounds.Left, linePosition), new Drawing.Point(Bounds.Right, linePosition) };
                    Drawing.Pen pen = new Drawing.Pen(c.IsAuto || (c.IsEmpty) ? Color.Black : c);
                    pen.Width = metrics.Font.UnderlineThickness * metrics.VScale;

                    renderer.DrawPolygon(points, pen, null, transform);
                }
            }
        }

    }
}
