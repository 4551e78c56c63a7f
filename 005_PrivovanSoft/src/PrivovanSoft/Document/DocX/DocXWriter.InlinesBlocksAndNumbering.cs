/*
 * Turns the document model's inline and block content into WordprocessingML elements, and also
 * writes the numbering part and web settings. WriteDocument walks each section through
 * WriteBlocks, which handles paragraphs, tables, content controls and tables of entries;
 * paragraphs pass their inlines to WriteInlines, which writes runs, fields, hyperlinks, bookmarks,
 * comments, notes and shapes. The open move-revision state (nhb, nhd, nhc, nhe) lives in fields
 * and carries across calls, so a move range opened in one paragraph can close in a later one. The
 * comment, footnote and endnote collections (ngy, ngw, ngx) are filled as their reference marks
 * are written. ngm is the package part that relationships are created against, so it has to point
 * at the right part before content is written.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Ole;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXWriter : IDocumentWriter
    {
        #region Write

        /// <summary>
        /// Writes a complex field as a sequence of sibling runs: begin, instruction runs, an
        /// optional separate with the result inlines, then end. Each fldChar run carries the
        /// field's own character format. Nested fields inside the instruction recurse through this
        /// method, so their begin/end runs land between the outer begin and separate.
        /// </summary>
        private void WriteField(XElement xe, Field field)
        {
            // begin
            XElement xe1 = xmlns.xe_w("r");
            xe.Add(xe1);
            // The rPr is attached only when the format produces child elements, which keeps empty
            // rPr out of the run.
            XElement xe2 = WriteCharacterFormat(field.CharacterFormat, null);
            if (xe2.HasElements)
                xe1.Add(xe2);
            // dirty and fldLock are set as attributes on the begin fldChar, and any form-field
            // data is written inside that same element.
            XElement xe3 = DocXProperty.AddProperty<ST_FldCharType?>(xe1, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.Begin);
            if (field.IsDirty)
                DocXProperty.SetAttr<bool>(xe3, xmlns.w, "dirty", true);
            if (field.IsLocked)
                DocXProperty.SetAttr<bool>(xe3, xmlns.w, "fldLock", true);
            if (field.FormData != null)
                WriteFormField(xe3, field.FormData);

            // instruction
            string instr = string.Empty;
            // The keyword is the enum member name, upper-cased and preceded by a space. When the
            // type is None the instruction starts out empty.
            if (field.FieldType != FieldType.None)
                instr = " " + Enum.GetName(typeof(FieldType), field.FieldType).ToUpperInvariant();
            int i;
            // A leading Run is merged with the keyword into one instrText run that uses the Run's
            // format and revision, and the loop below then starts at index 1. For a Run with text
            // "\\* MERGEFORMAT", the result is the keyword, a space, and that text.
            if (field.InstructionInlines.Count > 0 && field.InstructionInlines[0] is Run)
            {
                instr += " " + (field.InstructionInlines[0] as Run).Text;
                xe.Add(WriteInstruction(instr, (field.InstructionInlines[0] as Run).CharacterFormat, field.InstructionInlines[0].Revision));
                i = 1;
            }
            else
            {
                // With no leading Run, the keyword is written on its own using the field's format.
                // Nothing is written when there is no keyword.
                if (!string.IsNullOrEmpty(instr))
                    xe.Add(WriteInstruction(instr, field.CharacterFormat, field.Revision));
                i = 0;
            }
            for (; i < field.InstructionInlines.Count; i++)
            {
                Inline inline = field.InstructionInlines[i];
                // Only nested fields and runs with non-empty text are written. Any other inline
                // type in the instruction collection is skipped.
                switch (inline.ElementType)
                {
                    case ElementType.Field:
                        WriteField(xe, inline as Field);
                        break;
                    case ElementType.Run:
                        string text = (inline as Run).Text;
                        if (!string.IsNullOrEmpty(text))
                            xe.Add(WriteInstruction(text, (inline as Run).CharacterFormat, inline.Revision));
                        break;
                }
            }

            // separator
            XElement xe4;
            // The separate run is written only when the field has result inlines. A field without
            // a result goes straight from its instruction to end.
            if (field.ResultInlines.Count > 0)
            {
                xe4 = xmlns.xe_w("r");
                xe.Add(xe4);
                XElement xe5 = WriteCharacterFormat(field.CharacterFormat, null);
                if (xe5.HasElements)
                    xe4.Add(xe5);
                DocXProperty.AddProperty<ST_FldCharType?>(xe4, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.Separate);

                // result
                WriteInlines(xe, field.ResultInlines);
            }

            // end
            XElement xe6 = xmlns.xe_w("r");
            xe.Add(xe6);
            XElement xe7 = WriteCharacterFormat(field.CharacterFormat, null);
            if (xe7.HasElements)
                xe6.Add(xe7);
            DocXProperty.AddProperty<ST_FldCharType?>(xe6, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.End);
        }

        /// <summary>
        /// Wraps inline content in an sdt element. The properties are written first, then the
        /// content is refreshed from the control's state and written into sdtContent.
        /// </summary>
        private void WriteInlineContentControl(XElement xe, PrivovanSoft.Document.CustomMarkups.InlineContentControl ice)
        {
            XElement xe1 = xmlns.xe_w("sdt");
            xe.Add(xe1);

            // properties
            WriteContentControlProperties(xe1, ice.ContentControlType, ice.Properties);

            // UpdateContent runs before Inlines is read, so the refreshed inlines are the ones
            // serialized. If the refresh leaves no inlines, the sdt has properties only.
            ice.UpdateContent();

            // content
            if (ice.Inlines.Count > 0)
            {
                XElement xe2 = xmlns.xe_w("sdtContent");
                xe1.Add(xe2);
                WriteInlines(xe2, ice.Inlines);
            }
        }

        /// <summary>
        /// Writes a w:hyperlink with optional tooltip and target frame, then either an internal
        /// anchor or an external relationship id. The display inlines are written in both cases.
        /// </summary>
        private void WriteHyperlink(XElement xe, Hyperlink link)
        {
            XElement xe1 = xmlns.xe_w("hyperlink");

            if (!string.IsNullOrEmpty(link.ScreenTip))
                DocXProperty.SetAttr<string>(xe1, xmlns.w, "tooltip", link.ScreenTip);
            if (!string.IsNullOrEmpty(link.TargetFrame))
                DocXProperty.SetAttr<string>(xe1, xmlns.w, "tgtFrame", link.TargetFrame);

            // Bookmark links store the address as w:anchor and create no relationship. An empty
            // address leaves the anchor attribute off.
            if (link.IsBookmarkLink)
            {
                if (!string.IsNullOrEmpty(link.Address))
                    DocXProperty.SetAttr<string>(xe1, xmlns.w, "anchor", link.Address);
            }
            else
            {
                try
                {
                    // Spaces are escaped to %20 before parsing because the address must form an
                    // absolute Uri. The relationship is created on ngm with external target mode.
                    Uri uri = new Uri(link.Address.Replace(" ", "%20"), UriKind.Absolute);
                    PackageRelationship rel = ngm.CreateRelationship(uri, TargetMode.External, DocxReference.RelationHyperlink);
                    // When the address is null or not absolute, the exception is caught and no
                    // r:id is set. The display inlines are still written.
                    DocXProperty.SetAttr<string>(xe1, xmlns.r, "id", rel.Id);
                }
                catch { }
            }

            WriteInlines(xe1, link.DisplayInlines);

            // The element is attached to the parent only after its children are added.
            xe.Add(xe1);
        }

        /// <summary>
        /// Writes run text as w:t, or as w:delText when the inline carries a deletion revision.
        /// Empty text produces no element at all.
        /// </summary>
        private void WriteText(XElement xe, CharBuffer text, Inline inline)
        {
            if (text.Length == 0)
                return;
            XElement xe1 = (inline.Revision != null && inline.Revision.RevisionType == RevisionType.Deletion) ? xmlns.xe_w("delText") : xmlns.xe_w("t");
            xe.Add(xe1);
            // xml:space="preserve" is needed only when the text starts or ends with a space.
            // Without it, consumers may trim those spaces.
            if (text[0] == ' ' || text[text.Length - 1] == ' ')
                DocXProperty.SetAttr<string>(xe1, xmlns.xml, "space", "preserve");

            // Remove lonely surrogate symbols as it breaks XML file validation.
            CharBuffer normText = new CharBuffer(text.Length);
            // Keeps only well-formed surrogate pairs. A high surrogate followed by a low one is
            // copied as a pair and both positions are consumed. A low surrogate on its own is
            // dropped. A high surrogate not followed by a low one is dropped, and the next
            // character is then handled normally. For example, "A", U+D83D, "B" becomes "AB".
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c >= 0xdc00 && c <= 0xdfff)
                    // lonely low surrogate
                    continue;
                else if (c >= 0xd800 && c <= 0xdbff)
                {
                    // high surrogate
                    if (i < text.Length - 1)
                    {
                        char c1 = text[i + 1];
                        if (c1 >= 0xdc00 && c1 <= 0xdfff)
                        {
                            // following low surrogate is found
                            normText.Append(c);
                            normText.Append(c1);
                            i++;
                        }
                    }
                }
                else
                    normText.Append(c);
            }
            // If every character was stripped, the t element stays in the run but has no value.
            if (normText.Length > 0)
                xe1.Value = normText.ToString();
        }

        private void WriteRun(XElement xe, Run run)
        {
            XElement xe1 = xmlns.xe_w("r");
            xe.Add(xe1);
            XElement xe2 = WriteCharacterFormat(run.CharacterFormat, null);
            if (xe2.HasElements)
                xe1.Add(xe2);

            WriteText(xe1, run.Chars, run);
        }

        /// <summary>
        /// Builds a detached run holding instrText, or delInstrText when the revision is a
        /// deletion; the caller adds it where needed. Instruction text always gets
        /// xml:space="preserve" because of its leading space. A null format leaves the run without
        /// rPr.
        /// </summary>
        private XElement WriteInstruction(string strInstr, CharacterFormat chf, Revision revision)
        {
            XElement xe = xmlns.xe_w("r");
            if (chf != null)
            {
                XElement xe1 = WriteCharacterFormat(chf, null);
                if (xe1.HasElements)
                    xe.Add(xe1);
            }
            XElement xe2 = (revision != null && revision.RevisionType == RevisionType.Deletion) ? xmlns.xe_w("delInstrText") : xmlns.xe_w("instrText");
            xe.Add(xe2);
            DocXProperty.SetAttr<string>(xe2, xmlns.xml, "space", "preserve");
            xe2.Value = strInstr;
            return xe;
        }

        /// <summary>
        /// Writes a collection of inlines while managing two kinds of revision wrapper. Move ranges
        /// are tracked in fields (nhb for the open group, nhd for its id), so they can span several
        /// calls. Ordinary revisions get a local wrapper element (xe1) that consecutive inlines of
        /// the same group share.
        /// </summary>
        private void WriteInlines(XElement xe, InlineCollection inlines)
        {
            XElement xe1 = xe;
            RevisionGroup rg = null;
            int i;
            foreach (Inline child in inlines)
            {
                // Only MovedFrom and MovedTo revisions that belong to a group open move ranges.
                // Any other inline closes the open range.
                if (child.Revision != null && child.Revision.Group != null
                    && (child.Revision.RevisionType == RevisionType.MovedFrom || child.Revision.RevisionType == RevisionType.MovedTo))
                {
                    // Switching to a different move group first closes the open one, so two move
                    // ranges are never open at the same time.
                    if (nhb == null || nhb != child.Revision.Group)
                    {
                        if (nhb != null)
                        {
                            WriteRevisionGroup(xe, nhb, nhd);
                            nhb = null;
                        }
                        // A group already recorded in nhe is not reopened, and nhb stays null for
                        // it. Otherwise its reference name is copied from the linked group when
                        // that group has already been written, so both sides of a move share one
                        // name. If not, the name is "move" plus the number of recorded groups: the
                        // first group gets "move0" and the second "move1".
                        if (!nhe.ContainsKey(child.Revision.Group))
                        {
                            nhb = child.Revision.Group;
                            string reference;
                            if (nhb.LinkedGroup == null || !nhe.TryGetValue(nhb.LinkedGroup, out reference))
                                reference = "move" + nhe.Count.ToString();
                            nhe[nhb] = reference;
                            // Each opened range gets a new id from the incremented counter nhc,
                            // and nhd keeps that id for the closing call.
                            nhd = ++nhc;
                            WriteRevisionGroup(xe, nhb, nhd, reference);
                        }
                    }
                }
                else if (nhb != null)
                {
                    WriteRevisionGroup(xe, nhb, nhd);
                    nhb = null;
                }

                // An inline whose revision has the same non-null group as the previous one goes
                // into the existing wrapper. A revision without a group leaves rg null, so each
                // such inline gets its own wrapper.
                if (child.Revision != null && rg != null && child.Revision.Group == rg)
                {
                    // next inline in the current group
                }
                else if (child.Revision != null)
                {
                    // start new group
                    xe1 = WriteRevision(xe, child.Revision);
                    rg = child.Revision.Group;
                }
                else
                {
                    // no revision
                    xe1 = xe;
                    rg = null;
                }

                switch (child.ElementType)
                {
                    case ElementType.Run:
                        WriteRun(xe1, child as Run);
                        break;

                    case ElementType.SpecialCharacter:
                        SpecialCharacter special = child as SpecialCharacter;
                        XElement xr2 = xmlns.xe_w("r");
                        xe1.Add(xr2);
                        XElement xe2 = WriteCharacterFormat(special.CharacterFormat, null);
                        if (xe2.HasElements)
                            xr2.Add(xe2);
                        switch (special.CharacterType)
                        {
                            case SpecialCharacterType.Tab:
                                xr2.Add(xmlns.xe_w("tab"));
                                break;
                            case SpecialCharacterType.NoteMark:
                                // The note reference type comes from the nearest Note ancestor.
                                // Without one, the run is written with only its rPr.
                                Note n = child.Ancestors(false).FirstOrDefault(delegate(Element el) { return (el is Note); }) as Note;
                                if (n != null)
                                {
                                    if (n.NoteType == NoteType.Footnote)
                                        xr2.Add(xmlns.xe_w("footnoteRef"));
                                    else
                                        xr2.Add(xmlns.xe_w("endnoteRef"));
                                }
                                break;
                            case SpecialCharacterType.NoteSeparator:
                                xr2.Add(xmlns.xe_w("separator"));
                                break;
                            case SpecialCharacterType.NoteContinuationSeparator:
                                xr2.Add(xmlns.xe_w("continuationSeparator"));
                                break;
                            case SpecialCharacterType.AbsoluteTab:
                                AbsolutePositionTabCharacter aptab = child as AbsolutePositionTabCharacter;
                                XElement xptab = xmlns.xe("ptab", xmlns.w);
                                xr2.Add(xptab);
                                DocXProperty.SetAttr<AbsolutePositionTabAnchor?>(xptab, xmlns.w, "relativeTo", aptab.RelativeTo);
                                DocXProperty.SetAttr<AbsolutePositionTabAlignment?>(xptab, xmlns.w, "alignment", aptab.Alignment);
                                DocXProperty.SetAttr<TabCharacterLeader?>(xptab, xmlns.w, "leader", aptab.Leader);
                                break;
                            default:
                                // Any other special character is written as w:sym, with the
                                // character type as its char attribute.
                                DocXProperty.AddProperty<SpecialCharacterType?>(xr2, xmlns.w, "sym", "char", special.CharacterType);
                                break;
                        }
                        break;

                    case ElementType.Hyperlink:
                        WriteHyperlink(xe1, child as Hyperlink);
                        break;

                    case ElementType.Field:
                        WriteField(xe1, child as Field);
                        break;

                    case ElementType.InlineContentControl:
                        WriteInlineContentControl(xe1, (PrivovanSoft.Document.CustomMarkups.InlineContentControl)child);
                        break;

                    case ElementType.BookmarkStart:
                        {
                            BookmarkStart bms = child as BookmarkStart;
                            // The id is the bookmark's index in the document's bookmark
                            // collection, so a start and its end get the same id. Names not found
                            // in the collection are skipped.
                            Bookmark bk = ngn.Bookmarks[bms.Name];
                            if (bk != null)
                            {
                                XElement xb = xmlns.xe_w("bookmarkStart");
                                string id = ngn.Bookmarks.IndexOf(bk).ToString();
                                DocXProperty.SetAttr<string>(xb, xmlns.w, "id", id);
                                DocXProperty.SetAttr<string>(xb, xmlns.w, "name", bk.Name);
                                xe1.Add(xb);
                            }
                            break;
                        }

                    case ElementType.BookmarkEnd:
                        {
                            BookmarkEnd bme = child as BookmarkEnd;
                            Bookmark bk1 = ngn.Bookmarks[bme.Name];
                            if (bk1 != null)
                            {
                                XElement xe3 = xmlns.xe_w("bookmarkEnd");
                                string id1 = ngn.Bookmarks.IndexOf(bk1).ToString();
                                DocXProperty.SetAttr<string>(xe3, xmlns.w, "id", id1);
                                xe1.Add(xe3);
                            }
                            break;
                        }

                    case ElementType.CommentStart:
                        // ngy maps each comment to {id, reference run, ended flag}. The id is the
                        // number of comments recorded so far, so the first comment gets 0. A
                        // second start for a comment that is already recorded is ignored.
                        CommentStart cs = child as CommentStart;
                        if (!ngy.ContainsKey(cs.Comment))
                        {
                            i = ngy.Count;

                            // commentRangeStart
                            XElement xe3 = xmlns.xe_w("commentRangeStart");
                            DocXProperty.SetAttr<int>(xe3, xmlns.w, "id", i);
                            xe1.Add(xe3);

                            // add container for run
                            XElement xb = xmlns.xe_w("r");
                            xe1.Add(xb);

                            // run > commentReference
                            XElement xc = xmlns.xe_w("commentReference");
                            DocXProperty.SetAttr<int>(xc, xmlns.w, "id", i);
                            xb.Add(xc);

                            // remember to write comments
                            ngy.Add(cs.Comment, new object[] { i, xb, false });
                        }
                        break;


                    case ElementType.CommentEnd:
                        // An end without a recorded start gets a new id and is marked ended. For a
                        // recorded, open comment, the provisional reference run after the start is
                        // removed and replaced by one after the range end. An end seen a second
                        // time writes nothing.
                        CommentEnd ce = child as CommentEnd;
                        XElement xe4 = xmlns.xe_w("r");
                        object[] oCom;
                        if (!ngy.TryGetValue(ce.Comment, out oCom))
                        {
                            i = ngy.Count;
                            ngy.Add(ce.Comment, new object[] { i, xe4, true });
                        }
                        else
                        {
                            // Breaking here skips the commentRangeEnd and reference. The new run
                            // xe4 was never attached, so it is discarded.
                            if ((bool)oCom[2])
                                break;
                            oCom[2] = true;
                            i = (int)oCom[0];
                            if (oCom[1] is XElement)
                                (oCom[1] as XElement).Remove();
                            oCom[1] = xe4;
                        }

                        // commentRangeEnd
                        XElement xce = xmlns.xe_w("commentRangeEnd");
                        DocXProperty.SetAttr<int>(xce, xmlns.w, "id", i);
                        xe1.Add(xce);

                        // add container for run
                        xe1.Add(xe4);

                        // run > commentReference
                        XElement xr = xmlns.xe_w("commentReference");
                        DocXProperty.SetAttr<int>(xr, xmlns.w, "id", i);
                        xe4.Add(xr);

                        break;

                    case ElementType.Shape:
                    case ElementType.ShapeGroup:
                    case ElementType.Picture:
                        WriteShape(xe1, child as ShapeBase);
                        break;

                    case ElementType.Note:
                        // Footnotes and endnotes are counted in separate lists. The reference id
                        // is the list count after adding, so the first footnote in the document
                        // gets id "1".
                        Note note = child as Note;
                        XElement xr1 = xmlns.xe_w("r");
                        xe1.Add(xr1);
                        XElement xrpr = WriteCharacterFormat(note.CharacterFormat, null);
                        if (xrpr.HasElements)
                            xr1.Add(xrpr);
                        XElement xref;
                        if (note.NoteType == NoteType.Footnote)
                        {
                            ngw.Add(note);
                            xref = xmlns.xe_w("footnoteReference");
                            DocXProperty.SetAttr<string>(xref, xmlns.w, "id", ngw.Count.ToString());
                            xr1.Add(xref);
                        }
                        else
                        {
                            ngx.Add(note);
                            xref = xmlns.xe_w("endnoteReference");
                            DocXProperty.SetAttr<string>(xref, xmlns.w, "id", ngx.Count.ToString());
                            xr1.Add(xref);
                        }
                        // A custom mark sets customMarkFollows and writes the mark text into the
                        // same run. The note's own revision decides between t and delText.
                        if (!string.IsNullOrEmpty(note.CustomMark))
                        {
                            DocXProperty.SetAttr<bool>(xref, xmlns.w, "customMarkFollows", true);
                            WriteText(xr1, new CharBuffer(note.CustomMark.ToCharArray()), note);
                        }
                        break;

                    case ElementType.PreservedInline:
                        PreservedInline preservedInline = (PreservedInline)child;
                        // Only preserved data of the DOCX kind is re-emitted, as an element
                        // resolved against ngm. Other preserved data is dropped.
                        if (preservedInline.PreservedData is PreservedDocxData)
                        {
                            PreservedDocxData preservedDocx = (PreservedDocxData)preservedInline.PreservedData;
                            xe1.Add(preservedDocx.GetElement(ngm));
                        }
                        break;

                }
            }

            // A move range still open at the end of a paragraph's inlines is closed, unless the
            // paragraph itself belongs to that group. In that case the range stays open and
            // continues into the next paragraph.
            if (nhb != null && inlines.Parent is Paragraph)
            {
                if ((inlines.Parent as Paragraph).Revision == null || (inlines.Parent as Paragraph).Revision.Group != nhb)
                {
                    WriteRevisionGroup(xe, nhb, nhd);
                    nhb = null;
                }
            }
        }

        /// <summary>
        /// Writes a table with optional properties, a grid when columns exist, and one tr per row.
        /// Vertical merges are tracked in the key dictionary and expanded into vMerge
        /// restart/continue cells.
        /// </summary>
        private void WriteTable(XElement xe, PrivovanSoft.Document.Tables.Table table)
        {
            XElement xe1 = xmlns.xe_w("tbl");

            XElement xe2 = WriteTableFormat(table.TableFormat, false);
            if (xe2.HasElements)
                xe1.Add(xe2);

            if (table.Columns.Count > 0)
            {
                XElement xe4 = xmlns.xe_w("tblGrid");
                foreach (TableColumn tc in table.Columns)
                    DocXProperty.AddComplexProperty<TableColumn>(xe4, xmlns.w, "gridCol", tc);
                xe1.Add(xe4);
            }

            // key = start grid index of cell, value = {end grid index of cell, cell columns span}
            Dictionary<int, int[]> key = new Dictionary<int, int[]>();
            int r = 0;
            foreach (TableRow tr in table.Rows)
            {
                XElement xe5 = xmlns.xe_w("tr");

                XElement xe6 = WriteTableRowFormat(tr.RowFormat);
                // The row properties element is always added, even when it has no children.
                xe5.Add(xe6);

                if (tr.Cells.Count > 0)
                {
                    // The grid position starts after GridBefore and advances by each cell's span,
                    // so merge lookups use grid columns, not cell indexes.
                    int c = tr.RowFormat.GridBefore;
                    foreach (TableCell td in tr.Cells)
                    {
                        _ = td.Blocks.Content;
                        XElement xe7 = xmlns.xe_w("tc");
                        xe5.Add(xe7);

                        XElement xe8 = xmlns.xe_w("tcPr");
                        xe7.Add(xe8);
                        WriteTableCellFormat(xe8, td.CellFormat);

                        ST_Merge merge = ST_Merge.None;
                        int span = 1;
                        // When this grid column is covered by a merge from above, the current
                        // model cell is written as an empty continuation cell, and its own blocks
                        // are not written. The span comes from the restarting cell so the grid
                        // stays aligned.
                        if (key.ContainsKey(c))
                        {
                            merge = ST_Merge.Continue;
                            span = key[c][1];
                            // paragraph-mark is required in empty cell
                            xe7.Add(xmlns.xe_w("p"));
                        }
                        else
                        {
                            // write a normal cell
                            span = td.ColumnSpan;
                            // Only RowSpan greater than 1 starts a merge. The stored end row is r
                            // + RowSpan - 1, so the removal check below cannot fire on the
                            // restarting row.
                            if (td.RowSpan > 1)
                            {
                                merge = ST_Merge.Restart;
                                key[c] = new int[2] { r + td.RowSpan - 1, span };
                            }

                            // write blocks
                            WriteBlocks(xe7, td.Blocks, false);

                            // paragraph mark is required in the end of cell's content
                            if (td.Blocks.Count == 0 || !(td.Blocks[td.Blocks.Count - 1] is Paragraph || td.Blocks[td.Blocks.Count - 1] is BlockContentControl))
                                xe7.Add(xmlns.xe_w("p"));
                        }

                        if (merge != ST_Merge.None)
                        {
                            DocXProperty.AddValProperty<ST_Merge?>(xe8, xmlns.w, "vMerge", merge);

                            // delete after last cell
                            if (r >= key[c][0])
                                key.Remove(c);
                        }

                        // add horizontal span property
                        if (span > 1)
                            DocXProperty.AddValProperty<int>(xe8, xmlns.w, "gridSpan", span);

                        c += span;
                    }
                }
                else
                {
                    // empty row is not allowed, so add something
                    XElement xe7 = xmlns.xe_w("tc");
                    xe7.Add(xmlns.xe_w("p"));
                    xe5.Add(xe7);
                }

                xe1.Add(xe5);
                r++;
            }

            xe.Add(xe1);
        }

        /// <summary>
        /// Any open move range that this paragraph does not belong to is closed before the
        /// paragraph is added, so the range ends ahead of it. Returns the new p so callers can
        /// insert into it, as the table-of-entries code does.
        /// </summary>
        private XElement WriteParagraph(XElement xe, Paragraph p)
        {
            if (nhb != null)
            {
                if (p.Revision == null || p.Revision.Group != nhb)
                {
                    WriteRevisionGroup(xe, nhb, nhd);
                    nhb = null;
                }
            }
            XElement xe1 = xmlns.xe_w("p");
            XElement xe2 = WriteParagraphFormat(p.ParagraphFormat, p.CharacterFormatForParagraphMark, p.ListFormat, p.Revision);
            xe1.Add(xe2);
            WriteInlines(xe1, p.Inlines);
            xe.Add(xe1);
            return xe1;
        }

        /// <summary>
        /// Block-level counterpart of the inline content control. The properties are written, the
        /// content is refreshed, and sdtContent is written only when blocks remain.
        /// </summary>
        private void WriteBlockContentControl(XElement xe, PrivovanSoft.Document.CustomMarkups.BlockContentControl bcc)
        {
            XElement xe1 = xmlns.xe_w("sdt");
            xe.Add(xe1);

            // properties
            WriteContentControlProperties(xe1, bcc.ContentControlType, bcc.Properties);

            bcc.UpdateContent();

            // content
            if (bcc.Blocks.Count > 0)
            {
                XElement xe2 = xmlns.xe_w("sdtContent");
                xe1.Add(xe2);
                WriteBlocks(xe2, bcc.Blocks, false);
            }
        }

        /// <summary>
        /// ngq counts nesting depth, so section properties are written only for blocks directly
        /// under a section and not for blocks in cells or content controls. The increment here and
        /// the decrement at the end must stay paired.
        /// </summary>
        private void WriteBlocks(XElement xe, BlockCollection blocks, bool reportRevisionEnd)
        {
            ngq++;

            int n = blocks.Count;
            for (int i = 0; i < n; i++)
            {
                Block child = blocks[i];
                switch (child.ElementType)
                {
                    case ElementType.Paragraph:
                        WriteParagraph(xe, child as Paragraph);
                        break;
                    case ElementType.Table:
                        WriteTable(xe, child as PrivovanSoft.Document.Tables.Table);
                        break;
                    case ElementType.BlockContentControl:
                        WriteBlockContentControl(xe, (PrivovanSoft.Document.CustomMarkups.BlockContentControl)child);
                        break;
                    case ElementType.TableOfEntries:
                        // A table of entries becomes a complex field whose runs are spliced into
                        // the entry paragraphs instead of a paragraph of their own. The begin,
                        // instruction and separate runs go into the first entry, and the end run
                        // goes into the following paragraph.
                        TableOfEntries toc = child as TableOfEntries;
                        XElement xe1 = xmlns.xe_w("r");
                        DocXProperty.AddProperty<ST_FldCharType?>(xe1, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.Begin);
                        string str = Enum.GetName(typeof(FieldType), toc.FieldType);
                        XElement xe3 = WriteInstruction(@" " + str + @" " + toc.InstructionText, null, null);
                        XElement xe2 = xmlns.xe_w("r");
                        DocXProperty.AddProperty<ST_FldCharType?>(xe2, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.Separate);
                        XElement xe4 = xmlns.xe_w("r");
                        DocXProperty.AddProperty<ST_FldCharType?>(xe4, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.End);
                        if (toc.Entries.Count > 0)
                        {
                            // The last node before the entries is remembered so the first entry's
                            // element can be found afterwards. When the container was empty, the
                            // first node is used instead.
                            XElement xeBeforeTocEntries = xe.LastNode as XElement;
                            WriteBlocks(xe, toc.Entries, false);
                            var xeFirstTocEntry = (xeBeforeTocEntries == null ? xe.FirstNode as XElement : xeBeforeTocEntries.NextNode as XElement).Elements(XName.Get("pPr", xmlns.w.NamespaceName)).FirstOrDefault();
                            // The field runs are inserted after the pPr of the first entry, so
                            // that they come before the entry's own runs.
                            xeFirstTocEntry.AddAfterSelf(xe1, xe3, xe2);
                            // A Paragraph that directly follows is consumed here (i advances), and
                            // the end run is placed after its pPr, at the start of its content.
                            // Otherwise the end run is appended to the last written element.
                            if (i < n - 1 && blocks[i + 1] is Paragraph)
                            {
                                i++;
                                Paragraph p = (Paragraph)blocks[i];
                                var xeLastP = WriteParagraph(xe, p).Elements(XName.Get("pPr", xmlns.w.NamespaceName)).FirstOrDefault();
                                xeLastP.AddAfterSelf(xe4);
                            }
                            else
                                (xe.LastNode as XElement).Add(xe4);
                            break;
                        }
                        else
                        {
                            // With no entries, a single paragraph with an empty pPr holds begin,
                            // instruction, separate and end, with no result in between.
                            XElement xep = xmlns.xe_w("p");
                            xep.Add(xmlns.xe_w("pPr"));
                            xep.Add(xe1, xe3, xe2, xe4);
                            xe.Add(xep);
                            break;
                        }
                }
            }

            // A section break is needed only at top level and only for a section with a following
            // sibling. The last section's properties are written by WriteDocument.
            // WriteSectionFormat takes no arguments and is called while ngr holds the section
            // being written.
            Section section = blocks.Parent is Section ? (Section)blocks.Parent : null;
            if (ngq == 1 && section != null && section.NextSibling != null)
            {
                // section break - SectionProperties
                if (n > 0 && xe.HasElements && (xe.LastNode as XElement).Name.LocalName == "p")
                {
                    XElement lastP = (XElement)xe.LastNode;
                    XElement pPr = lastP.Elements(XName.Get("pPr", xmlns.w.NamespaceName)).FirstOrDefault();
                    if (pPr == null)
                    {
                        pPr = xmlns.xe_w("pPr");
                        lastP.AddFirst(pPr);
                    }
                    pPr.Add(WriteSectionFormat());
                }
                else
                {
                    XElement xep = xmlns.xe_w("p");
                    XElement pPr = xmlns.xe_w("pPr");
                    xep.Add(pPr);
                    pPr.Add(WriteSectionFormat());
                    xe.Add(xep);
                }
            }

            // Callers that pass true have any open move range closed at the end of this block
            // collection.
            if (reportRevisionEnd && nhb != null)
            {
                // end revisions
                WriteRevisionGroup(xe, nhb, nhd);
                nhb = null;
            }

            ngq--;
        }

        /// <summary>
        /// Resets the nesting depth and makes ngm the main part, so that hyperlink and
        /// preserved-element relationships are created there. Then it writes every section in
        /// order.
        /// </summary>
        private void WriteDocument(XElement xe)
        {
            ngq = 0;
            ngr = null;
            ngm = ngl;
            int n = ngn.Sections.Count;
            for (int i = 0; i < n; i++)
            {
                ngr = ngn.Sections[i];
                WriteBlocks(xe, ngr.Blocks, false);
            }

            // A move range still open after the last section is closed here.
            if (nhb != null)
            {
                // end revision
                WriteRevisionGroup(xe, nhb, nhd);
            }

            // ngr still holds the last section, whose properties become the body's final child.
            // With no sections, nothing is written.
            if (ngr != null)
            {
                // body ends with section format for last section
                xe.Add(WriteSectionFormat());
            }
        }

        /// <summary>
        /// Creates the numbering part and its relationship from ngl. It writes one abstractNum per
        /// ListStyle and one num per entry in ngs, then saves the part. ngm is switched to the
        /// numbering part, so relationships created while writing levels attach to it.
        /// </summary>
        private void WriteNumbering()
        {
            PackagePart partNumbering = ngk.CreatePart(PackUriHelper.ResolvePartUri(ngl.Uri, new Uri("/word/numbering.xml", UriKind.Relative)), DocxContentType.Numbering, CompressionOption.Normal);
            ngl.CreateRelationship(new Uri("/word/numbering.xml", UriKind.Relative), TargetMode.Internal, DocxReference.RelationNumbering);
            XDocument xd = XDocument.Parse(@"<w:numbering xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"" ></w:numbering>");
            var xe = (xd.FirstNode as XElement);
            ngm = partNumbering;
            // The abstractNumId is the style's position in this list, and the num entries below
            // refer to it by that same index.
            List<ListStyle> numStyles = ngn.Styles.Where(delegate(Style s) { return (s is ListStyle); }).Cast<ListStyle>().ToList();
            int i;
            int n = numStyles.Count;
            for (i = 0; i < n; i++)
            {
                XElement xe1 = xmlns.xe_w("abstractNum");
                DocXProperty.SetAttr<int>(xe1, xmlns.w, "abstractNumId", i);
                DocXProperty.AddValProperty<string>(xe1, xmlns.w, "styleLink", numStyles[i].Name);
                DocXProperty.AddValProperty<string>(xe1, xmlns.w, "multiLevelType", "hybridMultilevel");
                if (!string.IsNullOrEmpty(numStyles[i].Name))
                    DocXProperty.AddValProperty<string>(xe1, xmlns.w, "name", numStyles[i].Name);
                // Levels 0 to 8 are written, and a level that yields no elements is left out.
                for (int j = 0; j < 9; j++)
                {
                    XElement xe2 = WriteListLevelFormat(numStyles[i].ListLevelFormats[j], true);
                    if (xe2.HasElements)
                    {
                        DocXProperty.SetAttr<int>(xe2, xmlns.w, "ilvl", j);
                        xe1.Add(xe2);
                    }
                }
                xe.Add(xe1);
            }

            // numId is the position in ngs plus one. An entry whose style is not found by the
            // predicate is skipped but still uses its number: if ngs[1] has no match, numIds 1 and
            // 3 are written.
            n = ngs.Count;
            for (i = 0; i < n; i++)
            {
                ListFormatOverride lfo = new ListFormatOverride();
                lfo.listFormat = ngs[i];
                int id = numStyles.FindIndex(lfo.predicate);
                if (id != -1)
                {
                    XElement xe3 = xmlns.xe_w("num");
                    xe.Add(xe3);
                    DocXProperty.SetAttr<int>(xe3, xmlns.w, "numId", i + 1);
                    DocXProperty.AddValProperty<int>(xe3, xmlns.w, "abstractNumId", id);

                    XElement xelo = null;
                    ListLevelFormatData lfd = lfo.listFormat.ListLevelFormat.GetDirectData();
                    // A direct StartAt value becomes a startOverride at the list's level number.
                    if (lfd.StartAt != null)
                    {
                        xelo = xmlns.xe_w("lvlOverride");
                        xe3.Add(xelo);
                        DocXProperty.SetAttr<int>(xelo, xmlns.w, "ilvl", lfo.listFormat.ListLevelNumber);
                        DocXProperty.AddValProperty<int>(xelo, xmlns.w, "startOverride", lfd.StartAt.Value);
                    }
                    // Direct level formatting goes into the same lvlOverride as the start
                    // override, which is created here only if StartAt did not already create it.
                    XElement xe4 = WriteListLevelFormat(lfo.listFormat.ListLevelFormat, false);
                    if (xe4.HasElements)
                    {
                        if (xelo == null)
                        {
                            xelo = xmlns.xe_w("lvlOverride");
                            xe3.Add(xelo);
                            DocXProperty.SetAttr<int>(xelo, xmlns.w, "ilvl", lfo.listFormat.ListLevelNumber);
                        }
                        DocXProperty.SetAttr<int>(xe4, xmlns.w, "ilvl", lfo.listFormat.ListLevelNumber);
                        xelo.Add(xe4);
                    }
                }
            }
            // FileMode.Create replaces any existing part content before the document is written.
            using (Stream stream = partNumbering.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xd.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Builds a webSettings element whose divs child holds the default character format and
        /// whose encoding child holds the default paragraph format. Both formats are written
        /// without list or revision data.
        /// </summary>
        private void WriteWebSettings(XElement xe)
        {
            XElement xe1 = xmlns.xe_w("webSettings");
            xe.Add(xe1);
            XElement xe2 = xmlns.xe_w("divs");
            xe1.Add(xe2);
            XElement xe3 = WriteCharacterFormat(ngn.DefaultCharacterFormat, null);
            xe2.Add(xe3);
            XElement xe4 = xmlns.xe_w("encoding");
            xe1.Add(xe4);
            XElement xe5 = WriteParagraphFormat(ngn.DefaultParagraphFormat, null, null, null);
            xe4.Add(xe5);
        }
        #endregion
    }
}
