/*
 * Builds WordprocessingML property elements for a DOCX package from the document model's formats:
 * run properties, paragraph properties, numbering levels, borders, shading and table-cell
 * properties. Each Write overload reads only a format's direct data, meaning values set on that
 * object rather than inherited ones, and appends child elements through the DocXProperty helpers.
 * Point values are converted to twips or half-points on the way. Paragraph property writing also
 * registers list formats in listFormats, whose 1-based position becomes the numId, and records
 * paragraph-style list levels in listLevelStyles, which the list-level writer reads later.
 * Paragraphs and styles therefore have to be written before the numbering levels for those links
 * to appear, and every font name met along the way is collected into usedFonts.
 */
namespace PrivovanSoft.Document.DocX
{
    using TableWidth = PrivovanSoft.Document.Tables.TableWidth;
    using TableWidthUnit = PrivovanSoft.Document.Tables.TableWidthUnit;

    internal partial class DocXWriter : IDocumentWriter
    {
        System.IO.Packaging.Package package;
        System.IO.Packaging.PackagePart documentPart;
        System.IO.Packaging.PackagePart currentPart;
        DocumentCore document;
        DocxSaveOptions saveOptions;
        /// <summary>
        /// Number format built in the constructor with an explicitly set decimal separator, so it
        /// does not depend on the current culture.
        /// </summary>
        System.Globalization.NumberFormatInfo numberFormat;
        int idCounter;
        Section currentSection;
        /// <summary>
        /// List formats registered while writing paragraph properties; an entry at index i is
        /// referred to in the XML as numId i + 1, so the order of this list must not change once
        /// ids have been emitted.
        /// </summary>
        System.Collections.Generic.List<ListFormat> listFormats;
        /// <summary>
        /// Maps a list level to the paragraph style whose own list uses that level, so the level
        /// can carry a pStyle link back to the style.
        /// </summary>
        System.Collections.Generic.Dictionary<ListLevelFormat, ParagraphStyle> listLevelStyles;
        System.Collections.Generic.List<HeaderFooter> headers;
        System.Collections.Generic.List<HeaderFooter> footers;
        System.Collections.Generic.List<Note> footnotes;
        System.Collections.Generic.List<Note> endnotes;
        System.Collections.Generic.Dictionary<Comment, object[]> comments;
        int noteCounter;
        int commentCounter;
        RevisionGroup currentRevisionGroup;
        int revisionCounter;
        int revisionGroupCounter;
        System.Collections.Generic.Dictionary<RevisionGroup, string> revisionGroupIds;
        System.Collections.Generic.Dictionary<string, byte[]> binaryData;
        /// <summary>
        /// Font names are stored lower-cased, so names differing only in case count as one font.
        /// </summary>
        System.Collections.Generic.HashSet<string> usedFonts;

        /// <summary>
        /// Creates the collections shared across all Write calls; a single instance accumulates
        /// list, font and revision state for one save.
        /// </summary>
        public DocXWriter()
        {
            listFormats = new System.Collections.Generic.List<ListFormat>();
            listLevelStyles = new System.Collections.Generic.Dictionary<ListLevelFormat, ParagraphStyle>();
            headers = new System.Collections.Generic.List<HeaderFooter>();
            footers = new System.Collections.Generic.List<HeaderFooter>();
            footnotes = new System.Collections.Generic.List<Note>();
            endnotes = new System.Collections.Generic.List<Note>();
            comments = new System.Collections.Generic.Dictionary<Comment, object[]>();

            numberFormat = new System.Globalization.NumberFormatInfo();
            numberFormat.NumberDecimalSeparator = t.afc(946294539); // "."

            revisionGroupIds = new System.Collections.Generic.Dictionary<RevisionGroup, string>();
            revisionCounter = 0;
            revisionGroupCounter = 0;

            binaryData = new System.Collections.Generic.Dictionary<string, byte[]>();
            usedFonts = new System.Collections.Generic.HashSet<string>();

            this.documentPart = null;
        }

        /// <summary>
        /// Appends one child per supported border type that has a custom value; types without a
        /// value are skipped, so an element with no custom borders stays empty and callers check
        /// HasElements.
        /// </summary>
        void Write(System.Xml.Linq.XElement xe, MultipleBorders borders)
        {
            foreach (var type in borders.SupportedBorderTypes)
            {
                System.Nullable<SingleBorder> b = borders.GetCustomBorder(type);
                if (!b.HasValue)
                    continue;

                System.Xml.Linq.XElement xb = null;
                switch (type)
                {
                    case SingleBorderType.Left: xb = xmlns.xe_w(t.afc(946246100)); break; // "left"
                    case SingleBorderType.Top: xb = xmlns.xe_w(t.afc(946246113)); break; // "top"
                    case SingleBorderType.Right: xb = xmlns.xe_w(t.afc(946156677)); break; // "right"
                    case SingleBorderType.Bottom: xb = xmlns.xe_w(t.afc(946307976)); break; // "bottom"
                    // The same model border maps to "between" inside paragraph borders (pBdr) and
                    // to "insideH" elsewhere, such as cell borders; the choice depends on the
                    // parent element's local name, so the caller must name the element before
                    // calling.
                    case SingleBorderType.InsideHorizontal:
                        if (xe.Name.LocalName == t.afc(945977635)) // "pBdr"
                        { xb = xmlns.xe_w(t.afc(946323121)); break; } // "between"
                        else { xb = xmlns.xe_w(t.afc(945978092)); break; } // "insideH"
                    case SingleBorderType.InsideVertical: xb = xmlns.xe_w(t.afc(945978110)); break; // "bar"
                    case SingleBorderType.DiagonalDown: xb = xmlns.xe_w(t.afc(945977992)); break; // "tl2br"
                    case SingleBorderType.DiagonalUp: xb = xmlns.xe_w(t.afc(945978004)); break; // "tr2bl"
                    // Border types not handled above produce no element at all rather than an
                    // unnamed one.
                    default: continue;
                }

                DocXProperty.SetComplexAttr(xb, xmlns.w, (SingleBorder)b);
                xe.Add(xb);
            }
        }

        /// <summary>
        /// Writes a colour with transparency as a child element in the w14 namespace; an empty
        /// colour writes nothing at all.
        /// </summary>
        void Write(System.Xml.Linq.XElement xe, Color color)
        {
            if (color.IsEmpty)
                return;

            System.Xml.Linq.XElement thm = xmlns.xe(t.afc(946254627), xmlns.w14);
            xe.Add(thm);
            DocXProperty.SetValAttr(thm, xmlns.w14, (System.Nullable<Color>)color);
            System.Xml.Linq.XElement iwt = xmlns.xe(t.afc(946253680), xmlns.w14); // "alpha"
            thm.Add(iwt);
            // Converts the 0–255 alpha into a transparency figure on a 0–100000 scale. For A =
            // 128: 128 / 255 * 100000 = 50196.07, truncated to 50196, giving 100000 - 50196 =
            // 49804. A = 255 gives 0 and A = 0 gives 100000.
            int calpha = (100000 - (int)(color.A / 255.0 * 100000.0));
            DocXProperty.SetValAttr(iwt, xmlns.w14, calpha);
        }

        /// <summary>
        /// Records a font name as used; a null name would throw here, but callers check
        /// IsNullOrEmpty first.
        /// </summary>
        void Write(string name)
        {
            this.usedFonts.Add(name.ToLowerInvariant());
        }

        /// <summary>
        /// Returns an rPr element that may be empty; callers add it only when it has children. Each
        /// property is written only when its nullable direct value is set, so inherited values are
        /// not repeated.
        /// </summary>
        System.Xml.Linq.XElement Write(CharacterFormat characterFormat, Revision revision)
        {
            System.Xml.Linq.XElement propsEl = xmlns.xe_w(t.afc(946182803)); // "rPr"

            // The style reference is taken from the format object itself, not from its direct
            // data.
            if (characterFormat.Style != null)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945979198), // "rStyle"
                    characterFormat.Style.Name);

            if (revision != null)
                Write(propsEl, revision);


            CharacterFormatData d = characterFormat.GetDirectData();

            // A set but empty background colour writes no shading; otherwise a shd element with
            // val "clear" carries the colour in its fill attribute.
            if (d.BackgroundColor.HasValue)
                if (!d.BackgroundColor.Value.IsEmpty)
                    DocXProperty.SetAttr(
                        DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945978041), t.afc(945971649)), // "shd" "clear"
                        xmlns.w, t.afc(946242480), (System.Nullable<Color>)d.BackgroundColor.Value); // "fill"

            // Bold and italic are each written twice with the same value, once for regular text
            // and once for complex-script text ("bCs", "iCs").
            if (d.Bold.HasValue)
            {
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946238791), (bool)d.Bold.Value); // "b"
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945968905), (bool)d.Bold.Value); // "bCs"
            }

            if (d.Border.HasValue)
                DocXProperty.AddComplexProperty(propsEl, xmlns.w, t.afc(945979234), d.Border.Value); // "bdr"

            if (d.AllCaps.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945979240), (bool)d.AllCaps.Value); // "caps"

            if (d.FontColor.HasValue)
            {
                if (!d.FontColor.Value.IsEmpty)
                {
                    // Only a fully opaque colour fits the plain color element. Any other alpha
                    // goes through textFill/solidFill, where the colour writer adds the
                    // transparency child.
                    if (d.FontColor.Value.A == 255) // Solid color
                    {
                        DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946321224), (System.Nullable<Color>)d.FontColor.Value); // "color"
                    }
                    else
                    {
                        System.Xml.Linq.XElement styleEl = xmlns.xe(t.afc(945979165), xmlns.w14); // "textFill"
                        propsEl.Add(styleEl);

                        System.Xml.Linq.XElement ssi = xmlns.xe(t.afc(946212508), xmlns.w14); // "solidFill"
                        styleEl.Add(ssi);

                        Write(ssi, d.FontColor.Value);
                    }
                }
            }

            if (d.DoubleStrikethrough.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945979253), (bool)d.DoubleStrikethrough.Value); // "dstrike"

            // All font-name attributes go on one rFonts element, which is added only if at least
            // one attribute was set.
            System.Xml.Linq.XElement cwt = xmlns.xe_w(t.afc(945979143)); // "rFonts"
            if (!string.IsNullOrEmpty(d.FontNameASCII))
            {
                DocXProperty.SetAttr(cwt, xmlns.w, t.afc(945979389), d.FontNameASCII); // "ascii"
                Write(d.FontNameASCII);
            }
            if (!string.IsNullOrEmpty(d.FontNameHighANSI))
            {
                DocXProperty.SetAttr(cwt, xmlns.w, t.afc(945979288), d.FontNameHighANSI); // "hAnsi"
                Write(d.FontNameHighANSI);
            }
            if (!string.IsNullOrEmpty(d.FontNameComplexScript))
            {
                DocXProperty.SetAttr(cwt, xmlns.w, t.afc(946273143), d.FontNameComplexScript); // "cs"
                Write(d.FontNameComplexScript);
            }
            if (!string.IsNullOrEmpty(d.FontNameEastAsian))
            {
                DocXProperty.SetAttr(cwt, xmlns.w, t.afc(945973469), d.FontNameEastAsian); // "eastAsia"
                Write(d.FontNameEastAsian);
            }
            // A hint equal to FontHint.Default is left out.
            if (d.FontHint.HasValue)
                if (d.FontHint.Value != FontHint.Default)
                    DocXProperty.SetAttr(cwt, xmlns.w, t.afc(945978442), d.FontHint); // "hint"
            if (cwt.HasAttributes)
                propsEl.Add(cwt);

            if (d.Hidden.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945979154), (bool)d.Hidden.Value); // "vanish"

            if (d.HighlightColor.HasValue)
            {
                if (!d.HighlightColor.Value.IsEmpty)
                    DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946273115), (HighlightColor)d.HighlightColor.Value); // "highlight"
            }

            if (d.Italic.HasValue)
            {
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946294977), (bool)d.Italic.Value); // "i"
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945968919), (bool)d.Italic.Value); // "iCs"
            }

            // Kerning is written in half-points and only when positive; for example, 10.5 pt
            // becomes 21.
            if (d.Kerning.HasValue)
                if (d.Kerning.Value > 0)
                    DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946263640), (int)(d.Kerning.Value * 2)); // "kern"

            if (!string.IsNullOrEmpty(d.Language))
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946232792), d.Language); // "lang"

            if (d.Outline.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946097560), (bool)d.Outline.Value); // "outline"

            // Position is also in half-points and may be negative; for example, -3 pt gives -6.
            // The int cast truncates toward zero, so 1.3 pt becomes 2.
            if (d.Position.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946183503), (int)(d.Position.Value * 2)); // "position"

            if (d.RightToLeft.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946273077), (bool)d.RightToLeft.Value); // "rtl"

            if (d.Scaling.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946225602), // "w"
                    d.Scaling.Value.ToString());

            // Font size is stored in half-points for both scripts. For example, 11.5 pt gives 23,
            // and 10.25 pt gives 20.5, truncated to 20.
            if (d.Size.HasValue)
            {
                int hps = (int)(d.Size.Value * 2);
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946263622), hps); // "sz"
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945968925), hps); // "szCs"
            }


            if (d.SmallCaps.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945979182), (bool)d.SmallCaps.Value); // "smallCaps"

            // Character spacing is converted from points to twips, where 1 pt is 20 twips; 1.5 pt
            // becomes 30.
            if (d.Spacing.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945977815), // "spacing"
                    (int)LengthUnitConverter.FromPoint(d.Spacing.Value, LengthUnit.Twip));

            if (d.Strikethrough.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946263629), (bool)d.Strikethrough.Value); // "strike"


            // Subscript takes precedence, so when both flags are true only the subscript vertAlign
            // is written.
            if (d.Subscript.HasValue && d.Subscript.Value == true)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946182809), SubSuperScript.Subscript); // "vertAlign"
            else if (d.Superscript.HasValue && d.Superscript.Value == true)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(946182809), SubSuperScript.Superscript); // "vertAlign"


            // A u element is created when either the style or the colour is set. If only an empty
            // colour is set, the element is still added, with no attributes.
            if (d.UnderlineStyle.HasValue || d.UnderlineColor.HasValue)
            {
                System.Xml.Linq.XElement ue = xmlns.xe_w(t.afc(946294555)); // "u"

                if (d.UnderlineStyle.HasValue)
                    DocXProperty.SetValAttr(ue, xmlns.w, (System.Nullable<UnderlineType>)d.UnderlineStyle.Value);

                if (d.UnderlineColor.HasValue)
                    if (!d.UnderlineColor.Value.IsEmpty)
                        DocXProperty.SetAttr(ue, xmlns.w, t.afc(946321224), (System.Nullable<Color>)d.UnderlineColor.Value); // "color"

                propsEl.Add(ue);
            }

            return propsEl;
        }

        /// <summary>
        /// Returns a pPr element holding optional run properties, numbering, the style, the frame,
        /// borders, tabs and direct paragraph values, in that order. Callers pass null for any
        /// parts they lack, as the list-level writer does.
        /// </summary>
        System.Xml.Linq.XElement Write(
          ParagraphFormat paragraphFormat,
          CharacterFormat fontStyleFormat,
          ListFormat listFormat,
          Revision revision)
        {
            // Wraps the list format so that the FindLastIndex lambda below can capture it.
            var writerInfo = new { listFormat = listFormat };

            System.Xml.Linq.XElement propsEl = xmlns.xe_w(t.afc(946262286)); // "pPr"


            if (fontStyleFormat != null)
            {
                // The nested rPr is added only when it has children, which keeps empty elements
                // out of the output.
                System.Xml.Linq.XElement rPrEl = Write(fontStyleFormat, revision);
                if (rPrEl.HasElements)
                    propsEl.Add(rPrEl);
            }

            if (writerInfo.listFormat != null)
            {
                // Numbering output depends on what owns the list format: a paragraph or a
                // paragraph style. For any other owner, no numPr is written.
                if (writerInfo.listFormat.Resolving is Paragraph)
                {
                    Paragraph p = (Paragraph)writerInfo.listFormat.Resolving;

                    if (p.ListFormat.IsList)
                    {
                        // An inherited list format writes no numPr, because the numbering comes
                        // from the paragraph's style.
                        if (!p.ListFormat.IsInherited)
                        {
                            System.Xml.Linq.XElement numPrEl = xmlns.xe_w(t.afc(945977623)); // "numPr"
                            propsEl.Add(numPrEl);

                            DocXProperty.AddValProperty(numPrEl, xmlns.w, t.afc(945979106), writerInfo.listFormat.ListLevelNumber); // "ilvl"

                            int id = -1;
                            // When the level has no direct overrides, the code reuses the last
                            // registered format that is either the same object or has an equal
                            // OverrideSignature. When it has overrides, the search is skipped and
                            // a new entry is always registered.
                            if (!writerInfo.listFormat.ListLevelFormat.GetDirectData().HasOverrides()) // if we can't override a numbering, we must search for a proper one
                                id = this.listFormats.FindLastIndex(x => writerInfo.listFormat == x || writerInfo.listFormat.OverrideSignature == x.OverrideSignature);
                            // numId is 1-based. A new entry takes the new Count; a match at index
                            // 2 becomes numId 3.
                            if (id == -1)
                            {
                                this.listFormats.Add(writerInfo.listFormat);
                                id = this.listFormats.Count;
                            }
                            else
                            {
                                id++;
                            }
                            DocXProperty.AddValProperty(numPrEl, xmlns.w, t.afc(945979094), // "numId"
                                id);
                        }
                    }
                    else
                    {
                        // A paragraph that is not itself a list but whose style is writes ilvl 0
                        // and numId 0; in WordprocessingML, numId 0 removes the numbering the
                        // style would otherwise apply.
                        if (p.ParagraphFormat.Style != null)
                        {
                            if (p.ParagraphFormat.Style.ListFormat.IsList)
                            {
                                System.Xml.Linq.XElement numPrEl = xmlns.xe_w(t.afc(945977623)); // "numPr"
                                propsEl.Add(numPrEl);

                                DocXProperty.AddValProperty(numPrEl, xmlns.w, t.afc(945979106), 0); // "ilvl"
                                DocXProperty.AddValProperty(numPrEl, xmlns.w, t.afc(945979094), 0); // "numId"
                            }
                        }
                    }
                }
                else if (writerInfo.listFormat.Resolving is ParagraphStyle)
                {
                    ParagraphStyle ps = (ParagraphStyle)writerInfo.listFormat.Resolving;

                    // A style with its own, non-inherited list format always registers a new
                    // entry, so its numId equals the list's Count right after the Add.
                    if (!ps.ListFormat.IsInherited && ps.ListFormat.IsList)
                    {
                        System.Xml.Linq.XElement numPrEl = xmlns.xe_w(t.afc(945977623)); // "numPr"
                        propsEl.Add(numPrEl);
                        this.listFormats.Add(writerInfo.listFormat);

                        DocXProperty.AddValProperty(numPrEl, xmlns.w, t.afc(945979106), ps.ListFormat.ListLevelNumber); // "ilvl"
                        DocXProperty.AddValProperty(numPrEl, xmlns.w, t.afc(945979094), this.listFormats.Count); // "numId"

                        // Links the style's current level to the style, so the later list-level
                        // output with start set emits pStyle for it; this indexing assumes
                        // ListLevelNumber is within ListLevelFormats.
                        this.listLevelStyles[ps.ListFormat.Style.ListLevelFormats[ps.ListFormat.ListLevelNumber]] = ps;
                    }
                }
            }


            if (paragraphFormat.Style != null)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945978947), // "pStyle"
                    paragraphFormat.Style.Name);

            // Frame properties are written only when the format belongs to a paragraph marked as a
            // frame.
            if (paragraphFormat.Resolving is Paragraph && (((Paragraph)paragraphFormat.Resolving) as Paragraph).FrameFormat.IsFrame)
            {
                // "framePr"
                TextFrameFormat frame = (((Paragraph)paragraphFormat.Resolving) as Paragraph).FrameFormat;
                System.Xml.Linq.XElement framePr = xmlns.xe_w(t.afc(945977605));
                propsEl.Add(framePr);
                DocXProperty.SetAttr(framePr, xmlns.w, t.afc(945978984),   // "dropCap"
                            (System.Nullable<DropCapPosition>)frame.DropCapPosition);
                DocXProperty.SetAttr(framePr, xmlns.w, t.afc(945979002),      // "lines"
                            frame.LinesToDrop);
                DocXProperty.SetAttr(framePr, xmlns.w, t.afc(945973672), // "hRule"
                            (System.Nullable<HeightRule>)frame.HeightRule);
                DocXProperty.SetAttr(framePr, xmlns.w, t.afc(945978886), // "vAnchor"
                           (PrivovanSoft.Document.ST_VAnchor?)frame.VerticalPosition.RelativeTo);
                DocXProperty.SetAttr(framePr, xmlns.w, t.afc(945978896), // "hAnchor"
                         (PrivovanSoft.Document.ST_HAnchor?)frame.HorizontalPosition.RelativeTo);
                // An aligned position writes only the alignment attribute; otherwise the offset is
                // written in twips, for example 36 pt as 720.
                if (frame.VerticalPosition.PositionType == VerticalPositionType.Aligned)
                {
                    DocXProperty.SetAttr(framePr, xmlns.w, t.afc(945978914), // "yAlign"
                           (System.Nullable<VerticalPositionType>)frame.VerticalPosition.PositionType);
                }
                else
                {
                    DocXProperty.SetAttr(framePr, xmlns.w, t.afc(946258422), // "y"
                        (int)LengthUnitConverter.FromPoint(frame.VerticalPosition.Value, LengthUnit.Twip));
                }

                if (frame.HorizontalPosition.PositionType == HorizontalPositionType.Aligned)
                {
                    DocXProperty.SetAttr(framePr, xmlns.w, t.afc(945978925), // "xAlign"
                           (System.Nullable<HorizontalPositionType>)frame.HorizontalPosition.PositionType);
                }
                else
                {
                    DocXProperty.SetAttr(framePr, xmlns.w, t.afc(946286636), // "x"
                        (int)LengthUnitConverter.FromPoint(frame.HorizontalPosition.Value, LengthUnit.Twip));
                }
                DocXProperty.SetAttr(framePr, xmlns.w, t.afc(946225602), // "w"
                    (int)LengthUnitConverter.FromPoint(frame.Size.Width, LengthUnit.Twip));
                DocXProperty.SetAttr(framePr, xmlns.w, t.afc(946205487), // "h"
                    (int)LengthUnitConverter.FromPoint(frame.Size.Height, LengthUnit.Twip));
                // The DOCX frame has one horizontal and one vertical gap, so the larger of each
                // opposing pair is used. With Left 6 pt and Right 9 pt, hSpace is 9 pt, which is
                // 180 twips.
                DocXProperty.SetAttr(framePr, xmlns.w, t.afc(945978936),
                    (int)LengthUnitConverter.FromPoint(System.Math.Max(frame.DistanceFromText.Left, frame.DistanceFromText.Right), LengthUnit.Twip));// "hSpace"
                DocXProperty.SetAttr(framePr, xmlns.w, t.afc(945979083),
                    (int)LengthUnitConverter.FromPoint(System.Math.Max(frame.DistanceFromText.Top, frame.DistanceFromText.Bottom), LengthUnit.Twip));// "vSpace"
            }

            // The pBdr element is named before the border writer runs, because that name selects
            // "between" for inside horizontal borders.
            if (paragraphFormat.Borders.HasCustomBorders)
            {
                System.Xml.Linq.XElement xebs = xmlns.xe_w(t.afc(945977635)); // "pBdr"
                Write(xebs, paragraphFormat.Borders);
                if (xebs.HasElements)
                    propsEl.Add(xebs);
            }

            // Only custom tab stops are written, each as a tab element whose attributes come from
            // SetComplexAttr.
            if (paragraphFormat.Tabs.HasCustomTabs)
            {
                System.Xml.Linq.XElement tabsEl = xmlns.xe_w(t.afc(945978958)); // "tabs"

                foreach (TabStop ts in paragraphFormat.Tabs.GetCustomTabs())
                {
                    System.Xml.Linq.XElement tabEl = xmlns.xe_w(t.afc(945972467)); // "tab"
                    DocXProperty.SetComplexAttr(tabEl, xmlns.w, ts);
                    tabsEl.Add(tabEl);
                }

                if (tabsEl.HasElements)
                    propsEl.Add(tabsEl);
            }




            // The values below come from direct data, so inherited paragraph settings are not
            // repeated here.
            ParagraphFormatData d = paragraphFormat.GetDirectData();

            if (d.Alignment.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945978034), d.Alignment.Value); // "jc"

            if (d.BackgroundColor.HasValue)
                if (!d.BackgroundColor.Value.IsEmpty)
                    DocXProperty.SetAttr(
                        DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945978041), t.afc(945971649)), // "shd" "clear"
                        xmlns.w, t.afc(946242480), (System.Nullable<Color>)d.BackgroundColor.Value); // "fill"

            if (d.KeepLinesTogether.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945977640), (bool)d.KeepLinesTogether.Value); // "keepLines"

            if (d.KeepWithNext.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945977656), (bool)d.KeepWithNext.Value); // "keepNext"


            // One ind element carries all indentations. A special indentation below zero is a
            // hanging indent, written as a positive number: -18 pt becomes -360 twips, negated to
            // 360. Zero or more is written as firstLine.
            if (d.SpecialIndentation.HasValue || d.LeftIndentation.HasValue || d.RightIndentation.HasValue)
            {
                System.Xml.Linq.XElement inde = xmlns.xe_w(t.afc(945977801)); // "ind"

                if (d.SpecialIndentation.HasValue)
                {
                    if (d.SpecialIndentation.Value < 0)
                        DocXProperty.SetAttr(inde, xmlns.w, t.afc(945979119), // "hanging"
                            -(int)LengthUnitConverter.FromPoint(d.SpecialIndentation.Value, LengthUnit.Twip));
                    else
                        DocXProperty.SetAttr(inde, xmlns.w, t.afc(945979129), // "firstLine"
                            (int)LengthUnitConverter.FromPoint(d.SpecialIndentation.Value, LengthUnit.Twip));
                }

                if (d.LeftIndentation.HasValue)
                    DocXProperty.SetAttr(inde, xmlns.w, t.afc(946246100), // "left"
                        (int)LengthUnitConverter.FromPoint(d.LeftIndentation.Value, LengthUnit.Twip));

                if (d.RightIndentation.HasValue)
                    DocXProperty.SetAttr(inde, xmlns.w, t.afc(946156677), // "right"
                        (int)LengthUnitConverter.FromPoint(d.RightIndentation.Value, LengthUnit.Twip));

                propsEl.Add(inde);
            }


            // A spacing element is created only if before, after or line spacing is set; the
            // autospacing flags alone do not trigger it, but are added when it exists.
            if (d.SpaceBefore.HasValue || d.SpaceAfter.HasValue || d.LineSpacing.HasValue)
            {
                System.Xml.Linq.XElement spac = xmlns.xe_w(t.afc(945977815)); // "spacing"

                if (d.SpaceBefore.HasValue)
                    DocXProperty.SetAttr(spac, xmlns.w, t.afc(945979017), // "before"
                        (int)LengthUnitConverter.FromPoint(d.SpaceBefore.Value, LengthUnit.Twip));
                if (d.BeforeAutospacing.HasValue)
                    DocXProperty.SetAttr(spac, xmlns.w, t.afc(945979028), // "beforeAutospacing"
                        d.BeforeAutospacing.Value);

                if (d.SpaceAfter.HasValue)
                    DocXProperty.SetAttr(spac, xmlns.w, t.afc(945979052), // "after"
                        (int)LengthUnitConverter.FromPoint(d.SpaceAfter.Value, LengthUnit.Twip));
                if (d.AfterAutospacing.HasValue)
                    DocXProperty.SetAttr(spac, xmlns.w, t.afc(945979064), // "afterAutospacing"
                        d.AfterAutospacing.Value);

                if (d.LineSpacing.HasValue)
                {
                    int line = 0;
                    // When no rule is set, Multiple is assumed and written as lineRule. Multiple
                    // spacing is a factor of 240 twips per line, so 1.15 becomes 276; any other
                    // rule treats the value as points and converts it to twips.
                    switch (d.LineSpacingRule.GetValueOrDefault(LineSpacingRule.Multiple))
                    {
                        case LineSpacingRule.Multiple: line = LengthUnitConverter.Round(d.LineSpacing.Value * 240); break; // must be 240 twips = 12 points
                        default: line = (int)LengthUnitConverter.FromPoint(d.LineSpacing.Value, LengthUnit.Twip); break;
                    }

                    DocXProperty.SetAttr(spac, xmlns.w, t.afc(945979217), (System.Nullable<LineSpacingRule>)d.LineSpacingRule.GetValueOrDefault(LineSpacingRule.Multiple)); // "lineRule"
                    DocXProperty.SetAttr(spac, xmlns.w, t.afc(945972793), line);
                }

                propsEl.Add(spac);
            }

            if (d.MirrorIndents.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945977825), (bool)d.MirrorIndents.Value); // "mirrorIndents"

            if (d.NoSpaceBetweenParagraphsOfSameStyle.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945977845), (bool)d.NoSpaceBetweenParagraphsOfSameStyle.Value); // "contextualSpacing"

            // Body text writes nothing; every other level is written as its enum value minus one,
            // so an underlying value of 1 becomes outlineLvl 0.
            if (d.OutlineLevel.HasValue)
                if (d.OutlineLevel.Value != OutlineLevel.BodyText)
                {
                    int level = (int)d.OutlineLevel.Value - 1;
                    DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945977741), level); // "outlineLvl"
                }

            if (d.PageBreakBefore.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945977756), (bool)d.PageBreakBefore.Value); // "pageBreakBefore"

            if (d.RightToLeft.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945977782), (bool)d.RightToLeft.Value); // "bidi"

            if (d.WidowControl.HasValue)
                DocXProperty.AddValProperty(propsEl, xmlns.w, t.afc(945978971), (bool)d.WidowControl.Value); // "widowControl"

            return propsEl;
        }

        /// <summary>
        /// Returns one lvl element for a numbering level. The start flag controls whether the start
        /// value and the pStyle link from listLevelStyles are included; that link is found only if
        /// the paragraph styles were written first.
        /// </summary>
        System.Xml.Linq.XElement Write(ListLevelFormat listLevelFormat, bool start)
        {
            System.Xml.Linq.XElement levelEl = xmlns.xe_w(t.afc(945978781)); // "lvl"

            ListLevelFormatData d = listLevelFormat.GetDirectData();

            if (d.NumberStyle.HasValue)
                DocXProperty.AddValProperty(levelEl, xmlns.w, t.afc(946237500), d.NumberStyle.Value);

            if (start)
            {
                if (d.StartAt.HasValue)
                    DocXProperty.AddValProperty(levelEl, xmlns.w, t.afc(945971509), d.StartAt.Value); // "start"

                ParagraphStyle ps;
                if (this.listLevelStyles.TryGetValue(listLevelFormat, out ps))
                    DocXProperty.AddValProperty(levelEl, xmlns.w, t.afc(945978947), ps.Name); // "pStyle"
            }

            string format = d.NumberFormat;
            if (!string.IsNullOrEmpty(format))
            {
                // One specific format string is written through AddProperty with its extra
                // arguments instead of as a plain val.
                if (format == t.afc(945978860))
                    DocXProperty.AddProperty(levelEl, xmlns.w, t.afc(945978670), t.afc(946309083), true); // "lvlText"
                else
                    DocXProperty.AddValProperty(levelEl, xmlns.w, t.afc(945978670), format); // "lvlText"
            }

            if (d.RestartAfterLevel.HasValue)
                DocXProperty.AddValProperty(levelEl, xmlns.w, t.afc(945978680), d.RestartAfterLevel.Value); // "lvlRestart"

            if (d.IsLegal.HasValue)
                DocXProperty.AddValProperty(levelEl, xmlns.w, t.afc(945978680), d.IsLegal.Value);

            if (d.TrailingCharacter.HasValue)
                DocXProperty.AddValProperty(levelEl, xmlns.w, t.afc(945978843), d.TrailingCharacter.Value); // "suff"

            if (d.Alignment.HasValue)
                DocXProperty.AddValProperty(levelEl, xmlns.w, t.afc(945978848), d.Alignment.Value); // "lvlJc"

            // Paragraph and run properties for the level are written with no list, font format or
            // revision, so this call adds no numPr and registers no list format; each is added
            // only when it has children.
            System.Xml.Linq.XElement pPrEl = Write(listLevelFormat.ParagraphFormat, null, null, null);
            if (pPrEl.HasElements)
                levelEl.Add(pPrEl);

            System.Xml.Linq.XElement rPrEl = Write(listLevelFormat.CharacterFormat, null);
            if (rPrEl.HasElements)
                levelEl.Add(rPrEl);

            return levelEl;
        }

        /// <summary>
        /// Writes the four cell margins as child elements in point-based TableWidth values; all
        /// four are always written, including zero values.
        /// </summary>
        void Write(System.Xml.Linq.XElement xe, Padding padding)
        {
            DocXProperty.AddComplexProperty(xe, xmlns.w, t.afc(946246100), // "left"
                  new TableWidth(padding.Left, TableWidthUnit.Point));
            DocXProperty.AddComplexProperty(xe, xmlns.w, t.afc(946246113), // "top"
                new TableWidth(padding.Top, TableWidthUnit.Point));
            DocXProperty.AddComplexProperty(xe, xmlns.w, t.afc(946156677), // "right"
                new TableWidth(padding.Right, TableWidthUnit.Point));
            DocXProperty.AddComplexProperty(xe, xmlns.w, t.afc(946307976), // "bottom"
                new TableWidth(padding.Bottom, TableWidthUnit.Point));
        }

        /// <summary>
        /// Appends cell properties straight to the given element, so the caller owns and names the
        /// container.
        /// </summary>
        void Write(System.Xml.Linq.XElement xe, PrivovanSoft.Document.Tables.TableCellFormat cellFormat)
        {
            PrivovanSoft.Document.Tables.TableCellFormatData d = cellFormat.GetDirectData();

            if (d.BackgroundColor.HasValue)
                if (!d.BackgroundColor.Value.IsEmpty)
                    DocXProperty.SetAttr(
                        DocXProperty.AddValProperty(xe, xmlns.w, t.afc(945978041), t.afc(945971649)), // "shd" "clear"
                        xmlns.w, t.afc(946242480), (System.Nullable<Color>)d.BackgroundColor.Value); // "fill"

            if (d.FitText.HasValue)
                DocXProperty.AddValProperty(xe, xmlns.w, t.afc(945977402), (bool)d.FitText.Value); // "tcFitText"

            if (d.Padding.HasValue)
            {
                // When padding is set, all four margins are written inside a tcMar element.
                System.Xml.Linq.XElement tcwe = xmlns.xe_w(t.afc(945977546)); // "tcMar"
                Write(tcwe, d.Padding.Value);
                xe.Add(tcwe);
            }

            if (d.PreferredWidth.HasValue)
            {
                DocXProperty.AddComplexProperty(xe, xmlns.w, t.afc(945977558), // "tcW"
                    d.PreferredWidth.Value);
            }

            if (d.TextDirection.HasValue)
                DocXProperty.AddValProperty(xe, xmlns.w, t.afc(945977564), d.TextDirection); // "textDirection"

            if (d.VerticalAlignment.HasValue)
                DocXProperty.AddValProperty(xe, xmlns.w, t.afc(945977584), d.VerticalAlignment.Value); // "vAlign"

            // The model stores "wrap" while DOCX stores "noWrap", so the value is inverted:
            // WrapText false writes noWrap true.
            if (d.WrapText.HasValue)
                DocXProperty.AddValProperty(xe, xmlns.w, t.afc(945977475), // "noWrap"
                    !d.WrapText.Value);

            // Cell borders go in a tcBorders element, so inside horizontal borders here are
            // written as insideH, and the element is added only when at least one border was
            // written.
            if (cellFormat.Borders.HasCustomBorders)
            {
                System.Xml.Linq.XElement xebs = xmlns.xe_w(t.afc(945977386)); // "tcBorders"
                Write(xebs, cellFormat.Borders);
                if (xebs.HasElements)
                    xe.Add(xebs);
            }
        }
    }
}
