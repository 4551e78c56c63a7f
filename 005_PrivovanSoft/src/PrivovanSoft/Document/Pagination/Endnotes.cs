/*
 * Lays out the endnotes area under a section's body text on a page: it picks which notes belong
 * here, draws a separator, and then fills note columns. The constructor filters the shared note
 * list by section and note location, and the copy constructor reuses the same list for later
 * pages. Format resumes after the last note reached by the first column, fits the remaining notes
 * into the space the body and footnotes leave, and binary-searches a column height so that the
 * notes spread across several columns. HasFollowFragment tells the caller whether notes remain for
 * a following page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Represents the list of endnotes.
    /// </summary>
    internal sealed class Endnotes : NotesContainer
    {
        private List<NoteEntry> _notes;

        /// <summary>
        /// Creates instance of <see cref="Endnotes"/> class.
        /// </summary>
        /// <param name="parent">Parent frames container.</param>
        /// <param name="items">The list of endnotes.</param>
        public Endnotes(FramesContainer parent, List<NoteEntry> items)
            : base(parent)
        {
            // With no next sibling, the last section also gathers every note whose section places
            // endnotes at the end of the document; other sections keep only their own
            // end-of-section notes.
            if (ParentElement.NextSibling == null)
                _notes = items.Where(p => p.ParentSection == ParentElement || p.ParentSection.EndnoteSettings.NoteLocation == NoteLocation.EndOfDocument).ToList();
            else
                _notes = items.Where(p => p.ParentSection == ParentElement && p.ParentSection.EndnoteSettings.NoteLocation == NoteLocation.EndOfSection).ToList();
        }
        /// <summary>
        /// Creates instance of <see cref="Endnotes"/> class.
        /// </summary>
        /// <param name="parent">Parent frames container.</param>
        /// <param name="prototype">Instance of <see cref="Endnotes"/> to copy from.</param>
        public Endnotes(FramesContainer parent, Endnotes prototype)
            : base(parent)
        {
            // The list reference is shared with the prototype, so both instances index the same
            // note sequence.
            _notes = prototype._notes;
        }
        /// <summary>
        /// Gets a value indicating whether there is the rest of the endnotes to display.
        /// </summary>
        public override bool HasFollowFragment
        {
            get
            {
                // Notes remain when the last placed note text is continued or is not the final
                // entry; FindIndex returning -1 still yields 0 < Count. When nothing was placed
                // yet, any note counts as remaining.
                var lastNote = (LastChild as NotesColumn).FindLastLower() as NoteText;
                if (lastNote != null)
                    return lastNote.HasFollowFragment || _notes.FindIndex(n => n == lastNote.NoteEntry) + 1 < _notes.Count;
                else
                    return _notes.Count > 0;
            }
        }
        /// <summary>
        /// Performs the formatting of the contents of this instance and and its descendants.
        /// </summary>
        /// <param name="state">Formatting state.</param>
        /// <returns>The result of the formatting.</returns>
        public override FormatResult Format(FormatState state)
        {
            double height, minHeight, maxHeight;
            FormatState childState;
            NotesColumn column;
            Page page = (Page)Parent.Parent;
            Section section = (Section)Parent.ParentElement;
            Clear();
            _separator.Clear();
            NoteText cur;
            int start, i;
            bool res;
            bool fitted = false;

            //An endnote or continuation separator line is placed immediately below the main body text section, through the left margin.			
            Bounds = new Rectangle(0, Parent.Bounds.Height, Parent.Bounds.Width, 0);
            _separator.Bounds = new Rectangle(0, 0, Bounds.Width, 0);
            CreateColumns(section, section.EndnoteSettings);

            if (!HasFollowFragment)
                return FormatResult.Done;

            // A note text found in the first column marks where an earlier layout stopped;
            // formatting resumes at that entry, or at the next one when that note was complete,
            // and the continuation separator is used.
            var prevNote = (FirstChild as NotesColumn).FindLastLower() as NoteText;
            start = 0;
            if (prevNote != null)
            {
                start = _notes.FindIndex(n => n == (prevNote.NoteEntry));
                if (!prevNote.HasFollowFragment)
                    start++;
            }

            FormatSeparator(state, prevNote != null ? state.Document.Settings.EndnoteContinuationSeparator : state.Document.Settings.EndnoteSeparator);

            //Endnote area may take the remaining part of the page.
            height = page.TextBounds.Bottom - page.Footnotes.Bounds.Height - Parent.Bounds.Bottom - _separator.Bounds.Height;
            // With no room, the separator is dropped and the area stays at the zero height set
            // above.
            if (height <= 0)
            {
                _separator.Clear();
                _separator.Bounds = new Rectangle(0, 0, Bounds.Width, 0);
                return FormatResult.Done;
            }
            minHeight = 0;
            maxHeight = height;
            // Notes are laid out with no wrapping, floating shapes, nested notes or page and
            // column breaks.
            childState = state.Clone();
            childState.TextWrapping = null;
            childState.AllowFloatings = false;
            childState.AllowNotes = false;
            childState.AllowPageAndColumnBreak = false;
            childState.SingleParagraphMode = false;
            childState.CurrentCollection = null;
            childState.CurrentElement = null;

            // Each pass clears the columns, gives them the trial height, refills them from start,
            // and then narrows the height range.
            while (true)
            {
                foreach (NotesColumn item in ChildFrames)
                {
                    item.Clear();
                    item.Bounds = new Rectangle(item.Bounds.Left, _separator.Bounds.Height, item.Bounds.Width, height);
                }
                childState.AllowSingleParagraphMode = state.AllowSingleParagraphMode;
                res = false;
                i = start;
                column = (NotesColumn)ChildFrames.First();
                while (i < _notes.Count)
                {
                    NoteEntry note = _notes[i];
                    cur = new NoteText(column, note);
                    column.AddChild(cur);
                    childState.CurrentCollection = note.Note.Blocks;
                    cur.Format(childState);

                    // An empty note text for a note with blocks means nothing fitted, so it is
                    // removed and the same note is tried in the next column; the loop stops at the
                    // last column.
                    if (!cur.HasChildren && note.Note.Blocks.Count > 0)
                    {
                        // We lost one iteration here in case of FormatState.AllowSingleParagraphMode is set
                        // That is why here we could have inavailable notes
                        cur.TruncateBeforeSelf();
                        if (column.NextSibling == null)
                            break;
                        column = (NotesColumn)column.NextSibling;
                        continue;
                    }
                    res = true;
                    if (childState.SingleParagraphMode)
                        break;
                    childState.AllowSingleParagraphMode = false;

                    // A continued note keeps index i so that its remainder goes into the next
                    // column.
                    if (cur.HasFollowFragment)
                    {
                        if (column.NextSibling == null)
                            break;
                        column = (NotesColumn)column.NextSibling;
                    }
                    else
                        i++;
                }
                // When nothing fitted at all, the pass is repeated in single-paragraph mode if the
                // caller allows it.
                if (!res && state.AllowSingleParagraphMode)
                {
                    childState.SingleParagraphMode = true;
                    continue;
                }
                // A single column, or single-paragraph mode, needs no balancing, so the search
                // stops after the first fill.
                if (LastChild == FirstChild || childState.SingleParagraphMode)
                    break;
                if (minHeight == maxHeight)
                {
                    fitted = true;
                    break;
                }

                // Overflow raises the height toward maxHeight and fitting lowers it toward
                // minHeight. Example: max 400; at 400 everything fits, so max becomes 400 and the
                // height 200; at 200 there is overflow, so min becomes 200 and the height 300; the
                // search goes on until the gap is 2 or less.
                if (HasFollowFragment)
                {
                    // When the gap to the maximum is 2 or less, the height jumps to the maximum
                    // and the next pass ends through minHeight == maxHeight.
                    if (maxHeight - height <= 2)
                    {
                        height = maxHeight;
                        minHeight = maxHeight;
                    }
                    else
                    {
                        minHeight = height;
                        height = (height + maxHeight) / 2;
                    }
                }
                else
                {
                    if (height - minHeight <= 2)
                    {
                        fitted = true;
                        break;
                    }
                    maxHeight = height;
                    height = (height + minHeight) / 2;
                }
            }

            // Without a balanced fit, the height shrinks to the lowest bottom among filled
            // columns, but not below minHeight or above maxHeight, and every column gets that
            // height.
            if (!fitted)
            {
                height = minHeight;

                foreach (var item in ChildFrames.Where(p => (p as NotesColumn).HasChildren))
                    height = Math.Max(height, (item as NotesColumn).LastChild.Bounds.Bottom);

                height = Math.Min(maxHeight, height);
                foreach (var item in ChildFrames)
                    item.Bounds = new Rectangle(item.Bounds.Left, item.Bounds.Top, item.Bounds.Width, height);
            }

            //At the end.
            if (res)
                Bounds = new Rectangle(0, Parent.Bounds.Height, Parent.Bounds.Width, height + _separator.Bounds.Height);
            else
            {
                Bounds = new Rectangle(0, Parent.Bounds.Height, Parent.Bounds.Width, 0);
                _separator.Clear();
                _separator.Bounds = new Rectangle(0, 0, Bounds.Width, 0);
            }

            return FormatResult.Done;
        }
    }
}
