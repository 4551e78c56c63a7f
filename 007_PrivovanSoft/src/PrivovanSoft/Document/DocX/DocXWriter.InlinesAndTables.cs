/*
 * Turns the inline and table parts of the document model into WordprocessingML elements and
 * appends them under a parent XElement. AddStartOfParagraph and the block content control and
 * table writers pass inline collections to AddInlinesToDocument, which switches on ElementType and
 * calls the run, field, hyperlink, content control, shape and note writers; fields and hyperlinks
 * call back into it for nested content. Several instance fields carry state between calls: qck,
 * qcm, qcl and qcn track an open move-revision group and its bookmark name across paragraphs, qch
 * maps comments to ids, and qcf and qcg collect footnotes and endnotes whose position sets their
 * reference ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO.Packaging;
using System.Drawing;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Provides functionality to write the Open XML WordprocessingML format DOCX.
    /// </summary>
    internal partial class DocXWriter : IDocumentWriter
    {
        /// <summary>
        /// Builds the w:ffData element of a legacy form field inside the given fldChar element.
        /// Common settings are written first, then exactly one type-specific child, chosen by
        /// testing the runtime type in order: check box, then drop-down, then text input. Empty
        /// macro, help and status strings are left out entirely.
        /// </summary>
        private void AddCustomPropertyToDocument(XElement fldData, FormFieldData formField)
        {
            XElement ffData = xmlns.xe_w("ffData");
            fldData.Add(ffData);

            DocXProperty.AddValProperty<string>(ffData, xmlns.w, "name", formField.Name);

            DocXProperty.AddValProperty<bool?>(ffData, xmlns.w, "enabled", formField.Enabled);
            DocXProperty.AddValProperty<bool?>(ffData, xmlns.w, "calcOnExit", formField.CalculateOnExit);

            if (!string.IsNullOrEmpty(formField.EntryMacro))
                DocXProperty.AddValProperty<string>(ffData, xmlns.w, "entryMacro", formField.EntryMacro);
            if (!string.IsNullOrEmpty(formField.ExitMacro))
                DocXProperty.AddValProperty<string>(ffData, xmlns.w, "exitMacro", formField.ExitMacro);


            if (!string.IsNullOrEmpty(formField.HelpText))
            {
                // The type attribute tells whether the value is literal text ("Text") or the name
                // of an AutoText entry ("AutoText"); it hangs off the element AddValProperty
                // returns.
                XElement helpText = DocXProperty.AddValProperty<string>(ffData, xmlns.w, "helpText", formField.HelpText);
                if (formField.IsHelpTextAutoEntry)
                    DocXProperty.SetAttr<string>(helpText, xmlns.w, "type", "AutoText");
                else
                    DocXProperty.SetAttr<string>(helpText, xmlns.w, "type", "Text");
            }

            if (!string.IsNullOrEmpty(formField.StatusText))
            {
                XElement statusText = DocXProperty.AddValProperty<string>(ffData, xmlns.w, "statusText", formField.StatusText);
                if (formField.IsStatusTextAutoEntry)
                    DocXProperty.SetAttr<string>(statusText, xmlns.w, "type", "AutoText");
                else
                    DocXProperty.SetAttr<string>(statusText, xmlns.w, "type", "Text");
            }

            //- check box
            if (formField is FormCheckBoxData)
            {
                var checkBoxField = formField as FormCheckBoxData;
                XElement checkBox = xmlns.xe_w("checkBox");
                ffData.Add(checkBox);
                // A positive Size is written doubled, since w:size in WordprocessingML counts
                // half-points; Size 10 gives size 20. A null, zero or negative Size writes
                // sizeAuto instead.
                if (checkBoxField.Size.HasValue && checkBoxField.Size.Value > 0)
                    DocXProperty.AddValProperty<int>(checkBox, xmlns.w, "size", (int)(checkBoxField.Size * 2));
                else
                    checkBox.Add(xmlns.xe_w("sizeAuto"));

                // default is written only when it is true, so a false default produces no element;
                // checked is written whenever Value has a value, including false.
                if (checkBoxField.DefaultValue)
                    DocXProperty.AddValProperty<bool?>(checkBox, xmlns.w, "default", checkBoxField.DefaultValue);
                if (checkBoxField.Value.HasValue)
                    DocXProperty.AddValProperty<bool?>(checkBox, xmlns.w, "checked", checkBoxField.Value);
            }

            // - drop down list
            else if (formField is FormDropDownData)
            {
                var dropField = formField as FormDropDownData;

                XElement dropDownList = xmlns.xe_w("ddList");
                ffData.Add(dropDownList);

                // result is written only for an index inside 0..Items.Count-1; with three items,
                // index 3 or -1 writes no result element.
                if (dropField.SelectedItemIndex.HasValue && dropField.SelectedItemIndex.Value >= 0 && dropField.SelectedItemIndex.Value < dropField.Items.Count)
                    DocXProperty.AddValProperty<int?>(dropDownList, xmlns.w, "result", dropField.SelectedItemIndex.Value);
                // A default index of 0 is not written; any other value, negative ones included, is
                // written as is.
                if (dropField.DefaultItemIndex != 0)
                    DocXProperty.AddValProperty<int?>(dropDownList, xmlns.w, "default", dropField.DefaultItemIndex);
                // Empty or null items are skipped, so they produce no listEntry.
                foreach (string item in dropField.Items)
                    if (!string.IsNullOrEmpty(item))
                        DocXProperty.AddValProperty<string>(dropDownList, xmlns.w, "listEntry", item);
            }

            // - text input
            else if (formField is FormTextData)
            {
                var textField = formField as FormTextData;

                XElement textInput = xmlns.xe_w("textInput");
                ffData.Add(textInput);
                // Each text-input setting is written only when it differs from its neutral value:
                // Regular type, an empty default, int.MaxValue length or an empty format.
                if (textField.TextType != FormTextType.Regular)
                    DocXProperty.AddValProperty<FormTextType>(textInput, xmlns.w, "type", textField.TextType);
                if (!string.IsNullOrEmpty(textField.DefaultValue))
                    DocXProperty.AddValProperty<string>(textInput, xmlns.w, "default", textField.DefaultValue);
                if (textField.MaximumLength != int.MaxValue)
                    DocXProperty.AddValProperty<int?>(textInput, xmlns.w, "maxLength", textField.MaximumLength);
                if (!string.IsNullOrEmpty(textField.ValueFormat))
                    DocXProperty.AddValProperty<string>(textInput, xmlns.w, "format", textField.ValueFormat);
            }
        }

        /// <summary>
        /// Writes a complex field as a run sequence: a begin fldChar run, the instruction runs, a
        /// separate fldChar run plus result content when there are results, and an end fldChar run.
        /// The field's CharacterFormat is repeated on every fldChar run, and an rPr is added only
        /// when it has children.
        /// </summary>
        private void AddFieldToDocument(XElement root, Field field)
        {
            XElement fldCharBegin = xmlns.xe_w("r");
            root.Add(fldCharBegin);
            var beginRPr = AddPropertiesToDocument(field.CharacterFormat, null);
            if (beginRPr.HasElements)
                fldCharBegin.Add(beginRPr);
            // dirty, fldLock and the form field data are all attached to the begin fldChar element
            // returned here.
            XElement fldCharRPr = DocXProperty.AddProperty<ST_FldCharType?>(fldCharBegin, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.Begin);

            // Properties for entire fields.
            if (field.IsDirty)
                DocXProperty.SetAttr(fldCharRPr, xmlns.w, "dirty", true);
            if (field.IsLocked)
                DocXProperty.SetAttr(fldCharRPr, xmlns.w, "fldLock", true);

            // add special data for form fields
            if (field.FormData != null)
            {
                AddCustomPropertyToDocument(fldCharRPr, field.FormData);
            }

            // extract instruction text from plain run
            string instructionText = string.Empty;
            // The instruction text starts with a comma plus the upper-cased enum name of
            // FieldType; for Unknown it starts empty.
            if (field.FieldType != FieldType.Unknown)
                instructionText = "," + System.Enum.GetName(typeof(FieldType), field.FieldType).ToUpperInvariant();

            // i counts the instruction inlines already written. When the first one is a Run, its
            // text is joined to the type-name prefix into one instrText run with that run's format
            // and revision, and the loop below starts at index 1.
            int i = 0;
            if (field.InstructionInlines.Count > 0 && field.InstructionInlines[0] is Run)
            {
                instructionText += "," + (field.InstructionInlines[0] as Run).Text;
                root.Add(AddRunToDocument(instructionText, (field.InstructionInlines[0] as Run).CharacterFormat, field.InstructionInlines[0].Revision));
                i = 1;
            }
            else if (!string.IsNullOrEmpty(instructionText))
                root.Add(AddRunToDocument(instructionText, field.CharacterFormat, field.Revision));

            // add all the instructions
            for (; i < field.InstructionInlines.Count; i++)
            {
                var item = field.InstructionInlines[i];
                // Runs with empty text are dropped, and a nested Field is written in place by a
                // recursive call. Other inline types in the instructions produce no output.
                switch (item.ElementType)
                {
                    case ElementType.Run:
                        {
                            var run = item as Run;
                            if (!string.IsNullOrEmpty(run.Text))
                                root.Add(AddRunToDocument(run.Text, run.CharacterFormat, item.Revision));
                        }
                        break;
                    case ElementType.Field:
                        AddFieldToDocument(root, item as Field);
                        break;
                }
            }

            // With no result inlines no separate marker is written, so the begin marker is
            // followed directly by the end marker.
            if (field.ResultInlines.Count > 0)
            {
                XElement fldCharSep = xmlns.xe_w("r");
                root.Add(fldCharSep);
                var nestedRPr = AddPropertiesToDocument(field.CharacterFormat, null);
                if (nestedRPr.HasElements)
                    fldCharSep.Add(nestedRPr);
                DocXProperty.AddProperty<ST_FldCharType?>(fldCharSep, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.Separate);
                AddInlinesToDocument(root, field.ResultInlines);
            }

            XElement fldCharEnd = xmlns.xe_w("r");
            root.Add(fldCharEnd);
            var nestedRPrEnd = AddPropertiesToDocument(field.CharacterFormat, null);
            if (nestedRPrEnd.HasElements)
                fldCharEnd.Add(nestedRPrEnd);
            DocXProperty.AddProperty<ST_FldCharType?>(fldCharEnd, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.End);
        }

        /// <summary>
        /// Writes an inline w:sdt; properties are added first, then UpdateContent refreshes the
        /// inlines, and sdtContent is written only if inlines remain.
        /// </summary>
        private void AddInlineContentControlToDocument(XElement root, InlineContentControl icc)
        {
            XElement sdt = xmlns.xe_w("sdt");
            root.Add(sdt);
            AddContentControlPropertiesToDocument(sdt, icc.ContentControlType, icc.Properties);
        
            icc.UpdateContent();
            if (icc.Inlines.Count > 0)
            {
                var sdtContent = xmlns.xe_w("sdtContent");
                sdt.Add(sdtContent);
                AddInlinesToDocument(sdtContent, icc.Inlines);
            }
        }

        /// <summary>
        /// Builds a w:hyperlink with tooltip and target frame when set. A bookmark link stores
        /// Address as w:anchor; any other link gets an external relationship on qbv, and its id
        /// goes into r:id.
        /// </summary>
        private void AddHyperlinkToDocument(XElement root, Hyperlink link)
        {
            XElement he = xmlns.xe_w("hyperlink");
            if (!string.IsNullOrEmpty(link.ScreenTip))
                DocXProperty.SetAttr<string>(he, xmlns.w, "tooltip", link.ScreenTip);
            if (!string.IsNullOrEmpty(link.TargetFrame))
                DocXProperty.SetAttr<string>(he, xmlns.w, "tgtFrame", link.TargetFrame);

            if (link.IsBookmarkLink)
            {
                if (!string.IsNullOrEmpty(link.Address))
                    DocXProperty.SetAttr<string>(he, xmlns.w, "anchor", link.Address);
            }
            else
            {
                // Commas in Address become slashes before parsing, so "a,b" becomes "a/b". If the
                // result is not an absolute URI, or creating the relationship throws, the
                // exception is swallowed and the element is written without r:id, still carrying
                // its display inlines.
                try
                {
                    var uri = new Uri(link.Address.Replace(",", "/"), UriKind.Absolute);
                    PackageRelationship rel = qbv.CreateRelationship(uri, TargetMode.External, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink");
                    DocXProperty.SetAttr<string>(he, xmlns.r, "id", rel.Id);
                }
                catch { }
            }

            // The display inlines are written into the element before it is attached to root.
            AddInlinesToDocument(he, link.DisplayInlines);
            root.Add(he);
        }

        /// <summary>
        /// Appends a w:t, or w:delText when the owner carries a deletion revision, holding the
        /// characters with unpaired UTF-16 surrogates removed. Nothing is appended for an empty
        /// buffer.
        /// </summary>
        private void AddTextRun(XElement rPr, CharBuffer chars, Inline owner)
        {
            if (chars.Length == 0)
                return;

            XElement run = owner.Revision != null && owner.Revision.RevisionType == RevisionType.Deletion
                ? xmlns.xe_w("delText")
                : xmlns.xe_w("t");
            rPr.Add(run);
            // xml:space="preserve" is set when the first or last character is a space; without it
            // XML processing may trim that whitespace. The check uses the raw buffer, before
            // surrogate filtering.
            if (chars[0] == ' ' || chars[chars.Length - 1] == ' ')
                DocXProperty.SetAttr<string>(run, xmlns.xml, "space", "preserve");

            var text = new CharBuffer(chars.Length);
            for (int i = 0; i < chars.Length; i++)
            {
                char item = chars[i];
                //ignore no valid unicode chars
                if (item >= '\uDC00' && item <= '\uDFFF')
                    continue;

                // A high surrogate is kept only with a following low surrogate: both are appended
                // and i skips past the low one. A high surrogate that is last, or followed by
                // anything else, is dropped, and the following character is still handled on the
                // next pass.
                if (item >= '\uD800' && item <= '\uDBFF')
                {
                    if (i < chars.Length - 1)
                    {
                        char c = chars[i + 1];
                        if ('\uDC00' <= c && c <= '\uDFFF')
                        {
                            text.Append(item);
                            text.Append(c);
                            i++;
                        }
                    }
                    continue;
                }

                text.Append(item);
            }

            // If filtering removed every character, the text element stays in place with no value.
            if (text.Length > 0)
                run.Value = text.ToString();
        }

        /// <summary>
        /// Writes one w:r for a Run, with rPr only when the format produces properties, then its
        /// text through the buffer overload.
        /// </summary>
        private void AddTextRun(XElement fldData, Run run)
        {
            var root = xmlns.xe_w("r");
            fldData.Add(root);
            var rPr = AddPropertiesToDocument(run.CharacterFormat, null);
            if (rPr.HasElements)
                root.Add(rPr);
            AddTextRun(root, run.Chars, run);
        }

        /// <summary>
        /// Builds a detached w:r holding field instruction text, w:instrText or w:delInstrText for
        /// a deletion revision, and returns it for the caller to append. A null format gives a run
        /// with no rPr.
        /// </summary>
        private XElement AddRunToDocument(string text, CharacterFormat format, Revision revision)
        {
            var root = xmlns.xe_w("r");
            if (format != null)
            {
                var rPr = AddPropertiesToDocument(format, null);
                if (rPr.HasElements)
                    root.Add(rPr);
            }

            XElement run = revision != null && revision.RevisionType == RevisionType.Deletion
                ? xmlns.xe_w("delInstrText")
                : xmlns.xe_w("instrText");
            root.Add(run);

            // Instruction text always gets xml:space="preserve", since its leading and trailing
            // spaces separate parts of the instruction.
            DocXProperty.SetAttr<string>(run, xmlns.xml, "space", "preserve");
            run.Value = text;
            return root;
        }

        /// <summary>
        /// Writes each inline in order under root, or under a revision container shared by
        /// neighbouring inlines of the same revision group. Move revisions are additionally
        /// bracketed by move bookmarks through AddMoveBookmarks; qck holds the open move group and
        /// can stay open past the end of this call, to be closed by a later call or by
        /// AddStartOfParagraph.
        /// </summary>
        private void AddInlinesToDocument(XElement root, InlineCollection inlines)
        {
            XElement child = root;
            RevisionGroup currentGroup = null;
            foreach (Inline item in inlines)
            {
                // Only MovedFrom or MovedTo revisions that have a group take part in move
                // bookmarks; any other inline closes a move group that is still open.
                if (item.Revision != null && item.Revision.Group != null && (item.Revision.RevisionType == RevisionType.MovedFrom || item.Revision.RevisionType == RevisionType.MovedTo))
                {
                    // Reaching a different move group closes the open one with its stored id qcm.
                    // A new group is opened only if qcn has no name for it yet, so a group seen
                    // before is not opened again.
                    if (qck == null || qck != item.Revision.Group)
                    {
                        if (qck != null)
                        {
                            AddMoveBookmarks(root, qck, qcm);
                            qck = null;
                        }

                        if (!qcn.ContainsKey(item.Revision.Group))
                        {
                            qck = item.Revision.Group;
                            string moveBookmarkName;
                            // A group takes the same bookmark name as its linked group when that
                            // group was named earlier, pairing the from and to sides. Otherwise
                            // the name is "_GoBack" followed by qcn.Count, so the first unlinked
                            // group gets "_GoBack0". qcl is incremented to give the group a new
                            // id, which is kept in qcm.
                            if (qck.LinkedGroup == null || !qcn.TryGetValue(qck.LinkedGroup, out moveBookmarkName))
                                moveBookmarkName = "_GoBack" + qcn.Count;

                            qcn[qck] = moveBookmarkName;
                            AddMoveBookmarks(root, qck, qcm = ++qcl, moveBookmarkName);
                        }
                    }
                }
                else if (qck != null)
                {
                    AddMoveBookmarks(root, qck, qcm);
                    qck = null;
                }

                // group together content with the same group
                if (item.Revision == null || currentGroup == null || item.Revision.Group != currentGroup)
                {
                    if (item.Revision != null)
                    {
                        child = AddStartOfRevisionGroup(root, item.Revision);
                        currentGroup = item.Revision.Group;
                    }
                    else
                    {
                        child = root;
                        currentGroup = null;
                    }
                }

                // Each case writes to child, so revision containers wrap the output.
                switch (item.ElementType)
                {
                    case ElementType.Run:
                        AddTextRun(child, item as Run);
                        break;
                    case ElementType.SpecialCharacter:
                        var sc = item as SpecialCharacter;
                        var schild = xmlns.xe_w("r");
                        child.Add(schild);
                        var rPr = AddPropertiesToDocument(sc.CharacterFormat, null);
                        if (rPr.HasElements)
                            schild.Add(rPr);
                        switch (sc.CharacterType)
                        {
                            case SpecialCharacterType.Tab:
                                schild.Add(xmlns.xe_w("tab"));
                                break;
                            case SpecialCharacterType.NoteMark:
                                // A note mark is written only inside a Note, found among the
                                // item's ancestors, which decides footnoteRef or endnoteRef. With
                                // no Note ancestor the run is left with only its properties.
                                var note = item.Ancestors(false).FirstOrDefault(o => o is Note) as Note;
                                if (note != null)
                                {
                                    if (note.NoteType == NoteType.Footnote)
                                        schild.Add(xmlns.xe_w("footnoteRef"));
                                    else
                                        schild.Add(xmlns.xe_w("endnoteRef"));
                                }
                                break;
                            case SpecialCharacterType.NoteSeparator:
                                schild.Add(xmlns.xe_w("separator"));
                                break;
                            case SpecialCharacterType.NoteContinuationSeparator:
                                schild.Add(xmlns.xe_w("continuationSeparator"));
                                break;
                            // An absolute tab becomes w:ptab carrying its anchor, alignment and
                            // leader attributes.
                            case SpecialCharacterType.AbsoluteTab:
                                var atab = (AbsolutePositionTabCharacter)item;
                                var ptab = xmlns.xe("ptab", xmlns.w);
                                schild.Add(ptab);
                                DocXProperty.SetAttr<AbsolutePositionTabAnchor?>(ptab, xmlns.w, "relativeTo", atab.RelativeTo);
                                DocXProperty.SetAttr<AbsolutePositionTabAlignment?>(ptab, xmlns.w, "alignment", atab.Alignment);
                                DocXProperty.SetAttr<TabCharacterLeader?>(ptab, xmlns.w, "leader", atab.Leader);
                                break;
                            // Any other special character type is written as w:sym, with the enum
                            // value in its type attribute.
                            default:
                                DocXProperty.AddProperty<SpecialCharacterType?>(schild, xmlns.w, "sym", "type", sc.CharacterType);
                                break;
                        }
                        break;
                    case ElementType.Hyperlink:
                        AddHyperlinkToDocument(child, item as Hyperlink);
                        break;
                    case ElementType.Field:
                        AddFieldToDocument(child, item as Field);
                        break;
                    case ElementType.InlineContentControl:
                        AddInlineContentControlToDocument(child, (InlineContentControl)item);
                        break;
                    case ElementType.BookmarkStart:
                        {
                            var bookmarkStart = (BookmarkStart)item;
                            // Bookmarks are looked up by name in qbw.Bookmarks, and their index
                            // there becomes the w:id, so start and end of one bookmark share an
                            // id. Names that are not found write nothing.
                            Bookmark b = qbw.Bookmarks[bookmarkStart.Name];
                            if (b != null)
                            {
                                XElement rootBS = xmlns.xe_w("bookmarkStart");
                                string id = qbw.Bookmarks.IndexOf(b).ToString();
                                DocXProperty.SetAttr<string>(rootBS, xmlns.w, "id", id);
                                DocXProperty.SetAttr<string>(rootBS, xmlns.w, "name", b.Name);
                                child.Add(rootBS);
                            }
                            break;
                        }
                    case ElementType.BookmarkEnd:
                        {
                            var bookmarkEnd = (BookmarkEnd)item;
                            Bookmark b = qbw.Bookmarks[bookmarkEnd.Name];
                            if (b != null)
                            {
                                XElement rootBE = xmlns.xe_w("bookmarkEnd");
                                string id = qbw.Bookmarks.IndexOf(b).ToString();
                                DocXProperty.SetAttr<string>(rootBE, xmlns.w, "id", id);
                                child.Add(rootBE);
                            }
                            break;
                        }
                    case ElementType.CommentStart:
                        {
                            var cs = item as CommentStart;
                            // The first CommentStart for a comment takes qch.Count as its id and
                            // writes commentRangeStart plus a commentReference run. qch stores {
                            // id, that run, end seen = false } for the matching CommentEnd; a
                            // repeated start for the same comment is ignored.
                            if (!qch.ContainsKey(cs.Comment))
                            {
                                int id = qch.Count;
                                var cse = xmlns.xe_w("commentRangeStart");
                                DocXProperty.SetAttr(cse, xmlns.w, "id", id);
                                child.Add(cse);

                                var cr = xmlns.xe_w("r");
                                child.Add(cr);
                                var cce = xmlns.xe_w("commentReference");
                                DocXProperty.SetAttr(cce, xmlns.w, "id", id);
                                cr.Add(cce);

                                qch.Add(cs.Comment, new object[] { id, cr, false });
                            }
                        }
                        break;
                    case ElementType.CommentEnd:
                        {
                            var ce = item as CommentEnd;
                            var cr = xmlns.xe_w("r");
                            int id;
                            object[] info;
                            // A CommentEnd with no recorded start still gets a fresh id, and is
                            // stored with end seen = true.
                            if (!qch.TryGetValue(ce.Comment, out info))
                            {
                                // shouldn't ever happen
                                id = qch.Count;
                                qch.Add(ce.Comment, new object[] { id, cr, true });
                            }
                            else
                            {
                                // A second end for the same comment is skipped completely. This
                                // continue skips to the next inline, not just out of the switch.
                                if ((bool)info[2])
                                    continue;
                                info[2] = true; // seen end, so save to retrieve id
                                id = (int)info[0];
                                // The reference run written at the start is removed and replaced
                                // by one written after commentRangeEnd, so each comment keeps a
                                // single reference placed after its range.
                                if (info[1] is XElement)
                                    ((XElement)info[1]).Remove();
                                info[1] = cr;
                            }

                            var cee = xmlns.xe_w("commentRangeEnd");
                            DocXProperty.SetAttr(cee, xmlns.w, "id", id);
                            child.Add(cee);
                            child.Add(cr);

                            var cce = xmlns.xe_w("commentReference");
                            DocXProperty.SetAttr(cce, xmlns.w, "id", id);
                            cr.Add(cce);
                        }
                        break;
                    case ElementType.Shape:
                    case ElementType.ShapeGroup:
                    case ElementType.Picture:
                        AddShapeToDocument(child, item as ShapeBase);
                        break;
                    case ElementType.Note:
                        {
                            // A Note is written as a reference run, and the note is queued in qcf
                            // (footnotes) or qcg (endnotes). Its id is the list count after
                            // adding, so the first footnote gets id 1; reordering writes would
                            // renumber them.
                            var note = (Note)item;
                            var nr = xmlns.xe_w("r");
                            child.Add(nr);
                            var nrPr = AddPropertiesToDocument(note.CharacterFormat, null);
                            if (nrPr.HasElements)
                                nr.Add(nrPr);
                            XElement noteRef;
                            if (note.NoteType == NoteType.Footnote)
                            {
                                qcf.Add(note);
                                noteRef = xmlns.xe_w("footnoteReference");
                                DocXProperty.SetAttr(noteRef, xmlns.w, "id", qcf.Count.ToString());
                                nr.Add(noteRef);
                            }
                            else
                            {
                                qcg.Add(note);
                                noteRef = xmlns.xe_w("endnoteReference");
                                DocXProperty.SetAttr(noteRef, xmlns.w, "id", qcg.Count.ToString());
                                nr.Add(noteRef);
                            }

                            // With a custom mark, customMarkFollows is set and the mark text is
                            // added to the same run after the reference.
                            if (!string.IsNullOrEmpty(note.CustomMark))
                            {
                                DocXProperty.SetAttr(noteRef, xmlns.w, "customMarkFollows", true);
                                CharBuffer buffer = new CharBuffer(note.CustomMark.ToCharArray());
                                AddTextRun(nr, buffer, note);
                            }
                        }
                        break;
                    case ElementType.PreservedInline:
                        var preservedInline = (PreservedInline)item;
                        // Only preserved data of type PreservedDocxData is written, as the element
                        // it produces for package qbv; other preserved data is dropped.
                        if (preservedInline.PreservedData is PreservedDocxData)
                        {
                            var data = (PreservedDocxData)preservedInline.PreservedData;
                            child.Add(data.GetElement(qbv));
                        }
                        break;
                }
            }

            // group the end of the tracked content if requested
            if (qck != null && inlines.Parent is Paragraph && ((inlines.Parent as Paragraph).Revision == null || (inlines.Parent as Paragraph).Revision.Group != qck))
            {
                AddMoveBookmarks(root, qck, qcm);
                qck = null;
            }
        }

        /// <summary>
        /// Writes a w:tbl with its properties, grid columns and rows. Vertical merges use rowSpan,
        /// keyed by grid column index; each value holds the last row index the span covers and its
        /// column span. Columns are counted from the row's GridBefore and advanced by each cell's
        /// colSpan.
        /// </summary>
        private void AddTableToDocument(XElement root, PrivovanSoft.Document.Tables.Table table)
        {
            var tbl = xmlns.xe_w("tbl");

            var tblPr = this.AddTablePropertiesToDocument(table.TableFormat, false);
            if (tblPr.HasElements)
                tbl.Add(tblPr);

            if (table.Columns.Count > 0)
            {
                XElement tblGrid = xmlns.xe_w("tblGrid");
                foreach (var col in table.Columns)
                    DocXProperty.AddComplexProperty(tblGrid, xmlns.w, "gridCol", col);
                tbl.Add(tblGrid);
            }

            var rowSpan = new Dictionary<int, int[]>();

            int i = 0;
            foreach (var row in table.Rows)
            {
                XElement tr = xmlns.xe_w("tr");
                XElement trPr = this.AddTableRowPropertiesToDocument(row.RowFormat);
                // trPr is added even when it has no child elements.
                tr.Add(trPr);

                if (row.Cells.Count > 0)
                {
                    int cellIndex = row.RowFormat.GridBefore;
                    foreach (var cell in row.Cells)
                    {
                        var tc = xmlns.xe_w("tc");
                        tr.Add(tc);
                        XElement tcPr = xmlns.xe_w("tcPr");
                        tc.Add(tcPr);
                        this.AddCellPropertiesToDocument(tcPr, cell.CellFormat);

                        // deal with merged cells
                        ST_Merge mergeValue = ST_Merge.None;
                        int colSpan = 1;
                        // A column inside an active vertical span becomes a continuation cell. It
                        // takes the span's stored colSpan and an empty paragraph, and the model
                        // cell's own blocks and ColumnSpan are ignored.
                        if (rowSpan.ContainsKey(cellIndex))
                        {
                            mergeValue = ST_Merge.Continue;
                            colSpan = rowSpan[cellIndex][1];
                            tc.Add(xmlns.xe_w("p")); // cells must end with a paragraph, even this 'empty' one
                        }
                        else
                        {
                            colSpan = cell.ColumnSpan;

                            // check if the cell starts a new vertical span
                            if (cell.RowSpan > 1)
                            {
                                mergeValue = ST_Merge.Restart;
                                rowSpan[cellIndex] = new[] { i + cell.RowSpan - 1, colSpan };
                            }

                            AddInlinesToDocument(tc, cell.Blocks, false);
                            // A paragraph is added unless the last block is a Paragraph or
                            // BlockContentControl, so empty cells and cells ending in a table
                            // still end with a paragraph.
                            if (cell.Blocks.Count == 0 || (!(cell.Blocks[cell.Blocks.Count - 1] is Paragraph) && !(cell.Blocks[cell.Blocks.Count - 1] is BlockContentControl)))
                                tc.Add(xmlns.xe_w("p")); // cells must end with a paragraph, even this 'empty' one
                        }

                        if (mergeValue != ST_Merge.None)
                        {
                            DocXProperty.AddValProperty<ST_Merge?>(tcPr, xmlns.w, "vMerge", mergeValue);
                            // The span's entry is removed once the current row reaches its last
                            // row, so the next row at that column starts fresh.
                            if (i >= rowSpan[cellIndex][0])
                                rowSpan.Remove(cellIndex);
                        }

                        // gridSpan is written only for spans wider than one grid column.
                        if (colSpan > 1)
                        {
                            DocXProperty.AddValProperty(tcPr, xmlns.w, "gridSpan", colSpan);
                        }

                        cellIndex += colSpan;
                    }
                }
                else // add dummy cell for 0-column row
                {
                    XElement tc = xmlns.xe_w("tc");
                    tc.Add(xmlns.xe_w("p"));
                    tr.Add(tc);
                }

                tbl.Add(tr);

                i++;
            }

            root.Add(tbl);
        }

        /// <summary>
        /// Closes an open move group if this paragraph is not in it, then builds the w:p with pPr
        /// first and its inlines after, appends it to root and returns it.
        /// </summary>
        private XElement AddStartOfParagraph(XElement root, Paragraph paragraph)
        {
            // group the end of the tracked content if requested
            if (qck != null && (paragraph.Revision == null || paragraph.Revision.Group != qck))
            {
                AddMoveBookmarks(root, qck, qcm);
                qck = null;
            }
            XElement he = xmlns.xe_w("p");
            var pPr = AddParagraphPropertiesToDocument(paragraph.ParagraphFormat, paragraph.CharacterFormatForParagraphMark, paragraph.ListFormat, paragraph.Revision);
            he.Add(pPr);
            AddInlinesToDocument(he, paragraph.Inlines);
            root.Add(he);
            return he;
        }

        /// <summary>
        /// Same order as the inline content control: properties, then UpdateContent, then
        /// sdtContent only when the control still has blocks, written through the block overload.
        /// </summary>
        private void AddBlockContentControlToDocument(XElement root, BlockContentControl bcc)
        {
            XElement sdt = xmlns.xe_w("sdt");
            root.Add(sdt);
            AddContentControlPropertiesToDocument(sdt, bcc.ContentControlType, bcc.Properties);
        
            bcc.UpdateContent();
            if (bcc.Blocks.Count > 0)
            {
                var sdtContent = xmlns.xe_w("sdtContent");
                sdt.Add(sdtContent);
                AddInlinesToDocument(sdtContent, bcc.Blocks, false);
            }
        }
    }
}
