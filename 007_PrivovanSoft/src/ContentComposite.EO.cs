using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A LayoutNode2 built from another one; its children are the laid-out items of the paragraph, and
/// most methods read the newest child through base.GetPreviousSiblingInOwner right after appending
/// it.
/// </summary>
internal sealed class PageLayoutEngine : LayoutNode2
{
    /// <summary>
    /// Distance from the top of this node to the baseline. Only ComputeTotalHeight writes it (the
    /// ascent, or 0.8 of an exact line height), and it is read through the double GetBounds, for
    /// example as the base of every baseline in RenderChildren.
    /// </summary>
    private double heightOfContent;
    /// <summary>
    /// Set to true by ProcessField when a NumPages, PageRef or SectionPages field, or a formula
    /// using NumPages or SectionPages, is met; nothing here sets it back to false. RenderChildren
    /// uses it to decide whether a paint-time relayout may be needed.
    /// </summary>
    private bool hasPageNumbers;

    public PageLayoutEngine(LayoutNode2 source)
        : base(source)
    {
        this.hasPageNumbers = false;
    }

    /// <summary>
    /// Hides the base GetBounds, so callers holding a PageLayoutEngine get the baseline height; a
    /// cast to LinkedNode still yields the Bounds rectangle, and a cast to LayoutNode2 yields the
    /// base result.
    /// </summary>
    public new double GetBounds()
    {
        return this.heightOfContent;
    }

    private void SetHeightOfContent(double value)
    {
        this.heightOfContent = value;
    }

    /// <summary>
    /// Forwards to the owner; elsewhere the result is cast to ControlNode and its settings
    /// (alignment, tab stops, numbering) drive this layout.
    /// </summary>
    public override TreeNode2 GetDefaultValue()
    {
        return ((LinkedNode)this.GetOwner()).GetDefaultValue();
    }

    /// <summary>
    /// True unless the newest child is a RootLayoutNode, the item LayoutRuns appends for the
    /// ControlNode that ends the run stream. ComputeLayout turns a Success into Failed when this is
    /// true, and JustifyLines uses it to choose how much to widen static items.
    /// </summary>
    public override bool GetDefaultSize()
    {
        return !(base.GetPreviousSiblingInOwner() is RootLayoutNode);
    }

    /// <summary>
    /// Brings a field's shown arguments up to date just before FieldWalker enters them; MoveNext
    /// calls it when root.IsEnabled() holds. Page and Section write a number at once. NumPages,
    /// PageRef, SectionPages and formulas that use a count are instead registered in the tables of
    /// state.fonts, flagged with PageNumberPossiblyUsed, and given one run of embedded text when
    /// they show nothing, so the line has text to measure. Every other kind, and formulas without a
    /// count, are refreshed with Refresh.
    /// </summary>
    private void ProcessField(FieldNode field, DocumentState state)
    {
        FieldType kind = field.GetKind();

        switch (kind)
        {
            case FieldType.Page:
                // Without navigation state there is no page number to write, so the field keeps
                // whatever arguments it has.
                if (state.navigation == null)
                {
                    return;
                }
                // The number style comes from the current section when there is one, otherwise a
                // default BorderStyle2 is used.
                FormFieldRenderer.AppendNumberField(field, state.navigation.GetPageNumber(), state.navigation == null || state.navigation.GetSection() == null ? default(BorderStyle2) : state.navigation.GetSection().GetNumberStyle());
                return;
            case FieldType.NumPages:
            case FieldType.PageRef:
                this.hasPageNumbers = true;

                state.encoding |= EncodingKind.PageNumberPossiblyUsed;

                // The ContainsKey test registers each field only once per state.fonts, so a later
                // pass over the same field skips both the table entry and the text rebuild; with
                // state.fonts null, registration is skipped but the two flags above are still set.
                if (state.fonts != null && !state.fonts.PageFields().ContainsKey(field))
                {
                    state.fonts.PageFields().Add(field, null);

                    // Only a field whose arguments hold no text gets new content: the arguments
                    // are cleared and replaced by one TextRun5 whose style is a clone of the
                    // field's own style, so its size matches the field's formatting.
                    if (!((IEnumerable<NodeAxis>)field.GetArguments()).Any(item => item.HasText()))
                    {
                        CacheSettings style = field.FindStyle();
                        field.GetArguments().Clear();

                        // The run's text comes from the embedded string table; a field that
                        // already shows text keeps it.
                        TextRun5 placeholder = new TextRun5(state.resources, EmbeddedStrings.GetString(-1352119930));
                        placeholder.Style(style.Clone());

                        field.GetArguments().Add(placeholder);
                    }
                }
                break;
            case FieldType.Section:
                // Section fields are numbered from 1 by the position of the current section among
                // the entries of its Context2; for example IndexOf returning 2 gives 3. Without
                // state.pages the number stays 1.
                int sectionNumber = 1;
                if (state.pages != null)
                {
                    sectionNumber = state.pages.Context2().IndexOf(state.pages) + 1;
                }
                FormFieldRenderer.AppendNumberField(field, sectionNumber, default(BorderStyle2));
                return;
            case FieldType.SectionPages:
                this.hasPageNumbers = true;

                state.encoding |= EncodingKind.PageNumberPossiblyUsed;

                // SectionPages needs both state.fonts and state.pages: the current section is
                // stored as the table value, tying the later count to that section.
                if (state.fonts != null && state.pages != null && !state.fonts.PageFields().ContainsKey(field))
                {
                    state.fonts.PageFields().Add(field, state.pages);

                    if (!((IEnumerable<NodeAxis>)field.GetArguments()).Any(item => item.HasText()))
                    {
                        CacheSettings style = field.FindStyle();
                        field.GetArguments().Clear();

                        TextRun5 placeholder = new TextRun5(state.resources, EmbeddedStrings.GetString(-1352119930));
                        placeholder.Style(style.Clone());

                        field.GetArguments().Add(placeholder);
                    }
                }
                break;
            // A formula is scanned for the fields inside it. Page and Section ones are written at
            // once through a recursive call; NumPages and SectionPages ones are registered through
            // the same call and mark the formula as depending on a count.
            case FieldType.Formula:
                bool usesPageCount = false;
                foreach (FieldNode inner in FormFieldRenderer.EnumerateFieldItems(field, true))
                {
                    if (inner.GetKind() == FieldType.Page || inner.GetKind() == FieldType.Section)
                    {
                        this.ProcessField(inner, state);
                    }
                    else if (inner.GetKind() == FieldType.NumPages || inner.GetKind() == FieldType.SectionPages)
                    {
                        this.ProcessField(inner, state);
                        usesPageCount = true;
                    }
                }
                // A formula that depends on a count goes into FormulaFields instead of PageFields
                // and gets the same text treatment; one that does not is refreshed now, after its
                // inner Page and Section fields have been written.
                if (usesPageCount)
                {
                    this.hasPageNumbers = true;

                    state.encoding |= EncodingKind.PageNumberPossiblyUsed;

                    if (state.fonts != null && !state.fonts.FormulaFields().ContainsKey(field))
                    {
                        state.fonts.FormulaFields().Add(field, null);

                        if (!((IEnumerable<NodeAxis>)field.GetArguments()).Any(item => item.HasText()))
                        {
                            CacheSettings style = field.FindStyle();
                            field.GetArguments().Clear();

                            TextRun5 placeholder = new TextRun5(state.resources, EmbeddedStrings.GetString(-1352119930));
                            placeholder.Style(style.Clone());

                            field.GetArguments().Add(placeholder);
                        }
                    }
                }
                else
                {
                    field.Refresh();
                }
                break;
            default:
                field.Refresh();
                break;
        }
    }

    /// <summary>
    /// Numbers a footnote reference and rebuilds its visible mark. Footnote layers are ClippedLayer
    /// items appended to the MidlineRenderer reached from the current ContentBox, each with a
    /// RenderContext2 holding the reference (Brush), the navigation state (Palette) and the section
    /// (Canvas). A reference already present in state.images or in an ancestor layer keeps its
    /// number; otherwise the number follows from the previous layer and the section's restart mode,
    /// is stored with SetLevel, and becomes the reference's single decoration run.
    /// </summary>
    private void NumberFootnote(ContainerElement2 reference, DocumentState state)
    {
        RootGroup section = state.pages;
        ContentBox contentBox = state.navigation.GetContentBox();

        // alreadyLinked is true when some ancestor layer of the content box already carries this
        // reference.
        bool alreadyLinked = contentBox.GetAncestors(false).Any(layer => layer.GetBounds().Brush == reference);

        // Both operands are always evaluated; either one means the reference was numbered before.
        if (state.images.Any(info => info.Source.Brush == reference) | alreadyLinked)
        {
            // A reference known from state.images but not yet linked still gets a layer appended,
            // so it is tracked here; its number is left unchanged.
            if (!alreadyLinked)
            {
                (contentBox.GetPreviousSiblingInOwner() as MidlineRenderer).AppendChild(new ClippedLayer((MidlineRenderer)contentBox.GetPreviousSiblingInOwner(), new RenderContext2()
                {
                    Brush = reference,
                    Palette = state.navigation,
                    Canvas = section
                }));
            }
            return;
        }

        // The layer returned by Unlink on that renderer is taken as the previous footnote; null
        // means no earlier footnote is on record and the section's start number is used.
        ClippedLayer previous = (contentBox.GetPreviousSiblingInOwner() as MidlineRenderer).Unlink() as ClippedLayer;

        bool hasLabel = !string.IsNullOrEmpty(reference.GetName());

        int number;
        if (previous == null)
        {
            number = section.Range().GetStartNumber();
        }
        else
        {
            AzKind restart = section.Range().GetRestartMode();
            // With per-section restart, counting continues only when the previous footnote belongs
            // to the same section (its Canvas); a different section starts over at the start
            // number.
            if (restart == AzKind.RestartEachSection)
            {
                if (previous.GetBounds().Canvas == section)
                {
                    // Named references do not advance the count: if either the new or the previous
                    // reference has a name, the previous level is reused, otherwise it is
                    // incremented. For example previous level 3 with no names gives 4, and a name
                    // on either side gives 3.
                    number = hasLabel || !string.IsNullOrEmpty(previous.GetBounds().Brush.GetName())
                        ? previous.GetBounds().Brush.GetLevel()
                        : previous.GetBounds().Brush.GetLevel() + 1;
                }
                else
                {
                    number = section.Range().GetStartNumber();
                }
            }
            else if (restart == AzKind.RestartEachPage)
            {
                // With per-page restart, counting starts over when the previous layer sits under a
                // different content box or was recorded for another navigation state.
                if (previous.GetOwner().GetOwner() != contentBox || previous.GetBounds().Palette != state.navigation)
                {
                    number = section.Range().GetStartNumber();
                }
                else
                {
                    number = hasLabel || !string.IsNullOrEmpty(previous.GetBounds().Brush.GetName())
                        ? previous.GetBounds().Brush.GetLevel()
                        : previous.GetBounds().Brush.GetLevel() + 1;
                }
            }
            else
            {
                // Continuous numbering carries the count across sections and, on a section change,
                // adds the new section's start number minus one; previous level 5 without names
                // and a start number of 10 give 6 + 9 = 15, while a start of 1 leaves 6.
                number = hasLabel || !string.IsNullOrEmpty(previous.GetBounds().Brush.GetName())
                    ? previous.GetBounds().Brush.GetLevel()
                    : previous.GetBounds().Brush.GetLevel() + 1;
                if (previous.GetBounds().Canvas != section)
                {
                    number += section.Range().GetStartNumber() - 1;
                }
            }
        }

        (contentBox.GetPreviousSiblingInOwner() as MidlineRenderer).AppendChild(new ClippedLayer((MidlineRenderer)contentBox.GetPreviousSiblingInOwner(), new RenderContext2()
        {
            Brush = reference,
            Palette = state.navigation,
            Canvas = section
        }));

        // SetLevel stores the number on the reference itself, which is where the next reference's
        // GetLevel reads it.
        reference.SetLevel(number);

        // A named reference shows its name; others show the number formatted with the section's
        // footnote number style.
        string text = hasLabel
            ? reference.GetName()
            : FormFieldRenderer.FormatNumber(number, section.Range().GetNumberStyle());

        // The decorations are cleared and refilled with one run styled from a clone of the
        // reference's layout, and MoveNext then walks into exactly these decorations.
        reference.GetDecorations().Clear();

        LinkCollection decorations = reference.GetDecorations();
        TextRun5 label = new TextRun5(state.resources, text);
        label.Style(reference.GetLayout().Clone());
        decorations.Add(label);
    }

    /// <summary>
    /// Numbers an endnote reference against state.forms, a list of RenderContext2 entries in order
    /// of first numbering. A reference already listed only has its Palette moved to the current
    /// navigation state and keeps its number. A new one is numbered with the same name and restart
    /// rules as footnotes, but from the section's StrokeTransform settings, labelled, and then
    /// appended to the list.
    /// </summary>
    private void NumberEndnote(ContainerElement2 reference, DocumentState state)
    {
        RootGroup section = state.pages;
        List<RenderContext2> notes = state.forms;

        RenderContext2 entry = notes.FirstOrDefault(note => note.Brush == reference);
        if (entry != null)
        {
            entry.Palette = state.navigation;
            return;
        }

        entry = new RenderContext2
        {
            Palette = state.navigation,
            Canvas = section,
            Brush = reference
        };

        int number;

        bool custom = !string.IsNullOrEmpty(reference.GetName());

        // With per-section restart only the newest entry of the same section counts; with none,
        // the section's start number is used.
        if (section.StrokeTransform().GetRestartMode() == AzKind.RestartEachSection)
        {
            RenderContext2 last = notes.LastOrDefault(note => note.Canvas == section);
            if (last == null)
            {
                number = section.StrokeTransform().GetStartNumber();
            }
            else
            {
                number = custom || !string.IsNullOrEmpty(last.Brush.GetName())
                    ? last.Brush.GetLevel()
                    : last.Brush.GetLevel() + 1;
            }
        }
        else if (notes.Count == 0)
        {
            // An empty list means this is the first endnote, so it gets the start number.
            number = section.StrokeTransform().GetStartNumber();
        }
        else
        {
            // Otherwise the newest entry of any section is the predecessor, and a section change
            // adds start number minus one, as for footnotes.
            RenderContext2 last = notes[notes.Count - 1];
            number = custom || !string.IsNullOrEmpty(last.Brush.GetName())
                ? last.Brush.GetLevel()
                : last.Brush.GetLevel() + 1;
            if (last.Canvas != section)
            {
                number += section.StrokeTransform().GetStartNumber() - 1;
            }
        }

        reference.SetLevel(number);

        string text = custom
            ? reference.GetName()
            : FormFieldRenderer.FormatNumber(number, section.StrokeTransform().GetNumberStyle());

        reference.GetDecorations().Clear();

        LinkCollection decorations = reference.GetDecorations();
        TextRun5 label = new TextRun5(state.resources, text);
        label.Style(reference.GetLayout().Clone());
        decorations.Add(label);

        // The entry is added only after numbering, so the lookups above see earlier notes only and
        // never the new one.
        notes.Add(entry);
    }

    /// <summary>
    /// Returns the paired bracket for parentheses, square and curly brackets and the input
    /// unchanged otherwise, for example ')' for '('. LayoutRuns applies it to characters at odd
    /// bidi levels when the format's IsVersioned is set.
    /// </summary>
    private static int MirrorBracket(int c)
    {
        switch (c)
        {
            case ')':
                return '(';
            case '(':
                return ')';
            case '[':
                return ']';
            case ']':
                return '[';
            case '{':
                return '}';
            case '}':
                return '{';
            default:
                return c;
        }
    }

    /// <summary>
    /// Adds revision-mark styling to a format; callers use it only while state.root.IsReadOnly()
    /// holds. ExpiryPolicy is the text color that DrawUnderline and DrawStrikeout fall back to,
    /// Mode the underline style, ScopePolicy the underline color, IsAsync a single strikeout and
    /// IsCompressed a double one. Inserted text gets a red single underline, deleted text a red
    /// strikeout, moved-from text a green double strikeout and moved-to text a green double
    /// underline; nodes without emphasis are left untouched.
    /// </summary>
    private static void ApplyEmphasis(PageRequest format, NodeAxis node)
    {
        if (node.GetEmphasis() == null)
        {
            return;
        }

        switch (node.GetEmphasis().GetKind())
        {
            case ListKind.Inserted:
                format.ExpiryPolicy = Color.Red;
                format.Mode = Alignment2.Single;
                format.ScopePolicy = Color.Red;
                break;
            case ListKind.Deleted:
                format.ExpiryPolicy = Color.Red;
                format.IsAsync = true;
                break;
            case ListKind.MovedFrom:
                format.ExpiryPolicy = Color.Green;
                format.IsCompressed = true;
                break;
            case ListKind.MovedTo:
                format.ExpiryPolicy = Color.Green;
                format.Mode = Alignment2.Double;
                format.ScopePolicy = Color.Green;
                break;
        }
    }

    /// <summary>
    /// Lays out items from the walker until the current word ends, one item per character or node,
    /// sizing each through its ComputeLayout as soon as it is appended. afterSpace records that
    /// whitespace or a dash-like character was passed, so the next ordinary item starts a new word;
    /// breakAllowed, set by joiners and no-break characters, keeps that boundary from ending the
    /// word; hasContent records that something besides plain spaces was placed. Results: Failed at
    /// a word boundary, Success when the line is complete, ExitExecution on overflow, or the break
    /// result for page, column and section breaks.
    /// </summary>
    private LayoutResult LayoutRuns(FieldWalker walker, DocumentState state, bool adjustHeight)
    {
        bool afterSpace = false;
        bool breakAllowed = false;
        bool hasContent = false;
        // pending is what a word boundary returns: Failed normally, or Success once a whitespace
        // item overflowed, since spaces may hang past the edge and the line is then complete.
        LayoutResult pending = LayoutResult.Failed;

        while (walker.MoveNext())
        {
            TextRun5 run = walker.GetCurrent() as TextRun5;
            if (run != null)
            {
                // A zero-width non-joiner always ends the word: after an overflowing space it is
                // pushed back to open the next call, otherwise it becomes a glyph-less item and
                // the call returns.
                if (TextIterators.IsZeroWidthNonJoiner(walker.GetChar()))
                {
                    if (pending == LayoutResult.Success)
                    {
                        walker.StepBack();
                        return LayoutResult.Success;
                    }

                    PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(run.Style(), walker.GetState().shadings);

                    this.AppendChild(new TextRun4(this,
                        format,
                        format.GetSecondaryPage(), run,
                        walker.GetCharIndex(), run.TextBuffer()[walker.GetCharIndex()],
                        Array.Empty<GlyphPlacement>(),
                        walker.GetLevel(),
                        state.encoding));
                    base.GetPreviousSiblingInOwner().ComputeLayout(state);
                    return pending;
                }
                else if (TextIterators.IsZeroWidthJoiner(walker.GetChar()))
                {
                    PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(run.Style(), walker.GetState().shadings);

                    this.AppendChild(new TextRun4(this,
                        format,
                        format.GetSecondaryPage(), run,
                        walker.GetCharIndex(), run.TextBuffer()[walker.GetCharIndex()],
                        Array.Empty<GlyphPlacement>(),
                        walker.GetLevel(),
                        state.encoding));
                    base.GetPreviousSiblingInOwner().ComputeLayout(state);

                    breakAllowed = true;
                    afterSpace = false;
                    hasContent = true;
                }
                else if (TextIterators.IsNonBreakingHyphen(walker.GetChar()) || TextIterators.IsNoBreakSpace(walker.GetChar()))
                {
                    PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(run.Style(), walker.GetState().shadings);
                    if (state.root.IsReadOnly())
                    {
                        ApplyEmphasis(format, run);
                    }

                    BoxMetrics metrics = format.GetSecondaryPage();
                    int? glyph = metrics.GetSource().GetGlyphIndex((int)walker.GetChar());
                    if (!glyph.HasValue)
                    {
                        metrics = format.ResolveWithContext(metrics, (int)walker.GetChar());
                        glyph = metrics.GetSource().GetGlyphIndex((int)walker.GetChar());
                    }

                    double? advance = metrics.GetSource().GetAdvanceWidth(glyph.GetValueOrDefault(0));
                    double width = advance.GetValueOrDefault(0d) * metrics.GetTopSpacing();
                    this.AppendChild(new TextRun4(this, format, metrics, run, walker.GetCharIndex(), run.TextBuffer()[walker.GetCharIndex()],
                        new[] { new GlyphPlacement(glyph.GetValueOrDefault(0), width, 0d, 0d) },
                        walker.GetLevel(),
                        state.encoding));

                    // Unlike whitespace, an overflowing no-break item ends the whole call with
                    // ExitExecution at once.
                    if (base.GetPreviousSiblingInOwner().ComputeLayout(state) == LayoutResult.ExitExecution)
                    {
                        return LayoutResult.ExitExecution;
                    }

                    breakAllowed = true;
                    afterSpace = false;
                    hasContent = true;
                }
                else if (TextIterators.IsWhiteSpace(walker.GetChar()))
                {
                    PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(run.Style(), walker.GetState().shadings);
                    if (state.root.IsReadOnly())
                    {
                        ApplyEmphasis(format, run);
                    }

                    // Whitespace below code 128 uses the primary metrics and everything above uses
                    // the secondary ones.
                    BoxMetrics metrics = walker.GetChar() < 128 ? format.GetPrimaryPage() : format.GetSecondaryPage();
                    int? glyph = metrics.GetSource().GetGlyphIndex((int)walker.GetChar());
                    if (!glyph.HasValue)
                    {
                        metrics = format.ResolveWithContext(metrics, (int)walker.GetChar());
                        glyph = metrics.GetSource().GetGlyphIndex((int)walker.GetChar());
                    }

                    double? advance = metrics.GetSource().GetAdvanceWidth(glyph.GetValueOrDefault(0));
                    double width = advance.GetValueOrDefault(0d) * metrics.GetTopSpacing();
                    this.AppendChild(new TextRun4(this, format, metrics, run, walker.GetCharIndex(), run.TextBuffer()[walker.GetCharIndex()],
                        new[] { new GlyphPlacement(glyph.GetValueOrDefault(0), width, 0d, 0d) },
                        walker.GetLevel(),
                        state.encoding));

                    // Overflowing whitespace does not stop the loop; it only turns pending into
                    // Success, so the next word boundary reports a full line.
                    if (base.GetPreviousSiblingInOwner().ComputeLayout(state) == LayoutResult.ExitExecution)
                    {
                        pending = LayoutResult.Success;
                    }
                    else if (adjustHeight & hasContent && TextIterators.IsSpace(walker.GetChar()))
                    {
                        Bounds spaceBounds = base.GetPreviousSiblingInOwner().GetBounds();

                        base.GetPreviousSiblingInOwner().SetBounds(new Bounds(spaceBounds.GetLeft(),
                            spaceBounds.GetTop(),
                            spaceBounds.GetWidth() * 0.75,
                            spaceBounds.GetHeight()));
                    }

                    afterSpace = true;
                    // Only whitespace other than a plain space counts as content, so leading plain
                    // spaces leave hasContent false and are never shrunk.
                    hasContent |= !TextIterators.IsSpace(walker.GetChar());
                }
                else if (TextIterators.IsDash(walker.GetChar()) || TextIterators.IsSoftHyphen(walker.GetChar()))
                {
                    // A dash after a word boundary starts a new word, so it is pushed back and the
                    // call ends.
                    if (afterSpace && !breakAllowed)
                    {
                        walker.StepBack();
                        return pending;
                    }

                    PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(run.Style(), walker.GetState().shadings);
                    if (state.root.IsReadOnly())
                    {
                        ApplyEmphasis(format, run);
                    }

                    BoxMetrics metrics = walker.GetChar() < 128 ? format.GetPrimaryPage() : format.GetSecondaryPage();
                    int? glyph = metrics.GetSource().GetGlyphIndex((int)walker.GetChar());
                    if (!glyph.HasValue)
                    {
                        metrics = format.ResolveWithContext(metrics, (int)walker.GetChar());
                        glyph = metrics.GetSource().GetGlyphIndex((int)walker.GetChar());
                    }

                    double? advance = metrics.GetSource().GetAdvanceWidth(glyph.GetValueOrDefault(0));
                    double width = advance.GetValueOrDefault(0d) * metrics.GetTopSpacing();
                    this.AppendChild(new TextRun4(this, format, metrics, run, walker.GetCharIndex(), run.TextBuffer()[walker.GetCharIndex()],
                        new[] { new GlyphPlacement(glyph.GetValueOrDefault(0), width, 0d, 0d) },
                        walker.GetLevel(),
                        state.encoding));

                    if (base.GetPreviousSiblingInOwner().ComputeLayout(state) == LayoutResult.ExitExecution)
                    {
                        return LayoutResult.ExitExecution;
                    }

                    // After a dash afterSpace is set, so the text following the dash can be split
                    // from it.
                    breakAllowed = false;
                    afterSpace = hasContent = true;
                }
                else
                {
                    // The same boundary test: an ordinary character after whitespace or a dash,
                    // with no joiner in between, is pushed back for the next call.
                    if (afterSpace && !breakAllowed)
                    {
                        walker.StepBack();
                        return pending;
                    }

                    PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(run.Style(), walker.GetState().shadings);
                    if (state.root.IsReadOnly())
                    {
                        ApplyEmphasis(format, run);
                    }

                    // Characters of a complex script are shaped as one chunk rather than one by
                    // one.
                    HarfBuzzSharp.Script script = state.filter.GetScript((int)walker.GetChar());
                    if (TextShaper.IsComplexScript(script))
                    {
                        // The first character of the chunk takes the tertiary metrics and an empty
                        // placement list; its glyphs come later from Shape2.
                        BoxMetrics metrics = format.GetTertiaryPage();
                        int? glyph = metrics.GetSource().GetGlyphIndex((int)run.TextBuffer()[walker.GetCharIndex()]);
                        if (!glyph.HasValue)
                        {
                            metrics = format.ResolveWithContext(metrics, (int)run.TextBuffer()[walker.GetCharIndex()]);
                        }

                        this.AppendChild(new TextRun4(this, format, metrics, run, walker.GetCharIndex(), run.TextBuffer()[walker.GetCharIndex()],
                            Array.Empty<GlyphPlacement>(),
                            walker.GetLevel(),
                            state.encoding));

                        TextRun4 chunk = (TextRun4)base.GetPreviousSiblingInOwner();
                        // Following characters join the chunk while their script matches
                        // (Inherited always does), their format passes MatchesCore against the
                        // chunk's, they resolve to the same font source and share the bidi level;
                        // the first mismatch is pushed back for the outer loop.
                        while (walker.MoveNext())
                        {
                            TextRun5 next = walker.GetCurrent() as TextRun5;
                            if (next != null)
                            {
                                HarfBuzzSharp.Script currentScript = state.filter.GetScript((int)walker.GetChar());
                                if (currentScript != HarfBuzzSharp.Script.Inherited &&
                                    currentScript != script)
                                {
                                    walker.StepBack();
                                    break;
                                }

                                format = CacheExtensions.GetOrCreate<PageRequest>(next.Style(), walker.GetState().shadings);

                                metrics = format.GetTertiaryPage();
                                glyph = metrics.GetSource().GetGlyphIndex((int)next.TextBuffer()[walker.GetCharIndex()]);
                                if (!glyph.HasValue)
                                {
                                    metrics = format.ResolveWithContext(metrics, (int)next.TextBuffer()[walker.GetCharIndex()]);
                                }

                                if (!chunk.GetVisualModel().MatchesCore(format) ||
                                    !ReferenceEquals(((LayoutItem2)chunk).GetLayout().GetSource(), metrics.GetSource()) ||
                                    walker.GetLevel() != ((LayoutItem2)chunk).GetBounds())
                                {
                                    walker.StepBack();
                                    break;
                                }

                                this.AppendChild(new TextRun4(this, format, metrics, next, walker.GetCharIndex(), next.TextBuffer()[walker.GetCharIndex()],
                                    null,
                                    walker.GetLevel(),
                                    state.encoding));
                            }
                            else
                            {
                                // Field characters whose owner is RenderSettings ride along in the
                                // chunk as ContainerElement items; any other node ends the chunk.
                                SceneNode2 fieldChar = walker.GetCurrent() as SceneNode2;
                                if (fieldChar != null && fieldChar.GetOwner() is RenderSettings)
                                {
                                    this.AppendChild(new ContainerElement(this, CacheExtensions.GetOrCreate<PageRequest>(fieldChar.Context2(), walker.GetState().shadings), fieldChar, walker.GetLevel()));
                                }
                                else
                                {
                                    walker.StepBack();
                                    break;
                                }
                            }
                        }
                        // Shape2 places the glyphs of the whole chunk at once, and only then is
                        // each placed TextRun4 from the chunk head onward sized, moving forward
                        // through GetLeaves(false).
                        state.filter.Shape2(chunk, script);

                        while (chunk != null)
                        {
                            // On overflow, GetDefaultSize is called on the last node from the
                            // chunk's GetRoots(true) before ExitExecution is returned.
                            if (chunk.ComputeLayout(state) == LayoutResult.ExitExecution)
                            {
                                chunk.GetRoots(true).Last().GetDefaultSize();
                                return LayoutResult.ExitExecution;
                            }
                            chunk = chunk.GetLeaves(false).OfType<TextRun4>().FirstOrDefault(item => item.IsPlaced());
                        }
                    }
                    else
                    {
                        // The level is read before a possible second MoveNext, so a combined
                        // surrogate pair keeps the level of its high half.
                        byte level = walker.GetLevel();
                        int codePoint = walker.GetChar();
                        // A high surrogate followed by a low one is combined into one code point
                        // and one item, built at the low half's index; without a low half the next
                        // node is pushed back and the high surrogate is laid out alone.
                        if (char.IsHighSurrogate(walker.GetChar()))
                        {
                            char high = walker.GetChar();
                            if (walker.MoveNext() && walker.GetCurrent() is TextRun5 && char.IsLowSurrogate(walker.GetChar()))
                            {
                                codePoint = TextIterators.FromSurrogatePair(high, walker.GetChar());
                            }
                            else
                            {
                                walker.StepBack();
                            }
                        }
                        // Mirroring applies only at odd levels and only when IsVersioned is set,
                        // for example '(' at level 1 becomes ')'.
                        if (format.IsVersioned.Value && (level & 1) != 0)
                        {
                            codePoint = MirrorBracket(codePoint);
                        }

                        // Below 128 the primary metrics are used, ideographic code points take the
                        // fallback metrics and all others the secondary ones, before the same
                        // missing-glyph fallback as above.
                        BoxMetrics metrics = codePoint < 128 ? format.GetPrimaryPage() :
                            (TextIterators.IsIdeographic(codePoint) ? format.GetFallbackPage() : format.GetSecondaryPage());

                        int? glyph = metrics.GetSource().GetGlyphIndex(codePoint);
                        if (!glyph.HasValue)
                        {
                            metrics = format.ResolveWithContext(metrics, codePoint);
                            glyph = metrics.GetSource().GetGlyphIndex(codePoint);
                        }

                        double? advance = metrics.GetSource().GetAdvanceWidth(glyph.GetValueOrDefault(0));
                        double width = advance.GetValueOrDefault(0d) * metrics.GetTopSpacing();
                        this.AppendChild(new TextRun4(this, format, metrics, run, walker.GetCharIndex(), codePoint,
                            new[] { new GlyphPlacement(glyph.GetValueOrDefault(0), width, 0d, 0d) },
                            level, state.encoding));

                        if (base.GetPreviousSiblingInOwner().ComputeLayout(state) == LayoutResult.ExitExecution)
                        {
                            return LayoutResult.ExitExecution;
                        }
                    }

                    // An ordinary character clears both boundary flags, so whitespace or a dash
                    // after it opens a new boundary.
                    breakAllowed = afterSpace = false;
                    hasContent = true;
                }
            }
            else
            {
                SceneNode2 fieldChar = walker.GetCurrent() as SceneNode2;
                if (fieldChar != null)
                {
                    // Field characters owned by RenderSettings become ContainerElement items
                    // without sizing and leave the word flags alone.
                    if (fieldChar.GetOwner() is RenderSettings)
                    {
                        PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(fieldChar.Context2(), state.shadings);
                        this.AppendChild(new ContainerElement(this, format, fieldChar, walker.GetLevel()));
                    }
                    else
                    {
                        // Other field characters are stricter than text: any earlier content also
                        // ends the word unless breakAllowed is set.
                        if (!breakAllowed && (afterSpace | hasContent))
                        {
                            walker.StepBack();
                            return pending;
                        }

                        PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(fieldChar.Context2(), state.shadings);
                        if (state.root.IsReadOnly())
                        {
                            ApplyEmphasis(format, fieldChar);
                        }

                        // BoundsSlot receives whether revision marks are shown, the same flag that
                        // gates ApplyEmphasis.
                        this.AppendChild(new BoundsSlot(this, format, fieldChar, walker.GetLevel(), state.encoding, state.root.IsReadOnly()));

                        if (base.GetPreviousSiblingInOwner().ComputeLayout(state) == LayoutResult.ExitExecution)
                        {
                            return LayoutResult.ExitExecution;
                        }

                        breakAllowed = false;
                        afterSpace = hasContent = true;
                    }
                }
                else
                {
                    LineBreak breakNode = walker.GetCurrent() as LineBreak;
                    if (breakNode != null)
                    {
                        switch (breakNode.GetKind())
                        {
                            // A page break is kept as a LayoutCell at level 0 and ends the line
                            // with PageBreak.
                            case BreakKind.PageBreak:
                                PageRequest pageFormat = CacheExtensions.GetOrCreate<PageRequest>(breakNode.GetStyle(), state.shadings);
                                this.AppendChild(new LayoutCell(this, pageFormat, breakNode, 0, state.encoding));

                                // When no text precedes the break, the item for the paragraph's
                                // ControlNode is appended too; but if Siblings(true) on that mark
                                // is null and the next section is Continuous, EvenPage or OddPage,
                                // the loop goes on instead of ending the line.
                                if (!breakNode.EnumerateBackward(false, false).Any(item => item.HasText()))
                                {
                                    ControlNode mark = (ControlNode)((TreeNode2)breakNode).Ancestors(false).First(node => node is ControlNode);
                                    if (((ElementNode2)mark).Siblings(true) == null)
                                    {
                                        RootGroup nextSection = state.pages.Next() as RootGroup;
                                        if (nextSection != null &&
                                            (nextSection.FillStyleValue().GetDisplayType() == DisplayType.Continuous ||
                                             nextSection.FillStyleValue().GetDisplayType() == DisplayType.EvenPage ||
                                             nextSection.FillStyleValue().GetDisplayType() == DisplayType.OddPage))
                                        {
                                            continue;
                                        }
                                    }

                                    this.AppendChild(new RootLayoutNode(this, CacheExtensions.GetOrCreate<PageRequest>(mark.SecondaryLink(), state.shadings), mark));
                                    base.GetPreviousSiblingInOwner().ComputeLayout(state);
                                }
                                return LayoutResult.PageBreak;
                            // Column breaks end the line with ColumnBreak and section breaks with
                            // Success, each after its cell is appended.
                            case BreakKind.ColumnBreak:
                                PageRequest columnFormat = CacheExtensions.GetOrCreate<PageRequest>(breakNode.GetStyle(), state.shadings);
                                this.AppendChild(new LayoutCell(this, columnFormat, breakNode, 0, state.encoding));
                                return LayoutResult.ColumnBreak;
                            case BreakKind.SectionBreak:
                                PageRequest sectionFormat = CacheExtensions.GetOrCreate<PageRequest>(breakNode.GetStyle(), state.shadings);
                                this.AppendChild(new LayoutCell(this, sectionFormat, breakNode, 0, state.encoding));
                                return LayoutResult.Success;
                            // Line breaks and carriage returns are consumed without an item and
                            // without StepBack; the walker stays on them, which is how LayoutLines
                            // and LayoutWithBreaks recognise the stop.
                            case BreakKind.LineBreak:
                            case BreakKind.CarriageReturn:
                                return pending;
                            // Date and time nodes act like words: boundary check, optional
                            // revision styling and a sized LayoutCell at the current level.
                            case BreakKind.Date:
                            case BreakKind.Time:
                                if (afterSpace && !breakAllowed)
                                {
                                    walker.StepBack();
                                    return pending;
                                }

                                PageRequest dateFormat = CacheExtensions.GetOrCreate<PageRequest>(breakNode.GetStyle(), state.shadings);
                                if (state.root.IsReadOnly())
                                {
                                    ApplyEmphasis(dateFormat, breakNode);
                                }

                                this.AppendChild(new LayoutCell(this, dateFormat, breakNode, walker.GetLevel(), state.encoding));

                                if (base.GetPreviousSiblingInOwner().ComputeLayout(state) == LayoutResult.ExitExecution)
                                {
                                    return LayoutResult.ExitExecution;
                                }

                                breakAllowed = afterSpace = false;
                                hasContent = true;
                                continue;
                            // Other break kinds are skipped.
                            default:
                                continue;
                        }
                    }

                    // The walker emits a ControlDefinition as a node only for its separator and
                    // notice kinds while root.IsPinned() holds; it becomes an OffsetLayoutNode.
                    ControlDefinition definition = walker.GetCurrent() as ControlDefinition;
                    if (definition != null)
                    {
                        if (afterSpace && !breakAllowed)
                        {
                            walker.StepBack();
                            return pending;
                        }

                        PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(definition.GetDefinition().GetStyle(), state.shadings);

                        this.AppendChild(new OffsetLayoutNode(this, format, definition, walker.GetLevel()));

                        if (base.GetPreviousSiblingInOwner().ComputeLayout(state) == LayoutResult.ExitExecution)
                        {
                            return LayoutResult.ExitExecution;
                        }

                        breakAllowed = false;
                        afterSpace = hasContent = true;
                    }
                    else
                    {
                        // A FieldNode reaches here only for form fields while root.IsHidden()
                        // holds; it is laid out as a ContentLayout built from its behavior.
                        FieldNode field = walker.GetCurrent() as FieldNode;
                        if (field != null)
                        {
                            if (afterSpace && !breakAllowed)
                            {
                                walker.StepBack();
                                return pending;
                            }

                            PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(field.GetProperties(), state.shadings);

                            this.AppendChild(new ContentLayout(this, format, field.GetBehavior(), walker.GetLevel()));

                            if (base.GetPreviousSiblingInOwner().ComputeLayout(state) == LayoutResult.ExitExecution)
                            {
                                return LayoutResult.ExitExecution;
                            }

                            breakAllowed = false;
                            afterSpace = hasContent = true;
                        }
                    }
                }
            }
        }

        // At the end of the runs MoveNext leaves a ControlNode current, and the RootLayoutNode
        // appended for it is what GetDefaultSize looks for.
        ControlNode paragraphMark = walker.GetCurrent() as ControlNode;
        if (paragraphMark != null)
        {
            this.AppendChild(new RootLayoutNode(this, CacheExtensions.GetOrCreate<PageRequest>(paragraphMark.SecondaryLink(), state.shadings), paragraphMark));
            base.GetPreviousSiblingInOwner().ComputeLayout(state);
        }

        return LayoutResult.Success;
    }

    /// <summary>
    /// Repeats LayoutRuns word by word until the line is decided. Success, ColumnBreak and
    /// PageBreak are returned as they come; a word boundary records the newest child as the
    /// fallback line end and goes on. On overflow the line ends after the last complete word when
    /// there is one, else ExitExecution goes up. Failed is returned only when the walker stops on a
    /// line break or carriage return.
    /// </summary>
    private LayoutResult LayoutLines(FieldWalker walker, DocumentState state)
    {
        // lastLine is the newest child on entry, the point the justified retry restarts after.
        LayoutItem2 lastLine = (LayoutItem2)this.Children().LastOrDefault();
        LinkedNode lineToBeUsedIfFailed = null;
        bool restorePos = false;

        while (true)
        {
            LayoutResult result = this.LayoutRuns(walker, state, restorePos);

            if (result == LayoutResult.ExitExecution)
            {
                // The retry runs once, only outside list-label layout, only for justified
                // paragraphs and only while no child HasLayout; it resumes after lastLine (or
                // after the node unlinked following InvalidateFirstChild) with adjustHeight set,
                // so spaces shrink and the word may fit.
                if (!restorePos && (state.encoding & EncodingKind.InsideCodeForFootnotesOrComments) != EncodingKind.InsideCodeForFootnotesOrComments &&
                    (((LinkedNode)this).GetDefaultValue() as ControlNode).PrimaryLink().GetAlignment() == HorizontalAlign.Justify)
                {
                    if (!this.Children().OfType<LayoutItem2>().Any(item => item.HasLayout()))
                    {
                        if (lastLine != null)
                        {
                            lastLine.GetDefaultSize();
                        }
                        else
                        {
                            this.InvalidateFirstChild();
                            lastLine = (LayoutItem2)base.Unlink();
                        }

                        lineToBeUsedIfFailed = null;
                        restorePos = true;

                        walker.Initialize(this, state, lastLine);
                        continue;
                    }
                }

                if (lineToBeUsedIfFailed == null)
                {
                    return LayoutResult.ExitExecution;
                }

                // The fallback gets GetDefaultSize and the call reports Success, ending the line
                // after the last complete word.
                lineToBeUsedIfFailed.GetDefaultSize();
                return LayoutResult.Success;
            }

            if (result == LayoutResult.Success || result == LayoutResult.ColumnBreak || result == LayoutResult.PageBreak)
            {
                return result;
            }

            LineBreak breakNode = walker.GetCurrent() as LineBreak;

            if (breakNode != null &&
                (breakNode.GetKind() == BreakKind.LineBreak ||
                 breakNode.GetKind() == BreakKind.CarriageReturn))
            {
                break;
            }

            // With state.isReadOnly the first complete word already ends the call.
            if (state.isReadOnly)
            {
                return LayoutResult.Success;
            }

            // Each finished word moves the fallback line end to the newest child.
            lineToBeUsedIfFailed = base.GetPreviousSiblingInOwner();
        }

        return LayoutResult.Failed;
    }

    /// <summary>
    /// Runs LayoutLines and, when it stops on a line break or carriage return (Failed), lays those
    /// nodes out through LayoutTab until one returns something other than Failed. anchorItem tracks
    /// the newest child before each attempt; if a tab overflows and an anchor exists,
    /// GetDefaultSize is called on it and Failed is returned.
    /// </summary>
    private LayoutResult LayoutWithBreaks(FieldWalker walker, DocumentState state)
    {
        LinkedNode anchorItem = base.GetPreviousSiblingInOwner();

        LayoutResult result = this.LayoutLines(walker, state);
        if (result == LayoutResult.Failed)
        {
            if (base.GetPreviousSiblingInOwner() != null)
            {
                // The first node from GetChildren(true) that is not a ContainerElement, or is the
                // anchor itself, shows whether anything was added since entry; if so, read-only
                // layout stops with Success and the newest child becomes the anchor, otherwise
                // there is no anchor.
                LinkedNode first = base.GetPreviousSiblingInOwner().GetChildren(true)
                    .FirstOrDefault(node => !(node is ContainerElement) || node == anchorItem);
                if (first != anchorItem)
                {
                    if (state.isReadOnly)
                    {
                        return LayoutResult.Success;
                    }
                    anchorItem = base.GetPreviousSiblingInOwner();
                }
                else
                {
                    anchorItem = null;
                }
            }
            while (walker.GetCurrent() is LineBreak)
            {
                result = this.LayoutTab(walker, state);
                if (result != LayoutResult.Failed)
                {
                    break;
                }
                anchorItem = base.GetPreviousSiblingInOwner();
            }
            if (result == LayoutResult.ExitExecution && anchorItem != null)
            {
                anchorItem.GetDefaultSize();
                result = LayoutResult.Failed;
            }
        }

        return result;
    }

    /// <summary>
    /// Left tab: the tab cell is widened so the following text starts at the stop. The stop is
    /// relative to the MeasureMatching area, so its left edge is subtracted: a stop of 72 with area
    /// left 10 and cell left 30 gives a cell width of 62 − 30 = 32. Untagged layout that would end
    /// 0.05 or more past this node's width instead stretches the cell to the right edge and reports
    /// ExitExecution.
    /// </summary>
    private LayoutResult LayoutToLeftTab(FieldWalker walker, DocumentState state, AngleValue tab)
    {
        LayoutItem2 line = (LayoutItem2)base.GetPreviousSiblingInOwner();
        Bounds tabArea = this.MeasureMatching(node => node is NodeWrapper);
        double width = tab.GetValue() - tabArea.GetLeft();
        if (!state.isTagged)
        {
            if (width - ((LinkedNode)this).GetBounds().GetWidth() >= 0.05)
            {
                line.SetBounds(new Bounds(
                    ((LinkedNode)line).GetBounds().GetLeft(),
                    ((LinkedNode)line).GetBounds().GetTop(),
                    ((LinkedNode)this).GetBounds().GetWidth() - ((LinkedNode)line).GetBounds().GetLeft(),
                    ((LinkedNode)line).GetBounds().GetHeight()));

                return LayoutResult.ExitExecution;
            }
        }

        line.SetBounds(new Bounds(
            ((LinkedNode)line).GetBounds().GetLeft(),
            ((LinkedNode)line).GetBounds().GetTop(),
            width - ((LinkedNode)line).GetBounds().GetLeft(),
            ((LinkedNode)line).GetBounds().GetHeight()));

        return this.LayoutLines(walker, state);
    }

    /// <summary>
    /// Center tab: the text after the tab is laid out first, then the tab cell is widened and every
    /// following item moved by the same shift. With text after the cell, the shift puts the text's
    /// midpoint on the stop, never negative and, untagged, never past this node's width; text from
    /// 40 to 100 and a stop at 120 give midpoint 70 and shift 50. With nothing after the cell, the
    /// shift is the distance from its right edge to the stop.
    /// </summary>
    private LayoutResult LayoutToCenterTab(FieldWalker walker, DocumentState state, AngleValue tab)
    {
        LayoutItem2 line = (LayoutItem2)base.GetPreviousSiblingInOwner();
        LayoutResult result = this.LayoutLines(walker, state);
        if (result == LayoutResult.ExitExecution)
        {
            return LayoutResult.ExitExecution;
        }

        Bounds tabArea = this.MeasureMatching(node => node is NodeWrapper);
        double tabPosition;
        if (state.isTagged)
        {
            tabPosition = tab.GetValue() - tabArea.GetLeft();
        }
        else
        {
            // Untagged layout clamps the stop to this node's width; tagged layout may go beyond
            // it.
            tabPosition = Math.Min(tab.GetValue() - tabArea.GetLeft(), ((LinkedNode)this).GetBounds().GetWidth());
        }

        double shift;
        LayoutItem2 indented = this.FindFirstIndentedLine();
        if (indented != line)
        {
            double center = (((LinkedNode)(line.GetNextSiblingInOwner() as LayoutItem2)).GetBounds().GetLeft() +
                ((LinkedNode)indented).GetBounds().GetRight()) / 2d;
            if (state.isTagged)
            {
                shift = Math.Max(0d, tabPosition - center);
            }
            else
            {
                shift = Math.Min(Math.Max(0d, tabPosition - center),
                    ((LinkedNode)this).GetBounds().GetWidth() - ((LinkedNode)indented).GetBounds().GetRight());
            }
        }
        else
        {
            shift = tabPosition - ((LinkedNode)line).GetBounds().GetRight();
        }

        Bounds lineBounds = ((LinkedNode)line).GetBounds();
        line.SetBounds(new Bounds(lineBounds.GetLeft(), lineBounds.GetTop(), shift, lineBounds.GetHeight()));

        foreach (LinkedNode node in line.GetLeaves(false))
        {
            Bounds nodeBounds = node.GetBounds();
            node.SetBounds(new Bounds(nodeBounds.GetLeft() + shift, nodeBounds.GetTop(), nodeBounds.GetWidth(), nodeBounds.GetHeight()));
        }

        return result;
    }

    /// <summary>
    /// Right tab: like the center tab, but the shift puts the right end of the following text on
    /// the stop, never negative and without the width cap; text ending at 100 and a stop at 150
    /// give a shift of 50.
    /// </summary>
    private LayoutResult LayoutToRightTab(FieldWalker walker, DocumentState state, AngleValue tab)
    {
        LayoutItem2 line = (LayoutItem2)base.GetPreviousSiblingInOwner();

        LayoutResult result = this.LayoutLines(walker, state);
        if (result == LayoutResult.ExitExecution)
        {
            return LayoutResult.ExitExecution;
        }

        Bounds tabArea = this.MeasureMatching(node => node is NodeWrapper);
        double tabPosition;
        if (state.isTagged)
        {
            tabPosition = tab.GetValue() - tabArea.GetLeft();
        }
        else
        {
            tabPosition = Math.Min(tab.GetValue() - tabArea.GetLeft(), ((LinkedNode)this).GetBounds().GetWidth());
        }

        double shift;
        LayoutItem2 indented = this.FindFirstIndentedLine();
        if (indented != line)
        {
            shift = Math.Max(0d, tabPosition - ((LinkedNode)indented).GetBounds().GetRight());
        }
        else
        {
            shift = tabPosition - ((LinkedNode)line).GetBounds().GetRight();
        }

        Bounds lineBounds = ((LinkedNode)line).GetBounds();
        line.SetBounds(new Bounds(lineBounds.GetLeft(), lineBounds.GetTop(), shift, lineBounds.GetHeight()));

        foreach (LinkedNode node in line.GetLeaves(false))
        {
            Bounds nodeBounds = node.GetBounds();
            node.SetBounds(new Bounds(nodeBounds.GetLeft() + shift, nodeBounds.GetTop(), nodeBounds.GetWidth(), nodeBounds.GetHeight()));
        }

        return result;
    }

    /// <summary>
    /// Decimal tab: after the following text is laid out, the first placed TextRun4 that comes
    /// after a digit and is neither a digit nor static is aligned with the stop; such an item at 50
    /// and a stop at 80 give a shift of 30. Without one, the newest child's right edge is aligned
    /// instead, or the cell's right edge when nothing follows.
    /// </summary>
    private LayoutResult LayoutToDecimalTab(FieldWalker walker, DocumentState state, AngleValue tab)
    {
        bool foundMarker = false;
        LayoutItem2 line = (LayoutItem2)base.GetPreviousSiblingInOwner();

        LayoutResult result = this.LayoutLines(walker, state);
        if (result == LayoutResult.ExitExecution)
        {
            return LayoutResult.ExitExecution;
        }

        Bounds tabArea = this.MeasureMatching(node => node is NodeWrapper);
        double tabPosition;
        if (state.isTagged)
        {
            tabPosition = tab.GetValue() - tabArea.GetLeft();
        }
        else
        {
            tabPosition = Math.Min(tab.GetValue() - tabArea.GetLeft(), ((LinkedNode)this).GetBounds().GetWidth());
        }

        double shift;
        LinkedNode firstAfterMarker = line.GetLeaves(false)
            .Cast<LayoutItem2>()
            .Where(item => item.IsPlaced())
            .FirstOrDefault(item =>
            {
                // foundMarker is state captured by the lambda: items are skipped until the first
                // digit, and from then on the first non-digit, non-static text item matches.
                if (foundMarker)
                {
                    TextRun4 text = item as TextRun4;
                    return text != null && !text.IsDigit() && !text.IsStatic();
                }

                TextRun4 candidate = item as TextRun4;
                if (candidate != null && candidate.IsDigit())
                {
                    foundMarker = true;
                }
                return false;
            });
        if (firstAfterMarker != null)
        {
            if (state.isTagged)
            {
                shift = Math.Max(0d, tabPosition - firstAfterMarker.GetBounds().GetLeft());
            }
            else
            {
                LayoutItem2 indented = this.FindFirstIndentedLine();
                // Untagged, the shift is capped at the room left between the end of content and
                // this node's width.
                shift = Math.Min(Math.Max(0d, tabPosition - firstAfterMarker.GetBounds().GetLeft()),
                    ((LinkedNode)this).GetBounds().GetWidth() - (indented == null ? 0d : ((LinkedNode)indented).GetBounds().GetRight()));
            }
        }
        else if (line != base.GetPreviousSiblingInOwner())
        {
            shift = Math.Max(0d, tabPosition - ((LinkedNode)(base.GetPreviousSiblingInOwner() as LayoutItem2)).GetBounds().GetRight());
        }
        else
        {
            shift = tabPosition - ((LinkedNode)line).GetBounds().GetRight();
        }

        Bounds lineBounds = ((LinkedNode)line).GetBounds();
        line.SetBounds(new Bounds(lineBounds.GetLeft(), lineBounds.GetTop(), shift, lineBounds.GetHeight()));

        foreach (LinkedNode node in line.GetLeaves(false))
        {
            Bounds nodeBounds = node.GetBounds();
            node.SetBounds(new Bounds(nodeBounds.GetLeft() + shift, nodeBounds.GetTop(), nodeBounds.GetWidth(), nodeBounds.GetHeight()));
        }

        return result;
    }

    /// <summary>
    /// Lays out the line-break node under the walker as a tab cell and picks its stop. Candidates
    /// are a hanging-indent stop from a negative Padding, a stop from an ImageElement attached to
    /// the cell, or the paragraph's first unused custom stop past the cell; with none, the next
    /// default stop. The chosen stop is stored on the cell with Line, and the matching tab routine
    /// continues the line.
    /// </summary>
    private LayoutResult LayoutTab(FieldWalker walker, DocumentState state)
    {
        LineBreak tabNode = (LineBreak)walker.GetCurrent();
        PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(tabNode.GetStyle(), state.shadings);
        if (state.root.IsReadOnly())
        {
            ApplyEmphasis(format, tabNode);
        }

        this.AppendChild(new LayoutCell(this, format, tabNode, walker.GetLevel(), state.encoding));
        LayoutResult result = base.GetPreviousSiblingInOwner().ComputeLayout(state);
        if (result == LayoutResult.ExitExecution)
        {
            return result;
        }

        LayoutCell tabCell = (LayoutCell)base.GetPreviousSiblingInOwner();
        FlowLayoutNode flow = (FlowLayoutNode)this.GetOwner().GetOwner();
        ControlNode paragraphMark = (ControlNode)((LinkedNode)this).GetDefaultValue();
        Bounds tabArea = this.MeasureMatching(node => node is NodeWrapper);

        AngleValue? hangingStop = null;
        // A hanging stop applies only on the paragraph's first line and only with legacy tabs,
        // compatibility level 15 or more, or outside list-label layout. Its position is −Padding
        // minus this node's left edge and is used only when past the cell: Padding −36, left 0 and
        // cell left 20 give a stop at area left + 36.
        if (flow.GetBounds().Padding.Value < 0d)
        {
            if (((LinkedNode)this.GetOwner()).IsPlaced() || !this.GetOwner().GetSiblingsBefore(false).Any(node => (node as LayoutContainer2).GetBounds()))
            {
                if (state.resources.GetSettings().IsLegacyTabs() ||
                    state.resources.GetSettings().GetCompatibilityLevel() >= 15 ||
                    (state.encoding & EncodingKind.InsideCodeForFootnotesOrComments) != EncodingKind.InsideCodeForFootnotesOrComments)
                {
                    double hanging = -flow.GetBounds().Padding.Value - ((LinkedNode)this).GetBounds().GetLeft();
                    if (hanging > ((LinkedNode)tabCell).GetBounds().GetLeft())
                    {
                        hangingStop = new AngleValue(tabArea.GetLeft() + hanging, AngleUnit.Left);
                    }
                }
            }
        }

        AngleValue? stop;
        // A cell whose node is an ImageElement takes its stop from that element's alignment and
        // leader, measured across the enclosing LayoutContainer2 area when the anchor kind is
        // default, or across the NodeWrapper width otherwise.
        ImageElement frame = ((LinkedNode)tabCell).GetDefaultValue() as ImageElement;
        if (frame != null)
        {
            Bounds frameArea;
            if (frame.GetAnchorKind() == default)
            {
                frameArea = ((LayoutContainer2)((LinkedNode)this).GetAncestors(false).First(node => node is LayoutContainer2))
                    .MeasureMatching(node => node is NodeWrapper);
            }
            else
            {
                NodeWrapper wrapper = (NodeWrapper)((LinkedNode)this).GetAncestors(false).First(node => node is NodeWrapper);
                frameArea = new Bounds(0d, 0d, ((LinkedNode)wrapper).GetBounds().GetWidth(), 0d);
            }

            switch (frame.GetAlignment())
            {
                case C8Kind.Center:
                    stop = new AngleValue(frameArea.GetLeft() + frameArea.GetWidth() / 2d, AngleUnit.Center, frame.GetLeader());
                    break;
                case C8Kind.Right:
                    stop = new AngleValue(frameArea.GetRight(), AngleUnit.Right, frame.GetLeader());
                    break;
                default:
                    stop = new AngleValue(frameArea.GetLeft(), AngleUnit.Left, frame.GetLeader());
                    break;
            }
        }
        else
        {
            // Bar and Clear stops are never chosen, and a stop already recorded by another
            // LayoutCell in this line is skipped, so two tabs never share one stop.
            double minimum = tabArea.GetLeft() + ((LinkedNode)tabCell).GetBounds().GetLeft();
            stop = CacheExtensions.GetCachedArray(paragraphMark.PrimaryLink().GetTabStops(), state.glyphMaps)
                .Cast<AngleValue?>()
                .FirstOrDefault(candidate =>
                    candidate.Value.GetUnit() != AngleUnit.Bar &&
                    candidate.Value.GetUnit() != AngleUnit.Clear &&
                    candidate.Value.GetValue() > minimum &&
                    !this.Children().OfType<LayoutCell>().Any(cell => cell.Line() == candidate.Value));
        }

        AngleValue chosen;
        // Without any stop, the next multiple of the default tab width after the cell is used, one
        // interval more when closer than 0.05: with width 36, position 40 gives 72 and 71.97 gives
        // 108; a negative position such as −10 truncates toward zero and gives 0.
        if (!hangingStop.HasValue && !stop.HasValue)
        {
            double interval = state.resources.GetSettings().GetDefaultTabWidth();
            double position = tabArea.GetLeft() + ((LinkedNode)tabCell).GetBounds().GetLeft();
            double next;
            if (position >= 0d)
            {
                next = (int)(position / interval) * interval + interval;
            }
            else
            {
                next = (int)(position / interval) * interval;
            }
            chosen = new AngleValue(Math.Abs(next - position) >= 0.05 ? next : next + interval, AngleUnit.Left);
        }
        else if (hangingStop.HasValue && stop.HasValue)
        {
            // With both a hanging stop and a custom stop, the one with the smaller position wins.
            if (hangingStop.Value.GetValue() < stop.Value.GetValue())
            {
                chosen = hangingStop.Value;
            }
            else
            {
                chosen = stop.Value;
            }
        }
        else if (hangingStop.HasValue)
        {
            chosen = hangingStop.Value;
        }
        else
        {
            chosen = stop.Value;
        }

        tabCell.Line(chosen);

        switch (chosen.GetUnit())
        {
            case AngleUnit.Center:
                result = this.LayoutToCenterTab(walker, state, chosen);
                break;
            case AngleUnit.Right:
                result = this.LayoutToRightTab(walker, state, chosen);
                break;
            case AngleUnit.Decimal:
                result = this.LayoutToDecimalTab(walker, state, chosen);
                break;
            // Left and every other unit use the left tab routine.
            default:
                result = this.LayoutToLeftTab(walker, state, chosen);
                break;
        }

        // Tagged read-only layout always reports Success from here.
        if (state.isTagged && state.isReadOnly)
        {
            return LayoutResult.Success;
        }

        return result;
    }

    /// <summary>
    /// Lays out the end of this line again from a restart item: the last item scanned from the
    /// newest child, skipping ContainerElement items, stopping before an internal one or at the
    /// first whose right edge fits this node's width. LayoutRuns then repeats from the first placed
    /// node of GetChildren(true) until it returns Success, that node is not IsNotResolved, or it
    /// has a placed, non-internal virtual child. The line is then aligned and bidi-reordered as in
    /// ComputeLayout.
    /// </summary>
    public LayoutResult LayoutDocument(DocumentState state)
    {
        LayoutItem2 start = null;
        LayoutResult result;

        foreach (LayoutItem2 item in base.GetPreviousSiblingInOwner().GetChildren(true).Where(node => !(node is ContainerElement)))
        {
            if (item.IsInternal())
            {
                break;
            }

            start = item;

            if (item.ComputeBounds().GetRight() <= ((LinkedNode)this).GetBounds().GetWidth())
            {
                break;
            }
        }

        // GetDefaultSize is called on the restart item before the walker resumes right after it.
        start.GetDefaultSize();

        while (true)
        {
            FieldWalker walker = new FieldWalker(this, state, start);
            result = this.LayoutRuns(walker, state, false);
            start = (LayoutItem2)base.GetPreviousSiblingInOwner().GetChildren(true).First(node => node.IsPlaced());

            // Success stands only when the node taken from GetChildren(true) is the
            // RootLayoutNode; otherwise it becomes Failed.
            if (result == LayoutResult.Success)
            {
                if (!(start is RootLayoutNode))
                {
                    result = LayoutResult.Failed;
                }
                break;
            }

            // A node that is not IsNotResolved ends the loop, turning ExitExecution into Failed
            // after GetDefaultValue; a placed, non-internal virtual child does the same.
            if (!start.IsNotResolved())
            {
                if (result == LayoutResult.ExitExecution)
                {
                    start.GetDefaultValue();
                    result = LayoutResult.Failed;
                }
                break;
            }

            if (start.GetChildren(false).Cast<LayoutItem2>().Any(item => item.IsVirtual() && item.IsPlaced() && !item.IsInternal()))
            {
                start.GetDefaultValue();
                result = LayoutResult.Failed;
                break;
            }
        }

        // When the newest child is a ContainerElement, GetDefaultValue is called on the last of
        // the ContainerElement items that GetChildren(true) yields first.
        if (base.GetPreviousSiblingInOwner() is ContainerElement)
        {
            base.GetPreviousSiblingInOwner().GetChildren(true)
                .TakeWhile(node => node is ContainerElement)
                .Last()
                .GetDefaultValue();
        }

        // ReorderBidiLevels starts each run at its aligned left edge, so it has to follow the
        // alignment step.
        switch (((FlowLayoutNode)this.GetOwner().GetOwner()).GetBounds().Anchor.Value)
        {
            case HorizontalAlign.Left:
                this.AlignLeft();
                break;
            case HorizontalAlign.Center:
                this.AlignCenter();
                break;
            case HorizontalAlign.Right:
                this.AlignRight();
                break;
            case HorizontalAlign.Justify:
                this.JustifyLines();
                break;
        }
        this.ReorderBidiLevels();
        return result;
    }

    /// <summary>
    /// Lays out the list label from mark.Extra().GetOutput() ahead of the paragraph text.
    /// ComputeLayout passes it state.Duplicate(), and on that state it sets tagged, non-kerned,
    /// non-read-only layout over the label runs plus the InsideCodeForFootnotesOrComments bit that
    /// walker and tab code test. Left labels are laid out as they are; centered and right labels
    /// are shifted left by half or all of their width, and with a non-Decimal Fill the last output
    /// item is removed first and laid out again after the shift.
    /// </summary>
    private void LayoutNumbering(DocumentState state)
    {
        ControlNode mark = (ControlNode)((LinkedNode)this).GetDefaultValue();
        if (mark.Extra() == null || mark.Extra().GetOutput().Count == 0)
        {
            return;
        }

        state.isTagged = true;
        state.useKerning = false;
        state.isReadOnly = false;
        state.runs = mark.Extra().GetOutput();
        state.encoding |= EncodingKind.InsideCodeForFootnotesOrComments;

        NodeAxis trailing;
        OptionalSettings numbering = CacheExtensions.GetOrCreate<OptionalSettings>(mark.TertiaryLink().GetNumberingStyle(), state.textStyles);
        HorizontalAlign alignment = numbering.Alignment.Value;
        if (alignment == HorizontalAlign.Left)
        {
            this.LayoutWithBreaks(new FieldWalker(this, state, null), state);
        }
        else
        {
            CellStyleBuilder builder = mark.Extra();

            trailing = null;
            // trailing is taken out so the shift below does not move it; it is added back to the
            // output list afterwards.
            if (numbering.Fill.Value != ILineStyle.Decimal)
            {
                trailing = builder.GetOutput().LastOrDefault();
                if (trailing != null)
                {
                    builder.GetOutput().Remove(trailing);
                }
            }

            this.LayoutWithBreaks(new FieldWalker(this, state, null), state);

            if (base.GetPreviousSiblingInOwner() != null)
            {
                double offset = 0d;
                switch (alignment)
                {
                    case HorizontalAlign.Center:
                        // The offset moves the label so it ends at, or is centered on, its
                        // starting point: a label ending at 20 moves by −20 when right-aligned and
                        // by −10 when centered.
                        offset = -base.GetPreviousSiblingInOwner().GetBounds().GetRight() / 2d;
                        break;
                    case HorizontalAlign.Right:
                        offset = -base.GetPreviousSiblingInOwner().GetBounds().GetRight();
                        break;
                }

                foreach (LinkedNode node in this.Children())
                {
                    Bounds nodeBounds = node.GetBounds();
                    node.SetBounds(new Bounds(
                        nodeBounds.GetLeft() + offset,
                        nodeBounds.GetTop(),
                        nodeBounds.GetWidth(),
                        nodeBounds.GetHeight()));
                }
            }

            if (trailing != null)
            {
                builder.GetOutput().Add(trailing);

                // The walker resumes after the newest child, so only the trailing item is added
                // behind the shifted label.
                this.LayoutWithBreaks(new FieldWalker(this, state, (LayoutItem2)base.GetPreviousSiblingInOwner()), state);
            }
        }

        // The mode bit is cleared again here; the early return happens only before it is set.
        state.encoding &= ~EncodingKind.InsideCodeForFootnotesOrComments;
    }

    /// <summary>
    /// Returns the first placed item from GetChildren(true), starting at the newest child, that is
    /// an ordinary content item (not special, virtual or a ContainerElement) or internal; null
    /// without children. Its right edge serves as the end of the line's content in the tab and
    /// alignment routines.
    /// </summary>
    private LayoutItem2 FindFirstIndentedLine()
    {
        if (this.HasChildren())
        {
            return base.GetPreviousSiblingInOwner().GetChildren(true).Cast<LayoutItem2>()
                .FirstOrDefault(item => (!item.IsSpecial() && !item.IsVirtual() && !(item is ContainerElement) || item.IsInternal()) && item.IsPlaced());
        }

        return null;
    }

    /// <summary>
    /// Used when the flow's Wrap value is set: places runs leftward from offset. A run grows while
    /// the next item keeps at least the starting level (private start) or stays non-private (other
    /// starts); offset drops by the run's width, and the run is moved to begin at the new offset
    /// plus the format's border width. Offset 200 and a 50-wide run at 0 give delta 150, placing it
    /// at 150–200; a 30-wide next run at 50 lands at 120–150.
    /// </summary>
    private static void ShiftRun(LayoutItem2 line, double offset)
    {
        while (line != null)
        {
            LayoutItem2 last = line;

            if (line.IsPrivate())
            {
                while (true)
                {
                    // Here GetBounds on an item yields its bidi level, so the run ends at the
                    // first lower level.
                    LayoutItem2 next = last.GetLeaves(false).Cast<LayoutItem2>()
                        .FirstOrDefault(item => item.IsPlaced() && !(item is ContainerElement));
                    if (next == null || next.GetBounds() < line.GetBounds())
                    {
                        break;
                    }

                    last = next;
                }
            }
            else
            {
                while (true)
                {
                    LayoutItem2 next = last.GetLeaves(false).Cast<LayoutItem2>()
                        .FirstOrDefault(item => item.IsPlaced() && !(item is ContainerElement));
                    if (next == null || next.IsPrivate())
                    {
                        break;
                    }

                    last = next;
                }
            }

            offset = offset - (last.ComputeBounds().GetRight() - line.ComputeBounds().GetLeft());
            double delta = offset + line.GetVisualModel().Storage.Value.GetWidth() - ((LinkedNode)line).GetBounds().GetLeft();

            // The move loop stops at the final node from GetRoots(true) of the run's end, so those
            // nodes move with the run.
            last = (LayoutItem2)last.GetRoots(true).Last();
            foreach (LinkedNode node in line.GetLeaves(true).Where(item => !(item is ContainerElement)))
            {
                Bounds nodeBounds = node.GetBounds();
                node.SetBounds(new Bounds(nodeBounds.GetLeft() + delta, nodeBounds.GetTop(), nodeBounds.GetWidth(), nodeBounds.GetHeight()));

                if (node == last)
                {
                    break;
                }
            }

            line = (LayoutItem2)last.GetLeaves(false).FirstOrDefault(item => !(item is ContainerElement));
        }
    }

    /// <summary>
    /// Right alignment: without Wrap, all children move by the free width, this node's width minus
    /// the content span from the first placed item to the end of content; width 300 and content
    /// 0–120 give a shift of 180. With Wrap, ShiftRun starts from the content span, or from the
    /// full width when there is no content item.
    /// </summary>
    private void AlignRight()
    {
        LayoutItem2 first = this.Children().Cast<LayoutItem2>()
            .FirstOrDefault(item => item.IsPlaced() && !(item is ContainerElement));
        LayoutItem2 indented = this.FindFirstIndentedLine();

        if (((FlowLayoutNode)this.GetOwner().GetOwner()).GetBounds().Wrap.Value)
        {
            double offset;
            if (indented == null)
            {
                offset = ((LinkedNode)this).GetBounds().GetWidth();
            }
            else
            {
                offset = indented.ComputeBounds().GetRight() - first.ComputeBounds().GetLeft();
            }
            ShiftRun(first, offset);
            return;
        }

        double shift;
        if (indented == null)
        {
            shift = ((LinkedNode)this).GetBounds().GetWidth();
        }
        else
        {
            shift = ((LinkedNode)this).GetBounds().GetWidth() -
                (indented.ComputeBounds().GetRight() - first.ComputeBounds().GetLeft());
        }

        foreach (LinkedNode node in this.Children())
        {
            Bounds nodeBounds = node.GetBounds();
            node.SetBounds(new Bounds(nodeBounds.GetLeft() + shift, nodeBounds.GetTop(), nodeBounds.GetWidth(), nodeBounds.GetHeight()));
        }
    }

    /// <summary>
    /// Centering uses half the free width: width 300 and content 120 give a shift of 90. With Wrap,
    /// ShiftRun starts from width minus that half, here 210, so the runs fill 90–210.
    /// </summary>
    private void AlignCenter()
    {
        LayoutItem2 first = this.Children().Cast<LayoutItem2>()
            .FirstOrDefault(item => item.IsPlaced() && !(item is ContainerElement));
        LayoutItem2 indented = this.FindFirstIndentedLine();

        if (((FlowLayoutNode)this.GetOwner().GetOwner()).GetBounds().Wrap.Value)
        {
            double offset;
            if (indented == null)
            {
                offset = ((LinkedNode)this).GetBounds().GetWidth() / 2d;
            }
            else
            {
                double width = ((LinkedNode)this).GetBounds().GetWidth();
                offset = width - (width - (indented.ComputeBounds().GetRight() - first.ComputeBounds().GetLeft())) / 2d;
            }
            ShiftRun(first, offset);
            return;
        }

        double shift;
        if (indented == null)
        {
            shift = ((LinkedNode)this).GetBounds().GetWidth() / 2d;
        }
        else
        {
            shift = (((LinkedNode)this).GetBounds().GetWidth() -
                (indented.ComputeBounds().GetRight() - first.ComputeBounds().GetLeft())) / 2d;
        }

        foreach (LinkedNode node in this.Children())
        {
            Bounds nodeBounds = node.GetBounds();
            node.SetBounds(new Bounds(nodeBounds.GetLeft() + shift, nodeBounds.GetTop(), nodeBounds.GetWidth(), nodeBounds.GetHeight()));
        }
    }

    /// <summary>
    /// Justification widens the static items between the start item and the end of content. The
    /// start is the first ordinary item after the last placed item that HasLayout (or after
    /// base.GetBounds when none), and only static placed items met going from endItem toward it are
    /// counted. On the line ending in the paragraph mark each item only gets back its GetTotalWidth
    /// plus Threshold minus its width, summed, capped by the free width and averaged.
    /// </summary>
    private void JustifyLines()
    {
        LayoutItem2 endItem = this.FindFirstIndentedLine();
        if (endItem != null && !endItem.IsInternal())
        {
            LinkedNode lastText = this.Children().Cast<LayoutItem2>()
                .LastOrDefault(item => item.HasLayout() && item.IsPlaced());
            lastText = lastText == null ? base.GetBounds() : lastText.GetNextSiblingInOwner();

            LayoutItem2 startItem = lastText != null
                ? lastText.GetLeaves(true).Cast<LayoutItem2>()
                    .FirstOrDefault(item => !(item is ContainerElement) && !item.IsStatic() && !item.IsInternal() && item.IsPlaced())
                : null;

            if (startItem != null)
            {
                LinkedNode lastSpace = null;
                int spaceCount = 0;
                foreach (LayoutItem2 item in endItem.GetChildren(true).Cast<LayoutItem2>()
                    .TakeWhile(item => (!item.HasLayout() || !item.IsPlaced()) && item != startItem)
                    .Where(item => item.IsStatic() && item.IsPlaced()))
                {
                    lastSpace = item;
                    spaceCount++;
                }

                if (lastSpace != null)
                {
                    double extra = 0d;
                    if (!((LinkedNode)this).GetDefaultSize())
                    {
                        foreach (TextRun4 space in lastSpace.GetLeaves(true).Cast<LayoutItem2>()
                            .TakeWhile(item => item != endItem)
                            .Where(item => item.IsStatic() && item.IsPlaced()))
                        {
                            extra += space.GetTotalWidth() + space.GetVisualModel().Threshold.Value - ((LinkedNode)space).GetBounds().GetWidth();
                        }
                        extra = Math.Min(extra, Math.Max(0d, ((LinkedNode)this).GetBounds().GetWidth() - endItem.ComputeBounds().GetRight())) / spaceCount;
                    }
                    else
                    {
                        // On other lines the free width is shared evenly: width 300, content
                        // ending at 270 and three static items give 10 each; negative free width
                        // gives 0.
                        extra = Math.Max(0d, (((LinkedNode)this).GetBounds().GetWidth() - endItem.ComputeBounds().GetRight()) / spaceCount);
                    }

                    // Each widened item pushes everything after it by the growing accumulated
                    // amount, so with 10 each, items after the third one move by 30; items after
                    // endItem keep their width but still move.
                    if (extra != 0d)
                    {
                        double accumulated = 0d;
                        bool beforeEnd = true;
                        foreach (LayoutItem2 item in lastSpace.GetLeaves(true))
                        {
                            Bounds itemBounds = ((LinkedNode)item).GetBounds();
                            if ((item.IsStatic() && item.IsPlaced()) & beforeEnd)
                            {
                                item.SetBounds(new Bounds(itemBounds.GetLeft() + accumulated, itemBounds.GetTop(), itemBounds.GetWidth() + extra, itemBounds.GetHeight()));
                                accumulated += extra;
                            }
                            else
                            {
                                item.SetBounds(new Bounds(itemBounds.GetLeft() + accumulated, itemBounds.GetTop(), itemBounds.GetWidth(), itemBounds.GetHeight()));
                            }

                            if (item == endItem)
                            {
                                beforeEnd = false;
                            }
                        }
                    }
                }
            }
        }

        // With Wrap, the justified line is finally placed leftward from the full width.
        if (((FlowLayoutNode)this.GetOwner().GetOwner()).GetBounds().Wrap.Value)
        {
            LayoutItem2 first = this.Children().Cast<LayoutItem2>()
                .FirstOrDefault(item => item.IsPlaced() && !(item is ContainerElement));
            ShiftRun(first, ((LinkedNode)this).GetBounds().GetWidth());
        }
    }

    /// <summary>
    /// Left alignment needs no shift unless Wrap is set, in which case runs are placed leftward
    /// from the full width.
    /// </summary>
    private void AlignLeft()
    {
        if (!((FlowLayoutNode)this.GetOwner().GetOwner()).GetBounds().Wrap.Value)
        {
            return;
        }

        ShiftRun(this.Children().Cast<LayoutItem2>().FirstOrDefault(item => item.IsPlaced() && !(item is ContainerElement)),
            ((LinkedNode)this).GetBounds().GetWidth());
    }

    /// <summary>
    /// Walks the placed items and reorders each private run with ReorderLevel from its current left
    /// edge; ReorderLevel moves item past the run through its ref parameter.
    /// </summary>
    private void ReorderBidiLevels()
    {
        LayoutItem2 item = this.Children().Cast<LayoutItem2>()
            .FirstOrDefault(node => node.IsPlaced() && !(node is ContainerElement));

        while (item != null)
        {
            if (item.IsPrivate())
            {
                ReorderLevel(ref item, item.ComputeBounds().GetLeft());
            }
            else
            {
                item = item.GetLeaves(false).Cast<LayoutItem2>()
                    .FirstOrDefault(node => node.IsPlaced() && !(node is ContainerElement));
            }
        }
    }

    /// <summary>
    /// Rearranges one run of items at or above the level of item so it fills the span it already
    /// occupies, and returns that span; position is the run's left edge in the private branch and
    /// its right edge in the other. In a private run odd-level items are placed from the right end
    /// leftward keeping widths and gaps, while even-level stretches go to a recursive call; the
    /// other branch mirrors this. Each moved item's GetRoots(false) nodes are set to its left edge
    /// with width 0.
    /// </summary>
    private static double ReorderLevel(ref LayoutItem2 item, double position)
    {
        LayoutItem2 last = item;

        while (true)
        {
            LayoutItem2 next = last.GetLeaves(false).Cast<LayoutItem2>()
                .FirstOrDefault(node => node.IsPlaced() && !(node is ContainerElement));
            // GetBounds here is the bidi level, so the run ends at the first item below the
            // starting level.
            if (next == null || next.GetBounds() < item.GetBounds())
            {
                break;
            }

            last = next;
        }

        double span = last.ComputeBounds().GetRight() - item.ComputeBounds().GetLeft();
        byte level = item.GetBounds();

        if (item.IsPrivate())
        {
            double right = position + span;
            LayoutItem2 previous = null;
            double previousRight = 0d;

            while (true)
            {
                // An even level inside a private run is placed by recursion ending at the current
                // right edge, after stepping back by the border width of the item just placed;
                // right then drops by its span.
                if ((item.GetBounds() & 1) == 0)
                {
                    if (previous != null)
                    {
                        right -= previous.GetVisualModel().Storage.Value.GetWidth();
                    }

                    double nested = ReorderLevel(ref item, right);
                    if (item == null || item.GetBounds() < level)
                    {
                        break;
                    }

                    right -= nested;
                    previous = null;
                }
                else
                {
                    Bounds itemBounds = ((LinkedNode)item).GetBounds();
                    double gap;
                    if (previous == null)
                    {
                        // The first odd item uses its border width as gap, later ones the space
                        // they had after the previous item; a 20-wide item with gap 2 and right
                        // 100 goes to 78–98.
                        gap = item.GetVisualModel().Storage.Value.GetWidth();
                    }
                    else
                    {
                        gap = itemBounds.GetLeft() - previousRight;
                    }

                    right = right - (itemBounds.GetWidth() + gap);

                    item.SetBounds(new Bounds(right, itemBounds.GetTop(), itemBounds.GetWidth(), itemBounds.GetHeight()));

                    foreach (LinkedNode child in item.GetRoots(false))
                    {
                        Bounds childBounds = child.GetBounds();
                        child.SetBounds(new Bounds(((LinkedNode)item).GetBounds().GetLeft(), childBounds.GetTop(), 0d, childBounds.GetHeight()));
                    }

                    previousRight = itemBounds.GetRight();
                    previous = item;

                    item = item.GetLeaves(false).Cast<LayoutItem2>()
                        .FirstOrDefault(node => node.IsPlaced() && !(node is ContainerElement));

                    if (previous == last)
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            double left = position - span;
            LayoutItem2 previous = null;
            double previousRight = 0d;

            while (true)
            {
                // Mirror branch: odd items recurse from the current left edge, even items are laid
                // rightward.
                if ((item.GetBounds() & 1) != 0)
                {
                    if (previous != null)
                    {
                        left += previous.GetVisualModel().Storage.Value.GetWidth();
                    }

                    double nested = ReorderLevel(ref item, left);
                    if (item == null || item.GetBounds() < level)
                    {
                        break;
                    }

                    left += nested;
                    previous = null;
                }
                else
                {
                    Bounds itemBounds = ((LinkedNode)item).GetBounds();
                    double gap;
                    if (previous == null)
                    {
                        gap = item.GetVisualModel().Storage.Value.GetWidth();
                    }
                    else
                    {
                        gap = itemBounds.GetLeft() - previousRight;
                    }

                    left = left + gap;

                    item.SetBounds(new Bounds(left, itemBounds.GetTop(), itemBounds.GetWidth(), itemBounds.GetHeight()));

                    foreach (LinkedNode child in item.GetRoots(false))
                    {
                        Bounds childBounds = child.GetBounds();
                        child.SetBounds(new Bounds(((LinkedNode)item).GetBounds().GetLeft(), childBounds.GetTop(), 0d, childBounds.GetHeight()));
                    }

                    left += itemBounds.GetWidth();

                    previousRight = itemBounds.GetRight();
                    previous = item;

                    item = item.GetLeaves(false).Cast<LayoutItem2>()
                        .FirstOrDefault(node => node.IsPlaced() && !(node is ContainerElement));

                    if (previous == last)
                    {
                        break;
                    }
                }
            }
        }

        return span;
    }

    /// <summary>
    /// Lays out this line: the walker resumes after the node returned by base.Unlink, or from the
    /// paragraph start when there is none. On the paragraph's first line a numbered paragraph lays
    /// out its label first, unless the first node is a column or page break. Success is downgraded
    /// to Failed when the line does not end with the paragraph mark. Tagged layout widens this node
    /// to the end of its content; ExitExecution returns before any alignment.
    /// </summary>
    public override LayoutResult ComputeLayout(DocumentState state)
    {
        LayoutItem2 start = (LayoutItem2)base.Unlink();
        FieldWalker walker = new FieldWalker(this, state, start);

        // First-line test: this node IsPlaced, or no sibling before the owner reports true from
        // GetBounds.
        if (((LinkedNode)this).IsPlaced() || !this.GetOwner().GetSiblingsBefore(true).Any(node => (node as LayoutContainer2).GetBounds()))
        {
            if ((((LinkedNode)this).GetDefaultValue() as ControlNode).TertiaryLink().IsNumbered())
            {
                bool startsWithBreak = false;
                if (walker.MoveNext())
                {
                    LineBreak breakNode = walker.GetCurrent() as LineBreak;
                    if (breakNode != null && (breakNode.GetKind() == BreakKind.ColumnBreak || breakNode.GetKind() == BreakKind.PageBreak))
                    {
                        startsWithBreak = true;
                    }
                }

                if (!startsWithBreak)
                {
                    this.LayoutNumbering(state.Duplicate());
                }

                // Reset undoes the peek, so the text walk starts at the same place.
                walker.Reset();
            }
        }

        LayoutResult result = this.LayoutWithBreaks(walker, state);
        if (result == LayoutResult.Success && ((LinkedNode)this).GetDefaultSize())
        {
            result = LayoutResult.Failed;
        }

        if (state.isTagged)
        {
            LayoutItem2 indented = this.FindFirstIndentedLine();
            if (indented != null)
            {
                Bounds ownBounds = ((LinkedNode)this).GetBounds();
                ((LinkedNode)this).SetBounds(new Bounds(
                    ownBounds.GetLeft(),
                    ownBounds.GetTop(),
                    Math.Max(ownBounds.GetWidth(), indented.ComputeBounds().GetRight()),
                    ownBounds.GetHeight()));
            }
        }

        if (result == LayoutResult.ExitExecution)
        {
            return LayoutResult.ExitExecution;
        }

        if (base.GetPreviousSiblingInOwner() is ContainerElement)
        {
            base.GetPreviousSiblingInOwner().GetChildren(true).Last(node => node is ContainerElement).GetDefaultValue();
        }

        switch (((FlowLayoutNode)this.GetOwner().GetOwner()).GetBounds().Anchor.Value)
        {
            case HorizontalAlign.Left:
                this.AlignLeft();
                break;
            case HorizontalAlign.Center:
                this.AlignCenter();
                break;
            case HorizontalAlign.Right:
                this.AlignRight();
                break;
            case HorizontalAlign.Justify:
                this.JustifyLines();
                break;
        }
        this.ReorderBidiLevels();
        return result;
    }

    /// <summary>
    /// Sets this node's vertical extent from the placed items and returns the extra spacing to add.
    /// For Multiple spacing the factor is Width with a floor of 0.06; above 1 the metrics stay
    /// unscaled and the excess only feeds the returned extra, so 1.5 gives factor 1 and extra
    /// factor 0.5, while 0.8 shrinks ascent and descent. Descents are negative and merged with Min,
    /// ascents with Max.
    /// </summary>
    public double ComputeTotalHeight()
    {
        TextStyle style = (this.GetOwner().GetOwner() as FlowLayoutNode).GetBounds();
        double factor = style.Alignment.GetValueOrDefault() != AlignmentMode.Multiple ? 1d : Math.Max(0.06, style.Width.Value);
        double extraFactor = 0d;
        if (factor > 1d)
        {
            extraFactor = factor - 1d;
            factor = 1d;
        }

        double ascent = 0d;
        double descent = 0d;
        double extra = 0d;
        double fallbackAscent = 0d;
        double fallbackDescent = 0d;
        double fallbackExtra = 0d;
        bool hasContent = false;

        foreach (LayoutItem2 item in this.Children().Cast<LayoutItem2>().Where(node => node.IsPlaced() && !(node is ContainerElement)))
        {
            PageRequest format = item.GetVisualModel();
            BoxMetrics metrics = item.GetLayout();
            double itemExtra = extraFactor * metrics.GetRightSpacing();
            double itemAscent = factor * metrics.GetOuterWidth();
            double itemDescent = factor * metrics.GetLeftSpacing();

            // Special, HasLayout, virtual and unresolved items feed separate fallback values that
            // count only when no ordinary item is present, so a line without one still gets a
            // height.
            if (item.IsSpecial() || item.HasLayout() || item.IsVirtual() || item.IsNotResolved())
            {
                fallbackExtra = Math.Max(fallbackExtra, itemExtra);
                fallbackAscent = Math.Max(fallbackAscent, itemAscent);
                fallbackDescent = Math.Min(fallbackDescent, itemDescent);
            }
            else
            {
                hasContent = true;
                // The format's border width is added above and below ordinary items, and twice
                // over, times the extra factor, to the extra.
                double border = factor * format.Storage.Value.GetWidth();
                itemExtra += extraFactor * format.Storage.Value.GetWidth() * 2d;

                // For OffsetLayoutNode and ContentLayout the item's own box can raise the ascent
                // and lower the descent; a BoundsSlot can only raise the ascent to its height plus
                // border.
                if (item is OffsetLayoutNode || item is ContentLayout)
                {
                    double top = ((LinkedNode)item).GetBounds().GetTop() + border;
                    if (top > itemAscent)
                    {
                        itemAscent = top;
                    }
                    itemDescent = Math.Min(itemDescent, itemAscent - ((LinkedNode)item).GetBounds().GetHeight() - border);
                }
                else
                {
                    itemAscent += border;
                    itemDescent -= border;
                    if (item is BoundsSlot)
                    {
                        double height = ((LinkedNode)item).GetBounds().GetHeight() + border;
                        if (height > itemAscent)
                        {
                            itemAscent = height;
                        }
                    }
                }

                extra = Math.Max(extra, itemExtra);
                // RetryDelay shifts both the ascent and the descent of the item.
                ascent = Math.Max(ascent, itemAscent + format.RetryDelay.Value);
                descent = Math.Min(descent, itemDescent + format.RetryDelay.Value);
            }
        }

        if (!hasContent)
        {
            ascent = fallbackAscent;
            descent = fallbackDescent;
            extra = fallbackExtra;
        }

        // Exact line height puts the baseline at 0.8 of the height and ignores the measured
        // values; otherwise the box spans from −ascent, so ascent 10 and descent −3 give top −10
        // and height 13.
        if (style.Alignment.Value == AlignmentMode.Exactly)
        {
            this.SetHeightOfContent(style.Width.Value * 0.8);
            Bounds ownBounds = ((LinkedNode)this).GetBounds();
            ((LinkedNode)this).SetBounds(new Bounds(ownBounds.GetLeft(), 0d, ownBounds.GetWidth(), style.Width.Value));
        }
        else
        {
            this.SetHeightOfContent(ascent);
            Bounds ownBounds = ((LinkedNode)this).GetBounds();
            ((LinkedNode)this).SetBounds(new Bounds(ownBounds.GetLeft(), -ascent, ownBounds.GetWidth(), ascent - descent));
        }

        return extra;
    }

    /// <summary>
    /// Draws a closed rectangle around area with the border's width and color, an automatic or
    /// transparent color drawn black; the path is moved half the pen width outward left and right
    /// and inward at top and bottom.
    /// </summary>
    private void DrawBorder(RenderContext context, PaintState paintState, Bounds area, PageRequest format, AffineMatrix transform)
    {
        double half = format.Storage.Value.GetWidth() / 2d;
        Point2D[] points = new Point2D[]
        {
            new Point2D(area.GetLeft() - half, area.GetTop() + half),
            new Point2D(area.GetRight() + half, area.GetTop() + half),
            new Point2D(area.GetRight() + half, area.GetBottom() - half),
            new Point2D(area.GetLeft() - half, area.GetBottom() - half),
            new Point2D(area.GetLeft() - half, area.GetTop() + half)
        };

        Color color = format.Storage.Value.GetColor();
        DocumentSettings pen = new DocumentSettings(color.IsAutomatic() || color.IsTransparent() ? Color.Black : color);
        pen.SetScale(format.Storage.Value.GetWidth());
        pen.SetHeaderStyle(DashStyle.Solid);
        context.DrawLines(points, pen, null, transform);
    }

    /// <summary>
    /// Draws one underline along area's top, offset by half the thickness. The color is
    /// ScopePolicy, or the text color when that is automatic or transparent; the text color is
    /// ExpiryPolicy, or black in the same case. Double and DoubleWave draw a second copy 2.5
    /// thicknesses lower.
    /// </summary>
    private void DrawUnderline(RenderContext context, PaintState paintState, Bounds area, Alignment2 style, double thickness, PageRequest format, AffineMatrix transform)
    {
        Point2D[] line = new Point2D[]
        {
            new Point2D(area.GetLeft(), area.GetTop() + thickness / 2d),
            new Point2D(area.GetRight(), area.GetTop() + thickness / 2d)
        };

        Color textColor;
        if (!format.ExpiryPolicy.Value.IsAutomatic() && !format.ExpiryPolicy.Value.IsTransparent())
        {
            textColor = format.ExpiryPolicy.Value;
        }
        else
        {
            textColor = Color.Black;
        }

        DashStyle dash;
        switch (style)
        {
            case Alignment2.Dash:
                dash = DashStyle.Dash;
                break;
            case Alignment2.DotDash:
                dash = DashStyle.DashDot;
                break;
            case Alignment2.DotDotDash:
                dash = DashStyle.DashDotDot;
                break;
            case Alignment2.Dotted:
                dash = DashStyle.Dot;
                break;
            default:
                dash = DashStyle.Solid;
                break;
        }

        Color lineColor;
        if (!format.ScopePolicy.Value.IsAutomatic() && !format.ScopePolicy.Value.IsTransparent())
        {
            lineColor = format.ScopePolicy.Value;
        }
        else
        {
            lineColor = textColor;
        }

        DocumentSettings pen = new DocumentSettings(lineColor);
        pen.SetScale(thickness);
        pen.SetHeaderStyle(dash);

        if (style == Alignment2.DoubleWave || style == Alignment2.Wave)
        {
            // The wave has one segment per two thicknesses of width; each curve spans two segments
            // and its control point alternates two thicknesses above and below the line, so width
            // 40 and thickness 1 give 20 segments of 2 and 10 curves.
            int segments = (int)((area.GetRight() - area.GetLeft()) / (2d * thickness));
            double step = (area.GetRight() - area.GetLeft()) / segments;
            IElementSink wave = new IElementSink(new SizeD(1d, 1d));
            wave.BeginAt(new Point2D(area.GetLeft(), area.GetTop()));
            for (int i = 0; i < segments; i += 2)
            {
                wave.CurveTo(
                    new Point2D(area.GetLeft() + step * (i + 1), area.GetTop() + 2d * thickness * (i % 4 - 1)),
                    new Point2D(area.GetLeft() + step * (i + 2), area.GetTop()));
            }
            context.DrawLines(wave, pen, null, transform);
            if (style == Alignment2.DoubleWave)
            {
                AffineMatrix shifted = transform.Clone();
                shifted.Translate(0d, thickness * 2.5);
                context.DrawLines(wave, pen, null, shifted);
            }
        }
        else
        {
            context.DrawLines(line, pen, null, transform);
            if (style == Alignment2.Double)
            {
                line[0] = new Point2D(line[0].GetX(), line[0].GetY() + thickness * 2.5);
                line[1] = new Point2D(line[1].GetX(), line[1].GetY() + thickness * 2.5);
                context.DrawLines(line, pen, null, transform);
            }
        }
    }

    /// <summary>
    /// Strikeout uses ExpiryPolicy or black; IsCompressed draws two lines two thicknesses apart
    /// around the position, otherwise one line half a thickness below it.
    /// </summary>
    private void DrawStrikeout(RenderContext context, PaintState paintState, Bounds area, double thickness, PageRequest format, AffineMatrix transform)
    {
        Color color;
        if (!format.ExpiryPolicy.Value.IsAutomatic() && !format.ExpiryPolicy.Value.IsTransparent())
        {
            color = format.ExpiryPolicy.Value;
        }
        else
        {
            color = Color.Black;
        }

        DocumentSettings pen = new DocumentSettings(color);
        pen.SetScale(thickness);
        pen.SetHeaderStyle(DashStyle.Solid);

        if (format.IsCompressed.Value)
        {
            Point2D[] upper = new Point2D[] { new Point2D(area.GetLeft(), area.GetTop() - thickness / 2d), new Point2D(area.GetRight(), area.GetTop() - thickness / 2d) };
            Point2D[] lower = new Point2D[] { new Point2D(area.GetLeft(), area.GetTop() + thickness * 1.5), new Point2D(area.GetRight(), area.GetTop() + thickness * 1.5) };
            context.DrawLines(upper, pen, null, transform);
            context.DrawLines(lower, pen, null, transform);
            return;
        }

        Point2D[] single = new Point2D[] { new Point2D(area.GetLeft(), area.GetTop() + thickness / 2d), new Point2D(area.GetRight(), area.GetTop() + thickness / 2d) };
        context.DrawLines(single, pen, null, transform);
    }

    /// <summary>
    /// Lays this line out again at paint time with a fresh DocumentState whose navigation and
    /// section come from paintState, so Page fields get the page being painted. IsEnabled(true) is
    /// called on the root flags, and MoveNext runs ProcessField while root.IsEnabled() holds; all
    /// caches start empty and a new TextShaper does the shaping, released at the end of the using
    /// block.
    /// </summary>
    private void RelayoutPageNumbers(PaintState paintState)
    {
        using (TextShaper shaper = new TextShaper())
        {
            DocumentState state = new DocumentState();
            FlagSet flags = new FlagSet();
            flags.IsEnabled(true);
            state.root = flags;
            state.resources = paintState.Resources;
            state.navigation = paintState.Navigation;
            state.outlines = (TableCell)((LinkedNode)this).GetAncestors(false).FirstOrDefault(node => node is TableCell);
            state.pages = paintState.Pages;
            state.runs = ((ControlNode)((LinkedNode)this).GetDefaultValue()).Context2();
            state.isTagged = true;
            state.compression = new IndexedValue();
            state.glyphMaps = new Dictionary<OrderedItemList, AngleValue[]>();
            state.patterns = new Dictionary<FlagValueSet, Border2[]>();
            state.shadings = new Dictionary<BoundNode, PageRequest>();
            state.brushes = new Dictionary<BoundNode, TextStyle>();
            state.textStyles = new Dictionary<BoundNode, OptionalSettings>();
            state.layers = new Dictionary<BoundNode, NullableSettingsSet>();
            state.markers = new Dictionary<BoundNode, StyleOptions>();
            state.gradients = new Dictionary<BoundNode, RenderOptions4>();
            state.filter = shaper;

            if (((LinkedNode)this).GetDefaultValue().Ancestors(false).Any(node => node is FlattenedRuns))
            {
                state.encoding |= EncodingKind.FlattenedRunsPresent;
            }

            // When an earlier PageLayoutEngine from GetRoots(false) has children, the
            // GetDefaultValue of its base GetBounds node goes into state.compression, with the row
            // index for a text item; MoveNext returns false on reaching that position, so the
            // relayout stops there. A RootLayoutNode is not recorded.
            PageLayoutEngine previous = this.GetRoots(false).FirstOrDefault(node => node is PageLayoutEngine && ((PageLayoutEngine)node).HasChildren()) as PageLayoutEngine;
            LinkedNode lastItem = null;
            if (previous != null)
            {
                lastItem = ((LayoutNode2)previous).GetBounds();
                if (!(lastItem is RootLayoutNode))
                {
                    state.compression.Value = lastItem.GetDefaultValue();
                    TextRun4 text = lastItem as TextRun4;
                    if (text != null)
                    {
                        state.compression.Index = text.GetRowIndex();
                    }
                }
            }

            // Bounds of ContainerElement children are saved by their DrawableShape and written
            // back to the matching new elements after relayout, so those elements keep their
            // positions.
            Dictionary<DrawableShape, Bounds?> fieldBounds = new Dictionary<DrawableShape, Bounds?>();
            foreach (ContainerElement element in this.Children().Where(node => node is ContainerElement))
            {
                fieldBounds[(DrawableShape)((LinkedNode)element).GetDefaultValue()] = ((BoundsSlot)element).GetBounds();
            }

            this.InvalidateFirstChild();
            this.ComputeLayout(state);

            foreach (KeyValuePair<DrawableShape, Bounds?> entry in fieldBounds)
            {
                ContainerElement element = this.Children().FirstOrDefault(node => ReferenceEquals(node.GetDefaultValue(), entry.Key)) as ContainerElement;
                if (element != null)
                {
                    element.SetBounds(entry.Value);
                }
            }

            // Afterwards the node returned by base.Unlink is connected to the recorded node with
            // ConnectTo.
            if (lastItem != null)
            {
                LinkedNode first = base.Unlink();
                if (first != null)
                {
                    first.ConnectTo(lastItem);
                }
            }
        }
    }

    /// <summary>
    /// Paints the placed items in this node's coordinates plus the decorations that span them.
    /// Consecutive items share one link area, border area, underline and strikeout while their
    /// formats agree and IsPrivate does not change; a change draws the finished area with the
    /// previous format and starts a new one, and all open areas are drawn after the loop, so a
    /// finished decoration is drawn after the items it covers.
    /// </summary>
    public override void RenderChildren(RenderContext context, PaintState paintState, AffineMatrix transform)
    {
        if (!this.HasChildren())
        {
            return;
        }

        transform = transform.Clone();
        transform.Translate(((LinkedNode)this).GetBounds().GetLeft(), ((LinkedNode)this).GetBounds().GetTop());

        // A relayout happens only when one of the fields that set hasPageNumbers was met and some
        // child IsProtected.
        if (this.hasPageNumbers)
        {
            if (this.Children().Any(node => (node as LayoutItem2).IsProtected()))
            {
                this.RelayoutPageNumbers(paintState);
            }
        }

        Bounds? borderArea = null;
        Bounds? underlineArea = null;
        Bounds? strikeArea = null;
        Bounds? linkArea = null;
        Alignment2 underlineStyle = Alignment2.None;
        LayoutItem2 previousItem = null;
        PageRequest previousFormat = null;
        double previousBaseline = this.GetBounds();
        double underlineThickness = 0d;
        double strikeThickness = 0d;
        HyperlinkField currentLink = null;

        // Painting stops at stopItem, the last of the virtual or special items that
        // GetChildren(true) yields first from the newest child; that newest child is painted after
        // the loop if it IsSpecial.
        LayoutItem2 stopItem = base.GetPreviousSiblingInOwner().GetChildren(true).Cast<LayoutItem2>()
            .TakeWhile(item => item.IsVirtual() || item.IsSpecial())
            .LastOrDefault();

        foreach (LayoutItem2 item in this.Children().Cast<LayoutItem2>().Where(node => node.IsPlaced() && !(node is ContainerElement)))
        {
            if (item == stopItem)
            {
                break;
            }

            PageRequest format = item.GetVisualModel();
            BoxMetrics metrics = item.GetLayout();
            // Baselines are measured down from heightOfContent and moved by the format's
            // RetryDelay, the same amount ComputeTotalHeight added.
            double baseline = this.GetBounds() - format.RetryDelay.Value;
            Alignment2 underline = format.Mode.Value;
            HyperlinkField link = ((LinkedNode)item).GetDefaultValue().Ancestors(false).FirstOrDefault(node => node is HyperlinkField) as HyperlinkField;
            Bounds itemBounds = ((LinkedNode)item).GetBounds();

            if (link != null)
            {
                // A new link area starts, after the old one is closed with AddLinkArea, when the
                // hyperlink changes or IsPrivate flips.
                if (link != currentLink || previousItem != null && previousItem.IsPrivate() != item.IsPrivate())
                {
                    if (currentLink != null)
                    {
                        context.AddLinkArea(linkArea.Value, transform);
                    }
                    linkArea = null;
                    context.BeginLink(link);
                }
                currentLink = link;

                // Link and border areas reach from the ascent plus border above the baseline to
                // the descent plus border below it, with the top kept between 0 and
                // heightOfContent and the bottom between heightOfContent and this node's height;
                // heightOfContent 10, height 14, baseline 10, ascent 8, border 1 and descent −3
                // give top 1 and bottom 14.
                double top = Math.Min(Math.Max(0d, baseline - metrics.GetOuterWidth() - format.Storage.Value.GetWidth()), this.GetBounds());
                double bottom = Math.Max(Math.Min(((LinkedNode)this).GetBounds().GetHeight(), baseline - metrics.GetLeftSpacing() + format.Storage.Value.GetWidth()), this.GetBounds());
                if (linkArea.HasValue)
                {
                    Bounds current = linkArea.Value;
                    top = Math.Min(top, current.GetTop());
                    bottom = Math.Max(bottom, current.GetBottom());
                    double left = Math.Min(current.GetLeft(), itemBounds.GetLeft());
                    double right = Math.Max(current.GetRight(), itemBounds.GetRight());
                    linkArea = new Bounds(left, top, right - left, bottom - top);
                }
                else
                {
                    linkArea = new Bounds(itemBounds.GetLeft(), top, itemBounds.GetWidth(), bottom - top);
                }
            }
            else if (currentLink != null)
            {
                context.AddLinkArea(linkArea.Value, transform);
                currentLink = null;
            }

            if (borderArea.HasValue)
            {
                if (format.Storage != previousFormat.Storage || item.IsPrivate() != previousItem.IsPrivate())
                {
                    this.DrawBorder(context, paintState, borderArea.Value, previousFormat, transform);
                    borderArea = null;
                }
            }

            if (format.Storage.Value.GetKind() != EdgeKind.None && format.Storage.Value.GetKind() != EdgeKind.Nil)
            {
                double top = Math.Min(Math.Max(0d, baseline - metrics.GetOuterWidth() - format.Storage.Value.GetWidth()), this.GetBounds());
                double bottom = Math.Max(Math.Min(((LinkedNode)this).GetBounds().GetHeight(), baseline - metrics.GetLeftSpacing() + format.Storage.Value.GetWidth()), this.GetBounds());
                if (borderArea.HasValue)
                {
                    Bounds current = borderArea.Value;
                    top = Math.Min(top, current.GetTop());
                    bottom = Math.Max(bottom, current.GetBottom());
                    double left = Math.Min(current.GetLeft(), itemBounds.GetLeft());
                    double right = Math.Max(current.GetRight(), itemBounds.GetRight());
                    borderArea = new Bounds(left, top, right - left, bottom - top);
                }
                else
                {
                    borderArea = new Bounds(itemBounds.GetLeft(), top, itemBounds.GetWidth(), bottom - top);
                }
            }

            // Underline and strikeout positions use the baseline moved by GetExtraSpace, unlike
            // border and link areas.
            baseline -= metrics.GetExtraSpace();

            if (underlineArea.HasValue)
            {
                // An underline continues across items with the same Mode, ScopePolicy and
                // IsPrivate; in Words mode a static item interrupts it and gets none.
                bool continues = format.Mode == previousFormat.Mode &&
                    !(format.ScopePolicy != previousFormat.ScopePolicy) &&
                    (underline != Alignment2.Words || !item.IsStatic()) &&
                    previousItem.IsPrivate() == item.IsPrivate();
                if (!continues)
                {
                    this.DrawUnderline(context, paintState, underlineArea.Value, underlineStyle, underlineThickness, previousFormat, transform);
                    underlineArea = null;
                    underlineStyle = Alignment2.None;
                    underlineThickness = 0d;
                }
            }

            if (underline != Alignment2.None)
            {
                if (underline != Alignment2.Words || !item.IsStatic())
                {
                    double position = baseline - metrics.GetSource().GetUnderlinePosition() * metrics.GetBottomSpacing();
                    double thickness = metrics.GetSource().GetUnderlineThickness() * metrics.GetBottomSpacing();
                    if (!underlineArea.HasValue)
                    {
                        underlineArea = new Bounds(itemBounds.GetLeft(), position, itemBounds.GetWidth(), 0d);
                        underlineThickness = thickness;
                    }
                    else
                    {
                        Bounds current = underlineArea.Value;
                        // Within a continuing style, pieces merge when both this and the previous
                        // baseline are at most heightOfContent or the positions match, keeping the
                        // larger position and thickness; otherwise the piece so far is drawn and a
                        // new one starts.
                        if (baseline <= this.GetBounds() && previousBaseline <= this.GetBounds() || current.GetTop() == position)
                        {
                            double left = Math.Min(current.GetLeft(), itemBounds.GetLeft());
                            double right = Math.Max(current.GetRight(), itemBounds.GetRight());
                            underlineArea = new Bounds(left, Math.Max(current.GetTop(), position), right - left, 0d);
                            underlineThickness = Math.Max(underlineThickness, thickness);
                        }
                        else
                        {
                            this.DrawUnderline(context, paintState, underlineArea.Value, underlineStyle, underlineThickness, previousFormat, transform);
                            underlineArea = new Bounds(itemBounds.GetLeft(), position, itemBounds.GetWidth(), 0d);
                            underlineThickness = thickness;
                        }
                    }
                    underlineStyle = underline;
                }
            }

            if (strikeArea.HasValue)
            {
                // A strikeout continues while IsAsync, IsCompressed, ExpiryPolicy and IsPrivate
                // stay the same; a change of position or thickness also draws the piece so far.
                bool continues = format.IsAsync == previousFormat.IsAsync &&
                    format.IsCompressed == previousFormat.IsCompressed &&
                    !(format.ExpiryPolicy != previousFormat.ExpiryPolicy) &&
                    previousItem.IsPrivate() == item.IsPrivate();
                if (!continues)
                {
                    this.DrawStrikeout(context, paintState, strikeArea.Value, strikeThickness, previousFormat, transform);
                    strikeArea = null;
                    strikeThickness = 0d;
                }
            }

            if (format.IsAsync.Value || format.IsCompressed.Value)
            {
                double position = baseline - metrics.GetSource().GetStrikeoutPosition() * metrics.GetBottomSpacing();
                double thickness = metrics.GetSource().GetStrikeoutThickness() * metrics.GetBottomSpacing();
                if (!strikeArea.HasValue)
                {
                    strikeArea = new Bounds(itemBounds.GetLeft(), position, itemBounds.GetWidth(), 0d);
                    strikeThickness = thickness;
                }
                else
                {
                    Bounds current = strikeArea.Value;
                    if (current.GetTop() != position || thickness != strikeThickness)
                    {
                        this.DrawStrikeout(context, paintState, strikeArea.Value, strikeThickness, previousFormat, transform);
                        strikeArea = new Bounds(itemBounds.GetLeft(), position, itemBounds.GetWidth(), 0d);
                        strikeThickness = thickness;
                    }
                    else
                    {
                        double left = Math.Min(current.GetLeft(), itemBounds.GetLeft());
                        double right = Math.Max(current.GetRight(), itemBounds.GetRight());
                        strikeArea = new Bounds(left, position, right - left, 0d);
                    }
                }
            }

            // Items are painted in order, so decoration areas closed by this item are drawn before
            // its own content.
            item.RenderChildren(context, paintState, transform);
            previousItem = item;
            previousFormat = format;
            previousBaseline = baseline;
        }

        if (borderArea.HasValue)
        {
            this.DrawBorder(context, paintState, borderArea.Value, previousFormat, transform);
        }
        if (underlineArea.HasValue)
        {
            this.DrawUnderline(context, paintState, underlineArea.Value, underlineStyle, underlineThickness, previousFormat, transform);
        }
        if (strikeArea.HasValue)
        {
            this.DrawStrikeout(context, paintState, strikeArea.Value, strikeThickness, previousFormat, transform);
        }
        if (currentLink != null)
        {
            context.AddLinkArea(linkArea.Value, transform);
        }
        if ((base.GetPreviousSiblingInOwner() as LayoutItem2).IsSpecial())
        {
            base.GetPreviousSiblingInOwner().RenderChildren(context, paintState, transform);
        }
    }

    public override string ToString()
    {
        return string.Concat(this.Children().OfType<LayoutItem2>().Select(item => item.ToString()));
    }

    /// <summary>
    /// A cursor over the paragraph's content that enters hyperlinks, fields, definitions, note
    /// references and merge fields and emits text one UTF-16 unit at a time plus the nodes layout
    /// handles itself. Each emitted position has one bidi level, computed for the rest of the walk
    /// in Initialize, and StepBack makes the next MoveNext return the same position again. Content
    /// failing the revision or IsReadOnly style tests is skipped, and the walk stops at the
    /// position in state.compression.
    /// </summary>
    private sealed class FieldWalker
    {
        private PageLayoutEngine owner;
        /// <summary>
        /// One level per emitted position in walk order; levelIndex rises on every MoveNext that
        /// yields a new position, so the two must stay in step.
        /// </summary>
        private byte[] levels;
        /// <summary>
        /// startRun, startIndex and startItems are the position Reset restores; since MoveNext
        /// moves on before reading, the walk resumes right after it.
        /// </summary>
        private TreeNode2 startRun;
        private int startIndex;
        private int levelIndex;
        /// <summary>
        /// Set by StepBack; the next MoveNext clears it and returns true without moving.
        /// </summary>
        private bool repeatCurrent;
        private DocumentState state;
        private TreeNode2 current;
        private int charIndex;
        /// <summary>
        /// The collection being walked; null once the walk has ended.
        /// </summary>
        private LinkCollection items;
        private LinkCollection startItems;

        public FieldWalker(PageLayoutEngine owner, DocumentState state, LayoutItem2 start)
        {
            this.Initialize(owner, state, start);
        }

        public DocumentState GetState()
        {
            return this.state;
        }

        private void SetState(DocumentState value)
        {
            this.state = value;
        }

        public TreeNode2 GetCurrent()
        {
            return this.current;
        }

        private void SetCurrent(TreeNode2 value)
        {
            this.current = value;
        }

        public int GetCharIndex()
        {
            return this.charIndex;
        }

        private void SetCharIndex(int value)
        {
            this.charIndex = value;
        }

        /// <summary>
        /// Reads the character at the current index, upper-cased when IsCachingEnabled or
        /// IsNotified is set on its format; a current node other than a TextRun5 throws.
        /// </summary>
        public char GetChar()
        {
            TextRun5 text = this.GetCurrent() as TextRun5;
            if (text == null)
            {
                throw new InvalidOperationException();
            }

            PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(text.Style(), this.GetState().shadings);
            if (format.IsCachingEnabled.Value || format.IsNotified.Value)
            {
                return char.ToUpper(text.TextBuffer()[this.GetCharIndex()]);
            }

            return text.TextBuffer()[this.GetCharIndex()];
        }

        public byte GetLevel()
        {
            return this.levels[this.levelIndex];
        }

        /// <summary>
        /// Advances to the next position and returns whether there is one. Text runs yield one
        /// position per UTF-16 unit, node kinds that layout handles directly yield one position,
        /// and containers are entered by switching items to their children. At the end of a nested
        /// collection the walk climbs to the node after its owner; reaching the paragraph's
        /// ControlNode leaves it current and returns false.
        /// </summary>
        public bool MoveNext()
        {
            if (this.repeatCurrent)
            {
                this.repeatCurrent = false;
                return true;
            }

            if (this.items == null)
            {
                return false;
            }

            // First call: start at the first item with both indices at −1, so the first text unit
            // gets char index 0 and level index 0.
            if (this.GetCurrent() == null)
            {
                this.SetCurrent(((IEnumerable<NodeAxis>)this.items).FirstOrDefault());
                this.levelIndex = -1;
                this.SetCharIndex(-1);
            }
            else if (!(this.GetCurrent() is TextRun5))
            {
                this.SetCurrent(this.GetCurrent().Next());
                this.SetCharIndex(-1);
            }

            while (true)
            {
                NodeAxis node = this.GetCurrent() as NodeAxis;
                if (node != null)
                {
                    // Deleted and moved-from content is skipped unless root.IsReadOnly() holds,
                    // while inserted and moved-to content is always kept.
                    if (this.GetState().root.IsReadOnly() || node.IsInserted() || node.IsMovedTo() || !node.IsDeleted() && !node.IsMovedFrom())
                    {
                        TextRun5 text = node as TextRun5;
                        if (text != null)
                        {
                            // Text is read in list-label mode, when the root is locked, or when
                            // its style is not IsReadOnly; the compression test ends the walk once
                            // the index reaches the recorded row index.
                            if ((this.GetState().encoding & EncodingKind.InsideCodeForFootnotesOrComments) == EncodingKind.InsideCodeForFootnotesOrComments
                                || this.GetState().root.IsLocked()
                                || !CacheExtensions.GetOrCreate<PageRequest>(text.Style(), this.GetState().shadings).IsReadOnly.GetValueOrDefault(false))
                            {
                                this.SetCharIndex(this.GetCharIndex() + 1);

                                if (ReferenceEquals(this.GetState().compression?.Value, text) &&
                                    this.GetCharIndex() >= this.GetState().compression.Index)
                                {
                                    this.items = null;
                                    return false;
                                }

                                if (this.GetCharIndex() < text.TextBuffer().GetLength())
                                {
                                    this.levelIndex++;
                                    return true;
                                }

                                // Past the run's end the index resets and the loop goes on to the
                                // next node.
                                this.SetCharIndex(-1);
                            }
                        }
                        else
                        {
                            if (ReferenceEquals(this.GetState().compression?.Value, this.GetCurrent()))
                            {
                                this.items = null;
                                return false;
                            }

                            SceneNode2 fieldChar = node as SceneNode2;
                            LineBreak breakNode = node as LineBreak;
                            HyperlinkField link = node as HyperlinkField;
                            ControlDefinition definition = node as ControlDefinition;
                            FieldNode field = node as FieldNode;
                            ContainerElement2 reference = node as ContainerElement2;
                            ImageReference image = node as ImageReference;

                            if (fieldChar != null)
                            {
                                if (this.GetState().root.IsLocked() || !CacheExtensions.GetOrCreate<PageRequest>(fieldChar.Context2(), this.GetState().shadings).IsReadOnly.GetValueOrDefault(false))
                                {
                                    this.levelIndex++;
                                    return true;
                                }
                            }
                            else if (breakNode != null)
                            {
                                bool hidden = !this.GetState().root.IsLocked() &&
                                    CacheExtensions.GetOrCreate<PageRequest>(breakNode.GetStyle(), this.GetState().shadings).IsReadOnly.GetValueOrDefault(false);

                                switch (breakNode.GetKind())
                                {
                                    // Page breaks are emitted only with useKerning and no
                                    // state.outlines; column breaks only with useKerning; section
                                    // breaks always; line breaks, carriage returns, dates and
                                    // times unless hidden is true.
                                    case BreakKind.PageBreak:
                                        if (!this.GetState().useKerning || this.GetState().outlines != null)
                                        {
                                            break;
                                        }
                                        this.levelIndex++;
                                        return true;
                                    case BreakKind.ColumnBreak:
                                        if (!this.GetState().useKerning)
                                        {
                                            break;
                                        }
                                        this.levelIndex++;
                                        return true;
                                    case BreakKind.SectionBreak:
                                        this.levelIndex++;
                                        return true;
                                    case BreakKind.LineBreak:
                                    case BreakKind.CarriageReturn:
                                    case BreakKind.Date:
                                    case BreakKind.Time:
                                        if (hidden)
                                        {
                                            break;
                                        }
                                        this.levelIndex++;
                                        return true;
                                    // A merge field is refilled with deep copies of the
                                    // decorations of the reference held by the nearest
                                    // ClippedLayer ancestor, each restyled from the merge field's
                                    // style, and the walk enters those copies; without such a
                                    // layer it is skipped.
                                    case BreakKind.MergeField:
                                        if (hidden)
                                        {
                                            break;
                                        }

                                        ClippedLayer layer = ((LinkedNode)this.owner).GetAncestors(false).FirstOrDefault(item => item is ClippedLayer) as ClippedLayer;
                                        if (layer == null)
                                        {
                                            break;
                                        }

                                        breakNode.GetItems().Clear();
                                        foreach (NodeAxis source in layer.GetBounds().Brush.GetDecorations())
                                        {
                                            TextRun5 copy = (TextRun5)source.CloneNode(true);
                                            copy.Style(breakNode.GetStyle().Clone());
                                            breakNode.GetItems().Add(copy);
                                        }

                                        this.items = breakNode.GetItems();
                                        this.SetCurrent(((IEnumerable<NodeAxis>)breakNode.GetItems()).FirstOrDefault());
                                        continue;
                                }
                            }
                            else if (link != null)
                            {
                                // A hyperlink is entered after being registered in HyperlinkPages
                                // with a null value.
                                if (this.GetState().fonts != null)
                                {
                                    this.GetState().fonts.HyperlinkPages()[link] = null;
                                }

                                this.items = link.Children();
                                this.SetCurrent(((IEnumerable<NodeAxis>)link.Children()).FirstOrDefault());
                                continue;
                            }
                            else if (definition != null)
                            {
                                if (this.GetState().root.IsLocked() || !CacheExtensions.GetOrCreate<PageRequest>(definition.GetDefinition().GetStyle(), this.GetState().shadings).IsReadOnly.GetValueOrDefault(false))
                                {
                                    // With root.IsPinned(), the five separator and continuation
                                    // kinds are emitted whole; every other definition is entered.
                                    if (this.GetState().root.IsPinned())
                                    {
                                        if (definition.GetContainerKind() == ContainerKind2.FootnoteSeparator ||
                                            definition.GetContainerKind() == ContainerKind2.FootnoteContinuationNotice ||
                                            definition.GetContainerKind() == ContainerKind2.FootnoteContinuationSeparator ||
                                            definition.GetContainerKind() == ContainerKind2.EndnoteSeparator ||
                                            definition.GetContainerKind() == ContainerKind2.EndnoteContinuationNotice)
                                        {
                                            this.levelIndex++;
                                            return true;
                                        }
                                    }

                                    this.items = definition.GetItems();
                                    this.SetCurrent(((IEnumerable<NodeAxis>)definition.GetItems()).FirstOrDefault());
                                    continue;
                                }
                            }
                            else if (field != null)
                            {
                                if (this.GetState().root.IsLocked() || !CacheExtensions.GetOrCreate<PageRequest>(field.GetProperties(), this.GetState().shadings).IsReadOnly.GetValueOrDefault(false))
                                {
                                    // ProcessField runs before the arguments are entered, so
                                    // rebuilt arguments are what gets walked.
                                    if (this.GetState().root.IsEnabled())
                                    {
                                        this.owner.ProcessField(field, this.GetState());
                                    }

                                    // With root.IsHidden(), form check boxes, drop-downs and text
                                    // fields are emitted whole instead of entered.
                                    if (this.GetState().root.IsHidden())
                                    {
                                        if (field.GetKind() == FieldType.FormCheckBox ||
                                            field.GetKind() == FieldType.FormDropDown ||
                                            field.GetKind() == FieldType.FormText)
                                        {
                                            this.levelIndex++;
                                            return true;
                                        }
                                    }

                                    this.items = field.GetArguments();
                                    this.SetCurrent(((IEnumerable<NodeAxis>)field.GetArguments()).FirstOrDefault());
                                    continue;
                                }
                            }
                            else if (reference != null)
                            {
                                // References are handled only with useSmoothing. One whose
                                // Context2 is default is numbered as a footnote when state.images
                                // exists, others as endnotes when state.forms exists, and then its
                                // rebuilt decorations are entered.
                                if (this.GetState().useSmoothing &&
                                    (this.GetState().root.IsLocked() || !CacheExtensions.GetOrCreate<PageRequest>(reference.GetLayout(), this.GetState().shadings).IsReadOnly.GetValueOrDefault(false)))
                                {
                                    this.GetState().encoding |= EncodingKind.ReferenceEncountered;

                                    if (reference.Context2() == default)
                                    {
                                        if (this.GetState().images != null)
                                        {
                                            this.owner.NumberFootnote(reference, this.GetState());
                                        }
                                    }
                                    else if (this.GetState().forms != null)
                                    {
                                        this.owner.NumberEndnote(reference, this.GetState());
                                    }

                                    this.items = reference.GetDecorations();
                                    this.SetCurrent(((IEnumerable<NodeAxis>)reference.GetDecorations()).FirstOrDefault());
                                    continue;
                                }
                            }
                            else if (image != null && this.GetState().fonts != null)
                            {
                                // Image references are not emitted; their key is mapped to the
                                // current navigation state in BookmarkPages.
                                this.GetState().fonts.BookmarkPages()[image.GetKey()] = this.GetState().navigation;
                            }
                        }
                    }
                }
                else
                {
                    // Out of items: the walk ends when the collection has no owner, in list-label
                    // mode, or when the owner has no parent.
                    TreeNode2 parent = this.items.Owner();
                    if (parent == null ||
                        (this.GetState().encoding & EncodingKind.InsideCodeForFootnotesOrComments) == EncodingKind.InsideCodeForFootnotesOrComments ||
                        parent.Parent() == null)
                    {
                        this.SetCurrent(null);
                        this.items = null;
                        return false;
                    }

                    // Reaching the paragraph's ControlNode ends the walk but leaves it current,
                    // which LayoutRuns reads to append the paragraph item.
                    ControlNode paragraphMark = parent as ControlNode;
                    if (paragraphMark != null)
                    {
                        this.items = null;
                        this.SetCurrent(paragraphMark);
                        return false;
                    }

                    this.GetState().encoding &= EncodingKind.FlattenedRunsPresent;

                    // Otherwise the walk climbs back to the owner's collection and continues after
                    // the owner.
                    this.items = (LinkCollection)parent.Parent();
                    this.SetCurrent(parent.Next());
                    continue;
                }

                this.SetCurrent(this.GetCurrent().Next());
            }
        }

        /// <summary>
        /// Returns to the start given to Initialize; with a text start the next MoveNext reads the
        /// unit after startIndex.
        /// </summary>
        public void Reset()
        {
            this.items = this.startItems;
            this.SetCurrent(this.startRun);
            this.SetCharIndex(this.startIndex);
            this.levelIndex = -1;
            this.repeatCurrent = false;
        }

        public void StepBack()
        {
            this.repeatCurrent = true;
        }

        /// <summary>
        /// Two formats count as one font block when Region, Variant and Locale are equal as
        /// strings.
        /// </summary>
        private static bool HaveSameFonts(PageRequest first, PageRequest second)
        {
            return
                string.Equals(first.Region, second.Region) &&
                string.Equals(first.Variant, second.Variant) &&
                string.Equals(first.Locale, second.Locale);
        }

        /// <summary>
        /// Sets the start, walks the rest of the paragraph once to compute the levels, then resets.
        /// A start is used unless it is internal outside list-label mode; otherwise the walk begins
        /// at state.runs. Because the pre-walk calls MoveNext, field processing and note numbering
        /// happen during it, and the encoding bits it sets are cleared afterwards.
        /// </summary>
        public void Initialize(PageLayoutEngine owner, DocumentState state, LayoutItem2 start)
        {
            this.owner = owner;
            this.SetState(state);
            this.levelIndex = -1;
            this.SetCharIndex(-1);
            this.startIndex = -1;

            bool fromBeginning = true;
            if (start != null)
            {
                if (!start.IsInternal() || (state.encoding & EncodingKind.InsideCodeForFootnotesOrComments) == EncodingKind.InsideCodeForFootnotesOrComments)
                {
                    this.items = ((LinkedNode)start).GetDefaultValue().Parent() as LinkCollection;
                    this.startItems = this.items;

                    TextRun4 text = start as TextRun4;
                    if (text != null)
                    {
                        TreeNode2 run = ((LinkedNode)text).GetDefaultValue();
                        this.SetCurrent(run);
                        this.startRun = run;
                        int index = text.GetRowIndex();
                        this.SetCharIndex(index);
                        this.startIndex = index;
                    }
                    else
                    {
                        TreeNode2 run = ((LinkedNode)start).GetDefaultValue();
                        this.SetCurrent(run);
                        this.startRun = run;
                    }

                    fromBeginning = false;
                }
            }

            if (fromBeginning)
            {
                this.items = (LinkCollection)this.GetState().runs;
                this.startItems = this.items;
                this.SetCurrent(null);
                this.startRun = null;
            }

            this.repeatCurrent = false;

            // Code points are grouped into blocks of one font and sent to BlockEncoder.Encode with
            // a base direction from the block's IsVersioned value; each result is appended to the
            // levels.
            List<byte> collectedLevels = new List<byte>();
            List<int> codePoints = new List<int>();
            PageRequest previousFormat = null;

            while (this.MoveNext())
            {
                TextRun5 text = this.GetCurrent() as TextRun5;
                if (text != null)
                {
                    PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(text.Style(), state.shadings);
                    // A font change closes the current block before the new character is added.
                    if (codePoints.Count > 0 && !HaveSameFonts(previousFormat, format))
                    {
                        byte rtl = (byte)(previousFormat.IsVersioned.Value ? 1 : 0);
                        collectedLevels.AddRange(BlockEncoder.Encode(codePoints.ToArray(), 0, codePoints.Count, rtl));
                        codePoints.Clear();
                    }
                    codePoints.Add(this.GetChar());
                    previousFormat = format;
                }
                else
                {
                    LineBreak breakNode = this.GetCurrent() as LineBreak;
                    if (breakNode != null)
                    {
                        // The pre-walk stops at page, column and section breaks; other line-break
                        // nodes close the block and take level 0.
                        if (breakNode.GetKind() == BreakKind.PageBreak || breakNode.GetKind() == BreakKind.ColumnBreak ||
                            breakNode.GetKind() == BreakKind.SectionBreak)
                        {
                            break;
                        }

                        if (codePoints.Count > 0)
                        {
                            byte rtl = (byte)(previousFormat.IsVersioned.Value ? 1 : 0);
                            collectedLevels.AddRange(BlockEncoder.Encode(codePoints.ToArray(), 0, codePoints.Count, rtl));
                            codePoints.Clear();
                        }
                        collectedLevels.Add(0);
                        previousFormat = null;
                    }
                    else
                    {
                        FieldNode field = this.GetCurrent() as FieldNode;
                        if (field != null)
                        {
                            PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(field.GetProperties(), state.shadings);
                            if (codePoints.Count > 0 && !HaveSameFonts(previousFormat, format))
                            {
                                byte rtl = (byte)(previousFormat.IsVersioned.Value ? 1 : 0);
                                collectedLevels.AddRange(BlockEncoder.Encode(codePoints.ToArray(), 0, codePoints.Count, rtl));
                                codePoints.Clear();
                            }
                            // Fields and definitions add the single code point 65 to the block,
                            // and field characters add 48, so each takes exactly one level entry.
                            codePoints.Add(65);
                            previousFormat = format;
                        }
                        else
                        {
                            ControlDefinition definition = this.GetCurrent() as ControlDefinition;
                            if (definition != null)
                            {
                                PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(definition.GetDefinition().GetStyle(), state.shadings);
                                if (codePoints.Count > 0 && !HaveSameFonts(previousFormat, format))
                                {
                                    byte rtl = (byte)(previousFormat.IsVersioned.Value ? 1 : 0);
                                    collectedLevels.AddRange(BlockEncoder.Encode(codePoints.ToArray(), 0, codePoints.Count, rtl));
                                    codePoints.Clear();
                                }
                                codePoints.Add(65);
                                previousFormat = format;
                            }
                            else
                            {
                                SceneNode2 fieldChar = this.GetCurrent() as SceneNode2;
                                if (fieldChar != null)
                                {
                                    PageRequest format = CacheExtensions.GetOrCreate<PageRequest>(fieldChar.Context2(), state.shadings);
                                    if (codePoints.Count > 0 && !HaveSameFonts(previousFormat, format))
                                    {
                                        byte rtl = (byte)(previousFormat.IsVersioned.Value ? 1 : 0);
                                        collectedLevels.AddRange(BlockEncoder.Encode(codePoints.ToArray(), 0, codePoints.Count, rtl));
                                        codePoints.Clear();
                                    }
                                    codePoints.Add(48);
                                    previousFormat = format;
                                }
                                else
                                {
                                    // MoveNext emits only the kinds handled above, so any other
                                    // current node throws.
                                    throw new InvalidOperationException();
                                }
                            }
                        }
                    }
                }
            }

            if (codePoints.Count > 0)
            {
                byte rtl = (byte)(previousFormat.IsVersioned.Value ? 1 : 0);
                collectedLevels.AddRange(BlockEncoder.Encode(codePoints.ToArray(), 0, codePoints.Count, rtl));
            }

            this.levels = collectedLevels.ToArray();

            this.Reset();

            // The flags set during the pre-walk are cleared; when the walk resumes inside a
            // PageRef, NumPages or SectionPages field or a ContainerElement2 reference, they are
            // set again, because the walk will not pass through that owner again.
            this.GetState().encoding &= ~(EncodingKind.ReferenceEncountered | EncodingKind.PageNumberPossiblyUsed);

            if (this.GetCurrent() != null)
            {
                FieldNode parentField = this.GetCurrent().ParentOwner() as FieldNode;
                if (parentField != null)
                {
                    if (parentField.GetKind() == FieldType.PageRef ||
                        parentField.GetKind() == FieldType.NumPages ||
                        parentField.GetKind() == FieldType.SectionPages)
                    {
                        this.GetState().encoding |= EncodingKind.PageNumberPossiblyUsed;
                    }
                }

                if (this.GetCurrent().ParentOwner() is ContainerElement2)
                {
                    this.GetState().encoding |= EncodingKind.ReferenceEncountered;
                }
            }
        }
    }
}
