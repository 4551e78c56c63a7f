/*
 * Builds a DocumentModel through a single cursor (a NodePosition) plus a set of current format
 * objects and a stack of CacheSettings scopes. Each Insert method creates a node, gives it a clone
 * of the current scope, places it with the cursor's ResolveStep or ResolvePath, and usually moves
 * the cursor past it. ApplyCurrentFormats then pushes the builder's character and paragraph
 * formats onto the ControlNode at the cursor. Move methods go through SetCursor or set the cursor
 * directly, then call the Load methods so the builder's formats match the new location. A format
 * object that is already bound to a node is cloned or replaced before the builder reuses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// After any insert or load, the builder's format fields may be the same instances the surrounding
/// nodes hold, so changing the object returned by GetCharFormat or GetParaFormat edits that node.
/// </summary>
internal sealed class DocumentBuilder {
    private DocumentModel document;
    private Stack<CacheSettings> scopes;
    private ObjectStyle objectStyle;
    private IndexedSlot indexedSlot;
    private ElementStyle elementStyle;
    private ConfigurationState configurationState;
    private PropertyBag2 propertyBag;
    private PageSetup pageSetup;
    private NodePosition cursor;
    public DocumentBuilder(DocumentModel document) {
        this.document = document;
        // The stack starts with one CacheSettings, and PopScope never removes the last entry, so
        // GetCurrentScope's Peek always has an entry to return.
        scopes = new Stack<CacheSettings>();
        scopes.Push(new CacheSettings());
        objectStyle = new ObjectStyle();
        indexedSlot = new IndexedSlot();
        elementStyle = new ElementStyle();
        configurationState = new ConfigurationState();
        propertyBag = new PropertyBag2();
        pageSetup = new PageSetup();
        // Every format field must already be set before this call, because SetCursor's Load
        // methods call GetContext on them.
        this.MoveToDocumentStart();
    }

    public DocumentBuilder() : this(new DocumentModel()) {
    }

    public DocumentModel GetDocument() {
        return document;
    }

    public CacheSettings GetCurrentScope() {
        return scopes.Peek();
    }

    public ObjectStyle GetCharFormat() {
        return objectStyle;
    }

    public IndexedSlot GetParaFormat() {
        return indexedSlot;
    }

    public ElementStyle GetSectionFormat() {
        return elementStyle;
    }

    public ConfigurationState GetRunFormat() {
        return configurationState;
    }

    public PropertyBag2 GetParagraphFormat() {
        return propertyBag;
    }

    public PageSetup GetTableFormat() {
        return pageSetup;
    }

    public NodePosition GetCursor() {
        return cursor;
    }

    /// <summary>
    /// Finds the ControlNode at the cursor. If the cursor is on a NodeAxis, this is the nearest
    /// ControlNode ancestor; if it is on a ControlNode, it is that node; otherwise nothing is done.
    /// Character and paragraph formats are only reassigned when they differ from what the node
    /// holds. The secondary link always gets a fresh clone of the current scope.
    /// </summary>
    private void ApplyCurrentFormats() {
        ControlNode paragraph = null;
        if (cursor.GetNode() is NodeAxis) {
            paragraph = cursor.GetNode().Ancestors(false).FirstOrDefault((TreeNode2 node) => node is ControlNode) as ControlNode;
            if (paragraph == null) {
                return;
            }
        } else if (cursor.GetNode() is ControlNode) {
            paragraph = (ControlNode)cursor.GetNode();
        } else {
            return;
        }

        if (objectStyle != paragraph.PrimaryLink()) {
            // A format that already has a context belongs to some node, so a clone is made before
            // it is attached here. Afterwards the builder and this paragraph share that instance.
            if (((BoundNode)objectStyle).GetContext() != null) {
                objectStyle = objectStyle.Clone();
            }

            paragraph.SetPrimaryLink(objectStyle);
        }

        if (indexedSlot != paragraph.TertiaryLink()) {
            if (((BoundNode)indexedSlot).GetContext() != null) {
                indexedSlot = indexedSlot.Clone();
            }

            paragraph.SetTertiaryLink(indexedSlot);
        }

        paragraph.SetSecondaryLink(GetCurrentScope().Clone());
    }

    /// <summary>
    /// Works in the opposite direction from ApplyCurrentFormats: the builder adopts the paragraph's
    /// own format instances. When no ControlNode is found, the builder keeps its current values but
    /// detaches any bound ones by cloning them.
    /// </summary>
    private void LoadParagraphFormats() {
        if (cursor.GetNode() is NodeAxis) {
            ControlNode paragraph = cursor.GetNode().Ancestors(false).FirstOrDefault((TreeNode2 node) => node is ControlNode) as ControlNode;
            if (paragraph != null) {
                objectStyle = paragraph.PrimaryLink();
                indexedSlot = paragraph.TertiaryLink();
                return;
            }
        } else if (cursor.GetNode() is ControlNode) {
            objectStyle = ((ControlNode)cursor.GetNode()).PrimaryLink();
            indexedSlot = ((ControlNode)cursor.GetNode()).TertiaryLink();
            return;
        }

        if (((BoundNode)objectStyle).GetContext() != null) {
            objectStyle = objectStyle.Clone();
        }

        if (((BoundNode)indexedSlot).GetContext() != null) {
            indexedSlot = indexedSlot.Clone();
        }
    }

    /// <summary>
    /// Walks up ParentOwner from the cursor node and stops at the first SequenceNode. Because the
    /// loop keeps overwriting rowState and cellStyle, they end up holding the highest ContainerNode
    /// and GroupNode2 met below that stop. If the cursor is outside any SequenceNode, all three
    /// stay null. In that case each bound builder format is replaced with a new default instance
    /// rather than a clone.
    /// </summary>
    private void LoadTableFormats() {
        ElementStyle cellStyle = null;
        ConfigurationState rowState = null;
        PropertyBag2 tableProperties = null;
        for (TreeNode2 node = GetCursor().GetNode(); node != null; node = node.ParentOwner()) {
            if (node is SequenceNode) {
                tableProperties = ((SequenceNode)node).Binding();
                break;
            }

            if (node is ContainerNode) {
                rowState = ((ContainerNode)node).GetChildList();
            }

            if (node is GroupNode2) {
                cellStyle = ((GroupNode2)node).GetAppearance();
            }
        }

        propertyBag = tableProperties != null ? tableProperties : ((BoundNode)propertyBag).GetContext() != null ? new PropertyBag2() : propertyBag;
        configurationState = rowState != null ? rowState : ((BoundNode)configurationState).GetContext() != null ? new ConfigurationState() : configurationState;
        elementStyle = cellStyle != null ? cellStyle : ((BoundNode)elementStyle).GetContext() != null ? new ElementStyle() : elementStyle;
    }

    private void LoadPageSetup() {
        // The nearest RootGroup supplies the page setup. With none, a setup already owned by a
        // node is cloned so the builder holds its own copy.
        RootGroup section = cursor.GetNode().Ancestors(true).FirstOrDefault((TreeNode2 node) => node is RootGroup) as RootGroup;
        if (section != null) {
            pageSetup = section.FillStyleValue();
            return;
        }

        if (pageSetup.Owner() != null) {
            pageSetup = pageSetup.Clone();
        }
    }

    public SequenceNode InsertParagraph() {
        // Refuses to run when the cursor sits on a ContainerNode, or on a SequenceNode that has a
        // container.
        if ((cursor.GetNode() is SequenceNode && cursor.GetContainer() != null) || cursor.GetNode() is ContainerNode) {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351942864));
        }

        SequenceNode table = new SequenceNode(document);
        if (((BoundNode)propertyBag).GetContext() != null) {
            propertyBag = propertyBag.Duplicate();
        }

        table.SetBinding(propertyBag);
        // The ContainerNode and GroupNode2 formats are also unbound here, ready for a later
        // InsertContainerNode or InsertSection.
        if (((BoundNode)configurationState).GetContext() != null) {
            configurationState = configurationState.Clone();
        }

        if (((BoundNode)elementStyle).GetContext() != null) {
            elementStyle = elementStyle.Duplicate();
        }

        // When the cursor is on a ControlNode with no children, the cursor first moves to that
        // node's range start before the SequenceNode is placed.
        if (cursor.GetNode() is ControlNode && (cursor.GetNode() as ControlNode).Context2().Count == 0) {
            cursor = ((TreeNode2)(cursor.GetNode() as ControlNode)).Range().Start();
        }

        cursor.ResolveStep(table);
        // The cursor moves into the new node's Items collection, and paragraph formats are
        // reloaded from there.
        cursor = table.Items().Range().Start();
        this.LoadParagraphFormats();
        return table;
    }

    /// <summary>
    /// Adds a ContainerNode carrying the builder's configurationState, cloning it first if it is
    /// bound, and leaves the cursor at the start of its children.
    /// </summary>
    private ContainerNode InsertContainerNode() {
        ContainerNode row = new ContainerNode(document);
        if (((BoundNode)configurationState).GetContext() != null) {
            configurationState = configurationState.Clone();
        }

        row.SetChildList(configurationState);
        cursor.ResolveStep(row);
        cursor = row.Context2().Range().Start();
        return row;
    }

    public GroupNode2 InsertSection() {
        // First it makes sure a ContainerNode exists to hold the new GroupNode2. One is added when
        // the cursor is on a ContainerNode without a container, or on a SequenceNode with one. A
        // ContainerNode that has a container is used as it is. Inside an existing GroupNode2, the
        // cursor moves to that node's end. Anywhere else, a SequenceNode and a ContainerNode are
        // created first.
        if ((cursor.GetNode() is ContainerNode && cursor.GetContainer() == null) || (cursor.GetNode() is SequenceNode && cursor.GetContainer() != null)) {
            InsertContainerNode();
        } else if (!(cursor.GetNode() is ContainerNode)) {
            GroupNode2 currentCell = cursor.GetNode().Ancestors(true).FirstOrDefault((TreeNode2 node) => node is GroupNode2) as GroupNode2;
            if (currentCell != null) {
                cursor = ((TreeNode2)currentCell).Range().End();
            } else {
                InsertParagraph();
                InsertContainerNode();
            }
        }

        GroupNode2 cell = new GroupNode2(document);
        if (((BoundNode)elementStyle).GetContext() != null) {
            elementStyle = elementStyle.Duplicate();
        }

        cell.SetAppearance(elementStyle);
        cursor.ResolveStep(cell);
        cursor = cell.GetChildren().Range().Start();
        // Each new GroupNode2 starts with the content that InsertNewLine adds.
        this.InsertNewLine();
        return cell;
    }

    public void MoveToNextParagraph() {
        // Requires an enclosing SequenceNode. The new cursor is chosen in order: the end of an
        // empty ControlNode that follows, then the start of the next sibling, then the end of the
        // parent's Context2, then the SequenceNode's own end.
        SequenceNode table = cursor.GetNode().Ancestors(true).FirstOrDefault((TreeNode2 node) => node is SequenceNode) as SequenceNode;
        if (table == null) {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351942829));
        }

        if (table.Next() is ControlNode && (table.Next() as ControlNode).Context2().Count == 0) {
            cursor = ((TreeNode2)(table.Next() as ControlNode)).Range().End();
        } else {
            cursor = table.Next() != null ? table.Next().Range().Start() : ((ElementNode2)table).Context2() != null ? ((ElementNode2)table).Context2().Range().End() : table.Range().End();
        }

        // Table formats are reloaded before paragraph formats.
        this.LoadTableFormats();
        this.LoadParagraphFormats();
    }

    public void MoveToNextRun() {
        // Requires an enclosing ContainerNode. If it has a next sibling, that sibling is cast to
        // ContainerNode and its child list is adopted. Otherwise the cursor goes to the end of
        // GetDefinition's range with a cloned configurationState, or to the ContainerNode's own
        // end.
        ContainerNode row = cursor.GetNode().Ancestors(true).FirstOrDefault((TreeNode2 node) => node is ContainerNode) as ContainerNode;
        if (row == null) {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351942812));
        }

        if (row.Next() != null) {
            cursor = row.Next().Range().Start();
            configurationState = ((ContainerNode)row.Next()).GetChildList();
        } else if (row.GetDefinition() != null) {
            cursor = row.GetDefinition().Range().End();
            configurationState = configurationState.Clone();
        } else {
            cursor = row.Range().End();
        }

        // The GroupNode2 format is duplicated on every call, even when it is not bound.
        elementStyle = elementStyle.Duplicate();
        this.LoadParagraphFormats();
    }

    /// <summary>
    /// Indexes SequenceNodes within the cursor's RootGroup, and does nothing when there is no
    /// RootGroup. A negative index counts from the end: with 3 SequenceNodes, -1 becomes 2 and -4
    /// becomes -1, which throws.
    /// </summary>
    public void DeleteRun(int tableIndex, int rowIndex) {
        RootGroup section = cursor.GetNode().Ancestors(true).FirstOrDefault((TreeNode2 node) => node is RootGroup) as RootGroup;
        if (section == null) {
            return;
        }

        SequenceNode[] tables = section.Select(true, NodeKind.Table).Cast<SequenceNode>().ToArray();
        if (tableIndex < 0) {
            tableIndex = tables.Length + tableIndex;
        }

        if (tableIndex < 0 || tableIndex >= tables.Length) {
            throw new ArgumentOutOfRangeException();
        }

        SequenceNode table = tables[tableIndex];
        if (rowIndex < 0) {
            rowIndex = table.Items().Count + rowIndex;
        }

        if (rowIndex < 0 || rowIndex >= table.Items().Count) {
            throw new ArgumentOutOfRangeException();
        }

        ContainerNode row = table.Items()[rowIndex];
        // With fewer than 2 items, the whole SequenceNode is removed instead of one item. The
        // cursor is moved out first, using the same rule as MoveToNextParagraph, so it never
        // points into the detached node.
        if (table.Items().Count < 2) {
            if (cursor.GetNode().Ancestors(true).Any((TreeNode2 node) => node == table)) {
                if (table.Next() is ControlNode && (table.Next() as ControlNode).Context2().Count == 0) {
                    cursor = ((TreeNode2)(table.Next() as ControlNode)).Range().End();
                } else {
                    cursor = table.Next() != null ? table.Next().Range().Start() : ((ElementNode2)table).Context2() != null ? ((ElementNode2)table).Context2().Range().End() : table.Range().End();
                }

                this.LoadParagraphFormats();
                this.LoadTableFormats();
            }

            if (((ElementNode2)table).Context2() != null) {
                ((ElementNode2)table).Context2().Remove(table);
                return;
            }
        } else {
            // The cursor only moves when it lies inside the ContainerNode being removed. It then
            // goes to the next ContainerNode, or to GetDefinition's end, or to the node's own end.
            if (cursor.GetNode().Ancestors(true).Any((TreeNode2 node) => node == row)) {
                if (row.Next() != null) {
                    cursor = row.Next().Range().Start();
                    configurationState = ((ContainerNode)row.Next()).GetChildList();
                } else if (row.GetDefinition() != null) {
                    cursor = row.GetDefinition().Range().End();
                    configurationState = configurationState.Clone();
                } else {
                    cursor = row.Range().End();
                }

                this.LoadParagraphFormats();
            }

            if (row.GetDefinition() != null) {
                row.GetDefinition().Remove(row);
            }
        }
    }

    public void InsertText(string text) {
        // A null or empty string inserts nothing and leaves the formats untouched.
        if (string.IsNullOrEmpty(text)) {
            return;
        }

        TextImporter importer = new TextImporter(GetCurrentScope());
        IEnumerable<TreeNode2> nodes = importer.Import(document, text, (CodecProviderBase)CodecProviderBase.CreateJjHandler());
        // Each imported ControlNode gets its own clones, so it does not share the builder's
        // instances. ApplyCurrentFormats then gives the paragraph at the new cursor the builder's
        // own instances instead.
        foreach (ControlNode paragraph in nodes.Where((TreeNode2 node) => node is ControlNode)) {
            paragraph.SetPrimaryLink(GetCharFormat().Clone());
            paragraph.SetTertiaryLink(GetParaFormat().Clone());
            paragraph.SetSecondaryLink(GetCurrentScope().Clone());
        }

        cursor = cursor.ResolvePath(nodes).End();
        ApplyCurrentFormats();
    }

    public void InsertLine(string text) {
        // The text is followed by an embedded suffix, and InsertText does the insertion.
        this.InsertText(text + EmbeddedStrings.GetString(-1352016235));
        ApplyCurrentFormats();
    }

    public void InsertNewLine() {
        this.InsertLine(string.Empty);
    }

    /// <summary>
    /// Creates and places a RootGroup with the builder's page setup, cloned first if another node
    /// owns it. The cursor moves to the start of its first item, or to the start of the empty Items
    /// collection.
    /// </summary>
    public RootGroup InsertTable() {
        RootGroup section = new RootGroup(document);
        cursor.ResolveStep(section);
        if (pageSetup.Owner() != null) {
            pageSetup = pageSetup.Clone();
        }

        section.SetPageSetup(pageSetup);
        if (section.Items().Count > 0) {
            cursor = section.Items()[0].Range().Start();
            this.LoadParagraphFormats();
        } else {
            cursor = section.Items().Range().Start();
        }

        this.LoadTableFormats();
        return section;
    }

    public LineBreak InsertControl(BreakKind kind) {
        LineBreak lineBreak = new LineBreak(document, kind);
        lineBreak.SetProperties(GetCurrentScope().Clone());
        // Every inline insert below follows the same pattern: attach a scope clone, place the
        // node, put the cursor at the end of the returned range, then apply the current formats.
        cursor = cursor.ResolveStep(lineBreak).End();
        ApplyCurrentFormats();
        return lineBreak;
    }

    public FieldNode InsertCheckBox(string name, bool flag, bool isChecked, int size) {
        FieldNode field = new FieldNode(document, FieldType.FormCheckBox);
        field.SetProperties(GetCurrentScope().Clone());
        if (!string.IsNullOrEmpty(name)) {
            // Names are cut to at most 20 characters, so a 26-letter name keeps its first 20. The
            // same cut name is used on the bookmark start before the field, on the field, and on
            // the bookmark end after it. A null or empty name adds no bookmarks.
            name = name.Substring(0, Math.Min(20, name.Length));
            InsertBookmarkStart(name);
        }

        ((NullableValueHolder)field.GetBehavior()).SetName(name);
        ((NullableValueHolder)field.GetBehavior()).SetFlag(flag);
        ((NullableValueHolder)field.GetBehavior()).SetChecked(isChecked);
        ((NullableValueHolder)field.GetBehavior()).SetSize(size);
        cursor = cursor.ResolveStep(field).End();
        ApplyCurrentFormats();
        if (!string.IsNullOrEmpty(name)) {
            InsertBookmarkEnd(name);
        }

        return field;
    }

    public FieldNode InsertCheckBoxChecked(string name, bool isChecked, int size) {
        return this.InsertCheckBox(name, false, isChecked, size);
    }

    public FieldNode InsertDropDown(string name, string[] items, int selectedIndex) {
        FieldNode field = new FieldNode(document, FieldType.FormDropDown);
        field.SetProperties(GetCurrentScope().Clone());
        if (!string.IsNullOrEmpty(name)) {
            name = name.Substring(0, Math.Min(20, name.Length));
            InsertBookmarkStart(name);
        }

        ((ChoiceList)field.GetBehavior()).SetName(name);
        // At most the first 25 items are added. Passing null for items makes Take throw
        // ArgumentNullException, after any bookmark start has already been inserted.
        foreach (string item in items.Take(25)) {
            ((ChoiceList)field.GetBehavior()).Items().Add(item);
        }

        ((ChoiceList)field.GetBehavior()).SelectedIndex(selectedIndex);
        cursor = cursor.ResolveStep(field).End();
        ApplyCurrentFormats();
        if (!string.IsNullOrEmpty(name)) {
            InsertBookmarkEnd(name);
        }

        return field;
    }

    public FieldNode InsertTextField(string name, QwKind kind, string format, string defaultValue, int maxLength) {
        FieldNode field = new FieldNode(document, FieldType.FormText);
        field.SetProperties(GetCurrentScope().Clone());
        if (!string.IsNullOrEmpty(name)) {
            name = name.Substring(0, Math.Min(20, name.Length));
            InsertBookmarkStart(name);
        }

        ((FormattedField)field.GetBehavior()).SetName(name);
        ((FormattedField)field.GetBehavior()).SetKind(kind);
        ((FormattedField)field.GetBehavior()).SetFormatString(format);
        ((FormattedField)field.GetBehavior()).WriteValue((object)defaultValue);
        ((FormattedField)field.GetBehavior()).SetMaxLength(maxLength);
        cursor = cursor.ResolveStep(field).End();
        ApplyCurrentFormats();
        if (!string.IsNullOrEmpty(name)) {
            InsertBookmarkEnd(name);
        }

        return field;
    }

    public void InsertDocument(DocumentModel source, ReferenceResolver resolver) {
        // Copies the source's range across at the cursor. AppendDocument differs only by building
        // a ReferenceResolver from the source and this document. Formats are then reloaded from
        // the landing position, not applied to it.
        cursor = cursor.ResolveRangeAcross(((TreeNode2)source).Range(), resolver);
        this.LoadParagraphFormats();
        this.LoadTableFormats();
        this.LoadPageSetup();
    }

    public void AppendDocument(DocumentModel source) {
        cursor = cursor.ResolveRangeAcross(((TreeNode2)source).Range(), new ReferenceResolver(source, document));
        this.LoadParagraphFormats();
        this.LoadTableFormats();
        this.LoadPageSetup();
    }

    public FieldNode InsertFieldFromCode(string code) {
        FieldType type = FieldType.Unknown;
        try {
            // Trim(' ') strips only spaces. The first word is parsed case-insensitively as a
            // FieldType name. For example, "  mergefield Name " becomes "mergefield Name", end is
            // 10, the type is MergeField and code becomes "Name".
            code = code.Trim(' ');
            int end = code.IndexOf(' ');
            if (end == -1) {
                end = code.Length;
            }

            string typeName = code.Substring(0, end);
            type = (FieldType)Enum.Parse(typeof(FieldType), typeName, true);
            code = code.Remove(0, typeName.Length).Trim();
        } catch {
        }

        FieldNode created = new FieldNode(document, type, code, Array.Empty<NodeAxis>());
        created.SetProperties(GetCurrentScope().Clone());
        FieldNode field = created;
        cursor = cursor.ResolveStep(field).End();
        ApplyCurrentFormats();
        return field;
    }

    public FieldNode InsertFieldWithResult(string code, string result) {
        FieldNode field = InsertFieldFromCode(code);
        // An empty result leaves just the field. Otherwise the text goes into the field's
        // arguments and the cursor returns to just after the field.
        if (!string.IsNullOrEmpty(result)) {
            cursor = field.GetArguments().Range().Start();
            this.InsertText(result);
            cursor = ((TreeNode2)field).Range().End();
        }

        return field;
    }

    public ControlDefinition InsertDrawing(ContainerKind2 kind) {
        ControlDefinition control = new ControlDefinition(document, kind);
        control.GetFrame().SetStyle(GetCurrentScope().Clone());
        cursor = cursor.ResolveStep(control).End();
        ApplyCurrentFormats();
        return control;
    }

    public ContainerElement2 InsertHyperlink(LoadMode mode, string address, string text) {
        ContainerElement2 hyperlink = new ContainerElement2(document, mode, address);
        hyperlink.SetLayout(GetCurrentScope().Clone());
        cursor = cursor.ResolveStep(hyperlink).End();
        // The display text is placed inside the hyperlink's decorations. Formats are applied only
        // after the cursor has returned past the hyperlink.
        if (!string.IsNullOrEmpty(text)) {
            cursor = hyperlink.GetDecorations().Range().Start();
            this.InsertText(text);
            cursor = ((TreeNode2)hyperlink).Range().End();
        }

        ApplyCurrentFormats();
        return hyperlink;
    }

    public ContainerElement2 InsertHyperlinkUrl(LoadMode mode, string address) {
        return this.InsertHyperlink(mode, address, string.Empty);
    }

    public void InsertDocumentText(string text) {
        // The cursor becomes whatever position Find returns for the text. The three Load methods
        // then sync the formats to it.
        cursor = cursor.Find(text, CodecProviderBase.CreateMzHandler());
        this.LoadParagraphFormats();
        this.LoadTableFormats();
        this.LoadPageSetup();
    }

    /// <summary>
    /// Each NodeAxis has its style's context detached and re-rooted at the root of the current
    /// scope's context. Any other node is handled through its NodeAxis leaves.
    /// </summary>
    private void NormalizeStyles(IEnumerable<TreeNode2> nodes) {
        foreach (TreeNode2 node in nodes) {
            if (node is NodeAxis) {
                CacheSettings style = ((NodeAxis)node).GetStyle();
                style.GetContext().Detach();
                style.SetContext(GetCurrentScope().GetContext().GetRoot());
            } else {
                this.NormalizeStyles(node.Leaves(true).Where((TreeNode2 child) => child is NodeAxis));
            }
        }
    }

    public void InsertMarkup(string html, bool useBuilderFormatting) {
        HtmlDocumentConverter converter = new HtmlDocumentConverter();
        IEnumerable<TreeNode2> nodes = converter.ConvertHtml(document, html, (CodecProviderBase)CodecProviderBase.CreateMzHandler());
        // When useBuilderFormatting is false, the converted nodes keep the styles the converter
        // gave them.
        if (useBuilderFormatting) {
            this.NormalizeStyles(nodes);
        }

        cursor = cursor.ResolvePath(nodes).End();
        this.LoadParagraphFormats();
        this.LoadTableFormats();
        this.LoadPageSetup();
    }

    public HyperlinkField InsertFieldCode(string text, string address, bool flag) {
        HyperlinkField link = new HyperlinkField(document, address);
        link.Ancestors(flag);
        cursor.ResolveStep(link);
        cursor = link.Children().Range().Start();
        this.InsertText(text);
        cursor = ((TreeNode2)link).Range().End();
        ApplyCurrentFormats();
        return link;
    }

    public ContainerElement4 InsertImageStream(Stream stream, SizeD? size) {
        ContainerElement4 picture = new ContainerElement4(document, stream);
        picture.SetStyle(GetCurrentScope().Clone());
        if (size.HasValue) {
            picture.GetOwner().Source(size.GetValueOrDefault());
        }

        cursor = cursor.ResolveStep(picture).End();
        ApplyCurrentFormats();
        return picture;
    }

    public ContainerElement4 InsertImageBytes(byte[] data, SizeD? size) {
        // The byte array is wrapped in a MemoryStream and the stream overload does the work.
        return this.InsertImageStream(new MemoryStream(data), size);
    }

    public ContainerElement4 InsertImageFile(string path, SizeD? size) {
        using FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
        return this.InsertImageStream(stream, size);
    }

    public ContainerElement4 InsertImageStreamWithOptions(Stream stream, Matrix matrix, AxisSpec axis, ClipMode clipMode, SizeD? size) {
        ContainerElement4 picture = new ContainerElement4(document, stream);
        picture.SetStyle(GetCurrentScope().Clone());
        // Without an explicit size, the size comes from the picture's current Source. The
        // picture's owner is then replaced by RenderSettings built from matrix, axis, size and
        // clip mode.
        if (!size.HasValue) {
            size = picture.GetOwner().Source();
        }

        RenderSettings settings = new RenderSettings(matrix, axis, size.GetValueOrDefault());
        settings.Handler(clipMode);
        picture.SetOwner(settings);
        cursor = cursor.ResolveStep(picture).End();
        ApplyCurrentFormats();
        return picture;
    }

    public ContainerElement4 InsertImageBytesWithOptions(byte[] data, Matrix matrix, AxisSpec axis, ClipMode clipMode, SizeD? size) {
        return this.InsertImageStreamWithOptions(new MemoryStream(data), matrix, axis, clipMode, size);
    }

    public ContainerElement4 InsertImageFileWithOptions(string path, Matrix matrix, AxisSpec axis, ClipMode clipMode, SizeD? size) {
        using FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
        return this.InsertImageStreamWithOptions(stream, matrix, axis, clipMode, size);
    }

    public DrawableShape InsertEmbeddedObject(AutoFitKind fit, SizeD size) {
        // The shape wraps a group made for the given size, and its autofit is set before
        // placement.
        DrawableShape shape = new DrawableShape(document, ElementFactory3.CreateGroup(size));
        shape.SetStyle(GetCurrentScope().Clone());
        shape.Context2().SetAutoFit(fit);
        cursor = cursor.ResolveStep(shape).End();
        ApplyCurrentFormats();
        return shape;
    }

    public DrawableShape InsertEmbeddedObjectWithOptions(AutoFitKind fit, Matrix matrix, AxisSpec axis, ClipMode clipMode, SizeD size) {
        RenderSettings settings = new RenderSettings(matrix, axis, size);
        settings.Handler(clipMode);
        DrawableShape shape = new DrawableShape(document, settings);
        shape.SetStyle(GetCurrentScope().Clone());
        shape.Context2().SetAutoFit(fit);
        cursor = cursor.ResolveStep(shape).End();
        ApplyCurrentFormats();
        return shape;
    }

    /// <summary>
    /// The caller's node is inserted as it is, with no scope clone attached.
    /// </summary>
    public void InsertNode(NodeAxis node) {
        cursor = cursor.ResolveStep(node).End();
        ApplyCurrentFormats();
    }

    public ControlNode InsertStyledText(string text) {
        // An empty ControlNode is placed and formatted first. InsertText then inserts the text at
        // the position left after it.
        ControlNode paragraph = new ControlNode(this.GetDocument());
        cursor = cursor.ResolveStep(paragraph).End();
        ApplyCurrentFormats();
        this.InsertText(text);
        return paragraph;
    }

    public FlattenedRuns InsertTableOfContents(string switches) {
        FlattenedRuns toc = new FlattenedRuns(document, FieldType.TOC, switches, Array.Empty<ElementNode2>());
        ControlNode emptyParagraph = null;
        // On an empty ControlNode, the field goes at that node's start and the cursor is left at
        // its end. No formats are applied here.
        if (cursor.GetNode() is ControlNode && (cursor.GetNode() as ControlNode).Context2().Count == 0) {
            emptyParagraph = (ControlNode)cursor.GetNode();
            cursor = ((TreeNode2)emptyParagraph).Range().Start();
        }

        cursor = cursor.ResolveStep(toc).End();
        if (emptyParagraph != null) {
            cursor = ((TreeNode2)emptyParagraph).Range().End();
        }

        return toc;
    }

    public void SetCursor(NodePosition position) {
        // Rejects positions whose node belongs to another document.
        if (position.GetNode().Context2() != document) {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351942725));
        }

        // For the document node itself: with no sections, the cursor goes to the start of the
        // empty collection and formats are not reloaded. A placement of numeric value 0 goes to
        // the first section through MoveToTable(0). Any other placement goes to the end of the
        // last item in the last section.
        if (position.GetNode() is DocumentModel) {
            if (document.Context2().Count == 0) {
                cursor = document.Context2().Range().Start();
                return;
            }

            if ((int)position.GetPlacement() == 0) {
                this.MoveToTable(0);
                return;
            }

            RootGroup section = document.Context2().Last();
            cursor = section.Items().Count > 0 ? section.Items().Last().Range().End() : section.Items().Range().End();
            this.LoadParagraphFormats();
            this.LoadTableFormats();
            this.LoadPageSetup();
            return;
        }

        cursor = position;
        this.LoadParagraphFormats();
        this.LoadTableFormats();
        this.LoadPageSetup();
    }

    public bool MoveToBookmark(string name, bool toStart, bool after) {
        ResourceReference bookmark = document.GetSettings().Find(name);
        if (bookmark == null) {
            return false;
        }

        // toStart picks the bookmark's start or end node, and after picks that node's range end or
        // start. MoveToBookmarkStart passes true for both, which lands just after the start node.
        if (toStart) {
            if (after) {
                this.SetCursor(((TreeNode2)bookmark.GetStart()).Range().End());
            } else {
                this.SetCursor(((TreeNode2)bookmark.GetStart()).Range().Start());
            }
        } else if (after) {
            this.SetCursor(((TreeNode2)bookmark.GetEnd()).Range().End());
        } else {
            this.SetCursor(((TreeNode2)bookmark.GetEnd()).Range().Start());
        }

        return true;
    }

    public bool MoveToBookmarkStart(string name) {
        return this.MoveToBookmark(name, true, true);
    }

    /// <summary>
    /// Each index may be negative and then counts from the end. For example, with 4 children in the
    /// ContainerNode, cellIndex -1 becomes 3. A negative offset becomes int.MaxValue before it is
    /// passed to Slice.
    /// </summary>
    public void SetRangeAt(int tableIndex, int rowIndex, int cellIndex, int offset) {
        RootGroup section = cursor.GetNode().Ancestors(true).FirstOrDefault((TreeNode2 node) => node is RootGroup) as RootGroup;
        if (section == null) {
            return;
        }

        SequenceNode[] tables = section.Select(true, NodeKind.Table).Cast<SequenceNode>().ToArray();
        if (tableIndex < 0) {
            tableIndex = tables.Length + tableIndex;
        }

        if (tableIndex < 0 || tableIndex >= tables.Length) {
            throw new ArgumentOutOfRangeException();
        }

        SequenceNode table = tables[tableIndex];
        if (rowIndex < 0) {
            rowIndex = table.Items().Count + rowIndex;
        }

        if (rowIndex < 0 || rowIndex >= table.Items().Count) {
            throw new ArgumentOutOfRangeException();
        }

        ContainerNode row = table.Items()[rowIndex];
        if (cellIndex < 0) {
            cellIndex = row.Context2().Count + cellIndex;
        }

        if (cellIndex < 0 || cellIndex >= row.Context2().Count) {
            throw new ArgumentOutOfRangeException();
        }

        GroupNode2 cell = row.Context2()[cellIndex];
        if (offset < 0) {
            offset = int.MaxValue;
        }

        PatternScanner scanner = new PatternScanner(cell.GetChildren().Range());
        TextSelection selection = scanner.Slice(offset, 1);
        this.SetCursor(selection.Start());
    }

    public void MoveToDocumentStart() {
        this.SetCursor(((TreeNode2)document).Range().End());
    }

    public void MoveToDocumentEnd() {
        this.SetCursor(((TreeNode2)document).Range().Start());
    }

    public void MoveToFormField(FieldNode field, bool after) {
        if (after) {
            this.SetCursor(((TreeNode2)field).Range().End());
        } else {
            this.SetCursor(((TreeNode2)field).Range().Start());
        }
    }

    public void MoveToHeaderFooter(HeaderFooterSlot slot) {
        RootGroup section = cursor.GetNode().Ancestors(true).FirstOrDefault((TreeNode2 node) => node is RootGroup) as RootGroup;
        if (section == null) {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351942864));
        }

        // A missing slot gets a new ItemGroup2 holding one empty ControlNode, so the cursor can
        // land inside a paragraph.
        ItemGroup2 headerFooter = section.Groups()[slot];
        if (headerFooter == null) {
            headerFooter = new ItemGroup2(document, slot);
            headerFooter.Items().Add(new ControlNode(document));
            section.Groups().Add(headerFooter);
        }

        cursor = headerFooter.Items().Count > 0 ? headerFooter.Items()[0].Range().Start() : headerFooter.Items().Range().Start();
        this.LoadParagraphFormats();
        this.LoadTableFormats();
        this.LoadPageSetup();
    }

    public bool MoveToMergeField(string fieldName, bool after, bool removeField) {
        // Matches by substring of the field text, ignoring case, so "Name" also matches a field
        // whose text contains "FirstName". Only the first match in document order is used.
        FieldNode field = ((TreeNode2)document).Select(true, NodeKind.Field).Cast<FieldNode>()
            .Where((FieldNode candidate) => candidate.GetKind() == FieldType.MergeField && candidate.ToText().IndexOf(fieldName, StringComparison.InvariantCultureIgnoreCase) >= 0)
            .FirstOrDefault();
        if (field == null) {
            return false;
        }

        if (removeField) {
            // When removing, the field's range is replaced with an empty string and after is
            // ignored. MoveToMergeFieldStart passes true for removeField, so it deletes the field.
            this.SetCursor(((TreeNode2)field).Range().ReplaceAll(string.Empty).Start());
        } else if (after) {
            this.SetCursor(((TreeNode2)field).Range().End());
        } else {
            this.SetCursor(((TreeNode2)field).Range().Start());
        }

        return true;
    }

    public bool MoveToMergeFieldStart(string fieldName) {
        return this.MoveToMergeField(fieldName, true, true);
    }

    public void SelectRowRange(int paragraphIndex, int offset) {
        // Works within the nearest RootGroup or ItemGroup2, selecting ControlNodes among its
        // items. A negative index counts from the end, and a negative offset becomes int.MaxValue.
        TreeNode2 story = cursor.GetNode().Ancestors(true).FirstOrDefault((TreeNode2 node) => node is RootGroup || node is ItemGroup2);
        if (story == null) {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351942712));
        }

        ControlNode[] paragraphs = (story is RootGroup ? ((RootGroup)story).Items() : ((ItemGroup2)story).Items()).Select(true, NodeKind.Paragraph).Cast<ControlNode>().ToArray();
        if (paragraphIndex < 0) {
            paragraphIndex = paragraphs.Length + paragraphIndex;
        }

        if (paragraphIndex < 0 || paragraphIndex >= paragraphs.Length) {
            throw new ArgumentOutOfRangeException();
        }

        if (offset < 0) {
            offset = int.MaxValue;
        }

        PatternScanner scanner = new PatternScanner(((TreeNode2)paragraphs[paragraphIndex]).Range());
        TextSelection selection = scanner.Slice(offset, 1);
        this.SetCursor(selection.Start());
    }

    public void MoveToTable(int index) {
        // Indexes the document's sections. For example, with 3 sections, -1 selects index 2.
        if (index < 0) {
            index = document.Context2().Count + index;
        }

        if (index < 0 || index >= document.Context2().Count) {
            throw new ArgumentOutOfRangeException();
        }

        RootGroup section = document.Context2()[index];
        cursor = section.Items().Count > 0 ? section.Items()[0].Range().Start() : section.Items().Range().Start();
        this.LoadParagraphFormats();
        this.LoadTableFormats();
        this.LoadPageSetup();
    }

    public void PushScope() {
        // Pushes a clone, so changes made to the scope after this call do not affect the saved
        // one. PopScope restores the saved one.
        scopes.Push(GetCurrentScope().Clone());
    }

    public void PopScope() {
        if (scopes.Count > 1) {
            scopes.Pop();
        }
    }

    public ImageReference InsertBookmarkStart(string name) {
        ImageReference start = new ImageReference(document, name);
        cursor = cursor.ResolveStep(start).End();
        ApplyCurrentFormats();
        return start;
    }

    public BookmarkNode InsertBookmarkEnd(string name) {
        BookmarkNode end = new BookmarkNode(document, name);
        cursor = cursor.ResolveStep(end).End();
        ApplyCurrentFormats();
        return end;
    }
}
