/*
 * Builds the body content of a WordprocessingML package and writes its numbering, styles,
 * settings, theme and core-properties parts. AddContents walks each section of qbw and passes its
 * blocks to AddBlocks. AddBlocks sends paragraphs, tables and content controls to the AddBlock
 * overloads, wraps table-of-entries content in field-character markers, and gives a
 * section-properties element to every section whose NextSibling is non-null. AddContents appends
 * the final section properties itself. The numbering, styles, settings and theme parts are created
 * through qbt and related from qbu, while the core-properties part is related from qbt; the theme
 * root stays empty, and each of the other parts starts from a parsed root element that is filled
 * from qbw. AddStyles adds every list style to qcb and AddNumbering turns qcb into num elements,
 * so AddStyles must run first for those entries to appear.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Fonts;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXWriter : IDocumentWriter
    {
        /// <summary>
        /// Appends one element group per block to holder, in block order. It can call itself for
        /// table-of-entries content, and the qbz depth counter limits section-properties handling
        /// to the outermost call. When fillInLastRevision is true, the revision pending in qck is
        /// flushed at the end.
        /// </summary>
        private void AddBlocks(XElement holder, BlockCollection blocks, bool fillInLastRevision)
        {
            // Entry depth: the outermost call from AddContents runs with qbz 1, and a nested call
            // for table-of-entries content runs with qbz 2. Each increment is matched by the
            // decrement at the end of the method.
            qbz++;
            var count = blocks.Count;
            for (int i = 0; i < count; i++)
            {
                var block = blocks[i];
                switch (block.ElementType)
                {
                    case ElementType.Paragraph:
                        AddBlock(holder, (Paragraph)block);
                        break;
                    case ElementType.Table:
                        AddBlock(holder, (Table)block);
                        break;
                    case ElementType.BlockContentControl:
                        AddBlock(holder, (BlockContentControl)block);
                        break;

                    // A table of entries becomes a complex field. Its output is a begin marker,
                    // the instruction run, a separate marker, the entry paragraphs as field
                    // result, and an end marker. The markers are placed inside the entry
                    // paragraphs rather than in paragraphs of their own.
                    case ElementType.TableOfEntries:
                        var tContents = (TableOfEntries)block;

                        // The field-character markers are built as "r" elements carrying a fldChar
                        // property. They are inserted next to runs further down.
                        var fldCharBegin = xmlns.xe_w("r");
                        DocXProperty.AddProperty<ST_FldCharType?>(fldCharBegin, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.Begin);

                        // The instruction is " " + the FieldType name + " " + InstructionText. A
                        // field type named X with instruction Y gives " X Y". An undefined enum
                        // value makes GetName return null, which concatenates as an empty string.
                        var fieldType2 = Enum.GetName(typeof(FieldType), tContents.FieldType);
                        var begin = AddRun(" " + fieldType2 + " " + tContents.InstructionText, null, null);

                        var fieldSeparate = xmlns.xe_w("r");
                        DocXProperty.AddProperty<ST_FldCharType?>(fieldSeparate, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.Separate);
                        var fieldEnd = xmlns.xe_w("r");
                        DocXProperty.AddProperty<ST_FldCharType?>(fieldEnd, xmlns.w, "fldChar", "fldCharType", ST_FldCharType.End);

                        // With at least one entry, the markers are spliced into the entry
                        // paragraphs. An empty entry list falls through to the stand-alone field
                        // paragraph built below.
                        if (tContents.Entries.Count > 0)
                        {
                            // Remembers holder's last child before the entries are written, so
                            // that the first element the entries add can be found afterwards. The
                            // value is null when holder is still empty.
                            XElement headerLastRun = holder.LastNode as XElement;
                            // Runs with fillInLastRevision false, so a pending revision is not
                            // flushed in the middle of the field. The raised qbz keeps section
                            // properties out of the entries.
                            AddBlocks(holder, tContents.Entries, false);
                            // The first new element follows the remembered node, or is holder's
                            // first node if holder was empty. Begin, instruction and separate are
                            // inserted after that element's first run. If it has no run, these
                            // three markers are left out.
                            XElement headerFirstRun = (headerLastRun == null ? holder.FirstNode as XElement : headerLastRun.NextNode as XElement).Elements(XName.Get("r", xmlns.w.NamespaceName)).FirstOrDefault();
                            (headerFirstRun)?.AddAfterSelf(fldCharBegin, begin, fieldSeparate);
                            // When a paragraph follows the table of entries, the end marker goes
                            // after that paragraph's first run. Otherwise the end marker is
                            // appended to the last element now in holder.
                            if ((i < count - 1) && (blocks[i + 1] is Paragraph))
                            {
                                // Advances the outer loop index so the paragraph written here is
                                // not written a second time on the next iteration.
                                i++;
                                Paragraph block1 = (Paragraph)blocks[i];
                                XElement headerRun = AddBlock(holder, (Paragraph)block1);
                                var firstRun = headerRun.Elements(XName.Get("r", xmlns.w.NamespaceName)).FirstOrDefault();

                                (firstRun)?.AddAfterSelf(fieldEnd);
                            }
                            else
                            {
                                (holder.LastNode as XElement).Add(fieldEnd);
                            }
                            // Leaves the switch, skipping the stand-alone field paragraph that is
                            // used only for an empty entry list.
                            break;
                        }

                        // No entries: a single paragraph holding an empty run followed by all four
                        // field parts in order, so the field still has a begin, separate and end
                        // even with no result.
                        var fieldRun = xmlns.xe_w("p");
                        fieldRun.Add(xmlns.xe_w("r"));
                        fieldRun.Add(fldCharBegin, begin, fieldSeparate, fieldEnd);
                        holder.Add(fieldRun);
                        break;
                }
            }

            // Only blocks owned directly by a Section get section properties. Collections with
            // another parent, such as the settings footnote and endnote blocks, skip this step.
            var section = blocks.Parent is Section ? (Section)blocks.Parent : null;
            // Applies only in the outermost call and only when another section follows. The last
            // section's properties are appended by AddContents after the loop.
            if (qbz == 1 && section != null && section.NextSibling != null)
            {
                // If holder ends in a paragraph, the section properties are attached to that
                // paragraph's first run. Otherwise a new paragraph is added to carry them, for
                // example when a section ends in a table or has no blocks.
                if (count > 0 && holder.HasElements && (holder.LastNode as XElement).Name.LocalName == "p")
                {
                    XElement headerParagraph = (XElement)holder.LastNode;
                    XElement run = headerParagraph.Elements(XName.Get("r", xmlns.w.NamespaceName)).FirstOrDefault();
                    if (run == null)
                    {
                        run = xmlns.xe_w("r");
                        // AddFirst places the new run at the front of the paragraph, matching the
                        // first-run choice used when a run already exists.
                        headerParagraph.AddFirst(run);
                    }
                    run.Add(GenerateSectionProperties());
                }
                else
                {
                    XElement headerParagraph2 = xmlns.xe_w("p");
                    XElement headerRun2 = xmlns.xe_w("r");
                    headerParagraph2.Add(headerRun2);

                    headerRun2.Add(GenerateSectionProperties());
                    holder.Add(headerParagraph2);
                }
            }

            // Only calls with fillInLastRevision true flush the revision stored in qck and qcm.
            if (fillInLastRevision && qck != null)
            {
                AddRevision(holder, qck, qcm);
                // Clearing qck keeps the same revision from being written again by a later call.
                qck = null;
            }

            // Restores the depth counter to its value on entry, so a nested call leaves the
            // caller's qbz unchanged.
            qbz--;
        }

        /// <summary>
        /// Fills temp with every section's blocks, then any revision still pending, then the
        /// section properties for the last section.
        /// </summary>
        private void AddContents(XElement temp)
        {
            // Resets the depth counter so that each top-level AddBlocks call below runs with qbz
            // 1.
            qbz = 0;
            qca = null;
            // Makes qbu the part being filled (qbv) while body content is built. The part writers
            // below switch qbv to their own part.
            qbv = qbu;
            var count = qbw.Sections.Count;
            for (int j = 0; j < count; j++)
            {
                // qca stays at the last section after the loop, which is the condition checked
                // below.
                qca = qbw.Sections[j];
                AddBlocks(temp, qca.Blocks, false);
            }

            // Here the revision is written but qck is not cleared, unlike the flush in AddBlocks.
            if (qck != null)
            {
                AddRevision(temp, qck, qcm);
            }

            // With zero sections qca stays null, and no trailing section properties are written.
            if (qca != null)
                temp.Add(GenerateSectionProperties());
        }

        /// <summary>
        /// Writes the numbering part: one abstractNum per list style, then one num per qcb entry
        /// that matches a list style. A num can carry a level override for the entry's own level.
        /// </summary>
        private void AddNumbering()
        {
            var item = new Uri("/word/numbering.xml", UriKind.Relative);
            // The part name is resolved against qbu's URI, while the relationship from qbu uses
            // the same relative URI.
            var packagePart = qbt.CreatePart(PackUriHelper.ResolvePartUri(qbu.Uri, item), "application/vnd.openxmlformats-officedocument.wordprocessingml.numbering+xml", CompressionOption.NotCompressed);
            qbu.CreateRelationship(item, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering");
            var xdocument = XDocument.Parse("<w:numbering xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:m=\"http://schemas.openxmlformats.org/officeDocument/2006/math\" xmlns:v=\"urn:schemas-microsoft-com:vml\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:w10=\"urn:schemas-microsoft-com:office:word\" xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:wne=\"http://schemas.microsoft.com/office/word/2006/wordml\"></w:numbering>");
            var xelement = xdocument.FirstNode as XElement;
            // Makes the numbering part current (qbv) while level properties are built.
            qbv = packagePart;
            // Keeps the list styles in the order of qbw.Styles. A style's position in this list is
            // its abstractNumId, and the FindIndex lookup below depends on that.
            var parts = ((IEnumerable<Style>)qbw.Styles).Where(s => s is ListStyle).ToList();

            // Counts list styles written so far. For example, the third list style gets
            // abstractNumId 2.
            int c = 0;
            foreach (ListStyle listStyle in parts)
            {
                var xelement7 = xmlns.xe_w("abstractNum");
                DocXProperty.SetAttr<int>(xelement7, xmlns.w, "abstractNumId", c);
                DocXProperty.AddValProperty<string>(xelement7, xmlns.w, "multiLevelType", "hybridMultilevel");
                DocXProperty.AddValProperty<string>(xelement7, xmlns.w, "nsid", "6B3F50F8");
                if (!string.IsNullOrEmpty(listStyle.Name))
                {
                    DocXProperty.AddValProperty<string>(xelement7, xmlns.w, "name", listStyle.Name);
                }

                // Writes nine levels, indexes 0 through 8, so each list style needs at least nine
                // ListLevelFormats. A level is written, with its ilvl, only if AddListProperties
                // produced content for it.
                for (int i = 0; i < 9; i++)
                {
                    var xelement2 = AddListProperties(listStyle.ListLevelFormats[i], true);
                    if (xelement2.HasElements)
                    {
                        DocXProperty.SetAttr<int>(xelement2, xmlns.w, "ilvl", i);
                        xelement7.Add(xelement2);
                    }
                }

                c++;
                xelement.Add(xelement7);
            }

            // numId is the qcb position plus one, so qcb[0] becomes numId 1.
            for (int l = 0; l < qcb.Count; l++)
            {
                var matchedListFormat = new MatchedListFormat();
                matchedListFormat.ListFormat = qcb[l];
                // FindIndex returns the position of the first list style accepted by
                // matchedListFormat.match, or -1 if no list style is accepted.
                int num2 = parts.FindIndex(matchedListFormat.match);
                // Unmatched entries write nothing, but their numId numbers stay used. If qcb[1]
                // has no match, the written ids are 1 and 3.
                if (num2 != -1)
                {
                    var xelement17 = xmlns.xe_w("num");
                    xelement.Add(xelement17);
                    DocXProperty.SetAttr<int>(xelement17, xmlns.w, "numId", l + 1);
                    DocXProperty.AddValProperty<int>(xelement17, xmlns.w, "abstractNumId", num2);
                    XElement xelement8 = null;
                    var directData = matchedListFormat.ListFormat.ListLevelFormat.GetDirectData();
                    // A direct start value becomes a startOverride inside a lvlOverride for the
                    // entry's ListLevelNumber.
                    if (directData.StartAt.HasValue)
                    {
                        xelement8 = xmlns.xe_w("lvlOverride");
                        xelement17.Add(xelement8);
                        DocXProperty.SetAttr<int>(xelement8, xmlns.w, "ilvl", matchedListFormat.ListFormat.ListLevelNumber);
                        DocXProperty.AddValProperty<int>(xelement8, xmlns.w, "startOverride", directData.StartAt.Value);
                    }

                    // Direct level formatting, built with the second argument false, goes into the
                    // same lvlOverride. The override is created here only if no start override has
                    // already made one.
                    var xelement22 = AddListProperties(matchedListFormat.ListFormat.ListLevelFormat, false);
                    if (xelement22.HasElements)
                    {
                        if (xelement8 == null)
                        {
                            xelement8 = xmlns.xe_w("lvlOverride");
                            xelement17.Add(xelement8);
                            DocXProperty.SetAttr<int>(xelement8, xmlns.w, "ilvl", matchedListFormat.ListFormat.ListLevelNumber);
                        }

                        DocXProperty.SetAttr<int>(xelement22, xmlns.w, "ilvl", matchedListFormat.ListFormat.ListLevelNumber);
                        xelement8.Add(xelement22);
                    }
                }
            }

            // FileMode.Create replaces any existing part content. The XML is saved and flushed
            // before the stream is disposed.
            using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xdocument.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes docDefaults with the document's default run properties first and its default
        /// paragraph properties second.
        /// </summary>
        private void AddStyleDefaults(XElement root)
        {
            var xelement3 = xmlns.xe_w("docDefaults");
            root.Add(xelement3);
            var xelement4 = xmlns.xe_w("rPrDefault");
            xelement3.Add(xelement4);
            var xelement2 = AddRProperties(qbw.DefaultCharacterFormat, null);
            xelement4.Add(xelement2);
            var xelement5 = xmlns.xe_w("pPrDefault");
            xelement3.Add(xelement5);
            var xelement = AddPProperties(qbw.DefaultParagraphFormat, null, null, null);
            xelement5.Add(xelement);
        }

        /// <summary>
        /// Writes the styles part: document defaults first, then one style element per entry in
        /// qbw.Styles, in collection order. The List case also registers list styles in qcb for
        /// AddNumbering.
        /// </summary>
        private void AddStyles()
        {
            var item = new Uri("/word/styles.xml", UriKind.Relative);
            var packagePart = qbt.CreatePart(PackUriHelper.ResolvePartUri(qbu.Uri, item), "application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml", CompressionOption.NotCompressed);
            qbu.CreateRelationship(item, TargetMode.Internal,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");
            var xdocument = XDocument.Parse("<w:styles xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:m=\"http://schemas.openxmlformats.org/officeDocument/2006/math\" xmlns:v=\"urn:schemas-microsoft-com:vml\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:w10=\"urn:schemas-microsoft-com:office:word\" xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:wne=\"http://schemas.microsoft.com/office/word/2006/wordml\"></w:styles>");
            var xelement = xdocument.FirstNode as XElement;
            // Makes the styles part current (qbv) while style properties are built.
            qbv = packagePart;
            AddStyleDefaults(xelement);

            foreach (Style style in qbw.Styles)
            {
                var xelement2 = xmlns.xe_w("style");
                DocXProperty.SetAttr<StyleType?>(xelement2, xmlns.w, "type", style.StyleType);
                // Style.Name is used for both styleId and name, so basedOn values that reference
                // BaseStyle.Name match the styleId.
                DocXProperty.SetAttr<string>(xelement2, xmlns.w, "styleId", style.Name);
                DocXProperty.AddValProperty<string>(xelement2, xmlns.w, "name", style.Name);
                if (style.IsDefault)
                {
                    DocXProperty.SetAttr<bool>(xelement2, xmlns.w, "default", true);
                }

                // Every style is marked with qFormat, whether or not it is the default.
                xelement2.Add(xmlns.xe_w("qFormat"));

                if (style.BaseStyle != null)
                {
                    DocXProperty.AddValProperty<string>(xelement2, xmlns.w, "basedOn", style.BaseStyle.Name);
                }

                // Each property group is added only when it has child elements. Style types with
                // no case here get only the common elements above.
                switch (style.StyleType)
                {
                    case StyleType.Character:
                        var xelement3 = AddRProperties((style as CharacterStyle).CharacterFormat, null);
                        if (xelement3.HasElements)
                            xelement2.Add(xelement3);
                        break;

                    case StyleType.Paragraph:
                        var xelement4 = AddPProperties((style as ParagraphStyle).ParagraphFormat, null, (style as ParagraphStyle).ListFormat, null);
                        if (xelement4.HasElements)
                            xelement2.Add(xelement4);

                        var xelement5 = AddRProperties((style as ParagraphStyle).CharacterFormat, null);
                        if (xelement5.HasElements)
                            xelement2.Add(xelement5);
                        break;

                    case StyleType.List:
                        // List styles get no properties in styles.xml. They are queued in qcb, and
                        // AddNumbering emits their abstractNum and num entries.
                        qcb.Add(new ListFormat
                        {
                            Style = style as ListStyle
                        });
                        break;

                    // Table styles are written in this order: table, row, cell, paragraph and run
                    // properties, then one tblStylePr per conditional format.
                    case StyleType.Table:
                        var tableStyle = style as TableStyle;
                        var xelement8 = AddTableProperties(tableStyle.TableFormat, true);
                        if (xelement8.HasElements)
                            xelement2.Add(xelement8);
                        var xelement9 = AddTableRowProperties(tableStyle.RowFormat);
                        if (xelement9.HasElements)
                            xelement2.Add(xelement9);
                        // Cell properties are filled into an element created here, unlike the
                        // other groups, which are returned by their helpers.
                        var xelement11 = xmlns.xe_w("tcPr");
                        AddCellProperties(xelement11, tableStyle.CellFormat);
                        if (xelement11.HasElements)
                            xelement2.Add(xelement11);
                        var xelement14 = AddPProperties(tableStyle.ParagraphFormat, null, null, null);
                        if (xelement14.HasElements)
                            xelement2.Add(xelement14);
                        var xelement15 = AddRProperties(tableStyle.CharacterFormat, null);
                        if (xelement15.HasElements)
                            xelement2.Add(xelement15);
                        // Each conditional format carries its FormatType as the type attribute.
                        // The tblStylePr element is kept only if at least one property group in it
                        // has content.
                        foreach (TableStyleFormat conditionalFormat in tableStyle.ConditionalFormats)
                        {
                            var xelement16 = xmlns.xe_w("tblStylePr");
                            DocXProperty.SetAttr<TableStyleFormatType>(xelement16, xmlns.w, "type", conditionalFormat.FormatType);
                            var xelement17 = AddTableProperties(conditionalFormat.TableFormat, true);
                            if (xelement17.HasElements)
                                xelement16.Add(xelement17);
                            var xelement18 = AddTableRowProperties(conditionalFormat.RowFormat);
                            if (xelement18.HasElements)
                                xelement16.Add(xelement18);
                            var xelement19 = xmlns.xe_w("tcPr");
                            AddCellProperties(xelement19, conditionalFormat.CellFormat);
                            if (xelement19.HasElements)
                                xelement16.Add(xelement19);
                            var xelement20 = AddPProperties(conditionalFormat.ParagraphFormat, null, null, null);
                            if (xelement20.HasElements)
                                xelement16.Add(xelement20);
                            var xelement21 = AddRProperties(conditionalFormat.CharacterFormat, null);
                            if (xelement21.HasElements)
                                xelement16.Add(xelement21);
                            if (xelement16.HasElements)
                                xelement2.Add(xelement16);
                        }

                        break;
                }

                xelement.Add(xelement2);

            }


            using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xdocument.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes the settings part from qbw.Settings, qbw.EmbeddedFonts, the edit and write
        /// protection and the document variables. Each optional element is emitted only when its
        /// setting differs from the unwritten case.
        /// </summary>
        private void AddSettings()
        {

            var item = new Uri("/word/settings.xml", UriKind.Relative);
            var packagePart = qbt.CreatePart(PackUriHelper.ResolvePartUri(qbu.Uri, item), "application/vnd.openxmlformats-officedocument.wordprocessingml.settings+xml", CompressionOption.NotCompressed);
            qbu.CreateRelationship(item, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings");
            var xdocument = XDocument.Parse("<w:settings xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" xmlns:sl=\"http://schemas.openxmlformats.org/schemaLibrary/2006/main\" xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:m=\"http://schemas.openxmlformats.org/officeDocument/2006/math\" xmlns:v=\"urn:schemas-microsoft-com:vml\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:w10=\"urn:schemas-microsoft-com:office:word\" xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:wne=\"http://schemas.microsoft.com/office/word/2006/wordml\" xmlns:sm=\"http://schemas.microsoft.com/schemaLibrary/2003/core\" xmlns:w15=\"http://schemas.microsoft.com/office/word/2012/wordml\"></w:settings>");
            var xelement = xdocument.FirstNode as XElement;
            // The zoom percent is always written. The val attribute is added only when ZoomType is
            // nonzero.
            var xelement5 = xmlns.xe("zoom", xmlns.w);
            DocXProperty.SetAttr<int>(xelement5, xmlns.w, "percent", qbw.Settings.ZoomPercentage);
            if (qbw.Settings.ZoomType != 0)
                DocXProperty.SetValAttr<ZoomType?>(xelement5, xmlns.w, qbw.Settings.ZoomType);
            xelement.Add(xelement5);

            // Controls both embedTrueTypeFonts and the extra compatSetting further down.
            bool hasEmbededFonts = qbw.EmbeddedFonts.Count() > 0;

            if (hasEmbededFonts)
            {
                xelement.Add(xmlns.xe("embedTrueTypeFonts", xmlns.w));
            }

            if (qbw.Settings.TrackRevisions)
            {
                xelement.Add(xmlns.xe("trackRevisions", xmlns.w));
            }

            var xelement6 = xmlns.xe("defaultTabStop", xmlns.w);
            // DefaultTabStop is in points and is converted to twips at 20 per point, so 36 points
            // gives 720. The int cast truncates any fraction.
            DocXProperty.SetValAttr<int>(xelement6, xmlns.w, (int)LengthUnitConverter.Convert(qbw.Settings.DefaultTabStop, LengthUnit.Point, LengthUnit.Twip));
            xelement.Add(xelement6);
            var xelement7 = xmlns.xe("characterSpacingControl", xmlns.w);
            DocXProperty.SetValAttr<CharacterSpacingControl?>(xelement7, xmlns.w, qbw.Settings.CharacterSpacingControl);
            xelement.Add(xelement7);
            // The footnote and endnote blocks are written only when qcf or qcg has entries.
            if (qcf.Count > 0 || qcg.Count > 0)
            {
                // Footnote blocks are appended directly under the settings root, with the pending
                // revision flushed. Their parent is not a Section, so no section properties are
                // added.
                AddBlocks(xelement, qbw.Settings.Footnote, true);
                if (qbw.Settings.Footnote.ColumnCount != 0)
                {
                    // Column counts go into elements in the w15 namespace, with the val attribute
                    // in the w namespace. A zero count writes nothing.
                    var xelement9 = xmlns.xe("footnoteColumns", xmlns.w15);
                    xelement.Add(xelement9);
                    DocXProperty.SetValAttr<int>(xelement9, xmlns.w, qbw.Settings.Footnote.ColumnCount);
                }

                AddBlocks(xelement, qbw.Settings.Endnote, true);
                if (qbw.Settings.Endnote.ColumnCount != 0)
                {
                    var xelement10 = xmlns.xe("endnoteColumns", xmlns.w15);
                    xelement.Add(xelement10);
                    DocXProperty.SetValAttr<int>(xelement10, xmlns.w, qbw.Settings.Endnote.ColumnCount);
                }
            }

            if (qbw.Settings.HasFacingPages)
            {
                xelement.Add(xmlns.xe_w("evenAndOddHeaders"));
            }

            if (qbw.Settings.MirrorMargins)
            {
                xelement.Add(xmlns.xe_w("mirrorMargins"));
            }

            // The compat flags are inverted: a false setting writes the matching doNotUse element,
            // while SplitPageBreakAndParagraphMark writes its element when true.
            var xelement2 = xmlns.xe_w("compat");
            if (!qbw.Settings.UseIndentAsNumberingTabStop)
            {
                xelement2.Add(xmlns.xe_w("doNotUseIndentAsNumberingTabStop"));
            }

            if (!qbw.Settings.UseHtmlParagraphAutoSpacing)
            {
                xelement2.Add(xmlns.xe_w("doNotUseHTMLParagraphAutoSpacing"));
            }

            if (qbw.Settings.SplitPageBreakAndParagraphMark)
            {
                xelement2.Add(xmlns.xe_w("splitPgBreakAndParaMark"));
            }

            // The compatibility mode is written as a compatSetting whose val is the integer from
            // settings.
            var xelement4 = xmlns.xe("compatSetting", xmlns.w);
            DocXProperty.SetAttr<string>(xelement4, xmlns.w, "name", "compatibilityMode");
            DocXProperty.SetAttr<string>(xelement4, xmlns.w, "uri", "http://schemas.microsoft.com/office/word");
            DocXProperty.SetAttr<int>(xelement4, xmlns.w, "val", qbw.Settings.CompatibilityMode);
            xelement2.Add(xelement4);
            if (hasEmbededFonts)
            {
                var xelement5b = xmlns.xe("compatSetting", xmlns.w);
                DocXProperty.SetAttr<string>(xelement5b, xmlns.w, "name", "useWord2013TrackBottomHyphenation");
                DocXProperty.SetAttr<string>(xelement5b, xmlns.w, "uri", "http://schemas.microsoft.com/office/word");
                DocXProperty.SetAttr<int>(xelement5b, xmlns.w, "val", 1);
                xelement2.Add(xelement5b);
            }
            if (xelement2.HasElements)
            {
                xelement.Add(xelement2);
            }

            // documentProtection is written if any one of the four protection settings is active.
            if (qbw.EditProtection.EnforceEditingRestriction || qbw.EditProtection.EditingRestriction != 0 || qbw.EditProtection.LimitFormatting || qbw.EditProtection.HasPassword)
            {
                var xelement12 = xmlns.xe("documentProtection", xmlns.w);
                xelement.Add(xelement12);
                if (qbw.EditProtection.EditingRestriction != 0)
                {
                    DocXProperty.SetAttr<EditingRestrictionType?>(xelement12, xmlns.w, "edit", qbw.EditProtection.EditingRestriction);
                }

                // Once the element exists, enforcement is always written, even when it is false.
                DocXProperty.SetAttr<bool>(xelement12, xmlns.w, "enforcement", qbw.EditProtection.EnforceEditingRestriction);
                if (qbw.EditProtection.LimitFormatting)
                {
                    DocXProperty.SetAttr<bool>(xelement12, xmlns.w, "formatting", true);
                }

                // With a password, the stored provider, algorithm, spin count, hash and salt are
                // copied as attributes exactly as held in Protection.
                if (qbw.EditProtection.HasPassword)
                {
                    var protection = qbw.EditProtection.Protection;
                    DocXProperty.SetAttr<string>(xelement12, xmlns.w, "cryptProviderType", protection.CryptProviderType);
                    DocXProperty.SetAttr<string>(xelement12, xmlns.w, "cryptAlgorithmClass", protection.CryptAlgorithmClass);
                    DocXProperty.SetAttr<string>(xelement12, xmlns.w, "cryptAlgorithmType", protection.CryptAlgorithmType);
                    DocXProperty.SetAttr<int>(xelement12, xmlns.w, "cryptAlgorithmSid", protection.CryptAlgorithmSid);
                    DocXProperty.SetAttr<int>(xelement12, xmlns.w, "cryptSpinCount", protection.CryptSpinCount);
                    DocXProperty.SetAttr<string>(xelement12, xmlns.w, "hash", protection.Hash);
                    DocXProperty.SetAttr<string>(xelement12, xmlns.w, "salt", protection.Salt);
                }
            }

            // writeProtection is written only for a read-only recommendation or a password. The
            // password attributes follow the same pattern as documentProtection.
            if (qbw.WriteProtection.ReadOnlyRecommended || qbw.WriteProtection.HasPassword)
            {
                var xelement13 = xmlns.xe("writeProtection", xmlns.w);
                xelement.Add(xelement13);
                if (qbw.WriteProtection.ReadOnlyRecommended)
                {
                    DocXProperty.SetAttr<bool>(xelement13, xmlns.w, "recommended", true);
                }

                if (qbw.WriteProtection.HasPassword)
                {
                    var protection2 = qbw.WriteProtection.Protection;
                    DocXProperty.SetAttr<string>(xelement13, xmlns.w, "cryptProviderType", protection2.CryptProviderType);
                    DocXProperty.SetAttr<string>(xelement13, xmlns.w, "cryptAlgorithmClass", protection2.CryptAlgorithmClass);
                    DocXProperty.SetAttr<string>(xelement13, xmlns.w, "cryptAlgorithmType", protection2.CryptAlgorithmType);
                    DocXProperty.SetAttr<int>(xelement13, xmlns.w, "cryptAlgorithmSid", protection2.CryptAlgorithmSid);
                    DocXProperty.SetAttr<int>(xelement13, xmlns.w, "cryptSpinCount", protection2.CryptSpinCount);
                    DocXProperty.SetAttr<string>(xelement13, xmlns.w, "hash", protection2.Hash);
                    DocXProperty.SetAttr<string>(xelement13, xmlns.w, "salt", protection2.Salt);
                }
            }

            // Each variable becomes a docVar whose name is the key and whose val is the value, in
            // dictionary enumeration order.
            if (qbw.Settings.Variables.Count > 0)
            {
                var xelement8 = xmlns.xe("docVars", xmlns.w);
                xelement.Add(xelement8);
                foreach (KeyValuePair<string, string> variable in qbw.Settings.Variables)
                {
                    var xelement11 = xmlns.xe("docVar", xmlns.w);
                    DocXProperty.SetAttr<string>(xelement11, xmlns.w, "name", variable.Key);
                    DocXProperty.SetValAttr<string>(xelement11, xmlns.w, variable.Value);
                    xelement8.Add(xelement11);
                }
            }

            // The settings part is saved only after every element, including footnote and endnote
            // content, has been added.
            using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xdocument.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Creates the theme part, related from qbu, with a theme root element that has no
        /// children.
        /// </summary>
        private void AddThemes()
        {
            var item = new Uri("/word/theme/theme1.xml", UriKind.Relative);
            var packagePart = qbt.CreatePart(PackUriHelper.ResolvePartUri(qbu.Uri, item), "application/vnd.openxmlformats-officedocument.theme+xml", CompressionOption.NotCompressed);
            qbu.CreateRelationship(item, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme");
            var xdocument = XDocument.Parse("<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" name=\"Office Theme\"></a:theme>");
            using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xdocument.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes the core-properties part. Each built-in property is emitted only when it is
        /// non-empty, and the two dates are emitted only when they also parse.
        /// </summary>
        private void AddCoreProperties()
        {
            var itemInCoreProperties = new Uri("/docProps/core.xml", UriKind.Relative);
            // This part name is used as given, not resolved against qbu's URI.
            var packagePart = qbt.CreatePart(itemInCoreProperties, "application/vnd.openxmlformats-package.core-properties+xml", CompressionOption.NotCompressed);

            // The relationship is created on the package (qbt) rather than on qbu.
            qbt.CreateRelationship(packagePart.Uri, TargetMode.Internal,
                "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties");
            var xdocument =
                XDocument.Parse("<cp:coreProperties xmlns:cp=\"http://schemas.openxmlformats.org/package/2006/metadata/core-properties\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:dcterms=\"http://purl.org/dc/terms/\" xmlns:dcmitype=\"http://purl.org/dc/dcmitype/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"></cp:coreProperties>");
            var xelement = xdocument.FirstNode as XElement;
            var builtIn = qbw.Properties.BuiltIn;
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Title]))
            {
                var xelement2 = xmlns.xe("title", xmlns.dc);
                xelement2.Value = builtIn[BuiltInDocumentProperty.Title];
                xelement.Add(xelement2);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Subject]))
            {
                var xelement3 = xmlns.xe("subject", xmlns.dc);
                xelement3.Value = builtIn[BuiltInDocumentProperty.Subject];
                xelement.Add(xelement3);
            }

            // Author maps to dc:creator, Comments to dc:description, LastSavedBy to
            // cp:lastModifiedBy and Status to cp:contentStatus.
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Author]))
            {
                var xelement4 = xmlns.xe("creator", xmlns.dc);
                xelement4.Value = builtIn[BuiltInDocumentProperty.Author];
                xelement.Add(xelement4);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Keywords]))
            {
                var xelement5 = xmlns.xe("keywords", xmlns.cp);
                xelement5.Value = builtIn[BuiltInDocumentProperty.Keywords];
                xelement.Add(xelement5);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Comments]))
            {
                var xelement6 = xmlns.xe("description", xmlns.dc);
                xelement6.Value = builtIn[BuiltInDocumentProperty.Comments];
                xelement.Add(xelement6);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.LastSavedBy]))
            {
                var xelement7 = xmlns.xe("lastModifiedBy", xmlns.cp);
                xelement7.Value = builtIn[BuiltInDocumentProperty.LastSavedBy];
                xelement.Add(xelement7);
            }

            // The date text is parsed with a new DateTimeFormatInfo and AdjustToUniversal. Text
            // that fails to parse leaves out the created element without raising an error.
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.DateContentCreated]) && DateTime.TryParse(builtIn[BuiltInDocumentProperty.DateContentCreated], new System.Globalization.DateTimeFormatInfo(), System.Globalization.DateTimeStyles.AdjustToUniversal, out var result))
            {
                // The parsed value is formatted with the invariant culture as year-month-day, a
                // literal T, hours:minutes:seconds and a literal Z, and is typed as
                // dcterms:W3CDTF.
                var value = result.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                var xelement9 = xmlns.xe("created", xmlns.dcterms);
                DocXProperty.SetAttr<string>(xelement9, xmlns.xsi, "type", "dcterms:W3CDTF");
                xelement9.Value = value;
                xelement.Add(xelement9);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.DateLastSaved]) && DateTime.TryParse(builtIn[BuiltInDocumentProperty.DateLastSaved], new System.Globalization.DateTimeFormatInfo(), System.Globalization.DateTimeStyles.AdjustToUniversal, out var result2))
            {
                var value2 = result2.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                var xelement10 = xmlns.xe("modified", xmlns.dcterms);
                DocXProperty.SetAttr<string>(xelement10, xmlns.xsi, "type", "dcterms:W3CDTF");
                xelement10.Value = value2;
                xelement.Add(xelement10);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Category]))
            {
                var xelement11 = xmlns.xe("category", xmlns.cp);
                xelement11.Value = builtIn[BuiltInDocumentProperty.Category];
                xelement.Add(xelement11);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Status]))
            {
                var xelement12 = xmlns.xe("contentStatus", xmlns.cp);
                xelement12.Value = builtIn[BuiltInDocumentProperty.Status];
                xelement.Add(xelement12);
            }

            // Saved last, after every property element has been added to the root.
            using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xdocument.Save(stream, SaveOptions.None);
                stream.Flush();
            }

        }
    }
}
