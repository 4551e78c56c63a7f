/*
 * Converts the children of one WordprocessingML paragraph-level or run-level element into inline
 * objects of the document model. It walks the children with the element's content iterator and
 * appends the results to an inline collection. Nested containers such as runs, hyperlinks, simple
 * fields and insertion, deletion and move wrappers are read by recursive calls on a fresh
 * ParagraphElement, which receive the revision that applies to their content. Complex fields are
 * tracked with a local stack of target collections, while table-of-contents style fields push onto
 * the reader's shared block collection stack. Bookmark, comment and move-range state lives in
 * reader fields, so elements must arrive in document order; children that yield no inline are kept
 * as raw XML when the settings ask for it.
 */
using PrivovanSoft.Document.Tables;
using System;
using TableCell = PrivovanSoft.Document.Tables.TableCell;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;
using Path = System.IO.Path;
using TableRow = PrivovanSoft.Document.Tables.TableRow;
using IOException = System.IO.IOException;
using PrivovanSoft.Document.DocX;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        #region Paragraph elements processing

        /// <summary>
        /// Consumes paragraphElement's content iterator until Current is null, so the element is
        /// fully read when this returns; currentRevision may be null, and otherwise a clone of it
        /// is attached to each inline added through the common step at the end of the loop.
        /// </summary>
        private void ConvertParagraphElement(ParagraphElement paragraphElement, InlineCollection paragraphCollection, Revision currentRevision)
        {
            // Stack of target collections for this call only: the bottom is paragraphCollection, a
            // complex field pushes its instruction list at Begin and its result list at Separate,
            // so text between field characters lands in the right part of the field.
            Stack<InlineCollection> inlineCollections = new Stack<InlineCollection>();
            inlineCollections.Push(paragraphCollection);

            // Set only by a note reference added directly with insRef; that path continues past
            // the reset at the end of the loop, so the very next t or sym element in the same call
            // becomes the note's custom mark instead of ordinary content.
            Note lastNote = null; // the last note whose custom mark may follow.
            while (paragraphElement.ContentIterator.Current != null)
            {
                // Peeked before any push in the switch below, so a field created at Begin is added
                // to the enclosing collection while the text that follows it goes into its
                // instruction list.
                InlineCollection currentInlineCollection = inlineCollections.Peek();
                XElement contentElement = paragraphElement.ContentIterator.Current;
                // When true and no inline was produced, the element is dropped instead of being
                // kept as preserved XML.
                var skipChildElements = false;

                Inline currentInline = null;
                // A non-null run properties context selects the switch for run-level children such
                // as text, breaks, field characters and note references; otherwise the element is
                // handled as paragraph-level content such as runs, hyperlinks, bookmarks and
                // revision wrappers.
                if (paragraphElement.RunPropertiesContext != null)
                {
                    switch (contentElement.Name.LocalName)
                    {
                        case DocX19.tx_DocProp.t:
                            {
                                currentInline = this.ReadRunText(contentElement);
                                if (lastNote != null)
                                {
                                    // The text becomes the note's custom mark and currentInline is
                                    // cleared so no Run is added; setting skipChildElements keeps
                                    // the same text from also reaching the preservation branch.
                                    lastNote.CustomMark = (currentInline as Run).Text;
                                    currentInline = null;
                                    skipChildElements = true;
                                    break;
                                }
                                (currentInline as Run).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        // Deleted text and field instruction text are read as plain runs; inside a
                        // complex field, instruction text lands in the field's instruction list
                        // because that list is on top of the stack.
                        case DocX19.tx_DocProp.delText:
                        case DocX19.tx_DocProp.instrText:
                        case DocX19.tx_DocProp.delInstrText:
                            {
                                currentInline = this.ReadRunText(contentElement);
                                (currentInline as Run).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.fldChar:
                            {
                                // A fldChar without a type attribute is treated as Begin.
                                var fldCharType = contentElement.GetAttr<ST_FldCharType?>(DocX19.xw_DocProp.fldCharType) ?? ST_FldCharType.Begin;
                                switch (fldCharType)
                                {
                                    case ST_FldCharType.Begin:
                                        {
                                            // The field starts with an unknown type; its type is
                                            // only tested after AnalyzeField has run on the
                                            // collected instruction text.
                                            var field = new Field(this.documentModel, FieldType.Unknown);
                                            field.CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                            field.IsDirty = contentElement.GetAttr<bool>(DocX19.rw_DocProp.dirty);
                                            field.IsLocked = contentElement.GetAttr<bool>(DocX19.rw_DocProp.fldLock);
                                            // Form field data, when present on the Begin
                                            // character, is read into the field before any
                                            // instruction text arrives.
                                            var formDataElement = contentElement.Element_withoutNS(DocX19.rw_DocProp.ffData);
                                            if (formDataElement != null)
                                                field.FormData = this.ReadFormData(field, formDataElement);
                                            // Following instruction text goes into this field
                                            // until Separate or End pops it; the field object
                                            // itself is added to the outer collection through
                                            // currentInline.
                                            inlineCollections.Push(field.InstructionInlines);
                                            currentInline = field;
                                            break;
                                        }
                                    case ST_FldCharType.Separate:
                                        {
                                            // Acts only if the top collection belongs to a complex
                                            // field, which means a Begin was seen in this call; a
                                            // Separate with no open field is ignored apart from
                                            // being skipped.
                                            var instructionCollection = inlineCollections.Peek();
                                            if (instructionCollection.Parent is Field complexField && complexField.IsComplex)
                                            {
                                                inlineCollections.Pop();
                                                // The instruction list has just been popped and is
                                                // complete, so the field is analysed before any
                                                // result content is read.
                                                AnalyzeField(complexField);
                                                // Index, TOC, TOA and bibliography fields become a
                                                // block-level TableOfEntries: the inline field is
                                                // emptied and removed from its parent, and the
                                                // result paragraphs that follow are read into the
                                                // entries until End pops them.
                                                if (complexField.FieldType == FieldType.Index || complexField.FieldType == FieldType.TOC ||
                                                    complexField.FieldType == FieldType.TOA || complexField.FieldType == FieldType.Bibliography)
                                                {
                                                    var tableOfEntries = new TableOfEntries(this.documentModel, complexField.FieldType);
                                                    // Captured before the instruction inlines are
                                                    // cleared a few lines below; clearing first would
                                                    // lose the instruction.
                                                    tableOfEntries.InstructionText = complexField.GetInstructionText();
                                                    this.blockCollections.Peek().Add(tableOfEntries);
                                                    // Pushed onto the reader's block stack, so blocks
                                                    // read until the field's End are added to the
                                                    // entries instead of the surrounding body.
                                                    this.blockCollections.Push(tableOfEntries.Entries);
                                                    complexField.InstructionInlines.Clear();
                                                    complexField.ResultInlines.Clear();
                                                    complexField.ParentCollection.Remove(complexField);
                                                }
                                                else
                                                {
                                                    // Result content up to End is collected in the
                                                    // field's result list.
                                                    inlineCollections.Push(complexField.ResultInlines);
                                                }
                                            }
                                            skipChildElements = true;
                                            break;
                                        }
                                    case ST_FldCharType.End:
                                        {
                                            // Inside a normal complex field the top collection is
                                            // the result list, whose parent is the field; for a
                                            // field with no Separate it is still the instruction
                                            // list.
                                            var resultCollection = inlineCollections.Peek();
                                            if (resultCollection.Parent is Field endField)
                                            {
                                                if (endField.IsComplex)
                                                {
                                                    // With no Separate this is the field's first
                                                    // analysis; with one it runs a second time. Popping
                                                    // afterwards sends later content back to the
                                                    // enclosing collection.
                                                    AnalyzeField(endField);
                                                    inlineCollections.Pop();
                                                    if ((endField.FieldType == FieldType.Index || endField.FieldType == FieldType.TOC ||
                                                         endField.FieldType == FieldType.TOA || endField.FieldType == FieldType.Bibliography) &&
                                                        this.blockCollections.Peek().Parent is TableOfEntries)
                                                        this.blockCollections.Pop();
                                                }
                                            }
                                            else if (this.blockCollections.Peek().Parent is TableOfEntries)
                                            {
                                                this.blockCollections.Pop();
                                            }
                                            skipChildElements = true;
                                            break;
                                        }
                                }
                                break;
                            }
                        case DocX19.tx_DocProp.cr:
                            {
                                // A carriage return character is read as a line break.
                                currentInline = new SpecialCharacter(this.documentModel, SpecialCharacterType.LineBreak);
                                (currentInline as SpecialCharacter).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.br:
                            {
                                // The break type attribute is parsed as a SpecialCharacterType,
                                // defaulting to a line break when it is absent.
                                var breakType = contentElement.GetAttr<SpecialCharacterType?>(DocX19.rw_DocProp.type) ?? SpecialCharacterType.LineBreak;
                                currentInline = new SpecialCharacter(this.documentModel, breakType);
                                (currentInline as SpecialCharacter).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.tab:
                            {
                                currentInline = new SpecialCharacter(this.documentModel, SpecialCharacterType.Tab);
                                (currentInline as SpecialCharacter).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.ptab:
                            {
                                // Missing attributes default to left alignment, relative to the
                                // margin, with no leader.
                                var alignment = contentElement.GetAttr<AbsolutePositionTabAlignment?>(DocX19.xw_DocProp.alignment) ?? AbsolutePositionTabAlignment.Left;
                                var relativeTo = contentElement.GetAttr<AbsolutePositionTabAnchor?>(DocX19.xw_DocProp.relativeTo) ?? AbsolutePositionTabAnchor.Margin;
                                var leader = contentElement.GetAttr<TabCharacterLeader?>(DocX19.xw_DocProp.leader) ?? TabCharacterLeader.None;

                                currentInline = new AbsolutePositionTabCharacter(this.documentModel, alignment, relativeTo, leader);

                                (currentInline as AbsolutePositionTabCharacter).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.noBreakHyphen:
                            {
                                // A non-breaking hyphen is stored as an ordinary '-' run, so only
                                // the character survives, not its non-breaking property.
                                currentInline = new Run(this.documentModel, '-');
                                (currentInline as Run).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        // No inline and no skip flag, so a soft hyphen reaches the preservation
                        // branch and is kept as raw XML only when unsupported features are
                        // preserved; otherwise nothing is added.
                        case DocX19.tx_DocProp.softHyphen:
                            {
                                break;
                            }
                        case DocX19.tx_DocProp.sym:
                            {
                                var fontName = contentElement.GetAttr(DocX19.rw_DocProp.font);
                                var charHexString = contentElement.GetAttr(DocX19.xw_DocProp.shortCharacterCode);
                                var charCode = 0;
                                // The character code is hexadecimal, for example "0041" parses to
                                // 65 and becomes 'A'; a missing or unparsable code leaves
                                // currentInline null, so the element goes to the preservation
                                // branch.
                                if (string.IsNullOrEmpty(charHexString) || !int.TryParse(charHexString, NumberStyles.HexNumber,
                                        CultureInfo.InvariantCulture, out charCode))
                                    break;
                                // Directly after an inserted note reference the symbol becomes the
                                // note's custom mark instead of a run.
                                if (lastNote != null)
                                {
                                    lastNote.CustomMark = new string((char)charCode, 1);
                                    skipChildElements = true;
                                    break;
                                }

                                var newRun = new Run(this.documentModel, (char)charCode);
                                newRun.CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                // The symbol's own font, when given, overrides the font name
                                // inherited on the cloned run format.
                                if (!string.IsNullOrEmpty(fontName))
                                    newRun.CharacterFormat.FontName = fontName;
                                currentInline = newRun;
                                break;
                            }
                        case DocX19.tx_DocProp.drawing:
                            {
                                // ReadDrawingElement may return null or a non-shape inline; only
                                // shapes get the run's format, and a null result goes to the
                                // preservation branch.
                                currentInline = this.ReadDrawingElement(contentElement);
                                if (!(currentInline is ShapeBase))
                                    break;
                                (currentInline as ShapeBase).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        // Only the first element returned by the VML reader is used; any further
                        // shapes in the same element are not added.
                        case DocX19.tx_DocProp.pict:
                            {
                                // Legacy VML format; read the VML markup.
                                currentInline = this.ReadPictElement(contentElement, null).FirstOrDefault();
                                if (!(currentInline is ShapeBase))
                                    break;
                                (currentInline as ShapeBase).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.shape:
                            {
                                // Same handling as drawing: only a shape result receives the run's
                                // character format.
                                currentInline = ReadShapeElement(contentElement);
                                if (!(currentInline is ShapeBase))
                                    break;
                                (currentInline as ShapeBase).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.subDoc:
                            {
                                // The embedded document is flattened: inlines from every paragraph
                                // of every section, filtered to the types paragraphCollection
                                // supports, are appended to the current collection with no
                                // paragraph boundaries.
                                lastNote = null;

                                DocumentCore embeddedDocument = this.ReadEmbeddedDocument(contentElement);
                                var supportedElementTypes = paragraphCollection.SupportedElementTypes.ToArray();
                                foreach (Section section in embeddedDocument.Sections)
                                {
                                    foreach (Paragraph paragraph in section.Blocks.GetElements(false, new ElementType[] { ElementType.Paragraph }))
                                    {
                                        foreach (Inline inline in paragraph.GetChildElements(false, supportedElementTypes))
                                        {
                                            // Each inline belongs to the embedded document, so it
                                            // is imported into this document model before being
                                            // added.
                                            var importedInline = this.documentModel.Import<Inline>(inline, true);
                                            currentInlineCollection.Add(importedInline);
                                        }
                                    }
                                }

                                // Advances and continues directly, so the imported inlines bypass
                                // the common add step and get no revision.
                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.sdt:
                            {
                                currentInline = this.ReadInlineContentControl(contentElement, currentRevision);
                                break;
                            }
                        case DocX19.tx_DocProp.footnoteReference:
                            {
                                lastNote = null;

                                var noteId = contentElement.GetAttr(DocX19.rw_DocProp.id);
                                var insertReference = contentElement.GetAttr<bool>(DocX19.xw_DocProp.insRef);

                                // An empty id or one missing from the footnotes dictionary falls
                                // to the else branch and drops the reference.
                                if (!string.IsNullOrEmpty(noteId) && this.footnotes.TryGetValue(noteId, out Note fn))
                                {
                                    // A stored note already attached elsewhere is cloned deeply,
                                    // so a note referenced twice yields two separate inline
                                    // instances.
                                    if (fn.Parent != null)
                                        fn = (Note)fn.Clone(true);

                                    // set the formatting of the inline footnote to that of the run
                                    // properties of the containing run.
                                    fn.CharacterFormat = paragraphElement.CharacterFormat.Clone();

                                    currentInline = fn;
                                    // With insRef the note is added straight to the top
                                    // collection, only if that collection supports it, and the
                                    // loop continues; this skips the revision assignment and the
                                    // lastNote reset so a following custom mark can attach.
                                    if (insertReference)
                                    {
                                        if (inlineCollections.Peek().IsSupportedElementType(fn.ElementType))
                                        {
                                            inlineCollections.Peek().Add(fn);
                                            lastNote = fn;
                                        }

                                        paragraphElement.ContentIterator.Next();
                                        continue;
                                    }
                                }
                                else
                                {
                                    // The reference is dropped without being preserved.
                                    skipChildElements = true;
                                }

                                break;
                            }
                        case DocX19.tx_DocProp.endnoteReference:
                            {
                                lastNote = null;

                                var noteId = contentElement.GetAttr(DocX19.rw_DocProp.id);
                                var insertReference = contentElement.GetAttr<bool>(DocX19.xw_DocProp.insRef);

                                // Mirrors the footnote branch, but looks the id up in the endnotes
                                // dictionary.
                                if (!string.IsNullOrEmpty(noteId) && this.endnotes.TryGetValue(noteId, out Note en))
                                {
                                    if (en.Parent != null)
                                        en = (Note)en.Clone(true);

                                    // set the formatting of the inline endnote to that of the run
                                    // properties of the containing run.
                                    en.CharacterFormat = paragraphElement.CharacterFormat.Clone();

                                    currentInline = en;
                                    if (insertReference)
                                    {
                                        if (inlineCollections.Peek().IsSupportedElementType(en.ElementType))
                                        {
                                            inlineCollections.Peek().Add(en);
                                            lastNote = en;
                                        }

                                        paragraphElement.ContentIterator.Next();
                                        continue;
                                    }
                                }
                                else
                                {
                                    skipChildElements = true;
                                }

                                break;
                            }
                        case DocX19.tx_DocProp.footnoteRef:
                        case DocX19.tx_DocProp.endnoteRef:
                            {
                                // Both note mark elements become the same NoteMark special
                                // character.
                                currentInline = new SpecialCharacter(this.documentModel, SpecialCharacterType.NoteMark);
                                (currentInline as SpecialCharacter).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.separator:
                            {
                                // Note separator lines are stored as special characters with the
                                // run's format.
                                currentInline = new SpecialCharacter(this.documentModel, SpecialCharacterType.NoteSeparator);
                                (currentInline as SpecialCharacter).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.continuationSeparator:
                            {
                                currentInline = new SpecialCharacter(this.documentModel, SpecialCharacterType.NoteContinuationSeparator);
                                (currentInline as SpecialCharacter).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.alternateContent:
                            {
                                // Inside a run, alternate content is represented by a line break
                                // character; its choices are not read here.
                                currentInline = new SpecialCharacter(this.documentModel, SpecialCharacterType.LineBreak);
                                (currentInline as SpecialCharacter).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.proofErr:
                        case DocX19.tx_DocProp.permStart:
                        case DocX19.tx_DocProp.permEnd:
                        case DocX19.tx_DocProp.lastRenderedPageBreak:
                            {
                                // Proofing marks, permission ranges and rendered page break hints
                                // are discarded without preservation.
                                skipChildElements = true;
                                break;
                            }
                    }
                }
                else
                {
                    switch (contentElement.Name.LocalName)
                    {
                        case DocX19.tx_DocProp.drawing:
                            {
                                // Outside a run a drawing is read the same way as inside one.
                                currentInline = this.ReadDrawingElement(contentElement);
                                if (!(currentInline is ShapeBase))
                                    break;
                                (currentInline as ShapeBase).CharacterFormat = paragraphElement.CharacterFormat.Clone();
                                break;
                            }
                        case DocX19.tx_DocProp.bookmarkStart:
                            {
                                var id = contentElement.GetAttr(DocX19.rw_DocProp.id);
                                var name = contentElement.GetAttr(DocX19.rw_DocProp.name);
                                // A bookmark needs both id and name; a name already present in the
                                // document's bookmarks is skipped and its id is not recorded here,
                                // so its matching end also finds no mapping unless the id was
                                // mapped before.
                                if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(name))
                                {
                                    if (documentModel.Bookmarks[name] == null)
                                    {
                                        // If the previously opened bookmark has a start but no
                                        // end, a BookmarkEnd for it is added before the new start,
                                        // provided the collection accepts bookmark ends; e.g.
                                        // start A then start B yields A-start, A-end, B-start.
                                        if (!string.IsNullOrEmpty(this.previousOpenBookmarkName))
                                        {
                                            var previousOpenBookmark = this.documentModel.Bookmarks[this.previousOpenBookmarkName];
                                            if (previousOpenBookmark != null && previousOpenBookmark.Start != null && previousOpenBookmark.End == null)
                                            {
                                                if (currentInlineCollection.IsSupportedElementType(ElementType.BookmarkEnd))
                                                    currentInlineCollection.Add(new BookmarkEnd(this.documentModel, this.previousOpenBookmarkName));
                                            }
                                        }

                                        currentInline = new BookmarkStart(this.documentModel, name);
                                        // The id-to-name map lets bookmarkEnd, which carries only
                                        // the id, find its bookmark; previousOpenBookmarkName is
                                        // kept for the closing step above.
                                        this.bookmarkIdToName[id] = name;
                                        this.previousOpenBookmarkName = name;
                                        break;
                                    }
                                }

                                skipChildElements = true;
                                break;
                            }
                        case DocX19.tx_DocProp.bookmarkEnd:
                            {
                                var id = contentElement.GetAttr(DocX19.rw_DocProp.id);
                                if (!string.IsNullOrEmpty(id) && this.bookmarkIdToName.ContainsKey(id))
                                {
                                    var bookmarkStart = this.documentModel.Bookmarks[this.bookmarkIdToName[id]];
                                    // Only a bookmark that exists and is still open gets an end;
                                    // ends for unknown ids or closed bookmarks are dropped.
                                    if (bookmarkStart != null && bookmarkStart.End == null)
                                        currentInline = new BookmarkEnd(this.documentModel, bookmarkStart.Name);
                                    else
                                        skipChildElements = true;
                                }
                                else
                                    skipChildElements = true;

                                break;
                            }
                        case DocX19.tx_DocProp.commentReference:
                            {
                                var commentId = contentElement.GetAttr(DocX19.rw_DocProp.id);
                                // A comment reference starts the comment only when it has neither
                                // a start nor an end yet; any later reference to the same comment
                                // is dropped.
                                if (this.comments.TryGetValue(commentId, out var comment) && comment.Start == null && comment.End == null)
                                {
                                    currentInline = new CommentStart(this.documentModel, comment);
                                }
                                else
                                    skipChildElements = true;
                                break;
                            }
                        case DocX19.tx_DocProp.annotationRef:
                            {
                                var commentId = contentElement.GetAttr(DocX19.rw_DocProp.id);
                                // annotationRef closes the comment when it has no end yet; it does
                                // not require a start.
                                if (this.comments.TryGetValue(commentId, out var comment) && comment.End == null)
                                {
                                    currentInline = new CommentEnd(this.documentModel, comment);
                                }
                                else
                                    skipChildElements = true;
                                break;
                            }
                        case DocX19.tx_DocProp.fldSimple:
                            {
                                var instr = contentElement.GetAttr(DocX19.rw_DocProp.instr);
                                if (!string.IsNullOrEmpty(instr))
                                {
                                    var field = new Field(this.documentModel, FieldType.Unknown);
                                    // A simple field is non-complex: its instruction comes from
                                    // the instr attribute, trimmed of leading and trailing spaces,
                                    // instead of instruction runs, and it is analysed before its
                                    // content is read.
                                    field.IsComplex = false;
                                    field.IsDirty = contentElement.GetAttr<bool>(DocX19.rw_DocProp.dirty);
                                    field.IsLocked = contentElement.GetAttr<bool>(DocX19.rw_DocProp.fldLock);
                                    field.InstructionInlines.Add(new Run(this.documentModel, instr.Trim(' ')));
                                    AnalyzeField(field);
                                    var paragraphElementFieldComplex = new ParagraphElement(this, contentElement);
                                    // The element's children are read recursively into the field's
                                    // result list with the same revision.
                                    ConvertParagraphElement(paragraphElementFieldComplex, field.ResultInlines, currentRevision);
                                    currentInline = field;
                                    break;
                                }

                                skipChildElements = true;
                                break;
                            }
                        case DocX19.tx_DocProp.hyperlink:
                            {
                                Hyperlink hyperlink = new Hyperlink(this.documentModel, string.Empty);
                                hyperlink.ScreenTip = contentElement.GetAttr(DocX19.rw_DocProp.tooltip);
                                hyperlink.TargetFrame = contentElement.GetAttr(DocX19.rw_DocProp.tgtFrame);

                                // [MS-docx]: http://msdn.microsoft.com/en-us/library/dd905489(v=office.12).aspx states the rule
                                // for processing hyperlinks:
                                // If both the r:id and w:anchor attributes are specified, the r:id will be used to resolve the hyperlink
                                // and the w:anchor attribute will be ignored.
                                string relId = contentElement.GetAttr(DocX19.odr_DocProp.id);
                                // The relationship must exist on the main part; otherwise the code
                                // falls back to the anchor even when an r:id attribute is present.
                                if (!string.IsNullOrEmpty(relId) && this.mainPackagePart.RelationshipExists(relId))
                                {
                                    PackageRelationship rel = this.mainPackagePart.GetRelationship(relId);
                                    // OriginalString keeps the target exactly as written, whether
                                    // relative or absolute; a blank target leaves the address
                                    // empty.
                                    if (!string.IsNullOrWhiteSpace(rel.TargetUri.OriginalString))
                                        hyperlink.Address = rel.TargetUri.OriginalString;

                                    if (this.settings.PreserveUnsupportedFeatures)
                                        this.lastReadHyperlinkRelationshipIds.Add(relId);

                                    hyperlink.IsBookmarkLink = false;
                                }
                                else
                                {
                                    // Without a usable relationship the link is treated as a
                                    // bookmark link, addressed by the anchor when it is not blank.
                                    var anchor = contentElement.GetAttr(DocX19.aw_DocProp.anchor);
                                    if (!string.IsNullOrWhiteSpace(anchor))
                                        hyperlink.Address = anchor;

                                    hyperlink.IsBookmarkLink = true;
                                }
                                ParagraphElement currentHyperlinkContent = new ParagraphElement(this, contentElement);
                                // The hyperlink's children become its display inlines through a
                                // recursive call; the hyperlink itself is then added through the
                                // common step below.
                                this.ConvertParagraphElement(currentHyperlinkContent, hyperlink.DisplayInlines, currentRevision);
                                currentInline = hyperlink;
                                break;
                            }
                        case DocX19.tx_DocProp.r:
                            {
                                lastNote = null;

                                // A run is read by a recursive call straight into the current
                                // collection, so its inlines sit beside its siblings with no
                                // container per run; continue skips the common add step.
                                var run = new ParagraphElement(this, contentElement);
                                ConvertParagraphElement(run, currentInlineCollection, currentRevision);
                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.sdt:
                            {
                                currentInline = this.ReadInlineContentControl(contentElement, currentRevision);
                                break;
                            }
                        case DocX19.tx_DocProp.ins:
                            {
                                lastNote = null;

                                var insert = new ParagraphElement(this, contentElement);

                                // A missing or unparsable date leaves dt at default(DateTime);
                                // parsed dates are adjusted to UTC.
                                _ = DateTime.TryParse(contentElement.GetAttr(DocX19.rw_DocProp.date), CultureInfo.InvariantCulture,
                                    DateTimeStyles.AdjustToUniversal, out var dt);
                                var revisionInserted = new Revision
                                {
                                    Author = contentElement.GetAttr(DocX19.rw_DocProp.author) ?? string.Empty,
                                    DateTime = dt,
                                    RevisionType = RevisionType.Insertion
                                };
                                // Each insertion gets its own new revision group, unlike moved
                                // content, which shares the group of its enclosing move range.
                                revisionInserted.Group = new RevisionGroup
                                {
                                    Author = revisionInserted.Author,
                                    RevisionType = revisionInserted.RevisionType
                                };

                                // The revision is passed to the recursive call, where a clone of
                                // it replaces the outer revision on each inline added there.
                                ConvertParagraphElement(insert, currentInlineCollection, revisionInserted);
                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.del:
                            {
                                lastNote = null;

                                var delete = new ParagraphElement(this, contentElement);

                                _ = DateTime.TryParse(contentElement.GetAttr(DocX19.rw_DocProp.date), CultureInfo.InvariantCulture,
                                    DateTimeStyles.AdjustToUniversal, out var dt);
                                var revisionDeleted = new Revision
                                {
                                    Author = contentElement.GetAttr(DocX19.rw_DocProp.author) ?? string.Empty,
                                    DateTime = dt,
                                    RevisionType = RevisionType.Deletion
                                };
                                revisionDeleted.Group = new RevisionGroup
                                {
                                    Author = revisionDeleted.Author,
                                    RevisionType = revisionDeleted.RevisionType
                                };

                                // Deleted content is read with a deletion revision; its delText
                                // children become ordinary runs in the recursive call.
                                ConvertParagraphElement(delete, currentInlineCollection, revisionDeleted);

                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.moveFromRangeStart:
                            {
                                // Only one move range may be open at a time; a second start before
                                // the matching end is rejected with IOException.
                                if (moveRevisionGroup != null)
                                    throw new IOException();

                                moveRangeId = contentElement.GetAttr<int>(DocX19.rw_DocProp.id);
                                moveRevisionGroup = new RevisionGroup
                                {
                                    Author = contentElement.GetAttr(DocX19.rw_DocProp.author) ?? string.Empty,
                                    RevisionType = RevisionType.MovedFrom
                                };

                                var name = contentElement.GetAttr(DocX19.rw_DocProp.name);
                                // Move ranges pair by name: the first range with a name is stored;
                                // when a range of the opposite kind appears with that name, the
                                // two groups are linked both ways. E.g. moveFromRangeStart "move1"
                                // is stored, and a later moveToRangeStart "move1" links to it.
                                if (movedRevisionGroupsByRangeName.TryGetValue(name, out var otherMoveToGroup))
                                {
                                    // A second range of the same kind with the same name throws
                                    // IOException.
                                    if (otherMoveToGroup.RevisionType == RevisionType.MovedFrom)
                                        throw new IOException();

                                    otherMoveToGroup.LinkedGroup = moveRevisionGroup;
                                    moveRevisionGroup.LinkedGroup = otherMoveToGroup;
                                }
                                else
                                    movedRevisionGroupsByRangeName[name] = moveRevisionGroup;

                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.moveFromRangeEnd:
                            {
                                // The end must match the open range's id and kind; afterwards the
                                // state is reset to null and -1 so another range may start.
                                if (moveRevisionGroup == null || contentElement.GetAttr<int>(DocX19.rw_DocProp.id) != moveRangeId || moveRevisionGroup.RevisionType != RevisionType.MovedFrom)
                                    throw new IOException();

                                moveRevisionGroup = null;
                                moveRangeId = -1;

                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.moveToRangeStart:
                            {
                                // Mirrors moveFromRangeStart with the roles reversed: a stored
                                // range with the same name must be a moved-from range to be
                                // linked.
                                if (moveRevisionGroup != null)
                                    throw new IOException();

                                moveRangeId = contentElement.GetAttr<int>(DocX19.rw_DocProp.id);
                                moveRevisionGroup = new RevisionGroup
                                {
                                    Author = contentElement.GetAttr(DocX19.rw_DocProp.author) ?? string.Empty,
                                    RevisionType = RevisionType.MovedTo
                                };

                                var name = contentElement.GetAttr(DocX19.rw_DocProp.name);
                                if (movedRevisionGroupsByRangeName.TryGetValue(name, out var otherMoveFromGroup))
                                {
                                    if (otherMoveFromGroup.RevisionType == RevisionType.MovedTo)
                                        throw new IOException();

                                    otherMoveFromGroup.LinkedGroup = moveRevisionGroup;
                                    moveRevisionGroup.LinkedGroup = otherMoveFromGroup;
                                }
                                else
                                    movedRevisionGroupsByRangeName[name] = moveRevisionGroup;

                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.moveToRangeEnd:
                            {
                                // Same rule as moveFromRangeEnd, requiring an open moved-to range
                                // with the matching id.
                                if (moveRevisionGroup == null || contentElement.GetAttr<int>(DocX19.rw_DocProp.id) != moveRangeId || moveRevisionGroup.RevisionType != RevisionType.MovedTo)
                                    throw new IOException();

                                moveRevisionGroup = null;
                                moveRangeId = -1;

                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.moveFrom:
                            {
                                // moveFrom content is accepted only inside an open moveFrom range;
                                // its revisions share that range's group, so the linked moveTo
                                // group is reachable from them.
                                if (moveRevisionGroup == null || moveRevisionGroup.RevisionType != RevisionType.MovedFrom)
                                    throw new IOException();

                                lastNote = null;

                                var moveFrom = new ParagraphElement(this, contentElement);

                                _ = DateTime.TryParse(contentElement.GetAttr(DocX19.rw_DocProp.date), CultureInfo.InvariantCulture,
                                    DateTimeStyles.AdjustToUniversal, out var dt);
                                var revisionMovedFrom = new Revision
                                {
                                    Author = contentElement.GetAttr(DocX19.rw_DocProp.author) ?? string.Empty,
                                    RevisionType = RevisionType.MovedFrom,
                                    DateTime = dt,
                                    Group = moveRevisionGroup
                                };
                                ConvertParagraphElement(moveFrom, currentInlineCollection, revisionMovedFrom);
                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.moveTo:
                            {
                                // moveTo content is accepted only inside an open moveTo range and
                                // shares its group.
                                if (moveRevisionGroup == null || moveRevisionGroup.RevisionType != RevisionType.MovedTo)
                                    throw new IOException();

                                lastNote = null;

                                var moveTo = new ParagraphElement(this, contentElement);

                                _ = DateTime.TryParse(contentElement.GetAttr(DocX19.rw_DocProp.date), CultureInfo.InvariantCulture,
                                    DateTimeStyles.AdjustToUniversal, out var dt);
                                var revisionMovedTo = new Revision
                                {
                                    Author = contentElement.GetAttr(DocX19.rw_DocProp.author) ?? string.Empty,
                                    RevisionType = RevisionType.MovedTo,
                                    DateTime = dt,
                                    Group = moveRevisionGroup
                                };
                                ConvertParagraphElement(moveTo, currentInlineCollection, revisionMovedTo);
                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        case DocX19.tx_DocProp.alternateContent:
                            {
                                lastNote = null;

                                // Paragraph-level alternate content is passed to
                                // ConvertAlternateContent together with the containing element;
                                // nothing is added to the current collection here.
                                ConvertAlternateContent(contentElement, paragraphElement.Element);
                                paragraphElement.ContentIterator.Next();
                                continue;
                            }
                        // Property, proofing, permission and rendered page break elements produce
                        // no inline and are not preserved.
                        case DocX19.tx_DocProp.pPr:
                        case DocX19.tx_DocProp.proofErr:
                        case DocX19.tx_DocProp.permStart:
                        case DocX19.tx_DocProp.rPr:
                        case DocX19.tx_DocProp.permEnd:
                        case DocX19.tx_DocProp.lastRenderedPageBreak:
                            {
                                skipChildElements = true;
                                break;
                            }
                    }
                }

                // Common add step for cases that break: an inline is added only if the collection
                // accepts its element type, and is otherwise discarded without being preserved.
                if (currentInline != null)
                {
                    if (currentInlineCollection.IsSupportedElementType(currentInline.ElementType))
                    {
                        // Each inline gets its own clone of the revision, or null when no revision
                        // applies.
                        currentInline.Revision = currentRevision?.Clone();
                        currentInlineCollection.Add(currentInline);
                    }
                }
                else
                {
                    // Reached for unrecognised element names and for handled cases that produced
                    // nothing without setting skipChildElements.
                    if (!skipChildElements && this.settings.PreserveUnsupportedFeatures)
                    {
                        // Within a run, a copy of the run's rPr is placed in the wrapper before
                        // the element copy, so the preserved content keeps its run formatting.
                        if (paragraphElement.RunPropertiesContext != null)
                        {
                            var preservedPicSource = new XElement(DocX19.rw_DocProp.preservedPic);
                            var preservedPicRpr = paragraphElement.RunPropertiesContext.Element_withoutNS(DocX19.rw_DocProp.rPr);
                            if (preservedPicRpr != null)
                                preservedPicSource.Add(new XElement(preservedPicRpr));
                            // The XElement copy constructor makes a deep copy, so the wrapper and
                            // the attribute conversion below do not change the source tree.
                            preservedPicSource.Add(new XElement(contentElement));
                            ConvertMarkupCompatibilityIgnorableAttribute(preservedPicSource);

                            PreservedDocxData preservedPic = new PreservedDocxData(this.mainPackagePart, preservedPicSource);
                            // The preserved inline is added without the supported-type check used
                            // for ordinary inlines.
                            currentInlineCollection.Add(new PreservedInline(this.documentModel, preservedPic) { Revision = currentRevision?.Clone() });
                        }
                        else
                        {
                            // Outside a run the element is copied on its own, without a wrapper.
                            var preservedPicSource = new XElement(contentElement);
                            ConvertMarkupCompatibilityIgnorableAttribute(preservedPicSource);

                            PreservedDocxData preservedPic = new PreservedDocxData(this.mainPackagePart, preservedPicSource);
                            currentInlineCollection.Add(new PreservedInline(this.documentModel, preservedPic) { Revision = currentRevision?.Clone() });
                        }
                        // Records that the document held content kept only as preserved XML.
                        this.hasUnsupportedFeatures = true;
                    }
                }

                // Reset after every element that reaches this point; the continue after a directly
                // inserted note reference is the only way a non-null lastNote reaches the next
                // element.
                lastNote = null;

                // Every continue branch advances the iterator before continuing, so each child
                // element is visited exactly once.
                paragraphElement.ContentIterator.Next();
            }

            // Collections still pushed by fields whose End was not seen in this call are discarded
            // when the call ends.
            inlineCollections.Clear();
        }
        #endregion
    }
}
