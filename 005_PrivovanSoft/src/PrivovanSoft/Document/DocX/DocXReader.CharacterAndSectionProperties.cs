/*
 * Translates WordprocessingML property elements into the document model. Character run properties
 * go into a CharacterFormat plus an optional Revision. Section properties go into
 * SectionProperties: page setup, columns, headers, footers and note settings. Both main readers
 * walk the child elements once and dispatch on a hash of each element's local name, so a later
 * child can overwrite a value an earlier one set unless a case guards against it. Character
 * reading resolves theme fonts through _GetFont and style ids through nat, while section reading
 * hands columns, header and footer references and note settings to helper methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        /// <summary>
        /// Fills cf from the children of sectPr and reports a tracked-change record through
        /// revision when an insertion, deletion or move element is present. If several such
        /// elements appear, the last one wins because each replaces revision. Properties that are
        /// not present leave cf as it was.
        /// </summary>
        private void _ReadCharacterProperties (XElement sectPr, CharacterFormat cf, out Revision revision)
        {
            uint nameHash = 0;
            String localName = String.Empty;
            // Holds a colour from the w14 fill case. Once it is non-empty, a color element can no
            // longer replace cf.FontColor, so a fill colour takes priority whichever order the two
            // elements come in.
            Color fontColor = Color.Empty;
            // Starts null so callers see no revision unless a tracked-change element is found.
            revision = null;
            
            foreach (XElement elm in sectPr.Elements())
            {
                localName = elm.Name.LocalName;
                // Each case label is the hash of one element local name; elements whose hash
                // matches no case are skipped.
                nameHash = localName.ComputeStringHash();
                switch (nameHash)
                {
                    case 3895326798:
                        cf.BackgroundColor = _GetShading(elm);
                        break;
                    case 3876335077:
                        // A toggle with no val attribute counts as on, so the element's presence
                        // alone sets Bold true, while an explicit false val turns it off; the
                        // other toggles below follow the same rule.
                        cf.Bold = elm.GetValAttr<bool?>(xmlns.w) ?? true;
                        break;
                    case 1622187699:
                        cf.Border = _GetBorder(elm);
                        break;
                    case 2770536920:
                        cf.AllCaps = elm.GetValAttr<bool?>(xmlns.w) ?? true;
                        break;
                    case 1031692888: //color
                        // Skipped once the fill case has produced a colour. Otherwise the colour
                        // comes from shading, then from the val attribute, and falls back to
                        // Color.Empty.
                        if (fontColor.IsEmpty)
                        {
                            cf.FontColor = _GetShadingColor(elm) ?? elm.GetValAttr<Color?>(xmlns.w) ?? Color.Empty;
                        }
                        break;
                    case 4161521353:
                        cf.DoubleStrikethrough = elm.GetValAttr<bool?>(xmlns.w) ?? true;
                        break;
                    case 815960553:
                        // Each of the four script slots prefers its theme attribute, resolved to a
                        // face name by _GetFont, over the literal font name attribute.
                        ST_Theme? themeFont = elm.GetAttr<ST_Theme?>(xmlns.w, "asciiTheme");
                        if (themeFont != null)
                            cf.FontASCII = _GetFont((ST_Theme)themeFont);
                        else
                            cf.FontASCII = elm.GetAttr<string>(xmlns.w, "ascii");
                        themeFont = elm.GetAttr<ST_Theme?>(xmlns.w, "hAnsiTheme");
                        if (themeFont != null)
                            cf.FontHighANSI = _GetFont((ST_Theme)themeFont);
                        else
                            cf.FontHighANSI = elm.GetAttr<string>(xmlns.w, "hAnsi");
                        themeFont = elm.GetAttr<ST_Theme?>(xmlns.w, "cstheme");
                        if (themeFont != null)
                            cf.FontComplexScript = _GetFont((ST_Theme)themeFont);
                        else
                            cf.FontComplexScript = elm.GetAttr<string>(xmlns.w, "cs");
                        themeFont = elm.GetAttr<ST_Theme?>(xmlns.w, "eastAsiaTheme");
                        if (themeFont != null)
                            cf.FontEastAsian = _GetFont((ST_Theme)themeFont);
                        else
                            cf.FontEastAsian = elm.GetAttr<string>(xmlns.w, "eastAsia");
                        // The hint is written only when present, so an earlier hint on cf
                        // survives.
                        var fh = elm.GetAttr<FontHint?>(xmlns.w, "hint");
                        if (fh != null)
                            cf.FontHint  = (FontHint)fh;
                        break;
                    case 4138139626:
                        cf.Hidden = elm.GetValAttr<bool?>(xmlns.w) ?? true;
                        break;
                    case 480244007:
                        cf.HighlightColor = elm.GetValAttr<HighlightColor>(xmlns.w);
                        break;
                    case 3960223172:
                        var ital = elm.GetValAttr<bool?>(xmlns.w);
                        cf.Italic = ital ?? true;
                        break;
                    case 4268091177:
                        // The val is halved, so 24 gives 12.0.
                        cf.Kerning = elm.GetValAttr<int>(xmlns.w) / 2.0;
                        break;
                    case 1894398805:
                        // kern holds a language tag here. The CultureInfo constructor throws for a
                        // tag it cannot build, and the empty catch then leaves cf.Language
                        // unchanged.
                        var kern = elm.GetValAttr<string>(xmlns.w);
                        if (string.IsNullOrEmpty(kern) == false)
                        {
                            try
                            {
                                cf.Language =  new CultureInfo(kern);
                            }
                            catch
                            {
                                
                            }
                        }
                        break;
                    case 907729085:
                        var outline = elm.GetValAttr<bool?>(xmlns.w);
                        cf.Outline = outline ?? true;
                        break;
                    case 2490602771:
                        //part of w14, so we need to use different namespace
                        XElement fill = elm.Element_withoutNS(XName.Get(@"fill", xmlns.w14.NamespaceName));
                        if (fill != null)
                        {
                            // Uses the first child of fill as the colour source; FirstOrDefault
                            // yields null when fill has no children.
                            fontColor = _GetShadingColorValue(fill.Elements().FirstOrDefault(), xmlns.w14, true);
                            if (!fontColor.IsEmpty)
                                cf.FontColor = fontColor;
                        }
                        break;
                    case 2471448074: //position
                        // A missing val means zero, and the value is halved, so -6 becomes -3.0.
                        cf.Position = (elm.GetValAttr<int?>(xmlns.w) ?? 0)/2.0;
                        break;
                    case 1322239501: 
                        var rl = elm.GetValAttr<bool?>(xmlns.w);
                        cf.RightToLeft = rl ?? true;
                        break;
                    case 4060888886: //w
                        // A missing val falls back to ScaleDefault. Only values from 1 to 600 are
                        // stored; otherwise cf.Scaling keeps its previous value.
                        var scaling = elm.GetValAttr<PrivovanSoft.Document.ST_TextScale?>(xmlns.w) ?? PrivovanSoft.Document.ST_TextScale.ScaleDefault;
                        if ((int)scaling >= 1 && (int)scaling <= 600)
                            cf.Scaling = (int)scaling;
                        break;
                    case 1297229160: //sz
                        // Halved like kerning: 22 becomes 11.0.
                        cf.Size = elm.GetValAttr<int>(xmlns.w) / 2.0;
                        break;
                    case 1091859373:
                        var sc = elm.GetValAttr<bool?>(xmlns.w);
                        cf.SmallCaps = sc?? true;
                        break;
                    case 3369314814:
                        // Divided by 20, so 40 becomes 2.0; a missing val gives 0.
                        cf.Spacing = (elm.GetValAttr<int?>(xmlns.w) ?? 0)/20.0;
                        break;
                    case 632598351:
                        cf.Strikethrough = elm.GetValAttr<bool?>(xmlns.w) ?? true;
                        break;
                    case 2228260358:
                        string style = elm.GetValAttr<string>(xmlns.w);
                        // Only a known id whose style is a character style is applied; a style of
                        // another type under that id is ignored and cf.Style keeps its value.
                        if (!string.IsNullOrEmpty(style) && nat.ContainsKey(style))
                        {
                            Style s = nat[style];
                            if (s.StyleType == StyleType.Character)
                                cf.Style = (CharacterStyle)s;
                        }
                        break;
                    case 3933891603:
                        var vertAlign = elm.GetValAttr<SubSuperScript?>(xmlns.w);
                        if (vertAlign != null)
                        {
                            // Subscript and superscript set their flag; any other value, such as
                            // baseline, clears both flags.
                            if ((SubSuperScript)vertAlign == SubSuperScript.SUBSCRIPT)
                            {
                                cf.Subscript = true;
                            }
                            else if (elm.GetValAttr<string>(xmlns.w) == "superscript")
                            {
                                cf.Superscript = true;
                            }
                            else
                            {
                                cf.Subscript = false;
                                cf.Superscript = false;
                            }
                        }
                        break;
                    case 4027333648:
                        // Style and colour are read independently, so an element may set either
                        // one alone.
                        var underline = elm.GetValAttr<UnderlineType?>(xmlns.w);
                        if (underline != null)
                            cf.UnderlineStyle = (UnderlineType)underline;
                        // Colour comes from shading attributes first, then from the color
                        // attribute. When neither yields a value, UnderlineColor is left
                        // untouched.
                        Color? underlineColor = _GetShadingColor(elm) ?? elm.GetAttr<Color?>(xmlns.w, "color");
                        if (underlineColor != null)
                            cf.UnderlineColor = (Color)underlineColor;
                        break;
                    case 2565440279: //ins
                        // The result of TryParse is ignored, so a missing or unparsable date
                        // leaves date at DateTime's default; a parsed date is adjusted to UTC.
                        string dt = elm.GetAttr<string>(xmlns.w, "date");
                        DateTime.TryParse(dt, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime date);
                        revision = new Revision() 
                        { 
                            RevisionType = RevisionType.Insertion, 
                            DateTime = date, 
                            Author = elm.GetAttr<string>(xmlns.w, "author") ?? string.Empty 
                        };
                        // Each revision gets its own new group carrying the same type and author.
                        revision.Group = new RevisionGroup() { RevisionType = RevisionType.Insertion, Author = revision.Author };
                        break;
                    case 3478752842: //del
                        // Same pattern as insertion: the date is parsed to UTC, the author is
                        // empty when absent, and a fresh group is created.
                        DateTime.TryParse(elm.GetAttr<string>(xmlns.w, "date"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime del_date);
                        revision = new Revision()
                        {
                            RevisionType = RevisionType.Deletion,
                            DateTime = del_date,
                            Author = elm.GetAttr<string>(xmlns.w, "author") ?? string.Empty
                        };
                        revision.Group = new RevisionGroup() { RevisionType = RevisionType.Deletion, Author = revision.Author };
                        break;
                    case 1852688828: //moveFrom
                        DateTime.TryParse(elm.GetAttr<string>(xmlns.w, "date"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime mv_date);
                        revision = new Revision()
                        {
                            RevisionType = RevisionType.MovedFrom,
                            DateTime = mv_date,
                            Author = elm.GetAttr<string>(xmlns.w, "author") ?? string.Empty
                        };
                        revision.Group = new RevisionGroup() { RevisionType = RevisionType.MovedFrom, Author = revision.Author };
                        break;
                    case 610369405: //moveTo
                        DateTime.TryParse(elm.GetAttr<string>(xmlns.w, "date"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime mt_date);
                        revision = new Revision()
                        {
                            RevisionType = RevisionType.MovedTo,
                            DateTime = mt_date,
                            Author = elm.GetAttr<string>(xmlns.w, "author") ?? string.Empty
                        };
                        revision.Group = new RevisionGroup() { RevisionType = RevisionType.MovedTo, Author = revision.Author };
                        break;
                }
            }
        }

        /// <summary>
        /// Overload for callers that do not need tracked changes; any revision found is discarded.
        /// </summary>
        private void _ReadCharacterProperties (XElement sectPr, CharacterFormat cf)
        {
            _ReadCharacterProperties(sectPr, cf, out Revision rv);
        }

        /// <summary>
        /// Builds the column layout from a cols element. Equal columns come from num and space, and
        /// unequal ones from each col child's w and space. Example: equalWidth true, num 2 and
        /// space 720 give two even columns 36.0 apart.
        /// </summary>
        private TextColumnCollection _GetColumns (XElement cols)
        {
            bool evenlySpaced = cols.GetAttr<bool>(xmlns.w, "equalWidth");
            IEnumerable<XElement> subCols = cols.Elements_withoutNS( XName.Get("col", xmlns.w.NamespaceName) );
            int subColl_count = subCols.Count();
            TextColumnCollection Text_columns;           
            // The per-column branch runs only when equalWidth is not true and at least one col
            // child exists. num is ignored there, and the column count equals the number of
            // children.
            if (evenlySpaced == true || subColl_count == 0)
            {
                Text_columns = new TextColumnCollection(cols.GetAttr<int?>(xmlns.w, "num") ?? 1);
                Text_columns.EvenlySpaced = true;
                Text_columns.SpaceBetween = cols.GetAttr<int>(xmlns.w, "space")/20.0;
            }
            else
            {
                Text_columns = new TextColumnCollection(subColl_count);
                Text_columns.EvenlySpaced = false;
                int index = 0;
                foreach (XElement subColEl in subCols)
                {
                    // Index advances only after SpaceAfter is written, so the width and gap land
                    // on the same column; both are divided by 20.
                    Text_columns[index].Width = subColEl.GetAttr<int>(xmlns.w, "w")/20.0;
                    Text_columns[index++].SpaceAfter = subColEl.GetAttr<int>(xmlns.w, "space")/20.0;
                }
            }
            // Applied in both branches.
            Text_columns.LineBetween = cols.GetAttr<bool>(xmlns.w, "sep");
            return Text_columns;
        }

        /// <summary>
        /// Returns a clone of the header or footer that nas holds under the relationship id, tagged
        /// with its type. Returns null when the id is missing or not found in nas.
        /// </summary>
        private HeaderFooter _GetHeaderFooter (XElement elmHeaderRef, bool header)
        {
            ST_HdrFtr value = elmHeaderRef.GetAttr<ST_HdrFtr>(xmlns.w, "type");
            // For footers the ST_HdrFtr value is offset by three before the cast, giving a
            // different HeaderFooterType than a header of the same type.
            HeaderFooterType value2 = (HeaderFooterType)(header ? value : (value + 3));
            string id = elmHeaderRef.GetAttr<string>(xmlns.r, "id");
            if (string.IsNullOrEmpty(id) || !nas.ContainsKey(id))
                return null;
            return nas[id].Clone(value2);
        }

        /// <summary>
        /// Reads section-level settings into sp. Page values are written through sp.PageSetup, and
        /// header and footer references are added to sp.HeadersFooters. Measurements are divided by
        /// 20, so a margin of 1440 becomes 72.0.
        /// </summary>
        private void _ReadSectionProperties (XElement sectPr, SectionProperties sp)
        {
            PageSetup pageSetup = sp.PageSetup;
            uint nameHash = 0;
            String localName = String.Empty;
            HeaderFooterCollection hfc = sp.HeadersFooters;
            foreach (XElement elm in sectPr.Elements())
            {
                localName = elm.Name.LocalName;
                nameHash = localName.ComputeStringHash();
                switch (nameHash)
                {
                    case 1361572173: //type
                        // A missing val defaults to NewPage.
                        pageSetup.SectionStart = elm.GetValAttr<SectionStart?>(xmlns.w) ?? SectionStart.NewPage;
                        break;
                    case 301795989: //lnNumType
                        // countBy defaults to 1 when absent; distance, restart and start take
                        // whatever GetAttr returns for a missing attribute.
                        pageSetup.LineNumberIncrement = elm.GetAttr<int?>(xmlns.w, "countBy") ?? 1;
                        pageSetup.LineNumberDistanceFromText = elm.GetAttr<int>(xmlns.w, "distance")/20.0;
                        pageSetup.LineNumberRestartSetting = elm.GetAttr<LineNumberRestartSetting>(xmlns.w, "restart");
                        pageSetup.LineStartingNumber = elm.GetAttr<int>(xmlns.w, "start");
                        break;
                    case 3867070833:
                        // Height and width have fixed defaults when their attributes are absent,
                        // and are then divided by 20 like the other measurements.
                        pageSetup.PageHeight = (elm.GetAttr<int?>(xmlns.w, "h") ?? 16838)/20.0;
                        pageSetup.SetOrientation( elm.GetAttr<Orientation>(xmlns.w, "orient"));
                        pageSetup.PageWidth = (elm.GetAttr<int?>(xmlns.w, "w") ?? 11906)/20.0;
                        break;
                    case 712336456:
                        pageSetup.PageMargins.Bottom = elm.GetAttr<int>(xmlns.w, "bottom")/20.0;
                        pageSetup.PageMargins.Footer    = elm.GetAttr<int>(xmlns.w, "footer")/20.0;
                        pageSetup.PageMargins.Gutter    = elm.GetAttr<int>(xmlns.w, "gutter")/20.0;
                        pageSetup.PageMargins.Header    = elm.GetAttr<int>(xmlns.w, "header")/20.0;
                        pageSetup.PageMargins.Left      = elm.GetAttr<int>(xmlns.w, "left")/20.0;
                        pageSetup.PageMargins.Right     = elm.GetAttr<int>(xmlns.w, "right")/20.0;
                        pageSetup.PageMargins.Top       = elm.GetAttr<int>(xmlns.w, "top")/20.0;
                        break;
                    case 977369167:     //ST_Border
                        // Writes into the existing Borders object rather than replacing it.
                        _ReadBorders(elm, pageSetup.Borders);
                        break;
                    case 3194988928: 
                        // The starting number is written only when start is present, so an
                        // existing value stays otherwise. The format, however, resets to None
                        // whenever fmt is missing.
                        int? pns = elm.GetAttr<int?>(xmlns.w, "start");
                        if (pns != null)
                            pageSetup.PageStartingNumber = pns;
                        pageSetup.PageNumberStyle = elm.GetAttr<NumberStyle?>(xmlns.w, "fmt") ?? NumberStyle.None;
                        break;
                    case 3611606822:
                        pageSetup.TextColumns = _GetColumns(elm);
                        break;
                    case 4225131572:
                        // The element's presence alone sets the title page; no val attribute is
                        // read.
                        pageSetup.TitlePage = true;
                        break;
                    case 3225619901:     //get page header
                        HeaderFooter theHeader = _GetHeaderFooter(elm, true);
                        // Only the first reference of each HeaderFooterType is kept. Later
                        // references of the same type, and ones _GetHeaderFooter cannot resolve,
                        // are dropped.
                        if (theHeader != null && hfc[theHeader.HeaderFooterType] == null)
                            hfc.Add(theHeader);
                        break;
                    case 1031867175:     //get page footer
                        HeaderFooter theFooter = _GetHeaderFooter(elm, false);
                        if (theFooter != null && hfc[theFooter.HeaderFooterType] == null)
                            hfc.Add(theFooter);
                        break;
                    case 3502428883:
                        // The same note reader serves footnotes and endnotes; NoteType on the
                        // target settings decides which values it accepts.
                        _ReadFootnoteProperties(elm, sp.FootnoteSettings);
                        break;
                    case 1033061688:
                        // A missing val sets the column count to 0.
                        sp.FootnoteSettings.ColumnCount = elm.GetValAttr<int?>(xmlns.w) ?? 0;
                        break;
                    case 3030562976:
                        _ReadFootnoteProperties(elm, sp.EndnoteSettings);
                        break;
                    case 2165528333:
                        sp.EndnoteSettings.ColumnCount = elm.GetValAttr<int?>(xmlns.w) ?? 0;
                        break;
                }
            }            
        }

        /// <summary>
        /// Applies note numbering and position settings, filtering out values that do not fit the
        /// note type so that they leave n_sp unchanged.
        /// </summary>
        private void _ReadFootnoteProperties (XElement fProp, NoteSettings n_sp)
        {
            foreach (XElement elm in fProp.Elements())
            {
                switch(elm.Name.LocalName)
                {
                    case "numFmt":
                        NumberStyle nfmt = elm.GetValAttr<NumberStyle>(xmlns.w);
                        // Only these six formats are stored; any other numFmt value is ignored.
                        switch (nfmt)
                        {
                            case NumberStyle.Decimal:
                            case NumberStyle.LowerLetter:
                            case NumberStyle.UpperLetter:
                            case NumberStyle.LowerRoman:
                            case NumberStyle.UpperRoman:
                            case NumberStyle.Chicago:
                                n_sp.NumberStyle = nfmt;
                                break;
                        }
                        break;
                    case "numStart":
                        // A missing val starts numbering at 1.
                        n_sp.StartAt = elm.GetValAttr<int?>(xmlns.w) ?? 1;
                        break;
                    case "numRestart":
                        NoteNumbering numRestart = elm.GetValAttr<NoteNumbering?>(xmlns.w) ?? NoteNumbering.Continuous;                      
                        
                        // A missing val means Continuous. For endnotes a per-page restart is
                        // ignored and the current setting kept.
                        if (n_sp.NoteType == NoteType.Endnote && numRestart == NoteNumbering.RestartEachPage)
                            break;
                        
                        n_sp.NoteNumbering = numRestart;
                        break;
                    case "pos":
                        {
                            // Footnotes accept only BelowText or BottomOfPage, and endnotes only
                            // EndOfDocument or EndOfSection. A missing val defaults to
                            // BottomOfPage or EndOfDocument respectively, and any other value is
                            // ignored.
                            if (n_sp.NoteType == NoteType.Footnote)
                            {
                                NoteLocation pos = elm.GetValAttr<NoteLocation?>(xmlns.w) ?? NoteLocation.BottomOfPage;
                                if (pos == NoteLocation.BelowText || pos == NoteLocation.BottomOfPage)
                                    n_sp.NoteLocation = pos;
                            }
                            else
                            {
                                NoteLocation pos = elm.GetValAttr<NoteLocation?>(xmlns.w) ?? NoteLocation.EndOfDocument;
                                if (pos == NoteLocation.EndOfDocument || pos == NoteLocation.EndOfSection)
                                    n_sp.NoteLocation = pos;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a theme font reference to a face name. Major themes look the key up in nbi and
        /// minor themes in nbj. The key is nbf for ASCII and HAnsi, nbg for Bidi and nbh for East
        /// Asian. A null key or a missing entry falls back to a separate field per theme; for
        /// example, MinorBidi falls back to nbd.
        /// </summary>
        private string _GetFont (ST_Theme theme)
        {
            string result;
            switch (theme)
            {
                case ST_Theme.MajorAscii:
                case ST_Theme.MajorHAnsi:
                    return this.nbf != null && this.nbi.TryGetValue(this.nbf, out result) ? result : this.naz;
                case ST_Theme.MajorBidi:
                    return this.nbg != null && this.nbi.TryGetValue(this.nbg, out result) ? result : this.nba;
                case ST_Theme.MajorEastAsia:
                    return this.nbh != null && this.nbi.TryGetValue(this.nbh, out result) ? result : this.nbb;
                case ST_Theme.MinorAscii:
                case ST_Theme.MinorHAnsi:
                    return this.nbf != null && this.nbj.TryGetValue(this.nbf, out result) ? result : this.nbc;
                case ST_Theme.MinorBidi:
                    return this.nbg != null && this.nbj.TryGetValue(this.nbg, out result) ? result : this.nbd;
                default:
                    // Covers MinorEastAsia and any other value: these use nbh with nbj and fall
                    // back to nbe.
                    return this.nbh != null && this.nbj.TryGetValue(this.nbh, out result) ? result : this.nbe;
            }
        }
    }
}
