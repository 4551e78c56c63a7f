/*
 * Turns the run-level WordprocessingML inside a paragraph, hyperlink, field result or revision
 * wrapper into inline objects of the document model. It reads elements one at a time through an
 * ElementReader and appends each result to the innermost open inline collection. Complex fields
 * are tracked with a local stack of collections. Tables of entries, bookmarks, comments, notes and
 * move ranges depend on instance fields that outlive a single call (currCollections, pvz, pwa,
 * pwh, pwf, pwg, pwy, pwz, pxa). Wrappers such as ins, del, moveFrom, moveTo, fldSimple and
 * hyperlink re-enter ReadRuns with a new reader over their own element, so revision data is passed
 * down as a parameter. When unsupported features are preserved, elements that yield nothing and
 * are not marked as deliberately consumed are kept as raw XML in PreservedInline objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Security.Cryptography;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using xmlns = PrivovanSoft.Document.DocX.xmlns;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        /// <summary>
        /// Loops until Read returns null and appends inlines to the given collection. Each inline
        /// is tagged with revision?.Clone(), so a null revision leaves inlines untagged. Every
        /// nested call has its own local stack, so field Begin, Separate and End markers are
        /// matched only against collections pushed within the same call.
        /// </summary>
        private void ReadRuns(ElementReader xr, InlineCollection inlines, Revision revision)
        {
            // New inlines go to the top of this stack. A complex field's Begin pushes its
            // instruction collection, and Separate replaces that with the result collection. End
            // pops whichever of the two is on top.
            Stack<InlineCollection> inlinesStack = new Stack<InlineCollection>();
            inlinesStack.Push(inlines);

            // Set only after a footnote or endnote reference with customMarkFollows. The next t or
            // sym element then becomes the note's custom mark instead of visible text. Most
            // elements clear it, so normally only the element straight after the reference is
            // used.
            Note endOfNoteParagraphMark = null;

            while (xr.Read() != null)
            {
                // Taken before this element is handled. A Begin field is therefore added to the
                // outer collection, while the collection it pushes receives the elements that
                // follow.
                InlineCollection currInlines = inlinesStack.Peek();

                System.Xml.Linq.XElement element = xr.CurrentElement;

                // Marks an element as consumed on purpose or rejected, such as a field separator
                // or an unknown bookmark end. The preservation step at the bottom of the loop then
                // does not keep it as raw XML.
                bool unsupportedContent = false;

                Inline inline = null;
                // Elements read with a parent element are treated as run content: text, tabs,
                // breaks, drawings and note references. The else branch handles paragraph-level
                // content: bookmarks, comments, simple fields, hyperlinks, revision wrappers and
                // the r element itself.
                if (xr.ParentElement != null)
                {
                    switch (element.Name.LocalName)
                    {
                        case "t":
                            inline = ReadRun(element);
                            // Text that follows a custom-mark note reference is stored as that
                            // note's CustomMark and left out of the flow. Any other text run takes
                            // a clone of the active character format.
                            if (endOfNoteParagraphMark != null)
                            {
                                endOfNoteParagraphMark.CustomMark = ((Run) inline).Text;
                                inline = null;
                                unsupportedContent = true;
                            }
                            else
                            {
                                ((Run) inline).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            }
                            break;

                        // Deleted text and field instruction text also become plain runs.
                        // instrText placed after a Begin lands in that field's instruction
                        // collection, because Begin pushed it onto the stack.
                        case "delText":
                        case "instrText":
                            inline = ReadRun(element);
                            ((Run) inline).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            break;

                        case "fldChar":
                            // A fldChar without a fldCharType attribute is handled as Begin.
                            ST_FldCharType fcType =
                                    DocXProperty.GetAttr<ST_FldCharType?>(element, xmlns.w, "fldCharType") ??
                                    ST_FldCharType.Begin;
                            switch (fcType)
                            {
                                case ST_FldCharType.Begin:
                                    // The field starts as FieldType.Unknown. Its type is checked
                                    // only after ReadFieldInstruction has run at Separate or End,
                                    // once the instruction runs have been collected.
                                    Field complexField = new Field(pvs, FieldType.Unknown);
                                    complexField.CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                                    complexField.IsDirty = DocXProperty.GetAttr<bool>(element, xmlns.w, "dirty");
                                    complexField.IsLocked = DocXProperty.GetAttr<bool>(element, xmlns.w, "fldLock");
                                    // Legacy form field data is a child of the begin fldChar and
                                    // is read into FormData of the new field.
                                    System.Xml.Linq.XElement elementFFData =
                                            element.Element_withoutNS(
                                                    System.Xml.Linq.XName.Get("ffData", xmlns.w.NamespaceName));
                                    if (elementFFData != null)
                                    {
                                        complexField.FormData = ReadFormData(complexField, elementFFData);
                                    }

                                    // The field itself is added to the outer collection by the
                                    // common step below. Pushing its instruction collection here
                                    // makes the following instrText runs fill the instruction.
                                    inlinesStack.Push(complexField.InstructionInlines);
                                    inline = complexField;
                                    break;

                                case ST_FldCharType.Separate:
                                    // Acts only when the top collection belongs to a complex
                                    // field, which is the instruction collection pushed at Begin.
                                    // In any other situation the separator is dropped and the
                                    // stack is left unchanged.
                                    InlineCollection resultInlines = inlinesStack.Peek();
                                    if (resultInlines.Parent is Field && ((Field) resultInlines.Parent).IsComplex)
                                    {
                                        Field field = (resultInlines.Parent as Field);
                                        inlinesStack.Pop();
                                        ReadFieldInstruction(field);
                                        // Index, TOC, TOA and Bibliography fields are not kept as
                                        // fields. A TableOfEntries holding the instruction text is
                                        // added to the top of currCollections, and its Entries is
                                        // pushed so that later content goes into the table. The
                                        // field is then emptied and removed from its parent
                                        // collection.
                                        if (field.FieldType == FieldType.Index || field.FieldType == FieldType.TOC ||
                                            field.FieldType == FieldType.TOA ||
                                            field.FieldType == FieldType.Bibliography)
                                        {
                                            TableOfEntries toe = new TableOfEntries(pvs, field.FieldType);
                                            toe.InstructionText = field.GetInstructionText();
                                            this.currCollections.Peek().Add(toe);
                                            this.currCollections.Push(toe.Entries);
                                            field.InstructionInlines.Clear();
                                            field.ResultInlines.Clear();
                                            field.ParentCollection.Remove(field);
                                        }
                                        else
                                        {
                                            // Any other field switches to its result collection,
                                            // so runs between the separator and the end become the
                                            // displayed result.
                                            inlinesStack.Push(field.ResultInlines);
                                        }
                                    }

                                    // Separators never produce an inline, so they are flagged to
                                    // keep them out of preservation.
                                    unsupportedContent = true;
                                    break;

                                case ST_FldCharType.End:
                                    // At End the top is either the instruction collection, when no
                                    // separator was seen, or the result collection. In both cases
                                    // its Parent is the field.
                                    InlineCollection currInlinesF = inlinesStack.Peek();
                                    if (currInlinesF.Parent is Field)
                                    {
                                        Field field = (currInlinesF.Parent as Field);
                                        if (field.IsComplex)
                                        {
                                            // The instruction is read here as well, so a complex
                                            // field with no separator still gets its type before
                                            // the stack is popped.
                                            ReadFieldInstruction(field);
                                            inlinesStack.Pop();
                                            // The TableOfEntries pushed at Separate is popped only
                                            // if the top of currCollections is still one.
                                            if ((field.FieldType == FieldType.Index || field.FieldType == FieldType.TOC ||
                                                field.FieldType == FieldType.TOA ||
                                                field.FieldType == FieldType.Bibliography) &&
                                                this.currCollections.Peek().Parent is TableOfEntries)
                                            {
                                                this.currCollections.Pop();  
                                            }
                                        }
                                    }
                                    else if (this.currCollections.Peek().Parent is TableOfEntries)
                                    {
                                        this.currCollections.Pop();
                                    }

                                    // End markers never produce an inline, so they are flagged to
                                    // keep them out of preservation.
                                    unsupportedContent = true;
                                    break;
                            }

                            break;
                        case "tab":
                            inline = new SpecialCharacter(pvs, SpecialCharacterType.Tab);
                            (inline as SpecialCharacter).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            break;

                        case "ptab":
                            // A ptab with missing attributes defaults to left alignment relative
                            // to the margin with no leader.
                            AbsolutePositionTabAlignment ptabAlignment =
                                    DocXProperty.GetAttr<AbsolutePositionTabAlignment?>(element, xmlns.w, "alignment") ??
                                    AbsolutePositionTabAlignment.Left;
                            AbsolutePositionTabAnchor ptabRelativeTo =
                                    DocXProperty.GetAttr<AbsolutePositionTabAnchor?>(element, xmlns.w, "relativeTo") ??
                                    AbsolutePositionTabAnchor.Margin;
                            TabCharacterLeader ptabLeader =
                                    DocXProperty.GetAttr<TabCharacterLeader?>(element, xmlns.w, "leader") ??
                                    TabCharacterLeader.None;
                            inline = new AbsolutePositionTabCharacter(pvs, ptabAlignment, ptabRelativeTo, ptabLeader);
                            (inline as AbsolutePositionTabCharacter).CharacterFormat =
                                    xr.GetActiveCharacterFormat().Clone();
                            break;

                        case "br":
                            // A br without a type attribute is a line break. Other values are
                            // mapped from the attribute by GetAttr.
                            SpecialCharacterType charType =
                                    DocXProperty.GetAttr<SpecialCharacterType?>(element, xmlns.w, "type") ??
                                    SpecialCharacterType.LineBreak;
                            inline = new SpecialCharacter(pvs, charType);

                            (inline as SpecialCharacter).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            break;

                        case "sym":
                            string symFont = DocXProperty.GetAttr<string>(element, xmlns.w, "font");
                            string symChar = DocXProperty.GetAttr<string>(element, xmlns.w, "char");
                            // The char attribute is read as hexadecimal: "F02D" parses to 0xF02D,
                            // which is 61485, and is cast to that UTF-16 code unit. Empty or
                            // non-hex values leave inline null and the flag unset, so the element
                            // may be kept as raw XML.
                            if (string.IsNullOrEmpty(symChar) || !int.TryParse(symChar,
                                      NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int charCode))
                            {
                                break;
                            }

                            // As with t, a symbol placed right after a custom-mark note reference
                            // becomes that note's mark.
                            if (endOfNoteParagraphMark != null)
                            {
                                endOfNoteParagraphMark.CustomMark = new string((char) charCode, 1);
                                inline = null;
                                unsupportedContent = true;
                            }
                            else
                            {
                                Run symRun = new Run(pvs, (char) charCode);
                                symRun.CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                                // The symbol run keeps the active format but switches to the
                                // symbol's own font when one is named.
                                if (!string.IsNullOrEmpty(symFont))
                                {
                                    symRun.CharacterFormat.FontName = symFont;
                                }

                                inline = symRun;
                            }

                            break;

                        case "noBreakHyphen":
                            // A non-breaking hyphen is stored as an ordinary hyphen character.
                            inline = new Run(pvs, '-');
                            (inline as Run).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            break;

                        case "pict":
                            // Only the first element returned by ReadPicture is used. The
                            // character format is applied only when that result is a ShapeBase.
                            inline = ReadPicture(element).FirstOrDefault();
                            if (inline is ShapeBase)
                            {
                                (inline as ShapeBase).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            }

                            break;
                            
                        case "drawing":
                            // A drawing found inside a run takes the active character format when
                            // the result is a shape.
                            inline = ReadDrawing(element);
                            if (inline is ShapeBase)
                            {
                                (inline as ShapeBase).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            }

                            break;

                        case "object":
                            // A null result from ReadOleObject falls through to the preservation
                            // step at the bottom of the loop.
                            inline = ReadOleObject(element);
                            if (inline is ShapeBase)
                            {
                                (inline as ShapeBase).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            }

                            break;

                        case "AlternateContent":
                            endOfNoteParagraphMark = null;
                            // The selected alternative is read as a separate DocumentCore. Each
                            // paragraph inline whose type the collection passed to this call
                            // supports is imported into pvs and added directly to currInlines. The
                            // following continue skips the common add and preservation step.
                            DocumentCore subDoc = ReadAlternateContent(element);
                            ElementType[] supportedTypes = inlines.SupportedElementTypes.ToArray();
                            foreach (Section section in subDoc.Sections)
                            {
                                foreach (var block in section.Blocks.GetElements(false, ElementType.Paragraph))
                                {
                                    foreach (Inline blockInline in ((Paragraph) block).GetChildElements(false,
                                                 supportedTypes))
                                    {
                                        Inline newInline = pvs.Import(blockInline, true);
                                        currInlines.Add(newInline);
                                    }
                                }
                            }

                            xr.ReadSubtree();
                            continue;

                        case "sdt":
                            // Structured document tags are read with the caller's revision passed
                            // through.
                            inline = ReadStructuredDocumentTag(element, revision);
                            break;

                        case "footnoteReference":
                            endOfNoteParagraphMark = null;
                            // The id is looked up in pwf. A note that already has a parent is
                            // cloned, so one stored note object is never attached in two places.
                            string footnoteId = DocXProperty.GetAttr<string>(element, xmlns.w, "id");
                            bool footnoteCustomMarkFollows =
 DocXProperty.GetAttr<bool>(element, xmlns.w, "customMarkFollows");
                            if (!string.IsNullOrEmpty(footnoteId) && pwf.TryGetValue(footnoteId, out Note footnote))
                            {
                                if (footnote.Parent != null)
                                {
                                    footnote = (Note) footnote.Clone(true);
                                }

                                footnote.CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                                inline = footnote;

                                // Without a custom mark, the note is added by the common step at
                                // the bottom like any other inline.
                                if (!footnoteCustomMarkFollows)
                                {
                                    break;
                                }

                                // With a custom mark, the note is added here and remembered so the
                                // next t or sym can fill its CustomMark. The continue skips the
                                // reset at the bottom, which keeps endOfNoteParagraphMark set for
                                // the next element.
                                if (currInlines.IsSupportedElementType(footnote.ElementType))
                                {
                                    currInlines.Add(footnote);
                                    endOfNoteParagraphMark = footnote;
                                }

                                xr.ReadSubtree();
                                continue;
                            }

                            // A reference with an empty or unknown id produces nothing and is not
                            // preserved.
                            unsupportedContent = true;
                            break;

                        case "endnoteReference":
                            endOfNoteParagraphMark = null;
                            // Endnote references follow the same rules as footnote references, but
                            // ids are looked up in pwg.
                            string endnoteId = DocXProperty.GetAttr<string>(element, xmlns.w, "id");
                            bool endnoteCustomMarkFollows =
DocXProperty.GetAttr<bool>(element, xmlns.w, "customMarkFollows");
                            if (!string.IsNullOrEmpty(endnoteId) && pwg.TryGetValue(endnoteId, out Note endnote))
                            {
                                if (endnote.Parent != null)
                                {
                                    endnote = (Note) endnote.Clone(true);
                                }

                                endnote.CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                                inline = endnote;

                                if (!endnoteCustomMarkFollows)
                                {
                                    break;
                                }

                                if (currInlines.IsSupportedElementType(endnote.ElementType))
                                {
                                    currInlines.Add(endnote);
                                    endOfNoteParagraphMark = endnote;
                                }

                                xr.ReadSubtree();
                                continue;
                            }

                            unsupportedContent = true;
                            break;

                        case "footnoteRef":
                            // Note marks and note separators map to special characters carrying
                            // the active format.
                            inline = new SpecialCharacter(pvs, SpecialCharacterType.NoteMark);
                            (inline as SpecialCharacter).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            break;

                        case "separator":
                            inline = new SpecialCharacter(pvs, SpecialCharacterType.NoteSeparator);
                            (inline as SpecialCharacter).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            break;

                        case "continuationSeparator":
                            inline = new SpecialCharacter(pvs, SpecialCharacterType.NoteContinuationSeparator);
                            (inline as SpecialCharacter).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            break;

                        case "p":
                        case "cr":
                            // Both p and cr inside a run become a line break.
                            inline = new SpecialCharacter(pvs, SpecialCharacterType.LineBreak);
                            (inline as SpecialCharacter).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            break;
                    }
                }
                else
                {
                    switch (element.Name.LocalName)
                    {
                        case "bookmarkStart":
                            endOfNoteParagraphMark = null;
                            // A bookmark start needs both an id and a name. It is skipped when
                            // pvs.Bookmarks already has that name, so among duplicate names only
                            // the first start is kept.
                            string id = DocXProperty.GetAttr<string>(element, xmlns.w, "id");
                            string name = DocXProperty.GetAttr<string>(element, xmlns.w, "name");
                            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(name) && pvs.Bookmarks[name] == null)
                            {
                                // pwa holds the name of the last started bookmark. If that
                                // bookmark has a start but no end, and the collection accepts
                                // bookmark ends, an explicit end is added right before the new
                                // start.
                                if (!string.IsNullOrEmpty(pwa))
                                {
                                    Bookmark currBookmark = pvs.Bookmarks[pwa];
                                    //Add explicit bookmark end.
                                    if (currBookmark != null && currBookmark.Start != null && currBookmark.End == null &&
                                        currInlines.IsSupportedElementType(ElementType.BookmarkEnd))
                                    {
                                        currInlines.Add(new BookmarkEnd(pvs, pwa));
                                    }
                                }

                                inline = new BookmarkStart(pvs, name);
                                //Key: Bookmark Origin Id
                                //Values: Bookmark Name
                                pvz[id] = name;
                                // Remembered so the next bookmarkStart can check whether this
                                // bookmark is still open.
                                pwa = name;
                            }
                            else
                            {
                                unsupportedContent = true;
                            }

                            break;

                        case "bookmarkEnd":
                            endOfNoteParagraphMark = null;
                            //Key: Bookmark Origin Id
                            //Values: Bookmark Name
                            string bookmarkEndId = DocXProperty.GetAttr<string>(element, xmlns.w, "id");
                            // An end is produced only for an id recorded at a start, and only
                            // while that bookmark has no end. Ends for unknown ids or already
                            // closed bookmarks are flagged and dropped.
                            if (!string.IsNullOrEmpty(bookmarkEndId) && pvz.ContainsKey(bookmarkEndId))
                            {
                                Bookmark currBookmark = pvs.Bookmarks[pvz[bookmarkEndId]];
                                if (currBookmark != null && currBookmark.End == null)
                                {
                                    inline = new BookmarkEnd(pvs, currBookmark.Name);
                                }
                                else
                                {
                                    unsupportedContent = true;
                                }
                            }
                            else
                            {
                                unsupportedContent = true;
                            }

                            break;

                        case "commentRangeStart":
                            endOfNoteParagraphMark = null;
                            string commentStartId = DocXProperty.GetAttr<string>(element, xmlns.w, "id");
                            // Comments are looked up in pwh by id. A start is accepted only when
                            // the comment has neither start nor end yet, so repeated start markers
                            // are ignored.
                            if (pwh.TryGetValue(commentStartId, out Comment commentStart) && commentStart.Start == null && commentStart.End == null)
                            {
                                inline = new CommentStart(pvs, commentStart);
                            }
                            else
                            {
                                unsupportedContent = true;
                            }

                            break;

                        case "commentRangeEnd":
                            endOfNoteParagraphMark = null;
                            string commentEndId = DocXProperty.GetAttr<string>(element, xmlns.w, "id");
                            // A comment end is accepted only while the comment has no end, so
                            // repeated end markers are ignored.
                            if (pwh.TryGetValue(commentEndId, out Comment commentEnd) && commentEnd.End == null)
                            {
                                inline = new CommentEnd(pvs, commentEnd);
                            }
                            else
                            {
                                unsupportedContent = true;
                            }

                            break;

                        case "fldSimple":
                            endOfNoteParagraphMark = null;
                            // A simple field keeps its instruction in the instr attribute. It is
                            // trimmed of spaces, stored as one run and parsed by
                            // ReadFieldInstruction. The element's children are then read
                            // recursively as the field result, using the same revision.
                            string instr = DocXProperty.GetAttr<string>(element, xmlns.w, "instr");
                            if (!string.IsNullOrEmpty(instr))
                            {
                                Field simpleField = new Field(pvs, FieldType.Unknown);
                                simpleField.IsComplex = false;
                                simpleField.IsDirty = DocXProperty.GetAttr<bool>(element, xmlns.w, "dirty");
                                simpleField.IsLocked = DocXProperty.GetAttr<bool>(element, xmlns.w, "fldLock");

                                simpleField.InstructionInlines.Add(new Run(pvs, instr.Trim(' ')));

                                ReadFieldInstruction(simpleField);

                                ElementReader innerReader = new ElementReader(this, element);
                                ReadRuns(innerReader, simpleField.ResultInlines, revision);

                                inline = simpleField;
                            }
                            else
                            {
                                // A fldSimple with an empty instr is flagged and dropped along
                                // with its content.
                                unsupportedContent = true;
                            }

                            break;

                        case "hyperlink":
                            Hyperlink hyperlink = new Hyperlink(pvs, string.Empty);
                            hyperlink.ScreenTip = DocXProperty.GetAttr<string>(element, xmlns.w, "tooltip");
                            hyperlink.TargetFrame = DocXProperty.GetAttr<string>(element, xmlns.w, "tgtFrame");
                            // An r:id naming an existing package relationship makes an external
                            // link, whose address is the relationship's original target string.
                            // The id is recorded in pvy only when unsupported features are
                            // preserved.
                            string hRId = DocXProperty.GetAttr<string>(element, xmlns.r, "id");
                            if (!string.IsNullOrEmpty(hRId) && pvv.RelationshipExists(hRId))
                            {
                                PackageRelationship plmRel = pvv.GetRelationship(hRId);
                                if (!string.IsNullOrWhiteSpace(plmRel.TargetUri.OriginalString))
                                {
                                    hyperlink.Address = plmRel.TargetUri.OriginalString;
                                }

                                if (pvr.PreserveUnsupportedFeatures)
                                {
                                    pvy.Add(hRId);
                                }

                                hyperlink.IsBookmarkLink = false;
                            }
                            else
                            {
                                // Without a usable relationship, the link points into the document
                                // through the anchor attribute. A blank anchor leaves the address
                                // empty.
                                string anchor = DocXProperty.GetAttr<string>(element, xmlns.w, "anchor");
                                if (!string.IsNullOrWhiteSpace(anchor))
                                {
                                    hyperlink.Address = anchor;
                                }

                                hyperlink.IsBookmarkLink = true;
                            }

                            ElementReader hInnerReader = new ElementReader(this, element);
                            // Display text is read recursively into DisplayInlines with the
                            // caller's revision.
                            ReadRuns(hInnerReader, hyperlink.DisplayInlines, revision);
                            inline = hyperlink;
                            break;

                        case "ins":
                            endOfNoteParagraphMark = null;
                            ElementReader insInnerReader = new ElementReader(this, element);
                            // A date that fails to parse leaves the DateTime at default(DateTime),
                            // and a missing author becomes an empty string.
                            DateTime.TryParse(DocXProperty.GetAttr<string>(element, xmlns.w, "date"),
                                                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal,
                                                out DateTime iDateTime);
                            Revision iRevision = new Revision
                            {
                                RevisionType = RevisionType.Insertion,
                                DateTime = iDateTime,
                                Author = DocXProperty.GetAttr<string>(element, xmlns.w, "author") ?? string.Empty
                            };
                            // Each ins element gets its own RevisionGroup, so adjacent insertions
                            // are not joined into one group here.
                            iRevision.Group = new RevisionGroup
                            {
                                Author = iRevision.Author,
                                RevisionType = iRevision.RevisionType
                            };
                            // Children are read straight into the current collection under the new
                            // revision. The continue below skips the common add step, because the
                            // recursive call has already added them.
                            ReadRuns(insInnerReader, currInlines, iRevision);
                            xr.ReadSubtree();
                            continue;

                        case "del":
                            endOfNoteParagraphMark = null;
                            ElementReader delInnerReader = new ElementReader(this, element);
                            // Deletions mirror the ins case, with RevisionType.Deletion and their
                            // own group per element.
                            DateTime.TryParse(DocXProperty.GetAttr<string>(element, xmlns.w, "date"),
                                                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal,
                                                out DateTime dDateTime);
                            Revision dRevision = new Revision
                            {
                                RevisionType = RevisionType.Deletion,
                                DateTime = dDateTime,
                                Author = DocXProperty.GetAttr<string>(element, xmlns.w, "author") ?? string.Empty
                            };
                            dRevision.Group = new RevisionGroup
                            {
                                Author = dRevision.Author,
                                RevisionType = dRevision.RevisionType
                            };
                            ReadRuns(delInnerReader, currInlines, dRevision);
                            xr.ReadSubtree();
                            continue;

                        case "moveFromRangeStart":
                            // pwz is the open move range and pwy its id. Ranges cannot nest, so a
                            // second range start while one is open throws an IOException.
                            if (pwz != null)
                            {
                                throw new IOException();
                            }

                            pwy = DocXProperty.GetAttr<int>(element, xmlns.w, "id");
                            pwz = new RevisionGroup
                            {
                                RevisionType = RevisionType.MovedFrom,
                                Author = DocXProperty.GetAttr<string>(element, xmlns.w, "author") ?? string.Empty,
                            };

                            string mfrsName = DocXProperty.GetAttr<string>(element, xmlns.w, "name");
                            // Move-from and move-to ranges are paired by name through pxa. The
                            // first range of a pair is stored under its name, and the second links
                            // both groups to each other. Example: a move-from start named m1
                            // stores group A, and a later move-to start m1 finds A and links A
                            // with the new group. Finding a group of the same kind under the name
                            // throws.
                            if (pxa.TryGetValue(mfrsName, out RevisionGroup mFrom))
                            {
                                if (mFrom.RevisionType == RevisionType.MovedFrom)
                                {
                                    throw new IOException();
                                }

                                mFrom.LinkedGroup = pwz;
                                pwz.LinkedGroup = mFrom;
                            }
                            else
                            {
                                pxa[mfrsName] = pwz;
                            }

                            xr.ReadSubtree();
                            continue;

                        case "moveFromRangeEnd":
                            // The range end must close the open range with the same id and kind,
                            // or an IOException is thrown. After that, pwz is cleared and pwy is
                            // reset to -1.
                            if (pwz == null ||
                                DocXProperty.GetAttr<int>(element, xmlns.w, "id") != pwy ||
                                pwz.RevisionType != RevisionType.MovedFrom)
                            {
                                throw new IOException();
                            }

                            pwz = null;
                            pwy = -1;

                            xr.ReadSubtree();
                            continue;

                        case "moveToRangeStart":
                            // Move-to range starts follow the same rules as move-from starts, with
                            // the kinds reversed when checking the stored group.
                            if (pwz != null)
                            {
                                throw new IOException();
                            }

                            pwy = DocXProperty.GetAttr<int>(element, xmlns.w, "id");
                            pwz = new RevisionGroup
                            {
                                RevisionType = RevisionType.MovedTo,
                                Author = DocXProperty.GetAttr<string>(element, xmlns.w, "author") ?? string.Empty,
                            };

                            string mtrsName = DocXProperty.GetAttr<string>(element, xmlns.w, "name");
                            if (pxa.TryGetValue(mtrsName, out RevisionGroup mTo))
                            {
                                if (mTo.RevisionType == RevisionType.MovedTo)
                                {
                                    throw new IOException();
                                }

                                mTo.LinkedGroup = pwz;
                                pwz.LinkedGroup = mTo;
                            }
                            else
                            {
                                pxa[mtrsName] = pwz;
                            }

                            xr.ReadSubtree();
                            continue;

                        case "moveToRangeEnd":
                            // The move-to range end is checked the same way against the open
                            // move-to range.
                            if (pwz == null ||
                                DocXProperty.GetAttr<int>(element, xmlns.w, "id") != pwy ||
                                pwz.RevisionType != RevisionType.MovedTo)
                            {
                                throw new IOException();
                            }

                            pwz = null;
                            pwy = -1;

                            xr.ReadSubtree();
                            continue;

                        case "moveFrom":
                            // moveFrom content is valid only inside an open move-from range. Its
                            // revision uses pwz as Group, which connects it to the paired move-to
                            // group if one has been linked.
                            if (pwz == null || pwz.RevisionType != RevisionType.MovedFrom)
                            {
                                throw new IOException();
                            }
                            
                            endOfNoteParagraphMark = null;
                            ElementReader mfInnerReader = new ElementReader(this, element);
                            DateTime.TryParse(DocXProperty.GetAttr<string>(element, xmlns.w, "date"),
                                                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal,
                                                out DateTime mDateTime);
                            Revision mRevision = new Revision
                            {
                                RevisionType = RevisionType.MovedFrom,
                                DateTime = mDateTime,
                                Author = DocXProperty.GetAttr<string>(element, xmlns.w, "author") ?? string.Empty,
                                Group = pwz
                            };
                            ReadRuns(mfInnerReader, currInlines, mRevision);
                            xr.ReadSubtree();
                            continue;

                        case "moveTo":
                            // moveTo content is valid only inside an open move-to range, and it
                            // shares pwz as its revision group.
                            if (pwz == null || pwz.RevisionType != RevisionType.MovedTo)
                            {
                                throw new IOException();
                            }

                            endOfNoteParagraphMark = null;
                            ElementReader mtInnerReader = new ElementReader(this, element);
                            DateTime.TryParse(DocXProperty.GetAttr<string>(element, xmlns.w, "date"),
                                                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal,
                                                out DateTime mtDateTime);
                            Revision mtRevision = new Revision
                            {
                                RevisionType = RevisionType.MovedTo,
                                DateTime = mtDateTime,
                                Author = DocXProperty.GetAttr<string>(element, xmlns.w, "author") ?? string.Empty,
                                Group = pwz
                            };
                            ReadRuns(mtInnerReader, currInlines, mtRevision);
                            xr.ReadSubtree();
                            continue;

                        case "sdt":
                            inline = ReadStructuredDocumentTag(element, revision);
                            break;

                        case "r":
                            endOfNoteParagraphMark = null;
                            // A run produces no inline of its own. Its properties are read into
                            // the formats from GetCharacterFormats, and starting a new run clears
                            // the custom-mark state. A custom mark must therefore sit in the same
                            // run as its note reference.
                            ReadRunProperties(element, xr.GetCharacterFormats());
                            xr.ReadSubtree();
                            continue;

                        case "drawing":
                            // A drawing found at paragraph level is read the same way as one
                            // inside a run.
                            inline = ReadDrawing(element);
                            if (inline is ShapeBase)
                            {
                                (inline as ShapeBase).CharacterFormat = xr.GetActiveCharacterFormat().Clone();
                            }

                            break;
                    }
                }

                if (inline != null)
                {
                    // An inline is added only if the target collection supports its element type.
                    // An unsupported result is dropped and, because inline is not null, it is not
                    // preserved either.
                    if (currInlines.IsSupportedElementType(inline.ElementType))
                    {
                        inline.Revision = revision?.Clone();
                        currInlines.Add(inline);
                    }
                }
                else if (!unsupportedContent && pvr.PreserveUnsupportedFeatures)
                {
                    // Run content is wrapped in a wu element together with a copy of the parent
                    // run's rPr, so the preserved piece keeps its formatting. Paragraph-level
                    // content is copied as it is.
                    if (xr.ParentElement != null)
                    {
                        System.Xml.Linq.XElement wu = PrivovanSoft.Document.DocX.xmlns.xe_w("wu");
                        System.Xml.Linq.XElement rPr = xr.ParentElement.Element_withoutNS(
                                System.Xml.Linq.XName.Get("rPr", PrivovanSoft.Document.DocX.xmlns.w.NamespaceName));
                        if (rPr != null)
                        {
                            wu.Add(new System.Xml.Linq.XElement(rPr));
                        }

                        wu.Add(new System.Xml.Linq.XElement(element));

                        LogUnsupportedSave(wu);
                        PreservedDocxData pdd = new PreservedDocxData(pvv, wu);
                        currInlines.Add(new PreservedInline(pvs, pdd) {Revision = revision?.Clone()});
                    }
                    else
                    {
                        System.Xml.Linq.XElement r = new System.Xml.Linq.XElement(element);
                        LogUnsupportedSave(r);
                        PreservedDocxData pdd = new PreservedDocxData(pvv, r);
                        currInlines.Add(new PreservedInline(pvs, pdd) {Revision = revision?.Clone()});
                    }

                    // pvw is set whenever any element has been preserved.
                    pvw = true;
                }

                // The custom-mark state is cleared after each element that reaches this point. The
                // note-reference cases rely on continue to keep it past this line.
                endOfNoteParagraphMark = null;

                xr.ReadSubtree();
            }

            inlinesStack.Clear();
        }
    }
}
