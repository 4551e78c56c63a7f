/*
 * Lays out one page's share of a section as side-by-side text columns, then sizes itself and
 * attaches the endnotes that belong to it. Format takes its position from the page or from the
 * previous section frame on the page. It builds columns from the section's page setup, or copies
 * the column geometry of the preceding fragment of the same section. It flows the section's blocks
 * through those columns and, when everything fits, binary-searches a shorter height so the columns
 * come out balanced. Render, EqualEnds and BindWithNext all expect every child to be a TextColumn
 * and every sibling or target to be a SectionFrame.
 */
using System;
using System.Linq;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed class SectionFrame : FramesContainer
    {
        /// <summary>
        /// The section whose blocks and page setup drive this frame. It is also exposed as
        /// ParentElement.
        /// </summary>
        private Section _section;
        /// <summary>
        /// Stays null until a Format call ends the section on this frame; Render checks for null
        /// before drawing it.
        /// </summary>
        private Endnotes _endnotes;

        public SectionFrame(FramesContainer parent, Section section)
            : base(parent)
        {
            _section = section;
            _endnotes = null;
        }

        public override Element ParentElement
        {
            get { return _section; }
        }

        public Endnotes Endnotes
        {
            get { return _endnotes; }
        }

        public override bool HasFollowFragment
        {
            // True when the last column could not hold all of its content, which means the section
            // continues on a following fragment.
            get { return HasChildren && LastChild.HasFollowFragment; }
        }

        /// <summary>
        /// Sets the height to the lowest bottom edge of the last child in each non-empty column. If
        /// every column is empty, the height becomes 0.
        /// </summary>
        private void ResizeVertically()
        {
            double bottom = 0;
            foreach (TextColumn textColumn in ChildFrames.Where(x => !((TextColumn)x).IsEmptyColumn))
            {
                bottom = Math.Max(bottom, textColumn.LastChild.Bounds.Bottom);
            }

            Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, bottom);
        }

        public override FormatResult Format(FormatState state)
        {
            // The parent is cast to Page without a check, so a section frame may only be placed
            // directly on a page.
            Page page = (Page)Parent;

            if (PreviousSibling == null)
            {
                // The first section on a page fills the page's text area, less the height already
                // taken by footnotes.
                Bounds = new Drawing.Rectangle(page.Margins.Left, page.Margins.Top, page.TextBounds.Width, page.TextBounds.Height - page.Footnotes.Bounds.Height);
            }
            else
            {
                // A later section on the same page starts at the bottom of the previous section
                // frame. Its width comes from this section's own margins, and its height runs down
                // to the page's bottom margin, less the footnotes.
                Bounds = new Drawing.Rectangle(_section.PageSetup.PageMargins.Left,
                    PreviousSibling.Bounds.Bottom,
                    _section.PageSetup.PageWidth - _section.PageSetup.PageMargins.Left - _section.PageSetup.PageMargins.Right,
                    page.Bounds.Height - PreviousSibling.Bounds.Bottom - page.Margins.Bottom - page.Footnotes.Bounds.Height);
            }

            // Only the first fragment of a section reads the column layout from the page setup.
            // Continuing fragments reuse the previous fragment's column positions and widths, so
            // columns line up across pages.
            if (PreviousFragment == null)
            {
                TextColumnCollection columns = _section.PageSetup.TextColumns;
                if (columns.EvenlySpaced)
                {
                    // Example: width 500, 3 columns, 20 between: (500 - 40) / 3 = 153.33 each,
                    // with left edges at 0, 173.33 and 346.67.
                    double columnWidth = (Bounds.Width - columns.SpaceBetween * (columns.Count - 1)) / columns.Count;
                    double offsetX = 0;
                    for (int i = 0; i < columns.Count; i++)
                    {
                        AddChild(new TextColumn(this) { Bounds = new Drawing.Rectangle(offsetX, 0, columnWidth, Bounds.Height) });
                        offsetX += columnWidth + columns.SpaceBetween;
                    }
                }
                else
                {
                    double offsetX = 0;
                    foreach (PrivovanSoft.Document.TextColumn textColumn in columns)
                    {
                        AddChild(new TextColumn(this) { Bounds = new Drawing.Rectangle(offsetX, 0, textColumn.Width, Bounds.Height) });
                        // Uneven columns use their own widths, and each column's SpaceAfter sets
                        // the gap before the next one.
                        offsetX += textColumn.Width + textColumn.SpaceAfter;
                    }
                }
            }
            else
            {
                foreach (TextColumn column in ((SectionFrame)PreviousFragment).ChildFrames)
                {
                    AddChild(new TextColumn(this) { Bounds = new Drawing.Rectangle(column.Bounds.Left, 0, column.Bounds.Width, Bounds.Height) });
                }
            }

            FormatResult status = FormatResult.Done;
            bool hasContent = false;

            // Column formatting and balancing run only while HasFollowFragment reports true at
            // this point.
            if (HasFollowFragment)
            {
                // Works on a clone so that the single-paragraph flags changed below do not leak
                // back into the caller's state.
                var columnState = state.Clone();
                columnState.SingleParagraphMode = false;
                columnState.Section = _section;
                bool isNewColumn = false;
                while (true)
                {
                    isNewColumn = false;
                    foreach (TextColumn column in ChildFrames)
                    {
                        // Every column restarts from the section's block collection, and the
                        // column itself decides where to resume.
                        columnState.CurrentCollection = _section.Blocks;
                        status = column.Format(columnState);

                        hasContent |= column.HasChildren;

                        // NeedRestart aborts the whole section. A page break stops filling further
                        // columns. A column break is recorded so that balancing is skipped later.
                        if (status == FormatResult.NeedRestart)
                            return FormatResult.NeedRestart;
                        else if (status == FormatResult.DoneAndNewPage)
                            break;
                        else
                            isNewColumn |= status == FormatResult.DoneAndNewColumn;

                        if (hasContent)
                        {
                            // Once a column has content, single-paragraph mode stops after that
                            // column. Otherwise later columns are barred from falling back to it.
                            if (columnState.SingleParagraphMode)
                            {
                                break;
                            }
                            else
                            {
                                columnState.AllowSingleParagraphMode = false;
                            }
                        }
                    }

                    // If no column took anything and the caller allows it, the pass repeats in
                    // single-paragraph mode. Otherwise the loop gives up.
                    if (!hasContent)
                    {
                        if (state.AllowSingleParagraphMode)
                        {
                            columnState.SingleParagraphMode = true;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                
                // A section frame with no content at all reports that it did not fit.
                if (!hasContent)
                    return FormatResult.OutOfBounds;

                if (!(status == FormatResult.DoneAndNewPage || isNewColumn))
                {
                    // Balancing applies only when several columns exist, all content fits here,
                    // and the flow ended neither on a page break nor on a column break.
                    if (FirstChild != LastChild && !columnState.SingleParagraphMode && !HasFollowFragment)
                    {
                        // Balancing is limited further: there must be a following section, or
                        // endnotes that belong to this section or are placed at the end of the
                        // document.
                        if (ParentElement.NextSibling != null || state.Endnotes.Any(en => en.ParentSection == ParentElement || en.ParentSection.EndnoteSettings.NoteLocation == NoteLocation.EndOfDocument))
                        {
                            // Binary search on the frame height: l1 is a height known to overflow,
                            // l3 is one known to fit, and l2 is the current trial, starting at
                            // half the full height.
                            double l1 = 0;
                            double l2 = Bounds.Height / 2F;
                            double l3 = Bounds.Height;
                            if (l2 - l1 > 2)
                            {
                                while (true)
                                {
                                    // Each trial clears and reflows every column at height l2.
                                    Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, l2);
                                    foreach (TextColumn column in ChildFrames)
                                    {
                                        column.Clear();
                                        column.Bounds = new Drawing.Rectangle(column.Bounds.Left, 0, column.Bounds.Width, Bounds.Height);
                                        columnState.CurrentCollection = _section.Blocks;
                                        column.Format(columnState);
                                    }

                                    // On overflow, the lower bound moves up to l2. Once the gap is
                                    // 2 or less, the last known fitting height l3 is reflowed and
                                    // kept. Example for 600: try 300 (fits), then 150 (overflows),
                                    // then 225, and so on.
                                    if (HasFollowFragment)
                                    {
                                        if (l2 - l1 <= 2)
                                        {
                                            Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, l3);
                                            foreach (TextColumn column in ChildFrames)
                                            {
                                                column.Clear();
                                                column.Bounds = new Drawing.Rectangle(column.Bounds.Left, 0, column.Bounds.Width, Bounds.Height);
                                                columnState.CurrentCollection = _section.Blocks;
                                                column.Format(columnState);
                                            }
                                            break;
                                        }

                                        l1 = l2;
                                        l2 = (l2 + l3) / 2;
                                    }
                                    else
                                    {
                                        // When the content fits and the gap is 2 or less, the
                                        // current l2 layout is the one kept.
                                        if (l2 - l1 <= 2)
                                            break;
                                        l3 = l2;
                                        l2 = (l2 + l1) / 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            ResizeVertically();

            // Endnotes are laid out only on the fragment where the section ends.
            if (!HasFollowFragment)
            {
                // When the previous fragment already began endnotes, the new Endnotes continues
                // from them and is inserted right after them.
                if (PreviousFragment != null && ((SectionFrame)PreviousFragment).Endnotes != null)
                {
                    var endnotes = ((SectionFrame)PreviousFragment).Endnotes;
                    _endnotes = new Endnotes(this, endnotes);
                    endnotes.InsertAfterSelf(_endnotes);
                }
                else
                {
                    _endnotes = new Endnotes(this, state.Endnotes);
                }

                FormatState endnoteFormatData = state.Clone();
                // Endnotes may use single-paragraph mode only if the section itself placed no
                // content here.
                endnoteFormatData.AllowSingleParagraphMode &= !hasContent;
                endnoteFormatData.SingleParagraphMode = false;
                endnoteFormatData.Section = _section;
                _endnotes.Format(endnoteFormatData);
                // The frame grows by the endnotes' height, so they occupy space below the columns.
                Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height + _endnotes.Bounds.Height);
            }

            return status;
        }

        public override void Render(IRenderer renderer, RenderState state, Drawing.Matrix transform)
        {
            transform = transform.Clone();
            transform.Translate(Bounds.Left, Bounds.Top);
            state = state.Clone();
            // Descendants see this section in the render state.
            state.Section = ParentElement as Section;

            // Endnotes are drawn in the same translated space as the columns, before them.
            if (_endnotes != null)
                _endnotes.Render(renderer, state, transform);

            base.Render(renderer, state, transform);
        }

        public override bool EqualEnds(FrameBase target)
        {
            // Ends are equal only when column count and every column's bounds match, and the last
            // non-empty columns end in the same element with equal ends. Two frames with no
            // non-empty columns count as equal.
            SectionFrame section = (SectionFrame)target;

            if (ChildFrames.Count() != section.ChildFrames.Count())
                return false;

            TextColumn column1 = (TextColumn)FirstChild;
            TextColumn column2 = (TextColumn)section.FirstChild;
            while (column1 != null)
            {
                if (column1.Bounds != column2.Bounds)
                    return false;

                column1 = column1.NextSibling as TextColumn;
                column2 = column2.NextSibling as TextColumn;
            }

            column1 = ChildFrames.LastOrDefault(c => !((TextColumn)c).IsEmptyColumn) as TextColumn;
            column2 = section.ChildFrames.LastOrDefault(c => !((TextColumn)c).IsEmptyColumn) as TextColumn;

            if (column1 == null && column2 == null)
            {
                return true;
            }
            else if (column1 == null && column2 != null || column1 != null && column2 == null)
            {
                return false;
            }

            if (column1.LastChild.ParentElement != column2.LastChild.ParentElement)
                return false;

            return column1.LastChild.EqualEnds(column2.LastChild);
        }

        public override void BindWithNext(FrameBase target)
        {
            // Links the columns to each other, then links the last frame of the last non-empty
            // column to the first frame of the target's first non-empty column.
            base.BindWithNext(target);
            SectionFrame section = (SectionFrame)target;
            LastChild.BindWithNext(section.FirstChild);
            
            // Last and First throw InvalidOperationException if either frame has no non-empty
            // column.
            TextColumn textColumn1 = (TextColumn)ChildFrames.Last(c => !((TextColumn)c).IsEmptyColumn);
            TextColumn textColumn2 = (TextColumn)section.ChildFrames.First(c => !((TextColumn)c).IsEmptyColumn);

            textColumn1.LastChild.BindWithNext(textColumn2.FirstChild);
        }
    }
}
