/*
 * Lays out and draws one line of a paragraph. Format places the line at the paragraph's top or
 * under the previous line and fills it with one full-width TextRegion. CalcHeightAndLineGap then
 * sizes the line by the paragraph's line-spacing rule, and CheckForVerticalOverflow tests it
 * against the enclosing TextBlock. When a text-wrapping object splits the line around obstacles,
 * each region is formatted again, and the line is moved down step by step until content fits or
 * the block runs out. FormatAnchorItems formats floating frames and registers footnotes anchored
 * in the line, and BindWithNext links this line's fragments to the next line.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Linq;

using PrivovanSoft.Document.Drawing;

#endregion

namespace PrivovanSoft.Document.Pagination
{
    internal class TextLine : FramesContainer
    {
        /// <summary>
        /// Distance moved down on each try when wrapping leaves no region that can take content.
        /// </summary>
        private const double SEARCHING_STEP = 2;

        public override Element ParentElement
        {
            get { return this.Parent.ParentElement; }
        }

        /// <summary>
        /// True only when every child region reports a follow fragment; a line with no regions also
        /// yields true, because FirstOrDefault returns null.
        /// </summary>
        public override bool HasFollowFragment
        {
            get { return this.ChildFrames.FirstOrDefault(f => !((TextRegion)f).HasFollowFragment) == null; }
        }

        /// <summary>
        /// A region counts as text if it ends in a paragraph mark, or if its first non-list inline
        /// frame is not a termination, or is a termination other than a column or page break. A
        /// region holding only list frames counts as no text. CalcHeightAndLineGap collapses lines
        /// without text to zero height.
        /// </summary>
        public bool HasText
        {
            get
            {
                return this.ChildFrames.Any
                    (
                        r =>
                        {
                            if (((TextRegion)r).LastChild is ParagraphMarkFrame)
                                return true;

                            InlineFrame frame = ((TextRegion)r).ChildFrames.FirstOrDefault(f => !((InlineFrame)f).IsList) as InlineFrame;
                            if (frame == null)
                                return false;

                            if (!frame.IsTermination)
                                return true;

                            if (frame is SpecialCharacterFrame)
                            {
                                SpecialCharacterType type = ((SpecialCharacterFrame)frame).CharacterType;
                                return type != SpecialCharacterType.ColumnBreak && type != SpecialCharacterType.PageBreak;
                            }

                            return true;
                        }
                    );
            }
        }

        public TextLine(FramesContainer parent)
            : base(parent) { }

        /// <summary>
        /// Returns the largest gap reported by the regions; in Exactly mode it stays 0 and the
        /// height is fixed, but the children are still measured. Otherwise top and bottom both
        /// start at 0, so top can only go negative. Children are shifted by -top so the highest one
        /// sits at the line's top. AtLeast example: children span 0..10 and spacing is 14, so
        /// height 10 &lt; 14 and top becomes -4. Children then move down by 4, and the line is 14
        /// high.
        /// </summary>
        private double CalcHeightAndLineGap()
        {
            ParagraphFormatData paragraphFormat = ((ParagraphFrame)this.Parent).ParagraphFormat;
            double lineGap = 0;

            if (paragraphFormat.LineSpacingRule.Value == LineSpacingRule.Exactly)
            {
                this.Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, this.Bounds.Width, paragraphFormat.LineSpacing.Value);
                foreach (TextRegion child in this.ChildFrames)
                    child.CalcHeightAndLineGap();
            }
            else
            {
                double top = 0, bottom = 0;
                foreach (TextRegion child in this.ChildFrames)
                {
                    double gap = child.CalcHeightAndLineGap();
                    lineGap = Math.Max(lineGap, gap);

                    top = Math.Min(top, child.Bounds.Top);
                    bottom = Math.Max(bottom, child.Bounds.Bottom + gap);
                }

                if (paragraphFormat.LineSpacingRule.Value == LineSpacingRule.AtLeast)
                {
                    double height = bottom - top;
                    if (height < paragraphFormat.LineSpacing.Value)
                        top -= (paragraphFormat.LineSpacing.Value - height);
                }

                foreach (TextRegion child in this.ChildFrames)
                    child.Bounds = new Rectangle(child.Bounds.Left, child.Bounds.Top - top, child.Bounds.Width, child.Bounds.Height);
                this.Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, this.Bounds.Width, bottom - top);
            }

            if (!this.HasText)
                this.Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, this.Bounds.Width, 0);

            return lineGap;
        }

        /// <summary>
        /// The line's bottom is taken relative to the nearest TextBlock, which First requires to
        /// exist. Padding is added only on the last fragment: outside a table cell it is the bottom
        /// border width plus spacing, inside a cell it is the bottom margin. Outside cells the
        /// trailing gap is subtracted. Example: bottom 100, padding 2, gap 3 and block height 99
        /// give 99 &gt; 99, which is false, so the line fits.
        /// </summary>
        private bool CheckForVerticalOverflow(FormatState state, double lineGap)
        {
            double bottomPadding = 0;
            if (!this.HasFollowFragment)
            {
                ParagraphFrame frame = (ParagraphFrame)this.Parent;
                bottomPadding = state.TableCell == null ? frame.Borders[(int)SingleBorderType.Bottom].RenderedWidth + frame.Borders[(int)SingleBorderType.Bottom].Spacing : frame.Margins.Bottom;
            }

            TextBlock textBlock = (TextBlock)this.Ancestors(false).First(c => c is TextBlock);
            Rectangle relativeBounds = this.GetRelativeBounds(relativeTo => relativeTo is TextBlock);
            return relativeBounds.Bottom + bottomPadding - (state.TableCell == null ? lineGap : 0) > textBlock.Bounds.Height;
        }

        /// <summary>
        /// With outOfBounds set, behind-text and in-front-of-text floats are skipped and notes are
        /// not handled at all. With no page, or with floats and notes both disallowed, nothing is
        /// done.
        /// </summary>
        public FormatResult FormatAnchorItems(FormatState state, bool outOfBounds)
        {
            if (state.Page == null || (!state.AllowFloatings && !state.AllowNotes))
                return FormatResult.DoneAndContinue;

            foreach (TextRegion region in this.ChildFrames)
            {
                foreach (InlineFrame item in region.ChildFrames)
                {
                    if (item is FloatingFrame && state.AllowFloatings)
                    {
                        WrappingStyle wrappingStyle = ((FloatingLayout)((ShapeBase)item.ParentElement).Layout).WrappingStyle;
                        if (outOfBounds && (wrappingStyle == WrappingStyle.BehindText || wrappingStyle == WrappingStyle.InFrontOfText))
                            continue;

                        // NeedRestart and OutOfBounds stop the scan at once; any other result
                        // moves on to the next item.
                        FormatResult result = item.Format(state);
                        if (result == FormatResult.NeedRestart || result == FormatResult.OutOfBounds)
                            return result;

                        continue;
                    }

                    if (item.IsNote && !outOfBounds && state.AllowNotes)
                    {
                        Note note = (Note)item.ParentElement.Parent;
                        if (note.NoteType == NoteType.Footnote)
                        {
                            // Only the first frame of a note's run is handled, that is, one whose
                            // previous frame belongs to another element.
                            if (item.Previous == null || item.Previous.ParentElement != note)
                            {
                                FootnoteItem footnoteItem = state.Footnotes.FirstOrDefault(f => f.NoteEntry.Note == note);
                                // A newly seen footnote is appended and NeedRestart is returned,
                                // so layout runs again with the note in place. If the last known
                                // footnote was already rejected, the new one is marked rejected
                                // instead of restarting.
                                if (footnoteItem == null)
                                {
                                    FootnoteItem lastFootnote = state.Footnotes.Count > 0 ? state.Footnotes[state.Footnotes.Count - 1] : null;

                                    footnoteItem = new FootnoteItem { NoteEntry = new NoteEntry { Note = note, ParentPage = state.Page, ParentSection = state.Section } };
                                    state.Footnotes.Add(footnoteItem);

                                    if (lastFootnote == null || lastFootnote.State != AnchorState.Rejected)
                                        return FormatResult.NeedRestart;

                                    footnoteItem.State = AnchorState.Rejected;
                                }

                                // A rejected footnote pushes its line out of the block, except in
                                // single-paragraph mode.
                                if (footnoteItem.State == AnchorState.Rejected && !state.SingleParagraphMode)
                                    return FormatResult.OutOfBounds;
                            }
                        }
                    }
                }
            }

            return FormatResult.DoneAndContinue;
        }

        /// <summary>
        /// Discards any earlier regions and lays the content into one region the full width of the
        /// line. On overflow, FitTextToBounds gets a chance to squeeze the text in. Format calls
        /// this again whenever wrapping falls back to the plain layout.
        /// </summary>
        private FormatResult PrimaryFormatting(FormatState state)
        {
            this.Clear();

            TextRegion region = new TextRegion(this);
            region.Bounds = new Rectangle(0, 0, this.Bounds.Width, 0);
            this.AddChild(region);

            FormatResult result = region.Format(state);
            if (result == FormatResult.OutOfBounds)
                result = region.FitTextToBounds(state);

            return result;
        }

        public override FormatResult Format(FormatState state)
        {
            ParagraphFormatData paragraphFormat = ((ParagraphFrame)this.Parent).ParagraphFormat;

            // Until some earlier fragment holds text, the line starts at the parent's top margin
            // and uses a positive special indentation as a first-line indent. Later lines start at
            // the previous sibling's bottom and use a negative value as a hanging indent. With
            // -18, the first line starts at 0 and later lines at 18. Width never drops below 0.
            if (this.IsMasterFragment || !this.FragmentsBefore(false).Any(f => ((TextLine)f).HasText))
            {
                double specialIndentation = Math.Max(0, paragraphFormat.SpecialIndentation.Value);
                this.Bounds = new Rectangle(specialIndentation, this.Parent.Margins.Top, Math.Max(0, this.Parent.Bounds.Width - specialIndentation), 0);
            }
            else
            {
                double prevBottom = this.PreviousSibling == null ? 0 : this.PreviousSibling.Bounds.Bottom;
                double indentation = -Math.Min(0, paragraphFormat.SpecialIndentation.Value);
                this.Bounds = new Rectangle(indentation, prevBottom, Math.Max(0, this.Parent.Bounds.Width - indentation), 0);
            }

            FormatResult result = this.PrimaryFormatting(state);
            // Height must be known before the overflow check, which reads the line's bottom.
            double lineGap = this.CalcHeightAndLineGap();

            if (!state.AllowVerticalOverflow && this.CheckForVerticalOverflow(state, lineGap))
            {
                result = FormatResult.OutOfBounds;
            }
            else
            {
                if (state.TextWrapping != null && state.AllowTextWrapping)
                {
                    // Updated means Wrap has replaced the single region with regions placed around
                    // obstacles, so each region is formatted again.
                    if (state.TextWrapping.Wrap(this, lineGap) == WrapResult.Updated)
                    {
                        bool done = false;
                        do
                        {
                            result = FormatResult.DoneAndContinue;
                            bool needBreak = false;
                            // A region that overflows is emptied and the next one tried. The first
                            // region that accepts content sets needBreak, and a result other than
                            // DoneAndContinue ends the scan.
                            foreach (TextRegion textRegion in this.ChildFrames)
                            {
                                FormatResult res = textRegion.Format(state);
                                if (res == FormatResult.OutOfBounds)
                                {
                                    textRegion.Clear();
                                    continue;
                                }

                                needBreak = true;
                                if (res != FormatResult.DoneAndContinue)
                                {
                                    result = res;
                                    break;
                                }
                            }

                            // Once some region took content, the line is measured again. If it now
                            // overflows, the plain single-region layout is restored and
                            // OutOfBounds reported.
                            if (needBreak)
                            {
                                lineGap = this.CalcHeightAndLineGap();
                                if (!state.AllowVerticalOverflow && this.CheckForVerticalOverflow(state, lineGap))
                                {
                                    this.PrimaryFormatting(state);
                                    this.CalcHeightAndLineGap();
                                    result = FormatResult.OutOfBounds;
                                }
                                break;
                            }

                            WrapResult wrapResult;
                            // No region took content, so the line moves down. On the first line
                            // the whole paragraph frame moves; later lines move only themselves.
                            // This stops with OutOfBounds when the line runs past the block, or
                            // with the plain layout when Wrap returns Primary. On Updated it
                            // returns to the outer loop to try the new regions.
                            do
                            {
                                if (this.PreviousSibling == null)
                                {
                                    Rectangle bounds = this.Parent.Bounds;
                                    this.Parent.Bounds = new Rectangle(bounds.Left, bounds.Top + TextLine.SEARCHING_STEP, bounds.Width, bounds.Height);
                                }
                                else
                                {
                                    this.Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top + TextLine.SEARCHING_STEP, this.Bounds.Width, this.Bounds.Height);
                                }

                                if (!state.AllowVerticalOverflow && this.CheckForVerticalOverflow(state, lineGap))
                                {
                                    this.PrimaryFormatting(state);
                                    this.CalcHeightAndLineGap();
                                    result = FormatResult.OutOfBounds;
                                    done = true;
                                    break;
                                }

                                wrapResult = state.TextWrapping.Wrap(this, lineGap);
                                if (wrapResult == WrapResult.Primary)
                                {
                                    result = this.PrimaryFormatting(state);
                                    this.CalcHeightAndLineGap();
                                    done = true;
                                    break;
                                }
                            } while (wrapResult != WrapResult.Updated);
                        } while (!done);
                    }
                }
            }

            // With horizontal overflow allowed, the line widens to the right edge of its
            // widest-reaching region.
            if (state.AllowHorizontalOverflow)
            {
                foreach (TextRegion child in this.ChildFrames)
                    this.Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, Math.Max(this.Bounds.Width, child.Bounds.Right), this.Bounds.Height);
            }

            return result;
        }

        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            // The translation goes on a clone, so children draw relative to the line's top-left
            // corner.
            tm = tm.Clone();
            tm.Translate(this.Bounds.Left, this.Bounds.Top);

            base.Render(renderer, state, tm);
        }

        public override void BindWithNext(FrameBase frame)
        {
            base.BindWithNext(frame);

            TextLine textLine = (TextLine)frame;
            // Besides the region link, the last inline frame of the last non-empty region is
            // linked to the first frame of the next line's first non-empty region. This skips
            // empty regions. Last and First throw if either line has no non-empty region.
            this.LastChild.BindWithNext(textLine.FirstChild);

            TextRegion lastRegion = (TextRegion)(this.ChildFrames as IEnumerable<FrameBase>).Last(f => ((TextRegion)f).HasChildren);
            TextRegion firstRegion = (TextRegion)(textLine.ChildFrames as IEnumerable<FrameBase>).First(f => ((TextRegion)f).HasChildren);
            lastRegion.LastChild.BindWithNext(firstRegion.FirstChild);
        }
    }
}
