/*
 * Builds WordprocessingML for table, row and cell formatting, section and page setup, note
 * settings and DrawingML line, color, picture and point elements, as part of DocXWriter. Most
 * helpers read the nullable direct-formatting data of a model object, write an element only for
 * properties that are set, and append it to a parent XElement, converting point lengths to twips
 * or EMUs. WriteSectionProperties gathers note, page, column and header/footer settings into one
 * sectPr; each header or footer is counted in qcd or qce and gets a package relationship whose id
 * the sectPr references. WritePicture links an external image, reuses an embedded one whose bytes
 * match an entry in qco, or writes a new media part and records its bytes in qco.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXWriter : IDocumentWriter
    {
        #region Common
        /// <summary>
        /// Appends cell-level elements (shading, fit, margins, width, direction, alignment,
        /// wrapping, borders) to the given tcPr-like element; a property left null in the direct
        /// data produces no element, so inherited values stay in effect.
        /// </summary>
        private void WriteCellPropertiesCommon(XElement xElement, PrivovanSoft.Document.Tables.TableCellFormat cell)
        {
            var cf = cell.GetDirectData();

            // Shading is written only when the color is both set and not Empty; it uses the
            // "clear" pattern with the color as the fill attribute.
            if (cf.BackgroundColor != null)
                if (!cf.BackgroundColor.Value.IsEmpty)
                    DocXProperty.SetAttr(DocXProperty.AddValProperty(xElement, xmlns.w, "shd", "clear"),
                        xmlns.w, "fill", (Color?)cf.BackgroundColor.Value);

            if (cf.FitText != null)
                DocXProperty.AddValProperty(xElement, xmlns.w, "tcFitText", cf.FitText.Value);

            if (cf.Padding != null)
            {
                var tcMar = xmlns.xe_w("tcMar");
                WritePadding(tcMar, cf.Padding.Value);
                xElement.Add(tcMar);
            }

            if (cf.PreferredWidth != null)
                DocXProperty.AddComplexProperty(xElement, xmlns.w, "tcW", cf.PreferredWidth.Value);

            if (cf.TextDirection != null)
                DocXProperty.AddValProperty(xElement, xmlns.w, "textDirection", (TextDirection?)cf.TextDirection);

            if (cf.VerticalAlignment != null)
                DocXProperty.AddValProperty(xElement, xmlns.w, "vAlign", cf.VerticalAlignment.Value);

            // The model stores whether text wraps, the markup stores the opposite, so the value is
            // inverted: WrapText false writes noWrap true.
            if (cf.WrapText != null)
                DocXProperty.AddValProperty(xElement, xmlns.w, "noWrap", !cf.WrapText.Value);

            // The tcBorders element is built first and added only if WriteBorders put children
            // into it, so custom borders that produce nothing leave no empty element.
            if (cell.Borders.HasCustomBorders)
            {
                var tcBorders = xmlns.xe_w("tcBorders");
                WriteBorders(tcBorders, cell.Borders);
                if (tcBorders.HasElements)
                    xElement.Add(tcBorders);
            }
        }

        /// <summary>
        /// Returns a new trPr holding only the row properties set in the direct data; the caller
        /// decides where it is inserted.
        /// </summary>
        private XElement WriteRowPropertiesCommon(PrivovanSoft.Document.Tables.TableRowFormat row)
        {
            XElement trPr = xmlns.xe_w("trPr");

            var rf = row.GetDirectData();

            // Inverted like noWrap: AllowBreakAcrossPages false becomes cantSplit true.
            if (rf.AllowBreakAcrossPages != null)
                DocXProperty.AddValProperty(trPr, xmlns.w, "cantSplit", !rf.AllowBreakAcrossPages.Value);

            if (rf.Height != null)
                DocXProperty.AddComplexProperty(trPr, xmlns.w, "trHeight", rf.Height.Value);

            // Only an explicit true adds the empty tblHeader flag; false and null both write
            // nothing.
            if (rf.RepeatOnEachPage != null && rf.RepeatOnEachPage.Value == true)
                trPr.Add(xmlns.xe("tblHeader", xmlns.w));

            if (rf.GridAfter != null)
                DocXProperty.AddValProperty(trPr, xmlns.w, "gridAfter", (int?)rf.GridAfter.Value);

            if (rf.GridBefore != null)
                DocXProperty.AddValProperty(trPr, xmlns.w, "gridBefore", (int?)rf.GridBefore.Value);

            if (rf.Hidden != null)
                DocXProperty.AddValProperty(trPr, xmlns.w, "hidden", rf.Hidden.Value);

            return trPr;
        }

        /// <summary>
        /// Returns a new tblPr for a table's formatting; isDefault selects between output for a
        /// default (style-level) table, which includes band sizes, and for a real table, which may
        /// include fixed layout and floating position.
        /// </summary>
        private XElement WriteTablePropertiesCommon(PrivovanSoft.Document.Tables.TableFormat table, bool isDefault)
        {
            XElement tblPr = xmlns.xe_w("tblPr");

            // The style is referenced by its Name, not by any id.
            if (table.Style != null)
                DocXProperty.AddValProperty(tblPr, xmlns.w, "tblStyle", table.Style.Name);

            var tf = table.GetDirectData();

            if (tf.Alignment != null)
                DocXProperty.AddValProperty(tblPr, xmlns.w, "jc", tf.Alignment.Value);

            if (tf.BackgroundColor != null)
                if (!tf.BackgroundColor.Value.IsEmpty)
                    DocXProperty.SetAttr(DocXProperty.AddValProperty(tblPr, xmlns.w, "shd", "clear"),
                        xmlns.w, "fill", (Color?)tf.BackgroundColor.Value);

            // A fixed layout is written only for a non-default table whose
            // AutomaticallyResizeToFitContents is explicitly false; true or null leaves the layout
            // element out.
            if (isDefault == false)
                if (tf.AutomaticallyResizeToFitContents != null
                        && tf.AutomaticallyResizeToFitContents == false)
                    DocXProperty.AddProperty(tblPr, xmlns.w, "tblLayout", "type", ST_TblLayoutType.Fixed);

            if (isDefault == true)
                if (tf.RowBandSize != null)
                    DocXProperty.AddValProperty(tblPr, xmlns.w, "tblStyleRowBandSize", tf.RowBandSize.Value);

            if (isDefault == true)
                if (tf.ColumnBandSize != null)
                    DocXProperty.AddValProperty(tblPr, xmlns.w, "tblStyleColBandSize", tf.ColumnBandSize.Value);

            if (tf.DefaultCellPadding != null)
            {
                var tblCellMar = xmlns.xe_w("tblCellMar");
                WritePadding(tblCellMar, tf.DefaultCellPadding.Value);
                tblPr.Add(tblCellMar);
            }

            // spacing between cells
            if (tf.DefaultCellSpacing != null)
                DocXProperty.AddComplexProperty(tblPr, xmlns.w, "tblCellSpacing",
                    new TableWidth(tf.DefaultCellSpacing.Value, TableWidthUnit.Point));

            if (tf.IndentFromLeft != null)
                DocXProperty.AddComplexProperty(tblPr, xmlns.w, "tblInd",
                    new TableWidth(tf.IndentFromLeft.Value, TableWidthUnit.Point));

            if (tf.PreferredWidth != null)
                DocXProperty.AddComplexProperty(tblPr, xmlns.w, "tblW", tf.PreferredWidth.Value);

            if (tf.StyleOptions != null)
                DocXProperty.AddComplexProperty(tblPr, xmlns.w, "tblLook", tf.StyleOptions.Value);

            // Floating position is written only when the format resolves to an actual Table whose
            // positioning is floating; a style or a table in line with text writes no tblpPr.
            if (isDefault == false)
                if (table.Resolving is Table && (table.Resolving as Table).Positioning.IsFloating)
                {
                    var tblPp = xmlns.xe_w("tblpPr");
                    PrivovanSoft.Document.Tables.FloatingTablePositioning positioning =
                        (table.Resolving as Table).Positioning;
                    // Each distance is converted from points to twips and truncated by the int
                    // cast; at 20 twips per point, 9 points becomes 180.
                    DocXProperty.SetAttr(tblPp, xmlns.w, "leftFromText", (int)
                        LengthUnitConverter.FromPoint(positioning.DistanceFromText.Left, LengthUnit.Twip));
                    DocXProperty.SetAttr(tblPp, xmlns.w, "topFromText", (int)
                        LengthUnitConverter.FromPoint(positioning.DistanceFromText.Top, LengthUnit.Twip));
                    DocXProperty.SetAttr(tblPp, xmlns.w, "rightFromText", (int)
                        LengthUnitConverter.FromPoint(positioning.DistanceFromText.Right, LengthUnit.Twip));
                    DocXProperty.SetAttr(tblPp, xmlns.w, "bottomFromText", (int)
                        LengthUnitConverter.FromPoint(positioning.DistanceFromText.Bottom, LengthUnit.Twip));

                    DocXProperty.SetAttr(tblPp, xmlns.w, "vertAnchor", (ST_VAnchor?)
                        positioning.VerticalPosition.RelativeTo);
                    DocXProperty.SetAttr(tblPp, xmlns.w, "horzAnchor", (ST_HAnchor?)
                        positioning.HorizontalPosition.RelativeTo);

                    // A numeric vertical position writes only the tblpY offset in twips; any other
                    // position type writes only tblpYSpec with that type, so the two never appear
                    // together.
                    if (positioning.VerticalPosition.PositionType ==
                        VerticalPositionType.Value)
                        DocXProperty.SetAttr(tblPp, xmlns.w, "tblpY", (int)
                            LengthUnitConverter.FromPoint(
                                positioning.VerticalPosition.Value, LengthUnit.Twip));
                    else
                        DocXProperty.SetAttr(tblPp, xmlns.w, "tblpYSpec", (VerticalPositionType?)
                            positioning.VerticalPosition.PositionType);

                    // Same rule horizontally: HorizontalPositionType.Value gives tblpX, any other
                    // type gives tblpXSpec.
                    if (positioning.HorizontalPosition.PositionType ==
                        HorizontalPositionType.Value)
                        DocXProperty.SetAttr(tblPp, xmlns.w, "tblpX", (int)
                            LengthUnitConverter.FromPoint(
                                positioning.HorizontalPosition.Value, LengthUnit.Twip));
                    else
                        DocXProperty.SetAttr(tblPp, xmlns.w, "tblpXSpec", (HorizontalPositionType?)
                            positioning.HorizontalPosition.PositionType);

                    tblPr.Add(tblPp);
                }


            if (table.Borders.HasCustomBorders)
            {
                var tblBorders = xmlns.xe_w("tblBorders");
                WriteBorders(tblBorders, table.Borders);
                if (tblBorders.HasElements)
                    tblPr.Add(tblBorders);
            }

            return tblPr;
        }


        /// <summary>
        /// Writes a cols element into sectPr; equalWidth, num, space and sep are always set, and
        /// per-column col entries are added only when the columns are not evenly spaced.
        /// </summary>
        private void WriteColumns(XElement sectPr, TextColumnCollection textColumns)
        {
            var cols = xmlns.xe_w("cols");
            DocXProperty.SetAttr(cols, xmlns.w, "equalWidth", textColumns.EvenlySpaced);
            DocXProperty.SetAttr(cols, xmlns.w, "num", textColumns.Count);
            DocXProperty.SetAttr(cols, xmlns.w, "space", (int)LengthUnitConverter.FromPoint(textColumns.SpaceBetween, LengthUnit.Twip));
            DocXProperty.SetAttr(cols, xmlns.w, "sep", textColumns.LineBetween);
            // Each col carries its own width and trailing space in twips; for even spacing the
            // count and shared space alone describe the layout.
            if (!textColumns.EvenlySpaced)
                foreach (TextColumn item in textColumns)
                {
                    var col = xmlns.xe_w("col");
                    DocXProperty.SetAttr(col, xmlns.w, "w", (int)LengthUnitConverter.FromPoint(item.Width, LengthUnit.Twip));
                    DocXProperty.SetAttr(col, xmlns.w, "space", (int)LengthUnitConverter.FromPoint(item.SpaceAfter, LengthUnit.Twip));
                    cols.Add(col);
                }
            sectPr.Add(cols);
        }
        #endregion

        #region Notes

        /// <summary>
        /// Builds and returns a complete sectPr from qca: footnote and endnote settings, page
        /// setup, borders, numbering, columns and header/footer references, in that order.
        /// </summary>
        private XElement WriteSectionProperties()
        {
            XElement sectPr = xmlns.xe_w("sectPr");

            // Passing false means no note separator ids are added here; WriteNoteSettings adds
            // those only in default mode.
            WriteNoteSettings(sectPr, qca.FootnoteSettings, false);
            // A column count of zero means the w15 footnoteColumns element is not written at all.
            if (qca.FootnoteSettings.ColumnCount != 0)
            {
                var footnoteColumns = xmlns.xe("footnoteColumns", xmlns.w15);
                sectPr.Add(footnoteColumns);
                DocXProperty.SetValAttr(footnoteColumns, xmlns.w, qca.FootnoteSettings.ColumnCount);
            }

            WriteNoteSettings(sectPr, qca.EndnoteSettings, false);
            // The endnote column count follows the same zero-means-absent rule as footnotes.
            if (qca.EndnoteSettings.ColumnCount != 0)
            {
                var endnoteColumns = xmlns.xe("endnoteColumns", xmlns.w15);
                sectPr.Add(endnoteColumns);
                DocXProperty.SetValAttr(endnoteColumns, xmlns.w, qca.EndnoteSettings.ColumnCount);
            }

            #region Page Setup
            var pageSetup = qca.PageSetup;

            // NewPage is left out, so the type element appears only for another start kind.
            if (pageSetup.SectionStart != SectionStart.NewPage)
                DocXProperty.AddValProperty(sectPr, xmlns.w, "type", (SectionStart?)pageSetup.SectionStart);

            // Line numbering is written only when a restart setting other than None is chosen;
            // countBy, restart and start then come from the page setup.
            if (pageSetup.LineNumberRestartSetting != LineNumberRestartSetting.None)
            {
                var lnNumType = xmlns.xe_w("lnNumType");
                DocXProperty.SetAttr(lnNumType, xmlns.w, "countBy", pageSetup.LineNumberIncrement);
                DocXProperty.SetAttr(lnNumType, xmlns.w, "restart", pageSetup.LineNumberRestartSetting);
                DocXProperty.SetAttr(lnNumType, xmlns.w, "start", pageSetup.LineStartingNumber);
                sectPr.Add(lnNumType);
            }

            // Page size and margins are always written, each length converted from points to twips
            // and truncated.
            var pgSz = xmlns.xe_w("pgSz");
            DocXProperty.SetAttr(pgSz, xmlns.w, "h", (int)LengthUnitConverter.FromPoint(pageSetup.PageHeight, LengthUnit.Twip));
            DocXProperty.SetAttr(pgSz, xmlns.w, "orient", pageSetup.Orientation);
            DocXProperty.SetAttr(pgSz, xmlns.w, "w", (int)LengthUnitConverter.FromPoint(pageSetup.PageWidth, LengthUnit.Twip));
            sectPr.Add(pgSz);

            var pgMar = xmlns.xe_w("pgMar");
            DocXProperty.SetAttr(pgMar, xmlns.w, "bottom", (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Bottom, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "footer", (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Footer, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "gutter", (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Gutter, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "header", (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Header, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "left", (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Left, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "right", (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Right, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "top", (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Top, LengthUnit.Twip));
            sectPr.Add(pgMar);

            // Page borders are measured from the page edge; like table borders, the element is
            // added only when WriteBorders filled it.
            if (pageSetup.Borders.HasCustomBorders)
            {
                var pgBorders = xmlns.xe_w("pgBorders");
                DocXProperty.SetAttr(pgBorders, xmlns.w, "offsetFrom", "page");
                WriteBorders(pgBorders, pageSetup.Borders);
                if (pgBorders.HasElements)
                    sectPr.Add(pgBorders);
            }

            // pgNumType is written when either a number style or a starting number is set, and
            // inside it each attribute is added only if its own value is set.
            if (pageSetup.PageNumberStyle != NumberStyle.None ||
                pageSetup.PageStartingNumber.HasValue)
            {
                var pgNumType = xmlns.xe_w("pgNumType");

                if (pageSetup.PageStartingNumber != null)
                    DocXProperty.SetAttr(pgNumType, xmlns.w, "start", pageSetup.PageStartingNumber.Value);

                if (pageSetup.PageNumberStyle != NumberStyle.None)
                    DocXProperty.SetAttr(pgNumType, xmlns.w, "fmt", pageSetup.PageNumberStyle);

                sectPr.Add(pgNumType);
            }

            if (pageSetup.TitlePage == true)
                sectPr.Add(xmlns.xe("titlePage", xmlns.w));

            WriteColumns(sectPr, pageSetup.TextColumns);
            #endregion

            #region Headers and Footers

            // Each header is appended to qcd and the new count numbers its part: the first header
            // points to /word/header1.xml, the second to header2.xml; footers use qce and
            // footerN.xml the same way, in the order of qca.HeadersFooters.
            foreach (var headerFooter in qca.HeadersFooters)
            {
                if (headerFooter.IsHeader)
                {
                    qcd.Add(headerFooter);
                    Uri uri = new Uri("/word/header" + qcd.Count + ".xml", UriKind.Relative);
                    // The relationship is created on qbu, and its generated Id is what the
                    // headerReference stores as r:id.
                    var ppr = qbu.CreateRelationship(uri, TargetMode.Internal, relationship + "/header");
                    var headerReference = xmlns.xe_w("headerReference");
                    var type = (ST_HdrFtr)headerFooter.HeaderFooterType;
                    DocXProperty.SetAttr(headerReference, xmlns.w, "type", type);
                    DocXProperty.SetAttr(headerReference, xmlns.r, "id", ppr.Id);
                    sectPr.Add(headerReference);
                }
                else
                {
                    qce.Add(headerFooter);
                    Uri uri = new Uri("/word/footer" + qce.Count + ".xml", UriKind.Relative);
                    var ppr = qbu.CreateRelationship(uri, TargetMode.Internal, relationship + "/footer");
                    var footerReference = xmlns.xe_w("footerReference");
                    // Footer kinds in HeaderFooterType sit three values after the matching header
                    // kinds, so subtracting 3 maps a footer onto the same ST_HdrFtr value as its
                    // header counterpart.
                    var type = (ST_HdrFtr)((int)headerFooter.HeaderFooterType - 3);
                    DocXProperty.SetAttr(footerReference, xmlns.w, "type", type);
                    DocXProperty.SetAttr(footerReference, xmlns.r, "id", ppr.Id);
                    sectPr.Add(footerReference);
                }
            }

            #endregion

            return sectPr;
        }

        /// <summary>
        /// Appends footnotePr or endnotePr, chosen by NoteType, with position, number format and
        /// restart rule always written and the starting number only when it is not 0.
        /// </summary>
        private void WriteNoteSettings(XElement sectPr, NoteSettings noteSettings, bool isDefault)
        {
            var type = noteSettings.NoteType == NoteType.Footnote
                ? "footnotePr"
                : "endnotePr";

            var footnotePr = xmlns.xe_w(type);
            sectPr.Add(footnotePr);

            DocXProperty.AddValProperty(footnotePr, xmlns.w, "pos", (NoteLocation?)noteSettings.NoteLocation);
            DocXProperty.AddValProperty(footnotePr, xmlns.w, "numFmt", (NumberStyle?)noteSettings.NumberStyle);
            DocXProperty.AddValProperty(footnotePr, xmlns.w, "numRestart", (NoteNumbering?)noteSettings.NoteNumbering);
            if (noteSettings.StartAt != 0)
                DocXProperty.AddValProperty(footnotePr, xmlns.w, "numStart", noteSettings.StartAt);
            // Only in default mode are two note references with ids -1 and 0 added; every call in
            // WriteSectionProperties passes false.
            if (isDefault)
                if (noteSettings.NoteType == NoteType.Footnote)
                {
                    DocXProperty.AddProperty(footnotePr, xmlns.w, "footnote", "id", -1);
                    DocXProperty.AddProperty(footnotePr, xmlns.w, "footnote", "id", 0);
                }
                else
                {
                    DocXProperty.AddProperty(footnotePr, xmlns.w, "endnote", "id", -1);
                    DocXProperty.AddProperty(footnotePr, xmlns.w, "endnote", "id", 0);
                }

        }
        #endregion

        #region Shapes

        /// <summary>
        /// Writes an a:srgbClr child for the color; an Empty color writes nothing at all, so the
        /// parent stays without a color element.
        /// </summary>
        private void WriteColor(XElement xe, Color color)
        {
            if (color.IsEmpty)
                return;

            // a:srgbClr 
            var srgbClr = xmlns.xe("srgbClr", xmlns.a);
            xe.Add(srgbClr);
            DocXProperty.SetValAttr(srgbClr, (Color?)color);

            // An alpha child is added only for partly transparent colors; A is scaled to a
            // percentage and truncated, so A = 128 gives 128 / 255 * 100 = 50.19, written as 50.
            if (color.A < 255)
            {
                var alpha = xmlns.xe("alpha", xmlns.a);
                srgbClr.Add(alpha);
                double percent = (((double)color.A) / 255) * 100;
                ST_Percentage val = (ST_Percentage)(int)percent;
                DocXProperty.SetValAttr(alpha, (ST_Percentage?)val);
            }
        }

        /// <summary>
        /// Always appends an a:ln to xe; an Empty fill writes only noFill and returns, so width,
        /// dash, join and line ends are skipped for an invisible line.
        /// </summary>
        private void WritePen(XElement xe, Pen pen)
        {
            // a:ln
            var xln = xmlns.xe("ln", xmlns.a);

            xe.Add(xln);
            if (pen.Fill.IsEmpty)
            {
                // No line
                xln.Add(xmlns.xe("noFill", xmlns.a));
                return;
            }

            // Width is converted from points to EMUs (12700 per point), so a 1.5-point pen writes
            // w = 19050.
            DocXProperty.SetAttr(xln, "w", (int?)LengthUnitConverter.Convert(pen.Width, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(xln, "cap", (LineCapStyle?)pen.CapStyle);

            if (pen.Fill is SolidColorBrush)
            {
                // a:solidFill
                var solidFill = xmlns.xe("solidFill", xmlns.a);

                xln.Add(solidFill);

                Color color = (pen.Fill as SolidColorBrush).Color;
                // An automatic color has no concrete RGB value for DrawingML, so it is written as
                // black.
                WriteColor(solidFill, color.IsAuto ? Color.Black : color);
            }
            else if (pen.Fill is PictureFillBrush)
            {
                // a:blipFill
                var blipFill = xmlns.xe("blipFill", xmlns.a);

                xln.Add(blipFill);

                // A picture fill reuses WritePicture, so line images follow the same link, reuse
                // and embedding rules as shape fills; a brush of any other type writes no fill
                // element but the rest of the line is still written.
                WritePicture(blipFill, (pen.Fill as PictureFillBrush).ImageData);
            }

            //<a:prstDash val="sysDash"/>
            var prstDash = xmlns.xe("prstDash", xmlns.a);

            // A preset dash is always written, whatever the dash style.
            xln.Add(prstDash);

            DocXProperty.SetValAttr(prstDash, (LineDashStyle?)pen.DashStyle);

            //<a:round/>
            switch (pen.JoinStyle)
            {
                case LineJoinStyle.Bevel:
                    xln.Add(xmlns.xe("bevel", xmlns.a));
                    break;
                case LineJoinStyle.Round:
                    xln.Add(xmlns.xe("round", xmlns.a));
                    break;
            }

            //<a:headEnd type=\"none\" w=\"med\" len=\"med\"/>
            if (pen.HeadEnd != LineEndType.None)
            {
                var headEnd = xmlns.xe("headEnd", xmlns.a);
                xln.Add(headEnd);
                DocXProperty.SetAttr(headEnd, "type", (LineEndType?)pen.HeadEnd);
                DocXProperty.SetAttr(headEnd, "w", (LineEndLength?)pen.HeadEndWidth);
                DocXProperty.SetAttr(headEnd, "len", (LineEndLength?)pen.HeadEndLength);
            }

            //<a:tailEnd type=\"triangle\" w=\"med\" len=\"med\"/>
            if (pen.TailEnd != LineEndType.None)
            {
                var tailEnd = xmlns.xe("tailEnd", xmlns.a);
                xln.Add(tailEnd);
                DocXProperty.SetAttr(tailEnd, "type", (LineEndType?)pen.TailEnd);
                DocXProperty.SetAttr(tailEnd, "w", (LineEndLength?)pen.TailEndWidth);
                DocXProperty.SetAttr(tailEnd, "len", (LineEndLength?)pen.TailEndLength);
            }
        }


        // CT_BlipFillProperties
        private void WritePicture(XElement xe, ImageData image)
        {
            // blip
            var blip = xmlns.xe("blip", xmlns.a);
            xe.Add(blip);

            // A linked image gets an External relationship to image.Source and only an r:link id;
            // no bytes enter the package.
            if (image.IsLink)
            {
                Uri uriLink = new Uri(image.Source, UriKind.RelativeOrAbsolute);
                var ppr = qbv.CreateRelationship(uriLink, TargetMode.External, relationship + "/image");
                DocXProperty.SetAttr(blip, xmlns.r, "link", ppr.Id);
            }
            else
            {
                // embed
                // image already exists?

                // find by bytes
                string embedId = string.Empty;

                // Looks in qco for an earlier image with the same bytes; FirstOrDefault returns a
                // pair with a null Key when nothing matches, which the IsNullOrEmpty check treats
                // as no match.
                if (qco.Count > 0)
                {
                    var item = qco.FirstOrDefault(i => i.Value.SequenceEqual(image.ImageBytes));
                    if (!string.IsNullOrEmpty(item.Key))
                    {
                        embedId = item.Key;
                        // Finds the relationship with that id among the package parts whose
                        // content type is packageRelationship, so its target can be shared.
                        PackageRelationship pr = qbt.GetParts().Where(p => p.ContentType == packageRelationship).
                            FirstOrDefault(p => p.RelationshipExists(embedId))?.GetRelationship(embedId);

                        // If the matching relationship was found and qbv does not yet have that
                        // id, qbv gets a new relationship with the same id and target, so the
                        // existing media part is reused; otherwise embedId is cleared and the
                        // image is written as a new part.
                        if (pr != null && !qbv.RelationshipExists(pr.Id))
                        {
                            qbv.CreateRelationship(pr.TargetUri, TargetMode.Internal, relationship + "/image", embedId);
                        }
                        else
                            embedId = string.Empty;
                    }
                }

                if (string.IsNullOrEmpty(embedId))
                {
                    // Save Image to package
                    string tempFileName = Path.GetRandomFileName();
                    string ext = string.Empty;
                    // The image is converted to JPEG when the format option is Jpeg, or when it is
                    // Original and the image has no transparent pixels; otherwise it keeps its
                    // format.
                    if ((qbx.EmbeddedImageFormat == DocxSaveOptions.EmbeddedImagesFormat.Original && !image.HasTransparentPixels) ||
                         qbx.EmbeddedImageFormat == DocxSaveOptions.EmbeddedImagesFormat.Jpeg)
                        image = image.ConvertToJpeg(qbx.EmbeddedJpegQuality);

                    // The extension is the lowercase name of the PictureFormat value, and the same
                    // text forms the content type, so a JPEG format name gives "image/" followed
                    // by that name.
                    ext = Enum.GetName(typeof(PictureFormat), image.Format).ToLowerInvariant();
                    tempFileName = Path.ChangeExtension(tempFileName, ext);

                    Uri uriEmbed = new Uri("/word/media/" + tempFileName, UriKind.RelativeOrAbsolute);
                    // The part is created uncompressed under /word/media with a random file name,
                    // while the relationship below targets the relative path media/<name>.
                    Stream pStream = qbt.CreatePart(uriEmbed, "image/" + ext,
                        CompressionOption.NotCompressed).GetStream(FileMode.Create, FileAccess.ReadWrite);
                    // The stream is disposed in finally, so the part stream is closed even when
                    // copying the image fails.
                    try
                    {
                        image.GetStream().WriteTo(pStream);
                        pStream.Flush();
                    }
                    finally { if (pStream != null) pStream.Dispose(); }

                    Uri uriFile = new Uri("media/" + tempFileName, UriKind.RelativeOrAbsolute);
                    var ppr = qbv.CreateRelationship(uriFile, TargetMode.Internal, relationship + "/image");
                    DocXProperty.SetAttr(blip, xmlns.r, "embed", ppr.Id);
                    // The bytes stored are those of the image as written, after any JPEG
                    // conversion, so a later image is reused only if its bytes equal these.
                    qco.Add(ppr.Id, image.ImageBytes);
                }
                else
                    DocXProperty.SetAttr(blip, xmlns.r, "embed", embedId);
            }
            // Stretch writes a:stretch; every other fill mode falls through to a:tile.
            if (image.FillMode == PictureFillMode.Stretch)
            {
                // a:stretch - stretching image
                xe.Add(xmlns.xe("stretch", xmlns.a));
            }
            else
                // a:tile - tiling image
                xe.Add(xmlns.xe("tile", xmlns.a));
        }

        /// <summary>
        /// Always appends an a:avLst, empty if the geometry has no adjust values, and adds one a:gd
        /// per value.
        /// </summary>
        public void WriteShapeAdjustValues(XElement xe, Geometry geometry)
        {
            // avLst
            var avLst = xmlns.xe("avLst", xmlns.a);
            xe.Add(avLst);

            foreach (var item in geometry.AdjustValues)
            {
                //<a:gd name="adj" fmla="val 35507"/>
                var gd = xmlns.xe("gd", xmlns.a);
                avLst.Add(gd);
                DocXProperty.SetAttr(gd, "name", item.Key);
                // The value is truncated to an integer and written as a formula, so 35507.8
                // becomes "val 35507".
                DocXProperty.SetAttr(gd, "fmla", "val " + ((int)item.Value).ToString());
            }
        }

        /// <summary>
        /// Appends an a:pt whose x and y are converted from points to EMUs and truncated; a point
        /// at (1, 2) writes x = 12700 and y = 25400.
        /// </summary>
        private void WritePoint(XElement xe, Point point)
        {
            var pt = xmlns.xe("pt", xmlns.a);
            xe.Add(pt);

            DocXProperty.SetAttr(pt, "x", (int)LengthUnitConverter.Convert(point.X, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(pt, "y", (int)LengthUnitConverter.Convert(point.Y, LengthUnit.Point, LengthUnit.Emu));
        }

        #endregion
    }
}
