/*
 * Turns a document model into WordprocessingML package content: the body's blocks, plus numbering,
 * styles, settings, core-properties and fixed-content parts. WriteBody walks each section through
 * WriteBlocks, which dispatches blocks, wraps recursively written table-of-entries entries in a
 * field and attaches section properties to every section but the last. Each part writer creates a
 * part, adds a relationship, parses a skeleton from StringTable, appends elements and saves it to
 * the part stream. The writers share currentPart, currentSection, elementCounter, the open
 * revision group and listFormats; WriteStylesPart fills listFormats, so it must run before
 * WriteNumberingPart for list styles to get numbering entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.IO.Packaging;
using System.Globalization;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.CustomMarkups;

/// <summary>
/// The serializer of the docx (OpenXML, WordprocessingML) format.
/// </summary>
internal sealed partial class DocumentPartWriter : RtfWriterBase
{
    /// <summary>
    /// Writes one block collection under root and may call itself again for nested collections.
    /// elementCounter works as a nesting depth: it is raised on entry and lowered on exit, so it
    /// reads 1 only while the top-level collection passed in by WriteBody is being written. The
    /// section-properties step below depends on that value. closeRevisionGroup decides whether a
    /// revision group that is still open gets closed when this collection ends.
    /// </summary>
    private void WriteBlocks(XElement root, BlockCollection blocks, bool closeRevisionGroup)
    {
        // This increment must stay paired with the decrement at the end of the method; otherwise
        // the depth check for section properties would fail for all later collections.
        this.elementCounter++;
        // An index loop is used instead of foreach because the table-of-entries case advances m to
        // consume the paragraph that follows it.
        for (int m = 0; m < blocks.Count; m++)
        {
            Block block = blocks[m];

            // Block types that have no case here produce no output at all.
            switch (block.ElementType)
            {
                case ElementType.Paragraph:
                    WriteParagraph(root, (Paragraph)block);
                    break;
                case ElementType.Table:
                    WriteTable(root, (Table)block);
                    break;

                case ElementType.BlockContentControl:
                    this.WriteBlockContentControl(root, (BlockContentControl)block);
                    break;


                case ElementType.TableOfEntries:
                    TableOfEntries tableOfEntries = (TableOfEntries)block;

                    // The field is built from three runs: Begin, Separate and End field
                    // characters. Each is the XElement returned for the same table entry, with the
                    // same attribute element but a different FieldCharType. The instruction run
                    // (instrT) is placed between Begin and Separate.
                    XElement fieldBegin = WordNamespaces.Z(StringTable.Z(-1806869933));
                    ValueConverter.AddAttributeElement<FieldCharType?>(fieldBegin, WordNamespaces.gje, StringTable.Z(-1806849347), StringTable.Z(-1806848549), FieldCharType.Begin);

                    // Enum.GetName returns null for a value that has no named member, and
                    // string.Concat treats null as empty. In that case the instruction text still
                    // has the surrounding separator strings, but no field name.
                    string eTypeStr = Enum.GetName(typeof(FieldType), tableOfEntries.FieldType);
                    XElement instrT = CreateTextRun(string.Concat(StringTable.Z(-1806754316), eTypeStr, StringTable.Z(-1806754316), tableOfEntries.InstructionText), null, null);

                    XElement fieldSeparate = WordNamespaces.Z(StringTable.Z(-1806869933));
                    ValueConverter.AddAttributeElement<FieldCharType?>(fieldSeparate, WordNamespaces.gje, StringTable.Z(-1806849347), StringTable.Z(-1806848549), FieldCharType.Separate);

                    XElement fieldEnd = WordNamespaces.Z(StringTable.Z(-1806869933));
                    ValueConverter.AddAttributeElement<FieldCharType?>(fieldEnd, WordNamespaces.gje, StringTable.Z(-1806849347), StringTable.Z(-1806848549), FieldCharType.End);

                    // When there are entries, the field opening goes into the first entry's
                    // element and the field end goes into the next element. When there are none,
                    // the whole field goes into one new element on its own.
                    if (tableOfEntries.Entries.Count > 0)
                    {
                        // The last node before the entries are written marks where they start.
                        // After the recursive call, its NextNode is the first entry's element. If
                        // root was empty before the call, root.FirstNode is the first entry's
                        // element instead.
                        var last = root.LastNode as XElement;

                        // false keeps any open revision group open across the entries, so it is
                        // closed only by the enclosing collection or by WriteBody.
                        this.WriteBlocks(root, tableOfEntries.Entries, false);

                        // Insert the field start after the properties of the first entry paragraph
                        (last == null ? root.FirstNode as XElement : last.NextNode as XElement)
                            .Elements(WordNamespaces.gje + StringTable.Z(-1806858709))
                            .FirstOrDefault()?
                            .AddAfterSelf(fieldBegin, instrT, fieldSeparate);

                        // Only a Paragraph that directly follows this block receives the field
                        // end. If a table or other block follows, or this block is the last one,
                        // the end is appended to the last element the entries produced.
                        if (m < (blocks.Count - 1) && blocks[m + 1] is Paragraph)
                        {
                            m++;  // The following paragraph is written here and skipped by the loop
                            // The cast is safe because the is-check above proved this block is a
                            // Paragraph.
                            Paragraph after = (Paragraph)blocks[m];


                            // Close the field in the following paragraph
                            this.WriteParagraph(root, after)
                                .Elements(WordNamespaces.gje + StringTable.Z(-1806858709))
                                .FirstOrDefault()?
                                .AddAfterSelf(fieldEnd);
                        }
                        else
                        {
                            ((XElement)root.LastNode).Add(fieldEnd);
                        }
                    }
                    else
                    {
                        // With no entries, the new element is an empty properties child followed
                        // by Begin, instruction, Separate and End. This keeps the field complete
                        // but empty.
                        XElement group = WordNamespaces.Z(StringTable.Z(-1806731161));
                        group.Add(WordNamespaces.Z(StringTable.Z(-1806858709)));

                        group.Add(fieldBegin, instrT, fieldSeparate, fieldEnd);
                        root.Add(group);
                    }

                    break;
            }

        }

        // Section properties are written here only for a top-level collection (depth 1) whose
        // Section has a NextSibling. The last section's properties are added by WriteBody directly
        // under root, after all blocks.
        Section section = blocks.Z() is Section ? (Section)blocks.Z() : null;
        if (this.elementCounter == 1 && section != null && section.NextSibling != null)
        {
            // The local name of the last element is compared with the same table entry used to
            // create new paragraph elements. A collection that ends with a table therefore takes
            // the else branch.
            if (blocks.Count > 0 && root.HasElements && ((XElement)root.LastNode).Name.LocalName == StringTable.Z(-1806731161))
            {
                // If the block collection is not empty and last element is paragraph:
                // sectPr is written at the end of the last paragraph properties

                XElement last = (XElement)root.LastNode;
                // The properties child is looked up in the gje namespace. The same child is used
                // to hold the sectPr.
                XElement lastPpr = last.Elements(WordNamespaces.gje + StringTable.Z(-1806858709)).FirstOrDefault();
                // If the last paragraph has no properties child, one is created with AddFirst so
                // that it comes before the paragraph's runs.
                if (lastPpr == null)
                {
                    lastPpr = WordNamespaces.Z(StringTable.Z(-1806858709));
                    last.AddFirst(lastPpr);
                }

                // WriteSectionProperties takes no argument. It is called while WriteBody has set
                // currentSection to the section whose blocks are being written.
                lastPpr.Add(WriteSectionProperties());
            }
            else
            {
                // For an empty collection, or one that ends in something other than a paragraph,
                // an extra element is added. It carries only a properties child holding the
                // section properties.
                XElement group = WordNamespaces.Z(StringTable.Z(-1806731161));

                XElement emptyPpr = WordNamespaces.Z(StringTable.Z(-1806858709));
                group.Add(emptyPpr);

                emptyPpr.Add(WriteSectionProperties());
                root.Add(group);
            }
        }

        // Clearing currentRevisionGroup after writing its end stops a later collection, or
        // WriteBody, from closing the same group a second time.
        if (closeRevisionGroup && this.currentRevisionGroup != null)
        {
            this.WriteRevisionGroupEnd(root, this.currentRevisionGroup, this.currentGroupId);
            this.currentRevisionGroup = null;
        }

        this.elementCounter--;
    }

    // The block collection with root element w:body
    private void WriteBody(XElement root)
    {
        // Resetting the depth and the section lets a repeat call start clean. Setting currentPart
        // to mainPart makes body content relate to the main part, even if a part writer ran before
        // and left currentPart pointing at its own part.
        this.elementCounter = 0;
        this.currentSection = null;
        this.currentPart = this.mainPart;

        int count = this.document.Sections.Count;
        // Sections are written in order. Each is passed with closeRevisionGroup false, so a
        // revision group can stay open from one section into the next.
        for (int m = 0; m < count; m++)
        {
            this.currentSection = this.document.Sections[m];
            this.WriteBlocks(root, this.currentSection.Blocks, false);
        }

        // A revision group still open after the last section is closed here once. The field is not
        // cleared afterwards.
        if (this.currentRevisionGroup != null)
        {
            this.WriteRevisionGroupEnd(root, this.currentRevisionGroup, this.currentGroupId);
        }

        // The final section's properties become the last child of root, outside any paragraph.
        // With no sections, currentSection stays null and nothing is added.
        if (this.currentSection != null)
        {
            root.Add(this.WriteSectionProperties());
        }
    }

    // Numbering part
    private void WriteNumberingPart()
    {
        // The relative URI is resolved against the main part's URI to create the part. The
        // relationship from the main part uses the relative URI itself.
        Uri numberingUri = new Uri(StringTable.Z(-1806836178), UriKind.Relative);
        PackagePart numberingPart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.mainPart.Uri, numberingUri),
            StringTable.Z(-1806836198), CompressionOption.Normal);
        this.mainPart.CreateRelationship(numberingUri, TargetMode.Internal, StringTable.Z(-1806859322));

        // The skeleton document comes from StringTable. root is its first node and collects the
        // abstract definitions first, then the num entries.
        XDocument numberingDoc = XDocument.Parse(StringTable.Z(-1806836153));
        XElement root = numberingDoc.FirstNode as XElement;

        // Switching currentPart makes helpers that read it, called while numbering is built, refer
        // to the numbering part.
        this.currentPart = numberingPart;

        // Only List-type styles are kept. A style's index in this list is its abstract id: it is
        // the sidCounter value written below and the j found in the lookup loop. The foreach cast
        // to ListStyle throws if a List-type style is not a ListStyle.
        List<Style> styles = this.document.Styles.Where(s => s.StyleType == StyleType.List).ToList();

        // sidCounter goes up by one per style, in list order. Three list styles therefore get
        // abstract ids 0, 1 and 2, matching their positions in styles.
        int sidCounter = 0;
        foreach (ListStyle li in styles)
        {
            XElement styleElement = WordNamespaces.Z(StringTable.Z(-1806846002));

            ValueConverter.WriteAttribute<int>(styleElement, WordNamespaces.gje, StringTable.Z(-1806846907), sidCounter);
            ValueConverter.AddValueElement<string>(styleElement, WordNamespaces.gje, StringTable.Z(-1806839714), StringTable.Z(-1806839735));

            if (!string.IsNullOrEmpty(li.Name))
            {
                ValueConverter.AddValueElement<string>(styleElement, WordNamespaces.gje, StringTable.Z(-1806740058), li.Name);
            }

            // Exactly nine levels, 0 through 8, are built, so ListLevelFormats must have at least
            // nine items. A level whose element has no children is left out, so the written level
            // indices can have gaps.
            for (int i = 0; i < 9; i++)
            {
                XElement lvl = this.BuildNumberingLevel(li.ListLevelFormats[i], true);
                if (lvl.HasElements)
                {
                    ValueConverter.WriteAttribute<int>(lvl, WordNamespaces.gje, StringTable.Z(-1806847312), i);
                    styleElement.Add(lvl);
                }
            }

            sidCounter++;
            root.Add(styleElement);
        }

        // Each listFormats entry i gets num id i + 1, so ids start at 1. An entry whose Style is
        // not in styles is skipped but still uses up its index. For entries [A, unknown, C], the
        // written ids are 1 and 3.
        for (int i = 0; i < listFormats.Count; i++)
        {
            ListFormat curlist = listFormats[i];
            int id = -1;
            // This is a reference comparison against the filtered list. It finds the style's
            // abstract id, which is its index j.
            for (int j = 0; j < styles.Count; j++)
            {
                if (styles[j] == curlist.Style)
                {
                    id = j;
                    break;
                }
            }

            // A list format whose style is not a List-type style in this document gets no num
            // entry.
            if (id == -1)
            {
                continue;
            }

            // The num element is added to root first and filled in afterwards. The abstract id is
            // written as a value element under the same table name that sidCounter used as an
            // attribute.
            XElement num = WordNamespaces.Z(StringTable.Z(-1806854693));
            root.Add(num);
            ValueConverter.WriteAttribute<int>(num, WordNamespaces.gje, StringTable.Z(-1806847300), i + 1);
            ValueConverter.AddValueElement<int>(num, WordNamespaces.gje, StringTable.Z(-1806846907), id);

            XElement abstractStyle = null;
            ListLevelProperties level = curlist.ListLevelFormat.Z();
            // When level.D has a value, an override element is created for
            // curlist.ListLevelNumber. It holds that value as a value element.
            if (level.D.HasValue)
            {
                abstractStyle = WordNamespaces.Z(StringTable.Z(-1806846031));
                num.Add(abstractStyle);
                ValueConverter.WriteAttribute<int>(abstractStyle, WordNamespaces.gje, StringTable.Z(-1806847312), curlist.ListLevelNumber);
                ValueConverter.AddValueElement<int>(abstractStyle, WordNamespaces.gje, StringTable.Z(-1806846059), level.D.Value);
            }

            // The per-list level is built with false, unlike the abstract levels, which are built
            // with true. It is written only if it has child elements.
            XElement newLvl = this.BuildNumberingLevel(curlist.ListLevelFormat, false);
            if (newLvl.HasElements)
            {
                // The override element is created here only if the level.D branch did not already
                // create one. This keeps a single override per num entry, holding the value, the
                // level, or both.
                if (abstractStyle == null)
                {
                    abstractStyle = WordNamespaces.Z(StringTable.Z(-1806846031));
                    num.Add(abstractStyle);
                    ValueConverter.WriteAttribute<int>(abstractStyle, WordNamespaces.gje, StringTable.Z(-1806847312), curlist.ListLevelNumber);
                }

                ValueConverter.WriteAttribute<int>(newLvl, WordNamespaces.gje, StringTable.Z(-1806847312), curlist.ListLevelNumber);
                abstractStyle.Add(newLvl);
            }
        }

        // FileMode.Create replaces any content the part stream already has. The using block
        // disposes the stream once the document is saved and flushed.
        using (Stream partStream = numberingPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            numberingDoc.Save(partStream, System.Xml.Linq.SaveOptions.None);
            partStream.Flush();
        }
    }

    // docDefaults element 
    private void WriteDocumentDefaults(XElement root)
    {
        // The defaults container holds run defaults first and paragraph defaults second, in that
        // order.
        XElement docDefaults = WordNamespaces.Z(StringTable.Z(-1806851328));
        root.Add(docDefaults);

        XElement rPrDefault = WordNamespaces.Z(StringTable.Z(-1806851294));
        docDefaults.Add(rPrDefault);

        // Unlike the style writer, this adds the built properties even when they have no children.
        XElement rPrc = this.BuildRunProperties(this.document.DefaultCharacterFormat, null);
        rPrDefault.Add(rPrc);

        XElement prDefault = WordNamespaces.Z(StringTable.Z(-1806851311));
        docDefaults.Add(prDefault);

        // No style, list or extra argument is passed, so only DefaultParagraphFormat goes into the
        // paragraph defaults.
        XElement ppr = this.BuildParagraphProperties(this.document.DefaultParagraphFormat, null, null, null);
        prDefault.Add(ppr);
    }

    // Styles part
    private void WriteStylesPart()
    {
        Uri styleUri = new Uri(StringTable.Z(-1806838862), UriKind.Relative);
        PackagePart stylePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.mainPart.Uri, styleUri),
            StringTable.Z(-1806838879), CompressionOption.Normal);
        // As with numbering, the part URI is resolved against the main part, and the relationship
        // uses the relative URI.
        this.mainPart.CreateRelationship(styleUri, TargetMode.Internal, StringTable.Z(-1806860196));

        XDocument stylesDoc = XDocument.Parse(StringTable.Z(-1806838831));
        XElement root = stylesDoc.FirstNode as XElement;

        // currentPart now points to the styles part, so helpers that read it refer to this part
        // while the properties are built.
        this.currentPart = stylePart;

        // The defaults are added before any style, so they come first under root.
        this.WriteDocumentDefaults(root);
        foreach (Style style in this.document.Styles)
        {
            XElement styleElement = WordNamespaces.Z(StringTable.Z(-1806739983));
            ValueConverter.WriteAttribute<StyleType?>(styleElement, WordNamespaces.gje, StringTable.Z(-1806740098), style.StyleType);
            // style.Name is written as an attribute and again as a value element. BaseStyle is
            // referenced later by its Name, so names must be unique for those references to
            // resolve.
            ValueConverter.WriteAttribute<string>(styleElement, WordNamespaces.gje, StringTable.Z(-1806851237), style.Name);
            ValueConverter.AddValueElement<string>(styleElement, WordNamespaces.gje, StringTable.Z(-1806740058), style.Name);

            if (style.IsDefault)
            {
                ValueConverter.WriteAttribute<bool>(styleElement, WordNamespaces.gje, StringTable.Z(-1806758410), true);
            }

            // This empty child is added to every style, whatever its type.
            styleElement.Add(WordNamespaces.Z(StringTable.Z(-1806839286)));

            if (style.BaseStyle != null)
            {
                ValueConverter.AddValueElement<string>(styleElement, WordNamespaces.gje, StringTable.Z(-1806846122), style.BaseStyle.Name);
            }

            // Only Character, Paragraph, List and Table styles get type-specific content. Any
            // other type gets only the common elements.
            switch (style.StyleType)
            {
                case StyleType.Character:
                    XElement sepPrC = this.BuildRunProperties(((CharacterStyle)style).CharacterFormat, null);
                    // Each properties element is added only if it has children, so an empty format
                    // adds nothing to the style.
                    if (sepPrC.HasElements) styleElement.Add(sepPrC);
                    break;

                case StyleType.Paragraph:
                    ParagraphStyle style2 = (ParagraphStyle)style;
                    XElement pPr = this.BuildParagraphProperties(style2.ParagraphFormat, null, style2.ListFormat, null);
                    if (pPr.HasElements) styleElement.Add(pPr);

                    XElement rPr = this.BuildRunProperties(((ParagraphStyle)style).CharacterFormat, null);
                    if (rPr.HasElements) styleElement.Add(rPr);
                    break;

                // List styles get no properties here. Instead, a ListFormat with only Style set is
                // queued in listFormats, and WriteNumberingPart turns it into a num entry. The
                // style element itself is still added to root.
                case StyleType.List:
                    ListFormat listFormat = new ListFormat();
                    listFormat.Style = (ListStyle)style;
                    listFormats.Add(listFormat);
                    break;

                case StyleType.Table:
                    TableStyle tableStyle = (TableStyle)style;
                    XElement tableProperties = this.WriteTableFormat(tableStyle.TableFormat, true);
                    if (tableProperties.HasElements) styleElement.Add(tableProperties);

                    XElement rowProperties = this.WriteRowFormat(tableStyle.RowFormat);
                    if (rowProperties.HasElements) styleElement.Add(rowProperties);

                    // The cell properties are the one exception: this element is created here and
                    // filled by WriteCellFormat, instead of being returned by a builder.
                    XElement cellProperties = WordNamespaces.Z(StringTable.Z(-1806858619));
                    this.WriteCellFormat(cellProperties, tableStyle.CellFormat);
                    if (cellProperties.HasElements) styleElement.Add(cellProperties);

                    XElement pPr2 = this.BuildParagraphProperties(tableStyle.ParagraphFormat, null, null, null);
                    if (pPr2.HasElements) styleElement.Add(pPr2);

                    XElement rPr2 = this.BuildRunProperties(tableStyle.CharacterFormat, null);
                    if (rPr2.HasElements) styleElement.Add(rPr2);

                    // A conditional format is kept only if a sub-builder added a child. The type
                    // attribute alone does not count, because HasElements ignores attributes.
                    foreach (TableStyleFormat tsf in tableStyle.ConditionalFormats)
                    {
                        XElement conditional = WordNamespaces.Z(StringTable.Z(-1806846136));
                        ValueConverter.WriteAttribute<TableStyleFormatType>(conditional, WordNamespaces.gje, StringTable.Z(-1806740098), tsf.FormatType);

                        XElement tsfTableProperties = this.WriteTableFormat(tsf.TableFormat, true);
                        if (tsfTableProperties.HasElements) conditional.Add(tsfTableProperties);

                        XElement tsfRowProperties = this.WriteRowFormat(tsf.RowFormat);
                        if (tsfRowProperties.HasElements) conditional.Add(tsfRowProperties);

                        XElement tsfProperties = WordNamespaces.Z(StringTable.Z(-1806858619));
                        this.WriteCellFormat(tsfProperties, tsf.CellFormat);
                        if (tsfProperties.HasElements) conditional.Add(tsfProperties);

                        XElement tsfPpr2 = this.BuildParagraphProperties(tsf.ParagraphFormat, null, null, null);
                        if (tsfPpr2.HasElements) conditional.Add(tsfPpr2);

                        XElement tsfRPr2 = this.BuildRunProperties(tsf.CharacterFormat, null);
                        if (tsfRPr2.HasElements) conditional.Add(tsfRPr2);

                        if (conditional.HasElements) styleElement.Add(conditional);
                    }

                    break;
            }

            root.Add(styleElement);
        }

        using (Stream partStream = stylePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            stylesDoc.Save(partStream, System.Xml.Linq.SaveOptions.None);
            partStream.Flush();
        }
    }

    // Write settings part
    private void WriteSettingsPart()
    {
        Uri settingsUri = new Uri(StringTable.Z(-1806839172), UriKind.Relative);
        PackagePart settingspart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.mainPart.Uri, settingsUri),
            StringTable.Z(-1806839191), CompressionOption.Normal);
        // The settings part is created and related to the main part in the same way as the styles
        // part.
        this.mainPart.CreateRelationship(settingsUri, TargetMode.Internal, StringTable.Z(-1806859854));

        XDocument settingsDoc = XDocument.Parse(StringTable.Z(-1806838377));
        XElement settings = settingsDoc.FirstNode as XElement;

        XElement zoom = WordNamespaces.Z(StringTable.Z(-1806753444), WordNamespaces.gje);
        // The zoom element is always written with ZoomPercentage. The zoom type is added only when
        // it differs from the enum's default value.
        ValueConverter.WriteAttribute<int>(zoom, WordNamespaces.gje, StringTable.Z(-1806851611), this.document.Settings.ZoomPercentage);
        if (this.document.Settings.ZoomType != default(ZoomType))
        {
            ValueConverter.WriteValue<ZoomType?>(zoom, WordNamespaces.gje, this.document.Settings.ZoomType);
        }
        settings.Add(zoom);

        // hasRevisions is true when document.jgo().Z() is positive. It controls both the flag
        // element here and the extra compat setting further down.
        bool hasRevisions = this.document.jgo().Z() > 0;
        if (hasRevisions)
        {
            settings.Add(WordNamespaces.Z(StringTable.Z(-1806838665), WordNamespaces.gje));
        }

        if (this.document.Settings.TrackRevisions)
        {
            settings.Add(WordNamespaces.Z(StringTable.Z(-1806848479), WordNamespaces.gje));
        }

        XElement defaultTabStop = WordNamespaces.Z(StringTable.Z(-1806848500), WordNamespaces.gje);
        // DefaultTabStop is held in points and written in twips, at 20 twips per point, truncated
        // by the int cast. For example, 36 pt gives 720, and 10.04 pt gives 200.8, written as 200.
        ValueConverter.WriteValue<int>(defaultTabStop, WordNamespaces.gje, (int)LengthUnitConverter.Convert(this.document.Settings.DefaultTabStop, LengthUnit.Point, LengthUnit.Twip));
        settings.Add(defaultTabStop);

        XElement charSpacingControl = WordNamespaces.Z(StringTable.Z(-1806848393), WordNamespaces.gje);
        ValueConverter.WriteValue<CharacterSpacingControl?>(charSpacingControl, WordNamespaces.gje, this.document.Settings.CharacterSpacingControl);
        settings.Add(charSpacingControl);

        // The note settings are written only when footnotes or endnotes is non-empty. Those
        // collections must already be filled when this method runs.
        if (this.footnotes.Count > 0 || this.endnotes.Count > 0)
        {
            this.WriteNoteSettings(settings, this.document.Settings.Footnote, true);

            // A column count of zero writes no element. A non-zero count creates an element in
            // namespace E, with its value written in gje.
            if (this.document.Settings.Footnote.ColumnCount != 0)
            {
                XElement cols = WordNamespaces.Z(StringTable.Z(-1806846790), WordNamespaces.E);
                settings.Add(cols);
                ValueConverter.WriteValue<int>(cols, WordNamespaces.gje, this.document.Settings.Footnote.ColumnCount);
            }

            this.WriteNoteSettings(settings, this.document.Settings.Endnote, true);

            if (this.document.Settings.Endnote.ColumnCount != 0)
            {
                XElement cols = WordNamespaces.Z(StringTable.Z(-1806846829), WordNamespaces.E);
                settings.Add(cols);
                ValueConverter.WriteValue<int>(cols, WordNamespaces.gje, this.document.Settings.Endnote.ColumnCount);
            }
        }

        if (this.document.Settings.HasFacingPages)
        {
            settings.Add(WordNamespaces.Z(StringTable.Z(-1806848423)));
        }

        if (this.document.Settings.MirrorMargins)
        {
            settings.Add(WordNamespaces.Z(StringTable.Z(-1806848459)));
        }

        // Compatibility
        XElement compatibility = WordNamespaces.Z(StringTable.Z(-1806848447));
        // The first two flags are written when their settings are false. The third is written when
        // its setting is true.
        if (!this.document.Settings.UseIndentAsNumberingTabStop)
        {
            compatibility.Add(WordNamespaces.Z(StringTable.Z(-1806851625)));
        }
        if (!this.document.Settings.UseHtmlParagraphAutoSpacing)
        {
            compatibility.Add(WordNamespaces.Z(StringTable.Z(-1806851792)));
        }
        if (this.document.Settings.SplitPageBreakAndParagraphMark)
        {
            compatibility.Add(WordNamespaces.Z(StringTable.Z(-1806851831)));
        }


        // This compat setting gets a name string, a shared table string and CompatibilityMode as
        // its value. It is added unconditionally.
        XElement compat = WordNamespaces.Z(StringTable.Z(-1806851733), WordNamespaces.gje);
        ValueConverter.WriteAttribute<string>(compat, WordNamespaces.gje, StringTable.Z(-1806740058), StringTable.Z(-1806851753));
        ValueConverter.WriteAttribute<string>(compat, WordNamespaces.gje, StringTable.Z(-1806850577), StringTable.Z(-1806838690));
        ValueConverter.WriteAttribute<int>(compat, WordNamespaces.gje, StringTable.Z(-1806852530), this.document.Settings.CompatibilityMode);
        compatibility.Add(compat);

        if (hasRevisions)
        {
            // The second compat setting uses the same shared string as the first, with a fixed
            // value of 1. It is present only when hasRevisions is true.
            XElement compat2 = WordNamespaces.Z(StringTable.Z(-1806851733), WordNamespaces.gje);
            ValueConverter.WriteAttribute<string>(compat2, WordNamespaces.gje, StringTable.Z(-1806740058), StringTable.Z(-1806837841));
            ValueConverter.WriteAttribute<string>(compat2, WordNamespaces.gje, StringTable.Z(-1806850577), StringTable.Z(-1806838690));
            ValueConverter.WriteAttribute<int>(compat2, WordNamespaces.gje, StringTable.Z(-1806852530), 1);
            compatibility.Add(compat2);
        }

        if (compatibility.HasElements) settings.Add(compatibility);


        // Protection is written if any of these four conditions holds. Inside, the enforcement
        // attribute is always written, even when false, while the other attributes appear only
        // when their settings are set.
        if (this.document.EditProtection.EnforceEditingRestriction
            || this.document.EditProtection.EditingRestriction != default(EditingRestrictionType)
            || this.document.EditProtection.LimitFormatting
            || this.document.EditProtection.HasPassword)
        {
            XElement documentProtection = WordNamespaces.Z(StringTable.Z(-1806851660), WordNamespaces.gje);
            settings.Add(documentProtection);

            if (this.document.EditProtection.EditingRestriction != default(EditingRestrictionType))
            {
                ValueConverter.WriteAttribute<EditingRestrictionType?>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806851923), this.document.EditProtection.EditingRestriction);
            }

            ValueConverter.WriteAttribute<bool>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806851905), this.document.EditProtection.EnforceEditingRestriction);

            if (this.document.EditProtection.LimitFormatting)
            {
                ValueConverter.WriteAttribute<bool>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806851934), true);
            }

            if (this.document.EditProtection.HasPassword)
            {
                // The seven hash fields from dku are copied, in a fixed order, into the same
                // attribute names that write protection uses with dlg.
                PasswordHashInfo p = this.document.EditProtection.dku;
                ValueConverter.WriteAttribute<string>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806851951), p.hashAlgorithm);
                ValueConverter.WriteAttribute<string>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806851847), p.keyDerivation);
                ValueConverter.WriteAttribute<string>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806851873), p.cipher);
                ValueConverter.WriteAttribute<int>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806851898), p.version);
                ValueConverter.WriteAttribute<int>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806852050), p.iterations);
                ValueConverter.WriteAttribute<string>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806852071), p.hash);
                ValueConverter.WriteAttribute<string>(documentProtection, WordNamespaces.gje, StringTable.Z(-1806852082), p.salt);
            }
        }

        // Write protection is written when read-only is recommended or a password is set, and each
        // attribute depends on its own flag.
        if (this.document.WriteProtection.ReadOnlyRecommended
            || this.document.WriteProtection.HasPassword)
        {
            XElement writeProtection = WordNamespaces.Z(StringTable.Z(-1806851685), WordNamespaces.gje);
            settings.Add(writeProtection);

            if (this.document.WriteProtection.ReadOnlyRecommended)
            {
                ValueConverter.WriteAttribute<bool>(writeProtection, WordNamespaces.gje, StringTable.Z(-1806852093), true);
            }

            if (this.document.WriteProtection.HasPassword)
            {
                PasswordHashInfo p = this.document.WriteProtection.dlg;
                ValueConverter.WriteAttribute<string>(writeProtection, WordNamespaces.gje, StringTable.Z(-1806851951), p.hashAlgorithm);
                ValueConverter.WriteAttribute<string>(writeProtection, WordNamespaces.gje, StringTable.Z(-1806851847), p.keyDerivation);
                ValueConverter.WriteAttribute<string>(writeProtection, WordNamespaces.gje, StringTable.Z(-1806851873), p.cipher);
                ValueConverter.WriteAttribute<int>(writeProtection, WordNamespaces.gje, StringTable.Z(-1806851898), p.version);
                ValueConverter.WriteAttribute<int>(writeProtection, WordNamespaces.gje, StringTable.Z(-1806852050), p.iterations);
                ValueConverter.WriteAttribute<string>(writeProtection, WordNamespaces.gje, StringTable.Z(-1806852071), p.hash);
                ValueConverter.WriteAttribute<string>(writeProtection, WordNamespaces.gje, StringTable.Z(-1806852082), p.salt);
            }
        }

        // Each variable becomes one child element, with its key as an attribute and its value as a
        // value element, in the dictionary's enumeration order.
        if (this.document.Settings.Variables.Count > 0)
        {
            XElement documentVariables = WordNamespaces.Z(StringTable.Z(-1806851707), WordNamespaces.gje);
            settings.Add(documentVariables);

            foreach (KeyValuePair<string, string> variable in this.document.Settings.Variables)
            {
                XElement variableElement = WordNamespaces.Z(StringTable.Z(-1806851983), WordNamespaces.gje);
                ValueConverter.WriteAttribute<string>(variableElement, WordNamespaces.gje, StringTable.Z(-1806740058), variable.Key);
                ValueConverter.WriteValue<string>(variableElement, WordNamespaces.gje, variable.Value);

                documentVariables.Add(variableElement);
            }
        }

        using (Stream partStream = settingspart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            settingsDoc.Save(partStream, System.Xml.Linq.SaveOptions.None);
            partStream.Flush();
        }
    }

    // Write a part with its default content
    private void WriteEmptyXmlPart()
    {
        // Nothing from the document goes into this part. Its whole content is the fixed XML parsed
        // from StringTable.
        Uri custom = new Uri(StringTable.Z(-1806837870), UriKind.Relative);
        PackagePart custompart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.mainPart.Uri, custom),
            StringTable.Z(-1806837764), CompressionOption.Normal);
        this.mainPart.CreateRelationship(custom, TargetMode.Internal, StringTable.Z(-1806860036));

        XDocument customDoc = XDocument.Parse(StringTable.Z(-1806837977));
        using (Stream partStream = custompart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            customDoc.Save(partStream, System.Xml.Linq.SaveOptions.None);
            partStream.Flush();
        }
    }

    // Write core properties part
    private void WriteCorePropertiesPart()
    {
        // Unlike the other parts, this one is created at the package level and is not resolved
        // against the main part. Its relationship belongs to the package rather than to mainPart.
        PackagePart docProps = this.package.CreatePart(new Uri(StringTable.Z(-1806841378), UriKind.Relative),
            StringTable.Z(-1806841403), CompressionOption.Normal);
        this.package.CreateRelationship(docProps.Uri, TargetMode.Internal, StringTable.Z(-1806850824));

        XDocument pck_core = XDocument.Parse(StringTable.Z(-1806841596));
        XElement coreRoot = pck_core.FirstNode as XElement;

        BuiltInDocumentPropertiesDictionary docProperties = this.document.Properties.BuiltIn;

        // Each text property is written only when it is non-empty. Its value passes through
        // FilterXmlChars first, because characters outside the XML character ranges cannot be
        // stored in the part.
        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.Title]))
        {
            XElement title = WordNamespaces.Z(StringTable.Z(-1806740214), WordNamespaces.P);
            title.Value = FilterXmlChars(docProperties[BuiltInDocumentProperty.Title]);
            coreRoot.Add(title);
        }

        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.Subject]))
        {
            XElement subject = WordNamespaces.Z(StringTable.Z(-1806853007), WordNamespaces.P);
            subject.Value = FilterXmlChars(docProperties[BuiltInDocumentProperty.Subject]);
            coreRoot.Add(subject);
        }

        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.Author]))
        {
            XElement creator = WordNamespaces.Z(StringTable.Z(-1806853021), WordNamespaces.P);
            creator.Value = FilterXmlChars(docProperties[BuiltInDocumentProperty.Author]);
            coreRoot.Add(creator);
        }

        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.Keywords]))
        {
            XElement keywords = WordNamespaces.Z(StringTable.Z(-1806852181), WordNamespaces.X);
            keywords.Value = FilterXmlChars(docProperties[BuiltInDocumentProperty.Keywords]);
            coreRoot.Add(keywords);
        }

        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.Comments]))
        {
            XElement description = WordNamespaces.Z(StringTable.Z(-1806852098), WordNamespaces.P);
            description.Value = FilterXmlChars(docProperties[BuiltInDocumentProperty.Comments]);
            coreRoot.Add(description);
        }

        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.LastSavedBy]))
        {
            XElement lastModifiedBy = WordNamespaces.Z(StringTable.Z(-1806852116), WordNamespaces.X);
            lastModifiedBy.Value = FilterXmlChars(docProperties[BuiltInDocumentProperty.LastSavedBy]);
            coreRoot.Add(lastModifiedBy);
        }

        // new DateTimeFormatInfo() gives culture-independent parsing rules, and AdjustToUniversal
        // converts the parsed time to UTC. A value that does not parse is skipped without any
        // error.
        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.DateContentCreated]) && DateTime.TryParse(docProperties[BuiltInDocumentProperty.DateContentCreated],
            new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out DateTime result))
        {
            // The UTC time is formatted with a fixed format string under InvariantCulture. The
            // element also gets a type attribute in namespace K.
            string created = result.ToString(StringTable.Z(-1806840907), CultureInfo.InvariantCulture);
            XElement date = WordNamespaces.Z(StringTable.Z(-1806853035), WordNamespaces.G);
            ValueConverter.WriteAttribute<string>(date, WordNamespaces.K, StringTable.Z(-1806740098), StringTable.Z(-1806840938));
            date.Value = created;
            coreRoot.Add(date);
        }

        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.DateLastSaved]) && DateTime.TryParse(docProperties[BuiltInDocumentProperty.DateLastSaved],
            new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out DateTime result2))
        {
            // The last-saved date follows the same parse, UTC and format steps as the creation
            // date.
            string modified = result2.ToString(StringTable.Z(-1806840907),
                CultureInfo.InvariantCulture);
            XElement date = WordNamespaces.Z(StringTable.Z(-1806852196), WordNamespaces.G);
            ValueConverter.WriteAttribute<string>(date, WordNamespaces.K, StringTable.Z(-1806740098), StringTable.Z(-1806840938));

            date.Value = modified;
            coreRoot.Add(date);
        }

        // Category and status are written only when non-empty, and are filtered like the other
        // text properties.
        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.Category]))
        {
            XElement category = WordNamespaces.Z(StringTable.Z(-1806852211), WordNamespaces.X);
            category.Value = FilterXmlChars(docProperties[BuiltInDocumentProperty.Category]);
            coreRoot.Add(category);
        }

        if (!string.IsNullOrEmpty(docProperties[BuiltInDocumentProperty.Status]))
        {
            XElement contentStatus = WordNamespaces.Z(StringTable.Z(-1806852137), WordNamespaces.X);
            contentStatus.Value = FilterXmlChars(docProperties[BuiltInDocumentProperty.Status]);
            coreRoot.Add(contentStatus);
        }

        // Saving with FileMode.Create replaces any earlier content of the core-properties part.
        using (Stream partStream = docProps.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            pck_core.Save(partStream, System.Xml.Linq.SaveOptions.None);
            partStream.Flush();
        }
    }

    // Remove some special symbols, which are not allowed in XML
    private static string FilterXmlChars(string s)
    {
        char[] resa;
        resa = s.Where(x =>
            (x == (char)9
            || x == (char)10
            || x == (char)13

            || (x >= (char)32 && x <= (char)55295)
            || (x >= (char)57344 && x <= (char)65533))).ToArray();

        return new string(resa);
    }
}
