/*
 * Converts block-level XML elements into document nodes: paragraphs, tables, content controls,
 * bookmarks and imported documents, and it also reads core, extended and custom package properties
 * into the document. ReadChildren walks sibling elements and dispatches on each local name. It
 * calls BuildParagraph and BuildTable, and BuildTable calls ReadChildren again for each cell's
 * contents. New nodes go into the scope that r.Peek() returns, so every caller pushes its target
 * scope onto r before reading. ReadChildren pops r back to the count it saw on entry. Bookmark
 * names in anchorNames and the activeField/nextId pair are shared across nested calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;

internal sealed partial class XmlStyleLoader : ParserBase
{
    /// <summary>
    /// Builds one paragraph node from element and adds it to the scope that r.Peek() held on entry.
    /// Index or TOC fields inside the paragraph are first split out into separate FlattenedRuns
    /// nodes. Returns null when splitting out those fields leaves the paragraph empty.
    /// </summary>
    private ControlNode BuildParagraph(XElement element, StyleContext context)
    {
        var paragraph = new ControlNode(document);
        var cursor = new ElementCursor(this, element, context);
        // Child elements are read into the paragraph's own child list before the cursor's styles,
        // numbering and section data are read below.
        ReadElements(cursor, paragraph.Context2(), null);
        paragraph.SetPrimaryLink(cursor.GetStyles().mdf());
        paragraph.SetMetadata(cursor.GetNumbering().nlr());
        if (cursor.GetSectionProperties() != null)
        {
            var listInfo = cursor.GetSectionProperties();
            // RangeStart and RangeEnd kinds are attached only when they pair with the pending
            // activeField by Z(); without a match the paragraph gets no attachment at all.
            if (listInfo.Z() == ListKind.RangeStart || listInfo.Z() == ListKind.RangeEnd)
            {
                if (activeField != null && listInfo.kkk().Z() == activeField.Z())
                {
                    listInfo.Z(activeField);
                    paragraph.SetAttachment(listInfo.kkm());
                }
            }
            else
            {
                // For other kinds, the value is chained to the last child's jtv() when both report
                // the same Z(), so adjacent entries of one kind share that child's kkk().
                var previous = paragraph.Context2().LastOrDefault()?.jtv();
                if (previous != null && previous.Z() == listInfo.Z())
                {
                    listInfo.Z(previous.kkk());
                }
                paragraph.SetAttachment(listInfo.kkm());
            }
        }
        if (cursor.GetAuxBody() != null)
        {
            paragraph.SetSecondaryLink(cursor.GetAuxBody().lbe());
        }
        if (cursor.GetBookmarks() != null)
        {
            paragraph.SetExtra(cursor.GetBookmarks());
        }
        // The scope is captured before the footer branch below clears r. This keeps the current
        // paragraph in the old section, while later content goes into the new one.
        var scope = r.Peek();
        if (cursor.GetFooterPart() != null)
        {
            var root = r.Last().GetOwner() as RootGroup;
            if (root != null)
            {
                // When TertiaryLink().C() holds and no child has formatting content, a fresh
                // IndexedSlot with Z(0) replaces the paragraph's link.
                if (paragraph.TertiaryLink().C())
                {
                    if (!paragraph.Context2().Any(ElementPredicates.Instance.HasFormattingContent))
                    {
                        paragraph.SetTertiaryLink(new IndexedSlot());
                        paragraph.TertiaryLink().Z(0);
                    }
                }

                root.Z(cursor.GetFooterPart().Data().jnp());
                root.u(cursor.GetFooterPart().PrimaryFormat().oqe());
                root.Z(cursor.GetFooterPart().SecondaryFormat().oqe());

                // The footer part's own groups are added as Ancestors(true) copies.
                foreach (var group in cursor.GetFooterPart().GetItems())
                {
                    root.Groups().Add(group.Ancestors(true));
                }
                // From the previous root, a group is copied only if this root has no group under
                // the same Mode(). For example, if this part defines only one mode, the other
                // modes come from the previous root.
                if (root.Previous() != null)
                {
                    foreach (var inherited in ((RootGroup)root.Previous()).Groups())
                    {
                        if (root.Groups()[inherited.Mode()] == null)
                        {
                            root.Groups().Add(inherited.Ancestors(true));
                        }
                    }
                }

                // Replaces everything in r with the items of a newly added section, so subsequent
                // blocks land in that section.
                r.Clear();
                r.Push(AddNewSection().Items());
            }
        }
        // Each pass removes one index/TOC field and emits it as FlattenedRuns before the
        // paragraph. For example, children [field, run] give one runs node, then the paragraph
        // with [run]. A paragraph holding only [field] gives the runs node and returns null.
        do
        {
            var field = paragraph.Context2().FirstOrDefault(ElementPredicates.Instance.IsIndexOrTocField) as FieldNode;
            if (field == null)
            {
                scope.Add(paragraph);
                return paragraph;
            }
            // The runs take the field's kind and its text as title, and each field argument is
            // wrapped in its own new ControlNode.
            var runs = new FlattenedRuns(document, field.GetKind());
            runs.SetTitle(field.ToText());
            foreach (var argument in field.GetArguments())
            {
                runs.Context2().Add(new ControlNode(document, new NodeAxis[] { argument.Ancestors(true) }));
            }
            scope.Add(runs);
            paragraph.Context2().Remove(field);
        } while (paragraph.Context2().Count != 0);
        // Reached only when every child was an index/TOC field, so nothing but the FlattenedRuns
        // nodes was added.
        return null;
    }
    /// <summary>
    /// Builds a table from row elements, resolves vertical and horizontal cell merges, adds the
    /// table to the scope from r.Peek(), and returns it.
    /// </summary>
    private SequenceNode BuildTable(XElement element)
    {
        var table = new SequenceNode(document);
        var cursor = new ChildCursor(this, element);
        // Maps a starting column index to the cell that opened a vertical merge there. Entries
        // persist across rows until a non-merging cell at that index removes them.
        var mergeOrigins = new Dictionary<int, GroupNode2>();
        while (cursor.GetCurrentElement() != null)
        {
            var child = cursor.GetCurrentElement();
            switch (child.Name.LocalName)
            {
                case "br":
                    var row = new ContainerNode(document);
                    var rowCursor = new ContainerContext(this, child);
                    // Column positions start at the row's own offset and advance by each cell's
                    // span, so merge lookups compare cells by grid column rather than by position
                    // in the row.
                    var columnIndex = rowCursor.GetContents().ole();
                    var continuesPrevious = false;
                    while (rowCursor.GetCurrentElement() != null)
                    {
                        var cellElement = rowCursor.GetCurrentElement();
                        if (cellElement.Name.LocalName == "p")
                        {
                            var cell = new GroupNode2(document);
                            var cellScanner = new BlockScanner(this, cellElement);
                            var cellSettings = cellScanner.GetDocument();
                            // A cell without its own settings still goes through the logic below
                            // with default settings.
                            if (cellSettings == null)
                            {
                                cellSettings = new FontSettingsHolder();
                            }
                            cell.SetAppearance(cellSettings.GetTables().ock());
                            // The stored column count is at least 1, while columnIndex below
                            // advances by the raw GetVersion() value.
                            cell.SetColumnCount(Math.Max(1, cellSettings.GetVersion()));
                            if (rowCursor.GetSectionList() != null)
                            {
                                var rowProperties = rowCursor.GetSectionList();
                                var rowBorders = rowProperties.GetContext2();
                                var cellBorders = cell.GetAppearance().ocd();
                                // Each row-level border is copied only onto sides where the cell
                                // has no value of its own. A row border of EdgeKind.None is stored
                                // as EdgeKind.Inherited, with its other three components kept.
                                foreach (var side in rowBorders.GetKeys())
                                {
                                    var border = rowBorders.GetStored(side);
                                    if (border.HasValue)
                                    {
                                        if (!cellBorders.GetStored(side).HasValue)
                                        {
                                            if (border.Value.Z() == EdgeKind.None)
                                            {
                                                border = new Border2(EdgeKind.Inherited, border.Value.oiz(), border.Value.oja(), border.Value.C());
                                            }
                                            cellBorders.SetValue(side, border.Value);
                                        }
                                    }
                                }
                                // Two further row-level values fill the cell's appearance only
                                // where the cell leaves them unset.
                                if (rowProperties.GetContext().C.HasValue && !cell.GetAppearance().Z().dds.HasValue)
                                {
                                    cell.GetAppearance().Z(rowProperties.GetContext().C.Value);
                                }
                                if (rowProperties.GetContext().U.HasValue && !cell.GetAppearance().Z().C.HasValue)
                                {
                                    cell.GetAppearance().Z(rowProperties.GetContext().U.Value);
                                }
                            }
                            // merged marks a continuing cell whose content is not read, because
                            // its origin cell above already spans it.
                            var merged = false;
                            switch (cellSettings.GetPrimaryFont())
                            {
                                case MergeKind.Restart:
                                    mergeOrigins[columnIndex] = cell;
                                    break;
                                // Continue lengthens the origin at this column by one row. For
                                // example, Restart, Continue, Continue in column 2 over three rows
                                // gives the origin a row count one higher per Continue. A Continue
                                // with no recorded origin is treated as an ordinary cell.
                                case MergeKind.Continue:
                                    if (mergeOrigins.ContainsKey(columnIndex))
                                    {
                                        var origin = mergeOrigins[columnIndex];
                                        origin.SetRowCount(origin.Range() + 1);
                                        merged = true;
                                    }
                                    break;
                                // Any other value ends a vertical merge at this column.
                                default:
                                    mergeOrigins.Remove(columnIndex);
                                    break;
                            }
                            // Advances before the horizontal-merge check, so a skipped
                            // continuation cell still moves the column position past its span.
                            columnIndex += cellSettings.GetVersion();
                            // A horizontal continuation widens the last cell already in the row by
                            // one and is itself dropped. The row cursor is advanced here because
                            // continue skips the advance at the end of the loop body.
                            if (cellSettings.GetSecondaryFont() == MergeKind.Continue && continuesPrevious)
                            {
                                if (row.Context2().Count > 0)
                                {
                                    var previousCell = row.Context2()[row.Context2().Count - 1];
                                    previousCell.SetColumnCount(previousCell.GetColumnCount() + 1);
                                }
                                // continuesPrevious is not reset on this path, so a Restart
                                // followed by two Continues folds into one cell with column count
                                // 1 + 2 = 3.
                                rowCursor.Advance();
                                continue;
                            }
                            // Only a Restart lets the following cells merge into this one; any
                            // other value breaks the chain.
                            continuesPrevious = cellSettings.GetSecondaryFont() == MergeKind.Restart;
                            var cellScope = (ScopeList)null;
                            if (!merged)
                            {
                                if (rowCursor.GetCurrentSection() != null)
                                {
                                    var section = rowCursor.GetCurrentSection().Ancestors(true);
                                    cell.GetChildren().Add(section);
                                    cellScope = section.Context2();
                                }
                                else
                                {
                                    cellScope = cell.GetChildren();
                                }
                                // The cell's children are read with its scope pushed onto r. That
                                // scope is popped only if nested reading did not already pop it.
                                r.Push(cellScope);
                                ReadChildren(cellScanner);
                                if (r.Peek() == cellScope)
                                {
                                    r.Pop();
                                }
                            }
                            // Vertically merged cells are still added to the row, but with no
                            // content read into them.
                            row.Context2().Add(cell);
                        }
                        rowCursor.Advance();
                    }
                    row.SetChildList(rowCursor.GetContents().olf());
                    table.Items().Add(row);
                    break;
                case "sdt":
                    ReadSampleChildren(child, table.Context2());
                    break;
                case "bookmarkEnd":
                    cursor.GetValues().SetTarget(XmlAttributeConverter.ReadElement<Alignment>(child, XmlNamespaces.DefaultNamespace));
                    break;
                case "drawing":
                    var lastRow = table.Items().Last();
                    // The drawing XML is copied before ReplaceTextValues runs, so the edits apply
                    // to the copy. It is bound to currentPart so its relationships resolve against
                    // the part being read. It attaches only when the last child of the last cell
                    // in the last row is a paragraph.
                    var drawingCopy = new XElement(child);
                    ReplaceTextValues(drawingCopy);
                    var drawing = new RelationshipAwareElement(currentPart, drawingCopy);
                    (lastRow.Context2().Last().GetChildren().Last() as ControlNode)?.Context2().Add(new DrawingElement(document, drawing));
                    break;
            }
            cursor.Advance();
        }
        table.SetBinding(cursor.GetValues().Duplicate());
        table.SetLayout(cursor.GetSettings().oos());
        r.Peek().Add(table);
        return table;
    }
    /// <summary>
    /// Reads sibling block elements from scanner into the scope from r.Peek(), recursing for nested
    /// content. Bookmark starts are held until the next paragraph, table or content control, then
    /// inserted at its front. On exit, r is popped back to the count it had on entry.
    /// </summary>
    private void ReadChildren(BlockScanner scanner)
    {
        // Ids of bookmark starts not yet placed into a node. They keep document order, so
        // insertion at indices 0..n-1 keeps them in that order.
        var pendingBookmarks = new List<string>();
        // Entry count of r; the final loop pops any scopes that nested builders pushed and left
        // behind.
        var depth = r.Count;
        var lastNode = (ElementNode2)null;
        while (scanner.GetCurrentElement() != null)
        {
            var child = scanner.GetCurrentElement();
            switch (child.Name.LocalName)
            {
                case "altChunk":
                    var paragraphScope = r.Peek();
                    var paragraph = BuildParagraph(child, scanner.GetHeaderPart());
                    // After BuildParagraph, the last item of the captured scope is either the
                    // paragraph or, if it returned null, the last FlattenedRuns node. Later
                    // bookmark ends attach relative to this node.
                    lastNode = paragraphScope.LastOrDefault();
                    // When BuildParagraph returns null, pending starts stay queued for the next
                    // block.
                    if (paragraph != null && pendingBookmarks.Count > 0)
                    {
                        int index;
                        for (index = 0; index < pendingBookmarks.Count; index++)
                        {
                            var bookmarkStart = new ImageReference(document, anchorNames[pendingBookmarks[index]]);
                            paragraph.Context2().Insert(index, bookmarkStart);
                        }
                        pendingBookmarks.Clear();
                    }
                    break;
                case "tbl":
                    // Tables are built only where the current scope accepts them; otherwise the
                    // element and its bookmarks are skipped.
                    if (r.Peek().ContainsItem(NodeKind.Table))
                    {
                        var table = BuildTable(child);
                        lastNode = table;

                        // Pending starts go into the table's first paragraph at any depth. They
                        // are discarded when the table has none.
                        if (pendingBookmarks.Count > 0)
                        {
                            var firstParagraph = table.Select(true, new NodeKind[] { NodeKind.Paragraph }).FirstOrDefault() as ControlNode;
                            if (firstParagraph != null)
                            {
                                int tableIndex;
                                for (tableIndex = 0; tableIndex < pendingBookmarks.Count; tableIndex++)
                                {
                                    var tableBookmark = new ImageReference(document, anchorNames[pendingBookmarks[tableIndex]]);
                                    firstParagraph.Context2().Insert(tableIndex, tableBookmark);
                                }
                            }
                            pendingBookmarks.Clear();
                        }
                    }
                    break;
                case "txbxContent":
                    // A content control is created only where the scope accepts one. It is added
                    // before its body is read, so it keeps its place ahead of later siblings.
                    if (r.Peek().ContainsItem(NodeKind.ContentControl))
                    {
                        var control = new ContainerElement5(document, ContainerKind2.RichText);
                        r.Peek().Add(control);
                        lastNode = control;
                        var properties = XmlElementExtensions.FirstElementByLocalName(child, XName.Get("txbx", XmlNamespaces.DefaultNamespace.NamespaceName));
                        if (properties != null)
                        {
                            // The txbx child element, when found, decides the control's kind.
                            control.SetKind(ParseSettings(properties, control.Binding()));
                        }
                        var content = XmlElementExtensions.FirstElementByLocalName(child, XName.Get("linkedTxbx", XmlNamespaces.DefaultNamespace.NamespaceName));
                        if (content != null)
                        {
                            r.Push(control.Context2());
                            var contentScanner = new BlockScanner(this, content);
                            ReadChildren(contentScanner);
                            switch (control.Kind())
                            {
                                case ContainerKind2.ComboBox:
                                case ContainerKind2.DropDownList:
                                    // For combo box and drop-down controls whose Binding().miw()
                                    // is still null, the value is set to the first miu() entry
                                    // that IdPredicate.MatchesId accepts. The target id is the
                                    // control's text with surrounding CR and LF trimmed.
                                    if (control.Binding().miw() == null)
                                    {
                                        var predicate = new IdPredicate();
                                        predicate.targetId = control.Range().ToString().Trim('\r', '\n');
                                        control.Binding().Z(control.Binding().miu().FirstOrDefault(predicate.MatchesId));
                                    }
                                    break;
                            }
                            // The control's scope is popped only if the nested ReadChildren did
                            // not already pop it.
                            if (r.Peek() == control.Context2())
                            {
                                r.Pop();
                            }
                        }
                        if (pendingBookmarks.Count > 0)
                        {
                            var controlParagraph = control.Select(true, new NodeKind[] { NodeKind.Paragraph }).FirstOrDefault() as ControlNode;
                            if (controlParagraph != null)
                            {
                                int controlIndex;
                                for (controlIndex = 0; controlIndex < pendingBookmarks.Count; controlIndex++)
                                {
                                    var controlBookmark = new ImageReference(document, anchorNames[pendingBookmarks[controlIndex]]);
                                    controlParagraph.Context2().Insert(controlIndex, controlBookmark);
                                }
                            }
                            pendingBookmarks.Clear();
                        }
                    }
                    break;
                // A start is queued only when both id and name are non-empty and
                // document.GetSettings().Z(name) returns null. A later start with the same id
                // overwrites the name stored in anchorNames.
                case "bookmarkStart":
                    var bookmarkId = XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, "id");
                    var bookmarkName = XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, "name");
                    if (!string.IsNullOrEmpty(bookmarkId) && !string.IsNullOrEmpty(bookmarkName) && document.GetSettings().Z(bookmarkName) == null)
                    {
                        anchorNames[bookmarkId] = bookmarkName;
                        pendingBookmarks.Add(bookmarkId);
                    }
                    break;
                // Ends for ids never recorded in anchorNames are ignored.
                case "bookmarkEnd":
                    var endId = XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, "id");
                    if (!string.IsNullOrEmpty(endId) && anchorNames.ContainsKey(endId))
                    {
                        // If the start is still pending, no node received it yet. Dropping it from
                        // the queue removes both start and end, so an empty range leaves no
                        // bookmark.
                        var pendingIndex = pendingBookmarks.IndexOf(endId);
                        if (pendingIndex == -1)
                        {
                            if (lastNode != null)
                            {
                                var bookmarkEnd = new BookmarkNode(document, anchorNames[endId]);
                                // The end goes onto lastNode when it is a paragraph, or otherwise
                                // onto the last paragraph found inside lastNode. With no
                                // paragraph, the end is dropped.
                                var target = (lastNode is ControlNode) ? (ControlNode)lastNode : (lastNode.Select(true, new NodeKind[] { NodeKind.Paragraph }).LastOrDefault() as ControlNode);
                                if (target != null)
                                {
                                    target.Context2().Add(bookmarkEnd);
                                }
                            }
                        }
                        else
                        {
                            pendingBookmarks.RemoveAt(pendingIndex);
                        }
                    }
                    break;
                case "commentRangeStart":
                    // Accepted only when the id equals nextId and activeField is a RangeStart. A
                    // match clears activeField and resets nextId to -1; any other case throws
                    // IOException and stops the read.
                    if (activeField != null && XmlAttributeConverter.ReadAttribute<int>(child, XmlNamespaces.DefaultNamespace, "id") == nextId && activeField.Z() == ListKind.RangeStart)
                    {
                        activeField = null;
                        nextId = -1;
                        break;
                    }
                    throw new IOException();
                case "commentRangeEnd":
                    // Same rule as the start case, but activeField must be a RangeEnd.
                    if (activeField != null && XmlAttributeConverter.ReadAttribute<int>(child, XmlNamespaces.DefaultNamespace, "id") == nextId && activeField.Z() == ListKind.RangeEnd)
                    {
                        activeField = null;
                        nextId = -1;
                        break;
                    }
                    throw new IOException();
                // The linked document's section contents are rebound to this document and added to
                // the current scope, and lastNode tracks the last added node for bookmark ends.
                case "object":
                    var linked = LoadLinkedDocument(child);
                    var targetScope = r.Peek();
                    // The scope's current items serve as the filter argument for
                    // GetFilteredDescendants.
                    var allowedKinds = targetScope.Items().ToArray();
                    foreach (var section in linked.Context2())
                    {
                        foreach (ElementNode2 node in section.Items().GetFilteredDescendants(false, allowedKinds))
                        {
                            var imported = document.RebindToThis(node, true);
                            targetScope.Add(imported);
                            lastNode = imported;
                        }
                    }
                    break;
                // A drawing attaches to the current scope's last node only when that node is a
                // paragraph; otherwise it is dropped.
                case "drawing":
                    lastNode = r.Peek().LastOrDefault();
                    var drawingCopy = new XElement(child);
                    ReplaceTextValues(drawingCopy);
                    {
                        var drawing = new RelationshipAwareElement(currentPart, drawingCopy);
                        (lastNode as ControlNode)?.Context2().Add(new DrawingElement(document, drawing));
                    }
                    break;
            }
            scanner.Advance();
        }
        // Popping only down to the entry count leaves the caller's scopes in place even after
        // nested calls pushed or cleared r.
        while (r.Count > depth)
        {
            r.Pop();
        }
    }
    /// <summary>
    /// Replaces layout's content with the blocks under the first txbxContent element found in
    /// element. The layout is left untouched when that element is missing.
    /// </summary>
    private void ReadNamedBlock(XElement element, ItemLayout layout)
    {
        element = XmlElementExtensions.FirstElementByLocalName(element, XName.Get("txbxContent", XmlNamespaces.DefaultNamespace.NamespaceName));
        if (element == null)
        {
            return;
        }
        // Clearing comes first, so reading appends to an empty list rather than to earlier
        // content.
        layout.GetContext().Clear();
        r.Push(layout.GetContext());
        var scanner = new BlockScanner(this, element);
        ReadChildren(scanner);
        if (r.Peek() == layout.GetContext())
        {
            r.Pop();
        }
    }
    /// <summary>
    /// Loads a package part's XML and reads its blocks into a new footer-slot group. Returns null
    /// when the XML has no root.
    /// </summary>
    private ItemGroup2 ReadPart(PackagePart part)
    {
        var group = (ItemGroup2)null;
        using (var stream = part.GetStream())
        {
            var xml = XDocument.Load(stream);
            if (xml.Root != null)
            {
                group = new ItemGroup2(document, HeaderFooterSlot.FooterDefault);
                // Whatever r held before is discarded and is not restored after reading, so the
                // caller must set up r again afterwards.
                r.Clear();
                r.Push(group.Items());
                var scanner = new BlockScanner(this, xml.Root);
                ReadChildren(scanner);
            }
        }
        return group;
    }
    /// <summary>
    /// Copies known core-property elements into the document's built-in properties as strings.
    /// Matching uses the local name only, so element namespaces are ignored.
    /// </summary>
    private void ReadCoreProperties(XDocument xml)
    {
        var root = xml.Root;

        if (root == null)
        {
            return;
        }
        // Unknown element names are skipped by the continue in the default case. When a name
        // repeats, the later non-empty value overwrites the earlier one.
        foreach (var element in root.Elements())
        {
            BuiltInDocumentProperty property;
            switch (element.Name.LocalName)
            {
                case "title":
                    property = BuiltInDocumentProperty.Title;
                    break;
                case "author":
                    property = BuiltInDocumentProperty.Author;
                    break;
                case "subject":
                    property = BuiltInDocumentProperty.Subject;
                    break;
                case "description":
                    property = BuiltInDocumentProperty.Comments;
                    break;
                case "created":
                    property = BuiltInDocumentProperty.DateContentCreated;
                    break;
                case "modified":
                    property = BuiltInDocumentProperty.DateLastSaved;
                    break;
                case "category":
                    property = BuiltInDocumentProperty.Category;
                    break;
                case "contentStatus":
                    property = BuiltInDocumentProperty.Status;
                    break;
                case "keywords":
                    property = BuiltInDocumentProperty.Keywords;
                    break;
                case "lastModifiedBy":
                    property = BuiltInDocumentProperty.LastSavedBy;
                    break;
                default:
                    continue;
            }
            // Empty values are skipped, leaving any value already stored for that property
            // unchanged.
            var value = element.Value;
            if (!string.IsNullOrEmpty(value))
            {
                document.GetDocumentProperties().Z()[property] = value;
            }
        }
    }
    /// <summary>
    /// Same mapping approach as ReadCoreProperties for extended properties. Counts such as Pages or
    /// Words are stored as their raw text, not as numbers.
    /// </summary>
    private void ReadExtendedProperties(XDocument xml)
    {
        var root = xml.Root;
        if (root == null)
        {
            return;
        }
        foreach (var element in root.Elements())
        {
            BuiltInDocumentProperty property;
            switch (element.Name.LocalName)
            {
                case "Manager":
                    property = BuiltInDocumentProperty.Manager;
                    break;
                case "Company":
                    property = BuiltInDocumentProperty.Company;
                    break;
                case "HyperlinkBase":
                    property = BuiltInDocumentProperty.HyperlinkBase;
                    break;
                case "Pages":
                    property = BuiltInDocumentProperty.Pages;
                    break;
                case "Words":
                    property = BuiltInDocumentProperty.Words;
                    break;
                case "Characters":
                    property = BuiltInDocumentProperty.Characters;
                    break;
                case "CharactersWithSpaces":
                    property = BuiltInDocumentProperty.CharactersWithSpaces;
                    break;
                case "Lines":
                    property = BuiltInDocumentProperty.Lines;
                    break;
                case "Paragraphs":
                    property = BuiltInDocumentProperty.Paragraphs;
                    break;
                default:
                    continue;
            }
            var value = element.Value;
            if (!string.IsNullOrEmpty(value))
            {
                document.GetDocumentProperties().Z()[property] = value;
            }
        }
    }
    /// <summary>
    /// Reads typed custom properties. A property is skipped when its name is blank, its first child
    /// element is missing or empty, or its value fails to parse, so an earlier value for the same
    /// name stays in place.
    /// </summary>
    private void ReadCustomProperties(XDocument xml)
    {
        var root = xml.Root;

        if (root == null)
        {
            return;
        }
        var customNamespace = (XNamespace)"http://schemas.openxmlformats.org/officeDocument/2006/docPropsCustom";
        var properties = document.GetDocumentProperties().joi();
        // Only property elements in the custom-properties namespace are read; other children of
        // the root are ignored.
        foreach (var property in root.Elements(customNamespace + "property"))
        {
            var name = XmlAttributeConverter.ReadAttributeByName<string>(property, "name");
            if (string.IsNullOrWhiteSpace(name))
            {
                continue;
            }
            // The value's type comes from the local name of the first child element, for example
            // i4 or r8.
            var valueElement = property.Elements().FirstOrDefault();
            if (valueElement == null || string.IsNullOrEmpty(valueElement.Value))
            {
                continue;
            }
            var valueType = valueElement.Name.LocalName;
            int intValue;
            switch (valueType)
            {
                // int.TryParse without a provider uses the current culture, whereas r8 below uses
                // numberFormat.
                case "i4":
                    if (!int.TryParse(valueElement.Value, out intValue))
                    {
                        continue;
                    }

                    properties[name] = intValue;
                    break;
                case "r8":
                    double doubleValue;
                    if (!double.TryParse(valueElement.Value, NumberStyles.Number, numberFormat, out doubleValue))
                    {
                        continue;
                    }

                    properties[name] = doubleValue;
                    break;
                case "filetime":
                    DateTime dateValue;
                    // DateTime.TryParse here also depends on the current culture and gives the
                    // parsed value whatever Kind the input implies.
                    if (!DateTime.TryParse(valueElement.Value, out dateValue))
                    {
                        continue;
                    }

                    properties[name] = dateValue;
                    break;
                case "bool":
                    // Only the exact strings "1" and "true" give true; every other text, including
                    // "True", is stored as false.
                    properties[name] = valueElement.Value == "1" || valueElement.Value == "true";
                    break;
                // Other types are stored as plain strings only when the local name equals the one
                // embedded string; all remaining types are ignored.
                default:
                    if (valueType == EmbeddedStrings.GetString(-1351922126))
                    {
                        properties[name] = valueElement.Value;
                    }
                    break;
            }
        }
    }
}
