/*
 * Lays out one section, or one page-sized fragment of it, on a Page. Format places the frame below
 * the previous section frame and above the footnote area, and builds TextColumn children from the
 * section's column settings or from the previous fragment's column positions. It formats the
 * section's blocks into those columns, retrying in single-paragraph mode when nothing fits. When
 * the section ends here with more than one column, it balances them by bisecting the height, then
 * adds endnotes, reusing the previous fragment's endnotes to keep their order. Render and
 * BindWithNext hand the section and the links between fragments on to the columns.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed class SectionFrame : FramesContainer
    {
        /// <summary>
        /// Bisection stops once the gap between the current guess and the lower bound is at most
        /// this value.
        /// </summary>
        private const double BALANCING_LIMIT = 2.0; // 2 is good value.

        private Section _section;
        /// <summary>
        /// Stays null until the fragment in which the section ends formats its endnotes.
        /// </summary>
        private Endnotes _endnotes;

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
            // A section with no columns yet never continues; otherwise it continues when its last
            // column does.
            get { return HasChildren && LastChild.HasFollowFragment; }
        }

        /// <summary>
        /// The height is the largest last-child bottom over the non-empty columns, and 0 when every
        /// column is empty.
        /// </summary>
        private void CalcHeight()
        {
            // Height of section is equals to height of the highest column.
            double height = 0;

            foreach (TextColumn column in ChildFrames.Where(c => ((TextColumn)c).HasChildren))
            {
                height = Math.Max(height, column.LastChild.Bounds.Bottom);
            }

            Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, height);
        }

        public override FormatResult Format(FormatState state)
        {
            var page = (Page)Parent;
            FormatResult result;
            bool columnRestart;

            // Calculate bounds.
            if (PreviousSibling == null)
            {
                // The first section on a page starts at the page margins and gets the text height
                // less the footnote area. A later one starts at the previous section's bottom and
                // takes what remains above the bottom margin and the footnotes.
                Bounds = new Rectangle(page.Margins.Left, page.Margins.Top, page.TextBounds.Width, page.TextBounds.Height - page.Footnotes.Bounds.Height);
            }
            else
            {
                Bounds = new Rectangle(page.Margins.Left, PreviousSibling.Bounds.Bottom,
                    page.TextBounds.Width, page.Bounds.Height - PreviousSibling.Bounds.Bottom - page.Margins.Bottom - page.Footnotes.Bounds.Height);
            }

            // Format child elements.
            if (PreviousFragment == null)
            {
                TextColumnCollection columns = _section.PageSetup.TextColumns;

                if (columns.EvenlySpaced)
                {
                    // Each evenly spaced column gets an equal share of the width left after the
                    // gaps. Example: width 468, two columns and a gap of 36 give width 216 at
                    // lefts 0 and 252.
                    double colwidth = (Bounds.Width - columns.SpaceBetween * (columns.Count - 1)) / columns.Count;
                    double left = 0;

                    for (int i = 0; i < columns.Count; i++)
                    {
                        var column = new TextColumn(this);
                        AddChild(column);

                        column.Bounds = new Rectangle(left, 0, colwidth, Bounds.Height);
                        left += colwidth + columns.SpaceBetween;
                    }
                }
                else
                {
                    double left = 0;

                    // Otherwise each column takes its own width, and the next one starts after its
                    // SpaceAfter.
                    foreach (PrivovanSoft.Document.TextColumn column in columns)
                    {
                        var frame = new TextColumn(this);
                        AddChild(frame);

                        frame.Bounds = new Rectangle(left, 0, column.Width, Bounds.Height);
                        left += column.Width + column.SpaceAfter;
                    }
                }
            }
            else
            {
                // A continuation fragment copies each column's left and width from the previous
                // fragment, with this fragment's height.
                foreach (TextColumn column in ((SectionFrame)PreviousFragment).ChildFrames)
                {
                    var columnFrame = new TextColumn(this);
                    AddChild(columnFrame);

                    columnFrame.Bounds = new Rectangle(column.Bounds.Left, 0, column.Bounds.Width, Bounds.Height);
                }
            }

            // Format columns.
            result = FormatResult.Done;
            columnRestart = false;

            if (HasFollowFragment)
            {
                // Columns are formatted with a cloned state that starts outside single-paragraph
                // mode and points at this section.
                FormatState columnFormatState = state.Clone();
                columnFormatState.SingleParagraphMode = false;
                columnFormatState.Section = _section;
                bool needNewColumn;

                while (true)
                {
                    needNewColumn = false;

                    foreach (TextColumn column in ChildFrames)
                    {
                        columnFormatState.CurrentCollection = _section.Blocks;
                        result = column.Format(columnFormatState);

                        // columnRestart turns true as soon as any column has received content.
                        columnRestart |= column.HasChildren;

                        // NeedRestart is passed on at once, and DoneAndNewPage stops filling
                        // further columns. A DoneAndNewColumn from any column is remembered, which
                        // later rules out balancing.
                        if (result == FormatResult.NeedRestart)
                        {
                            return FormatResult.NeedRestart;
                        }
                        else if (result == FormatResult.DoneAndNewPage)
                        {
                            break;
                        }
                        else
                        {
                            needNewColumn |= (result == FormatResult.DoneAndNewColumn);
                        }

                        // Once content is placed, single-paragraph mode stops after this column;
                        // in normal mode, later columns may no longer switch to single-paragraph
                        // mode.
                        if (columnRestart)
                        {
                            if (columnFormatState.SingleParagraphMode)
                            {
                                break;
                            }
                            else
                            {
                                columnFormatState.AllowSingleParagraphMode = false;
                            }
                        }
                    }

                    // If no column took anything, the pass is repeated in single-paragraph mode
                    // when the caller allows it; otherwise the section reports OutOfBounds.
                    if (columnRestart)
                    {
                        break;
                    }
                    else if (state.AllowSingleParagraphMode)
                    {
                        columnFormatState.SingleParagraphMode = true;
                    }
                    else
                    {
                        return FormatResult.OutOfBounds;
                    }
                }

                // Balancing needs no page or column break, more than one column, normal mode and
                // the section ending in this fragment. It also needs another section to follow, or
                // endnotes that belong to this section or go at the end of the document.
                if (result != FormatResult.DoneAndNewPage && !needNewColumn &&
                    ChildFrames.First() != ChildFrames.Last() && !columnFormatState.SingleParagraphMode && !HasFollowFragment)
                {
                    if (ParentElement.NextSibling != null || state.Endnotes.Any(e => e.ParentSection == ParentElement ||
                        e.ParentSection.EndnoteSettings.NoteLocation == NoteLocation.EndOfDocument))
                    {
                        // Balance columns.
                        double min = 0;
                        // A guess that leaves content over raises min, and one that fits lowers
                        // max. Example: height 600 tries 300; if that fits, max becomes 300 and
                        // 150 is tried; if 150 overflows, min becomes 150 and 225 is tried.
                        double guess = Bounds.Height / 2;
                        double max = Bounds.Height;

                        if (guess - min > BALANCING_LIMIT)
                        {
                            while (true)
                            {
                                Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, guess);

                                foreach (TextColumn column in ChildFrames)
                                {
                                    column.Clear();
                                    column.Bounds = new Rectangle(column.Bounds.Left, 0, column.Bounds.Width, Bounds.Height);

                                    columnFormatState.CurrentCollection = _section.Blocks;
                                    column.Format(columnFormatState);
                                }

                                if (HasFollowFragment)
                                {
                                    // When the gap is within the limit but the last guess still
                                    // overflows, the columns are formatted again at max, the
                                    // smallest height seen to fit, or the full height if none did.
                                    if (guess - min <= BALANCING_LIMIT)
                                    {
                                        Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, max);

                                        foreach (TextColumn column in ChildFrames)
                                        {
                                            column.Clear();
                                            column.Bounds = new Rectangle(column.Bounds.Left, 0, column.Bounds.Width, Bounds.Height);

                                            columnFormatState.CurrentCollection = _section.Blocks;
                                            column.Format(columnFormatState);
                                        }

                                        break;
                                    }
                                    else
                                    {
                                        min = guess;
                                        guess = (guess + max) / 2;
                                    }
                                }
                                else
                                {
                                    // A guess that fits within the limit is kept as the section
                                    // height.
                                    if (guess - min <= BALANCING_LIMIT)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        max = guess;
                                        guess = (guess + min) / 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The height is reset to the tallest column, replacing the frame height used while
            // formatting.
            CalcHeight();

            // Format Endnotes if we're in last fragment of the section.
            if (!HasFollowFragment)
            {
                // Keep the same order of endnotes across the fragments of the section.
                if (PreviousFragment != null && ((SectionFrame)PreviousFragment).Endnotes != null)
                {
                    // The new Endnotes is built from the previous fragment's Endnotes and inserted
                    // right after it in the frame tree.
                    Endnotes substitutor = ((SectionFrame)PreviousFragment).Endnotes;

                    _endnotes = new Endnotes(this, substitutor);

                    substitutor.InsertAfterSelf(_endnotes);
                }
                else
                {
                    // Otherwise it is built from the endnotes collected in the format state.
                    _endnotes = new Endnotes(this, state.Endnotes);
                }

                // Format endnotes.
                FormatState endnotesFormatState = state.Clone();
                // Endnotes may use single-paragraph mode only if no column received content.
                endnotesFormatState.AllowSingleParagraphMode &= !columnRestart;
                endnotesFormatState.SingleParagraphMode = false;
                endnotesFormatState.Section = _section;

                _endnotes.Format(endnotesFormatState);

                // Adjust height.
                Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width,
                    Bounds.Height + _endnotes.Bounds.Height);
            }

            return result;
        }

        /// <summary>
        /// Endnotes are drawn before the columns, both with this frame's translation and with a
        /// cloned render state that carries the section.
        /// </summary>
        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            tm = tm.Clone();
            tm.Translate(Bounds.Left, Bounds.Top);

            // Pass the section of this frame to the child frames.
            state = state.Clone();
            state.Section = ParentElement as Section;

            if (_endnotes != null)
            {
                _endnotes.Render(renderer, state, tm);
            }

            base.Render(renderer, state, tm);
        }

        public override bool EqualEnds(FrameBase other)
        {
            // Fragments end alike only with the same number of columns, equal bounds for each pair
            // of columns, and last non-empty columns ending in the same element whose last frames
            // also end alike. Two fragments whose columns are all empty count as equal.
            var thisSectionFrame = (SectionFrame)other;

            if (ChildFrames.Count<FrameBase>() != thisSectionFrame.ChildFrames.Count<FrameBase>())
                return false;

            // Check for all columns heights.
            TextColumn column1 = (TextColumn)FirstChild;
            TextColumn column2 = (TextColumn)thisSectionFrame.FirstChild;

            while (column1 != null)
            {
                if (column1.Bounds != column2.Bounds)
                    return false;

                column1 = column1.NextSibling as TextColumn;
                column2 = column2.NextSibling as TextColumn;
            }

            column1 = ChildFrames.LastOrDefault(c => ((TextColumn)c).HasChildren) as TextColumn;
            column2 = thisSectionFrame.ChildFrames.LastOrDefault(c => ((TextColumn)c).HasChildren) as TextColumn;

            if (column1 == null && column2 == null)
                return true;

            if (column1 == null || column2 == null)
                return false;

            if (column1.LastChild.ParentElement != column2.LastChild.ParentElement)
                return false;

            // All conditions are met.
            return column1.LastChild.EqualEnds(column2.LastChild);
        }

        public override void BindWithNext(FrameBase frame)
        {
            base.BindWithNext(frame);

            SectionFrame other = (SectionFrame)frame;

            // The last column is linked to the other fragment's first column whether or not either
            // holds content.
            LastChild.BindWithNext(other.FirstChild);

            // Filled columns are linked only when each fragment has at least one.
            TextColumn thisLastColumn = ChildFrames.LastOrDefault(f => ((TextColumn)f).HasChildren) as TextColumn;
            TextColumn otherFirstColumn = other.ChildFrames.FirstOrDefault(f => ((TextColumn)f).HasChildren) as TextColumn;

            if (thisLastColumn != null && otherFirstColumn != null)
                thisLastColumn.LastChild.BindWithNext(otherFirstColumn.FirstChild);
        }

        public SectionFrame(FramesContainer parent, Section section)
            : base(parent)
        {
            _section = section;
            _endnotes = null;
        }
    }
}
