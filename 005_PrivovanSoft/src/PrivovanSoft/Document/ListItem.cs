/*
 * Builds the visible label of one list paragraph as inlines. The constructor advances running
 * per-style counters shared across paragraphs through ProcessNumbers, snapshots the nine level
 * numbers, and CreateNumber turns them into a run styled by the level's NumberStyle, followed by
 * an optional tab or space. prevNumbers holds two tallies: index 0 is advanced by paragraphs
 * present before revisions (unchanged, deleted, moved-from), and index 1 by those present after
 * (unchanged, inserted, moved-to). As a resolver, the item lets the label's character formats fall
 * back to the run style, the list level and finally the paragraph mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed class ListItem : IFormatResolving
    {
        private const Int32 MaxListLevelNumber = 8;

        /// <summary>
        /// The paragraph must resolve to a list, and prevNumbers needs two entries. Items must be
        /// built in document order because each call changes the shared counter arrays.
        /// </summary>
        internal ListItem(Paragraph par,
            Dictionary<ListStyle, Int32?[]>[] prevNumbers, Boolean annotation)
        {
            this.inlines_storage = new InlineCollection(par,
                ElementType.Run, ElementType.SpecialCharacter,
                ElementType.Shape, ElementType.ShapeGroup, ElementType.Picture
            );

            this.paragraph = par;

            ListStyle style = par.ListFormat.Style;
            ListLevelFormat levelFormat = par.ListFormat.ListLevelFormat;

            Int32?[] beforeNumbers, afterNumbers;

            // A deleted or moved-away paragraph counts only in the pre-revision tally and gets no
            // before/after comparison.
            if (par.IsDeleteRevision || par.IsMoveFromRevision)
            {
                afterNumbers = this.ProcessNumbers(prevNumbers[0]);
                beforeNumbers = null;
            }
            else if (par.IsInsertRevision || par.IsMoveToRevision)
            {
                afterNumbers = this.ProcessNumbers(prevNumbers[1]);
                beforeNumbers = null;
            }
            else
            {
                // An unchanged paragraph advances both tallies so they stay in step.
                beforeNumbers = this.ProcessNumbers(prevNumbers[0]);
                afterNumbers = this.ProcessNumbers(prevNumbers[1]);
            }

            // The snapshot copies the live counter array, so later paragraphs cannot change this
            // item's numbers; unset levels show the style level's StartAt.
            this.numbers = new Int32[MaxListLevelNumber + 1];
            for (Int32 i = 0; i <= MaxListLevelNumber; i++)
                this.numbers[i] = afterNumbers[i].HasValue
                    ? afterNumbers[i].Value
                    : style.ListLevelFormats[i].StartAt;

            // beforeNumbers is non-null only for unchanged paragraphs. When revisions shift their
            // number, two labels are produced: the old one struck through and the new one
            // underlined, both in one fixed color.
            if (annotation && beforeNumbers != null && !beforeNumbers.SequenceEqual(afterNumbers))
            {
                Int32[] beforeNumbersCalc = new Int32[MaxListLevelNumber + 1];
                for (Int32 i = 0; i <= MaxListLevelNumber; i++)
                    beforeNumbersCalc[i] = beforeNumbers[i].HasValue
                        ? beforeNumbers[i].Value
                        : style.ListLevelFormats[i].StartAt;

                Color strikethroughColor = new Color(0, 120, 212);

                CharacterFormat beforeFormat = levelFormat.CharacterFormat.Clone();
                beforeFormat.FontColor = strikethroughColor;
                beforeFormat.Strikethrough = true;
                // With the strikethrough flag set, no trailing character follows the old label, so
                // a single tab or space follows the pair.
                this.CreateNumber(beforeNumbersCalc, beforeFormat, true);

                CharacterFormat afterFormat = levelFormat.CharacterFormat.Clone();
                afterFormat.FontColor = strikethroughColor;
                afterFormat.UnderlineStyle = UnderlineType.Single;
                afterFormat.UnderlineColor = strikethroughColor;
                this.CreateNumber(this.numbers, afterFormat, false);
            }
            else
                this.CreateNumber(this.numbers, levelFormat.CharacterFormat, false);
        }

        #region Properties

        /// <summary>
        /// Inlines of the ListItem.
        /// </summary>
        public InlineCollection Inlines
        {
            get { return this.inlines_storage; }
        }
        /// <summary>
        /// Gets a list of calculated numbers of the list item.
        /// </summary>
        public IList<Int32> Numbers
        {
            get { return this.numbers; }
        }
        /// <summary>
        /// Gets a corresponding paragraph.
        /// </summary>
        /// <summary>
        /// The list style of the item's paragraph.
        /// </summary>
        public ListStyle Style
        {
            get { return this.Paragraph.ListFormat.Style; }
        }

        public Paragraph Paragraph
        {
            get { return this.paragraph; }
        }

        #endregion

        #region IFormatResolving Members

        /// <summary>
        /// Expects a CharacterFormat, since cf is used without a null check. Order: the run's
        /// character style, then the paragraph's list level and list style, then the paragraph-mark
        /// character format.
        /// </summary>
        T1 IFormatResolving.TryResolve<T1>(Format format, ResolveMethod<T1> caller, Object[] p)
        {
            T1 value;

            CharacterFormat cf = format as CharacterFormat;
            if (cf.Style != null)
                if (cf.Style.InvokeMethod<T1>(format, caller, out value, p))
                    return value;

            if (this.paragraph.ListFormat.InvokeMethod<T1>(format, caller, out value, p))
                return value;

            return this.paragraph.CharacterFormatForParagraphMark.GetProperty(caller, p);
        }
        Boolean? IFormatResolving.ToggleTryResolve(Format format, ResolveMethod<Boolean?> caller, Object[] p)
        {
            return ((IFormatResolving)this).TryResolve<Boolean?>(format, caller, p);
        }

        DocumentCore IFormatResolving.GetDocument()
        {
            return this.paragraph.Document;
        }

        #endregion

        #region Support

        /// <summary>
        /// Replaces the placeholders %1 to %9 with the level texts: "%1.%2." with "3" and "1" gives
        /// "3.1.".
        /// </summary>
        internal static string FormatListText(String source, String[] text)
        {
            for (int i = 0; i <= MaxListLevelNumber; i++)
                source = source.Replace("%" + (i + 1).ToString(), text[i]);
            return source;
        }

        /// <summary>
        /// Updates and returns the live counter array for the paragraph's list style, so the change
        /// persists for later paragraphs. Levels above the current one that were never seen get
        /// their StartAt; deeper levels are cleared when they restart after this level. The current
        /// level is incremented, or set to StartAt the first time or when the level format sets
        /// StartAt directly. Example, all StartAt 1: level 0, level 0, level 1 gives 1, then 2,
        /// then 2.1; a later level-0 item clears level 1 if its RestartAfterLevel is 1.
        /// </summary>
        private Int32?[] ProcessNumbers(Dictionary<ListStyle, Int32?[]> numbers)
        {
            Int32?[] levelNumbers;

            ListStyle style = this.paragraph.ListFormat.Style;
            Int32 level = this.paragraph.ListFormat.ListLevelNumber;
            ListLevelFormat levelFormat = this.paragraph.ListFormat.ListLevelFormat;

            // A style seen for the first time starts with nine unset levels.
            if (!numbers.TryGetValue(style, out levelNumbers))
            {
                levelNumbers = new Int32?[MaxListLevelNumber + 1];
                numbers.Add(style, levelNumbers);
            }

            for (Int32 i = 0; i < level; i++)
                if (!levelNumbers[i].HasValue)
                    levelNumbers[i] = new Int32?(style.ListLevelFormats[i].StartAt);

            for (Int32 i = level + 1; i <= MaxListLevelNumber; i++)
            {
                Int32 limiter = style.ListLevelFormats[i].RestartAfterLevel;
                // RestartAfterLevel is one-based and 0 means never. Level i is cleared when that
                // value lies from level+1 up to i: for level 0 and i = 1, a limiter of 1 clears
                // it.
                if (limiter != 0 && (limiter >= level + 1 && limiter < i + 1))
                    levelNumbers[i] = null;
            }

            if (levelNumbers[level].HasValue && !levelFormat.GetDirectData().StartAt.HasValue)
                levelNumbers[level] = levelNumbers[level] + 1;
            else
                levelNumbers[level] = levelFormat.StartAt;

            return levelNumbers;
        }
        /// <summary>
        /// Turns the level numbers into inlines using the current level's NumberStyle and
        /// NumberFormat. Each added inline gets its own clone of the paragraph's revision.
        /// </summary>
        private void CreateNumber(Int32[] levelNumbers, CharacterFormat numberCharacterFormat, Boolean strikethrough)
        {
            ListLevelFormat levelFormat = this.paragraph.ListFormat.ListLevelFormat;

            CharacterFormat runFormat = numberCharacterFormat.Clone();

            NumberStyle numberStyle = levelFormat.NumberStyle;

            runFormat.UnderlineColor = numberCharacterFormat.UnderlineColor;
            runFormat.UnderlineStyle = numberCharacterFormat.UnderlineStyle;
            runFormat.BackgroundColor = numberCharacterFormat.BackgroundColor;

            if (numberStyle == NumberStyle.Bullet || numberStyle == NumberStyle.None)
            {
                runFormat.Bold = numberCharacterFormat.Bold;
                runFormat.Italic = numberCharacterFormat.Italic;
            }

            // NumberStyle.None, and any style not listed, adds no run; the empty inline collection
            // then skips the trailing character below.
            switch (numberStyle)
            {
                case NumberStyle.Bullet:

                    this.inlines_storage.Add(
                        new Run(this.paragraph.Document, levelFormat.NumberFormat) { CharacterFormat = runFormat, Revision = this.paragraph.Revision?.Clone() }
                    );

                    break;

                case NumberStyle.Decimal:
                {
                    String[] text = new String[MaxListLevelNumber + 1];
                    for (int i = 0; i <= MaxListLevelNumber; i++)
                        text[i] = levelNumbers[i].ToString();

                    String runText = FormatListText(levelFormat.NumberFormat, text);

                    this.inlines_storage.Add(
                        new Run(this.paragraph.Document, runText) { CharacterFormat = runFormat, Revision = this.paragraph.Revision?.Clone() }
                    );

                    break;
                }

                case NumberStyle.UpperLetter:
                case NumberStyle.LowerLetter:
                {
                    // Letters repeat after 26: number 28 gives offset 27, so 'b' twice, "bb";
                    // number 1 gives "a". Zero or a negative number also gives "a" because of
                    // Math.Max.
                    const UInt16 charCount = 'z' - 'a' + 1;

                    String[] text = new String[MaxListLevelNumber + 1];
                    for (int i = 0; i <= MaxListLevelNumber; i++)
                    {
                        Int32 offset = Math.Max(0, levelNumbers[i] - 1);
                        String c = new String((char)('a' + offset % charCount), offset / charCount + 1);
                        if (levelFormat.NumberStyle == NumberStyle.UpperLetter)
                            c = c.ToUpperInvariant();
                        text[i] = c;
                    }

                    String runText = FormatListText(levelFormat.NumberFormat, text);

                    this.inlines_storage.Add(
                        new Run(this.paragraph.Document, runText) { CharacterFormat = runFormat, Revision = this.paragraph.Revision?.Clone() }
                    );

                    break;
                }
                case NumberStyle.UpperRoman:
                case NumberStyle.LowerRoman:
                {
                    // Legal numbering renders every non-decimal style below as plain decimals.
                    if (levelFormat.IsLegal)
                        goto case NumberStyle.Decimal;

                    String[] text = new String[MaxListLevelNumber + 1];

                    for (int i = 0; i <= MaxListLevelNumber; i++)
                        if (levelFormat.NumberStyle == NumberStyle.LowerRoman)
                            text[i] = NumeralConverter.ToLowerRoman(levelNumbers[i]);
                        else
                            text[i] = NumeralConverter.ToUpperRoman(levelNumbers[i]);

                    String runText = FormatListText(levelFormat.NumberFormat, text);

                    this.inlines_storage.Add(
                        new Run(this.paragraph.Document, runText) { CharacterFormat = runFormat, Revision = this.paragraph.Revision?.Clone() }
                    );
                    break;
                }
                case NumberStyle.Ordinal:
                {
                    if (levelFormat.IsLegal)
                        goto case NumberStyle.Decimal;

                    String[] text = new String[MaxListLevelNumber + 1];
                    for (int i = 0; i <= MaxListLevelNumber; i++)
                        text[i] = NumeralConverter.ToOrdinalSuffix(levelNumbers[i]);

                    String runText = FormatListText(levelFormat.NumberFormat, text);

                    this.inlines_storage.Add(
                        new Run(this.paragraph.Document, runText) { CharacterFormat = runFormat, Revision = this.paragraph.Revision?.Clone() }
                    );
                    break;
                }
                case NumberStyle.OrdinalText:
                {
                    if (levelFormat.IsLegal)
                        goto case NumberStyle.Decimal;

                    String[] text = new String[MaxListLevelNumber + 1];
                    for (int i = 0; i <= MaxListLevelNumber; i++)
                        text[i] = NumeralConverter.ToOrdinalWords(levelNumbers[i]);

                    String runText = FormatListText(levelFormat.NumberFormat, text);

                    this.inlines_storage.Add(new Run(this.paragraph.Document, runText)
                    {
                        CharacterFormat = runFormat, Revision = this.paragraph.Revision?.Clone()
                    });
                    break;
                }
                case NumberStyle.CardinalText:
                {
                    if (levelFormat.IsLegal)
                        goto case NumberStyle.Decimal;

                    String[] text = new String[MaxListLevelNumber + 1];
                    for (int i = 0; i <= MaxListLevelNumber; i++)
                        text[i] = NumeralConverter.ToCardinalWords(levelNumbers[i]);

                    String runText = FormatListText(levelFormat.NumberFormat, text);

                    this.inlines_storage.Add(
                        new Run(this.paragraph.Document, runText) { CharacterFormat = runFormat, Revision = this.paragraph.Revision?.Clone() }
                    );
                    break;
                }
            }

            // Attaches the label format to this item so that its unset properties resolve through
            // TryResolve.
            runFormat.Resolving = null;
            runFormat.Resolving = this;

            // No trailing character after a struck-out label, an empty label, or a level that asks
            // for none.
            if (strikethrough || this.inlines_storage.Count == 0 ||
                levelFormat.TrailingCharacter == ListTrailingCharacter.Nothing)
                return;

            // The trailing character uses its own clone, with strikethrough settings taken from
            // the source format, not the label's.
            runFormat = runFormat.Clone();
            runFormat.DoubleStrikethrough = numberCharacterFormat.DoubleStrikethrough;
            runFormat.Strikethrough = numberCharacterFormat.Strikethrough;

            switch (levelFormat.TrailingCharacter)
            {
                case ListTrailingCharacter.Tab:

                    this.inlines_storage.Add(
                        new SpecialCharacter(this.paragraph.Document, SpecialCharacterType.Tab)
                        {
                            CharacterFormat = runFormat, Revision = this.paragraph.Revision?.Clone()
                        }
                    );

                    break;

                case ListTrailingCharacter.Space:

                    this.inlines_storage.Add(
                        new Run(this.paragraph.Document, ' ')
                        {
                            CharacterFormat = runFormat, Revision = this.paragraph.Revision?.Clone()
                        }
                    );

                    break;
            }

            runFormat.Resolving = null;
            runFormat.Resolving = this;
        }

        #endregion

        #region Members

        private Paragraph paragraph;
        private InlineCollection inlines_storage;
        /// <summary>
        /// Snapshot of all nine level numbers, with unset levels replaced by StartAt.
        /// </summary>
        private Int32[] numbers;

        #endregion
    }
}
