/*
 * Lays out and draws one line of paragraph content. GetPlacement drives layout: an InlineCursor
 * first resolves a bidi level for each position. LayoutWithTabs, LayoutSegment and LayoutRun then
 * append one node per character, shape or special character until a break, an overflow or the
 * paragraph end, while LayoutTab and its helpers size the tab nodes. The paragraph alignment and
 * bidi reordering then move the placed nodes. Fields and notes are numbered as the cursor reaches
 * them, with shared state kept in the PaginationContext. ComputeLineSpacing sets the height and
 * baseline that Render reads when it draws items and merges their decoration and hyperlink areas.
 */
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;
using ContentControlType = PrivovanSoft.Document.CustomMarkups.ContentControlType;
using CustomPath = PrivovanSoft.Document.Drawing.CustomPath;
using FloatingLayout = PrivovanSoft.Document.Drawing.FloatingLayout;
using InlineContentControl = PrivovanSoft.Document.CustomMarkups.InlineContentControl;
using LineDashStyle = PrivovanSoft.Document.Drawing.LineDashStyle;
using Pen = PrivovanSoft.Document.Drawing.Pen;
using Point = PrivovanSoft.Document.Drawing.Point;
using Rectangle = PrivovanSoft.Document.Drawing.Rectangle;
using Shape = PrivovanSoft.Document.Drawing.Shape;
using ShapeBase = PrivovanSoft.Document.Drawing.ShapeBase;
using Size = PrivovanSoft.Document.Drawing.Size;

internal sealed partial class ParagraphLayout2 : ElementGroup {
    /// <summary>
    /// Distance from the line's top to its baseline. ComputeLineSpacing sets it and Bounds()
    /// returns it. Render takes it as the reference for each item's baseline, for the vertical
    /// clamps of hyperlink and border boxes, and for deciding whether underlines merge.
    /// </summary>
    private double baseline;
    /// <summary>
    /// Set by UpdateField whenever a NumPages, PageRef or SectionPages field, or a Formula with
    /// such nested fields, is met. Render checks it and, when field-result items exist, calls
    /// Relayout so those results are laid out again with the render's page and section.
    /// </summary>
    private bool hasPageFields;

    public ParagraphLayout2(ElementGroup parent) : base(parent) {
        hasPageFields = false;
    }

    /// <summary>
    /// Hides the base Bounds() and returns the baseline rather than a rectangle. Code in this class
    /// that needs the line's rectangle therefore casts to LayoutNode first, as in
    /// ((LayoutNode)this).Bounds().
    /// </summary>
    public new double Bounds() { return baseline; }
    private void SetBaseline(double value) { baseline = value; }

    [System.Runtime.CompilerServices.SpecialName()]
    public override PrivovanSoft.Document.Element GetPadding() {
        // Delegates to the parent group, so every line of one paragraph returns the same element.
        // Other methods here cast the result to Paragraph to read its formats, list data and
        // inlines.
        return ((LayoutNode)Group()).GetPadding();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override bool GetDefaultPadding() {
        // True unless the previous item in the group is a ParagraphMarkElement. GetPlacement uses
        // it to turn Finished into Continue. Justify uses it to choose between sharing all free
        // width over the spaces and only giving back the width that compression took.
        return !(PreviousInGroup() is ParagraphMarkElement);
    }

    /// <summary>
    /// Refreshes a field result before the cursor walks into it. Page and Section fields get their
    /// numbers at once. NumPages, PageRef and SectionPages cannot be known on this pass, so they
    /// are registered in context.Cache and, when their result is empty, filled with a run of fixed
    /// text so the line still reserves width. A Formula is deferred only when a nested field
    /// depends on page counts. Every other type calls field.Update().
    /// </summary>
    private void UpdateField(Field field, PaginationContext context) {
        switch (field.FieldType) {
        case FieldType.Page:
            // Without a page layout there is no page number, so the field keeps its previous
            // result.
            if (context.Layout == null)
                return;
            // The number style comes from the page's setup. With no page setup it falls back to
            // decimal.
            FieldResultRenderer.UpdateNumberResult(field, context.Layout.GetPageNumber(), context.Layout == null || context.Layout.GetPageSetup() == null ? NumberStyle.Decimal : context.Layout.GetPageSetup().PageNumberStyle);
            return;
        case FieldType.NumPages:
        case FieldType.PageRef:
            // Sets both the line's own flag, which Render reads, and the PageField flag on the
            // context's measure. InlineCursor.Initialize clears PageField again for each new
            // cursor.
            hasPageFields = true;
            context.Measure |= ElementFlags2.PageField;
            // Each field is registered once per cache. A later visit skips this block and reaches
            // break, so the existing result stays. NumPages and PageRef store null against the
            // field, while SectionPages stores the section.
            if (context.Cache != null && !context.Cache.PageFields().ContainsKey(field)) {
                context.Cache.PageFields().Add(field, null);
                // Only a result with no content is replaced. A result from an earlier pass that
                // has visible content is kept, so its width is used for measuring.
                if (!field.ResultInlines.Any(inline => inline.HasContent())) {
                    var format = field.CharacterFormat;
                    // The format is read before Clear and cloned into the new run, so the inserted
                    // text carries the field's character formatting.
                    field.ResultInlines.Clear();
                    var placeholder = new Run(context.Document, StringTable.Get(-1806785218)) { CharacterFormat = format.Clone() };
                    field.ResultInlines.Add(placeholder);
                    return;
                }
            }
            break;
        case FieldType.Section:
            // Section numbers are 1-based. The third section of its collection (index 2) yields 3.
            // Without a current section the field shows 1.
            int sectionNumber = 1;
            if (context.CurrentSection != null)
                sectionNumber = context.CurrentSection.ParentCollection.IndexOf(context.CurrentSection) + 1;
            FieldResultRenderer.UpdateNumberResult(field, sectionNumber, NumberStyle.Decimal);
            return;
        case FieldType.SectionPages:
            hasPageFields = true;
            context.Measure |= ElementFlags2.PageField;
            // Unlike NumPages, a SectionPages field is registered only when a current section
            // exists, because that section is the value stored with it.
            if (context.Cache != null && context.CurrentSection != null && !context.Cache.PageFields().ContainsKey(field)) {
                context.Cache.PageFields().Add(field, context.CurrentSection);
                if (!field.ResultInlines.Any(inline => inline.HasContent())) {
                    var format = field.CharacterFormat;
                    field.ResultInlines.Clear();
                    var placeholder = new Run(context.Document, StringTable.Get(-1806785218)) { CharacterFormat = format.Clone() };
                    field.ResultInlines.Add(placeholder);
                    return;
                }
            }
            break;
        case FieldType.Formula:
            bool dependsOnPages = false;
            // Nested Page and Section fields are filled in place by recursion. Nested NumPages and
            // SectionPages are registered the same way, and their presence makes the whole formula
            // depend on page counts. Nested fields of other types are not updated here.
            foreach (Field nested in FieldResultRenderer.EnumerateFields(field, true)) {
                if (nested.FieldType == FieldType.Page || nested.FieldType == FieldType.Section)
                    UpdateField(nested, context);
                else if (nested.FieldType == FieldType.NumPages || nested.FieldType == FieldType.SectionPages) {
                    UpdateField(nested, context);
                    dependsOnPages = true;
                }
            }

            if (dependsOnPages) {
                hasPageFields = true;
                context.Measure |= ElementFlags2.PageField;
                // Formula fields go into their own cache table, FormulaFields, not PageFields.
                // Each formula is registered once.
                if (context.Cache != null && !context.Cache.FormulaFields().ContainsKey(field)) {
                    context.Cache.FormulaFields().Add(field, null);
                    if (!field.ResultInlines.Any(inline => inline.HasContent())) {
                        var format = field.CharacterFormat;
                        field.ResultInlines.Clear();
                        var placeholder = new Run(context.Document, StringTable.Get(-1806785218)) { CharacterFormat = format.Clone() };
                        field.ResultInlines.Add(placeholder);
                        return;
                    }
                }
            }
            else {
                // A formula with no page-dependent parts is evaluated now through field.Update().
                field.Update();
                return;
            }
            break;
        default:
            field.Update();
            break;
        }
    }

    /// <summary>
    /// Gives a footnote its number and mark text when the cursor meets it, and records it as a
    /// FootnoteBlock under the separator element before the page's footnote layout. Numbering
    /// continues from the block taken with UnlinkPrevious. It restarts at StartAt per section or
    /// per page as FootnoteSettings say. A custom mark on either this note or the previous one
    /// repeats the previous number instead of adding one.
    /// </summary>
    private void NumberFootnote(Note note, PaginationContext context) {
        Section section = context.CurrentSection;
        FootnoteLayout footnotes = context.Layout.GetFootnoteLayout();
        // A note counts as already known when a FootnoteBlock for it follows the footnote layout,
        // or when an entry in context.Lines refers to it.
        bool alreadyPlaced = footnotes.EnumerateNext(false).Any(block => block.GetReference().Note == note);
        if (context.Lines.Any(item => item.Reference.Note == note) || alreadyPlaced) {
            // A note found only in context.Lines gets a block here without renumbering. A note
            // that already has a block is left alone, so a repeat visit keeps its number.
            if (!alreadyPlaced)
                (footnotes.PreviousInGroup() as ColumnSeparatorElement).AppendChild(new FootnoteBlock(footnotes.PreviousInGroup() as ColumnSeparatorElement, new FloatReference {
                    Note = note,
                    Page = context.Layout,
                    Section = section
                }));

            return;
        }

        // The block that numbering continues from. Null means no footnote precedes, so numbering
        // starts at StartAt.
        FootnoteBlock previous = (footnotes.PreviousInGroup() as ColumnSeparatorElement).UnlinkPrevious() as FootnoteBlock;
        bool customMark = !string.IsNullOrEmpty(note.CustomMark);
        int number;
        if (previous == null)
            number = section.FootnoteSettings.StartAt;
        else {
            switch (section.FootnoteSettings.NoteNumbering) {
            case NoteNumbering.RestartEachSection:
                // Same section: continue from the previous note. For example, a previous number of
                // 4 with no custom marks gives 5. If either note has a custom mark, the number
                // stays 4.
                if (previous.GetReference().Section == section)
                    number = customMark || !string.IsNullOrEmpty(previous.GetReference().Note.CustomMark) ? previous.GetReference().Note.GetNumber() : previous.GetReference().Note.GetNumber() + 1;
                else
                    number = section.FootnoteSettings.StartAt;
                break;
            case NoteNumbering.RestartEachPage:
                // Numbering restarts when the previous block sits under a different footnote
                // layout or belongs to a different page.
                if (previous.Group().Group() != footnotes || previous.GetReference().Page != context.Layout)
                    number = section.FootnoteSettings.StartAt;
                else
                    number = customMark || !string.IsNullOrEmpty(previous.GetReference().Note.CustomMark) ? previous.GetReference().Note.GetNumber() : previous.GetReference().Note.GetNumber() + 1;
                break;
            default:
                // Continuous numbering. When the section changes, StartAt - 1 is added. For
                // example, previous 7 with a new section whose StartAt is 1 gives 8, and StartAt 3
                // gives 10.
                number = customMark || !string.IsNullOrEmpty(previous.GetReference().Note.CustomMark) ? previous.GetReference().Note.GetNumber() : previous.GetReference().Note.GetNumber() + 1;
                if (previous.GetReference().Section != section)
                    number += section.FootnoteSettings.StartAt - 1;
                break;
            }
        }

        (footnotes.PreviousInGroup() as ColumnSeparatorElement).AppendChild(new FootnoteBlock(footnotes.PreviousInGroup() as ColumnSeparatorElement, new FloatReference {
            Note = note,
            Page = context.Layout,
            Section = section
        }));
        // The number is stored even when a custom mark is shown, so the next note can continue
        // from it.
        note.SetNumber(number);
        // The mark is the custom mark when set, otherwise the number in the section's footnote
        // number style. It replaces the note's previous mark inlines, using a clone of the note's
        // character format.
        string mark = customMark ? note.CustomMark : FieldResultRenderer.FormatNumber(number, section.FootnoteSettings.NumberStyle);
        note.MarkInlines().Clear();
        note.MarkInlines().Add(new Run(context.Document, mark) { CharacterFormat = note.CharacterFormat.Clone() });
    }

    /// <summary>
    /// Numbers an endnote from context.Pages, the ordered list of endnote references. A note
    /// already in the list only has its page updated, so its number stays the same across passes. A
    /// new note is numbered from the last reference, or from the last one in its section when
    /// numbering restarts per section, and is appended after numbering.
    /// </summary>
    private void NumberEndnote(Note note, PaginationContext context) {
        Section section = context.CurrentSection;
        List<FloatReference> endnotes = context.Pages;
        FloatReference reference = endnotes.FirstOrDefault(item => item.Note == note);
        if (reference != null) {
            reference.Page = context.Layout;
            return;
        }

        reference = new FloatReference { Page = context.Layout, Section = section, Note = note };
        int number;
        bool customMark = !string.IsNullOrEmpty(note.CustomMark);
        // Restart-per-section looks only at earlier references from the same section. With none,
        // the note gets StartAt.
        if (section.EndnoteSettings.NoteNumbering == NoteNumbering.RestartEachSection) {
            FloatReference previous = endnotes.LastOrDefault(item => item.Section == section);
            if (previous == null)
                number = section.EndnoteSettings.StartAt;
            else
                number = customMark || !string.IsNullOrEmpty(previous.Note.CustomMark) ? previous.Note.GetNumber() : previous.Note.GetNumber() + 1;
        }
        else if (endnotes.Count == 0)
            number = section.EndnoteSettings.StartAt;
        else {
            // Otherwise numbering continues from the last reference, whatever its section, and
            // adds StartAt - 1 when the section changed. For example, previous 2 with a new
            // section whose StartAt is 5 gives 7.
            FloatReference last = endnotes[endnotes.Count - 1];
            number = customMark || !string.IsNullOrEmpty(last.Note.CustomMark) ? last.Note.GetNumber() : last.Note.GetNumber() + 1;
            if (last.Section != section)
                number += section.EndnoteSettings.StartAt - 1;
        }

        note.SetNumber(number);
        string mark = customMark ? note.CustomMark : FieldResultRenderer.FormatNumber(number, section.EndnoteSettings.NumberStyle);
        note.MarkInlines().Clear();
        note.MarkInlines().Add(new Run(context.Document, mark) { CharacterFormat = note.CharacterFormat.Clone() });
        // The reference is appended only after numbering, so the lookups above never find the note
        // itself.
        endnotes.Add(reference);
    }

    /// <summary>
    /// Swaps paired brackets: '(' with ')', '[' with ']' and '{' with '}'. Every other code point
    /// is returned unchanged. LayoutRun calls it only when the style's Outline is set and the bidi
    /// level is odd, so level 1 mirrors a bracket and level 2 leaves it.
    /// </summary>
    private static int MirrorBracket(int codePoint) {
        switch (codePoint) {
        case 41:
            return 40;
        case 40:
            return 41;
        case 91:
            return 93;
        case 93:
            return 91;
        case 123:
            return 125;
        case 125:
            return 123;
        default:
            return codePoint;
        }
    }

    /// <summary>
    /// Changes colours and line decorations on a style to show a tracked revision. Insertions get a
    /// red back colour and a single red underline. Deletions get red with Engrave. Moved-from text
    /// gets dark green with Strikethrough. Moved-to text gets dark green with a double dark-green
    /// underline. Inlines with no revision, or with another revision type, leave the style
    /// unchanged. Callers apply it only when ShowRevision is set.
    /// </summary>
    private static void ApplyRevisionStyle(TextStyle style, Inline inline) {
        if (inline.GetRevision() == null)
            return;
        switch (inline.GetRevision().RevisionType) {
        case RevisionType.Insertion:
            style.BackColor = Color.Red;
            style.Underline = UnderlineType.Single;
            style.UnderlineColor = Color.Red;
            break;
        case RevisionType.Deletion:
            style.BackColor = Color.Red;
            style.Engrave = true;
            break;
        case RevisionType.MovedFrom:
            style.BackColor = Color.DarkGreen;
            style.Strikethrough = true;
            break;
        case RevisionType.MovedTo:
            style.BackColor = Color.DarkGreen;
            style.Underline = UnderlineType.Double;
            style.UnderlineColor = Color.DarkGreen;
            break;
        }
    }

    /// <summary>
    /// Lays out inlines from the cursor up to the next allowed break, adding one node per
    /// character, shape or special character and placing each with GetPlacement. breakAllowed marks
    /// a break point after a space, hyphen or object. glued marks a non-breaking join. hasContent
    /// records that something other than compressible spaces is on the segment. Continue means a
    /// break point was reached with the next item pushed back. Overflow means the last node did not
    /// fit. Finished, ColumnBreak and PageBreak end the line.
    /// </summary>
    private LayoutResult LayoutRun(InlineCursor cursor, PaginationContext context, bool compressSpaces) {
        bool breakAllowed = false;
        bool glued = false;
        bool hasContent = false;
        // result changes to Finished only when a space overflows. The loop then keeps scanning, so
        // trailing spaces stay on this line, and the next word or zero-width break returns
        // Finished with that item pushed back.
        LayoutResult result = LayoutResult.Continue;
        while (cursor.MoveNext()) {
            Run run = cursor.CurrentElement() as Run;
            if (run != null) {
                char ch = cursor.CurrentChar();
                // After an overflowing space, a zero-width break ends the line and is pushed back
                // for the next line. Otherwise it is added as a zero-glyph node and the current
                // result is returned at once, which makes it a break point.
                if (CharClass.IsZeroWidthBreak(ch)) {
                    if (result == LayoutResult.Finished) {
                        cursor.Pushback();
                        return LayoutResult.Finished;
                    }
                    TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(run.CharacterFormat, cursor.GetContext().ParagraphStyles);
                    AppendChild(new RunBorderSegment(this, style, style.BoldFont(), run, cursor.InlineIndex(), run.GetText()[cursor.InlineIndex()], System.Array.Empty<DashSegment>(), cursor.CurrentCode(), context.Measure));
                    PreviousInGroup().GetPlacement(context);
                    return result;
                }
                else if (CharClass.IsZeroWidthJoiner(ch)) {
                    TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(run.CharacterFormat, cursor.GetContext().ParagraphStyles);
                    AppendChild(new RunBorderSegment(this, style, style.BoldFont(), run, cursor.InlineIndex(), run.GetText()[cursor.InlineIndex()], System.Array.Empty<DashSegment>(), cursor.CurrentCode(), context.Measure));
                    PreviousInGroup().GetPlacement(context);
                    glued = true;
                    breakAllowed = false;
                    hasContent = true;
                }
                else if (CharClass.IsNonBreakingSpace(ch) || CharClass.IsNonBreakingHyphen(ch)) {
                    TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(run.CharacterFormat, cursor.GetContext().ParagraphStyles);
                    if (context.Options.ShowRevision)
                        ApplyRevisionStyle(style, run);
                    BorderStyle3 font = style.BoldFont();
                    // Glyph lookup with fallback: if the chosen font lacks the character,
                    // ResolveFont picks another and the lookup is retried. A glyph still missing
                    // is emitted as glyph 0, with its advance or 0.
                    int? glyph = font.GetFace().GetGlyph(ch);
                    if (!glyph.HasValue) {
                        font = style.ResolveFont(font, ch);
                        glyph = font.GetFace().GetGlyph(ch);
                    }

                    // The advance is in font units scaled by font.Scale(). For example, 500 units
                    // with a scale of 0.012 gives 6.
                    double advance = font.GetFace().GetAdvance(glyph.GetValueOrDefault(0)).GetValueOrDefault(0d) * font.Scale();
                    AppendChild(new RunBorderSegment(this, style, font, run, cursor.InlineIndex(), run.GetText()[cursor.InlineIndex()], new DashSegment[] { new DashSegment(glyph.GetValueOrDefault(0), advance, 0d, 0d) }, cursor.CurrentCode(), context.Measure));
                    if (PreviousInGroup().GetPlacement(context) == LayoutResult.Overflow)
                        return LayoutResult.Overflow;
                    glued = true;
                    breakAllowed = false;
                    hasContent = true;
                }
                else if (CharClass.IsSpace(ch)) {
                    TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(run.CharacterFormat, cursor.GetContext().ParagraphStyles);
                    if (context.Options.ShowRevision)
                        ApplyRevisionStyle(style, run);
                    // Spaces below 128 use RegularFont. Every other space uses BoldFont.
                    BorderStyle3 font = ch < 128 ? style.RegularFont() : style.BoldFont();
                    int? glyph = font.GetFace().GetGlyph(ch);
                    if (!glyph.HasValue) {
                        font = style.ResolveFont(font, ch);
                        glyph = font.GetFace().GetGlyph(ch);
                    }

                    double advance = font.GetFace().GetAdvance(glyph.GetValueOrDefault(0)).GetValueOrDefault(0d) * font.Scale();
                    AppendChild(new RunBorderSegment(this, style, font, run, cursor.InlineIndex(), run.GetText()[cursor.InlineIndex()], new DashSegment[] { new DashSegment(glyph.GetValueOrDefault(0), advance, 0d, 0d) }, cursor.CurrentCode(), context.Measure));
                    // An overflowing space does not return. result becomes Finished and scanning
                    // goes on, so any further spaces also land on this line.
                    if (PreviousInGroup().GetPlacement(context) == LayoutResult.Overflow)
                        result = LayoutResult.Finished;
                    else if (compressSpaces && hasContent && CharClass.IsCompressibleSpace(ch)) {
                        Rectangle bounds = PreviousInGroup().Bounds();
                        PreviousInGroup().Bounds(new Rectangle(bounds.Left, bounds.Top, bounds.Width * 0.75, bounds.Height));
                    }

                    breakAllowed = true;
                    // Compressible spaces alone do not count as content, so a run of leading
                    // spaces is never compressed.
                    hasContent |= !CharClass.IsCompressibleSpace(ch);
                }
                else if (CharClass.IsBreakAfter(ch) || CharClass.IsHyphen(ch)) {
                    if (breakAllowed && !glued) {
                        cursor.Pushback();
                        return result;
                    }

                    TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(run.CharacterFormat, cursor.GetContext().ParagraphStyles);
                    if (context.Options.ShowRevision)
                        ApplyRevisionStyle(style, run);
                    BorderStyle3 font = ch < 128 ? style.RegularFont() : style.BoldFont();
                    int? glyph = font.GetFace().GetGlyph(ch);
                    if (!glyph.HasValue) {
                        font = style.ResolveFont(font, ch);
                        glyph = font.GetFace().GetGlyph(ch);
                    }

                    double advance = font.GetFace().GetAdvance(glyph.GetValueOrDefault(0)).GetValueOrDefault(0d) * font.Scale();
                    AppendChild(new RunBorderSegment(this, style, font, run, cursor.InlineIndex(), run.GetText()[cursor.InlineIndex()], new DashSegment[] { new DashSegment(glyph.GetValueOrDefault(0), advance, 0d, 0d) }, cursor.CurrentCode(), context.Measure));
                    if (PreviousInGroup().GetPlacement(context) == LayoutResult.Overflow)
                        return LayoutResult.Overflow;
                    glued = false;
                    breakAllowed = hasContent = true;
                }
                else {
                    // An ordinary character after a break point starts a new segment. It is pushed
                    // back, and the current result (normally Continue) lets LayoutSegment record
                    // the last fit.
                    if (breakAllowed && !glued) {
                        cursor.Pushback();
                        return result;
                    }

                    TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(run.CharacterFormat, cursor.GetContext().ParagraphStyles);
                    if (context.Options.ShowRevision)
                        ApplyRevisionStyle(style, run);
                    // Complex scripts are shaped as clusters. The first character makes a node
                    // with no glyphs. Following characters of the same script, or Inherited, are
                    // appended while their layout style, font face and bidi level match the first
                    // node. context.Analyzer.Shape then fills in glyphs for the whole cluster.
                    HarfBuzzSharp.Script script = context.Analyzer.GetScript(ch);
                    if (ContextScope.IsComplexScript(script)) {
                        BorderStyle3 font = style.ItalicFont();
                        int? glyph = font.GetFace().GetGlyph(run.GetText()[cursor.InlineIndex()]);
                        if (!glyph.HasValue)
                            font = style.ResolveFont(font, run.GetText()[cursor.InlineIndex()]);

                        AppendChild(new RunBorderSegment(this, style, font, run, cursor.InlineIndex(), run.GetText()[cursor.InlineIndex()], System.Array.Empty<DashSegment>(), cursor.CurrentCode(), context.Measure));
                        RunBorderSegment first = (RunBorderSegment)PreviousInGroup();
                        // Floating shapes inside a cluster are added without ending it. Inline
                        // shapes, special characters and any other non-run inline end it, with a
                        // pushback.
                        while (cursor.MoveNext()) {
                            Run nextRun = cursor.CurrentElement() as Run;
                            if (nextRun != null) {
                                HarfBuzzSharp.Script nextScript = context.Analyzer.GetScript(cursor.CurrentChar());
                                if (nextScript != HarfBuzzSharp.Script.Inherited && nextScript != script) {
                                    cursor.Pushback();
                                    break;
                                }

                                style = FormatExtensions.GetCachedFormat<TextStyle>(nextRun.CharacterFormat, cursor.GetContext().ParagraphStyles);
                                font = style.ItalicFont();
                                glyph = font.GetFace().GetGlyph(nextRun.GetText()[cursor.InlineIndex()]);
                                if (!glyph.HasValue)
                                    font = style.ResolveFont(font, nextRun.GetText()[cursor.InlineIndex()]);

                                // A change of text layout, font face or bidi level ends the
                                // cluster, so one Shape call covers a single style, face and
                                // level.
                                if (!first.GetTextStyle().SameLayout(style) || !ReferenceEquals(((FootnoteMarker)first).GetStyle().GetFace(), font.GetFace()) || cursor.CurrentCode() != ((FootnoteMarker)first).BidiLevel()) {
                                    cursor.Pushback();
                                    break;
                                }

                                AppendChild(new RunBorderSegment(this, style, font, nextRun, cursor.InlineIndex(), nextRun.GetText()[cursor.InlineIndex()], null, cursor.CurrentCode(), context.Measure));
                            }
                            else {
                                ShapeBase shape = cursor.CurrentElement() as ShapeBase;
                                if (shape != null && shape.Layout is FloatingLayout)
                                    AppendChild(new FloatingShapeElement(this, FormatExtensions.GetCachedFormat<TextStyle>(shape.CharacterFormat, cursor.GetContext().ParagraphStyles), shape, cursor.CurrentCode()));
                                else {
                                    cursor.Pushback();
                                    break;
                                }
                            }
                        }

                        // After shaping, nodes are placed one by one, stepping to the next with
                        // GetPadding(). On overflow, GetDefaultPadding() is called on the last
                        // child of the failing node and Overflow is returned.
                        context.Analyzer.Shape(first, script);
                        while (first != null) {
                            if (first.GetPlacement(context) == LayoutResult.Overflow) {
                                first.EnumerateChildren(true).Last().GetDefaultPadding();
                                return LayoutResult.Overflow;
                            }

                            first = first.EnumerateDescendants(false).OfType<RunBorderSegment>().FirstOrDefault(segment => ((LayoutNode)segment).GetPadding());
                        }
                    }
                    else {
                        byte level = cursor.CurrentCode();
                        int codePoint = cursor.CurrentChar();
                        // A high surrogate is joined with a following low surrogate into one code
                        // point. When the next position is not a run or not a low surrogate, that
                        // lookahead is pushed back and the high surrogate is measured alone.
                        if (char.IsHighSurrogate(cursor.CurrentChar())) {
                            char high = cursor.CurrentChar();
                            if (cursor.MoveNext() && cursor.CurrentElement() is Run && char.IsLowSurrogate(cursor.CurrentChar()))
                                codePoint = CharClass.ToCodePoint(high, cursor.CurrentChar());
                            else
                                cursor.Pushback();
                        }

                        // Bit 0 of the bidi level marks right-to-left. For example, level 1 with
                        // Outline set turns '(' into ')'.
                        if (style.Outline.Value && (level & 1) != 0)
                            codePoint = MirrorBracket(codePoint);

                        // Font by range: below 128 RegularFont, East Asian code points
                        // BoldItalicFont, anything else BoldFont. Missing glyphs fall back through
                        // ResolveFont as above.
                        BorderStyle3 font = codePoint < 128 ? style.RegularFont() : CharClass.IsEastAsian(codePoint) ? style.BoldItalicFont() : style.BoldFont();
                        int? glyph = font.GetFace().GetGlyph(codePoint);
                        if (!glyph.HasValue) {
                            font = style.ResolveFont(font, codePoint);
                            glyph = font.GetFace().GetGlyph(codePoint);
                        }

                        double advance = font.GetFace().GetAdvance(glyph.GetValueOrDefault(0)).GetValueOrDefault(0d) * font.Scale();
                        AppendChild(new RunBorderSegment(this, style, font, run, cursor.InlineIndex(), codePoint, new DashSegment[] { new DashSegment(glyph.GetValueOrDefault(0), advance, 0d, 0d) }, level, context.Measure));
                        if (PreviousInGroup().GetPlacement(context) == LayoutResult.Overflow)
                            return LayoutResult.Overflow;
                    }

                    // After an ordinary character there is neither glue nor a break point, so the
                    // next ordinary character joins the same segment.
                    glued = breakAllowed = false;
                    hasContent = true;
                }
            }
            else {
                // Non-run positions. Floating shapes are added without touching the break state.
                // Inline shapes act as a word of their own.
                ShapeBase shape = cursor.CurrentElement() as ShapeBase;
                if (shape != null) {
                    if (shape.Layout is FloatingLayout) {
                        TextStyle floatingStyle = FormatExtensions.GetCachedFormat<TextStyle>(shape.CharacterFormat, context.ParagraphStyles);
                        AppendChild(new FloatingShapeElement(this, floatingStyle, shape, cursor.CurrentCode()));
                    }
                    else {
                        // An inline shape starts a new segment after any content, even without a
                        // space, unless glued. Characters need breakAllowed instead.
                        if (!glued && (breakAllowed || hasContent)) {
                            cursor.Pushback();
                            return result;
                        }

                        TextStyle shapeStyle = FormatExtensions.GetCachedFormat<TextStyle>(shape.CharacterFormat, context.ParagraphStyles);
                        if (context.Options.ShowRevision)
                            ApplyRevisionStyle(shapeStyle, shape);
                        AppendChild(new PositionedItem(this, shapeStyle, shape, cursor.CurrentCode(), context.Measure, context.Options.ShowRevision));
                        if (PreviousInGroup().GetPlacement(context) == LayoutResult.Overflow)
                            return LayoutResult.Overflow;
                        glued = false;
                        breakAllowed = hasContent = true;
                    }
                }
                else {
                    SpecialCharacter special = cursor.CurrentElement() as SpecialCharacter;
                    if (special != null) {
                        switch (special.CharacterType) {
                        // A page break adds its own node. When no content follows it in the
                        // paragraph, the paragraph mark is added and placed on this line as well.
                        // The exception is the last block before a next section whose start is
                        // default, EvenPage or OddPage: there the loop continues instead of
                        // returning PageBreak.
                        case SpecialCharacterType.PageBreak:
                            TextStyle pageBreakStyle = FormatExtensions.GetCachedFormat<TextStyle>(special.CharacterFormat, context.ParagraphStyles);
                            AppendChild(new SpecialCharacterElement(this, pageBreakStyle, special, 0, context.Measure));
                            if (!special.EnumerateFollowingInlines(false, false).Any(inline => inline.HasContent())) {
                                Paragraph paragraph = (Paragraph)special.Ancestors(false).First(element => element is Paragraph);
                                if (((Block)paragraph).NextBlock(true) == null) {
                                    Section nextSection = context.CurrentSection.NextSibling as Section;
                                    if (nextSection != null && (nextSection.PageSetup.SectionStart == default || nextSection.PageSetup.SectionStart == SectionStart.EvenPage || nextSection.PageSetup.SectionStart == SectionStart.OddPage))
                                        continue;
                                }

                                AppendChild(new ParagraphMarkElement(this, FormatExtensions.GetCachedFormat<TextStyle>(paragraph.CharacterFormatForParagraphMark, context.ParagraphStyles), paragraph));
                                PreviousInGroup().GetPlacement(context);
                            }

                            return LayoutResult.PageBreak;
                        // Column and line breaks add a node without placing it and end the line
                        // with their own result. A line break returns Finished, the same result as
                        // the paragraph end.
                        case SpecialCharacterType.ColumnBreak:
                            TextStyle columnBreakStyle = FormatExtensions.GetCachedFormat<TextStyle>(special.CharacterFormat, context.ParagraphStyles);
                            AppendChild(new SpecialCharacterElement(this, columnBreakStyle, special, 0, context.Measure));
                            return LayoutResult.ColumnBreak;
                        case SpecialCharacterType.LineBreak:
                            TextStyle lineBreakStyle = FormatExtensions.GetCachedFormat<TextStyle>(special.CharacterFormat, context.ParagraphStyles);
                            AppendChild(new SpecialCharacterElement(this, lineBreakStyle, special, 0, context.Measure));
                            return LayoutResult.Finished;
                        // Tabs are not added here. The cursor stays on the tab, LayoutSegment sees
                        // it as the current element and stops, and LayoutWithTabs then runs
                        // LayoutTab.
                        case SpecialCharacterType.Tab:
                        case SpecialCharacterType.AbsoluteTab:
                            return result;
                        // Note separators are placed like a word: they end a pending segment, and
                        // afterwards no break is allowed until a space or hyphen follows.
                        case SpecialCharacterType.NoteSeparator:
                        case SpecialCharacterType.NoteContinuationSeparator:
                            if (breakAllowed && !glued) {
                                cursor.Pushback();
                                return result;
                            }

                            TextStyle separatorStyle = FormatExtensions.GetCachedFormat<TextStyle>(special.CharacterFormat, context.ParagraphStyles);
                            if (context.Options.ShowRevision)
                                ApplyRevisionStyle(separatorStyle, special);
                            AppendChild(new SpecialCharacterElement(this, separatorStyle, special, cursor.CurrentCode(), context.Measure));
                            if (PreviousInGroup().GetPlacement(context) == LayoutResult.Overflow)
                                return LayoutResult.Overflow;
                            glued = breakAllowed = false;
                            hasContent = true;
                            continue;
                        // Other special character types are skipped without a node.
                        default:
                            continue;
                        }
                    }
                    else {
                        // Content controls and fields only reach this point when the cursor
                        // returned them as single positions, that is rendered control types and
                        // form fields. Each is placed as one unit, with a break allowed after it.
                        InlineContentControl contentControl = cursor.CurrentElement() as InlineContentControl;
                        if (contentControl != null) {
                            if (breakAllowed && !glued) {
                                cursor.Pushback();
                                return result;
                            }

                            TextStyle controlStyle = FormatExtensions.GetCachedFormat<TextStyle>(contentControl.Properties.CharacterFormat, context.ParagraphStyles);
                            AppendChild(new InlineContentControlLayout(this, controlStyle, contentControl, cursor.CurrentCode()));
                            if (PreviousInGroup().GetPlacement(context) == LayoutResult.Overflow)
                                return LayoutResult.Overflow;
                            glued = false;
                            breakAllowed = hasContent = true;
                        }
                        else {
                            Field field = cursor.CurrentElement() as Field;
                            if (field != null) {
                                if (breakAllowed && !glued) {
                                    cursor.Pushback();
                                    return result;
                                }

                                TextStyle fieldStyle = FormatExtensions.GetCachedFormat<TextStyle>(field.CharacterFormat, context.ParagraphStyles);
                                AppendChild(new FormFieldElement(this, fieldStyle, field.FormData, cursor.CurrentCode()));
                                if (PreviousInGroup().GetPlacement(context) == LayoutResult.Overflow)
                                    return LayoutResult.Overflow;
                                glued = false;
                                breakAllowed = hasContent = true;
                            }
                        }
                    }
                }
            }
        }

        // The cursor ran out. When it stopped on the paragraph itself, the paragraph mark is added
        // and placed. The line then reports Finished.
        Paragraph endParagraph = cursor.CurrentElement() as Paragraph;
        if (endParagraph != null) {
            AppendChild(new ParagraphMarkElement(this, FormatExtensions.GetCachedFormat<TextStyle>(endParagraph.CharacterFormatForParagraphMark, context.ParagraphStyles), endParagraph));
            PreviousInGroup().GetPlacement(context);
        }

        return LayoutResult.Finished;
    }

    /// <summary>
    /// Lays out words until a tab, a break or the end of the line. On overflow in a justified
    /// paragraph, outside list labels, it restarts this segment once with compressed spaces so more
    /// text fits. Otherwise it rolls back to lastFit, the node left after the last completed word,
    /// and reports Finished. Overflow with no completed word is passed up.
    /// </summary>
    private LayoutResult LayoutSegment(InlineCursor cursor, PaginationContext context) {
        // The last node before this segment. It is the restart point for the compressed pass.
        FootnoteMarker lastItem = (FootnoteMarker)Descendants().LastOrDefault();
        LayoutNode lastFit = null;
        bool compressSpaces = false;
        while (true) {
            LayoutResult result = LayoutRun(cursor, context, compressSpaces);
            if (result == LayoutResult.Overflow) {
                if (!compressSpaces && (context.Measure & ElementFlags2.ListLabel) != ElementFlags2.ListLabel && (GetPadding() as Paragraph).ParagraphFormat.Alignment == HorizontalAlignment.Justify) {
                    // The compressed retry is skipped when any FootnoteMarker on the line returns
                    // true from GetStyle().
                    if (!Descendants().OfType<FootnoteMarker>().Any(item => item.GetStyle())) {
                        // With an earlier node, GetDefaultPadding() is called on it. With none,
                        // LayoutFirst runs and UnlinkPrevious supplies the restart item. The
                        // cursor is then re-initialised from that item. Setting compressSpaces
                        // also prevents a second retry.
                        if (lastItem != null)
                            ((LayoutNode)lastItem).GetDefaultPadding();
                        else {
                            LayoutFirst();
                            lastItem = (FootnoteMarker)UnlinkPrevious();
                        }

                        lastFit = null;
                        compressSpaces = true;
                        cursor.Initialize(this, context, lastItem);
                        continue;
                    }
                }

                // No word completed before the overflow, so the caller gets Overflow and handles
                // the whole segment.
                if (lastFit == null)
                    return LayoutResult.Overflow;

                // GetDefaultPadding() on the last fitting node, then Finished, ends the line at
                // the last break point.
                lastFit.GetDefaultPadding();
                return LayoutResult.Finished;
            }

            if (result == LayoutResult.Finished || result == LayoutResult.ColumnBreak || result == LayoutResult.PageBreak)
                return result;

            SpecialCharacter special = cursor.CurrentElement() as SpecialCharacter;
            // The cursor stopped on a tab, so the segment ends with Continue and LayoutWithTabs
            // takes over.
            if (special != null && (special.CharacterType == SpecialCharacterType.Tab || special.CharacterType == SpecialCharacterType.AbsoluteTab))
                break;

            // context.IsFinished lets a stop point end layout between words.
            if (context.IsFinished)
                return LayoutResult.Finished;

            // The node placed by the last completed word, kept as the fallback for a later
            // overflow.
            lastFit = PreviousInGroup();
        }

        return LayoutResult.Continue;
    }

    /// <summary>
    /// Lays out the first segment and then one LayoutTab for each tab the cursor stops on. anchor
    /// holds the last node that fully fits before a tab, so an overflow inside a later tab segment
    /// can end the line there with Continue instead of Overflow.
    /// </summary>
    private LayoutResult LayoutWithTabs(InlineCursor cursor, PaginationContext context) {
        LayoutNode anchor = PreviousInGroup();
        LayoutResult result = LayoutSegment(cursor, context);
        if (result == LayoutResult.Continue) {
            if (PreviousInGroup() != null) {
                // When the segment added only floating shapes after the previous anchor, anchor is
                // cleared because there is nothing new to fall back to.
                if (PreviousInGroup().EnumerateGroupNext(true).FirstOrDefault(node => !(node is FloatingShapeElement) || node == anchor) != anchor) {
                    if (context.IsFinished)
                        return LayoutResult.Finished;
                    anchor = PreviousInGroup();
                }
                else
                    anchor = null;
            }

            // Tabs are handled while the cursor rests on a special character. Any result other
            // than Continue stops the loop.
            while (cursor.CurrentElement() is SpecialCharacter) {
                result = LayoutTab(cursor, context);
                if (result != LayoutResult.Continue)
                    break;
                anchor = PreviousInGroup();
            }

            // An overflow after at least one fitting segment calls GetDefaultPadding() on the
            // anchor and becomes Continue, so the line ends after the anchor.
            if (result == LayoutResult.Overflow && anchor != null) {
                anchor.GetDefaultPadding();
                result = LayoutResult.Continue;
            }
        }

        return result;
    }

    /// <summary>
    /// Widens the tab node up to a left-aligned stop, with the stop measured from the left of the
    /// nearest ContentNavigator. Outside measuring mode (IsDirty false), a stop at least 0.05 past
    /// the line width stretches the tab to the line end and returns Overflow. For example, stop
    /// 300, area left 72 and width 200 give position 228, which is past 200, so the tab fills to
    /// 200.
    /// </summary>
    private LayoutResult LayoutLeftTab(InlineCursor cursor, PaginationContext context, TabStop tabStop) {
        FootnoteMarker tab = (FootnoteMarker)PreviousInGroup();
        Rectangle area = GetAbsoluteBounds(group => group is ContentNavigator);
        double position = tabStop.Position - area.Left;
        if (!context.IsDirty && position - ((LayoutNode)this).Bounds().Width >= 0.05) {
            tab.Bounds(new Rectangle(((LayoutNode)tab).Bounds().Left, ((LayoutNode)tab).Bounds().Top, ((LayoutNode)this).Bounds().Width - ((LayoutNode)tab).Bounds().Left, ((LayoutNode)tab).Bounds().Height));
            return LayoutResult.Overflow;
        }

        // Tab width = position minus the tab's left. A position of 100 with the tab at 64 gives
        // 36, and the following text is then laid out as a normal segment.
        tab.Bounds(new Rectangle(((LayoutNode)tab).Bounds().Left, ((LayoutNode)tab).Bounds().Top, position - ((LayoutNode)tab).Bounds().Left, ((LayoutNode)tab).Bounds().Height));
        return LayoutSegment(cursor, context);
    }

    /// <summary>
    /// Lays out the text after the tab first, then centres it on the stop by setting the tab width
    /// to a shift and moving every following node right by it. The stop is clamped to the line
    /// width outside measuring mode. With text present the shift is at least 0. Outside measuring
    /// mode it is also capped so the last item does not pass the line's right edge.
    /// </summary>
    private LayoutResult LayoutCenterTab(InlineCursor cursor, PaginationContext context, TabStop tabStop) {
        FootnoteMarker tab = (FootnoteMarker)PreviousInGroup();
        LayoutResult result = LayoutSegment(cursor, context);
        if (result == LayoutResult.Overflow)
            return LayoutResult.Overflow;

        Rectangle area = GetAbsoluteBounds(group => group is ContentNavigator);
        double position;
        if (context.IsDirty)
            position = tabStop.Position - area.Left;
        else
            position = System.Math.Min(tabStop.Position - area.Left, ((LayoutNode)this).Bounds().Width);

        double shift;
        FootnoteMarker last = LastContentItem();
        if (last != tab) {
            // Midpoint between the first node after the tab and the right of the last content
            // item. Text from 50 to 90 has midpoint 70, so a stop at 150 gives a shift of 80.
            double center = (((LayoutNode)(tab.NextInGroup() as FootnoteMarker)).Bounds().Left + ((LayoutNode)last).Bounds().Right) / 2d;
            if (context.IsDirty)
                shift = System.Math.Max(0d, position - center);
            else
                shift = System.Math.Min(System.Math.Max(0d, position - center), ((LayoutNode)this).Bounds().Width - ((LayoutNode)last).Bounds().Right);
        }
        else
            shift = position - ((LayoutNode)tab).Bounds().Right;

        Rectangle tabBounds = ((LayoutNode)tab).Bounds();
        tab.Bounds(new Rectangle(tabBounds.Left, tabBounds.Top, shift, tabBounds.Height));
        foreach (LayoutNode node in tab.EnumerateDescendants(false)) {
            Rectangle bounds = node.Bounds();
            node.Bounds(new Rectangle(bounds.Left + shift, bounds.Top, bounds.Width, bounds.Height));
        }

        return result;
    }

    /// <summary>
    /// Lays out the text after the tab, then right-aligns it on the stop: shift = max(0, stop -
    /// right of the last content item). A stop at 300 with text ending at 240 gives 60. The tab
    /// width becomes the shift and the following nodes move by it.
    /// </summary>
    private LayoutResult LayoutRightTab(InlineCursor cursor, PaginationContext context, TabStop tabStop) {
        FootnoteMarker tab = (FootnoteMarker)PreviousInGroup();
        LayoutResult result = LayoutSegment(cursor, context);
        if (result == LayoutResult.Overflow)
            return LayoutResult.Overflow;

        Rectangle area = GetAbsoluteBounds(group => group is ContentNavigator);
        double position;
        if (context.IsDirty)
            position = tabStop.Position - area.Left;
        else
            position = System.Math.Min(tabStop.Position - area.Left, ((LayoutNode)this).Bounds().Width);

        double shift;
        FootnoteMarker last = LastContentItem();
        if (last != tab)
            shift = System.Math.Max(0d, position - ((LayoutNode)last).Bounds().Right);
        else
            shift = position - ((LayoutNode)tab).Bounds().Right;

        Rectangle tabBounds = ((LayoutNode)tab).Bounds();
        tab.Bounds(new Rectangle(tabBounds.Left, tabBounds.Top, shift, tabBounds.Height));
        foreach (LayoutNode node in tab.EnumerateDescendants(false)) {
            Rectangle bounds = node.Bounds();
            node.Bounds(new Rectangle(bounds.Left + shift, bounds.Top, bounds.Width, bounds.Height));
        }

        return result;
    }

    /// <summary>
    /// Aligns a number on the stop at its separator. The separator is the first run segment after
    /// at least one digit that is neither a digit nor IsSeparator(). Its left edge is moved onto
    /// the stop, so "12.50" with '.' at 80 and a stop at 120 shifts by 40. Without such a segment
    /// the text is right-aligned on the stop, as with a right tab.
    /// </summary>
    private LayoutResult LayoutDecimalTab(InlineCursor cursor, PaginationContext context, TabStop tabStop) {
        FootnoteMarker tab = (FootnoteMarker)PreviousInGroup();
        LayoutResult result = LayoutSegment(cursor, context);
        if (result == LayoutResult.Overflow)
            return LayoutResult.Overflow;

        Rectangle area = GetAbsoluteBounds(group => group is ContentNavigator);
        double position;
        if (context.IsDirty)
            position = tabStop.Position - area.Left;
        else
            position = System.Math.Min(tabStop.Position - area.Left, ((LayoutNode)this).Bounds().Width);

        double shift;
        bool digitFound = false;
        // digitFound is captured by the lambda, so the search depends on FirstOrDefault visiting
        // items in order. No item is returned until a digit has been seen.
        FootnoteMarker separator = tab.EnumerateDescendants(false).Cast<FootnoteMarker>().Where(item => ((LayoutNode)item).GetPadding()).FirstOrDefault(item => {
            if (digitFound) {
                RunBorderSegment segment = item as RunBorderSegment;
                return segment != null && !segment.IsDigit() && !segment.IsSeparator();
            }

            RunBorderSegment candidate = item as RunBorderSegment;
            if (candidate != null && candidate.IsDigit())
                digitFound = true;
            return false;
        });
        if (separator != null) {
            if (context.IsDirty)
                shift = System.Math.Max(0d, position - ((LayoutNode)separator).Bounds().Left);
            else {
                FootnoteMarker last = LastContentItem();
                double lastRight = last == null ? 0d : ((LayoutNode)last).Bounds().Right;
                // Outside measuring mode the shift is capped by the room left after the last
                // content item, so the text stays inside the line.
                shift = System.Math.Min(System.Math.Max(0d, position - ((LayoutNode)separator).Bounds().Left), ((LayoutNode)this).Bounds().Width - lastRight);
            }
        }
        else if (tab != PreviousInGroup())
            shift = System.Math.Max(0d, position - ((LayoutNode)(PreviousInGroup() as FootnoteMarker)).Bounds().Right);
        else
            shift = position - ((LayoutNode)tab).Bounds().Right;

        Rectangle tabBounds = ((LayoutNode)tab).Bounds();
        tab.Bounds(new Rectangle(tabBounds.Left, tabBounds.Top, shift, tabBounds.Height));
        foreach (LayoutNode node in tab.EnumerateDescendants(false)) {
            Rectangle bounds = node.Bounds();
            node.Bounds(new Rectangle(bounds.Left + shift, bounds.Top, bounds.Width, bounds.Height));
        }

        return result;
    }

    /// <summary>
    /// Adds the tab node and picks its stop from three candidates: a hanging-indent stop, the first
    /// fitting paragraph stop, or, for an absolute-position tab, a stop computed from a reference
    /// area. With none, the next default stop is used. The choice is stored on the node, and the
    /// matching alignment routine lays out the following segment.
    /// </summary>
    private LayoutResult LayoutTab(InlineCursor cursor, PaginationContext context) {
        SpecialCharacter character = (SpecialCharacter)cursor.CurrentElement();
        TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(character.CharacterFormat, context.ParagraphStyles);
        if (context.Options.ShowRevision)
            ApplyRevisionStyle(style, character);
        AppendChild(new SpecialCharacterElement(this, style, character, cursor.CurrentCode(), context.Measure));
        LayoutResult result = PreviousInGroup().GetPlacement(context);
        if (result == LayoutResult.Overflow)
            return result;

        SpecialCharacterElement tab = (SpecialCharacterElement)PreviousInGroup();
        ParagraphLayout paragraphLayout = (ParagraphLayout)Group().Group();
        Paragraph paragraph = (Paragraph)GetPadding();
        Rectangle area = GetAbsoluteBounds(group => group is ContentNavigator);
        TabStop? indentStop = null;
        // A negative first-line indent makes a hanging-indent stop at -indent minus the line's
        // left, on the paragraph's first line only. For list labels it applies only when the
        // document setting, compatibility mode 15 or above allows it. Indent -18 with line left 0
        // gives 18, which is used when the tab starts before 18.
        if (paragraphLayout.Bounds().FirstLineIndent.Value < 0d) {
            if (((LayoutNode)Group()).GetPadding() || !Group().EnumerateGroupPrevious(false).Any(node => (node as BlockContainer).Bounds())) {
                if (context.Document.Settings.UseIndentAsNumberingTabStop || context.Document.Settings.CompatibilityMode >= 15 || (context.Measure & ElementFlags2.ListLabel) != ElementFlags2.ListLabel) {
                    double offset = -paragraphLayout.Bounds().FirstLineIndent.Value - ((LayoutNode)this).Bounds().Left;
                    if (offset > ((LayoutNode)tab).Bounds().Left)
                        indentStop = new TabStop(area.Left + offset, TabStopAlignment.Left);
                }
            }
        }

        TabStop? foundStop;
        AbsolutePositionTabCharacter absoluteTab = ((LayoutNode)tab).GetPadding() as AbsolutePositionTabCharacter;
        if (absoluteTab != null) {
            Rectangle reference;
            // Relative to the default value, the reference is the absolute bounds of the nearest
            // following BlockContainer. Otherwise it is a rectangle starting at 0 as wide as the
            // ContentNavigator.
            if (absoluteTab.RelativeTo == default)
                reference = ((BlockContainer)((LayoutNode)this).EnumerateNext(false).First(node => node is BlockContainer)).GetAbsoluteBounds(group => group is ContentNavigator);
            else {
                ContentNavigator navigator = (ContentNavigator)((LayoutNode)this).EnumerateNext(false).First(node => node is ContentNavigator);
                reference = new Rectangle(0d, 0d, ((LayoutNode)navigator).Bounds().Width, 0d);
            }

            switch (absoluteTab.Alignment) {
            case AbsolutePositionTabAlignment.Center:
                foundStop = new TabStop(reference.Left + reference.Width / 2d, TabStopAlignment.Center, absoluteTab.Leader);
                break;
            case AbsolutePositionTabAlignment.Right:
                foundStop = new TabStop(reference.Right, TabStopAlignment.Right, absoluteTab.Leader);
                break;
            default:
                foundStop = new TabStop(reference.Left, TabStopAlignment.Left, absoluteTab.Leader);
                break;
            }
        }
        else {
            double minPosition = area.Left + ((LayoutNode)tab).Bounds().Left;
            // Bar stops and the default alignment are skipped. A stop must lie strictly past the
            // tab's absolute position, and a stop already used by another tab on this line is not
            // taken again.
            foundStop = FormatExtensions.GetCachedTabStops(paragraph.ParagraphFormat.Tabs, context.TabStopMap).Cast<TabStop?>().FirstOrDefault(stop =>
                stop.Value.Alignment != TabStopAlignment.Bar
                && stop.Value.Alignment != default
                && stop.Value.Position > minPosition
                && !Descendants().OfType<SpecialCharacterElement>().Any(element => element.CurrentTabStop() == stop.Value));
        }

        TabStop chosen;
        if (!indentStop.HasValue && !foundStop.HasValue) {
            double interval = context.Document.Settings.DefaultTabStop;
            double start = area.Left + ((LayoutNode)tab).Bounds().Left;
            // Next multiple of the interval past start. Interval 36 with start 50 gives 72, and
            // start 72 gives 108. A result within 0.05 of start moves one more interval, so 71.98
            // gives 108. For negative starts truncation already rounds up: -10 gives 0.
            double next = start >= 0d ? (int)(start / interval) * interval + interval : (int)(start / interval) * interval;
            chosen = new TabStop(System.Math.Abs(next - start) >= 0.05 ? next : next + interval, TabStopAlignment.Left);
        }
        else if (indentStop.HasValue && foundStop.HasValue)
            chosen = indentStop.Value.Position < foundStop.Value.Position ? indentStop.Value : foundStop.Value;
        else if (indentStop.HasValue)
            chosen = indentStop.Value;
        else
            chosen = foundStop.Value;

        tab.CurrentTabStop(chosen);
        switch (chosen.Alignment) {
        case TabStopAlignment.Center:
            result = LayoutCenterTab(cursor, context, chosen);
            break;
        case TabStopAlignment.Right:
            result = LayoutRightTab(cursor, context, chosen);
            break;
        case TabStopAlignment.Decimal:
            result = LayoutDecimalTab(cursor, context, chosen);
            break;
        default:
            result = LayoutLeftTab(cursor, context, chosen);
            break;
        }

        // In measuring mode, a stop point reached during the tab segment ends the line.
        if (context.IsDirty && context.IsFinished)
            return LayoutResult.Finished;

        return result;
    }

    /// <summary>
    /// Re-lays out the line from a point where existing items still fit. Starting from
    /// PreviousInGroup(), it steps through non-floating items until a list label or an item whose
    /// extent ends within the line width. It reruns LayoutRun from there, repeating while the break
    /// lands on a hidden item, and then aligns and reorders bidi runs as GetPlacement does.
    /// </summary>
    public LayoutResult LayoutParagraph(PaginationContext context) {
        FootnoteMarker start = null;
        foreach (FootnoteMarker item in PreviousInGroup().EnumerateGroupNext(true).Where(node => !(node is FloatingShapeElement))) {
            if (item.IsListLabel())
                break;

            start = item;
            if (item.GetExtent().Right <= ((LayoutNode)this).Bounds().Width)
                break;
        }

        ((LayoutNode)start).GetDefaultPadding();
        LayoutResult result;
        while (true) {
            InlineCursor cursor = new InlineCursor(this, context, start);
            result = LayoutRun(cursor, context, false);
            // start becomes the first item from PreviousInGroup() whose GetPadding() holds, which
            // is where the next pass, or the check below, begins.
            start = (FootnoteMarker)PreviousInGroup().EnumerateGroupNext(true).First(node => node.GetPadding());
            if (result == LayoutResult.Finished) {
                // Finished stands only when the line ends at the paragraph mark. Otherwise more
                // lines follow, so Continue is reported.
                if (!(start is ParagraphMarkElement))
                    result = LayoutResult.Continue;
                break;
            }

            // A visible item ends the loop. After an Overflow, GetPadding() is called on it and
            // Continue is returned.
            if (!start.IsHidden()) {
                if (result == LayoutResult.Overflow) {
                    ((LayoutNode)start).GetPadding();
                    result = LayoutResult.Continue;
                }
                break;
            }

            // Hidden item: when a later item is punctuation with GetPadding() true and not a list
            // label, the line ends here with Continue instead of another pass.
            if (start.EnumerateGroupNext(false).Cast<FootnoteMarker>().Any(item => item.IsPunctuation() && ((LayoutNode)item).GetPadding() && !item.IsListLabel())) {
                ((LayoutNode)start).GetPadding();
                result = LayoutResult.Continue;
                break;
            }
        }

        // When the last node is a floating shape, GetPadding() is called on the last of the
        // floating shapes reached from it before alignment.
        if (PreviousInGroup() is FloatingShapeElement)
            PreviousInGroup().EnumerateGroupNext(true).TakeWhile(node => node is FloatingShapeElement).Last().GetPadding();
        switch (((ParagraphLayout)Group().Group()).Bounds().Alignment.Value) {
        case HorizontalAlignment.Left:
            AlignLeft();
            break;
        case HorizontalAlignment.Center:
            AlignCenter();
            break;
        case HorizontalAlignment.Right:
            AlignRight();
            break;
        case HorizontalAlignment.Justify:
            Justify();
            break;
        }

        ReorderBidiRuns();
        return result;
    }

    /// <summary>
    /// Lays out the list label before the paragraph text, in measuring mode and without wrapping,
    /// on a context that GetPlacement clones. Default-aligned labels are laid out as they are.
    /// Centre and right labels are laid out without their last inline, shifted left by half or all
    /// of their width, and then the removed inline is laid out after them.
    /// </summary>
    private void LayoutListLabel(PaginationContext context) {
        Paragraph paragraph = (Paragraph)GetPadding();
        if (paragraph.ListItem == null || paragraph.ListItem.Inlines.Count == 0)
            return;

        context.IsDirty = true;
        context.AllowWrap = false;
        context.IsFinished = false;
        context.Inlines = paragraph.ListItem.Inlines;
        context.Measure |= ElementFlags2.ListLabel;
        ListLevelProperties level = FormatExtensions.GetCachedFormat<ListLevelProperties>(paragraph.ListFormat.ListLevelFormat, context.ListStyles);
        HorizontalAlignment alignment = level.Alignment.Value;
        // The default alignment value lays the label out as-is with tabs.
        if (alignment == default)
            LayoutWithTabs(new InlineCursor(this, context, null), context);
        else {
            ListItem listItem = paragraph.ListItem;
            Inline trailing = null;
            // When a trailing character is configured, the last inline of the label is taken off,
            // so its width is left out of the centring or right-alignment shift.
            if (level.TrailingCharacter.Value != ListTrailingCharacter.Nothing) {
                trailing = listItem.Inlines.LastOrDefault();
                if (trailing != null)
                    listItem.Inlines.Remove(trailing);
            }

            LayoutWithTabs(new InlineCursor(this, context, null), context);
            if (PreviousInGroup() != null) {
                double shift = 0d;
                switch (alignment) {
                case HorizontalAlignment.Center:
                    // For a label 20 wide, centre shifts every node by -10 and right by -20.
                    shift = -PreviousInGroup().Bounds().Right / 2d;
                    break;
                case HorizontalAlignment.Right:
                    shift = -PreviousInGroup().Bounds().Right;
                    break;
                }

                foreach (LayoutNode node in Descendants()) {
                    Rectangle bounds = node.Bounds();
                    node.Bounds(new Rectangle(bounds.Left + shift, bounds.Top, bounds.Width, bounds.Height));
                }
            }

            if (trailing != null) {
                // The removed inline is put back into the list item before it is laid out, so the
                // collection ends as it began.
                listItem.Inlines.Add(trailing);
                LayoutWithTabs(new InlineCursor(this, context, (FootnoteMarker)PreviousInGroup()), context);
            }
        }

        // Clears the ListLabel flag on this context once the label is done.
        context.Measure &= ~ElementFlags2.ListLabel;
    }

    /// <summary>
    /// Finds the item that marks the end of the text: the first item from PreviousInGroup() that is
    /// not a break, punctuation or a floating shape, or is any list label, and whose GetPadding()
    /// holds. It returns null for a line with no children. The alignment and tab routines use its
    /// right extent as the text end.
    /// </summary>
    private FootnoteMarker LastContentItem() {
        if (HasChildren())
            return PreviousInGroup().EnumerateGroupNext(true).Cast<FootnoteMarker>().FirstOrDefault(item => (!item.IsBreak() && !item.IsPunctuation() && !(item is FloatingShapeElement) || item.IsListLabel()) && ((LayoutNode)item).GetPadding());

        return null;
    }

    /// <summary>
    /// Places a bidi line's groups from right to left. Each group is either a right-to-left item
    /// plus following items at the same or higher level, or a left-to-right item plus following
    /// left-to-right items. Each group is moved so its right edge lands at the current position,
    /// and the position then drops by the group's width. Starting at the line width puts the first
    /// logical group at the right edge.
    /// </summary>
    private static void ArrangeBidi(FootnoteMarker item, double position) {
        while (item != null) {
            FootnoteMarker end = item;
            if (item.IsRightToLeft()) {
                while (true) {
                    FootnoteMarker next = end.EnumerateDescendants(false).Cast<FootnoteMarker>().FirstOrDefault(candidate => ((LayoutNode)candidate).GetPadding() && !(candidate is FloatingShapeElement));
                    if (next == null || next.BidiLevel() < item.BidiLevel())
                        break;

                    end = next;
                }
            }
            else {
                while (true) {
                    FootnoteMarker next = end.EnumerateDescendants(false).Cast<FootnoteMarker>().FirstOrDefault(candidate => ((LayoutNode)candidate).GetPadding() && !(candidate is FloatingShapeElement));
                    if (next == null || next.IsRightToLeft())
                        break;

                    end = next;
                }
            }

            // Position 300 with a group extent of 20 to 80 gives position 240, and the group moves
            // so its left sits at 240 plus the first item's border width.
            position -= end.GetExtent().Right - item.GetExtent().Left;
            double shift = position + item.GetTextStyle().BorderStyle.Value.GetLineWidth() - ((LayoutNode)item).Bounds().Left;
            end = (FootnoteMarker)end.EnumerateChildren(true).Last();
            // Nodes are moved only up to the group's last child. Floating shapes are not moved.
            foreach (LayoutNode node in item.EnumerateDescendants(true).Where(candidate => !(candidate is FloatingShapeElement))) {
                Rectangle bounds = node.Bounds();
                node.Bounds(new Rectangle(bounds.Left + shift, bounds.Top, bounds.Width, bounds.Height));
                if (node == end)
                    break;
            }

            item = (FootnoteMarker)end.EnumerateDescendants(false).FirstOrDefault(candidate => !(candidate is FloatingShapeElement));
        }
    }

    /// <summary>
    /// Right-aligns by moving every node by the free width, so width 400 with text from 0 to 250
    /// shifts by 150. An empty line shifts by the full width. In bidi paragraphs ArrangeBidi starts
    /// at the text width instead, so the groups fill the span from 0 to that width.
    /// </summary>
    private void AlignRight() {
        FootnoteMarker first = Descendants().Cast<FootnoteMarker>().FirstOrDefault(item => ((LayoutNode)item).GetPadding() && !(item is FloatingShapeElement));
        FootnoteMarker last = LastContentItem();
        if (((ParagraphLayout)Group().Group()).Bounds().IsBidi.Value) {
            double position;
            if (last == null)
                position = ((LayoutNode)this).Bounds().Width;
            else
                position = last.GetExtent().Right - first.GetExtent().Left;

            ArrangeBidi(first, position);
            return;
        }

        double shift;
        if (last == null)
            shift = ((LayoutNode)this).Bounds().Width;
        else
            shift = ((LayoutNode)this).Bounds().Width - (last.GetExtent().Right - first.GetExtent().Left);

        foreach (LayoutNode node in Descendants()) {
            Rectangle bounds = node.Bounds();
            node.Bounds(new Rectangle(bounds.Left + shift, bounds.Top, bounds.Width, bounds.Height));
        }
    }

    /// <summary>
    /// Centres by shifting every node by half the free width: width 400 with text 250 wide gives
    /// 75. In bidi paragraphs ArrangeBidi starts at width minus half the free width, 325 here, so
    /// the text spans 75 to 325.
    /// </summary>
    private void AlignCenter() {
        FootnoteMarker first = Descendants().Cast<FootnoteMarker>().FirstOrDefault(item => ((LayoutNode)item).GetPadding() && !(item is FloatingShapeElement));
        FootnoteMarker last = LastContentItem();
        if (((ParagraphLayout)Group().Group()).Bounds().IsBidi.Value) {
            double position;
            if (last == null)
                position = ((LayoutNode)this).Bounds().Width / 2d;
            else {
                double width = ((LayoutNode)this).Bounds().Width;
                position = width - (width - (last.GetExtent().Right - first.GetExtent().Left)) / 2d;
            }

            ArrangeBidi(first, position);
            return;
        }

        double shift;
        if (last == null)
            shift = ((LayoutNode)this).Bounds().Width / 2d;
        else
            shift = (((LayoutNode)this).Bounds().Width - (last.GetExtent().Right - first.GetExtent().Left)) / 2d;

        foreach (LayoutNode node in Descendants()) {
            Rectangle bounds = node.Bounds();
            node.Bounds(new Rectangle(bounds.Left + shift, bounds.Top, bounds.Width, bounds.Height));
        }
    }

    /// <summary>
    /// Spreads free width over the spaces between the last item with GetStyle() true (or the line
    /// start) and the last content item. When GetDefaultPadding() is false, only the width removed
    /// by compressed spaces is given back, capped by the free width. Otherwise all free width is
    /// shared. Each space grows by extra and later nodes move by the running offset.
    /// List-label-only lines are skipped, and bidi lines are then placed by ArrangeBidi from the
    /// full width.
    /// </summary>
    private void Justify() {
        FootnoteMarker last = LastContentItem();
        if (last != null && !last.IsListLabel()) {
            LayoutNode anchor = Descendants().Cast<FootnoteMarker>().LastOrDefault(item => item.GetStyle() && ((LayoutNode)item).GetPadding());
            anchor = anchor == null ? base.Bounds() : anchor.NextInGroup();
            FootnoteMarker start = anchor != null ? anchor.EnumerateDescendants(true).Cast<FootnoteMarker>().FirstOrDefault(item => !(item is FloatingShapeElement) && !item.IsSeparator() && !item.IsListLabel() && ((LayoutNode)item).GetPadding()) : null;
            if (start != null) {
                FootnoteMarker lastSpace = null;
                int spaceCount = 0;
                // Walks from the last content item through EnumerateGroupNext up to start or an
                // item with both GetStyle() and GetPadding(), counting spaces that pass
                // GetPadding(). lastSpace ends as the final space visited.
                foreach (FootnoteMarker item in last.EnumerateGroupNext(true).Cast<FootnoteMarker>().TakeWhile(candidate => (!candidate.GetStyle() || !((LayoutNode)candidate).GetPadding()) && candidate != start).Where(candidate => candidate.IsSeparator() && ((LayoutNode)candidate).GetPadding())) {
                    lastSpace = item;
                    spaceCount++;
                }

                if (lastSpace != null) {
                    double extra = 0d;
                    if (!GetDefaultPadding()) {
                        foreach (RunBorderSegment segment in lastSpace.EnumerateDescendants(true).Cast<FootnoteMarker>().TakeWhile(candidate => candidate != last).Where(candidate => candidate.IsSeparator() && ((LayoutNode)candidate).GetPadding())) {
                            // Per space, GetTotalWidth plus the style Offset minus the current
                            // width is what compression took away. A 4.0 space shrunk to 3.0 adds
                            // 1.0.
                            extra += segment.GetTotalWidth() + segment.GetTextStyle().Offset.Value - ((LayoutNode)segment).Bounds().Width;
                        }

                        // Three spaces each missing 1.0 with 2.4 of free width give min(3.0, 2.4)
                        // / 3 = 0.8 per space.
                        extra = System.Math.Min(extra, System.Math.Max(0d, ((LayoutNode)this).Bounds().Width - last.GetExtent().Right)) / spaceCount;
                    }
                    else
                        extra = System.Math.Max(0d, (((LayoutNode)this).Bounds().Width - last.GetExtent().Right) / spaceCount);

                    if (extra != 0d) {
                        double offset = 0d;
                        bool stretching = true;
                        foreach (FootnoteMarker item in lastSpace.EnumerateDescendants(true)) {
                            Rectangle bounds = ((LayoutNode)item).Bounds();
                            if (item.IsSeparator() && ((LayoutNode)item).GetPadding() && stretching) {
                                item.Bounds(new Rectangle(bounds.Left + offset, bounds.Top, bounds.Width + extra, bounds.Height));
                                offset += extra;
                            }
                            else
                                item.Bounds(new Rectangle(bounds.Left + offset, bounds.Top, bounds.Width, bounds.Height));

                            // Spaces after the last content item are still moved but no longer
                            // widened.
                            if (item == last)
                                stretching = false;
                        }
                    }
                }
            }
        }

        if (((ParagraphLayout)Group().Group()).Bounds().IsBidi.Value) {
            FootnoteMarker first = Descendants().Cast<FootnoteMarker>().FirstOrDefault(item => ((LayoutNode)item).GetPadding() && !(item is FloatingShapeElement));
            ArrangeBidi(first, ((LayoutNode)this).Bounds().Width);
        }
    }

    /// <summary>
    /// Left alignment moves nothing. Only bidi paragraphs are placed, by ArrangeBidi from the full
    /// line width.
    /// </summary>
    private void AlignLeft() {
        if (!((ParagraphLayout)Group().Group()).Bounds().IsBidi.Value)
            return;

        ArrangeBidi(Descendants().Cast<FootnoteMarker>().FirstOrDefault(item => ((LayoutNode)item).GetPadding() && !(item is FloatingShapeElement)), ((LayoutNode)this).Bounds().Width);
    }

    /// <summary>
    /// Walks the items in order. Each right-to-left item goes to ReorderRun, which reorders the run
    /// it starts and leaves item after that run. Left-to-right items are stepped over.
    /// </summary>
    private void ReorderBidiRuns() {
        FootnoteMarker item = Descendants().Cast<FootnoteMarker>().FirstOrDefault(candidate => ((LayoutNode)candidate).GetPadding() && !(candidate is FloatingShapeElement));
        while (item != null) {
            if (item.IsRightToLeft())
                ReorderRun(ref item, item.GetExtent().Left);
            else
                item = item.EnumerateDescendants(false).Cast<FootnoteMarker>().FirstOrDefault(candidate => ((LayoutNode)candidate).GetPadding() && !(candidate is FloatingShapeElement));
        }
    }

    /// <summary>
    /// Reverses one level run in place. The run reaches from item to the last following item whose
    /// level is not lower. A right-to-left run is placed leftwards from position + width; a
    /// left-to-right run rightwards from position - width. Nested runs of the other parity recurse
    /// and keep their own order. Gaps between neighbours are kept, and an item that starts a
    /// stretch gets its border width as the gap. It returns the run width and leaves item after the
    /// run.
    /// </summary>
    private static double ReorderRun(ref FootnoteMarker item, double position) {
        FootnoteMarker end = item;
        while (true) {
            FootnoteMarker next = end.EnumerateDescendants(false).Cast<FootnoteMarker>().FirstOrDefault(candidate => ((LayoutNode)candidate).GetPadding() && !(candidate is FloatingShapeElement));
            if (next == null || next.BidiLevel() < item.BidiLevel())
                break;

            end = next;
        }

        // For an RTL run from 100 to 160 with position 100, x starts at 160, and a first item from
        // 100 to 120 with no border moves to 140..160.
        double width = end.GetExtent().Right - item.GetExtent().Left;
        byte level = item.BidiLevel();
        if (item.IsRightToLeft()) {
            double x = position + width;
            FootnoteMarker previous = null;
            double previousRight = 0d;
            while (true) {
                if ((item.BidiLevel() & 1) == 0) {
                    if (previous != null)
                        x -= previous.GetTextStyle().BorderStyle.Value.GetLineWidth();

                    // An even level inside an RTL run starts a nested run placed to end at x. x
                    // then moves left past its width. A border width is first subtracted when an
                    // item was placed just before.
                    double nestedWidth = ReorderRun(ref item, x);
                    // The recursion moved item past the nested run. A missing item or a lower
                    // level means this run also ends here.
                    if (item == null || item.BidiLevel() < level)
                        break;

                    x -= nestedWidth;
                    previous = null;
                }
                else {
                    Rectangle bounds = ((LayoutNode)item).Bounds();
                    double gap;
                    if (previous == null)
                        gap = item.GetTextStyle().BorderStyle.Value.GetLineWidth();
                    else
                        gap = bounds.Left - previousRight;

                    x -= bounds.Width + gap;
                    item.Bounds(new Rectangle(x, bounds.Top, bounds.Width, bounds.Height));
                    foreach (LayoutNode child in item.EnumerateChildren(false)) {
                        Rectangle childBounds = child.Bounds();
                        // Child nodes collapse to zero width at the item's new left edge.
                        child.Bounds(new Rectangle(((LayoutNode)item).Bounds().Left, childBounds.Top, 0d, childBounds.Height));
                    }

                    previousRight = bounds.Right;
                    previous = item;
                    item = item.EnumerateDescendants(false).Cast<FootnoteMarker>().FirstOrDefault(candidate => ((LayoutNode)candidate).GetPadding() && !(candidate is FloatingShapeElement));
                    if (previous == end)
                        break;
                }
            }
        }
        else {
            double x = position - width;
            FootnoteMarker previous = null;
            double previousRight = 0d;
            while (true) {
                if ((item.BidiLevel() & 1) != 0) {
                    if (previous != null)
                        x += previous.GetTextStyle().BorderStyle.Value.GetLineWidth();

                    // An odd level inside an LTR run starts a nested RTL run that occupies x to x
                    // + width. x then moves right past it.
                    double nestedWidth = ReorderRun(ref item, x);
                    if (item == null || item.BidiLevel() < level)
                        break;

                    x += nestedWidth;
                    previous = null;
                }
                else {
                    Rectangle bounds = ((LayoutNode)item).Bounds();
                    double gap;
                    if (previous == null)
                        gap = item.GetTextStyle().BorderStyle.Value.GetLineWidth();
                    else
                        gap = bounds.Left - previousRight;

                    x += gap;
                    item.Bounds(new Rectangle(x, bounds.Top, bounds.Width, bounds.Height));
                    foreach (LayoutNode child in item.EnumerateChildren(false)) {
                        Rectangle childBounds = child.Bounds();
                        child.Bounds(new Rectangle(((LayoutNode)item).Bounds().Left, childBounds.Top, 0d, childBounds.Height));
                    }

                    x += bounds.Width;
                    previousRight = bounds.Right;
                    previous = item;
                    item = item.EnumerateDescendants(false).Cast<FootnoteMarker>().FirstOrDefault(candidate => ((LayoutNode)candidate).GetPadding() && !(candidate is FloatingShapeElement));
                    if (previous == end)
                        break;
                }
            }
        }

        return width;
    }

    /// <summary>
    /// Lays out one line. It builds a cursor from the first item and, on the paragraph's first line
    /// of a list, lays out the label first unless the text begins with a page or column break. The
    /// text then goes through LayoutWithTabs. A measuring pass widens the line to its content.
    /// Overflow returns before alignment. Otherwise trailing floating shapes get GetPadding(), the
    /// paragraph alignment is applied and bidi runs are reordered.
    /// </summary>
    public override LayoutResult GetPlacement(PaginationContext context) {
        FootnoteMarker first = (FootnoteMarker)UnlinkPrevious();
        InlineCursor cursor = new InlineCursor(this, context, first);
        // First-line test, as in LayoutTab: either GetPadding() on this line holds, or no earlier
        // group item is a BlockContainer whose Bounds() holds.
        if (((LayoutNode)this).GetPadding() || !Group().EnumerateGroupPrevious(true).Any(node => (node as BlockContainer).Bounds())) {
            if ((GetPadding() as Paragraph).ListFormat.IsList) {
                bool startsWithBreak = false;
                if (cursor.MoveNext()) {
                    SpecialCharacter special = cursor.CurrentElement() as SpecialCharacter;
                    startsWithBreak = special != null && (special.CharacterType == SpecialCharacterType.ColumnBreak || special.CharacterType == SpecialCharacterType.PageBreak);
                }

                // The label uses a cloned context. cursor.Reset() then rewinds the one-step
                // lookahead made by MoveNext above.
                if (!startsWithBreak)
                    LayoutListLabel(context.Clone());

                cursor.Reset();
            }
        }

        LayoutResult result = LayoutWithTabs(cursor, context);
        // Finished becomes Continue when GetDefaultPadding() holds, that is when the previous
        // group item is not a paragraph mark.
        if (result == LayoutResult.Finished && GetDefaultPadding())
            result = LayoutResult.Continue;

        // In measuring mode the line grows to the right edge of its last content item and never
        // shrinks: width 100 with content ending at 130 gives 130.
        if (context.IsDirty) {
            FootnoteMarker last = LastContentItem();
            if (last != null) {
                Rectangle bounds = ((LayoutNode)this).Bounds();
                double width = System.Math.Max(bounds.Width, last.GetExtent().Right);
                ((LayoutNode)this).Bounds(new Rectangle(bounds.Left, bounds.Top, width, bounds.Height));
            }
        }

        if (result == LayoutResult.Overflow)
            return LayoutResult.Overflow;

        if (PreviousInGroup() is FloatingShapeElement)
            PreviousInGroup().EnumerateGroupNext(true).Last(node => node is FloatingShapeElement).GetPadding();
        switch (((ParagraphLayout)Group().Group()).Bounds().Alignment.Value) {
        case HorizontalAlignment.Left:
            AlignLeft();
            break;
        case HorizontalAlignment.Center:
            AlignCenter();
            break;
        case HorizontalAlignment.Right:
            AlignRight();
            break;
        case HorizontalAlignment.Justify:
            Justify();
            break;
        }

        ReorderBidiRuns();
        return result;
    }

    /// <summary>
    /// Sets the line's baseline and height from its items and returns the extra line gap. Items
    /// that are breaks, punctuation, hidden or have GetStyle() true count only when nothing else is
    /// on the line. Exactly spacing ignores the metrics and uses LineSpacing directly.
    /// </summary>
    public double ComputeLineSpacing() {
        ParagraphStyle2 style = (Group().Group() as ParagraphLayout).Bounds();
        // Multiple spacing of 1.5 gives factor 1 and extra 0.5, so a font with a line gap of 4
        // adds 2. Multiple 0.8 scales ascent and descent to 80% with no extra. Other rules use
        // factor 1, and factors are clamped to at least 0.06.
        double factor = style.LineSpacingRule.GetValueOrDefault() != LineSpacingRule.Multiple ? 1d : System.Math.Max(0.06, style.LineSpacing.Value);
        double extra = 0d;
        if (factor > 1d) {
            extra = factor - 1d;
            factor = 1d;
        }

        double ascent = 0d;
        double descent = 0d;
        double gap = 0d;
        double markAscent = 0d;
        double markDescent = 0d;
        double markGap = 0d;
        bool hasContent = false;
        foreach (FootnoteMarker item in Descendants().Cast<FootnoteMarker>().Where(candidate => ((LayoutNode)candidate).GetPadding() && !(candidate is FloatingShapeElement))) {
            TextStyle textStyle = item.GetTextStyle();
            BorderStyle3 font = item.GetStyle();
            double itemGap = extra * font.LineGap();
            double itemAscent = factor * font.Ascent();
            double itemDescent = factor * font.Descent();
            if (item.IsBreak() || item.GetStyle() || item.IsPunctuation() || item.IsHidden()) {
                markGap = System.Math.Max(markGap, itemGap);
                markAscent = System.Math.Max(markAscent, itemAscent);
                // Descents are kept as values at or below 0 through Min, so height = ascent -
                // descent adds their size.
                markDescent = System.Math.Min(markDescent, itemDescent);
            }
            else {
                hasContent = true;
                double border = factor * textStyle.BorderStyle.Value.GetLineWidth();
                // A text border adds its width to ascent and descent, and twice its width, scaled
                // by the extra, to the gap.
                itemGap += extra * textStyle.BorderStyle.Value.GetLineWidth() * 2d;
                if (item is InlineContentControlLayout || item is FormFieldElement) {
                    // Content controls and form fields are sized from their bounds. Ascent is at
                    // least their top plus the border, and descent reaches ascent minus height
                    // minus the border.
                    double top = ((LayoutNode)item).Bounds().Top + border;
                    if (top > itemAscent)
                        itemAscent = top;
                    itemDescent = System.Math.Min(itemDescent, itemAscent - ((LayoutNode)item).Bounds().Height - border);
                }
                else {
                    itemAscent += border;
                    itemDescent -= border;
                    // Inline positioned items need an ascent of at least their height plus the
                    // border, so a 40-high picture gives an ascent of at least 40.
                    if (item is PositionedItem) {
                        double height = ((LayoutNode)item).Bounds().Height + border;
                        if (height > itemAscent)
                            itemAscent = height;
                    }
                }

                gap = System.Math.Max(gap, itemGap);
                // Scaling is added to both ascent and descent, matching Render, which subtracts it
                // from the baseline.
                ascent = System.Math.Max(ascent, itemAscent + textStyle.Scaling.Value);
                descent = System.Math.Min(descent, itemDescent + textStyle.Scaling.Value);
            }
        }

        if (!hasContent) {
            ascent = markAscent;
            descent = markDescent;
            gap = markGap;
        }

        Rectangle bounds = ((LayoutNode)this).Bounds();
        if (style.LineSpacingRule.Value == LineSpacingRule.Exactly) {
            // Exactly 20 gives baseline 16, height 20 and top 0.
            SetBaseline(style.LineSpacing.Value * 0.8);
            ((LayoutNode)this).Bounds(new Rectangle(bounds.Left, 0d, bounds.Width, style.LineSpacing.Value));
        }
        else {
            // The top is -ascent, so the rectangle spans -ascent to -descent. Ascent 10 with
            // descent -3 gives height 13.
            SetBaseline(ascent);
            ((LayoutNode)this).Bounds(new Rectangle(bounds.Left, -ascent, bounds.Width, ascent - descent));
        }

        return gap;
    }

    /// <summary>
    /// Draws a closed five-point polyline around the area. Points sit half a border width outside
    /// the area horizontally and half inside vertically. An auto or empty border colour draws black
    /// with a solid pen.
    /// </summary>
    private void DrawTextBorder(Canvas canvas, RenderOptions options, Rectangle area, TextStyle style, Matrix transform) {
        SingleBorder border = style.BorderStyle.Value;
        double half = border.GetLineWidth() / 2d;
        Point[] points = {
            new Point(area.Left - half, area.Top + half),
            new Point(area.Right + half, area.Top + half),
            new Point(area.Right + half, area.Bottom - half),
            new Point(area.Left - half, area.Bottom - half),
            new Point(area.Left - half, area.Top + half)
        };
        Color color = style.BorderStyle.Value.Color;
        Pen pen = new Pen(color.IsAuto || color.IsEmpty ? Color.Black : color) {
            Width = style.BorderStyle.Value.GetLineWidth(),
            DashStyle = LineDashStyle.Solid
        };
        canvas.DrawPolyline(points, pen, null, transform);
    }

    /// <summary>
    /// Draws one underline at area.Top using a line-centred y. The colour is UnderlineColor when
    /// set, else the style's BackColor when set, else black. Dash types map to pen dash styles,
    /// wave types become a path of quadratic curves, and Double adds a second straight line.
    /// </summary>
    private void DrawUnderline(Canvas canvas, RenderOptions options, Rectangle area, UnderlineType type, double thickness, TextStyle style, Matrix transform) {
        Point[] points = { new Point(area.Left, area.Top + thickness / 2d), new Point(area.Right, area.Top + thickness / 2d) };
        Color textColor;
        if (!style.BackColor.Value.IsAuto && !style.BackColor.Value.IsEmpty)
            textColor = style.BackColor.Value;
        else
            textColor = Color.Black;

        LineDashStyle dashStyle;
        switch (type) {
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

        Color lineColor;
        if (!style.UnderlineColor.Value.IsAuto && !style.UnderlineColor.Value.IsEmpty)
            lineColor = style.UnderlineColor.Value;
        else
            lineColor = textColor;

        Pen pen = new Pen(lineColor) {
            Width = thickness,
            DashStyle = dashStyle
        };
        if (type == UnderlineType.DoubleWave || type == UnderlineType.Wave) {
            // One wave step per two thicknesses of width: width 20 at thickness 1 gives 10 steps
            // of 2.0. Each curve spans two steps.
            int waveCount = (int)((area.Right - area.Left) / (2d * thickness));
            double step = (area.Right - area.Left) / waveCount;
            CustomPath path = new CustomPath(new Size(1d, 1d));
            path.MoveTo(new Point(area.Left, area.Top));
            // The control point's y is top + 2 * thickness * (i % 4 - 1). i = 0 puts it two
            // thicknesses above and i = 2 two below, so the curves alternate around the line.
            for (int i = 0; i < waveCount; i += 2)
                path.AddQuadBezier(new Point(area.Left + step * (i + 1), area.Top + 2d * thickness * (i % 4 - 1)), new Point(area.Left + step * (i + 2), area.Top));

            canvas.DrawPath(path, pen, null, transform);
            if (type != UnderlineType.DoubleWave)
                return;

            // The second wave of a double wave reuses the same path, moved down by 2.5 times the
            // line thickness. With a thickness of 1 the second wave sits 2.5 units below the
            // first. A copy is moved, so the caller's transform stays as it was.
            Matrix shifted = transform.Clone();
            shifted.Translate(0d, thickness * 2.5);
            canvas.DrawPath(path, pen, null, shifted);
        }
        else {
            canvas.DrawPolyline(points, pen, null, transform);
            if (type == UnderlineType.Double) {
                // The second line of a double underline lies 2.5 thicknesses lower. Both points of
                // the same array are moved after the first line has been drawn.
                points[0] = new Point(points[0].X, points[0].Y + thickness * 2.5);
                points[1] = new Point(points[1].X, points[1].Y + thickness * 2.5);
                canvas.DrawPolyline(points, pen, null, transform);
            }
        }
    }

    /// <summary>
    /// Draws a strikethrough in the style's BackColor when set, else black. With Strikethrough set
    /// it draws two lines. Otherwise, when only Engrave is set, it draws one line.
    /// </summary>
    private void DrawStrikethrough(Canvas canvas, RenderOptions options, Rectangle area, double thickness, TextStyle style, Matrix transform) {
        Color color;
        if (!style.BackColor.Value.IsAuto && !style.BackColor.Value.IsEmpty)
            color = style.BackColor.Value;
        else
            color = Color.Black;
        Pen pen = new Pen(color) {
            Width = thickness,
            DashStyle = LineDashStyle.Solid
        };
        if (style.Strikethrough.Value) {
            // Thickness 1 at top 10 gives lines at 9.5 and 11.5, two thicknesses apart.
            Point[] upper = { new Point(area.Left, area.Top - thickness / 2d), new Point(area.Right, area.Top - thickness / 2d) };
            Point[] lower = { new Point(area.Left, area.Top + thickness * 1.5), new Point(area.Right, area.Top + thickness * 1.5) };
            canvas.DrawPolyline(upper, pen, null, transform);
            canvas.DrawPolyline(lower, pen, null, transform);
            return;
        }

        Point[] line = { new Point(area.Left, area.Top + thickness / 2d), new Point(area.Right, area.Top + thickness / 2d) };
        canvas.DrawPolyline(line, pen, null, transform);
    }

    /// <summary>
    /// Lays this line out again at render time with a fresh context: UpdateFields on, empty style
    /// and tab caches, and the render's page and section. Layout stops where the first child line
    /// with content begins, so the break point stays the same. Floating shape positions are saved
    /// and restored, and the first item is linked back to that stop node afterwards.
    /// </summary>
    private void Relayout(RenderOptions options) {
        using (ContextScope scope = new ContextScope()) {
            PaginationContext context = new PaginationContext {
                Options = new PaginatorOptions {
                    UpdateFields = true
                },
                Document = options.Document,
                Layout = options.Page,
                Pager = (CellLayout2)((LayoutNode)this).EnumerateNext(false).FirstOrDefault(node => node is CellLayout2),
                CurrentSection = options.Section,
                Inlines = ((Paragraph)GetPadding()).Inlines,
                IsDirty = true,
                Context = new LayoutStopPoint(),
                TabStopMap = new Dictionary<TabStopCollection, TabStop[]>(),
                BorderMap = new Dictionary<MultipleBorders, SingleBorder[]>(),
                ParagraphStyles = new Dictionary<Format, TextStyle>(),
                CharacterStyles = new Dictionary<Format, ParagraphStyle2>(),
                ListStyles = new Dictionary<Format, ListLevelProperties>(),
                TableStyles = new Dictionary<Format, CellFormat>(),
                ImageStyles = new Dictionary<Format, TableRowOptions>(),
                ShapeStyles = new Dictionary<Format, TableFormat2>(),
                Analyzer = scope
            };
            // Paragraphs inside a TableOfEntries keep that flag in the measure, so it also
            // survives the flag clearing done when the cursor leaves a nested collection.
            if (GetPadding().Ancestors(false).Any(element => element is TableOfEntries))
                context.Measure |= ElementFlags2.TableOfEntries;

            // stopAt is the Bounds() of the first ParagraphLayout2 from EnumerateChildren(false)
            // that has children. For a run segment the stop offset is its start, so the cursor
            // stops at that character.
            ParagraphLayout2 nextLine = EnumerateChildren(false).FirstOrDefault(node => (node as ParagraphLayout2).HasChildren()) as ParagraphLayout2;
            LayoutNode stopAt = null;
            if (nextLine != null) {
                stopAt = ((ElementGroup)nextLine).Bounds();
                // A paragraph mark needs no stop point, because the cursor ends at the paragraph
                // anyway.
                if (!(stopAt is ParagraphMarkElement)) {
                    context.Context.StopElement = stopAt.GetPadding();
                    RunBorderSegment segment = stopAt as RunBorderSegment;
                    if (segment != null)
                        context.Context.StopOffset = segment.GetStartOffset();
                }
            }

            // Positions are keyed by shape because the nodes are recreated. After layout they are
            // put back on whichever new node has the same shape.
            Dictionary<Shape, Rectangle?> floatingPositions = new Dictionary<Shape, Rectangle?>();
            foreach (FloatingShapeElement element in Descendants().Where(node => node is FloatingShapeElement)) {
                floatingPositions[(Shape)((LayoutNode)element).GetPadding()] = ((PositionedItem)element).GetPosition();
            }

            // LayoutFirst runs before GetPlacement, as it does in LayoutSegment's restart.
            LayoutFirst();
            GetPlacement(context);
            foreach (KeyValuePair<Shape, Rectangle?> entry in floatingPositions) {
                FloatingShapeElement element = Descendants().FirstOrDefault(node => node.GetPadding() == entry.Key) as FloatingShapeElement;
                if (element != null)
                    element.SetPosition(entry.Value);
            }

            // The first item from UnlinkPrevious is linked to stopAt again after layout.
            if (stopAt != null) {
                LayoutNode first = UnlinkPrevious();
                if (first != null)
                    first.LinkNext(stopAt);
            }
        }
    }

    /// <summary>
    /// Draws the line. It translates to the line's top-left and lays the line out again if
    /// page-field results are present. It then renders each item up to the trailing punctuation or
    /// breaks, merging neighbouring items into shared hyperlink, border, underline and
    /// strikethrough areas. An area is drawn when style or direction changes, open areas are drawn
    /// after the loop, and a final break item is drawn last.
    /// </summary>
    public override void Render(Canvas canvas, RenderOptions options, Matrix transform) {
        if (!HasChildren())
            return;

        // Cloned so the translation does not change the caller's matrix.
        transform = transform.Clone();
        transform.Translate(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top);
        if (hasPageFields) {
            if (Descendants().Any(node => (node as FootnoteMarker).IsFieldResult()))
                Relayout(options);
        }

        TextStyle previousStyle = null;
        FootnoteMarker previousItem = null;
        double previousBaseline = Bounds();
        double underlineThickness = 0d;
        double strikeThickness = 0d;
        Hyperlink currentLink = null;
        Rectangle? linkArea = null;
        Rectangle? borderArea = null;
        Rectangle? underlineArea = null;
        Rectangle? strikeArea = null;
        UnderlineType underlineType = UnderlineType.None;
        // trailing is the last of the punctuation or break items reached from PreviousInGroup().
        // Drawing stops when the loop meets it.
        FootnoteMarker trailing = PreviousInGroup().EnumerateGroupNext(true).Cast<FootnoteMarker>().TakeWhile(item => item.IsPunctuation() || item.IsBreak()).LastOrDefault();
        foreach (FootnoteMarker item in Descendants().Cast<FootnoteMarker>().Where(candidate => ((LayoutNode)candidate).GetPadding() && !(candidate is FloatingShapeElement))) {
            if (item == trailing)
                break;

            TextStyle style = item.GetTextStyle();
            BorderStyle3 font = item.GetStyle();
            // Item baseline = line baseline - Scaling. Baseline 10 with scaling 3 gives 7.
            double itemBaseline = Bounds() - style.Scaling.Value;
            UnderlineType underline = style.Underline.Value;
            Rectangle itemBounds = ((LayoutNode)item).Bounds();
            Hyperlink link = ((LayoutNode)item).GetPadding().Ancestors(false).FirstOrDefault(element => element is Hyperlink) as Hyperlink;
            if (link != null) {
                // A new hyperlink, or a change of direction inside one, closes the open area, so
                // each rectangle covers one link in one direction.
                if (link != currentLink || previousItem != null && previousItem.IsRightToLeft() != item.IsRightToLeft()) {
                    if (currentLink != null)
                        canvas.AddHyperlinkArea(linkArea.Value, transform);

                    linkArea = null;
                    canvas.BeginHyperlink(link);
                }

                currentLink = link;
                // Top is the baseline minus ascent and border, clamped to 0 and to the line
                // baseline. Bottom is the baseline minus descent plus border, clamped to the
                // height and to at least the baseline. Baseline 10, ascent 8, descent -2 and
                // height 14 give 2 to 12.
                double top = System.Math.Min(System.Math.Max(0d, itemBaseline - font.Ascent() - style.BorderStyle.Value.GetLineWidth()), Bounds());
                double bottom = System.Math.Max(System.Math.Min(((LayoutNode)this).Bounds().Height, itemBaseline - font.Descent() + style.BorderStyle.Value.GetLineWidth()), Bounds());
                if (linkArea.HasValue) {
                    Rectangle area = linkArea.Value;
                    top = System.Math.Min(top, area.Top);
                    bottom = System.Math.Max(bottom, area.Bottom);
                    double left = System.Math.Min(area.Left, itemBounds.Left);
                    double right = System.Math.Max(area.Right, itemBounds.Right);
                    linkArea = new Rectangle(left, top, right - left, bottom - top);
                }
                else
                    linkArea = new Rectangle(itemBounds.Left, top, itemBounds.Width, bottom - top);
            }
            else if (currentLink != null) {
                canvas.AddHyperlinkArea(linkArea.Value, transform);
                currentLink = null;
            }

            if (borderArea.HasValue) {
                // The open border box is drawn when the border style or the direction changes,
                // with the previous item's style.
                if (style.BorderStyle != previousStyle.BorderStyle || item.IsRightToLeft() != previousItem.IsRightToLeft()) {
                    DrawTextBorder(canvas, options, borderArea.Value, previousStyle, transform);
                    borderArea = null;
                }
            }

            if (style.BorderStyle.Value.Style != default && style.BorderStyle.Value.Style != PrivovanSoft.Document.BorderStyle.Nil) {
                double top = System.Math.Min(System.Math.Max(0d, itemBaseline - font.Ascent() - style.BorderStyle.Value.GetLineWidth()), Bounds());
                double bottom = System.Math.Max(System.Math.Min(((LayoutNode)this).Bounds().Height, itemBaseline - font.Descent() + style.BorderStyle.Value.GetLineWidth()), Bounds());
                if (borderArea.HasValue) {
                    Rectangle area = borderArea.Value;
                    top = System.Math.Min(top, area.Top);
                    bottom = System.Math.Max(bottom, area.Bottom);
                    double left = System.Math.Min(area.Left, itemBounds.Left);
                    double right = System.Math.Max(area.Right, itemBounds.Right);
                    borderArea = new Rectangle(left, top, right - left, bottom - top);
                }
                else
                    borderArea = new Rectangle(itemBounds.Left, top, itemBounds.Width, bottom - top);
            }

            // After the border and link boxes, the baseline also moves by the font's
            // BaselineOffset. Underline and strikethrough use the shifted baseline.
            itemBaseline -= font.BaselineOffset();
            if (underlineArea.HasValue) {
                // An underline continues while Underline and UnderlineColor match, the direction
                // stays the same and, for the non-space-only type, the item is not a separator.
                if (!(style.Underline == previousStyle.Underline && style.UnderlineColor == previousStyle.UnderlineColor && (underline != UnderlineType.UnderlineNonSpaceCharactersOnly || !item.IsSeparator()) && previousItem.IsRightToLeft() == item.IsRightToLeft())) {
                    DrawUnderline(canvas, options, underlineArea.Value, underlineType, underlineThickness, previousStyle, transform);
                    underlineArea = null;
                    underlineType = UnderlineType.None;
                    underlineThickness = 0d;
                }
            }

            if (underline != default && (underline != UnderlineType.UnderlineNonSpaceCharactersOnly || !item.IsSeparator())) {
                // y = baseline - UnderlinePosition * size. A position of -0.1 at size 12 gives
                // baseline + 1.2.
                double position = itemBaseline - font.GetFace().UnderlinePosition() * font.Size();
                double thickness = font.GetFace().UnderlineThickness() * font.Size();
                if (!underlineArea.HasValue) {
                    underlineArea = new Rectangle(itemBounds.Left, position, itemBounds.Width, 0d);
                    underlineThickness = thickness;
                }
                else {
                    Rectangle area = underlineArea.Value;
                    // The area extends when both baselines are at or above the line baseline, or
                    // when the height matches. The lower y and the thicker line win. Otherwise the
                    // current area is drawn and a new one starts.
                    if (itemBaseline <= Bounds() && previousBaseline <= Bounds() || area.Top == position) {
                        double left = System.Math.Min(area.Left, itemBounds.Left);
                        double right = System.Math.Max(area.Right, itemBounds.Right);
                        underlineArea = new Rectangle(left, System.Math.Max(area.Top, position), right - left, 0d);
                        underlineThickness = System.Math.Max(underlineThickness, thickness);
                    }
                    else {
                        DrawUnderline(canvas, options, underlineArea.Value, underlineType, underlineThickness, previousStyle, transform);
                        underlineArea = new Rectangle(itemBounds.Left, position, itemBounds.Width, 0d);
                        underlineThickness = thickness;
                    }
                }

                underlineType = underline;
            }

            if (strikeArea.HasValue) {
                // Strikethrough continues while Engrave, Strikethrough and BackColor match and the
                // direction is unchanged.
                if (!(style.Engrave == previousStyle.Engrave && style.Strikethrough == previousStyle.Strikethrough && style.BackColor == previousStyle.BackColor && previousItem.IsRightToLeft() == item.IsRightToLeft())) {
                    DrawStrikethrough(canvas, options, strikeArea.Value, strikeThickness, previousStyle, transform);
                    strikeArea = null;
                    strikeThickness = 0d;
                }
            }

            if (style.Engrave.Value || style.Strikethrough.Value) {
                double position = itemBaseline - font.GetFace().StrikeoutPosition() * font.Size();
                double thickness = font.GetFace().StrikeoutThickness() * font.Size();
                if (!strikeArea.HasValue) {
                    strikeArea = new Rectangle(itemBounds.Left, position, itemBounds.Width, 0d);
                    strikeThickness = thickness;
                }
                else {
                    Rectangle area = strikeArea.Value;
                    // A different height or thickness draws the open strike and starts a new one
                    // at this item.
                    if (area.Top != position || thickness != strikeThickness) {
                        DrawStrikethrough(canvas, options, strikeArea.Value, strikeThickness, previousStyle, transform);
                        strikeArea = new Rectangle(itemBounds.Left, position, itemBounds.Width, 0d);
                        strikeThickness = thickness;
                    }
                    else {
                        double left = System.Math.Min(area.Left, itemBounds.Left);
                        double right = System.Math.Max(area.Right, itemBounds.Right);
                        strikeArea = new Rectangle(left, position, right - left, 0d);
                    }
                }
            }

            // The item itself is drawn as soon as its areas are updated. Decorations are drawn
            // only when an area closes, so they come after the text they cover.
            item.Render(canvas, options, transform);
            previousItem = item;
            previousStyle = style;
            previousBaseline = itemBaseline;
        }

        if (borderArea.HasValue)
            DrawTextBorder(canvas, options, borderArea.Value, previousStyle, transform);

        if (underlineArea.HasValue)
            DrawUnderline(canvas, options, underlineArea.Value, underlineType, underlineThickness, previousStyle, transform);

        if (strikeArea.HasValue)
            DrawStrikethrough(canvas, options, strikeArea.Value, strikeThickness, previousStyle, transform);

        if (currentLink != null)
            canvas.AddHyperlinkArea(linkArea.Value, transform);

        // A break at the end was skipped by the loop and is drawn here with the same transform.
        if ((PreviousInGroup() as FootnoteMarker).IsBreak())
            PreviousInGroup().Render(canvas, options, transform);
    }

    /// <summary>
    /// Joins every item's ToString into the line's text.
    /// </summary>
    public override string ToString() {
        return string.Concat(Descendants().OfType<FootnoteMarker>().Select(item => item.ToString()));
    }

    private sealed partial class InlineCursor {
        private ParagraphLayout2 owner;
        /// <summary>
        /// One bidi level per position, built by Initialize's first walk. position indexes it, so
        /// layout must step through the same positions in the same order.
        /// </summary>
        private byte[] levels;
        private Element startElement;
        private int startIndex;
        /// <summary>
        /// Index into levels. It is -1 before the first MoveNext.
        /// </summary>
        private int position;
        /// <summary>
        /// Set by Pushback. The next MoveNext clears it and returns true without moving.
        /// </summary>
        private bool pushedBack;
        private PaginationContext context;
        private Element current;
        /// <summary>
        /// Index of the current character in the current run. It is -1 before the first character
        /// and after a run ends.
        /// </summary>
        private int charIndex;

        public InlineCursor(ParagraphLayout2 owner, PaginationContext context, FootnoteMarker start) {
            Initialize(owner, context, start);
        }

        public PaginationContext GetContext() {
            return context;
        }

        private void SetContext(PaginationContext value) {
            context = value;
        }

        public Element CurrentElement() {
            return current;
        }

        private void SetCurrentElement(Element value) {
            current = value;
        }

        public int InlineIndex() {
            return charIndex;
        }

        private void SetInlineIndex(int value) {
            charIndex = value;
        }

        /// <summary>
        /// Throws unless the cursor is on a run. With Bold or Emboss set the character is
        /// upper-cased, so layout and bidi both see the capital.
        /// </summary>
        public char CurrentChar() {
            Run run = CurrentElement() as Run;
            if (run == null)
                throw new System.InvalidOperationException();

            TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(run.CharacterFormat, GetContext().ParagraphStyles);
            if (style.Bold.Value || style.Emboss.Value)
                return char.ToUpper(run.GetText()[InlineIndex()]);

            return run.GetText()[InlineIndex()];
        }

        /// <summary>
        /// Bidi level of the current position. Its lowest bit gives the direction.
        /// </summary>
        public byte CurrentCode() {
            return levels[position];
        }

        /// <summary>
        /// Advances to the next position and returns false at the end. Deleted and moved-from
        /// revisions are skipped unless ShowRevision is set. Inlines whose style has AllCaps are
        /// skipped unless ShowHiddenText is set, while runs are also kept inside a list label.
        /// Container inlines swap inlines to their child collection, and at the end of the
        /// paragraph the current element becomes the paragraph.
        /// </summary>
        public bool MoveNext() {
            if (pushedBack) {
                pushedBack = false;
                return true;
            }

            if (inlines == null)
                return false;

            // First call: start at the first inline with both indices at -1.
            if (CurrentElement() == null) {
                SetCurrentElement(inlines.FirstOrDefault());
                position = -1;
                SetInlineIndex(-1);
            }
            else if (!(CurrentElement() is Run)) {
                SetCurrentElement(CurrentElement().NextSibling);
                SetInlineIndex(-1);
            }

            while (true) {
                Inline inline = CurrentElement() as Inline;
                if (inline != null) {
                    if (GetContext().Options.ShowRevision || inline.IsInsertRevision || inline.IsMoveToRevision || !inline.IsDeleteRevision && !inline.IsMoveFromRevision) {
                        Run run = inline as Run;
                        if (run != null) {
                            if ((GetContext().Measure & ElementFlags2.ListLabel) == ElementFlags2.ListLabel || GetContext().Options.ShowHiddenText || !FormatExtensions.GetCachedFormat<TextStyle>(run.CharacterFormat, GetContext().ParagraphStyles).AllCaps.GetValueOrDefault(false)) {
                                SetInlineIndex(InlineIndex() + 1);
                                // Reaching StopOffset in the stop run ends the walk. Clearing
                                // inlines keeps later calls returning false.
                                if (GetContext().Context?.StopElement == run && InlineIndex() >= GetContext().Context.StopOffset) {
                                    inlines = null;
                                    return false;
                                }

                                // Each character of a run is one position. At the end of the run
                                // the index resets and the loop moves to the next sibling.
                                if (InlineIndex() < run.GetText().Length()) {
                                    position++;
                                    return true;
                                }

                                SetInlineIndex(-1);
                            }
                        }
                        else {
                            if (GetContext().Context?.StopElement == CurrentElement()) {
                                inlines = null;
                                return false;
                            }

                            ShapeBase shape = inline as ShapeBase;
                            if (shape != null) {
                                if (GetContext().Options.ShowHiddenText || !FormatExtensions.GetCachedFormat<TextStyle>(shape.CharacterFormat, GetContext().ParagraphStyles).AllCaps.GetValueOrDefault(false)) {
                                    position++;
                                    return true;
                                }
                            }
                            else {
                                SpecialCharacter special = inline as SpecialCharacter;
                                if (special != null) {
                                    switch (special.CharacterType) {
                                    case SpecialCharacterType.PageBreak:
                                        // Page breaks count only when wrapping is allowed and
                                        // there is no Pager. Column breaks count only when
                                        // wrapping is allowed. Otherwise both are skipped.
                                        if (GetContext().AllowWrap && GetContext().Pager == null) {
                                            position++;
                                            return true;
                                        }
                                        break;
                                    case SpecialCharacterType.ColumnBreak:
                                        if (GetContext().AllowWrap) {
                                            position++;
                                            return true;
                                        }
                                        break;
                                    case SpecialCharacterType.LineBreak:
                                        position++;
                                        return true;
                                    case SpecialCharacterType.Tab:
                                    case SpecialCharacterType.AbsoluteTab:
                                    case SpecialCharacterType.NoteSeparator:
                                    case SpecialCharacterType.NoteContinuationSeparator:
                                        if (GetContext().Options.ShowHiddenText || !FormatExtensions.GetCachedFormat<TextStyle>(special.CharacterFormat, GetContext().ParagraphStyles).AllCaps.GetValueOrDefault(false)) {
                                            position++;
                                            return true;
                                        }
                                        break;
                                    case SpecialCharacterType.NoteMark:
                                        if (!GetContext().Options.ShowHiddenText && FormatExtensions.GetCachedFormat<TextStyle>(special.CharacterFormat, GetContext().ParagraphStyles).AllCaps.GetValueOrDefault(false))
                                            break;

                                        // A note mark copies the mark runs of the note in the
                                        // first following FootnoteBlock into its own inlines, with
                                        // its own format, and then walks them. Without such a
                                        // block it is skipped.
                                        FootnoteBlock block = ((LayoutNode)owner).EnumerateNext(false).FirstOrDefault(node => node is FootnoteBlock) as FootnoteBlock;
                                        if (block == null)
                                            break;

                                        special.GetInlines().Clear();
                                        foreach (Inline source in block.GetReference().Note.MarkInlines()) {
                                            Run copy = (Run)source.Clone(true);
                                            copy.CharacterFormat = special.CharacterFormat.Clone();
                                            special.GetInlines().Add(copy);
                                        }

                                        inlines = special.GetInlines();
                                        SetCurrentElement(special.GetInlines().FirstOrDefault());
                                        continue;
                                    }
                                }
                                else {
                                    Hyperlink hyperlink = inline as Hyperlink;
                                    if (hyperlink != null) {
                                        // Hyperlinks are recorded in the cache, and their display
                                        // inlines are walked instead of the element.
                                        if (GetContext().Cache != null)
                                            GetContext().Cache.Hyperlinks()[hyperlink] = null;

                                        inlines = hyperlink.DisplayInlines;
                                        SetCurrentElement(hyperlink.DisplayInlines.FirstOrDefault());
                                        continue;
                                    }

                                    InlineContentControl contentControl = inline as InlineContentControl;
                                    if (contentControl != null) {
                                        if (GetContext().Options.ShowHiddenText || !FormatExtensions.GetCachedFormat<TextStyle>(contentControl.Properties.CharacterFormat, GetContext().ParagraphStyles).AllCaps.GetValueOrDefault(false)) {
                                            // Check boxes, combo boxes, drop-down lists and rich
                                            // or plain text controls are single positions when
                                            // content controls are rendered. Otherwise their
                                            // inlines are walked.
                                            if (GetContext().Options.RendersContentControls()) {
                                                if (contentControl.ContentControlType == ContentControlType.CheckBox || contentControl.ContentControlType == ContentControlType.ComboBox || contentControl.ContentControlType == ContentControlType.DropDownList || contentControl.ContentControlType == ContentControlType.RichText || contentControl.ContentControlType == ContentControlType.PlainText) {
                                                    position++;
                                                    return true;
                                                }
                                            }

                                            inlines = contentControl.Inlines;
                                            SetCurrentElement(contentControl.Inlines.FirstOrDefault());
                                            continue;
                                        }
                                    }
                                    else {
                                        Field field = inline as Field;
                                        if (field != null) {
                                            if (GetContext().Options.ShowHiddenText || !FormatExtensions.GetCachedFormat<TextStyle>(field.CharacterFormat, GetContext().ParagraphStyles).AllCaps.GetValueOrDefault(false)) {
                                                // Fields are updated before their results are
                                                // entered, so the walk sees the new text.
                                                if (GetContext().Options.UpdateFields)
                                                    owner.UpdateField(field, GetContext());

                                                if (GetContext().Options.RendersFormFields()) {
                                                    if (field.FieldType == FieldType.FormCheckBox || field.FieldType == FieldType.FormDropDown || field.FieldType == FieldType.FormText) {
                                                        position++;
                                                        return true;
                                                    }
                                                }

                                                inlines = field.ResultInlines;
                                                SetCurrentElement(field.ResultInlines.FirstOrDefault());
                                                continue;
                                            }
                                        }
                                        else {
                                            Note note = inline as Note;
                                            if (note != null) {
                                                // Notes are entered only when AllowHyphen is set.
                                                // Numbering also needs the matching list: Lines for
                                                // the default note type, which is numbered as a
                                                // footnote, and Pages for the other type, numbered
                                                // as an endnote. The InNote flag is set before the
                                                // mark inlines are walked.
                                                if (GetContext().AllowHyphen && (GetContext().Options.ShowHiddenText || !FormatExtensions.GetCachedFormat<TextStyle>(note.CharacterFormat, GetContext().ParagraphStyles).AllCaps.GetValueOrDefault(false))) {
                                                    GetContext().Measure |= ElementFlags2.InNote;
                                                    if (note.NoteType == default) {
                                                        if (GetContext().Lines != null)
                                                            owner.NumberFootnote(note, GetContext());
                                                    }
                                                    else if (GetContext().Pages != null)
                                                        owner.NumberEndnote(note, GetContext());

                                                    inlines = note.MarkInlines();
                                                    SetCurrentElement(note.MarkInlines().FirstOrDefault());
                                                    continue;
                                                }
                                            }
                                            else {
                                                BookmarkStart bookmark = inline as BookmarkStart;
                                                // A bookmark start records the current page in the
                                                // cache. It takes no position.
                                                if (bookmark != null && GetContext().Cache != null)
                                                    GetContext().Cache.Bookmarks()[bookmark.Name] = GetContext().Layout;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    // End of a collection. The walk stops when there is no owner, inside a list
                    // label, or when the owner has no parent collection. At a paragraph, that
                    // paragraph becomes current and false is returned, which LayoutRun uses to add
                    // the paragraph mark.
                    Element container = inlines.GetOwner();
                    if (container == null || (GetContext().Measure & ElementFlags2.ListLabel) == ElementFlags2.ListLabel || container.ParentCollection == null) {
                        SetCurrentElement(null);
                        inlines = null;
                        return false;
                    }

                    Paragraph paragraph = container as Paragraph;
                    if (paragraph != null) {
                        inlines = null;
                        SetCurrentElement(paragraph);
                        return false;
                    }

                    // Leaving a nested collection keeps only the TableOfEntries flag, clearing
                    // InNote and PageField. The walk resumes after the container.
                    GetContext().Measure &= ElementFlags2.TableOfEntries;
                    inlines = (InlineCollection)container.ParentCollection;
                    SetCurrentElement(container.NextSibling);
                    continue;
                }

                // A skipped element, or a run whose characters are done, moves on to its next
                // sibling.
                SetCurrentElement(CurrentElement().NextSibling);
            }
        }

        /// <summary>
        /// Rewinds to the start recorded by Initialize. levels is kept, and position is set to -1
        /// so its indexing starts over.
        /// </summary>
        public void Reset() {
            inlines = startInlines;
            SetInlineIndex(startIndex);
            SetCurrentElement(startElement);
            position = -1;
            pushedBack = false;
        }

        public void Pushback() {
            pushedBack = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static bool HaveSameLanguage(TextStyle first, TextStyle second) {
            // Bidi is resolved per stretch of equal Locale, ScriptName and ThemeName. A change
            // ends the stretch.
            return string.Equals(first.Locale, second.Locale) && string.Equals(first.ScriptName, second.ScriptName) && string.Equals(first.ThemeName, second.ThemeName);
        }

        /// <summary>
        /// Chooses the start: the start item's element, with a run segment's start offset, unless
        /// it is a list label outside label layout. Otherwise it starts at the context's inlines
        /// from the beginning. It then walks forward with MoveNext, resolving levels per language
        /// stretch with BidiResolver, and stops at page or column breaks. Finally it rewinds and
        /// sets the PageField and InNote flags from the start element's parent.
        /// </summary>
        public void Initialize(ParagraphLayout2 owner, PaginationContext context, FootnoteMarker start) {
            this.owner = owner;
            SetContext(context);
            int index = position = -1;
            SetInlineIndex(index);
            startIndex = index;
            if (start != null && (!start.IsListLabel() || (context.Measure & ElementFlags2.ListLabel) == ElementFlags2.ListLabel)) {
                inlines = startInlines = ((LayoutNode)start).GetPadding().ParentCollection as InlineCollection;
                RunBorderSegment segment = start as RunBorderSegment;
                if (segment != null) {
                    Element element = ((LayoutNode)segment).GetPadding();
                    SetCurrentElement(element);
                    startElement = element;
                    int offset = segment.GetStartOffset();
                    SetInlineIndex(offset);
                    startIndex = offset;
                }
                else {
                    Element element = ((LayoutNode)start).GetPadding();
                    SetCurrentElement(element);
                    startElement = element;
                }
            }
            else {
                inlines = startInlines = (InlineCollection)GetContext().Inlines;
                SetCurrentElement(null);
                startElement = null;
            }

            pushedBack = false;
            List<byte> levelList = new List<byte>();
            List<int> pending = new List<int>();
            TextStyle pendingStyle = null;
            while (MoveNext()) {
                Run run = CurrentElement() as Run;
                if (run != null) {
                    TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(run.CharacterFormat, context.ParagraphStyles);
                    if (pending.Count > 0 && !HaveSameLanguage(pendingStyle, style)) {
                        // The base direction is 1 when the finished stretch's Outline is set, else
                        // 0.
                        byte direction = (byte)(pendingStyle.Outline.Value ? 1 : 0);
                        levelList.AddRange(BidiResolver.Resolve(pending.ToArray(), 0, pending.Count, direction));
                        pending.Clear();
                    }

                    pending.Add(CurrentChar());
                    pendingStyle = style;
                }
                else {
                    SpecialCharacter special = CurrentElement() as SpecialCharacter;
                    if (special != null) {
                        // Page breaks, column breaks and the default special type end the first
                        // walk, so no levels are resolved past them.
                        if (special.CharacterType == SpecialCharacterType.PageBreak || special.CharacterType == SpecialCharacterType.ColumnBreak || special.CharacterType == default)
                            break;

                        if (pending.Count > 0) {
                            byte direction = (byte)(pendingStyle.Outline.Value ? 1 : 0);
                            levelList.AddRange(BidiResolver.Resolve(pending.ToArray(), 0, pending.Count, direction));
                            pending.Clear();
                        }

                        // Other special characters get level 0 and split the stretch, so the text
                        // on each side is resolved separately.
                        levelList.Add((byte)0);
                        pendingStyle = null;
                    }
                    else {
                        Field field = CurrentElement() as Field;
                        if (field != null) {
                            TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(field.CharacterFormat, context.ParagraphStyles);
                            if (pending.Count > 0 && !HaveSameLanguage(pendingStyle, style)) {
                                byte direction = (byte)(pendingStyle.Outline.Value ? 1 : 0);
                                levelList.AddRange(BidiResolver.Resolve(pending.ToArray(), 0, pending.Count, direction));
                                pending.Clear();
                            }

                            // Fields and content controls each add code point 65 and shapes add
                            // 48, so each keeps exactly one level entry in step with position.
                            pending.Add(65);
                            pendingStyle = style;
                        }
                        else {
                            InlineContentControl contentControl = CurrentElement() as InlineContentControl;
                            if (contentControl != null) {
                                TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(contentControl.Properties.CharacterFormat, context.ParagraphStyles);
                                if (pending.Count > 0 && !HaveSameLanguage(pendingStyle, style)) {
                                    byte direction = (byte)(pendingStyle.Outline.Value ? 1 : 0);
                                    levelList.AddRange(BidiResolver.Resolve(pending.ToArray(), 0, pending.Count, direction));
                                    pending.Clear();
                                }

                                pending.Add(65);
                                pendingStyle = style;
                            }
                            else {
                                ShapeBase shape = CurrentElement() as ShapeBase;
                                if (shape != null) {
                                    TextStyle style = FormatExtensions.GetCachedFormat<TextStyle>(shape.CharacterFormat, context.ParagraphStyles);
                                    if (pending.Count > 0 && !HaveSameLanguage(pendingStyle, style)) {
                                        byte direction = (byte)(pendingStyle.Outline.Value ? 1 : 0);
                                        levelList.AddRange(BidiResolver.Resolve(pending.ToArray(), 0, pending.Count, direction));
                                        pending.Clear();
                                    }

                                    pending.Add(48);
                                    pendingStyle = style;
                                }
                                else
                                    throw new System.InvalidOperationException();
                            }
                        }
                    }
                }
            }

            if (pending.Count > 0) {
                byte direction = (byte)(pendingStyle.Outline.Value ? 1 : 0);
                levelList.AddRange(BidiResolver.Resolve(pending.ToArray(), 0, pending.Count, direction));
            }

            levels = levelList.ToArray();
            Reset();
            // The first walk may have set InNote or PageField. Both are cleared and then set again
            // only from the start element's own parent.
            GetContext().Measure &= ~(ElementFlags2.InNote | ElementFlags2.PageField);
            if (CurrentElement() != null) {
                Field parentField = CurrentElement().Parent as Field;
                if (parentField != null) {
                    if (parentField.FieldType == FieldType.PageRef || parentField.FieldType == FieldType.NumPages || parentField.FieldType == FieldType.SectionPages)
                        GetContext().Measure |= ElementFlags2.PageField;
                }

                if (CurrentElement().Parent is Note)
                    GetContext().Measure |= ElementFlags2.InNote;
            }
        }
    }
}
