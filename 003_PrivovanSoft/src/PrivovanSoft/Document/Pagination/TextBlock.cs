/*
 * Fills a block frame by creating and formatting frames for consecutive elements of a collection.
 * It starts where the previous fragment stopped and continues until an element reports Done, a new
 * column, a new page, or overflow. Tables of entries are entered and left transparently, so their
 * entries flow inline, and empty ones are ignored when deciding whether content remains. After
 * filling, a trailing keep-with-next paragraph is split or pushed out together with its chain, and
 * paragraph anchors are fixed outside table cells.
 */
using System.Linq;

namespace PrivovanSoft.Document.Pagination
{
    internal class TextBlock : FramesContainer
    {
        public override Element ParentElement
        {
            get { return Parent != null ? Parent.ParentElement : null; }
        }

        /// <summary>
        /// Gets an indication that this block contains next fragment.
        /// </summary>
        public override bool HasFollowFragment
        {
            get
            {
                FrameBase lastLower = FindLastLower();

                // No frame laid out yet: content remains if the first content collection has any
                // element other than an empty table of entries.
                if (lastLower == null)
                {
                    var content = ParentElement is IContentElement ? ((IContentElement)ParentElement).Content.FirstOrDefault() : null;
                    if (content != null)
                        return content.GetElements(false).Any(e => !(e is TableOfEntries) ||
                            (e as TableOfEntries).Entries.Count > 0);
                    return false;
                }

                // Otherwise content remains if the last frame continues, if it has later siblings,
                // or if its enclosing table of entries has later siblings; empty tables of entries
                // never count.
                if (lastLower.HasFollowFragment)
                    return true;

                if (lastLower.ParentElement.SiblingsAfter(false).Any(e => !(e is TableOfEntries) ||
                    (e as TableOfEntries).Entries.Count > 0))
                    return true;

                if (lastLower.ParentElement.Parent is TableOfEntries)
                {
                    if (lastLower.ParentElement.Parent.SiblingsAfter(false).Any(e => !(e is TableOfEntries) ||
                    (e as TableOfEntries).Entries.Count > 0))
                        return true;
                }
                return false;
            }
        }

        public override FormatResult Format(FormatState state)
        {
            // Works on a clone, so changes to the element cursor and modes stay out of the
            // caller's state.
            FormatState blockState = state.Clone();
            FrameBase lastLower = this.FindLastLower();
            // Resumes after the last laid-out frame: the same element if it continues, else its
            // next sibling, within its collection.
            if (lastLower != null)
            {
                blockState.CurrentCollection = lastLower.ParentElement.ParentCollection;
                blockState.CurrentElement = (lastLower.HasFollowFragment ? lastLower.ParentElement : lastLower.ParentElement.NextSibling);
            }
            else
            {
                blockState.CurrentElement = blockState.CurrentCollection.GetFirstElement();
            }

            FormatResult result = FormatResult.Done;
            FrameBase frame;

            while (true)
            {
                // Steps into the table of entries' own collection.
                if (blockState.CurrentElement is TableOfEntries)
                {
                    var tableOfEntries = (TableOfEntries)blockState.CurrentElement;
                    blockState.CurrentCollection = tableOfEntries.Entries;
                    blockState.CurrentElement = tableOfEntries.Entries.GetFirstElement();
                }
                else if (blockState.CurrentElement == null)
                {
                    // At the end of a collection, a table of entries is left for its next sibling;
                    // at top level the block is finished.
                    if (!(blockState.CurrentCollection.Parent is TableOfEntries))
                        break;

                    blockState.CurrentElement = blockState.CurrentCollection.Parent.NextSibling;
                    blockState.CurrentCollection = blockState.CurrentCollection.Parent.ParentCollection;
                }
                else
                {
                    frame = blockState.CurrentElement.CreateFrame(this, blockState);
                    AddChild(frame);
                    result = frame.Format(blockState);
                    if (result == FormatResult.NeedRestart)
                        return FormatResult.NeedRestart;

                    // These results stop the filling; any other result moves on to the next
                    // element.
                    if (result == FormatResult.Done || result == FormatResult.DoneAndNewColumn || result == FormatResult.DoneAndNewPage)
                        break;

                    // The overflowing frame is truncated and the block ends as Done.
                    if (result == FormatResult.OutOfBounds)
                    {
                        frame.TruncateBeforeSelf();
                        result = FormatResult.Done;
                        break;
                    }

                    // Single-paragraph mode applies only to the first element laid out in the
                    // block.
                    blockState.AllowSingleParagraphMode = false;
                    blockState.SingleParagraphMode = false;
                    blockState.CurrentElement = blockState.CurrentElement.NextSibling;
                }
            }

            if ((LastChild is ParagraphFrame))
            {
                ParagraphFrame paragraphFrame = (ParagraphFrame)LastChild;
                // Keep-with-next applies only when the last paragraph is complete, has a next
                // sibling, and that sibling isn't a paragraph with PageBreakBefore.
                if (paragraphFrame.ParagraphFormat.KeepWithNext.Value && !LastChild.HasFollowFragment && paragraphFrame.ParentElement.NextSibling != null)
                {
                    Paragraph paragraph = paragraphFrame.ParentElement.NextSibling as Paragraph;
                    if (paragraph == null || !paragraph.ParagraphFormat.GetInheritedData(true).PageBreakBefore.Value)
                    {
                        bool truncated = false;
                        // If lines may split, the paragraph is truncated at a line instead.
                        // Example: with 5 lines and widow control the cut is before the
                        // second-to-last line, without it before the last; 2 or 3 lines are cut
                        // only without widow control; 1 line is never cut.
                        if (!paragraphFrame.ParagraphFormat.KeepLinesTogether.Value)
                        {
                            int lineCount = paragraphFrame.ChildFrames.Count<FrameBase>();
                            if (lineCount >= 4)
                            {
                                if (paragraphFrame.ParagraphFormat.WidowControl.Value)
                                {
                                    paragraphFrame.LastChild.PreviousSibling.TruncateBeforeSelf();
                                }
                                else
                                {
                                    paragraphFrame.LastChild.TruncateBeforeSelf();
                                }
                                paragraphFrame.CalcBounds(state);
                                truncated = true;
                            }
                            else if (lineCount >= 2 && !paragraphFrame.ParagraphFormat.WidowControl.Value)
                            {
                                paragraphFrame.LastChild.TruncateBeforeSelf();
                                paragraphFrame.CalcBounds(state);
                                truncated = true;
                            }
                        }

                        // Otherwise the block is cut after the last frame before the chain of
                        // keep-with-next paragraphs, so the whole chain leaves together.
                        if (!truncated)
                        {
                            FrameBase previousFrame = paragraphFrame.PreviousSibling;
                            while (previousFrame is ParagraphFrame && ((ParagraphFrame)previousFrame).ParagraphFormat.KeepWithNext.Value)
                            {
                                previousFrame = previousFrame.PreviousSibling;
                            }
                            if (previousFrame != null)
                            {
                                previousFrame.TruncateAfterSelf();
                            }
                            else
                            {
                                // A chain that starts the block is cleared only when the section
                                // isn't the first, or when the block is in a table cell without
                                // single-paragraph mode allowed; otherwise it stays.
                                SectionFrame sectionFrame = this.Ancestors(false).FirstOrDefault((FrameBase f) => f is SectionFrame) as SectionFrame;
                                if (sectionFrame != null && (sectionFrame.PreviousSibling != null || (state.TableCell != null && !state.AllowSingleParagraphMode)))
                                {
                                    this.Clear();
                                }
                            }
                        }
                    }
                }
            }

            // Anchor items are fixed for every descendant paragraph, but only outside table cells.
            if ((state.AllowFloatings || state.AllowNotes))
            {
                if ((state.TableCell == null))
                {
                    foreach (FrameBase descendant in Descendants(false).Where((FrameBase f) => f is ParagraphFrame))
                    {
                        ((ParagraphFrame)descendant).FixAnchorItems(state);
                    }
                }
            }
            // New-column and new-page results propagate; everything else, including Done, becomes
            // DoneAndContinue.
            if ((result == FormatResult.DoneAndNewColumn || result == FormatResult.DoneAndNewPage))
                return result;

            return FormatResult.DoneAndContinue;
        }

        public TextBlock(FramesContainer parent) : base(parent) { }
    }
}
