/*
 * Converts WordprocessingML elements into the document model: block-level content (paragraphs,
 * tables, content controls, imported chunks) and the inline content inside them (runs, fields,
 * notes, bookmarks, hyperlinks, special characters). The block parsers share the reader-wide stack
 * _bcStack and always add each new block to the collection on its top. ParseBlocks dispatches each
 * element to ParseParagraph, ParseTable or ParseBlockSdtElement. Those call ParseInlines, and
 * table cells call ParseBlocks again. Entry points such as ParseHeaderFooter and
 * ParseShapeTextContent push a target collection before they start. Bookmark ids are kept in
 * _bookmarks from start to end, and complex fields and section breaks can push or pop _bcStack
 * while inlines are being read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.DocX
{
    #region DocXReader

    internal partial class DocXReader : IDocumentReader
    {
        #region Inline

        /// <summary>
        /// Walks the elements that the iterator yields and turns each one into an inline, or
        /// handles it directly. Complex fields span several runs, so a local stack of inline
        /// collections tracks where content goes. After a fldChar begin, content goes into the
        /// field's instruction inlines. After separate, it goes into the result inlines. After end,
        /// it goes back to the enclosing collection. Hyperlinks, simple fields and transparent
        /// wrappers such as smartTag, ins and nested p are handled by calling this method again on
        /// a new iterator.
        /// </summary>
        private void ParseInlines(InlineLevelIterator iter, InlineCollection inlines)
        {
            // The caller's collection stays at the bottom. Each complex field that is open pushes
            // one more entry, so nested fields resolve in last-in, first-out order.
            Stack<InlineCollection> fldInlineStack = new Stack<InlineCollection>();
            fldInlineStack.Push(inlines);

            // Set only when a note reference has customMarkFollows and the note was added. The
            // next element becomes the note's mark if it is text or sym. The reset at the end of
            // every pass limits this to the very next element that the iterator yields.
            Note notetoCustomMark = null;

            while (iter.Current != null)
            {
                // Read again on every pass because the fldChar cases push and pop the stack. A
                // field created at begin is therefore added to the outer collection, which was
                // peeked before its instruction collection was pushed.
                var inlineCollection = fldInlineStack.Peek();

                XElement node = iter.Current;
                // processed marks an element that was handled on purpose without producing an
                // inline, so the preservation branch at the bottom leaves it out. inline holds the
                // result, which is added once after the switch.
                bool processed = false; Inline inline = null;

                #region Run

                // A non-null Run means the current element is a child of a w:r, so the run's
                // character format applies. Otherwise the element sits directly in the paragraph
                // or in a container.
                if (iter.Run != null)
                {
                    switch (node.Name.LocalName)
                    {
                        case "t":
                            inline = ParseText(node);
                            // The text is stored as the pending note's custom mark and is not
                            // emitted as content, so the mark does not appear twice.
                            if (notetoCustomMark != null)
                            {
                                notetoCustomMark.CustomMark = ((Run)inline).Text;
                                inline = null;
                                processed = true;
                            }
                            else
                            {
                                ((Run)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            }
                            break;
                        case "instrText":
                            inline = ParseText(node);
                            ((Run)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;
                        case "fldChar":
                            // A fldChar without a fldCharType attribute is treated as a begin
                            // marker.
                            ST_FldCharType fldType = node.GetAttr<ST_FldCharType?>(xmlns.w, "fldCharType") ?? ST_FldCharType.Begin;
                            switch (fldType)
                            {
                                case ST_FldCharType.Begin:
                                    // The type starts as Unknown. EnsureFieldType works it out
                                    // later from the instruction text, once that text has been
                                    // collected.
                                    var field = new Field(_document, FieldType.Unknown);
                                    field.CharacterFormat = iter.CharacterFormat.Clone();

                                    // Form-field data (ffData) sits inside the begin fldChar and
                                    // is attached to the field here.
                                    var ffNode = node.Elements(XName.Get("ffData", xmlns.w.NamespaceName)).FirstOrDefault();
                                    if (ffNode != null)
                                    {
                                        field.FormData = this.ParseFieldData(field, ffNode);
                                    }

                                    // Pushed so that the following instrText runs land in the
                                    // field's instruction.
                                    fldInlineStack.Push(field.InstructionInlines);
                                    inline = field;
                                    break;
                                // Acts only when the top collection belongs to a complex field,
                                // that is, while its instruction is being read. Any other separate
                                // marker is consumed without effect.
                                case ST_FldCharType.Separate:
                                    var ic = fldInlineStack.Peek();
                                    if (ic.Parent is Field && ((Field)ic.Parent).IsComplex)
                                    {
                                        var field2 = (Field)ic.Parent;
                                        fldInlineStack.Pop();
                                        // The instruction is complete at this point, so the field
                                        // type can be resolved before the result is read.
                                        this.EnsureFieldType(field2);
                                        // Index, TOC, TOA and Bibliography fields become a
                                        // block-level TableOfEntries. Its Entries collection is
                                        // pushed on _bcStack, and ParseParagraph reads the top of
                                        // that stack only after ParseInlines returns. So the
                                        // paragraph holding this separate marker becomes an entry,
                                        // as do the paragraphs that follow until the end marker.
                                        if (field2.FieldType == FieldType.Index || field2.FieldType == FieldType.TOC ||
                                            field2.FieldType == FieldType.TOA || field2.FieldType == FieldType.Bibliography)
                                        {
                                            var toe2 = new TableOfEntries(_document, field2.FieldType);
                                            toe2.InstructionText = field2.GetInstructionText();
                                            _bcStack.Peek().Add(toe2);
                                            _bcStack.Push(toe2.Entries);
                                            // The field inline is removed from its paragraph
                                            // because the TableOfEntries block stands in for it.
                                            field2.ParentCollection.Remove(field2);
                                        }
                                        else
                                        {
                                            // For the other field types, the result runs that
                                            // follow go into the field's result inlines.
                                            fldInlineStack.Push(field2.ResultInlines);
                                        }
                                    }
                                    processed = true;
                                    break;
                                // Closes the innermost open field. If no separate marker came,
                                // this pops the instruction collection. Otherwise it pops the
                                // result collection.
                                case ST_FldCharType.End:
                                    var ic2 = fldInlineStack.Peek();
                                    if (ic2.Parent is Field)
                                    {
                                        var field4 = ic2.Parent as Field;
                                        if (field4.IsComplex)
                                        {
                                            EnsureFieldType(field4);
                                            fldInlineStack.Pop();

                                            // The entries collection is popped only if it is still
                                            // on top, so a mismatched end does not pop an
                                            // unrelated block collection.
                                            if ((field4.FieldType == FieldType.Index || field4.FieldType == FieldType.TOC ||
                                                    field4.FieldType == FieldType.TOA || field4.FieldType == FieldType.Bibliography) &&
                                                _bcStack.Peek().Parent is TableOfEntries)
                                            {
                                                _bcStack.Pop();
                                            }
                                        }
                                    }
                                    else if (_bcStack.Peek().Parent is TableOfEntries)
                                    {
                                        _bcStack.Pop();
                                    }
                                    processed = true;
                                    break;
                            }
                            break;
                        case "cr":
                            inline = new SpecialCharacter(_document, SpecialCharacterType.LineBreak);
                            ((SpecialCharacter)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;
                        case "tab":
                            inline = new SpecialCharacter(_document, SpecialCharacterType.Tab);
                            ((SpecialCharacter)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;
                        case "ptab":
                            // Each missing attribute falls back to a default: left alignment,
                            // relative to the margin, no leader.
                            var ptabAlignment = node.GetAttr<AbsolutePositionTabAlignment?>(xmlns.w, "alignment") ?? AbsolutePositionTabAlignment.Left;
                            var ptabRelativeTo = node.GetAttr<AbsolutePositionTabAnchor?>(xmlns.w, "relativeTo") ?? AbsolutePositionTabAnchor.Margin;
                            var ptabLeader = node.GetAttr<TabCharacterLeader?>(xmlns.w, "leader") ?? TabCharacterLeader.None;
                            inline = new AbsolutePositionTabCharacter(_document, ptabAlignment, ptabRelativeTo, ptabLeader);
                            ((AbsolutePositionTabCharacter)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;
                        case "br":
                            // Without a type attribute, a br is a plain line break.
                            var brType = node.GetAttr<SpecialCharacterType?>(xmlns.w, "type") ?? SpecialCharacterType.LineBreak;
                            inline = new SpecialCharacter(_document, brType);
                            ((SpecialCharacter)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;
                        case "sym":
                            // The char attribute is a hexadecimal code, parsed with the invariant
                            // culture; for example "41" gives 65. An empty or unparseable value
                            // yields no inline. processed then stays false, so the element can
                            // still be preserved as raw markup.
                            string fontName = node.GetAttr<string>(xmlns.w, "font");
                            string hex = node.GetAttr<string>(xmlns.w, "char");
                            int symbol = 0;
                            if (!string.IsNullOrEmpty(hex) &&
                                Int32.TryParse(hex, System.Globalization.NumberStyles.HexNumber,
                                               System.Globalization.CultureInfo.InvariantCulture, out symbol))
                            {
                                if (notetoCustomMark != null)
                                {
                                    notetoCustomMark.CustomMark = ((char)symbol).ToString();
                                    inline = null;
                                    processed = true;
                                }
                                else
                                {
                                    // The sym element's own font overrides the run's font, because
                                    // the code point only makes sense in that font.
                                    Run symRun = new Run(_document, (char)symbol);
                                    symRun.CharacterFormat = iter.CharacterFormat.Clone();
                                    if (!string.IsNullOrEmpty(fontName))
                                    {
                                        symRun.CharacterFormat.FontName = fontName;
                                    }
                                    inline = symRun;
                                }
                            }
                            break;
                        case "softHyphen":
                            // Soft hyphen, U+00AD.
                            inline = new Run(_document, '\u00AD');
                            ((Run)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;
                        case "noBreakHyphen":
                            // A non-breaking hyphen is stored as an ordinary hyphen-minus
                            // character, so its non-breaking property is not kept.
                            inline = new Run(_document, '-');
                            ((Run)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;

                        case "drawing":
                            // Only ShapeBase results get the run's formatting. A null result falls
                            // through to the preservation branch below.
                            inline = ParseDMLDrawing(node);
                            if (inline is ShapeBase)
                            {
                                ((ShapeBase)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            }
                            break;
                        case "pict":
                            // A VML pict can describe several shapes. Only the first one is kept.
                            inline = GetShape(node).FirstOrDefault() as ShapeBase;
                            if (inline is ShapeBase)
                            {
                                ((ShapeBase)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            }
                            break;
                        case "object":
                            inline = ParseObject(node);
                            if (inline is ShapeBase)
                            {
                                ((ShapeBase)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            }
                            break;

                        // The embedded content is loaded as a separate document. The inlines of
                        // every paragraph in it are imported into the current collection, and its
                        // paragraph boundaries are lost. The iterator is advanced here because
                        // continue skips the shared Next at the bottom.
                        case "altChunk":
                            notetoCustomMark = null;
                            DocumentCore dc = ParseExternalContent(node);
                            // A chunk that did not load adds nothing.
                            if (dc == null)
                            {
                                iter.Next();
                                continue;
                            }
                            // The element filter comes from the collection passed into this call,
                            // not from the field collection currently on top.
                            ElementType[] elementTypes = inlines.SupportedElementTypes.ToArray();
                            foreach (Section section in dc.Sections)
                            {
                                IEnumerable<Element> paragraphs = section.Blocks.GetElements(false, ElementType.Paragraph);
                                foreach (Paragraph paragraph in paragraphs)
                                {
                                    foreach (Inline item in paragraph.GetChildElements(false, elementTypes))
                                    {
                                        Inline inInline = _document.Import(item, true);
                                        inlineCollection.Add(inInline);
                                    }
                                }
                            }
                            iter.Next();
                            continue;

                        // A content control inside a run is handed off whole, and it writes into
                        // the current collection itself.
                        case "sdt":
                            notetoCustomMark = null;
                            this.ParseInlineSdtElement(node, inlineCollection);
                            iter.Next();
                            continue;

                        case "footnoteReference":
                            notetoCustomMark = null;
                            // The id is looked up among the notes already read from the notes
                            // part. An unknown or missing id drops the reference.
                            string footnoteId = node.GetAttr<string>(xmlns.w, "id");
                            bool footnoteCustomMark = node.GetAttr<bool>(xmlns.w, "customMarkFollows");
                            Note footnote;
                            if (!string.IsNullOrEmpty(footnoteId) && _footnotes.TryGetValue(footnoteId, out footnote))
                            {
                                //clone the note if it has been already cloned for another run
                                if (footnote.Parent != null) footnote = (Note)footnote.Clone(true);

                                // Each reference's note takes the formatting of the run that holds
                                // it.
                                footnote.CharacterFormat = iter.CharacterFormat.Clone();
                                inline = footnote;

                                //if custom marks are used, the next non-empty run contains the mark for this footnote
                                if (footnoteCustomMark)
                                {
                                    // The note is added right away, and continue skips the reset
                                    // of notetoCustomMark. If the collection does not accept
                                    // notes, nothing is added and the following mark text is read
                                    // as ordinary text.
                                    if (inlineCollection.IsSupportedElementType(footnote.ElementType))
                                    {
                                        inlineCollection.Add(footnote);
                                        notetoCustomMark = footnote;
                                    }
                                    iter.Next();
                                    continue;
                                }
                            }
                            else
                            {
                                processed = true;
                            }
                            break;
                        case "endnoteReference":
                            notetoCustomMark = null;
                            // Same rules as footnoteReference, using the endnotes read from the
                            // notes part.
                            string endnoteId = node.GetAttr<string>(xmlns.w, "id");
                            bool endnoteCustomMark = node.GetAttr<bool>(xmlns.w, "customMarkFollows");
                            Note endnote;
                            if (!string.IsNullOrEmpty(endnoteId) && _endnotes.TryGetValue(endnoteId, out endnote))
                            {
                                //clone the note if it has been already cloned for another run
                                if (endnote.Parent != null) endnote = (Note)endnote.Clone(true);

                                endnote.CharacterFormat = iter.CharacterFormat.Clone();
                                inline = endnote;

                                //if custom marks are used, the next non-empty run contains the mark for this footnote
                                if (endnoteCustomMark)
                                {
                                    if (inlineCollection.IsSupportedElementType(endnote.ElementType))
                                    {
                                        inlineCollection.Add(endnote);
                                        notetoCustomMark = endnote;
                                    }
                                    iter.Next();
                                    continue;
                                }
                            }
                            else
                            {
                                processed = true;
                            }
                            break;
                        // Inside a note body, this marks where the note's number or mark is
                        // rendered.
                        case "footnoteRef":
                        case "endnoteRef":
                            inline = new SpecialCharacter(_document, SpecialCharacterType.NoteMark);
                            ((SpecialCharacter)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;
                        case "separator":
                            inline = new SpecialCharacter(_document, SpecialCharacterType.NoteSeparator);
                            ((SpecialCharacter)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;
                        case "continuationSeparator":
                            inline = new SpecialCharacter(_document, SpecialCharacterType.NoteContinuationSeparator);
                            ((SpecialCharacter)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;
                        // A p element met inside a run becomes a line break, so its content stays
                        // in the enclosing paragraph.
                        case "p":
                            inline = new SpecialCharacter(_document, SpecialCharacterType.LineBreak);
                            ((SpecialCharacter)inline).CharacterFormat = iter.CharacterFormat.Clone();
                            break;

                        // Deleted text and instructions, rendering page-break hints and proofing
                        // marks are consumed and never preserved.
                        case "delText":
                        case "delInstrText":
                        case "lastRenderedPageBreak":  // specifies a position where a rendering application was forced to insert a page break 
                        case "proofErr":         // spell & grammar check error location is not a concern.
                            processed = true; break;

                    }
                }
                else
                #endregion Run

                #region No Run

                {
                    switch (node.Name.LocalName)
                    {
                        // A start is taken only if it has both an id and a name, and no bookmark
                        // with that name exists yet. A duplicate name is ignored, and so is its
                        // matching end, because the id is never recorded.
                        case "bookmarkStart":
                            string bookmarkId = node.GetAttr<string>(xmlns.w, "id");
                            string bookmarkName = node.GetAttr<string>(xmlns.w, "name");
                            if (!string.IsNullOrEmpty(bookmarkId)
                                && !string.IsNullOrEmpty(bookmarkName)
                                && _document.Bookmarks[bookmarkName] == null)
                            {
                                // If the last bookmark started is still open, it is closed here
                                // first, so bookmarks in the result do not overlap.
                                if (!string.IsNullOrEmpty(_lastBookmarkName))
                                {
                                    Bookmark lastBookmark = _document.Bookmarks[_lastBookmarkName];
                                    if (lastBookmark != null 
                                        && lastBookmark.Start != null 
                                        && lastBookmark.End == null 
                                        && inlineCollection.IsSupportedElementType(ElementType.BookmarkEnd))
                                    {
                                        inlineCollection.Add(new BookmarkEnd(_document, _lastBookmarkName));
                                    }
                                }
                                inline = new BookmarkStart(_document, bookmarkName);
                                // The id-to-name map lets the later bookmarkEnd, which carries
                                // only the id, find the bookmark.
                                _bookmarks[bookmarkId] = bookmarkName;
                                _lastBookmarkName = bookmarkName;
                            }
                            break;
                        // An end is emitted only while the bookmark exists and has no end. This
                        // skips ends already added when a newer bookmark started.
                        case "bookmarkEnd":
                            string bookmarkId2 = node.GetAttr<string>(xmlns.w, "id");
                            if (!string.IsNullOrEmpty(bookmarkId2) && _bookmarks.ContainsKey(bookmarkId2))
                            {
                                Bookmark bookmark = _document.Bookmarks[_bookmarks[bookmarkId2]];
                                if (bookmark != null && bookmark.End == null)
                                {
                                    inline = new BookmarkEnd(_document, bookmark.Name);
                                }
                            }
                            break;
                        // A simple field has its whole instruction in one attribute, trimmed of
                        // spaces. Without it, processed stays false, and the element may be
                        // preserved whole.
                        case "fldSimple":
                            string instrAttr = node.GetAttr<string>(xmlns.w, "instr");
                            if (string.IsNullOrEmpty(instrAttr))
                            { break; }

                            Field field2 = new Field(_document, FieldType.Unknown);
                            field2.IsComplex = false;
                            field2.InstructionInlines.Add(new Run(_document, instrAttr.Trim(new char[] { ' ' })));
                            EnsureFieldType(field2);
                            // The child runs of fldSimple are the field's displayed result, so
                            // they are parsed into ResultInlines with a new iterator.
                            InlineLevelIterator iter2 = new InlineLevelIterator(this, node);
                            ParseInlines(iter2, field2.ResultInlines);
                            inline = field2;
                            break;
                        // A valid r:id relationship gives an external address. Without one, the
                        // anchor attribute names a bookmark in this document. With an empty
                        // anchor, the link is still marked as a bookmark link and keeps the empty
                        // address it was created with.
                        case "hyperlink":
                            Hyperlink hyperlink = new Hyperlink(_document, "");
                            hyperlink.ScreenTip = node.GetAttr<string>(xmlns.w, "tooltip");
                            hyperlink.TargetFrame = node.GetAttr<string>(xmlns.w, "tgtFrame");
                            string relId = node.GetAttr<string>(xmlns.r, "id");
                            if (!string.IsNullOrEmpty(relId) && _currentPart.RelationshipExists(relId))
                            {
                                var rel = _currentPart.GetRelationship(relId);
                                if (!string.IsNullOrWhiteSpace(rel.TargetUri.OriginalString))
                                {
                                    hyperlink.Address = rel.TargetUri.OriginalString;
                                }
                                if (this._options.PreserveUnsupportedFeatures)
                                {
                                    // When unsupported features are preserved, the relationship id
                                    // is recorded in _removedRelationships.
                                    _removedRelationships.Add(relId);
                                }
                                hyperlink.IsBookmarkLink = false;
                            }
                            else
                            {
                                string anchorAttr = node.GetAttr<string>(xmlns.w, "anchor");
                                if (!string.IsNullOrWhiteSpace(anchorAttr))
                                {
                                    hyperlink.Address = anchorAttr;
                                }
                                hyperlink.IsBookmarkLink = true;
                            }
                            // The hyperlink's visible content is parsed into its own collection,
                            // so its runs do not become siblings of the link.
                            InlineLevelIterator iter3 = new InlineLevelIterator(this, node);
                            ParseInlines(iter3, hyperlink.DisplayInlines);
                            inline = hyperlink;
                            break;

                        // These wrappers add no element of their own. Their children are flattened
                        // into the current collection.
                        case "smartTag":
                        case "sdtContent":
                            notetoCustomMark = null;
                            InlineLevelIterator iter4 = new InlineLevelIterator(this, node);
                            ParseInlines(iter4, inlineCollection);
                            iter.Next();
                            continue;

                        case "sdt":
                            notetoCustomMark = null;
                            this.ParseInlineSdtElement(node, inlineCollection);
                            iter.Next();
                            continue;

                        // Content of a tracked insertion is imported as ordinary content, with no
                        // revision kept.
                        case "ins":
                            notetoCustomMark = null;
                            iter4 = new InlineLevelIterator(this, node);
                            ParseInlines(iter4, inlineCollection);
                            iter.Next();
                            continue;
                        case "p":
                            notetoCustomMark = null;
                            iter4 = new InlineLevelIterator(this, node);
                            ParseInlines(iter4, inlineCollection);
                            iter.Next();
                            continue;

                        case "SubDoc":
                        case "lastRenderedPageBreak":
                        case "proofErr":
                        case "smartTagPr":
                            processed = true; break;
                    }
                }

                #endregion No Run

                // An inline that the target collection does not support is dropped silently.
                if (inline != null)
                {
                    if (inlineCollection.IsSupportedElementType(inline.ElementType))
                    {
                        inlineCollection.Add(inline);
                    }
                }
                else if (!processed && this._options.PreserveUnsupportedFeatures)
                {
                    if (iter.Run != null)
                    {
                        XElement nodetoPreserve = xmlns.xe_w("r");
                        var runMarkup = iter.Run.Elements(XName.Get("rPr", xmlns.w.NamespaceName)).FirstOrDefault();
                        if (runMarkup != null)
                        {
                            nodetoPreserve.Add(new XElement(runMarkup));
                        }
                        nodetoPreserve.Add(new XElement(node));
                        UpdateStyleRefs(nodetoPreserve);
                        PreservedDocxData pdxd = new PreservedDocxData(_currentPart, nodetoPreserve);
                        inlineCollection.Add(new PreservedInline(_document, pdxd));
                    }
                    else
                    {
                        XElement nodetoPreserve = new XElement(node);
                        UpdateStyleRefs(nodetoPreserve);
                        PreservedDocxData pdxd = new PreservedDocxData(_currentPart, nodetoPreserve);
                        inlineCollection.Add(new PreservedInline(_document, pdxd));
                    }
                    // Records that the document now contains raw preserved markup.
                    _hasPreservedInlines = true;
                }

                // The custom-mark state applies only to the element right after a note reference,
                // so it is cleared on every normal pass.
                notetoCustomMark = null;
                iter.Next();
            }

            fldInlineStack.Clear();
        }

        #endregion

        #region Paragraph

        /// <summary>
        /// The iterator reads the paragraph's properties (pPr, the paragraph mark's rPr, numbering,
        /// sectPr) while ParseInlines walks the content. That is why the formats are copied only
        /// after inlines are parsed.
        /// </summary>
        private Paragraph ParseParagraph(XElement node, SectionProperties defaultSectionProperties)
        {
            Paragraph paragraph = new Paragraph(_document);
            InlineLevelIterator iter = new InlineLevelIterator(this, node, defaultSectionProperties);
            ParseInlines(iter, paragraph.Inlines);

            paragraph.ParagraphFormat = iter.ParagraphFormat.Clone();
            paragraph.FrameFormat = iter.TextFrame.Clone();

            if (iter.CharacterFormatForParagraphMark != null)
            {
                paragraph.CharacterFormatForParagraphMark = iter.CharacterFormatForParagraphMark.Clone();
            }

            if (iter.ListFormat != null)
            {
                paragraph.ListFormat = iter.ListFormat;
            }

            // Read after ParseInlines because a table-of-entries separate marker in this paragraph
            // may have pushed the entries collection.
            BlockCollection parentBC = _bcStack.Peek();

            // A paragraph holding sectPr ends the current section. That section gets the page
            // setup, note settings and headers/footers from sectPr. Header/footer types it does
            // not define are copied from the previous section. For example, if this section
            // defines only a default header and the previous one has a default header and a
            // default footer, only that footer is copied.
            if (iter.SectionProperties != null && parentBC.Parent is Section)
            {
                Section section = (parentBC.Parent as Section);
                section.PageSetup = iter.SectionProperties.PageSetup.Clone();
                section.FootnoteSettings = iter.SectionProperties.FootnoteSettings.Clone();
                section.EndnoteSettings = iter.SectionProperties.EndnoteSettings.Clone();
                foreach (HeaderFooter hf in iter.SectionProperties.HeadersFooters)
                {
                    section.HeadersFooters.Add(hf.Clone(true));
                }

                if (section.PreviousSibling != null)
                {
                    foreach (HeaderFooter hf in ((Section)section.PreviousSibling).HeadersFooters)
                    {
                        if (section.HeadersFooters[hf.HeaderFooterType] == null)
                        {
                            section.HeadersFooters.Add(hf.Clone(true));
                        }
                    }
                }

                // From here on, blocks go into a fresh section. The paragraph itself still goes
                // into parentBC, the section it ends, because parentBC was captured before the
                // swap.
                _bcStack.Pop();     // Pop Section.Blocks (as the current);
                _bcStack.Push(NewSection().Blocks);     // Push new Section.Blocks (as the current).
            }

            parentBC.Add(paragraph);
            return paragraph;
        }

        #endregion

        #region Table
        /// <summary>
        /// Builds the table row by row. cellSpans maps a grid column index to the cell that started
        /// a vertical merge at that column. The index starts at the row's gridBefore and advances
        /// by each cell's gridSpan. For example, with gridBefore 1 and cells spanning 2 and 1, the
        /// cells sit at columns 1 and 3.
        /// </summary>
        private Table ParseTable(XElement node)
        {
            Table table = new Table(_document);
            TableRowLevelIterator iter = new TableRowLevelIterator(this, node);
            Dictionary<int, TableCell> cellSpans = new Dictionary<int, TableCell>();

            while (iter.Current != null)
            {
                XElement el = iter.Current;
                switch (el.Name.LocalName)
                {
                    case "tr":
                        TableRow dom_row = new TableRow(_document);
                        TableCellLevelIterator cellIter = new TableCellLevelIterator(this, el);

                        int index = cellIter.RowFormat.GridBefore;
                        bool mergeDone = false;

                        while (cellIter.Current != null)
                        {
                            XElement c = cellIter.Current;

                            if (c.Name.LocalName == "tc")
                            {
                                TableCell dom_cell = new TableCell(_document);
                                BlockLevelIterator blockIter = new BlockLevelIterator(this, c);

                                TableCellProperties cellPr = blockIter.CellProperties;
                                // A cell without tcPr gets default properties, so the code below
                                // never sees null.
                                if (cellPr == null) { cellPr = new TableCellProperties(); }
                                dom_cell.CellFormat = cellPr.CellFormat.Clone();
                                // ColumnSpan is at least 1 even when gridSpan is absent or zero.
                                dom_cell.ColumnSpan = Math.Max(1, cellPr.GridSpan);

                                // Table-level exception formatting (tblPrEx) fills in only what
                                // the cell does not set. Borders, background and padding that the
                                // cell defines directly take precedence.
                                if (cellIter.TableFormatEx != null)
                                {
                                    TableFormat tableFormat = cellIter.TableFormatEx;

                                    MultipleBorders tableBorders = tableFormat.Borders;
                                    MultipleBorders cellBorders = dom_cell.CellFormat.Borders;
                                    foreach (SingleBorderType type in tableBorders.SupportedBorderTypes)
                                    {
                                        SingleBorder? tableBorder = tableBorders.GetCustomBorder(type);
                                        if (tableBorder.HasValue)
                                        {
                                            SingleBorder? cellBorder = cellBorders.GetCustomBorder(type);
                                            if (!cellBorder.HasValue)
                                            {
                                                // A table border with style None is copied to the
                                                // cell with style Nil instead.
                                                if (tableBorder.Value.Style == BorderStyle.None)
                                                {
                                                    tableBorder = new SingleBorder(BorderStyle.Nil, tableBorder.Value.Color, tableBorder.Value.Width, tableBorder.Value.Spacing);
                                                }
                                                cellBorders.SetCustomBorder(type, tableBorder.Value);
                                            }
                                        }
                                    }
                                    if (tableFormat.GetDirectData().BackgroundColor.HasValue
                                        && !dom_cell.CellFormat.GetDirectData().BackgroundColor.HasValue)
                                    {
                                        dom_cell.CellFormat.BackgroundColor = tableFormat.GetDirectData().BackgroundColor.Value;
                                    }
                                    if (tableFormat.GetDirectData().DefaultCellPadding.HasValue
                                        && !dom_cell.CellFormat.GetDirectData().Padding.HasValue)
                                    {
                                        dom_cell.CellFormat.Padding = tableFormat.GetDirectData().DefaultCellPadding.Value;
                                    }
                                }

                                bool cont = false;
                                // Restart records this cell at its column. Each Continue row adds
                                // one to the recorded cell's RowSpan and skips parsing its own
                                // content. A cell without vMerge clears the column, so a later
                                // Continue there is not joined to an older merge.
                                switch (cellPr.VMerge)
                                {
                                    case ST_Merge.Restart:
                                        cellSpans[index] = dom_cell;
                                        break;
                                    case ST_Merge.Continue:
                                        if (cellSpans.ContainsKey(index))
                                        {
                                            cellSpans[index].RowSpan++;
                                            cont = true;
                                        }
                                        break;
                                    default:
                                        cellSpans.Remove(index);
                                        break;
                                }
                                // The column advances before the horizontal-merge skip below, so a
                                // skipped cell still takes up its grid columns.
                                index += cellPr.GridSpan;

                                // In a legacy horizontal merge, the continuing cells after a
                                // Restart are left out of the row. mergeDone keeps its value
                                // across skipped cells, so a whole run of continuations is
                                // skipped. A Continue with no Restart before it is kept.
                                if (cellPr.HMerge == ST_Merge.Continue && mergeDone) { cellIter.Next(); continue; }
                                mergeDone = cellPr.HMerge == ST_Merge.Restart;

                                if (!cont)
                                {
                                    // The cell's blocks go on top of _bcStack so that ParseBlocks
                                    // adds into the cell. They are popped right after, which
                                    // restores the enclosing collection.
                                    _bcStack.Push(dom_cell.Blocks);
                                    ParseBlocks(blockIter);
                                    _bcStack.Pop();
                                }
                                // A vertically continued cell is still added to the row, with no
                                // content parsed.
                                dom_row.Cells.Add(dom_cell);
                            }
                            cellIter.Next();
                        }

                        // Row and table properties are taken only after their children are
                        // iterated, once the iterators have read trPr and tblPr.
                        dom_row.RowFormat = cellIter.RowFormat.Clone();
                        table.Rows.Add(dom_row);
                        break;

                    case "tblGrid":
                        // Grid column definitions are filled into the table's column collection.
                        XTableColumns(el, table.Columns);
                        break;
                }

                iter.Next();
            }

            table.TableFormat = iter.TableFormat.Clone();
            table.Positioning = iter.TablePositioning.Clone();

            _bcStack.Peek().Add(table);
            return table;
        }
        #endregion

        #region Block and Section

        /// <summary>
        /// Handles a block-level content control. Checkbox, combo/drop-down and text-type
        /// properties turn it into a form field. A content lock cancels the field and stops reading
        /// further properties. When several field-producing children appear, the last one before
        /// any lock wins. The content is parsed into the current block collection first. The field
        /// then takes over the first paragraph that was produced.
        /// </summary>
        private void ParseBlockSdtElement(XElement stdElement)
        {
            var stdPr = stdElement.Elements(XName.Get("sdtPr", xmlns.w.NamespaceName)).FirstOrDefault();
            Field field = null;
            CharacterFormat cf = null;
            if (stdPr != null)
            {
                // Collects the control's rPr so it can become the field's character format.
                cf = new CharacterFormat();
                bool locked = false;
                foreach (XElement child in stdPr.Elements())
                {
                    switch (child.Name.LocalName)
                    {
                        case "rPr":
                            this.XCharacterFormat(child, cf);
                            break;
                        case "checkbox":
                            field = this.ParseCheckboxField(child);
                            break;
                        case "comboBox":
                        case "dropDownList":
                            field = this.ParseDropDownField(child);
                            break;
                        case "text":
                        case "richText":
                        case "showingPlcHdr":
                            field = this.ParseTextField(child);
                            break;
                        case "lock":
                            string val = child.GetValAttr<string>(xmlns.w);
                            if (val == "sdtContentLocked" || val == "contentLocked")
                            {
                                //sdt locked, no field creation from content controls in read only documents
                                field = null;
                                locked = true;
                            }
                            break;
                    }
                    if (locked)
                    {
                        break;
                    }
                }
            }

            var stdContent = stdElement.Elements(XName.Get("sdtContent", xmlns.w.NamespaceName)).FirstOrDefault();
            BlockCollection parentBC = _bcStack.Peek();
            // Remembered so the blocks that the content adds can be found from this index onward.
            int count = parentBC.Count;
            if (stdContent != null)
            {
                //read the sdt content
                BlockLevelIterator iter = new BlockLevelIterator(this, stdContent);
                ParseBlocks(iter);
            }

            //handle the field values from the sdt
            if (field != null)
            {
                field.CharacterFormat = cf;
                Paragraph paragraph = null;
                // Removes any blocks the content added before its first paragraph. Blocks after
                // that paragraph stay. If the content added no paragraph, every added block is
                // removed.
                while (count < parentBC.Count)
                {
                    if (parentBC[count] is Paragraph)
                    {
                        paragraph = (Paragraph)parentBC[count];
                        break;
                    }
                    parentBC.RemoveAt(count);
                }

                if (paragraph == null)
                {
                    // With no paragraph to reuse, the field gets a paragraph of its own.
                    paragraph = new Paragraph(_document, field);
                    parentBC.Add(paragraph);
                }
                else
                {
                    foreach (Inline inline in paragraph.Inlines)
                    {	//inline is cloned, the old inline is removed at the end of the sdt tag (because it might be reused a number of times)
                        field.ResultInlines.Add(inline.Clone(true));   
                    }
                    paragraph.Inlines.Clear();
                    paragraph.Inlines.Add(field);

                    //find out the selected item from the result
                    if (field.FieldType == FieldType.FormDropDown)
                    {
                        FormDropDownData data = (FormDropDownData)field.FormData;
                        if (!data.SelectedItemIndex.HasValue)
                        {
                            string result = field.ResultInlines.Content.ToString();
                            int selectedIndex = data.Items.IndexOf(result);
                            if (selectedIndex != -1)
                            {
                                data.SelectedItemIndex = selectedIndex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses block elements into the collection on top of _bcStack at the time of the call.
        /// That top collection is remembered in blocks. Bookmarks that start between blocks are
        /// deferred in activeBookmarkRefs and inserted at the front of the next paragraph, or of
        /// the first paragraph of the next table.
        /// </summary>
        private void ParseBlocks(BlockLevelIterator iter)
        {
            BlockCollection blocks = _bcStack.Peek();
            List<string> activeBookmarkRefs = new List<string>();
            Block block = null;
            while (iter.Current != null)
            {
                XElement node = iter.Current;
                switch (node.Name.LocalName)
                {
                    case "p":
                        Paragraph paragraph = ParseParagraph(node, iter.SectionProperties);
                        block = paragraph;
                        // Deferred starts are inserted at indexes 0, 1 and so on, in the order
                        // they appeared. For example, two pending ids become the paragraph's first
                        // two inlines.
                        if (paragraph != null && activeBookmarkRefs.Count > 0)
                        {
                            for (int i = 0; i < activeBookmarkRefs.Count; i++)
                            {
                                BookmarkStart bms = new BookmarkStart(_document, _bookmarks[activeBookmarkRefs[i]]);
                                paragraph.Inlines.Insert(i, bms);
                            }
                            activeBookmarkRefs.Clear();
                        }
                        break;
                    case "tbl":
                        // A table is parsed only where the current collection accepts tables.
                        // Otherwise it is skipped, and block stays unchanged.
                        if (_bcStack.Peek().IsSupportedElementType(ElementType.Table))
                        {
                            Table table = ParseTable(node);
                            block = table;
                            if (activeBookmarkRefs.Count > 0)
                            {
                                Paragraph p = table.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                                if (p != null)
                                {
                                    for (int i = 0; i < activeBookmarkRefs.Count; i++)
                                    {
                                        BookmarkStart bms = new BookmarkStart(_document, _bookmarks[activeBookmarkRefs[i]]);
                                        p.Inlines.Insert(i, bms);
                                    }
                                }
                                activeBookmarkRefs.Clear();
                            }
                        }
                        break;
                    case "bookmarkStart":
                        string bookmarkId = node.GetAttr<string>(xmlns.w, "id");
                        string bookmarkName = node.GetAttr<string>(xmlns.w, "name");
                        // Same acceptance rules as inline bookmark starts. The start is kept
                        // pending until a block arrives.
                        if (!string.IsNullOrEmpty(bookmarkId)
                            && !string.IsNullOrEmpty(bookmarkName)
                            && _document.Bookmarks[bookmarkName] == null)
                        {
                            _bookmarks[bookmarkId] = bookmarkName;
                            activeBookmarkRefs.Add(bookmarkId);
                        }
                        break;
                    case "bookmarkEnd":
                        string bookmarkId2 = node.GetAttr<string>(xmlns.w, "id");
                        if (!string.IsNullOrEmpty(bookmarkId2) && _bookmarks.ContainsKey(bookmarkId2))
                        {
                            // If the start is still pending, no block has come between start and
                            // end. The pending start is then simply dropped and no end is emitted.
                            // Otherwise the end is appended to the last block's paragraph, or to
                            // the last paragraph inside a table.
                            int index = activeBookmarkRefs.IndexOf(bookmarkId2);
                            if (index == -1)
                            {
                                if (block != null)
                                {
                                    BookmarkEnd bme = new BookmarkEnd(_document, _bookmarks[bookmarkId2]);
                                    Paragraph p;
                                    if (block is Paragraph) { p = (Paragraph)block; }
                                    else
                                    {
                                        p = block.GetChildElements(true, ElementType.Paragraph).LastOrDefault() as Paragraph;
                                    }
                                    if (p != null)
                                    {
                                        p.Inlines.Add(bme);
                                    }
                                }
                            }
                            else
                            {
                                activeBookmarkRefs.RemoveAt(index);
                            }
                        }
                        break;
                    case "sdt":
                        this.ParseBlockSdtElement(node);
                        break;
                    // Content-control content without its wrapper is parsed into the same
                    // collection.
                    case "sdtContent":
                        BlockLevelIterator iter2 = new BlockLevelIterator(this, node);
                        ParseBlocks(iter2);
                        break;
                    // Top-level blocks of every section in the loaded chunk are imported, filtered
                    // by what the current collection supports. block ends up as the last imported
                    // block, so a following bookmarkEnd attaches there.
                    case "altChunk":
                        DocumentCore dc = ParseExternalContent(node);
                        // A chunk that did not load adds nothing.
                        if (dc == null)
                            break;
                        BlockCollection parentBlocks = _bcStack.Peek();
                        ElementType[] elementTypes = parentBlocks.SupportedElementTypes.ToArray();
                        foreach (Section section in dc.Sections)
                        {
                            foreach (Block sourceBlock in section.Blocks.GetElements(false, elementTypes))
                            {
                                Block containedBlock = _document.Import(sourceBlock, true);
                                parentBlocks.Add(containedBlock);
                                block = containedBlock;
                            }
                        }
                        break;
                }
                iter.Next();
            }
            // Pops whatever was pushed during this pass, such as table-of-entries collections,
            // until the starting collection is on top again. If a section break replaced that
            // collection, it is no longer on the stack, and the loop empties the stack.
            while (_bcStack.Count > 0 && _bcStack.Peek() != blocks)
            {
                _bcStack.Pop();
            }
        }

        #endregion

        #region Shapes

        /// <summary>
        /// Reads a text box's txbxContent into the shape's blocks, replacing any existing ones. If
        /// there is no txbxContent, the shape text is left as it was. The push/pop pair keeps the
        /// paragraphs inside the shape and restores the stack afterward.
        /// </summary>
        private void ParseShapeTextContent(XElement node, ShapeText shapeText)
        {
            node = node.Elements(XName.Get("txbxContent", xmlns.w.NamespaceName)).FirstOrDefault();
            if (node == null)
            {
                return;
            }
            shapeText.Blocks.Clear();
            _bcStack.Push(shapeText.Blocks);

            BlockLevelIterator iter = new BlockLevelIterator(this, node);
            ParseBlocks(iter);
            _bcStack.Pop();
        }

        #endregion

        #region HeaderFooter
        /// <summary>
        /// Loads a header or footer part and parses its root's blocks into a new HeaderFooter whose
        /// type here is always FooterDefault. It returns null when the part has no root element.
        /// </summary>
        private HeaderFooter ParseHeaderFooter(PackagePart part)
        {
            HeaderFooter hf = null;

            using (Stream stream = part.GetStream())
            {
                var node = XDocument.Load(stream);
                if (node.Root != null)
                {
                    hf = new HeaderFooter(_document, HeaderFooterType.FooterDefault);
                    // Clearing the stack discards every collection on it. Calling this while body
                    // blocks are still being parsed would therefore lose the body's target
                    // collections.
                    _bcStack.Clear();
                    _bcStack.Push(hf.Blocks);

                    BlockLevelIterator iter = new BlockLevelIterator(this, node.Root);
                    ParseBlocks(iter);
                }
            }

            return hf;
        }

        #endregion
    }
    #endregion
}
