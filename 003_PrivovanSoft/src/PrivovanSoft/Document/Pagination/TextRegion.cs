/*
 * Lays out one fragment of a paragraph line as a row of inline frames, then measures, aligns and
 * draws it. Format resumes after content that earlier fragments hold, may lay out a list label,
 * then walks the inline tree with the FormatState cursor (CurrentCollection, CurrentElement,
 * CurrentChar), splitting text into unbreakable strings in FormatSingleString and placing tab
 * stops in FormatTab, whose helpers shift frames already added. CalcHeightAndLineGap derives the
 * baseline and bounds from the frames, and Render draws them with merged border, underline,
 * strikethrough and hyperlink spans, laying the row out again when page-dependent fields are
 * present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rectangle = PrivovanSoft.Document.Drawing.Rectangle;
using Point = PrivovanSoft.Document.Drawing.Point;
using Pen = PrivovanSoft.Document.Drawing.Pen;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Its Parent is treated as a TextLine and Parent.Parent as a ParagraphFrame by the casts in
    /// FormatTab and CalcHeightAndLineGap, and the loops below cast every child frame to
    /// InlineFrame.
    /// </summary>
    internal sealed class TextRegion : FramesContainer
    {
        /// <summary>
        /// Share of an exact line height that lies above the baseline when the paragraph uses exact
        /// line spacing; with an exact spacing of 20 units the baseline sits 16 units below the
        /// region's top.
        /// </summary>
        private const double EXACT_ASCENDER = 0.8;

        [ThreadStatic]
        private static readonly char _decimalSeparator;
        /// <summary>
        /// Distance from the region's top edge to the text baseline. It is set only by
        /// CalcHeightAndLineGap and read by Render to place decorations, and it stays 0 until that
        /// method runs.
        /// </summary>
        private double _baseline;
        /// <summary>
        /// Set while laying out a page, page-reference, page-count or section-page-count field.
        /// Render checks it and lays the row out again when a child frame is marked as
        /// auto-updating.
        /// </summary>
        private bool _reformatWhenRender;

        public double Baseline
        {
            get { return _baseline; }
        }

        public override Element ParentElement
        {
            // Forwards to the parent fragment, so every region of a line reports the same owning
            // element, which the code below casts to Paragraph.
            get { return Parent.ParentElement; }
        }

        public override bool HasFollowFragment
        {
            // True unless the last frame is a paragraph mark, meaning the paragraph still has
            // content beyond this region. An empty region also reports true, because a null
            // LastChild is not a ParagraphMarkFrame. Format uses this to turn Done into
            // DoneAndContinue.
            get { return !(LastChild is ParagraphMarkFrame); }
        }

        static TextRegion()
        {
            string decimalString = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
            _decimalSeparator = decimalString.Length > 0 ? decimalString[0] : ',';
        }

        public TextRegion(FramesContainer parent)
            : base(parent)
        {
            _reformatWhenRender = false;
        }

        /// <summary>
        /// Finds the frame whose right edge marks the end of visible content by walking
        /// LastChild.SiblingsBefore(true), the last child and the frames before it. Because
        /// &amp;&amp; binds tighter than ||, a list-label frame qualifies even when it is
        /// whitespace or a termination, while any other frame must be neither termination,
        /// whitespace nor floating. Returns null for an empty region or when nothing qualifies;
        /// ApplyRightAlignment and ApplyCenteredAlignment treat null as no visible text.
        /// </summary>
        private InlineFrame GetLastNonSpaceFrame()
        {
             return HasChildren ? LastChild.SiblingsBefore(true).FirstOrDefault(f => !(f as InlineFrame).IsTermination && 
                 !(f as InlineFrame).IsWhiteSpace && !(f is FloatingFrame) || (f as InlineFrame).IsList) as InlineFrame : null;
        }

        /// <summary>
        /// Asks the current element to build its frame for the current character position, appends
        /// it to this region before calling its Format, and returns that result. It never moves the
        /// cursor; callers advance CurrentChar or CurrentElement themselves.
        /// </summary>
        private FormatResult FormatCurrentElement(FormatState state)
        {
            FrameBase frame = state.CurrentElement.CreateFrame(this, state);
            AddChild(frame);
            return frame.Format(state);
        }

        /// <summary>
        /// Rewrites a field's result inlines from the current page, section or form data before
        /// FormatSingleString descends into them; it runs only when Options.UpdateFields is on.
        /// RevNum and any type not listed leave the result untouched.
        /// </summary>
        private void UpdateField(FormatState state)
        {
            Field field = (Field)state.CurrentElement;
            switch (field.FieldType)
            {
                case FieldType.NumPages:
                case FieldType.PageRef:
                    UpdatePageReference(field, state);
                    break;
                case FieldType.Page:
                    // Without a page in the state the field shows 1 in decimal; otherwise it shows
                    // the page's number in the page setup's number style.
                    AutoUpdateFields.UpdateNumericField(field, state.Page == null ? 1 : state.Page.PageNumber, state.Page == null ? NumberStyle.Decimal : state.Page.PageSetup.PageNumberStyle);
                    break;
                case FieldType.Date:
                    // DateTime.Now is read at layout time, so each pass can produce a different
                    // value.
                    AutoUpdateFields.UpdateDateTimeField(field, DateTime.Now, true);
                    break;
                case FieldType.Time:
                    AutoUpdateFields.UpdateDateTimeField(field, DateTime.Now, false);
                    break;
                case FieldType.Section:
                    {
                        int sectionIndex = 1;
                        if (state.Section != null)
                        {
                            // The number is the section's 1-based position in its parent
                            // collection, so the third section shows 3; with no section it stays
                            // 1.
                            sectionIndex = state.Section.ParentCollection.IndexOf(state.Section) + 1;
                        }
                        AutoUpdateFields.UpdateNumericField(field, sectionIndex, NumberStyle.Decimal);
                    }
                    break;
                case FieldType.SectionPages:
                    {
                        // A section's page count is not known until the section has been laid out,
                        // so the field is registered with its section in AutoUpdateFields (once,
                        // guarded by ContainsKey) and its result is replaced by a "00" run in the
                        // field's character format; _reformatWhenRender then lets Render lay the
                        // row out again.
                        _reformatWhenRender = true;
                        // The AutoUpdate flag stays on the state while this field's result inlines
                        // are laid out in the current pass.
                        state.InlineFlags |= InlineFlags.AutoUpdate;
                        if (state.AutoUpdateFields != null && state.Section != null && !state.AutoUpdateFields.Fields.ContainsKey(field))
                        {
                            state.AutoUpdateFields.Fields.Add(field, state.Section);
                            CharacterFormat characterFormat = field.GetCharacterFormat();
                            field.ResultInlines.Clear();
                            Run run = new Run(state.Document, "00") { CharacterFormat = characterFormat.Clone() };
                            field.ResultInlines.Add(run);
                        }
                    }
                    break;
                case FieldType.Symbol:
                    AutoUpdateFields.UpdateSymbolField(field);
                    break;
                case FieldType.FormCheckBox:
                    {
                        CharacterFormat characterFormat = field.GetCharacterFormat();
                        field.ResultInlines.Clear();
                        FormCheckBoxData formData = (FormCheckBoxData)field.FormData;
                        // An unset Value falls back to DefaultValue; a checked box shows a boxed
                        // cross and an unchecked one an empty box.
                        char charValue = (formData.Value ?? formData.DefaultValue) ? '☒' : '☐';
                        Run run = new Run(state.Document, charValue) { CharacterFormat = characterFormat.Clone() };
                        // The glyph run gets a fixed font name instead of the field's own font.
                        run.CharacterFormat.FontName = "MS Gothic";
                        field.ResultInlines.Add(run);
                    }
                    break;
                case FieldType.FormDropDown:
                    {
                        CharacterFormat characterFormat = field.GetCharacterFormat();
                        field.ResultInlines.Clear();
                        // Shows the selected or default entry as plain text in the field's
                        // character format.
                        Run run = new Run(state.Document, ((FormDropDownData)field.FormData).ValueOrDefault) { CharacterFormat = characterFormat.Clone() };
                        field.ResultInlines.Add(run);
                    }
                    break;
                case FieldType.RevNum:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shared by PageRef and NumPages, both of which depend on pagination that is not complete
        /// yet. The field is registered once with a null section, its result becomes a "00" run,
        /// and the row is marked for layout again at render time. When AutoUpdateFields is null, as
        /// in Reformat, the current result inlines are kept and only the flags are set.
        /// </summary>
        private void UpdatePageReference(Field field, FormatState state)
        {
            _reformatWhenRender = true;

            state.InlineFlags |= InlineFlags.AutoUpdate;
            if (state.AutoUpdateFields != null && !state.AutoUpdateFields.Fields.ContainsKey(field))
            {
                state.AutoUpdateFields.Fields.Add(field, null);
                CharacterFormat characterFormat = field.GetCharacterFormat();
                field.ResultInlines.Clear();
                Run run = new Run(state.Document, "00") { CharacterFormat = characterFormat.Clone() };
                field.ResultInlines.Add(run);
            }
        }

        /// <summary>
        /// Numbers a footnote reference and records a NoteText for it in the last notes column of
        /// the page. If the note already appears in the page's footnotes or in state.Footnotes, it
        /// was numbered in an earlier pass over this line, so only a missing NoteText is added and
        /// the number is kept. Otherwise the index follows the last note text on the page's notes
        /// under the section's numbering rule, and the reference inlines are rebuilt.
        /// </summary>
        private void UpdateFootnoteMark(FormatState state)
        {
            Note fnote = (Note)state.CurrentElement;
            Section section = state.Section;
            Footnotes notes = state.Page.Footnotes;
            bool hasFootnote = notes.GetNotes(false).Any(f => f.NoteEntry.Note == fnote);
            bool isFootnoteInNotesColumn = state.Footnotes.Any(f => f.NoteEntry.Note == fnote);
            bool hasReference = isFootnoteInNotesColumn || hasFootnote;
            if (hasReference)
            {
                // Present only in state.Footnotes: the page lacks its NoteText, so one is appended
                // without renumbering.
                if (!hasFootnote)
                {
                    (notes.LastChild as NotesColumn).AddChild(
                        new NoteText((NotesColumn)notes.LastChild, 
                            new NoteEntry { Note = fnote, ParentPage = state.Page, ParentSection = section }));
                }
            }
            else
            {
                // The most recent laid-out note text decides the next number; it may belong to an
                // earlier page or to another notes container.
                NoteText lastAddedFootnote = ((notes.LastChild as NotesColumn).FindLastLower() as NoteText);
                int noteIndex;
                bool hasCustomMark = !string.IsNullOrEmpty(fnote.CustomMark);
                if (lastAddedFootnote == null)
                {
                    // No earlier note: numbering starts at the section's StartAt.
                    noteIndex = section.FootnoteSettings.StartAt;
                }
                else
                {
                    switch (section.FootnoteSettings.NoteNumbering)
                    {
                        case NoteNumbering.RestartEachPage:
                            // A previous note on another page or in another notes container
                            // restarts the count at StartAt.
                            if (lastAddedFootnote.Parent.Parent != notes || lastAddedFootnote.NoteEntry.ParentPage != state.Page)
                            {
                                noteIndex = section.FootnoteSettings.StartAt;
                            }
                            else
                            {
                                // When the current or the previous note has a custom mark, the
                                // previous index is reused instead of being incremented.
                                noteIndex = hasCustomMark || !string.IsNullOrEmpty(lastAddedFootnote.NoteEntry.Note.CustomMark) 
                                    ? lastAddedFootnote.NoteEntry.Note.NoteIndex : lastAddedFootnote.NoteEntry.Note.NoteIndex + 1;
                            }
                            break;
                        case NoteNumbering.RestartEachSection:
                            // Counting goes on only while the previous note belongs to the same
                            // section; otherwise it restarts at StartAt.
                            if (lastAddedFootnote.NoteEntry.ParentSection == section)
                            {
                                noteIndex = hasCustomMark || !string.IsNullOrEmpty(lastAddedFootnote.NoteEntry.Note.CustomMark) 
                                    ? lastAddedFootnote.NoteEntry.Note.NoteIndex : lastAddedFootnote.NoteEntry.Note.NoteIndex + 1;
                            }
                            else
                            {
                                noteIndex = section.FootnoteSettings.StartAt;
                            }
                            break;
                        default:
                            // Continuous numbering across pages and sections, with the same
                            // custom-mark rule.
                            noteIndex = hasCustomMark || !string.IsNullOrEmpty(lastAddedFootnote.NoteEntry.Note.CustomMark) 
                                ? lastAddedFootnote.NoteEntry.Note.NoteIndex : lastAddedFootnote.NoteEntry.Note.NoteIndex + 1;
                            if (lastAddedFootnote.NoteEntry.ParentSection != section)
                            {
                                // Entering a new section shifts the count by StartAt - 1: previous
                                // index 4 with StartAt 1 gives 5, with StartAt 10 gives 5 + 9 =
                                // 14.
                                noteIndex += section.FootnoteSettings.StartAt - 1;
                            }
                            break;
                    }
                }
                (notes.LastChild as NotesColumn).AddChild(new NoteText(
                    (NotesColumn)notes.LastChild, new NoteEntry { Note = fnote, ParentPage = state.Page, ParentSection = section }));
                // Stored on the note so the next note can continue from it.
                fnote.NoteIndex = noteIndex;
                // The displayed text is the custom mark when one is set, otherwise the index in
                // the section's footnote number style.
                string numString2 = hasCustomMark ? fnote.CustomMark : AutoUpdateFields.FormatNumber(noteIndex, section.FootnoteSettings.NumberStyle);
                // The reference becomes one run in the note's character format; the Note branch of
                // FormatSingleString then descends into these inlines.
                fnote.ReferenceInlines.Clear();
                fnote.ReferenceInlines.Add(new Run(state.Document, numString2) { CharacterFormat = fnote.CharacterFormat.Clone() });
            }
        }

        /// <summary>
        /// Numbers an endnote reference, using state.Endnotes as the running list of endnotes met
        /// so far. An endnote already in that list is being laid out again, so only its page is
        /// updated and its number kept. New entries get StartAt, the previous index, or the
        /// previous index plus one, by the same custom-mark and section rules as footnotes, and are
        /// appended only after numbering so the lookups see only earlier notes.
        /// </summary>
        private void UpdateEndnoteMark(FormatState state)
        {
            Section section = state.Section;
            Note fnote = (Note)state.CurrentElement;
            List<NoteEntry> endnotes = state.Endnotes;
            NoteEntry noteEntry = endnotes.FirstOrDefault(e => e.Note == fnote);
            if (noteEntry != null)
            {
                noteEntry.ParentPage = state.Page;
                return;
            }
            noteEntry = new NoteEntry { ParentPage = state.Page, ParentSection = section, Note = fnote };
            bool hasCustomMark = !string.IsNullOrEmpty(fnote.CustomMark);
            int noteIndex;
            if (section.EndnoteSettings.NoteNumbering == NoteNumbering.RestartEachSection)
            {
                // RestartEachSection: only the latest entry of this section counts, and a
                // section's first endnote starts at StartAt.
                NoteEntry lastEntry = endnotes.LastOrDefault(e => e.ParentSection == section);
                if (lastEntry == null)
                {
                    noteIndex = section.EndnoteSettings.StartAt;
                }
                else
                {
                    noteIndex = hasCustomMark || !string.IsNullOrEmpty(lastEntry.Note.CustomMark) ? lastEntry.Note.NoteIndex : lastEntry.Note.NoteIndex + 1;
                }
            }
            else
            {
                if (endnotes.Count == 0)
                {
                    noteIndex = section.EndnoteSettings.StartAt;
                }
                else
                {
                    // Otherwise numbering continues from the last endnote in the whole list,
                    // whatever its section.
                    NoteEntry lastNoteEntry = endnotes[endnotes.Count - 1]; 
                    noteIndex = hasCustomMark || !string.IsNullOrEmpty(lastNoteEntry.Note.CustomMark) 
                        ? lastNoteEntry.Note.NoteIndex 
                        : lastNoteEntry.Note.NoteIndex + 1;
                    if (lastNoteEntry.ParentSection != section)
                    {
                        // Same shift as for footnotes: previous index 7 from another section with
                        // StartAt 3 gives 8 + 2 = 10.
                        noteIndex += section.EndnoteSettings.StartAt - 1;
                    }
                }
            }
            fnote.NoteIndex = noteIndex;
            string numString2 = hasCustomMark ? fnote.CustomMark : AutoUpdateFields.FormatNumber(noteIndex, section.EndnoteSettings.NumberStyle);
            fnote.ReferenceInlines.Clear();
            fnote.ReferenceInlines.Add(new Run(state.Document, numString2) { CharacterFormat = fnote.CharacterFormat.Clone() });
            endnotes.Add(noteEntry);
        }

        /// <summary>
        /// Lays out one unbreakable string: frames are added up to the next break point, where the
        /// method returns with the cursor on the first element or character not yet laid out.
        /// isSpace marks that a word may break before the next content, isBlank that a non-breaking
        /// character glues what follows, and isActiveChar that something has been laid out.
        /// DoneAndContinue lets the caller go on with the next string, Done ends the row,
        /// OutOfBounds is passed up from a frame's Format, and the page and column results come
        /// from breaks.
        /// </summary>
        private FormatResult FormatSingleString(FormatState state)
        {
            // The flags are derived again on each call because a string may start inside a field
            // result or a note reference; only the immediate parent is checked.
            state.InlineFlags &= ~(InlineFlags.AutoUpdate | InlineFlags.Note);
            if (state.CurrentElement != null)
            {
                if (state.CurrentElement.Parent is Field)
                {
                    Field field = (Field)state.CurrentElement.Parent;
                    if (field.FieldType == FieldType.PageRef || field.FieldType == FieldType.NumPages || field.FieldType == FieldType.SectionPages)
                    {
                        state.InlineFlags |= InlineFlags.AutoUpdate;
                    }
                }
                if (state.CurrentElement.Parent is Note)
                {
                    state.InlineFlags |= InlineFlags.Note;
                }
            }
            bool isBlank = false;
            bool isSpace = false;
            bool isActiveChar = false;
            // Becomes Done once a whitespace frame reports OutOfBounds; the overflowing spaces
            // stay, and the string ends at the next word or break point with the row full.
            FormatResult wordWrapResult = FormatResult.DoneAndContinue;
            while (true)
            {
                if (state.CurrentElement is Run)//Format chars Run
                {
                    Run run = (Run)state.CurrentElement;
                    CharacterFormatData fd = run.CharacterFormat.GetInheritedData(true, true);
                    // Hidden runs are skipped whole unless hidden text is shown.
                    if (!state.Options.ShowHiddenText && fd.Hidden.Value)
                    {
                        state.CurrentChar = 0;
                        state.CurrentElement = state.CurrentElement.NextSibling;
                    }
                    else
                    {
                        int length = run.Chars.Length;
                        char[] chars = run.Chars.GetBuffer();
                        for (; state.CurrentChar < length; state.CurrentChar++)
                        {
                            // In Reformat this stops the pass at the element and character where
                            // the next fragment's content begins, so the region does not take over
                            // text laid out after it.
                            if (state.AutoUpdateFieldsMode != null && state.AutoUpdateFieldsMode.Element == run && state.AutoUpdateFieldsMode.CharIndex <= state.CurrentChar)
                            {
                                return FormatResult.Done;
                            }
                            int ch = chars[state.CurrentChar];
                            // A surrogate pair becomes one code point; CurrentChar is left on the
                            // low half so the for-increment moves past both.
                            if (char.IsHighSurrogate((char)ch) && state.CurrentChar < length - 1 && char.IsLowSurrogate(chars[state.CurrentChar + 1]))
                            {
                                state.CurrentChar++;
                                ch = CharUtils.Chars2Surrogate((char)ch, chars[state.CurrentChar]);
                            }
                            // A break opportunity always ends the string after itself. If earlier
                            // whitespace has already overflowed, Done is returned before the
                            // character is laid out, leaving it for the next row.
                            if (CharUtils.IsBreakOpportunity(ch))
                            {
                                if (wordWrapResult == FormatResult.Done)
                                {
                                    return FormatResult.Done;
                                }
                                FormatCurrentElement(state);
                                // The cursor is advanced by hand because returning skips the
                                // for-increment; after the run's last character it moves to the
                                // next sibling.
                                if (state.CurrentChar + 1 < length)
                                    state.CurrentChar++;
                                else
                                {
                                    state.CurrentChar = 0;
                                    state.CurrentElement = state.CurrentElement.NextSibling;
                                }
                                return wordWrapResult;
                            }
                            else if (CharUtils.IsNonBreakHypen(ch) || CharUtils.IsNonBreakSpace(ch) || CharUtils.IsNonBreakOpportunity(ch))
                            {
                                if (FormatCurrentElement(state) == FormatResult.OutOfBounds)
                                    return FormatResult.OutOfBounds;
                                isBlank = true;
                                isSpace = false;
                                isActiveChar = true;
                            }
                            else if (CharUtils.IsEnSpace(ch) && run.Ancestors(false).Any(e => e is Field))
                            {
                                // Content after a space starts a new word: returning leaves the
                                // cursor on it, so the caller can record the finished string as
                                // the last part known to fit before going on.
                                if (isSpace && !isBlank)
                                {
                                    return wordWrapResult;
                                }
                                if (FormatCurrentElement(state) == FormatResult.OutOfBounds)
                                    return FormatResult.OutOfBounds;
                                isBlank = isSpace = false;
                                isActiveChar = true;
                            }
                            else if (CharUtils.IsWhiteSpace(ch))
                            {
                                // An overflowing space does not abort the string; it sets
                                // wordWrapResult so trailing spaces may hang past the edge.
                                if (FormatCurrentElement(state) == FormatResult.OutOfBounds)
                                {
                                    wordWrapResult = FormatResult.Done;
                                }
                                isSpace = true;
                                isActiveChar = true;
                            }
                            else if (CharUtils.IsHypen(ch) || CharUtils.IsSoftHyphen(ch))
                            {
                                if (isSpace && !isBlank)
                                {
                                    return wordWrapResult;
                                }
                                if (FormatCurrentElement(state) == FormatResult.OutOfBounds)
                                    return FormatResult.OutOfBounds;
                                isBlank = false;
                                isSpace = true;
                                isActiveChar = true;
                            }
                            else if (CharUtils.IsEastAsian(ch))
                            {
                                if (isSpace && !isBlank)
                                {
                                    return wordWrapResult;
                                }
                                if (FormatCurrentElement(state) == FormatResult.OutOfBounds)
                                    return FormatResult.OutOfBounds;
                                isBlank = false;
                                isSpace = true;
                                isActiveChar = true;
                            }
                            else
                            {
                                if (isSpace && !isBlank)
                                {
                                    return wordWrapResult;
                                }
                                if (FormatCurrentElement(state) == FormatResult.OutOfBounds)
                                    return FormatResult.OutOfBounds;
                                isBlank = isSpace = false;
                                isActiveChar = true;
                            }
                        }
                        // The run is finished: the character index is reset and the cursor moves
                        // to the next sibling.
                        state.CurrentChar = 0;
                        state.CurrentElement = state.CurrentElement.NextSibling;
                    }
                }
                else if (state.CurrentElement is Drawing.ShapeBase)
                {
                    Drawing.ShapeBase shape = (Drawing.ShapeBase)state.CurrentElement;
                    CharacterFormatData fd = shape.CharacterFormat.GetInheritedData(true, true);
                    if (!state.Options.ShowHiddenText && fd.Hidden.Value)
                    {
                        state.CurrentElement = state.CurrentElement.NextSibling;
                        continue;
                    }
                    if (state.AutoUpdateFieldsMode != null && state.AutoUpdateFieldsMode.Element == state.CurrentElement)
                    {
                        return FormatResult.Done;
                    }
                    // Floating shapes get a frame but take no part in word breaking or in the fit
                    // check.
                    if (shape.Layout is Drawing.FloatingLayout)
                    {
                        FrameBase frame = shape.CreateFrame(this, state);
                        AddChild(frame);
                    }
                    else
                    {
                        // Earlier content of this string ends it before an inline shape unless a
                        // non-breaking character glues them; break leaves the while loop and
                        // returns wordWrapResult with the shape still current.
                        if (!isBlank && (isSpace || isActiveChar))
                        {
                            break;
                        }
                        if (FormatCurrentElement(state) == FormatResult.OutOfBounds)
                            return FormatResult.OutOfBounds;
                        isBlank = false;
                        isSpace = true;
                        isActiveChar = true;
                    }
                    state.CurrentElement = state.CurrentElement.NextSibling;
                }
                else if (state.CurrentElement is SpecialCharacter)
                {
                    SpecialCharacter schar = (SpecialCharacter)state.CurrentElement;
                    CharacterFormatData fd = schar.CharacterFormat.GetInheritedData(true, true);
                    if (!state.Options.ShowHiddenText && fd.Hidden.Value)
                    {
                        state.CurrentElement = state.CurrentElement.NextSibling;
                        continue;
                    }
                    if (state.AutoUpdateFieldsMode != null && state.AutoUpdateFieldsMode.Element == state.CurrentElement)
                    {
                        return FormatResult.Done;
                    }
                    SpecialCharacterType type = schar.CharacterType;
                    switch (type)
                    {
                        case SpecialCharacterType.PageBreak:
                            // Page and column breaks take effect only when allowed; list labels
                            // are laid out with them disabled, so there they are stepped over.
                            if (state.AllowPageAndColumnBreak)
                            {
                                FormatCurrentElement(state);
                                if (!schar.RenderableInlinesAfter(false, false).Any(e => e.IsRenderable))
                                {//Content after break is invisible - add invisible paragraph.
                                    Paragraph p = (Paragraph)schar.Ancestors(false).First(e => e is Paragraph);
                                    ParagraphMarkFrame pframe = new ParagraphMarkFrame(this, p, state);
                                    AddChild(pframe);
                                    pframe.Format(state);
                                }
                                // The break frame stays on this row; the cursor is not advanced,
                                // and Init in the next fragment resumes after the break's element.
                                return FormatResult.DoneAndNewPage;

                            }
                            else
                            {
                                state.CurrentElement = state.CurrentElement.NextSibling;
                                continue;
                            }
                        case SpecialCharacterType.ColumnBreak:
                            if (state.AllowPageAndColumnBreak == true)
                            {
                                FormatCurrentElement(state);
                                return FormatResult.DoneAndNewColumn;
                            }
                            else
                            {
                                state.CurrentElement = state.CurrentElement.NextSibling;
                                continue;
                            }
                        case SpecialCharacterType.LineBreak:
                            FormatCurrentElement(state);
                            // A line break is laid out and ends the row; as with page breaks the
                            // cursor stays on it.
                            return FormatResult.Done;
                        case SpecialCharacterType.Tab:
                        case SpecialCharacterType.AbsoluteTab:
                            // Tabs are not laid out here; the cursor stays on the tab so
                            // FormatOneOrMoreStrings returns to FormatStringSequence, which calls
                            // FormatTab.
                            return wordWrapResult;
                        case SpecialCharacterType.NoteSeparator:
                        case SpecialCharacterType.NoteContinuationSeparator:
                            // Note separators follow the same word rule as ordinary characters.
                            if (isSpace && !isBlank)
                            {
                                return wordWrapResult;
                            }
                            if (FormatCurrentElement(state) == FormatResult.OutOfBounds)
                                return FormatResult.OutOfBounds;
                            isBlank = isSpace = false;
                            isActiveChar = true;
                            state.CurrentElement = state.CurrentElement.NextSibling;
                            break;
                        case SpecialCharacterType.NoteMark:
                            {
                                // A note mark shows the owning note's number only inside a
                                // NoteText ancestor and is skipped elsewhere. The results of
                                // Clone(true) on each reference inline, given the mark's character
                                // format, fill DisplayInlines, and the cursor descends into them.
                                NoteText nt = Ancestors(false).FirstOrDefault(f => f is NoteText) as NoteText;
                                if (nt == null)
                                {
                                    state.CurrentElement = state.CurrentElement.NextSibling;
                                    // This break leaves only the switch; the while loop goes on
                                    // with the next sibling.
                                    break;
                                }
                                schar.DisplayInlines.Clear();
                                foreach (Inline inl in nt.NoteEntry.Note.ReferenceInlines)
                                {
                                    Run newInline = (Run)inl.Clone(true);
                                    newInline.CharacterFormat = schar.CharacterFormat.Clone();
                                    schar.DisplayInlines.Add(newInline);
                                }
                                ElementCollection nextElements = schar.DisplayInlines;
                                state.CurrentCollection = nextElements;
                                state.CurrentElement = nextElements.GetFirstElement();
                                break;
                            }
                        default:
                            state.CurrentElement = state.CurrentElement.NextSibling;
                            break;
                    }
                }
                else if (state.CurrentElement is Hyperlink)
                {
                    if (state.AutoUpdateFields != null)
                    {
                        // Each hyperlink met is recorded as a key in AutoUpdateFields.Hyperlinks
                        // before its display inlines are laid out.
                        state.AutoUpdateFields.Hyperlinks[state.CurrentElement as Hyperlink] = null;
                    }
                    ElementCollection nextElements = (state.CurrentElement as Hyperlink).DisplayInlines;
                    state.CurrentCollection = nextElements;
                    state.CurrentElement = nextElements.GetFirstElement();
                    continue;
                }
                else if (state.CurrentElement is Field)
                {
                    if (state.Options.UpdateFields)
                    {
                        UpdateField(state);
                    }
                    Field field = (Field)state.CurrentElement;
                    // With CreateFormFields on, form fields become one FormFieldFrame treated as a
                    // word: if a space precedes it the string ends first, and isSpace afterwards
                    // lets a break follow it.
                    if (state.Options.CreateFormFields
                        && (field.FieldType == FieldType.FormCheckBox || field.FieldType == FieldType.FormDropDown || field.FieldType == FieldType.FormText))
                    {
                        if (isSpace && !isBlank)
                        {
                            break;
                        }
                        FrameBase frame = new FormFieldFrame(this, field.FormData, state);
                        AddChild(frame);
                        if (frame.Format(state) == FormatResult.OutOfBounds)
                        {
                            return FormatResult.OutOfBounds;
                        }
                        isBlank = false;
                        isSpace = true;
                        isActiveChar = true;
                        state.CurrentElement = state.CurrentElement.NextSibling;
                        continue;
                    }
                    else
                    {
                        // Otherwise the field's result inlines, possibly just rewritten by
                        // UpdateField, are laid out in its place.
                        ElementCollection nextElements = (state.CurrentElement as Field).ResultInlines;
                        state.CurrentCollection = nextElements;
                        state.CurrentElement = nextElements.GetFirstElement();
                        continue;
                    }
                }
                else if (state.CurrentElement is BookmarkStart)
                {
                    #region Set PageRef number
                    if (state.AutoUpdateFields != null)
                    {
                        BookmarkStart bs = (BookmarkStart)state.CurrentElement;
                        // Records the page where the bookmark starts for page-reference fields; a
                        // later pass over the same bookmark overwrites it.
                        state.AutoUpdateFields.Bookmarks[bs.Name] = state.Page;
                    }
                    #endregion
                    state.CurrentElement = state.CurrentElement.NextSibling;
                    continue;
                }
                else if (state.CurrentElement is Note && state.AllowNotes)
                {//Format Note 
                    Note note = (Note)state.CurrentElement;
                    if (state.AutoUpdateFieldsMode != null && state.AutoUpdateFieldsMode.Element == state.CurrentElement)
                    {
                        return FormatResult.Done;
                    }
                    // The Note flag stays set while the reference inlines are laid out.
                    state.InlineFlags |= InlineFlags.Note;
                    if (note.NoteType == NoteType.Footnote)
                    {
                        // Numbering runs only when the state carries the matching note list.
                        if (state.Footnotes != null)
                        {
                            UpdateFootnoteMark(state);
                        }
                    }
                    else
                    {
                        if (state.Endnotes != null)
                        {
                            UpdateEndnoteMark(state);
                        }
                    }
                    ElementCollection nextElements = note.ReferenceInlines;
                    state.CurrentCollection = nextElements;
                    state.CurrentElement = nextElements.GetFirstElement();
                    continue;
                }
                else if (state.CurrentElement == null)
                {
                    // End of a collection: the cursor climbs to the element that owns it. No
                    // owner, a list label, or an owner outside any collection ends the string; a
                    // paragraph owner means its text is finished, so its mark frame closes the
                    // row.
                    Element element = state.CurrentCollection.Parent;
                    if (element == null || state.InlineFlags.HasFlag(InlineFlags.List) || element.ParentCollection == null)
                    {
                        return FormatResult.Done;
                    }
                    else if(element is Paragraph)
                    {
                        ParagraphMarkFrame frame = new ParagraphMarkFrame(this, (Paragraph)element, state);
                        AddChild(frame);
                        frame.Format(state);
                        return FormatResult.Done;
                    }
                    // Leaving a field, hyperlink, note or note mark clears every inline flag
                    // before going on with the owner's next sibling in the outer collection.
                    state.InlineFlags = InlineFlags.None;
                    state.CurrentCollection = element.ParentCollection;
                    state.CurrentElement = element.NextSibling;
                    continue;
                }
                else
                {
                    // Any other element type is stepped over without a frame.
                    state.CurrentElement = state.CurrentElement.NextSibling;
                    continue;
                }
            }
            // Reached only through a break out of the while loop, before an inline shape or a form
            // field.
            return wordWrapResult;
        }

        /// <summary>
        /// Lays out strings until the row ends or a tab follows. lastFrame remembers the end of the
        /// last fully laid-out string; if a later string overflows, frames after it are removed and
        /// the row ends there with Done. An overflow in the first string is passed up unchanged
        /// because nothing could be kept.
        /// </summary>
        private FormatResult FormatOneOrMoreStrings(FormatState state)
        {
            FrameBase lastFrame = null;
            while (true)
            {
                FormatResult result = FormatSingleString(state);
                switch (result)
                {
                    case FormatResult.OutOfBounds:
                        if (lastFrame == null)
                        {
                            return FormatResult.OutOfBounds;
                        }
                        lastFrame.TruncateAfterSelf();
                        return FormatResult.Done;
                    case FormatResult.Done:
                    case FormatResult.DoneAndNewColumn:
                    case FormatResult.DoneAndNewPage:
                        return result;
                    default:
                        if (state.CurrentElement is SpecialCharacter)
                        {
                            SpecialCharacterType type = (state.CurrentElement as SpecialCharacter).CharacterType;
                            if (type == SpecialCharacterType.Tab || type == SpecialCharacterType.AbsoluteTab)
                            {
                                // A tab ends this phase with DoneAndContinue so the caller can
                                // position it.
                                return FormatResult.DoneAndContinue;
                            }
                        }
                        if (state.AutoFittingMode)
                        {
                            // In auto-fitting mode only the first string is laid out.
                            return FormatResult.Done;
                        }
                        lastFrame = LastChild;
                        break;
                }
            }
        }

        /// <summary>
        /// Alternates text and tabs: first the strings up to a tab, then each tab together with the
        /// text after it. On overflow inside a tab group, frames after the last complete group are
        /// cut and DoneAndContinue is returned; when this call added no inline frames before the
        /// first tab, the overflow is passed up.
        /// </summary>
        private FormatResult FormatStringSequence(FormatState state)
        {
            FrameBase lastFrame = LastChild;
            FormatResult result = FormatOneOrMoreStrings(state);
            if (result == FormatResult.DoneAndContinue)
            {
                if (LastChild != null)
                {
                    // Searching back past floating frames: reaching lastFrame first means this
                    // call added no inline frames, so there is nothing to keep if a tab overflows.
                    if (LastChild.SiblingsBefore(true).FirstOrDefault(f => !(f is FloatingFrame) || f == lastFrame) == lastFrame)
                    {
                        lastFrame = null;
                    }
                    else if (state.AutoFittingMode)
                    {
                        return FormatResult.Done;
                    }
                    else
                    {
                        lastFrame = LastChild;
                    }
                }
                while (true)
                {
                    result = FormatTab(state);
                    if (result != FormatResult.DoneAndContinue)
                    {
                        break;
                    }
                    // Each completed tab group moves the cut point forward.
                    lastFrame = LastChild;
                }
                if (result == FormatResult.OutOfBounds && lastFrame != null)
                {
                    lastFrame.TruncateAfterSelf();
                    result = FormatResult.DoneAndContinue;
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the tab frame's width so it ends exactly at the stop, then lays out the text after
        /// it. The stop is converted to region coordinates: stop 72, region 10 from the text
        /// block's left and tab at 20 give 62 - 20 = 42. Without overflow, a stop beyond the
        /// region's width stretches the tab to the right edge and reports OutOfBounds.
        /// </summary>
        private FormatResult FormatLeftAlignedTabStop(FormatState state, TabStop tabStop)
        {
            InlineFrame inlineFrame = (InlineFrame)LastChild;
            Rectangle parentBounds = GetRelativeBounds(relativeTo => relativeTo is TextBlock);
            double width = tabStop.Position - parentBounds.Left;
            if (!state.AllowHorizontalOverflow)
            {
                if (width > Bounds.Width)
                {
                    inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, Bounds.Width - inlineFrame.Bounds.Left, inlineFrame.Bounds.Height);
                    return FormatResult.OutOfBounds;
                }
            }
            inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, width - inlineFrame.Bounds.Left, inlineFrame.Bounds.Height);
            return FormatOneOrMoreStrings(state);
        }

        /// <summary>
        /// Text after a centered tab is laid out first, then moved so its middle lands on the stop.
        /// The middle lies between the left of the first frame after the tab and the right of the
        /// last non-space frame: stop 100 and text from 40 to 80 give midpoint 60 and a shift of
        /// 40. The tab frame's width becomes the shift and every later frame moves by it.
        /// </summary>
        private FormatResult FormatCenterAlignedTabStop(FormatState state, TabStop tabStop)
        {
            InlineFrame inlineFrame = (InlineFrame)LastChild;
            FormatResult result = FormatOneOrMoreStrings(state);
            if (result == FormatResult.OutOfBounds)
            {
                return FormatResult.OutOfBounds;
            }
            Rectangle parentBounds = GetRelativeBounds(relativeTo => relativeTo is TextBlock);
            // Without horizontal overflow the stop is clamped to the region's width.
            double width = state.AllowHorizontalOverflow ? tabStop.Position - parentBounds.Left : Math.Min(tabStop.Position - parentBounds.Left, Bounds.Width);
            double offset = 0;
            InlineFrame lastNonSpace = GetLastNonSpaceFrame();
            if (lastNonSpace != inlineFrame)
            {
                double halfText = ((InlineFrame)inlineFrame.NextSibling).Bounds.Left + lastNonSpace.Bounds.Right;
                halfText /= 2.0;
                if (state.AllowHorizontalOverflow)
                {
                    offset = Math.Max(0, width - halfText);
                }
                else
                {
                    // The shift is never negative and, without overflow, never pushes the last
                    // visible frame past the right edge.
                    offset = Math.Min(Math.Max(0, width - halfText), Bounds.Width - lastNonSpace.Bounds.Right);
                }                
            }
            else
            {
                // No visible text after the tab: the shift is the gap from the tab frame's right
                // edge to the stop.
                offset = width - inlineFrame.Bounds.Right;
            }
            inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, offset, inlineFrame.Bounds.Height);
            foreach (var frame in inlineFrame.SiblingsAfter(false))
            {
                frame.Bounds = new Rectangle(frame.Bounds.Left + offset, frame.Bounds.Top, frame.Bounds.Width, frame.Bounds.Height);
            }
            return result;
        }

        /// <summary>
        /// Like the centered case, but the shift puts the right edge of the last non-space frame on
        /// the stop: stop 100 and text ending at 70 give 30, and text already past the stop is not
        /// moved back.
        /// </summary>
        private FormatResult FormatRightAlignedTabStop(FormatState state, TabStop tabStop)
        {
            InlineFrame inlineFrame = (InlineFrame)LastChild;
            FormatResult result = FormatOneOrMoreStrings(state);
            if (result == FormatResult.OutOfBounds)
            {
                return FormatResult.OutOfBounds;
            }
            Rectangle parentBounds = GetRelativeBounds(relativeTo => relativeTo is TextBlock);
            double width = state.AllowHorizontalOverflow ? tabStop.Position - parentBounds.Left : Math.Min(tabStop.Position - parentBounds.Left, Bounds.Width);
            double offset = 0;
            InlineFrame lastNonSpace = GetLastNonSpaceFrame();
            if (lastNonSpace != inlineFrame)
            {
                offset = Math.Max(0, width - lastNonSpace.Bounds.Right);
            }
            else
            {
                offset = width - inlineFrame.Bounds.Right;
            }
            inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, offset, inlineFrame.Bounds.Height);
            foreach (var frame in inlineFrame.SiblingsAfter(false))
            {
                frame.Bounds = new Rectangle(frame.Bounds.Left + offset, frame.Bounds.Top, frame.Bounds.Width, frame.Bounds.Height);
            }
            return result;
        }

        /// <summary>
        /// Lays out the text after the tab, then aligns on the decimal separator when one is found,
        /// otherwise on the end of the text as a right tab does.
        /// </summary>
        private FormatResult FormatDecimalAlignedTabStop(FormatState state, TabStop tabStop)
        {
            InlineFrame inlineFrame = (InlineFrame)LastChild;
            FormatResult result = FormatOneOrMoreStrings(state);
            if (result == FormatResult.OutOfBounds)
            {
                return FormatResult.OutOfBounds;
            }
            Rectangle parentBounds = GetRelativeBounds(relativeTo => relativeTo is TextBlock);
            double width = state.AllowHorizontalOverflow ? tabStop.Position - parentBounds.Left : Math.Min(tabStop.Position - parentBounds.Left, Bounds.Width);

            double offset = 0;
            bool startDecimal = false;
            // Finds the first character frame after the tab that follows a decimal character and
            // is neither another decimal nor a space; the lambda carries startDecimal across
            // calls. Its left edge goes on the stop, so for "12.50" with stop 100 and the '5'
            // starting at 80 the shift is 20.
            FrameBase decimalFrame = inlineFrame.SiblingsAfter(false).FirstOrDefault(
                f => {
                    if (startDecimal)
                    {
                        return f is CharFrame && !(f as CharFrame).IsDecimal && !(f as CharFrame).IsSpace;
                    }
                    else
                    {
                        if (f is CharFrame && (f as CharFrame).IsDecimal)
                        {
                            startDecimal = true;
                        }
                        return false;
                    }
                });
            if (decimalFrame != null)
            {
                //align by decimal char
                if (state.AllowHorizontalOverflow)
                {
                    offset = Math.Max(0, width - decimalFrame.Bounds.Left);
                }
                else
                {
                    InlineFrame lastNonSpace = GetLastNonSpaceFrame();
                    // Without overflow the shift is also capped so the last non-space frame stays
                    // inside the region.
                    offset = Math.Min(Math.Max(0, width - decimalFrame.Bounds.Left), Bounds.Width - (lastNonSpace != null ? lastNonSpace.Bounds.Right : 0));
                }
            }
            else if (inlineFrame != LastChild)
            {
                //align by end of text
                offset = Math.Max(0, width - ((InlineFrame)LastChild).Bounds.Right);
            }
            else
            {
                // Nothing follows the tab: the shift is the gap from its right edge to the stop.
                offset = width - inlineFrame.Bounds.Right;
            }
            inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, offset, inlineFrame.Bounds.Height);
            foreach (var frame in inlineFrame.SiblingsAfter(false))
            {
                frame.Bounds = new Rectangle(frame.Bounds.Left + offset, frame.Bounds.Top, frame.Bounds.Width, frame.Bounds.Height);
            }
            return result;
        }

        /// <summary>
        /// Lays out the tab character, moves the cursor past it, chooses its stop and delegates to
        /// the helper for that stop's alignment. Candidates are an implicit stop at a negative
        /// first-line indent and an explicit stop from an absolute-position tab or the paragraph's
        /// tab list; with neither the default grid is used, and with both the one further left
        /// wins.
        /// </summary>
        private FormatResult FormatTab(FormatState state)
        {
            FormatResult result = FormatCurrentElement(state);
            if (result == FormatResult.OutOfBounds)
            {
                return result;
            }
            InlineFrame frame = (InlineFrame)LastChild;
            state.CurrentElement = state.CurrentElement.NextSibling;
            // The region's grandparent is the paragraph frame that owns the tab list and the
            // indent.
            ParagraphFrame paragraph = (ParagraphFrame)this.Parent.Parent;
            Rectangle parentBounds = GetRelativeBounds(relativeTo => relativeTo is TextBlock);
            TabStop? negativeIndent = null;
            TabStop? tabLeader = null;
            TabStop tabStop;

            // A negative special indentation adds an implicit stop at the indent, but only on the
            // paragraph's first line, where the parent line is the master fragment or no earlier
            // fragment has text.
            if (paragraph.ParagraphFormat.SpecialIndentation.Value < 0)
            {
                if (this.Parent.IsMasterFragment || !this.Parent.FragmentsBefore(false).Any(f => ((TextLine)f).HasText))
                {
                    //At Word 2007 compatibility mode second row and others have own tabs for negative First Line Indent.
                    if (state.Document.Settings.UseIndentAsNumberingTabStop || state.Document.Settings.CompatibilityMode >= 15 || !state.InlineFlags.HasFlag(InlineFlags.List))
                    {
                        // The indent in region coordinates counts only when it lies right of the
                        // tab's start: indent 36 with the region at 0 and the tab at 20 gives a
                        // stop at 36.
                        double negativeIndentValue = -paragraph.ParagraphFormat.SpecialIndentation.Value - this.Bounds.Left;
                        if (negativeIndentValue > frame.Bounds.Left)
                        {
                            negativeIndent = new TabStop(parentBounds.Left + negativeIndentValue, TabStopAlignment.Left);
                        }
                    }
                }
            }
            
            if (frame.ParentElement is AbsolutePositionTabCharacter)
            {
                AbsolutePositionTabCharacter absTabPos = (AbsolutePositionTabCharacter)frame.ParentElement;
                // A margin-relative absolute tab measures within the text line's bounds relative
                // to the text block; otherwise it spans the text block's full width from 0.
                Rectangle tabParentBounds = absTabPos.RelativeTo == AbsolutePositionTabAnchor.Margin 
                    ? ((TextLine)Ancestors(false).First(f => f is TextLine)).GetRelativeBounds(relativeTo => relativeTo is TextBlock)
                    : new Rectangle(0, 0, ((TextBlock)Ancestors(false).First(f => f is TextBlock)).Bounds.Width, 0);

                switch (absTabPos.Alignment)
                {
                    case AbsolutePositionTabAlignment.Center:
                        // Center uses half the reference width, right its right edge and any other
                        // alignment its left edge; the leader comes from the tab character.
                        tabLeader = new TabStop(tabParentBounds.Left + tabParentBounds.Width / 2.0, TabStopAlignment.Center, absTabPos.Leader);
                        break;
                    case AbsolutePositionTabAlignment.Right:
                        tabLeader = new TabStop(tabParentBounds.Right, TabStopAlignment.Right, absTabPos.Leader);
                        break;
                    default:
                        tabLeader = new TabStop(tabParentBounds.Left, TabStopAlignment.Left, absTabPos.Leader);
                        break;
                }
            }
            else
            {
                // Paragraph tab stops are looked up from the tab's position within the text block.
                tabLeader = paragraph.FindTab(parentBounds.Left + frame.Bounds.Left);
            }
            if (negativeIndent == null && tabLeader == null)
            {
                // With no candidate the default grid is used; a stop closer than 0.05 to the tab's
                // start is skipped for the next one, so offset 71.97 first gives 72, which is too
                // close, and 108 is used.
                double defTab = state.Document.Settings.DefaultTabStop;
                double offset = parentBounds.Left + frame.Bounds.Left;
                double defTabPos;
                if (offset >= 0)
                {
                    // Next grid stop after the offset: default 36 and offset 50 give (int)1.38 *
                    // 36 + 36 = 72.
                    defTabPos = (int)(offset / defTab) * defTab + defTab;
                }
                else
                {
                    // For a negative offset the cast truncates toward zero, so -18 gives 0 and -40
                    // gives -36.
                    defTabPos = (int)(offset / defTab) * defTab;
                }
                //TIPS:
                //If the Default Tab Stop amount is 1.0", and text begins 0.5" to the left of the margin, that tab is relative to the page margin.
                //Therefore, if you press the Tab key, the first line of text in the paragraph is indented to the left margin.
                //If the Default Tab Stop amount is 1.0" and you press Tab before any other text in the paragraph, 
                //Word recognizes that text begins before the left margin and moves the tab stop to relate to the text instead of the margin.
                tabStop = new TabStop(Math.Abs(defTabPos - offset) >= 0.05 ? defTabPos : defTabPos + defTab, TabStopAlignment.Left);
            }
            else if (negativeIndent != null && tabLeader != null)
            {
                tabStop = negativeIndent.Value.Position < tabLeader.Value.Position ? negativeIndent.Value : tabLeader.Value;
            }
            else if (negativeIndent != null)
            {
                tabStop = negativeIndent.Value;
            }
            else
            {
                tabStop = tabLeader.Value;
            }
            (frame as SpecialCharacterFrame).Tab = tabStop;
            TabStopAlignment tabAlignment = tabStop.Alignment;
            switch (tabAlignment)
            {
                case TabStopAlignment.Center:
                    result = FormatCenterAlignedTabStop(state, tabStop);
                    break;
                case TabStopAlignment.Right:
                    result = FormatRightAlignedTabStop(state, tabStop);
                    break;
                case TabStopAlignment.Decimal:
                    result = FormatDecimalAlignedTabStop(state, tabStop);
                    break;
                // Bar stops are laid out like left stops.
                case TabStopAlignment.Bar:
                    result = FormatLeftAlignedTabStop(state, tabStop);
                    break;
                default:
                    result = FormatLeftAlignedTabStop(state, tabStop);
                    break;
            }
            // In overflow auto-fitting mode layout stops after this tab group.
            if (state.AllowHorizontalOverflow && state.AutoFittingMode)
            {
                return FormatResult.Done;
            }
            return result;
        }

        /// <summary>
        /// Moves every frame right so the visible content ends at the region's width; spaces after
        /// the last non-space frame are not counted and hang past the edge. Width 300 with content
        /// from 0 to 240 gives a shift of 60; with no visible content everything moves by the full
        /// width.
        /// </summary>
        private void ApplyRightAlignment(FormatState state)
        {
            double offset = 0;
            InlineFrame lastNonSpace = GetLastNonSpaceFrame();
            if (lastNonSpace != null)
            {
                offset = Bounds.Width - (lastNonSpace.OuterBounds.Right - ((InlineFrame)FirstChild).OuterBounds.Left);
            }
            else
            {
                offset = Bounds.Width;
            }
            for (FrameBase frame = FirstChild; frame != null; frame = frame.NextSibling)
            {
                frame.Bounds = new Rectangle(frame.Bounds.Left + offset, frame.Bounds.Top, frame.Bounds.Width, frame.Bounds.Height);
            }
        }

        /// <summary>
        /// Same as right alignment with half the free space: width 300 and content from 0 to 240
        /// give a shift of 30.
        /// </summary>
        private void ApplyCenteredAlignment(FormatState state)
        {
            double offset = 0;
            InlineFrame lastNonSpace = GetLastNonSpaceFrame();
            if (lastNonSpace != null)
            {
                offset = (Bounds.Width - (lastNonSpace.OuterBounds.Right - ((InlineFrame)FirstChild).OuterBounds.Left)) / 2.0;
            }
            else
            {
                offset = Bounds.Width / 2.0;
            }
            for (FrameBase frame = FirstChild; frame != null; frame = frame.NextSibling)
            {
                frame.Bounds = new Rectangle(frame.Bounds.Left + offset, frame.Bounds.Top, frame.Bounds.Width, frame.Bounds.Height);
            }
        }

        /// <summary>
        /// Spreads the row's free space over the spaces between the first word and the last
        /// non-space frame, counting only spaces after the last tab so text before a tab keeps its
        /// positions. Leading spaces, list labels and trailing spaces are not widened. With width
        /// 300, the last visible right edge at 270 and 3 spaces, each space grows by 10 and each
        /// frame after a widened space moves by the total so far.
        /// </summary>
        private void ApplyJustifiedAlignment(FormatState state)
        {
            InlineFrame lastNonSpace = GetLastNonSpaceFrame();
            // Nothing to justify when the row has no visible text or ends in a list label.
            if (lastNonSpace == null || lastNonSpace.IsList)
            {
                return;
            }
            InlineFrame firstNonSpace = (InlineFrame)ChildFrames.FirstOrDefault(frame => {
                InlineFrame ifrm = (InlineFrame)frame;
                return !ifrm.IsFloating && !ifrm.IsSpace && !ifrm.IsList;
            });
            if (firstNonSpace == null)
            {
                return;
            }
            FrameBase lastSpace = null;
            int spaceCount = 0;
            // Walks back from the last visible frame; lastSpace ends as the leftmost counted
            // space, where the forward pass begins.
            foreach (InlineFrame frame in lastNonSpace.SiblingsBefore(true))
            {
                if (frame.IsTab)
                {
                    break;
                }
                if (frame == firstNonSpace)
                {
                    break;
                }
                if (frame.IsSpace)
                {
                    lastSpace = frame;
                    spaceCount++;
                }
            }
            // With no space between words nothing is widened.
            if (lastSpace == null)
            {
                return;
            }
            // Clamped at 0 so an overfull row is never squeezed.
            double extendSpaceOn = Math.Max(0, (Bounds.Width - lastNonSpace.OuterBounds.Right) / spaceCount);
            double extendFrameOn = 0.0;
            bool isExtend = true;
            foreach (InlineFrame frame in lastSpace.SiblingsAfter(true))
            {
                if (frame.IsSpace && isExtend)
                {
                    frame.Bounds = new Rectangle(frame.Bounds.Left + extendFrameOn, frame.Bounds.Top, frame.Bounds.Width + extendSpaceOn, frame.Bounds.Height);
                    extendFrameOn += extendSpaceOn;
                }
                else
                {
                    frame.Bounds = new Rectangle(frame.Bounds.Left + extendFrameOn, frame.Bounds.Top, frame.Bounds.Width, frame.Bounds.Height);
                }
                // Spaces after the last visible frame are moved but not widened.
                if (frame == lastNonSpace)
                {
                    isExtend = false;
                }
            }
        }

        /// <summary>
        /// Cuts the row back to the last frame whose outer right edge fits the width, never past a
        /// list label, and lays out one more string from there to settle the break. The result
        /// becomes DoneAndContinue unless the row ends with the paragraph mark, then trailing
        /// floating frames are handled and paragraph alignment is applied as in Format.
        /// </summary>
        public FormatResult FitTextToBounds(FormatState state)
        {
            InlineFrame prevFrame = null;
            // Walks back over non-floating frames; if none fits, prevFrame ends on the earliest
            // frame visited.
            foreach (InlineFrame frame in LastChild.SiblingsBefore(true).Where(f => !(f is FloatingFrame)))
            {
                if (frame.IsList)
                {
                    break;
                }
                prevFrame = frame;
                if (frame.OuterBounds.Right <= Bounds.Width)
                {
                    prevFrame = frame;
                    break;
                }
            }
            prevFrame.TruncateAfterSelf();
            // Init resumes the cursor just after the kept frame.
            Init(state, prevFrame);
            FormatResult result;
            while (true)
            {
                result = FormatSingleString(state);
                prevFrame = (InlineFrame)LastChild;
                if (result == FormatResult.Done)
                {
                    if (!(prevFrame is ParagraphMarkFrame))
                        result = FormatResult.DoneAndContinue;
                }
                else if (prevFrame.IsZeroWidth)
                {//Skip Space and Tab after Zero Width Break.
                    // When no whitespace precedes the zero-width frame, the cursor steps one
                    // character or element forward and another string is tried; otherwise the row
                    // is cut at that frame with TruncateBeforeSelf and DoneAndContinue is
                    // reported.
                    if (!prevFrame.SiblingsBefore(false).Any(f => (f as InlineFrame).IsWhiteSpace && !(f as InlineFrame).IsList))
                    {
                        if (prevFrame is CharFrame)
                        {
                            Run run = (Run)prevFrame.ParentElement;
                            if (state.CurrentChar + 1 < run.Chars.Length)
                            {
                                state.CurrentChar++;
                                continue;
                            }
                        }
                        state.CurrentChar = 0;
                        state.CurrentElement = state.CurrentElement.NextSibling;
                        continue;
                    }
                    else
                    {
                        prevFrame.TruncateBeforeSelf();
                        result = FormatResult.DoneAndContinue;
                    }
                }
                else if (result == FormatResult.OutOfBounds)
                {
                    // Overflow of the extra string: the row is cut at its last frame with
                    // TruncateBeforeSelf and DoneAndContinue is reported.
                    prevFrame.TruncateBeforeSelf();
                    result = FormatResult.DoneAndContinue;
                }
                break;
            }
            // Trailing floating frames are handled before alignment so the alignment helpers work
            // on the final set of frames.
            if (LastChild is FloatingFrame)
            {
                LastChild.SiblingsBefore(true).Last(f => f is FloatingFrame).TruncateBeforeSelf();
            }
            switch ((ParentElement as Paragraph).ParagraphFormat.Alignment)
            {
                case HorizontalAlignment.Center:
                    ApplyCenteredAlignment(state);
                    break;
                case HorizontalAlignment.Right:
                    ApplyRightAlignment(state);
                    break;
                case HorizontalAlignment.Justify:
                    // Justification applies unless the row ends in a termination frame; a tab
                    // special-character frame at the end still allows it.
                    if (!((InlineFrame)LastChild).IsTermination || (LastChild is SpecialCharacterFrame && ((SpecialCharacterFrame)LastChild).CharacterType == SpecialCharacterType.Tab))
                    {
                        ApplyJustifiedAlignment(state);
                    }
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Computes the row's baseline and bounds from its inline frames and returns the extra gap
        /// that line spacing adds. A multiple above 1 keeps glyph heights and turns the excess into
        /// a gap: 1.5 gives 0.5 times each font's line spacing. A multiple below 1 scales ascender
        /// and descender instead, with 0.06 as the floor. Exact spacing ignores the frames and uses
        /// the fixed height.
        /// </summary>
        public double CalcHeightAndLineGap()
        {
            ParagraphFormatData fd = (Parent.Parent as ParagraphFrame).ParagraphFormat;
            double multipleLinespacing = 1;
            if (fd.LineSpacingRule == LineSpacingRule.Multiple)
            {
                multipleLinespacing = Math.Max(0.06, fd.LineSpacing.Value);
            }
            double linespaceOffset = 0;
            if (multipleLinespacing > 1)
            {
                linespaceOffset = multipleLinespacing - 1;
                multipleLinespacing = 1;
            }
            double textHeight = 0;
            double textDescender = 0;
            double textSuperscriptHeight = 0;
            double textSubscriptDescender = 0;
            double textLineGap = 0;
            double emptyLineGap = 0;
            bool isTextInRegion = false;
            // Floating frames never affect the line height.
            foreach (InlineFrame frame in ChildFrames.Where(f => !(f is FloatingFrame)))
            {
                CharacterFormatData fd1 = frame.CharacterFormat;
                CharMetrics metrics = frame.Metrics;
                double lineGap = linespaceOffset * metrics.Linespacing;
                double ascender = multipleLinespacing * metrics.Ascender;
                double descender = multipleLinespacing * metrics.Descender;
                if (frame.IsList)
                {
                    // List labels count with 90 percent of their font's ascender and descender.
                    descender *= 0.9;
                    ascender *= 0.9;
                }
                // Spaces, tabs, terminations and zero-width frames set the height only when the
                // row has no other frames; their values are kept separately for that case.
                if (frame.IsTermination || frame.IsTab || frame.IsWhiteSpace || frame.IsZeroWidth)
                {
                    emptyLineGap = Math.Max(emptyLineGap, lineGap);
                    textSuperscriptHeight = Math.Max(textSuperscriptHeight, ascender);
                    textSubscriptDescender = Math.Min(textSubscriptDescender, descender);
                    continue;
                }
                else
                {
                    isTextInRegion = true;
                }
                // A character border adds its rendered width above and below the text and twice
                // that width, scaled, to the gap.
                lineGap += linespaceOffset * fd1.Border.Value.RenderedWidth * 2;
                ascender += multipleLinespacing * fd1.Border.Value.RenderedWidth;
                descender -= multipleLinespacing * fd1.Border.Value.RenderedWidth;
                // Graphics sit on the baseline: the ascender becomes the frame's height plus
                // border when that is taller, otherwise the text ascender plus the font's descent,
                // and the descender becomes just the border.
                if (frame is GraphicsFrame)
                {
                    double autoShapeHeight = frame.Bounds.Height + fd1.Border.Value.RenderedWidth * multipleLinespacing;
                    ascender = autoShapeHeight > ascender ? autoShapeHeight : ascender - multipleLinespacing * metrics.Descender;
                    descender = -fd1.Border.Value.RenderedWidth * multipleLinespacing;
                }
                textLineGap = Math.Max(textLineGap, lineGap);
                // Raised or lowered text (Position) shifts both extremes by its offset.
                textHeight = Math.Max(textHeight, ascender + fd1.Position.Value);
                textDescender = Math.Min(textDescender, descender + fd1.Position.Value);
            }
            if (!isTextInRegion)
            {
                textHeight = textSuperscriptHeight;
                textDescender = textSubscriptDescender;
                textLineGap = emptyLineGap;
            }
            if (fd.LineSpacingRule.Value == LineSpacingRule.Exactly)
            {
                // Exact spacing: baseline at 80 percent of the fixed height and top at 0.
                _baseline = fd.LineSpacing.Value * EXACT_ASCENDER;
                Bounds = new Rectangle(Bounds.Left, 0, Bounds.Width, fd.LineSpacing.Value);
            }
            else
            {
                _baseline = textHeight;
                // Otherwise the top lies textHeight above the baseline origin: ascender 12 and
                // descender -4 give top -12, height 16 and baseline 12.
                Bounds = new Rectangle(Bounds.Left, -textHeight, Bounds.Width, textHeight - textDescender); 
            }
            return textLineGap;
        }

        /// <summary>
        /// Lays out the paragraph's list label in front of its text. Overflow is allowed and breaks
        /// are disabled so the label never splits, and the List flag makes the end of the label's
        /// inlines end the string instead of climbing into the paragraph. A left label is laid out
        /// as is; a centered or right label is laid out without its trailing character, moved left
        /// by half or all of its width, and the trailing character is then appended again and laid
        /// out after it.
        /// </summary>
        private void FormatListItem(FormatState state)
        {
            Paragraph p = ParentElement as Paragraph;
            if (p.ListItem == null || p.ListItem.Inlines.Count == 0)
            {
                return;
            }
            state.AllowHorizontalOverflow = true;
            state.AllowPageAndColumnBreak = false;
            state.AutoFittingMode = false;
            state.CurrentCollection = p.ListItem.Inlines;
            state.InlineFlags |= InlineFlags.List; 
            ListLevelFormatData lfd = p.ListFormat.ListLevelFormat.GetInheritedData(true);
            switch (lfd.Alignment.Value)
            {
                case HorizontalAlignment.Left:
                    state.CurrentElement = p.ListItem.Inlines.FirstOrDefault();
                    FormatStringSequence(state);
                    break;
                default:
                    {
                        ListItem li = p.ListItem;
                        Inline trailingInline = null;
                        if (lfd.TrailingCharacter.Value != ListTrailingCharacter.Nothing)
                        {
                            trailingInline = li.Inlines.LastOrDefault();
                            if (trailingInline != null)
                            {
                                // The trailing inline is removed from the list item so it takes no
                                // part in the shift; it is added back at the end below.
                                li.Inlines.Remove(trailingInline);
                            }
                        }
                        state.CurrentElement = li.Inlines.FirstOrDefault();
                        FormatStringSequence(state);
                        if (LastChild != null)
                        {
                            double offset = 0;
                            switch (lfd.Alignment.Value)
                            {
                                case HorizontalAlignment.Center:
                                    // A right label spanning 0 to 20 moves by -20 so it ends at 0;
                                    // a centered one moves by -10.
                                    offset = -LastChild.Bounds.Right / 2.0;
                                    break;
                                case HorizontalAlignment.Right:
                                    offset = -LastChild.Bounds.Right;
                                    break;
                            }
                            foreach (FrameBase frame in ChildFrames)
                            {
                                frame.Bounds = new Rectangle(frame.Bounds.Left + offset, frame.Bounds.Top, frame.Bounds.Width, frame.Bounds.Height);
                            }
                        }
                        if (trailingInline != null)
                        {
                            li.Inlines.Add(trailingInline);
                            state.CurrentElement = trailingInline;
                            FormatStringSequence(state);
                        }
                        break;
                    }
            }
            state.InlineFlags &= ~InlineFlags.List;
        }

        /// <summary>
        /// Points the cursor at the first content not yet laid out. After a character frame it
        /// stays in the same run at the next character, or moves to the run's next sibling after
        /// its last character; after any other frame it moves to that frame's element's next
        /// sibling. With no earlier frame it starts at the paragraph's first inline.
        /// </summary>
        private void Init(FormatState state, FrameBase lastLower)
        {
            state.CurrentChar = 0;
            if (lastLower != null)
            {
                state.CurrentCollection = lastLower.ParentElement.ParentCollection;
                if (lastLower is CharFrame)
                {
                    CharFrame lastFrame = (CharFrame)lastLower;
                    if (lastFrame.CharIndex + 1 < (lastFrame.ParentElement as Run).Chars.Length)
                    {
                        state.CurrentElement = lastFrame.ParentElement;
                        state.CurrentChar = lastFrame.CharIndex + 1;
                    }
                    else
                    {
                        state.CurrentElement = lastLower.ParentElement.NextSibling;
                    }
                }
                else
                {
                    state.CurrentElement = lastLower.ParentElement.NextSibling;
                }
                return;
            }
            state.CurrentCollection = (ParentElement as Paragraph).Inlines;
            state.CurrentElement = state.CurrentCollection.GetFirstElement();
        }

        /// <summary>
        /// Resumes after the last frame laid out before (FindLastLower), lays out the list label on
        /// the paragraph's first line, then the text, and aligns the row unless it overflowed.
        /// </summary>
        public override FormatResult Format(FormatState state)
        {
            FrameBase lastLower = FindLastLower();
            Init(state, lastLower);
            // The label goes only on the paragraph's first line, and not when that line starts at
            // a page or column break.
            if(IsMasterFragment || !Parent.FragmentsBefore(true).Any(f => ((TextLine)f).HasText))
            {
                if ((ParentElement as Paragraph).ListFormat.IsList && (!(state.CurrentElement is SpecialCharacter) 
                    || ((SpecialCharacter)state.CurrentElement).CharacterType != SpecialCharacterType.ColumnBreak && 
                    ((SpecialCharacter)state.CurrentElement).CharacterType != SpecialCharacterType.PageBreak))
                {
                    // The label is laid out with the object returned by state.Clone(); the text
                    // below is laid out with state itself.
                    FormatListItem(state.Clone());
                }
            }
            FormatResult result = FormatStringSequence(state);
            // Done without a paragraph mark at the end means the paragraph goes on, so
            // DoneAndContinue is returned.
            if (result == FormatResult.Done && HasFollowFragment)
            {
                result = FormatResult.DoneAndContinue;
            }
            // In overflow mode the region widens to cover its visible content.
            if (state.AllowHorizontalOverflow)
            {
                InlineFrame lastNonSpace = GetLastNonSpaceFrame();
                if (lastNonSpace != null)
                {
                    Bounds = new Rectangle(Bounds.Left, Bounds.Top, Math.Max(Bounds.Width, lastNonSpace.OuterBounds.Right), Bounds.Height);
                }
            }
            if (result != FormatResult.OutOfBounds)
            {
                if (LastChild is FloatingFrame)
                {
                    LastChild.SiblingsBefore(true).Last(f => f is FloatingFrame).TruncateBeforeSelf();
                }
                switch ((ParentElement as Paragraph).ParagraphFormat.Alignment)
                {
                    case HorizontalAlignment.Center:
                        ApplyCenteredAlignment(state);
                        break;
                    case HorizontalAlignment.Right:
                        ApplyRightAlignment(state);
                        break;
                    case HorizontalAlignment.Justify:
                        if (!((InlineFrame)LastChild).IsTermination || (LastChild is SpecialCharacterFrame && ((SpecialCharacterFrame)LastChild).CharacterType == SpecialCharacterType.Tab))
                        {
                            ApplyJustifiedAlignment(state);
                        }
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Draws a closed five-point outline pushed out by half the border width at left and right
        /// and pulled in by half at top and bottom, so the stroke lies inside the rectangle
        /// vertically and outside it horizontally. Auto or empty colors draw black.
        /// </summary>
        private void RenderBorder(IRenderer renderer, Rectangle rect, CharacterFormatData fd, Drawing.Matrix tm)
        {
            double width = fd.Border.Value.RenderedWidth / 2.0;
            Point[] points = new Point[] {
                new Point(rect.Left - width, rect.Top + width),
                new Point(rect.Right + width, rect.Top + width), 
                new Point(rect.Right + width, rect.Bottom - width), 
                new Point(rect.Left - width, rect.Bottom - width),
                new Point(rect.Left - width, rect.Top + width)
            };
            Color c = fd.Border.Value.Color;
            Pen pen = new Pen(c.IsAuto || c.IsEmpty ? Color.Black : c)
            {
                Width = fd.Border.Value.RenderedWidth,
                DashStyle = Drawing.LineDashStyle.Solid
            };
            renderer.DrawPolygon(points, pen, null, tm);
        }

        /// <summary>
        /// rect.Top is the top of the stroke, so the line is drawn half a width below it. The color
        /// falls back from the underline color to the font color to black.
        /// </summary>
        private void RenderUnderline(IRenderer renderer, Rectangle rect, double width, CharacterFormatData fd, Drawing.Matrix tm)
        {
            Point[] points = new Point[] { 
                new Point(rect.Left, rect.Top + width / 2), 
                new Point(rect.Right, rect.Top + width / 2) 
            };
            Color fColor = fd.FontColor.Value;
            Color color1 = !fColor.IsAuto && !fColor.IsEmpty ? fColor : Color.Black;
            Color uColor = fd.UnderlineColor.Value;
            Color color = !uColor.IsAuto && !uColor.IsEmpty ? uColor : color1;
            Pen pen = new Pen(color)
            {
                Width = width,
                DashStyle = Drawing.LineDashStyle.Solid
            };
            renderer.DrawPolygon(points, pen, null, tm);
        }

        /// <summary>
        /// A single line is centered half a width below rect.Top; a double strike draws two lines
        /// two widths apart around that position, so width 1 and top 10 give lines at 9.5 and 11.5
        /// instead of one at 10.5.
        /// </summary>
        private void RenderStrikethrough(IRenderer renderer, Rectangle rect, double width, CharacterFormatData fd, Drawing.Matrix tm)
        {
            Color fColor = fd.FontColor.Value; 
            Color color = !fColor.IsAuto && !fColor.IsEmpty ? fColor : Color.Black;
            Pen pen = new Pen(color)
            {
                Width = width,
                DashStyle = Drawing.LineDashStyle.Solid
            };
            if (fd.DoubleStrikethrough.Value)
            {
                Point[] points2 = new Point[] { 
                    new Point(rect.Left, rect.Top - width / 2), 
                    new Point(rect.Right, rect.Top - width / 2) 
                };
                Point[] points1 = new Point[] { 
                    new Point(rect.Left, rect.Top + width * 1.5), 
                    new Point(rect.Right, rect.Top + width * 1.5) 
                };
                renderer.DrawPolygon(points2, pen, null, tm);
                renderer.DrawPolygon(points1, pen, null, tm);
            }
            else
            {
                Point[] points = new Point[] { 
                    new Point(rect.Left, rect.Top + width / 2), 
                    new Point(rect.Right, rect.Top + width / 2) 
                };
                renderer.DrawPolygon(points, pen, null, tm);
            }
        }

        /// <summary>
        /// Lays the row out again once pagination is known, with field updating on and overflow
        /// allowed. The first later fragment with frames marks where this region must stop: its
        /// first frame's element and character index go into AutoUpdateFieldsMode unless that frame
        /// is a paragraph mark. After Clear and Format the new last frame is linked to that
        /// fragment's first frame with BindWithNext. AutoUpdateFields is left null, so fields are
        /// not registered again.
        /// </summary>
        private void Reformat(RenderState state)
        {
            FormatState st = new FormatState
            {
                Options = new PaginatorOptions { UpdateFields = true },
                Document = state.Document,
                Page = state.Page,
                Section = state.Section,
                AllowHorizontalOverflow = true,
                AutoUpdateFieldsMode = new AutoUpdateFieldsMode()
            };
            TextRegion fragment = FragmentsAfter(false).FirstOrDefault(f => ((TextRegion)f).HasChildren) as TextRegion;
            FrameBase lastLower = null;
            if (fragment != null)
            {
                lastLower = fragment.FirstChild;
                if (!(lastLower is ParagraphMarkFrame))
                {
                    st.AutoUpdateFieldsMode.Element = lastLower.ParentElement;
                    if (lastLower is CharFrame)
                    {
                        st.AutoUpdateFieldsMode.CharIndex = (lastLower as CharFrame).CharIndex;
                    }
                }
            }
            Clear();
            Format(st);
            if (lastLower != null)
            {
                FrameBase lastLowerNew = FindLastLower();
                if (lastLowerNew != null)
                {
                    lastLowerNew.BindWithNext(lastLower);
                }
            }
        }

        /// <summary>
        /// Draws the frames in the region's coordinate space. Consecutive frames with matching
        /// formatting share one border, underline or strikethrough drawing, held as a pending
        /// rectangle that is drawn when the formatting changes and at the end; contiguous frames of
        /// one hyperlink are wrapped in BeginElement and EndElement with their combined bounds.
        /// </summary>
        public override void Render(IRenderer renderer, RenderState state, Drawing.Matrix tm)
        {
            if (!HasChildren)
            {
                return;
            }
            // The translation is applied to the result of tm.Clone() rather than to the caller's
            // tm.
            tm = tm.Clone();
            tm.Translate(Bounds.Left, Bounds.Top);
            if (_reformatWhenRender)
            {
                // Layout runs again only when some frame still carries an auto-updating field
                // value.
                if (ChildFrames.Any(f => ((InlineFrame)f).IsAutoUpdate))
                {
                    Reformat(state);
                }
            }
            Rectangle? borderRect = null;
            Rectangle? underlineRect = null;
            Rectangle? strikethroughRect = null;
            CharacterFormatData prevFormat = null;
            // Position of the previous frame, starting at the baseline so the first underline
            // compares against unshifted text.
            double prevPosition = _baseline;
            double currUnderlineWidth = 0;
            double currStrikethroughWidth = 0;
            Hyperlink prevHyperlink = null;
            Rectangle? hrect = null;
            // The earliest frame of the trailing run of whitespace and termination frames, or null
            // when the last frame is visible; the loop stops there, so trailing spaces are neither
            // drawn nor decorated and the termination frame is drawn after the loop.
            InlineFrame lastVisibleChar = (InlineFrame)LastChild.SiblingsBefore(true).TakeWhile(f => (f as InlineFrame).IsWhiteSpace || (f as InlineFrame).IsTermination).LastOrDefault();
            // Floating frames are not drawn by this loop.
            foreach (InlineFrame frame in ChildFrames.Where(f => !(f is FloatingFrame)))
            {
                if (frame == lastVisibleChar)
                {
                    break;
                }
                CharacterFormatData fd = frame.CharacterFormat;
                CharMetrics metrics = frame.Metrics;
                // The baseline moved up by the character's raise; lowered text gets a larger
                // value.
                double position = _baseline - fd.Position.Value;
                UnderlineType underlineType = fd.UnderlineStyle.Value;
                if (frame.ParentElement.Parent is Hyperlink)
                {
                    Hyperlink hyperlink = (Hyperlink)frame.ParentElement.Parent;
                    // Links to bookmarks are never underlined.
                    if (hyperlink.IsBookmarkLink)
                    {
                        underlineType = UnderlineType.None;
                    }
                    // A new hyperlink closes the previous one's element first.
                    if (hyperlink != prevHyperlink)
                    {
                        if (prevHyperlink != null)
                        {
                            renderer.EndElement(hrect.Value, tm);
                        }
                        hrect = null;
                        renderer.BeginElement(hyperlink);
                    }
                    prevHyperlink = hyperlink;
                    // Link bounds run from ascender to descender plus border, clamped to the
                    // region's height and always covering the baseline, and grow as further frames
                    // of the same link follow.
                    double top = Math.Min(Math.Max(0, position - metrics.Ascender - fd.Border.Value.RenderedWidth), _baseline);
                    double bottom = Math.Max(Math.Min(Bounds.Height, position - metrics.Descender + fd.Border.Value.RenderedWidth), _baseline);
                    if (hrect != null)
                    {
                        Rectangle rect = hrect.Value;
                        top = Math.Min(top, rect.Top);
                        bottom = Math.Max(bottom, rect.Bottom);
                        hrect = new Rectangle(rect.Left, top, frame.Bounds.Right - rect.Left, bottom - top);                     
                    }
                    else
                    {
                        hrect = new Rectangle(frame.Bounds.Left, top, frame.Bounds.Right - frame.Bounds.Left, bottom - top);
                    }
                }
                else if (prevHyperlink != null)
                {
                    renderer.EndElement(hrect.Value, tm);
                    prevHyperlink = null;
                }
                // prevFormat is set whenever borderRect is, because a rectangle is only started
                // inside an iteration that ends by setting prevFormat; a change of border draws
                // the pending outline.
                if (borderRect != null && (fd.Border != prevFormat.Border))
                {
                    RenderBorder(renderer, borderRect.Value, prevFormat, tm);
                    borderRect = null;
                }
                if (fd.Border.Value.Style != BorderStyle.None && fd.Border.Value.Style != BorderStyle.Nil)
                {
                    double top = Math.Min(Math.Max(0, position - metrics.Ascender - fd.Border.Value.RenderedWidth), _baseline);
                    double bottom = Math.Max(Math.Min(Bounds.Height, position - metrics.Descender + fd.Border.Value.RenderedWidth), _baseline);
                    if (borderRect != null)
                    {
                        Rectangle rect = borderRect.Value;
                        top = Math.Min(top, rect.Top);
                        bottom = Math.Max(bottom, rect.Bottom);
                        borderRect = new Rectangle(rect.Left, top, frame.Bounds.Right - rect.Left, bottom - top);
                    }
                    else
                    {
                        borderRect = new Rectangle(frame.Bounds.Left, top, frame.Bounds.Right - frame.Bounds.Left, bottom - top);
                    }
                }
                // VOffset is applied after the border and link bounds, so it moves only underline
                // and strikethrough.
                position -= metrics.VOffset;

                // An underline span ends on a style or color change, or at a space when only words
                // are underlined.
                if (underlineRect != null && (fd.UnderlineStyle != prevFormat.UnderlineStyle || fd.UnderlineColor != prevFormat.UnderlineColor
                    || (underlineType == UnderlineType.UnderlineNonSpaceCharactersOnly && frame.IsSpace)))
                {
                    RenderUnderline(renderer, underlineRect.Value, currUnderlineWidth, prevFormat, tm);
                    underlineRect = null;
                    currUnderlineWidth = 0;
                }
                if (underlineType != UnderlineType.None)
                {
                    if (underlineType != UnderlineType.UnderlineNonSpaceCharactersOnly || !frame.IsSpace)
                    {
                        // Underline position and thickness come from the font, scaled by VScale.
                        double uTop = position - metrics.Font.UnderlinePosition * metrics.VScale;
                        double uWidth = metrics.Font.UnderlineThickness * metrics.VScale;
                        if (underlineRect == null)
                        {
                            underlineRect = new Rectangle(frame.Bounds.Left, uTop, frame.Bounds.Width, 0);
                            currUnderlineWidth = uWidth;
                        }
                        else
                        {
                            Rectangle rect = underlineRect.Value;
                            // Frames at or above the baseline, or at the same underline height,
                            // share one line at the lower of the two positions with the thicker
                            // stroke; otherwise the pending line is drawn and a new segment
                            // starts.
                            if ((position <= _baseline && prevPosition <= _baseline) || rect.Top == uTop)
                            {
                                underlineRect = new Rectangle(rect.Left, Math.Max(rect.Top, uTop), frame.Bounds.Right - rect.Left, 0);
                                currUnderlineWidth = Math.Max(currUnderlineWidth, uWidth);
                            }
                            else
                            {
                                RenderUnderline(renderer, underlineRect.Value, currUnderlineWidth, prevFormat, tm);
                                underlineRect = new Rectangle(frame.Bounds.Left, uTop, frame.Bounds.Width, 0);
                                currUnderlineWidth = uWidth;
                            }
                            
                        }
                    }
                    
                }

                // A strikethrough span ends when the strike style or font color changes.
                if (strikethroughRect != null && (fd.Strikethrough != prevFormat.Strikethrough 
                    || fd.DoubleStrikethrough != prevFormat.DoubleStrikethrough || fd.FontColor != prevFormat.FontColor))
                {
                    RenderStrikethrough(renderer, strikethroughRect.Value, currStrikethroughWidth, prevFormat, tm);
                    strikethroughRect = null;
                    currStrikethroughWidth = 0;
                }
                if (fd.Strikethrough.Value || fd.DoubleStrikethrough.Value)
                {
                    double sTop = position - metrics.Font.StrikeoutPosition * metrics.VScale;
                    double sWidth = metrics.Font.StrikeoutThickness * metrics.VScale;
                    if (strikethroughRect == null)
                    {
                        strikethroughRect = new Rectangle(frame.Bounds.Left, sTop, frame.Bounds.Width, 0);
                        currStrikethroughWidth = sWidth;
                    }
                    else
                    {
                        Rectangle rect = strikethroughRect.Value;
                        // A different strike height or thickness, as with raised text, draws the
                        // pending line and starts a new segment.
                        if (rect.Top != sTop || sWidth != currStrikethroughWidth)
                        {
                            RenderStrikethrough(renderer, strikethroughRect.Value, currStrikethroughWidth, prevFormat, tm);
                            strikethroughRect = new Rectangle(frame.Bounds.Left, sTop, frame.Bounds.Width, 0);
                            currStrikethroughWidth = sWidth;
                        }
                        else
                        {
                            strikethroughRect = new Rectangle(rect.Left, sTop, frame.Bounds.Right - rect.Left, 0);
                        }
                    }           
                }

                frame.Render(renderer, state, tm);
                prevFormat = fd;
                prevPosition = position;
            }
            // Pending spans and an open hyperlink are completed once all frames are drawn.
            if (borderRect != null)
            {
                RenderBorder(renderer, borderRect.Value, prevFormat, tm);
            }
            if (underlineRect != null)
            {
                RenderUnderline(renderer, underlineRect.Value, currUnderlineWidth, prevFormat, tm);
            }
            if (strikethroughRect != null)
            {
                RenderStrikethrough(renderer, strikethroughRect.Value, currStrikethroughWidth, prevFormat, tm);
            }
            if (prevHyperlink != null)
            {
                renderer.EndElement(hrect.Value, tm);
            }
            // The termination frame, excluded from the loop, is drawn last.
            if (((InlineFrame)LastChild).IsTermination)
            {
                LastChild.Render(renderer, state, tm);
            }
        }
    }
}
