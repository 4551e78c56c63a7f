/*
 * Lays out one paragraph, or one fragment of a paragraph split across columns or pages, as a stack
 * of TextLine children inside a parent container. Format first works out the borders, joining them
 * with neighbouring paragraphs that share borders and indentation. It then sets the vertical
 * margins from space before and after, and formats lines one at a time from the paragraph's
 * inlines until a line is finished or out of bounds. Keep-together and widow rules then decide
 * whether the fragment is accepted. CalcBounds sets the height from the last line, and Render
 * draws the background, the borders and the lines from the borders and margins Format left in the
 * fields.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Border slots follow how Render draws them: 0 is the left vertical line, 1 the top line, 2
    /// the right line and 3 the bottom line. Slot 4 replaces slot 3 when the next paragraph shares
    /// borders and indentation, and is cleared otherwise.
    /// </summary>
    internal class ParagraphFrame : FramesContainer
    {
        /// <summary>
        /// Paragraph that contains the frame.
        /// </summary>
        private Paragraph _paragraph;

        /// <summary>
        /// Effective paragraph format of the paragraph.
        /// </summary>
        private ParagraphFormatData _paragraphFormat;

        /// <summary>
        /// Vertical margins.
        /// </summary>
        private Padding _margins;

        /// <summary>
        /// Effective paragraph borders.
        /// </summary>
        private SingleBorder[] _borders;

        /// <summary>
        /// Whether the fragment consists of several top-aligned paragraphs
        /// with the same borders and the same indentation.
        /// </summary>
        private bool _jointTopBorder;

        /// <summary>
        /// Whether the fragment consists of several bottom-aligned paragraphs
        /// with the same borders and the same indentation.
        /// </summary>
        private bool _jointBottomBorder;

        /// <summary>
        /// Gets the parent element represented by the current frame.
        /// </summary>
        public override Element ParentElement
        {
            get { return _paragraph; }
        }

        /// <summary>
        /// Gets effective paragraph format of the paragraph.
        /// </summary>
        public ParagraphFormatData ParagraphFormat
        {
            get { return _paragraphFormat; }
        }

        /// <summary>
        /// Gets value indicating whether the fragment has a follow fragment.
        /// </summary>
        public override bool HasFollowFragment
        {
            get
            {
                // A fragment continues elsewhere exactly when its last line does; a fragment with
                // no lines never does.
                return (LastChild != null && LastChild.HasFollowFragment);
            }
        }

        /// <summary>
        /// Gets or sets vertical margins of the paragraph frame.
        /// </summary>
        public override Padding Margins
        {
            get { return _margins; }
            set { _margins = value; }
        }

        /// <summary>
        /// Gets effective paragraph borders.
        /// </summary>
        public SingleBorder[] Borders
        {
            get { return _borders; }
        }

        /// <summary>
        /// Fixes all anchor items within the paragraph.
        /// </summary>
        /// <param name="state">Formatting state.</param>
        public void FixAnchorItems(FormatState state)
        {
            // Walks the descendants of this frame and keeps only inline frames; wrapping floating
            // shapes and note references are the two kinds acted on below.
            var inlines =
                from frame in Descendants(false)
                where frame is InlineFrame
                select (InlineFrame)frame;

            foreach (InlineFrame inline in inlines)
            {
                if (inline is FloatingFrame && ((FloatingFrame)inline).HasWrapping && state.TextWrapping != null)
                {
                    TextWrapItem wraping;

                    // Shapes with no text-wrap entry in the state are left alone; a found entry is
                    // marked Fixed.
                    if (state.TextWrapping.TryGetValue(inline.ParentElement as Drawing.ShapeBase, out wraping))
                    {
                        wraping.State = AnchorState.Fixed;
                    }
                }
                else if (inline.IsNote)
                {
                    // The note is taken as the parent of the inline's parent element; the cast
                    // throws if that element is not a Note.
                    Note note = (Note)inline.ParentElement.Parent;

                    if (note.NoteType == NoteType.Footnote)
                    {
                        // Only footnotes already collected in state.Footnotes can be fixed here;
                        // endnotes are not touched.
                        var found =
                            from f in state.Footnotes
                            where f.NoteEntry.Note == note
                            select f;

                        FootnoteItem footnoteItem = found.FirstOrDefault();

                        if (footnoteItem != null)
                        {
                            //If the paragraph is alone on the page and there is not enough space on it
                            // to place the text of the paragraph and the related footnotes, then we allow
                            // splitting the footnote anchor.

                            if (state.SingleParagraphMode)
                            {
                                // In single-paragraph mode the anchor is held on this page. If the
                                // paragraph's bottom, measured relative to the enclosing Page,
                                // reaches the top of the page's footnote area, the item's state is
                                // left as it is.
                                footnoteItem.HoldAnchorOnPage = true;
                                Rectangle bounds = GetRelativeBounds(f => f is Page);

                                if (bounds.Bottom >= state.Page.Footnotes.Bounds.Top)
                                    continue;
                            }

                            // Only items still in the None state become Fixed; an item in any
                            // other state keeps it.
                            if (footnoteItem.State == AnchorState.None)
                            {
                                footnoteItem.State = AnchorState.Fixed;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculates frame bounds.
        /// </summary>
        /// <param name="state">Formatting state.</param>
        public void CalcBounds(FormatState state)
        {
            // A continuing fragment gets neither a bottom border nor space after; both appear only
            // on the final fragment.
            if (HasFollowFragment)
            {
                // The fragment has a follow fragment,
                // remove the bottom border.
                _borders[3] = SingleBorder.None;
                _margins = new Padding(_margins.Left, _margins.Top, _margins.Right, 0);
            }

            // Height is the last line's bottom plus the bottom margin, so at least one line must
            // exist; Format calls this only after its loop has added one. Example: last line
            // bottom 140 and space after 10 give height 150.
            Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width,
                LastChild.Bounds.Bottom + Margins.Bottom);

            // With horizontal overflow allowed the width grows to the rightmost line edge and
            // never shrinks. Example: width 400 and a line ending at 430 give 430. Every child is
            // cast to TextLine here.
            if (state.AllowHorizontalOverflow)
            {
                double width = Bounds.Width;

                foreach (TextLine line in ChildFrames)
                {
                    width = Math.Max(width, line.Bounds.Right);
                }

                Bounds = new Rectangle(Bounds.Left, Bounds.Top, width, Bounds.Height);
            }
        }

        /// <summary>
        /// Searches a custom tab stop position.
        /// </summary>
        /// <param name="after">Position after which the search is performed.</param>
        public TabStop? FindTab(double after)
        {
            // Returns the first inherited tab stop, in enumeration order, that lies strictly right
            // of after. A tab exactly at after is not returned, and null means no custom tab
            // applies.
            foreach (TabStop tabStop in _paragraph.ParagraphFormat.GetInheritedTabStops(true))
            {
                if (tabStop.Alignment == TabStopAlignment.Bar)
                    continue;

                if (tabStop.Position > after && tabStop.Alignment != TabStopAlignment.Clear)
                    return tabStop;
            }

            return null;
        }

        private bool HasSameIdentation(Paragraph other)
        {
            var otherParagraphFormat = other.ParagraphFormat.GetInheritedData(true);

            // The effective left edge is the smaller of the left indentation and left plus special
            // indentation, so a hanging indent moves it outward. Example: left 36 with special -18
            // gives 18, and special 18 leaves 36.
            double lft1 = Math.Min(_paragraphFormat.LeftIndentation.Value, _paragraphFormat.LeftIndentation.Value + _paragraphFormat.SpecialIndentation.Value);
            double rgt1 = _paragraphFormat.RightIndentation.Value;

            double lft2 = Math.Min(otherParagraphFormat.LeftIndentation.Value, otherParagraphFormat.LeftIndentation.Value + otherParagraphFormat.SpecialIndentation.Value);
            double rgt2 = otherParagraphFormat.RightIndentation.Value;

            // Edges are compared exactly, with no tolerance.
            return (lft1 == lft2 && rgt1 == rgt2);
        }

        private bool HasSameBorders(Paragraph other)
        {
            // Borders are compared slot by slot over this paragraph's array length. The inherited
            // borders are used, not this frame's already modified copy.
            SingleBorder[] border1 = _paragraph.ParagraphFormat.GetInheritedBorders(true);
            SingleBorder[] border2 = other.ParagraphFormat.GetInheritedBorders(true);

            for (int i = 0; i < border1.Length; i++)
            {
                if (border1[i] != border2[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// With a following paragraph, returns 0 when both share a style and
        /// NoSpaceBetweenParagraphsOfSameStyle is set. With after-autospacing it returns 14 when
        /// HTML paragraph autospacing is on and 5 otherwise, but 0 when no renderable block follows
        /// or when this and the next paragraph are both list items. Otherwise it returns
        /// SpaceAfter. With no following paragraph, autospacing gives 0 and plain spacing gives
        /// SpaceAfter.
        /// </summary>
        private double GetSpaceAfter()
        {
            Paragraph nextParagraph = _paragraph.GetNextParagraph(false);

            if (nextParagraph != null)
            {
                if (ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle.Value &&
                    nextParagraph.ParagraphFormat.Style == _paragraph.ParagraphFormat.Style)
                {
                    // Ignore autospacing.
                    return 0;
                }

                if (ParagraphFormat.AfterAutospacing.Value)
                {
                    double autoSpacing = _paragraph.Document.Settings.UseHtmlParagraphAutoSpacing ? 14 : 5;

                    Block nextBlock = _paragraph.NextRenderableBlock(false);

                    if (nextBlock != null)
                    {
                        // A table or any other block that is not the next paragraph still gets the
                        // autospace; only two list paragraphs in a row drop it.
                        if (nextBlock != nextParagraph || !_paragraph.ListFormat.IsList || !nextParagraph.ListFormat.IsList)
                            return autoSpacing;
                        else
                            return 0;
                    }
                    else
                        return 0;
                }
                else
                    return this.ParagraphFormat.SpaceAfter.Value;
            }
            else
                if (ParagraphFormat.AfterAutospacing.Value)
                    return 0;
                else
                    return this.ParagraphFormat.SpaceAfter.Value;
        }

        /// <summary>
        /// Returns the space above the paragraph after collapsing it with the previous paragraph's
        /// space after, which that paragraph's frame already keeps as its bottom margin.
        /// </summary>
        private double GetSpaceBefore()
        {
            Paragraph previousParagraph = _paragraph.GetPreviousParagraph(false);

            if (previousParagraph != null)
            {
                if (ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle.Value &&
                    previousParagraph.ParagraphFormat.Style == _paragraph.ParagraphFormat.Style)
                {
                    return 0;
                }

                Block nextBlock = _paragraph.PreviousRenderableBlock(false);
                double autoSpacing = _paragraph.Document.Settings.UseHtmlParagraphAutoSpacing ? 14 : 5;

                // With no earlier renderable block, or a table before it, nothing is subtracted.
                // Plain SpaceBefore is used, or with autospacing the autospace only when a table
                // precedes.
                if (nextBlock == null || nextBlock is Tables.Table)
                {
                    if (this.ParagraphFormat.BeforeAutospacing.Value == false)
                        return this.ParagraphFormat.SpaceBefore.Value;
                    else
                        if (nextBlock != null)
                            return autoSpacing;
                        else
                            return 0;
                }

                // Both sides resolve the same way: the explicit space when autospacing is off,
                // otherwise the autospace, or 0 between two list paragraphs.
                double autoSpacing_before =
                    (ParagraphFormat.BeforeAutospacing.Value == false) ?
                    ParagraphFormat.SpaceBefore.Value :
                    (_paragraph.ListFormat.IsList && previousParagraph.ListFormat.IsList ? 0 : autoSpacing);

                ParagraphFormatData previousFormat = previousParagraph.ParagraphFormat.GetInheritedData(true);

                double autoSpacing_after =
                    (previousFormat.AfterAutospacing.Value == false) ?
                    previousFormat.SpaceAfter.Value :
                    (previousParagraph.ListFormat.IsList && _paragraph.ListFormat.IsList ? 0 : autoSpacing);

                // Only the part beyond the previous space after is added, and never a negative
                // amount. Example: before 12 and previous after 8 give 4; before 6 and after 10
                // give 0.
                return Math.Max(0.0, autoSpacing_before - autoSpacing_after);
            }
            else
                if (this.ParagraphFormat.BeforeAutospacing.Value == false)
                    return this.ParagraphFormat.SpaceBefore.Value;
                else
                    return 0;
        }

        /// <summary>
        /// Returns OutOfBounds when nothing of the paragraph can be placed here, DoneAndNewPage for
        /// a page break before, and NeedRestart when anchored items ask for it. Otherwise it
        /// returns Done or DoneAndContinue after layout, or passes on the last line's other result.
        /// </summary>
        public override FormatResult Format(FormatState state)
        {
            // Format all lines.
            FormatResult result;
            FormatState lineFormatState;
            Rectangle bounds;
            bool lineSplitted;
            int linesCount;

            //An empty last paragraph of a section that is followed by another section is ignored.
            if (state.AllowPageAndColumnBreak && state.TableCell == null && state.Section.NextSibling != null && _paragraph.NextSibling == null && !_paragraph.HasRenderableInlines(false))
            {
                // The skipped paragraph still gets zero-height bounds at the previous sibling's
                // bottom, spanning the parent width, because later siblings read that bottom as
                // their top.
                Bounds = new Rectangle(0, PreviousSibling == null ? 0.0 : PreviousSibling.Bounds.Bottom, Parent.Bounds.Width, 0);
                return FormatResult.Done;
            }

            // Outside single-paragraph mode, the master fragment of a page-break-before paragraph
            // is cut off with TruncateBeforeSelf and formatting goes on on a new page.
            if (!state.AllowSingleParagraphMode && state.AllowPageAndColumnBreak && ParagraphFormat.PageBreakBefore.Value && IsMasterFragment)
            {
                TruncateBeforeSelf();

                return FormatResult.DoneAndNewPage;
            }

            // Calculate effective borders.
            if (IsMasterFragment)
            {
                // Only the first fragment can join its top with the previous paragraph. Clearing
                // slot 1 and setting the joint flag make Render start the drawn box at the frame's
                // own top.
                if (_paragraph.PreviousSibling is Paragraph)
                {
                    var prev = (Paragraph)_paragraph.PreviousSibling;

                    if (HasSameBorders(prev) && HasSameIdentation(prev))
                    {
                        _borders[1] = SingleBorder.None;
                        _jointTopBorder = true;
                    }
                }
            }
            else
            {
                // A continuation fragment never draws a top border.
                _borders[1] = SingleBorder.None;
            }

            // When the next paragraph shares borders and indentation, slot 4 takes the place of
            // the bottom border; otherwise slot 4 is cleared.
            if (_paragraph.NextSibling is Paragraph)
            {
                var next = (Paragraph)_paragraph.NextSibling;

                if (HasSameBorders(next) && HasSameIdentation(next))
                {
                    _borders[3] = _borders[4];
                    _jointBottomBorder = true;
                }
                else
                {
                    _borders[4] = SingleBorder.None;
                }
            }
            else
            {
                _borders[4] = SingleBorder.None;
            }

            // Calculate effective margins.
            double spaceBefore = 0;

            // Space before counts only on the master fragment, and only when a sibling precedes it
            // here, Previous is null, a page break precedes it, or it sits in a table cell. The
            // width and spacing of the top border are added to it.
            if (IsMasterFragment && (PreviousSibling != null ||
                (Previous == null || ((state.AllowPageAndColumnBreak && ParagraphFormat.PageBreakBefore.Value) || state.TableCell != null))))
            {
                spaceBefore = GetSpaceBefore() +
                    _borders[1].RenderedWidth + _borders[1].Spacing;
            }

            // The bottom margin is space after plus the bottom border's width and spacing;
            // CalcBounds sets it to zero again if the fragment continues.
            double spaceAfter = GetSpaceAfter() +
                    _borders[3].RenderedWidth + _borders[3].Spacing;

            _margins = new Padding(0, spaceBefore, 0, spaceAfter);

            // Calculate bounds (width isn't final yet).
            double vertPos = PreviousSibling == null ? 0 : PreviousSibling.Bounds.Bottom;

            // The left edge uses the same hanging-indent rule as HasSameIdentation; the right edge
            // is the parent width less the right indentation.
            double leftPos = Math.Min(_paragraphFormat.LeftIndentation.Value, _paragraphFormat.LeftIndentation.Value + _paragraphFormat.SpecialIndentation.Value);
            double nominalRightPos = Parent.Bounds.Width - ParagraphFormat.RightIndentation.Value;

            // In auto-fitting mode the width starts at zero. Otherwise a negative width from large
            // indents is clamped to zero. Example: parent 500, left 20 and right 30 give 450.
            if (state.AutoFittingMode)
            {
                Bounds = new Rectangle(leftPos, vertPos, 0, 0);
            }
            else
            {
                Bounds = new Rectangle(leftPos, vertPos, Math.Max(0, nominalRightPos - leftPos), 0);
            }

            // Format lines.
            lineFormatState = state.Clone();
            // The bounds before any line is laid out are saved so that single-paragraph mode can
            // put them back after a first line that overflows.
            bounds = Bounds;
            lineSplitted = false;
            linesCount = 0;

            // Ignore the last empty paragraph of table cell.
            if (!HasChildren && Parent is CellText && ParentElement.ParentCollection.Count > 1 &&
                ReferenceEquals(ParentElement.ParentCollection[ParentElement.ParentCollection.Count - 1], ParentElement) &&
                ((Paragraph)ParentElement).Inlines.Count == 0)
            {
                // An empty final paragraph of a multi-paragraph table cell gets no lines and takes
                // no height.
                return FormatResult.DoneAndContinue;
            }

            do
            {
                // Each pass appends a line and formats it from the paragraph's inlines with the
                // one cloned state, so the original state stays free for anchors and the checks
                // that follow.
                TextLine line = new TextLine(this);
                AddChild(line);

                lineFormatState.CurrentCollection = _paragraph.Inlines;
                result = line.Format(lineFormatState);

                // If the very first line does not fit, the paragraph is refused here. In
                // single-paragraph mode the line is forced instead, and the saved bounds are put
                // back.
                if (result == FormatResult.OutOfBounds && linesCount == 0)
                {
                    if (state.SingleParagraphMode)
                        Bounds = bounds;
                    else
                        return FormatResult.OutOfBounds;
                }

                // The flag passed to FormatAnchorItems is true when the line overflowed and is not
                // the forced first line of single-paragraph mode.
                FormatResult resultAnchor = line.FormatAnchorItems(state, result == FormatResult.OutOfBounds && (!state.SingleParagraphMode || linesCount > 0));

                if (resultAnchor == FormatResult.NeedRestart)
                    return resultAnchor;

                // linesCount counts only lines that fitted. On overflow after at least one fitted
                // line, the overflowing line is cut off and lineSplitted records whether it had no
                // follow fragment.
                if (resultAnchor == FormatResult.OutOfBounds || result == FormatResult.OutOfBounds)
                {
                    if (linesCount == 0 && !state.SingleParagraphMode)
                        return FormatResult.OutOfBounds;

                    if (linesCount > 0)
                    {
                        lineSplitted = !line.HasFollowFragment;
                        line.TruncateBeforeSelf();
                    }

                    result = FormatResult.OutOfBounds;
                    break;
                }
                else
                    ++linesCount;
            }
            while (result == FormatResult.DoneAndContinue);

            if (result == FormatResult.OutOfBounds)
            {
                // In single-paragraph mode, up to two fitted lines are accepted without keep or
                // widow checks.
                if (linesCount <= 2 && state.SingleParagraphMode)
                {
                    CalcBounds(state);
                    return FormatResult.Done;
                }
                else
                {
                    // Keep-lines-together refuses any split outside single-paragraph mode.
                    if (ParagraphFormat.KeepLinesTogether.Value && !state.SingleParagraphMode)
                        return FormatResult.OutOfBounds;

                    // Under widow control, one fitted line, or two with lineSplitted, sends the
                    // whole paragraph on. With more than two and lineSplitted, one more fitted
                    // line is cut off. Example: 5 fitted lines with lineSplitted leave 4 here.
                    if (ParagraphFormat.WidowControl.Value)
                    {
                        if (linesCount == 1 || (linesCount == 2 && lineSplitted))
                            return FormatResult.OutOfBounds;
                        else if (linesCount > 2 && lineSplitted)
                        {
                            var line = (TextLine)LastChild;
                            line.TruncateBeforeSelf();
                        }
                    }

                    CalcBounds(state);
                    return FormatResult.Done;
                }
            }
            else
            {
                CalcBounds(state);

                if (result == FormatResult.Done)
                {
                    // When the paragraph reaches or passes the parent's bottom, Done is returned.
                    // The exception is an empty final paragraph as the only sibling after it,
                    // outside a table cell, which still gets DoneAndContinue.
                    if (!state.AllowVerticalOverflow && Bounds.Bottom >= Parent.Bounds.Height)
                    {
                        if (_paragraph.NextSibling is Paragraph &&
                            _paragraph.NextSibling.NextSibling == null &&
                            state.TableCell == null &&
                            !((Paragraph)_paragraph.NextSibling).HasRenderableInlines(false))
                        {
                            return FormatResult.DoneAndContinue;
                        }
                        else
                        {
                            return FormatResult.Done;
                        }
                    }
                    else
                    {
                        return FormatResult.DoneAndContinue;
                    }
                }
                else
                {
                    return result;
                }
            }
        }

        /// <summary>
        /// Renders specified border.
        /// </summary>
        /// <param name="renderer">Output device.</param>
        /// <param name="tm">Transformation matrix.</param>
        /// <param name="pts">Border vertices.</param>
        /// <param name="sb">Border definition.</param>
        public static void RenderBorder(IRenderer renderer, Matrix tm, Point[] pts, SingleBorder sb)
        {
            // A Nil or None style, an empty colour or a zero rendered width draws nothing.
            if (sb.Style == BorderStyle.Nil || sb.Style == BorderStyle.None ||
                sb.Color.IsEmpty || sb.RenderedWidth == 0)
            {
                return;
            }

            var pen = new Pen(sb.Color);
            pen.Width = sb.RenderedWidth;

            // Dash patterns come from the border style; any style not listed is drawn as a solid
            // line.
            switch (sb.Style)
            {
                case BorderStyle.Dotted:
                    pen.DashStyle = LineDashStyle.Dot;
                    break;

                case BorderStyle.Dashed:
                    pen.DashStyle = LineDashStyle.Dash;
                    break;

                case BorderStyle.DotDash:
                case BorderStyle.DashDotStroked:
                    pen.DashStyle = LineDashStyle.DashDot;
                    break;

                case BorderStyle.DotDotDash:
                    pen.DashStyle = LineDashStyle.DashDotDot;
                    break;

                default:
                    pen.DashStyle = LineDashStyle.Solid;
                    break;
            }

            renderer.DrawPolygon(pts, pen, null, tm);
        }

        /// <summary>
        /// The left and right lines are placed outward from the frame by their spacing and width,
        /// so the text stays inside them.
        /// </summary>
        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            SingleBorder top, topSpace, right, bottom;
            tm = tm.Clone();

            // Translate to fragment position.
            tm.Translate(Bounds.Left, Bounds.Top);

            top = Borders[0];
            topSpace = Borders[1];
            right = Borders[2];
            bottom = Borders[3];

            // Calculate effective points with regard to margins and borders.
            double left = -top.Spacing - top.RenderedWidth;
            double width = Bounds.Width + right.Spacing + right.RenderedWidth;
            // Joined paragraphs meet: the top edge is 0, and the bottom edge is the full height,
            // when the neighbouring sibling is also a paragraph frame. Otherwise each edge sits at
            // the end of the space before or after. Example: space before 6 with a 1-wide top
            // border spaced 2 gives a margin of 9 and a top edge at 6. Height 150 with space after
            // 10 and the same bottom border gives 140.
            double topLine = _jointTopBorder && (PreviousSibling is ParagraphFrame) ? 0 :
                Margins.Top - topSpace.Spacing - topSpace.RenderedWidth;
            double bottomLine = (_jointBottomBorder && NextSibling is ParagraphFrame) ? Bounds.Height : Bounds.Height -
                Margins.Bottom + bottom.Spacing + bottom.RenderedWidth;

            // Draw background rectangle.
            Color bkgrndColor = ParagraphFormat.BackgroundColor.Value;

            // The background fills the area inside the border strokes, and each border line is
            // laid half its width in from its edge so the stroke stays inside.
            if (!bkgrndColor.IsEmpty)
            {
                var pts1 = new Point[]
                {
                    new Point(left + top.RenderedWidth, topLine),
                    new Point(width - right.RenderedWidth, topLine),
                    new Point(width - right.RenderedWidth, bottomLine - bottom.RenderedWidth), 
                    new Point(left + top.RenderedWidth, bottomLine - bottom.RenderedWidth)
                };

                renderer.DrawPolygon(pts1, null, new Brush().SetSolid(bkgrndColor), tm);
            }

            // Draw left line.
            RenderBorder(renderer, tm,
                new Point[]
                {
                    new Point(left + top.RenderedWidth / 2, topLine),
                    new Point(left + top.RenderedWidth / 2, bottomLine)
                },
                top);

            // Draw top line.
            RenderBorder(renderer, tm,
                new Point[]
                {
                    new Point(left, topLine + topSpace.RenderedWidth / 2),
                    new Point(width, topLine + topSpace.RenderedWidth / 2)
                },
                topSpace);

            // Draw right line.
            RenderBorder(renderer, tm,
                new Point[]
                {
                    new Point(width - right.RenderedWidth / 2, topLine),
                    new Point(width - right.RenderedWidth / 2, bottomLine)
                },
                right);

            // Draw bottom line.
            RenderBorder(renderer, tm,
                new Point[]
                {
                    new Point(left, bottomLine - bottom.RenderedWidth / 2),
                    new Point(width, bottomLine - bottom.RenderedWidth / 2)
                },
                bottom);

            // Render child text lines.
            base.Render(renderer, state, tm);
        }

        /// <summary>
        /// Two fragments end alike when the last non-empty region of each one's last line ends with
        /// a frame of the same element. Each last line needs at least one region with children, or
        /// Last throws.
        /// </summary>
        public override bool EqualEnds(FrameBase other)
        {
            var otherFrame = (ParagraphFrame)other;

            var regions =
                from ter in ((TextLine)LastChild).ChildFrames
                where ((TextRegion)ter).HasChildren
                select ter;

            TextRegion lastRegion = regions.Last() as TextRegion;

            var otherRegions =
                from ter in ((TextLine)otherFrame.LastChild).ChildFrames
                where ((TextRegion)ter).HasChildren
                select ter;

            TextRegion otherLastRegion = otherRegions.Last() as TextRegion;

            return (lastRegion.LastChild.ParentElement == otherLastRegion.LastChild.ParentElement);
        }

        /// <summary>
        /// After the base link, the last line of this fragment is linked to the first line of the
        /// next one.
        /// </summary>
        public override void BindWithNext(FrameBase frame)
        {
            base.BindWithNext(frame);

            ParagraphFrame par = (ParagraphFrame)frame;

            this.LastChild.BindWithNext(par.FirstChild);
        }

        /// <summary>
        /// The preferred width is the right edge plus the right indentation, widened to the widest
        /// wrapping floating shape. Example: right edge 300, right indent 20 and a 350-wide shape
        /// give 350.
        /// </summary>
        public override double CalcPreferredParentWidth()
        {
            double width = Bounds.Right + ParagraphFormat.RightIndentation.Value;

            var floats =
                from f in Descendants(false)
                where f is FloatingFrame && ((FloatingFrame)f).HasWrapping
                select (FloatingFrame)f;

            foreach (FloatingFrame image in floats)
            {
                width = Math.Max(width, ((Drawing.ShapeBase)image.ParentElement).Layout.Size.Width);
            }

            return width;
        }

        /// <summary>
        /// The inherited format and borders are read once. The border array is cloned because
        /// Format and CalcBounds overwrite its slots for each fragment.
        /// </summary>
        public ParagraphFrame(FramesContainer parent, Paragraph paragraph)
            : base(parent)
        {
            _paragraph = paragraph;
            _paragraphFormat = _paragraph.ParagraphFormat.GetInheritedData(true);
            _borders = (SingleBorder[])paragraph.ParagraphFormat.GetInheritedBorders(true).Clone();
            _jointTopBorder = _jointBottomBorder = false;
        }
    }
}
