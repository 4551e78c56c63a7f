/*
 * Builds the document model from WordprocessingML XML. ReadBlocks walks the block-level elements
 * of a BlockContext and sends paragraphs to ReadParagraph and tables to ReadTable; it handles
 * content controls, bookmarks, move-range ends, embedded chunks and preserved elements itself.
 * Every reader shares the stack r of BlockCollections: new blocks go into the top collection, and
 * a caller pushes its target collection before calling ReadBlocks and pops it afterwards if it is
 * still on top. ReadParagraph can end a section, which clears r and pushes the new section's
 * blocks. ReadTextBoxContent and ReadHeaderFooterPart reuse ReadBlocks, and the three property
 * readers copy package property parts into document.Properties.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Lists;
using PrivovanSoft.Document.Tables;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class DocxReader : DocumentLoaderBase
{
    /// <summary>
    /// Returns the paragraph it added, or null when index/TOC fields took up all of its inlines;
    /// ReadBlocks uses null to keep pending bookmark starts for the next block. endParaElem is
    /// passed through to the ContentReader.
    /// </summary>
    private Paragraph ReadParagraph(XElement pElem, AltNodeResult endParaElem)
    {
        var paragraph = new Paragraph(document);
        #region paragraph reader
        // The ContentReader gathers everything the paragraph element carries: its inlines,
        // paragraph, frame and mark formatting, revision, list format and any section properties.
        var clss = new ContentReader(this, pElem, endParaElem);
        Z(clss, paragraph.Inlines, null);
        // add paragraphFormatting
        paragraph.ParagraphFormat = clss.GetParagraphFormat().Clone();
        paragraph.Z(clss.GetFrameFormat().Z());

        //Revision Paragraph
        var revisionParagraphFormatting = clss.GetRevision();
        if (revisionParagraphFormatting != null)
        {
            // A move revision is attached only while a move range of the same type is open in
            // activeRevisionGroup; otherwise it is dropped.
            if (revisionParagraphFormatting.RevisionType == RevisionType.MovedFrom || revisionParagraphFormatting.RevisionType == RevisionType.MovedTo)
            {
                if (activeRevisionGroup != null && revisionParagraphFormatting.Group.RevisionType == activeRevisionGroup.RevisionType)
                {
                    // Joins the paragraph's move revision to the open range's group, so the
                    // paragraph and the moved runs share one group.
                    revisionParagraphFormatting.Z(activeRevisionGroup);
                    paragraph.Z(revisionParagraphFormatting.Z());
                }
            }
            else
            {
                // For other revision types, the paragraph mark reuses the Group of the last
                // inline's revision when the types match. For example, an inserted paragraph whose
                // last run is also an insertion ends up in one group with that run.
                var tempValue = paragraph.Inlines.OfType<Inline>().LastOrDefault()?.Z();
                if (tempValue != null && tempValue.RevisionType == revisionParagraphFormatting.RevisionType)
                    revisionParagraphFormatting.Z(tempValue.Group);
                paragraph.Z(revisionParagraphFormatting.Z());
            }
        }
        // add RunProperties of paragraph mark
        if (clss.GetResultCharFormat() != null)
        {
            paragraph.CharacterFormatForParagraphMark = clss.GetResultCharFormat().Clone();
        }
        // add ListFormat
        if (clss.GetListFormat() != null)
        {
            paragraph.ListFormat = clss.GetListFormat();
        }
        // Captured before any section change so that the paragraph carrying the section properties
        // lands in the section it ends, not in the new one pushed below.
        BlockCollection blocks = r.Peek();
        // add SectionLayout
        if (clss.GetStyleState() != null)
        {
            // remove ListFormat if paragraph has empty content
            var section = r.Last().Z() as Section;
            // Only runs when the value from r.Last() is a Section, so no section break happens
            // inside a table cell, content control or text box.
            if (section != null)
            {
                // ListFormat is expected to be non-null here.
                if (paragraph.ListFormat.IsList)
                {
                    // A list paragraph with no inline that matches HasSpecialInlineFlag loses its
                    // list formatting, so a bare section-break mark shows no bullet or number.
                    if (!paragraph.Inlines.Any(PredicateCache.Instance.HasSpecialInlineFlag))
                    {
                        paragraph.ListFormat = new ListFormat();
                        paragraph.ListFormat.ListLevelNumber = 0;
                    }
                }

                // The page setup is cloned, so later edits to the style state do not reach this
                // section.
                section.PageSetup = clss.GetStyleState().Z().Clone();
                section.u(clss.GetStyleState().jzw().jhf());
                section.Z(clss.GetStyleState().u().jhf());

                // Copies the headers/footers defined with this section's properties, cloned
                // deeply.
                foreach (HeaderFooter currentHeaderFooter in clss.GetStyleState().jzv())
                {
                    section.HeadersFooters.Add(currentHeaderFooter.Clone(true));
                }
                // Each header/footer type the section lacks is inherited from the previous
                // section. For example, if section 1 has a default header and a first-page footer
                // and section 2 defines only a default header, section 2 gets a copy of the
                // first-page footer.
                if (section.PreviousSibling != null)
                {
                    foreach (HeaderFooter currentHeaderFooter in (section.PreviousSibling as Section).HeadersFooters)
                    {
                        if (section.HeadersFooters[currentHeaderFooter.HeaderFooterType] == null)
                            section.HeadersFooters.Add(currentHeaderFooter.Clone(true));
                    }
                }
                // Starts a new section: the stack now holds only that section's blocks. The blocks
                // variable still points at the old collection.
                r.Clear();
                r.Push(AddSection().Blocks);
            }
        }
        #endregion
        // fields TOC
        Field fieldTOC = null;
        TableOfEntries TOC = null;
        // Each pass lifts the first index/TOC field out of the paragraph into its own
        // TableOfEntries block, placed before the paragraph. For example, [TOC field, run] adds
        // the TOC and then the paragraph holding only the run. A paragraph holding only [TOC
        // field] adds just the TOC and returns null.
        do
        {
            fieldTOC = paragraph.Inlines.FirstOrDefault(PredicateCache.Instance.IsIndexOrTocField) as Field;
            if (fieldTOC == null)
            {
                // add paragraph to document
                blocks.Add(paragraph);
                return paragraph;
            }

            // The new block keeps the field's type and instruction text.
            TOC = new TableOfEntries(document, fieldTOC.FieldType);
            TOC.InstructionText = fieldTOC.GetInstructionText();

            // Each result inline of the field becomes its own entry paragraph, deep-cloned into
            // the document.
            foreach (Inline entryElement in fieldTOC.ResultInlines)
            {
                TOC.Entries.Add(new Paragraph(document, entryElement.Clone(true)));
            }
            blocks.Add(TOC);
            // Removing the field means the next FirstOrDefault finds the next such field, and the
            // loop ends.
            paragraph.Inlines.Remove(fieldTOC);
        } while (paragraph.Inlines.Count != 0);

        // The paragraph became empty after its fields were taken out, so it is not added.
        return null;
    }

    /// <summary>
    /// Reads rows, column definitions, width and preserved elements in document order. It resolves
    /// vertical and horizontal cell merges, then adds the finished table to the top collection of
    /// r.
    /// </summary>
    private Table ReadTable(XElement tblElem)
    {
        Table table = new Table(document);
        var propsReader = new TableContext(this, tblElem);

        // Maps a grid column index to the cell that started a vertical merge in that column. It
        // lives across rows, so continue cells in later rows can find their start cell.
        var columnsBelongingToCell = new Dictionary<int, TableCell>();
        while (propsReader.GetCurrentElement() != null)
        {
            TableCell tableCell = null;

            XElement rtfElem = propsReader.GetCurrentElement();
            switch (rtfElem.Name.LocalName)
            {
                case string name when name == StringTable.Z(-1806755627) /* "tr" */:
                    #region row
                    var row = new TableRow(document);
                    var rowReader = new TableRowContext(this, rtfElem);
                    // Holds the current grid column, not a row number. It starts after the columns
                    // skipped by GridBefore; for example, GridBefore 2 makes the first cell sit at
                    // column 2.
                    var numberOfRow = rowReader.GetRowFormat().GridBefore;

                    // Set by a horizontal-merge start cell. It stays true across the continue
                    // cells merged into that start cell.
                    bool IsPreviousCellHorizontalMergeContinue = false;
                    while (rowReader.GetCurrentElement() != null)
                    {
                        XElement tcElem = rowReader.GetCurrentElement();
                        if (tcElem.Name.LocalName == StringTable.Z(-1806848094) /* "tc" */)
                        {
                            #region cell
                            tableCell = new TableCell(document);
                            var cellReader = new BlockContext(this, tcElem);
                            var cellFormat = cellReader.GetResultNode();
                            // A cell without properties is read with default cell formatting.
                            if (cellFormat == null)
                                cellFormat = new CellFormatBuilder();

                            tableCell.CellFormat = cellFormat.Z().Clone();
                            // ColumnSpan is at least 1, even when kqr() gives 0 or a negative
                            // value.
                            tableCell.ColumnSpan = Math.Max(1, cellFormat.kqr());

                            if (rowReader.GetTableFormat() != null)
                            {
                                TableFormat tableFormat = rowReader.GetTableFormat();

                                // take the table borders that the cell does not define itself
                                var tableRowBorders = tableFormat.Borders;
                                var cellBorders = tableCell.CellFormat.Borders;
                                // Each border the table format sets but the cell does not is
                                // copied into the cell. A None style becomes Nil, keeping color,
                                // width and spacing, so the cell border stays explicitly empty.
                                foreach (SingleBorderType borderName in tableRowBorders.SupportedBorderTypes)
                                {
                                    SingleBorder? tableRowborder = tableRowBorders.Z(borderName);
                                    if (tableRowborder.HasValue)
                                    {
                                        if (!(cellBorders.Z(borderName).HasValue))
                                        {
                                            if (tableRowborder.Value.Style == BorderStyle.None)
                                                tableRowborder = new SingleBorder(BorderStyle.Nil, tableRowborder.Value.Color, tableRowborder.Value.Width, tableRowborder.Value.Spacing);
                                            cellBorders.Z(borderName, tableRowborder.Value);
                                        }
                                    }
                                }
                                // Table-level values named C and U fill in the cell's background
                                // color and padding only when the cell does not set its own.
                                if (tableFormat.Z().C.HasValue && !tableCell.CellFormat.Z().eco.HasValue)
                                {
                                    tableCell.CellFormat.BackgroundColor = tableFormat.Z().C.Value;
                                }
                                if (tableFormat.Z().U.HasValue && !tableCell.CellFormat.Z().C.HasValue)
                                {
                                    tableCell.CellFormat.Padding = tableFormat.Z().U.Value;
                                }
                            }

                            bool isPreviousCellVerticalMergeContinue = false;
                            // Vertical merge: Start records this cell for its column, and Continue
                            // adds one to the recorded cell's RowSpan. For example, a start in row
                            // 1 followed by continues in rows 2 and 3 gives the start cell two
                            // extra rows. Any other mode ends the merge in that column.
                            switch (cellFormat.kqq())
                            {
                                case CellMergeMode.Start:
                                    columnsBelongingToCell[numberOfRow] = tableCell;
                                    break;
                                // A continue cell with no recorded start does not change RowSpan
                                // and is read like an ordinary cell.
                                case CellMergeMode.Continue:
                                    if (columnsBelongingToCell.ContainsKey(numberOfRow))
                                    {
                                        columnsBelongingToCell[numberOfRow].RowSpan++;
                                        isPreviousCellVerticalMergeContinue = true;
                                    }
                                    break;
                                default:
                                    columnsBelongingToCell.Remove(numberOfRow);
                                    break;
                            }
                            // Advances by the span, clamped to at least one like ColumnSpan
                            // above.
                            numberOfRow += Math.Max(1, cellFormat.kqr());
                            // for horizontal merge (ColumnSpan)
                            if (cellFormat.u() == CellMergeMode.Continue && IsPreviousCellHorizontalMergeContinue)
                            {
                                if (row.Cells.Count > 0)
                                {
                                    row.Cells[row.Cells.Count - 1].ColumnSpan++;
                                }
                                // Needed because continue skips the Advance at the end of the loop
                                // body.
                                rowReader.Advance();
                                continue;
                            }
                            IsPreviousCellHorizontalMergeContinue = cellFormat.u() == CellMergeMode.Start;

                            // Continue cells of a vertical merge are still added to the row, but
                            // their content is not read.
                            if (!isPreviousCellVerticalMergeContinue)
                            {
                                // add content to cell
                                BlockCollection blocks;
                                // Content that belongs to the row's content control goes into a
                                // deep clone of that control, placed inside the cell.
                                if (rowReader.GetContentControl() != null)
                                {
                                    var tempValue = rowReader.GetContentControl().Clone(true);
                                    tableCell.Blocks.Add(tempValue);
                                    blocks = tempValue.Blocks;
                                }
                                else
                                {
                                    blocks = tableCell.Blocks;
                                }
                                // The pop is conditional because a section change inside
                                // ReadBlocks can clear the stack, and then blocks is no longer on
                                // top.
                                r.Push(blocks);
                                ReadBlocks(cellReader);
                                if (r.Peek() == blocks)
                                    r.Pop();
                            }

                            row.Cells.Add(tableCell);
                            #endregion
                        }
                        rowReader.Advance();
                    }

                    row.RowFormat = rowReader.GetRowFormat().Clone();
                    table.Rows.Add(row);
                    #endregion
                    break;
                // Column definitions are read into table.Columns.
                case string name when name == StringTable.Z(-1806848066):
                    ReadTableColumns(rtfElem, table.Columns);
                    break;
                // Sets the preferred width on the table format that is cloned onto the table after
                // the loop.
                case string name when name == StringTable.Z(-1806847560):
                    propsReader.GetTableFormat().PreferredWidth = ValueConverter.ReadElement<TableWidth>(rtfElem, WordNamespaces.gje);
                    break;
                // A preserved element is copied, style names are applied, and it is appended as a
                // PreservedInline to the last paragraph of the last cell of the last row. At least
                // one row must already have been read; if the last block is not a paragraph, the
                // element is dropped.
                case string name when name == StringTable.Z(-1806848080):
                    {
                        #region add element to the last paragraph of the last row
                        var lastRow = table.Rows.Last();
                        XElement changedXElement = new XElement(rtfElem);
                        ApplyStyleNames(changedXElement);

                        var wpElementReader = new RelationshipXmlContent(documentPart, changedXElement);
                        (lastRow.Cells.Last().Blocks.Last() as Paragraph)?.Inlines.Add(new PreservedInline(this.document, wpElementReader));
                        #endregion
                    }
                    break;
            }
            propsReader.Advance();
        }

        // add TableFormat
        table.TableFormat = propsReader.GetTableFormat().Clone();
        // The table format is applied only after all rows and properties have been read, so values
        // set during the loop, such as PreferredWidth, are included.
        table.Z(propsReader.GetPositioning().Z());
        r.Peek().Add(table);
        return table;
    }

    /// <summary>
    /// Entries above the stack depth seen at the start are popped at the end. Nested readers
    /// therefore leave r as they found it, unless a section change shrank the stack.
    /// </summary>
    private void ReadBlocks(BlockContext paragrapghReader)
    {
        int pushed = r.Count;

        // Holds the ids of bookmark starts seen between blocks. They are inserted at the start of
        // the next block's first paragraph.
        var bookmarksStarts = new List<string>();

        {
            // Holds the block most recently added at this level, so a bookmark end between blocks
            // can be appended to its last paragraph.
            Block startElement = null;
            // add Block Content
            while (paragrapghReader.GetCurrentElement() != null)
            {
                //get block element from paragraphReader
                XElement blockElem = paragrapghReader.GetCurrentElement();

                switch (blockElem.Name.LocalName)
                {
                    case string name when name == StringTable.Z(-1806731161):
                        { // if element paragraph case
                            // The collection is captured before ReadParagraph, which may push a
                            // new section; LastOrDefault then picks the paragraph or TOC block
                            // just added.
                            BlockCollection collc = r.Peek();
                            var cm = ReadParagraph(blockElem, paragrapghReader.GetBaseResultNode());
                            startElement = collc.LastOrDefault();

                            if (cm != null && bookmarksStarts.Count > 0)
                            {
                                // Insert(i) keeps the pending starts in the order they were seen,
                                // ahead of the paragraph's own inlines.
                                for (int i = 0; i < bookmarksStarts.Count; i++)
                                {
                                    var bookmarkStart = new BookmarkStart(document, bookmarkMap[bookmarksStarts[i]]);
                                    cm.Inlines.Insert(i, bookmarkStart);
                                }
                                bookmarksStarts.Clear();
                            }
                        }
                        break;
                    case string name when name == StringTable.Z(-1806848789):
                        // The table is read only when the check on the top collection for
                        // ElementType.Table passes; otherwise the element is skipped.
                        if (r.Peek().Z(ElementType.Table))
                        {
                            { // if element table case
                                Block tbl = ReadTable(blockElem);
                                startElement = tbl;

                                // If the table has no paragraph, the pending starts are cleared
                                // anyway and so dropped.
                                if (bookmarksStarts.Count > 0)
                                {
                                    Paragraph paragraph = tbl.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                                    if (paragraph != null)
                                    {
                                        for (int i = 0; i < bookmarksStarts.Count; i++)
                                        {
                                            var bookmarkStart = new BookmarkStart(document, bookmarkMap[bookmarksStarts[i]]);
                                            paragraph.Inlines.Insert(i, bookmarkStart);
                                        }
                                    }
                                    bookmarksStarts.Clear();
                                }
                            }
                        }
                        break;
                    case string name when name == StringTable.Z(-1806858729):
                        if (r.Peek().Z(ElementType.BlockContentControl))
                        {
                            { // CC
                                // Starts as PlainText; the properties child, when present, sets
                                // the real control type through ParseContentControlType.
                                var blockCC = new BlockContentControl(document, ContentControlType.PlainText);
                                r.Peek().Add(blockCC);
                                startElement = blockCC;

                                var content_el = XmlHelper.jhz(blockElem, XName.Get(StringTable.Z(-1806858636), WordNamespaces.gje.NamespaceName)) as XElement;
                                if (content_el != null)
                                {
                                    blockCC.Z(ParseContentControlType(content_el, blockCC.Properties));
                                }

                                // reader
                                var cont_el = XmlHelper.jhz(blockElem, XName.Get(StringTable.Z(-1806858648), WordNamespaces.gje.NamespaceName)) as XElement;
                                if (cont_el != null)
                                {
                                    // The content child is read into the control's own block
                                    // collection by a nested ReadBlocks.
                                    r.Push(blockCC.Blocks);
                                    var paragrapghRdr = new BlockContext(this, cont_el);
                                    ReadBlocks(paragrapghRdr);
                                    // For a combo box or drop-down with no selected item, picks
                                    // the first list item whose display name matches the control's
                                    // text with CR/LF trimmed. If none matches, the selection
                                    // stays null.
                                    if (blockCC.ContentControlType == ContentControlType.ComboBox || blockCC.ContentControlType == ContentControlType.DropDownList)
                                    {
                                        if (blockCC.Properties.SelectedListItem == null)
                                        {
                                            var m = new ContentControlItemContext() { DisplayName = blockCC.Content.ToString().Trim(new[] { '\r', '\n' }) };
                                            blockCC.Properties.SelectedListItem = blockCC.Properties.ListItems.FirstOrDefault(m.MatchesDisplayName);
                                        }
                                    }
                                    if (r.Peek() == blockCC.Blocks)
                                        r.Pop();
                                }

                                if (bookmarksStarts.Count > 0)
                                {
                                    Paragraph para = blockCC.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                                    if (para != null)
                                    {
                                        for (int i = 0; i < bookmarksStarts.Count; i++)
                                        {
                                            var bookmarkStart = new BookmarkStart(document, bookmarkMap[bookmarksStarts[i]]);
                                            para.Inlines.Insert(i, bookmarkStart);
                                        }
                                    }
                                    bookmarksStarts.Clear();
                                }
                            }
                        }
                        break;
                    // Registers a pending bookmark start when both the id and the name are
                    // non-empty and no bookmark with that name already exists in the document.
                    // bookmarkMap is a field, so an end read in another nested ReadBlocks can
                    // still find it.
                    case string name when name == StringTable.Z(-1806848674):
                        {
                            var val1 = ValueConverter.ReadAttribute<string>(blockElem, WordNamespaces.gje, StringTable.Z(-1806739637) /* "id" */);
                            var val2 = ValueConverter.ReadAttribute<string>(blockElem, WordNamespaces.gje, StringTable.Z(-1806740058) /* "name" */);
                            if (string.IsNullOrEmpty(val1) || string.IsNullOrEmpty(val2))
                                break;

                            if (document.Bookmarks[val2] != null)
                            {
                                break;
                            }

                            bookmarkMap[val1] = val2;
                            bookmarksStarts.Add(val1);
                        }
                        break;
                    case string name when name == StringTable.Z(-1806848694):
                        {
                            var val = ValueConverter.ReadAttribute<string>(blockElem, WordNamespaces.gje, StringTable.Z(-1806739637) /* "id" */);
                            // Ends whose id was never registered are ignored.
                            if (string.IsNullOrEmpty(val) || !bookmarkMap.ContainsKey(val))
                                break;
                            int index = bookmarksStarts.IndexOf(val);
                            // If the start is still pending, no block lies between start and end,
                            // and the bookmark is dropped entirely.
                            if (index == -1)
                            {
                                if (startElement != null)
                                {
                                    BookmarkEnd bookmarkEnd = new BookmarkEnd(document, bookmarkMap[val]);
                                    Paragraph startParagraph;
                                    // Otherwise the end goes after the last block read: the block
                                    // itself if it is a paragraph, or else its last nested
                                    // paragraph.
                                    if (startElement is Paragraph)
                                        startParagraph = (Paragraph)startElement;
                                    else
                                        startParagraph = startElement.GetChildElements(true, ElementType.Paragraph).LastOrDefault() as Paragraph;
                                    if (startParagraph != null)
                                        startParagraph.Inlines.Add(bookmarkEnd);
                                }
                            }
                            else
                            {
                                bookmarksStarts.RemoveAt(index);
                            }

                        }
                        break;
                    //begin - Revision
                    case string name when name == StringTable.Z(-1806848824):
                        {
                            // A move-from range end must close the open move-from range with the
                            // same id; any mismatch stops loading with an IOException. For
                            // example, an open group with id 5 and an end with id 6 throws.
                            if (activeRevisionGroup == null || ValueConverter.ReadAttribute<int>(blockElem, WordNamespaces.gje, StringTable.Z(-1806739637) /* "id" */) != activeRevisionId || activeRevisionGroup.RevisionType != RevisionType.MovedFrom)
                                throw new IOException();
                            // Closing the range means later move revisions are no longer attached
                            // in ReadParagraph.
                            activeRevisionGroup = null;
                            activeRevisionId = -1;
                        }
                        break;
                    case string name when name == StringTable.Z(-1806848998):
                        {
                            // Same check for a move-to range end.
                            if (activeRevisionGroup == null || ValueConverter.ReadAttribute<int>(blockElem, WordNamespaces.gje, StringTable.Z(-1806739637) /* "id" */) != activeRevisionId || activeRevisionGroup.RevisionType != RevisionType.MovedTo)
                                throw new IOException();
                            activeRevisionGroup = null;
                            activeRevisionId = -1;

                        }
                        break;
                    //end - Revision
                    case string name when name == StringTable.Z(-1806849527):
                        {
                            // Blocks of every section of the loaded document are imported into
                            // this document and added to the top collection. The top collection's
                            // supported element types are passed to Blocks.Z.
                            var destinationDocument = LoadEmbeddedDocument(blockElem);
                            // A chunk that did not load adds nothing.
                            if (destinationDocument == null)
                                break;
                            var pushCollection = r.Peek();
                            var types = pushCollection.SupportedElementTypes.ToArray();
                            foreach (Section destinationSection in destinationDocument.Sections)
                            {
                                foreach (Block block in destinationSection.Blocks.Z(false, types))
                                {
                                    var blockChild = document.Import(block, true);
                                    pushCollection.Add(blockChild);
                                    // The last imported block becomes the anchor for a following
                                    // bookmark end.
                                    startElement = blockChild;
                                }
                            }
                        }
                        break;
                    case string name when name == StringTable.Z(-1806848080):
                        {
                            // A preserved element is attached to the last block at this level only
                            // when that block is a paragraph; otherwise it is dropped.
                            startElement = r.Peek().LastOrDefault();
                            XElement wpElem = new XElement(blockElem);
                            ApplyStyleNames(wpElem);
                            RelationshipXmlContent paragraphCoreReader = new RelationshipXmlContent(documentPart, wpElem);
                            var para = startElement as Paragraph;
                            para?.Inlines.Add(new PreservedInline(this.document, paragraphCoreReader));
                        }
                        break;
                }
                // Cases that match nothing fall through here, so unknown elements are skipped.
                paragrapghReader.AdvanceToNextElement();
            }
        }
        // close elements, pop pushed collections
        while (r.Count > pushed)
            r.Pop();
    }

    /// <summary>
    /// Looks for the expected child element and returns unchanged if it is missing. Otherwise it
    /// replaces the shape's blocks with the blocks read from that child.
    /// </summary>
    private void ReadTextBoxContent(XElement textBoxElem, ShapeText shapeTextElem)
    {
        textBoxElem = XmlHelper.jhz(textBoxElem, XName.Get(StringTable.Z(-1806848103), WordNamespaces.gje.NamespaceName)) as XElement;
        if (textBoxElem == null)
            return;

        // Existing blocks are cleared first, so reading the same shape twice does not duplicate
        // its content.
        shapeTextElem.Blocks.Clear();
        r.Push(shapeTextElem.Blocks);
        var reader = new BlockContext(this, textBoxElem);
        ReadBlocks(reader);
        if (r.Peek() == shapeTextElem.Blocks)
            r.Pop();
    }

    /// <summary>
    /// Returns null when the part has no root element. Every header/footer is created as
    /// FooterDefault here.
    /// </summary>
    private HeaderFooter ReadHeaderFooterPart(PackagePart part)
    {
        // read XML
        HeaderFooter headerFooter = null;
        using (Stream stream = part.GetStream())
        {
            var xmlDoc = XDocument.Load(stream);
            if (xmlDoc.Root != null)
            {
                headerFooter = new HeaderFooter(document, HeaderFooterType.FooterDefault);
                // Clears the whole stack and leaves the header/footer's blocks on it afterwards.
                // It must not run while a body collection is still needed on r.
                r.Clear();
                r.Push(headerFooter.Blocks);
                var paragraphReader = new BlockContext(this, xmlDoc.Root);
                ReadBlocks(paragraphReader);
            }
        }
        return headerFooter;
    }

    /// <summary>
    /// Matches children by local name only; empty values are skipped. Each value, dates included,
    /// is stored as its raw string.
    /// </summary>
    private void ReadCoreProperties(XDocument coreXml)
    {
        XElement rootNode = coreXml.Root;
        if (rootNode == null)
            return;

        foreach (XElement docProp in rootNode.Elements())
        {
            BuiltInDocumentProperty? prop = null;
            switch (docProp.Name.LocalName)
            {
                case string name when name == StringTable.Z(-1806740214) /* "title" */:
                    prop = BuiltInDocumentProperty.Title;
                    break;
                case string name when name == StringTable.Z(-1806853021) /* "creator" */:
                    prop = BuiltInDocumentProperty.Author;
                    break;
                case string name when name == StringTable.Z(-1806853007) /* "subject" */:
                    prop = BuiltInDocumentProperty.Subject;
                    break;
                // These two names are mapped to Comments and DateContentCreated.
                case string name when name == StringTable.Z(-1806852098):
                    prop = BuiltInDocumentProperty.Comments;
                    break;
                case string name when name == StringTable.Z(-1806852196) /* "modified" */:
                    prop = BuiltInDocumentProperty.DateLastSaved;
                    break;
                case string name when name == StringTable.Z(-1806853035):
                    prop = BuiltInDocumentProperty.DateContentCreated;
                    break;
                case string name when name == StringTable.Z(-1806852211) /* "category" */:
                    prop = BuiltInDocumentProperty.Category;
                    break;
                case string name when name == StringTable.Z(-1806852137) /* "contentStatus" */:
                    prop = BuiltInDocumentProperty.Status;
                    break;
                case string name when name == StringTable.Z(-1806852181) /* "keywords" */:
                    prop = BuiltInDocumentProperty.Keywords;
                    break;
                case string name when name == StringTable.Z(-1806852116) /* "lastModifiedBy" */:
                    prop = BuiltInDocumentProperty.LastSavedBy;
                    break;
            }

            if (prop != null)
            {
                string val = docProp.Value;
                if (!string.IsNullOrEmpty(val))
                    document.Properties.BuiltIn[prop.Value] = val;
            }
        }
    }

    /// <summary>
    /// Each property needs a non-blank name attribute, and its first child holds the typed value.
    /// Properties with an empty value, an unknown type or a value that does not parse are skipped,
    /// and a later property with the same name overwrites an earlier one.
    /// </summary>
    private void ReadCustomProperties(XDocument customXml)
    {
        XElement rootNode = customXml.Root;
        if (rootNode == null)
            return;

        var ns = (XNamespace)StringTable.Z(-1806848138) /* "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties" */;
        CustomDocumentPropertiesDictionary customProps = document.Properties.Custom;
        foreach (XElement propNode in rootNode.Elements(ns + StringTable.Z(-1806848344) /* "property" */))
        {
            string id = ValueConverter.ReadAttributeByName<string>(propNode, StringTable.Z(-1806740058) /* "name" */);
            if (string.IsNullOrWhiteSpace(id))
                continue;

            XElement valNode = propNode.Elements().FirstOrDefault();
            if (valNode == null || string.IsNullOrEmpty(valNode.Value))
                continue;

            switch (valNode.Name.LocalName)
            {
                case string name when name == StringTable.Z(-1806848359) /* "i4" */:
                    {
                        int val;
                        // Parsed with the current culture.
                        if (!int.TryParse(valNode.Value, out val))
                            break;

                        customProps[id] = val;
                    }
                    break;
                case string name when name == StringTable.Z(-1806848368) /* "r8" */:
                    {
                        double val;
                        // Uses numberFormat and NumberStyles.Number, so thousands separators are
                        // accepted. For example, "1,234.5" gives 1234.5 if numberFormat uses those
                        // separators.
                        if (!double.TryParse(valNode.Value, NumberStyles.Number, numberFormat, out val))
                            break;

                        customProps[id] = val;
                    }
                    break;
                case string name when name == StringTable.Z(-1806848377) /* "filetime" */:
                    {
                        DateTime val;
                        // Parsed with the current culture, the same as the int case.
                        if (!DateTime.TryParse(valNode.Value, out val))
                            break;

                        customProps[id] = val;
                    }
                    break;
                case string name when name == StringTable.Z(-1806848264) /* "bool" */:
                    {
                        // Only the exact strings "true" and "1" give true; "TRUE" or "0" give
                        // false.
                        bool val = valNode.Value == StringTable.Z(-1806729363) /* "true" */ || valNode.Value == StringTable.Z(-1806855287) /* "1" */;
                        customProps[id] = val;
                    }
                    break;
                case string name when name == StringTable.Z(-1806848275) /* "lpwstr" */:
                    customProps[id] = valNode.Value;
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same rules as ReadCoreProperties for this part. Counts such as Pages or Words are
    /// stored as their raw strings, not as numbers.
    /// </summary>
    private void ReadExtendedProperties(XDocument extendedXml)
    {
        XElement rootNode = extendedXml.Root;
        if (rootNode == null)
            return;

        foreach (XElement docProp in rootNode.Elements())
        {
            BuiltInDocumentProperty? prop = null;
            switch (docProp.Name.LocalName)
            {
                case string name when name == StringTable.Z(-1806848121) /* "Manager" */:
                    prop = BuiltInDocumentProperty.Manager;
                    break;
                case string name when name == StringTable.Z(-1806848007) /* "Company" */:
                    prop = BuiltInDocumentProperty.Company;
                    break;
                case string name when name == StringTable.Z(-1806848021) /* "HyperlinkBase" */:
                    prop = BuiltInDocumentProperty.HyperlinkBase;
                    break;
                case string name when name == StringTable.Z(-1806848239) /* "CharactersWithSpaces" */:
                    prop = BuiltInDocumentProperty.CharactersWithSpaces;
                    break;
                case string name when name == StringTable.Z(-1806848222) /* "Paragraphs" */:
                    prop = BuiltInDocumentProperty.Paragraphs;
                    break;
                case string name when name == StringTable.Z(-1806848193) /* "Lines" */:
                    prop = BuiltInDocumentProperty.Lines;
                    break;
                case string name when name == StringTable.Z(-1806848205) /* "Characters" */:
                    prop = BuiltInDocumentProperty.Characters;
                    break;
                case string name when name == StringTable.Z(-1806848053) /* "Words" */:
                    prop = BuiltInDocumentProperty.Words;
                    break;
                case string name when name == StringTable.Z(-1806848041) /* "Pages" */:
                    prop = BuiltInDocumentProperty.Pages;
                    break;
            }

            if (prop != null)
            {
                string val = docProp.Value;
                if (!string.IsNullOrEmpty(val))
                    document.Properties.BuiltIn[prop.Value] = val;
            }
        }
    }
}
