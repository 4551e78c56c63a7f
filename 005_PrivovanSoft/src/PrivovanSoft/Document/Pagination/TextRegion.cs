/*
 * Lays out one line-sized piece of a paragraph's inline content as child frames, then aligns,
 * measures and draws them. Format resumes just after the last frame of the paragraph's earlier
 * fragments and lays out the list label on the first fragment only. It then runs
 * FormatAndTruncateInline, which drives FormatWords and FormatInline one word at a time through
 * the shared FormatState cursor (CurrentCollection, CurrentElement, CurrentChar) and hands each
 * tab to the FormatTabChar family. Once the frames are in place, alignment shifts them
 * horizontally, and CalcHeightAndLineGap sets the baseline and vertical bounds. Render draws the
 * frames with merged underline, strikethrough, border and hyperlink spans. When page-count fields
 * were met during layout, Render first reformats the region through RenderAutoUpdateFields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>	
    /// Represent container where text frames are located	
    /// </summary>	
    internal sealed class TextRegion : FramesContainer
    {
        /// <summary>
        /// First character of the current UI culture's decimal separator; FormatTabCharDecimal
        /// compares characters with it to find the point to align on.
        /// </summary>
        private static readonly char DecimalSeparator;

        /// <summary>
        /// Runs once when the type is first used, so later changes to the current UI culture do not
        /// change DecimalSeparator.
        /// </summary>
        static TextRegion()
        {
            string numberDecimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
            // A culture that reports an empty separator falls back to a comma.
            TextRegion.DecimalSeparator = numberDecimalSeparator.Length > 0 ? numberDecimalSeparator[0] : ',';
        }

        /// <summary>
        /// requestsAutoUpdate starts false. FormatField sets it when a NumPages, PageRef or
        /// SectionPages field is laid out here, and Render checks it to decide whether to reformat
        /// before drawing.
        /// </summary>
        public TextRegion(FramesContainer parent) : base(parent)
        {
            this.requestsAutoUpdate = false;
        }

        /// <summary>
        /// Distance from the top of the region to the text baseline. CalcHeightAndLineGap sets it,
        /// and it stays zero until that method runs.
        /// </summary>
        public double Baseline
        {
            get
            {
                return this.baseline;
            }
        }

        /// <summary>
        /// Delegates to the parent container. The methods of this class cast the value to
        /// Paragraph, so a region is expected to sit under a paragraph's frames.
        /// </summary>
        public override Element ParentElement
        {
            get
            {
                return this.Parent.ParentElement;
            }
        }

        /// <summary>
        /// True unless the last child is a paragraph mark, meaning the paragraph continues in a
        /// later region. An empty region has no last child and therefore also reports true.
        /// </summary>
        public override bool HasFollowFragment
        {
            get
            {
                return !(this.LastChild is ParagraphMarkFrame);
            }
        }

        /// <summary>
        /// Walks backwards from the last child, including it, and returns the nearest frame flagged
        /// IsTermination, which is the last termination frame in the region. Returns null for an
        /// empty region or when no frame is a termination. Every child is cast to InlineFrame.
        /// </summary>
        private InlineFrame FindTermination()
        {
            if (!this.HasChildren)
            {
                return null;
            }
            return this.LastChild.SiblingsBefore(true).Cast<InlineFrame>().FirstOrDefault(f => f.IsTermination);
        }

        /// <summary>
        /// The current element builds its own frame from the state. The frame is added as the last
        /// child before it formats, so callers can inspect LastChild afterwards. Callers mainly
        /// test the result for OutOfBounds.
        /// </summary>
        private FormatResult FormatRunOrInline(FormatState state)
        {
            FrameBase frameBase = state.CurrentElement.CreateFrame(this, state);
            this.AddChild(frameBase);
            return frameBase.Format(state);
        }

        /// <summary>
        /// Refreshes a field's result inlines before they are laid out. It is only called when
        /// Options.UpdateFields is set, and field types not listed here are left as they are.
        /// </summary>
        private void FormatField(FormatState state)
        {
            Field field = (Field)state.CurrentElement;
            switch (field.FieldType)
            {
                case FieldType.Date:
                    // Date and Time both read the current clock. The boolean passed is true for
                    // Date and false for Time.
                    AutoUpdateFields.UpdateDateTimeField(field, DateTime.Now, true);
                    return;
                case FieldType.Time:
                    AutoUpdateFields.UpdateDateTimeField(field, DateTime.Now, false);
                    return;
                case FieldType.Symbol:
                    AutoUpdateFields.UpdateSymbolField(field);
                    return;
                // Page numbers come from the page being laid out, using that page's number style.
                case FieldType.Page:
                    // When there is no current page, 1 is used with the Decimal style, as for
                    // sections.
                    AutoUpdateFields.UpdateNumericField(field, (state.Page == null) ? 1 : state.Page.PageNumber, (state.Page == null) ? NumberStyle.Decimal : state.Page.PageSetup.PageNumberStyle);
                    return;
                case FieldType.Section:
                    {
                        // The section number is the one-based position of the current section in
                        // its collection, so the third section gives 3. Without a current section
                        // it is 1.
                        int startAtNumber = 1;
                        if (state.Section != null)
                        {
                            startAtNumber = state.Section.ParentCollection.IndexOf(state.Section) + 1;
                        }
                        AutoUpdateFields.UpdateNumericField(field, startAtNumber, NumberStyle.Decimal);
                        return;
                    }
                case FieldType.NumPages:
                case FieldType.PageRef:
                    {
                        // These values are only known after the whole document has been paginated.
                        // The region is therefore marked so that Render reformats it, and the
                        // inline flag tells frames created now that they belong to such a field.
                        this.requestsAutoUpdate = true;
                        state.InlineFlags |= InlineFlags.AutoUpdate;
                        // Each field is registered once. A NumPages or PageRef field is stored
                        // with a null section, and nothing is recorded when the state has no
                        // AutoUpdateFields collection.
                        if (state.AutoUpdateFields == null || state.AutoUpdateFields.Fields.ContainsKey(field))
                        {
                            return;
                        }
                        state.AutoUpdateFields.Fields.Add(field, null);
                        // An existing Run result is kept as it is. Otherwise the result is
                        // replaced by a single run with the fixed text below and a clone of the
                        // field's character format, so there is measurable text to lay out now.
                        if (field.ResultInlines.Any((Inline r) => r is Run))
                        {
                            return;
                        }
                        CharacterFormat characterFormat4 = field.GetCharacterFormat();
                        field.ResultInlines.Clear();
                        Run run4 = new Run(state.Document, "## PAGES ##")
                        {
                            CharacterFormat = characterFormat4.Clone()
                        };
                        field.ResultInlines.Add(run4);
                        return;
                    }
                case FieldType.SectionPages:
                    {
                        // Works like NumPages, but the field is registered against the current
                        // section so its count can be limited to that section. Without a current
                        // section the field is not registered.
                        this.requestsAutoUpdate = true;
                        state.InlineFlags |= InlineFlags.AutoUpdate;
                        if (state.AutoUpdateFields == null || state.Section == null || state.AutoUpdateFields.Fields.ContainsKey(field))
                        {
                            return;
                        }
                        state.AutoUpdateFields.Fields.Add(field, state.Section);
                        if (field.ResultInlines.Any((Inline r) => r is Run))
                        {
                            return;
                        }
                        CharacterFormat characterFormat3 = field.GetCharacterFormat();
                        field.ResultInlines.Clear();
                        Run run3 = new Run(state.Document, "## PAGES ##")
                        {
                            CharacterFormat = characterFormat3.Clone()
                        };
                        field.ResultInlines.Add(run3);
                        return;
                    }
                case FieldType.FormCheckBox:
                    {
                        CharacterFormat characterFormat2 = field.GetCharacterFormat();
                        field.ResultInlines.Clear();
                        FormCheckBoxData formCheckBoxData = (FormCheckBoxData)field.FormData;
                        // The box shows Value when it is set and DefaultValue otherwise. True
                        // selects the crossed-box glyph and false the empty-box glyph.
                        char c = ((formCheckBoxData.Value != null) ? formCheckBoxData.Value.GetValueOrDefault() : formCheckBoxData.DefaultValue) ? '☒' : '☐';
                        Run run2 = new Run(state.Document, c)
                        {
                            CharacterFormat = characterFormat2.Clone()
                        };
                        // The font is forced to a fixed symbol font for the box glyph; the rest of
                        // the field's formatting is kept.
                        run2.CharacterFormat.FontName = "Segoe UI Symbol";
                        field.ResultInlines.Add(run2);
                        return;
                    }
                case FieldType.FormDropDown:
                    {
                        CharacterFormat characterFormat = field.GetCharacterFormat();
                        field.ResultInlines.Clear();
                        // A drop-down shows its ValueOrDefault text as one run with the field's
                        // character format.
                        Run run = new Run(state.Document, ((FormDropDownData)field.FormData).ValueOrDefault)
                        {
                            CharacterFormat = characterFormat.Clone()
                        };
                        field.ResultInlines.Add(run);
                        return;
                    }
            }
        }

        /// <summary>
        /// Numbers a footnote reference, places a NoteText entry in the last NotesColumn of the
        /// current page's footnotes, and rewrites the reference inlines as one run. Needs
        /// state.Page and state.Section.
        /// </summary>
        private void FormatNoteMark(FormatState state)
        {
            Note note = (Note)state.CurrentElement;
            Section section = state.Section;
            Footnotes footnotes = state.Page.Footnotes;
            // True when this note already has a NoteText on the current page, for example when the
            // same line is laid out a second time.
            bool flag = footnotes.GetNotes(false).Any((NoteText n) => n.NoteEntry.Note == note);
            if (state.Footnotes.Any((FootnoteItem fr) => fr.Note == note) || flag)
            {
                // A note that was already numbered keeps its NoteIndex and reference text. If it
                // is listed in state.Footnotes but not yet on this page, it only gains an entry in
                // the page's last column.
                if (!flag)
                {
                    ((NotesColumn)footnotes.LastChild).AddChild(new NoteText((NotesColumn)footnotes.LastChild, new NoteEntry
                    {
                        Note = note,
                        ParentPage = state.Page,
                        ParentSection = section
                    }));
                }
                return;
            }
            // Numbering continues from the last NoteText found by FindLastLower in the last
            // column. Without one, numbering starts at the section's StartAt.
            NoteText noteText = ((NotesColumn)footnotes.LastChild).FindLastLower() as NoteText;
            // A custom mark replaces the number in the reference text, and it also keeps the
            // counter from advancing in the branches below.
            bool flag2 = !string.IsNullOrEmpty(note.CustomMark);
            int num;
            if (noteText == null)
            {
                num = section.FootnoteSettings.StartAt;
            }
            else
            {
                NoteNumbering noteNumbering = section.FootnoteSettings.NoteNumbering;
                if (noteNumbering == NoteNumbering.RestartEachSection)
                {
                    if (noteText.NoteEntry.ParentSection == section)
                    {
                        // Within the same section the number goes up by one from the previous
                        // note, unless either note has a custom mark. Example: previous index 4
                        // gives 5, or 4 if either note has a custom mark. A different section
                        // restarts at StartAt.
                        num = ((flag2 || !string.IsNullOrEmpty(noteText.NoteEntry.Note.CustomMark)) ? noteText.NoteEntry.Note.NoteIndex : (noteText.NoteEntry.Note.NoteIndex + 1));
                    }
                    else
                    {
                        num = section.FootnoteSettings.StartAt;
                    }
                }
                else if (noteNumbering != NoteNumbering.RestartEachPage)
                {
                    // Continuous numbering: the next number follows the previous note's index.
                    // When the previous note belongs to another section, StartAt − 1 is added.
                    // Example: previous 4, new section with StartAt 3 gives 5 + 2 = 7.
                    num = ((flag2 || !string.IsNullOrEmpty(noteText.NoteEntry.Note.CustomMark)) ? noteText.NoteEntry.Note.NoteIndex : (noteText.NoteEntry.Note.NoteIndex + 1));
                    if (noteText.NoteEntry.ParentSection != section)
                    {
                        num += section.FootnoteSettings.StartAt - 1;
                    }
                }
                else if (noteText.Parent.Parent != footnotes || noteText.NoteEntry.ParentPage != state.Page)
                {
                    num = section.FootnoteSettings.StartAt;
                }
                else
                {
                    num = ((flag2 || !string.IsNullOrEmpty(noteText.NoteEntry.Note.CustomMark)) ? noteText.NoteEntry.Note.NoteIndex : (noteText.NoteEntry.Note.NoteIndex + 1));
                }
            }
            ((NotesColumn)footnotes.LastChild).AddChild(new NoteText((NotesColumn)footnotes.LastChild, new NoteEntry
            {
                Note = note,
                ParentPage = state.Page,
                ParentSection = section
            }));
            // The index is stored on the note so that later notes can continue from it. The
            // reference text is either the custom mark or the number formatted in the section's
            // footnote number style.
            note.NoteIndex = num;
            string text = flag2 ? note.CustomMark : AutoUpdateFields.FormatNumber(num, section.FootnoteSettings.NumberStyle);
            // The note's reference inlines are replaced by one run that carries the note's own
            // character format.
            note.ReferenceInlines.Clear();
            Run run = new Run(state.Document, text)
            {
                CharacterFormat = note.CharacterFormat.Clone()
            };
            note.ReferenceInlines.Add(run);
        }

        /// <summary>
        /// Numbers an endnote reference. Endnotes are collected in state.Endnotes in document
        /// order, not placed on the page. A note already in the list only has its page updated and
        /// keeps its existing number.
        /// </summary>
        private void FormatNoteMarkEndnote(FormatState state)
        {
            Section section = state.Section;
            Note note = (Note)state.CurrentElement;
            List<NoteEntry> endnotes = state.Endnotes;
            NoteEntry noteEntry = endnotes.FirstOrDefault((NoteEntry e) => e.Note == note);
            if (noteEntry != null)
            {
                noteEntry.ParentPage = state.Page;
                return;
            }
            int num;
            NoteEntry noteEntry2 = new NoteEntry
            {
                ParentPage = state.Page,
                ParentSection = section,
                Note = note
            };
            bool flag = !string.IsNullOrEmpty(note.CustomMark);
            // Restart per section: numbering continues from the last entry of the same section, or
            // starts at StartAt if this section has none yet. A custom mark on either note stops
            // the counter from advancing.
            if (section.EndnoteSettings.NoteNumbering == NoteNumbering.RestartEachSection)
            {
                NoteEntry noteEntry3 = endnotes.LastOrDefault((NoteEntry e) => e.ParentSection == section);
                if (noteEntry3 != null)
                {
                    num = ((flag || !string.IsNullOrEmpty(noteEntry3.Note.CustomMark)) ? noteEntry3.Note.NoteIndex : (noteEntry3.Note.NoteIndex + 1));
                }
                else
                {
                    num = section.EndnoteSettings.StartAt;
                }
            }
            else if (endnotes.Count == 0)
            {
                num = section.EndnoteSettings.StartAt;
            }
            else
            {
                NoteEntry noteEntry4 = endnotes[endnotes.Count - 1];
                num = ((flag || !string.IsNullOrEmpty(noteEntry4.Note.CustomMark)) ? noteEntry4.Note.NoteIndex : (noteEntry4.Note.NoteIndex + 1));
                if (noteEntry4.ParentSection != section)
                {
                    num += section.EndnoteSettings.StartAt - 1;
                }
            }
            note.NoteIndex = num;
            string text = flag ? note.CustomMark : AutoUpdateFields.FormatNumber(num, section.EndnoteSettings.NumberStyle);
            note.ReferenceInlines.Clear();
            Run run = new Run(state.Document, text)
            {
                CharacterFormat = note.CharacterFormat.Clone()
            };
            note.ReferenceInlines.Add(run);
            // The entry is appended only after numbering, so the lookups above see earlier notes
            // only.
            endnotes.Add(noteEntry2);
        }

        /// <summary>
        /// Places frames for the inline content at the state cursor until the current word is
        /// finished. It returns DoneAndContinue after a word or a stop before a tab, OutOfBounds
        /// when a word frame does not fit, and Done at the paragraph end, a line break or the stop
        /// point of RenderAutoUpdateFields. The cursor moves across nested collections such as
        /// field results, hyperlinks, content controls and note references.
        /// </summary>
        private FormatResult FormatInline(FormatState state, bool compressSpaces)
        {
            // Both flags are rebuilt from the element's parent, because a walk resumed in a later
            // region can start inside a page-count field's result or a note's reference.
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
            // flag means a break may come before the next item. flag2 means the last placed
            // character was non-breaking; following whitespace does not clear it, so the break
            // stays blocked. flag3 means something other than leading plain spaces has been placed
            // in this call.
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            // Stays DoneAndContinue unless a whitespace frame overflowed. Trailing spaces may run
            // past the edge; the call then ends as Done at the next word start or break
            // opportunity.
            FormatResult formatResult = FormatResult.DoneAndContinue;
            for (; ; )
            {
                if (state.CurrentElement is Run)
                {
                    Run run = (Run)state.CurrentElement;
                    // Deleted or moved-away content is skipped unless ShowRevision is set.
                    // Inserted or moved-in content is always laid out.
                    if (state.Options.ShowRevision || run.IsInsertRevision || run.IsMoveToRevision || (!run.IsDeleteRevision && !run.IsMoveFromRevision))
                    {
                        CharacterFormat characterFormat;
                        // Inside a table of contents, underline and font colour are cleared while
                        // frames are created. The finally block puts the original format back
                        // afterwards, even on an early return.
                        if ((state.InlineFlags & InlineFlags.TableOfEntries) == InlineFlags.TableOfEntries)
                        {
                            characterFormat = run.CharacterFormat.Clone();
                            run.CharacterFormat.UnderlineStyle = UnderlineType.None;
                            run.CharacterFormat.FontColor = Color.Auto;
                        }
                        else
                        {
                            characterFormat = run.CharacterFormat;
                        }
                        try
                        {
                            int length = run.Chars.Length;
                            char[] buffer = run.Chars.GetBuffer();
                            for (; state.CurrentChar < length; state.CurrentChar++)
                            {
                                // During a reformat by RenderAutoUpdateFields, layout stops at the
                                // element and character where the next region begins, so this
                                // region does not take that content.
                                if (state.AutoUpdateFieldsMode != null && state.AutoUpdateFieldsMode.Element == run && state.AutoUpdateFieldsMode.CharIndex <= state.CurrentChar)
                                {
                                    return FormatResult.Done;
                                }
                                int num = buffer[state.CurrentChar];
                                // A surrogate pair is combined into one code point. CurrentChar is
                                // left on the low unit, so the loop increment moves past both
                                // units.
                                if (char.IsHighSurrogate((char)num) && state.CurrentChar < length - 1 && char.IsLowSurrogate(buffer[state.CurrentChar + 1]))
                                {
                                    state.CurrentChar++;
                                    num = (int)CharUtils.Chars2Surrogate((char)num, buffer[state.CurrentChar]);
                                }
                                // At a break opportunity the character is placed and the cursor
                                // moves past it, either to the next character or to the start of
                                // the next sibling. The word then ends. If an earlier space
                                // already overflowed, the call stops as Done without placing it.
                                if (CharUtils.IsBreakOpportunity(num))
                                {
                                    if (formatResult == FormatResult.Done)
                                    {
                                        return FormatResult.Done;
                                    }
                                    this.FormatRunOrInline(state);
                                    if (state.CurrentChar + 1 < length)
                                    {
                                        state.CurrentChar++;
                                    }
                                    else
                                    {
                                        state.CurrentChar = 0;
                                        state.CurrentElement = state.CurrentElement.NextSibling;
                                    }
                                    return formatResult;
                                }
                                // Non-breaking hyphens, spaces and other no-break characters glue
                                // to the neighbouring text. flag2 keeps the next character from
                                // opening a new word.
                                if (CharUtils.IsNonBreakHypen(num) || CharUtils.IsNonBreakSpace(num) || CharUtils.IsNonBreakOpportunity(num))
                                {
                                    if (this.FormatRunOrInline(state) == FormatResult.OutOfBounds)
                                    {
                                        return FormatResult.OutOfBounds;
                                    }
                                    flag2 = true;
                                    flag = false;
                                    flag3 = true;
                                }
                                else if (CharUtils.IsEnSpace(num) && state.CurrentElement.Ancestors(false).Any((Element a) => a is Paragraph && a.Nesting == ElementNesting.Block))
                                {
                                    // An en space inside a block-level paragraph is placed like a
                                    // word character. It starts a new word only if a break is
                                    // pending and not blocked.
                                    if (flag && !flag2)
                                    {
                                        return formatResult;
                                    }
                                    if (this.FormatRunOrInline(state) == FormatResult.OutOfBounds)
                                    {
                                        return FormatResult.OutOfBounds;
                                    }
                                    flag2 = (flag = false);
                                    flag3 = true;
                                }
                                else if (CharUtils.IsWhiteSpace(num))
                                {
                                    // A space that overflows is still kept, and the word ends at
                                    // the next content. On the justified retry, a space placed
                                    // after content shrinks to 75% of its width, for example 4 →
                                    // 3, to fit more text.
                                    if (this.FormatRunOrInline(state) == FormatResult.OutOfBounds)
                                    {
                                        formatResult = FormatResult.Done;
                                    }
                                    else if (compressSpaces && flag3 && CharUtils.IsSpace(num))
                                    {
                                        Rectangle bounds = this.LastChild.Bounds;
                                        this.LastChild.Bounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width * 0.75, bounds.Height);
                                    }
                                    // A break is allowed after whitespace. Whitespace other than a
                                    // plain space also counts as content for later compression.
                                    flag = true;
                                    flag3 |= !CharUtils.IsSpace(num);
                                }
                                else if (CharUtils.IsHypen(num) || CharUtils.IsSoftHyphen(num))
                                {
                                    // A hyphen or soft hyphen belongs to the word before it.
                                    // Setting flag afterwards allows a break right after it.
                                    if (flag && !flag2)
                                    {
                                        return formatResult;
                                    }
                                    if (this.FormatRunOrInline(state) == FormatResult.OutOfBounds)
                                    {
                                        return FormatResult.OutOfBounds;
                                    }
                                    flag2 = false;
                                    flag = (flag3 = true);
                                }
                                else if (CharUtils.IsEastAsian(num))
                                {
                                    // Each East Asian character is its own word, so a line can
                                    // break after any of them.
                                    if (flag && !flag2)
                                    {
                                        return formatResult;
                                    }
                                    if (this.FormatRunOrInline(state) == FormatResult.OutOfBounds)
                                    {
                                        return FormatResult.OutOfBounds;
                                    }
                                    flag2 = false;
                                    flag = (flag3 = true);
                                }
                                else
                                {
                                    // An ordinary character starts a new word if a break is
                                    // pending and not blocked by a non-breaking character.
                                    // Otherwise it extends the current word.
                                    if (flag && !flag2)
                                    {
                                        return formatResult;
                                    }
                                    if (this.FormatRunOrInline(state) == FormatResult.OutOfBounds)
                                    {
                                        return FormatResult.OutOfBounds;
                                    }
                                    flag2 = (flag = false);
                                    flag3 = true;
                                }
                            }
                        }
                        finally
                        {
                            // Restores the run's original character format after the
                            // table-of-contents override.
                            run.CharacterFormat = characterFormat;
                        }
                    }
                    // Resets the character index so the next element starts at its first
                    // character.
                    state.CurrentChar = 0;
                }
                else if (state.CurrentElement is Drawing.ShapeBase)
                {
                    Drawing.ShapeBase shapeBase = (Drawing.ShapeBase)state.CurrentElement;
                    if (state.Options.ShowRevision || shapeBase.IsInsertRevision || shapeBase.IsMoveToRevision || (!shapeBase.IsDeleteRevision && !shapeBase.IsMoveFromRevision))
                    {
                        if (state.AutoUpdateFieldsMode != null && state.AutoUpdateFieldsMode.Element == state.CurrentElement)
                        {
                            return FormatResult.Done;
                        }
                        // Floating shapes get a frame but are not part of the text flow, so they
                        // do not change the word flags.
                        if (shapeBase.Layout is FloatingLayout)
                        {
                            this.AddChild(shapeBase.CreateFrame(this, state));
                        }
                        else
                        {
                            // An inline shape is a word on its own. It is only placed when nothing
                            // is in progress in this call, or when it directly follows a
                            // non-breaking character.
                            if (!flag2 && (flag | flag3))
                            {
                                return formatResult;
                            }
                            if (this.FormatRunOrInline(state) == FormatResult.OutOfBounds)
                            {
                                return FormatResult.OutOfBounds;
                            }
                            flag2 = false;
                            flag = (flag3 = true);
                        }
                    }
                }
                else if (state.CurrentElement is SpecialCharacter)
                {
                    SpecialCharacter specialCharacter = (SpecialCharacter)state.CurrentElement;
                    if (state.Options.ShowRevision || specialCharacter.IsInsertRevision || specialCharacter.IsMoveToRevision || (!specialCharacter.IsDeleteRevision && !specialCharacter.IsMoveFromRevision))
                    {
                        CharacterFormat characterFormat2;
                        if ((state.InlineFlags & InlineFlags.TableOfEntries) == InlineFlags.TableOfEntries)
                        {
                            characterFormat2 = specialCharacter.CharacterFormat.Clone();
                            specialCharacter.CharacterFormat.UnderlineStyle = UnderlineType.None;
                            specialCharacter.CharacterFormat.FontColor = Color.Auto;
                        }
                        else
                        {
                            characterFormat2 = specialCharacter.CharacterFormat;
                        }
                        try
                        {
                            // Inherited format data includes styles. The Hidden value is read from
                            // it below.
                            CharacterFormatData inheritedData = specialCharacter.CharacterFormat.GetInheritedData(true, true);
                            if (state.AutoUpdateFieldsMode != null && state.AutoUpdateFieldsMode.Element == state.CurrentElement)
                            {
                                return FormatResult.Done;
                            }
                            switch (specialCharacter.CharacterType)
                            {
                                // A hidden tab that is not being shown is placed as an ordinary
                                // frame and passed over. A visible tab ends the call without a
                                // frame and leaves the cursor on it, so FormatWords stops and
                                // FormatTabChar lays it out.
                                case SpecialCharacterType.Tab:
                                case SpecialCharacterType.AbsoluteTab:
                                    if (!state.Options.ShowHiddenText && inheritedData.Hidden.GetValueOrDefault(false))
                                    {
                                        this.FormatRunOrInline(state);
                                        break;
                                    }
                                    return formatResult;
                                // A line break gets its frame and ends the line. The cursor stays
                                // on it, and the next region resumes after the placed frame.
                                case SpecialCharacterType.LineBreak:
                                    this.FormatRunOrInline(state);
                                    return FormatResult.Done;
                                // A page break counts only where breaks are allowed and outside
                                // table cells; otherwise it is skipped.
                                case SpecialCharacterType.PageBreak:
                                    if (state.AllowPageAndColumnBreak && state.TableCell == null)
                                    {
                                        this.FormatRunOrInline(state);
                                        // If no runs, tables or shapes follow the break, the
                                        // paragraph is closed here with its mark. This is skipped
                                        // when the paragraph is the last block and the next
                                        // section starts on a new, even or odd page.
                                        if (!specialCharacter.RenderableInlinesAfter(false, false).Any((Inline ria) => ria is Run || ria is Table || ria is Drawing.ShapeBase))
                                        {
                                            Paragraph paragraph = (Paragraph)specialCharacter.Ancestors(false).First((Element a) => a is Paragraph);
                                            Section section = state.Section.NextSibling as Section;
                                            if (paragraph.NextRenderableBlock(true) == null && section != null && (section.PageSetup.SectionStart == SectionStart.NewPage || section.PageSetup.SectionStart == SectionStart.EvenPage || section.PageSetup.SectionStart == SectionStart.OddPage))
                                            {
                                                break;
                                            }
                                            ParagraphMarkFrame paragraphMarkFrame = new ParagraphMarkFrame(this, paragraph, state);
                                            this.AddChild(paragraphMarkFrame);
                                            paragraphMarkFrame.Format(state);
                                        }
                                        return FormatResult.DoneAndNewPage;
                                    }
                                    break;
                                // A column break ends the line and asks for a new column when
                                // breaks are allowed; otherwise it is skipped.
                                case SpecialCharacterType.ColumnBreak:
                                    if (!state.AllowPageAndColumnBreak)
                                    {
                                        break;
                                    }
                                    this.FormatRunOrInline(state);
                                    return FormatResult.DoneAndNewColumn;
                                // Note separators are laid out like ordinary word characters.
                                case SpecialCharacterType.NoteSeparator:
                                case SpecialCharacterType.NoteContinuationSeparator:
                                    if (flag && !flag2)
                                    {
                                        return formatResult;
                                    }
                                    if (this.FormatRunOrInline(state) == FormatResult.OutOfBounds)
                                    {
                                        return FormatResult.OutOfBounds;
                                    }
                                    flag2 = (flag = false);
                                    flag3 = true;
                                    break;
                                case SpecialCharacterType.NoteMark:
                                    {
                                        // Inside a note's own text, the mark shows copies of the
                                        // note's reference runs in the mark's format, and layout
                                        // moves into those copies. Outside a NoteText the mark
                                        // produces nothing.
                                        NoteText noteText = this.Ancestors(false).FirstOrDefault((FrameBase a) => a is NoteText) as NoteText;
                                        if (noteText != null)
                                        {
                                            specialCharacter.DisplayInlines.Clear();
                                            foreach (Inline inline in noteText.NoteEntry.Note.ReferenceInlines)
                                            {
                                                Run run2 = (Run)inline.Clone(true);
                                                run2.CharacterFormat = specialCharacter.CharacterFormat.Clone();
                                                specialCharacter.DisplayInlines.Add(run2);
                                            }
                                            ElementCollection displayInlines = specialCharacter.DisplayInlines;
                                            state.CurrentCollection = displayInlines;
                                            state.CurrentElement = displayInlines.GetFirstElement();
                                            continue;
                                        }
                                        break;
                                    }
                            }
                        }
                        finally
                        {
                            specialCharacter.CharacterFormat = characterFormat2;
                        }
                    }
                }
                else if (state.CurrentElement is Hyperlink)
                {
                    Hyperlink hyperlink = (Hyperlink)state.CurrentElement;
                    if (state.Options.ShowRevision || hyperlink.IsInsertRevision || hyperlink.IsMoveToRevision || (!hyperlink.IsDeleteRevision && !hyperlink.IsMoveFromRevision))
                    {
                        // The hyperlink is recorded for the later auto-update pass, and layout
                        // moves into its display inlines. A hidden revision skips the link and
                        // everything it shows.
                        if (state.AutoUpdateFields != null)
                        {
                            state.AutoUpdateFields.Hyperlinks[hyperlink] = null;
                        }
                        ElementCollection displayInlines2 = hyperlink.DisplayInlines;
                        state.CurrentCollection = displayInlines2;
                        state.CurrentElement = displayInlines2.GetFirstElement();
                        continue;
                    }
                }
                else if (state.CurrentElement is CustomMarkups.InlineContentControl)
                {
                    CustomMarkups.InlineContentControl inlineContentControl = (CustomMarkups.InlineContentControl)state.CurrentElement;
                    CharacterFormatData inheritedData2 = inlineContentControl.Properties.CharacterFormat.GetInheritedData(true, true);
                    if ((state.Options.ShowHiddenText || !inheritedData2.Hidden.GetValueOrDefault(false)) && (state.Options.ShowRevision || inlineContentControl.IsInsertRevision || inlineContentControl.IsMoveToRevision || (!inlineContentControl.IsDeleteRevision && !inlineContentControl.IsMoveFromRevision)))
                    {
                        // When enabled, the five listed content-control types become a single
                        // frame laid out as one word. Other controls, or all of them when the
                        // option is off, have their inner inlines laid out directly.
                        if (state.Options.CreateContentControls && (inlineContentControl.ContentControlType == CustomMarkups.ContentControlType.CheckBox || inlineContentControl.ContentControlType == CustomMarkups.ContentControlType.ComboBox || inlineContentControl.ContentControlType == CustomMarkups.ContentControlType.DropDownList || inlineContentControl.ContentControlType == CustomMarkups.ContentControlType.RichText || inlineContentControl.ContentControlType == CustomMarkups.ContentControlType.PlainText))
                        {
                            if (flag && !flag2)
                            {
                                return formatResult;
                            }
                            ContentControlFrame contentControlFrame = new ContentControlFrame(this, inlineContentControl, state);
                            this.AddChild(contentControlFrame);
                            if (contentControlFrame.Format(state) == FormatResult.OutOfBounds)
                            {
                                return FormatResult.OutOfBounds;
                            }
                            flag2 = false;
                            flag = (flag3 = true);
                        }
                        else
                        {
                            ElementCollection inlines = inlineContentControl.Inlines;
                            state.CurrentCollection = inlines;
                            state.CurrentElement = inlines.GetFirstElement();
                            continue;
                        }
                    }
                }
                else if (state.CurrentElement is Field)
                {
                    Field field = (Field)state.CurrentElement;
                    CharacterFormatData inheritedData3 = field.CharacterFormat.GetInheritedData(true, true);
                    if ((state.Options.ShowHiddenText || !inheritedData3.Hidden.GetValueOrDefault(false)) && (state.Options.ShowRevision || field.IsInsertRevision || field.IsMoveToRevision || (!field.IsDeleteRevision && !field.IsMoveFromRevision)))
                    {
                        // Fields are updated only when the option asks for it. FormatField may
                        // replace ResultInlines, which are walked below.
                        if (state.Options.UpdateFields)
                        {
                            this.FormatField(state);
                        }
                        // When enabled, form fields become a single frame laid out as one word.
                        // Other fields lay out their result inlines.
                        if (state.Options.CreateFormFields && (field.FieldType == FieldType.FormCheckBox || field.FieldType == FieldType.FormDropDown || field.FieldType == FieldType.FormText))
                        {
                            if (flag && !flag2)
                            {
                                return formatResult;
                            }
                            FormFieldFrame formFieldFrame = new FormFieldFrame(this, field.FormData, state);
                            this.AddChild(formFieldFrame);
                            if (formFieldFrame.Format(state) == FormatResult.OutOfBounds)
                            {
                                return FormatResult.OutOfBounds;
                            }
                            flag2 = false;
                            flag = (flag3 = true);
                        }
                        else
                        {
                            ElementCollection resultInlines = ((Field)state.CurrentElement).ResultInlines;
                            state.CurrentCollection = resultInlines;
                            state.CurrentElement = resultInlines.GetFirstElement();
                            continue;
                        }
                    }
                }
                else if (state.CurrentElement is BookmarkStart)
                {
                    BookmarkStart bookmarkStart = (BookmarkStart)state.CurrentElement;
                    if ((state.Options.ShowRevision || bookmarkStart.IsInsertRevision || bookmarkStart.IsMoveToRevision || (!bookmarkStart.IsDeleteRevision && !bookmarkStart.IsMoveFromRevision)) && state.AutoUpdateFields != null)
                    {
                        // Records the page on which each bookmark starts, keyed by name, for the
                        // later auto-update pass. A bookmark produces no frame.
                        state.AutoUpdateFields.Bookmarks[bookmarkStart.Name] = state.Page;
                    }
                }
                else if (state.CurrentElement is Note && state.AllowNotes)
                {
                    // Notes are handled only when state.AllowNotes is set; otherwise the element
                    // is skipped like any unknown inline.
                    Note note = (Note)state.CurrentElement;
                    if (state.Options.ShowRevision || note.IsInsertRevision || note.IsMoveToRevision || (!note.IsDeleteRevision && !note.IsMoveFromRevision))
                    {
                        if (state.AutoUpdateFieldsMode != null && state.AutoUpdateFieldsMode.Element == state.CurrentElement)
                        {
                            return FormatResult.Done;
                        }
                        // Footnotes and endnotes are numbered only when the state has their
                        // collections. Layout then moves into the reference inlines that were just
                        // rewritten.
                        state.InlineFlags |= InlineFlags.Note;
                        if (note.NoteType == NoteType.Footnote)
                        {
                            if (state.Footnotes != null)
                            {
                                this.FormatNoteMark(state);
                            }
                        }
                        else if (state.Endnotes != null)
                        {
                            this.FormatNoteMarkEndnote(state);
                        }
                        ElementCollection referenceInlines = note.ReferenceInlines;
                        state.CurrentCollection = referenceInlines;
                        state.CurrentElement = referenceInlines.GetFirstElement();
                        continue;
                    }
                }
                else if (state.CurrentElement == null)
                {
                    // The end of a collection was reached. Layout ends for list labels, for
                    // top-level or detached collections, and at the paragraph's end, where the
                    // paragraph mark frame is added.
                    Element parent = state.CurrentCollection.Parent;
                    if (parent == null || (state.InlineFlags & InlineFlags.List) == InlineFlags.List || parent.ParentCollection == null)
                    {
                        return FormatResult.Done;
                    }
                    if (parent is Paragraph)
                    {
                        ParagraphMarkFrame paragraphMarkFrame2 = new ParagraphMarkFrame(this, (Paragraph)parent, state);
                        this.AddChild(paragraphMarkFrame2);
                        paragraphMarkFrame2.Format(state);
                        return FormatResult.Done;
                    }
                    // Returning to the parent container keeps only the table-of-contents flag, so
                    // AutoUpdate and Note do not reach the following siblings.
                    state.InlineFlags &= InlineFlags.TableOfEntries;
                    state.CurrentCollection = parent.ParentCollection;
                    state.CurrentElement = parent.NextSibling;
                    continue;
                }
                // Elements that produced no frame, or whose content has been fully placed, are
                // followed by their next sibling.
                state.CurrentElement = state.CurrentElement.NextSibling;
            }
        }

        /// <summary>
        /// Calls FormatInline word by word until the line is full, a tab is reached, or a break or
        /// the paragraph end occurs. frameBase is the last frame before this call and the restart
        /// point for a justified retry. frameBase2 is the last frame of the latest word that fit.
        /// </summary>
        private FormatResult FormatWords(FormatState state)
        {
            FrameBase frameBase = this.ChildFrames.LastOrDefault();
            FrameBase frameBase2 = null;
            bool compressSpaces = false;
            for (; ; )
            {
                FormatResult formatResult = this.FormatInline(state, compressSpaces);
                if (formatResult == FormatResult.OutOfBounds)
                {
                    // In a justified, non-list paragraph the first overflow causes a retry. Frames
                    // after frameBase are removed, or the region is cleared, and the cursor is
                    // moved back. The text is then laid out again with compressed spaces.
                    if (!compressSpaces && (state.InlineFlags & InlineFlags.List) != InlineFlags.List && (this.ParentElement as Paragraph).ParagraphFormat.Alignment == HorizontalAlignment.Justify)
                    {
                        if (frameBase != null)
                        {
                            frameBase.TruncateAfterSelf();
                        }
                        else
                        {
                            this.Clear();
                            frameBase = this.FindLastLower();
                        }
                        this.FormatCharFrame(state, frameBase);
                        frameBase2 = null;
                        compressSpaces = true;
                        continue;
                    }
                    // Without a complete word that fit, the overflow is passed on. Otherwise,
                    // frames of the word that did not fit are removed. Example: in "aa bb cc",
                    // where cc overflows, the region keeps "aa bb " and returns Done.
                    if (frameBase2 == null)
                    {
                        return FormatResult.OutOfBounds;
                    }
                    frameBase2.TruncateAfterSelf();
                    return FormatResult.Done;
                }
                if (formatResult == FormatResult.Done || formatResult == FormatResult.DoneAndNewColumn || formatResult == FormatResult.DoneAndNewPage)
                {
                    return formatResult;
                }
                // Stopping at a tab returns DoneAndContinue with the cursor on the tab, so the
                // caller can lay it out.
                if (state.CurrentElement is SpecialCharacter)
                {
                    SpecialCharacterType characterType = ((SpecialCharacter)state.CurrentElement).CharacterType;
                    if (characterType == SpecialCharacterType.Tab || characterType == SpecialCharacterType.AbsoluteTab)
                    {
                        break;
                    }
                }
                // In auto-fitting mode one word is enough.
                if (state.AutoFittingMode)
                {
                    return FormatResult.Done;
                }
                frameBase2 = this.LastChild;
            }
            return FormatResult.DoneAndContinue;
        }

        /// <summary>
        /// Formats words and then any tabs, each followed by their text. frameBase is the last
        /// frame that can safely end the line if a tab overflows.
        /// </summary>
        private FormatResult FormatAndTruncateInline(FormatState state)
        {
            FrameBase frameBase = this.LastChild;
            FormatResult formatResult = this.FormatWords(state);
            if (formatResult == FormatResult.DoneAndContinue)
            {
                if (this.LastChild != null)
                {
                    // This compares the last inline frame with the one present before formatting,
                    // to see whether any word frames were added. If none were, there is no safe
                    // place to cut.
                    if (this.LastChild.SiblingsBefore(true).FirstOrDefault((FrameBase fr) => fr is InlineFrame) != frameBase)
                    {
                        if (state.AutoFittingMode)
                        {
                            return FormatResult.Done;
                        }
                        frameBase = this.LastChild;
                    }
                    else
                    {
                        frameBase = null;
                    }
                }
                // Tabs are handled in a loop, one tab with its following text each time. After
                // each one the new last child becomes the cut point.
                for (; ; )
                {
                    formatResult = this.FormatTabChar(state);
                    if (formatResult != FormatResult.DoneAndContinue)
                    {
                        break;
                    }
                    frameBase = this.LastChild;
                }
                // An overflowing tab with a cut point is removed together with everything after
                // the cut point. DoneAndContinue then carries the tab to the next region.
                if (formatResult == FormatResult.OutOfBounds && frameBase != null)
                {
                    frameBase.TruncateAfterSelf();
                    formatResult = FormatResult.DoneAndContinue;
                }
            }
            return formatResult;
        }

        /// <summary>
        /// Left tab: converts the stop position to region coordinates and widens the tab frame to
        /// reach it, for example tab at 40 with stop at 72 gives width 32. A stop 0.05 or more past
        /// the region width overflows unless horizontal overflow is allowed. In that case the tab
        /// is widened to the edge and OutOfBounds is returned.
        /// </summary>
        private FormatResult FormatTabChar(FormatState state, TabStop tabStop)
        {
            InlineFrame inlineFrame = (InlineFrame)this.LastChild;
            Rectangle relativeBounds = this.GetRelativeBounds((FramesContainer c) => c is ParagraphFrame);
            double num = tabStop.Position - relativeBounds.Left;
            if (!state.AllowHorizontalOverflow && num - this.Bounds.Width >= 0.05)
            {
                inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, this.Bounds.Width - inlineFrame.Bounds.Left, inlineFrame.Bounds.Height);
                return FormatResult.OutOfBounds;
            }
            inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, num - inlineFrame.Bounds.Left, inlineFrame.Bounds.Height);
            return this.FormatWords(state);
        }

        /// <summary>
        /// Center tab: the text after the tab is laid out first. The tab is then widened, and the
        /// text moved right by delta, so the text's midpoint lands on the stop. Without horizontal
        /// overflow, the stop is clamped to the region width.
        /// </summary>
        private FormatResult FormatTabCharCenter(FormatState state, TabStop tabStop)
        {
            InlineFrame inlineFrame = (InlineFrame)this.LastChild;
            FormatResult result = this.FormatWords(state);
            if (result == FormatResult.OutOfBounds)
            {
                return FormatResult.OutOfBounds;
            }
            Rectangle relativeBounds = this.GetRelativeBounds((FramesContainer c) => c is ParagraphFrame);
            double num = state.AllowHorizontalOverflow ? (tabStop.Position - relativeBounds.Left) : Math.Min(tabStop.Position - relativeBounds.Left, this.Bounds.Width);
            double delta = 0.0;
            InlineFrame inlineFrame2 = this.FindTermination();
            if (inlineFrame2 != inlineFrame)
            {
                // The midpoint runs from the first frame after the tab to the termination's right
                // edge. Example: stop 100, text from 40 to 80, midpoint 60, delta 40. The value is
                // clamped at 0 and, without overflow, to the free room left after the termination.
                double num2 = (inlineFrame.NextSibling as InlineFrame).Bounds.Left;
                double width = inlineFrame2.Bounds.Right;
                double num3 = (num2 + width) / 2.0;
                delta = (state.AllowHorizontalOverflow ? Math.Max(0.0, num - num3) : Math.Min(Math.Max(0.0, num - num3), this.Bounds.Width - inlineFrame2.Bounds.Right));
            }
            else
            {
                // With no text after the tab, the tab simply extends to the stop.
                delta = num - inlineFrame.Bounds.Right;
            }
            inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, delta, inlineFrame.Bounds.Height);
            // Every frame after the tab moves right by the same delta.
            foreach (FrameBase frameBase in inlineFrame.SiblingsAfter(false))
            {
                frameBase.Bounds = new Rectangle(frameBase.Bounds.Left + delta, frameBase.Bounds.Top, frameBase.Bounds.Width, frameBase.Bounds.Height);
            }
            return result;
        }

        /// <summary>
        /// Right tab: the text after the tab is laid out, then shifted so that it ends at the stop.
        /// Example: stop 150, text ending at 110, delta 40. The shift is never negative.
        /// </summary>
        private FormatResult FormatTabCharEnd(FormatState state, TabStop tabStop)
        {
            InlineFrame inlineFrame = (InlineFrame)this.LastChild;
            FormatResult result = this.FormatWords(state);
            if (result == FormatResult.OutOfBounds)
            {
                return FormatResult.OutOfBounds;
            }
            Rectangle relativeBounds = this.GetRelativeBounds((FramesContainer c) => c is ParagraphFrame);
            double num = state.AllowHorizontalOverflow ? (tabStop.Position - relativeBounds.Left) : Math.Min(tabStop.Position - relativeBounds.Left, this.Bounds.Width);
            double delta = 0.0;
            InlineFrame inlineFrame2 = this.FindTermination();
            if (inlineFrame2 != inlineFrame)
            {
                delta = Math.Max(0.0, num - inlineFrame2.Bounds.Right);
            }
            else
            {
                delta = num - inlineFrame.Bounds.Right;
            }
            inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, delta, inlineFrame.Bounds.Height);
            foreach (FrameBase frameBase in inlineFrame.SiblingsAfter(false))
            {
                frameBase.Bounds = new Rectangle(frameBase.Bounds.Left + delta, frameBase.Bounds.Top, frameBase.Bounds.Width, frameBase.Bounds.Height);
            }
            return result;
        }

        /// <summary>
        /// Decimal tab: the first character after the tab that matches DecimalSeparator is aligned
        /// to the stop. Without a separator, the text is right-aligned to the stop. With no text,
        /// the tab extends to the stop.
        /// </summary>
        private FormatResult FormatTabCharDecimal(FormatState state, TabStop tabStop)
        {
            InlineFrame inlineFrame = (InlineFrame)this.LastChild;
            FormatResult formatResult = this.FormatWords(state);
            if (formatResult == FormatResult.OutOfBounds)
            {
                return FormatResult.OutOfBounds;
            }
            Rectangle relativeBounds = this.GetRelativeBounds((FramesContainer c) => c is ParagraphFrame);
            double num = state.AllowHorizontalOverflow ? (tabStop.Position - relativeBounds.Left) : Math.Min(tabStop.Position - relativeBounds.Left, this.Bounds.Width);
            double delta = 0.0;
            // Only character frames are tested. Each one's character is read from its run's buffer
            // at the frame's CharIndex.
            InlineFrame separatorFrame = inlineFrame.SiblingsAfter(false).Cast<InlineFrame>()
                .Where((InlineFrame f) => f is CharFrame)
                .FirstOrDefault((InlineFrame f) => ((Run)f.ParentElement).Chars.GetBuffer()[((CharFrame)f).CharIndex] == TextRegion.DecimalSeparator);
            if (separatorFrame != null)
            {
                if (state.AllowHorizontalOverflow)
                {
                    delta = Math.Max(0.0, num - separatorFrame.Bounds.Left);
                }
                else
                {
                    InlineFrame inlineFrame2 = this.FindTermination();
                    // Without horizontal overflow, the shift is limited to the room left after the
                    // termination frame, or to the full width when there is none.
                    delta = Math.Min(Math.Max(0.0, num - separatorFrame.Bounds.Left), this.Bounds.Width - ((inlineFrame2 == null) ? 0.0 : inlineFrame2.Bounds.Right));
                }
            }
            else if (inlineFrame != this.LastChild)
            {
                InlineFrame right2 = (InlineFrame)this.LastChild;
                delta = Math.Max(0.0, num - right2.Bounds.Right);
            }
            else
            {
                delta = num - inlineFrame.Bounds.Right;
            }
            inlineFrame.Bounds = new Rectangle(inlineFrame.Bounds.Left, inlineFrame.Bounds.Top, delta, inlineFrame.Bounds.Height);
            foreach (FrameBase frameBase in inlineFrame.SiblingsAfter(false))
            {
                frameBase.Bounds = new Rectangle(frameBase.Bounds.Left + delta, frameBase.Bounds.Top, frameBase.Bounds.Width, frameBase.Bounds.Height);
            }
            return formatResult;
        }

        /// <summary>
        /// Lays out the tab at the cursor, chooses its stop, and hands off to the
        /// alignment-specific method. An overflowing tab frame returns OutOfBounds before any stop
        /// is chosen.
        /// </summary>
        private FormatResult FormatTabChar(FormatState state)
        {
            FormatResult result;
            // In a table of contents the tab frame is created without underline or font colour,
            // and the original format is restored afterwards.
            if ((state.InlineFlags & InlineFlags.TableOfEntries) == InlineFlags.TableOfEntries)
            {
                SpecialCharacter specialCharacter = (SpecialCharacter)state.CurrentElement;
                CharacterFormat characterFormat = specialCharacter.CharacterFormat.Clone();
                specialCharacter.CharacterFormat.UnderlineStyle = UnderlineType.None;
                specialCharacter.CharacterFormat.FontColor = Color.Auto;
                result = this.FormatRunOrInline(state);
                specialCharacter.CharacterFormat = characterFormat;
            }
            else
            {
                result = this.FormatRunOrInline(state);
            }
            if (result == FormatResult.OutOfBounds)
            {
                return result;
            }

            InlineFrame inlineFrame = (InlineFrame)this.LastChild;
            // The cursor moves past the tab, so the alignment methods format the text that follows
            // it.
            state.CurrentElement = state.CurrentElement.NextSibling;
            ParagraphFrame paragraphFrame = (ParagraphFrame)this.Parent.Parent;
            Paragraph paragraph = this.ParentElement as Paragraph;
            Rectangle relativeBounds = this.GetRelativeBounds((FramesContainer c) => c is ParagraphFrame);
            TabStop tabStop;

            TabStop? tabStop2 = null;
            // A hanging indent, meaning negative special indentation, acts as an implicit left
            // stop on the paragraph's first fragment. For list paragraphs this depends on the
            // document settings. Example: indentation −36 at region left 0 gives a stop at 36,
            // used only when the tab starts before it.
            if (paragraphFrame.ParagraphFormat.SpecialIndentation.Value < 0.0)
            {
                if (this.Parent.IsMasterFragment || !this.Parent.FragmentsBefore(false).Any((FrameBase fr) => fr is InlineFrame))
                {
                    if (state.Document.Settings.UseIndentAsNumberingTabStop || state.Document.Settings.CompatibilityMode >= 15 || (state.InlineFlags & InlineFlags.List) != InlineFlags.List)
                    {
                        double num2 = -paragraphFrame.ParagraphFormat.SpecialIndentation.Value - this.Bounds.Left;
                        if (num2 > inlineFrame.Bounds.Left)
                        {
                            tabStop2 = new TabStop?(new TabStop(relativeBounds.Left + num2, TabStopAlignment.Left));
                        }
                    }
                }
            }

            TabStop? tabStopNullable;
            // An absolute-position tab measures from the text line's bounds when relative to the
            // margin, and otherwise from the text block width starting at 0. Center, Right or
            // other alignment picks the middle, right or left of that span.
            if (inlineFrame.ParentElement is AbsolutePositionTabCharacter)
            {
                AbsolutePositionTabCharacter absolutePositionTabCharacter = (AbsolutePositionTabCharacter)inlineFrame.ParentElement;
                Rectangle rectangle2;
                if (absolutePositionTabCharacter.RelativeTo == AbsolutePositionTabPositioningBase.Margin)
                {
                    TextLine textLine = (TextLine)this.Ancestors(false).First((FrameBase a) => a is TextLine);
                    rectangle2 = textLine.GetRelativeBounds((FramesContainer c) => c is ParagraphFrame);
                }
                else
                {
                    TextBlock textBlock = (TextBlock)this.Ancestors(false).First((FrameBase a) => a is TextBlock);
                    rectangle2 = new Rectangle(0.0, 0.0, textBlock.Bounds.Width, 0.0);
                }
                switch (absolutePositionTabCharacter.Alignment)
                {
                    case AbsolutePositionTabAlignment.Center:
                        tabStopNullable = new TabStop?(new TabStop(rectangle2.Left + rectangle2.Width / 2.0, TabStopAlignment.Center, absolutePositionTabCharacter.Leader));
                        break;
                    case AbsolutePositionTabAlignment.Right:
                        tabStopNullable = new TabStop?(new TabStop(rectangle2.Right, TabStopAlignment.Right, absolutePositionTabCharacter.Leader));
                        break;
                    default:
                        tabStopNullable = new TabStop?(new TabStop(rectangle2.Left, TabStopAlignment.Left, absolutePositionTabCharacter.Leader));
                        break;
                }
            }
            else
            {
                double posInParagraph = relativeBounds.Left + inlineFrame.Bounds.Left;
                // For ordinary tabs, the first inherited tab stop whose position is beyond the
                // tab's start is used.
                tabStopNullable = paragraph.ParagraphFormat.GetInheritedTabStops(true).Cast<TabStop?>().FirstOrDefault((TabStop? ts) => ts.Value.Position > posInParagraph);
            }

            // Without any stop, the next multiple of DefaultTabStop is used; a position within
            // 0.05 of that multiple moves one step further. Example: default 36, position 50 gives
            // 72, and 71.97 gives 108. Negative positions round toward zero, so −10 gives 0.
            if (!tabStopNullable.HasValue && !tabStop2.HasValue)
            {
                double defaultTabStop = state.Document.Settings.DefaultTabStop;

                double num5 = relativeBounds.Left + inlineFrame.Bounds.Left;
                double num6;
                if (num5 >= 0.0)
                {
                    num6 = (int)(num5 / defaultTabStop) * defaultTabStop + defaultTabStop;
                }
                else
                {
                    num6 = (int)(num5 / defaultTabStop) * defaultTabStop;
                }
                tabStop = new TabStop(System.Math.Abs(num6 - num5) >= 0.05 ? num6 : num6 + defaultTabStop, TabStopAlignment.Left);
            }
            else if (tabStopNullable.HasValue && tabStop2.HasValue)
            {
                // When both stops exist the nearer one wins. A tie goes to the stop found from the
                // tab settings or the absolute-position tab.
                if (tabStop2.Value.Position < tabStopNullable.Value.Position)
                {
                    tabStop = tabStop2.Value;
                }
                else
                {
                    tabStop = tabStopNullable.Value;
                }
            }
            else if (tabStop2 != null)
            {
                tabStop = tabStop2.Value;
            }
            else
            {
                tabStop = tabStopNullable.Value;
            }

            ((SpecialCharacterFrame)inlineFrame).Tab = tabStop;
            // Stored on the tab frame, which the cast assumes is a SpecialCharacterFrame, then
            // dispatched by alignment. Left and unlisted alignments use the left-tab method.
            switch (tabStop.Alignment)
            {
                case TabStopAlignment.Center:
                    result = this.FormatTabCharCenter(state, tabStop);
                    break;
                case TabStopAlignment.Right:
                    result = this.FormatTabCharEnd(state, tabStop);
                    break;
                case TabStopAlignment.Decimal:
                    result = this.FormatTabCharDecimal(state, tabStop);
                    break;
                default:
                    result = this.FormatTabChar(state, tabStop);
                    break;
            }
            // When auto-fitting with horizontal overflow, one tab with its text is enough.
            if (state.AllowHorizontalOverflow && state.AutoFittingMode)
            {
                return FormatResult.Done;
            }
            return result;
        }

        /// <summary>
        /// Shifts every frame right by the free width, that is the region width minus the span from
        /// the first frame's outer left to the termination's outer right. Example: width 300,
        /// content 0–220, shift 80. Without a termination the shift is the full width.
        /// </summary>
        private void AlignTextRight(FormatState state)
        {
            double num = 0.0;
            InlineFrame inlineFrame = this.FindTermination();
            if (inlineFrame != null)
            {
                num = this.Bounds.Width - (inlineFrame.OuterBounds.Right - ((InlineFrame)this.FirstChild).OuterBounds.Left);
            }
            else
            {
                num = this.Bounds.Width;
            }
            foreach (FrameBase frameBase in this.ChildFrames)
            {
                frameBase.Bounds = new Rectangle(frameBase.Bounds.Left + num, frameBase.Bounds.Top, frameBase.Bounds.Width, frameBase.Bounds.Height);
            }
        }

        /// <summary>
        /// Same as right alignment but shifts by half the free width. Example: width 300, content
        /// 0–220, shift 40.
        /// </summary>
        private void AlignTextCenter(FormatState state)
        {
            double num = 0.0;
            InlineFrame inlineFrame = this.FindTermination();
            if (inlineFrame != null)
            {
                num = (this.Bounds.Width - (inlineFrame.OuterBounds.Right - ((InlineFrame)this.FirstChild).OuterBounds.Left)) / 2.0;
            }
            else
            {
                num = this.Bounds.Width / 2.0;
            }
            foreach (FrameBase frameBase in this.ChildFrames)
            {
                frameBase.Bounds = new Rectangle(frameBase.Bounds.Left + num, frameBase.Bounds.Top, frameBase.Bounds.Width, frameBase.Bounds.Height);
            }
        }

        /// <summary>
        /// Spreads free width over the visible spaces between the first real content and the
        /// termination. Lines ending in a list label, spaces inside the list label, and spaces
        /// before the first content are left unchanged.
        /// </summary>
        private void AlignTextJustify(FormatState state)
        {
            InlineFrame inlineFrame = this.FindTermination();
            if (inlineFrame == null || inlineFrame.IsList)
            {
                return;
            }
            FrameBase start = this.ChildFrames.Cast<InlineFrame>().LastOrDefault((InlineFrame f) => f.IsList);
            start = (start == null) ? this.FirstChild : start.NextSibling;
            InlineFrame firstContent = null;
            if (start != null)
            {
                firstContent = start.SiblingsAfter(true).Cast<InlineFrame>().FirstOrDefault((InlineFrame f) => !f.IsSpace);
            }
            if (firstContent == null)
            {
                return;
            }
            FrameBase firstSpace = null;
            int spaceCount = 0;
            // Iterating backwards from the termination leaves firstSpace on the earliest counted
            // space.
            foreach (InlineFrame space in inlineFrame.SiblingsBefore(true).Cast<InlineFrame>().TakeWhile((InlineFrame f) => f != firstContent).Where((InlineFrame f) => f.IsSpace && f.IsVisible))
            {
                firstSpace = space;
                spaceCount++;
            }
            if (firstSpace == null)
            {
                return;
            }
            double extra = 0.0;
            // On the paragraph's last line, spaces only get back the width that compression
            // removed (natural width plus spacing minus current width). That amount is capped by
            // the free room and shared between the spaces. Other lines share all free room.
            // Example: width 300, termination ending at 280, 4 spaces, 5 each.
            if (!this.HasFollowFragment)
            {
                foreach (CharFrame charFrame in firstSpace.SiblingsAfter(true).Cast<InlineFrame>().TakeWhile((InlineFrame f) => f != inlineFrame).Where((InlineFrame f) => f is CharFrame && f.IsSpace))
                {
                    extra += charFrame.CharWidth + charFrame.CharacterFormat.Spacing.Value - charFrame.Bounds.Width;
                }
                extra = Math.Min(extra, Math.Max(0.0, this.Bounds.Width - inlineFrame.OuterBounds.Right)) / spaceCount;
            }
            else
            {
                extra = Math.Max(0.0, (this.Bounds.Width - inlineFrame.OuterBounds.Right) / spaceCount);
            }
            if (extra == 0.0)
            {
                return;
            }
            double offset = 0.0;
            bool stretch = true;
            // Each counted space is widened by the extra amount, and every later frame moves by
            // the running offset. Frames after the termination still move but are no longer
            // stretched.
            foreach (InlineFrame frame in firstSpace.SiblingsAfter(true))
            {
                Rectangle rectangle = frame.Bounds;
                if (frame.IsSpace && frame.IsVisible && stretch)
                {
                    frame.Bounds = new Rectangle(rectangle.Left + offset, rectangle.Top, rectangle.Width + extra, rectangle.Height);
                    offset += extra;
                }
                else
                {
                    frame.Bounds = new Rectangle(rectangle.Left + offset, rectangle.Top, rectangle.Width, rectangle.Height);
                }
                if (frame == inlineFrame)
                {
                    stretch = false;
                }
            }
        }

        /// <summary>
        /// Refits a line whose content runs past the width. It keeps frames up to the rightmost one
        /// that fits, stopping at any list label, and lays out again from there without space
        /// compression. That continues until a frame of non-zero width is placed or the paragraph
        /// ends, and finally applies alignment.
        /// </summary>
        public FormatResult FitTextToBounds(FormatState state)
        {
            InlineFrame inlineFrame = null;
            FormatResult formatResult;
            // If no frame fits, the earliest non-list frame examined is kept.
            foreach (InlineFrame frame in this.LastChild.SiblingsBefore(true).Where((FrameBase f) => f is InlineFrame))
            {
                if (frame.IsList)
                {
                    break;
                }
                inlineFrame = frame;
                if (frame.OuterBounds.Right <= this.Bounds.Width)
                {
                    break;
                }
            }
            inlineFrame.TruncateAfterSelf();
            this.FormatCharFrame(state, inlineFrame);
            for (; ; )
            {
                formatResult = this.FormatInline(state, false);
                inlineFrame = (InlineFrame)this.LastChild;
                if (formatResult == FormatResult.Done)
                {
                    // Done without a paragraph mark means the paragraph continues in a later
                    // region.
                    if (!(inlineFrame is ParagraphMarkFrame))
                    {
                        formatResult = FormatResult.DoneAndContinue;
                    }
                    break;
                }
                if (!inlineFrame.IsZeroWidth)
                {
                    // The first frame with width ends the refit. If it overflowed, it is truncated
                    // with TruncateBeforeSelf and the line continues in the next region.
                    if (formatResult == FormatResult.OutOfBounds)
                    {
                        inlineFrame.TruncateBeforeSelf();
                        formatResult = FormatResult.DoneAndContinue;
                    }
                    break;
                }
                // A zero-width frame that comes after a space is a place to end the line.
                if (inlineFrame.SiblingsBefore(false).Cast<InlineFrame>().Any((InlineFrame f) => f.IsSpace))
                {
                    inlineFrame.TruncateBeforeSelf();
                    formatResult = FormatResult.DoneAndContinue;
                    break;
                }
                // Otherwise the cursor is moved forward by hand, to the next character of the run
                // or to the next element, and layout goes on.
                if (inlineFrame is CharFrame)
                {
                    Run run = (Run)inlineFrame.ParentElement;
                    if (state.CurrentChar + 1 < run.Chars.Length)
                    {
                        state.CurrentChar++;
                        continue;
                    }
                }
                state.CurrentChar = 0;
                state.CurrentElement = state.CurrentElement.NextSibling;
            }
            // When the region ends in a floating frame, it is truncated with TruncateBeforeSelf on
            // the non-floating frame that this query selects.
            if (this.LastChild is FloatingFrame)
            {
                this.LastChild.SiblingsBefore(true).Last((FrameBase fr) => !(fr is FloatingFrame)).TruncateBeforeSelf();
            }
            switch (((Paragraph)this.ParentElement).ParagraphFormat.Alignment)
            {
                case HorizontalAlignment.Center:
                    this.AlignTextCenter(state);
                    break;
                case HorizontalAlignment.Right:
                    this.AlignTextRight(state);
                    break;
                case HorizontalAlignment.Justify:
                    this.AlignTextJustify(state);
                    break;
            }
            return formatResult;
        }

        /// <summary>
        /// Computes the line's ascent and descent from its frames and sets the baseline and
        /// vertical bounds. It returns the extra gap that a line spacing multiple above 1 adds.
        /// Floating frames are ignored.
        /// </summary>
        public double CalcHeightAndLineGap()
        {
            ParagraphFormatData paragraphFormat = ((ParagraphFrame)this.Parent.Parent).ParagraphFormat;
            LineSpacingRule? lineSpacingRule = paragraphFormat.LineSpacingRule;
            // A Multiple rule uses the spacing value, with a floor of 0.06, as the scale; other
            // rules use 1. A value above 1 is split: ascent and descent keep scale 1, and the rest
            // becomes a gap. Example: 1.5 gives a gap of 0.5 × the font's line spacing.
            double scale = (lineSpacingRule == LineSpacingRule.Multiple) ? Math.Max(0.06, paragraphFormat.LineSpacing.Value) : 1.0;
            double extraScale = 0.0;
            if (scale > 1.0)
            {
                extraScale = scale - 1.0;
                scale = 1.0;
            }
            double ascent = 0.0;
            double descent = 0.0;
            double lineGap = 0.0;
            double emptyAscent = 0.0;
            double emptyDescent = 0.0;
            double emptyLineGap = 0.0;
            bool hasContent = false;
            foreach (InlineFrame frame in this.ChildFrames.Cast<InlineFrame>().Where((InlineFrame f) => !(f is FloatingFrame)))
            {
                CharacterFormatData format = frame.CharacterFormat;
                CharMetrics metrics = frame.Metrics;
                double gap = extraScale * metrics.Linespacing;
                double frameAscent = scale * metrics.Ascender;
                double frameDescent = scale * metrics.Descender;
                // List label frames count at 90% of their scaled height.
                if (frame.IsList)
                {
                    frameDescent *= 0.9;
                    frameAscent *= 0.9;
                }
                // Terminations, tabs, whitespace and zero-width frames only decide the height when
                // the line has no other content. This keeps trailing marks or spaces in a larger
                // font from raising a line of text.
                if (frame.IsTermination || frame.IsTab || frame.IsWhiteSpace || frame.IsZeroWidth)
                {
                    emptyLineGap = Math.Max(emptyLineGap, gap);
                    emptyAscent = Math.Max(emptyAscent, frameAscent);
                    emptyDescent = Math.Min(emptyDescent, frameDescent);
                }
                else
                {
                    hasContent = true;
                    double borderWidth = format.Border.Value.RenderedWidth;
                    gap += extraScale * borderWidth * 2.0;
                    // Content controls and form fields use their own frame height from their top
                    // edge, with the border added.
                    if (frame is ContentControlFrame || frame is FormFieldFrame)
                    {
                        frameAscent = frame.Bounds.Top + scale * borderWidth;
                        frameDescent = frameAscent - frame.Bounds.Height - borderWidth * scale;
                    }
                    else
                    {
                        frameAscent += scale * borderWidth;
                        // A graphic rests on the baseline. Its ascent is its height plus border
                        // when that is larger, and otherwise the font ascent minus the scaled
                        // descender. Its descent only covers the border.
                        if (frame is GraphicsFrame)
                        {
                            double height = frame.Bounds.Height + borderWidth * scale;
                            frameAscent = (height > frameAscent) ? height : (frameAscent - scale * metrics.Descender);
                            frameDescent = -borderWidth * scale;
                        }
                        else
                        {
                            frameDescent -= scale * borderWidth;
                        }
                    }
                    lineGap = Math.Max(lineGap, gap);
                    // Raised or lowered text (Position) moves the frame's ascent and descent.
                    // Descent stays zero or negative.
                    ascent = Math.Max(ascent, frameAscent + format.Position.Value);
                    descent = Math.Min(descent, frameDescent + format.Position.Value);
                }
            }
            if (!hasContent)
            {
                ascent = emptyAscent;
                descent = emptyDescent;
                lineGap = emptyLineGap;
            }
            // Exactly line spacing fixes the height to the spacing value and puts the baseline at
            // 80% of it, so 20 gives a baseline of 16. Otherwise the top is −ascent and the height
            // ascent − descent. Example: ascent 12, descent −4 gives top −12, height 16, baseline
            // 12.
            if (paragraphFormat.LineSpacingRule.Value == LineSpacingRule.Exactly)
            {
                this.baseline = paragraphFormat.LineSpacing.Value * 0.8;
                this.Bounds = new Rectangle(this.Bounds.Left, 0.0, this.Bounds.Width, paragraphFormat.LineSpacing.Value);
            }
            else
            {
                this.baseline = ascent;
                this.Bounds = new Rectangle(this.Bounds.Left, -ascent, this.Bounds.Width, ascent - descent);
            }
            return lineGap;
        }

        /// <summary>
        /// Lays out the list label frames at the start of the region. The caller passes a cloned
        /// state, so the main cursor is not moved. The List flag makes FormatInline stop at the end
        /// of the label's inlines.
        /// </summary>
        private void FormatList(FormatState state)
        {
            Paragraph paragraph = this.ParentElement as Paragraph;
            if (paragraph.ListItem == null || paragraph.ListItem.Inlines.Count == 0)
            {
                return;
            }
            state.AllowHorizontalOverflow = true;
            state.AllowPageAndColumnBreak = false;
            state.AutoFittingMode = false;
            state.CurrentCollection = paragraph.ListItem.Inlines;
            state.InlineFlags |= InlineFlags.List;
            ListLevelFormatData inheritedData = paragraph.ListFormat.ListLevelFormat.GetInheritedData(true);
            HorizontalAlignment alignment = inheritedData.Alignment.Value;
            // A left-aligned label is laid out as it is.
            if (alignment == HorizontalAlignment.Left)
            {
                state.CurrentElement = paragraph.ListItem.Inlines.FirstOrDefault<Inline>();
                this.FormatAndTruncateInline(state);
            }
            else
            {
                ListItem listItem = paragraph.ListItem;
                Inline inline = null;
                // For centred or right-aligned labels, the trailing character is taken out for a
                // moment. This way only the label text is aligned, and the trailing character is
                // then put back and laid out after it.
                if (inheritedData.TrailingCharacter.Value != ListTrailingCharacter.Nothing)
                {
                    inline = listItem.Inlines.LastOrDefault<Inline>();
                    if (inline != null)
                    {
                        listItem.Inlines.Remove(inline);
                    }
                }
                state.CurrentElement = listItem.Inlines.FirstOrDefault<Inline>();
                this.FormatAndTruncateInline(state);
                if (this.LastChild != null)
                {
                    double num = 0.0;
                    // The label moves left by all of its width for Right, or by half for Center.
                    // Example: a label ending at 18 moves by −18 or −9.
                    switch (alignment)
                    {
                        case HorizontalAlignment.Center:
                            num = -this.LastChild.Bounds.Right / 2.0;
                            break;
                        case HorizontalAlignment.Right:
                            num = -this.LastChild.Bounds.Right;
                            break;
                    }
                    foreach (FrameBase frameBase in this.ChildFrames)
                    {
                        frameBase.Bounds = new Rectangle(frameBase.Bounds.Left + num, frameBase.Bounds.Top, frameBase.Bounds.Width, frameBase.Bounds.Height);
                    }
                }
                if (inline != null)
                {
                    listItem.Inlines.Add(inline);
                    state.CurrentElement = inline;
                    this.FormatAndTruncateInline(state);
                }
            }
            state.InlineFlags &= ~InlineFlags.List;
        }

        /// <summary>
        /// Moves the cursor to just after the given frame: the next character of the same run, or
        /// else the element after the frame's element. Example: a frame for index 3 of a
        /// 5-character run resumes at 4, and index 4 resumes at the next sibling. A null frame or
        /// list label frame restarts at the paragraph's first inline.
        /// </summary>
        private void FormatCharFrame(FormatState state, FrameBase frame)
        {
            state.CurrentChar = 0;
            if (frame != null && !((InlineFrame)frame).IsList)
            {
                state.CurrentCollection = frame.ParentElement.ParentCollection;
                if (frame is CharFrame)
                {
                    CharFrame charFrame = (CharFrame)frame;
                    if (charFrame.CharIndex + 1 < ((Run)charFrame.ParentElement).Chars.Length)
                    {
                        state.CurrentElement = charFrame.ParentElement;
                        state.CurrentChar = charFrame.CharIndex + 1;
                        return;
                    }
                    state.CurrentElement = frame.ParentElement.NextSibling;
                    return;
                }
                else
                {
                    state.CurrentElement = frame.ParentElement.NextSibling;
                    return;
                }
            }
            else
            {
                state.CurrentCollection = ((Paragraph)this.ParentElement).Inlines;
                state.CurrentElement = state.CurrentCollection.GetFirstElement();
                return;
            }
        }

        /// <summary>
        /// Resumes after the last earlier frame that FindLastLower returns and lays out the line. A
        /// finished paragraph with a follow fragment reports DoneAndContinue. Frames are aligned
        /// unless the result is OutOfBounds.
        /// </summary>
        public override FormatResult Format(FormatState state)
        {
            FrameBase frameBase = this.FindLastLower();
            this.FormatCharFrame(state, frameBase);
            // The list label is laid out only in the paragraph's first text region. It is also
            // skipped when the region starts at a page or column break.
            if (this.IsMasterFragment || !this.Parent.FragmentsBefore(true).Any((FrameBase fr) => fr is TextRegion))
            {
                if (((Paragraph)this.ParentElement).ListFormat.IsList && (!(state.CurrentElement is SpecialCharacter) || (((SpecialCharacter)state.CurrentElement).CharacterType != SpecialCharacterType.ColumnBreak && ((SpecialCharacter)state.CurrentElement).CharacterType != SpecialCharacterType.PageBreak)))
                {
                    this.FormatList(state.Clone());
                }
            }
            FormatResult formatResult = this.FormatAndTruncateInline(state);
            if (formatResult == FormatResult.Done && this.HasFollowFragment)
            {
                formatResult = FormatResult.DoneAndContinue;
            }
            // With horizontal overflow the region widens to contain the termination frame.
            if (state.AllowHorizontalOverflow)
            {
                InlineFrame inlineFrame = this.FindTermination();
                if (inlineFrame != null)
                {
                    this.Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, Math.Max(this.Bounds.Width, inlineFrame.OuterBounds.Right), this.Bounds.Height);
                }
            }
            if (formatResult != FormatResult.OutOfBounds)
            {
                if (this.LastChild is FloatingFrame)
                {
                    this.LastChild.SiblingsBefore(true).Last((FrameBase fr) => !(fr is FloatingFrame)).TruncateBeforeSelf();
                }
                switch (((Paragraph)this.ParentElement).ParagraphFormat.Alignment)
                {
                    case HorizontalAlignment.Center:
                        this.AlignTextCenter(state);
                        break;
                    case HorizontalAlignment.Right:
                        this.AlignTextRight(state);
                        break;
                    case HorizontalAlignment.Justify:
                        this.AlignTextJustify(state);
                        break;
                }
            }
            return formatResult;
        }

        /// <summary>
        /// Draws a closed rectangle around rect with the border's pen. The corners are moved half
        /// the border width outward horizontally and inward vertically. An auto or empty colour
        /// becomes black.
        /// </summary>
        private void RenderOverline(IRenderer renderer, Rectangle rect, CharacterFormatData format, Matrix matrix)
        {
            double num = format.Border.Value.RenderedWidth / 2.0;
            Point[] points = new Point[]
            {
                new Point(rect.Left - num, rect.Top + num),
                new Point(rect.Right + num, rect.Top + num),
                new Point(rect.Right + num, rect.Bottom - num),
                new Point(rect.Left - num, rect.Bottom - num),
                new Point(rect.Left - num, rect.Top + num)
            };
            Color borderColor = format.Border.Value.Color;
            Pen pen = new Pen((borderColor.IsAuto || borderColor.IsEmpty) ? Color.Black : borderColor);
            pen.Width = format.Border.Value.RenderedWidth;
            pen.DashStyle = LineDashStyle.Solid;
            Pen pen2 = pen;
            renderer.DrawPolygon(points, pen2, null, matrix);
        }

        /// <summary>
        /// Draws a line at rect.Top offset by half the thickness. The colour is the underline
        /// colour, else the font colour, else black. Dashed and dotted styles map to pen dash
        /// styles; other styles are drawn solid.
        /// </summary>
        private void RenderUnderline(IRenderer renderer, Rectangle rect, UnderlineType type, double thickness, CharacterFormatData format, Matrix matrix)
        {
            Point[] points = new Point[]
            {
                new Point(rect.Left, rect.Top + thickness / 2.0),
                new Point(rect.Right, rect.Top + thickness / 2.0)
            };
            Color penColor = ((!format.FontColor.Value.IsAuto && !format.FontColor.Value.IsEmpty) ? format.FontColor.Value : Color.Black);
            LineDashStyle dashStyle;
            switch (type)
            {
                case UnderlineType.Dashed:
                    dashStyle = LineDashStyle.Dash;
                    break;
                case UnderlineType.DotDash:
                    dashStyle = LineDashStyle.DashDot;
                    break;
                case UnderlineType.DotDotDash:
                    dashStyle = LineDashStyle.DashDotDot;
                    break;
                case UnderlineType.Dotted:
                    dashStyle = LineDashStyle.Dot;
                    break;
                default:
                    dashStyle = LineDashStyle.Solid;
                    break;
            }
            Color penColor2 = ((!format.UnderlineColor.Value.IsAuto && !format.UnderlineColor.Value.IsEmpty) ? format.UnderlineColor.Value : penColor);
            Pen pen = new Pen(penColor2)
            {
                Width = thickness,
                DashStyle = dashStyle
            };
            renderer.DrawPolygon(points, pen, null, matrix);
        }

        /// <summary>
        /// The pen uses the font colour, or black when it is auto or empty. A double strikethrough
        /// draws two lines two thicknesses apart. Example: thickness 1 at top 10 gives lines at 9.5
        /// and 11.5.
        /// </summary>
        private void RenderStrikethrough(IRenderer renderer, Rectangle rect, double thickness, CharacterFormatData format, Matrix matrix)
        {
            Color penColor;
            if (!(!format.FontColor.Value.IsAuto && !format.FontColor.Value.IsEmpty))
            {
                penColor = Color.Black;
            }
            else
            {
                penColor = format.FontColor.Value;
            }
            Pen pen = new Pen(penColor)
            {
                Width = thickness,
                DashStyle = LineDashStyle.Solid
            };
            if (!format.DoubleStrikethrough.Value)
            {
                Point[] points = new Point[]
                {
                    new Point(rect.Left, rect.Top + thickness / 2.0),
                    new Point(rect.Right, rect.Top + thickness / 2.0)
                };
                renderer.DrawPolygon(points, pen, null, matrix);
                return;
            }
            Point[] points2 = new Point[]
            {
                new Point(rect.Left, rect.Top - thickness / 2.0),
                new Point(rect.Right, rect.Top - thickness / 2.0)
            };
            Point[] points3 = new Point[]
            {
                new Point(rect.Left, rect.Top + thickness * 1.5),
                new Point(rect.Right, rect.Top + thickness * 1.5)
            };
            renderer.DrawPolygon(points2, pen, null, matrix);
            renderer.DrawPolygon(points3, pen, null, matrix);
        }

        /// <summary>
        /// Draws the frames with the region's offset and merges decorations across neighbouring
        /// frames. Underline, strikethrough, border boxes and hyperlink areas each build one
        /// growing rectangle and are drawn when the format changes or the loop ends.
        /// </summary>
        public override void Render(IRenderer renderer, RenderState state, Matrix matrix)
        {
            if (!HasChildren)
                return;

            matrix = matrix.Clone();
            matrix.Translate(Bounds.Left, Bounds.Top);
            // Regions holding page-count fields are reformatted first so that they show current
            // values.
            if (this.requestsAutoUpdate && this.ChildFrames.Any((FrameBase cf) => cf is DrawingPageFrame || cf is SpecialCharacterFrame))
            {
                this.RenderAutoUpdateFields(state);
            }

            CharacterFormatData prevfmt = null;
            double lastBaseline = baseline;
            double underlineThickness = 0.0;
            double strikethroughThickness = 0.0;
            Hyperlink prevHyperlink = null;
            Rectangle? hyperlinkBounds = null;
            Rectangle? underlineBounds = null;
            Rectangle? strikethroughBounds = null;
            Rectangle? overlineBounds = null;
            UnderlineType prevUnderlineStyle = UnderlineType.None;
            // The first frame of the trailing run of termination frames. Decorations stop there,
            // and only the final child is drawn separately after them.
            InlineFrame trailingFrame = LastChild.SiblingsBefore(true).TakeWhile((FrameBase f) => ((InlineFrame)f).IsTermination).LastOrDefault() as InlineFrame;

            foreach (InlineFrame inlineFrame in ChildFrames.Where((FrameBase cf) => !(cf is StubLineBreakFrame)))
            {
                if (inlineFrame == trailingFrame)
                    break;

                CharacterFormatData format = inlineFrame.CharacterFormat;
                CharMetrics metrics = inlineFrame.Metrics;
                double charBaseline = this.baseline - format.Position.Value;
                UnderlineType underlineStyle = format.UnderlineStyle.Value;
                // Consecutive frames of the same hyperlink share one element. Its area grows to
                // cover them, with the top clamped between 0 and the baseline and the bottom
                // between the baseline and the height.
                Hyperlink hyperlink = (inlineFrame.ParentElement.Ancestors(false).FirstOrDefault(a => a is Hyperlink) as Hyperlink);
                if (hyperlink != null)
                {
                    if (hyperlink != prevHyperlink)
                    {
                        if (prevHyperlink != null)
                            renderer.EndElement(hyperlinkBounds.Value, matrix);
                        hyperlinkBounds = null;
                        renderer.BeginElement(hyperlink);
                    }
                    prevHyperlink = hyperlink;

                    double newTop1 = Math.Min(Math.Max(0.0, charBaseline - metrics.Ascender - format.Border.Value.RenderedWidth), this.baseline);
                    double newBottom1 = Math.Max(Math.Min(Bounds.Height, charBaseline - metrics.Descender + format.Border.Value.RenderedWidth), this.baseline);
                    if (hyperlinkBounds != null)
                    {
                        Rectangle rect = hyperlinkBounds.Value;
                        newTop1 = Math.Min(newTop1, rect.Top);
                        newBottom1 = Math.Max(newBottom1, rect.Bottom);
                        hyperlinkBounds = new Rectangle(rect.Left, newTop1, inlineFrame.Bounds.Right - rect.Left, newBottom1 - newTop1);
                    }
                    else
                        hyperlinkBounds = new Rectangle(inlineFrame.Bounds.Left, newTop1, inlineFrame.Bounds.Right - inlineFrame.Bounds.Left, newBottom1 - newTop1);
                }
                else if (prevHyperlink != null)
                {
                    renderer.EndElement(hyperlinkBounds.Value, matrix);
                    prevHyperlink = null;
                }

                // The border box is drawn when the border format differs from the previous
                // frame's, and a new box may start below.
                if (overlineBounds != null)
                {
                    if (format.Border != prevfmt.Border)
                    {
                        RenderOverline(renderer, overlineBounds.Value, prevfmt, matrix);
                        overlineBounds = null;
                    }
                }

                if (format.Border.Value.Style != BorderStyle.None && format.Border.Value.Style != BorderStyle.Nil)
                {
                    double newTop = Math.Min(Math.Max(0, charBaseline - metrics.Ascender - format.Border.Value.RenderedWidth), this.baseline);
                    double newBottom = Math.Max(Math.Min(Bounds.Height, charBaseline - metrics.Descender + format.Border.Value.RenderedWidth), this.baseline);
                    if (overlineBounds != null)
                    {
                        Rectangle rect = overlineBounds.Value;
                        newTop = Math.Min(newTop, rect.Top);
                        newBottom = Math.Max(newBottom, rect.Bottom);
                        overlineBounds = new Rectangle(rect.Left, newTop, inlineFrame.Bounds.Right - rect.Left, newBottom - newTop);
                    }
                    else
                        overlineBounds = new Rectangle(inlineFrame.Bounds.Left, newTop, inlineFrame.Bounds.Right - inlineFrame.Bounds.Left, newBottom - newTop);
                }

                // VOffset is subtracted after the border and hyperlink areas are set, so it only
                // affects underline and strikethrough.
                charBaseline -= metrics.VOffset;

                if (underlineBounds != null)
                {
                    // The underline is drawn when its style or colour changes. With the words-only
                    // style it is also drawn at each space.
                    if (!(format.UnderlineStyle == prevfmt.UnderlineStyle && format.UnderlineColor == prevfmt.UnderlineColor && (underlineStyle != UnderlineType.UnderlineNonSpaceCharactersOnly || !inlineFrame.IsSpace)))
                    {
                        RenderUnderline(renderer, underlineBounds.Value, prevUnderlineStyle, underlineThickness, prevfmt, matrix);
                        underlineBounds = null;
                        prevUnderlineStyle = UnderlineType.None;
                        underlineThickness = 0;
                    }
                }
                if (underlineStyle != UnderlineType.None && (underlineStyle != UnderlineType.UnderlineNonSpaceCharactersOnly || !inlineFrame.IsSpace))
                {
                    double newTop = charBaseline - metrics.Font.UnderlinePosition * metrics.VScale;
                    double thickness = metrics.Font.UnderlineThickness * metrics.VScale;
                    if (underlineBounds == null)
                    {
                        underlineBounds = new Rectangle(inlineFrame.Bounds.Left, newTop, inlineFrame.Bounds.Width, 0);
                        underlineThickness = thickness;
                    }
                    else
                    {
                        Rectangle rect = underlineBounds.Value;
                        // Underline pieces merge when both baselines are at or above the region
                        // baseline, or when they share a top. The merged line takes the lower top
                        // and the thicker pen. Otherwise the piece is drawn and a new one starts.
                        if (charBaseline <= this.baseline && lastBaseline <= this.baseline || rect.Top == newTop)
                        {
                            underlineBounds = new Rectangle(rect.Left, Math.Max(rect.Top, newTop), inlineFrame.Bounds.Right - rect.Left, 0);
                            underlineThickness = Math.Max(underlineThickness, thickness);
                        }
                        else
                        {
                            RenderUnderline(renderer, underlineBounds.Value, prevUnderlineStyle, underlineThickness, prevfmt, matrix);
                            underlineBounds = new Rectangle(inlineFrame.Bounds.Left, newTop, inlineFrame.Bounds.Width, 0);
                            underlineThickness = thickness;
                        }
                    }
                    prevUnderlineStyle = underlineStyle;
                }

                if (strikethroughBounds != null)
                {
                    // The strikethrough is drawn when its single or double setting or the font
                    // colour changes.
                    if (!(format.Strikethrough == prevfmt.Strikethrough && format.DoubleStrikethrough == prevfmt.DoubleStrikethrough && format.FontColor == prevfmt.FontColor))
                    {
                        RenderStrikethrough(renderer, strikethroughBounds.Value, strikethroughThickness, prevfmt, matrix);
                        strikethroughBounds = null;
                        strikethroughThickness = 0;
                    }
                }
                if (format.Strikethrough.Value || format.DoubleStrikethrough.Value)
                {
                    double newTop = charBaseline - metrics.Font.StrikeoutPosition * metrics.VScale;
                    double thickness = metrics.Font.StrikeoutThickness * metrics.VScale;
                    if (strikethroughBounds == null)
                    {
                        strikethroughBounds = new Rectangle(inlineFrame.Bounds.Left, newTop, inlineFrame.Bounds.Width, 0);
                        strikethroughThickness = thickness;
                    }
                    else
                    {
                        Rectangle rect = strikethroughBounds.Value;
                        // A strikethrough at a different height or thickness is drawn and a new
                        // one starts; otherwise it extends.
                        if (rect.Top != newTop || thickness != strikethroughThickness)
                        {
                            RenderStrikethrough(renderer, strikethroughBounds.Value, strikethroughThickness, prevfmt, matrix);
                            strikethroughBounds = new Rectangle(inlineFrame.Bounds.Left, newTop, inlineFrame.Bounds.Width, 0);
                            strikethroughThickness = thickness;
                        }
                        else
                            strikethroughBounds = new Rectangle(rect.Left, newTop, inlineFrame.Bounds.Right - rect.Left, 0);
                    }
                }

                // The frame is drawn after its decorations are collected. prevfmt and lastBaseline
                // carry its format and baseline to the next frame's comparisons.
                inlineFrame.Render(renderer, state, matrix);
                prevfmt = format;
                lastBaseline = charBaseline;
            }
            // Decorations still open after the loop are drawn, and any open hyperlink is closed.
            if (overlineBounds != null)
            {
                RenderOverline(renderer, overlineBounds.Value, prevfmt, matrix);
            }
            if (underlineBounds != null)
            {
                RenderUnderline(renderer, underlineBounds.Value, prevUnderlineStyle, underlineThickness, prevfmt, matrix);
            }
            if (strikethroughBounds != null)
            {
                RenderStrikethrough(renderer, strikethroughBounds.Value, strikethroughThickness, prevfmt, matrix);
            }
            if (prevHyperlink != null)
            {
                renderer.EndElement(hyperlinkBounds.Value, matrix);
            }
            // The final child, when it is a termination, is drawn last.
            if (((InlineFrame)LastChild).IsTermination)
            {
                LastChild.Render(renderer, state, matrix);
            }
        }

        /// <summary>	
        /// Reformats the region to update autoupdate fields	
        /// </summary>	
        /// <param name="state">Render state</param>	
        private void RenderAutoUpdateFields(RenderState state)
        {
            // The region is laid out again with a fresh state that only updates fields. Horizontal
            // overflow is allowed, so updated text can grow past the width instead of wrapping.
            FormatState state2 = new FormatState
            {
                Options = new PaginatorOptions
                {
                    UpdateFields = true
                },
                Document = state.Document,
                Page = state.Page,
                Section = state.Section,
                AllowHorizontalOverflow = true,
                AutoUpdateFieldsMode = new AutoUpdateFieldsMode()
            };
            // Regions inside a table of contents keep the table-of-contents formatting rules.
            if (this.ParentElement.Ancestors(false).Any((Element a) => a is TableOfContents))
            {
                state2.InlineFlags |= InlineFlags.TableOfEntries;
            }

            // The first frame of the next text region marks where this reformat must stop, by
            // element and character index, unless that frame is a paragraph mark.
            TextRegion textRegion = this.FragmentsAfter(false).FirstOrDefault((FrameBase f) => f is TextRegion) as TextRegion;
            FrameBase frameBase = null;
            if (textRegion != null)
            {
                frameBase = textRegion.FirstChild;
                if (!(frameBase is ParagraphMarkFrame))
                {
                    state2.AutoUpdateFieldsMode.Element = frameBase.ParentElement;
                    if (frameBase is CharFrame)
                    {
                        state2.AutoUpdateFieldsMode.CharIndex = ((CharFrame)frameBase).CharIndex;
                    }
                }
            }
            // The old frames are removed and the region is laid out again. The new last frame is
            // then linked to the next region's first frame with BindWithNext.
            this.Clear();
            this.Format(state2);
            if (frameBase != null)
            {
                FrameBase frameBase2 = this.FindLastLower();
                if (frameBase2 != null)
                {
                    frameBase2.BindWithNext(frameBase);
                }
            }
        }

        #region Fields
        /// <summary>
        /// Baseline offset from the top of the region, set by CalcHeightAndLineGap and used by
        /// Render for decorations.
        /// </summary>
        private double baseline;
        /// <summary>
        /// Set during layout when page-count fields are met; Render then calls
        /// RenderAutoUpdateFields.
        /// </summary>
        private bool requestsAutoUpdate;
        #endregion
    }
}
