/*
 * Turns the document model's fields, form fields, hyperlinks, runs, special characters, bookmarks,
 * comments, notes, tables, paragraphs and content controls into XElement trees under a given
 * parent element. WriteInlines is the hub: it dispatches each inline by ElementType to a specific
 * writer, and those writers call back into WriteInlines for nested content such as hyperlink
 * display text, field results and inline content controls. WriteParagraph and WriteTable feed it
 * paragraph content, while tables and block content controls hand their blocks to WriteBlocks.
 * Several fields are shared across calls: currentRevisionGroup and currentGroupId hold an open
 * move range, and revisionAuthors, bookmarkCounter, commentMarkers, footnotes, endnotes and
 * currentPart are also read or changed here. Because comment markers and move ranges depend on
 * what was written before, content must be passed in document order.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using CustomMarkups = PrivovanSoft.Document.CustomMarkups;
using Drawing = PrivovanSoft.Document.Drawing;
using Tables = PrivovanSoft.Document.Tables;

/// <summary>
/// Writing facility for Microsoft Word 2007/2010/2013/2016/2019+ document.docx format.
/// </summary>
internal sealed partial class DocumentPartWriter : RtfWriterBase
{
    /// <summary>
    /// Writes form field data into document.
    /// </summary>
    /// <param name="xParent">Host XML DOM element.</param>
    /// <param name="data">Form field data to write.</param>
    private void WriteFormField(XElement xParent, FormFieldData data)
    {
        // Builds the form-field container and attaches it to the parent before filling it;
        // WriteField passes its begin field-character element as the parent, so the form data
        // nests inside that marker.
        XElement xData = WordNamespaces.Z(StringTable.Z(-1806848721));
        xParent.Add(xData);

        // Name, enabled flag and calculate-on-exit flag are passed on every call, even when null;
        // the macro, help and status entries below are emitted only for non-empty strings.
        ValueConverter.AddValueElement(xData, WordNamespaces.gje, StringTable.Z(-1806740058), data.Name);

        ValueConverter.AddValueElement<bool?>(xData, WordNamespaces.gje, StringTable.Z(-1806761414), data.Enabled);

        ValueConverter.AddValueElement<bool?>(xData, WordNamespaces.gje, StringTable.Z(-1806846213), data.CalculateOnExit);

        if (string.IsNullOrEmpty(data.EntryMacro) == false)
            ValueConverter.AddValueElement(xData, WordNamespaces.gje, "entryMacro", data.EntryMacro);

        if (string.IsNullOrEmpty(data.ExitMacro) == false)
            ValueConverter.AddValueElement(xData, WordNamespaces.gje, "exitMacro", data.ExitMacro);


        if (string.IsNullOrEmpty(data.HelpText) == false)
        {
            // The help text element gets one extra attribute: the string-table value when
            // IsHelpTextAutoEntry is true, otherwise the literal "0", so both false and null yield
            // "0".
            XElement xHelpText = ValueConverter.AddValueElement(xData, WordNamespaces.gje, StringTable.Z(-1806846424), data.HelpText);

            if (data.IsHelpTextAutoEntry == true)
                ValueConverter.WriteAttribute(xHelpText, WordNamespaces.gje, StringTable.Z(-1806740098), StringTable.Z(-1806846339));
            else
                ValueConverter.WriteAttribute(xHelpText, WordNamespaces.gje, StringTable.Z(-1806740098), "0");
        }

        if (string.IsNullOrEmpty(data.StatusText) == false)
        {
            // Same rule as for the help text: a null or false IsStatusTextAutoEntry writes "0".
            XElement xStatusText = ValueConverter.AddValueElement(xData, WordNamespaces.gje, StringTable.Z(-1806846247), data.StatusText);

            if (data.IsStatusTextAutoEntry == true)
                ValueConverter.WriteAttribute(xStatusText, WordNamespaces.gje, StringTable.Z(-1806740098), StringTable.Z(-1806846339));
            else
                ValueConverter.WriteAttribute(xStatusText, WordNamespaces.gje, StringTable.Z(-1806740098), "0");
        }

        // At most one of the three subtype branches runs, chosen by runtime type; a FormFieldData
        // of any other type gets only the common entries above.
        if (data is FormCheckBoxData)
        {
            //Checkbox
            var checkBoxData = data as FormCheckBoxData;

            //size, default, checked
            var xCheckBox = WordNamespaces.Z(StringTable.Z(-1806846439));
            // The checkbox default is written only when DefaultValue is true, while checked is
            // written whenever Value is non-null, so an explicit false still appears.
            xData.Add(xCheckBox);
            // The stored size is doubled before writing, so a Size of 10 is written as 20; a
            // missing or non-positive size still emits a bare size element with no value.
            if (checkBoxData.Size.HasValue && checkBoxData.Size.Value > 0)
            {
                ValueConverter.AddValueElement(xCheckBox, WordNamespaces.gje, "size", (int)(checkBoxData.Size.Value * 2));
            }
            else
                xCheckBox.Add(WordNamespaces.Z("size"));

            // default
            if (checkBoxData.DefaultValue == true)
                ValueConverter.AddValueElement<bool?>(xCheckBox, WordNamespaces.gje, "default", checkBoxData.DefaultValue);

            // checked
            if (checkBoxData.Value != null)
                ValueConverter.AddValueElement<bool?>(xCheckBox, WordNamespaces.gje, "checked", checkBoxData.Value.Value);
        }
        else if (data is FormDropDownData)
        {
            var dropDownData = data as FormDropDownData;

            var xDropDown = WordNamespaces.Z(StringTable.Z(-1806846454));
            xData.Add(xDropDown);

            // The selected index is written only when it lies in 0..Items.Count-1, e.g. 2 with
            // three items but not 3; the default index is written whenever it differs from 0.
            if (dropDownData.SelectedItemIndex != null && dropDownData.SelectedItemIndex.Value >= 0 && dropDownData.SelectedItemIndex.Value < dropDownData.Items.Count)
                ValueConverter.AddValueElement<int?>(xDropDown, WordNamespaces.gje, StringTable.Z(-1806846296), dropDownData.SelectedItemIndex.Value);

            if (dropDownData.DefaultItemIndex != 0)
                ValueConverter.AddValueElement<int?>(xDropDown, WordNamespaces.gje, "default", dropDownData.DefaultItemIndex);

            //items
            foreach (string item in dropDownData.Items)
            {
                // Null or empty items are skipped and emit no element.
                if (string.IsNullOrEmpty(item) == false)
                    ValueConverter.AddValueElement(xDropDown, WordNamespaces.gje, StringTable.Z(-1806846309), item);
            }

        }
        else if (data is FormTextData)
        {
            var textData = data as FormTextData;
            // Text field

            var xText = WordNamespaces.Z(StringTable.Z(-1806846408));
            // Text-field entries are written only when they differ from their neutral values: a
            // type other than Regular, a non-empty default, a maximum length other than
            // int.MaxValue, and a non-empty format.
            xData.Add(xText);

            // type
            if (textData.TextType != FormTextType.Regular)
                ValueConverter.AddValueElement(xText, WordNamespaces.gje, StringTable.Z(-1806740098), textData.TextType);

            //default
            if (string.IsNullOrEmpty(textData.DefaultValue) == false)
                ValueConverter.AddValueElement(xText, WordNamespaces.gje, "default", textData.DefaultValue);

            //maximum length
            if (textData.MaximumLength != int.MaxValue)
                ValueConverter.AddValueElement<int?>(xText, WordNamespaces.gje, StringTable.Z(-1806846325), textData.MaximumLength);

            if (string.IsNullOrEmpty(textData.ValueFormat) == false)
                ValueConverter.AddValueElement(xText, WordNamespaces.gje, StringTable.Z(-1806756692), textData.ValueFormat);
        }
    }

    /// <summary>
    /// Writes field element into document.
    /// </summary>
    /// <param name="xParent">Element that should contain field element.</param>
    /// <param name="field">Field to write.</param>
    private void WriteField(XElement xParent, Field field)
    {
        string instruction;
        // A field is written as a flat sequence of sibling runs in the parent: a begin marker run,
        // the instruction runs, an optional separate marker followed by the result inlines, and an
        // end marker run. Every marker run reuses the field's own CharacterFormat.
        var xBeginRun = WordNamespaces.Z(StringTable.Z(-1806869933));
        xParent.Add(xBeginRun);
        var xBeginFormat = BuildRunProperties(field.CharacterFormat, null);
        if (xBeginFormat.HasElements)
            xBeginRun.Add(xBeginFormat);
        // The marker element is kept so the dirty and lock flags and any form-field data can be
        // attached to it; each flag is written only when true.
        var xFieldChar = ValueConverter.AddAttributeElement<FieldCharType?>(xBeginRun, WordNamespaces.gje, StringTable.Z(-1806849347), "fldCharType", FieldCharType.Begin);

        if (field.IsDirty == true)
            ValueConverter.WriteAttribute(xFieldChar, WordNamespaces.gje, "dirty", true);

        if (field.IsLocked == true)
            ValueConverter.WriteAttribute(xFieldChar, WordNamespaces.gje, "fldLock", true);

        if (field.FormData != null)
            WriteFormField(xFieldChar, field.FormData);


        // The instruction text starts with the upper-cased enum name of FieldType, preceded by a
        // space, unless the type is Unknown.
        instruction = string.Empty;

        if (field.FieldType != FieldType.Unknown)
            instruction += " " + Enum.GetName(typeof(FieldType), field.FieldType).ToUpperInvariant();

        int index = 0;

        // When the first instruction inline is a Run, its text is merged with the type name into
        // one run that uses that run's format and Z() value, e.g. an enum name Abc and run text
        // "x" give " ABC x". index is then advanced so the loop below does not write that run
        // again. Otherwise the type name alone becomes a run with the field's format, and nothing
        // is written when it is empty.
        if (field.InstructionInlines.Count > 0 && field.InstructionInlines[0] is Run)
        {
            instruction += " " + (field.InstructionInlines[0] as Run).Text;
            xParent.Add(CreateTextRun(instruction, (field.InstructionInlines[0] as Run).CharacterFormat, field.InstructionInlines[0].Z()));
            index++;
        }
        else if (string.IsNullOrEmpty(instruction) == false)
            xParent.Add(CreateTextRun(instruction, field.CharacterFormat, field.Z()));

        // For the remaining instruction inlines, non-empty runs become text runs and nested fields
        // recurse into WriteField, so their markers land inside this field's instruction; any
        // other element type is omitted.
        while (index < field.InstructionInlines.Count)
        {
            var inline = field.InstructionInlines[index];

            switch (inline.ElementType)
            {
                case ElementType.Run:
                    {
                        string text = (inline as Run).Text;
                        if (string.IsNullOrEmpty(text) == false)
                            xParent.Add(CreateTextRun(text, (inline as Run).CharacterFormat, inline.Z()));
                        break;
                    }
                case ElementType.Field:
                    WriteField(xParent, inline as Field);
                    break;
            }

            index++;
        }

        // The separate marker and the result inlines are emitted only when there is a result; the
        // end marker below is written in every case, so each begin marker gets its matching end.
        if (field.ResultInlines.Count > 0)
        {
            var xSeparateRun = WordNamespaces.Z(StringTable.Z(-1806869933));
            xParent.Add(xSeparateRun);

            XElement xSeparateFormat = BuildRunProperties(field.CharacterFormat, null);
            if (xSeparateFormat.HasElements)
                xSeparateRun.Add(xSeparateFormat);

            ValueConverter.AddAttributeElement<FieldCharType?>(xSeparateRun, WordNamespaces.gje, StringTable.Z(-1806849347), "fldCharType", FieldCharType.Separate);
            WriteInlines(xParent, field.ResultInlines);
        }

        var xEndRun = WordNamespaces.Z(StringTable.Z(-1806869933));
        xParent.Add(xEndRun);
        {
            XElement xEndFormat = BuildRunProperties(field.CharacterFormat, null);
            if (xEndFormat.HasElements)
                xEndRun.Add(xEndFormat);

            ValueConverter.AddAttributeElement<FieldCharType?>(xEndRun, WordNamespaces.gje, StringTable.Z(-1806849347), "fldCharType", FieldCharType.End);
        }
    }

    /// <summary>
    /// Writes inline content control element into document.
    /// </summary>
    /// <param name="xParent">Element that should contain inline content control element.</param>
    /// <param name="contentControl">Inline content control to write.</param>
    private void WriteInlineContentControl(XElement xParent, CustomMarkups.InlineContentControl contentControl)
    {
        // The control element is attached first, then WriteContentControl fills in its type and
        // properties. The content child is created only when there are inlines, and they go
        // through WriteInlines, so they get the same revision and comment handling as paragraph
        // text.
        var xContentControl = WordNamespaces.Z(StringTable.Z(-1806858729));
        xParent.Add(xContentControl);

        //contentControlType and properties
        WriteContentControl(xContentControl, contentControl.ContentControlType, contentControl.Properties);

        // write content
        if (contentControl.Inlines.Count > 0)
        {
            var xContent = WordNamespaces.Z(StringTable.Z(-1806858648));
            xContentControl.Add(xContent);

            WriteInlines(xContent, contentControl.Inlines);
        }

    }

    /// <summary>
    /// Writes hyperlink into document.
    /// </summary>
    /// <param name="xParent">Host XML DOM element.</param>
    /// <param name="hyperlink">Hyperlink to write.</param>
    private void WriteHyperlink(XElement xParent, Hyperlink hyperlink)
    {
        // Screen tip and target frame become attributes only when non-empty.
        var xHyperlink = WordNamespaces.Z(StringTable.Z(-1806857398));

        if (string.IsNullOrEmpty(hyperlink.ScreenTip) == false)
            ValueConverter.WriteAttribute(xHyperlink, WordNamespaces.gje, StringTable.Z(-1806848933), hyperlink.ScreenTip);

        if (string.IsNullOrEmpty(hyperlink.TargetFrame) == false)
            ValueConverter.WriteAttribute(xHyperlink, WordNamespaces.gje, StringTable.Z(-1806848947), hyperlink.TargetFrame);

        // add xml attributes to hyperlink tag
        if (hyperlink.IsBookmarkLink == true)
        {
            // A bookmark link stores its address directly as an attribute and creates no package
            // relationship.
            if (string.IsNullOrEmpty(hyperlink.Address) == false)
                ValueConverter.WriteAttribute(xHyperlink, WordNamespaces.gje, StringTable.Z(-1806845250), hyperlink.Address);
        }
        else
        {
            // try to save link as absolute URI
            try
            {
                // Spaces are stripped from the address, which must then parse as an absolute URI;
                // it is registered as an external relationship on currentPart, and the returned
                // relationship Id is written as the link's id attribute. If the address is null,
                // relative or unparsable, or if creating the relationship throws, the exception is
                // caught and the hyperlink is written without an id.
                Uri uri = new Uri((hyperlink.Address ?? "").Replace(" ", ""), UriKind.Absolute);
                PackageRelationship relationship = currentPart.CreateRelationship(uri, TargetMode.External, StringTable.Z(-1806835901));
                ValueConverter.WriteAttribute(xHyperlink, WordNamespaces.gjg, "id", relationship.Id);
            }
            catch
            {
            }
        }

        // add decorated text element
        WriteInlines(xHyperlink, hyperlink.DisplayInlines);

        // add hyperlink tag to xParent element
        xParent.Add(xHyperlink);
    }

    /// <summary>
    /// Writes content as one text child of xParent, choosing a different element name when the
    /// inline's Z() result is a deletion revision, and drops unpaired UTF-16 surrogates so that
    /// only well-formed characters reach the XML value.
    /// </summary>
    private void WriteTextContent(XElement xParent, CharBuffer content, Inline inline)
    {
        // Nothing at all is added when content.Z() is 0.
        if (content.Z() == 0)
            return;

        var xText = (inline.Z() != null && inline.Z().RevisionType == RevisionType.Deletion) ? WordNamespaces.Z(StringTable.Z(-1806849205)) : WordNamespaces.Z(StringTable.Z(-1806762236));

        xParent.Add(xText);
        // The space/preserve attribute is decided on the raw content, before surrogates are
        // filtered, and only when the first or last character is a space.
        if (content[0] == ' ' || content[content.Z() - 1] == ' ')
            ValueConverter.WriteAttribute(xText, WordNamespaces.A, "space", "preserve");

        CharBuffer cleaned = new CharBuffer(content.Z());

        // Walks the buffer once. A low surrogate on its own is dropped, a high surrogate is kept
        // only together with a following low surrogate (both are copied and i skips past the
        // pair), and every other char is copied. For example, A, U+D800, B yields AB, while U+D83D
        // U+DE00 is kept as a pair.
        for (int i = 0; i < content.Z(); i++)
        {
            char current = content[i];
            if (current >= 0xDC00 && current <= 0xDFFF)
            {
                // low surrogate without high surrogate is skipped
            }
            else if (current >= 0xD800 && current <= 0xDBFF)
            {
                if (i < content.Z() - 1)
                {
                    char low = content[i + 1];
                    if (low >= 0xDC00 && low <= 0xDFFF)
                    {
                        cleaned.Z(current);
                        cleaned.Z(low);
                        i++;
                    }
                }
            }
            else
            {
                cleaned.Z(current);
            }
        }


        // If every character was dropped, the text element stays in the tree but has no value.
        if (cleaned.Z() > 0)
            xText.Value = cleaned.ToString();
    }

    /// <summary>
    /// Adds a run element to the parent, includes its properties only when BuildRunProperties
    /// produced child elements, and hands the run's Z() buffer to WriteTextContent, which adds
    /// nothing for an empty buffer.
    /// </summary>
    private void WriteRun(XElement xParent, Run run)
    {
        var xRun = WordNamespaces.Z(StringTable.Z(-1806869933));
        xParent.Add(xRun);

        //format
        var xFormat = BuildRunProperties(run.CharacterFormat, null);
        if (xFormat.HasElements)
            xRun.Add(xFormat);

        WriteTextContent(xRun, run.Z(), run);
    }

    /// <summary>
    /// Builds an unattached run holding the given text; WriteField uses it for instruction text. A
    /// null charFormat skips properties, and a deletion revision selects a different text element
    /// name. The space/preserve attribute is set unconditionally, which keeps the leading space
    /// that instruction text starts with.
    /// </summary>
    private XElement CreateTextRun(string text, CharacterFormat charFormat, Revision revision)
    {
        XElement xRun = WordNamespaces.Z(StringTable.Z(-1806869933));

        if (charFormat != null)
        {
            var xFormat = BuildRunProperties(charFormat, null);
            if (xFormat.HasElements)
                xRun.Add(xFormat);
        }

        XElement xText = revision != null && revision.RevisionType == RevisionType.Deletion ? WordNamespaces.Z(StringTable.Z(-1806849361)) : WordNamespaces.Z(StringTable.Z(-1806849380));
        xRun.Add(xText);
        ValueConverter.WriteAttribute(xText, WordNamespaces.A, "space", "preserve");

        xText.Value = text;

        return xRun;
    }

    /// <summary>
    /// Writes inline elements into document.
    /// </summary>
    /// <param name="xParent">Host XML DOM element.</param>
    /// <param name="inlines">Collection of inlines.</param>
    private void WriteInlines(XElement xParent, InlineCollection inlines)
    {
        // xTarget is where the current inline goes: either the parent itself or the container
        // returned by WriteRevision. lastGroup remembers that container's group, so consecutive
        // inlines of the same group share one container.
        XElement xTarget = xParent;
        RevisionGroup lastGroup = null;

        foreach (Inline item in inlines)
        {
            // Moved-from and moved-to inlines that have a group are bracketed by range start and
            // end markers written into the parent. The open group and its id live in
            // currentRevisionGroup and currentGroupId, which persist across calls, so a move range
            // can span several paragraphs.
            var revision = item.Z();

            // Moved track changes are written as ranges.
            if (revision != null && revision.Group != null &&
                (revision.RevisionType == RevisionType.MovedFrom || revision.RevisionType == RevisionType.MovedTo))
            {
                // Entering a different group closes the open range first. A new range is opened
                // only for a group not yet in revisionAuthors; for a group recorded earlier, no
                // range is reopened and currentRevisionGroup stays null.
                if (currentRevisionGroup == null || currentRevisionGroup != revision.Group)
                {
                    if (currentRevisionGroup != null)
                    {
                        WriteRevisionGroupEnd(xParent, currentRevisionGroup, currentGroupId);
                        currentRevisionGroup = null;
                    }

                    if (!revisionAuthors.ContainsKey(revision.Group))
                    {
                        currentRevisionGroup = revision.Group;

                        string groupName;
                        // The range name comes from revisionAuthors when the group's U is found
                        // there; otherwise it is the string-table prefix followed by the current
                        // count, e.g. the prefix plus 2 when two entries already exist. The id is
                        // the incremented bookmarkCounter.
                        if (currentRevisionGroup.U == null || !revisionAuthors.TryGetValue(currentRevisionGroup.U, out groupName))
                            groupName = StringTable.Z(-1806758575) + revisionAuthors.Count.ToString();

                        revisionAuthors[currentRevisionGroup] = groupName;
                        bookmarkCounter = bookmarkCounter + 1;
                        currentGroupId = bookmarkCounter;
                        WriteRevisionGroupStart(xParent, currentRevisionGroup, currentGroupId, groupName);
                    }
                }
            }
            else if (currentRevisionGroup != null)
            {
                // Any inline that is not part of a grouped move ends the open range before it is
                // written.
                WriteRevisionGroupEnd(xParent, currentRevisionGroup, currentGroupId);
                currentRevisionGroup = null;
            }

            // A new revision container is created when the inline has a revision and either
            // lastGroup is null or its group differs from lastGroup, so revisions without a group
            // each get their own container. An inline without a revision switches back to writing
            // straight into the parent.
            if (revision == null || lastGroup == null || revision.Group != lastGroup)
            {
                if (revision != null)
                {
                    xTarget = WriteRevision(xParent, revision);
                    lastGroup = revision.Group;
                }
                else
                {
                    xTarget = xParent;
                    lastGroup = null;
                }
            }

            // Dispatches on ElementType; element types with no case here produce no output.
            switch (item.ElementType)
            {
                case ElementType.Run:
                    WriteRun(xTarget, item as Run);
                    break;
                case ElementType.SpecialCharacter:
                    {
                        SpecialCharacter special = item as SpecialCharacter;
                        // A special character becomes a run with optional properties and one child
                        // element chosen by CharacterType.
                        XElement xSpecial = WordNamespaces.Z(StringTable.Z(-1806869933));
                        xTarget.Add(xSpecial);

                        var xSpecialFormat = BuildRunProperties(special.CharacterFormat, null);
                        if (xSpecialFormat.HasElements)
                            xSpecial.Add(xSpecialFormat);

                        switch (special.CharacterType)
                        {
                            case SpecialCharacterType.Tab:
                                xSpecial.Add(WordNamespaces.Z(StringTable.Z(-1806854577)));
                                break;
                            case SpecialCharacterType.NoteMark:
                                {
                                    // A note mark looks up its nearest Note ancestor to choose
                                    // between the footnote and endnote elements; with no Note
                                    // ancestor, the run keeps only its properties.
                                    var ownerNote = item.Ancestors(false).FirstOrDefault(element => element.ElementType == ElementType.Note) as Note;
                                    if (ownerNote != null)
                                    {
                                        if (ownerNote.NoteType == NoteType.Footnote)
                                            xSpecial.Add(WordNamespaces.Z(StringTable.Z(-1806848603)));
                                        else
                                            xSpecial.Add(WordNamespaces.Z(StringTable.Z(-1806849342)));
                                    }
                                    break;
                                }
                            case SpecialCharacterType.NoteSeparator:
                                xSpecial.Add(WordNamespaces.Z(StringTable.Z(-1806849396)));
                                break;
                            case SpecialCharacterType.NoteContinuationSeparator:
                                xSpecial.Add(WordNamespaces.Z(StringTable.Z(-1806848621)));
                                break;
                            case SpecialCharacterType.AbsoluteTab:
                                {
                                    // An AbsoluteTab item must be an AbsolutePositionTabCharacter,
                                    // or this cast throws InvalidCastException; its anchor,
                                    // alignment and leader become attributes.
                                    var absoluteTab = (AbsolutePositionTabCharacter)item;
                                    var xPtab = WordNamespaces.Z(StringTable.Z(-1806849294), WordNamespaces.gje);
                                    xSpecial.Add(xPtab);
                                    ValueConverter.WriteAttribute<AbsolutePositionTabAnchor?>(xPtab, WordNamespaces.gje, StringTable.Z(-1806848750), absoluteTab.RelativeTo);
                                    ValueConverter.WriteAttribute<AbsolutePositionTabAlignment?>(xPtab, WordNamespaces.gje, StringTable.Z(-1806848734), absoluteTab.Alignment);
                                    ValueConverter.WriteAttribute<TabCharacterLeader?>(xPtab, WordNamespaces.gje, StringTable.Z(-1806856277), absoluteTab.Leader);
                                    break;
                                }
                            default:
                                // Any other character type is written as an element with its
                                // CharacterType value as an attribute.
                                ValueConverter.AddAttributeElement<SpecialCharacterType?>(xSpecial, WordNamespaces.gje, StringTable.Z(-1806730651), StringTable.Z(-1806740098), special.CharacterType);
                                break;
                        }
                        break;
                    }
                case ElementType.Hyperlink:
                    WriteHyperlink(xTarget, item as Hyperlink);
                    break;
                case ElementType.Field:
                    WriteField(xTarget, item as Field);
                    break;
                case ElementType.InlineContentControl:
                    WriteInlineContentControl(xTarget, (CustomMarkups.InlineContentControl)item);
                    break;
                case ElementType.BookmarkStart:
                    {
                        BookmarkStart bookmarkStart = item as BookmarkStart;
                        // Bookmark markers are resolved by name through document.Bookmarks and
                        // skipped when the lookup returns null. The id is the bookmark's index in
                        // that collection, so the start and end for one name get the same id, e.g.
                        // 0 for the first bookmark.
                        Bookmark bookmark = document.Bookmarks[bookmarkStart.Name];
                        if (bookmark != null)
                        {
                            XElement xBookmarkStart = WordNamespaces.Z(StringTable.Z(-1806848674));
                            int number = document.Bookmarks.IndexOf(bookmark);
                            ValueConverter.WriteAttribute(xBookmarkStart, WordNamespaces.gje, "id", number.ToString());
                            ValueConverter.WriteAttribute(xBookmarkStart, WordNamespaces.gje, StringTable.Z(-1806740058), bookmark.Name);
                            xTarget.Add(xBookmarkStart);
                        }
                        break;
                    }
                case ElementType.BookmarkEnd:
                    {
                        BookmarkEnd bookmarkEnd = item as BookmarkEnd;
                        Bookmark bookmark = document.Bookmarks[bookmarkEnd.Name];
                        if (bookmark != null)
                        {
                            XElement xBookmarkEnd = WordNamespaces.Z(StringTable.Z(-1806848694));
                            int number = document.Bookmarks.IndexOf(bookmark);
                            ValueConverter.WriteAttribute(xBookmarkEnd, WordNamespaces.gje, "id", number.ToString());
                            xTarget.Add(xBookmarkEnd);
                        }
                        break;
                    }
                case ElementType.CommentStart:
                    {
                        var commentStart = item as CommentStart;

                        // commentMarkers maps each comment to { id, reference run, end seen }. The
                        // first marker seen for a comment fixes its id as the map's count at that
                        // moment, so the first comment gets 0 and the second gets 1.
                        if (!commentMarkers.ContainsKey(commentStart.Comment))
                        {
                            int id = commentMarkers.Count;

                            var xRangeStart = WordNamespaces.Z(StringTable.Z(-1806848840));
                            ValueConverter.WriteAttribute(xRangeStart, WordNamespaces.gje, "id", id);
                            xTarget.Add(xRangeStart);

                            // This reference run is a placeholder after the range start; the
                            // matching end marker later removes it and writes a new one after the
                            // range end.
                            var xReferenceRun = WordNamespaces.Z(StringTable.Z(-1806869933));
                            xTarget.Add(xReferenceRun);

                            var xCommentReference = WordNamespaces.Z(StringTable.Z(-1806848580));
                            ValueConverter.WriteAttribute(xCommentReference, WordNamespaces.gje, "id", id);
                            xReferenceRun.Add(xCommentReference);

                            commentMarkers.Add(commentStart.Comment, new object[] { id, xReferenceRun, false });
                        }
                        break;
                    }
                case ElementType.CommentEnd:
                    {
                        var commentEnd = item as CommentEnd;
                        XElement xReferenceRun = WordNamespaces.Z(StringTable.Z(-1806869933));

                        object[] marker;
                        int id;
                        // An end seen before its start registers the comment with the end flag
                        // set, so a later start marker for it is ignored. Through the same flag, a
                        // second end for a comment is skipped.
                        if (!commentMarkers.TryGetValue(commentEnd.Comment, out marker))
                        {
                            id = commentMarkers.Count;
                            commentMarkers.Add(commentEnd.Comment, new object[] { id, xReferenceRun, true });
                        }
                        else
                        {
                            if ((bool)marker[2])
                                break;

                            marker[2] = true;
                            id = (int)marker[0];
                            // The reference run written at the start is detached here, so each
                            // comment keeps a single reference run, placed after its range end.
                            if (marker[1] is XElement)
                                (marker[1] as XElement).Remove();

                            marker[1] = xReferenceRun;
                        }

                        var xRangeEnd = WordNamespaces.Z(StringTable.Z(-1806848864));
                        ValueConverter.WriteAttribute(xRangeEnd, WordNamespaces.gje, "id", id);
                        xTarget.Add(xRangeEnd);
                        xTarget.Add(xReferenceRun);

                        var xCommentReference = WordNamespaces.Z(StringTable.Z(-1806848580));
                        ValueConverter.WriteAttribute(xCommentReference, WordNamespaces.gje, "id", id);
                        xReferenceRun.Add(xCommentReference);
                        break;
                    }
                case ElementType.Shape:
                case ElementType.ShapeGroup:
                case ElementType.Picture:
                    WriteShape2(xTarget, item as Drawing.ShapeBase);
                    break;
                case ElementType.Note:
                    {
                        var note = (Note)item;
                        // Each note is appended to footnotes or endnotes, and its reference id is
                        // that list's count after adding, so ids are 1-based: the third footnote
                        // gets "3".
                        var xNoteRun = WordNamespaces.Z(StringTable.Z(-1806869933));
                        xTarget.Add(xNoteRun);

                        //char format
                        var xNoteFormat = BuildRunProperties(note.CharacterFormat, null);
                        if (xNoteFormat.HasElements)
                            xNoteRun.Add(xNoteFormat);

                        XElement xNoteReference;
                        if (note.NoteType == NoteType.Footnote)
                        {
                            footnotes.Add(note);

                            xNoteReference = WordNamespaces.Z(StringTable.Z(-1806849429));
                            ValueConverter.WriteAttribute(xNoteReference, WordNamespaces.gje, "id", footnotes.Count.ToString());

                            xNoteRun.Add(xNoteReference);
                        }
                        else
                        {
                            endnotes.Add(note);

                            xNoteReference = WordNamespaces.Z(StringTable.Z(-1806849453));
                            ValueConverter.WriteAttribute(xNoteReference, WordNamespaces.gje, "id", endnotes.Count.ToString());

                            xNoteRun.Add(xNoteReference);
                        }

                        // A custom mark sets an extra attribute on the reference element to true
                        // and writes the mark text into the same run, with the deletion check
                        // based on the note itself.
                        if (!string.IsNullOrEmpty(note.CustomMark))
                        {
                            ValueConverter.WriteAttribute(xNoteReference, WordNamespaces.gje, StringTable.Z(-1806848650), true);
                            WriteTextContent(xNoteRun, new CharBuffer(note.CustomMark.ToCharArray()), note);
                        }
                        break;
                    }
                case ElementType.PreservedInline:
                    {
                        var preserved = (PreservedInline)item;

                        // Only preserved content of type RelationshipXmlContent is exported, with
                        // currentPart passed in; any other preserved content is omitted.
                        if (preserved.Z() is RelationshipXmlContent)
                        {
                            var content = (RelationshipXmlContent)preserved.Z();
                            xTarget.Add(content.ExportWithRelationships(currentPart));
                        }

                        break;
                    }
            }
        }

        // After the last inline, an open move range is closed only when the collection's Z() is a
        // Paragraph whose Z() result is null or belongs to another group. A move can therefore
        // continue across the paragraph mark, and ranges opened in collections not owned by a
        // paragraph stay open here.
        if (currentRevisionGroup != null && inlines.Z() is Paragraph)
        {
            //evaluate and close track
            var paragraph = inlines.Z() as Paragraph;
            if (paragraph.Z() == null || paragraph.Z().Group != currentRevisionGroup)
            {
                WriteRevisionGroupEnd(xParent, currentRevisionGroup, currentGroupId);
                currentRevisionGroup = null;
            }
        }
    }

    /// <summary>
    /// Writes table element into parent XML DOM element.
    /// </summary>
    /// <param name="xParent">Host XML DOM element.</param>
    /// <param name="table">Table to write.</param>
    private void WriteTable(XElement xParent, Tables.Table table)
    {
        // The table element is built completely and added to the parent only at the end; table
        // properties are added only when non-empty, and the grid only when there are columns.
        var xTable = WordNamespaces.Z(StringTable.Z(-1806848789));

        // Write table properties.
        var xTableFormat = WriteTableFormat(table.TableFormat, false);

        if (xTableFormat.HasElements)
            xTable.Add(xTableFormat);

        // Write column widths
        if (table.Columns.Count > 0)
        {
            // Columns with a PreferredWidth of 0 contribute no grid entry, so the grid can have
            // fewer entries than Columns.
            var xGrid = WordNamespaces.Z(StringTable.Z(-1806848066));

            // Add column widths
            foreach (Tables.TableColumn column in table.Columns)
            {
                // Only valid widths
                if (column.PreferredWidth != 0)
                    ValueConverter.AddElement(xGrid, WordNamespaces.gje, StringTable.Z(-1806844178), column);
            }
            xTable.Add(xGrid);
        }

        //skip logic
        var skip = new Dictionary<int, int[]>();
        // skip tracks vertical merges by grid position. Its key is the starting grid index of a
        // merged cell, and its value holds the last row index covered and the column span. For a
        // cell at grid 0 of row 0 with RowSpan 3, skip[0] becomes {2, span}; rows 1 and 2 then
        // write continuation cells at grid 0, and the entry is removed in row 2.
        int rowIndex = 0;

        foreach (Tables.TableRow row in table.Rows)
        {
            // Write row properties.
            var xRow = WordNamespaces.Z(StringTable.Z(-1806755627));
            XElement xCell;
            // Row properties are always added, even when empty.
            XElement xRowFormat = WriteRowFormat(row.RowFormat);
            xRow.Add(xRowFormat);


            // Write row cells.
            if (row.Cells.Count > 0)
            {
                // gridIndex starts after the row's GridBefore columns and advances by each cell's
                // span, so skip keys refer to absolute grid positions.
                int gridIndex = row.RowFormat.GridBefore;

                foreach (Tables.TableCell cell in row.Cells)
                {
                    // Write cell.
                    xCell = WordNamespaces.Z(StringTable.Z(-1806848094));
                    xRow.Add(xCell);

                    // Write cell properties.
                    var xCellFormat = WordNamespaces.Z(StringTable.Z(-1806858619));
                    xCell.Add(xCellFormat);
                    WriteCellFormat(xCellFormat, cell.CellFormat);
                    CellMergeMode mergeMode = CellMergeMode.None;
                    int span = 1;

                    //check for Virtual!
                    if (skip.ContainsKey(gridIndex))
                    {
                        // When a vertical merge covers this grid position, the model cell here is
                        // written as a continuation: its span comes from the merge start and its
                        // blocks are not written, only an empty element with the name
                        // WriteParagraph uses for paragraphs.
                        mergeMode = CellMergeMode.Continue;
                        span = skip[gridIndex][1];

                        //add a paragraph to a cell
                        xCell.Add(WordNamespaces.Z(StringTable.Z(-1806731161)));
                    }
                    else
                    {
                        span = cell.ColumnSpan;
                        // A RowSpan above 1 starts a merge and records it in skip.
                        if (cell.RowSpan > 1)
                        {
                            mergeMode = CellMergeMode.Restart;
                            skip[gridIndex] = new int[2] { rowIndex + cell.RowSpan - 1, span };
                        }

                        // Write paragraphs in a row into a table cell.
                        WriteBlocks(xCell, cell.Blocks, false);

                        // A trailing empty paragraph element is added when the cell has no blocks
                        // or its last block is neither a Paragraph nor a BlockContentControl.
                        if (cell.Blocks.Count == 0 || (cell.Blocks[cell.Blocks.Count - 1] is Paragraph == false && cell.Blocks[cell.Blocks.Count - 1] is CustomMarkups.BlockContentControl == false))
                            xCell.Add(WordNamespaces.Z(StringTable.Z(-1806731161)));
                    }

                    if (mergeMode != CellMergeMode.None)
                    {

                        ValueConverter.AddValueElement<CellMergeMode?>(xCellFormat, WordNamespaces.gje, StringTable.Z(-1806847855), mergeMode);

                        // A merge entry is dropped once rowIndex reaches its last covered row; on
                        // the starting row itself this check fails for any RowSpan above 1.
                        if (rowIndex >= skip[gridIndex][0])
                            skip.Remove(gridIndex);
                    }
                    // The span is written only when it is above 1.
                    if (span > 1)
                        ValueConverter.AddValueElement(xCellFormat, WordNamespaces.gje, StringTable.Z(-1806847766), span);

                    gridIndex += span;
                }
            }
            else
            {
                // Add an empty cell with empty paragraph
                xCell = WordNamespaces.Z(StringTable.Z(-1806848094));
                // A row with no cells still gets one cell holding an empty paragraph element, but
                // no cell-properties element.
                xCell.Add(WordNamespaces.Z(StringTable.Z(-1806731161)));
                xRow.Add(xCell);
            }
            xTable.Add(xRow);
            rowIndex++;
        }
        xParent.Add(xTable);
    }

    /// <summary>
    /// Writes paragraph element into parent XML DOM element.
    /// </summary>
    /// <param name="xParent">Host XML DOM element.</param>
    /// <param name="paragraph">Paragraph to write.</param>
    private XElement WriteParagraph(XElement xParent, Paragraph paragraph)
    {
        // An open move range from earlier content is closed before this paragraph starts unless
        // the paragraph's Z() result has the same Group; this matches the check at the end of
        // WriteInlines.
        if (this.currentRevisionGroup != null)
        {
            //evaluate and close track

            if (paragraph.Z() == null || paragraph.Z().Group != this.currentRevisionGroup)
            {
                this.WriteRevisionGroupEnd(xParent, this.currentRevisionGroup, this.currentGroupId);
                this.currentRevisionGroup = null;
            }
        }

        var xParagraph = WordNamespaces.Z(StringTable.Z(-1806731161));

        // Write paragraph formatting
        var xParagraphFormat = this.BuildParagraphProperties(paragraph.ParagraphFormat, paragraph.CharacterFormatForParagraphMark, paragraph.ListFormat, paragraph.Z());
        // Paragraph properties are always added, even if empty, and come before the content
        // written by WriteInlines.
        xParagraph.Add(xParagraphFormat);

        // Write paragraph content.
        this.WriteInlines(xParagraph, paragraph.Inlines);

        xParent.Add(xParagraph);

        // Returns the element, which has already been added to xParent.
        return xParagraph;
    }

    /// <summary>
    /// Writes a block-level content control. The control element is attached first and
    /// WriteContentControl fills its type and properties; then UpdateContent runs before Blocks is
    /// read, and a content element is created only when blocks remain, which are passed to
    /// WriteBlocks.
    /// </summary>
    private void WriteBlockContentControl(XElement xParent, CustomMarkups.BlockContentControl contentControl)
    {
        var xContentControl = WordNamespaces.Z(StringTable.Z(-1806858729));

        xParent.Add(xContentControl);

        //contentControlType and properties
        this.WriteContentControl(xContentControl, contentControl.ContentControlType, contentControl.Properties);

        // write content
        contentControl.UpdateContent();


        if (contentControl.Blocks.Count > 0)
        {
            var xContent = WordNamespaces.Z(StringTable.Z(-1806858648));
            xContentControl.Add(xContent);

            this.WriteBlocks(xContent, contentControl.Blocks, false);
        }

    }
}
