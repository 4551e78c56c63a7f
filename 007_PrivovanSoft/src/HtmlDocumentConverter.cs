/*
 * Converts HTML into a word-processing DocumentModel. LoadSource parses the input with the page
 * size and orientation from the conversion options. ConvertNodes then walks the parsed body
 * recursively and hands each child, by its runtime type, to a converter that builds sections,
 * paragraphs, text runs, tables, lists, images, form fields or hyperlinks. ConvertStream fills a
 * new document, while ConvertHtml converts a fragment for an existing document and returns its
 * nodes detached from a temporary section. Both entry points set the options, parse, create the
 * shared style dictionaries on StyleProperties before the walk and clear them afterwards. Instance
 * fields carry the nesting state (list stack, block depth, indented-block counter, table level,
 * active list levels) through the whole recursion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed partial class HtmlDocumentConverter : ParserBase
{
    /// <summary>
    /// Target model that every created node is built for; ConvertStream assigns a new one and
    /// ConvertHtml assigns the caller's document.
    /// </summary>
    private DocumentModel document;
    /// <summary>
    /// Parsed HTML produced by LoadSource; its Head feeds the style context and its Body is the
    /// root of the traversal.
    /// </summary>
    private IDocument sourceDocument;

    /// <summary>
    /// Stack of list definitions for nested list blocks; ConvertListBlock pushes one before
    /// converting its children and removes it afterwards, and listIndex always points at the top
    /// entry while inside a list.
    /// </summary>
    private List<GradedSet> listStack;
    /// <summary>
    /// Indent remembered per list level by ConvertTableCell so that later items on the same level
    /// reuse the first item's indent; it has nine slots indexed by listIndex.
    /// </summary>
    private double[] levelIndents;
    /// <summary>
    /// Index of the innermost open list in listStack; -1 means no list is open and 0 is the
    /// outermost list.
    /// </summary>
    private int listIndex;

    /// <summary>
    /// Number of nested blocks that ConvertContainer is currently converting as tables.
    /// CreateParagraphStyle reads it to add nested paragraph indents, to apply background only at
    /// depth 0 and to skip borders at depth 1.
    /// </summary>
    private int elementDepth;
    /// <summary>
    /// Flags for the list levels whose item is being converted; ConvertTableCell sets its level's
    /// flag around the children and clears it after, and CreateParagraphStyle reads the flag for
    /// listIndex.
    /// </summary>
    private bool[] activeLevels;
    /// <summary>
    /// Depth of nested indented blocks from ConvertNumberedBlock; a value of 1 marks the outermost
    /// one, the only depth whose left cell adds the current list indent.
    /// </summary>
    private int counterValue;
    /// <summary>
    /// Raised by one while a table converts and lowered after; exposed through GetListLevel and
    /// SetListLevel.
    /// </summary>
    private int nestingLevel;

    /// <summary>
    /// Default character style, seeded in LoadSource from the options and cloned by
    /// CreateCharacterStyle whenever no base style is passed.
    /// </summary>
    private CacheSettings textStyle;
    /// <summary>
    /// Default paragraph style; BeginContainer gives each new paragraph a clone of it, and several
    /// converters build on it through CreateParagraphStyle.
    /// </summary>
    private ObjectStyle boxStyle;
    /// <summary>
    /// Set at the start of both entry points; the as-cast leaves it null when the options are not a
    /// DocumentOptions, and LoadSource reads from it straight away.
    /// </summary>
    private DocumentOptions conversionOptions;

    /// <summary>
    /// The nine indent slots and ten active-level flags bound how deep the list bookkeeping can
    /// record levels. listIndex starts at -1 to mean no open list, and the default paragraph style
    /// starts with SetFontSize(0) and SetScale(1).
    /// </summary>
    public HtmlDocumentConverter()
    {
        listStack = new List<GradedSet>();
        levelIndents = new double[9];
        listIndex = -1;
        activeLevels = new bool[10];
        textStyle = new CacheSettings();
        var style = new ObjectStyle();
        style.SetFontSize(0);
        style.SetScale(1);
        boxStyle = style;
    }

    public int GetElementDepth()
    {
        return elementDepth;
    }

    public void SetElementDepth(int value)
    {
        elementDepth = value;
    }

    /// <summary>
    /// Returns the live array, not a copy, so writes through the result change the converter's
    /// state directly.
    /// </summary>
    public bool[] GetActiveLevels()
    {
        return activeLevels;
    }

    /// <summary>
    /// Replaces the array outright; it must stay long enough for every listIndex used by
    /// CreateParagraphStyle and ConvertTableCell.
    /// </summary>
    public void SetActiveLevels(bool[] value)
    {
        activeLevels = value;
    }

    public int GetCounterValue()
    {
        return counterValue;
    }

    public void SetCounterValue(int value)
    {
        counterValue = value;
    }

    public int GetListLevel()
    {
        return nestingLevel;
    }

    public void SetListLevel(int value)
    {
        nestingLevel = value;
    }

    public CacheSettings GetTextStyle()
    {
        return textStyle;
    }

    public void SetTextStyle(CacheSettings value)
    {
        textStyle = value;
    }

    public ObjectStyle GetBoxStyle()
    {
        return boxStyle;
    }

    public void SetBoxStyle(ObjectStyle value)
    {
        boxStyle = value;
    }

    public DocumentOptions GetConversionOptions()
    {
        return conversionOptions;
    }

    public void SetConversionOptions(DocumentOptions value)
    {
        conversionOptions = value;
    }

    #region Parser

    public DocumentModel ConvertStream(Stream source, CodecProviderBase options)
    {
        // Options must be a DocumentOptions, since every later step reads page size, margins and
        // flags through GetConversionOptions.
        SetConversionOptions(options as DocumentOptions);
        // Parsing comes first because the style context built on the next lines reads
        // sourceDocument.Head.
        LoadSource(source);
        // Fresh style dictionaries are installed for this conversion: the key map before
        // CurrentContext receives the head's layout box, and the element map after it.
        StyleProperties.stylesByKey.Value = new Dictionary<string, ElementKind2>();
        StyleProperties.CurrentContext(NodeQueryExtensions.BuildLayoutBox(sourceDocument.Head));
        StyleProperties.stylesByElement.Value = new Dictionary<IMeasurable, ElementKind2>();
        // One section, formatted with the options' page borders, receives the body; further
        // sections are added only by the page-break handling in ConvertNodes and
        // ConvertSectionBreak.
        document = new DocumentModel();
        RootGroup section = new RootGroup(document);
        section.SetPageFormat(GetConversionOptions().PageBorders());
        document.Context2().Add(section);
        // The body's colour, if set, becomes the section background before any content is
        // converted.
        ApplySectionBackground(sourceDocument.Body, section);
        ConvertNodes((CompletionOption)sourceDocument.Body, section);
        // Both dictionaries are emptied before returning, so per-element styles from this document
        // do not carry into the next conversion.
        StyleProperties.stylesByElement.Value.Clear();
        StyleProperties.stylesByKey.Value.Clear();
        return document;
    }

    public IEnumerable<TreeNode2> ConvertHtml(DocumentModel target, string html, CodecProviderBase options)
    {
        SetConversionOptions(options as DocumentOptions);
        var result = new List<TreeNode2>();

        // Null or empty HTML yields an empty list; the options are stored, but nothing is parsed
        // and the target document is not touched.
        if (string.IsNullOrEmpty(html))
            return result;

        // Nodes are created against the caller's document so the returned nodes belong to it and
        // can be inserted there.
        document = target;

        RootGroup section;
        // The string is encoded as UTF-8 and parsed from a memory stream that is disposed as soon
        // as LoadSource returns, so the parse must be complete by then.
        using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(html)))
        {
            LoadSource(stream);
        }

        StyleProperties.stylesByKey.Value = new Dictionary<string, ElementKind2>();
        StyleProperties.CurrentContext(NodeQueryExtensions.BuildLayoutBox(sourceDocument.Head));
        StyleProperties.stylesByElement.Value = new Dictionary<IMeasurable, ElementKind2>();

        // Unlike ConvertStream, this section is not added to the document's section list; it only
        // gathers the converted nodes.
        RootGroup created = new RootGroup(document);
        created.SetPageFormat(GetConversionOptions().PageBorders());
        section = created;
        ApplySectionBackground(sourceDocument.Body, section);
        ConvertNodes((CompletionOption)sourceDocument.Body, section);
        StyleProperties.stylesByElement.Value.Clear();
        StyleProperties.stylesByKey.Value.Clear();

        // The nodes returned by Leaves(false) are collected, and each has its parent set to null
        // so the caller can attach them elsewhere without them still pointing at the temporary
        // section.
        result.AddRange(section.Leaves(false));
        foreach (TreeNode2 node in result)
        {
            node.SetParent((ChildCollection2)null);
        }
        return result;
    }

    #region Stage 1: Reader

    public void LoadSource(Stream source)
    {
        // Seeds the default character style with the same three settings that CreateCharacterStyle
        // later overrides per element from FontName, FontSize and RightIndentUnit.
        GetTextStyle().SetAllTexts(GetConversionOptions().PageSizeName());
        GetTextStyle().SetInterval((double)GetConversionOptions().Scale());
        GetTextStyle().SetDefaultMode(GetConversionOptions().Background());
        // The parser is resolved from a service root that has these render options registered, so
        // it receives the orientation and the page dimensions from the conversion options.
        Encoder services = ServiceCollectionExtensions.AddPipeline(ObjectSequence.Create(), default(ThreeFlags));
        RenderOptions3 renderOptions = new RenderOptions3();
        // Only PageOrientation.Landscape maps to a landscape layout; every other orientation value
        // becomes portrait.
        renderOptions.SetLayout(GetConversionOptions().Orientation() == PageOrientation.Landscape ? LayoutInfo.Landscape : LayoutInfo.Portrait);
        renderOptions.SetPageHeight(GetConversionOptions().PageHeight());
        renderOptions.SetPageWidth(GetConversionOptions().PageWidth());
        HtmlParser parser = ServiceProvider.CreateRoot(ServiceCollectionExtensions.AddPipeline(services, (IBoxMetrics)renderOptions)).GetScope<HtmlParser>();

        #region Base folder for relative paths
        string absolutePath;
        string fullName;
        {
            // The options' Title supplies the base location for relative references; when it is
            // empty the process's current directory is used instead.
            fullName = GetConversionOptions().Title();
            if (string.IsNullOrEmpty(fullName))
                fullName = Directory.GetCurrentDirectory();

            // A value that is neither a rooted path nor an absolute URI is resolved to a full path
            // against the current directory.
            if (!Path.IsPathRooted(fullName) && !Uri.TryCreate(fullName, UriKind.Absolute, out _))
                fullName = Path.GetFullPath(fullName);

            // A trailing separator is appended unless the value already ends in one or starts with
            // a certain embedded prefix; relative URI resolution replaces the last segment of a
            // base without a trailing separator, so the final folder would otherwise be lost.
            if (fullName.Last() != '/' && fullName.Last() != '\\' && !fullName.StartsWith(EmbeddedStrings.GetString(-1352035500)))
                fullName += EmbeddedStrings.GetString(-1352030071);

            Uri absolutePathUri = new Uri(fullName);
            absolutePath = absolutePathUri.AbsoluteUri;
        }
        #endregion

        sourceDocument = parser.Parse(source, absolutePath);
    }

    #region Interpreter

    /// <summary>
    /// Walks the children of node in order and routes each one by its runtime type. parent is where
    /// block content goes, and current is the node that inline content continues into; each branch
    /// updates one or both so that the next sibling lands in the right place. For example,
    /// consecutive text and inline elements share one paragraph, while a heading or list item
    /// resets current to parent. The first matching branch wins, so the order of the type tests
    /// decides how a node matching several of them is handled.
    /// </summary>
    public void ConvertNodes(CompletionOption node, TreeNode2 parent)
    {
        TreeNode2 current = null;
        // One StyleProperties object serves all children of this node and is refreshed by
        // ApplyElement for each styled child; text nodes are not applied, so they are tested
        // against the values left by the last styled sibling.
        StyleProperties style = new StyleProperties();
        foreach (CompletionOption child in node.Children)
        {
            if (child is IMeasurable)
                style.ApplyElement(child as IMeasurable);
            // Children whose Justification is BlendToken.None are skipped together with their
            // whole subtree.
            if (style.Justification() == BlendToken.None)
            {
                continue;
            }
            if (child is RopeText)
            {
                #region Create a new paragraph
                // Text that arrives with no parent goes into the last section of the document.
                if (parent == null)
                    parent = document.Context2().Last();
                // Text continues the current paragraph when there is one; a null result (blank
                // text under a parent that is neither a paragraph nor a section) leaves current as
                // it was.
                current = ConvertTextNode(child as RopeText, current ?? parent) ?? current;
                #endregion
            }
            #region Paragraph
            else if (child is ParagraphElement)
            {
                // A LeftBorder of Always opens a new section before the paragraph and a
                // BottomBorder of Always opens another after it; each copies the page format of
                // the document's last section and becomes the parent.
                if (style.LeftBorder() == BorderEdge.Always)
                {
                    RootGroup before = new RootGroup(document);
                    before.SetPageFormat(document.Context2().Last().FillStyleValue().Clone());
                    document.Context2().Add(before);
                    parent = before;
                }

                // ConvertLinkedRun returns the paragraph's owner, so parent stays a container, and
                // setting current to it makes following text begin a new paragraph.
                parent = ConvertLinkedRun(child, style, parent);

                if (style.BottomBorder() == BorderEdge.Always)
                {
                    RootGroup after = new RootGroup(document);
                    after.SetPageFormat(document.Context2().Last().FillStyleValue().Clone());
                    document.Context2().Add(after);
                    parent = after;
                }
                current = parent;
            }
            #endregion
            #region Block
            else if (child is BlockElement)
            {
                // ConvertContainer can return null, in which case parent is left unchanged.
                TreeNode2 created = ConvertContainer(child as StyledNode, style, parent);
                if (created != null)
                    parent = created;
                current = parent;
            }
            #endregion
            #region Hyperlink
            else if (child is AnchorElement)
            {
                // Anchors with one particular embedded tag name are converted in place, after
                // which both range values of parent are set to the same embedded string; other
                // anchors become an indented block.
                if (((IMeasurable)(child as AnchorElement)).TagName == EmbeddedStrings.GetString(-1352034684))
                {
                    ConvertNodes(child, current ?? parent);
                    parent.Range().Primary().SetValue(EmbeddedStrings.GetString(-1352068081));
                    parent.Range().Secondary().SetValue(EmbeddedStrings.GetString(-1352068081));
                    current = parent;
                }
                else
                {
                    ConvertNumberedBlock(child, style, parent);
                    current = parent;
                }
            }
            #endregion
            #region Table
            else if (child is DisplayElement)
            {
                // Display elements whose text content equals one of six embedded strings are
                // converted as blocks. One further value first sets centre alignment through
                // BottomBorder and BorderStyle, and any other value becomes an indented block.
                if ((child as DisplayElement).TextContent() == EmbeddedStrings.GetString(-1352031278) || (child as DisplayElement).TextContent() == EmbeddedStrings.GetString(-1352031655) || (child as DisplayElement).TextContent() == EmbeddedStrings.GetString(-1352031670) || (child as DisplayElement).TextContent() == EmbeddedStrings.GetString(-1352031516) || (child as DisplayElement).TextContent() == EmbeddedStrings.GetString(-1352028874) || (child as DisplayElement).TextContent() == EmbeddedStrings.GetString(-1352031292))
                {
                    TreeNode2 created = ConvertContainer(child as StyledNode, style, parent);

                    if (created != null)
                        parent = created;
                    current = parent;
                }
                else if ((child as DisplayElement).TextContent() == EmbeddedStrings.GetString(-1351952883))
                {
                    // The centre values are written on the shared style object, which the
                    // following ConvertContainer call reads.
                    style.BottomBorder(new HorizontalAlign?(HorizontalAlign.Center));
                    style.BorderStyle(new HorizontalAlign?(HorizontalAlign.Center));
                    TreeNode2 created = ConvertContainer(child as StyledNode, style, parent);
                    if (created != null)
                        parent = created;
                    current = parent;
                }
                else
                {
                    ConvertNumberedBlock(child, style, parent);
                    current = parent;
                }
            }
            #endregion
            #region List
            else if (child is DefaultItem || child is InlineElement || child is ThemeStyle || child is SpanElement || child is DefaultNameItem || child is LabelElement)
            {
                // Inline-type elements continue the current paragraph; when ConvertBlockElement
                // returns null, current falls back to parent.
                current = ConvertBlockElement(child, style, current ?? parent) ?? parent;
            }
            else if (child is FormField || child is ItemList4)
            {
                // Form fields and drop-down lists go into the current paragraph, or into one from
                // BeginContainer when there is none.
                current = ConvertFormField(child, style, current ?? parent);
            }
            else if (child is HeadingElement)
            {
                // Headings get a paragraph of their own, and current is reset so that following
                // text starts a new paragraph.
                ConvertFieldCharacter(child, style, parent);
                current = parent;
            }
            #endregion
            #region Hyperlink element
            else if (child is SpecialNode && GetConversionOptions().Landscape())
            {
                // This element type is converted as a hyperlink only when the options' Landscape
                // flag is set; otherwise it is tested against the remaining branches.
                current = ConvertCustomElement(child, style, current ?? parent);
            }
            #endregion
            #region Table element
            else if (child is TableElement)
            {
                // The level is raised only while the table itself converts; the section break
                // check after it runs at the outer level.
                int level = GetListLevel();
                SetListLevel(level + 1);
                parent = ConvertTableBlock(child, style, parent);
                level = GetListLevel();
                SetListLevel(level - 1);
                // A table whose style has a BottomBorder of Always is followed by a new section,
                // which becomes the parent for the following siblings.
                parent = ConvertSectionBreak(child, style, parent);
                current = parent;
            }
            #endregion
            #region List block
            else if (child is OrderedListElement || child is IStyled)
            {
                // Ordered lists and IStyled elements become list definitions whose items are
                // converted under them.
                ConvertListBlock(child, style, parent);
                current = parent;
            }
            #endregion
            #region List item
            else if (child is ListItemElement)
            {
                // List items become paragraphs bound to the current list level.
                ConvertTableCell(child, style, parent);
                current = parent;
            }
            #endregion
            #region Placeholder
            else if (child is DefaultPart)
            {
                ConvertPlaceholder(child, style, parent);
                current = parent;
            }
            #endregion
            #region Line break
            else if (child is LineBreakElement)
            {
                // Line breaks are appended to the current paragraph, or to the last paragraph of a
                // section, and that paragraph becomes current so text after the break joins it.
                current = GetOrCreateContainer(child, style, current, parent);
            }
            #endregion
            #region Image
            else if (child is ILayoutItem && GetConversionOptions().AutoSize())
            {
                // Images are converted only when the options' AutoSize flag is set; otherwise the
                // element is tested against the later branches.
                current = ConvertImage(child, style, current ?? parent);
            }
            #endregion
            #region Svg
            else if (child is ContainerShape)
            {
                current = ConvertSvg(child, style, current ?? parent);
            }
            #endregion
            #region Horizontal rule
            else if (child is HorizontalRuleElement)
            {
                // ConvertStyledElement returns the owner of parent when parent is a paragraph;
                // parent then moves up to that owner so that later blocks are not nested inside
                // the paragraph.
                current = ConvertStyledElement(child, style, current ?? parent);
                if ((object)current == (object)parent.ParentOwner())
                {
                    parent = current;
                }
            }
            #endregion
            #region Annotation
            else if (child is EmfDataRecord)
            {
                // The record's entries become fields before its children are converted into
                // parent.
                AddAnnotation(child, parent);
                current = parent;
            }
            #endregion
            #region Other elements
            else if (!(child is AsyncDocumentItem) && !(child is EmbedNode) && child.Children != null && child.Children.Count > 0)
            {
                // Any other element with children is traversed into the current paragraph or
                // parent; AsyncDocumentItem and EmbedNode elements are excluded, and elements
                // without children add nothing.
                ConvertNodes(child, current ?? parent);
            }
            #endregion
        }
    }

    #region Horizontal line
    /// <summary>
    /// Draws a horizontal line shape in a paragraph of its own. The colour defaults to gray and the
    /// thickness to 1; for example, SpacingAfter 2 with FirstLineIndent 1 gives a thickness of 3.
    /// </summary>
    public TreeNode2 ConvertStyledElement(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        Color color = Color.Gray;
        double thickness = 1;
        // LeftIndentUnit takes priority as the colour; SpacingAfterUnit is used only when
        // FirstLineIndentUnit also has a value.
        if (style.LeftIndentUnit().HasValue)
        {
            color = style.LeftIndentUnit().Value;
        }
        else if (style.SpacingAfterUnit().HasValue && style.FirstLineIndentUnit().HasValue)
        {
            color = style.SpacingAfterUnit().Value;
        }

        // The thickness is the sum of two widths, a missing one counting as 0, so a style with
        // just FirstLineIndent 2 gives 2.
        if (style.SpacingAfter().HasValue || style.FirstLineIndent().HasValue)
        {
            thickness = style.SpacingAfter().GetValueOrDefault() + style.FirstLineIndent().GetValueOrDefault();
        }

        // forceNew makes BeginContainer leave a paragraph parent for its owner, so the rule does
        // not share a paragraph with preceding text.
        ControlNode paragraph = BeginContainer(node, parent, true);
        // The shape is as wide as the page content area from GetContentWidth and as tall as the
        // default text style's interval.
        DrawableShape shape = new DrawableShape(document, ElementFactory3.CreateGroup(new SizeD(GetContentWidth(), GetTextStyle().GetInterval(), UnitKind.Point)));
        shape.Paint().Owner().SetColor(color);
        shape.Paint().SetScale(thickness);
        shape.GetTransform().Reset();

        // The geometry is a 1 by 1 box with a polyline from (0, 0.5) to (1, 0.5), a horizontal
        // line through the middle of the box.
        SizeD size = new SizeD(1, 1);
        Point2D[] points = new Point2D[2];
        points[0] = new Point2D(0d, 0.5);
        points[1] = new Point2D(1d, 0.5);
        shape.Context2().Geometry().SetPolyline(size, points, true);

        paragraph.Context2().Add(shape);
        // When parent was a paragraph, its owner is returned so that ConvertNodes can lift parent
        // out of that paragraph.
        if (parent is ControlNode)
            return parent.ParentOwner();
        return parent;
    }
    #endregion

    #region Text

    /// <summary>
    /// Appends a text node's content to a paragraph as one or more runs and returns that paragraph.
    /// A paragraph is begun when parent is a section or cell. Whitespace is collapsed first, and
    /// spaces are trimmed at the start of a paragraph or line and at the end of the last sibling.
    /// </summary>
    public TreeNode2 ConvertTextNode(RopeText text, TreeNode2 parent)
    {
        // A valid text node whose resolved target contains no space adds nothing, and parent is
        // returned unchanged.
        if (text.IsValid() && !text.ResolvedTarget().Contains(' '))
        {
            return parent;
        }

        ControlNode paragraph = null;
        bool inParagraph = false;
        bool afterLineBreak = false;
        // Collapsing runs of whitespace happens before the trimming below, so the trims deal with
        // a single space at most.
        string value = StringUtil.CollapseWhitespace(text.GetContent());
        if (parent is ControlNode)
        {
            inParagraph = true;
            paragraph = (ControlNode)parent;
            // When the paragraph's last item is a line-type LineBreak, the text starts a new line
            // and is trimmed as such.
            if (paragraph.Context2().Count > 0 && paragraph.Context2()[paragraph.Context2().Count - 1] is LineBreak && (paragraph.Context2()[paragraph.Context2().Count - 1] as LineBreak).BreakType() == BreakKind.Line)
            {
                afterLineBreak = true;
            }
        }

        // A new paragraph or line must not start with a space.
        if (!inParagraph || afterLineBreak || paragraph.Context2().Count == 0)
        {
            // For example, " Hello" at the start of a fresh paragraph becomes "Hello", while in
            // the middle of a paragraph the space is kept to separate it from the previous run.
            if (value.Length > 0 && value[0] == ' ')
            {
                value = value.Substring(1);
            }
        }

        // If the paragraph ended with space, remove it for proper calculation of the right
        if (text.NextSibling() == null && value.Length > 1 && value[value.Length - 1] == ' ' && text.IsValid())
        {
            // Needs more than one character, so a text consisting of a single space keeps it.
            value = value.Remove(value.Length - 1);
        }

        // Text that ends up empty is dropped unless the raw content held a tab; a paragraph or
        // section parent is returned as the continuation point, and null for other parents, which
        // ConvertNodes treats as keeping current.
        if (value.Length == 0 && !text.GetContent().Contains('\t'))
        {
            if (parent is ControlNode)
                return parent as ControlNode;
            if (parent is RootGroup)
                return parent as RootGroup;
            return null;
        }

        StyleProperties style = null;
        TextRun5 run = new TextRun5(document);
        List<NodeAxis> runs = new List<NodeAxis>();

        // Text placed directly in a section or cell needs a paragraph, either a reusable trailing
        // one or a new one from BeginContainer.
        if (parent is RootGroup || parent is GroupNode2)
            paragraph = BeginContainer((CompletionOption)text, parent, false);

        run.Text(value);
        // Character formatting comes from the text's parent element; two particular embedded tag
        // names additionally receive TextToken2.Bold through BorderStyle and Color.DarkRed through
        // LeftIndentUnit.
        if (text.ParentElement() is StyledNode)
        {
            style = new StyleProperties();
            style.ApplyElement((IMeasurable)(text.ParentElement() as StyledNode));
            if (((IMeasurable)(text.ParentElement() as StyledNode)).TagName == EmbeddedStrings.GetString(-1352035850))
            {
                style.BorderStyle(new TextToken2?(TextToken2.Bold));
            }
            if (((IMeasurable)(text.ParentElement() as StyledNode)).TagName == EmbeddedStrings.GetString(-1352035901))
            {
                style.LeftIndentUnit(new Color?(Color.DarkRed));
            }

            run.Style(CreateCharacterStyle(text.ParentElement() as StyledNode, style, null));
            // For block-like parents the paragraph style is rebuilt from the parent element.
            // applyAlignment is false for PropertyBag or LayoutElement parents and for paragraphs
            // inside a cell, so background and borders are not applied there.
            if (text.ParentElement() is BlockElement || text.ParentElement() is LayoutElement || text.ParentElement() is SettingsHolder || text.ParentElement() is DefaultTemplate)
            {
                int depth = GetElementDepth();
                if (text.ParentElement() is PropertyBag || text.ParentElement() is LayoutElement || paragraph.ParentOwner() is GroupNode2)
                {
                    // The result is cloned before it is stored, because for a blank element
                    // CreateParagraphStyle returns the base style it was given, which here is the
                    // paragraph's current style.
                    paragraph.SetPrimaryLink(CreateParagraphStyle(text.ParentElement() as StyledNode, style, paragraph.PrimaryLink(), parent, false).Clone());
                }
                else
                {
                    paragraph.SetPrimaryLink(CreateParagraphStyle(text.ParentElement() as StyledNode, style, paragraph.PrimaryLink(), parent, true).Clone());
                }
                if (text.ParentElement() is PropertyBag)
                {
                    SetElementDepth(depth);
                }
            }
        }

        // Right-to-left text keeps its line breaks and tabs as separate elements.
        if (style != null && (style.LineRule() == FilterToken.RightToLeft || style.LineRule() == FilterToken.Embed))
        {
            // The raw content is used here rather than the collapsed value, so newlines and tabs
            // survive. Trailing ones are trimmed and characters below a space are dropped; for
            // example, "a\tb\n" yields a run "a", a tab break and a run "b".
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string remainingText = text.GetContent().TrimEnd(new[] { '\n', '\t' });
            for (int i = 0; i < remainingText.Length; i++)
            {
                char ch = remainingText[i];
                if (ch == '\n' || ch == '\t')
                {
                    if (sb.Length > 0)
                    {
                        AppendTextRuns(runs, sb.ToString(), run.Style());
                        sb.Clear();
                    }
                    LineBreak lineBreak = new LineBreak(document, ch == '\n' ? BreakKind.Line : BreakKind.Tab);
                    lineBreak.Style(run.Style().Clone());
                    runs.Add(lineBreak);
                }
                else if (ch >= ' ')
                {
                    sb.Append(ch);
                }
            }
            if (sb.Length > 0)
            {
                AppendTextRuns(runs, sb.ToString(), run.Style());
                sb.Clear();
            }
        }
        else if (run.Context2().Contains(EmbeddedStrings.GetString(-1351952834)))
        {
            // When the run contains a certain embedded substring, non-breaking spaces (char 160)
            // are counted instead. Every third one in a row becomes a tab break, and other
            // characters build chunks; for example, "a" followed by five of them and then "b"
            // gives "a", one tab and "b", because the last two are dropped.
            int index = 0;
            int spaces = 0;
            string chunk = string.Empty;
            while (index < run.Context2().Length)
            {
                if (run.Context2()[index] == (char)160)
                {
                    spaces++;
                    if (spaces == 3)
                    {
                        if (chunk != string.Empty)
                        {
                            // Each chunk has one embedded string replaced by another before it is
                            // split into runs by font.
                            AppendTextRuns(runs, chunk.Replace(EmbeddedStrings.GetString(-1352052334), EmbeddedStrings.GetString(-1351952844)), run.Style());
                            chunk = string.Empty;
                        }
                        LineBreak tab = new LineBreak(document, BreakKind.Tab);
                        tab.Style(run.Style().Clone());
                        runs.Add(tab);
                        spaces = 0;
                    }
                    index++;
                    continue;
                }
                chunk += run.Context2()[index];
                spaces = 0;
                index++;
            }
            if (chunk != string.Empty)
            {
                AppendTextRuns(runs, chunk.Replace(EmbeddedStrings.GetString(-1352052334), EmbeddedStrings.GetString(-1351952844)), run.Style());
            }
        }
        else
        {
            // The plain case applies the same replacement to the whole run text, which is then
            // split by font in one pass.
            run.Text(run.Context2().Replace(EmbeddedStrings.GetString(-1352052334), EmbeddedStrings.GetString(-1351952844)));
            AppendTextRuns(runs, run.Context2(), run.Style());
        }
        // Runs are added to the paragraph only after all splitting is done, in source order.
        foreach (NodeAxis item in runs)
        {
            paragraph.Context2().Add(item);
        }
        return paragraph;
    }

    /// <summary>
    /// Splits text into runs wherever the Unicode block changes, so that characters the current
    /// font may lack get a fallback font. Characters in blocks numbered below 2 return to the base
    /// font; other blocks look up fonts that cover the character and switch only when the active
    /// font is not among them.
    /// </summary>
    private void AppendTextRuns(List<NodeAxis> runs, string text, CacheSettings style)
    {
        // Empty text adds no run.
        if (text.Length < 1)
            return;
        char first = text[0];
        // The first character opens the first chunk, and its block is the starting point for
        // change detection.
        string chunk = first.ToString() ?? string.Empty;
        UnicodeBlocks.TryGetBlock(text[0], out int block);
        int currentBlock = block;
        string font = string.Empty;
        font = style.GetDisplayLabel();
        CacheSettings runStyle = null;
        // A first character in a block above 0 is checked right away; a candidate matches when its
        // name equals the font as given or its lower-cased name does.
        if (currentBlock > 0)
        {
            bool needsFallback = true;
            FontFallbackResolver.TryGetByCode(text[0], out FontGlyph[] fonts);
            foreach (FontGlyph glyph in fonts)
            {
                if (glyph.Name() == font || glyph.Name().ToLower() == font)
                {
                    needsFallback = false;
                }
            }
            // When no candidate matches, the first candidate becomes the active font; with no
            // candidates at all the base font stays.
            if (needsFallback && fonts.Length != 0)
            {
                font = fonts[0].Name();
            }
        }
        for (int i = 1; i < text.Length; i++)
        {
            UnicodeBlocks.TryGetBlock(text[i], out block);
            // While the block stays the same, characters simply extend the current chunk.
            if (currentBlock != block)
            {
                // Returning to a low block flushes the chunk and restores the base font only if a
                // fallback font was active; otherwise the chunk keeps growing across the change.
                if (block < 2)
                {
                    if (font != style.GetDisplayLabel())
                    {
                        runStyle = style.Clone();
                        runStyle.SetAllTexts(font);
                        runs.Add(new TextRun5(document, chunk, runStyle));
                        font = style.GetDisplayLabel();
                        chunk = string.Empty;
                    }
                }
                else
                {
                    // Entering another block flushes the chunk in the current font and switches to
                    // the first candidate when the current font is not listed; when it is listed,
                    // the chunk continues unchanged.
                    bool needsFallback = true;
                    FontFallbackResolver.TryGetByCode(text[i], out FontGlyph[] fonts);
                    foreach (FontGlyph glyph in fonts)
                    {
                        if (glyph.Name() == font || glyph.Name().ToLower() == font)
                        {
                            needsFallback = false;
                        }
                    }
                    if (needsFallback && fonts.Length != 0)
                    {
                        runStyle = style.Clone();
                        runStyle.SetAllTexts(font);
                        runs.Add(new TextRun5(document, chunk, runStyle));
                        font = fonts[0].Name();
                        chunk = string.Empty;
                    }
                }
                currentBlock = block;
            }
            chunk += text[i];
        }
        // The last chunk is emitted with whatever font is active. For example, if "ab" stays in a
        // low block and the next two characters need font F, the result is "ab" in the base font
        // followed by those two in F.
        if (chunk != null)
        {
            runStyle = style.Clone();
            runStyle.SetAllTexts(font);
            runs.Add(new TextRun5(document, chunk, runStyle));
        }
    }

    #endregion

    #region Table
    /// <summary>
    /// Copies the colour, a four-sided Margins built from BorderWidth, BorderSpace, CellMargin and
    /// CellPadding (a missing side counts as 0) and the borders from a style onto table properties;
    /// it is used for the one-row tables that ConvertContainer and ConvertNumberedBlock build.
    /// </summary>
    private PropertyBag2 ApplyTableProperties(StyleProperties style, PropertyBag2 properties)
    {
        if (style.LeftIndentUnit().HasValue)
        {
            properties.SetMode(style.LeftIndentUnit().Value);
        }
        if (style.BorderWidth().HasValue || style.BorderSpace().HasValue || style.CellMargin().HasValue || style.CellPadding().HasValue)
        {
            properties.SetCursor(new Margins(style.BorderWidth().GetValueOrDefault(), style.BorderSpace().GetValueOrDefault(), style.CellMargin().GetValueOrDefault(), style.CellPadding().GetValueOrDefault(), UnitKind.Point));
        }
        properties.SetContext(ApplyBorders(style, properties.GetContext2()));
        return properties;
    }

    /// <summary>
    /// Does the same for a single cell: the colour through SetSize, the four values as Margins
    /// through SetBackground, and middle vertical spacing in every case.
    /// </summary>
    private ElementStyle ApplyCellProperties(StyleProperties style, ElementStyle appearance)
    {
        if (style.LeftIndentUnit().HasValue)
        {
            appearance.SetSize(style.LeftIndentUnit().Value);
        }
        if (style.BorderWidth().HasValue || style.BorderSpace().HasValue || style.CellMargin().HasValue || style.CellPadding().HasValue)
        {
            appearance.SetBackground(new Margins(style.BorderWidth().GetValueOrDefault(), style.BorderSpace().GetValueOrDefault(), style.CellMargin().GetValueOrDefault(), style.CellPadding().GetValueOrDefault(), UnitKind.Point));
        }
        appearance.SetSpacing(BreakKind2.Middle);
        return appearance;
    }

    /// <summary>
    /// Reads column definitions from the table's first ContentItem3 descendant: one cell per child,
    /// given a width from Weight in offsetUnit when that is set. Returns null when there is no such
    /// descendant or it has no children.
    /// </summary>
    private CellList GetColumns(TableElement table)
    {
        StyleProperties style;
        CellList columns = null;
        ContentItem3 columnGroup = TreeExtensions.FirstDescendant<ContentItem3>((CompletionOption)table);
        if (columnGroup != null)
        {
            style = new StyleProperties();
            GroupNode2 column = null;
            if (((NodeBase)columnGroup).Children().Count > 0)
            {
                columns = new CellList(document);
            }
            foreach (TextItem item in ((NodeBase)columnGroup).Children())
            {
                style.ApplyElement((IMeasurable)item);
                column = new GroupNode2(document);
                columns.Add(column);
                if (style.Weight().HasValue)
                {
                    column.GetAppearance().SetAlignment(new Alignment(style.Weight().Value, style.offsetUnit));
                }
            }
        }
        return columns;
    }

    /// <summary>
    /// Builds table-level properties. The width starts as automatic 0 and the scale as 1, and
    /// borders, padding, spacing, alignment and colour are then applied from the style in a fixed
    /// order, so later steps can override earlier ones.
    /// </summary>
    private PropertyBag2 CreateTableProperties(StyledNode element, StyleProperties style, SequenceNode table)
    {
        PropertyBag2 properties = new PropertyBag2();
        properties.SetTarget(new Alignment(0d, LengthUnit.Auto));
        double? width = null;
        LengthUnit widthUnit = LengthUnit.Auto;
        properties.SetScale(new double?(1));
        // A positive Columns value is used as a pixel width: all four sides get single borders of
        // that width converted to points, each in its own side colour or black, and the scale
        // becomes one pixel in points.
        if (style.Columns() > 0)
        {
            FlagValueSet borders = properties.GetContext2();
            borders.SetValue(BorderSide.Left, new Border2(EdgeKind.Single, style.SpacingBeforeUnit() ?? Color.Black, UnitConverter2.ToPoints((double)style.Columns().Value, UnitKind.Pixel)));
            borders = properties.GetContext2();
            borders.SetValue(BorderSide.Top, new Border2(EdgeKind.Single, style.SpacingAfterUnit() ?? Color.Black, UnitConverter2.ToPoints((double)style.Columns().Value, UnitKind.Pixel)));
            borders = properties.GetContext2();
            borders.SetValue(BorderSide.Right, new Border2(EdgeKind.Single, style.LineSpacingUnit() ?? Color.Black, UnitConverter2.ToPoints((double)style.Columns().Value, UnitKind.Pixel)));
            borders = properties.GetContext2();
            borders.SetValue(BorderSide.Bottom, new Border2(EdgeKind.Single, style.FirstLineIndentUnit() ?? Color.Black, UnitConverter2.ToPoints((double)style.Columns().Value, UnitKind.Pixel)));
            properties.SetScale(new double?(UnitConverter2.ToPoints(1d, UnitKind.Pixel)));
        }
        // Spacing gives a width in spanUnit, replaced further down by Weight in offsetUnit when
        // both are set.
        if (style.Spacing().HasValue)
        {
            width = style.Spacing();
            widthUnit = style.spanUnit;
        }
        if (style.Width().HasValue)
        {
            properties.SetCursor(new Margins(style.Width()));
        }

        #region Cell spacing
        // A Baseline from 0 up to, but not including, 25 pixels replaces the scale after
        // conversion to points; negative or larger values are ignored.
        if (style.Baseline().HasValue && style.Baseline().Value >= 0d && style.Baseline().Value < 25d)
        {
            properties.SetScale(new double?(UnitConverter2.ToPoints(style.Baseline().Value, UnitKind.Pixel)));
        }
        #endregion

        #region Alignment
        if (style.CellAlignment().HasValue)
        {
            properties.SetAnchor(style.CellAlignment().Value);
        }
        #endregion

        if (style.Weight().HasValue)
        {
            width = style.Weight();
            widthUnit = style.offsetUnit;
        }

        #region Colour
        if (style.LeftIndentUnit().HasValue)
        {
            properties.SetMode(style.LeftIndentUnit().Value);
        }
        #endregion
        #region Borders
        properties.SetContext(ApplyBorders(style, properties.GetContext2()));
        #endregion
        // When there is no Baseline, some border is present and StyleBasedOn is not a certain
        // embedded value, the scale becomes RightIndent; when StyleBasedOn is that value, the
        // scale is cleared to null.
        if (!style.Baseline().HasValue && properties.GetContext2().HasAnyValue() && style.StyleBasedOn() != EmbeddedStrings.GetString(-1352014462))
        {
            properties.SetScale(new double?(style.RightIndent().Value));
        }
        else if (style.StyleBasedOn() == EmbeddedStrings.GetString(-1352014462))
        {
            properties.SetScale((double?)null);
        }
        #region Width
        // The width chosen above becomes the table's target; otherwise the automatic 0 set at the
        // start stays.
        if (width.HasValue)
        {
            properties.SetTarget(new Alignment(width.Value, widthUnit));
        }
        #endregion
        return properties;
    }

    #endregion

    #region Lists

    /// <summary>
    /// Picks the marker for a list element: a bullet by default, a number with a dot for ordered
    /// lists, with the list type choosing lower or upper letters or roman numerals. An unknown list
    /// type stays numbered, and a marker set in the style overrides all of these.
    /// </summary>
    private ListMarker? GetListMarker(StyledNode element, StyleProperties style)
    {
        ListMarker? marker = ListMarker.Bullet;

        if (element is OrderedListElement)
        {
            marker = ListMarker.NumberWithDot;
            string listType = (element as OrderedListElement).ListType;
            if (listType == EmbeddedStrings.GetString(-1351913231))
            {
                marker = ListMarker.NumberWithDot;
            }
            else if (listType == EmbeddedStrings.GetString(-1352034654))
            {
                marker = ListMarker.LowerLetterWithDot;
            }
            else if (listType == EmbeddedStrings.GetString(-1351952852))
            {
                marker = ListMarker.UpperLetterWithDot;
            }
            else if (listType == EmbeddedStrings.GetString(-1352019585))
            {
                marker = ListMarker.LowerRomanNumberWithDot;
            }
            else if (listType == EmbeddedStrings.GetString(-1351952860))
            {
                marker = ListMarker.UpperRomanNumberWithDot;
            }
        }

        ListMarker? styleMarker = style.ListMarker();

        return styleMarker.HasValue ? styleMarker : marker;
    }

    /// <summary>
    /// Creates a list definition and fills in each of its levels. Numbered kinds get a caption
    /// built around the level number and indents of 36, 66, 96 and so on; bullets double their
    /// indent per level when Underline is None.
    /// </summary>
    private GradedSet CreateList(string name, ListMarker marker, StyledNode element, StyleProperties style)
    {
        GradedSet list = new GradedSet(name, marker);
        double numberIndent = 36d;
        // The bullet indent comes from BorderWidth in pixels, 40 when absent, converted to points,
        // and then doubles per level: x, 2x, 4x and so on.
        double bulletIndent = UnitConverter2.ToPoints(style.BorderWidth().GetValueOrDefault(40d), UnitKind.Pixel);
        int level = 1;
        foreach (Cell2 item in list.GetItems())
        {
            if (marker == ListMarker.NumberWithDot || marker == ListMarker.LowerLetterWithDot || marker == ListMarker.UpperLetterWithDot || marker == ListMarker.LowerRomanNumberWithDot || marker == ListMarker.UpperRomanNumberWithDot)
            {
                // Numbered levels get a caption made of an embedded prefix, the level number and
                // an embedded suffix, right alignment unless the options choose another, a scale
                // of 15 with a margin of -15, and a weight of 36 on level 1 that grows by 30 per
                // level.
                item.SetCaption(string.Format(EmbeddedStrings.GetString(-1352019626) + level + EmbeddedStrings.GetString(-1352013666)));
                item.SetKind(GetConversionOptions().CreatePkHandler() == ILineStyle.Auto ? ILineStyle.Right : GetConversionOptions().CreatePkHandler());
                item.SetColumns(1);
                item.SetScale(15d);
                item.SetOpacity(0d);
                item.Shading().SetMargin(-15d);
                item.Shading().SetWeight(numberIndent);
                numberIndent += 30d;
            }
            else if (marker == ListMarker.Bullet)
            {
                if (style.Underline() == Underline.None)
                {
                    item.SetScale(bulletIndent);
                    item.Shading().SetWeight(bulletIndent);
                    bulletIndent += bulletIndent;
                }
                item.SetKind(GetConversionOptions().CreatePkHandler() == ILineStyle.Auto ? ILineStyle.Right : GetConversionOptions().CreatePkHandler());

                // Bullet levels past the third get a font and a caption taken from embedded
                // strings.
                if (level > 3)
                {
                    item.Border().SetAllTexts(EmbeddedStrings.GetString(-1351905806));
                    item.SetCaption(EmbeddedStrings.GetString(-1351952926));
                }
            }
            // A non-Auto choice in the options overrides the kind on every level, numbered or not.
            if (GetConversionOptions().CreatePkHandler() != ILineStyle.Auto)
            {
                item.SetKind(GetConversionOptions().CreatePkHandler());
            }
            level++;
        }

        #region Marker font
        // Unless the list name contains a certain embedded substring, every level's marker uses
        // the element's character style, each level holding its own clone.
        if (!name.Contains(EmbeddedStrings.GetString(-1351952804)))
        {
            CacheSettings markerStyle = CreateCharacterStyle(element, style, null);
            foreach (Cell2 item in list.GetItems())
            {
                item.SetBorder(markerStyle.Clone());
            }
        }
        #endregion
        return list;
    }

    #endregion

    #region Section background

    /// <summary>
    /// Copies the element's colour to the section background with alpha forced to 255, so a
    /// translucent colour becomes opaque.
    /// </summary>
    private void ApplySectionBackground(StyledNode element, RootGroup section)
    {
        StyleProperties style = new StyleProperties();
        style.ApplyElement((IMeasurable)element);
        if (style.LeftIndentUnit().HasValue)
        {
            section.FillStyleValue().GetBackground().SetColor(new Color((byte)255, style.LeftIndentUnit().Value.Red(), style.LeftIndentUnit().Value.Green(), style.LeftIndentUnit().Value.Blue()));
        }
    }

    #endregion

    #region Table cell
    /// <summary>
    /// Formats one table cell from its own style, its row's style and the table's style: spans,
    /// background, padding, width, no-wrap, borders and vertical alignment. When the table's scale
    /// is 0, cell, row and table borders are compared by width and then by line style; otherwise
    /// only the cell's own borders are applied.
    /// </summary>
    private void ApplyCellFormatting(StyledNode element, StyleProperties cellStyle, StyleProperties rowStyle, GroupNode2 cell, SequenceNode table, TableElement tableElement, StyleProperties tableStyle, int column, int row, int rowCount, int columnCount)
    {
        IMarkup markup = element as IMarkup;
        ElementStyle appearance = cell.GetAppearance();

        // Padding starts at one pixel per side, converted to points.
        double left = UnitConverter2.ToPoints(1d, UnitKind.Pixel);
        double top = UnitConverter2.ToPoints(1d, UnitKind.Pixel);
        double right = UnitConverter2.ToPoints(1d, UnitKind.Pixel);
        double bottom = UnitConverter2.ToPoints(1d, UnitKind.Pixel);
        appearance.SetSpacing(BreakKind2.Middle);
        // Spans of 1 or less leave the cell's default span in place.
        if (markup.RowSpan > 1)
        {
            cell.SetRowCount(markup.RowSpan);
        }
        if (markup.ColumnSpan > 1)
        {
            cell.SetColumnCount(markup.ColumnSpan);
        }
        if (cellStyle.ShadeColor().HasValue)
        {
            appearance.SetSize(cellStyle.ShadeColor().Value);
        }

        #region Padding
        // A table Width from 0 up to 25 pixels replaces the padding on all four sides; for
        // example, 4 gives four pixels in points on each side.
        if (tableStyle.Width().HasValue && tableStyle.Width().Value >= 0d && tableStyle.Width().Value < 25d)
        {
            double padding = UnitConverter2.ToPoints(tableStyle.Width().Value, UnitKind.Pixel);
            bottom = padding;
            right = padding;
            top = padding;
            left = padding;
        }
        #endregion

        #region Width
        double? width = null;
        LengthUnit widthUnit = LengthUnit.Auto;
        if (cellStyle.Spacing().HasValue)
        {
            width = cellStyle.Spacing();
            widthUnit = cellStyle.spanUnit;
        }
        // BreakKind overrides the middle spacing set above; the vertical alignment at the end can
        // override it again.
        if (cellStyle.BreakKind().HasValue)
        {
            appearance.SetSpacing(cellStyle.BreakKind().Value);
        }
        if (cellStyle.Weight().HasValue)
        {
            width = cellStyle.Weight();
            widthUnit = cellStyle.offsetUnit;
        }
        #endregion

        // Cell-level values then replace the padding side by side, so a cell with only BorderWidth
        // changes just the left value.
        left = cellStyle.BorderWidth() ?? left;
        top = cellStyle.BorderSpace() ?? top;
        right = cellStyle.CellMargin() ?? right;
        bottom = cellStyle.CellPadding() ?? bottom;

        #region Background
        // A fully transparent colour is replaced with Color.Empty, so no shading is written.
        if (cellStyle.LeftIndentUnit().HasValue)
        {
            appearance.SetSize(cellStyle.LeftIndentUnit().Value);
            if (appearance.GetSize().Alpha() == 0)
            {
                appearance.SetSize(Color.Empty);
            }
        }
        #endregion

        #region No wrap
        // With Opacity set, the cell gets a fixed weight and a minimum measure of half the font
        // size per character of its text; for example, 10 pt text with 12 characters gives at
        // least 60.
        if (cellStyle.Opacity().HasValue)
        {
            appearance.SetWeight(FontWeight2.Fixed);
            CacheSettings charStyle = CreateCharacterStyle(element, cellStyle, null);
            cell.Context2().GetChildList().SetMeasure(new MeasureValue(charStyle.GetInterval() / 2d * ((CompletionOption)element).Text.Length, CellKind.AtLeast));
        }
        #endregion

        #region Table border attribute
        // When the table element has any border flags, every side gets a 0.75 wide border in the
        // cell's rule (single by default) and colour, falling back to the table's stored colour
        // for that side or to black.
        if (tableElement.BorderFlags > 0u)
        {
            SetDefaultBorder(BorderSide.Left, cellStyle.SpacingBeforeRule(), cellStyle.SpacingBeforeUnit());
            SetDefaultBorder(BorderSide.Top, cellStyle.SpacingAfterRule(), cellStyle.SpacingAfterUnit());
            SetDefaultBorder(BorderSide.Right, cellStyle.LineSpacingRule(), cellStyle.LineSpacingUnit());
            SetDefaultBorder(BorderSide.Bottom, cellStyle.FirstLineIndentRule(), cellStyle.FirstLineIndentUnit());
        }
        #endregion

        #region Reset border widths
        // For each side, a rule other than None without a width leads to a setter call with 1.2,
        // and a width without a rule leads to one with 0.
        if (cellStyle.SpacingBeforeRule().HasValue && cellStyle.SpacingBeforeRule() != ElementKind3.None && !cellStyle.SpacingBefore().HasValue)
        {
            cellStyle.BorderStyle(new double?(1.2));
        }
        if (cellStyle.SpacingAfterRule().HasValue && cellStyle.SpacingAfterRule() != ElementKind3.None && !cellStyle.SpacingAfter().HasValue)
        {
            cellStyle.BottomBorder(new double?(1.2));
        }
        if (cellStyle.LineSpacingRule().HasValue && cellStyle.LineSpacingRule() != ElementKind3.None && !cellStyle.LineSpacing().HasValue)
        {
            cellStyle.LeftBorder(new double?(1.2));
        }
        if (cellStyle.FirstLineIndentRule().HasValue && cellStyle.FirstLineIndentRule() != ElementKind3.None && !cellStyle.FirstLineIndent().HasValue)
        {
            cellStyle.FirstLineIndent(new double?(1.2));
        }
        if (cellStyle.SpacingBefore().HasValue && !cellStyle.SpacingBeforeRule().HasValue)
        {
            cellStyle.BorderStyle(new double?(0d));
        }
        if (cellStyle.SpacingAfter().HasValue && !cellStyle.SpacingAfterRule().HasValue)
        {
            cellStyle.BottomBorder(new double?(0d));
        }
        if (cellStyle.LineSpacing().HasValue && !cellStyle.LineSpacingRule().HasValue)
        {
            cellStyle.LeftBorder(new double?(0d));
        }
        if (cellStyle.FirstLineIndent().HasValue && !cellStyle.FirstLineIndentRule().HasValue)
        {
            cellStyle.FirstLineIndent(new double?(0d));
        }
        #endregion

        // A table scale of 0 makes the borders come from cell, row and table styles together.
        if (table.Binding().GetScale() == 0d)
        {
            #region Cell borders
            // A cell's own border is set only for a non-zero width, and not for the combination of
            // rule None with width 2.25.
            SetOwnBorder(BorderSide.Left, cellStyle.SpacingBefore(), cellStyle.SpacingBeforeRule(), cellStyle.SpacingBeforeUnit());
            SetOwnBorder(BorderSide.Top, cellStyle.SpacingAfter(), cellStyle.SpacingAfterRule(), cellStyle.SpacingAfterUnit());
            SetOwnBorder(BorderSide.Right, cellStyle.LineSpacing(), cellStyle.LineSpacingRule(), cellStyle.LineSpacingUnit());
            SetOwnBorder(BorderSide.Bottom, cellStyle.FirstLineIndent(), cellStyle.FirstLineIndentRule(), cellStyle.FirstLineIndentUnit());
            #endregion

            #region Row borders
            // A row's top or bottom border replaces the cell's when it is wider, or when the
            // widths are equal and the row's line style ranks higher in EdgeKind order; for
            // example, a row top of 2 against a cell top of 1 uses the row's. A missing row width
            // never wins.
            if (rowStyle.SpacingAfter() > cellStyle.SpacingAfter().GetValueOrDefault())
            {
                SetBorder(BorderSide.Top, rowStyle.SpacingAfter(), rowStyle.SpacingAfterRule(), rowStyle.SpacingAfterUnit());
            }
            else if (rowStyle.SpacingAfter() == cellStyle.SpacingAfter().GetValueOrDefault())
            {
                if (ToEdgeKind(rowStyle.SpacingAfterRule()) > ToEdgeKind(cellStyle.SpacingAfterRule()))
                {
                    SetBorder(BorderSide.Top, rowStyle.SpacingAfter(), rowStyle.SpacingAfterRule(), rowStyle.SpacingAfterUnit());
                }
            }

            if (rowStyle.FirstLineIndent() > cellStyle.FirstLineIndent().GetValueOrDefault())
            {
                SetBorder(BorderSide.Bottom, rowStyle.FirstLineIndent(), rowStyle.FirstLineIndentRule(), rowStyle.FirstLineIndentUnit());
            }
            else if (rowStyle.FirstLineIndent() == cellStyle.FirstLineIndent().GetValueOrDefault())
            {
                if (ToEdgeKind(rowStyle.FirstLineIndentRule()) > ToEdgeKind(cellStyle.FirstLineIndentRule()))
                {
                    SetBorder(BorderSide.Bottom, rowStyle.FirstLineIndent(), rowStyle.FirstLineIndentRule(), rowStyle.FirstLineIndentUnit());
                }
            }

            // The row's left border is considered only for the first column and its right border
            // only for the last column.
            if (column == 0)
            {
                if (rowStyle.SpacingBefore() > cellStyle.SpacingBefore().GetValueOrDefault())
                {
                    SetBorder(BorderSide.Left, rowStyle.SpacingBefore(), rowStyle.SpacingBeforeRule(), rowStyle.SpacingBeforeUnit());
                }
                else if (rowStyle.SpacingBefore() == cellStyle.SpacingBefore().GetValueOrDefault())
                {
                    if (ToEdgeKind(rowStyle.SpacingBeforeRule()) > ToEdgeKind(cellStyle.SpacingBeforeRule()))
                    {
                        SetBorder(BorderSide.Left, rowStyle.SpacingBefore(), rowStyle.SpacingBeforeRule(), rowStyle.SpacingBeforeUnit());
                    }
                }
            }

            if (column == columnCount - 1)
            {
                if (rowStyle.LineSpacing() > cellStyle.LineSpacing().GetValueOrDefault())
                {
                    SetBorder(BorderSide.Right, rowStyle.LineSpacing(), rowStyle.LineSpacingRule(), rowStyle.LineSpacingUnit());
                }
                else if (rowStyle.LineSpacing() == cellStyle.LineSpacing())
                {
                    if (ToEdgeKind(rowStyle.LineSpacingRule()) > ToEdgeKind(cellStyle.LineSpacingRule()))
                    {
                        SetBorder(BorderSide.Right, rowStyle.LineSpacing(), rowStyle.LineSpacingRule(), rowStyle.LineSpacingUnit());
                    }
                }
            }
            #endregion

            #region Table borders
            // Table borders reach edge cells only: the top for row 0, the bottom for the last row,
            // the left for column 0 and the right for the last column. A one-row table meets both
            // the first and last row cases.
            if (row == 0)
            {
                if (column == 0)
                {
                    ApplyTableBorder(BorderSide.Left, tableStyle.SpacingBefore(), rowStyle.SpacingBefore(), cellStyle.SpacingBefore(), tableStyle.SpacingBeforeRule());
                    ApplyTableBorder(BorderSide.Top, tableStyle.SpacingAfter(), rowStyle.SpacingAfter(), cellStyle.SpacingAfter(), tableStyle.SpacingAfterRule());
                }
                if (column == columnCount - 1)
                {
                    ApplyTableBorder(BorderSide.Right, tableStyle.LineSpacing(), rowStyle.LineSpacing(), cellStyle.LineSpacing(), tableStyle.LineSpacingRule());
                    ApplyTableBorder(BorderSide.Top, tableStyle.SpacingAfter(), rowStyle.SpacingAfter(), cellStyle.SpacingAfter(), tableStyle.SpacingAfterRule());
                }
                if (column > 0 && column < columnCount - 1)
                {
                    ApplyTableBorder(BorderSide.Top, tableStyle.SpacingAfter(), rowStyle.SpacingAfter(), cellStyle.SpacingAfter(), tableStyle.SpacingAfterRule());
                }
            }

            if (row == rowCount - 1)
            {
                if (column == 0)
                {
                    ApplyTableBorder(BorderSide.Left, tableStyle.SpacingBefore(), rowStyle.SpacingBefore(), cellStyle.SpacingBefore(), tableStyle.SpacingBeforeRule());
                    ApplyTableBorder(BorderSide.Bottom, tableStyle.FirstLineIndent(), rowStyle.FirstLineIndent(), cellStyle.FirstLineIndent(), tableStyle.FirstLineIndentRule());
                }
                if (column == columnCount - 1)
                {
                    ApplyTableBorder(BorderSide.Right, tableStyle.LineSpacing(), rowStyle.LineSpacing(), cellStyle.LineSpacing(), tableStyle.LineSpacingRule());
                    ApplyTableBorder(BorderSide.Bottom, tableStyle.FirstLineIndent(), rowStyle.FirstLineIndent(), cellStyle.FirstLineIndent(), tableStyle.FirstLineIndentRule());
                }
                if (column > 0 && column < columnCount - 1)
                {
                    ApplyTableBorder(BorderSide.Bottom, tableStyle.FirstLineIndent(), rowStyle.FirstLineIndent(), cellStyle.FirstLineIndent(), tableStyle.FirstLineIndentRule());
                }
            }

            if (row > 0 && row < rowCount - 1)
            {
                if (column == 0)
                {
                    ApplyTableBorder(BorderSide.Left, tableStyle.SpacingBefore(), rowStyle.SpacingBefore(), cellStyle.SpacingBefore(), tableStyle.SpacingBeforeRule());
                }
                if (column == columnCount - 1)
                {
                    ApplyTableBorder(BorderSide.Right, tableStyle.LineSpacing(), rowStyle.LineSpacing(), cellStyle.LineSpacing(), tableStyle.LineSpacingRule());
                }
            }
            #endregion
        }
        else
        {
            // With a non-zero scale, the cell's own borders are applied as given.
            appearance.SetBorders(ApplyBorders(cellStyle, appearance.GetBorders()));
        }

        // The padding is written after all border handling, using the values settled above.
        appearance.SetBackground(new Margins(left, top, right, bottom, UnitKind.Point));

        // Point widths are capped at 1584 and then get the left and right padding added; for
        // example, 100 pt with 3 pt on each side becomes 106. Other units keep the width as given.
        if (width.HasValue)
        {
            if (widthUnit == LengthUnit.Point && width.Value > 1584d)
                width = 1584d;
            if (widthUnit == LengthUnit.Point)
                appearance.SetAlignment(new Alignment(width.Value + left + right, widthUnit));
            else
                appearance.SetAlignment(new Alignment(width.Value, widthUnit));
        }

        #region Vertical alignment
        // Top, Bottom and Middle map to the matching spacing; any other value leaves the spacing
        // chosen earlier.
        BaselineToken? verticalAlign = cellStyle.Direction();
        if (verticalAlign.HasValue)
        {
            if (verticalAlign.Value == BaselineToken.Top)
            {
                appearance.SetSpacing(BreakKind2.Top);
            }
            else if (verticalAlign.Value == BaselineToken.Bottom)
            {
                appearance.SetSpacing(BreakKind2.Bottom);
            }
            else if (verticalAlign.Value == BaselineToken.Middle)
            {
                appearance.SetSpacing(BreakKind2.Middle);
            }
        }
        #endregion

        // The fallback colour is the table's stored border colour for that side when it is not
        // empty, otherwise black.
        void SetDefaultBorder(BorderSide side, ElementKind3? rule, Color? color)
        {
            Border2 tableBorder = table.Binding().GetContext2().GetStored(side).Value;
            Color fallback = !tableBorder.LineColor().IsEmpty() ? table.Binding().GetContext2().GetStored(side).Value.LineColor() : Color.Black;
            appearance.GetBorders().SetValue(side, new Border2(ToEdgeKind(rule) ?? EdgeKind.Single, color ?? fallback, 0.75));
        }

        // Requires a width; a missing rule maps to the default EdgeKind value and a missing colour
        // to black.
        void SetBorder(BorderSide side, double? borderWidth, ElementKind3? rule, Color? color)
        {
            appearance.GetBorders().SetValue(side, new Border2(ToEdgeKind(rule).GetValueOrDefault(), color ?? Color.Black, borderWidth.Value));
        }

        // A null or zero width adds no border.
        void SetOwnBorder(BorderSide side, double? borderWidth, ElementKind3? rule, Color? color)
        {
            if (borderWidth.HasValue && borderWidth != 0d && !(rule == ElementKind3.None && borderWidth == 2.25))
            {
                SetBorder(side, borderWidth, rule, color);
            }
        }

        // The table border is copied when the table rule is not None and the table width exceeds
        // both the row and the cell width. It is also copied when the cell's border already has
        // the table's width but a lower-ranked line style.
        void ApplyTableBorder(BorderSide side, double? tableWidth, double? rowWidth, double? cellWidth, ElementKind3? tableRule)
        {
            if (tableRule != ElementKind3.None && tableWidth > rowWidth.GetValueOrDefault() && tableWidth > cellWidth.GetValueOrDefault())
            {
                CopyTableBorder(side);
            }
            else if (appearance.GetBorders().GetStored(side).Value.LineWidth() == tableWidth
                && appearance.GetBorders().GetStored(side).Value.LineStyle() < ToEdgeKind(tableRule))
            {
                CopyTableBorder(side);
            }
        }

        // A new Border2 is created so the cell does not share the table's border object.
        void CopyTableBorder(BorderSide side)
        {
            Border2 tableBorder = table.Binding().GetContext2()[side];
            appearance.GetBorders().SetValue(side, new Border2(tableBorder.LineStyle(), tableBorder.LineColor(), tableBorder.LineWidth()));
        }
    }

    /// <summary>
    /// Maps a border rule to a line kind; null stays null and any rule not listed becomes None.
    /// ApplyCellFormatting compares the results with greater-than, so the order of the EdgeKind
    /// values decides which border wins.
    /// </summary>
    private EdgeKind? ToEdgeKind(ElementKind3? rule)
    {
        if (!rule.HasValue)
            return null;

        EdgeKind kind = EdgeKind.None;
        switch (rule.Value)
        {
            case ElementKind3.None:
                kind = EdgeKind.None;
                break;
            case ElementKind3.Dotted:
                kind = EdgeKind.Dotted;
                break;
            case ElementKind3.Dashed:
                kind = EdgeKind.Dashed;
                break;
            case ElementKind3.Solid:
                kind = EdgeKind.Single;
                break;
            case ElementKind3.Double:
                kind = EdgeKind.Double;
                break;
            case ElementKind3.Inset:
                kind = EdgeKind.Inset;
                break;
            case ElementKind3.Outset:
                kind = EdgeKind.Outset;
                break;
            case ElementKind3.Ridge:
                kind = EdgeKind.Ridge;
                break;
            case ElementKind3.Groove:
                kind = EdgeKind.Groove;
                break;
        }
        return kind;
    }

    /// <summary>
    /// Writes the four sides of a style onto a border set and returns the same set. A positive
    /// width is used as given; a rule other than None whose width is missing gets 0.75; a width of
    /// exactly 0 adds nothing.
    /// </summary>
    private FlagValueSet ApplyBorders(StyleProperties style, FlagValueSet borders)
    {
        ApplySide(BorderSide.Left, style.SpacingBefore(), style.SpacingBeforeRule(), style.SpacingBeforeUnit());
        ApplySide(BorderSide.Top, style.SpacingAfter(), style.SpacingAfterRule(), style.SpacingAfterUnit());
        ApplySide(BorderSide.Right, style.LineSpacing(), style.LineSpacingRule(), style.LineSpacingUnit());
        ApplySide(BorderSide.Bottom, style.FirstLineIndent(), style.FirstLineIndentRule(), style.FirstLineIndentUnit());
        return borders;

        void ApplySide(BorderSide side, double? width, ElementKind3? rule, Color? color)
        {
            // When StyleBasedOn equals a certain embedded value, a side is skipped if Columns
            // exceeds its width or its rule, defaulted when missing, is None.
            if (style.StyleBasedOn() == EmbeddedStrings.GetString(-1352014462))
            {
                int? columns = style.Columns();
                if (columns.HasValue && !((double)columns.Value <= width.GetValueOrDefault()))
                    return;
                if (rule.GetValueOrDefault() == ElementKind3.None)
                    return;
            }

            if (width > 0d)
            {
                borders.SetValue(side, new Border2(ToEdgeKind(rule).GetValueOrDefault(), color ?? Color.Auto, width.Value));
            }
            else if (rule.HasValue && rule.Value != ElementKind3.None && width != 0d)
            {
                borders.SetValue(side, new Border2(ToEdgeKind(rule).GetValueOrDefault(), color ?? Color.Auto, 0.75));
            }
        }
    }
    #endregion

    #region Paragraph format

    /// <summary>
    /// An element is blank when its collapsed text contains only spaces and none of its child
    /// elements is a StyledObject3; for example, text of spaces and newlines alone is blank, while
    /// an element with a StyledObject3 child is not.
    /// </summary>
    private bool IsBlank(StyledNode element)
    {
        bool blank = true;

        #region Only spaces, no shape or image
        char[] chars = StringUtil.CollapseWhitespace(((CompletionOption)element).Text).ToArray();
        foreach (char ch in chars)
        {
            if (ch != ' ')
            {
                blank = false;
                break;
            }
        }
        #endregion
        if (((IParentNode)element).ChildElements != null && ((IParentNode)element).ChildElements.Any(child => child is StyledObject3))
        {
            blank = false;
        }
        return blank;
    }

    /// <summary>
    /// Derives a paragraph style from an element's style on top of baseStyle, returning a modified
    /// clone. Blank elements get baseStyle itself back, unchanged. Later steps override earlier
    /// ones where they touch the same setting, so the order of the steps matters.
    /// </summary>
    private ObjectStyle CreateParagraphStyle(StyledNode element, StyleProperties style, ObjectStyle baseStyle, TreeNode2 parent, bool applyAlignment)
    {
        ObjectStyle result = baseStyle.Clone();

        if (listIndex > -1 && listIndex < 10 && GetActiveLevels()[listIndex])
        {
            result.SetWeight(baseStyle.GetWeight());
        }

        // Blank elements keep the base style, so empty wrappers do not add indents or borders.
        if (IsBlank(element))
        {
            return baseStyle;
        }

        #region Indent of nested blocks
        // Paragraph elements inside a converted block (depth above 0) but not directly in a cell
        // get 16 pixels through SetWidth and SetFontSize, unless PageBreakBefore or Tracking
        // replace those values below.
        if (element is ParagraphElement && !(parent is GroupNode2) && GetElementDepth() > 0)
        {
            result.SetWidth(UnitConverter2.ToPoints(16d, UnitKind.Pixel));
            result.SetFontSize(UnitConverter2.ToPoints(16d, UnitKind.Pixel));
        }
        #endregion

        // Direction is set from CellAlignment and then again from TextAlignment, so TextAlignment
        // wins when both are present.
        result.SetDirection(style.CellAlignment() ?? result.GetDirection());
        // BorderWidth sets the weight, and OutlineLevel is later added on top of it.
        if (style.BorderWidth().HasValue)
        {
            result.SetWeight(style.BorderWidth().Value);
        }
        // CellMargin sets the spacing, which PageBreakAfter replaces further down when set.
        if (style.CellMargin().HasValue)
        {
            result.SetSpacing(style.CellMargin().Value);
        }
        result.SetDirection(style.TextAlignment() ?? result.GetDirection());
        if (style.Rotation().HasValue)
        {
            result.SetMargin(style.Rotation().Value);
        }
        if (style.PageBreakAfter().HasValue)
        {
            result.SetSpacing(style.PageBreakAfter().Value);
        }
        #region First line indent
        // OutlineLevel is added to the current weight; for example, BorderWidth 20 and
        // OutlineLevel -10 give 10.
        if (style.OutlineLevel().HasValue)
        {
            result.SetWeight(result.GetWeight() + style.OutlineLevel().Value);
        }
        #endregion
        #region Left indent
        // Preformatted elements are left out; negative values clamp to 0 and NaN is ignored.
        if (!(element is PreformattedElement) && style.PageBreakBefore().HasValue && !double.IsNaN(style.PageBreakBefore().Value))
        {
            result.SetWidth(Math.Max(0d, style.PageBreakBefore().Value));
        }
        #endregion
        #region Right indent
        if (!(element is PreformattedElement) && style.Tracking().HasValue && !double.IsNaN(style.Tracking().Value))
        {
            result.SetFontSize(style.Tracking().Value);
        }
        #endregion
        #region Background
        // The colour is applied only at depth 0 and only when the caller passes applyAlignment.
        if (applyAlignment && style.LeftIndentUnit().HasValue && GetElementDepth() == 0)
        {
            result.SetAlignment(style.LeftIndentUnit().Value);
        }
        #endregion
        #region Line height
        // A percentage above 49 and below 501 becomes a proportional factor, e.g. 150 gives 1.5; a
        // point value is used exactly; other units and values of 0 or less are ignored.
        if (style.HangingIndent().HasValue && style.HangingIndent().Value > 0d)
        {
            if (style.hangingUnit == LengthUnit.Percent && style.HangingIndent().Value > 49d && style.HangingIndent().Value < 501d)
            {
                result.SetUnit(AlignmentMode.Percent);
                result.SetScale(style.HangingIndent().Value / 100d);
            }
            else if (style.hangingUnit == LengthUnit.Point)
            {
                result.SetUnit(AlignmentMode.Exact);
                result.SetScale(style.HangingIndent().Value);
            }
        }
        #endregion
        // One embedded FontFamily value sets the wrapped flag; CreateCharacterStyle sets its
        // shared flag for the same value.
        if (style.FontFamily() == EmbeddedStrings.GetString(-1352012650))
        {
            result.SetWrapped(true);
        }

        // Borders are written when applyAlignment is set and the depth is anything but 1.
        if (applyAlignment && GetElementDepth() != 1)
        {
            result.SetRuleSet(ApplyBorders(style, result.GetRuleSet()));
        }

        // The LeftBorder value that makes ConvertNodes open a section before a paragraph also sets
        // this style's bold flag.
        if (style.LeftBorder() == BorderEdge.Always)
        {
            result.SetBold(true);
        }

        return result;
    }

    /// <summary>
    /// Builds run formatting, starting from charStyle or from a clone of the default text style. It
    /// then overlays font, size, colour and the flags for italic or oblique, subscript and
    /// superscript, weight, underline, line-through, fill colour and OverflowMode.Hidden, each only
    /// where the style has a value.
    /// </summary>
    private CacheSettings CreateCharacterStyle(StyledNode element, StyleProperties style, CacheSettings charStyle)
    {
        if (charStyle == null)
        {
            charStyle = GetTextStyle().Clone();
        }
        if (!string.IsNullOrEmpty(style.FontName()))
        {
            charStyle.SetAllTexts(style.FontName());
        }
        // Size and default colour keep the base values when the style has none.
        charStyle.SetInterval(style.FontSize() ?? charStyle.GetInterval());
        charStyle.SetDefaultMode(style.RightIndentUnit() ?? charStyle.GetDefaultMode());
        if (style.LeftIndentUnit().HasValue)
        {
            charStyle.SetMode(style.LeftIndentUnit().Value);
        }
        // Italic and Oblique set the flag and Normal and Inherit clear it; any other value leaves
        // the base setting.
        if (style.BorderStyle().HasValue)
        {
            if (style.BorderStyle().Value == BorderStyle.Italic || style.BorderStyle().Value == BorderStyle.Oblique)
            {
                charStyle.SetLocked(true);
            }
            else if (style.BorderStyle().Value == BorderStyle.Normal || style.BorderStyle().Value == BorderStyle.Inherit)
            {
                charStyle.SetLocked(false);
            }
        }
        if (style.Direction().HasValue)
        {
            if (style.Direction().Value == BaselineToken.Sub)
            {
                charStyle.SetForced(true);
            }
            else if (style.Direction().Value == BaselineToken.Super)
            {
                charStyle.SetDeferred(true);
            }
        }
        // TabPosition counts only in points, and NaN is ignored.
        if (style.TabPosition().HasValue && style.tabUnit == LengthUnit.Point)
        {
            if (!double.IsNaN(style.TabPosition().Value))
            {
                charStyle.SetThreshold(style.TabPosition().Value);
            }
        }
        // Bold and Bolder set the flag; any other weight value clears it.
        if (style.VerticalAlignment().HasValue)
        {
            if (style.VerticalAlignment().Value == TextToken2.Bold || style.VerticalAlignment().Value == TextToken2.Bolder)
            {
                charStyle.SetSealed(true);
            }
            else
            {
                charStyle.SetSealed(false);
            }
        }

        if (style.FontFamily() == EmbeddedStrings.GetString(-1352012650))
        {
            charStyle.SetShared(true);
        }

        if (style.FillPattern().HasValue)
        {
            // Underline uses the ClearMode line style, with Solid for modes not listed;
            // LineThrough sets a separate flag instead.
            if (style.FillPattern().Value == FillPattern.Underline)
            {
                switch (style.ClearMode())
                {
                    case ClearMode.Solid:
                        charStyle.SetScope(Alignment2.Single);
                        break;
                    case ClearMode.Double:
                        charStyle.SetScope(Alignment2.Double);
                        break;
                    case ClearMode.Dotted:
                        charStyle.SetScope(Alignment2.Dotted);
                        break;
                    case ClearMode.Dashed:
                        charStyle.SetScope(Alignment2.Dashed);
                        break;
                    case ClearMode.Wavy:
                        charStyle.SetScope(Alignment2.Wave);
                        break;
                    default:
                        charStyle.SetScope(Alignment2.Single);
                        break;
                }
            }
            else if (style.FillPattern().Value == FillPattern.LineThrough)
            {
                charStyle.SetAsync(true);
            }
        }

        if (style.FillColor().HasValue)
        {
            charStyle.SetOverrideMode(style.FillColor().Value);
        }

        if (style.OverflowMode().HasValue)
        {
            if (style.OverflowMode().Value == OverflowMode.Hidden)
            {
                charStyle.SetEnabled(true);
            }
            else
            {
                charStyle.SetEnabled(false);
            }
        }

        return charStyle;
    }

    /// <summary>
    /// Decides whether ConvertContainer wraps a block in a table: true when the style has a colour,
    /// a positive SpacingAfter, LineSpacing, FirstLineIndent or SpacingBefore, or Justification
    /// Flex.
    /// </summary>
    public bool HasTextFormatting(StyleProperties style)
    {
        bool result = false;

        if (style.LeftIndentUnit().HasValue || (style.SpacingAfter().HasValue && style.SpacingAfter().Value > 0) || (style.LineSpacing().HasValue && style.LineSpacing().Value > 0) || (style.FirstLineIndent().HasValue && style.FirstLineIndent().Value > 0) || (style.SpacingBefore().HasValue && style.SpacingBefore().Value > 0) || (style.Justification().HasValue && style.Justification().Value == BlendToken.Flex))
        { result = true; }

        return result;
    }

    #endregion

    #region Select the Content Type
    /// <summary>
    /// Converts a block element either as a one-row, full-width table, when HasTextFormatting finds
    /// a colour, borders or flex layout, or as a plain paragraph. In both cases it returns the
    /// owner of the created node, so ConvertNodes continues after it.
    /// </summary>
    public TreeNode2 ConvertContainer(StyledNode element, StyleProperties style, TreeNode2 parent)
    {
        if (HasTextFormatting(style))
        {
            // The depth is raised while the children convert and lowered before returning, which
            // is how CreateParagraphStyle recognises nested blocks.
            int depth = GetElementDepth();
            SetElementDepth(depth + 1);
            SequenceNode table = StartNewBlock(parent);
            // Both branches give the table 100% width; nested tables (depth above 1) are also made
            // visible.
            if (GetElementDepth() == 1)
            {
                table.Binding().SetTarget(new Alignment(100d, LengthUnit.Percent));
            }
            else
            {
                table.Binding().SetTarget(new Alignment(100d, LengthUnit.Percent));
                table.Binding().SetVisible(true);
            }

            table.SetBinding(ApplyTableProperties(style, table.Binding()));
            table.Items().Add(new ContainerNode(document));

            // Flex with more than one child splits the row into one cell per styled child, each an
            // equal percentage. A certain ColorHex value adds empty spacer cells between them; for
            // example, three children then give 100 / 5 = 20% for each of three cells and two
            // spacers.
            if (style.Justification().HasValue && style.Justification().Value == BlendToken.Flex && ((IParentNode)element).ChildElementCount > 1)
            {
                var children = ((IParentNode)element).ChildElements.Where(child => child is StyledNode);
                double share = 100d / (style.ColorHex() != null && style.ColorHex() == EmbeddedStrings.GetString(-1352009194) ? children.Count() * 2 - 1 : children.Count());
                foreach (IMeasurable child in children)
                {
                    StyleProperties childStyle = new StyleProperties();
                    childStyle.ApplyElement(child);
                    GroupNode2 cell = new GroupNode2(document);
                    cell.GetAppearance().SetAlignment(new Alignment(share, LengthUnit.Percent));
                    cell.SetAppearance(ApplyCellProperties(style, cell.GetAppearance()));
                    // PageBreakBefore is added to the left padding and Tracking to the right
                    // padding read back from the cell.
                    if (style.PageBreakBefore().HasValue || style.Tracking().HasValue)
                    {
                        ElementStyle appearance = cell.GetAppearance();
                        Margins padding = cell.GetAppearance().GetBackground();
                        appearance.SetBackground(new Margins(new double?(padding.Top()), new double?(padding.Left() + style.PageBreakBefore().GetValueOrDefault()), new double?(padding.Bottom()), new double?(padding.Right() + style.Tracking().GetValueOrDefault())));
                    }
                    table.Items()[0].Context2().Add(cell);
                    ConvertNodes((CompletionOption)child, cell);
                    // A StyleName on the child loads a background image into its cell, cropped
                    // against the container's ColumnWidth.
                    if (childStyle.StyleName() != null)
                    {
                        LoadBackgroundImage(childStyle, cell, style);
                    }
                    if (style.ColorHex() != null && style.ColorHex() == EmbeddedStrings.GetString(-1352009194) && (object)child != (object)children.Last())
                    {
                        GroupNode2 spacer = new GroupNode2(document);
                        spacer.SetAppearance(cell.GetAppearance().Duplicate());
                        table.Items()[0].Context2().Add(spacer);
                    }
                }
                // A ColumnWidth in points sets the row's measure to exactly that value.
                if (style.columnWidthUnit == LengthUnit.Point)
                {
                    table.Items()[0].GetChildList().SetMeasure(new MeasureValue((double)style.ColumnWidth().Value, CellKind.Exact));
                }
            }
            else
            {
                #region Single cell
                // A Weight in points gives the cell a fixed width; in every other case the cell
                // fills 100%.
                GroupNode2 cell = new GroupNode2(document);
                if (style.Weight().HasValue && style.offsetUnit == LengthUnit.Point)
                {
                    cell.GetAppearance().SetAlignment(new Alignment(style.Weight().GetValueOrDefault(), LengthUnit.Point));
                }
                else
                {
                    cell.GetAppearance().SetAlignment(new Alignment(100d, LengthUnit.Percent));
                }
                cell.SetAppearance(ApplyCellProperties(style, cell.GetAppearance()));
                if (style.PageBreakBefore().HasValue || style.Tracking().HasValue)
                {
                    ElementStyle appearance = cell.GetAppearance();
                    Margins padding = cell.GetAppearance().GetBackground();
                    appearance.SetBackground(new Margins(new double?(padding.Top()), new double?(padding.Left() + style.PageBreakBefore().GetValueOrDefault()), new double?(padding.Bottom()), new double?(padding.Right() + style.Tracking().GetValueOrDefault())));
                }
                table.Items()[0].Context2().Add(cell);
                ConvertNodes((CompletionOption)element, cell);
                #endregion

                if (style.StyleName() != null)
                {
                    LoadBackgroundImage(style, cell, null);
                }

                if (style.columnWidthUnit == LengthUnit.Point)
                {
                    table.Items()[0].GetChildList().SetMeasure(new MeasureValue((double)style.ColumnWidth().Value, CellKind.Exact));
                }

                // The first paragraph in the cell gets SetWidth(0) and the last gets
                // SetFontSize(0), so the cell's padding is not doubled by paragraph indents at its
                // edges.
                ElementNode2 first = cell.GetChildren().FirstOrDefault();
                ElementNode2 last = cell.GetChildren().LastOrDefault();
                if (first != null && first is ControlNode)
                {
                    (first as ControlNode).PrimaryLink().SetWidth(0d);
                }
                if (last != null && last is ControlNode)
                {
                    (last as ControlNode).PrimaryLink().SetFontSize(0d);
                }
            }

            depth = GetElementDepth();
            SetElementDepth(depth - 1);
            return table.ParentOwner();
        }
        else
        {
            // Without text formatting, the element becomes a paragraph styled from the default
            // paragraph style, and PageBreakBefore is then added to its SetWidth value.
            ControlNode paragraph = BeginContainer((CompletionOption)element, parent, false);
            paragraph.SetPrimaryLink(CreateParagraphStyle(element, style, GetBoxStyle(), parent, true).Clone());
            if (paragraph != null)
            {
                if (style.PageBreakBefore().HasValue)
                {
                    ObjectStyle format = paragraph.PrimaryLink();
                    double leftIndent = format.GetWidth();
                    format.SetWidth(leftIndent + Math.Max(0d, style.PageBreakBefore().Value));
                }
            }
            ConvertNodes((CompletionOption)element, paragraph);
            // After the children, the last item of a section parent, if it is a paragraph, gets
            // Tracking added to its SetFontSize value; for other parents this step does nothing.
            ElementNode2 lastNode = parent is RootGroup ? (parent as RootGroup).Items().Last() : null;
            if (lastNode is ControlNode && lastNode != null)
            {
                if (style.Tracking().HasValue)
                {
                    ObjectStyle format = (lastNode as ControlNode).PrimaryLink();
                    double rightIndent = format.GetFontSize();
                    format.SetFontSize(rightIndent + style.Tracking().Value);
                }
            }

            // Here the background image goes onto the parent, not onto the new paragraph.
            if (style.StyleName() != null)
            {
                LoadBackgroundImage(style, parent, null);
            }
            return paragraph.ParentOwner();
        }
    }

    /// <summary>
    /// Loads an image named by StyleName, downloading it when the name starts with a certain
    /// embedded prefix, otherwise opening it as a file either as given or under the options' Title
    /// folder. The image becomes the target's secondary range content; download or open failures
    /// are swallowed and leave no image.
    /// </summary>
    private void LoadBackgroundImage(StyleProperties style, TreeNode2 target, StyleProperties containerStyle)
    {
        #region Download the image
        Stream stream = null;
        Stream cropped = null;
        string path = null;
        if (style.StyleName().StartsWith(EmbeddedStrings.GetString(-1352035500)))
        {
            HttpDownloader client = new HttpDownloader();
            client.Headers.Add(EmbeddedStrings.GetString(-1352035509), EmbeddedStrings.GetString(-1352035464));
            try
            {
                stream = new MemoryStream(client.DownloadData(style.StyleName()));
            }
            catch { }
        }
        else
        {
            // Image from file
            if (File.Exists(style.StyleName()))
            {
                path = style.StyleName();
            }
            else if (File.Exists(GetConversionOptions().Title() + EmbeddedStrings.GetString(-1351902771) + style.StyleName()))
            {
                path = GetConversionOptions().Title() + EmbeddedStrings.GetString(-1351902771) + style.StyleName();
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
        #endregion
        if (stream != null)
        {
            ContainerElement4 image = null;
            // Crop the image to the height of the container
            if (containerStyle != null && containerStyle.ColumnWidth() < style.ColumnWidth())
            {
                // When the container's ColumnWidth is smaller than the image's, the bitmap is
                // cropped by the ratio of the two; for example, 100 against 200 on a
                // 400-pixel-high bitmap gives an offset of (400 - 200) / 2 = 100, passed to Crop
                // as its second and fourth arguments.
                cropped = new MemoryStream();
                // A copy is made first, so if decoding or cropping throws, the uncropped data is
                // still used.
                stream.CopyTo(cropped);
                stream.Position = 0;
                cropped.Position = 0;
                try
                {
                    double ratio = (double)containerStyle.ColumnWidth().Value / (double)style.ColumnWidth().Value;
                    SKBitmap bitmap = SKBitmap.Decode(stream);
                    stream = new MemoryStream();
                    int offset = (bitmap.Height - (int)(bitmap.Height * ratio)) / 2;

                    BitmapExtensions.Crop(bitmap, 0, offset, 0, offset).Encode(stream, SKEncodedImageFormat.Png, 100);
                    stream.Position = 0;
                    cropped = stream;
                }
                catch { }

                DocumentModel owner = target.Context2();
                // The cropped image is sized Weight by the container's ColumnWidth, and the
                // uncropped one Weight by its own ColumnWidth, 0 standing in for any missing
                // value.
                image = new ContainerElement4(owner, new SizeGeometry(new SizeD(style.Weight().GetValueOrDefault(), containerStyle.ColumnWidth().GetValueOrDefault())), cropped);
            }
            else
            {
                DocumentModel owner = target.Context2();
                image = new ContainerElement4(owner, new SizeGeometry(new SizeD(style.Weight().GetValueOrDefault(), style.ColumnWidth().GetValueOrDefault())), stream);
            }

            target.Range().Secondary().SetContent(image);
        }
    }

    /// <summary>
    /// Begins or reuses a paragraph through BeginContainer, styles it from the element and converts
    /// the children inside it; the paragraph's owner is returned so later siblings start fresh.
    /// </summary>
    public TreeNode2 ConvertLinkedRun(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        ControlNode paragraph = BeginContainer(node, parent, false);
        paragraph.SetPrimaryLink(CreateParagraphStyle(node as StyledNode, style, paragraph.PrimaryLink(), parent, true).Clone());
        ConvertNodes(node, paragraph);
        return paragraph.ParentOwner();
    }

    /// <summary>
    /// Appends a line break to the paragraph that text should continue in: current itself, the last
    /// paragraph of a section, or a new one started with forceNew. The break takes its character
    /// style from the element's parent.
    /// </summary>
    public ControlNode GetOrCreateContainer(CompletionOption node, StyleProperties style, TreeNode2 current, TreeNode2 parent)
    {
        ControlNode paragraph = null;
        if (current is ControlNode)
        {
            paragraph = (ControlNode)current;
        }
        else
        {
            RootGroup section = current as RootGroup;
            if (section != null)
            {
                if (section.Items().Count > 0 && section.Items().Last() is ControlNode)
                {
                    paragraph = section.Items().Last() as ControlNode;
                }
                else
                {
                    paragraph = BeginContainer(node, section, true);
                }
            }
            else
            {
                paragraph = BeginContainer(node, parent, true);
            }
        }

        LineBreak lineBreak = new LineBreak(document, BreakKind.Line);

        lineBreak.Style(CreateCharacterStyle(node.ParentElement as StyledNode, style, null));
        paragraph.Context2().Add(lineBreak);

        return paragraph;
    }

    #endregion

    #region Indented block
    /// <summary>
    /// Converts an element as an indented block: a full-width, one-row table with an empty left
    /// cell of 40 pixels, the content cell and an empty right cell of 40 pixels. The counter marks
    /// nesting, so only the outermost such block (counter 1) adds the current list indent to its
    /// left cell.
    /// </summary>
    public TreeNode2 ConvertNumberedBlock(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        SequenceNode table;
        int counter = GetCounterValue();
        SetCounterValue(counter + 1);
        table = StartNewBlock(parent);
        table.Items().Add(new ContainerNode(document));
        table.SetBinding(ApplyTableProperties(style, table.Binding()));

        table.Binding().SetTarget(new Alignment(100d, LengthUnit.Percent));
        table.Binding().SetVisible(true);

        double indent = UnitConverter2.ToPoints(40d, UnitKind.Pixel);

        double listIndent = 0;
        // Inside an open list, the indent comes from the first level of the innermost list.
        if (listIndex > -1 && listIndex < listStack.Count)
        {
            listIndent = listStack[listIndex].GetItems()[0].Shading().GetWeight();
        }

        GroupNode2 leftCell = new GroupNode2(document);
        leftCell.GetAppearance().SetAlignment(new Alignment((GetCounterValue() == 1 ? listIndent : 0d) + indent, LengthUnit.Point));
        table.Items()[0].Context2().Add(leftCell);

        GroupNode2 contentCell = new GroupNode2(document);
        table.Items()[0].Context2().Add(contentCell);
        ConvertNodes((CompletionOption)(node as StyledNode), contentCell);

        GroupNode2 rightCell = new GroupNode2(document);
        rightCell.GetAppearance().SetAlignment(new Alignment(indent, LengthUnit.Point));
        table.Items()[0].Context2().Add(rightCell);

        counter = GetCounterValue();
        SetCounterValue(counter - 1);
        return table.ParentOwner();
    }
    #endregion

    #region Headings

    /// <summary>
    /// Headings become a paragraph styled from the element, whose owner style is the document's
    /// heading style for the level found by comparing NamePrefix with six embedded strings; any
    /// other prefix keeps the plain paragraph style.
    /// </summary>
    public void ConvertFieldCharacter(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        ControlNode paragraph = BeginContainer(node, parent, false);
        paragraph.SetPrimaryLink(CreateParagraphStyle(node as StyledNode, style, GetBoxStyle(), parent, true).Clone());

        string level = (node as DefaultNamedItem).NamePrefix();
        if (level == EmbeddedStrings.GetString(-1352034781))
        {
            paragraph.PrimaryLink().SetOwner(GetHeadingStyle(ChartItemKind.Heading1));
        }
        else if (level == EmbeddedStrings.GetString(-1352034728))
        {
            paragraph.PrimaryLink().SetOwner(GetHeadingStyle(ChartItemKind.Heading2));
        }
        else if (level == EmbeddedStrings.GetString(-1352034735))
        {
            paragraph.PrimaryLink().SetOwner(GetHeadingStyle(ChartItemKind.Heading3));
        }
        else if (level == EmbeddedStrings.GetString(-1352034746))
        {
            paragraph.PrimaryLink().SetOwner(GetHeadingStyle(ChartItemKind.Heading4));
        }
        else if (level == EmbeddedStrings.GetString(-1352034689))
        {
            paragraph.PrimaryLink().SetOwner(GetHeadingStyle(ChartItemKind.Heading5));
        }
        else if (level == EmbeddedStrings.GetString(-1352034700))
        {
            paragraph.PrimaryLink().SetOwner(GetHeadingStyle(ChartItemKind.Heading6));
        }
        ConvertNodes(node, paragraph);
    }

    /// <summary>
    /// Returns the style whose name matches the label for this kind; when none exists it creates
    /// one and registers it in the document's page setup, so repeated headings share a single
    /// style.
    /// </summary>
    private ChartElement GetHeadingStyle(ChartItemKind kind)
    {
        string name = ChartTemplates.ItemLabels[kind];
        Binding style = document.GetPageSetup()?.FirstOrDefault(item => item.Name() == name);
        if (style != null)
            return style as ChartElement;
        style = (ChartElement)Binding.Create(kind, document);
        document.GetPageSetup().Add(style);
        return style as ChartElement;
    }
    #endregion

    #region Nested Elements

    #region List

    /// <summary>
    /// Handles inline elements. When the element sits in a PropertyBag4 or begins with a styled
    /// child that is not a TextElementBase, its children go straight into parent and null is
    /// returned. Otherwise its content joins the current paragraph or the last paragraph of a
    /// section or cell.
    /// </summary>
    public ControlNode ConvertBlockElement(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        ControlNode paragraph = null;
        if (node.Parent is PropertyBag4 || (node.FirstChild != null && node.FirstChild is StyledNode && !(node.FirstChild is TextElementBase)))
            ConvertNodes(node, parent);
        else
        {
            ScopeList items = null;
            if (parent is ControlNode)
            {
                paragraph = parent as ControlNode;
            }
            else if (parent is RootGroup)
            {
                items = (parent as RootGroup).Items();
            }
            else if (parent is GroupNode2)
            {
                items = (parent as GroupNode2).GetChildren();
            }
            if (items != null)
            {
                // An empty section or cell first gets a new paragraph, which the check below then
                // picks up as the last item.
                if (items.Count == 0)
                {
                    paragraph = new ControlNode(document);
                    items.Add(paragraph);
                }
                // When the last item is a table, BeginContainer starts a paragraph after it;
                // otherwise the last item is taken, which gives null if it is not a paragraph.
                if (items.Last() is SequenceNode)
                {
                    paragraph = BeginContainer(node, parent, false);
                }
                else
                {
                    paragraph = items.Last() as ControlNode;
                }
            }
            if (paragraph != null)
            {
                ConvertNodes(node, paragraph);
            }
        }
        return paragraph;
    }

    /// <summary>
    /// Adds no node of its own; the children are converted directly into parent.
    /// </summary>
    public void ConvertPlaceholder(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        ConvertNodes(node, parent);
    }

    public void ConvertListBlock(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        ListMarker? marker = GetListMarker(node as StyledNode, style);
        if (!marker.HasValue)
        {
            ConvertNodes(node, parent);
            return;
        }
        // The name combines the marker name with the number of page-setup entries plus one, for
        // example "Bullet3" when two entries already exist, so nested lists each get a distinct
        // name.
        string name = marker.ToString() + (document.GetPageSetup().Count() + 1).ToString();
        GradedSet list = CreateList(name, marker.Value, node as StyledNode, style);

        document.GetPageSetup().Add(list);

        // listIndex and listStack grow and shrink together around the children, so list items find
        // this list at listStack[listIndex].
        listIndex++;
        listStack.Add(list);
        ConvertNodes(node, parent);
        listStack.RemoveAt(listIndex);
        listIndex--;
    }

    #endregion

    #region List item
    /// <summary>
    /// Converts a list item into a paragraph linked to the current list level. Its indents come
    /// from the enclosing list element's style, the indent remembered for the level and the item's
    /// own style.
    /// </summary>
    public void ConvertTableCell(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        ControlNode paragraph = BeginContainer(node, parent, false);
        paragraph.SetPrimaryLink(GetBoxStyle().Clone());

        paragraph.SetPrimaryLink(CreateParagraphStyle(node as StyledNode, style, paragraph.PrimaryLink(), parent, true).Clone());

        IMeasurable container = node.Parent;

        // Climbs from the item's parent to the nearest ancestor whose tag is one of three embedded
        // names, stopping early at the root or just below either of two other embedded tags; that
        // element's style supplies the list margins.
        while (((CompletionOption)container).TagName != EmbeddedStrings.GetString(-1352031608) && ((CompletionOption)container).TagName != EmbeddedStrings.GetString(-1352031597) && ((CompletionOption)container).TagName != EmbeddedStrings.GetString(-1352031590))
        {
            if (((CompletionOption)container).Parent == null || ((CompletionOption)((CompletionOption)container).Parent).TagName == EmbeddedStrings.GetString(-1351952815) || ((CompletionOption)((CompletionOption)container).Parent).TagName == EmbeddedStrings.GetString(-1352031793))
            {
                break;
            }

            container = ((CompletionOption)container).Parent;
        }

        StyleProperties listStyle = new StyleProperties();
        listStyle.ApplyElement(container);

        #region Item margins
        // At the outermost level the weight grows by the list's BorderWidth plus OutlineLevel, or
        // by 36 plus OutlineLevel when BorderWidth is absent; for example, no BorderWidth and no
        // OutlineLevel add 36. A BorderWidth on the item also pulls the margin back by that width
        // plus 18.
        if (listIndex == 0)
        {
            if (listStyle.BorderWidth().HasValue)
            {
                paragraph.PrimaryLink().SetWeight(paragraph.PrimaryLink().GetWeight() + (listStyle.BorderWidth().GetValueOrDefault() + listStyle.OutlineLevel().GetValueOrDefault()));
            }
            else
            {
                paragraph.PrimaryLink().SetWeight(paragraph.PrimaryLink().GetWeight() + (36d + listStyle.OutlineLevel().GetValueOrDefault()));
            }

            if (style.BorderWidth().HasValue)
            {
                paragraph.PrimaryLink().SetMargin(paragraph.PrimaryLink().GetMargin() - (style.BorderWidth().Value + 18d));
            }

            // The resulting weight, minus the item's own OutlineLevel and BorderWidth, is
            // remembered for this level.
            levelIndents[0] = paragraph.PrimaryLink().GetWeight() - style.OutlineLevel().GetValueOrDefault() - style.BorderWidth().GetValueOrDefault();
        }

        if (listIndex > 0)
        {
            // For nested levels the paragraph from Descendants(false), or an empty one, is
            // examined. If its level is lower, the new indent builds on its weight; otherwise the
            // indent remembered for this level is reused, so sibling items line up.
            ControlNode previous = paragraph.Descendants(false) ?? new ControlNode(document);

            if (previous.TertiaryLink().GetLevelIndex() < listIndex)
            {
                double previousIndent = previous.PrimaryLink().GetWeight();
                if (listStyle.BorderWidth().HasValue)
                {
                    paragraph.PrimaryLink().SetWeight(paragraph.PrimaryLink().GetWeight() + (previousIndent + listStyle.OutlineLevel().GetValueOrDefault() + listStyle.BorderWidth().GetValueOrDefault()));
                }
                else
                {
                    paragraph.PrimaryLink().SetWeight(paragraph.PrimaryLink().GetWeight() + (previousIndent + 36d + listStyle.OutlineLevel().GetValueOrDefault()));
                }

                if (style.BorderWidth().HasValue)
                {
                    paragraph.PrimaryLink().SetMargin(paragraph.PrimaryLink().GetMargin() - (style.BorderWidth().Value + 18d));
                }

                levelIndents[listIndex] = paragraph.PrimaryLink().GetWeight() - style.OutlineLevel().GetValueOrDefault() - style.BorderWidth().GetValueOrDefault();
            }
            else
            {
                paragraph.PrimaryLink().SetWeight(paragraph.PrimaryLink().GetWeight() + levelIndents[listIndex]);
                if (style.BorderWidth().HasValue)
                {
                    paragraph.PrimaryLink().SetMargin(paragraph.PrimaryLink().GetMargin() - (style.BorderWidth().Value + 18d));
                }

                levelIndents[listIndex] = paragraph.PrimaryLink().GetWeight() - style.OutlineLevel().GetValueOrDefault() - style.BorderWidth().GetValueOrDefault();
            }
        }
        #endregion

        #region Left indent
        // The left indent is set only at the outermost level and when the item has no LeftAnchor.
        // The list's PageBreakBefore is used when larger than the item's, plus the item's
        // BorderSpace; a non-zero list BorderSpace instead sums all four values.
        if (((IAnchor)(node as StyledNode)).LeftAnchor == null && listIndex == 0)
        {
            if (listStyle.BorderSpace() == 0d || !listStyle.BorderSpace().HasValue)
            {
                if (listStyle.PageBreakBefore().HasValue && listStyle.PageBreakBefore().Value > style.PageBreakBefore().GetValueOrDefault())
                {
                    paragraph.PrimaryLink().SetWidth(listStyle.PageBreakBefore().Value + style.BorderSpace().GetValueOrDefault());
                }
                else
                {
                    paragraph.PrimaryLink().SetWidth(style.PageBreakBefore().GetValueOrDefault() + style.BorderSpace().GetValueOrDefault());
                }
            }
            else
            {
                paragraph.PrimaryLink().SetWidth(style.PageBreakBefore().GetValueOrDefault() + style.BorderSpace().GetValueOrDefault() + listStyle.PageBreakBefore().Value + listStyle.BorderSpace().GetValueOrDefault());
            }
        }
        #endregion

        #region List level
        // Within an open list, the level at listIndex loses its margin when the paragraph margin
        // is 0 and the list's Underline is None, and its marker takes the item's character style
        // when its layout ranks at or below LowerRoman.
        if (listIndex > -1 && listIndex < listStack.Count)
        {
            if (paragraph.PrimaryLink().GetMargin() == 0d)
            {
                if (listStyle.Underline() == Underline.None)
                {
                    listStack[listIndex].GetItems()[listIndex].Shading().SetMargin(0d);
                }
            }

            if (listStack[listIndex].GetItems()[listIndex].Layout() <= BorderStyle2.LowerRoman)
            {
                listStack[listIndex].GetItems()[listIndex].SetBorder(CreateCharacterStyle(node as StyledNode, style, null));
            }

            // Binding the paragraph to the list and level is what gives it a marker.
            paragraph.TertiaryLink().SetList(listStack[listIndex]);
            paragraph.TertiaryLink().SetLevelIndex(listIndex);
            if (style.BorderWidth().HasValue)
            {
                paragraph.TertiaryLink().GetList().GetItems()[listIndex].SetKind(ILineStyle.Left);
            }

            // A positive Span is passed to SetColumns on the level, except for bullet levels.
            if (style.Span().HasValue)
            {
                if (style.Span().Value > 0 && paragraph.TertiaryLink().GetLevel().Layout() != BorderStyle2.Bullet)
                    paragraph.TertiaryLink().GetLevel().SetColumns(style.Span().Value);
            }
        }
        #endregion

        // The level is marked active only while the children convert; with no open list, slot 0 is
        // used.
        GetActiveLevels()[listIndex > -1 ? listIndex : 0] = true;
        ConvertNodes(node, paragraph);

        #region Right indent
        // The right indent mirrors the left-indent logic using Tracking and CellPadding, except
        // that a list Tracking from 13.44 to 13.441 is ignored, and it applies at every level.
        if (((IAnchor)(node as StyledNode)).RightAnchor == null)
        {
            if (listStyle.CellPadding() == 0d || !listStyle.CellPadding().HasValue)
            {
                if (listStyle.Tracking().HasValue && listStyle.Tracking().Value > style.Tracking().GetValueOrDefault()
                    && (listStyle.Tracking().Value < 13.44 || listStyle.Tracking().Value > 13.441))
                {
                    paragraph.PrimaryLink().SetFontSize(listStyle.Tracking().Value + style.CellPadding().GetValueOrDefault());
                }
                else
                {
                    paragraph.PrimaryLink().SetFontSize(style.Tracking().GetValueOrDefault() + style.CellPadding().GetValueOrDefault());
                }
            }
            else
            {
                paragraph.PrimaryLink().SetFontSize(style.Tracking().GetValueOrDefault() + style.CellPadding().GetValueOrDefault() + listStyle.Tracking().GetValueOrDefault() + listStyle.CellPadding().GetValueOrDefault());
            }
        }
        #endregion

        GetActiveLevels()[listIndex > -1 ? listIndex : 0] = false;
    }
    #endregion

    #region Tables

    /// <summary>
    /// A table counts as empty when it has no rows, or when no cell holds a styled child or a text
    /// child whose IsValid is false; for example, cells holding only valid text nodes count as
    /// empty.
    /// </summary>
    private bool IsEmptyTable(TableElement table)
    {
        if (table.Rows.Count == 0)
        {
            return true;
        }
        if (table.Rows.Count > 0)
        {
            foreach (ITableRowElement row in table.Rows)
            {
                foreach (IMarkup cell in row.Cells)
                {
                    foreach (CompletionOption content in ((CompletionOption)cell).Children)
                    {
                        if (content is StyledNode)
                        {
                            return false;
                        }
                        if (content is RopeText && !(content as RopeText).IsValid())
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
    /// Builds a table node from a table element: the caption first as ordinary content, then
    /// properties, rows and cells laid out on a span grid, followed by width distribution, width
    /// fitting and border merging. Returns the container that holds the table, so that siblings
    /// follow it.
    /// </summary>
    public TreeNode2 ConvertTableBlock(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        TableElement table = node as TableElement;
        // The caption is converted before the table and goes into a paragraph's owner rather than
        // into the paragraph itself.
        if (table.Caption != null)
            ConvertNodes((CompletionOption)table.Caption, parent is ControlNode ? parent.ParentOwner() : parent);

        // An empty table adds nothing; only its caption, if any, remains.
        if (IsEmptyTable(table))
            return parent;
        SequenceNode block = StartNewBlock(parent);

        parent = block.ParentOwner();

        // The properties are duplicated and made invisible at first; visibility is turned back on
        // later for automatic width, percentages above 100 or the IncludeHeaders option.
        block.SetBinding(CreateTableProperties((StyledNode)table, style, block).Duplicate());
        block.Binding().SetVisible(false);

        int rowCount = 0;
        int columnCount = 0;

        CellList columns = GetColumns(table);
        // A table without a width gets 100% when any of its columns has a percentage width.
        if (columns != null && columns.Count > 0)
        {
            Alignment tableWidth = block.Binding().GetTarget();
            if (tableWidth.Value() == 0d && tableWidth.Unit() == LengthUnit.Auto)
            {
                if (columns.Any(column => column.GetAppearance().GetAlignment().Unit() == LengthUnit.Percent))
                {
                    block.Binding().SetTarget(new Alignment(100d, LengthUnit.Percent));
                }
            }
        }

        // BuildCellGrid also reports the row and column counts; the grid states then drive the
        // cell loop below.
        CellState[,] grid = BuildCellGrid(table, out rowCount, out columnCount);
        int rowIndex = 0;
        foreach (ITableRowElement row in table.Rows)
        {
            // Rows without cells get no row node but still advance the grid row.
            if (row.Cells.Count == 0)
            {
                rowIndex++;
                continue;
            }

            StyleProperties rowStyle = new StyleProperties();
            rowStyle.ApplyElement((IMeasurable)row);

            ContainerNode rowNode = new ContainerNode(document);
            // Each row node joins the table before its cells are filled, so placeholders can look
            // up earlier rows by index.
            rowNode.GetChildList().SetEnabled(true);
            block.Items().Add(rowNode);

            //Table cells
            for (int column = 0, skipped = 0; column + skipped < columnCount; column++)
            {
                // column counts the row's source cells, skipped counts grid slots used up before
                // them, and column + skipped is the grid column. Slots that are not Missing are
                // consumed here before the next source cell.
                while (column + skipped < columnCount && grid[rowIndex, column + skipped] != CellState.Missing)
                {
                    // Covered slots are passed over without creating a node.
                    if (grid[rowIndex, column + skipped] == CellState.Covered)
                    {
                        skipped++;
                        continue;
                    }

                    // Any other slot that is not Missing gets a placeholder cell, styled from a
                    // cell in the nearest earlier row (down to row 0) where this grid column is
                    // Missing.
                    GroupNode2 placeholder = new GroupNode2(document);
                    rowNode.Context2().Add(placeholder);
                    int sourceRow;
                    for (sourceRow = rowIndex; sourceRow > 0; sourceRow--)
                    {
                        if (column + skipped < columnCount && grid[sourceRow, column + skipped] == CellState.Missing)
                            break;
                    }

                    CellList sourceCells = block?.Items()[sourceRow]?.Context2();
                    GroupNode2 source = null;
                    if (sourceCells != null && sourceCells.Count > 0)
                    {
                        // The source cell is counted from the end of its row; for example, with 5
                        // grid columns, grid column 3 and 4 cells in that row, the index is 4 - (5
                        // - 3) = 2. An index out of range falls back to the last cell.
                        int sourceIndex = sourceCells.Count - (columnCount - (column + skipped));
                        if (sourceIndex >= 0 && sourceIndex < sourceCells.Count)
                        {
                            source = sourceCells.ElementAt(sourceIndex);
                        }
                        else
                        {
                            source = sourceCells.Last();
                        }
                    }
                    if (source != null)
                    {
                        // The placeholder copies background, left and right borders and width; it
                        // also copies the bottom border when rowIndex equals source.Range() - 1.
                        placeholder.GetAppearance().SetSize(source.GetAppearance().GetSize());
                        placeholder.GetAppearance().GetBorders().SetValue(BorderSide.Left, new Border2(source.GetAppearance().GetBorders()[BorderSide.Left].LineStyle(), source.GetAppearance().GetBorders()[BorderSide.Left].LineColor(), source.GetAppearance().GetBorders()[BorderSide.Left].LineWidth()));
                        placeholder.GetAppearance().GetBorders().SetValue(BorderSide.Right, new Border2(source.GetAppearance().GetBorders()[BorderSide.Right].LineStyle(), source.GetAppearance().GetBorders()[BorderSide.Right].LineColor(), source.GetAppearance().GetBorders()[BorderSide.Right].LineWidth()));
                        placeholder.GetAppearance().SetAlignment(source.GetAppearance().GetAlignment());
                        if (rowIndex == source.Range() - 1)
                        {
                            placeholder.GetAppearance().GetBorders().SetValue(BorderSide.Bottom, new Border2(source.GetAppearance().GetBorders()[BorderSide.Bottom].LineStyle(), source.GetAppearance().GetBorders()[BorderSide.Bottom].LineColor(), source.GetAppearance().GetBorders()[BorderSide.Bottom].LineWidth()));
                        }
                    }

                    skipped++;
                }

                IMarkup cell = null;
                // A row with fewer source cells than column creates nothing in this step.
                if (column < row.Cells.Count)
                {
                    cell = row.Cells.ElementAt(column);
                }

                if (cell != null)
                {
                    StyleProperties cellStyle = new StyleProperties();
                    cellStyle.ApplyElement((IMeasurable)cell);

                    GroupNode2 cellNode = new GroupNode2(document);
                    rowNode.Context2().Add(cellNode);
                    // All borders are reset to none before formatting, so only the borders
                    // ApplyCellFormatting sets appear.
                    cellNode.GetAppearance().GetBorders().UpdateFlagsDefault(BorderFlag.All, EdgeKind.None, Color.Empty, 0d);

                    // The column definition gives the first width; ApplyCellFormatting can replace
                    // it with the cell's own width.
                    if (columns != null && column < columns.Count)
                    {
                        cellNode.GetAppearance().SetAlignment(columns[column].GetAppearance().GetAlignment());
                    }

                    ApplyCellFormatting((StyledNode)cell, cellStyle, rowStyle, cellNode, block, table, style, column, rowIndex, rowCount, columnCount);
                    ConvertNodes((CompletionOption)cell, cellNode);
                }
            }

            rowIndex++;
        }

        // A TopBorder of Avoid sets the locked flag on every paragraph inside the table.
        if (style.TopBorder() == BorderEdge.Avoid)
        {
            foreach (TreeNode2 paragraph in block.Select(true, new NodeKind[] { NodeKind.Paragraph }))
            {
                ((ControlNode)paragraph).PrimaryLink().SetLocked(true);
            }
        }

        // A table that still has automatic width 0 is made visible.
        Alignment width = block.Binding().GetTarget();
        if (width.Value() == 0d && width.Unit() == LengthUnit.Auto)
            block.Binding().SetVisible(true);

        // A point-width table inside an automatic-width cell, when the element's parent is not a
        // BlockElement, gives that cell the table's width and makes the cell's own table visible.
        if (parent is GroupNode2 && !(node.Parent is BlockElement))
        {
            if (block.Binding().GetTarget().Unit() == LengthUnit.Point)
            {
                Alignment parentWidth = (parent as GroupNode2).GetAppearance().GetAlignment();
                if (parentWidth.Value() == 0d && parentWidth.Unit() == LengthUnit.Auto && block.Binding().GetTarget().Value() > 0d)
                {
                    (parent as GroupNode2).GetAppearance().SetAlignment(new Alignment(block.Binding().GetTarget().Value(), LengthUnit.Point));
                    (parent as GroupNode2).GetBinding().Binding().SetVisible(true);
                }
            }
        }

        // Widths are distributed first, then fitted to the page when the options enable fitting,
        // so distributed cells are based on the unfitted table width.
        DistributeColumnWidths(block, columnCount);
        if (GetConversionOptions().IsEnabled())
        {
            FitTableWidth(block, parent is GroupNode2);
        }

        // Border merging runs only for tables whose scale is 0.
        if (block.Binding().GetScale() == 0d)
        {
            MergeCellBorders(block);
        }

        if (GetConversionOptions().IncludeHeaders())
        {
            block.Binding().SetVisible(true);
        }

        return parent;
    }

    /// <summary>
    /// Makes shared edges agree. For each cell, the wider of its right border and the next cell's
    /// left border is copied onto the other, and likewise its bottom border against the top border
    /// of the cell at the same index in the next row. Equal widths are left alone, and any
    /// exception ends the pass, keeping the changes made so far.
    /// </summary>
    private void MergeCellBorders(SequenceNode table)
    {
        try
        {
            for (int rowIndex = 0; rowIndex < table.Items().Count; rowIndex++)
            {
                for (int cellIndex = 0; cellIndex < table.Items()[rowIndex].Context2().Count; cellIndex++)
                {
                    GroupNode2 cell = table.Items()[rowIndex].Context2()[cellIndex];

                    GroupNode2 next = cell.Next() as GroupNode2;
                    if (next != null)
                    {
                        if (cell.GetAppearance().GetBorders()[BorderSide.Right].LineWidth() > next.GetAppearance().GetBorders()[BorderSide.Left].LineWidth())
                        {
                            next.GetAppearance().GetBorders().SetValue(BorderSide.Left, cell.GetAppearance().GetBorders()[BorderSide.Right]);
                        }
                        else if (cell.GetAppearance().GetBorders()[BorderSide.Right].LineWidth() < next.GetAppearance().GetBorders()[BorderSide.Left].LineWidth())
                        {
                            cell.GetAppearance().GetBorders().SetValue(BorderSide.Right, next.GetAppearance().GetBorders()[BorderSide.Left]);
                        }
                    }
                    if (rowIndex < table.Items().Count - 1)
                    {
                        GroupNode2 below = table.Items()[rowIndex + 1].Context2()[cellIndex];
                        if (cell.GetAppearance().GetBorders()[BorderSide.Bottom].LineWidth() > below.GetAppearance().GetBorders()[BorderSide.Top].LineWidth())
                        {
                            below.GetAppearance().GetBorders().SetValue(BorderSide.Top, cell.GetAppearance().GetBorders()[BorderSide.Bottom]);
                        }
                        else if (cell.GetAppearance().GetBorders()[BorderSide.Bottom].LineWidth() < below.GetAppearance().GetBorders()[BorderSide.Top].LineWidth())
                        {
                            cell.GetAppearance().GetBorders().SetValue(BorderSide.Bottom, below.GetAppearance().GetBorders()[BorderSide.Top]);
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
    /// Gives cells with automatic width a concrete width in points, row by row; tables whose target
    /// width is 0 are left untouched.
    /// </summary>
    private void DistributeColumnWidths(SequenceNode table, int columnCount)
    {
        //Resize width
        if (table.Binding().GetTarget().Value() == 0d)
        {
            return;
        }
        foreach (ContainerNode row in table.Items())
        {
            // Cells are sorted into automatic (Auto with 0), fixed (positive points) and percent;
            // cells of other kinds count towards none of them.
            int autoCount = 0;
            double fixedWidth = 0;
            double percentTotal = 0;
            foreach (GroupNode2 cell in row.Context2())
            {
                if (cell.GetAppearance().GetAlignment().Unit() == LengthUnit.Auto && cell.GetAppearance().GetAlignment().Value() == 0d)
                {
                    autoCount++;
                    continue;
                }
                if (cell.GetAppearance().GetAlignment().Value() > 0d && cell.GetAppearance().GetAlignment().Unit() == LengthUnit.Point)
                {
                    fixedWidth += cell.GetAppearance().GetAlignment().Value();
                    continue;
                }
                if (cell.GetAppearance().GetAlignment().Unit() == LengthUnit.Percent)
                    percentTotal += cell.GetAppearance().GetAlignment().Value();
            }

            // For a table that is not a percentage and is wider than its fixed cells, the rest is
            // split evenly; for example, a 500 pt table with one 100 pt cell and two automatic
            // cells gives 200 pt each.
            if (autoCount > 0 && table.Binding().GetTarget().Unit() != LengthUnit.Percent && table.Binding().GetTarget().Value() > fixedWidth)
            {
                double share = (table.Binding().GetTarget().Value() - fixedWidth) / autoCount;
                foreach (GroupNode2 cell in row.Context2())
                {
                    if (cell.GetAppearance().GetAlignment().Unit() == LengthUnit.Auto && cell.GetAppearance().GetAlignment().Value() == 0d)
                    {
                        cell.GetAppearance().SetAlignment(new Alignment(share, LengthUnit.Point));
                    }
                }
                continue;
            }

            // For a percentage table with at least one fixed cell, the available width minus the
            // fixed widths is split over the automatic cells; rows are left alone when nothing
            // positive remains.
            if (autoCount > 0 && fixedWidth > 0d && table.Binding().GetTarget().Unit() == LengthUnit.Percent && table.Binding().GetTarget().Value() > 0d)
            {
                double share = (GetAvailableWidth(table) - fixedWidth) / autoCount;
                if (!(share > 0d))
                {
                    continue;
                }
                foreach (GroupNode2 cell in row.Context2())
                {
                    if (cell.GetAppearance().GetAlignment().Unit() == LengthUnit.Auto && cell.GetAppearance().GetAlignment().Value() == 0d)
                    {
                        cell.GetAppearance().SetAlignment(new Alignment(share, LengthUnit.Point));
                    }
                }
                continue;
            }

            // Rows whose percentages add up to more than 100 only make the table visible.
            if (percentTotal > 100d)
            {
                table.Binding().SetVisible(true);
            }
        }
    }

    /// <summary>
    /// The page width from the options' page borders minus its left and right margins; for example,
    /// 612 with margins of 72 gives 468.
    /// </summary>
    private double GetContentWidth()
    {
        return GetConversionOptions().PageBorders().Width() - (GetConversionOptions().PageBorders().GetMargins().Left() + GetConversionOptions().PageBorders().GetMargins().Right());
    }

    /// <summary>
    /// An enclosing cell with a positive width in points limits the width; otherwise the page
    /// content width applies.
    /// </summary>
    private double GetAvailableWidth(SequenceNode table)
    {
        double width = GetContentWidth();
        GroupNode2 parentCell = table.ParentOwner() as GroupNode2;
        if (parentCell != null)
        {
            if (parentCell.GetAppearance().GetAlignment().Unit() == LengthUnit.Point)
            {
                if (parentCell.GetAppearance().GetAlignment().Value() > 0d)
                {
                    return parentCell.GetAppearance().GetAlignment().Value();
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Shrinks a point-width table that is wider than the content area. Inside a cell it becomes
    /// 100%; elsewhere the width is divided by the ratio, rounded and reduced by 1; for example,
    /// 936 pt on 468 gives a ratio of 2 and a width of 467.
    /// </summary>
    private void FitTableWidth(SequenceNode table, bool insideCell)
    {
        if (table.Binding().GetTarget().Unit() == LengthUnit.Point)
        {
            if (table.Binding().GetTarget().Value() > 0d)
            {
                double ratio = table.Binding().GetTarget().Value() / GetContentWidth();
                if (ratio > 1.0d)
                {
                    if (insideCell)
                    {
                        table.Binding().SetTarget(new Alignment(100d, LengthUnit.Percent));
                    }
                    else
                    {
                        table.Binding().SetTarget(new Alignment(Math.Round(table.Binding().GetTarget().Value() / ratio) - 1d, LengthUnit.Point));
                    }
                }
            }
        }
    }
    #endregion

    #region Fields from comments

    /// <summary>
    /// Two entries of the record, looked up by embedded keys, each insert a field whose text is an
    /// embedded prefix plus the entry's value; the record's children are then converted into
    /// parent.
    /// </summary>
    public void AddAnnotation(CompletionOption node, TreeNode2 parent)
    {
        EmfDataRecord record = node as EmfDataRecord;
        EntryItem picture = record.GetEntries()[EmbeddedStrings.GetString(-1352030427)];
        if (picture != null)
        {
            NodeAccess.InsertField((IMeasurable)record, string.Concat(EmbeddedStrings.GetString(-1351952828), picture.Value));
        }

        EntryItem mergeField = record.GetEntries()[EmbeddedStrings.GetString(-1352011963)];
        if (mergeField != null)
        {
            NodeAccess.InsertField((IMeasurable)record, string.Concat(EmbeddedStrings.GetString(-1351952784), mergeField.Value));
        }
        ConvertNodes(node, parent);
    }
    #endregion

    /// <summary>
    /// Finds the paragraph that new content should go into under parent. A paragraph parent is
    /// reused when it is empty and forceNew is false; otherwise the search moves up to its owner.
    /// In a section or cell, an empty trailing paragraph is reused for block-like nodes and any
    /// trailing paragraph for inline containers; otherwise a new paragraph is appended.
    /// </summary>
    public ControlNode BeginContainer(CompletionOption node, TreeNode2 parent, bool forceNew)
    {
        // The new paragraph is created in advance but added only when no reusable one is found.
        ControlNode paragraph = new ControlNode(document);
        paragraph.SetPrimaryLink(GetBoxStyle().Clone());

        ScopeList items = null;
        if (parent == null)
        {
            parent = document.Context2().Last();
        }
        if (parent is RootGroup)
        {
            items = (parent as RootGroup).Items();
        }
        else if (parent is GroupNode2)
        {
            items = (parent as GroupNode2).GetChildren();
        }
        else if (parent is ControlNode)
        {
            if ((parent as ControlNode).Context2().Count > 0)
                forceNew = true;

            if (forceNew)
                return BeginContainer(node, parent.ParentOwner(), false);
            return parent as ControlNode;
        }

        // Block, SettingsHolder and Display nodes reuse an empty trailing paragraph so that a
        // block does not leave an empty paragraph in front of itself.
        if ((node is BlockElement || node is SettingsHolder || node is DisplayElement) && items?.Count > 0 && items.Last() is ControlNode last)
        {
            if (last.Context2().Count == 0)
                return last;
        }
        else if (node is InlineContainerElement && items?.Count > 0 && items.Last() is ControlNode previous)
        {
            return previous;
        }

        // For parents that are neither section, cell nor paragraph, items is null and the new
        // paragraph is returned without being attached anywhere.
        items?.Add(paragraph);

        return paragraph;
    }

    /// <summary>
    /// Creates a table node and appends it to the nearest section or cell, climbing out of
    /// paragraphs and removing any empty ones passed on the way.
    /// </summary>
    public SequenceNode StartNewBlock(TreeNode2 parent)
    {
        SequenceNode block = new SequenceNode(document);

        while (parent is ControlNode)
        {
            ControlNode paragraph = parent as ControlNode;
            parent = parent.ParentOwner();
            if (paragraph.Context2().Count == 0)
            {
                ((ElementNode2)paragraph).Context2()?.Remove(paragraph);
            }
        }

        // With no container left, the table goes into the document's last section.
        if (parent == null)
        {
            parent = document.Context2().Last();
        }

        ScopeList items = null;
        if (parent is RootGroup)
        {
            items = (parent as RootGroup).Items();
        }
        else if (parent is GroupNode2)
        {
            items = (parent as GroupNode2).GetChildren();
        }

        // Two tables in a row get a small paragraph between them, with no indents, multiple line
        // spacing of about 0.7 and an interval of 1, so the two tables are separated in the item
        // list.
        if (items.Count > 0 && items.Last() is SequenceNode)
        {
            ControlNode spacer = new ControlNode(document);
            spacer.SecondaryLink().SetInterval(1d);
            spacer.PrimaryLink().SetFontSize(0d);
            spacer.PrimaryLink().SetWidth(0d);
            spacer.PrimaryLink().SetUnit(AlignmentMode.Multiple);
            spacer.PrimaryLink().SetScale(0.699999988079071);
            items.Add(spacer);
        }

        items.Add(block);
        return block;
    }
    #endregion

    #region Sections
    public TreeNode2 ConvertSectionBreak(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        if (style.BottomBorder().HasValue)
        {
            if (style.BottomBorder().Value == BorderEdge.Always)
                return AddSection(node, style, parent);
        }

        return parent;
    }

    public RootGroup AddSection(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        RootGroup section = new RootGroup(document);

        // A new section copies the page format of the document's last section, and the caller
        // makes it the parent for the content that follows.
        section.SetPageFormat(document.Context2().Last().FillStyleValue().Clone());

        document.Context2().Add(section);

        return section;
    }
    #endregion

    #region Hyperlink
    public ControlNode ConvertCustomElement(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        SpecialNode element = node as SpecialNode;
        // With an Href, the children are converted into a detached holder paragraph, and the
        // collected items become a single HyperlinkField.
        if (!string.IsNullOrEmpty(((IReadable)element).Href))
        {
            ControlNode target;
            ControlNode holder = new ControlNode(document);
            ConvertNodes((CompletionOption)element, holder);

            NodeAxis link = null;
            if (holder.Context2().Count > 0)
            {
                List<NodeAxis> content = new List<NodeAxis>();
                foreach (NodeAxis item in holder.Context2())
                {
                    if (item is TextRun5)
                    {
                        // Text runs get link styling unless the style sets its own: LinkBlue as
                        // default colour without RightIndentUnit, a single underline unless a
                        // FillPattern other than Underline is set, and LinkBlue as override colour
                        // when neither FillColor nor RightIndentUnit is set.
                        TextRun5 run = item as TextRun5;

                        // Default link appearance
                        if (!style.RightIndentUnit().HasValue)
                            run.Style().SetDefaultMode(Color.LinkBlue);
                        if (!style.FillPattern().HasValue)
                            run.Style().SetScope(Alignment2.Single);
                        else if (style.FillPattern().Value == FillPattern.Underline)
                            run.Style().SetScope(Alignment2.Single);

                        if (!style.FillColor().HasValue)
                        {
                            if (!style.RightIndentUnit().HasValue)
                                run.Style().SetOverrideMode(Color.LinkBlue);
                        }
                    }
                    content.Add(item.Ancestors(true));
                }

                link = new HyperlinkField(document, ((IReadable)element).Href, content.ToArray());
            }

            // The field joins parent when it is a paragraph, otherwise a paragraph from
            // BeginContainer; a link without content still yields that paragraph.
            if (parent is ControlNode)
            {
                target = (ControlNode)parent;
            }
            else
            {
                target = BeginContainer(node, parent, false);
            }

            if (link != null)
                target.Context2().Add(link);

            return target;
        }
        else
        {
            ControlNode paragraph = BeginContainer(node, parent, false);
            ConvertNodes((CompletionOption)element, paragraph);
            return paragraph;
        }
    }
    #endregion

    #region Image
    /// <summary>
    /// Embeds an image. The size comes from the pixel attributes converted to points and is
    /// overridden by the style. The data comes from an inline data string, a download or a local
    /// file, and when there is no data the alt text is added as a run. Returns the paragraph that
    /// received content, or parent when nothing was added.
    /// </summary>
    public TreeNode2 ConvertImage(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        ILayoutItem element = node as ILayoutItem;
        // An empty source adds nothing, not even the alt text.
        if (string.IsNullOrEmpty(element.Source))
        {
            return parent;
        }
        double width = UnitConverter2.ConvertUnits((double)element.PixelWidth, UnitKind.Pixel, UnitKind.Point);
        double height = UnitConverter2.ConvertUnits((double)element.PixelHeight, UnitKind.Pixel, UnitKind.Point);

        string altText = element.AltText != null ? StringUtil.DecodeEntities(element.AltText).Trim() : null;

        byte[] data = null;
        // Style sizes override the attributes: Weight wins over Spacing for the width, and
        // ColumnWidth over Height for the height.
        if (style.Spacing().HasValue)
        {
            width = style.Spacing().Value;
        }
        if (style.Height().HasValue)
        {
            height = style.Height().Value;
        }
        if (style.Weight().HasValue)
        {
            width = style.Weight().Value;
        }
        if (style.ColumnWidth().HasValue)
        {
            height = style.ColumnWidth().Value;
        }

        #region Get the array of bytes from a base64 string or downloading an image
        // Sources longer than 100 characters that start with a certain embedded prefix are treated
        // as inline data, whose base64 text starts 7 characters after an embedded marker.
        if (element.Source.Length > 100 && element.Source.StartsWith(EmbeddedStrings.GetString(-1351952798)))
        {
            int dataStart = element.Source.IndexOf(EmbeddedStrings.GetString(-1351952752), 0, StringComparison.Ordinal);
            if (dataStart != -1)
            {
                data = Convert.FromBase64String(element.Source.Substring(dataStart + 7));
            }
        }
        else if (element.Source.StartsWith(EmbeddedStrings.GetString(-1351952681)) || element.Source.StartsWith(EmbeddedStrings.GetString(-1351952695)))
        {
            // Two other embedded prefixes are downloaded; a failed download leaves data null, so
            // the alt text is used.
            HttpDownloader client = new HttpDownloader();
            client.Headers.Add(EmbeddedStrings.GetString(-1352035509), EmbeddedStrings.GetString(-1352035464));
            try
            {
                data = client.DownloadData(element.Source);
            }
            catch { }
        }
        else
        {
            // Anything else is parsed as a URI and read from its local path when that file exists.
            Uri uri = new Uri(element.Source);
            string localPath = uri.LocalPath;
            if (File.Exists(localPath))
                data = File.ReadAllBytes(localPath);
        }
        #endregion

        if (data != null)
        {
            Image image;
            using (MemoryStream stream = new MemoryStream(data))
            {
                image = Image.Load(stream);
            }

            SizeD size = new SizeD(width, height);
            // With one dimension given, the other follows the image's aspect ratio; for example, a
            // 400 by 200 image with width 100 gets a height of 50. With neither, the image's own
            // size is used.
            if (width == 0 || height == 0)
            {
                size = image.Size();
                if (width != 0 || height != 0)
                {
                    if (width > 0 && height == 0)
                    {
                        var scale = size.Width() / width;
                        size = new SizeD(width, size.Height() / scale);
                    }
                    else if (width == 0 && height > 0)
                    {
                        var scale = size.Height() / height;
                        size = new SizeD(size.Width() / scale, height);
                    }
                }
            }

            double maxWidth = GetContentWidth();

            // An image wider than the content area is scaled down proportionally to fit it.
            if (size.Width() > maxWidth)
            {
                size = new SizeD(maxWidth, size.Height() / (size.Width() / maxWidth));
            }

            // Kerning caps the width and Scaling caps the height, each only in points and each
            // keeping the aspect ratio.
            if (style.Kerning().HasValue && style.rightUnit == LengthUnit.Point)
            {
                if (size.Width() > style.Kerning())
                {
                    size = new SizeD(style.Kerning().Value, size.Height() / (size.Width() / style.Kerning().Value));
                }
            }
            if (style.Scaling().HasValue && style.bottomUnit == LengthUnit.Point)
            {
                if (size.Height() > style.Scaling())
                {
                    var scaledWidth = size.Width() / (size.Height() / style.Scaling().Value);
                    size = new SizeD(scaledWidth, style.Scaling().Value);
                }
            }

            // An attribute with an embedded name decides placement. Containing one embedded value
            // gives a floating image on the left, or on the right when another value is also
            // present. Otherwise KeepWithNext and Hidden choose a centred position, an offset from
            // the right margin or an offset from the left margin.
            EntryItem alignAttribute = ((IMeasurable)element).Attributes.FirstOrDefault(attribute => attribute.Name == EmbeddedStrings.GetString(-1352025733));

            ContainerElement4 shape;
            if (alignAttribute != null && alignAttribute.Value.Contains(EmbeddedStrings.GetString(-1352022924)))
            {
                AlignKind alignment = AlignKind.Left;
                if (alignAttribute.Value.Contains(EmbeddedStrings.GetString(-1352009615)))
                {
                    alignment = AlignKind.Right;
                }
                shape = new ContainerElement4(document, new RenderSettings(new Matrix(alignment, AlignmentKind.Column), new AxisSpec(AxisAlign.Paragraph, Fill.Top), size), image);
            }
            else if (alignAttribute != null && (style.KeepWithNext() || style.Hidden()))
            {
                Matrix position;
                if (style.KeepWithNext() && style.Hidden())
                {
                    position = new Matrix(AlignKind.Center, AlignmentKind.Column);
                }
                else if (style.KeepWithNext())
                {
                    position = new Matrix(-(double)style.PageBreakAfter().Value - size.Width(), UnitKind.Point, AlignmentKind.RightMargin);
                }
                else
                {
                    position = new Matrix((double)style.OutlineLevel().Value, UnitKind.Point, AlignmentKind.LeftMargin);
                }
                shape = new ContainerElement4(document, new RenderSettings(position, new AxisSpec(AxisAlign.Paragraph, Fill.Top), size), image);
            }
            else
            {
                shape = new ContainerElement4(document, new SizeGeometry(size), image);
            }

            ControlNode target;
            if (parent is ControlNode)
            {
                target = parent as ControlNode;
            }
            else
            {
                target = BeginContainer(node, parent, false);
            }

            // A positive Columns value sets the shape's paint scale to it and the paint colour to
            // black.
            if (style.Columns().HasValue)
            {
                if (style.Columns().Value > 0)
                {
                    shape.Paint().SetScale((double)style.Columns().Value);
                    shape.Paint().Owner().SetColor(Color.Black);
                }
            }

            target.Context2().Add(shape);
            return target;
        }
        else if (!string.IsNullOrEmpty(altText))
        {
            // Without image data, non-empty alt text is added as a run in the default text style.
            TextRun5 run = new TextRun5(document, altText, GetTextStyle().Clone());

            ControlNode target;

            if (parent is ControlNode)
            {
                target = parent as ControlNode;
            }
            else
            {
                target = BeginContainer(node, parent, false);
            }

            target.Context2().Add(run);
            return target;
        }

        // Neither data nor alt text: nothing is added and parent is returned.
        return parent;
    }
    #endregion

    #region Svg
    public TreeNode2 ConvertSvg(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        ContainerShape element = node as ContainerShape;

        double width = 0, height = 0;

        byte[] data = null;

        if (style.Spacing().HasValue)
        {
            width = style.Spacing().Value;
        }
        if (style.Height().HasValue)
        {
            height = style.Height().Value;
        }
        if (style.Weight().HasValue)
        {
            width = style.Weight().Value;
        }
        if (style.ColumnWidth().HasValue)
        {
            height = style.ColumnWidth().Value;
        }

        try
        {
            // The element's Caption is UTF-8 encoded and loaded as image data; nothing is
            // downloaded or read from disk, and an encoding failure adds nothing.
            using (MemoryStream markup = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(element.Caption())))
            {
                data = markup.ToArray();
            }
        }
        catch { }

        if (data != null)
        {
            Image image;
            using (MemoryStream stream = new MemoryStream(data))
            {
                image = Image.Load(stream);
            }

            SizeD size = new SizeD(width, height);
            ContainerElement4 shape;
            // Sizing follows ConvertImage: aspect ratio from one given dimension, fitting to the
            // content width, then the Kerning and Scaling caps in points.
            if (width == 0 || height == 0)
            {
                size = image.Size();
                if (width != 0 || height != 0)
                {
                    if (width > 0 && height == 0)
                    {
                        var scale = size.Width() / width;
                        size = new SizeD(width, size.Height() / scale);
                    }
                    else if (width == 0 && height > 0)
                    {
                        var scale = size.Height() / height;
                        size = new SizeD(size.Width() / scale, height);
                    }
                }
            }

            double maxWidth = GetContentWidth();

            if (size.Width() > maxWidth)
            {
                size = new SizeD(maxWidth, size.Height() / (size.Width() / maxWidth));
            }

            if (style.Kerning().HasValue && style.rightUnit == LengthUnit.Point)
            {
                if (size.Width() > style.Kerning())
                {
                    size = new SizeD(style.Kerning().Value, size.Height() / (size.Width() / style.Kerning().Value));
                }
            }
            if (style.Scaling().HasValue && style.bottomUnit == LengthUnit.Point)
            {
                if (size.Height() > style.Scaling())
                {
                    var scaledWidth = size.Width() / (size.Height() / style.Scaling().Value);
                    size = new SizeD(scaledWidth, style.Scaling().Value);
                }
            }

            shape = new ContainerElement4(document, new SizeGeometry(size), image);

            ControlNode target = null;
            if (parent is ControlNode)
            {
                target = parent as ControlNode;
            }
            else
            {
                target = BeginContainer(node, parent, false);
            }

            target.Context2().Add(shape);
            return target;
        }
        return parent;
    }
    #endregion

    #region Form fields

    public TreeNode2 ConvertFormField(CompletionOption node, StyleProperties style, TreeNode2 parent)
    {
        FieldNode field = null;
        string placeholder = string.Empty;
        FormField formField = node as FormField;
        if (formField != null)
        {
            if (!string.IsNullOrEmpty(((TextFieldBase)formField).CurrentValue()))
            {
                placeholder = ((TextFieldBase)formField).CurrentValue();
            }
            else if (!string.IsNullOrEmpty(((TextFieldBase)formField).DefaultText()))
            {
                placeholder = ((TextFieldBase)formField).DefaultText();
            }
            else
            {
                placeholder = new string('\u2002', 20);
            }

            string fieldType = formField.Label();
            // One label value produces no field at all, and parent is returned.
            if (fieldType == EmbeddedStrings.GetString(-1352014447))
            {
                return parent;
            }
            // The field kind comes from comparing the label with embedded strings: three give text
            // fields, two checkboxes, and one each date, time and file name; any other label
            // becomes a regular text field.
            if (fieldType == EmbeddedStrings.GetString(-1352028576) || fieldType == EmbeddedStrings.GetString(-1352034607) || fieldType == EmbeddedStrings.GetString(-1352028449))
            {
                field = new FieldNode(document, FieldType.FormText, (string)null, placeholder);
                field.SetBehavior(new FormattedField(field));
            }
            else if (fieldType == EmbeddedStrings.GetString(-1352067878) || fieldType == EmbeddedStrings.GetString(-1352067925))
            {
                // The checkbox flag and its value both come from IsRequiredEffective.
                field = new FieldNode(document, FieldType.FormCheckBox, (string)null, placeholder);
                NullableValueHolder checkBox = (NullableValueHolder)field.GetBehavior();
                checkBox.SetFlag(formField.IsRequiredEffective());
                checkBox.SetValue(new bool?(formField.IsRequiredEffective()));
            }
            else if (fieldType == EmbeddedStrings.GetString(-1352067996))
            {
                // Date fields take the default text as both text and value, with an embedded
                // format string.
                field = new FieldNode(document, FieldType.Date, (string)null, placeholder);
                field.SetBehavior(new FormattedField(field));
                ((FormattedField)field.GetBehavior()).SetKind(QwKind.Date);
                ((FormattedField)field.GetBehavior()).SetText(((TextFieldBase)formField).DefaultText());
                ((FormattedField)field.GetBehavior()).WriteValue((object)((TextFieldBase)formField).DefaultText());
                ((FormattedField)field.GetBehavior()).SetFormatString(EmbeddedStrings.GetString(-1351952657));
            }
            else if (fieldType == EmbeddedStrings.GetString(-1352035905))
            {
                field = new FieldNode(document, FieldType.Time, (string)null, placeholder);
                field.SetBehavior(new FormattedField(field));
            }
            else if (fieldType == EmbeddedStrings.GetString(-1352067890))
            {
                field = new FieldNode(document, FieldType.FileName, (string)null, placeholder);
                field.SetBehavior(new FormattedField(field));
            }
            else
            {
                field = new FieldNode(document, FieldType.FormText, (string)null, placeholder);
                field.SetBehavior(new FormattedField(field));
                ((FormattedField)field.GetBehavior()).SetKind(QwKind.Regular);
                ((FormattedField)field.GetBehavior()).SetText(((TextFieldBase)formField).DefaultText());
            }

            // An unnamed field gets its label followed by the current second of the clock; for
            // example, label L at second 7 gives "L7".
            if (!string.IsNullOrEmpty(((Node)formField).Name()))
            {
                field.GetBehavior().SetName(((Node)formField).Name());
            }
            else
            {
                field.GetBehavior().SetName($"{formField.Label()}{DateTime.Now.Second}");
            }
        }
        else
        {
            ItemList4 dropDown = node as ItemList4;
            if (dropDown != null)
            {
                // Drop-downs take their name like other fields, with an embedded prefix standing
                // in for the label.
                field = new FieldNode(document, FieldType.FormDropDown, (string)null, placeholder);
                if (!string.IsNullOrEmpty(((Node)dropDown).Name()))
                {
                    field.GetBehavior().SetName(((Node)dropDown).Name());
                }
                else
                {
                    field.GetBehavior().SetName($"{EmbeddedStrings.GetString(-1351954148)}{DateTime.Now.Second}");
                }

                ChoiceList choices = (ChoiceList)field.GetBehavior();
                foreach (IToggleable option in dropDown.Options())
                {
                    choices.Items().Add(option.Text);
                }
                // An out-of-range selection picks the first entry; for example, -1 or a value at
                // or past the option count selects index 0.
                choices.SelectedIndex(new int?(dropDown.SelectedOption() >= 0 && dropDown.SelectedOption() < choices.Items().Count ? dropDown.SelectedOption() : 0));
            }
        }

        // The field joins parent when it is a paragraph, otherwise one from BeginContainer; when
        // no field was made, parent is returned unchanged.
        if (field != null)
        {
            ControlNode target = null;
            if (parent is ControlNode)
            {
                target = parent as ControlNode;
            }
            else
            {
                target = BeginContainer(node, parent, false);
            }

            target.Context2().Add(field);
            return target;
        }
        return parent;
    }
    #endregion
    #endregion

    #endregion

    #endregion
}
