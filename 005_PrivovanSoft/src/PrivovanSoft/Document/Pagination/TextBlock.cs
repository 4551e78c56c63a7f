/*
 * Fills a frame with paragraph and table frames, walking the document tree from where the last
 * placed block ended, stepping into content elements and back out of nested blocks. Format stops
 * at the first block that finishes or does not fit; a block that does not fit is truncated and
 * treated as done. It then applies keep-with-next and widow rules to the trailing paragraph,
 * truncating earlier frames or clearing the block, and fixes anchored items when floatings or
 * notes are allowed outside a table cell. HasFollowFragment reports whether renderable content
 * remains after what was placed.
 */
using PrivovanSoft.Document.GraphicsAux;
using PrivovanSoft.Document.Tables;
using System;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Represents frame which can contain other frames.
    /// </summary>
    internal partial class TextBlock : FramesContainer
    {
        public TextBlock(FramesContainer parent) : base(parent)
        {
        }

        /// <summary>
        /// Returns a document element that is associated to the current frame.
        /// </summary>
        public override Element ParentElement
        {
            get
            {
                // A block with no parent has no element.
                if (Parent != null)
                    return Parent.ParentElement;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the frame has a next fragment with contents
        /// that follows the current fragment.
        /// </summary>
        public override bool HasFollowFragment
        {
            get
            {

                FrameBase lastChildFrame = FindLastLower();
                if (lastChildFrame == null)
                {
                    ElementCollection content;
                    // Nothing placed yet: content follows only if the parent's first content
                    // collection holds an element the cached predicate accepts; First throws on an
                    // empty content list.
                    return (ParentElement is IContentElement &&
                        (content = ((IContentElement)ParentElement).Content.First()) != null) &&
                        content.GetElements(true).Any(TextBlock.uh.pez ?? (TextBlock.uh.pez = new Func<Element, bool>(TextBlock.uh.pey.pfc)));
                }

                // Otherwise content follows if the last frame continues or its block has a next
                // renderable block.
                return lastChildFrame.HasFollowFragment ||
                    (lastChildFrame.ParentElement as Block).NextRenderableBlock(true) != null;
            }
        }

        /// <summary>
        /// Positions contents of this frame.
        /// </summary>
        /// <param name="state"> Object that contains formatting state.</param>
        /// <returns>Result of formatting the contents of the frame.</returns>
        public override FormatResult Format(FormatState state)
        {
            // The walk changes a clone, so the caller's state is left untouched.
            FormatState current = state.Clone();
            // Resumes at the last block again if it continues, otherwise at its next sibling; an
            // empty block starts at the first element of the current collection.
            if (FindLastLower() is FrameBase lastLower)
            {
                current.CurrentCollection = lastLower.ParentElement.ParentCollection;
                current.CurrentElement = (lastLower.HasFollowFragment ?
                    lastLower.ParentElement : ((Element)lastLower.ParentElement.NextSibling));
            }
            else
            {
                current.CurrentElement = current.CurrentCollection.GetFirstElement();
            }
            FormatResult result = FormatResult.Done;
            while (true)
            {
                if (current.CurrentElement is Paragraph || current.CurrentElement is Table)
                {
                    FrameBase frame = current.CurrentElement.CreateFrame(this, current);
                    AddChild(frame);
                    result = frame.Format(current);
                    // NeedRestart is passed up at once; frames added so far stay in place.
                    if (result == FormatResult.NeedRestart)
                    {
                        return FormatResult.NeedRestart;
                    }
                    else if (result == FormatResult.Done || result == FormatResult.DoneAndNewColumn ||
                        result == FormatResult.DoneAndNewPage)
                    {
                        break;
                    }
                    else if (result == FormatResult.OutOfBounds)
                    {
                        // The block that did not fit is truncated with TruncateBeforeSelf, and the
                        // walk ends as Done.
                        frame.TruncateBeforeSelf();
                        result = FormatResult.Done;
                        break;
                    }
                    else
                    {
                        // Any other result moves to the next block, and single-paragraph mode ends
                        // after the first block.
                        current.AllowSingleParagraphMode = false;
                        current.SingleParagraphMode = false;
                        current.CurrentElement = current.CurrentElement.NextSibling;
                    }
                }
                else if (current.CurrentElement is IContentElement)
                {
                    if (current.CurrentElement is TableOfEntries)
                    {
                        // Set on entering a table of entries and cleared on leaving it below.
                        current.InlineFlags |= InlineFlags.TableOfEntries;
                    }
                    // Steps into the element's first content collection.
                    current.CurrentCollection = ((IContentElement)current.CurrentElement).Content.First();
                    current.CurrentElement = current.CurrentCollection.GetFirstElement();
                }
                else if (current.CurrentCollection.Parent is Block)
                {
                    if (current.CurrentCollection.Parent is TableOfEntries)
                    {
                        current.InlineFlags &= ~InlineFlags.TableOfEntries;
                    }
                    // End of a nested collection: continue after the block that owns it.
                    current.CurrentElement = current.CurrentCollection.Parent.NextSibling;
                    current.CurrentCollection = current.CurrentCollection.Parent.ParentCollection;
                }
                else
                {
                    break;
                }
            }
            ParagraphFrame paragraphFrame;
            // Runs at most once, since every path ends in break.
            while (LastChild is ParagraphFrame)
            {
                paragraphFrame = ((ParagraphFrame)LastChild);
                Block block = paragraphFrame.ParentElement as Block;
                // Nothing to keep when the paragraph lacks keep-with-next, continues on, or has no
                // next renderable block.
                if (!paragraphFrame.ParagraphFormat.KeepWithNext.Value || LastChild.HasFollowFragment ||
                    block.NextRenderableBlock(true) == null)
                {
                    break;
                }
                if (block.NextRenderableBlock(true) is Paragraph nextParagraph)
                {
                    if (nextParagraph.ParagraphFormat.GetInheritedData(true).PageBreakBefore.Value)
                    {
                        break;
                    }
                }
                int lineCount;
                // A paragraph whose lines may split is cut instead of moved: with 4 or more lines,
                // from the next-to-last line under widow control or from the last line otherwise;
                // with 2 or 3 lines only without widow control.
                if (!paragraphFrame.ParagraphFormat.KeepLinesTogether.Value)
                {
                    lineCount = paragraphFrame.ChildFrames.Count();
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
                        break;
                    }
                    if (lineCount >= 2 && !paragraphFrame.ParagraphFormat.WidowControl.Value)
                    {
                        paragraphFrame.LastChild.TruncateBeforeSelf();
                        paragraphFrame.CalcBounds(state);
                        break;
                    }
                }
                // Skips back over preceding keep-with-next paragraphs; e.g. P1, P2 (keep), P3
                // (keep, last) truncates after P1.
                FrameBase previous = paragraphFrame.PreviousSibling;
                while (previous is ParagraphFrame && ((ParagraphFrame)previous).ParagraphFormat.KeepWithNext.Value)
                {
                    previous = previous.PreviousSibling;
                }
                if (previous != null)
                {
                    previous.TruncateAfterSelf();
                }
                else
                {
                    SectionFrame section = Ancestors(false).FirstOrDefault(TextBlock.uh.pfa ??
                        (TextBlock.uh.pfa = new Func<FrameBase, bool>(TextBlock.uh.pey.pfc))) as SectionFrame;
                    // With no earlier frame the content stays unless the section frame has a
                    // previous sibling, or the block is in a table cell without single-paragraph
                    // allowance; then Clear empties the block.
                    if (section == null || section.PreviousSibling == null &&
                        (state.TableCell == null || state.AllowSingleParagraphMode))
                    {
                        break;
                    }

                    Clear();
                }
                break;
            }
            if (state.AllowFloatings || state.AllowNotes)
            {
                if (state.TableCell == null)
                {
                    // Anchor items are fixed only outside table cells.
                    foreach (FrameBase descendant in Descendants(false).Where(TextBlock.uh.pfb ??
                        (TextBlock.uh.pfb = new Func<FrameBase, bool>(TextBlock.uh.pey.pfd))))
                    {
                        ((ParagraphFrame)descendant).FixAnchorItems(state);
                    }
                }
            }
            // Only DoneAndNewColumn and DoneAndNewPage pass through; every other result is
            // reported as DoneAndContinue.
            if (result != FormatResult.DoneAndNewColumn && result != FormatResult.DoneAndNewPage)
            {
                return FormatResult.DoneAndContinue;
            }
            return result;
        }

        [Serializable]
        private sealed partial class uh
        {
            /// <summary>
            /// Single shared instance whose methods back the cached delegates below.
            /// </summary>
            public static readonly TextBlock.uh pey = new TextBlock.uh();

            public static Func<Element, bool> pez;

            public static Func<FrameBase, bool> pfa;

            public static Func<FrameBase, bool> pfb;
        }
    }
}
