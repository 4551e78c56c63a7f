/*
 * Lays out one paragraph as a stack of TextLine children, then draws its background, borders, bar
 * tabs and revision bar. Format is the entry point. It works out border joining with neighbouring
 * paragraphs and builds top and bottom margins from paragraph spacing and border widths. It then
 * adds and formats lines until one overflows or the content ends, applies keep-together and widow
 * rules, and lets CalcBounds set the final size. Render relies on the margins, borders and joined
 * flags that Format leaves behind, so Format must run before Render.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Pagination
{
    internal class ParagraphFrame : FramesContainer
    {
        private Paragraph paragraph;
        private ParagraphFormatData formatData;
        private Padding margins;
        /// <summary>
        /// Slots as used here: 0 left, 1 top, 2 right, 3 bottom; slot 4 is copied into the bottom
        /// slot when the frame joins the next paragraph and is cleared otherwise.
        /// </summary>
        private SingleBorder[] borders;
        /// <summary>
        /// Set by Format when the top border is dropped because the previous paragraph has matching
        /// borders and indentation; Render then starts the box at y 0 so the two boxes touch.
        /// </summary>
        private bool joinedWithPrevious;
        private bool joinedWithNext;

        public ParagraphFrame(FramesContainer parent, Paragraph paragraph)
            : base(parent)
        {
            this.paragraph = paragraph;
            this.formatData = paragraph.ParagraphFormat.GetInheritedData(true);
            // Cloned so that the slot overwrites in Format and CalcBounds stay local to this
            // frame.
            this.borders = (paragraph.ParagraphFormat.GetInheritedBorders(true).Clone() as SingleBorder[]);
            this.joinedWithPrevious = (this.joinedWithNext = false);
        }

        public override Element ParentElement
        {
            get
            {
                return this.paragraph;
            }
        }

        public ParagraphFormatData ParagraphFormat
        {
            get
            {
                return this.formatData;
            }
        }

        public override bool HasFollowFragment
        {
            get
            {
                // The paragraph continues in a later fragment exactly when its last line does.
                return this.LastChild != null && this.LastChild.HasFollowFragment;
            }
        }

        public bool IsVisible
        {
            get
            {
                // True if any line holds a visible inline, a line break or a renderable field; the
                // casts assume every child is a TextLine and every line child an InlineFrame.
                return Enumerable.Cast<TextLine>(this.ChildFrames).Any((TextLine l) => l.ChildFrames.Any((FrameBase c) => (c as InlineFrame).IsVisible || (c as InlineFrame).IsLineBreak || (c as InlineFrame).IsRenderableField));
            }
        }

        public override Padding Margins
        {
            get
            {
                return this.margins;
            }
            set
            {
                this.margins = value;
            }
        }

        public SingleBorder[] Borders
        {
            get
            {
                return this.borders;
            }
        }

        /// <summary>
        /// Marks anchored items inside this paragraph as Fixed: wrapping floating shapes through
        /// state.TextWrapping, and footnotes through state.Footnotes.
        /// </summary>
        public void FixAnchorItems(FormatState state)
        {
			foreach (var frame in this.Descendants(false).Where(f => f is InlineFrame).Cast<InlineFrame>())
			{
				if (frame is FloatingFrame && (frame as FloatingFrame).HasWrapping && state.TextWrapping != null)
				{
					if (state.TextWrapping.TryGetValue((IWraping)((frame as FloatingFrame).ParentElement as ShapeBase), out var wrappingItem))
						wrappingItem.State = AnchorState.Fixed;
				}
				else if (frame.IsNote)
				{
					Note note = (Note)frame.ParentElement.Parent;
					if (note.NoteType == NoteType.Footnote)
					{
						// A footnote item may carry several ids; the first item whose list
						// contains this note's id is used, and none found means nothing changes.
						FootnoteItem footnoteItem = state.Footnotes.FirstOrDefault(fi => fi.Ids.Contains(note.Id));
						if (footnoteItem != null)
						{
							// In single paragraph mode the anchor is held on the page, and if the
							// reference reaches the top of the page's footnote area or below, the
							// item keeps its current state.
							if (state.SingleParagraphMode)
							{
								footnoteItem.HoldAnchorOnPage = true;
								var footnoteRef = GetRelativeBounds((FramesContainer f) => f is NoteContentFrame);
								if (footnoteRef.Bottom >= state.Page.Footnotes.Bounds.Top)
									continue;
							}
							// Only Moveable items are promoted; items already in another state
							// stay as they are.
							if (footnoteItem.State == AnchorState.Moveable)
								footnoteItem.State = AnchorState.Fixed;
						}
					}
				}
			}
		}

        /// <summary>
        /// Needs LastChild when the paragraph is visible, so it must run after at least one line
        /// has been formatted.
        /// </summary>
        public void CalcBounds(FormatState state)
        {
            if (this.IsVisible)
            {
                // A continuing paragraph loses its bottom border and bottom margin, so this
                // fragment's box stays open at the bottom.
                if (this.HasFollowFragment)
                {
                    this.borders[3] = SingleBorder.None;
                    this.margins = new Padding(this.margins.Left, this.margins.Top, this.margins.Right, 0.0);
                }
                // Height reaches the last line's bottom plus the bottom margin, e.g. last line
                // bottom 40 and margin 6 give 46.
                base.Bounds = new Rectangle(base.Bounds.Left, base.Bounds.Top, base.Bounds.Width, this.LastChild.Bounds.Bottom + this.Margins.Bottom);
            }
            else
            {
                // An invisible paragraph takes no space: borders, joins and margins are reset and
                // the height is zero.
                this.borders = new SingleBorder[this.borders.Length];
                this.joinedWithNext = (this.joinedWithPrevious = false);
                this.margins = new Padding(0.0);
                base.Bounds = new Rectangle(base.Bounds.Left, base.Bounds.Top, base.Bounds.Width, 0.0);
            }
            // With horizontal overflow the width grows to the rightmost line edge, e.g. width 400
            // and a line ending at 430 give 430; it never shrinks.
            if (state.AllowHorizontalOverflow)
            {
                double num = base.Bounds.Width;
                foreach (var textLine in this.ChildFrames)
                {
                    num = Math.Max(num, textLine.Bounds.Right);
                }
                base.Bounds = new Rectangle(base.Bounds.Left, base.Bounds.Top, num, base.Bounds.Height);
            }
        }

        /// <summary>
        /// Returns the first inherited tab stop past offset whose alignment is neither bar nor
        /// left, in the order GetInheritedTabStops gives; null if none qualifies.
        /// </summary>
        public TabStop? FindTab(double offset)
        {
            foreach (TabStop tabStop in this.paragraph.ParagraphFormat.GetInheritedTabStops(true))
            {
                if (tabStop.Alignment != TabStopAlignment.Bar && tabStop.Position > offset && tabStop.Alignment != TabStopAlignment.Left)
                {
                    return new TabStop?(tabStop);
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the effective left edge, min(left, left + special), and the right indentation;
        /// e.g. left 36 with special -18 gives 18, which matches left 18 with special 0.
        /// </summary>
        private bool HasSameIndentation(Paragraph paragraph)
        {
            ParagraphFormatData paragraphFormatData = paragraph.ParagraphFormat.GetInheritedData(true);
            double num = Math.Min(this.formatData.LeftIndentation.Value, this.formatData.LeftIndentation.Value + this.formatData.SpecialIndentation.Value);
            double value = this.formatData.RightIndentation.Value;
            double num2 = Math.Min(paragraphFormatData.LeftIndentation.Value, paragraphFormatData.LeftIndentation.Value + paragraphFormatData.SpecialIndentation.Value);
            double value2 = paragraphFormatData.RightIndentation.Value;
            return num == num2 && value == value2;
        }

        /// <summary>
        /// Two paragraphs with no borders at all never count as matching, so unbordered neighbours
        /// are never joined; the loop indexes the second array by the first array's length.
        /// </summary>
        private bool HasSameBorders(Paragraph paragraph)
        {
            SingleBorder[] inheritedBorders = this.paragraph.ParagraphFormat.GetInheritedBorders(true);
            SingleBorder[] inheritedBorders2 = paragraph.ParagraphFormat.GetInheritedBorders(true);
            if (inheritedBorders.All((SingleBorder b) => b == SingleBorder.None))
            {
                if (inheritedBorders2.All((SingleBorder b) => b == SingleBorder.None))
                {
                    return false;
                }
            }
            for (int i = 0; i < inheritedBorders.Length; i++)
            {
                if (inheritedBorders[i] != inheritedBorders2[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With autospacing the value is 14 or 5 depending on the document setting, and it drops to
        /// 0 when no renderable block follows or between two list paragraphs; the last paragraph
        /// gets its SpaceAfter, or 0 with autospacing.
        /// </summary>
        private double GetSpaceAfter()
        {
            Paragraph nextParagraph = this.paragraph.GetNextParagraph(false);
            if (nextParagraph != null)
            {
                if (this.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle.Value && nextParagraph.ParagraphFormat.Style == this.paragraph.ParagraphFormat.Style)
                {
                    return 0.0;
                }
                if (this.ParagraphFormat.AfterAutospacing.Value)
                {
                    double num = this.paragraph.Document.Settings.UseHtmlParagraphAutoSpacing ? 14.0 : 5.0;
                    Block block = this.paragraph.NextRenderableBlock(false);
                    // Example: if the next renderable block is the next paragraph and both are
                    // list items, the result is 0; any other following block gives the autospacing
                    // amount.
                    if (block != null && (block != nextParagraph || !this.paragraph.ListFormat.IsList || !nextParagraph.ListFormat.IsList))
                    {
                        return num;
                    }
                    return 0.0;
                }
                else
                {
                    return this.ParagraphFormat.SpaceAfter.Value;
                }
            }
            else
            {
                if (!this.ParagraphFormat.AfterAutospacing.Value)
                {
                    return this.ParagraphFormat.SpaceAfter.Value;
                }
                return 0.0;
            }
        }

        /// <summary>
        /// Collapses with the previous paragraph's space after and returns only the excess, since
        /// that space is already laid out; e.g. before 12 and previous after 8 give 4, before 6 and
        /// previous after 10 give 0.
        /// </summary>
        private double GetSpaceBefore()
        {
            Paragraph previousParagraph = this.paragraph.GetPreviousParagraph(false);
            if (previousParagraph != null)
            {
                if (this.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle.Value && previousParagraph.ParagraphFormat.Style == this.paragraph.ParagraphFormat.Style)
                {
                    return 0.0;
                }
                Block block = this.paragraph.PreviousRenderableBlock(false);
                double num = this.paragraph.Document.Settings.UseHtmlParagraphAutoSpacing ? 14.0 : 5.0;
                // After a table, or with no previous renderable block, nothing collapses: the own
                // SpaceBefore is used, or with autospacing the autospacing amount only when a
                // block such as a table precedes.
                if (block == null || block is PrivovanSoft.Document.Tables.Table)
                {
                    if (!this.ParagraphFormat.BeforeAutospacing.Value)
                    {
                        return this.ParagraphFormat.SpaceBefore.Value;
                    }
                    if (block != null)
                    {
                        return num;
                    }
                    return 0.0;
                }
                else
                {
                    double num2 = this.ParagraphFormat.BeforeAutospacing.Value ? (this.paragraph.ListFormat.IsList && previousParagraph.ListFormat.IsList ? 0.0 : num) : this.ParagraphFormat.SpaceBefore.Value;
                    ParagraphFormatData inheritedData = previousParagraph.ParagraphFormat.GetInheritedData(true);
                    double num3 = inheritedData.AfterAutospacing.Value ? (previousParagraph.ListFormat.IsList && this.paragraph.ListFormat.IsList ? 0.0 : num) : inheritedData.SpaceAfter.Value;
                    return Math.Max(0.0, num2 - num3);
                }
            }
            else
            {
                if (!this.ParagraphFormat.BeforeAutospacing.Value)
                {
                    return this.ParagraphFormat.SpaceBefore.Value;
                }
                return 0.0;
            }
        }

        /// <summary>
        /// Results: OutOfBounds when the paragraph must not start in this area, DoneAndContinue
        /// when more content can follow here, Done when the area is full, DoneAndNewPage for page
        /// break before, and NeedRestart passed up from anchor formatting.
        /// </summary>
        public override FormatResult Format(FormatState state)
        {
            // An empty final paragraph of a section that is not the last, outside tables, gets a
            // zero-height frame at the previous sibling's bottom and no lines.
            if (state.AllowPageAndColumnBreak && state.TableCell == null && state.Section.NextSibling != null && !this.paragraph.HasRenderableInlines(false) && this.paragraph.NextRenderableBlock(true) == null)
            {
                double x = 0.0;
                double y = this.PreviousSibling == null ? 0.0 : this.PreviousSibling.Bounds.Bottom;
                base.Bounds = new Rectangle(x, y, this.Parent.Bounds.Width, 0.0);
                return FormatResult.Done;
            }
            // Page break before applies only to the master fragment and not in single paragraph
            // mode; the frame calls TruncateBeforeSelf and asks for a new page.
            if (!state.AllowSingleParagraphMode && state.AllowPageAndColumnBreak && this.ParagraphFormat.PageBreakBefore.Value && base.IsMasterFragment)
            {
                this.TruncateBeforeSelf();
                return FormatResult.DoneAndNewPage;
            }
            // Inside cell text, an empty last paragraph right after a nested table, with no
            // section break, is passed over without lines.
            if (this.Parent is CellText && this.PreviousSibling != null && this.PreviousSibling is TableFrame && this.paragraph.NextRenderableBlock(true) == null && !this.paragraph.HasRenderableInlines(false) && !this.paragraph.Inlines.Any((Inline i) => i is SectionBreak))
            {
                return FormatResult.DoneAndContinue;
            }
            // Continuation fragments always drop the top border; a master fragment drops it only
            // when it joins a matching previous paragraph.
            if (!base.IsMasterFragment)
            {
                this.borders[1] = SingleBorder.None;
            }
            else if (this.paragraph.PreviousSibling is Paragraph)
            {
                Paragraph paragraph = (Paragraph)this.paragraph.PreviousSibling;
                if (this.HasSameBorders(paragraph) && this.HasSameIndentation(paragraph))
                {
                    this.borders[1] = SingleBorder.None;
                    this.joinedWithPrevious = true;
                }
            }
            // Joining with the next paragraph puts slot 4 into the bottom slot; otherwise slot 4
            // is cleared.
            if (this.paragraph.NextSibling is Paragraph)
            {
                Paragraph paragraph2 = (Paragraph)this.paragraph.NextSibling;
                if (this.HasSameBorders(paragraph2) && this.HasSameIndentation(paragraph2))
                {
                    this.borders[3] = this.borders[4];
                    this.joinedWithNext = true;
                }
                else
                {
                    this.borders[4] = SingleBorder.None;
                }
            }
            else
            {
                this.borders[4] = SingleBorder.None;
            }
            double num = 0.0;
            // Space before counts only on the master fragment, and only when it has a previous
            // sibling, Previous is null, a page break before applies, or it sits in a table cell.
            if (base.IsMasterFragment && (this.PreviousSibling != null || this.Previous == null || (state.AllowPageAndColumnBreak && this.ParagraphFormat.PageBreakBefore.Value) || state.TableCell != null))
            {
                // Top margin is space before plus the top border's width and spacing, e.g. 6 + 0.5
                // + 1 = 7.5.
                num = this.GetSpaceBefore() + this.borders[1].RenderedWidth + this.borders[1].RenderedSpacing;
            }
            double num2 = this.GetSpaceAfter() + this.borders[3].RenderedWidth + this.borders[3].RenderedSpacing;
            this.margins = new Padding(0.0, num, 0.0, num2);
            double y2 = this.PreviousSibling == null ? 0.0 : this.PreviousSibling.Bounds.Bottom;
            // A hanging indent moves the box's left edge out to the hanging line; e.g. parent
            // width 468, left 36, special -18, right 0 give x 18 and width 450.
            double num3 = Math.Min(this.formatData.LeftIndentation.Value, this.formatData.LeftIndentation.Value + this.formatData.SpecialIndentation.Value);
            double x2 = this.Parent.Bounds.Width - this.ParagraphFormat.RightIndentation.Value;
            // In auto-fitting mode the box starts with zero width.
            if (state.AutoFittingMode)
            {
                base.Bounds = new Rectangle(num3, y2, 0.0, 0.0);
            }
            else
            {
                base.Bounds = new Rectangle(num3, y2, Math.Max(0.0, x2 - num3), 0.0);
            }
            // Lines are formatted on a cloned state, while anchor items and CalcBounds get the
            // original; relativeBounds is kept so the box can be restored after a first-line
            // overflow in single paragraph mode.
            var tempState = state.Clone();
            var relativeBounds = Bounds;
            bool flag = false;
            // Counts the lines that fit; it starts the widow and single paragraph rules below.
            int num4 = 0;
            FormatResult formatResult;
            do
            {
                TextLine textLine = new TextLine(this);
                base.AddChild(textLine);
                tempState.CurrentCollection = this.paragraph.Inlines;
                formatResult = textLine.Format(tempState);
                // If the first line overflows, the whole paragraph is OutOfBounds, except in
                // single paragraph mode, where the bounds are restored and the line is kept.
                if (formatResult == FormatResult.OutOfBounds && num4 == 0)
                {
                    if (state.SingleParagraphMode)
                    {
                        base.Bounds = relativeBounds;
                    }
                    else
                    {
                        return FormatResult.OutOfBounds;
                    }
                }
                // The flag passed is true when this line overflowed and it is not the first line
                // kept in single paragraph mode.
                FormatResult formatResult2 = textLine.FormatAnchorItems(state, formatResult == FormatResult.OutOfBounds && (!state.SingleParagraphMode || num4 > 0));
                if (formatResult2 == FormatResult.NeedRestart)
                {
                    return formatResult2;
                }
                // An overflow from the line or its anchors ends the loop; for later lines, flag
                // records that the failing line reports no follow fragment before
                // TruncateBeforeSelf is called on it.
                if (formatResult2 == FormatResult.OutOfBounds || formatResult == FormatResult.OutOfBounds)
                {
                    if (num4 == 0 && !state.SingleParagraphMode)
                    {
                        return FormatResult.OutOfBounds;
                    }
                    if (num4 > 0)
                    {
                        flag = !textLine.HasFollowFragment;
                        textLine.TruncateBeforeSelf();
                    }
                    formatResult = FormatResult.OutOfBounds;
                    break;
                }
                num4++;
            }
            while (formatResult == FormatResult.DoneAndContinue);
            // Widow control example: one fitted line gives OutOfBounds; two fitted lines with flag
            // set also give OutOfBounds; five fitted lines with flag set make LastChild truncate
            // as well before the frame is completed.
            if (formatResult == FormatResult.OutOfBounds)
            {
                // In single paragraph mode, up to two fitted lines still complete as Done.
                if (num4 <= 2 && state.SingleParagraphMode)
                {
                    this.CalcBounds(state);
                    return FormatResult.Done;
                }
                // Keep lines together turns any overflow into OutOfBounds for the whole paragraph.
                if (this.ParagraphFormat.KeepLinesTogether.Value && !state.SingleParagraphMode)
                {
                    return FormatResult.OutOfBounds;
                }
                if (this.ParagraphFormat.WidowControl.Value)
                {
                    if (num4 == 1 || (num4 == 2 && flag))
                    {
                        return FormatResult.OutOfBounds;
                    }
                    if (num4 > 2 && flag)
                    {
                        this.LastChild.TruncateBeforeSelf();
                    }
                }
                this.CalcBounds(state);
                return FormatResult.Done;
            }
            else
            {
                this.CalcBounds(state);
                if (formatResult != FormatResult.Done)
                {
                    return formatResult;
                }
                // Reaching the parent's height means the area is full (Done), unless the next
                // renderable block is an empty final paragraph outside a table; that case returns
                // DoneAndContinue so it can still be placed.
                if (!state.AllowVerticalOverflow && this.Bounds.Bottom >= this.Parent.Bounds.Height)
                {
                    Paragraph paragraph3 = this.paragraph.NextRenderableBlock(true) as Paragraph;
                    if (paragraph3 != null && state.TableCell == null && paragraph3.NextRenderableBlock(true) == null && !paragraph3.HasRenderableInlines(false))
                    {
                        return FormatResult.DoneAndContinue;
                    }
                    return FormatResult.Done;
                }
                else
                {
                    return FormatResult.DoneAndContinue;
                }
            }
        }

        /// <summary>
        /// Strokes a single border path; borders with Nil or None style, an empty colour or zero
        /// width are skipped, and styles not listed are drawn solid.
        /// </summary>
        public static void RenderBorder(IRenderer r, Matrix m, Point[] path, SingleBorder border)
        {
            if (border.Style != BorderStyle.Nil && border.Style != BorderStyle.None && !border.Color.IsEmpty && border.RenderedWidth != 0.0)
            {
                Pen pen = new Pen(border.Color);
                pen.Width = border.RenderedWidth;
                switch (border.Style)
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
                r.DrawPolygon(path, pen, null, m);
            }
        }

        public override void Render(IRenderer r, RenderState state, Matrix m)
        {
            // Cloned so the translation does not reach the caller's matrix; all coordinates below
            // are relative to the frame's top-left corner.
            m = m.Clone();
            m.Translate(this.Bounds.Left, this.Bounds.Top);
            SingleBorder border = this.Borders[0];
            SingleBorder border2 = this.Borders[1];
            SingleBorder border3 = this.Borders[2];
            SingleBorder border4 = this.Borders[3];
            // Borders sit outside the text box: the left edge is at -(spacing + width), e.g.
            // spacing 4 and width 1 give -5, and the right edge mirrors it past the width.
            double x = -border.Spacing - border.RenderedWidth;
            double num = this.Bounds.Width + border3.Spacing + border3.RenderedWidth;
            // Joined edges run to the frame edge so consecutive paragraph boxes meet; otherwise
            // the edge sits at the margin, moved out by the border's spacing and width.
            double y = (this.joinedWithPrevious && this.PreviousSibling is ParagraphFrame) ? 0.0 : (this.Margins.Top - border2.Spacing - border2.RenderedWidth);
            double y2 = (this.joinedWithNext && this.NextSibling is ParagraphFrame) ? this.Bounds.Height : (this.Bounds.Height - this.Margins.Bottom + border4.Spacing + border4.RenderedWidth);
            // When neither this frame nor its paragraph neighbours have any border, the box grows
            // by the space before and after so the shading covers the paragraph spacing.
            if (Enumerable.All<SingleBorder>(this.Borders, (SingleBorder b) => b == SingleBorder.None))
            {
                ParagraphFrame v = this.NextSibling as ParagraphFrame;
                if (v == null || !Enumerable.Any<SingleBorder>(v.Borders, (SingleBorder b) => b != SingleBorder.None))
                {
                    ParagraphFrame h = this.PreviousSibling as ParagraphFrame;
                    if (h == null || !Enumerable.Any<SingleBorder>(h.Borders, (SingleBorder b) => b != SingleBorder.None))
                    {
                        y -= this.GetSpaceBefore();
                        y2 += this.GetSpaceAfter();
                    }
                }
            }
            Color value = this.ParagraphFormat.BackgroundColor.Value;
            if (!value.IsEmpty && !value.IsAuto)
            {
                // The fill is inset by the left, right and bottom border widths and has no
                // outline.
                Point[] path = new Point[]
                {
                    new Point(x + border.RenderedWidth, y),
                    new Point(num - border3.RenderedWidth, y),
                    new Point(num - border3.RenderedWidth, y2 - border4.RenderedWidth),
                    new Point(x + border.RenderedWidth, y2 - border4.RenderedWidth)
                };
                r.DrawPolygon(path, null, new Brush().SetSolid(value), m);
            }
            // Each border is stroked half its width inside the box edge, so the full stroke stays
            // within the box.
            ParagraphFrame.RenderBorder(r, m, new Point[]
            {
                new Point(x + border.RenderedWidth / 2.0, y),
                new Point(x + border.RenderedWidth / 2.0, y2)
            }, border);
            ParagraphFrame.RenderBorder(r, m, new Point[]
            {
                new Point(x, y + border2.RenderedWidth / 2.0),
                new Point(num, y + border2.RenderedWidth / 2.0)
            }, border2);
            ParagraphFrame.RenderBorder(r, m, new Point[]
            {
                new Point(num - border3.RenderedWidth / 2.0, y),
                new Point(num - border3.RenderedWidth / 2.0, y2)
            }, border3);
            ParagraphFrame.RenderBorder(r, m, new Point[]
            {
                new Point(x, y2 - border4.RenderedWidth / 2.0),
                new Point(num, y2 - border4.RenderedWidth / 2.0)
            }, border4);
            if (this.ParentElement is Paragraph)
            {
                // Bar tabs are drawn as 0.5-wide black lines over the frame's full height, at
                // their positions relative to the frame.
                foreach (TabStop tabStop in Enumerable.Where<TabStop>(((Paragraph)this.ParentElement).ParagraphFormat.Tabs, (TabStop t) => t.Alignment == TabStopAlignment.Bar))
                {
                    Point[] path2 = new Point[]
                    {
                        new Point(tabStop.Position, 0.0),
                        new Point(tabStop.Position, this.Bounds.Height)
                    };
                    r.DrawPolygon(path2, new Pen(Color.Black)
                    {
                        Width = 0.5
                    }, null, m);
                }
            }
            // The revision bar appears only when the option is on, outside headers, footers and
            // shapes, and not in cells whose text direction is other than left to right.
            if (state.Options.ShowRevisionLines && !state.IsHeaderOrFooter && !state.IsShape)
            {
                TableCellFrame tableCell = state.TableCell;
                if (tableCell == null || tableCell.CellFormat.TextDirection == TextDirection.LeftToRight)
                {
                    if (this.paragraph.IsDeleteRevision || this.paragraph.IsInsertRevision || this.paragraph.IsMoveFromRevision || this.paragraph.IsMoveToRevision)
                    {
                        Rectangle relativeBounds = this.GetRelativeBounds((FramesContainer f) => f is TableFrame || f is ParagraphFrame);
                        // Places the bar at half the page's left margin, made frame-local by
                        // subtracting the relative left; e.g. margin 72 and relative left 90 give
                        // -54.
                        double x2 = state.Page.Margins.Left / 2.0 - relativeBounds.Left;
                        Point[] path3 = new Point[]
                        {
                            new Point(x2, 0.0),
                            new Point(x2, this.Bounds.Height)
                        };
                        r.DrawPolygon(path3, new Pen(Color.Gray)
                        {
                            Width = 1.0
                        }, null, m);
                    }
                }
            }
            // Lines are rendered last, on top of the background and borders.
            base.Render(r, state, m);
        }

        public override bool EqualEnds(FrameBase other)
        {
            ParagraphFrame paragraphFrame = (ParagraphFrame)other;
            // Last finds the last text, footnote or shape frame. If that frame is not a
            // TextRegion, the frame's own element is compared.
            FrameBase lastFrame = Enumerable.Last<FrameBase>(((TextLine)this.LastChild).ChildFrames, (FrameBase c) => c is TextRegion || c is FootnoteFrame || c is ShapeFrame);
            FrameBase lastFrame2 = Enumerable.Last<FrameBase>(((TextLine)paragraphFrame.LastChild).ChildFrames, (FrameBase c) => c is TextRegion || c is FootnoteFrame || c is ShapeFrame);
            TextRegion textRegion = lastFrame as TextRegion;
            TextRegion textRegion2 = lastFrame2 as TextRegion;
            Element end = textRegion != null ? textRegion.LastChild.ParentElement : lastFrame.ParentElement;
            Element end2 = textRegion2 != null ? textRegion2.LastChild.ParentElement : lastFrame2.ParentElement;
            // Reference comparison: both fragments must end on the same element.
            return end == end2;
        }

        public override void BindWithNext(FrameBase other)
        {
            base.BindWithNext(other);
            ParagraphFrame paragraph = (ParagraphFrame)other;
            // Binding also goes down to line level: this frame's last line is bound to the other
            // frame's first line.
            this.LastChild.BindWithNext(paragraph.FirstChild);
        }

        /// <summary>
        /// The preferred parent width is the right edge plus the right indentation, raised to the
        /// layout width of any floating shape inside the paragraph.
        /// </summary>
        public override double CalcPreferredParentWidth()
        {
            double num = base.Bounds.Right + this.ParagraphFormat.RightIndentation.Value;
            foreach (FloatingFrame floatingFrame in Enumerable.Where<FrameBase>(this.Descendants(false), (FrameBase c) => c is FloatingFrame))
            {
                num = Math.Max(num, (floatingFrame.ParentElement as ShapeBase).Layout.Size.Width);
            }
            return num;
        }
    }
}
