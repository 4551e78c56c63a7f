/*
 * Saves a DocumentCore as a WordprocessingML package with System.IO.Packaging and LINQ to XML. It
 * writes either into a new package on the output stream or into a copy of preserved package bytes.
 * SaveDocument clears the per-save state, WriteDocument builds the body, and WriteParts then emits
 * the styles, numbering, headers, footers, notes, settings and property parts. The body pass
 * collects list formats, headers, footers and notes into fields, and their list positions become
 * the ids the later parts must use, so the body has to be written first. Image and hyperlink
 * relationships are created on whichever part _currentPart names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.DocX
{
	/// <summary>
	/// Implements IDocumentWriter. Every value that matters during a save lives in instance fields
	/// that SaveDocument clears, so an instance can be reused but handles one save at a time. The
	/// X-prefixed helpers return or fill property elements (rPr, pPr, tblPr and so on). The
	/// Write-prefixed methods append content elements to the node they are given.
	/// </summary>
	internal class DocXWriter : IDocumentWriter
	{
        /// <summary>
        /// Compression used for every XML part this class creates. Embedded images pass
        /// CompressionOption.Normal directly instead.
        /// </summary>
        const CompressionOption _compressionOption = CompressionOption.Normal;

        /// <summary>
        /// Package being written, assigned by the using statements in SaveDocument. It is disposed
        /// when the save ends, so it is only valid while a save is running.
        /// </summary>
        Package _package;
        /// <summary>
        /// Main document part. Relationships to the styles, numbering, settings, header, footer and
        /// note parts are created on it.
        /// </summary>
        PackagePart _mainPart;
        /// <summary>
        /// Part whose XML is currently being built. WriteImageData, WriteHyperlink and preserved
        /// inlines create their relationships on it, so every part writer must set it before
        /// writing content. Otherwise a relationship id would belong to a different part than the
        /// element that cites it.
        /// </summary>
        PackagePart _currentPart;

        /// <summary>
        /// Document being saved; its styles, sections, bookmarks, settings and properties are read
        /// throughout the save.
        /// </summary>
        DocumentCore _document;
        DocxSaveOptions _options;
        /// <summary>
        /// Number format with '.' as the decimal separator (set in the constructor), used when
        /// writing double custom properties so the output does not depend on the current culture.
        /// </summary>
        NumberFormatInfo _nfi;
        /// <summary>
        /// Nesting depth of WriteBlocks calls. It is 1 only while writing a section's own top-level
        /// blocks, and only that depth adds section properties. Part writers reset it to 0 before
        /// each independent block tree.
        /// </summary>
        int _blockLevel;
        /// <summary>
        /// Section whose blocks are being written. XSectionProperties reads page setup and headers
        /// from it, so it must be set before that call.
        /// </summary>
        Section _currentSection;

        /// <summary>
        /// List formats in registration order. A format's numId in the body is its index plus one,
        /// and WriteNumbering writes a num element for each entry under the same number.
        /// XParagraphFormat fills it.
        /// </summary>
        List<ListFormat> _numbering;
        /// <summary>
        /// Links a list level format to the paragraph style that uses it, so WriteNumbering can
        /// write a pStyle inside the matching abstract level. Entries are added while styles are
        /// written, which happens before WriteNumbering.
        /// </summary>
        Dictionary<ListLevelFormat, ParagraphStyle> _numberingInStyles;

        /// <summary>
        /// Headers in the order their relationships were created. Entry i is written to
        /// header{i+1}.xml, the same name XSectionProperties put in the relationship.
        /// </summary>
        List<HeaderFooter> _headers;
        List<HeaderFooter> _footers;

        /// <summary>
        /// Notes in reference order. The reference id written in the body is the count after
        /// adding, which is index plus one. Ids -1 and 0 are left for the separator notes in
        /// WriteFootnotes and WriteEndnotes.
        /// </summary>
        List<Note> _footnotes;
        List<Note> _endnotes;

        /// <summary>
        /// Running id for docPr and nested cNvPr elements, also used in their generated names. It
        /// is reset to 1 for each save and goes up once per element that uses it.
        /// </summary>
        int _drawingMLObjectId;

		/// <summary>
		/// Appends one child per custom border that has a matching element name. Types outside the
		/// switch are skipped by continue, so the node can stay empty; callers check HasElements
		/// before attaching it.
		/// </summary>
		private void XBorders(XElement node, MultipleBorders mb)
        {
            foreach (SingleBorderType borderType in mb.SupportedBorderTypes)
            {
                SingleBorder? b = mb.GetCustomBorder(borderType);
                if (b != null)
                {
                    XElement borderNode = null;
                    // Maps the model's border side to the WordprocessingML element name; the
                    // attributes come from the border value via SetComplexAttr below.
                    switch (borderType)
                    {
                        case SingleBorderType.Left:
                            borderNode = xmlns.xe_w("left");
                            break;
                        case SingleBorderType.Top:
                            borderNode = xmlns.xe_w("top");
                            break;
                        case SingleBorderType.Right:
                            borderNode = xmlns.xe_w("right");
                            break;
                        case SingleBorderType.Bottom:
                            borderNode = xmlns.xe_w("bottom");
                            break;
                        case SingleBorderType.InsideHorizontal:
                            // The same InsideHorizontal border is named "between" when it sits in
                            // a paragraph border set, and "insideH" in table or cell border sets.
                            if (node.Name.LocalName == "pBdr")
                            {
                                borderNode = xmlns.xe_w("between");
                            }
                            else
                            {
                                borderNode = xmlns.xe_w("insideH");
                            }
                            break;
                        case SingleBorderType.InsideVertical:
                            borderNode = xmlns.xe_w("insideV");
                            break;
                        case SingleBorderType.DiagonalDown:
                            borderNode = xmlns.xe_w("tl2br");
                            break;
                        case SingleBorderType.DiagonalUp:
                            borderNode = xmlns.xe_w("tr2bl");
                            break;
                        // Any other border type has no element here; continue skips it without
                        // touching the node.
                        default:
                            continue;
                    }
                    DocXProperty.SetComplexAttr(borderNode, xmlns.w, b.Value);
                    node.Add(borderNode);
                }
            }
        }

        /// <summary>
        /// Writes a w14 sRGB colour whose alpha child stores transparency rather than opacity. An
        /// empty colour writes nothing, so the caller's solidFill stays empty.
        /// </summary>
        private void WriteTextSRgbColor(XElement node, Color color)
        {
            if (color.IsEmpty)
                return;

            XElement srgb = xmlns.xe("srgbClr", xmlns.w14);
            node.Add(srgb);

            DocXProperty.SetValAttr(srgb, xmlns.w14, (Color?)color);

            XElement a = xmlns.xe("alpha", xmlns.w14);
            srgb.Add(a);

            // The alpha byte is inverted into a 0–100000 scale. A=255 gives 0, A=0 gives 100000,
            // and A=128 gives 100000 − (int)50196.08 = 49804.
            int alpha = 100000 - (int)((color.A / 255.0) * 100000.0);
            DocXProperty.SetValAttr(a, xmlns.w14, alpha);
        }
        
        /// <summary>
        /// Builds the rPr for a character format. It writes the style reference and the directly
        /// set values only, so inherited values are left to the style chain. Each property appears
        /// only when its nullable direct value is set, which keeps empty formats as an element
        /// without children; callers test HasElements.
        /// </summary>
        private XElement XCharacterFormat(CharacterFormat cf)
        {
            XElement rPr = xmlns.xe_w("rPr");

            if (cf.Style != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "rStyle", cf.Style.Name);
            }

            // Direct data holds only values set on this format itself. A null field means "not
            // set" and is skipped, so it is not reset to false.
            CharacterFormatData directData = cf.GetDirectData();

            // An empty colour counts as unset and writes no shading.
            if (directData.BackgroundColor != null && !directData.BackgroundColor.Value.IsEmpty)
            {
                DocXProperty.AddProperty(rPr, xmlns.w, "shd", "fill", (Color?)directData.BackgroundColor.Value);
            }

            if (directData.Bold != null)
            {
                // The same flag goes into both the bold element and its complex-script twin, so
                // both scripts render alike.
                DocXProperty.AddValProperty(rPr, xmlns.w, "b", directData.Bold.Value);
                DocXProperty.AddValProperty(rPr, xmlns.w, "bCs", directData.Bold.Value);
            }

            if (directData.Border != null)
            {
                DocXProperty.AddComplexProperty(rPr, xmlns.w, "bdr", directData.Border.Value);
            }

            if (directData.AllCaps != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "caps", directData.AllCaps.Value);
            }

            if (directData.FontColor != null && !directData.FontColor.Value.IsEmpty)
            {
                // A fully opaque colour fits w:color. Any transparency needs the w14
                // textFill/solidFill form, because only that form carries the alpha written by
                // WriteTextSRgbColor.
                if (directData.FontColor.Value.A == 255)
                {
                    DocXProperty.AddValProperty(rPr, xmlns.w, "color", (Color?)directData.FontColor.Value);
                }
                else
                {
                    XElement fillNode = xmlns.xe("textFill", xmlns.w14);
                    rPr.Add(fillNode);

                    XElement solidFillNode = xmlns.xe("solidFill", xmlns.w14);
                    fillNode.Add(solidFillNode);

                    WriteTextSRgbColor(solidFillNode, directData.FontColor.Value);
                }

            }
            
            if (directData.DoubleStrikethrough != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "dstrike", directData.DoubleStrikethrough.Value);
            }
            
            // The font element is built first and attached only if at least one name or hint was
            // set. This avoids an empty rFonts.
            XElement rFonts = xmlns.xe_w("rFonts");

            if (!string.IsNullOrEmpty(directData.FontNameASCII))
            {
                DocXProperty.SetAttr(rFonts, xmlns.w, "ascii", directData.FontNameASCII);
            }

            if (!string.IsNullOrEmpty(directData.FontNameHighANSI))
            {
                DocXProperty.SetAttr(rFonts, xmlns.w, "hAnsi", directData.FontNameHighANSI);
            }

            if (!string.IsNullOrEmpty(directData.FontNameComplexScript))
            {
                DocXProperty.SetAttr(rFonts, xmlns.w, "cs", directData.FontNameComplexScript);
            }

            if (!string.IsNullOrEmpty(directData.FontNameEastAsian))
            {
                DocXProperty.SetAttr(rFonts, xmlns.w, "eastAsia", directData.FontNameEastAsian);
            }

            // A hint of None is treated like no hint.
            if (directData.FontHint != null && directData.FontHint != FontHint.None)
            {
                DocXProperty.SetAttr(rFonts, xmlns.w, "hint", directData.FontHint);
            }

            if (rFonts.HasAttributes)
            {
                rPr.Add(rFonts);
            }
            
            if (directData.Hidden != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "vanish", directData.Hidden.Value);
            }

            if (directData.HighlightColor != null && !directData.HighlightColor.Value.IsEmpty)
            {
                // The colour is cast to the HighlightColor enum, so only colours that map to that
                // enum make sense here.
                DocXProperty.AddValProperty(rPr, xmlns.w, "highlight", (HighlightColor)directData.HighlightColor.Value);
            }

            if (directData.Italic != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "i", directData.Italic.Value);
                DocXProperty.AddValProperty(rPr, xmlns.w, "iCs", directData.Italic.Value);
            }

            if (directData.Kerning != null)
            {
                // Kerning is written doubled and truncated: 10.5 becomes 21, and 10.3 becomes
                // (int)20.6 = 20.
                DocXProperty.AddValProperty(rPr, xmlns.w, "kern", (int)(directData.Kerning.Value * 2));
            }

            if (!string.IsNullOrEmpty(directData.Language))
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "lang", directData.Language);
            }

            if (directData.Outline != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "outline", directData.Outline.Value);
            }

            if (directData.Position != null)
            {
                // Position uses the same doubling as kerning and size: a raise of 3 becomes 6, and
                // −1.5 becomes −3.
                DocXProperty.AddValProperty(rPr, xmlns.w, "position", (int)(directData.Position.Value * 2));
            }

            if (directData.RightToLeft != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "rtl", directData.RightToLeft.Value);
            }

            if (directData.Scaling != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "w", directData.Scaling.Value.ToString());
            }

            if (directData.Size != null)
            {
                // Size is doubled into one integer used for both sz and szCs. 11 becomes 22, and
                // 10.5 becomes 21.
                int position = (int)(directData.Size.Value * 2);
                DocXProperty.AddValProperty(rPr, xmlns.w, "sz", position);
                DocXProperty.AddValProperty(rPr, xmlns.w, "szCs", position);
            }

            if (directData.SmallCaps != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "smallCaps", directData.SmallCaps.Value);
            }

            if (directData.Spacing != null)
            {
                // Character spacing is converted from points to twips and truncated to an int.
                DocXProperty.AddValProperty(rPr, xmlns.w, "spacing",
                    (int)LengthUnitConverter.FromPoint(directData.Spacing.Value, LengthUnit.Twip));
            }

            if (directData.Strikethrough != null)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "strike", directData.Strikethrough.Value);
            }

            // Subscript wins: if both flags are true only the subscript value is written, because
            // vertAlign can hold one value.
            if (directData.Subscript != null && directData.Subscript.Value)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "vertAlign", SubSuperScript.Subscript);
            }
            else if (directData.Superscript != null && directData.Superscript.Value)
            {
                DocXProperty.AddValProperty(rPr, xmlns.w, "vertAlign", SubSuperScript.Superscript);
            }

            // One u element holds both the style and the colour, so it is written when either is
            // set. An empty colour is left off even then.
            if (directData.UnderlineStyle != null || directData.UnderlineColor != null)
            {
                XElement u = xmlns.xe_w("u");

                if (directData.UnderlineStyle != null)
                {
                    DocXProperty.SetValAttr(u, xmlns.w, (UnderlineType?)directData.UnderlineStyle.Value);
                }
                if (directData.UnderlineColor != null && !directData.UnderlineColor.Value.IsEmpty)
                {
                    DocXProperty.SetAttr(u, xmlns.w, "color", (Color?)directData.UnderlineColor.Value);
                }

                rPr.Add(u);
            }
			
            return rPr;
        }
        
        /// <summary>
        /// Builds a pPr from a paragraph format, an optional paragraph-mark character format and an
        /// optional list format. Paragraphs, paragraph styles, table styles, list levels and
        /// document defaults all use it. Passing null for cf and lf skips those sections. When lf
        /// is non-null this call can register a list in _numbering, so calling it twice for the
        /// same paragraph would add two entries.
        /// </summary>
        private XElement XParagraphFormat(ParagraphFormat pf, CharacterFormat cf, ListFormat lf)
        {
            XElement pPr = xmlns.xe_w("pPr");

            if (cf != null)
            {
                // The paragraph-mark run properties go inside pPr, and only when they hold
                // something.
                XElement rPr = this.XCharacterFormat(cf);
                if (rPr.HasElements)
                {
                    pPr.Add(rPr);
                }
            }

            // Section: List formatting.
            if (lf != null)
            {
                // Paragraph list formats get a numId. Registration is deduplicated, so paragraphs
                // of the same list share one.
                if (lf.Resolving is Paragraph)
                {
                    Paragraph prg = (Paragraph)lf.Resolving;
                    if (prg.ListFormat.IsList)
                    {
                        // An inherited list format is left out here, so the paragraph takes its
                        // numbering from its style.
                        if (prg.ListFormat.IsInherited == false)
                        {
                            XElement numPr = xmlns.xe_w("numPr");
                            pPr.Add(numPr);

                            DocXProperty.AddValProperty(numPr, xmlns.w, "ilvl", lf.ListLevelNumber);

                            // Look for an already registered paragraph list with the same style, level and level format.
                            int numId = _numbering.FindIndex(m =>
                                !(m.Resolving is ParagraphStyle) &&
                                m.Style == lf.Style &&
                                m.ListLevelNumber == lf.ListLevelNumber &&
                                m.ListLevelFormat.GetDirectData().Equals(lf.ListLevelFormat.GetDirectData())
                            );
                            // We count from 1, not 0.
                            if (numId == -1)
                            {
                                // No match was found, so the format is appended and its numId is
                                // the new count. For example, the first list paragraph gets numId
                                // 1, and a later paragraph with the same style, level and direct
                                // level data finds index 0 and is also written as numId 1.
                                _numbering.Add(lf);
                                numId = _numbering.Count;
                            }
                            else
                                numId++;

                            // Write out the list number.
                            DocXProperty.AddValProperty(numPr, xmlns.w, "numId", numId);
                        }
                    }
                    else
                    {
                        // The paragraph's own format is not a list but its style is. numId 0 with
                        // level 0 switches off the numbering the style would supply.
                        if (prg.ParagraphFormat.Style != null && prg.ParagraphFormat.Style.ListFormat.IsList)
                        {
                            XElement numPr = xmlns.xe_w("numPr");
                            pPr.Add(numPr);

                            DocXProperty.AddValProperty(numPr, xmlns.w, "ilvl", 0);
                            DocXProperty.AddValProperty(numPr, xmlns.w, "numId", 0);
                        }
                    }
                }
                else
                {
                    if (lf.Resolving is ParagraphStyle)
                    {
                        // A paragraph style that defines its own list gets a new entry every time,
                        // with no deduplication check.
                        ParagraphStyle ps = (ParagraphStyle)lf.Resolving;

                        // If this format is not using the format of any other style, and if it's a list style..
                        if (!ps.ListFormat.IsInherited && ps.ListFormat.IsList)
                        {
                            // Create a new list.
                            XElement numPr = xmlns.xe_w("numPr");
                            pPr.Add(numPr);

                            _numbering.Add(lf);

                            DocXProperty.AddValProperty(numPr, xmlns.w, "ilvl", ps.ListFormat.ListLevelNumber);
                            DocXProperty.AddValProperty(numPr, xmlns.w, "numId", _numbering.Count);

                            // The style's level format is recorded so WriteNumbering adds this
                            // style's name as pStyle on that level of the abstract numbering.
                            _numberingInStyles[ps.ListFormat.Style.ListLevelFormats[ps.ListFormat.ListLevelNumber]] = ps;
                        }
                    }
                }
            }

            // The style reference is written as the style name, which WriteStyles also uses as
            // styleId.
            if (pf.Style != null)
            {
                DocXProperty.AddValProperty(pPr, xmlns.w, "pStyle", pf.Style.Name);
            }

            // if there are any frames
            if (pf.Resolving is Paragraph && ((Paragraph)pf.Resolving).FrameFormat.IsFrame)
            {
                // Frame properties apply only to a real paragraph whose frame format marks it as a
                // frame. Styles and levels never get framePr.
                TextFrameFormat tff = ((Paragraph)pf.Resolving).FrameFormat;
                XElement framePr = xmlns.xe_w("framePr");
                pPr.Add(framePr);

                DocXProperty.SetAttr(framePr, xmlns.w, "dropCap", (DropCapPosition?)tff.DropCapPosition);
                DocXProperty.SetAttr(framePr, xmlns.w, "lines", tff.LinesToDrop);
                DocXProperty.SetAttr(framePr, xmlns.w, "hRule", (HeightRule?)tff.HeightRule);

                DocXProperty.SetAttr(framePr, xmlns.w, "vAnchor", (ST_VAnchor?)(ST_VAnchor)tff.VerticalPosition.RelativeTo);
                DocXProperty.SetAttr(framePr, xmlns.w, "hAnchor", (ST_HAnchor?)(ST_HAnchor)tff.HorizontalPosition.RelativeTo);
                // Each axis writes either an absolute offset in twips or a named alignment, never
                // both.
                if (tff.VerticalPosition.PositionType == VerticalPositionType.Absolute)
                {
                    DocXProperty.SetAttr(framePr, xmlns.w, "y",
                        (int)LengthUnitConverter.FromPoint(tff.VerticalPosition.Value, LengthUnit.Twip));
                }
                else
                {
                    DocXProperty.SetAttr(framePr, xmlns.w, "yAlign",
                        (VerticalPositionType?)tff.VerticalPosition.PositionType);
                }
                if (tff.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
                {
                    DocXProperty.SetAttr(framePr, xmlns.w, "x",
                        (int)LengthUnitConverter.FromPoint(tff.HorizontalPosition.Value, LengthUnit.Twip));
                }
                else
                {
                    DocXProperty.SetAttr(framePr, xmlns.w, "xAlign",
                        (HorizontalPositionType?)tff.HorizontalPosition.PositionType);
                }

                DocXProperty.SetAttr(framePr, xmlns.w, "w",
                    (int)LengthUnitConverter.FromPoint(tff.Size.Width, LengthUnit.Twip));
                DocXProperty.SetAttr(framePr, xmlns.w, "h",
                    (int)LengthUnitConverter.FromPoint(tff.Size.Height, LengthUnit.Twip));

                // The frame has one horizontal and one vertical gap, so the larger of each side
                // pair is kept. Left 4 and right 9 points give an hSpace of 9 points in twips.
                DocXProperty.SetAttr(framePr, xmlns.w, "hSpace",
                    (int)LengthUnitConverter.FromPoint(Math.Max(tff.DistanceFromText.Left, tff.DistanceFromText.Right), LengthUnit.Twip));
                DocXProperty.SetAttr(framePr, xmlns.w, "vSpace",
                    (int)LengthUnitConverter.FromPoint(Math.Max(tff.DistanceFromText.Top, tff.DistanceFromText.Bottom), LengthUnit.Twip));
            }

            // Borders
            if (pf.Borders.HasCustomBorders)
            {
                // The paragraph border set is attached only if XBorders produced at least one
                // side.
                XElement pBdr = xmlns.xe_w("pBdr");
                XBorders(pBdr, pf.Borders);

                if (pBdr.HasElements)
                {
                    pPr.Add(pBdr);
                }
            }

            // Tabs
            if (pf.Tabs.HasCustomTabs)
            {
                XElement tabs = xmlns.xe_w("tabs");
                // Only custom tab stops are written; each becomes one tab element with its
                // attributes set from the TabStop.
                foreach (TabStop ts in pf.Tabs.GetCustomTabs())
                {
                    XElement tab = xmlns.xe_w("tab");
                    DocXProperty.SetComplexAttr(tab, xmlns.w, ts);
                    tabs.Add(tab);
                }

                if (tabs.HasElements)
                {
                    pPr.Add(tabs);
                }
            }

            // Section: ParagraphFormat direct formatting only

            ParagraphFormatData directData = pf.GetDirectData();

            // From here on only direct paragraph values are written, each only when set.
            if (directData.Alignment != null)
            {
                DocXProperty.AddValProperty(pPr, xmlns.w, "jc", directData.Alignment.Value);
            }
            
            if (directData.BackgroundColor != null && !directData.BackgroundColor.Value.IsEmpty)
            {
                DocXProperty.AddProperty(pPr, xmlns.w, "shd", "fill", (Color?)directData.BackgroundColor.Value);
            }
            
            if (directData.KeepLinesTogether != null)
            {
                DocXProperty.AddValProperty(pPr, xmlns.w, "keepLines", directData.KeepLinesTogether.Value);
            }
            
            if (directData.KeepWithNext != null)
            {
                DocXProperty.AddValProperty(pPr, xmlns.w, "keepNext", directData.KeepWithNext.Value);
            }

            if (directData.SpecialIndentation != null || directData.LeftIndentation != null || directData.RightIndentation != null)
            {
                XElement ind = xmlns.xe_w("ind");

                if (directData.SpecialIndentation != null)
                {
                    // A negative special indentation is a hanging indent and is written as a
                    // positive hanging value. For example, −18 points becomes a hanging value
                    // equal to 18 points in twips. Zero or positive values are written as
                    // firstLine.
                    if (directData.SpecialIndentation.Value < 0)
                    {
                        DocXProperty.SetAttr(ind, xmlns.w, "hanging",
                            -(int)LengthUnitConverter.FromPoint(directData.SpecialIndentation.Value, LengthUnit.Twip));
                    }
                    else
                    {
                        DocXProperty.SetAttr(ind, xmlns.w, "firstLine",
                            (int)LengthUnitConverter.FromPoint(directData.SpecialIndentation.Value, LengthUnit.Twip));
                    }
                }
                if (directData.LeftIndentation != null)
                {
                    DocXProperty.SetAttr(ind, xmlns.w, "left",
                        (int)LengthUnitConverter.FromPoint(directData.LeftIndentation.Value, LengthUnit.Twip));
                }
                if (directData.RightIndentation != null)
                {
                    DocXProperty.SetAttr(ind, xmlns.w, "right",
                        (int)LengthUnitConverter.FromPoint(directData.RightIndentation.Value, LengthUnit.Twip));
                }

                // An ind element is added once any of the three indentations is set; the other
                // attributes are left off.
                pPr.Add(ind);
            }

            if (directData.SpaceBefore != null || directData.SpaceAfter != null || directData.LineSpacing != null)
            {
                // The spacing element is created only when before, after or line spacing is set.
                // An autospacing flag on its own therefore writes nothing.
                XElement spacing = xmlns.xe_w("spacing");
                if (directData.SpaceBefore != null)
                {
                    DocXProperty.SetAttr(spacing, xmlns.w, "before",
                        (int)LengthUnitConverter.FromPoint(directData.SpaceBefore.Value, LengthUnit.Twip));
                }
                if (directData.BeforeAutospacing != null)
                {
                    DocXProperty.SetAttr(spacing, xmlns.w, "beforeAutospacing",
                        directData.BeforeAutospacing.Value);
                }
                if (directData.SpaceAfter != null)
                {
                    DocXProperty.SetAttr(spacing, xmlns.w, "after",
                        (int)LengthUnitConverter.FromPoint(directData.SpaceAfter.Value, LengthUnit.Twip));
                }
                if (directData.AfterAutospacing != null)
                {
                    DocXProperty.SetAttr(spacing, xmlns.w, "afterAutospacing",
                        directData.AfterAutospacing.Value);
                }

                if (directData.LineSpacing != null)
                {
                    int lineSpacing = 0;

                    // With no rule set, the spacing value is read as a multiple.
                    LineSpacingRule rule = directData.LineSpacingRule.GetValueOrDefault(LineSpacingRule.Multiple);
                    if (rule == LineSpacingRule.Multiple)
                    {
                        // The Multiple rule scales the factor by 240 and rounds. 1.5 gives 360,
                        // and 1.15 gives 276. Other rules treat the value as points and convert it
                        // to twips.
                        lineSpacing = LengthUnitConverter.Round(directData.LineSpacing.Value * 240);
                    }
                    else
                    {
                        lineSpacing = (int)LengthUnitConverter.FromPoint(directData.LineSpacing.Value, LengthUnit.Twip);
                    }

                    DocXProperty.SetAttr(spacing, xmlns.w, "lineRule", (LineSpacingRule?)rule);
                    DocXProperty.SetAttr(spacing, xmlns.w, "line", lineSpacing);
                }

                pPr.Add(spacing);
            }

            if (directData.MirrorIndents != null)
            {
                DocXProperty.AddValProperty(pPr, xmlns.w, "mirrorIndents", directData.MirrorIndents.Value);
            }
            
            if (directData.NoSpaceBetweenParagraphsOfSameStyle != null)
            {
                DocXProperty.AddValProperty(pPr, xmlns.w, "contextualSpacing",
                    directData.NoSpaceBetweenParagraphsOfSameStyle.Value);
            }
            
            if (directData.OutlineLevel != null && directData.OutlineLevel != OutlineLevel.BodyText)
            {
                // BodyText is never written. The other levels are written as the enum value minus
                // one.
                int lvl = (int)directData.OutlineLevel.Value - 1;
                DocXProperty.AddValProperty(pPr, xmlns.w, "outlineLvl", lvl);
            }
            
            if (directData.PageBreakBefore != null)
            {
                DocXProperty.AddValProperty(pPr, xmlns.w, "pageBreakBefore", directData.PageBreakBefore.Value);
            }
            
            if (directData.RightToLeft != null)
            {
                DocXProperty.AddValProperty(pPr, xmlns.w, "bidi", directData.RightToLeft.Value);
            }
            
            if (directData.WidowControl != null)
            {
                DocXProperty.AddValProperty(pPr, xmlns.w, "widowControl", directData.WidowControl.Value);
            }

            return pPr;
        }

        /// <summary>
        /// Builds one lvl element from a list level format. With abstractNumbering true it also
        /// writes the start value and any linked paragraph style; the override form leaves those
        /// two out. The ilvl attribute is set by the caller, and only when the result has children.
        /// </summary>
        private XElement XNumberingLevelFormat(ListLevelFormat level, bool abstractNumbering)
        {
            XElement lvl = xmlns.xe_w("lvl");
            ListLevelFormatData directData = level.GetDirectData();
            if (directData.NumberStyle != null)
            {
                DocXProperty.AddValProperty(lvl, xmlns.w, "numFmt", directData.NumberStyle.Value);
            }

            if (abstractNumbering)
            {
                if (directData.StartAt != null)
                {
                    DocXProperty.AddValProperty(lvl, xmlns.w, "start", directData.StartAt.Value);
                }

                ParagraphStyle paragraphStyle;
                // Only levels that XParagraphFormat recorded while writing paragraph styles have
                // an entry here.
                if (_numberingInStyles.TryGetValue(level, out paragraphStyle))
                {
                    DocXProperty.AddValProperty(lvl, xmlns.w, "pStyle", paragraphStyle.Name);
                }
            }

            string numberFormat = directData.NumberFormat;
            if (!string.IsNullOrEmpty(numberFormat))
            {
                // The "%0" format is written as lvlText with its null attribute set to true
                // instead of as a val.
                if (numberFormat == "%0")
                {
                    DocXProperty.AddProperty(lvl, xmlns.w, "lvlText", "null", true);
                }
                else
                {
                    DocXProperty.AddValProperty(lvl, xmlns.w, "lvlText", numberFormat);
                }
            }

            if (directData.RestartAfterLevel != null)
            {
                DocXProperty.AddValProperty(lvl, xmlns.w, "lvlRestart", directData.RestartAfterLevel.Value);
            }

            if (directData.IsLegal != null)
            {
                DocXProperty.AddValProperty(lvl, xmlns.w, "isLgl", directData.IsLegal.Value);
            }

            if (directData.TrailingCharacter != null)
            {
                DocXProperty.AddValProperty(lvl, xmlns.w, "suff", directData.TrailingCharacter.Value);
            }

            if (directData.Alignment != null)
            {
                DocXProperty.AddValProperty(lvl, xmlns.w, "lvlJc", directData.Alignment.Value);
            }

            // Null character and list formats are passed, so writing a level's paragraph format
            // never registers another list.
            XElement pPr = XParagraphFormat(level.ParagraphFormat, null, null);
            if (pPr.HasElements)
            {
                lvl.Add(pPr);
            }

            XElement rPr = XCharacterFormat(level.CharacterFormat);
            if (rPr.HasElements)
            {
                lvl.Add(rPr);
            }

            return lvl;
        }

        /// <summary>
        /// Always writes all four sides, each as a TableWidth in points, even when a side is zero.
        /// </summary>
        private void XTableCellMargins(XElement node, Padding pad)
        {
            DocXProperty.AddComplexProperty(node, xmlns.w, "left", new TableWidth(pad.Left, TableWidthUnit.Point));
            DocXProperty.AddComplexProperty(node, xmlns.w, "top", new TableWidth(pad.Top, TableWidthUnit.Point));
            DocXProperty.AddComplexProperty(node, xmlns.w, "right", new TableWidth(pad.Right, TableWidthUnit.Point));
            DocXProperty.AddComplexProperty(node, xmlns.w, "bottom", new TableWidth(pad.Bottom, TableWidthUnit.Point));
        }

        /// <summary>
        /// Appends direct cell properties to an existing tcPr. It is used for real cells and for
        /// table-style cell formats, and callers drop the tcPr if it stays empty.
        /// </summary>
        private void XTableCellFormat(XElement node, TableCellFormat cf)
        {
            TableCellFormatData directData = cf.GetDirectData();

            if (directData.BackgroundColor != null && !directData.BackgroundColor.Value.IsEmpty)
            {
                DocXProperty.AddProperty(node, xmlns.w, "shd", "fill", (Color?)directData.BackgroundColor.Value);
            }
            
            if (directData.FitText != null)
            {
                DocXProperty.AddValProperty(node, xmlns.w, "tcFitText", directData.FitText.Value);
            }
            
            if (directData.Padding != null)
            {
                XElement tcMar = xmlns.xe_w("tcMar");
                XTableCellMargins(tcMar, directData.Padding.Value);
                node.Add(tcMar);
            }
            
            if (directData.PreferredWidth != null)
            {
                DocXProperty.AddComplexProperty(node, xmlns.w, "tcW", directData.PreferredWidth.Value);
            }
            
            if (directData.TextDirection != null)
            {
                DocXProperty.AddValProperty(node, xmlns.w, "textDirection", (TextDirection?)directData.TextDirection.Value);
            }
            
            if (directData.VerticalAlignment != null)
            {
                DocXProperty.AddValProperty(node, xmlns.w, "vAlign", directData.VerticalAlignment.Value);
            }
            
            if (directData.WrapText != null)
            {
                // The model stores whether text wraps, while the element states the opposite, so
                // the value is negated.
                DocXProperty.AddValProperty(node, xmlns.w, "noWrap", !directData.WrapText.Value);
            }

            // Cell borders come last, and only when XBorders adds at least one side.
            if (cf.Borders.HasCustomBorders)
            {
                XElement tcBorders = xmlns.xe_w("tcBorders");
                XBorders(tcBorders, cf.Borders);

                if (tcBorders.HasElements)
                {
                    node.Add(tcBorders);
                }
            }
        }

        /// <summary>
        /// Builds trPr from direct row data. The caller in WriteTable attaches it even when it is
        /// empty, while table styles attach it only when it has children.
        /// </summary>
        private XElement XTableRowFormat(TableRowFormat rf)
        {
            XElement trPr = xmlns.xe_w("trPr");
            TableRowFormatData directData = rf.GetDirectData();
            
            if (directData.AllowBreakAcrossPages != null)
            {
                // The page-break permission is negated into cantSplit: true "allow" writes false.
                DocXProperty.AddValProperty(trPr, xmlns.w, "cantSplit", !directData.AllowBreakAcrossPages.Value);
            }
 
            if (directData.Height != null)
            {
                DocXProperty.AddComplexProperty(trPr, xmlns.w, "trHeight", directData.Height.Value);
            }

            // The header-row marker is written only when the flag is true; false and unset both
            // leave it out.
            if (directData.RepeatOnEachPage != null && directData.RepeatOnEachPage.Value)
            {
                trPr.Add(xmlns.xe("tblHeader", xmlns.w));
            }
            
            if (directData.GridAfter != null)
            {
                // GridAfter and GridBefore are cast to int? before writing.
                DocXProperty.AddValProperty(trPr, xmlns.w, "gridAfter", (int?)directData.GridAfter.Value);
            }
            
            if (directData.GridBefore != null)
            {
                DocXProperty.AddValProperty(trPr, xmlns.w, "gridBefore", (int?)directData.GridBefore.Value);
            }
            
            if (directData.Hidden != null)
            {
                DocXProperty.AddValProperty(trPr, xmlns.w, "hidden", directData.Hidden.Value);
            }

            return trPr;
        }

        /// <summary>
        /// Builds tblPr. The style flag selects between a table instance and a table style or
        /// conditional format: fixed layout and floating positioning go only to tables, and band
        /// sizes only to styles.
        /// </summary>
        private XElement XTableFormat(TableFormat tf, bool style)
        {
            XElement tblPr = xmlns.xe_w("tblPr");

            if (tf.Style != null)
            {
                DocXProperty.AddValProperty(tblPr, xmlns.w, "tblStyle", tf.Style.Name);
            }
            
            TableFormatData directData = tf.GetDirectData();

            if (directData.Alignment != null)
            {
                DocXProperty.AddValProperty(tblPr, xmlns.w, "jc", directData.Alignment.Value);
            }
            
            if (directData.BackgroundColor != null && !directData.BackgroundColor.Value.IsEmpty)
            {
                DocXProperty.AddProperty(tblPr, xmlns.w, "shd", "fill", (Color?)directData.BackgroundColor.Value);
            }
            
            // A fixed layout is written only when auto-resize is explicitly false. Unset leaves
            // the layout to the reader's default.
            if (style == false && directData.AutomaticallyResizeToFitContents != null && directData.AutomaticallyResizeToFitContents.Value == false)
            {
                DocXProperty.AddProperty(tblPr, xmlns.w, "tblLayout", "type", ST_TblLayoutType.Fixed);
            }

            if (style == true && directData.RowBandSize != null)
            {
                DocXProperty.AddValProperty(tblPr, xmlns.w, "tblStyleRowBandSize", directData.RowBandSize.Value);
            }
            
            if (style == true && directData.ColumnBandSize != null)
            {
                DocXProperty.AddValProperty(tblPr, xmlns.w, "tblStyleColBandSize", directData.ColumnBandSize.Value);
            }
            
            if (directData.DefaultCellPadding != null)
            {
                XElement tblCellMar = xmlns.xe_w("tblCellMar");
                XTableCellMargins(tblCellMar, directData.DefaultCellPadding.Value);
                tblPr.Add(tblCellMar);
            }
            
            if (directData.DefaultCellSpacing != null)
            {
                // Cell spacing and left indent are plain point values, wrapped as TableWidth in
                // points for writing.
                DocXProperty.AddComplexProperty(tblPr, xmlns.w, "tblCellSpacing",
                    new TableWidth(directData.DefaultCellSpacing.Value, TableWidthUnit.Point));
            }
            
            if (directData.IndentFromLeft != null)
            {
                DocXProperty.AddComplexProperty(tblPr, xmlns.w, "tblInd",
                    new TableWidth(directData.IndentFromLeft.Value, TableWidthUnit.Point));
            }
            
            if (directData.PreferredWidth != null)
            {
                DocXProperty.AddComplexProperty(tblPr, xmlns.w, "tblW", directData.PreferredWidth.Value);
            }

            if (directData.StyleOptions != null)
            {
                DocXProperty.AddComplexProperty(tblPr, xmlns.w, "tblLook", directData.StyleOptions.Value);
            }
            
            // Floating positioning is read from the owning Table, so a TableFormat not resolved to
            // a Table never gets tblpPr.
            if (style == false && tf.Resolving is Table &&  ((Table)tf.Resolving).Positioning.IsFloating)
            {
                FloatingTablePositioning tff = ((Table)tf.Resolving).Positioning;
                XElement tblpPr = xmlns.xe_w("tblpPr");
                DocXProperty.SetAttr(tblpPr, xmlns.w, "leftFromText", 
                    (int)LengthUnitConverter.FromPoint(tff.DistanceFromText.Left, LengthUnit.Twip));
                DocXProperty.SetAttr(tblpPr, xmlns.w, "topFromText", 
                    (int)LengthUnitConverter.FromPoint(tff.DistanceFromText.Top, LengthUnit.Twip));
                DocXProperty.SetAttr(tblpPr, xmlns.w, "rightFromText", 
                    (int)LengthUnitConverter.FromPoint(tff.DistanceFromText.Right, LengthUnit.Twip));
                DocXProperty.SetAttr(tblpPr, xmlns.w, "bottomFromText", 
                    (int)LengthUnitConverter.FromPoint(tff.DistanceFromText.Bottom, LengthUnit.Twip));
                DocXProperty.SetAttr(tblpPr, xmlns.w, "vertAnchor", (ST_VAnchor?)(ST_VAnchor)tff.VerticalPosition.RelativeTo);
                DocXProperty.SetAttr(tblpPr, xmlns.w, "horzAnchor", (ST_HAnchor?)(ST_HAnchor)tff.HorizontalPosition.RelativeTo);
                // As with frames, each axis gets either an absolute offset in twips or a named
                // alignment.
                if (tff.VerticalPosition.PositionType == VerticalPositionType.Absolute)
                {
                    DocXProperty.SetAttr(tblpPr, xmlns.w, "tblpY",
                        (int)LengthUnitConverter.FromPoint(tff.VerticalPosition.Value, LengthUnit.Twip));
                }
                else
                {
                    DocXProperty.SetAttr(tblpPr, xmlns.w, "tblpYSpec",
                        (VerticalPositionType?)tff.VerticalPosition.PositionType);
                }
                if (tff.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
                {
                    DocXProperty.SetAttr(tblpPr, xmlns.w, "tblpX",
                        (int)LengthUnitConverter.FromPoint(tff.HorizontalPosition.Value, LengthUnit.Twip));
                }
                else
                {
                    DocXProperty.SetAttr(tblpPr, xmlns.w, "tblpXSpec",
                        (HorizontalPositionType?)tff.HorizontalPosition.PositionType);
                }

                tblPr.Add(tblpPr);
            }
            
            // Borders
            if (tf.Borders.HasCustomBorders)
            {
                XElement tblBorders = xmlns.xe_w("tblBorders");
                XBorders(tblBorders, tf.Borders);

                if (tblBorders.HasElements)
                {
                    tblPr.Add(tblBorders);
                }
            }

            return tblPr;
        }

        /// <summary>
        /// Always writes a cols element with count, spacing and separator. Per-column widths follow
        /// only when the columns are not evenly spaced.
        /// </summary>
        private void XTextColumns(XElement node, TextColumnCollection tcc)
        {
            XElement cols = xmlns.xe_w("cols");
            DocXProperty.SetAttr(cols, xmlns.w, "equalWidth", tcc.EvenlySpaced);
            DocXProperty.SetAttr(cols, xmlns.w, "num", tcc.Count);
            DocXProperty.SetAttr(cols, xmlns.w, "space",
                (int)LengthUnitConverter.FromPoint(tcc.SpaceBetween, LengthUnit.Twip));
            DocXProperty.SetAttr(cols, xmlns.w, "sep", tcc.LineBetween);

            if (tcc.EvenlySpaced == false)
            {
                foreach (TextColumn col in tcc)
                {
                    XElement colNode = xmlns.xe_w("col");
                    DocXProperty.SetAttr(colNode, xmlns.w, "w",
                        (int)LengthUnitConverter.FromPoint(col.Width, LengthUnit.Twip));
                    DocXProperty.SetAttr(colNode, xmlns.w, "space",
                        (int)LengthUnitConverter.FromPoint(col.SpaceAfter, LengthUnit.Twip));
                    cols.Add(colNode);
                }
            }

            node.Add(cols);
        }

        /// <summary>
        /// Builds sectPr for _currentSection. It also registers each header and footer in _headers
        /// or _footers and creates their relationships on the main part. Calling it twice for one
        /// section would register its headers and footers twice.
        /// </summary>
        private XElement XSectionProperties()
        {
            XElement sectPr = xmlns.xe_w("sectPr");
            // Section-level note settings are written without the separator id references, which
            // belong only in settings.
            WriteNoteSettings(sectPr, _currentSection.FootnoteSettings, false);

            // A column count of 0 means none is set, and no w15 element is written.
            if (_currentSection.FootnoteSettings.ColumnCount != 0)
            {
                XElement footnoteColumns = xmlns.xe("footnoteColumns", xmlns.w15);
                sectPr.Add(footnoteColumns);
                DocXProperty.SetValAttr(footnoteColumns, xmlns.w, _currentSection.FootnoteSettings.ColumnCount);
            }

            WriteNoteSettings(sectPr, _currentSection.EndnoteSettings, false);

            if (_currentSection.EndnoteSettings.ColumnCount != 0)
            {
                XElement endnoteColumns = xmlns.xe("endnoteColumns", xmlns.w15);
                sectPr.Add(endnoteColumns);
                DocXProperty.SetValAttr(endnoteColumns, xmlns.w, _currentSection.EndnoteSettings.ColumnCount);
            }

            // Page Setup
            PageSetup pageSetup = _currentSection.PageSetup;

            // New page is left out and other starts are written. An omitted type is read as a
            // new page, so every start round-trips.
            if (pageSetup.SectionStart != SectionStart.NewPage)
            {
                DocXProperty.AddValProperty(sectPr, xmlns.w, "type", (SectionStart?)pageSetup.SectionStart);
            }

            // Line numbering is written only when a restart setting is chosen.
            if (pageSetup.LineNumberRestartSetting != LineNumberRestartSetting.None)
            {
                XElement lnNumType = xmlns.xe_w("lnNumType");
                DocXProperty.SetAttr(lnNumType, xmlns.w, "countBy", pageSetup.LineNumberIncrement);
                DocXProperty.SetAttr(lnNumType, xmlns.w, "countBy", pageSetup.LineNumberIncrement);
                DocXProperty.SetAttr(lnNumType, xmlns.w, "restart", pageSetup.LineNumberRestartSetting);
                DocXProperty.SetAttr(lnNumType, xmlns.w, "start", pageSetup.LineStartingNumber);

                sectPr.Add(lnNumType);
            }

            // Page height and width are converted to twips and truncated.
            XElement pgSz = xmlns.xe_w("pgSz");
            DocXProperty.SetAttr(pgSz, xmlns.w, "h",
                (int)LengthUnitConverter.FromPoint(pageSetup.PageHeight, LengthUnit.Twip));
            DocXProperty.SetAttr(pgSz, xmlns.w, "orient", pageSetup.Orientation);
            DocXProperty.SetAttr(pgSz, xmlns.w, "w",
                (int)LengthUnitConverter.FromPoint(pageSetup.PageWidth, LengthUnit.Twip));
            sectPr.Add(pgSz);

            XElement pgMar = xmlns.xe_w("pgMar");
            DocXProperty.SetAttr(pgMar, xmlns.w, "bottom",
                (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Bottom, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "footer",
                (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Footer, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "gutter",
                (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Gutter, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "header",
                (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Header, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "left",
                (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Left, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "right",
                (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Right, LengthUnit.Twip));
            DocXProperty.SetAttr(pgMar, xmlns.w, "top",
                (int)LengthUnitConverter.FromPoint(pageSetup.PageMargins.Top, LengthUnit.Twip));
            sectPr.Add(pgMar);

            // The offsetFrom attribute is set before the sides are added, and the element is
            // dropped if no side is written.
            if (pageSetup.Borders.HasCustomBorders)
            {
                XElement pgBorders = xmlns.xe_w("pgBorders");
                DocXProperty.SetAttr(pgBorders, xmlns.w, "offsetFrom", "page");
                XBorders(pgBorders, pageSetup.Borders);

                if (pgBorders.HasElements)
                {
                    sectPr.Add(pgBorders);
                }
            }

            // pgNumType is written when either a starting number or a number style is present,
            // with only the attributes that are set.
            if (pageSetup.PageNumberStyle != NumberStyle.None || pageSetup.PageStartingNumber != null)
            {
                XElement pgNumType = xmlns.xe_w("pgNumType");
                if (pageSetup.PageStartingNumber != null)
                {
                    DocXProperty.SetAttr(pgNumType, xmlns.w, "start", pageSetup.PageStartingNumber.Value);
                }
                if (pageSetup.PageNumberStyle != NumberStyle.None)
                {
                    DocXProperty.SetAttr(pgNumType, xmlns.w, "fmt", pageSetup.PageNumberStyle);
                }

                sectPr.Add(pgNumType);
            }

            if (pageSetup.TitlePage == true)
            {
                sectPr.Add(xmlns.xe("titlePg", xmlns.w));
            }

            // Text Columns
            XTextColumns(sectPr, pageSetup.TextColumns);
            
            // HeaderFooter
            foreach (HeaderFooter hf in _currentSection.HeadersFooters)
            {
                // Headers and footers go to separate counters, so a section with one of each
                // produces header{n}.xml and footer{m}.xml with independent numbers.
                if (hf.IsHeader)
                {
                    _headers.Add(hf);
                    // The name comes from the count after adding. The third header overall gets
                    // "header3.xml", which WriteHeaders later creates as /word/header3.xml.
                    Uri headerUri = new Uri("header" + _headers.Count.ToString() + ".xml", UriKind.Relative);
                    PackageRelationship pkgRel = _mainPart.CreateRelationship(headerUri, TargetMode.Internal,
                        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/header");

                    XElement headerReference = xmlns.xe_w("headerReference");
                    ST_HdrFtr type = (ST_HdrFtr)(hf.HeaderFooterType);
                    DocXProperty.SetAttr(headerReference, xmlns.w, "type", type);
                    DocXProperty.SetAttr(headerReference, xmlns.r, "id", pkgRel.Id);

                    sectPr.Add(headerReference);
                }
                else
                {
                    _footers.Add(hf);
                    Uri footerUri = new Uri("footer" + _footers.Count.ToString() + ".xml", UriKind.Relative);
                    PackageRelationship pkgRel = _mainPart.CreateRelationship(footerUri, TargetMode.Internal,
                        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/footer");

                    XElement footerReference = xmlns.xe_w("footerReference");
                    // Footer types are shifted down by 3 before the cast, so they land on the same
                    // reference type values that header types use directly.
                    ST_HdrFtr type = (ST_HdrFtr)((int)hf.HeaderFooterType - 3);
                    DocXProperty.SetAttr(footerReference, xmlns.w, "type", type);
                    DocXProperty.SetAttr(footerReference, xmlns.r, "id", pkgRel.Id);

                    sectPr.Add(footerReference);
                }
            }
            return sectPr;
        }
        
        /// <summary>
        /// Writes footnotePr or endnotePr with position, number format and restart. Settings pass
        /// docWide true to add the separator references; sections pass false.
        /// </summary>
        private void WriteNoteSettings(XElement root, NoteSettings noteSettings, bool docWide)
        {
            XElement node = xmlns.xe_w(noteSettings.NoteType == NoteType.Footnote ?
                "footnotePr" : "endnotePr");
            root.Add(node);
            DocXProperty.AddValProperty(node, xmlns.w, "pos", (NoteLocation?)noteSettings.NoteLocation);
            DocXProperty.AddValProperty(node, xmlns.w, "numFmt", (NumberStyle?)noteSettings.NumberStyle);
            DocXProperty.AddValProperty(node, xmlns.w, "numRestart", (NoteNumbering?)noteSettings.NoteNumbering);
            // A starting number of 0 is treated as unset and left out.
            if (noteSettings.StartAt != 0) DocXProperty.AddValProperty(node, xmlns.w, "numStart", noteSettings.StartAt);

            // Document-wide settings cite note ids −1 and 0. These are the separator and
            // continuation separator that WriteFootnotes and WriteEndnotes always create under
            // those ids.
            if (docWide)
            {
                if (noteSettings.NoteType == NoteType.Footnote)
                {
                    DocXProperty.AddProperty(node, xmlns.w, "footnote", "id", -1);
                    DocXProperty.AddProperty(node, xmlns.w, "footnote", "id", 0);
                }
                else
                {
                    DocXProperty.AddProperty(node, xmlns.w, "endnote", "id", -1);
                    DocXProperty.AddProperty(node, xmlns.w, "endnote", "id", 0);
                }
            }
        }

        /// <summary>
        /// Writes a DrawingML sRGB colour. Unlike WriteTextSRgbColor, the alpha here is opacity, on
        /// a scale of 0–100, and it is written only when the colour is not fully opaque.
        /// </summary>
        private void WriteSRgbColor(XElement node, Color color)
        {
            if (color.IsEmpty)
                return;

            XElement srgb = xmlns.xe("srgbClr", xmlns.a);
            node.Add(srgb);

            DocXProperty.SetValAttr(srgb, (Color?)color);

            if (color.A < 255)
            {
                XElement alpha = xmlns.xe("alpha", xmlns.a);
                srgb.Add(alpha);
                // The alpha byte is scaled to a whole percent and truncated. A=128 gives
                // (int)50.19 = 50, and A=254 gives 99.
                int a = (int)((color.A / 255.0) * 100);
                DocXProperty.SetValAttr(alpha, (ST_Percentage?)(ST_Percentage)a);
            }
        }

        /// <summary>
        /// Appends an a:ln for the pen. With an empty fill it writes only noFill and stops, so
        /// width, dash and arrow heads are left out.
        /// </summary>
        private void WritePen(XElement node, Pen pen)
        {
            XElement ln = xmlns.xe("ln", xmlns.a);
            node.Add(ln);

            if (pen.Fill.IsEmpty)
            {
                ln.Add(xmlns.xe("noFill", xmlns.a));
                return;
            }

            // The width is converted from points to EMU and truncated to an int.
            DocXProperty.SetAttr(ln, "w", (int?)LengthUnitConverter.Convert(pen.Width, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(ln, "cap", (LineCapStyle?)pen.CapStyle);

            // Section: Line fill

            if (pen.Fill is SolidColorBrush)
            {
                XElement solidFill = xmlns.xe("solidFill", xmlns.a);

                Color color = ((SolidColorBrush)pen.Fill).Color;

                // An automatic colour is written as black for lines. Shape fills in
                // WriteShapeProperties use white instead.
                WriteSRgbColor(solidFill, color.IsAuto ? Color.Black : color);
                ln.Add(solidFill);
            }
            else if (pen.Fill is PictureFillBrush)
            {
                XElement blipFill = xmlns.xe("blipFill", xmlns.a);
                WriteImageData(blipFill, ((PictureFillBrush)pen.Fill).ImageData);
                ln.Add(blipFill);
            }

            // Section: Line Style

            XElement prstDash = xmlns.xe("prstDash", xmlns.a);
            // A dash preset is always written, taken from the pen's dash style.
            DocXProperty.SetValAttr(prstDash, (LineDashStyle?)pen.DashStyle);
            ln.Add(prstDash);

            // Only bevel and round joins get an element. Any other join style adds nothing here.
            switch (pen.JoinStyle)
            {
                case LineJoinStyle.Bevel:
                    ln.Add(xmlns.xe("bevel", xmlns.a));
                    break;
                case LineJoinStyle.Round:
                    ln.Add(xmlns.xe("round", xmlns.a));
                    break;
            }

            // Each arrow head is written only when it is not None, with its type, width and
            // length.
            if (pen.HeadEnd != LineEndType.None)
            {
                XElement headEnd = xmlns.xe("headEnd", xmlns.a);
                ln.Add(headEnd);
                DocXProperty.SetAttr(headEnd, "type", (LineEndType?)pen.HeadEnd);
                DocXProperty.SetAttr(headEnd, "w", (LineEndLength?)pen.HeadEndWidth);
                DocXProperty.SetAttr(headEnd, "len", (LineEndLength?)pen.HeadEndLength);
            }

            if (pen.TailEnd != LineEndType.None)
            {
                XElement tailEnd = xmlns.xe("tailEnd", xmlns.a);
                ln.Add(tailEnd);
                DocXProperty.SetAttr(tailEnd, "type", (LineEndType?)pen.TailEnd);
                DocXProperty.SetAttr(tailEnd, "w", (LineEndLength?)pen.TailEndWidth);
                DocXProperty.SetAttr(tailEnd, "len", (LineEndLength?)pen.TailEndLength);
            }
        }

        /// <summary>
        /// Appends an a:blip that links or embeds the image, then stretch or tile. Relationships
        /// are created on _currentPart, so the blip must end up in that part.
        /// </summary>
        private void WriteImageData(XElement node, ImageData blip)
        {
            XElement blipNode = xmlns.xe("blip", xmlns.a);
            node.Add(blipNode);

            // A linked image gets an external relationship to its source, and no image data is
            // stored in the package.
            if (blip.IsLink == true)
            {
                Uri imageUri = new Uri(blip.Source, UriKind.RelativeOrAbsolute);
                PackageRelationship pkgRel = _currentPart.CreateRelationship(imageUri, TargetMode.External,
                    "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
                DocXProperty.SetAttr(blipNode, xmlns.r, "link", pkgRel.Id);
            }
            else
            {
                // An embedded image gets a random file name whose extension and content type are
                // the PictureFormat name in lower case. This keeps names apart when one package
                // holds many images.
                string randomImageName = Path.GetRandomFileName();
                string extension = "";
                extension = Enum.GetName(typeof(PictureFormat), blip.Format).ToLowerInvariant();
                randomImageName = Path.ChangeExtension(randomImageName, extension);

                Uri blipUri = new Uri("/word/media/" + randomImageName, UriKind.RelativeOrAbsolute);
                PackagePart blipPart = _package.CreatePart(blipUri, "image/" + extension, CompressionOption.Normal);

                // The image bytes are copied into the new part before the relationship is made.
                using (Stream stream = blipPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    blip.GetStream().WriteTo(stream);
                    stream.Flush();
                }

                // Create the connection between the Document and the picture part. 
                // Relative to the application root.
                Uri imageUri = new Uri("media/" + randomImageName, UriKind.RelativeOrAbsolute);
                // The target is relative to the source part's folder. For parts under /word/ it
                // resolves to the /word/media/ path just created.
                PackageRelationship pkgRel = _currentPart.CreateRelationship(imageUri, TargetMode.Internal,
                    "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
                DocXProperty.SetAttr(blipNode, xmlns.r, "embed", pkgRel.Id);
            }

            // Every fill mode other than Stretch is written as tile.
            if (blip.FillMode == PictureFillMode.Stretch)
            {
                node.Add(xmlns.xe("stretch", xmlns.a));
            }
            else
            {
                node.Add(xmlns.xe("tile", xmlns.a));
            }
        }

        /// <summary>
        /// Writes the geometry's adjust values as a:gd guides. Each value is truncated, so 12.7
        /// becomes "val 12" and −3.9 becomes "val -3".
        /// </summary>
        public void WriteShapeAdjustValues(XElement node, Geometry sg)
        {
            XElement avLst = xmlns.xe("avLst", xmlns.a);
            node.Add(avLst);
            foreach (KeyValuePair<string, double> kvp in sg.AdjustValues)
            {
                XElement gd = xmlns.xe("gd", xmlns.a);
                avLst.Add(gd);
                DocXProperty.SetAttr(gd, "name", kvp.Key);
                DocXProperty.SetAttr(gd, "fmla", "val " + ((int)kvp.Value).ToString());
            }
        }

        /// <summary>
        /// Writes one a:pt with both coordinates converted from points to EMU and truncated.
        /// </summary>
        private void WriteShapePathPoint(XElement node, Point point)
        {
            XElement pt = xmlns.xe("pt", xmlns.a);
            node.Add(pt);
            DocXProperty.SetAttr(pt, "x", (int)LengthUnitConverter.Convert(point.X, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(pt, "y", (int)LengthUnitConverter.Convert(point.Y, LengthUnit.Point, LengthUnit.Emu));
        }

        /// <summary>
        /// Writes every custom path with its size in EMU and one child element per path element.
        /// Types not in the switch are skipped.
        /// </summary>
        private void WriteShapePathList(XElement node, CustomGeometry scg)
        {
            XElement pathLst = xmlns.xe("pathLst", xmlns.a);
            node.Add(pathLst);
            foreach (CustomPath scp in scg)
            {
                XElement path = xmlns.xe("path", xmlns.a);

                DocXProperty.SetAttr(path, "w", (int)LengthUnitConverter.Convert(scp.Size.Width, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(path, "h", (int)LengthUnitConverter.Convert(scp.Size.Height, LengthUnit.Point, LengthUnit.Emu));

                pathLst.Add(path);

                foreach (PathElement pe in scp)
                {
                    switch (pe.ElementType)
                    {
                        case PathElementType.MoveTo:
                            XElement moveTo = xmlns.xe("moveTo", xmlns.a);
                            path.Add(moveTo);
                            WriteShapePathPoint(moveTo, ((PathMoveTo)pe).Point);
                            break;
                        case PathElementType.LineTo:
                            XElement lnTo = xmlns.xe("lnTo", xmlns.a);
                            path.Add(lnTo);
                            WriteShapePathPoint(lnTo, ((PathLineTo)pe).Point);
                            break;
                        case PathElementType.CubicBezierTo:
                            XElement cubicBezTo = xmlns.xe("cubicBezTo", xmlns.a);
                            path.Add(cubicBezTo);
                            // A cubic curve holds three points in order: two control points, then
                            // the end point.
                            WriteShapePathPoint(cubicBezTo, ((PathCubicBezierTo)pe).ControlPoint1);
                            WriteShapePathPoint(cubicBezTo, ((PathCubicBezierTo)pe).ControlPoint2);
                            WriteShapePathPoint(cubicBezTo, ((PathCubicBezierTo)pe).EndPoint);
                            break;
                        case PathElementType.QuadBezierTo:
                            XElement quadBezTo = xmlns.xe("quadBezTo", xmlns.a);
                            path.Add(quadBezTo);
                            WriteShapePathPoint(quadBezTo, ((PathQuadBezierTo)pe).ControlPoint);
                            WriteShapePathPoint(quadBezTo, ((PathQuadBezierTo)pe).EndPoint);
                            break;
                        case PathElementType.ArcTo:
                            XElement arcTo = xmlns.xe("arcTo", xmlns.a);
                            path.Add(arcTo);
                            PathArcTo scpp = (PathArcTo)pe;
                            DocXProperty.SetAttr(arcTo, "wR", (int)LengthUnitConverter.Convert(scpp.ArcWidthRadius, LengthUnit.Point, LengthUnit.Emu));
                            DocXProperty.SetAttr(arcTo, "hR", (int)LengthUnitConverter.Convert(scpp.ArcHeightRadius, LengthUnit.Point, LengthUnit.Emu));
                            // Arc angles are scaled by 60000 and truncated. A start of 90 becomes
                            // 5400000, and a swing of −45.5 becomes −2730000.
                            DocXProperty.SetAttr(arcTo, "stAng", (int)(scpp.ArcStartAngle * 60000));
                            DocXProperty.SetAttr(arcTo, "swAng", (int)(scpp.ArcSwingAngle * 60000));
                            break;
                        case PathElementType.Close:
                            path.Add(xmlns.xe("close", xmlns.a));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a:xfrm with rotation, flips, an offset for grouped children, and the extent.
        /// Groups also get a child coordinate space.
        /// </summary>
        private void WriteShapeTransform(XElement node, ShapeBase sb)
        {
            XElement xfrm = xmlns.xe("xfrm", xmlns.a);
            node.Add(xfrm);
            
            // Rotation uses the same ×60000 scale as arc angles: 30 becomes 1800000.
            DocXProperty.SetAttr(xfrm, "rot", (int)(sb.Rotation * 60000));
            
            // Flips are stored as bit flags, so both can be set at once; each writes its own
            // attribute.
            if ((sb.FlipOrientation & FlipOrientation.Horizontal) == FlipOrientation.Horizontal)
            {
                DocXProperty.SetAttr(xfrm, "flipH", new bool?(true));
            }

            if ((sb.FlipOrientation & FlipOrientation.Vertical) == FlipOrientation.Vertical)
            {
                DocXProperty.SetAttr(xfrm, "flipV", new bool?(true));
            }
            
            // Only shapes inside a group have an offset. Their layout is cast to GroupLayout, so a
            // non-top-level shape must carry one.
            if (sb.IsTopLevel == false)
            {
                XElement off = xmlns.xe("off", xmlns.a);
                xfrm.Add(off);

                GroupLayout groupLayout = (GroupLayout)sb.Layout;
                
                DocXProperty.SetAttr(off, "x", (int)LengthUnitConverter.Convert(groupLayout.Position.X, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(off, "y", (int)LengthUnitConverter.Convert(groupLayout.Position.Y, LengthUnit.Point, LengthUnit.Emu));
            }

            Size size = sb.Layout.Size;

            XElement ext = xmlns.xe("ext", xmlns.a);
            xfrm.Add(ext);

            DocXProperty.SetAttr(ext, "cx", (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(ext, "cy", (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Emu));

            // A group's child space starts at (0,0) and has the group's ChildSize. Children's
            // offsets and extents are read in that space and scaled to the group's extent.
            if (sb is ShapeGroup)
            {
                ShapeGroup group = sb as ShapeGroup;

                XElement chOff = xmlns.xe("chOff", xmlns.a);
                xfrm.Add(chOff);

                DocXProperty.SetAttr(chOff, "x", 0);
                DocXProperty.SetAttr(chOff, "y", 0);

                XElement chExt = xmlns.xe("chExt", xmlns.a);
                xfrm.Add(chExt);

                DocXProperty.SetAttr(chExt, "cx",
                        (int)LengthUnitConverter.Convert(group.ChildSize.Width, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(chExt, "cy",
                        (int)LengthUnitConverter.Convert(group.ChildSize.Height, LengthUnit.Point, LengthUnit.Emu));
            }
        }

        /// <summary>
        /// Writes geometry (for shapes only), then fill, then outline. Pictures and groups reach
        /// this method too; they get fill only.
        /// </summary>
        private void WriteShapeProperties(XElement node, ShapeBase sb)
        {
            if (sb is Shape)
            {
                Shape shape = sb as Shape;
                // A preset figure writes prstGeom. Otherwise the geometry is expected to be a
                // CustomGeometry, which writes custGeom with its guides, text box and paths.
                if (shape.Geometry.IsPreset)
                {
                    XElement prstGeom = xmlns.xe("prstGeom", xmlns.a);
                    node.Add(prstGeom);
                    DocXProperty.SetAttr(prstGeom, "prst", (Figure?)((PresetGeometry)shape.Geometry).Figure);
                    WriteShapeAdjustValues(prstGeom, shape.Geometry);
                }
                else
                {
                    CustomGeometry csg = shape.Geometry as CustomGeometry;
                    XElement custGeom = xmlns.xe("custGeom", xmlns.a);
                    node.Add(custGeom);
                    WriteShapeAdjustValues(custGeom, shape.Geometry);

                    // The text rectangle is written only when the geometry defines one, with all
                    // four edges in EMU.
                    if (csg.TextBoundingBox.HasValue)
                    {
                        XElement rect = xmlns.xe("rect", xmlns.a);
                        custGeom.Add(rect);
                        Rectangle r = csg.TextBoundingBox.Value;

                        DocXProperty.SetAttr(rect, "l",
                            (int)LengthUnitConverter.Convert(r.Left, LengthUnit.Point, LengthUnit.Emu));
                        DocXProperty.SetAttr(rect, "t",
                            (int)LengthUnitConverter.Convert(r.Top, LengthUnit.Point, LengthUnit.Emu));
                        DocXProperty.SetAttr(rect, "r",
                            (int)LengthUnitConverter.Convert(r.Right, LengthUnit.Point, LengthUnit.Emu));
                        DocXProperty.SetAttr(rect, "b",
                            (int)LengthUnitConverter.Convert(r.Bottom, LengthUnit.Point, LengthUnit.Emu));
                    }

                    WriteShapePathList(custGeom, csg);
                }
            }

            // Section: Fill
            if (sb.Fill.IsEmpty)
            {
                // An empty brush writes noFill. A brush type not tested below writes no fill
                // element at all.
                node.Add(xmlns.xe("noFill", xmlns.a));
            }
            else if (sb.Fill is SolidColorBrush)
            {
                XElement solidFill = xmlns.xe("solidFill", xmlns.a);

                Color color = ((SolidColorBrush)sb.Fill).Color;

                // An automatic fill colour is written as white.
                WriteSRgbColor(solidFill, color.IsAuto ? Color.White : color);
                node.Add(solidFill);
            }
            else if (sb.Fill is PictureFillBrush)
            {
                XElement blipFill = xmlns.xe("blipFill", xmlns.a);
                WriteImageData(blipFill, ((PictureFillBrush)sb.Fill).ImageData);
                node.Add(blipFill);
            }

            // Section: Outline --> DrawingML LineProperties

            if (sb is Shape)
            {
                Shape shape = sb as Shape;
                // The outline is written only when its fill is not empty, so WritePen's noFill
                // branch is not reached from here.
                if (!shape.Outline.Fill.IsEmpty)
                {
                    WritePen(node, shape.Outline);
                }
            }
        }

        /// <summary>
        /// Text box content is written through WriteBlocks. This raises _blockLevel, so it never
        /// adds section properties.
        /// </summary>
        private void WriteShapeTextContent(XElement node, BlockCollection blocks)
        {
            XElement txbxContent = xmlns.xe_w("txbxContent");
            node.Add(txbxContent);

            WriteBlocks(txbxContent, blocks);
        }

        /// <summary>
        /// Sets bodyPr attributes. Anchoring, overflow, direction and the insets are always
        /// written; wrap and upright appear only when they differ from the default.
        /// </summary>
        private void WriteShapeTextProperties(XElement node, ShapeText shapeText)
        {
            DocXProperty.SetAttr(node, "anchor", (TextAnchoringType?)shapeText.Anchoring);
            DocXProperty.SetAttr(node, "horzOverflow", (TextHorizontalOverflowType?)shapeText.HorizontalOverflow);
            DocXProperty.SetAttr(node, "vertOverflow", (TextVerticalOverflowType?)shapeText.VerticalOverflow);

            // Top-to-bottom text is written as vert and bottom-to-top as vert270. Every other
            // direction is written as horz.
            switch (shapeText.TextDirection)
            {
                case TextDirection.TopToBottom:
                    DocXProperty.SetAttr(node, "vert", "vert");
                    break;
                case TextDirection.BottomToTop:
                    DocXProperty.SetAttr(node, "vert", "vert270");
                    break;
                default:
                    DocXProperty.SetAttr(node, "vert", "horz");
                    break;
            }

            if (shapeText.WrapText == false)
            {
                DocXProperty.SetAttr(node, "wrap", "none");
            }

            // Text that does not rotate with the shape is marked upright.
            if (shapeText.RotateWithShape == false)
            {
                DocXProperty.SetAttr(node, "upright", true);
            }

            DocXProperty.SetAttr(node, "lIns",
                   (int)LengthUnitConverter.Convert(shapeText.Margins.Left, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(node, "tIns",
                   (int)LengthUnitConverter.Convert(shapeText.Margins.Top, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(node, "rIns",
                   (int)LengthUnitConverter.Convert(shapeText.Margins.Right, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(node, "bIns",
                   (int)LengthUnitConverter.Convert(shapeText.Margins.Bottom, LengthUnit.Point, LengthUnit.Emu));

            // Only the two fitting modes get an element. Any other value leaves autofit
            // unspecified.
            switch (shapeText.AutoFit)
            {
                case ShapeAutoFit.FitTextToShape:
                    node.Add(xmlns.xe("normAutofit", xmlns.a));
                    break;
                case ShapeAutoFit.FitShapeToText:
                    node.Add(xmlns.xe("spAutoFit", xmlns.a));
                    break;
            }
        }
        
        /// <summary>
        /// Writes the graphic for a group, picture or shape into node and recurses into group
        /// children. Top-level objects set the graphicData uri to their namespace instead of
        /// getting their own cNvPr, because docPr in WriteDrawing names them. Nested objects
        /// consume ids from _drawingMLObjectId.
        /// </summary>
        private void WriteGraphicElement(XElement node, ShapeBase sb)
        {
            if (sb is ShapeGroup)
            {
                XElement grpSp;

                // A top-level group is written as wgp; nested groups use grpSp with their own id
                // and name.
                if (sb.ParentGroup == null)
                {
                    // top level
                    grpSp = xmlns.xe("wgp", xmlns.wpg);
                    DocXProperty.SetAttr(node, "uri", xmlns.wpg.NamespaceName);
                }
                else
                {
                    grpSp = xmlns.xe("grpSp", xmlns.wpg);
                    XElement cNvPr = xmlns.xe("cNvPr", xmlns.wpg);
                    grpSp.Add(cNvPr);

                    DocXProperty.SetAttr(cNvPr, "id", _drawingMLObjectId);
                    DocXProperty.SetAttr(cNvPr, "name", "Group " + _drawingMLObjectId.ToString());
                    _drawingMLObjectId++;
                }
                
                node.Add(grpSp);

                grpSp.Add(xmlns.xe("cNvGrpSpPr", xmlns.wpg));

                XElement grpSpPr = xmlns.xe("grpSpPr", xmlns.wpg);
                grpSp.Add(grpSpPr);

                WriteShapeTransform(grpSpPr, sb);
                WriteShapeProperties(grpSpPr, sb as ShapeGroup);

                foreach (ShapeBase child in (sb as ShapeGroup).ChildShapes)
                {
                    WriteGraphicElement(grpSp, child);
                }
            }
            else if (sb is Picture)
            {
                Picture picture = (Picture)sb;
                // A picture with an unknown format is skipped entirely. The caller sees an empty
                // graphicData and drops the drawing.
                if (picture.ImageData.Format == PictureFormat.Unknown)
                    return;

                // Section: Picture
                XElement pic = xmlns.xe("pic", xmlns.pic);

                // Only a top-level picture sets the uri. A picture inside a group gets a cNvPr id
                // like any other child.
                if (sb.ParentGroup == null)
                {
                    DocXProperty.SetAttr(node, "uri", xmlns.pic.NamespaceName);
                }
                
                node.Add(pic);

                XElement nvPicPr = xmlns.xe("nvPicPr", xmlns.pic);
                pic.Add(nvPicPr);

                XElement cNvPr = xmlns.xe("cNvPr", xmlns.pic);
                nvPicPr.Add(cNvPr);

                DocXProperty.SetAttr(cNvPr, "id", _drawingMLObjectId);
                DocXProperty.SetAttr(cNvPr, "name", "Picture " + _drawingMLObjectId.ToString());
                _drawingMLObjectId++;

                nvPicPr.Add(xmlns.xe("cNvPicPr", xmlns.pic));

                XElement bf = xmlns.xe("blipFill", xmlns.pic);
                pic.Add(bf);
                WriteImageData(bf, ((Picture)sb).ImageData);

                XElement spPr = xmlns.xe("spPr", xmlns.pic);
                pic.Add(spPr);

                WriteShapeTransform(spPr, sb);
                WriteShapeProperties(spPr, sb);
            }
            else if (sb is Shape)
            {
                Shape shape = sb as Shape;

                // Section: Shape
                XElement wsp = xmlns.xe("wsp", xmlns.wps);
                node.Add(wsp);

                // Top-level shapes take the wps uri. Grouped shapes get a numbered cNvPr instead.
                if (sb.ParentGroup == null)
                {
                    DocXProperty.SetAttr(node, "uri", xmlns.wps.NamespaceName);
                }
                else
                {
                    XElement cNvPr = xmlns.xe("cNvPr", xmlns.wps);
                    wsp.Add(cNvPr);

                    DocXProperty.SetAttr(cNvPr, "id", _drawingMLObjectId);
                    DocXProperty.SetAttr(cNvPr, "name", "Shape " + _drawingMLObjectId.ToString());
                    _drawingMLObjectId++;
                }

                XElement cNvSpPr = xmlns.xe("cNvSpPr", xmlns.wps);
                wsp.Add(cNvSpPr);

                XElement spPr = xmlns.xe("spPr", xmlns.wps);
                wsp.Add(spPr);
                WriteShapeTransform(spPr, shape);
                WriteShapeProperties(spPr, shape);

                // A shape with blocks is marked as a text box, and its blocks are written into
                // txbx before bodyPr.
                if (shape.Text.Blocks.Count > 0)
                {
                    DocXProperty.SetAttr(cNvSpPr, "txBox", true);

                    XElement txbx = xmlns.xe("txbx", xmlns.wps);
                    wsp.Add(txbx);

                    WriteShapeTextContent(txbx, shape.Text.Blocks);
                }

                // Section: Text formatting
                XElement bodyPr = xmlns.xe("bodyPr", xmlns.wps);
                // bodyPr is written for every shape, with or without text.
                WriteShapeTextProperties(bodyPr, shape.Text);
                wsp.Add(bodyPr);
            }
        }

        /// <summary>
        /// Builds a four-point wrap polygon over the full 0–21600 square. Through wrapping always
        /// uses it, and tight wrapping uses it when the shape has too few points.
        /// </summary>
        private XElement GetDefaultWrapPolygon()
        {
            XElement wp = xmlns.xe("wrapPolygon", xmlns.wp);
            DocXProperty.SetAttr(wp, "edited", new bool?(false));

            XElement ws = xmlns.xe("start", xmlns.wp);
            wp.Add(ws);
            DocXProperty.SetAttr(ws, "x", new int?(0));
            DocXProperty.SetAttr(ws, "y", new int?(0));

            XElement wlt1 = xmlns.xe("lineTo", xmlns.wp);
            wp.Add(wlt1);
            DocXProperty.SetAttr(wlt1, "x", new int?(0));
            DocXProperty.SetAttr(wlt1, "y", new int?(21600));

            XElement wlt2 = xmlns.xe("lineTo", xmlns.wp);
            wp.Add(wlt2);
            DocXProperty.SetAttr(wlt2, "x", new int?(21600));
            DocXProperty.SetAttr(wlt2, "y", new int?(21600));

            XElement wlt3 = xmlns.xe("lineTo", xmlns.wp);
            wp.Add(wlt3);
            DocXProperty.SetAttr(wlt3, "x", new int?(21600));
            DocXProperty.SetAttr(wlt3, "y", new int?(0));

            XElement wlt4 = xmlns.xe("lineTo", xmlns.wp);
            wp.Add(wlt4);
            DocXProperty.SetAttr(wlt4, "x", new int?(0));
            DocXProperty.SetAttr(wlt4, "y", new int?(0));

            return wp;
        }

        /// <summary>
        /// Builds a wrap polygon from the model's points. The first point becomes start and each
        /// later one a lineTo, with both coordinates multiplied by 2268 and truncated. The caller
        /// passes at least three points, so points[0] exists.
        /// </summary>
        private XElement GetWrapPolygon(Point[] points)
        {
            XElement wp = xmlns.xe("wrapPolygon", xmlns.wp);
            DocXProperty.SetAttr(wp, "edited", new bool?(false));

            XElement ws = xmlns.xe("start", xmlns.wp);
            wp.Add(ws);
            DocXProperty.SetAttr(ws, "x", new int?((int)(points[0].X * 2268)));
            DocXProperty.SetAttr(ws, "y", new int?((int)(points[0].Y * 2268)));

            for (int i = 1; i < points.Length; i++)
            {
                XElement wlt = xmlns.xe("lineTo", xmlns.wp);
                wp.Add(wlt);
                DocXProperty.SetAttr(wlt, "x", new int?((int)(points[i].X * 2268)));
                DocXProperty.SetAttr(wlt, "y", new int?((int)(points[i].Y * 2268)));
            }

            return wp;
        }

        /// <summary>
        /// Wraps a shape, group or picture in mc:AlternateContent → Choice → w:drawing → anchor or
        /// inline, then puts it in a new run on node. The run is added only if the graphic produced
        /// content. Ids are still used up for a skipped drawing.
        /// </summary>
        private void WriteDrawing(XElement node, ShapeBase sb)
        {
            XElement alternateContent = xmlns.xe("AlternateContent", xmlns.mc);

            XElement choice = xmlns.xe("Choice", xmlns.mc);
            alternateContent.Add(choice);

            // The Choice requires wpg for groups and wps for everything else, pictures included.
            if (sb is ShapeGroup)
            {
                DocXProperty.SetAttr(choice, "Requires", "wpg");
            }
            else
            {
                DocXProperty.SetAttr(choice, "Requires", "wps");
            }

            // The Fallback is left empty.
            XElement fallback = xmlns.xe("Fallback", xmlns.mc);
            alternateContent.Add(fallback);

            XElement drawing = xmlns.xe("drawing", xmlns.w);
            choice.Add(drawing);

            XElement anchorInline;

            // A floating layout becomes wp:anchor with wrap, overlap and position settings. Any
            // other layout becomes wp:inline with only extent, docPr and the graphic.
            if (sb.Layout is FloatingLayout)
            {
                anchorInline = xmlns.xe("anchor", xmlns.wp);
                drawing.Add(anchorInline);
                FloatingLayout floatingLayout = (FloatingLayout)sb.Layout;
                DocXProperty.SetAttr(anchorInline, "allowOverlap", floatingLayout.AllowOverlap);
                DocXProperty.SetAttr(anchorInline, "layoutInCell", floatingLayout.LayoutInCell);
                DocXProperty.SetAttr(anchorInline, "relativeHeight", floatingLayout.ZOrder + 2); // "+2" - protect negative and zero Z-order values!
                
                // Is never locked
                DocXProperty.SetAttr(anchorInline, "locked", false);

                // simplePos is turned off and its element written at (0,0), so the positionH and
                // positionV below decide placement.
                DocXProperty.SetAttr(anchorInline, "simplePos", false);

                DocXProperty.SetAttr(anchorInline, "distL",
                    (long)(uint)LengthUnitConverter.Convert(floatingLayout.DistanceFromText.Left, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(anchorInline, "distT",
                    (long)(uint)LengthUnitConverter.Convert(floatingLayout.DistanceFromText.Top, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(anchorInline, "distR",
                    (long)(uint)LengthUnitConverter.Convert(floatingLayout.DistanceFromText.Right, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(anchorInline, "distB",
                    (long)(uint)LengthUnitConverter.Convert(floatingLayout.DistanceFromText.Bottom, LengthUnit.Point, LengthUnit.Emu));

                XElement simplePos = xmlns.xe("simplePos", xmlns.wp);
                DocXProperty.SetAttr(simplePos, "x", 0);
                DocXProperty.SetAttr(simplePos, "y", 0);
                anchorInline.Add(simplePos);

                XElement positionH = xmlns.xe("positionH", xmlns.wp);
                anchorInline.Add(positionH);
                DocXProperty.SetAttr(positionH, "relativeFrom", (HorizontalPositionAnchor?)floatingLayout.HorizontalPosition.RelativeTo);
                // Each axis gets either a posOffset in EMU or an align value, following the
                // position type.
                if (floatingLayout.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
                {
                    XElement posOffsetH = xmlns.xe("posOffset", xmlns.wp);
                    positionH.Add(posOffsetH);
                    posOffsetH.Value = ((int)LengthUnitConverter.Convert(floatingLayout.HorizontalPosition.
                        Value, LengthUnit.Point, LengthUnit.Emu)).ToString();
                }
                else
                {
                    XElement alignH = xmlns.xe("align", xmlns.wp);
                    positionH.Add(alignH);
                    alignH.Value = DocXProperty.TAsString((HorizontalPositionType?)floatingLayout.HorizontalPosition.PositionType);
                }

                XElement positionV = xmlns.xe("positionV", xmlns.wp);
                anchorInline.Add(positionV);
                DocXProperty.SetAttr(positionV, "relativeFrom", (VerticalPositionAnchor?)floatingLayout.VerticalPosition.RelativeTo);
                if (floatingLayout.VerticalPosition.PositionType == VerticalPositionType.Absolute)
                {
                    XElement posOffsetV = xmlns.xe("posOffset", xmlns.wp);
                    positionV.Add(posOffsetV);
                    posOffsetV.Value = ((int)LengthUnitConverter.Convert(floatingLayout.VerticalPosition.
                        Value, LengthUnit.Point, LengthUnit.Emu)).ToString();
                }
                else
                {
                    XElement alignV = xmlns.xe("align", xmlns.wp);
                    positionV.Add(alignV);
                    alignV.Value = DocXProperty.TAsString((VerticalPositionType?)floatingLayout.VerticalPosition.PositionType);
                }

            }
            else
            {
                anchorInline = xmlns.xe("inline", xmlns.wp);
                drawing.Add(anchorInline);
            }

            // The extent is the layout size in EMU for both anchor and inline.
            XElement extent = xmlns.xe("extent", xmlns.wp);
            anchorInline.Add(extent);

            DocXProperty.SetAttr(extent, "cx",
                (int)LengthUnitConverter.Convert(sb.Layout.Size.Width, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(extent, "cy",
                (int)LengthUnitConverter.Convert(sb.Layout.Size.Height, LengthUnit.Point, LengthUnit.Emu));

            if (sb.Layout is FloatingLayout)
            {
                FloatingLayout floatingLayout = (FloatingLayout)sb.Layout;


                XElement effectExtent = xmlns.xe("effectExtent", xmlns.wp);
                anchorInline.Add(effectExtent);

                DocXProperty.SetAttr(effectExtent, "l",
                    (int)LengthUnitConverter.Convert(floatingLayout.Effects.Left, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(effectExtent, "t",
                    (int)LengthUnitConverter.Convert(floatingLayout.Effects.Top, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(effectExtent, "r",
                    (int)LengthUnitConverter.Convert(floatingLayout.Effects.Right, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(effectExtent, "b",
                    (int)LengthUnitConverter.Convert(floatingLayout.Effects.Bottom, LengthUnit.Point, LengthUnit.Emu));

                // Only the BehindText wrapping style sets behindDoc to true.
                bool isBehindDoc = (floatingLayout.WrappingStyle == WrappingStyle.BehindText);
                DocXProperty.SetAttr(anchorInline, "behindDoc", isBehindDoc);

                switch (floatingLayout.WrappingStyle)
                {
                    case PrivovanSoft.Document.Drawing.WrappingStyle.Square:
                        XElement wrapSquare = xmlns.xe("wrapSquare", xmlns.wp);
                        DocXProperty.SetAttr(wrapSquare, "wrapText", (WrapSide?)floatingLayout.WrapSide);
                        anchorInline.Add(wrapSquare);
                        break;
                    case PrivovanSoft.Document.Drawing.WrappingStyle.Through:
                        XElement wrapThrough = xmlns.xe("wrapThrough", xmlns.wp);
                        DocXProperty.SetAttr(wrapThrough, "wrapText", (WrapSide?)floatingLayout.WrapSide);
                        wrapThrough.Add(GetDefaultWrapPolygon());
                        anchorInline.Add(wrapThrough);
                        break;
                    case PrivovanSoft.Document.Drawing.WrappingStyle.Tight:
                        XElement wrapTight = xmlns.xe("wrapTight", xmlns.wp);
                        DocXProperty.SetAttr(wrapTight, "wrapText", (WrapSide?)floatingLayout.WrapSide);
                        // A custom polygon needs more than two points to be used. With fewer, the
                        // default square is written.
                        if(floatingLayout.WrapPolygon.Length > 2)
                        {
                            wrapTight.Add(GetWrapPolygon(floatingLayout.WrapPolygon));
                        }
                        else
                        {
                            wrapTight.Add(GetDefaultWrapPolygon());
                        }
                        
                        anchorInline.Add(wrapTight);
                        break;
                    case PrivovanSoft.Document.Drawing.WrappingStyle.TopAndBottom:
                        XElement wrapTopAndBottom = xmlns.xe("wrapTopAndBottom", xmlns.wp);
                        DocXProperty.SetAttr(wrapTopAndBottom, "wrapText", (WrapSide?)floatingLayout.WrapSide);
                        anchorInline.Add(wrapTopAndBottom);
                        break;
                    // Any other wrapping style, BehindText included, is written as wrapNone.
                    default:
                        anchorInline.Add(xmlns.xe("wrapNone", xmlns.wp));
                        break;
                }
            }

            XElement docPr = xmlns.xe("docPr", xmlns.wp);
            anchorInline.Add(docPr);

            // The drawing's own id is taken before the graphic is written. A group whose docPr
            // gets 5 has children numbered from 6 onwards.
            DocXProperty.SetAttr(docPr, "id", _drawingMLObjectId);

            DocXProperty.SetAttr(docPr, "name", "drawingObject" + _drawingMLObjectId.ToString());
            _drawingMLObjectId++;

            XElement cNvGraphicFramePr = xmlns.xe("cNvGraphicFramePr", xmlns.wp);
            anchorInline.Add(cNvGraphicFramePr);

            // The aspect-ratio lock is written only for floating layouts with the flag set.
            if (sb.Layout is FloatingLayout && ((FloatingLayout)sb.Layout).AspectRatioLocked == true)
            {
                XElement graphicFrameLocks = xmlns.xe("graphicFrameLocks", xmlns.a);
                cNvGraphicFramePr.Add(graphicFrameLocks);
                DocXProperty.SetAttr(graphicFrameLocks, "noChangeAspect", true);
            }

            XElement graphic = xmlns.xe("graphic", xmlns.a);
            anchorInline.Add(graphic);

            XElement graphicData = xmlns.xe("graphicData", xmlns.a);
            graphic.Add(graphicData);
            
            WriteGraphicElement(graphicData, sb);

            // Nothing was written into graphicData, which happens for an unknown picture format,
            // so no run is added.
            if (!graphicData.HasElements)
                return;

            XElement run = xmlns.xe_w("r");
            node.Add(run);

            XElement rPr = XCharacterFormat(sb.CharacterFormat);
            if (rPr.HasElements)
            {
                run.Add(rPr);
            }

            run.Add(alternateContent);
        }

        /// <summary>
        /// Writes ffData inside the field's begin fldChar: common settings first, then one of
        /// checkBox, ddList or textInput for the known subtypes. Other subtypes get only the common
        /// settings.
        /// </summary>
        private void WriteFormFieldData(XElement node, FormFieldData fieldData)
        {
            XElement ffData = xmlns.xe_w("ffData");
            node.Add(ffData);
            DocXProperty.AddValProperty(ffData, xmlns.w, "name", fieldData.Name);
            DocXProperty.AddValProperty(ffData, xmlns.w, "enabled", (bool?)fieldData.Enabled);
            DocXProperty.AddValProperty(ffData, xmlns.w, "calcOnExit", (bool?)fieldData.CalculateOnExit);
            if(!string.IsNullOrEmpty(fieldData.EntryMacro))
                DocXProperty.AddValProperty(ffData, xmlns.w, "entryMacro", fieldData.EntryMacro);
            if (!string.IsNullOrEmpty(fieldData.ExitMacro))
                DocXProperty.AddValProperty(ffData, xmlns.w, "exitMacro", fieldData.ExitMacro);
            if (!string.IsNullOrEmpty(fieldData.HelpText))
            {
                // Help and status texts carry a type that says whether the text is an AutoText
                // entry name or literal text.
                XElement helpText = DocXProperty.AddValProperty(ffData, xmlns.w, "helpText", fieldData.HelpText);
                if (fieldData.IsHelpTextAutoEntry)
                    DocXProperty.SetAttr(helpText, xmlns.w, "type", "autoText");
                else
                    DocXProperty.SetAttr(helpText, xmlns.w, "type", "text");
            }
            if (!string.IsNullOrEmpty(fieldData.StatusText))
            {
                XElement statusText = DocXProperty.AddValProperty(ffData, xmlns.w, "statusText", fieldData.StatusText);
                if (fieldData.IsStatusTextAutoEntry)
                    DocXProperty.SetAttr(statusText, xmlns.w, "type", "autoText");
                else
                    DocXProperty.SetAttr(statusText, xmlns.w, "type", "text");
            }


            if (fieldData is FormCheckBoxData)
            {
                FormCheckBoxData checkBoxData = fieldData as FormCheckBoxData;
                XElement checkBox = xmlns.xe_w("checkBox");
                ffData.Add(checkBox);
                // A checkbox without an explicit size gets sizeAuto. An explicit size is doubled:
                // 10 becomes 20.
                if (checkBoxData.Size != null)
                    DocXProperty.AddValProperty(checkBox, xmlns.w, "size", (int)(checkBoxData.Size.Value * 2));
                else
                    checkBox.Add(xmlns.xe_w("sizeAuto"));

                // The default is written only when true. The checked state is written whenever a
                // value is set.
                if (checkBoxData.DefaultValue != false)
                    DocXProperty.AddValProperty(checkBox, xmlns.w, "default", (bool?)checkBoxData.DefaultValue);
                if (checkBoxData.Value != null )
                    DocXProperty.AddValProperty(checkBox, xmlns.w, "checked", (bool?)checkBoxData.Value.Value);
            }
            else if (fieldData is FormDropDownData)
            {
                FormDropDownData ddlData = fieldData as FormDropDownData;
                XElement ddl = xmlns.xe_w("ddList");
                ffData.Add(ddl);
                if(ddlData.SelectedItemIndex != null )
                {
                    // The selected index is written only when it points at an existing item. An
                    // out-of-range index is dropped silently.
                    if (ddlData.SelectedItemIndex >= 0 && ddlData.SelectedItemIndex < ddlData.Items.Count)
                        DocXProperty.AddValProperty(ddl, xmlns.w, "result", (int?)ddlData.SelectedItemIndex.Value);
                }
                // A default index of 0 is left out.
                if (ddlData.DefaultItemIndex != 0)
                    DocXProperty.AddValProperty(ddl, xmlns.w, "default", (int?)ddlData.DefaultItemIndex);
                foreach (string s in ddlData.Items)
                {
                    // Empty or null item strings are not written as entries.
                    if (!string.IsNullOrEmpty(s))
                        DocXProperty.AddValProperty(ddl, xmlns.w, "listEntry", s);
                }
            }
            else if (fieldData is FormTextData)
            {
                FormTextData textData = fieldData as FormTextData;
                XElement textInput = xmlns.xe_w("textInput");
                ffData.Add(textInput);
                if (textData.TextType != FormTextType.Regular)
                    DocXProperty.AddValProperty(textInput, xmlns.w, "type", textData.TextType);
                if (!string.IsNullOrEmpty(textData.DefaultValue))
                    DocXProperty.AddValProperty(textInput, xmlns.w, "default", textData.DefaultValue);
                // int.MaxValue means "no limit" and writes no maxLength.
                if (textData.MaximumLength != int.MaxValue)
                    DocXProperty.AddValProperty(textInput, xmlns.w, "maxLength", (int?)textData.MaximumLength);
                if (!string.IsNullOrEmpty(textData.ValueFormat))
                    DocXProperty.AddValProperty(textInput, xmlns.w, "format", textData.ValueFormat);
            }
        }

        /// <summary>
        /// Writes a field as runs: begin fldChar, instrText runs, an optional separate fldChar
        /// followed by the result inlines, and the end fldChar. Instruction inlines that are fields
        /// recurse, which nests field runs in the same node. Begin, separate and end each get their
        /// own copy of the field's character format.
        /// </summary>
        private void WriteField(XElement node, Field field)
        {
            XElement beginRun = xmlns.xe_w("r");
            node.Add(beginRun);
            XElement rPr = XCharacterFormat(field.CharacterFormat);
            if (rPr.HasElements)
            {
                beginRun.Add(rPr);
            }
            // The begin fldChar element is kept so form field data can be placed inside it.
            XElement beginNode = DocXProperty.AddProperty(beginRun, xmlns.w, "fldChar", "fldCharType", (ST_FldCharType?)ST_FldCharType.Begin);
            if (field.FormData != null)
                WriteFormFieldData(beginNode, field.FormData);

            string instructions = string.Empty;
            // The instruction starts with the field type name in upper case after a leading space.
            // For Unknown types it is empty.
            if (field.FieldType != FieldType.Unknown)
            {
                instructions = " " + Enum.GetName(typeof(FieldType), field.FieldType).ToUpperInvariant();
            }

            int instructionIndex = 0;
            // If the first instruction inline is a Run, its text joins the type name in one
            // instrText that uses the run's format. A type X with run text "Y" gives " X Y".
            // instructionIndex then skips that run in the loop below.
            if (field.InstructionInlines.Count > 0 && field.InstructionInlines[0] is Run)
            {
                instructions += " " + ((Run)field.InstructionInlines[0]).Text;
                node.Add(GetInstrText(instructions, ((Run)field.InstructionInlines[0]).CharacterFormat));
                instructionIndex = 1;
            }
            else if (!string.IsNullOrEmpty(instructions))
            {
                node.Add(GetInstrText(instructions, field.CharacterFormat));
            }
            // Remaining instruction inlines are written in order. Runs become instrText, nested
            // fields recurse, and other inline types are ignored.
            while (instructionIndex < field.InstructionInlines.Count)
            {
                Inline inline = field.InstructionInlines[instructionIndex];
                switch (inline.ElementType)
                {
                    case ElementType.Field:
                        WriteField(node, inline as Field);
                        break;
                    case ElementType.Run:
                        string runText = ((Run)inline).Text;
                        if (!string.IsNullOrEmpty(runText))
                        {
                            node.Add(GetInstrText(runText, ((Run)inline).CharacterFormat));
                        }
                        break;
                }
                instructionIndex++;
            }
            
            // The separate marker and the result are written only when there are result inlines,
            // so a field without a result goes straight from instructions to end.
            if (field.ResultInlines.Count > 0)
            {
                XElement separateRun = xmlns.xe_w("r");
                node.Add(separateRun);
                XElement separateRPr = XCharacterFormat(field.CharacterFormat);
                if (separateRPr.HasElements)
                {
                    separateRun.Add(separateRPr);
                }
                DocXProperty.AddProperty(separateRun, xmlns.w, "fldChar", "fldCharType", (ST_FldCharType?)ST_FldCharType.Separate);
                WriteInlines(node, field.ResultInlines);
            }

            XElement endRun = xmlns.xe_w("r");
            node.Add(endRun);
            XElement endRPr = XCharacterFormat(field.CharacterFormat);
            if (endRPr.HasElements)
            {
                endRun.Add(endRPr);
            }
            DocXProperty.AddProperty(endRun, xmlns.w, "fldChar", "fldCharType", (ST_FldCharType?)ST_FldCharType.End);
        }

        /// <summary>
        /// Writes w:hyperlink around its display inlines. A bookmark link uses the anchor
        /// attribute. Other links get an external relationship on _currentPart.
        /// </summary>
        private void WriteHyperlink(XElement node, Hyperlink h)
        {
            XElement hyperlink = xmlns.xe_w("hyperlink");
            if (!string.IsNullOrEmpty(h.ScreenTip))
            {
                DocXProperty.SetAttr(hyperlink, xmlns.w, "tooltip", h.ScreenTip);
            }
            if (!string.IsNullOrEmpty(h.TargetFrame))
            {
                DocXProperty.SetAttr(hyperlink, xmlns.w, "tgtFrame", h.TargetFrame);
            }
            if (h.IsBookmarkLink)
            {
                if (!string.IsNullOrEmpty(h.Address))
                {
                    DocXProperty.SetAttr(hyperlink, xmlns.w, "anchor", h.Address);
                }
            }
            else
            {
                try
                {
                    // Spaces are replaced with %20 before parsing, and the address must be
                    // absolute. If parsing or relationship creation throws, the catch keeps the
                    // hyperlink element without an r:id.
                    Uri hyperlinkUri = new Uri(h.Address.Replace(" ", "%20"), UriKind.Absolute);
                    PackageRelationship pkgRel = _currentPart.CreateRelationship(hyperlinkUri, TargetMode.External,
                        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink");
                    DocXProperty.SetAttr(hyperlink, xmlns.r, "id", pkgRel.Id);
                }
                catch { }
            }

            WriteInlines(hyperlink, h.DisplayInlines);

            node.Add(hyperlink);
        }

        /// <summary>
        /// Writes a w:t for the buffer. Characters are copied only as valid UTF-16: a high
        /// surrogate is kept only with the low surrogate that follows it, and a lone surrogate of
        /// either kind is dropped. An empty buffer writes nothing.
        /// </summary>
        private void WriteText(XElement node, CharBuffer charBuffer)
        {
            if (charBuffer.Length == 0)
                return;

            XElement text = xmlns.xe_w("t");
            node.Add(text);

            // A leading or trailing space needs xml:space="preserve", or readers may strip it.
            if (charBuffer[0] == ' ' || charBuffer[charBuffer.Length - 1] == ' ')
            {
                DocXProperty.SetAttr(text, xmlns.xml, "space", "preserve");
            }

            CharBuffer buffer = new CharBuffer(charBuffer.Length);
            for (int i = 0; i < charBuffer.Length; i++)
            {
                char character = charBuffer[i];
                // 56320–57343 is the low-surrogate range and 55296–56319 the high-surrogate range.
                // A low surrogate is copied only as the second half of a pair handled in the
                // branch below, where i++ skips it.
                if (!((character >= 56320) && (character <= 57343)))
                {
                    if ((character >= 55296) && (character <= 56319))
                    {
                        if (i < (charBuffer.Length - 1))
                        {
                            char nextChar = charBuffer[i + 1];
                            if ((nextChar >= 56320) && (nextChar <= 57343))
                            {
                                buffer.Append(character);
                                buffer.Append(nextChar);
                                i++;
                            }
                        }
                    }
                    else
                    {
                        buffer.Append(character);
                    }
                }
            }
            // If every character was dropped, the t element stays in the run without text.
            if (buffer.Length > 0)
            {
                text.Value = buffer.ToString();
            }
        }

        private void WriteRun(XElement node, Run run)
        {
            XElement runNode = xmlns.xe_w("r");
            node.Add(runNode);

            XElement rPr = XCharacterFormat(run.CharacterFormat);
            if (rPr.HasElements)
            {
                runNode.Add(rPr);
            }

            WriteText(runNode, run.Chars);

        }

        /// <summary>
        /// Builds, but does not attach, a run holding one instrText with preserved spaces. A null
        /// format adds no rPr; the ToC code relies on this.
        /// </summary>
        private XElement GetInstrText(string text, CharacterFormat cf)
        {
            XElement run = xmlns.xe_w("r");

            if (cf != null)
            {
                XElement rPr = XCharacterFormat(cf);
                if (rPr.HasElements)
                {
                    run.Add(rPr);
                }
            }

            XElement instrTextElem = xmlns.xe_w("instrText");
            run.Add(instrTextElem);
            DocXProperty.SetAttr(instrTextElem, xmlns.xml, "space", "preserve");
            instrTextElem.Value = text;

            return run;
        }

        /// <summary>
        /// Dispatches each inline to its writer, appending to node in document order. Element types
        /// not handled in the switch are skipped.
        /// </summary>
        private void WriteInlines(XElement node, InlineCollection inlines)
        {
            foreach (Inline inline in inlines)
            {
                switch (inline.ElementType)
                {
                    case ElementType.Run:
                        WriteRun(node, inline as Run);
                        break;
                    case ElementType.SpecialCharacter:
                        SpecialCharacter sc = inline as SpecialCharacter;
                        XElement sri = xmlns.xe_w("r");
                        node.Add(sri);
                        XElement rPr = XCharacterFormat(sc.CharacterFormat);
                        if (rPr.HasElements)
                        {
                            sri.Add(rPr);
                        }
                        
                        switch (sc.CharacterType)
                        {
                            case SpecialCharacterType.Tab:
                                sri.Add(xmlns.xe_w("tab"));
                                break;
                            case SpecialCharacterType.NoteMark:
                                {
                                    // A note mark finds its nearest Note ancestor and writes
                                    // footnoteRef or endnoteRef. Outside a note the run keeps only
                                    // its rPr.
                                    Note parentNote = inline.Ancestors(false).FirstOrDefault(e => e is Note) as Note;
                                    if (parentNote != null)
                                    {
                                        if (parentNote.NoteType == NoteType.Footnote)
                                        {
                                            sri.Add(xmlns.xe_w("footnoteRef"));
                                        }
                                        else
                                        {
                                            sri.Add(xmlns.xe_w("endnoteRef"));
                                        }
                                    }
                                    break;
                                }
                            case SpecialCharacterType.NoteSeparator:
                                {
                                    sri.Add(xmlns.xe_w("separator"));
                                    break;
                                }
                            case SpecialCharacterType.NoteContinuationSeparator:
                                {
                                    sri.Add(xmlns.xe_w("continuationSeparator"));
                                    break;
                                }
                            case SpecialCharacterType.AbsoluteTab:
                                {
                                    AbsolutePositionTabCharacter apt = (AbsolutePositionTabCharacter)inline;
                                    XElement ptab = xmlns.xe("ptab", xmlns.w);
                                    sri.Add(ptab);
                                    DocXProperty.SetAttr(ptab, xmlns.w, "relativeTo", (AbsolutePositionTabAnchor?)apt.RelativeTo);
                                    DocXProperty.SetAttr(ptab, xmlns.w, "alignment", (AbsolutePositionTabAlignment?)apt.Alignment);
                                    DocXProperty.SetAttr(ptab, xmlns.w, "leader", (TabCharacterLeader?)apt.Leader);
                                    break;
                                }
                            default:
                                // Every other special character becomes a w:br whose type comes
                                // from the character type.
                                DocXProperty.AddProperty(sri, xmlns.w, "br", "type", (SpecialCharacterType?)sc.CharacterType);
                                break;
                        }
                        break;
                    case ElementType.Hyperlink:
                        WriteHyperlink(node, inline as Hyperlink);
                        break;
                    case ElementType.Field:
                        WriteField(node, inline as Field);
                        break;
                    case ElementType.BookmarkStart:
                        {
                            BookmarkStart bookmarkStart = (BookmarkStart)inline;
                            // Bookmarks are looked up by name in the document. A start or end
                            // whose name is not found is skipped.
                            Bookmark bookmark = _document.Bookmarks[bookmarkStart.Name];
                            if (bookmark != null)
                            {
                                XElement bookmarkStartNode = xmlns.xe_w("bookmarkStart");
                                // The id is the bookmark's index in the document's collection, so
                                // a start and end with the same name always share an id.
                                string bookmarkId = _document.Bookmarks.IndexOf(bookmark).ToString();
                                DocXProperty.SetAttr(bookmarkStartNode, xmlns.w, "id", bookmarkId);
                                DocXProperty.SetAttr(bookmarkStartNode, xmlns.w, "name", bookmark.Name);
                                node.Add(bookmarkStartNode);
                            }
                        }
                        break;
                    case ElementType.BookmarkEnd:
                        {
                            BookmarkEnd bookmarkEnd = (BookmarkEnd)inline;
                            Bookmark bookmark = _document.Bookmarks[bookmarkEnd.Name];
                            if (bookmark != null)
                            {
                                XElement bookmarkEndNode = xmlns.xe_w("bookmarkEnd");
                                string bookmarkId = _document.Bookmarks.IndexOf(bookmark).ToString();
                                DocXProperty.SetAttr(bookmarkEndNode, xmlns.w, "id", bookmarkId);
                                node.Add(bookmarkEndNode);
                            }
                        }
                        break;
                    case ElementType.Shape:
                    case ElementType.ShapeGroup:
                    case ElementType.Picture:
                        // All three drawing kinds go through WriteDrawing, which makes its own
                        // run.
                        WriteDrawing(node, inline as ShapeBase);
                        break;
                    case ElementType.Note:
                        Note note = (Note)inline;

                        XElement nr = xmlns.xe_w("r");
                        node.Add(nr);
                        XElement nRPr = XCharacterFormat(note.CharacterFormat);
                        if (nRPr.HasElements)
                        {
                            nr.Add(nRPr);
                        }

                        XElement nReference;

                        if (note.NoteType == NoteType.Footnote)
                        {
                            // The reference id is the note's position after adding. The first
                            // footnote is id 1, which matches the id i + 1 that WriteFootnotes
                            // gives _footnotes[i].
                            _footnotes.Add(note);
                            nReference = xmlns.xe_w("footnoteReference");
                            DocXProperty.SetAttr(nReference, xmlns.w, "id", _footnotes.Count.ToString());
                            nr.Add(nReference);
                        }
                        else
                        {
                            _endnotes.Add(note);
                            nReference = xmlns.xe_w("endnoteReference");
                            DocXProperty.SetAttr(nReference, xmlns.w, "id", _endnotes.Count.ToString());
                            nr.Add(nReference);
                        }

                        // A custom mark sets customMarkFollows and writes the mark as text in the
                        // same run after the reference.
                        if (!string.IsNullOrEmpty(note.CustomMark))
                        {
                            DocXProperty.SetAttr(nReference, xmlns.w, "customMarkFollows", true);
                            WriteText(nr, new CharBuffer(note.CustomMark.ToCharArray()));
                        }

                        break;
                    case ElementType.PreservedInline:
                        PreservedInline pi = (PreservedInline)inline;
                        // Preserved inlines from other formats are dropped. Docx data is rebuilt
                        // against _currentPart, so its relationships land in the right part.
                        if (pi.PreservedData is PreservedDocxData)
                        {
                            PreservedDocxData pdd = (PreservedDocxData)pi.PreservedData;
                            node.Add(pdd.GetElement(_currentPart));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Writes a w:tbl: properties, grid, then rows. Vertical merges are tracked across rows by
        /// grid column, because the model stores RowSpan on the first cell while the XML needs a
        /// vMerge marker in every covered row.
        /// </summary>
        private void WriteTable(XElement node, Table table)
        {
            XElement t = xmlns.xe_w("tbl");
            
            XElement tblPr = XTableFormat(table.TableFormat, false);
            if (tblPr.HasElements)
            {
                t.Add(tblPr);
            }

            // Each table column becomes a gridCol, and the grid is written only when there are
            // columns.
            if (table.Columns.Count > 0)
            {
                XElement tblGrid = xmlns.xe_w("tblGrid");
                foreach (TableColumn col in table.Columns)
                {
                    DocXProperty.AddComplexProperty(tblGrid, xmlns.w, "gridCol", col);
                }
                t.Add(tblGrid);
            }

            // Keyed by the grid column where a merge starts. The value holds the last row index
            // the merge covers and its column span.
            Dictionary<int, int[]> tableMerges = new Dictionary<int, int[]>();
            int rowIndex = 0;
            foreach (TableRow row in table.Rows)
            {
                XElement tr = xmlns.xe_w("tr");

                XElement trPr = XTableRowFormat(row.RowFormat);
                tr.Add(trPr);

                // Grid position starts after the columns skipped by GridBefore, so merge keys use
                // true grid columns.
                int colIndex = row.RowFormat.GridBefore;
                foreach (TableCell cell in row.Cells)
                {
                    XElement tc = xmlns.xe_w("tc");
                    tr.Add(tc);

                    XElement tcPr = xmlns.xe_w("tcPr");
                    tc.Add(tcPr);

                    XTableCellFormat(tcPr, cell.CellFormat);

                    ST_Merge verticalMerge = ST_Merge.None;
                    int columnSpan = 1;
                    // The row must still contain a cell object at a covered position. That cell's
                    // content is ignored; it gets vMerge continue, the first cell's span and an
                    // empty paragraph.
                    if (tableMerges.ContainsKey(colIndex))
                    {
                        // vertical merge continue
                        verticalMerge = ST_Merge.Continue;
                        columnSpan = tableMerges[colIndex][1];
                        tc.Add(xmlns.xe_w("p"));
                    }
                    else
                    {
                        columnSpan = cell.ColumnSpan;
                        // For RowSpan 3 starting at row 0, column 2, the entry {2: [2, span]} is
                        // stored. Rows 1 and 2 then write continue cells at column 2, and row 2
                        // removes the entry.
                        if (cell.RowSpan > 1)
                        {
                            verticalMerge = ST_Merge.Restart;
                            tableMerges[colIndex] = new int[] { rowIndex + cell.RowSpan - 1, columnSpan };
                        }

                        WriteBlocks(tc, cell.Blocks);

                        // A cell must end with a paragraph, so one is added when the cell is empty
                        // or ends with a table.
                        if (cell.Blocks.Count == 0 || !(cell.Blocks[cell.Blocks.Count - 1] is Paragraph))
                        {
                            tc.Add(xmlns.xe_w("p"));
                        }
                    }

                    if (verticalMerge != ST_Merge.None)
                    {
                        DocXProperty.AddValProperty(tcPr, xmlns.w, "vMerge", (ST_Merge?)verticalMerge);

                        // The entry goes when the last covered row is reached. The starting cell
                        // never meets this test, because its last row is after the current one.
                        if (rowIndex >= tableMerges[colIndex][0])
                        {
                            tableMerges.Remove(colIndex);
                        }
                    }

                    if (columnSpan > 1)
                    {
                        DocXProperty.AddValProperty(tcPr, xmlns.w, "gridSpan", columnSpan);
                    }

                    // Advancing by the span keeps colIndex on grid columns. A cell spanning 2
                    // moves the next cell from column 0 to column 2.
                    colIndex += columnSpan;
                }

                t.Add(tr);

                rowIndex++;
            }

            node.Add(t);
        }
        
        /// <summary>
        /// Writes a paragraph with a pPr that is always present, even when empty, then its inlines.
        /// The element is returned for the ToC code in WriteBlocks.
        /// </summary>
        private XElement WriteParagraph(XElement node, Paragraph par)
        {
            XElement p = xmlns.xe_w("p");

            XElement pPr = XParagraphFormat(par.ParagraphFormat, par.CharacterFormatForParagraphMark, par.ListFormat);
            p.Add(pPr);

            WriteInlines(p, par.Inlines);

            node.Add(p);
            return p;
        }

        /// <summary>
        /// Writes paragraphs, tables and tables of entries, then adds section properties if these
        /// are the top-level blocks of a section that is not the last. Other block types write
        /// nothing. The counter is raised on entry and lowered on exit, so nested calls never reach
        /// level 1.
        /// </summary>
        private void WriteBlocks(XElement node, BlockCollection blocks)
        {
            _blockLevel++;

            int count = blocks.Count;
            for (int i = 0; i < count; i++)
            {
                Block block = blocks[i];
                switch (block.ElementType)
                {
                    case ElementType.Paragraph:
                        {
                            Paragraph paragraph = (Paragraph)block;
                            WriteParagraph(node, paragraph);
                            break;
                        }
                    case ElementType.Table:
                        WriteTable(node, (Table)block);
                        break;
                    case ElementType.TableOfEntries:
                        {
                            // An empty table of entries writes nothing at all, not even field
                            // markers.
                            if ((block as TableOfEntries).Entries.Count > 0)
                            {
                                Paragraph insideParagraph = null;
                                // A paragraph right after the table of entries is consumed here
                                // and closes the field, so it is not written a second time as a
                                // separate paragraph.
                                if (i < count - 1 && blocks[i + 1] is Paragraph)
                                {
                                    // Do not duplicate empty paragraph
                                    i++;
                                    insideParagraph = (Paragraph)blocks[i];
                                }

                                TableOfEntries toc = (TableOfEntries)block;
                                XElement tof_begin = xmlns.xe_w("r");
                                DocXProperty.AddProperty(tof_begin, xmlns.w, "fldChar", "fldCharType", (ST_FldCharType?)ST_FldCharType.Begin);
                                            
                                string instructions = Enum.GetName(typeof(FieldType), toc.FieldType);
                                XElement tof_instruction = GetInstrText(" " + instructions + " " + toc.InstructionText, null);

                                XElement tof_separate = xmlns.xe_w("r");
                                DocXProperty.AddProperty(tof_separate, xmlns.w, "fldChar", "fldCharType", (ST_FldCharType?)ST_FldCharType.Separate);
                                
                                XElement tof_end = xmlns.xe_w("r");
                                DocXProperty.AddProperty(tof_end, xmlns.w, "fldChar", "fldCharType", (ST_FldCharType?)ST_FldCharType.End);

                                // The current last child marks where the entries start, so after
                                // writing them the first new element can be found: its next
                                // sibling, or the first child if node was empty.
                                XElement lastParagraph = node.LastNode as XElement;
                                                
                                WriteBlocks(node, toc.Entries);

                                // The first written entry is expected to be a paragraph.
                                // WriteParagraph always gives it a pPr, and the begin, instruction
                                // and separate runs go right after that pPr.
                                XElement wPar = (lastParagraph == null)
                                    ? node.FirstNode as XElement : lastParagraph.NextNode as XElement;
                                XName wpPPr = XName.Get("pPr", xmlns.w.NamespaceName);
                                var wPPr = wPar.Elements(wpPPr).FirstOrDefault();

                                wPPr.AddAfterSelf(tof_begin, tof_instruction, tof_separate);

                                XElement insideParagraphXml = null;
                                if (insideParagraph != null)
                                {
                                    // The consumed paragraph is written after the entries and
                                    // receives the end marker.
                                    insideParagraphXml = WriteParagraph(node, insideParagraph);
                                }
                                else
                                {
                                    // With no following paragraph, an empty paragraph is added
                                    // only to hold the end marker.
                                    insideParagraphXml = xmlns.xe_w("p");
                                    var pPr = xmlns.xe_w("pPr");
                                    insideParagraphXml.Add(pPr);
                                    node.Add(insideParagraphXml);
                                }

                                var wiPPr = insideParagraphXml.Elements(wpPPr).FirstOrDefault();
                                wiPPr.AddAfterSelf(tof_end);
                            }

                            break;
                        }
                }
            }

            // The owning section is found through the block collection's parent; only Section
            // parents, directly or through a TableOfEntries, count.
            Section sectionParent = null;
            if (blocks.Parent is Section)
            {
                sectionParent = (Section)blocks.Parent;
            }
            else if (blocks.Parent is TableOfEntries
                && blocks.Parent.Parent is Section)
            {
                sectionParent = (Section)blocks.Parent.Parent;
            }

            // if this is the last block of a section
            if (_blockLevel == 1 && sectionParent != null && sectionParent.NextSibling != null)
            {
                // Section properties for every section but the last go in the pPr of the last
                // paragraph. If the last element is not a paragraph, or there is none, a new
                // paragraph is added to carry them.
                if (node.HasElements && (node.LastNode as XElement).Name.LocalName == "p")
                {
                    XElement paragraph = (XElement)node.LastNode;
                    XElement pPr = paragraph.Elements(XName.Get("pPr", xmlns.w.NamespaceName)).FirstOrDefault();

                    // the last paragraph has no pPr, so add one.
                    if (pPr == null)
                    {
                        // WriteParagraph always writes pPr, so this covers paragraphs that came
                        // from elsewhere, such as preserved content.
                        pPr = xmlns.xe_w("pPr");
                        paragraph.AddFirst(pPr);
                    }
                    pPr.Add(XSectionProperties());
                }
                else
                {
                    XElement paragraph = xmlns.xe_w("p");
                    XElement pPr = xmlns.xe_w("pPr");
                    paragraph.Add(pPr);
                    pPr.Add(XSectionProperties());
                    node.Add(paragraph);
                }
            }

            _blockLevel--;
        }

        /// <summary>
        /// Writes every section's blocks into body; each non-final section ends itself in
        /// WriteBlocks. The last section's sectPr goes directly into the body afterwards.
        /// _currentPart is set to the main part so body relationships land there.
        /// </summary>
        private void WriteDocument(XElement body)
        {
            _blockLevel = 0;
            _currentSection = null;
            _currentPart = _mainPart;

            int count = _document.Sections.Count;
            for (int i = 0; i < count; i++)
            {
                _currentSection = _document.Sections[i];
                WriteBlocks(body, _currentSection.Blocks);
            }

            // _currentSection still holds the last section from the loop. A document without
            // sections writes no body sectPr.
            if (_currentSection != null)
            {
                body.Add(XSectionProperties());
            }
        }

        /// <summary>
        /// Creates the numbering part. Each list style becomes an abstractNum whose id is its
        /// position among list styles, and each registered list format becomes a num whose id
        /// matches the numId written in the body. It runs after the body and styles so both have
        /// finished adding to _numbering.
        /// </summary>
        private void WriteNumbering()
        {
            Uri partUri = new Uri("/word/numbering.xml", UriKind.Relative);
            PackagePart part = _package.CreatePart(partUri,
                "application/vnd.openxmlformats-officedocument.wordprocessingml.numbering+xml", _compressionOption);
            _mainPart.CreateRelationship(part.Uri, TargetMode.Internal,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering");

            XDocument numbering = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                @"<w:numbering " +
                @"xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"" " +
                @"xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" " +
                @"xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" " +
                @"xmlns:m=""http://schemas.openxmlformats.org/officeDocument/2006/math"" " +
                @"xmlns:wp=""http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing"" " +
                @"xmlns:wpc=""http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas"" " +
                @"xmlns:wpg=""http://schemas.microsoft.com/office/word/2010/wordprocessingGroup"" " +
                @"xmlns:wps=""http://schemas.microsoft.com/office/word/2010/wordprocessingShape"" " +
                @"xmlns:wpi=""http://schemas.microsoft.com/office/word/2010/wordprocessingInk"" " +
                @"xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main"" " +
                @"xmlns:c=""http://schemas.openxmlformats.org/drawingml/2006/chart"" " +
                @"xmlns:o=""urn:schemas-microsoft-com:office:office"" " +
                @"xmlns:v=""urn:schemas-microsoft-com:vml"" " +
                @"xmlns:w10=""urn:schemas-microsoft-com:office:word"" " +
                @"xmlns:w14=""http://schemas.microsoft.com/office/word/2010/wordml"" " +
                @"xmlns:w15=""http://schemas.microsoft.com/office/word/2012/wordml"" " +
                @"mc:Ignorable=""w14 w15"">" +
                @"</w:numbering>");
            XElement wNumbering = numbering.FirstNode as XElement;

            // Numbering levels can hold pictures in their formats, so relationships are made on
            // this part.
            _currentPart = part;

            // Only List-type styles are collected. The foreach below casts each to ListStyle.
            List<Style> numberingStyles = _document.Styles.Where(s => s.StyleType == StyleType.List).ToList();
            int numberingStylesCount = 0;
            foreach (ListStyle style in numberingStyles)
            {
                XElement wAbstractNum = xmlns.xe_w("abstractNum");
                // The abstract id is the style's zero-based position among list styles. FindIndex
                // below uses the same list, so the numbers agree.
                DocXProperty.SetAttr(wAbstractNum, xmlns.w, "abstractNumId", numberingStylesCount);

                DocXProperty.AddValProperty(wAbstractNum, xmlns.w, "styleLink", style.Name);

                DocXProperty.AddValProperty(wAbstractNum, xmlns.w, "multiLevelType", "hybridMultilevel");
                if (!string.IsNullOrEmpty(style.Name))
                {
                    DocXProperty.AddValProperty(wAbstractNum, xmlns.w, "name", style.Name);
                }

                // Exactly nine levels are read from each list style. A level with no content is
                // left out and has no ilvl.
                for (int i = 0; i < 9; i++)
                {
                    XElement wLvl = XNumberingLevelFormat(style.ListLevelFormats[i], true);
                    if (wLvl.HasElements)
                    {
                        DocXProperty.SetAttr(wLvl, xmlns.w, "ilvl", i);
                        wAbstractNum.Add(wLvl);
                    }
                }

                numberingStylesCount++;
                wNumbering.Add(wAbstractNum);
            }

            // Entry i gets numId i + 1. An entry whose style is not among the list styles gets no
            // num element.
            for (int i = 0; i < _numbering.Count; i++)
            {
                ListFormat lf = _numbering[i];
                int styleIndex = numberingStyles.FindIndex(s => s == lf.Style);
                if (styleIndex != -1)
                {
                    XElement wNum = xmlns.xe_w("num");
                    wNumbering.Add(wNum);
                    DocXProperty.SetAttr(wNum, xmlns.w, "numId", i + 1);
                    DocXProperty.AddValProperty(wNum, xmlns.w, "abstractNumId", styleIndex);
                    XElement wlvlOverride = null;

                    ListLevelFormatData directData = lf.ListLevelFormat.GetDirectData();

                    // A direct start value on the entry's level restarts numbering through a level
                    // override on that level.
                    if (directData.StartAt != null)
                    {
                        wlvlOverride = xmlns.xe_w("lvlOverride");
                        wNum.Add(wlvlOverride);
                        DocXProperty.SetAttr(wlvlOverride, xmlns.w, "ilvl", lf.ListLevelNumber);
                        DocXProperty.AddValProperty(wlvlOverride, xmlns.w, "startOverride", directData.StartAt.Value);
                    }

                    // The entry's own level format is written without start and pStyle, inside the
                    // same override, which is created here if the start branch did not create it.
                    XElement wLvl = XNumberingLevelFormat(lf.ListLevelFormat, false);
                    if (wLvl.HasElements)
                    {
                        if (wlvlOverride == null)
                        {
                            wlvlOverride = xmlns.xe_w("lvlOverride");
                            wNum.Add(wlvlOverride);
                            DocXProperty.SetAttr(wlvlOverride, xmlns.w, "ilvl", lf.ListLevelNumber);
                        }

                        DocXProperty.SetAttr(wLvl, xmlns.w, "ilvl", lf.ListLevelNumber);
                        wlvlOverride.Add(wLvl);
                    }
                }
            }

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                numbering.Save(stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes docDefaults with the document's default run and paragraph formats. Both children
        /// are added even when empty. No list format is passed, so nothing is registered.
        /// </summary>
        private void WriteDocDefaults(XElement root)
        {
            XElement docDefaults = xmlns.xe_w("docDefaults");
            root.Add(docDefaults);

            XElement rPrDefault = xmlns.xe_w("rPrDefault");
            docDefaults.Add(rPrDefault);

            XElement rPrDefaultNode = XCharacterFormat(_document.DefaultCharacterFormat);
            rPrDefault.Add(rPrDefaultNode);

            XElement pPrDefault = xmlns.xe_w("pPrDefault");
            docDefaults.Add(pPrDefault);

            XElement pPrDefaultNode = XParagraphFormat(_document.DefaultParagraphFormat, null, null);
            pPrDefault.Add(pPrDefaultNode);
        }

        /// <summary>
        /// Creates the styles part with docDefaults and one w:style per document style. Paragraph
        /// styles pass their list format to XParagraphFormat, which fills _numbering and
        /// _numberingInStyles, so this must run before WriteNumbering.
        /// </summary>
        private void WriteStyles()
        {
            Uri partUri = new Uri("/word/styles.xml", UriKind.Relative);
            PackagePart part = _package.CreatePart(partUri,
                "application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml", _compressionOption);
            Uri stylesUri = new Uri("styles.xml", UriKind.Relative);
            _mainPart.CreateRelationship(stylesUri, TargetMode.Internal,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");

            XDocument styles = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                @"<w:styles " +
                @"  xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" " +
                @"  xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" " +
                @"  xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"" " +
                @"  xmlns:w14=""http://schemas.microsoft.com/office/word/2010/wordml"" " +
                @"  mc:Ignorable=""w14"">" +
                @"</w:styles>");
            XElement wStyles = (styles.FirstNode as XElement);

            // Style content can carry images, so relationships go to the styles part.
            _currentPart = part;

            WriteDocDefaults(wStyles);

            foreach (Style style in _document.Styles)
            {
                XElement wStyle = xmlns.xe_w("style");

                DocXProperty.SetAttr(wStyle, xmlns.w, "type", (StyleType?)style.StyleType);
                // The style name serves as both styleId and display name. This is why pStyle,
                // rStyle, tblStyle and basedOn references elsewhere use names.
                DocXProperty.SetAttr(wStyle, xmlns.w, "styleId", style.Name);
                DocXProperty.AddValProperty(wStyle, xmlns.w, "name", style.Name);

                if (style.IsDefault)
                {
                    DocXProperty.SetAttr(wStyle, xmlns.w, "default", true);
                }

                // Every style is marked qFormat.
                wStyle.Add(xmlns.xe_w("qFormat"));

                if (style.BaseStyle != null)
                {
                    DocXProperty.AddValProperty(wStyle, xmlns.w, "basedOn", style.BaseStyle.Name);
                }

                switch (style.StyleType)
                {
                    case StyleType.Character:
                        {
                            XElement rPr = XCharacterFormat((style as CharacterStyle).CharacterFormat);
                            if (rPr.HasElements)
                            {
                                wStyle.Add(rPr);
                            }
                        }
                        break;
                    case StyleType.Paragraph:
                        {
                            ParagraphStyle ps = style as ParagraphStyle;
                            // The style's list format is passed here. A style that defines its own
                            // list therefore adds a new numbering entry each time this runs.
                            XElement wpPr = XParagraphFormat(ps.ParagraphFormat, null, ps.ListFormat);
                            if (wpPr.HasElements)
                            {
                                wStyle.Add(wpPr);
                            }

                            XElement wrPr = XCharacterFormat((style as ParagraphStyle).CharacterFormat);
                            if (wrPr.HasElements)
                            {
                                wStyle.Add(wrPr);
                            }
                        }
                        break;
                    case StyleType.Table:
                        {
                            TableStyle ts = (style as TableStyle);
                            XElement tblPr = XTableFormat(ts.TableFormat, true);
                            if (tblPr.HasElements)
                            {
                                wStyle.Add(tblPr);
                            }

                            XElement trPr = XTableRowFormat(ts.RowFormat);
                            if (trPr.HasElements)
                            {
                                wStyle.Add(trPr);
                            }

                            XElement tcPr = xmlns.xe_w("tcPr");
                            XTableCellFormat(tcPr, ts.CellFormat);
                            if (tcPr.HasElements)
                            {
                                wStyle.Add(tcPr);
                            }

                            XElement wpPr = XParagraphFormat(ts.ParagraphFormat, null, null);
                            if (wpPr.HasElements)
                            {
                                wStyle.Add(wpPr);
                            }

                            XElement wrPr = XCharacterFormat(ts.CharacterFormat);
                            if (wrPr.HasElements)
                            {
                                wStyle.Add(wrPr);
                            }

                            // Each conditional format gets its own tblStylePr, and it is added
                            // only if it holds at least one child.
                            foreach (TableStyleFormat tsf in ts.ConditionalFormats)
                            {
                                XElement fnStyle = xmlns.xe_w("tblStylePr");
                                DocXProperty.SetAttr(fnStyle, xmlns.w, "type", tsf.FormatType);

                                XElement fntblPr = XTableFormat(tsf.TableFormat, true);
                                if (fntblPr.HasElements)
                                {
                                    fnStyle.Add(fntblPr);
                                }

                                XElement fntrPr = XTableRowFormat(tsf.RowFormat);
                                if (fntrPr.HasElements)
                                {
                                    fnStyle.Add(fntrPr);
                                }

                                XElement fntcPr = xmlns.xe_w("tcPr");
                                XTableCellFormat(fntcPr, tsf.CellFormat);
                                if (fntcPr.HasElements)
                                {
                                    fnStyle.Add(fntcPr);
                                }

                                XElement fnpPr = XParagraphFormat(tsf.ParagraphFormat, null, null);
                                if (fnpPr.HasElements)
                                {
                                    fnStyle.Add(fnpPr);
                                }

                                XElement fnrPr = XCharacterFormat(tsf.CharacterFormat);
                                if (fnrPr.HasElements)
                                {
                                    fnStyle.Add(fnrPr);
                                }

                                if (fnStyle.HasElements)
                                {
                                    wStyle.Add(fnStyle);
                                }
                            }
                        }
                        break;
                }

                wStyles.Add(wStyle);
            }
            
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                styles.Save(stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Creates the settings part: zoom, default tab stop, spacing control, note settings,
        /// facing pages, mirror margins, compatibility, protection and document variables. Note
        /// settings depend on _footnotes and _endnotes, so it must run after every part that may
        /// add notes.
        /// </summary>
        private void WriteSettings()
        {
            Uri partUri = new Uri("/word/settings.xml", UriKind.Relative);
            PackagePart part = _package.CreatePart(partUri,
                "application/vnd.openxmlformats-officedocument.wordprocessingml.settings+xml", _compressionOption);
            Uri settingsUri = new Uri("settings.xml", UriKind.Relative);
            _mainPart.CreateRelationship(settingsUri, TargetMode.Internal,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings");

            XDocument settings = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                @"<w:settings " +
                @"  xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" " +
                @"  xmlns:o=""urn:schemas-microsoft-com:office:office"" " +
                @"  xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" " +
                @"  xmlns:m=""http://schemas.openxmlformats.org/officeDocument/2006/math"" " +
                @"  xmlns:v=""urn:schemas-microsoft-com:vml"" " +
                @"  xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"" " +
				@"  xmlns:sl=""http://schemas.openxmlformats.org/schemaLibrary/2006/main"" " +
				@"  xmlns:w10=""urn:schemas-microsoft-com:office:word"" " +
                @"  xmlns:w14=""http://schemas.microsoft.com/office/word/2010/wordml"" " +
                @"  xmlns:w15=""http://schemas.microsoft.com/office/word/2012/wordml"" " +
                @"  mc:Ignorable=""w14 w15"">" +
                @" </w:settings>");

            XElement wSettings = (settings.FirstNode as XElement);

            XElement zoom = xmlns.xe("zoom", xmlns.w);
            // The percentage is always written. The zoom type is added only when one is chosen.
            DocXProperty.SetAttr(zoom, xmlns.w, "percent", _document.Settings.ZoomPercentage);
            if (_document.Settings.ZoomType != ZoomType.None)
            {
                DocXProperty.SetValAttr(zoom, xmlns.w, (ZoomType?)_document.Settings.ZoomType);
            }
            wSettings.Add(zoom);

            XElement defaultTabStop = xmlns.xe("defaultTabStop", xmlns.w);
            DocXProperty.SetValAttr(defaultTabStop, xmlns.w,
                (int)LengthUnitConverter.Convert(_document.Settings.DefaultTabStop, LengthUnit.Point, LengthUnit.Twip));
            wSettings.Add(defaultTabStop);

            XElement characterSpacingControl = xmlns.xe("characterSpacingControl", xmlns.w);
            DocXProperty.SetValAttr(characterSpacingControl, xmlns.w,
                (CharacterSpacingControl?)_document.Settings.CharacterSpacingControl);
            wSettings.Add(characterSpacingControl);

            // Document-wide note settings, with their separator references, are written only when
            // the document has notes. This matches WriteParts, which creates the note parts under
            // the same condition.
            if (_footnotes.Count > 0 || _endnotes.Count > 0)
            {
                WriteNoteSettings(wSettings, _document.Settings.Footnote, true);
                if (_document.Settings.Footnote.ColumnCount != 0)
                {
                    XElement footnoteColumns = xmlns.xe("footnoteColumns", xmlns.w15);
                    wSettings.Add(footnoteColumns);
                    DocXProperty.SetValAttr(footnoteColumns, xmlns.w, _document.Settings.Footnote.ColumnCount);
                }

                WriteNoteSettings(wSettings, _document.Settings.Endnote, true);
                if (_document.Settings.Endnote.ColumnCount != 0)
                {
                    XElement endnoteColumns = xmlns.xe("endnoteColumns", xmlns.w15);
                    wSettings.Add(endnoteColumns);
                    DocXProperty.SetValAttr(endnoteColumns, xmlns.w, _document.Settings.Endnote.ColumnCount);
                }
            }

            if (_document.Settings.HasFacingPages)
            {
                wSettings.Add(xmlns.xe_w("evenAndOddHeaders"));
            }

            if (_document.Settings.MirrorMargins)
            {
                wSettings.Add(xmlns.xe_w("mirrorMargins"));
            }

            // compatSetting is always added below, so compat is never empty and is always written.
            XElement compat = xmlns.xe_w("compat");

            if (!_document.Settings.UseIndentAsNumberingTabStop)
            {
                compat.Add(xmlns.xe_w("doNotUseIndentAsNumberingTabStop"));
            }

            if (!_document.Settings.UseHtmlParagraphAutoSpacing)
            {
                compat.Add(xmlns.xe_w("doNotUseHTMLParagraphAutoSpacing"));
            }

            if (_document.Settings.SplitPageBreakAndParagraphMark)
            {
                compat.Add(xmlns.xe_w("splitPgBreakAndParaMark"));
            }

            XElement compatSettingMode = xmlns.xe("compatSetting", xmlns.w);
            DocXProperty.SetAttr(compatSettingMode, xmlns.w, "name", "compatibilityMode");
            DocXProperty.SetAttr(compatSettingMode, xmlns.w, "uri", "http://schemas.microsoft.com/office/word");
            DocXProperty.SetAttr(compatSettingMode, xmlns.w, "val", _document.Settings.CompatibilityMode);
            compat.Add(compatSettingMode);

            if (compat.HasElements)
            {
                wSettings.Add(compat);
            }
            
            // Protection is written when any restriction, enforcement, formatting limit or
            // password is set. Enforcement is then always written, as true or false.
            if (_document.EditProtection.EnforceEditingRestriction ||
                _document.EditProtection.EditingRestriction != EditingRestrictionType.NoRestrictions ||
                _document.EditProtection.LimitFormatting ||
                _document.EditProtection.HasPassword)
            {
                XElement documentProtection = xmlns.xe("documentProtection", xmlns.w);
                wSettings.Add(documentProtection);

                if (_document.EditProtection.EditingRestriction != EditingRestrictionType.NoRestrictions)
                {
                    DocXProperty.SetAttr(documentProtection, xmlns.w, "edit", (EditingRestrictionType?)_document.EditProtection.EditingRestriction);
                }

                // always write this attribute
                DocXProperty.SetAttr(documentProtection, xmlns.w, "enforcement", _document.EditProtection.EnforceEditingRestriction);

                if (_document.EditProtection.LimitFormatting)
                {
                    DocXProperty.SetAttr(documentProtection, xmlns.w, "formatting", true);
                }

                // The password hash and its crypt settings are copied from the stored protection
                // data unchanged.
                if (_document.EditProtection.HasPassword)
                {
                    DocumentProtection dp = _document.EditProtection.Protection;
                    DocXProperty.SetAttr(documentProtection, xmlns.w, "cryptProviderType", dp.CryptProviderType);
                    DocXProperty.SetAttr(documentProtection, xmlns.w, "cryptAlgorithmClass", dp.CryptAlgorithmClass);
                    DocXProperty.SetAttr(documentProtection, xmlns.w, "cryptAlgorithmType", dp.CryptAlgorithmType);
                    DocXProperty.SetAttr(documentProtection, xmlns.w, "cryptAlgorithmSid", dp.CryptAlgorithmSid);
                    DocXProperty.SetAttr(documentProtection, xmlns.w, "cryptSpinCount", dp.CryptSpinCount);
                    DocXProperty.SetAttr(documentProtection, xmlns.w, "hash", dp.Hash);
                    DocXProperty.SetAttr(documentProtection, xmlns.w, "salt", dp.Salt);
                }
            }

            // Write protection is written for read-only recommendation or a password, with the
            // same crypt attributes as edit protection.
            if (_document.WriteProtection.ReadOnlyRecommended || _document.WriteProtection.HasPassword)
            {

                XElement writeProtection = xmlns.xe("writeProtection", xmlns.w);
                wSettings.Add(writeProtection);

                if (_document.WriteProtection.ReadOnlyRecommended)
                {
                    DocXProperty.SetAttr(writeProtection, xmlns.w, "recommended", true);
                }

                if (_document.WriteProtection.HasPassword)
                {
                    DocumentProtection dp = _document.WriteProtection.Protection;
                    DocXProperty.SetAttr(writeProtection, xmlns.w, "cryptProviderType", dp.CryptProviderType);
                    DocXProperty.SetAttr(writeProtection, xmlns.w, "cryptAlgorithmClass", dp.CryptAlgorithmClass);
                    DocXProperty.SetAttr(writeProtection, xmlns.w, "cryptAlgorithmType", dp.CryptAlgorithmType);
                    DocXProperty.SetAttr(writeProtection, xmlns.w, "cryptAlgorithmSid", dp.CryptAlgorithmSid);
                    DocXProperty.SetAttr(writeProtection, xmlns.w, "cryptSpinCount", dp.CryptSpinCount);
                    DocXProperty.SetAttr(writeProtection, xmlns.w, "hash", dp.Hash);
                    DocXProperty.SetAttr(writeProtection, xmlns.w, "salt", dp.Salt);
                }
            }

            if (_document.Settings.Variables.Count > 0)
            {
                XElement docVars = xmlns.xe("docVars", xmlns.w);
                wSettings.Add(docVars);
                foreach (var kvp in _document.Settings.Variables)
                {
                    XElement docVar = xmlns.xe("docVar", xmlns.w);
                    DocXProperty.SetAttr(docVar, xmlns.w, "name", kvp.Key);
                    DocXProperty.SetValAttr(docVar, xmlns.w, kvp.Value);
                    docVars.Add(docVar);
                }
            }
            
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                settings.Save(stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Creates the core properties part from built-in properties, adding each element only when
        /// its value is non-empty. Dates are written only when they parse.
        /// </summary>
        private void WriteCoreProperties()
        {
            Uri partUri = new Uri("/docProps/core.xml", UriKind.Relative);
            PackagePart part = _package.CreatePart(partUri,
                "application/vnd.openxmlformats-package.core-properties+xml", _compressionOption);
            _package.CreateRelationship(part.Uri, TargetMode.Internal,
                "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties");

            XDocument props = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                @"  <cp:coreProperties " +
                @"   xmlns:cp=""http://schemas.openxmlformats.org/package/2006/metadata/core-properties"" " +
                @"   xmlns:dc=""http://purl.org/dc/elements/1.1/"" " +
                @"   xmlns:dcterms=""http://purl.org/dc/terms/"" " +
                @"   xmlns:dcmitype=""http://purl.org/dc/dcmitype/"" " +
                @"   xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">" +
                @" </cp:coreProperties>");
            XElement cp = (props.FirstNode as XElement);

            BuiltInDocumentPropertiesDictionary builtIn = _document.Properties.BuiltIn;
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Title]))
            {
                XElement title = xmlns.xe("title", xmlns.dc);
                title.Value = builtIn[BuiltInDocumentProperty.Title];
                cp.Add(title);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Subject]))
            {
                XElement subject = xmlns.xe("subject", xmlns.dc);
                subject.Value = builtIn[BuiltInDocumentProperty.Subject];
                cp.Add(subject);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Author]))
            {
                XElement creator = xmlns.xe("creator", xmlns.dc);
                creator.Value = builtIn[BuiltInDocumentProperty.Author];
                cp.Add(creator);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Keywords]))
            {
                XElement keywords = xmlns.xe("keywords", xmlns.cp);
                keywords.Value = builtIn[BuiltInDocumentProperty.Keywords];
                cp.Add(keywords);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Comments]))
            {
                XElement description = xmlns.xe("description", xmlns.dc);
                description.Value = builtIn[BuiltInDocumentProperty.Comments];
                cp.Add(description);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.LastSavedBy]))
            {
                XElement lastModifiedBy = xmlns.xe("lastModifiedBy", xmlns.cp);
                lastModifiedBy.Value = builtIn[BuiltInDocumentProperty.LastSavedBy];
                cp.Add(lastModifiedBy);
            }

            DateTime dateTime;
            // The date is parsed with a fresh DateTimeFormatInfo and adjusted to UTC, and a text
            // that fails to parse is left out.
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.DateContentCreated])
                && DateTime.TryParse(builtIn[BuiltInDocumentProperty.DateContentCreated],
                new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime))
            {
                // Formatted with a literal Z after the UTC adjustment, giving the form
                // yyyy-MM-ddTHH:mm:ssZ.
                string createdDate = dateTime.ToString("yyyy-MM-dd\\THH\\:mm\\:ss\\Z",
                    DateTimeFormatInfo.InvariantInfo);

                XElement created = xmlns.xe("created", xmlns.dcterms);
                DocXProperty.SetAttr(created, xmlns.xsi, "type", "dcterms:W3CDTF");
                created.Value = createdDate;
                cp.Add(created);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.DateLastSaved])
                && DateTime.TryParse(builtIn[BuiltInDocumentProperty.DateLastSaved],
                new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime))
            {
                string modifiedDate = dateTime.ToString("yyyy-MM-dd\\THH\\:mm\\:ss\\Z",
                    DateTimeFormatInfo.InvariantInfo);

                XElement modified = xmlns.xe("modified", xmlns.dcterms);
                DocXProperty.SetAttr(modified, xmlns.xsi, "type", "dcterms:W3CDTF");
                modified.Value = modifiedDate;
                cp.Add(modified);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Category]))
            {
                XElement category = xmlns.xe("category", xmlns.cp);
                category.Value = builtIn[BuiltInDocumentProperty.Category];
                cp.Add(category);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Status]))
            {
                XElement contentStatus = xmlns.xe("contentStatus", xmlns.cp);
                contentStatus.Value = builtIn[BuiltInDocumentProperty.Status];
                cp.Add(contentStatus);
            }
            
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                props.Save(stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Creates the extended properties part. Application is always written. Manager, company,
        /// hyperlink base and the counts are written only when present, as their stored text.
        /// </summary>
        private void WriteAppProperties()
        {
            Uri partUri = new Uri("/docProps/app.xml", UriKind.Relative);
            PackagePart part = _package.CreatePart(partUri,
                "application/vnd.openxmlformats-officedocument.extended-properties+xml", _compressionOption);
            _package.CreateRelationship(part.Uri, TargetMode.Internal,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties");

            XDocument props = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                @"  <Properties " +
                @"   xmlns=""http://schemas.openxmlformats.org/officeDocument/2006/extended-properties"" " +
                @"   xmlns:vt=""http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes"">" +
                @" </Properties>");
            XElement ep = (props.FirstNode as XElement);

            BuiltInDocumentPropertiesDictionary builtIn = _document.Properties.BuiltIn;
            System.Xml.Linq.XNamespace uri = @"http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";

            XElement application = new XElement(uri + "Application");
            application.Value = DocumentCore.GetExecutingAssemblyAndVersion();
            ep.Add(application);

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Manager]))
            {
                XElement manager = new XElement(uri + "Manager");
                manager.Value = builtIn[BuiltInDocumentProperty.Manager];
                ep.Add(manager);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Company]))
            {
                XElement company = new XElement(uri + "Company");
                company.Value = builtIn[BuiltInDocumentProperty.Company];
                ep.Add(company);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.HyperlinkBase]))
            {
                XElement hyperlinkBase = new XElement(uri + "HyperlinkBase");
                hyperlinkBase.Value = builtIn[BuiltInDocumentProperty.HyperlinkBase];
                ep.Add(hyperlinkBase);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Pages]))
            {
                XElement pages = new XElement(uri + "Pages");
                pages.Value = builtIn[BuiltInDocumentProperty.Pages];
                ep.Add(pages);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Words]))
            {
                XElement words = new XElement(uri + "Words");
                words.Value = builtIn[BuiltInDocumentProperty.Words];
                ep.Add(words);
            }
            
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Characters]))
            {
                XElement characters = new XElement(uri + "Characters");
                characters.Value = builtIn[BuiltInDocumentProperty.Characters];
                ep.Add(characters);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.CharactersWithSpaces]))
            {
                XElement characterWithSpaces = new XElement(uri + "CharactersWithSpaces");
                characterWithSpaces.Value = builtIn[BuiltInDocumentProperty.CharactersWithSpaces];
                ep.Add(characterWithSpaces);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Lines]))
            {
                XElement lines = new XElement(uri + "Lines");
                lines.Value = builtIn[BuiltInDocumentProperty.Lines];
                ep.Add(lines);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Paragraphs]))
            {
                XElement paragraphs = new XElement(uri + "Paragraphs");
                paragraphs.Value = builtIn[BuiltInDocumentProperty.Paragraphs];
                ep.Add(paragraphs);
            }
            
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                props.Save(stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Creates the custom properties part. int, double, string, DateTime and bool values are
        /// written under the vt type that fits them; any other value type is skipped. The part is
        /// always created, even with no custom properties.
        /// </summary>
        private void WriteCustomProperties()
        {
            Uri partUri = new Uri("/docProps/custom.xml", UriKind.Relative);
            PackagePart part = _package.CreatePart(partUri,
                "application/vnd.openxmlformats-officedocument.custom-properties+xml", _compressionOption);
            _package.CreateRelationship(part.Uri, TargetMode.Internal,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties");

            XDocument cp = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                @"  <Properties " +
                @"   xmlns=""http://schemas.openxmlformats.org/officeDocument/2006/custom-properties"" " +
                @"   xmlns:vt=""http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes"">" +
                @" </Properties>");
            XElement pr = (cp.FirstNode as XElement);
            System.Xml.Linq.XNamespace uri = @"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";

            // The counter is pre-incremented, so the first property gets pid 2 and the next 3. A
            // skipped value does not consume a pid.
            int currentPid = 1;
            foreach (var kvp in _document.Properties.Custom)
            {
                XElement propValue;
                
                if (kvp.Value is int)
                {
                    propValue = xmlns.xe("i4", xmlns.vt);
                    propValue.Value = ((int)kvp.Value).ToString();
                }
                else if (kvp.Value is double)
                {
                    propValue = xmlns.xe("r8", xmlns.vt);
                    // _nfi keeps '.' as the decimal separator: 2.5 is written as "2.5" in every
                    // culture.
                    propValue.Value = ((double)kvp.Value).ToString(_nfi);
                }
                else if (kvp.Value is string)
                {
                    propValue = xmlns.xe("lpwstr", xmlns.vt);
                    propValue.Value = (string)kvp.Value;
                }
                else if (kvp.Value is DateTime)
                {
                    propValue = xmlns.xe("filetime", xmlns.vt);

                    DateTime dt = (DateTime)kvp.Value;
                    // The value is formatted as it is with a literal Z. Unlike the core dates, it
                    // is not converted to UTC first.
                    propValue.Value = dt.ToString("yyyy-MM-dd\\THH\\:mm\\:ss\\Z", DateTimeFormatInfo.InvariantInfo);
                }
                else if (kvp.Value is bool)
                {
                    // Booleans are stored as the strings "true" or "false" under the string type.
                    propValue = xmlns.xe("lpwstr", xmlns.vt);
                    bool boolean = (bool)kvp.Value;
                    propValue.Value = boolean ? "true" : "false";
                }
                else
                {
                    continue;
                }

                XElement prop = new XElement(uri + "property");
                prop.Add(propValue);
                pr.Add(prop);
                DocXProperty.SetAttr(prop, "fmtid", "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}");
                DocXProperty.SetAttr(prop, "pid", ++currentPid);
                DocXProperty.SetAttr(prop, "name", kvp.Key);
            }
            
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                cp.Save(stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes one part per registered header, named to match the relationship
        /// XSectionProperties created for it. Each header's blocks get a fresh block level and
        /// their own part for relationships.
        /// </summary>
        private void WriteHeaders()
        {
            for (int i = 0; i < _headers.Count; i++)
            {
                Uri partUri = new Uri("/word/header" + (i + 1).ToString() + ".xml", UriKind.Relative);
                PackagePart part = _package.CreatePart(partUri,
                    "application/vnd.openxmlformats-officedocument.wordprocessingml.header+xml", _compressionOption);
                
                XDocument header = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                    @"<w:hdr " +
                    @"xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"" " +
                    @"xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" " +
                    @"xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" " +
                    @"xmlns:m=""http://schemas.openxmlformats.org/officeDocument/2006/math"" " +
                    @"xmlns:wp=""http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing"" " +
                    @"xmlns:wpc=""http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas"" " +
                    @"xmlns:wpg=""http://schemas.microsoft.com/office/word/2010/wordprocessingGroup"" " +
                    @"xmlns:wps=""http://schemas.microsoft.com/office/word/2010/wordprocessingShape"" " +
                    @"xmlns:wpi=""http://schemas.microsoft.com/office/word/2010/wordprocessingInk"" " +
                    @"xmlns:pic=""http://schemas.openxmlformats.org/drawingml/2006/picture"" " +
                    @"xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main"" " +
                    @"xmlns:c=""http://schemas.openxmlformats.org/drawingml/2006/chart"" " +
                    @"xmlns:o=""urn:schemas-microsoft-com:office:office"" " +
                    @"xmlns:v=""urn:schemas-microsoft-com:vml"" " +
                    @"xmlns:w10=""urn:schemas-microsoft-com:office:word"" " +
                    @"xmlns:w14=""http://schemas.microsoft.com/office/word/2010/wordml"" " +
        	        @"xmlns:w15=""http://schemas.microsoft.com/office/word/2012/wordml"" " +
                    @"mc:Ignorable=""w14 w15"">" +
                    @"</w:hdr>");
                XElement useHeader = (header.FirstNode as XElement);
                DocXProperty.SetAttr(useHeader, xmlns.xml, "space", "preserve");
                // Headers are independent block trees. Resetting the level lets their top-level
                // blocks be at level 1, but their parent is not a Section, so no section
                // properties are added.
                _blockLevel = 0;
                _currentPart = part;

                HeaderFooter hf = _headers[i];
                WriteBlocks(useHeader, hf.Blocks);
                
                using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    header.Save(stream);
                    stream.Flush();
                }
            }
        }

        /// <summary>
        /// Mirrors WriteHeaders for footers, using the footer list and footer{i+1}.xml names.
        /// </summary>
        private void WriteFooters()
        {
            for (int i = 0; i < _footers.Count; i++)
            {
                Uri partUri = new Uri("/word/footer" + (i + 1).ToString() + ".xml", UriKind.Relative);
                PackagePart part = _package.CreatePart(partUri,
                    "application/vnd.openxmlformats-officedocument.wordprocessingml.footer+xml", _compressionOption);
                
                XDocument footer = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                    @"<w:ftr " +
                    @"xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"" " +
                    @"xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" " +
                    @"xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" " +
                    @"xmlns:m=""http://schemas.openxmlformats.org/officeDocument/2006/math"" " +
                    @"xmlns:wp=""http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing"" " +
                    @"xmlns:wpc=""http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas"" " +
                    @"xmlns:wpg=""http://schemas.microsoft.com/office/word/2010/wordprocessingGroup"" " +
                    @"xmlns:wps=""http://schemas.microsoft.com/office/word/2010/wordprocessingShape"" " +
                    @"xmlns:wpi=""http://schemas.microsoft.com/office/word/2010/wordprocessingInk"" " +
                    @"xmlns:pic=""http://schemas.openxmlformats.org/drawingml/2006/picture"" " +
                    @"xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main"" " +
                    @"xmlns:c=""http://schemas.openxmlformats.org/drawingml/2006/chart"" " +
                    @"xmlns:o=""urn:schemas-microsoft-com:office:office"" " +
                    @"xmlns:v=""urn:schemas-microsoft-com:vml"" " +
                    @"xmlns:w10=""urn:schemas-microsoft-com:office:word"" " +
                    @"xmlns:w14=""http://schemas.microsoft.com/office/word/2010/wordml"" " +
                    @"xmlns:w15=""http://schemas.microsoft.com/office/word/2012/wordml"" " +
                    @"mc:Ignorable=""w14 w15"">" +
                    @"</w:ftr>");
                XElement useFooter = (footer.FirstNode as XElement);
                DocXProperty.SetAttr(useFooter, xmlns.xml, "space", "preserve");
                _blockLevel = 0;
                _currentPart = part;

                HeaderFooter hf = _footers[i];
                WriteBlocks(useFooter, hf.Blocks);
                
                using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    footer.Save(stream);
                    stream.Flush();
                }
            }
        }

        /// <summary>
        /// Creates the footnotes part with the separator (id −1) and continuation separator (id 0)
        /// first, then every collected footnote as id i + 1. Before each note is written, a mark is
        /// put at the start of its first paragraph if one is missing, and it is removed afterwards
        /// so the model is left unchanged.
        /// </summary>
        private void WriteFootnotes()
        {
            Uri partUri = new Uri("/word/footnotes.xml", UriKind.Relative);
            PackagePart part = _package.CreatePart(partUri,
                "application/vnd.openxmlformats-officedocument.wordprocessingml.footnotes+xml", _compressionOption);
            Uri stylesUri = new Uri("footnotes.xml", UriKind.Relative);
            _mainPart.CreateRelationship(stylesUri, TargetMode.Internal,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/footnotes");

            XDocument footnotesPart = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                @"<w:footnotes " +
                @"xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"" " +
                @"xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" " +
                @"xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" " +
                @"xmlns:m=""http://schemas.openxmlformats.org/officeDocument/2006/math"" " +
                @"xmlns:wp=""http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing"" " +
                @"xmlns:wpc=""http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas"" " +
                @"xmlns:wpg=""http://schemas.microsoft.com/office/word/2010/wordprocessingGroup"" " +
                @"xmlns:wps=""http://schemas.microsoft.com/office/word/2010/wordprocessingShape"" " +
                @"xmlns:wpi=""http://schemas.microsoft.com/office/word/2010/wordprocessingInk"" " +
                @"xmlns:pic=""http://schemas.openxmlformats.org/drawingml/2006/picture"" " +
                @"xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main"" " +
                @"xmlns:c=""http://schemas.openxmlformats.org/drawingml/2006/chart"" " +
                @"xmlns:o=""urn:schemas-microsoft-com:office:office"" " +
                @"xmlns:v=""urn:schemas-microsoft-com:vml"" " +
                @"xmlns:w10=""urn:schemas-microsoft-com:office:word"" " +
                @"xmlns:w14=""http://schemas.microsoft.com/office/word/2010/wordml"" " +
                @"xmlns:w15=""http://schemas.microsoft.com/office/word/2012/wordml"" " +
                @"mc:Ignorable=""w14 w15"">" +
                @"</w:footnotes>");

            XElement footnotes = footnotesPart.FirstNode as XElement;
            DocXProperty.SetAttr(footnotes, xmlns.xml, "space", "preserve");

            _currentPart = part;

            XElement separatorFootnote = xmlns.xe_w("footnote");
            footnotes.Add(separatorFootnote);
            DocXProperty.SetAttr(separatorFootnote, xmlns.w, "type", "separator");
            DocXProperty.SetAttr(separatorFootnote, xmlns.w, "id", -1);
            _blockLevel = 0;
            // Separator content comes from document settings and may be empty, giving a footnote
            // with no paragraphs.
            WriteBlocks(separatorFootnote, _document.Settings.FootnoteSeparator);

            XElement continuationSeparatorFootnote = xmlns.xe_w("footnote");
            footnotes.Add(continuationSeparatorFootnote);
            DocXProperty.SetAttr(continuationSeparatorFootnote, xmlns.w, "type", "continuationSeparator");
            DocXProperty.SetAttr(continuationSeparatorFootnote, xmlns.w, "id", 0);
            _blockLevel = 0;
            WriteBlocks(continuationSeparatorFootnote, _document.Settings.FootnoteContinuationSeparator);

            for (int i = 0; i < _footnotes.Count; i++)
            {
                XElement fw = xmlns.xe_w("footnote");
                footnotes.Add(fw);

                DocXProperty.SetAttr(fw, xmlns.w, "id", i + 1);
                _blockLevel = 0;
                Note footnote = _footnotes[i];
                Inline mark = null;

                if (string.IsNullOrEmpty(footnote.CustomMark))
                {
                    // Without a custom mark, a NoteMark is inserted only if the note has none yet.
                    // WriteInlines turns it into footnoteRef.
                    if (!footnote.GetChildElements(true, ElementType.SpecialCharacter).Any(sc => (sc as SpecialCharacter).CharacterType == SpecialCharacterType.NoteMark))
                    {
                        Paragraph pComment = footnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                        if (pComment != null)
                        {
                            SpecialCharacter scFooter = new SpecialCharacter(_document, SpecialCharacterType.NoteMark);
                            scFooter.CharacterFormat = footnote.CharacterFormat.Clone();
                            pComment.Inlines.Insert(0, scFooter);
                            mark = scFooter;
                        }
                    }
                }
                else
                {
                    Paragraph pComment = footnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                    // With a custom mark, a run with the mark's text is inserted only when the
                    // first paragraph does not already start with it.
                    if (pComment != null && pComment.Content.ToString().StartsWith(footnote.CustomMark)==false)
                    {
                        Run run = new Run(_document, footnote.CustomMark);
                        run.CharacterFormat = footnote.CharacterFormat.Clone();
                        pComment.Inlines.Insert(0, run);
                        mark = run;
                    }
                }

                WriteBlocks(fw, footnote.Blocks);

                // The temporary mark is taken out of its collection so saving does not change the
                // document.
                if (mark != null)
                {
                    mark.ParentCollection.Remove(mark);
                }
            }

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                footnotesPart.Save(stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Mirrors WriteFootnotes for endnotes: separators −1 and 0, then each endnote as id i + 1,
        /// with the same temporary mark insertion and removal.
        /// </summary>
        private void WriteEndnotes()
        {
            Uri partUri = new Uri("/word/endnotes.xml", UriKind.Relative);
            PackagePart part = _package.CreatePart(partUri,
                "application/vnd.openxmlformats-officedocument.wordprocessingml.endnotes+xml", _compressionOption);
            Uri stylesUri = new Uri("endnotes.xml", UriKind.Relative);
            _mainPart.CreateRelationship(stylesUri, TargetMode.Internal,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/endnotes");

            XDocument endnotesPart = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                @"<w:endnotes " +
                @"xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"" " +
                @"xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" " +
                @"xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" " +
                @"xmlns:m=""http://schemas.openxmlformats.org/officeDocument/2006/math"" " +
                @"xmlns:wp=""http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing"" " +
                @"xmlns:wpc=""http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas"" " +
                @"xmlns:wpg=""http://schemas.microsoft.com/office/word/2010/wordprocessingGroup"" " +
                @"xmlns:wps=""http://schemas.microsoft.com/office/word/2010/wordprocessingShape"" " +
                @"xmlns:wpi=""http://schemas.microsoft.com/office/word/2010/wordprocessingInk"" " +
                @"xmlns:pic=""http://schemas.openxmlformats.org/drawingml/2006/picture"" " +
                @"xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main"" " +
                @"xmlns:c=""http://schemas.openxmlformats.org/drawingml/2006/chart"" " +
                @"xmlns:o=""urn:schemas-microsoft-com:office:office"" " +
                @"xmlns:v=""urn:schemas-microsoft-com:vml"" " +
                @"xmlns:w10=""urn:schemas-microsoft-com:office:word"" " +
                @"xmlns:w14=""http://schemas.microsoft.com/office/word/2010/wordml"" " +
                @"xmlns:w15=""http://schemas.microsoft.com/office/word/2012/wordml"" " +
                @"mc:Ignorable=""w14 w15"">" +
                @"</w:endnotes>");

            XElement endnotes = endnotesPart.FirstNode as XElement;
            DocXProperty.SetAttr(endnotes, xmlns.xml, "space", "preserve");

            _currentPart = part;

            XElement separatorEndnote = xmlns.xe_w("endnote");
            endnotes.Add(separatorEndnote);
            DocXProperty.SetAttr(separatorEndnote, xmlns.w, "type", "separator");
            DocXProperty.SetAttr(separatorEndnote, xmlns.w, "id", -1);
            _blockLevel = 0;
            WriteBlocks(separatorEndnote, _document.Settings.EndnoteSeparator);

            XElement continuationSeparatorEndnote = xmlns.xe_w("endnote");
            endnotes.Add(continuationSeparatorEndnote);
            DocXProperty.SetAttr(continuationSeparatorEndnote, xmlns.w, "type", "continuationSeparator");
            DocXProperty.SetAttr(continuationSeparatorEndnote, xmlns.w, "id", 0);
            _blockLevel = 0;
            WriteBlocks(continuationSeparatorEndnote, _document.Settings.EndnoteContinuationSeparator);

            for (int i = 0; i < _endnotes.Count; i++)
            {
                XElement fw = xmlns.xe_w("endnote");
                endnotes.Add(fw);

                DocXProperty.SetAttr(fw, xmlns.w, "id", i + 1);
                _blockLevel = 0;

                Note endnote = _endnotes[i];
                Inline mark = null;

                if (string.IsNullOrEmpty(endnote.CustomMark))
                {
                    if (!endnote.GetChildElements(true, ElementType.SpecialCharacter).Any(sc => (sc as SpecialCharacter).CharacterType == SpecialCharacterType.NoteMark))
                    {
                        Paragraph pComment = endnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                        if (pComment != null)
                        {
                            SpecialCharacter scEndnote = new SpecialCharacter(_document, SpecialCharacterType.NoteMark);
                            scEndnote.CharacterFormat = endnote.CharacterFormat.Clone();
                            pComment.Inlines.Insert(0, scEndnote);
                            mark = scEndnote;
                        }
                    }
                }
                else
                {
                    Paragraph pComment = endnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                    if (pComment != null && pComment.Content.ToString().StartsWith(endnote.CustomMark)==false)
                    {
                        Run run = new Run(_document, endnote.CustomMark);
                        run.CharacterFormat = endnote.CharacterFormat.Clone();
                        pComment.Inlines.Insert(0, run);
                        mark = run;
                    }
                }

                WriteBlocks(fw, endnote.Blocks);

                if (mark != null)
                {
                    mark.ParentCollection.Remove(mark);
                }
            }

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                endnotesPart.Save(stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes every part except the main document, after the body has filled the shared lists.
        /// Styles come first because they can add numbering entries. Headers and footers come
        /// before notes because they can add notes. Settings come after notes because it checks the
        /// note counts.
        /// </summary>
        private void WriteParts()
        {
            WriteStyles();

            if (_numbering.Count > 0)
            {
                WriteNumbering();
            }

            if (_headers.Count > 0)
                WriteHeaders();

            if (_footers.Count > 0)
                WriteFooters();

            // Both note parts are created once either kind exists, so settings can always cite
            // separator ids in both.
            if (_footnotes.Count > 0 || _endnotes.Count > 0)
            {
                WriteFootnotes();
                WriteEndnotes();
            }

            WriteSettings();
            WriteCoreProperties();
            WriteAppProperties();
            WriteCustomProperties();
        }

        /// <summary>
        /// Saves the document to stream. With preserved docx bytes, it opens a copy of them, adds a
        /// new body to the existing main part's XML, writes the other parts, and copies the whole
        /// package out. Otherwise it builds a new package directly on the output stream. The cast
        /// requires options to be DocxSaveOptions.
        /// </summary>
        public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            _document = document;
            _options = (DocxSaveOptions)options;

            // The lists hold ids from earlier saves and must be emptied, or numIds, header names
            // and note ids would continue from the previous run.
            _numbering.Clear();
            _numberingInStyles.Clear();
            _headers.Clear();
            _footers.Clear();

            _footnotes.Clear();
            _endnotes.Clear();

            _drawingMLObjectId = 1;

            // Preserved bytes are copied into a MemoryStream so the package can be opened for read
            // and write without touching the stored array.
            if (document.Preservation.DocxData != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(document.Preservation.DocxData, 0, document.Preservation.DocxData.Length);

                    using (_package = Package.Open(ms, FileMode.Open, FileAccess.ReadWrite))
                    {
                        // The main part is found by its content type, ignoring case.
                        _mainPart = _package.GetParts().Where(p => p.ContentType.Equals(
                            "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml",
                            StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();

                        if (_mainPart == null)
                        {
                            // Without a main document part there is nowhere to write the body, so
                            // the save fails.
                            throw new IOException();
                        }

                        using (Stream tempDoc = _mainPart.GetStream(FileMode.Open, FileAccess.ReadWrite))
                        {
                            XDocument template;
                            XmlReaderSettings readerSettings = new XmlReaderSettings();
                            // DTD processing is ignored and no resolver is set, so loading the
                            // preserved XML does not fetch external resources.
                            readerSettings.DtdProcessing = DtdProcessing.Ignore;
                            readerSettings.XmlResolver = null;
                            using (XmlReader reader = XmlReader.Create(tempDoc, readerSettings))
                            {
                                template = XDocument.Load(reader);
                            }
                            
                            DocXProperty.SetAttr(template.Root, xmlns.xml, "space", "preserve");

                            // A new body is appended to the preserved root and filled like a fresh
                            // document.
                            XElement bodyElement = xmlns.xe_w("body");
                            template.Root.Add(bodyElement);
                            WriteDocument(bodyElement);

                            // The stream is cut to zero before saving, so a shorter result leaves
                            // no trailing bytes from the old content.
                            tempDoc.SetLength(0);
                            template.Save(tempDoc);
                            tempDoc.Flush();
                        }

                        WriteParts();
                    }

                    // The package is disposed before this line, which writes its contents into the
                    // MemoryStream; only then is the full package copied to the output.
                    ms.WriteTo(stream);
                }
            }
            else
            {
                // Without preserved data the package is written straight to the caller's stream
                // and finished when the using block disposes it.
                using (_package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
                {
                    // Create Content
                    Uri partUri = new Uri("/word/document.xml", UriKind.Relative);
                    _mainPart = _package.CreatePart(partUri,
                        "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml",
                        _compressionOption);
                    // The package-level officeDocument relationship is what lets readers find the
                    // main part.
                    _package.CreateRelationship(_mainPart.Uri, TargetMode.Internal,
                        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");

                    XDocument template = XDocument.Parse(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                        @"<w:document " +
                        @"xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"" " +
                        @"xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" " +
                        @"xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" " +
                        @"xmlns:m=""http://schemas.openxmlformats.org/officeDocument/2006/math"" " +
                        @"xmlns:wp=""http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing"" " +
                        @"xmlns:wpc=""http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas"" " +
                        @"xmlns:wpg=""http://schemas.microsoft.com/office/word/2010/wordprocessingGroup"" " +
                        @"xmlns:wps=""http://schemas.microsoft.com/office/word/2010/wordprocessingShape"" " +
                        @"xmlns:wpi=""http://schemas.microsoft.com/office/word/2010/wordprocessingInk"" " +
                        @"xmlns:pic=""http://schemas.openxmlformats.org/drawingml/2006/picture"" " +
                        @"xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main"" " +
                        @"xmlns:c=""http://schemas.openxmlformats.org/drawingml/2006/chart"" " +
                        @"xmlns:o=""urn:schemas-microsoft-com:office:office"" " +
                        @"xmlns:v=""urn:schemas-microsoft-com:vml"" " +
                        @"xmlns:w10=""urn:schemas-microsoft-com:office:word"" " +
                        @"xmlns:w14=""http://schemas.microsoft.com/office/word/2010/wordml"" " +
                        @"xmlns:w15=""http://schemas.microsoft.com/office/word/2012/wordml"" " +
                        @"mc:Ignorable=""w14 w15"">" +
                        @"<w:body></w:body>" +
                        @"</w:document>");
                    XElement document1 = (template.FirstNode as XElement);
                    DocXProperty.SetAttr(document1, xmlns.xml, "space", "preserve");
                    // The template's only child is the empty body, which WriteDocument fills.
                    XElement body = (document1.FirstNode as XElement);

                    WriteDocument(body);

                    using (Stream tempDoc = _mainPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
                    {
                        template.Save(tempDoc);
                        tempDoc.Flush();
                    }

                    WriteParts();
                }
            }
        }

        /// <summary>
        /// Creates the shared collections once; SaveDocument clears them at the start of each save.
        /// </summary>
        public DocXWriter()
        {
            _numbering = new List<ListFormat>();
            _numberingInStyles = new Dictionary<ListLevelFormat, ParagraphStyle>();
            _headers = new List<HeaderFooter>();
            _footers = new List<HeaderFooter>();

            _footnotes = new List<Note>();
            _endnotes = new List<Note>();

            _nfi = new NumberFormatInfo();
            // Only the decimal separator is changed from the NumberFormatInfo default, so doubles
            // always use '.'.
            _nfi.NumberDecimalSeparator = ".";
        }
	}
}
