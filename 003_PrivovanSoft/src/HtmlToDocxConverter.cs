/*
 * Converts a parsed HTML tree into a word-processing document model. LoadFromStream builds a fresh
 * document, while ParseFragment fills a detached holder section on an existing document and
 * returns its top-level elements. Both run ParseStream first, then set up the CellFormatting
 * caches, then walk the body with ProcessChildNodes. ProcessChildNodes picks a handler by node
 * type; each handler creates paragraphs, runs, tables, list items, pictures or form fields and
 * returns the element that later siblings attach to. Instance state such as BlockDepth,
 * TableDepth, NestedTableLevel and the list stack (_listStyles, _paragraphStyleIndex,
 * _levelIndents, ListItemFlags) is raised on entry to a nested structure and lowered on exit, so
 * these calls must stay balanced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SkiaSharp;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

internal sealed partial class HtmlToDocxConverter : DocumentLoaderBase
{
    /// <summary>
    /// Side order used by every per-side loop: Left, Top, Right, Bottom. GetSideWidth,
    /// GetSideStyle, GetSideColor and SetSideWidth each map one of these sides to a CellFormatting
    /// member, and all border resolution in this class goes through those maps.
    /// </summary>
    private static readonly SingleBorderType[] Sides =
    {
        SingleBorderType.Left, SingleBorderType.Top, SingleBorderType.Right, SingleBorderType.Bottom
    };

    /// <summary>
    /// Target document that owns every element created here. LoadFromStream replaces it with a new
    /// DocumentCore; ParseFragment sets it to the caller's document, so fragments are built with
    /// that document as owner.
    /// </summary>
    private DocumentCore _docx;
    /// <summary>
    /// Result of the loader call in ParseStream. Both load methods pass _source.A to
    /// GetBackgroundColor and ProcessChildNodes, and pass _source.g to
    /// CellFormatting.SetCurrentContext, so ParseStream must have run before either is used.
    /// </summary>
    private SourceDocument _source;
    /// <summary>
    /// Stack of list styles for the list containers currently open. ProcessListContainer pushes one
    /// before walking its children and removes it afterwards, and _paragraphStyleIndex always
    /// points at the innermost entry.
    /// </summary>
    private readonly List<ListStyle> _listStyles = new List<ListStyle>();
    /// <summary>
    /// Left indentation recorded for each list nesting level by ProcessListItem. Later items at the
    /// same level reuse the stored value instead of recomputing it from the previous paragraph. The
    /// array has nine slots, so valid levels are 0 to 8.
    /// </summary>
    private readonly double[] _levelIndents = new double[9];
    /// <summary>
    /// Index of the innermost open list in _listStyles: -1 outside any list, 0 inside one list, 1
    /// inside a list nested in another, and so on. It is also used as the list level number given
    /// to list-item paragraphs.
    /// </summary>
    private int _paragraphStyleIndex = -1;

    public HtmlToDocxConverter()
    {
    }

    /// <summary>
    /// Count of enclosing box-style blocks that ProcessTableOrBlock has turned into one-row tables.
    /// Paragraph BindFormat reads it to add 12pt spacing to nested blocks, to limit paragraph
    /// backgrounds to depth 0 and to skip paragraph borders at depth 1.
    /// </summary>
    public int BlockDepth { get; set; }

    /// <summary>
    /// One flag per list level, set by ProcessListItem while that item's children are being
    /// processed and cleared afterwards. Paragraph BindFormat checks the flag at
    /// _paragraphStyleIndex before it applies margins.
    /// </summary>
    public bool[] ListItemFlags { get; set; } = new bool[10];

    /// <summary>
    /// Depth of nested CreateIndentedBlock tables. Only the outermost one (depth 1) adds the
    /// current list indentation to its left cell.
    /// </summary>
    public int TableDepth { get; set; }

    /// <summary>
    /// ProcessChildNodes increments this counter before ProcessTable and decrements it afterwards.
    /// </summary>
    public int NestedTableLevel { get; set; }

    /// <summary>
    /// Starting character format. It is cloned for each run through the character BindFormat, for
    /// alt-text runs and for horizontal-rule height. ParseStream resets its font name, size and
    /// color from LoadOptions on every parse.
    /// </summary>
    public CharacterFormat BaseCharacterFormat { get; set; } = new CharacterFormat();

    /// <summary>
    /// Starting paragraph format with zero space after and single line spacing. CreateParagraph and
    /// the block handlers clone it, so changes to a paragraph never alter this shared template.
    /// </summary>
    public ParagraphFormat BaseParagraphFormat { get; set; } = new ParagraphFormat { SpaceAfter = 0d, LineSpacing = 1d };

    /// <summary>
    /// Set by each load method with an "as" cast. Callers must pass HtmlLoadOptions, because any
    /// other options type leaves this null and every later read of page setup, fonts or flags
    /// depends on it.
    /// </summary>
    public HtmlLoadOptions LoadOptions { get; set; }

    /// <summary>
    /// Full-document load. The order matters: ParseStream sets the base formats and _source, and
    /// the caches and context must be set before the walk because ApplyAttributes runs during it.
    /// The caches are cleared once the walk ends. The new document gets exactly one section, and
    /// nested handlers may append more through AddSection.
    /// </summary>
    public DocumentCore LoadFromStream(Stream stream, LoadOptions options)
    {
        LoadOptions = options as HtmlLoadOptions;
        ParseStream(stream);
        // Fresh caches for each load, emptied again at the end, so entries from one conversion are
        // not carried into the next.
        CellFormatting.textCache.Value = new Dictionary<string, CssStyleDeclaration>();
        CellFormatting.SetCurrentContext(RunBuilder2.Z(_source.g));
        CellFormatting.nodeCache.Value = new Dictionary<CallOptions, CssStyleDeclaration>();
        _docx = new DocumentCore();
        // The section's PageSetup is the object taken from LoadOptions.PageSetup;
        // GetBackgroundColor then writes the page color onto it.
        Section section = new Section(_docx) { PageSetup = LoadOptions.PageSetup };
        _docx.Sections.Add(section);
        // The body node's own style only sets the page color here; its children are converted by
        // the ProcessChildNodes call that follows.
        GetBackgroundColor(_source.A, section);
        ProcessChildNodes((IElement)_source.A, section);
        CellFormatting.nodeCache.Value.Clear();
        CellFormatting.textCache.Value.Clear();
        return _docx;
    }

    /// <summary>
    /// Fragment load into an existing document. A null or empty html string returns an empty list
    /// before _docx or any state is touched. Otherwise the content is built inside a holder section
    /// that is never added to the document's Sections, and its child elements are returned for the
    /// caller to insert.
    /// </summary>
    public IEnumerable<Element> ParseFragment(DocumentCore document, string html, LoadOptions options)
    {
        LoadOptions = options as HtmlLoadOptions;
        List<Element> elements = new List<Element>();
        if (string.IsNullOrEmpty(html))
        {
            return elements;
        }

        _docx = document;
        // The markup is encoded as UTF-8 into a memory stream that is disposed right after
        // parsing, because the loader has consumed it by then.
        using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(html)))
        {
            ParseStream(stream);
        }

        CellFormatting.textCache.Value = new Dictionary<string, CssStyleDeclaration>();
        CellFormatting.SetCurrentContext(RunBuilder2.Z(_source.g));
        CellFormatting.nodeCache.Value = new Dictionary<CallOptions, CssStyleDeclaration>();
        // Holder section for the converted content. Because it is not added to _docx.Sections, any
        // fallback to _docx.Sections.Last() elsewhere in this class still resolves to the caller's
        // existing sections.
        Section section = new Section(_docx) { PageSetup = LoadOptions.PageSetup };
        GetBackgroundColor(_source.A, section);
        ProcessChildNodes((IElement)_source.A, section);
        CellFormatting.nodeCache.Value.Clear();
        CellFormatting.textCache.Value.Clear();
        // The holder's children are collected with GetChildElements(false); each one is then
        // passed to Z with a null collection before the list is returned.
        elements.AddRange(section.GetChildElements(false));
        foreach (Element element in elements)
        {
            element.Z((ElementCollection)null);
        }

        return elements;
    }

    /// <summary>
    /// Prepares the loader and parses the stream into _source. It first resets the base character
    /// format from LoadOptions, then builds render settings from the device options, and finally
    /// normalizes the base address that relative references in the HTML are resolved against.
    /// </summary>
    public void ParseStream(Stream stream)
    {
        BaseCharacterFormat.FontName = LoadOptions.DefaultFontFamily;
        BaseCharacterFormat.Size = LoadOptions.DefaultFontSize;
        BaseCharacterFormat.FontColor = LoadOptions.DefaultFontColor;
        IA context = rR.Z(dA.Z(), default(o2));
        RenderSettings settings = new RenderSettings();
        // Printer devices choose the Print line style; every other device category chooses Screen.
        settings.SetLineStyle(LoadOptions.DeviceCategory == HtmlDeviceCategory.Printer ? LineStyleRef.Print : LineStyleRef.Screen);
        // DeviceHeight is passed to SetOffsetX and DeviceWidth to SetEndIndex, as named.
        settings.SetOffsetX(LoadOptions.DeviceHeight);
        settings.SetEndIndex(LoadOptions.DeviceWidth);
        IDocumentLoader loader = ContextFactory.Z(rR.Z(context, (IVersion)settings)).UAFgZ<IDocumentLoader>();
        string baseAddress = LoadOptions.BaseAddress;
        // With no base address given, relative resources resolve against the process's current
        // working directory.
        if (string.IsNullOrEmpty(baseAddress))
        {
            baseAddress = Directory.GetCurrentDirectory();
        }

        // A relative path that is not also an absolute URI is made absolute; for example "assets"
        // with working directory /app becomes /app/assets.
        if (!System.IO.Path.IsPathRooted(baseAddress) && !Uri.TryCreate(baseAddress, UriKind.Absolute, out _))
        {
            baseAddress = System.IO.Path.GetFullPath(baseAddress);
        }

        // By this point baseAddress can't be empty, so Last() is safe. A fixed suffix from
        // StringTable is appended unless the address already ends in '/' or '\\' or starts with a
        // specific StringTable prefix.
        if (baseAddress.Last() != '/' && baseAddress.Last() != '\\' && !baseAddress.StartsWith(StringTable.Z(-1806729332)))
        {
            baseAddress += StringTable.Z(-1806744513);
        }

        // new Uri throws UriFormatException if the normalized address still can't be parsed; the
        // loader then receives the absolute form as the document address.
        Uri baseUri = new Uri(baseAddress);
        _source = loader.HPFgZ(stream, baseUri.AbsoluteUri);
    }

    /// <summary>
    /// Walks the children of node in order and dispatches each one by type. The variable parent is
    /// the block container (section, cell or paragraph) that block handlers build into; current is
    /// the element that inline content should join next. Handlers return the new current or parent,
    /// so a text node after a block lands in the block's container rather than inside the block.
    /// The type checks are tested in order and the first match wins. For example, a node that is
    /// IStyleRoot while PreserveHyperlinks is off falls through to the later checks.
    /// </summary>
    public void ProcessChildNodes(IElement node, Element parent)
    {
        Element current = null;
        // One CellFormatting per call; ApplyAttributes is called on it for every child that is a
        // CallOptions before the child is handled, and the same instance is passed to every
        // handler.
        CellFormatting style = new CellFormatting();
        foreach (IElement child in node.C)
        {
            if (child is CallOptions)
            {
                style.ApplyAttributes(child as CallOptions);
            }

            // Children whose underline kind reads None are skipped entirely, along with their
            // whole subtree.
            if (style.GetUnderlineKind() == UnderlineKind.None)
            {
                continue;
            }

            if (child is Cw)
            {
                // Text directly under a null parent goes into the document's last section.
                if (parent == null)
                {
                    parent = _docx.Sections.Last();
                }

                // AppendTextRun returns null when it adds nothing and currentElement is neither
                // paragraph nor section; the ?? then keeps the previous current.
                current = AppendTextRun(child as Cw, current ?? parent) ?? current;
            }
            else if (child is fd)
            {
                // GetBottomBorder set to Always starts a new section before the block, and
                // GetTopBorder set to Always starts one after it. The new section becomes parent
                // for the block and for all following siblings.
                if (style.GetBottomBorder() == BorderStyle2.Always)
                {
                    parent = AddSection(child, style, parent);
                }

                parent = ProcessBlock(child, style, parent);
                if (style.GetTopBorder() == BorderStyle2.Always)
                {
                    parent = AddSection(child, style, parent);
                }

                // After a block, current is reset to the container so that following inline text
                // starts a new paragraph instead of joining the block's paragraph.
                current = parent;
            }
            else if (child is AU)
            {
                // ProcessTableOrBlock returns the container of the table or paragraph it created;
                // a null result leaves parent unchanged.
                Element block = ProcessTableOrBlock(child as IElementContainer, style, parent);
                if (block != null)
                {
                    parent = block;
                }

                current = parent;
            }
            else if (child is Ct)
            {
                // When the node's tag equals a specific StringTable value, its children are
                // converted in place. A fixed StringTable string is then inserted at both the
                // start and the end of the parent's content.
                if (((CallOptions)(child as Ct)).u == StringTable.Z(-1806730692))
                {
                    ProcessChildNodes(child, current ?? parent);
                    parent.Content.Start.Insert(StringTable.Z(-1806698171));
                    parent.Content.End.Insert(StringTable.Z(-1806698171));
                    current = parent;
                }
                else
                {
                    // Every other Ct node becomes a three-cell indented table through
                    // CreateIndentedBlock.
                    CreateIndentedBlock(child, style, parent);
                    current = parent;
                }
            }
            else if (child is Ot)
            {
                // The kind string from G0Fgt decides the handling. Six listed values go through
                // ProcessTableOrBlock, a seventh first sets HorizontalAlignment.Center on the
                // style through two setters and then goes the same way, and any other value
                // becomes an indented block.
                string kind = (child as Ot).G0Fgt();
                if (kind == StringTable.Z(-1806741750) || kind == StringTable.Z(-1806741873) || kind == StringTable.Z(-1806741886)
                    || kind == StringTable.Z(-1806741924) || kind == StringTable.Z(-1806745170) || kind == StringTable.Z(-1806741636))
                {
                    Element block = ProcessTableOrBlock(child as IElementContainer, style, parent);
                    if (block != null)
                    {
                        parent = block;
                    }

                    current = parent;
                }
                else if (kind == StringTable.Z(-1806956574))
                {
                    style.SetBottomBorderColor(new HorizontalAlignment?(HorizontalAlignment.Center));
                    style.SetBorderKind(new HorizontalAlignment?(HorizontalAlignment.Center));
                    Element block = ProcessTableOrBlock(child as IElementContainer, style, parent);
                    if (block != null)
                    {
                        parent = block;
                    }

                    current = parent;
                }
                else
                {
                    CreateIndentedBlock(child, style, parent);
                    current = parent;
                }
            }
            else if (child is Ht || child is CU || child is ct || child is C3 || child is PlainNode || child is Md)
            {
                // If ProcessParagraphContainer returns null (no paragraph found or content passed
                // straight through), current falls back to parent.
                current = ProcessParagraphContainer(child, style, current ?? parent) ?? parent;
            }
            else if (child is Cd || child is pt)
            {
                current = ProcessFormField(child, style, current ?? parent);
            }
            else if (child is FU)
            {
                // Headings always produce their own paragraph, so current is reset to the
                // container and later text doesn't join the heading.
                ProcessHeading(child, style, parent);
                current = parent;
            }
            else if (child is IStyleRoot && LoadOptions.PreserveHyperlinks)
            {
                // Links become hyperlinks only when PreserveHyperlinks is on; otherwise the node
                // is matched by a later check or, at the end, recursed into as plain content.
                current = ProcessHyperlink(child, style, current ?? parent);
            }
            else if (child is jt)
            {
                // NestedTableLevel is raised only for the ProcessTable call. After the table,
                // ProcessSectionBreak may start a new section when GetTopBorder is Always.
                NestedTableLevel++;
                parent = ProcessTable(child, style, parent);
                NestedTableLevel--;
                parent = ProcessSectionBreak(child, style, parent);
                current = parent;
            }
            else if (child is wd || child is b3)
            {
                // List containers push a list style for the duration of their children, and items
                // below them read that style through _paragraphStyleIndex.
                ProcessListContainer(child, style, parent);
                current = parent;
            }
            else if (child is INumberedField)
            {
                ProcessListItem(child, style, parent);
                current = parent;
            }
            else if (child is EU)
            {
                ProcessChildren(child, style, parent);
                current = parent;
            }
            else if (child is yU)
            {
                // The paragraph holding the new line break becomes current, so text after it
                // continues in the same paragraph. AppendTextRun drops a leading space there.
                current = GetOrCreateParagraph(child, style, current, parent);
            }
            else if (child is lU && LoadOptions.PreserveImages)
            {
                // Images are converted only when PreserveImages is on; otherwise the node is
                // handled by a later check or dropped.
                current = ProcessImage(child, style, current ?? parent);
            }
            else if (child is CopyableNode)
            {
                current = ProcessEmbeddedImage(child, style, current ?? parent);
            }
            else if (child is fU)
            {
                // AddHorizontalRule returns the container of the rule's paragraph. When parent was
                // a paragraph and that container is parent's own parent, parent moves up to it so
                // following blocks aren't nested inside the paragraph.
                current = AddHorizontalRule(child, style, current ?? parent);
                if ((object)current == parent.Parent)
                {
                    parent = current;
                }
            }
            else if (child is QU)
            {
                // ProcessAttributeText turns two attributes into style entries on the node itself
                // and then converts its children into parent.
                ProcessAttributeText(child, parent);
                current = parent;
            }
            else if (!(child is Pt) && !(child is mt) && child.C != null && child.C.u > 0)
            {
                ProcessChildNodes(child, current ?? parent);
            }
        }
    }

    /// <summary>
    /// Tag HR - horizontal line
    /// </summary>
    public Element AddHorizontalRule(IElement element, CellFormatting mergedFontStyle, Element currentElement)
    {
        // Line color starts as gray. GetCellBorderColor wins when set; otherwise the bottom border
        // color is used, but only when the right border color is set too.
        Color bottomBorderColor = Color.Gray;
        double th = 1d;

        if (mergedFontStyle.GetCellBorderColor().HasValue)
        {
            bottomBorderColor = mergedFontStyle.GetCellBorderColor().Value;
        }
        else if (mergedFontStyle.GetBottomBorderColor().HasValue && mergedFontStyle.GetRightBorderColor().HasValue)
        {
            bottomBorderColor = mergedFontStyle.GetBottomBorderColor().Value;
        }

        // Thickness is the sum of the bottom and right border widths when either is set, with the
        // unset one counted as 0. Bottom 2 and right unset give 2; bottom 1 and right 1 also give
        // 2. With neither set it stays 1.
        if (mergedFontStyle.GetBottomBorderWidth().HasValue || mergedFontStyle.GetRightBorderWidth().HasValue)
        {
            th = mergedFontStyle.GetBottomBorderWidth().GetValueOrDefault() + mergedFontStyle.GetRightBorderWidth().GetValueOrDefault();
        }

        // forceNew is true, but CreateParagraph only honours it when currentElement is a
        // Paragraph; under a section or cell an empty last paragraph may still be reused.
        var paragraph = CreateParagraph(element, currentElement, true);
        // The shape spans the page content width from GetElementWidth and is one base font size
        // tall, in points.
        var line = new Shape(_docx, Layout.Inline(new Size(GetElementWidth(), BaseCharacterFormat.Size, LengthUnit.Point)));

        line.Outline.Fill.SetSolid(bottomBorderColor);
        line.Outline.Width = th;

        line.Fill.SetEmpty();
        // The custom path runs from (0, 0.5) to (1, 0.5) in a unit box, which is a horizontal
        // stroke through the vertical middle. The shape fill is emptied so only the outline stroke
        // shows.
        line.Geometry.SetCustom().AddPath(new Size(1d, 1d),
        new[]
        {
                                    new Point(0d, 0.5),
                                    new Point(1d, 0.5)
        }
        ,
        true);

        paragraph.Inlines.Add(line);

        // The paragraph's container is returned when currentElement was a paragraph, so following
        // siblings start after the rule rather than inside it.
        var result = currentElement is Paragraph ? currentElement.Parent : currentElement;

        return result;
    }

    /// <summary>
    /// Text node
    /// </summary>
    public Element AppendTextRun(Cw text, Element currentElement)
    {
        // When Z() is true and dCFgZ() holds no space, nothing is added and currentElement is
        // returned as it is.
        if (text.Z() && !text.dCFgZ().Contains(' '))
        {
            return currentElement;
        }

        // Working text for the ordinary paths. The preformatted path further down reads the raw
        // c0Fgy() text again and ignores this trimmed copy.
        string txt = Convert2.C(text.c0Fgy());

        CellFormatting fstyle;
        Run run;
        List<Inline> d;
        Paragraph p = null;
        bool inParagraph = false;
        bool afterLineBreak = false;

        // A paragraph whose last inline is a line break counts as freshly started for the
        // leading-space rule below.
        if (currentElement is Paragraph)
        {
            inParagraph = true;
            p = (Paragraph)currentElement;
            if (p.Inlines.Count > 0 && p.Inlines[p.Inlines.Count - 1] is SpecialCharacter &&
                ((SpecialCharacter)p.Inlines[p.Inlines.Count - 1]).CharacterType == SpecialCharacterType.LineBreak)
            {
                afterLineBreak = true;
            }
        }
        // A leading space is dropped when the text starts a line: outside a paragraph, right after
        // a line break, or in an empty paragraph. For example, " world" after a break becomes
        // "world".
        if (!inParagraph || afterLineBreak || p.Inlines.Count == 0)
        {
            if (txt.Length > 0 && txt[0] == ' ')
            {
                txt = txt.Substring(1);
            }
        }

        // A single trailing space is removed only when u() is null, Z() is true and the text is
        // longer than one character; a lone " " is kept.
        if (text.u() == null && txt.Length > 1 && txt[txt.Length - 1] == ' ' && text.Z())
        {
            txt = txt.Remove(txt.Length - 1);
        }

        // Text that trims to nothing and holds no tab adds no run. The paragraph or section is
        // handed back so the caller keeps its position, and null is returned for other containers.
        if (txt.Length == 0 && !text.c0Fgy().Contains('\t'))
        {
            if (currentElement is Paragraph)
            {
                return currentElement as Paragraph;
            }

            if (currentElement is Section)
            {
                return currentElement as Section;
            }

            return null;
        }

        fstyle = null;

        run = new Run(_docx);
        d = new List<Inline>();

        // Text placed directly in a section or table cell needs its own paragraph; inside a
        // paragraph, p already refers to it.
        if (currentElement is Section || currentElement is TableCell)
        {
            p = CreateParagraph((IElement)text, currentElement, false);
        }

        run.Text = txt;

        // The text's parent element supplies the run's style. Two specific parent tag names taken
        // from StringTable force italic or a yellow value on the style before the character format
        // is built.
        IElementContainer container = text.U() as IElementContainer;
        if (container != null)
        {
            fstyle = new CellFormatting();
            fstyle.ApplyAttributes((CallOptions)container);

            if (((CallOptions)container).u == StringTable.Z(-1806729874))
            {
                fstyle.SetBorderKind(new PositionKind2?(PositionKind2.Italic));
            }
            if (((CallOptions)container).u == StringTable.Z(-1806729863))
            {
                fstyle.SetCellBorderColor(new Color?(Color.Yellow));
            }

            // The run's character format starts from a clone of BaseCharacterFormat and is then
            // adjusted by the parent's style.
            run.CharacterFormat = BindFormat(container, fstyle, (CharacterFormat)null);
            // When the text's parent is AU, Yt, ScalarSetting or ht, the paragraph format is
            // rebuilt from the parent's style. Background handling is switched off for Jt or Yt
            // parents and inside table cells. BlockDepth is saved before the call and restored
            // afterwards for Jt parents.
            if (text.U() is AU || text.U() is Yt || text.U() is ScalarSetting || text.U() is ht)
            {
                int depth = BlockDepth;
                if (text.U() is Jt || text.U() is Yt || p.Parent is TableCell)
                {
                    p.ParagraphFormat = BindFormat(container, fstyle, p.ParagraphFormat, currentElement, false).Clone();
                }
                else
                {
                    p.ParagraphFormat = BindFormat(container, fstyle, p.ParagraphFormat, currentElement, true).Clone();
                }

                if (text.U() is Jt)
                {
                    BlockDepth = depth;
                }
            }
        }

        // For the pre and pre-wrap white-space kinds, the raw text is kept with trailing newlines
        // and tabs trimmed. Each remaining newline becomes a line break and each tab becomes a tab
        // character; other control characters below a space are dropped. For example, "a\tb\n"
        // yields run "a", a tab, and run "b".
        BorderKind? whiteSpace = fstyle?.GetBorderKind();
        if (fstyle != null && (whiteSpace == BorderKind.Pre || whiteSpace == BorderKind.PreWrap))
        {
            StringBuilder sb = new StringBuilder();
            foreach (char chr in text.c0Fgy().TrimEnd(new char[] { '\n', '\t' }))
            {
                if (chr == '\n' || chr == '\t')
                {
                    // Buffered characters are flushed before each break or tab so the inline order
                    // matches the source text.
                    if (sb.Length > 0)
                    {
                        InsertCharacters(d, sb.ToString(), run.CharacterFormat);
                        sb.Clear();
                    }

                    SpecialCharacter chr1 = new SpecialCharacter(_docx, chr == '\n' ? SpecialCharacterType.LineBreak : SpecialCharacterType.Tab);
                    // Each break or tab gets its own clone of the run format, so later edits to
                    // one inline don't affect another.
                    chr1.CharacterFormat = run.CharacterFormat.Clone();
                    d.Add(chr1);
                }
                else if (chr >= ' ')
                {
                    sb.Append(chr);
                }
            }

            if (sb.Length > 0)
            {
                InsertCharacters(d, sb.ToString(), run.CharacterFormat);
                sb.Clear();
            }
        }
        else if (run.Text.Contains(StringTable.Z(-1806956587)))
        {
            var i = 0;
            var ccn = 0;
            string c = string.Empty;
            while (i < run.Text.Length)
            {
                if (run.Text[i] != '\u00A0')
                {
                    c += run.Text[i];
                    ccn = 0;
                    i++;
                }
                else
                {
                    ccn++;
                    if (ccn == 3)
                    {
                        if (c != string.Empty)
                        {
                            // Buffered text is flushed before the tab, after the same StringTable
                            // replacement that the plain path uses.
                            InsertCharacters(d, c.Replace(StringTable.Z(-1806713398), StringTable.Z(-1806956597)), run.CharacterFormat);
                            c = string.Empty;
                        }

                        d.Add(new SpecialCharacter(_docx, SpecialCharacterType.Tab) { CharacterFormat = run.CharacterFormat.Clone() });
                        ccn = 0;
                    }

                    i++;
                }
            }

            // Whatever remains after the last tab is flushed the same way.
            if (c != string.Empty)
            {
                InsertCharacters(d, c.Replace(StringTable.Z(-1806713398), StringTable.Z(-1806956597)), run.CharacterFormat);
            }
        }
        else
        {
            // Plain path: a single StringTable substitution on the whole text, after which
            // InsertCharacters splits it into runs by font.
            run.Text = run.Text.Replace(StringTable.Z(-1806713398), StringTable.Z(-1806956597));
            InsertCharacters(d, run.Text, run.CharacterFormat);
        }

        // The collected inlines are appended in order to the paragraph found or created above.
        foreach (Inline item in d)
        {
            p.Inlines.Add(item);
        }

        return p;
    }

    /// <summary>
    /// Splits a text into runs by the fonts that can show its characters
    /// </summary>
    private void InsertCharacters(List<Inline> inlines, string data, CharacterFormat InitFormat)
    {
        // Empty input adds nothing. Otherwise at least one run is always added, and every run
        // holds at least one character because the current character is appended right after each
        // reset.
        if (data.Length < 1)
            return;
        string strCurrent = data[0].ToString();
        CharacterFormat characterFormat;
        string strFont;
        int keyLanguage;
        int prevLanguage;
        bool bExist;
        int i;

        // d8.Z returns a key for each character. A change of key between neighbouring characters
        // is where a new run may start.
        d8.Z((int)data[0], out keyLanguage);
        prevLanguage = keyLanguage;
        strFont = InitFormat.FontName;
        characterFormat = null;

        // For the first character, a positive key looks up candidate fonts. If the starting font
        // is not among them (by exact name, or by the candidate's lower-case name), the first
        // candidate is used instead.
        if (prevLanguage > 0)
        {
            bExist = true;

            FontFace3[] _charEntries;
            FontCatalog.Z((int)data[0], out _charEntries);
            foreach (FontFace3 entry in _charEntries)
            {
                if (entry.Z() == strFont || entry.Z().ToLower() == strFont)
                {
                    bExist = false;
                }
            }

            if (bExist && _charEntries.Length != 0)
            {
                strFont = _charEntries[0].Z();
            }
        }

        for (i = 1; i < data.Length; i++)
        {
            d8.Z((int)data[i], out keyLanguage);

            // When the key changes to a value below 2, a substitute font that is still active is
            // closed off as its own run and the initial font resumes.
            if (prevLanguage != keyLanguage)
            {
                if (keyLanguage < 2)
                {
                    if (strFont != InitFormat.FontName)
                    {
                        characterFormat = InitFormat.Clone();
                        characterFormat.FontName = strFont;
                        inlines.Add(new Run(_docx, strCurrent, characterFormat));
                        strFont = InitFormat.FontName;
                        strCurrent = string.Empty;
                    }
                }
                else
                {
                    // When the key changes to 2 or more, the candidates for the new character are
                    // checked. If the active font is not among them, the text so far is flushed in
                    // the active font and the first candidate becomes active. With no candidates,
                    // the font stays unchanged.
                    bool replaceFont = true;
                    FontFace3[] _charEntries1;
                    FontCatalog.Z((int)data[i], out _charEntries1);

                    foreach (FontFace3 charEntry in _charEntries1)
                    {
                        if (charEntry.Z() == strFont || charEntry.Z().ToLower() == strFont)
                        {
                            replaceFont = false;
                        }
                    }

                    if (replaceFont && _charEntries1.Length != 0)
                    {
                        characterFormat = InitFormat.Clone();
                        characterFormat.FontName = strFont;
                        inlines.Add(new Run(_docx, strCurrent, characterFormat));
                        strFont = _charEntries1[0].Z();
                        strCurrent = string.Empty;
                    }
                }

                prevLanguage = keyLanguage;
            }

            strCurrent += data[i];
        }

        // The remaining text is always flushed last, in whichever font is active at that point.
        characterFormat = InitFormat.Clone();
        characterFormat.FontName = strFont;
        inlines.Add(new Run(_docx, strCurrent, characterFormat));
    }

    /// <summary>
    /// Tag TABLE
    /// </summary>
    private TableFormat BindFormat(CellFormatting fontStyle, TableFormat tableProperties)
    {
        // The value read by GetCellBorderColor becomes the table background.
        if (fontStyle.GetCellBorderColor().HasValue)
        {
            tableProperties.BackgroundColor = fontStyle.GetCellBorderColor().Value;
        }

        // Padding is set only when at least one margin getter has a value; the unset ones count as
        // 0, so a top value of 5 alone gives Padding(5, 0, 0, 0) in points.
        if (fontStyle.GetTopMargin().HasValue || fontStyle.GetRightMargin().HasValue || fontStyle.GetBottomMargin().HasValue || fontStyle.GetLeftMargin().HasValue)
        {
            tableProperties.DefaultCellPadding = new Padding(fontStyle.GetTopMargin().GetValueOrDefault(), fontStyle.GetRightMargin().GetValueOrDefault(),
                fontStyle.GetBottomMargin().GetValueOrDefault(), fontStyle.GetLeftMargin().GetValueOrDefault(), LengthUnit.Point);
        }

        // Borders are resolved per side by BindBorders and then stored back through Z.
        tableProperties.Z(BindBorders(fontStyle, tableProperties.Borders));

        return tableProperties;
    }

    /// <summary>
    /// Tag TD, TH
    /// </summary>
    private TableCellFormat BindFormat(CellFormatting fontStyle, TableCellFormat tableCellProperties)
    {
        // Same background and padding rules as the table overload, applied to a single cell.
        if (fontStyle.GetCellBorderColor().HasValue)
        {
            tableCellProperties.BackgroundColor = fontStyle.GetCellBorderColor().Value;
        }

        if (fontStyle.GetTopMargin().HasValue || fontStyle.GetRightMargin().HasValue || fontStyle.GetBottomMargin().HasValue || fontStyle.GetLeftMargin().HasValue)
        {
            tableCellProperties.Padding = new Padding(fontStyle.GetTopMargin().GetValueOrDefault(), fontStyle.GetRightMargin().GetValueOrDefault(),
                fontStyle.GetBottomMargin().GetValueOrDefault(), fontStyle.GetLeftMargin().GetValueOrDefault(), LengthUnit.Point);
        }

        //By default - Middle
        tableCellProperties.VerticalAlignment = VerticalAlignment.Center;

        return tableCellProperties;
    }

    /// <summary>
    /// Returns the widths of the table columns
    /// </summary>
    private TableCellCollection GetCellWidth(jt element)
    {
        // Builds one TableCell per element child of the ElementNode that ChildEnumerator.u finds
        // under the table, carrying only a preferred width. It returns null when that node is
        // missing or has no element children; ProcessTable checks for null before indexing.
        CellFormatting fs;
        TableCellCollection d = null;
        ElementNode tbody = ChildEnumerator.u<ElementNode>((IElement)element);
        if (tbody != null)
        {
            fs = new CellFormatting();
            TableCell cell = null;
            if (((ElementNode2)tbody).CountElementChildren().Z > 0)
            {
                d = new TableCellCollection(_docx);
            }
            foreach (nt column in ((ElementNode2)tbody).CountElementChildren())
            {
                // One shared CellFormatting receives each child's attributes in turn; a width is
                // set only when GetTableIndentOffset has a value, using tableWidthUnit.
                fs.ApplyAttributes((CallOptions)column);
                cell = new TableCell(_docx);
                d.Add(cell);
                if (fs.GetTableIndentOffset().HasValue)
                {
                    cell.CellFormat.PreferredWidth = new TableWidth(fs.GetTableIndentOffset().Value, fs.tableWidthUnit);
                }
            }
        }
        return d;
    }

    /// <summary>
    /// Tag TABLE
    /// </summary>
    private TableFormat GetTableFormat(IElementContainer t, CellFormatting currentFontStyle, Table table)
    {
        // The preferred width starts as Auto 0, which later steps treat as "no width given".
        TableFormat tableProperties = new TableFormat();
        tableProperties.PreferredWidth = new TableWidth(0d, TableWidthUnit.Auto);

        double? tableWidth = null;
        TableWidthUnit tableWidthUnit = TableWidthUnit.Auto;

        tableProperties.DefaultCellSpacing = 1;

        // A positive value from GetColumnIndex draws all four table borders with border style
        // value 3, in the side color or black, at that many pixels in points (2 gives 1.5pt). Cell
        // spacing then becomes 1px (0.75pt).
        int? border = currentFontStyle.GetColumnIndex();
        if (border.HasValue && border.Value > 0)
        {
            foreach (SingleBorderType side in Sides)
            {
                tableProperties.Borders.Z(side, new SingleBorder((BorderStyle)3,
                    GetSideColor(currentFontStyle, side).GetValueOrDefault(Color.Black),
                    LengthUnitConverter.ToPoints((double)border.Value, LengthUnit.Pixel)));
            }

            tableProperties.DefaultCellSpacing = LengthUnitConverter.ToPoints(1d, LengthUnit.Pixel);
        }

        // A width from GetTableWidth is taken first with the alternate unit; a
        // GetTableIndentOffset width read further down replaces it.
        if (currentFontStyle.GetTableWidth().HasValue)
        {
            tableWidth = currentFontStyle.GetTableWidth();
            tableWidthUnit = currentFontStyle.tableWidthUnitAlt;
        }

        if (currentFontStyle.GetPreferredHeight().HasValue)
            tableProperties.DefaultCellPadding = new Padding(currentFontStyle.GetPreferredHeight());

        // Spacing from GetColumnWidth is used only for values from 0 up to but excluding 25
        // pixels; 30, for example, is ignored and the earlier spacing stays.
        double? cellSpacing = currentFontStyle.GetColumnWidth();
        if (cellSpacing.HasValue)
        {
            if (cellSpacing.Value >= 0 && cellSpacing.Value < 25)
            {
                tableProperties.DefaultCellSpacing = LengthUnitConverter.ToPoints(cellSpacing.Value, LengthUnit.Pixel);
            }
        }

        if (currentFontStyle.GetCellAlignment().HasValue)
            tableProperties.Alignment = currentFontStyle.GetCellAlignment().Value;

        if (currentFontStyle.GetTableIndentOffset().HasValue)
        {
            tableWidth = currentFontStyle.GetTableIndentOffset();
            tableWidthUnit = currentFontStyle.tableWidthUnit;
        }

        if (currentFontStyle.GetCellBorderColor().HasValue)
        {
            tableProperties.BackgroundColor = currentFontStyle.GetCellBorderColor().Value;
        }

        tableProperties.Z(BindBorders(currentFontStyle, tableProperties.Borders));

        // Without explicit spacing, when Borders.Z() is true and AltFontName differs from the
        // StringTable value, spacing becomes the font size. When AltFontName matches, spacing is
        // set to null; ProcessTable then never sees it equal to 0, so cells take the BindBorders
        // branch and no merge pass runs.
        if (!currentFontStyle.GetColumnWidth().HasValue && tableProperties.Borders.Z() && currentFontStyle.GetAltFontName() != StringTable.Z(-1806759622))
        {
            tableProperties.DefaultCellSpacing = currentFontStyle.GetFontSize().Value;
        }
        else if (currentFontStyle.GetAltFontName() == StringTable.Z(-1806759622))
        {
            tableProperties.DefaultCellSpacing = null;
        }

        if (tableWidth.HasValue)
            tableProperties.PreferredWidth = new TableWidth(tableWidth.Value, tableWidthUnit);

        return tableProperties;
    }

    /// <summary>
    /// Tag OL, UL
    /// </summary>
    private ListTemplateType? GetListType(IElementContainer unformattedSpan, CellFormatting currentFontStyle)
    {
        // The result starts as Bullet and becomes NumberWithDot for wd nodes. Five attribute
        // values on wd map to decimal, lower letter, upper letter, lower roman and upper roman,
        // and any other value keeps NumberWithDot.
        ListTemplateType? listTemplate = ListTemplateType.Bullet;

        string s;

        if (unformattedSpan is wd)
        {
            listTemplate = ListTemplateType.NumberWithDot;

            s = (unformattedSpan as wd).C;
            if (s == StringTable.Z(-1806855287))
            {
                listTemplate = ListTemplateType.NumberWithDot;
            }
            else if (s == StringTable.Z(-1806730726))
            {
                listTemplate = ListTemplateType.LowerLetterWithDot;
            }
            else if (s == StringTable.Z(-1806956605))
            {
                listTemplate = ListTemplateType.UpperLetterWithDot;
            }
            else if (s == StringTable.Z(-1806746123))
            {
                listTemplate = ListTemplateType.LowerRomanNumberWithDot;
            }
            else if (s == StringTable.Z(-1806956741))
            {
                listTemplate = ListTemplateType.UpperRomanNumberWithDot;
            }
        }

        // A list template named in the style overrides whatever the tag implied.
        listTemplate = currentFontStyle.GetListTemplate() ?? listTemplate;

        return listTemplate;
    }

    /// <summary>
    /// Tag OL, UL
    /// </summary>
    private ListStyle GetListStyle(string listID, ListTemplateType listTemplateType, IElementContainer unformattedSpan, CellFormatting currentFontStyle)
    {
        // Creates the list style and sets up each level in turn; j is the 1-based level number.
        ListStyle list = new ListStyle(listID, listTemplateType);
        double TabulationSpace = 36;

        // Base step for disc bullets: GetTopMargin in pixels, defaulting to 40px, which is 30pt.
        double value = LengthUnitConverter.ToPoints(currentFontStyle.GetTopMargin().GetValueOrDefault(40d), LengthUnit.Pixel);

        int j = 1; //a counter which represents a new depth
        foreach (ListLevelFormat f in list.ListLevelFormats)
        {
            switch (listTemplateType)
            {
                case ListTemplateType.NumberWithDot:
                case ListTemplateType.LowerLetterWithDot:
                case ListTemplateType.UpperLetterWithDot:
                case ListTemplateType.LowerRomanNumberWithDot:
                case ListTemplateType.UpperRomanNumberWithDot:
                    // Numbered levels get a format string made of two StringTable parts around j,
                    // start at 1, a 15pt number position, a 15pt hanging indent, and a left indent
                    // of 36pt plus 30pt per level: 36, 66, 96 and so on.
                    f.NumberFormat = string.Format(StringTable.Z(-1806746226) + j + StringTable.Z(-1806760746));
                    f.TrailingCharacter = LoadOptions.ListIndentsAdjust == ListTrailingCharacter.Auto ? ListTrailingCharacter.Space : LoadOptions.ListIndentsAdjust;
                    f.StartAt = 1;
                    f.NumberPosition = 15;
                    f.TextPosition = 0;
                    f.ParagraphFormat.SpecialIndentation = -15;
                    f.ParagraphFormat.LeftIndentation = TabulationSpace;
                    TabulationSpace += 30;
                    break;
                default:
                    if (listTemplateType == ListTemplateType.Bullet)
                    {
                        // Disc bullets place the number and the left indent at value, which then
                        // doubles each level: 30, 60, 120, 240pt with the default.
                        if (currentFontStyle.GetListKind() == ListKind.Disc)
                        {
                            f.NumberPosition = value;
                            f.ParagraphFormat.LeftIndentation = value;
                            value += value;
                        }
                        f.TrailingCharacter = LoadOptions.ListIndentsAdjust == ListTrailingCharacter.Auto ? ListTrailingCharacter.Space : LoadOptions.ListIndentsAdjust;

                        // From the fourth level on, bullets switch to a fixed font and number
                        // format taken from StringTable.
                        if (j > 3)
                        {
                            f.CharacterFormat.FontName = StringTable.Z(-1806868118);
                            f.NumberFormat = StringTable.Z(-1806957063);
                        }
                    }
                    break;
            }

            // Any ListIndentsAdjust other than Auto overrides the trailing character on every
            // level, including templates that the switch left untouched.
            if (LoadOptions.ListIndentsAdjust != ListTrailingCharacter.Auto)
            {
                f.TrailingCharacter = LoadOptions.ListIndentsAdjust;
            }

            j++;
        }

        // Unless the list id contains a StringTable marker, every level shares a clone of the
        // container's character format.
        if (!listID.Contains(StringTable.Z(-1806956749)))
        {
            CharacterFormat cf = BindFormat(unformattedSpan, currentFontStyle, (CharacterFormat)null);
            foreach (ListLevelFormat lf in list.ListLevelFormats)
            {
                lf.CharacterFormat = cf.Clone();
            }
        }

        return list;
    }

    /// <summary>
    /// BODY
    /// </summary>
    private void GetBackgroundColor(IElementContainer body, Section section)
    {
        CellFormatting fontStyle = new CellFormatting();
        fontStyle.ApplyAttributes((CallOptions)body);

        if (fontStyle.GetCellBorderColor().HasValue)
        {
            Color color = fontStyle.GetCellBorderColor().Value;
            // The page color is forced fully opaque (alpha 255), whatever alpha the source color
            // carries.
            section.PageSetup.PageColor.SetSolid(new Color((byte)255, color.R, color.G, color.B));
        }
    }

    /// <summary>
    /// Tag TD, TH
    /// </summary>
    private void BindTableBlockElementFormat(
              IElementContainer element
            , CellFormatting cellStyle
            , CellFormatting rowStyle
            , TableCell cell
            , Table table
            , jt tableNode
            , CellFormatting tableStyle
            , int cellIndex
            , int rowIndex
            , int rowCount
            , int cellCount)
    {
        // Sets one cell's spans, background, padding, width, borders and vertical alignment from
        // its own style, its row and the table. Side widths written to cellStyle early in this
        // method are read back by the later border steps, so the order of the steps matters.
        Tt cellTag = element as Tt;
        // Each padding defaults to 1px, which is 0.75pt.
        double leftPadding = LengthUnitConverter.ToPoints(1d, LengthUnit.Pixel);
        double topPadding = LengthUnitConverter.ToPoints(1d, LengthUnit.Pixel);
        double rightPadding = LengthUnitConverter.ToPoints(1d, LengthUnit.Pixel);
        double bottomPadding = LengthUnitConverter.ToPoints(1d, LengthUnit.Pixel);

        cell.CellFormat.VerticalAlignment = VerticalAlignment.Center;
        // Values of cellTag.u above 1 become RowSpan, and values of cellTag.Z above 1 become
        // ColumnSpan; 1 or less leaves the cell unspanned.
        if (cellTag.u > 1)
        {
            cell.RowSpan = cellTag.u;
        }
        if (cellTag.Z > 1)
        {
            cell.ColumnSpan = cellTag.Z;
        }

        if (cellStyle.GetCellBackground().HasValue)
        {
            cell.CellFormat.BackgroundColor = cellStyle.GetCellBackground().Value;
        }

        // A table padding from 0 up to 25 pixels, excluding 25, sets all four paddings at once;
        // other values are ignored.
        double? tablePadding = tableStyle.GetPreferredHeight();
        if (tablePadding.HasValue && tablePadding.Value >= 0d && tablePadding.Value < 25d)
        {
            double padding = LengthUnitConverter.ToPoints(tablePadding.Value, LengthUnit.Pixel);
            bottomPadding = padding;
            rightPadding = padding;
            topPadding = padding;
            leftPadding = padding;
        }

        double? cellwidth = null;
        TableWidthUnit tableWidthUnit = TableWidthUnit.Auto;
        if (cellStyle.GetTableWidth().HasValue)
        {
            cellwidth = cellStyle.GetTableWidth();
            tableWidthUnit = cellStyle.tableWidthUnitAlt;
        }

        if (cellStyle.GetCellVerticalAlignment().HasValue)
        {
            cell.CellFormat.VerticalAlignment = cellStyle.GetCellVerticalAlignment().Value;
        }

        if (cellStyle.GetTableIndentOffset().HasValue)
        {
            cellwidth = cellStyle.GetTableIndentOffset();
            tableWidthUnit = cellStyle.tableWidthUnit;
        }

        // Per-cell values then replace the defaults, as named: left from GetTopMargin, top from
        // GetRightMargin, right from GetBottomMargin and bottom from GetLeftMargin. These values
        // are used without unit conversion.
        leftPadding = cellStyle.GetTopMargin().GetValueOrDefault(leftPadding);
        topPadding = cellStyle.GetRightMargin().GetValueOrDefault(topPadding);
        rightPadding = cellStyle.GetBottomMargin().GetValueOrDefault(rightPadding);
        bottomPadding = cellStyle.GetLeftMargin().GetValueOrDefault(bottomPadding);

        if (cellStyle.GetCellBorderColor().HasValue)
        {
            cell.CellFormat.BackgroundColor = cellStyle.GetCellBorderColor().Value;
            // A fully transparent color is cleared to Color.Empty, so the cell shows no
            // background.
            if (cell.CellFormat.BackgroundColor.A == 0)
            {
                cell.CellFormat.BackgroundColor = Color.Empty;
            }
        }

        //Direction
        if (cellStyle.GetCellPadding().HasValue)
        {
            cell.CellFormat.TextDirection = TextDirection.BottomToTop;
            CharacterFormat cf = BindFormat(element, cellStyle, (CharacterFormat)null);
            cell.Parent.RowFormat.Height = new TableRowHeight(cf.Size / 2d * ((IElement)element).p.Length, HeightRule.AtLeast);
        }

        // When tableNode.b is positive, every side gets a 0.75pt border up front. The style comes
        // from the cell, defaulting to Single, and the color comes from the cell, then the table
        // border, then black.
        if (tableNode.b > 0u)
        {
            foreach (SingleBorderType side in Sides)
            {
                BorderStyle borderStyle = GetBorderStyle(GetSideStyle(cellStyle, side)).GetValueOrDefault(BorderStyle.Single);
                Color? color = GetSideColor(cellStyle, side);
                SingleBorder tableBorder = table.TableFormat.Borders.Z(side).Value;
                Color fallback = !tableBorder.Color.IsEmpty ? tableBorder.Color : Color.Black;
                cell.CellFormat.Borders.Z(side, new SingleBorder(borderStyle, color.GetValueOrDefault(fallback), 0.75));
            }
        }

        // A side with a visible style but no width gets width 1.2, and a side with a width but no
        // style gets 0. The collapsed-border step below reads these values back.
        foreach (SingleBorderType side in Sides)
        {
            LineStyle? style = GetSideStyle(cellStyle, side);
            if (style.HasValue && style.Value != LineStyle.none && !GetSideWidth(cellStyle, side).HasValue)
            {
                SetSideWidth(cellStyle, side, 1.2);
            }
        }

        foreach (SingleBorderType side in Sides)
        {
            if (GetSideWidth(cellStyle, side).HasValue && !GetSideStyle(cellStyle, side).HasValue)
            {
                SetSideWidth(cellStyle, side, 0d);
            }
        }

        // Spacing of exactly 0 means collapsed borders, built in layers: first the cell's own
        // non-zero sides, then wider or stronger row borders, then table borders on the outer
        // cells. A side whose style is none with width exactly 2.25 is skipped.
        if (table.TableFormat.DefaultCellSpacing == 0d)
        {
            foreach (SingleBorderType side in Sides)
            {
                double? width = GetSideWidth(cellStyle, side);
                if (width.HasValue && width.Value != 0d
                    && !(GetSideStyle(cellStyle, side) == LineStyle.none && width.Value == 2.25))
                {
                    ApplySide(cell, side, cellStyle);
                }
            }

            // Row top and bottom edges are checked for every cell; the row's left and right edges
            // only for the first and last cell.
            ApplyRowBorder(cell, SingleBorderType.Top, rowStyle, cellStyle);
            ApplyRowBorder(cell, SingleBorderType.Bottom, rowStyle, cellStyle);

            if (cellIndex == 0)
            {
                ApplyRowBorder(cell, SingleBorderType.Left, rowStyle, cellStyle);
            }

            if (cellIndex == cellCount - 1)
            {
                ApplyRowBorder(cell, SingleBorderType.Right, rowStyle, cellStyle);
            }

            // In the first row, the corner cells take the table's outer left or right edge plus
            // the top edge, and middle cells take only the top.
            if (rowIndex == 0)
            {
                if (cellIndex == 0)
                {
                    ApplyTableEdge(cell, table, SingleBorderType.Left, tableStyle, rowStyle, cellStyle);
                    ApplyTableEdge(cell, table, SingleBorderType.Top, tableStyle, rowStyle, cellStyle);
                }

                if (cellIndex == cellCount - 1)
                {
                    ApplyTableEdge(cell, table, SingleBorderType.Right, tableStyle, rowStyle, cellStyle);
                    ApplyTableEdge(cell, table, SingleBorderType.Top, tableStyle, rowStyle, cellStyle);
                }

                if (cellIndex > 0 && cellIndex < cellCount - 1)
                {
                    ApplyTableEdge(cell, table, SingleBorderType.Top, tableStyle, rowStyle, cellStyle);
                }
            }

            // The last row is handled the same way with the bottom edge; a single-row table goes
            // through both blocks.
            if (rowIndex == rowCount - 1)
            {
                if (cellIndex == 0)
                {
                    ApplyTableEdge(cell, table, SingleBorderType.Left, tableStyle, rowStyle, cellStyle);
                    ApplyTableEdge(cell, table, SingleBorderType.Bottom, tableStyle, rowStyle, cellStyle);
                }

                if (cellIndex == cellCount - 1)
                {
                    ApplyTableEdge(cell, table, SingleBorderType.Right, tableStyle, rowStyle, cellStyle);
                    ApplyTableEdge(cell, table, SingleBorderType.Bottom, tableStyle, rowStyle, cellStyle);
                }

                if (cellIndex > 0 && cellIndex < cellCount - 1)
                {
                    ApplyTableEdge(cell, table, SingleBorderType.Bottom, tableStyle, rowStyle, cellStyle);
                }
            }

            // Rows between the first and the last take only the table's left or right edge, on
            // their first and last cells.
            if (rowIndex > 0 && rowIndex < rowCount - 1)
            {
                if (cellIndex == 0)
                {
                    ApplyTableEdge(cell, table, SingleBorderType.Left, tableStyle, rowStyle, cellStyle);
                }

                if (cellIndex == cellCount - 1)
                {
                    ApplyTableEdge(cell, table, SingleBorderType.Right, tableStyle, rowStyle, cellStyle);
                }
            }
        }
        else
        {
            // With non-zero or null spacing, each cell simply takes its own borders through
            // BindBorders.
            cell.CellFormat.Z(BindBorders(cellStyle, cell.CellFormat.Borders));
        }

        cell.CellFormat.Padding = new Padding(leftPadding, topPadding, rightPadding, bottomPadding, LengthUnit.Point);

        if (cellwidth.HasValue)
        {
            // Point widths are capped at 1584 and then widened by the left and right padding;
            // 200pt with 0.75pt paddings gives 201.5pt. Other units are used unchanged.
            if (tableWidthUnit == TableWidthUnit.Point && cellwidth.Value > 1584d)
            {
                cellwidth = 1584d;
            }

            if (tableWidthUnit == TableWidthUnit.Point)
            {
                cell.CellFormat.PreferredWidth = new TableWidth(cellwidth.Value + leftPadding + rightPadding, tableWidthUnit);
            }
            else
            {
                cell.CellFormat.PreferredWidth = new TableWidth(cellwidth.Value, tableWidthUnit);
            }
        }

        // An explicit vertical align of top, bottom or middle overrides both the centered default
        // and any GetCellVerticalAlignment value set earlier.
        Kind? verticalAlign = cellStyle.GetVerticalMergeKind();
        if (verticalAlign == Kind.Top)
        {
            cell.CellFormat.VerticalAlignment = VerticalAlignment.Top;
        }
        else if (verticalAlign == Kind.Bottom)
        {
            cell.CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
        }
        else if (verticalAlign == Kind.Middle)
        {
            cell.CellFormat.VerticalAlignment = VerticalAlignment.Center;
        }
    }

    /// <summary>
    /// Each side reads one CellFormatting getter, as named: Left reads the top width, Top the
    /// bottom, Right the left, and Bottom the right. GetSideStyle, GetSideColor and SetSideWidth
    /// use the same side pairing.
    /// </summary>
    private static double? GetSideWidth(CellFormatting style, SingleBorderType side)
    {
        switch (side)
        {
            case SingleBorderType.Left:
                return style.GetTopBorderWidth();
            case SingleBorderType.Top:
                return style.GetBottomBorderWidth();
            case SingleBorderType.Right:
                return style.GetLeftBorderWidth();
            default:
                return style.GetRightBorderWidth();
        }
    }

    private static LineStyle? GetSideStyle(CellFormatting style, SingleBorderType side)
    {
        switch (side)
        {
            case SingleBorderType.Left:
                return style.GetTopBorderStyle();
            case SingleBorderType.Top:
                return style.GetBottomBorderStyle();
            case SingleBorderType.Right:
                return style.GetLeftBorderStyle();
            default:
                return style.GetRightBorderStyle();
        }
    }

    private static Color? GetSideColor(CellFormatting style, SingleBorderType side)
    {
        switch (side)
        {
            case SingleBorderType.Left:
                return style.GetTopBorderColor();
            case SingleBorderType.Top:
                return style.GetBottomBorderColor();
            case SingleBorderType.Right:
                return style.GetLeftBorderColor();
            default:
                return style.GetRightBorderColor();
        }
    }

    /// <summary>
    /// Writes a side width; the calls in BindTableBlockElementFormat read it back through
    /// GetSideWidth right afterwards.
    /// </summary>
    private static void SetSideWidth(CellFormatting style, SingleBorderType side, double width)
    {
        switch (side)
        {
            case SingleBorderType.Left:
                style.SetBorderKind(new double?(width));
                break;
            case SingleBorderType.Top:
                style.SetBottomBorderColor(new double?(width));
                break;
            case SingleBorderType.Right:
                style.SetBottomBorder(new double?(width));
                break;
            default:
                style.SetRightBorderColor(new double?(width));
                break;
        }
    }

    private void ApplySide(TableCell cell, SingleBorderType side, CellFormatting style)
    {
        // Precondition: the side width must have a value, because .Value is read directly. Every
        // caller checks the width first. A missing style gives the enum default, and a missing
        // color gives black.
        BorderStyle borderStyle = GetBorderStyle(GetSideStyle(style, side)).GetValueOrDefault();
        Color? color = GetSideColor(style, side);
        cell.CellFormat.Borders.Z(side, new SingleBorder(borderStyle, color ?? Color.Black, GetSideWidth(style, side).Value));
    }

    private static void CopyBorder(MultipleBorders borders, SingleBorderType side, SingleBorder source)
    {
        // Builds a new SingleBorder from the source's style, color and width, rather than
        // assigning the source border itself.
        borders.Z(side, new SingleBorder(source.Style, source.Color, source.Width));
    }

    /// <summary>
    /// A wider or stronger border of the row wins over the cell border
    /// </summary>
    private void ApplyRowBorder(TableCell cell, SingleBorderType side, CellFormatting rowStyle, CellFormatting cellStyle)
    {
        // A missing cell width counts as 0. A row width of 2 over a cell width of 1 takes the row
        // border. With equal widths, the row wins only when its mapped BorderStyle enum value is
        // higher; a missing row width changes nothing.
        double? rowWidth = GetSideWidth(rowStyle, side);
        double cellWidth = GetSideWidth(cellStyle, side).GetValueOrDefault();
        if (rowWidth.HasValue && rowWidth.Value > cellWidth)
        {
            ApplySide(cell, side, rowStyle);
            return;
        }

        if (rowWidth.HasValue && rowWidth.Value == cellWidth)
        {
            BorderStyle? rowBorder = GetBorderStyle(GetSideStyle(rowStyle, side));
            BorderStyle? cellBorder = GetBorderStyle(GetSideStyle(cellStyle, side));
            if (rowBorder.HasValue && cellBorder.HasValue && rowBorder.Value > cellBorder.Value)
            {
                ApplySide(cell, side, rowStyle);
            }
        }
    }

    /// <summary>
    /// Cells on the outer edge take the table border where it is wider or stronger
    /// </summary>
    private void ApplyTableEdge(TableCell cell, Table table, SingleBorderType side, CellFormatting tableStyle, CellFormatting rowStyle, CellFormatting cellStyle)
    {
        // The table edge replaces the cell border when the table side is not none and is wider
        // than both the row and the cell side, with missing widths counted as 0.
        double? tableWidth = GetSideWidth(tableStyle, side);
        if (GetSideStyle(tableStyle, side) != LineStyle.none
            && tableWidth.HasValue
            && tableWidth.Value > GetSideWidth(rowStyle, side).GetValueOrDefault()
            && tableWidth.Value > GetSideWidth(cellStyle, side).GetValueOrDefault())
        {
            CopyBorder(cell.CellFormat.Borders, side, table.TableFormat.Borders[side]);
            return;
        }

        // If the cell's current border is exactly as wide as the table's, the table border still
        // wins when its BorderStyle enum value is higher.
        SingleBorder current = cell.CellFormat.Borders.Z(side).Value;
        if (tableWidth.HasValue && current.Width == tableWidth.Value)
        {
            BorderStyle? tableBorder = GetBorderStyle(GetSideStyle(tableStyle, side));
            if (tableBorder.HasValue && current.Style < tableBorder.Value)
            {
                CopyBorder(cell.CellFormat.Borders, side, table.TableFormat.Borders[side]);
            }
        }
    }

    private BorderStyle? GetBorderStyle(LineStyle? t)
    {
        // A null style maps to null so callers can tell "not given" from None. Values without a
        // case below map to None.
        if (t == null)
            return null;

        BorderStyle borderStyle = BorderStyle.None;

        switch (t.Value)
        {
            case LineStyle.none:
                borderStyle = BorderStyle.None;
                break;
            case LineStyle.dotted:
                borderStyle = BorderStyle.Dotted;
                break;
            case LineStyle.dashed:
                borderStyle = BorderStyle.Dashed;
                break;
            case LineStyle.solid:
                borderStyle = BorderStyle.Single;
                break;
            case LineStyle.@double:
                borderStyle = BorderStyle.Double;
                break;
            case LineStyle.inset:
                borderStyle = BorderStyle.Inset;
                break;
            case LineStyle.outset:
                borderStyle = BorderStyle.Outset;
                break;
            case LineStyle.ridge:
                borderStyle = BorderStyle.Emboss3D;
                break;
            case LineStyle.groove:
                borderStyle = BorderStyle.Engrave3D;
                break;
        }

        return borderStyle;
    }

    private MultipleBorders BindBorders(CellFormatting fontStyle, MultipleBorders borders)
    {
        // Resolves each side independently; a side that matches no rule keeps whatever border the
        // collection already has.
        foreach (SingleBorderType side in Sides)
        {
            double? width = GetSideWidth(fontStyle, side);
            LineStyle? lineStyle = GetSideStyle(fontStyle, side);

            // When AltFontName equals the StringTable value, a side is skipped if GetColumnIndex
            // is greater than its width, or if its style reads none by GetValueOrDefault.
            if (fontStyle.GetAltFontName() == StringTable.Z(-1806759622))
            {
                int? spacing = fontStyle.GetColumnIndex();
                if (spacing.HasValue && !((double)spacing.Value <= width.GetValueOrDefault()))
                {
                    continue;
                }

                if (lineStyle.GetValueOrDefault() == LineStyle.none)
                {
                    continue;
                }
            }

            // A positive width gives a border of that width in the mapped style (enum default when
            // missing) and the side color, or Auto.
            if (width.HasValue && width.Value > 0d)
            {
                borders.Z(side, new SingleBorder(GetBorderStyle(lineStyle).GetValueOrDefault(),
                    GetSideColor(fontStyle, side) ?? Color.Auto, width.Value));
                continue;
            }

            // Without a positive width, a visible style still gives a 0.75 border, unless the
            // width was explicitly 0.
            if (lineStyle.HasValue && lineStyle.Value != LineStyle.none && !(width.HasValue && width.Value == 0d))
            {
                borders.Z(side, new SingleBorder(GetBorderStyle(lineStyle).GetValueOrDefault(),
                    GetSideColor(fontStyle, side) ?? Color.Auto, 0.75));
            }
        }

        return borders;
    }

    /// <summary>
    /// Checks whether the content holds only spaces (we don't create an empty paragraph)
    /// </summary>
    private bool IsEmptyContent(IElementContainer span)
    {
        // Empty text counts as empty. Any character other than a space in the element text makes
        // the span non-empty, and so does any child of type oU in Z.
        bool onlySpaceNoAttr = true;
        foreach (char chr in Convert2.C(((IElement)span).p).ToArray())
        {
            if (chr != ' ')
            {
                onlySpaceNoAttr = false;
                break;
            }
        }
        if (((IExportable)span).Z != null && ((IExportable)span).Z.Any(x => x is oU))
        {
            onlySpaceNoAttr = false;
        }
        return onlySpaceNoAttr;
    }

    /// <summary>
    /// Returns a new ParagraphFormat
    /// </summary>
    private ParagraphFormat BindFormat(IElementContainer span, CellFormatting currentFontStyle, ParagraphFormat docxStyle, Element parent, bool handleBackground)
    {
        // Builds a paragraph format from the element's style on a clone of docxStyle. When the
        // span is empty, the original docxStyle object itself is returned, which is why every
        // caller calls Clone() on the result.
        ParagraphFormat df = docxStyle.Clone();

        if (_paragraphStyleIndex > -1 && _paragraphStyleIndex < 10 && ListItemFlags[_paragraphStyleIndex])
        {
            df.LeftIndentation = docxStyle.LeftIndentation;
        }

        if (IsEmptyContent(span))
        {
            return docxStyle;
        }

        // Block elements of type fd nested in a box (BlockDepth above 0) outside a table cell get
        // 16px, which is 12pt, before and after.
        if (span is fd && !(parent is TableCell) && BlockDepth > 0)
        {
            df.SpaceBefore = LengthUnitConverter.ToPoints(16d, LengthUnit.Pixel);
            df.SpaceAfter = LengthUnitConverter.ToPoints(16d, LengthUnit.Pixel);
        }

        // Cell alignment is applied first and paragraph alignment after it, so paragraph alignment
        // wins when both are set.
        df.Alignment = currentFontStyle.GetCellAlignment() ?? df.Alignment;

        // Indents follow the getters as named. GetTopMargin sets the left indent, GetBottomMargin
        // the right, GetFirstLineIndent then overrides the right, and GetLeftIndent is added to
        // the left. A top margin of 10 with a left indent of 5 gives 15.
        if (currentFontStyle.GetTopMargin().HasValue)
        {
            df.LeftIndentation = currentFontStyle.GetTopMargin().Value;
        }

        if (currentFontStyle.GetBottomMargin().HasValue)
        {
            df.RightIndentation = currentFontStyle.GetBottomMargin().Value;
        }

        df.Alignment = currentFontStyle.GetParagraphAlignment() ?? df.Alignment;

        if (currentFontStyle.GetCellHeight().HasValue)
        {
            df.SpecialIndentation = currentFontStyle.GetCellHeight().Value;
        }

        if (currentFontStyle.GetFirstLineIndent().HasValue)
        {
            df.RightIndentation = currentFontStyle.GetFirstLineIndent().Value;
        }

        if (currentFontStyle.GetLeftIndent().HasValue)
        {
            df.LeftIndentation += currentFontStyle.GetLeftIndent().Value;
        }

        // XU spans keep their docxStyle spacing. For others, GetRightIndent sets SpaceBefore,
        // clamped at 0, and GetSpaceBefore sets SpaceAfter; NaN values are ignored.
        if (!(span is XU))
            if (currentFontStyle.GetRightIndent().HasValue)
            {
                if (!double.IsNaN(currentFontStyle.GetRightIndent().Value))
                {
                    df.SpaceBefore = Math.Max(0d, currentFontStyle.GetRightIndent().Value);
                }
            }

        if (!(span is XU))
            if (currentFontStyle.GetSpaceBefore().HasValue)
            {
                if (!double.IsNaN(currentFontStyle.GetSpaceBefore().Value))
                {
                    df.SpaceAfter = currentFontStyle.GetSpaceBefore().Value;
                }
            }

        // Background is applied only at the top level (BlockDepth 0) and only when the caller asks
        // for background handling.
        if (handleBackground &&
            currentFontStyle.GetCellBorderColor().HasValue && BlockDepth == 0)
        {
            df.BackgroundColor = currentFontStyle.GetCellBorderColor().Value;
        }

        if (currentFontStyle.GetSpacingWidth().HasValue)
        {
            double lineHeight = currentFontStyle.GetSpacingWidth().Value;
            if (lineHeight > 0d)
            {
                // A percentage above 49 and below 501 becomes a multiple (150 gives 1.5 lines),
                // and a point value becomes an at-least spacing. Zero or negative values, and
                // percentages outside that range, leave spacing unchanged.
                if (currentFontStyle.spacingWidthUnit == TableWidthUnit.Percentage && lineHeight > 49d
                                && lineHeight < 501d)
                {
                    df.LineSpacingRule = LineSpacingRule.Multiple;
                    df.LineSpacing = lineHeight / 100d;
                }
                else if (currentFontStyle.spacingWidthUnit == TableWidthUnit.Point)
                {
                    df.LineSpacingRule = LineSpacingRule.AtLeast;
                    df.LineSpacing = lineHeight;
                }
            }
        }

        if (currentFontStyle.GetHighlightName() == StringTable.Z(-1806761778))
        {
            df.RightToLeft = true;
        }

        // Paragraph borders are drawn when background handling is on, except at BlockDepth 1.
        if (handleBackground && BlockDepth != 1)
        {
            df.Z(BindBorders(currentFontStyle, df.Borders));
        }

        // The same Always value that makes ProcessChildNodes start a new section also sets a page
        // break before the paragraph.
        if (currentFontStyle.GetBottomBorder() == BorderStyle2.Always)
        {
            df.PageBreakBefore = true;
        }

        return df;
    }

    /// <summary>
    /// Returns the character format of an element
    /// </summary>
    private CharacterFormat BindFormat(IElementContainer span, CellFormatting currentFontStyle, CharacterFormat docxStyle)
    {
        // With null input, a clone of BaseCharacterFormat is used. A non-null format is changed in
        // place and returned.
        if (docxStyle == null)
        {
            docxStyle = BaseCharacterFormat.Clone();
        }

        if (!string.IsNullOrEmpty(currentFontStyle.GetHyperlinkTarget()))
        {
            docxStyle.FontName = currentFontStyle.GetHyperlinkTarget();
        }

        // Size comes from GetShadingPercent and color from GetFontColor, as named; each keeps the
        // current value when unset.
        docxStyle.Size = currentFontStyle.GetShadingPercent() ?? docxStyle.Size;

        docxStyle.FontColor = currentFontStyle.GetFontColor() ?? docxStyle.FontColor;

        if (currentFontStyle.GetCellBorderColor().HasValue)
        {
            docxStyle.BackgroundColor = currentFontStyle.GetCellBorderColor().Value;
        }

        if (currentFontStyle.GetShadingPattern().HasValue)
        {
            // Bold and Bolder turn bold on, Normal and Lighter turn it off, and any other weight
            // leaves it as inherited.
            ShadingPattern weight = currentFontStyle.GetShadingPattern().Value;
            if (weight == ShadingPattern.Bold || weight == ShadingPattern.Bolder)
            {
                docxStyle.Bold = true;
            }
            else if (weight == ShadingPattern.Normal || weight == ShadingPattern.Lighter)
            {
                docxStyle.Bold = false;
            }
        }

        if (currentFontStyle.GetVerticalMergeKind().HasValue)
        {
            if (currentFontStyle.GetVerticalMergeKind().Value == Kind.Sub)
            {
                docxStyle.Subscript = true;
            }
            else if (currentFontStyle.GetVerticalMergeKind().Value == Kind.Super)
            {
                docxStyle.Superscript = true;
            }
        }

        // Letter spacing is taken only for point units and non-NaN values.
        if (currentFontStyle.GetIndentWidth().HasValue && currentFontStyle.indentWidthUnit == TableWidthUnit.Point)
        {
            if (!double.IsNaN((double)currentFontStyle.GetIndentWidth().Value))
            {
                docxStyle.Spacing = currentFontStyle.GetIndentWidth().Value;
            }
        }

        // Italic and oblique set italic; any other explicit value clears it, and an unset value
        // leaves it inherited.
        if (currentFontStyle.GetPositionKind().HasValue)
        {
            if (currentFontStyle.GetPositionKind().Value == PositionKind2.Italic || currentFontStyle.GetPositionKind().Value == PositionKind2.Oblique)
            {
                docxStyle.Italic = true;
            }
            else
            {
                docxStyle.Italic = false;
            }
        }

        if (currentFontStyle.GetHighlightName() == StringTable.Z(-1806761778))
        {
            docxStyle.RightToLeft = true;
        }

        if (currentFontStyle.GetShadingStyle().HasValue)
        {
            if (currentFontStyle.GetShadingStyle().Value == ShadingStyle.Underline)
            {
                // Underline style follows the line kind: solid, double, dotted, dashed or wavy map
                // directly, and anything else gives a single underline.
                switch (currentFontStyle.GetTextDirection())
                {
                    case TextDirection2.Solid:
                        docxStyle.UnderlineStyle = UnderlineType.Single;
                        break;
                    case TextDirection2.Double:
                        docxStyle.UnderlineStyle = UnderlineType.Double;
                        break;
                    case TextDirection2.Dotted:
                        docxStyle.UnderlineStyle = UnderlineType.Dotted;
                        break;
                    case TextDirection2.Dashed:
                        docxStyle.UnderlineStyle = UnderlineType.Dashed;
                        break;
                    case TextDirection2.Wavy:
                        docxStyle.UnderlineStyle = UnderlineType.Wave;
                        break;
                    default:
                        docxStyle.UnderlineStyle = UnderlineType.Single;
                        break;
                }
            }
            else if (currentFontStyle.GetShadingStyle().Value == ShadingStyle.LineThrough)
            {
                docxStyle.Strikethrough = true;
            }
        }

        if (currentFontStyle.GetCellShadingColor().HasValue)
        {
            docxStyle.UnderlineColor = currentFontStyle.GetCellShadingColor().Value;
        }

        // Uppercase turns AllCaps on; any other explicit value turns it off.
        if (currentFontStyle.GetNoWrapMode().HasValue)
        {
            if (currentFontStyle.GetNoWrapMode().Value == FitTextKind.Uppercase)
            {
                docxStyle.AllCaps = true;
            }
            else
            {
                docxStyle.AllCaps = false;
            }
        }

        return docxStyle;
    }

    public bool HasBoxStyle(CellFormatting style)
    {
        bool result = false;
        // A block counts as a box when it has the GetCellBorderColor value, any side width above
        // 0, or the Flex underline kind. Zero or negative widths alone don't qualify.
        if (style.GetCellBorderColor().HasValue
            || (style.GetBottomBorderWidth().HasValue && style.GetBottomBorderWidth().Value > 0d)
            || (style.GetLeftBorderWidth().HasValue && style.GetLeftBorderWidth().Value > 0d)
            || (style.GetRightBorderWidth().HasValue && style.GetRightBorderWidth().Value > 0d)
            || (style.GetTopBorderWidth().HasValue && style.GetTopBorderWidth().Value > 0d)
            || (style.GetUnderlineKind().HasValue && style.GetUnderlineKind().Value == UnderlineKind.Flex))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Block with a box style becomes a one-row table, otherwise a paragraph
    /// </summary>
    public Element ProcessTableOrBlock(IElementContainer element, CellFormatting style, Element currentElement)
    {
        // Box path: BlockDepth is raised for the children and lowered before returning. The table
        // fills 100% of its container, and boxes nested inside another box also auto-fit their
        // contents.
        if (HasBoxStyle(style))
        {
            BlockDepth++;
            Table table = CreateTable(currentElement);
            table.TableFormat.PreferredWidth = new TableWidth(100d, TableWidthUnit.Percentage);
            if (BlockDepth != 1)
            {
                table.TableFormat.AutomaticallyResizeToFitContents = true;
            }

            table.TableFormat = BindFormat(style, table.TableFormat);
            table.Rows.Add(new TableRow(_docx));

            // Flex boxes with y above 1 put each container child in its own cell of equal
            // percentage width. Three items give 33.3% each. When the style id matches the
            // StringTable value, clone cells are inserted between items: three items then become
            // five cells of 20% each.
            if (style.GetUnderlineKind() == UnderlineKind.Flex && ((IExportable)element).y > 1)
            {
                IEnumerable<CallOptions> items = ((IExportable)element).Z.Where(x => x is IElementContainer);
                bool spaced = style.GetStyleId() != null && style.GetStyleId() == StringTable.Z(-1806756018);
                double percent = 100d / (spaced ? items.Count() * 2 - 1 : items.Count());
                foreach (CallOptions item in items)
                {
                    CellFormatting itemStyle = new CellFormatting();
                    itemStyle.ApplyAttributes(item);
                    TableCell cell = new TableCell(_docx);
                    cell.CellFormat.PreferredWidth = new TableWidth(percent, TableWidthUnit.Percentage);
                    cell.CellFormat = BindFormat(style, cell.CellFormat);
                    AddVerticalMarginsToPadding(cell, style);
                    table.Rows[0].Cells.Add(cell);
                    ProcessChildNodes((IElement)item, cell);
                    if (itemStyle.GetFontName() != null)
                    {
                        AddBackgroundImage(itemStyle, cell, style);
                    }

                    if (spaced && (object)item != items.Last())
                    {
                        TableCell gap = new TableCell(_docx);
                        gap.CellFormat = cell.CellFormat.Clone();
                        table.Rows[0].Cells.Add(gap);
                    }
                }

                // With a point unit, the GetPreferredWidth value becomes an exact row height.
                if (style.preferredWidthUnit != TableWidthUnit.Auto && style.preferredWidthUnit == TableWidthUnit.Point)
                {
                    table.Rows[0].RowFormat.Height = new TableRowHeight((double)style.GetPreferredWidth().Value, HeightRule.Exact);
                }
            }
            else
            {
                // Plain box: one cell, with a point width when GetTableIndentOffset gives one in
                // points, or else 100%.
                TableCell cell = new TableCell(_docx);
                if (style.GetTableIndentOffset().HasValue && style.tableWidthUnit == TableWidthUnit.Point)
                {
                    cell.CellFormat.PreferredWidth = new TableWidth(style.GetTableIndentOffset().GetValueOrDefault(), TableWidthUnit.Point);
                }
                else
                {
                    cell.CellFormat.PreferredWidth = new TableWidth(100d, TableWidthUnit.Percentage);
                }

                cell.CellFormat = BindFormat(style, cell.CellFormat);
                AddVerticalMarginsToPadding(cell, style);
                table.Rows[0].Cells.Add(cell);
                ProcessChildNodes((IElement)element, cell);
                if (style.GetFontName() != null)
                {
                    AddBackgroundImage(style, cell, null);
                }

                if (style.preferredWidthUnit != TableWidthUnit.Auto && style.preferredWidthUnit == TableWidthUnit.Point)
                {
                    table.Rows[0].RowFormat.Height = new TableRowHeight((double)style.GetPreferredWidth().Value, HeightRule.Exact);
                }

                // The first and last paragraphs inside the cell lose their outer spacing, so the
                // cell padding set by AddVerticalMarginsToPadding controls the vertical gaps.
                Block first = cell.Blocks.FirstOrDefault();
                Block last = cell.Blocks.LastOrDefault();
                if (first is Paragraph)
                {
                    (first as Paragraph).ParagraphFormat.SpaceBefore = 0d;
                }
                if (last is Paragraph)
                {
                    (last as Paragraph).ParagraphFormat.SpaceAfter = 0d;
                }
            }

            BlockDepth--;
            // The table's container is returned, so following siblings are placed after the table
            // rather than inside it.
            return table.Parent;
        }

        // Non-box path: one paragraph formatted from BaseParagraphFormat.
        Paragraph paragraph = CreateParagraph((IElement)element, currentElement, false);
        paragraph.ParagraphFormat = BindFormat(element, style, BaseParagraphFormat, currentElement, true).Clone();
        // GetRightIndent is added to SpaceBefore on top of what BindFormat already set. For a
        // non-XU element with value 6, BindFormat sets 6 and this line raises it to 12.
        if (style.GetRightIndent().HasValue)
        {
            paragraph.ParagraphFormat.SpaceBefore += Math.Max(0d, style.GetRightIndent().Value);
        }

        ProcessChildNodes((IElement)element, paragraph);

        // After the children are converted, the section's last block, if it is a paragraph, gets
        // GetSpaceBefore added to its SpaceAfter. Inside a cell or paragraph, this step is
        // skipped.
        Block lastBlock = currentElement is Section ? (currentElement as Section).Blocks.Last() : null;
        if (lastBlock is Paragraph && style.GetSpaceBefore().HasValue)
        {
            (lastBlock as Paragraph).ParagraphFormat.SpaceAfter += style.GetSpaceBefore().Value;
        }

        if (style.GetFontName() != null)
        {
            AddBackgroundImage(style, currentElement, null);
        }

        return paragraph.Parent;
    }

    private static void AddVerticalMarginsToPadding(TableCell cell, CellFormatting style)
    {
        // Nothing changes when neither vertical value is set. Otherwise GetRightIndent is added to
        // the top padding and GetSpaceBefore to the bottom padding: top padding 2 with 6 gives 8.
        if (!style.GetRightIndent().HasValue && !style.GetSpaceBefore().HasValue)
        {
            return;
        }

        Padding padding = cell.CellFormat.Padding;
        cell.CellFormat.Padding = new Padding(
            new double?(padding.Left),
            new double?(padding.Top + style.GetRightIndent().GetValueOrDefault()),
            new double?(padding.Right),
            new double?(padding.Bottom + style.GetSpaceBefore().GetValueOrDefault()));
    }

    private void AddBackgroundImage(CellFormatting imageStyle, Element target, CellFormatting containerStyle)
    {
        Stream stream = null;
        string path = null;
        // The image source is the value from GetFontName, as named.
        string source = imageStyle.GetFontName();

        // Sources with the StringTable prefix are downloaded with one fixed request header; any
        // download failure is swallowed and no image is added.
        if (source.StartsWith(StringTable.Z(-1806729332)))
        {
            TimeoutWebClient wc = new TimeoutWebClient();
            wc.Headers.Add(StringTable.Z(-1806729343), StringTable.Z(-1806729232));
            try
            {
                stream = new MemoryStream(wc.DownloadData(source));
            }
            catch { }
        }
        else
        {
            // Other sources are tried as a path first, then as BaseAddress plus a StringTable
            // separator plus the source. When neither file exists, or opening fails, no image is
            // added.
            if (File.Exists(source))
            {
                path = source;
            }
            else if (File.Exists(LoadOptions.BaseAddress + StringTable.Z(-1806863101) + source))
            {
                path = LoadOptions.BaseAddress + StringTable.Z(-1806863101) + source;
            }

            if (path != null)
            {
                try
                {
                    stream = new FileStream(path, FileMode.Open);
                }
                catch { }
            }
        }

        if (stream == null)
        {
            return;
        }

        Picture picture;
        double? containerHeight = containerStyle?.GetPreferredWidth();
        double? imageHeight = imageStyle.GetPreferredWidth();
        // When the container is shorter than the image, the bitmap is cropped by the same margin
        // at top and bottom and re-encoded as PNG at quality 100. A 400px-tall bitmap with ratio
        // 0.5 gives a margin of 100.
        if (containerHeight.HasValue && imageHeight.HasValue && containerHeight.Value < imageHeight.Value)
        {
            Stream cropped = new MemoryStream();
            stream.CopyTo(cropped);
            stream.Position = 0L;
            cropped.Position = 0L;
            try
            {
                double ratio = (double)containerStyle.GetPreferredWidth().Value / (double)imageStyle.GetPreferredWidth().Value;
                SKBitmap bitmap = SKBitmap.Decode(stream);
                stream = new MemoryStream();
                int margin = (bitmap.Height - (int)(bitmap.Height * ratio)) / 2;
                BitmapEncoder.Z(bitmap, 0, margin, 0, margin).Encode(stream, SKEncodedImageFormat.Png, 100);
                stream.Position = 0L;
                cropped = stream;
            }
            catch { }

            picture = new Picture(target.Document, new InlineLayout(new Size(imageStyle.GetTableIndentOffset().GetValueOrDefault(), containerStyle.GetPreferredWidth().GetValueOrDefault())), cropped);
        }
        else
        {
            picture = new Picture(target.Document, new InlineLayout(new Size(imageStyle.GetTableIndentOffset().GetValueOrDefault(), imageStyle.GetPreferredWidth().GetValueOrDefault())), stream);
        }

        // The picture is inserted at the end of the target element's content.
        target.Content.End.jgg(picture);
    }

    public Element ProcessBlock(IElement element, CellFormatting style, Element currentElement)
    {
        // The block gets its own paragraph, formatted from that paragraph's current format and the
        // block's style, and the container is returned so later siblings don't join it.
        Paragraph paragraph = CreateParagraph(element, currentElement, false);
        paragraph.ParagraphFormat = BindFormat(element as IElementContainer, style, paragraph.ParagraphFormat, currentElement, true).Clone();
        ProcessChildNodes(element, paragraph);
        return paragraph.Parent;
    }

    /// <summary>
    /// Tag BR
    /// </summary>
    public Paragraph GetOrCreateParagraph(IElement element, CellFormatting style, Element currentElement, Element parent)
    {
        // Reuses the current paragraph, then the section's last paragraph, and otherwise creates a
        // new one, so a break always ends up in an existing line where possible.
        Paragraph paragraph = null;
        if (currentElement is Paragraph)
        {
            paragraph = currentElement as Paragraph;
        }
        else
        {
            Section section = currentElement as Section;
            if (section != null)
            {
                if (section.Blocks.Count > 0 && section.Blocks.Last() is Paragraph)
                {
                    paragraph = section.Blocks.Last() as Paragraph;
                }
                else
                {
                    paragraph = CreateParagraph(element, section, true);
                }
            }
            else
            {
                paragraph = CreateParagraph(element, parent, true);
            }
        }

        SpecialCharacter lineBreak = new SpecialCharacter(_docx, SpecialCharacterType.LineBreak);
        // The line break takes its character format from the style of element.b, so its height
        // matches the surrounding text.
        lineBreak.CharacterFormat = BindFormat(element.b as IElementContainer, style, (CharacterFormat)null);
        paragraph.Inlines.Add(lineBreak);
        return paragraph;
    }

    /// <summary>
    /// Indented block placed in the middle cell of a three-cell table
    /// </summary>
    public Element CreateIndentedBlock(IElement element, CellFormatting style, Element currentElement)
    {
        // TableDepth is raised for the children and lowered before returning.
        TableDepth++;
        Table table = CreateTable(currentElement);
        table.Rows.Add(new TableRow(_docx));
        table.TableFormat = BindFormat(style, table.TableFormat);
        table.TableFormat.PreferredWidth = new TableWidth(100d, TableWidthUnit.Percentage);
        table.TableFormat.AutomaticallyResizeToFitContents = true;

        // Both side cells are 40px, which is 30pt. Inside a list, the outermost indented table
        // also adds the first-level indent of the innermost list to its left cell, so 36pt there
        // gives 66pt.
        double indent = LengthUnitConverter.ToPoints(40d, LengthUnit.Pixel);
        double listIndent = 0d;
        if (_paragraphStyleIndex > -1 && _paragraphStyleIndex < _listStyles.Count)
        {
            listIndent = _listStyles[_paragraphStyleIndex].ListLevelFormats[0].ParagraphFormat.LeftIndentation;
        }

        TableCell leftCell = new TableCell(_docx);
        leftCell.CellFormat.PreferredWidth = new TableWidth((TableDepth == 1 ? listIndent : 0d) + indent, TableWidthUnit.Point);
        table.Rows[0].Cells.Add(leftCell);

        TableCell contentCell = new TableCell(_docx);
        table.Rows[0].Cells.Add(contentCell);
        // Only the middle cell receives content; the two side cells stay empty and act as margins.
        ProcessChildNodes((IElement)(element as IElementContainer), contentCell);

        TableCell rightCell = new TableCell(_docx);
        rightCell.CellFormat.PreferredWidth = new TableWidth(indent, TableWidthUnit.Point);
        table.Rows[0].Cells.Add(rightCell);

        TableDepth--;
        return table.Parent;
    }

    /// <summary>
    /// Tags H1 - H6
    /// </summary>
    public void ProcessHeading(IElement element, CellFormatting style, Element currentElement)
    {
        // The paragraph's style is set by comparing the tag name from G0Fgu with six StringTable
        // values in turn; an unmatched tag keeps no heading style.
        Paragraph paragraph = CreateParagraph(element, currentElement, false);
        paragraph.ParagraphFormat = BindFormat(element as IElementContainer, style, BaseParagraphFormat, currentElement, true).Clone();

        string tag = (element as VU).G0Fgu();
        if (tag == StringTable.Z(-1806730599))
        {
            paragraph.ParagraphFormat.Style = GetHeadingStyle(StyleTemplateType.Heading1);
        }
        else if (tag == StringTable.Z(-1806730608))
        {
            paragraph.ParagraphFormat.Style = GetHeadingStyle(StyleTemplateType.Heading2);
        }
        else if (tag == StringTable.Z(-1806730617))
        {
            paragraph.ParagraphFormat.Style = GetHeadingStyle(StyleTemplateType.Heading3);
        }
        else if (tag == StringTable.Z(-1806730498))
        {
            paragraph.ParagraphFormat.Style = GetHeadingStyle(StyleTemplateType.Heading4);
        }
        else if (tag == StringTable.Z(-1806730507))
        {
            paragraph.ParagraphFormat.Style = GetHeadingStyle(StyleTemplateType.Heading5);
        }
        else if (tag == StringTable.Z(-1806730516))
        {
            paragraph.ParagraphFormat.Style = GetHeadingStyle(StyleTemplateType.Heading6);
        }

        ProcessChildNodes(element, paragraph);
    }

    /// <summary>
    /// Looks up the built-in heading style by its template name in the document styles. When it is
    /// not there, the style is created and registered once, and later headings of that level reuse
    /// it.
    /// </summary>
    private ParagraphStyle GetHeadingStyle(StyleTemplateType type)
    {
        string styleName = TableStyleFactory.StyleNames[type];
        Style style = _docx.Styles?.FirstOrDefault(s => s.Name == styleName);
        if (style != null)
        {
            return style as ParagraphStyle;
        }

        style = (ParagraphStyle)Style.CreateStyle(type, _docx);
        _docx.Styles.Add(style);
        return style as ParagraphStyle;
    }

    public Paragraph ProcessParagraphContainer(IElement element, CellFormatting style, Element currentElement)
    {
        Paragraph paragraph = null;
        // When the parent is a MetadataWrapper, or e is an IElementContainer other than Nt, the
        // children go straight into currentElement and null is returned.
        if (element.U is MetadataWrapper || element.e != null && element.e is IElementContainer && !(element.e is Nt))
        {
            ProcessChildNodes(element, currentElement);
        }
        else
        {
            BlockCollection blocks = null;
            if (currentElement is Paragraph)
            {
                paragraph = currentElement as Paragraph;
            }
            else if (currentElement is Section)
            {
                blocks = (currentElement as Section).Blocks;
            }
            else if (currentElement is TableCell)
            {
                blocks = (currentElement as TableCell).Blocks;
            }

            // Inside a section or cell, an empty block list gets a new paragraph. A trailing table
            // forces a new paragraph. Otherwise the last block is used, and when it is not a
            // paragraph nothing is converted.
            if (blocks != null)
            {
                if (blocks.Count == 0)
                {
                    paragraph = new Paragraph(_docx);
                    blocks.Add(paragraph);
                }

                if (blocks.Last() is Table)
                {
                    paragraph = CreateParagraph(element, currentElement, false);
                }
                else
                {
                    paragraph = blocks.Last() as Paragraph;
                }
            }

            if (paragraph != null)
            {
                ProcessChildNodes(element, paragraph);
            }
        }

        return paragraph;
    }

    public void ProcessChildren(IElement element, CellFormatting style, Element currentElement)
    {
        // The style argument is not passed on; the children are converted with their own
        // attributes.
        ProcessChildNodes(element, currentElement);
    }

    /// <summary>
    /// Tag OL, UL
    /// </summary>
    public void ProcessListContainer(IElement element, CellFormatting style, Element currentElement)
    {
        // Unless the type is null, a list style is created and pushed for the duration of the
        // children.
        ListTemplateType? listType = GetListType(element as IElementContainer, style);
        if (!listType.HasValue)
        {
            ProcessChildNodes(element, currentElement);
            return;
        }

        // The id joins the template name with the style count plus one, for example NumberWithDot5
        // when four styles exist.
        string listID = listType.ToString() + (_docx.Styles.Count + 1).ToString();
        ListStyle list = GetListStyle(listID, listType.Value, element as IElementContainer, style);
        _docx.Styles.Add(list);
        _paragraphStyleIndex++;
        _listStyles.Add(list);
        ProcessChildNodes(element, currentElement);
        // Pushing and popping happen at the same index, so every nested list must finish before
        // its parent list is popped.
        _listStyles.RemoveAt(_paragraphStyleIndex);
        _paragraphStyleIndex--;
    }

    /// <summary>
    /// Tag LI
    /// </summary>
    public void ProcessListItem(IElement element, CellFormatting style, Element currentElement)
    {
        // Builds one list-item paragraph: its indentation, spacing and list level come from the
        // item, the nearest list ancestor and previously recorded level indents.
        Paragraph paragraph = CreateParagraph(element, currentElement, false);
        paragraph.ParagraphFormat = BaseParagraphFormat.Clone();
        paragraph.ParagraphFormat = BindFormat(element as IElementContainer, style, paragraph.ParagraphFormat, currentElement, true).Clone();

        CallOptions listNode = element.U;
        // Climbs from the item's parent until reaching a node whose tag matches one of three
        // StringTable values. The climb stops early at a null parent or at a parent whose tag
        // matches one of two other values.
        while (((IElement)listNode).u != StringTable.Z(-1806741824) && ((IElement)listNode).u != StringTable.Z(-1806741815) && ((IElement)listNode).u != StringTable.Z(-1806741806))
        {
            if (((IElement)listNode).U == null || ((IElement)((IElement)listNode).U).u == StringTable.Z(-1806956762) || ((IElement)((IElement)listNode).U).u == StringTable.Z(-1806742267))
            {
                break;
            }

            listNode = ((IElement)listNode).U;
        }

        CellFormatting listStyle = new CellFormatting();
        listStyle.ApplyAttributes(listNode);

        // At level 0, the left indent grows by the list's GetTopMargin plus GetLeftIndent, or by
        // 36pt plus GetLeftIndent when there is no top margin. With neither set, a base indent of
        // 0 becomes 36.
        if (_paragraphStyleIndex == 0)
        {
            if (listStyle.GetTopMargin().HasValue)
            {
                paragraph.ParagraphFormat.LeftIndentation += listStyle.GetTopMargin().GetValueOrDefault() + listStyle.GetLeftIndent().GetValueOrDefault();
            }
            else
            {
                paragraph.ParagraphFormat.LeftIndentation += 36d + listStyle.GetLeftIndent().GetValueOrDefault();
            }

            // An item-level GetTopMargin also deepens the hanging indent by that amount plus 18pt.
            if (style.GetTopMargin().HasValue)
            {
                paragraph.ParagraphFormat.SpecialIndentation -= style.GetTopMargin().Value + 18d;
            }

            // The level-0 indent is recorded without the item's own left indent and top margin, so
            // later items at that level start from the list's indent.
            _levelIndents[0] = paragraph.ParagraphFormat.LeftIndentation - style.GetLeftIndent().GetValueOrDefault() - style.GetTopMargin().GetValueOrDefault();
        }

        if (_paragraphStyleIndex > 0)
        {
            // The paragraph returned by jhj(false), or a blank one when that is null, decides
            // nesting. A lower list level on that paragraph means this is the first item one level
            // deeper.
            Paragraph previous = paragraph.jhj(false) ?? new Paragraph(_docx);
            if (previous.ListFormat.ListLevelNumber < _paragraphStyleIndex)
            {
                // The first item at a deeper level indents past the previous paragraph: a previous
                // indent of 36 with no list margin gives 36 + 36 = 72 added to the base.
                double previousIndent = previous.ParagraphFormat.LeftIndentation;
                if (listStyle.GetTopMargin().HasValue)
                {
                    paragraph.ParagraphFormat.LeftIndentation += previousIndent + listStyle.GetLeftIndent().GetValueOrDefault() + listStyle.GetTopMargin().GetValueOrDefault();
                }
                else
                {
                    paragraph.ParagraphFormat.LeftIndentation += previousIndent + 36d + listStyle.GetLeftIndent().GetValueOrDefault();
                }
            }
            else
            {
                // Later items at an existing level reuse the indent recorded for that level.
                paragraph.ParagraphFormat.LeftIndentation += _levelIndents[_paragraphStyleIndex];
            }

            if (style.GetTopMargin().HasValue)
            {
                paragraph.ParagraphFormat.SpecialIndentation -= style.GetTopMargin().Value + 18d;
            }

            _levelIndents[_paragraphStyleIndex] = paragraph.ParagraphFormat.LeftIndentation - style.GetLeftIndent().GetValueOrDefault() - style.GetTopMargin().GetValueOrDefault();
        }

        // When the item's u is null at level 0, space before comes from the list padding case, the
        // larger list value, or the item's own values, in that order of preference.
        if (((IFieldBuilder)(element as IElementContainer)).u == null && _paragraphStyleIndex == 0)
        {
            double? listPadding = listStyle.GetRightMargin();
            if (listPadding.HasValue && listPadding.Value != 0d)
            {
                paragraph.ParagraphFormat.SpaceBefore = style.GetRightIndent().GetValueOrDefault() + style.GetRightMargin().GetValueOrDefault()
                    + (double)listStyle.GetRightIndent().Value + listStyle.GetRightMargin().GetValueOrDefault();
            }
            else if (listStyle.GetRightIndent().HasValue && listStyle.GetRightIndent().Value > style.GetRightIndent().GetValueOrDefault())
            {
                paragraph.ParagraphFormat.SpaceBefore = (double)listStyle.GetRightIndent().Value + style.GetRightMargin().GetValueOrDefault();
            }
            else
            {
                paragraph.ParagraphFormat.SpaceBefore = style.GetRightIndent().GetValueOrDefault() + style.GetRightMargin().GetValueOrDefault();
            }
        }

        if (_paragraphStyleIndex > -1 && _paragraphStyleIndex < _listStyles.Count)
        {
            // The innermost list's level format at index _paragraphStyleIndex is adjusted, so each
            // nested list uses the level that matches its depth.
            ListLevelFormat levelFormat = _listStyles[_paragraphStyleIndex].ListLevelFormats[_paragraphStyleIndex];
            if (paragraph.ParagraphFormat.SpecialIndentation == 0d && listStyle.GetListKind() == ListKind.Disc)
            {
                levelFormat.ParagraphFormat.SpecialIndentation = 0d;
            }

            // Levels whose NumberStyle value is 4 or below take their marker format from the item.
            if ((int)levelFormat.NumberStyle <= 4)
            {
                levelFormat.CharacterFormat = BindFormat(element as IElementContainer, style, (CharacterFormat)null);
            }

            paragraph.ListFormat.Style = _listStyles[_paragraphStyleIndex];
            paragraph.ListFormat.ListLevelNumber = _paragraphStyleIndex;
            if (style.GetTopMargin().HasValue)
            {
                paragraph.ListFormat.Style.ListLevelFormats[_paragraphStyleIndex].TrailingCharacter = ListTrailingCharacter.Tab;
            }

            // A positive value from GetRowSpan sets StartAt on numbered levels; bullet levels
            // ignore it.
            if (style.GetRowSpan().HasValue)
            {
                if (style.GetRowSpan().Value > 0 && paragraph.ListFormat.ListLevelFormat.NumberStyle != NumberStyle.Bullet)
                {
                    paragraph.ListFormat.ListLevelFormat.StartAt = style.GetRowSpan().Value;
                }
            }
        }

        // The flag marks this level as inside an item while its children are converted; outside
        // any list, slot 0 is used.
        ListItemFlags[_paragraphStyleIndex > -1 ? _paragraphStyleIndex : 0] = true;
        ProcessChildNodes(element, paragraph);

        // When the item's Z is null, space after is chosen like space before. The list's
        // GetSpaceBefore wins only when it is larger than the item's and lies outside the band
        // from 13.44 to 13.441.
        if (((IFieldBuilder)(element as IElementContainer)).Z == null)
        {
            double? listPadding = listStyle.GetLeftMargin();
            if (listPadding.HasValue && listPadding.Value != 0d)
            {
                paragraph.ParagraphFormat.SpaceAfter = style.GetSpaceBefore().GetValueOrDefault() + style.GetLeftMargin().GetValueOrDefault()
                    + listStyle.GetSpaceBefore().GetValueOrDefault() + listStyle.GetLeftMargin().GetValueOrDefault();
            }
            else if (listStyle.GetSpaceBefore().HasValue && listStyle.GetSpaceBefore().Value > style.GetSpaceBefore().GetValueOrDefault()
                && (listStyle.GetSpaceBefore().Value < 13.44 || listStyle.GetSpaceBefore().Value > 13.441))
            {
                paragraph.ParagraphFormat.SpaceAfter = (double)listStyle.GetSpaceBefore().Value + style.GetLeftMargin().GetValueOrDefault();
            }
            else
            {
                paragraph.ParagraphFormat.SpaceAfter = style.GetSpaceBefore().GetValueOrDefault() + style.GetLeftMargin().GetValueOrDefault();
            }
        }

        ListItemFlags[_paragraphStyleIndex > -1 ? _paragraphStyleIndex : 0] = false;
    }

    private bool IsTableEmpty(jt table)
    {
        // A table whose U.Z is zero is empty. Otherwise it is non-empty as soon as any cell has an
        // IElementContainer child or a Cw child whose Z() is false.
        if (table.U.Z == 0)
        {
            return true;
        }

        if (table.U.Z > 0)
        {
            foreach (st row in table.U)
            {
                foreach (Tt cell in row.C)
                {
                    foreach (IElement child in ((IElement)cell).C)
                    {
                        if (child is IElementContainer)
                        {
                            return false;
                        }

                        if (child is Cw && !(child as Cw).Z())
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Tag TABLE
    /// </summary>
    public Element ProcessTable(IElement element, CellFormatting style, Element currentElement)
    {
        // Converts a table in order. First come the content referenced by tableNode.Z, then the
        // empty check, then the table format, then the rows filled through a span grid, and
        // finally width fixes and border merging.
        jt tableNode = element as jt;
        if (tableNode.Z != null)
        {
            // Content referenced by tableNode.Z is converted before the table, into the
            // paragraph's container when currentElement is a paragraph.
            ProcessChildNodes((IElement)tableNode.Z, currentElement is Paragraph ? currentElement.Parent : currentElement);
        }

        if (IsTableEmpty(tableNode))
        {
            return currentElement;
        }

        Table table = CreateTable(currentElement);
        // From here on, currentElement is the table's container, which is what the method returns.
        currentElement = table.Parent;
        table.TableFormat = GetTableFormat((IElementContainer)tableNode, style, table).Clone();
        table.TableFormat.AutomaticallyResizeToFitContents = false;

        int rowCount = 0;
        int columnCount = 0;
        TableCellCollection columnWidths = GetCellWidth(tableNode);
        // A table without its own width gets 100% when any column definition uses a percentage, so
        // those percentages have a base.
        if (columnWidths != null && columnWidths.Count > 0
            && table.TableFormat.PreferredWidth.Value == 0d && table.TableFormat.PreferredWidth.Unit == TableWidthUnit.Auto
            && columnWidths.Any(c => c.CellFormat.PreferredWidth.Unit == TableWidthUnit.Percentage))
        {
            table.TableFormat.PreferredWidth = new TableWidth(100d, TableWidthUnit.Percentage);
        }

        // The span grid has one slot per row and column. Auto marks a slot where a real cell from
        // that row goes; other values mark slots covered from elsewhere.
        PropertyState[,] spanMap = BuildCellGrid(tableNode, out rowCount, out columnCount);
        int rowIndex = 0;
        foreach (st rowNode in tableNode.U)
        {
            // Rows without cells still advance rowIndex, keeping rows aligned with spanMap.
            if (rowNode.C.Z == 0)
            {
                rowIndex++;
                continue;
            }

            CellFormatting rowStyle = new CellFormatting();
            rowStyle.ApplyAttributes((CallOptions)rowNode);
            TableRow row = new TableRow(_docx);
            row.RowFormat.AllowBreakAcrossPages = true;
            table.Rows.Add(row);

            // column counts real HTML cells in the row, and skipped counts grid slots used up by
            // spans, so column + skipped is the current grid slot.
            for (int column = 0, skipped = 0; column + skipped < columnCount; column++)
            {
                while (column + skipped < columnCount && spanMap[rowIndex, column + skipped] != PropertyState.Auto)
                {
                    // Slots whose value is 0 are skipped without creating a cell.
                    if ((int)spanMap[rowIndex, column + skipped] == 0)
                    {
                        skipped++;
                        continue;
                    }

                    // Other covered slots get a filler cell. The origin row is found by walking up
                    // to the nearest row where the slot is Auto, stopping at row 0.
                    TableCell filler = new TableCell(_docx);
                    row.Cells.Add(filler);
                    int sourceRow = rowIndex;
                    for (; sourceRow > 0; sourceRow--)
                    {
                        if (column + skipped < columnCount && spanMap[sourceRow, column + skipped] == PropertyState.Auto)
                        {
                            break;
                        }
                    }

                    TableCellCollection sourceCells = table?.Rows[sourceRow]?.Cells;
                    TableCell source = null;
                    if (sourceCells != null && sourceCells.Count > 0)
                    {
                        // The source cell is counted from the end of its row. With 4 columns, a
                        // source row of 3 cells and slot 2, the index is 3 - (4 - 2) = 1; an
                        // out-of-range index falls back to the row's last cell.
                        int index = sourceCells.Count - (columnCount - (column + skipped));
                        if (index >= 0 && index < sourceCells.Count)
                        {
                            source = sourceCells.ElementAt(index);
                        }
                        else
                        {
                            source = sourceCells.Last();
                        }
                    }

                    if (source != null)
                    {
                        filler.CellFormat.BackgroundColor = source.CellFormat.BackgroundColor;
                        CopyBorder(filler.CellFormat.Borders, SingleBorderType.Left, source.CellFormat.Borders[SingleBorderType.Left]);
                        CopyBorder(filler.CellFormat.Borders, SingleBorderType.Right, source.CellFormat.Borders[SingleBorderType.Right]);
                        filler.CellFormat.PreferredWidth = source.CellFormat.PreferredWidth;
                        // The filler copies the background, side borders and width. It takes the
                        // bottom border only on the row where rowIndex equals RowSpan - 1, which
                        // is the span's last row when the source is in row 0 (RowSpan 3 gives row
                        // 2).
                        if (rowIndex == source.RowSpan - 1)
                        {
                            CopyBorder(filler.CellFormat.Borders, SingleBorderType.Bottom, source.CellFormat.Borders[SingleBorderType.Bottom]);
                        }
                    }

                    skipped++;
                }

                Tt cellNode = null;
                if (column < rowNode.C.Z)
                {
                    cellNode = rowNode.C.ElementAt(column);
                }

                if (cellNode != null)
                {
                    CellFormatting cellStyle = new CellFormatting();
                    cellStyle.ApplyAttributes((CallOptions)cellNode);
                    TableCell cell = new TableCell(_docx);
                    row.Cells.Add(cell);
                    // Every real cell starts with no borders, so only the borders resolved by
                    // BindTableBlockElementFormat are shown.
                    cell.CellFormat.Borders.SetBorders(MultipleBorderTypes.All, BorderStyle.None, Color.Empty, 0d);
                    if (columnWidths != null && column < columnWidths.Count)
                    {
                        cell.CellFormat.PreferredWidth = columnWidths[column].CellFormat.PreferredWidth;
                    }

                    BindTableBlockElementFormat((IElementContainer)cellNode, cellStyle, rowStyle, cell, table, tableNode, style, column, rowIndex, rowCount, columnCount);
                    ProcessChildNodes((IElement)cellNode, cell);
                }
            }

            rowIndex++;
        }

        // An Avoid value from GetLeftBorder keeps every paragraph in the table with the next one.
        if (style.GetLeftBorder() == BorderStyle2.Avoid)
        {
            foreach (Element paragraph in table.GetChildElements(true, new ElementType[] { ElementType.Paragraph }))
            {
                ((Paragraph)paragraph).ParagraphFormat.KeepWithNext = true;
            }
        }

        // A table still without a width sizes itself to its contents.
        if (table.TableFormat.PreferredWidth.Value == 0d && table.TableFormat.PreferredWidth.Unit == TableWidthUnit.Auto)
        {
            table.TableFormat.AutomaticallyResizeToFitContents = true;
        }

        TableCell parentCell = currentElement as TableCell;
        // A point-width table inside an auto-width cell passes its width up to that cell, and the
        // table returned by parentCell.Z() is switched to auto-fit. This does not happen when the
        // table's parent node is AU.
        if (parentCell != null && !(element.U is AU)
            && table.TableFormat.PreferredWidth.Unit == TableWidthUnit.Point
            && parentCell.CellFormat.PreferredWidth.Value == 0d
            && parentCell.CellFormat.PreferredWidth.Unit == TableWidthUnit.Auto
            && table.TableFormat.PreferredWidth.Value > 0d)
        {
            parentCell.CellFormat.PreferredWidth = new TableWidth(table.TableFormat.PreferredWidth.Value, TableWidthUnit.Point);
            parentCell.Z().TableFormat.AutomaticallyResizeToFitContents = true;
        }

        DistributeColumnWidths(table, columnCount);
        if (LoadOptions.Z())
        {
            FitTableToPage(table, currentElement is TableCell);
        }

        // Only collapsed tables (spacing exactly 0) merge shared borders between neighbouring
        // cells.
        if (table.TableFormat.DefaultCellSpacing == 0d)
        {
            MergeAdjacentBorders(table);
        }

        // The TableAutoFit option overrides every earlier auto-fit decision.
        if (LoadOptions.TableAutoFit)
        {
            table.TableFormat.AutomaticallyResizeToFitContents = true;
        }

        return currentElement;
    }

    /// <summary>
    /// Neighbouring cells share the wider of their common borders
    /// </summary>
    private void MergeAdjacentBorders(Table table)
    {
        // Compares each cell's right border with its next sibling's left border, and its bottom
        // border with the top border of the cell at the same index in the next row. The wider
        // border is copied onto the narrower one; equal widths are left as they are.
        try
        {
            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                for (int cellIndex = 0; cellIndex < table.Rows[rowIndex].Cells.Count; cellIndex++)
                {
                    TableCell cell = table.Rows[rowIndex].Cells[cellIndex];
                    TableCell next = cell.NextSibling as TableCell;
                    if (next != null)
                    {
                        if (cell.CellFormat.Borders[SingleBorderType.Right].Width > next.CellFormat.Borders[SingleBorderType.Left].Width)
                        {
                            next.CellFormat.Borders.Z(SingleBorderType.Left, cell.CellFormat.Borders[SingleBorderType.Right]);
                        }
                        else if (cell.CellFormat.Borders[SingleBorderType.Right].Width < next.CellFormat.Borders[SingleBorderType.Left].Width)
                        {
                            cell.CellFormat.Borders.Z(SingleBorderType.Right, next.CellFormat.Borders[SingleBorderType.Left]);
                        }
                    }

                    if (rowIndex < table.Rows.Count - 1)
                    {
                        TableCell below = table.Rows[rowIndex + 1].Cells[cellIndex];
                        if (cell.CellFormat.Borders[SingleBorderType.Bottom].Width > below.CellFormat.Borders[SingleBorderType.Top].Width)
                        {
                            below.CellFormat.Borders.Z(SingleBorderType.Top, cell.CellFormat.Borders[SingleBorderType.Bottom]);
                        }
                        else if (cell.CellFormat.Borders[SingleBorderType.Bottom].Width < below.CellFormat.Borders[SingleBorderType.Top].Width)
                        {
                            cell.CellFormat.Borders.Z(SingleBorderType.Bottom, below.CellFormat.Borders[SingleBorderType.Top]);
                        }
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Gives the cells without a width an equal share of the remaining table width
    /// </summary>
    private void DistributeColumnWidths(Table table, int columnCount)
    {
        // Tables without a width value are left for auto-fit.
        if (table.TableFormat.PreferredWidth.Value == 0d)
        {
            return;
        }

        foreach (TableRow row in table.Rows)
        {
            int autoCells = 0;
            double fixedWidth = 0d;
            double percentTotal = 0d;
            foreach (TableCell cell in row.Cells)
            {
                TableWidth width = cell.CellFormat.PreferredWidth;
                // Per row: cells with Auto unit and 0 are counted as open, positive point widths
                // are summed as fixed, and percentages are summed separately.
                if (width.Unit == TableWidthUnit.Auto && width.Value == 0d)
                {
                    autoCells++;
                    continue;
                }

                if (width.Value > 0d && width.Unit == TableWidthUnit.Point)
                {
                    fixedWidth += width.Value;
                    continue;
                }

                if (width.Unit == TableWidthUnit.Percentage)
                {
                    percentTotal += width.Value;
                }
            }

            // For a non-percentage table wider than the fixed cells, the rest is shared equally. A
            // 500pt table with 200pt fixed and 3 open cells gives 100pt each.
            if (autoCells > 0 && table.TableFormat.PreferredWidth.Unit != TableWidthUnit.Percentage && table.TableFormat.PreferredWidth.Value > fixedWidth)
            {
                double share = (table.TableFormat.PreferredWidth.Value - fixedWidth) / autoCells;
                SetAutoCellWidths(row, share);
                continue;
            }

            // For a percentage table with some fixed cells, the share comes from the available
            // width (the parent cell or the page content); a share of 0 or less leaves the row
            // unchanged.
            if (autoCells > 0 && fixedWidth > 0d && table.TableFormat.PreferredWidth.Unit == TableWidthUnit.Percentage && table.TableFormat.PreferredWidth.Value > 0d)
            {
                double share = (GetAvailableWidth(table) - fixedWidth) / autoCells;
                if (!(share > 0d))
                {
                    continue;
                }

                SetAutoCellWidths(row, share);
                continue;
            }

            // Percentages adding up to more than 100 switch the table to auto-fit.
            if (percentTotal > 100d)
            {
                table.TableFormat.AutomaticallyResizeToFitContents = true;
            }
        }
    }

    private static void SetAutoCellWidths(TableRow row, double width)
    {
        foreach (TableCell cell in row.Cells)
        {
            // Only cells still at Auto unit and 0 are changed, so explicit widths are never
            // overwritten.
            if (cell.CellFormat.PreferredWidth.Unit == TableWidthUnit.Auto && cell.CellFormat.PreferredWidth.Value == 0d)
            {
                cell.CellFormat.PreferredWidth = new TableWidth(width, TableWidthUnit.Point);
            }
        }
    }

    private double GetElementWidth()
    {
        // Page content width from LoadOptions.PageSetup, not from any section: 612 minus 72 and 72
        // gives 468.
        return LoadOptions.PageSetup.PageWidth - (LoadOptions.PageSetup.PageMargins.Left + LoadOptions.PageSetup.PageMargins.Right);
    }

    private double GetAvailableWidth(Table table)
    {
        double width = GetElementWidth();
        TableCell parentCell = table.Parent as TableCell;
        // A parent cell with a positive point width limits the space; otherwise the page content
        // width is used.
        if (parentCell != null && parentCell.CellFormat.PreferredWidth.Unit == TableWidthUnit.Point && parentCell.CellFormat.PreferredWidth.Value > 0d)
        {
            return parentCell.CellFormat.PreferredWidth.Value;
        }

        return width;
    }

    private void FitTableToPage(Table table, bool nested)
    {
        // Only positive point widths are fitted, always against the page content width. A nested
        // table that is too wide becomes 100% of its cell. A top-level one is scaled to the
        // rounded content width minus 1: 600 on a 468 page gives 467.
        if (table.TableFormat.PreferredWidth.Unit == TableWidthUnit.Point && table.TableFormat.PreferredWidth.Value > 0d)
        {
            double ratio = table.TableFormat.PreferredWidth.Value / GetElementWidth();
            if (ratio > 1d)
            {
                if (nested)
                {
                    table.TableFormat.PreferredWidth = new TableWidth(100d, TableWidthUnit.Percentage);
                    return;
                }

                table.TableFormat.PreferredWidth = new TableWidth(Math.Round(table.TableFormat.PreferredWidth.Value / ratio) - 1d, TableWidthUnit.Point);
            }
        }
    }

    public void ProcessAttributeText(IElement element, Element currentElement)
    {
        QU node = element as QU;
        // Each of two attributes read from jvf(), when present, is passed to
        // StyleExtensions.SetStyle as a StringTable prefix plus the attribute value, before the
        // children are converted.
        HtmlAttributeNode first = node.jvf()[StringTable.Z(-1806742629)];
        if (first != null)
        {
            StyleExtensions.SetStyle((CallOptions)node, StringTable.Z(-1806956773) + first.C);
        }

        HtmlAttributeNode second = node.jvf()[StringTable.Z(-1806760965)];
        if (second != null)
        {
            StyleExtensions.SetStyle((CallOptions)node, StringTable.Z(-1806956793) + second.C);
        }

        ProcessChildNodes(element, currentElement);
    }

    public Paragraph CreateParagraph(IElement element, Element currentElement, bool forceNew)
    {
        // Returns the paragraph that new content should use, creating one only when nothing
        // suitable exists. forceNew only matters when currentElement is a Paragraph.
        Paragraph paragraph = new Paragraph(_docx);
        paragraph.ParagraphFormat = BaseParagraphFormat.Clone();
        BlockCollection blocks = null;
        if (currentElement == null)
        {
            currentElement = _docx.Sections.Last();
        }

        if (currentElement is Section)
        {
            blocks = (currentElement as Section).Blocks;
        }
        else if (currentElement is TableCell)
        {
            blocks = (currentElement as TableCell).Blocks;
        }
        else if (currentElement is Paragraph)
        {
            // A paragraph that already has inlines is never reused; the search moves up to its
            // container. An empty paragraph is returned as it is.
            if ((currentElement as Paragraph).Inlines.Count > 0)
            {
                forceNew = true;
            }

            if (forceNew)
            {
                return CreateParagraph(element, currentElement.Parent, false);
            }

            return currentElement as Paragraph;
        }

        bool reuseLast = true;
        // For AU, ScalarSetting and Ot elements, an empty last paragraph is reused; a non-empty
        // one forces a new paragraph and blocks the ApiNode reuse below.
        if (element is AU || element is ScalarSetting || element is Ot)
        {
            Paragraph last = blocks?.Count > 0 ? blocks.Last() as Paragraph : null;
            if (last != null)
            {
                if (last.Inlines.Count == 0)
                {
                    return last;
                }

                reuseLast = false;
            }
        }

        // ApiNode elements join the container's last paragraph whatever it holds.
        if (reuseLast && element is ApiNode && blocks?.Count > 0)
        {
            Paragraph last = blocks.Last() as Paragraph;
            if (last != null)
            {
                return last;
            }
        }

        // Containers other than sections and cells have no block list, so the new paragraph is
        // returned without being attached.
        blocks?.Add(paragraph);
        return paragraph;
    }

    public Table CreateTable(Element currentElement)
    {
        Table table = new Table(_docx);
        // Climbs out of any paragraphs, removing empty ones on the way, because a table can only
        // be added to a section or cell.
        while (currentElement is Paragraph)
        {
            Paragraph paragraph = currentElement as Paragraph;
            currentElement = currentElement.Parent;
            if (paragraph.Inlines.Count == 0)
            {
                paragraph.ParentCollection?.Remove(paragraph);
            }
        }

        if (currentElement == null)
        {
            currentElement = _docx.Sections.Last();
        }

        BlockCollection blocks = null;
        if (currentElement is Section)
        {
            blocks = (currentElement as Section).Blocks;
        }
        else if (currentElement is TableCell)
        {
            blocks = (currentElement as TableCell).Blocks;
        }

        // A 1pt spacer paragraph with zero spacing and exact 0.7 line spacing is placed between a
        // table and a following one, so two tables never sit directly next to each other in the
        // block list.
        if (blocks.Count > 0 && blocks.Last() is Table)
        {
            Paragraph spacer = new Paragraph(_docx);
            spacer.CharacterFormatForParagraphMark.Size = 1d;
            spacer.ParagraphFormat.SpaceAfter = 0d;
            spacer.ParagraphFormat.SpaceBefore = 0d;
            spacer.ParagraphFormat.LineSpacingRule = LineSpacingRule.Exactly;
            spacer.ParagraphFormat.LineSpacing = 0.7f;
            blocks.Add(spacer);
        }

        blocks.Add(table);
        return table;
    }

    public Element ProcessSectionBreak(IElement element, CellFormatting style, Element currentElement)
    {
        // GetTopBorder set to Always appends a new section after the element; otherwise the
        // current container is kept.
        if (style.GetTopBorder() == BorderStyle2.Always)
        {
            return AddSection(element, style, currentElement);
        }

        return currentElement;
    }

    public Section AddSection(IElement element, CellFormatting style, Element currentElement)
    {
        Section section = new Section(_docx);
        // The new section takes a clone of the last section's page setup and is appended to the
        // document's Sections.
        section.PageSetup = _docx.Sections.Last().PageSetup.Clone();
        _docx.Sections.Add(section);
        return section;
    }

    /// <summary>
    /// Tag A
    /// </summary>
    public Paragraph ProcessHyperlink(IElement element, CellFormatting style, Element currentElement)
    {
        IStyleRoot link = element as IStyleRoot;
        // With a non-empty target in Z, the children are converted into a detached holder
        // paragraph and their inlines wrapped in one hyperlink.
        if (!string.IsNullOrEmpty(((ZC)link).Z))
        {
            Paragraph holder = new Paragraph(_docx);
            ProcessChildNodes((IElement)link, holder);
            Inline hyperlink = null;
            if (holder.Inlines.Count > 0)
            {
                List<Inline> inlines = new List<Inline>();
                foreach (Inline inline in holder.Inlines)
                {
                    // Runs turn blue unless the style has a color, get a single underline unless a
                    // non-underline decoration is set, and get a blue underline color unless an
                    // underline or font color is set.
                    if (inline is Run)
                    {
                        Run run = inline as Run;
                        if (!style.GetFontColor().HasValue)
                        {
                            run.CharacterFormat.FontColor = Color.Blue;
                        }

                        if (!style.GetShadingStyle().HasValue || style.GetShadingStyle().Value == ShadingStyle.Underline)
                        {
                            run.CharacterFormat.UnderlineStyle = UnderlineType.Single;
                        }

                        if (!style.GetCellShadingColor().HasValue && !style.GetFontColor().HasValue)
                        {
                            run.CharacterFormat.UnderlineColor = Color.Blue;
                        }
                    }

                    // Each inline is deep-cloned, so the hyperlink doesn't hold the holder
                    // paragraph's inlines.
                    inlines.Add(inline.Clone(true));
                }

                hyperlink = new Hyperlink(_docx, ((ZC)link).Z, inlines.ToArray());
            }

            Paragraph paragraph;
            if (currentElement is Paragraph)
            {
                paragraph = currentElement as Paragraph;
            }
            else
            {
                paragraph = CreateParagraph(element, currentElement, false);
            }

            // Children that produce no inlines leave the paragraph without a hyperlink, but the
            // paragraph is still returned.
            if (hyperlink != null)
            {
                paragraph.Inlines.Add(hyperlink);
            }

            return paragraph;
        }

        // A link with an empty target keeps only its content, as plain text.
        Paragraph plain = CreateParagraph(element, currentElement, false);
        ProcessChildNodes((IElement)link, plain);
        return plain;
    }

    /// <summary>
    /// Tag IMG
    /// </summary>
    public Element ProcessImage(IElement element, CellFormatting currentFontStyle, Element currentElement)
    {
        lU image = element as lU;
        if (string.IsNullOrEmpty(image.C))
        {
            return currentElement;
        }

        // Starting size is image.M by image.e pixels, converted to points.
        double width = LengthUnitConverter.Convert(image.M, LengthUnit.Pixel, LengthUnit.Point);
        double height = LengthUnitConverter.Convert(image.e, LengthUnit.Pixel, LengthUnit.Point);
        string altText = image.Z == null ? null : Convert2.y(image.Z).Trim();
        byte[] ret = null;

        // Style widths and heights override the attributes. GetTableIndentOffset wins over
        // GetTableWidth for width, and GetPreferredWidth wins over GetTableIndent for height.
        if (currentFontStyle.GetTableWidth().HasValue)
        {
            width = currentFontStyle.GetTableWidth().Value;
        }

        if (currentFontStyle.GetTableIndent().HasValue)
        {
            height = currentFontStyle.GetTableIndent().Value;
        }

        if (currentFontStyle.GetTableIndentOffset().HasValue)
        {
            width = currentFontStyle.GetTableIndentOffset().Value;
        }

        if (currentFontStyle.GetPreferredWidth().HasValue)
        {
            height = currentFontStyle.GetPreferredWidth().Value;
        }

        // A source longer than 100 characters that starts with the StringTable prefix is
        // base64-decoded from 7 characters past the marker; without the marker, no data is read.
        if (image.C.Length > 100 && image.C.StartsWith(StringTable.Z(-1806956679)))
        {
            var i = image.C.IndexOf(StringTable.Z(-1806956697), 0, StringComparison.Ordinal);
            if (i != -1)
            {
                ret = System.Convert.FromBase64String(image.C.Substring(i + 7));
            }
        }
        else if (image.C.StartsWith(StringTable.Z(-1806956884)) || image.C.StartsWith(StringTable.Z(-1806956898)))
        {
            TimeoutWebClient wc = new TimeoutWebClient();
            wc.Headers.Add(StringTable.Z(-1806729343), StringTable.Z(-1806729232));
            try
            {
                ret = wc.DownloadData(image.C);
            }
            catch { }
        }
        else
        {
            // Any other source is read as a URI, and its local path is loaded when the file
            // exists.
            Uri uri = new Uri(image.C);
            string path = uri.LocalPath;
            if (File.Exists(path))
            {
                ret = File.ReadAllBytes(path);
            }
        }

        if (ret != null)
        {
            ImageData imageData;
            using (MemoryStream memoryStream = new MemoryStream(ret))
            {
                imageData = ImageData.Z(memoryStream);
            }

            Size size = ScaleImageSize(imageData, width, height, currentFontStyle);

            Picture picture;
            HtmlAttributeNode styleAttribute = ((CallOptions)image).y.FirstOrDefault(a => a.Z == StringTable.Z(-1806739983));
            // A style attribute containing one StringTable value floats the picture at the margin,
            // on the right when it also contains a second value and on the left otherwise, aligned
            // to the paragraph top.
            if (styleAttribute != null && styleAttribute.C.Contains(StringTable.Z(-1806751508)))
            {
                HorizontalPositionType hPosType = HorizontalPositionType.Left;
                if (styleAttribute.C.Contains(StringTable.Z(-1806756633)))
                {
                    hPosType = HorizontalPositionType.Right;
                }

                picture = new Picture(_docx, new FloatingLayout(
                    new HorizontalPosition(hPosType, HorizontalPositionAnchor.Margin),
                    new VerticalPosition(VerticalPositionType.Top, VerticalPositionAnchor.Paragraph), size), imageData);
            }
            else if (styleAttribute != null && (currentFontStyle.IsNoWrap() || currentFontStyle.IsHeader()))
            {
                HorizontalPosition position;
                if (currentFontStyle.IsNoWrap() && currentFontStyle.IsHeader())
                {
                    position = new HorizontalPosition(HorizontalPositionType.Center, HorizontalPositionAnchor.Margin);
                }
                else if (currentFontStyle.IsNoWrap())
                {
                    position = new HorizontalPosition(-(double)currentFontStyle.GetFirstLineIndent().Value - size.Width, LengthUnit.Point, HorizontalPositionAnchor.RightMargin);
                }
                else
                {
                    position = new HorizontalPosition((double)currentFontStyle.GetLeftIndent().Value, LengthUnit.Point, HorizontalPositionAnchor.LeftMargin);
                }

                picture = new Picture(_docx, new FloatingLayout(position,
                    new VerticalPosition(VerticalPositionType.Top, VerticalPositionAnchor.Paragraph), size), imageData);
            }
            else
            {
                picture = new Picture(_docx, new InlineLayout(size), imageData);
            }

            Paragraph paragraph = null;
            if (currentElement is Paragraph)
            {
                paragraph = currentElement as Paragraph;
            }
            else
            {
                paragraph = CreateParagraph(element, currentElement, false);
            }

            // A positive value from GetColumnIndex draws a black outline of that many points.
            int? border = currentFontStyle.GetColumnIndex();
            if (border.HasValue && border.Value > 0)
            {
                picture.Outline.Width = border.Value;
                picture.Outline.Fill.SetSolid(Color.Black);
            }

            paragraph.Inlines.Add(picture);
            return paragraph;
        }
        else if (!string.IsNullOrEmpty(altText))
        {
            // Without image data, non-empty alt text is inserted as a plain run in the base
            // character format.
            Run run = new Run(_docx, altText, BaseCharacterFormat.Clone());

            Paragraph paragraph = null;
            if (currentElement is Paragraph)
            {
                paragraph = currentElement as Paragraph;
            }
            else
            {
                paragraph = CreateParagraph(element, currentElement, false);
            }

            paragraph.Inlines.Add(run);
            return paragraph;
        }

        return currentElement;
    }

    /// <summary>
    /// Embedded image markup
    /// </summary>
    public Element ProcessEmbeddedImage(IElement element, CellFormatting currentFontStyle, Element currentElement)
    {
        CopyableNode embedded = element as CopyableNode;
        // Size comes only from style values; a zero width or height falls back to the picture's
        // own size in ScaleImageSize.
        double width = 0d;
        double height = 0d;
        byte[] ret = null;

        if (currentFontStyle.GetTableWidth().HasValue)
        {
            width = currentFontStyle.GetTableWidth().Value;
        }

        if (currentFontStyle.GetTableIndent().HasValue)
        {
            height = currentFontStyle.GetTableIndent().Value;
        }

        if (currentFontStyle.GetTableIndentOffset().HasValue)
        {
            width = currentFontStyle.GetTableIndentOffset().Value;
        }

        if (currentFontStyle.GetPreferredWidth().HasValue)
        {
            height = currentFontStyle.GetPreferredWidth().Value;
        }

        try
        {
            // The image bytes are the UTF-8 encoding of the text from G0FgD(); an exception here
            // leaves no data, and the element is skipped.
            using (MemoryStream markup = new MemoryStream(Encoding.UTF8.GetBytes(embedded.G0FgD())))
            {
                ret = markup.ToArray();
            }
        }
        catch
        {
        }

        if (ret != null)
        {
            ImageData imageData;
            using (MemoryStream memoryStream = new MemoryStream(ret))
            {
                imageData = ImageData.Z(memoryStream);
            }

            Size size = ScaleImageSize(imageData, width, height, currentFontStyle);
            Picture picture = new Picture(_docx, new InlineLayout(size), imageData);

            Paragraph paragraph = null;
            if (currentElement is Paragraph)
            {
                paragraph = currentElement as Paragraph;
            }
            else
            {
                paragraph = CreateParagraph(element, currentElement, false);
            }

            paragraph.Inlines.Add(picture);
            return paragraph;
        }

        return currentElement;
    }

    private Size ScaleImageSize(ImageData imageData, double width, double height, CellFormatting style)
    {
        Size size = new Size(width, height);

        //If there is no size given, the image keeps its own proportions
        if (width == 0d || height == 0d)
        {
            // With one dimension given, the other follows the intrinsic ratio: a 400×300 image
            // with width 200 gives 200×150. With both zero, the intrinsic size is used.
            size = imageData.jgt();
            if (width > 0d && height == 0d)
            {
                double wRatio = size.Width / width;
                size = new Size(width, size.Height / wRatio);
            }
            else if (width == 0d && height > 0d)
            {
                double hRatio = size.Height / height;
                size = new Size(size.Width / hRatio, height);
            }
        }

        // Wider than the page content, the size is scaled down to the content width with its ratio
        // kept.
        double maxWidth = GetElementWidth();
        if (size.Width > maxWidth)
        {
            size = new Size(maxWidth, size.Height / (size.Width / maxWidth));
        }

        // Point limits from GetSpaceAfter (max width) and GetLineSpacing (max height), as named,
        // then shrink it further, again keeping the ratio.
        double? maxImageWidth = style.GetSpaceAfter();
        if (maxImageWidth.HasValue && style.lineSpacingUnit == TableWidthUnit.Point && size.Width > maxImageWidth.Value)
        {
            size = new Size(maxImageWidth.Value, size.Height / (size.Width / maxImageWidth.Value));
        }

        double? maxImageHeight = style.GetLineSpacing();
        if (maxImageHeight.HasValue && style.cellSpacingUnit == TableWidthUnit.Point && size.Height > maxImageHeight.Value)
        {
            size = new Size(size.Width / (size.Height / maxImageHeight.Value), maxImageHeight.Value);
        }

        return size;
    }

    #region Form Fields

    /// <summary>
    /// Tag INPUT, TEXTAREA, SELECT
    /// Creates a new Field
    /// </summary>
    public Element ProcessFormField(IElement unformattedSpan, CellFormatting currentFontStyle, Element currentElement)
    {
        Field f = null;
        string str = string.Empty;

        // Text shown in the field: the Placeholder value, else the MaxLength value, else 20 en
        // spaces (U+2002).
        Cd input = unformattedSpan as Cd;
        if (input != null)
        {
            if (!string.IsNullOrEmpty(((FieldBase)input).Placeholder()))
            {
                str = ((FieldBase)input).Placeholder();
            }
            else if (!string.IsNullOrEmpty(((FieldBase)input).MaxLength()))
            {
                str = ((FieldBase)input).MaxLength();
            }
            else
            {
                str = new string('\u2002', 20);
            }

            string type = input.udFgy();
            // One type value adds no field and returns the current element unchanged.
            if (type == StringTable.Z(-1806759481))
            {
                return currentElement;
            }

            // Three type values make a plain form text field. Two make a checkbox whose default
            // and current value both come from udFgM().
            if (type == StringTable.Z(-1806744872) || type == StringTable.Z(-1806730745) || type == StringTable.Z(-1806745067))
            {
                f = new Field(_docx, FieldType.FormText, null, str);
                f.Z(new FormTextData(f));
            }
            else if (type == StringTable.Z(-1806698478) || type == StringTable.Z(-1806698463))
            {
                f = new Field(_docx, FieldType.FormCheckBox, null, str);
                var formData = (FormCheckBoxData)f.FormData;
                formData.DefaultValue = input.udFgM();
                formData.Value = new bool?(input.udFgM());
            }
            else if (type == StringTable.Z(-1806698276))
            {
                // The date type stores the MaxLength value as its default and its value, with a
                // fixed value format from StringTable.
                f = new Field(_docx, FieldType.Date, null, str);
                f.Z(new FormTextData(f));
                ((FormTextData)f.FormData).TextType = FormTextType.Date;
                ((FormTextData)f.FormData).DefaultValue = ((FieldBase)input).MaxLength();
                ((FormTextData)f.FormData).Value = ((FieldBase)input).MaxLength();
                ((FormTextData)f.FormData).ValueFormat = StringTable.Z(-1806956924);
            }
            else if (type == StringTable.Z(-1806729931))
            {
                f = new Field(_docx, FieldType.Time, null, str);
                f.Z(new FormTextData(f));
            }
            else if (type == StringTable.Z(-1806698490))
            {
                f = new Field(_docx, FieldType.FileName, null, str);
                f.Z(new FormTextData(f));
            }
            else
            {
                // Any other type becomes regular form text, defaulting to the MaxLength value.
                f = new Field(_docx, FieldType.FormText, null, str);
                f.Z(new FormTextData(f));
                ((FormTextData)f.FormData).TextType = FormTextType.RegularText;
                ((FormTextData)f.FormData).DefaultValue = ((FieldBase)input).MaxLength();
            }

            // Unnamed fields are named from their type plus the current clock second, 0 to 59.
            if (!string.IsNullOrEmpty(((ElementBase2)input).StFgZ()))
            {
                f.FormData.Name = ((ElementBase2)input).StFgZ();
            }
            else
            {
                f.FormData.Name = $"{input.udFgy()}{DateTime.Now.Second}";
            }
        }
        else
        {
            pt select = unformattedSpan as pt;
            if (select != null)
            {
                // Drop-downs list every option's b value. The selected index from ktFgC is used
                // when in range, and 0 is used otherwise.
                f = new Field(_docx, FieldType.FormDropDown, null, str);

                if (!string.IsNullOrEmpty(((ElementBase2)select).StFgZ()))
                {
                    f.FormData.Name = ((ElementBase2)select).StFgZ();
                }
                else
                {
                    f.FormData.Name = StringTable.Z(-1806956813) + DateTime.Now.Second;
                }

                var formData = (FormDropDownData)f.FormData;
                foreach (id option in select.ktFgZ())
                {
                    formData.Items.Add(option.b);
                }

                formData.SelectedItemIndex =
                    (select.ktFgC() >= 0 && select.ktFgC() < formData.Items.Count) ? select.ktFgC() : 0;
            }
        }

        // The field is added to the current paragraph or a new one, and that paragraph is returned
        // so following inline content joins it.
        if (f != null)
        {
            Paragraph p = null;
            if (currentElement is Paragraph)
            {
                p = currentElement as Paragraph;
            }
            else
            {
                p = CreateParagraph(unformattedSpan, currentElement, false);
            }
            p.Inlines.Add(f);
            return p;
        }

        return currentElement;
    }
    #endregion
}
