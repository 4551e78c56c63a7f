/*
 * Abstract area that holds a page's notes, either directly as NoteText children or inside
 * NotesColumn children, plus a separator block. Subclasses call CreateColumns to lay out columns
 * and FormatSeparator to measure the separator. GetNotes flattens both layouts into one sequence
 * of notes, and rendering draws nothing when that sequence is empty.
 */
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    internal abstract class NotesContainer : FramesContainer
    {
        protected const double BALANCING_LIMIT = 2d;
        protected TextBlock _separator;

        public NotesContainer(FramesContainer parent) : base(parent)
        {
            _separator = new TextBlock(this);
        }

        #region Properties

        public override Element ParentElement
        {
            get { return Parent.ParentElement; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Yields notes in document order or, with reverse set, from the last column's last note
        /// backwards; children that are neither columns nor notes are skipped.
        /// </summary>
        public IEnumerable<NoteText> GetNotes(bool reverse)
        {
            for (FrameBase child = (reverse) ? LastChild : FirstChild;
                child != null;
                child = (reverse) ? child.PreviousSibling : child.NextSibling)
            {
                if (child is NotesColumn)
                {
                    foreach (FrameBase ch in (reverse ? ((NotesColumn)child).ChildFrames.Reverse() : ((NotesColumn)child).ChildFrames))
                    {
                        if (ch is NoteText)
                        {
                            yield return (NoteText)ch;
                        }
                    }
                }
                else if (child is NoteText)
                {
                    yield return (NoteText)child;
                }
            }
        }

        /// <summary>
        /// Passes truncation on to the first child, then unbinds this container on both sides.
        /// </summary>
        public override void TruncateBeforeSelf()
        {
            if (FirstChild != null)
                FirstChild.TruncateBeforeSelf();
            this.UnbindBeforeSelf();
            this.UnbindAfterSelf();
        }

        /// <summary>
        /// The separator is formatted with a cloned state that turns off floats, notes, page and
        /// column breaks and horizontal overflow and turns on vertical overflow. As a result the
        /// given elements lay out as plain stacked text.
        /// </summary>
        protected void FormatSeparator(FormatState state, BlockCollection elements)
        {
            FormatState separateState = state.Clone();
            separateState.TextWrapping = null;
            separateState.AllowFloatings = false;
            separateState.AllowNotes = false;
            separateState.AllowPageAndColumnBreak = false;
            separateState.AllowHorizontalOverflow = false;
            separateState.AllowVerticalOverflow = true;
            separateState.SingleParagraphMode = false;
            separateState.CurrentCollection = elements;

            _separator.Format(separateState);
            // The separator spans the full container width and is as high as its last child
            // reaches, or zero when it has no content.
            _separator.Bounds = new Rectangle(0, 0, Bounds.Width, _separator.HasChildren == true ? _separator.LastChild.Bounds.Bottom : 0d);
        }

        /// <summary>
        /// Column heights start at zero, and x positions run from the container's left edge. A
        /// ColumnCount of zero follows the section's text columns; any other count makes that many
        /// equal columns using the section's SpaceBetween.
        /// </summary>
        protected void CreateColumns(Section section, NoteSettings settings)
        {
            TextColumnCollection columns = section.PageSetup.TextColumns;

            double x, space, width;
            int c;
            if (settings.ColumnCount == 0)
            {
                if (columns.EvenlySpaced)
                {
                    // Example: width 500, two columns and 20 between gives (500 - 20) / 2 = 240
                    // each, placed at x 0 and 260.
                    width = (Bounds.Width - (columns.SpaceBetween * (columns.Count - 1))) / columns.Count;
                    x = 0;
                    for (c = 0; c < columns.Count; c++)
                    {
                        NotesColumn column = new NotesColumn(this);
                        AddChild(column);
                        column.Bounds = new Rectangle(x, 0, width, 0);
                        x += width + columns.SpaceBetween;
                    }
                }
                else
                {
                    x = 0;
                    // Uneven columns keep each column's own width, and each column's SpaceAfter
                    // sets where the next one starts.
                    foreach (PrivovanSoft.Document.TextColumn col in columns)
                    {
                        NotesColumn column = new NotesColumn(this);
                        AddChild(column);
                        column.Bounds = new Rectangle(x, 0, col.Width, 0);
                        x += col.Width + col.SpaceAfter;
                    }
                }
            }
            else
            {
                space = columns.SpaceBetween;

                c = settings.ColumnCount;
                width = (Bounds.Width - (space * (c - 1))) / c;
                x = 0;
                for (c = 0; c < settings.ColumnCount; c++)
                {
                    NotesColumn column = new NotesColumn(this);
                    AddChild(column);
                    column.Bounds = new Rectangle(x, 0, width, 0);
                    x += width + space;
                }
            }
        }

        public override void Render(IRenderer renderer, RenderState state, Matrix transform)
        {
            // With no notes, neither the separator nor any column is drawn, so an empty notes area
            // leaves nothing on the page.
            if (this.GetNotes(false).FirstOrDefault() == null)
                return;

            transform = transform.Clone();
			transform.Translate(Bounds.Left, Bounds.Top);

            _separator.Render(renderer, state, transform);
            base.Render(renderer, state, transform);
        }

        #endregion
    }
}
