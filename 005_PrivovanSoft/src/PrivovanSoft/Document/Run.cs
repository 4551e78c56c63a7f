using System;
using PrivovanSoft.Document.Pagination;
#region using

#endregion

namespace PrivovanSoft.Document
{
    internal sealed class Run : Inline
    {
        #region private Field

        private CharacterFormat characterFormat;
        private CharBuffer value;

        #endregion

        /// <summary>
        /// The other constructors chain through this one, so the character buffer and format exist
        /// before they set Text or CharacterFormat.
        /// </summary>
        public Run(DocumentCore document) : base(document)
        {
            // we must init AFTER base();
            this.CharacterFormat = new CharacterFormat();
            this.value = new CharBuffer();
        }

        public Run(DocumentCore document, string text) : this(document)
        {
            // we must init AFTER base();
            this.Text = text;
        }

        public Run(DocumentCore document, string text, CharacterFormat characterFormat)
            : this(document)
        {
            // we must init AFTER base();
            this.Text = text;
            this.CharacterFormat = characterFormat;
        }

        public Run(DocumentCore document, char symbol) : this(document)
        {
            // we must init AFTER base();
            this.Text = symbol.ToString();
        }

        public Run(DocumentCore document, char symbol, CharacterFormat characterFormat)
            : this(document)
        {
            // we must init AFTER base();
            this.Text = symbol.ToString();
            this.CharacterFormat = characterFormat;
        }

        #region public Properties

        /// <summary>
        /// Width in points of the run's text in the given format: each character's advance
        /// (thousandths of the em) times the horizontal scale of its metrics.
        /// </summary>
        internal static double CalcPrefferedWidth(Run run, CharacterFormatData format)
        {
            double width = 0;
            string text = run.Text;
            for (int i = 0; i < text.Length; i++)
            {
                CharMetrics metrics = format.GetMetrics(text[i]);
                width += metrics.Font.GetWidth(text[i]) / 1000.0 * metrics.HScale;
            }
            return width;
        }

        public string Text
        {
            get { return this.value.ToString(); }
            set
            {
                // Setting Text replaces the whole content and does not filter, so any char below
                // 32 throws; for example "a\tb" is rejected.
                AddText(value.ToCharArray(), true, false);
            }
        }

        public override ElementType ElementType
        {
            get { return ElementType.Run; }
        }

        public CharacterFormat CharacterFormat
        {
            get { return this.characterFormat; }
            // Assigning the instance already held returns early and keeps its Resolving link. The
            // old format is detached before the new one is pointed back at this run, so a format
            // resolves against one owner.
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (value == this.characterFormat)
                    return;

                if (this.characterFormat != null)
                    this.characterFormat.Resolving = null;
                value.Resolving = this;
                this.characterFormat = value;
            }
        }

        internal CharBuffer Chars
        {
            get { return this.value; }
        }

        #endregion

        #region private Methods

        /// <summary>
        /// An index inside the buffer inserts in place, and the range covers exactly the new chars.
        /// An index at or past the end appends. If the run was empty before appending, the start is
        /// reported as Before: 3 chars appended to an empty run give index 3 - 3 = 0.
        /// </summary>
        private ContentRange InsertText(int index, Run run)
        {
            if (index < this.Chars.Length)
            {
                this.Chars.Insert(index, run.Chars);
                return new ContentRange(new ContentPosition(this, index),
                    new ContentPosition(this, index + run.Chars.Length));
            }
            else
            {
                this.Chars.Append(run.Chars);
                index = this.Chars.Length - run.Chars.Length;
                return new ContentRange(index == 0 ? new ContentPosition(this, ContentPositionType.Before) : new ContentPosition(this, index),
                    new ContentPosition(this, ContentPositionType.After));
            }
        }

        #endregion

        internal override CharacterFormat GetCharacterFormat()
        {
            return this.characterFormat;
        }


        /// <summary>
        /// Performs a logical union of the current element with another one if possible.
        /// </summary>
        /// <param name="element">An element to insert.</param>
        /// <param name="position">The position to insert at.</param>
        /// <returns>The content range of the inserted/united element.</returns>
        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            Run run = element as Run;
            // Runs are united only when both the style and the direct formatting match. Otherwise
            // the inserted text would take on this run's formatting, so it goes to the base insert
            // as a separate element.
            if (run != null &&
                run.CharacterFormat.Style == this.CharacterFormat.Style &&
                run.CharacterFormat.GetDirectData().Equals(this.CharacterFormat.GetDirectData()))
            {
                // Insert/unite in one run.
                switch (position.Type)
                {
                    case ContentPositionType.Before:
                        return this.InsertText(0, run);
                    case ContentPositionType.After:
                        return this.InsertText(this.Chars.Length, run);
                    // Any other position type uses Offset as the char index into this run.
                    default:
                        return this.InsertText(position.Offset, run);
                }
            }
            else
            {
                return base.InsertElement(element, position);
            }
        }

        /// <summary>
        /// Adds specified text to the end of the run.
        /// </summary>
        /// <param name="chars">Array of chars to add.</param>
        /// <param name="clear">Clear previous text firstly, else add to end.</param>
        /// <param name="filterChars">Convert chars less than 32 to space, is is need for import.</param>
        /// <exception cref="ArgumentException">If filterChars is False and chars contain a char less than 32.</exception>
        /// <remarks>
        /// ASCII characters between 0 and 31 are not allowed in run's text.
        /// When filtering, the '\r\n' sequence is converted to a single space.
        /// </remarks>
        internal void AddText(char[] chars, bool clear, bool filterChars)
        {
            // Clearing happens before the null check, so a null array with clear set leaves the
            // run empty.
            if (clear)
                this.value.Clear();

            if (chars == null)
                return;

            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] < ' ')
                {
                    if (!filterChars)
                        throw new ArgumentException("Assert: can not filter");
                    // When filtering, "\r\n" becomes one space, and any other control char becomes
                    // one space each. For example, "a\r\nb" becomes "a b" with length 3, while
                    // "a\n\rb" becomes "a  b".
                    if (chars[i] == '\r' && i < chars.Length - 1 && chars[i + 1] == '\n')
                        i++;
                    this.value.Append(' ');
                }
                else
                    this.value.Append(chars[i]);
            }
        }

        internal override FrameBase CreateFrame(FramesContainer container, FormatState state)
        {
            return new CharFrame(container, this, state);
        }

        protected override Element CloneElement(bool withContent)
        {
            // withContent is not consulted here, so a cloned run always carries its text; the
            // revision is copied here but not in Export.
            var copy = new Run(this.Document);
            copy.CharacterFormat = this.CharacterFormat.Clone();
            copy.Chars.Append(this.Chars);
            copy.Revision = this.Revision?.Clone();
            return copy;
        }

        public Run Clone()
        {
            return (Run)CloneElement(true);
        }

        #region Export data overrides

        /// <summary>
        /// A run with no characters produces nothing to render.
        /// </summary>
        internal override bool IsRenderable
        {
            get { return value.Length > 0; }
        }

        internal override Element Export(ImportSession session, bool copyContent)
        {
            // The copy belongs to the destination document, and its format goes through the
            // session export rather than a plain clone.
            var destCopy = new Run(session.DestinationDocument);
            destCopy.CharacterFormat = (CharacterFormat)this.CharacterFormat.Export(session);
            destCopy.Chars.Append(this.Chars);
            return destCopy;
        }
        #endregion
    }
}
