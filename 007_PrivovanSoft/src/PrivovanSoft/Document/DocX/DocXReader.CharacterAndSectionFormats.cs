/*
 * Reads WordprocessingML property elements into the reader's format objects: run properties go
 * into a CharacterFormat plus an optional Revision, section properties into a SectionProperties,
 * and column, note and theme-font details are handled by helper methods. Each Set method walks the
 * direct children of its element once and dispatches on the local name. Later children therefore
 * overwrite values set by earlier ones, and unrecognized children are skipped. Lengths arrive as
 * integers and are divided by 20 (twentieths of a point) or 2 (half-points) before storing. Style,
 * header/footer and theme-font lookups read the dictionaries pwc, pwb, pwr and pws, so results
 * depend on what they hold when these methods run.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        #region Set format based on XML string
        /// <summary>
        /// Applies each child of a run-properties element to format and reports a tracked change
        /// through revision. revision stays null unless an ins, del, moveFrom or moveTo child is
        /// present, and if several are present the last one wins. Properties that no child mentions
        /// keep whatever value format already had, so applying several elements in sequence layers
        /// their settings.
        /// </summary>
        private void SetCharacterFormat(XElement xe, CharacterFormat format, out Revision revision)
        {
            string localName;
            bool? toggle;
            int scale;
            string valAttr;
            // Holds the color read by the case that looks inside a w14 child. It lives outside the
            // loop so a later color child is skipped once it is set, and a w14 color found after a
            // color child overwrites that color. Either way a non-empty w14 color wins over the
            // plain color.
            Color bdrColor = Color.Empty;
            revision = null;

            foreach (XElement child in xe.Elements())
            {
                localName = child.Name.LocalName;
                switch (localName)
                {
                    case var _ when localName == t.ani(-1437751630): // "shd"
                        format.BackgroundColor = GetShading(child);
                        break;
                    case var _ when localName == t.ani(-1437750433): // "bdr"
                        format.Border = GetBorder(child);
                        break;
                    case var _ when localName == t.ani(-1437752059): // "spacing"
                        // Spacing is stored in points from twentieths. For example, a val of 30
                        // becomes 1.5 and -20 becomes -1.
                        format.Spacing = DocXProperty.GetValAttr<int>(child, xmlns.w) / 20.0;
                        break;
                    case var _ when localName == t.ani(-1437891759): // "vertAlign"
                        var sub = DocXProperty.GetValAttr<SubSuperScript?>(child, xmlns.w);
                        // Any non-null value other than subscript sets Superscript. Neither flag
                        // is ever cleared here, so a format that already had one set keeps it.
                        if (sub != null)
                        {
                            if (sub == SubSuperScript.subscript)
                                format.Subscript = true;
                            else
                                format.Superscript = true;
                        }
                        break;
                    case var _ when localName == t.ani(-1438046660): // "rtl"

                        toggle = DocXProperty.GetValAttr<bool?>(child, xmlns.w);
                        // A null result from GetValAttr counts as on, so an element with no val
                        // sets true, while an explicit false turns the property off. The bold,
                        // italic, caps and strike cases below follow the same rule.
                        format.RightToLeft = toggle.GetValueOrDefault(true);
                        break;
                    case var _ when localName == t.ani(-1437750514): // "rStyle"

                        valAttr = DocXProperty.GetValAttr<string>(child, xmlns.w);
                        if (string.IsNullOrEmpty(valAttr))
                            break;

                        // Unknown style ids are ignored, and so are styles of any type other than
                        // Character; both leave the current Style in place.
                        if (pwc.ContainsKey(valAttr))
                        {
                            var s = pwc[valAttr];
                            if (s.StyleType == StyleType.Character)
                                format.Style = s as CharacterStyle;
                        }
                        break;
                    case var _ when localName == t.ani(-1438046626): // "highlight"
                        format.HighlightColor = (Color)DocXProperty.GetValAttr<HighlightColor>(child, xmlns.w);
                        break;
                    case var _ when localName == t.ani(-1438037997): // "lang"
                        string lang = DocXProperty.GetValAttr<string>(child, xmlns.w);
                        if (string.IsNullOrEmpty(lang))
                            break;
                        // CultureInfo throws for a name it cannot resolve. The exception is
                        // swallowed, so Language keeps its previous value and parsing of the
                        // remaining children continues.
                        try
                        {
                            format.Language = new CultureInfo(lang);
                        }
                        catch { }
                        break;
                    case var _ when localName == t.ani(-1437750483):
                        // Looks for a w14-namespaced child and passes that child's first element
                        // to GetBackgroundColor. If the wrapper is missing or the resulting color
                        // is empty, both FontColor and bdrColor stay as they were.
                        XElement textFillTextOutlineEffectsLayouts = child.Element_withoutNS(
                            XName.Get(t.ani(-1438050822), xmlns.w14.NamespaceName));
                        if (textFillTextOutlineEffectsLayouts == null)
                            break;

                        bdrColor = GetBackgroundColor(textFillTextOutlineEffectsLayouts.Elements().FirstOrDefault(), xmlns.w14, true);
                        if (bdrColor.IsEmpty)
                            break;
                        format.FontColor = bdrColor;
                        break;
                    case "u":
                        // UnderlineStyle changes only when val parses. The underline color comes
                        // from the element's own color markup through GetBackgroundColor and falls
                        // back to its color attribute. If neither gives a color, UnderlineColor is
                        // left unchanged.
                        var underlineStyle = DocXProperty.GetValAttr<UnderlineType?>(child, xmlns.w);
                        if (underlineStyle != null)
                            format.UnderlineStyle = (UnderlineType)underlineStyle;

                        Color? underlineColor = GetBackgroundColor(child);
                        if (underlineColor == null)
                            underlineColor = DocXProperty.GetAttr<Color?>(child, xmlns.w, t.ani(-1437991478));
                        if (underlineColor != null)
                            format.UnderlineColor = (Color)underlineColor;
                        break;
                    case var _ when localName == t.ani(-1437991478): // "color"

                        // Skipped once a w14 color has set bdrColor. When neither
                        // GetBackgroundColor nor val yields a color, FontColor becomes
                        // Color.Empty, which clears any font color set earlier.
                        if (bdrColor.IsEmpty)
                        {
                            Color? backgroundColor = GetBackgroundColor(child);
                            if (backgroundColor == null)
                                backgroundColor = DocXProperty.GetValAttr<Color?>(child, xmlns.w) ?? Color.Empty;

                            format.FontColor = (Color)backgroundColor;
                        }

                        break;
                    case "b":
                        toggle = DocXProperty.GetValAttr<bool?>(child, xmlns.w);
                        format.Bold = toggle.GetValueOrDefault(true);
                        break;
                    case "i":
                        toggle = DocXProperty.GetValAttr<bool?>(child, xmlns.w);
                        format.Italic = toggle.GetValueOrDefault(true);
                        break;
                    case var _ when localName == t.ani(-1437750509): // "vanish"
                        toggle = DocXProperty.GetValAttr<bool?>(child, xmlns.w);
                        format.Hidden = toggle.GetValueOrDefault(true);
                        break;
                    case var _ when localName == t.ani(-1437750403): // "caps"
                        toggle = DocXProperty.GetValAttr<bool?>(child, xmlns.w);
                        format.AllCaps = toggle.GetValueOrDefault(true);
                        break;
                    case var _ when localName == t.ani(-1437750467): // "smallCaps"
                        toggle = DocXProperty.GetValAttr<bool?>(child, xmlns.w);
                        format.SmallCaps = toggle.GetValueOrDefault(true);
                        break;
                    case var _ when localName == t.ani(-1437934218): // "strike"
                        toggle = DocXProperty.GetValAttr<bool?>(child, xmlns.w);
                        format.Strikethrough = toggle.GetValueOrDefault(true);
                        break;
                    case var _ when localName == t.ani(-1437750410): // "dstrike"
                        toggle = DocXProperty.GetValAttr<bool?>(child, xmlns.w);
                        format.DoubleStrikethrough = toggle.GetValueOrDefault(true);
                        break;
                    case var _ when localName == t.ani(-1437902216): // "outline"
                        toggle = DocXProperty.GetValAttr<bool?>(child, xmlns.w);
                        format.Outline = toggle.GetValueOrDefault(true);
                        break;
                    case var _ when localName == t.ani(-1437750428): // "rFonts"
                        // For each of the four script slots, a theme attribute takes precedence
                        // and is resolved through GetFont. Without a theme, the explicit name
                        // attribute is stored as GetAttr returns it, replacing any earlier value
                        // for that slot.
                        ST_Theme? asciiTheme = DocXProperty.GetAttr<ST_Theme?>(child, xmlns.w, t.ani(-1437750325));
                        if (asciiTheme != null)
                            format.FontASCII = GetFont((ST_Theme)asciiTheme);
                        else
                            format.FontASCII = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437750278));

                        ST_Theme? highAnsiTheme = DocXProperty.GetAttr<ST_Theme?>(child, xmlns.w, t.ani(-1437750282));
                        if (highAnsiTheme != null)
                            format.FontHighANSI = GetFont((ST_Theme)highAnsiTheme);
                        else
                            format.FontHighANSI = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437750375));

                        ST_Theme? complexTheme = DocXProperty.GetAttr<ST_Theme?>(child, xmlns.w, t.ani(-1437750379));
                        if (complexTheme != null)
                            format.FontComplexScript = GetFont((ST_Theme)complexTheme);
                        else
                            format.FontComplexScript = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1438046598));

                        ST_Theme? eastAsiaTheme = DocXProperty.GetAttr<ST_Theme?>(child, xmlns.w, t.ani(-1437750397));
                        if (eastAsiaTheme != null)
                            format.FontEastAsian = GetFont((ST_Theme)eastAsiaTheme);
                        else
                            format.FontEastAsian = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437748025));

                        // FontHint changes only when the hint attribute parses.
                        FontHint? hint = DocXProperty.GetAttr<FontHint?>(child, xmlns.w, t.ani(-1437750345));
                        if (hint != null)
                            format.FontHint = (FontHint)hint;
                        break;
                    case var _ when localName == t.ani(-1437934235): // "kern"
                        // Kerning is stored in points from half-points. For example, a val of 24
                        // gives 12.
                        format.Kerning = DocXProperty.GetValAttr<int>(child, xmlns.w) / 2.0;
                        break;
                    case var _ when localName == t.ani(-1437891210): // "position"
                        // Position is also in half-points, so a val of -6 stores -3.
                        format.Position = DocXProperty.GetValAttr<int>(child, xmlns.w) / 2.0;
                        break;
                    case "w":
                        ST_TextScale? textScale = DocXProperty.GetValAttr<ST_TextScale?>(child, xmlns.w);
                        // A missing val counts as 100 percent. Parsed values outside 1 to 600,
                        // such as 0 or 700, leave Scaling unchanged.
                        scale = textScale != null ? (int)textScale : 100;
                        if (scale >= 1 && scale <= 600)
                            format.Scaling = scale;
                        break;
                    case var _ when localName == t.ani(-1437934209): // "sz"
                        // Size is stored in points from half-points. For example, a val of 21
                        // gives 10.5 and 24 gives 12.
                        format.Size = DocXProperty.GetValAttr<int>(child, xmlns.w) / 2.0;
                        break;

                    case var _ when localName == t.ani(-1437750455): // "ins"
                        DateTime d;
                        // The date parses with the invariant culture and is normalized to UTC. If
                        // it is missing or unparsable, TryParse leaves d as default(DateTime). A
                        // missing author becomes the empty string.
                        DateTime.TryParse(DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1438021387)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out d); // "date"
                        revision = new Revision()
                        {
                            RevisionType = RevisionType.Insertion,
                            DateTime = d,
                            Author = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437945328)) ?? string.Empty // "author"
                        };
                        // Each revision gets its own new RevisionGroup carrying the same type and
                        // author; groups are never shared between runs at this point.
                        revision.Group = new RevisionGroup()
                        {
                            RevisionType = RevisionType.Insertion,
                            Author = revision.Author
                        };
                        break;

                    case var _ when localName == t.ani(-1437750461): // "del"
                        DateTime sh;
                        DateTime.TryParse(DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1438021387)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out sh); // "date"
                        revision = new Revision()
                        {
                            RevisionType = RevisionType.Deletion,
                            DateTime = sh,
                            Author = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437945328)) ?? string.Empty // "author"
                        };
                        revision.Group = new RevisionGroup()
                        {
                            RevisionType = RevisionType.Deletion,
                            Author = revision.Author
                        };
                        break;
                    // The deletion and move cases build the revision exactly like the insertion
                    // case and differ only in RevisionType.
                    case var _ when localName == t.ani(-1437750310): // "moveFrom"
                        DateTime dm;
                        DateTime.TryParse(DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1438021387)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dm); // "date"
                        revision = new Revision()
                        {
                            RevisionType = RevisionType.MovedFrom,
                            DateTime = dm,
                            Author = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437945328)) ?? string.Empty // "author"
                        };
                        revision.Group = new RevisionGroup()
                        {
                            RevisionType = RevisionType.MovedFrom,
                            Author = revision.Author
                        };
                        break;
                    case var _ when localName == t.ani(-1437757723): // "moveTo"
                        DateTime dt;
                        DateTime.TryParse(DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1438021387)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dt); // "date"
                        revision = new Revision()
                        {
                            RevisionType = RevisionType.MovedTo,
                            DateTime = dt,
                            Author = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437945328)) ?? string.Empty // "author"
                        };
                        revision.Group = new RevisionGroup()
                        {
                            RevisionType = RevisionType.MovedTo,
                            Author = revision.Author
                        };
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Overload for callers that do not track revisions; the revision produced by the main
        /// overload is discarded.
        /// </summary>
        private void SetCharacterFormat(XElement xe, CharacterFormat format)
        {
            Revision revision = null;
            SetCharacterFormat(xe, format, out revision);
        }
        /// <summary>
        /// Builds a column layout from a cols element. When equalWidth is set or there are no col
        /// children, the column count comes from num (1 when absent) and one shared gap is used.
        /// Otherwise one column is created per col child, and num is not read. For example,
        /// equalWidth with num 2 and space 720 gives two evenly spaced columns 36 points apart.
        /// </summary>
        private TextColumnCollection GetTextColumns(XElement colsTag)
        {
            bool equalWidth = DocXProperty.GetAttr<bool>(colsTag, xmlns.w, t.ani(-1437750368)); // "equalWidth"
            TextColumnCollection columns;
            int i;
            var childrenCols = colsTag.Elements_withoutNS(XName.Get(t.ani(-1438011579), xmlns.w.NamespaceName)); // "col"
            int colsCount = childrenCols.Count();
            if (equalWidth || colsCount == 0)
            {
                // When equalWidth is true, any col children present are ignored and only the
                // top-level attributes count.
                int count = DocXProperty.GetAttr<int?>(colsTag, xmlns.w, t.ani(-1437995780)) ?? 1; // "num"
                columns = new TextColumnCollection(count);
                columns.EvenlySpaced = true;
                columns.SpaceBetween = DocXProperty.GetAttr<int>(colsTag, xmlns.w, t.ani(-1437749089)) / 20.0; // "space"
            }
            else
            {
                columns = new TextColumnCollection(colsCount);
                columns.EvenlySpaced = false;
                i = 0;
                foreach (XElement childCol in childrenCols)
                {
                    columns[i].Width = DocXProperty.GetAttr<int>(childCol, xmlns.w, t.ani(-1438012311)) / 20.0; // "w"
                    // i advances only after SpaceAfter is written, so Width and SpaceAfter land on
                    // the same column. The collection was created with colsCount entries, one per
                    // col child, which keeps i within range.
                    columns[i++].SpaceAfter = DocXProperty.GetAttr<int>(childCol, xmlns.w, t.ani(-1437749089)) / 20.0; // "space"
                }
            }
            // The separator flag is read in both branches.
            columns.LineBetween = DocXProperty.GetAttr<bool>(colsTag, xmlns.w, t.ani(-1437880780)); // "sep"
            return columns;
        }
        /// <summary>
        /// Resolves a header or footer reference to the entry stored in pwb under its relationship
        /// id. It returns null when the id is empty or absent from pwb, which the caller treats as
        /// nothing to add.
        /// </summary>
        private HeaderFooter GetHeaderFooter(XElement refTag, bool isHeader)
        {
            ST_HdrFtr refType = DocXProperty.GetAttr<ST_HdrFtr>(refTag, xmlns.w, t.ani(-1437991887)); // "type"
            // Footer types sit three values after the matching header types. For example, a
            // reference type with integer value 1 yields HeaderFooterType 1 for a header and 4 for
            // a footer.
            HeaderFooterType type = (HeaderFooterType)((int)refType + (isHeader ? 0 : 3));
            string id = DocXProperty.GetAttr<string>(refTag, xmlns.r, t.ani(-1438019314)); // "id"

            if (string.IsNullOrEmpty(id) || !pwb.ContainsKey(id))
                return null;

            // Clone receives the computed type, so the returned object reports the slot this
            // reference fills.
            return pwb[id].Clone(type);
        }
        /// <summary>
        /// Applies each child of a section-properties element to properties. Page layout goes into
        /// its PageSetup, header and footer entries into its HeadersFooters collection, and note
        /// options into its footnote and endnote settings.
        /// </summary>
        private void SetSectionProperties(XElement sectionProps, SectionProperties properties)
        {
            string localName;
            int? w;
            PageSetup pageSetup = properties.PageSetup;
            HeaderFooterCollection headersFooters = properties.HeadersFooters;

            foreach (XElement child in sectionProps.Elements())
            {
                localName = child.Name.LocalName;
                switch (localName)
                {
                    case var _ when localName == t.ani(-1437991887): // "type"
                        // A type element without a parsable val means the section starts on a new
                        // page.
                        pageSetup.SectionStart = DocXProperty.GetValAttr<SectionStart?>(child, xmlns.w) ?? SectionStart.NewPage;
                        break;
                    case var _ when localName == t.ani(-1437751213): // "pgSz"

                        w = DocXProperty.GetAttr<int?>(child, xmlns.w, t.ani(-1437974990)); // "h"
                        // A missing height or width falls back to 16838 or 11906 twentieths, which
                        // is 841.9 by 595.3 points.
                        pageSetup.PageHeight = (w != null ? (int)w : 16838) / 20.0;

                        pageSetup.SetOrientation(DocXProperty.GetAttr<Orientation>(child, xmlns.w, t.ani(-1437751123))); // "orient"

                        w = DocXProperty.GetAttr<int?>(child, xmlns.w, t.ani(-1438012311)); // "w"
                        pageSetup.PageWidth = (w != null ? (int)w : 11906) / 20.0;
                        break;
                    case var _ when localName == t.ani(-1437751284): // "pgMar"
                        // Each margin is converted from twentieths of a point. For example, 1440
                        // gives 72 points.
                        pageSetup.PageMargins.Bottom = DocXProperty.GetAttr<int>(child, xmlns.w, t.ani(-1437995510)) / 20.0; // "bottom"
                        pageSetup.PageMargins.Footer = DocXProperty.GetAttr<int>(child, xmlns.w, t.ani(-1437750952)) / 20.0; // "footer"
                        pageSetup.PageMargins.Gutter = DocXProperty.GetAttr<int>(child, xmlns.w, t.ani(-1437750953)) / 20.0; // "gutter"
                        pageSetup.PageMargins.Header = DocXProperty.GetAttr<int>(child, xmlns.w, t.ani(-1437750974)) / 20.0; // "header"
                        pageSetup.PageMargins.Left = DocXProperty.GetAttr<int>(child, xmlns.w, t.ani(-1437950783)) / 20.0; // "left"
                        pageSetup.PageMargins.Right = DocXProperty.GetAttr<int>(child, xmlns.w, t.ani(-1437965726)) / 20.0; // "right"
                        pageSetup.PageMargins.Top = DocXProperty.GetAttr<int>(child, xmlns.w, t.ani(-1437950726)) / 20.0; // "top"
                        break;
                    case var _ when localName == t.ani(-1437751188): // "pgNumType"

                        w = DocXProperty.GetAttr<int?>(child, xmlns.w, t.ani(-1437757989)); // "start"
                        // The starting number changes only when start is given, while a missing
                        // fmt always resets PageNumberStyle to None.
                        if (w != null)
                            pageSetup.PageStartingNumber = (int)w;

                        pageSetup.PageNumberStyle = DocXProperty.GetAttr<NumberStyle?>(child, xmlns.w, t.ani(-1437750927)) ?? NumberStyle.None; // "fmt"
                        break;
                    case var _ when localName == t.ani(-1437751220): // "lnNumType"
                        // countBy defaults to 1 when absent; distance is converted from twentieths
                        // like the other lengths.
                        pageSetup.LineNumberIncrement = DocXProperty.GetAttr<int?>(child, xmlns.w, t.ani(-1437751154)) ?? 1; // "countBy"
                        pageSetup.LineNumberDistanceFromText = DocXProperty.GetAttr<int>(child, xmlns.w, t.ani(-1437751108)) / 20.0; // "distance"
                        pageSetup.LineNumberRestartSetting = DocXProperty.GetAttr<LineNumberRestartSetting>(child, xmlns.w, t.ani(-1437748816)); // "restart"
                        pageSetup.LineStartingNumber = DocXProperty.GetAttr<int>(child, xmlns.w, t.ani(-1437757989)); // "start"
                        break;
                    case var _ when localName == t.ani(-1438018885): // "cols"

                        pageSetup.TextColumns = GetTextColumns(child);
                        break;

                    case var _ when localName == t.ani(-1437751240): // "titlePg"

                        // Presence alone turns on the title page; no attribute is read.
                        pageSetup.TitlePage = true;
                        break;
                    case var _ when localName == t.ani(-1437751172): // "pgBorders"

                        SetBorders(child, pageSetup.Borders);
                        break;

                    case var _ when localName == t.ani(-1437751242): // "headerReference"
                        HeaderFooter headerDef = GetHeaderFooter(child, true);
                        if (headerDef != null)
                        {
                            // Only the first reference of each header or footer type is kept and
                            // later ones of the same type are dropped. References whose id is not
                            // found add nothing.
                            if (headersFooters[headerDef.HeaderFooterType] == null)
                                headersFooters.Add(headerDef);
                        }
                        break;
                    case var _ when localName == t.ani(-1437751076): // "footerReference"
                        HeaderFooter footerDef = GetHeaderFooter(child, false);
                        if (footerDef != null)
                        {
                            if (headersFooters[footerDef.HeaderFooterType] == null)
                                headersFooters.Add(footerDef);
                        }
                        break;

                    case var _ when localName == t.ani(-1437751064): // "footnotePr"

                        SetNoteSettings(child, properties.FootnoteSettings);
                        break;
                    case var _ when localName == t.ani(-1437751102):

                        // Stores the val as the footnote ColumnCount, using 0 when val is absent
                        // or unparsable; the endnote case below does the same for endnote
                        // settings.
                        properties.FootnoteSettings.ColumnCount = DocXProperty.GetValAttr<int?>(child, xmlns.w) ?? 0;
                        break;
                    case var _ when localName == t.ani(-1437751268): // "endnotePr"

                        SetNoteSettings(child, properties.EndnoteSettings);
                        break;
                    case var _ when localName == t.ani(-1437751141):

                        properties.EndnoteSettings.ColumnCount = DocXProperty.GetValAttr<int?>(child, xmlns.w) ?? 0;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Applies a footnote or endnote properties element to noteSettings, accepting only values
        /// valid for its NoteType. Rejected values leave the current setting in place.
        /// </summary>
        private void SetNoteSettings(XElement noteTag, NoteSettings noteSettings)
        {
            NoteLocation noteLocation;
            NumberStyle numberStyle;
            NoteNumbering numbering;
            foreach (XElement child in noteTag.Elements())
            {
                string localName = child.Name.LocalName;
                switch (localName)
                {
                    case var _ when localName == t.ani(-1438040503): // "pos"

                        // Footnotes accept only BelowText or BottomOfPage. Any other NoteType is
                        // handled as an endnote and accepts only EndOfDocument or EndOfSection. A
                        // missing val falls back to the first value of the matching pair, which is
                        // then stored.
                        if (noteSettings.NoteType == NoteType.Footnote)
                        {
                            noteLocation = DocXProperty.GetValAttr<NoteLocation?>(child, xmlns.w) ?? NoteLocation.BottomOfPage;
                            if (noteLocation == NoteLocation.BelowText || noteLocation == NoteLocation.BottomOfPage)
                                noteSettings.NoteLocation = noteLocation;
                        }
                        else
                        {
                            noteLocation = DocXProperty.GetValAttr<NoteLocation?>(child, xmlns.w) ?? NoteLocation.EndOfDocument;
                            if (noteLocation == NoteLocation.EndOfDocument || noteLocation == NoteLocation.EndOfSection)
                                noteSettings.NoteLocation = noteLocation;
                        }
                        break;
                    case var _ when localName == t.ani(-1438007433): // "numFmt"

                        numberStyle = DocXProperty.GetValAttr<NumberStyle>(child, xmlns.w);
                        // Only these six styles are accepted; any other parsed style leaves
                        // NumberStyle unchanged.
                        switch (numberStyle)
                        {
                            case NumberStyle.Decimal:
                            case NumberStyle.LowerLetter:
                            case NumberStyle.UpperLetter:
                            case NumberStyle.LowerRoman:
                            case NumberStyle.UpperRoman:
                            case NumberStyle.Chicago:
                                noteSettings.NumberStyle = numberStyle;
                                break;
                        }
                        break;
                    case var _ when localName == t.ani(-1437750933): // "numStart"

                        // A missing numStart resets StartAt to 1 rather than keeping the previous
                        // value.
                        noteSettings.StartAt = DocXProperty.GetValAttr<int?>(child, xmlns.w) ?? 1;
                        break;
                    case var _ when localName == t.ani(-1437751016): // "numRestart"

                        numbering = DocXProperty.GetValAttr<NoteNumbering?>(child, xmlns.w) ?? NoteNumbering.Continuous;
                        // Endnotes cannot restart on each page, so that value is dropped for them.
                        // A missing val means Continuous, which is stored for both note types.
                        if (noteSettings.NoteType != NoteType.Endnote || numbering != NoteNumbering.RestartEachPage)
                            noteSettings.NoteNumbering = numbering;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Maps a theme font slot to a font name. Major slots look up pwr and minor slots look up
        /// pws, keyed by pwo for ASCII and high-ANSI, pwp for bidi and pwq for East Asian. When the
        /// key is null or not in the dictionary, the slot's own fallback field is returned, for
        /// example pwi for a major ASCII slot.
        /// </summary>
        private string GetFont(ST_Theme theme)
        {
            string font;
            switch (theme)
            {
                case ST_Theme.MajorAscii:
                case ST_Theme.MajorHAnsi:
                    if (pwo != null && pwr.TryGetValue(pwo, out font))
                        return font;
                    return pwi;
                case ST_Theme.MajorBidi:
                    if (pwp != null && pwr.TryGetValue(pwp, out font))
                        return font;
                    return pwj;
                case ST_Theme.MajorEastAsia:
                    if (pwq != null && pwr.TryGetValue(pwq, out font))
                        return font;
                    return pwk;
                case ST_Theme.MinorAscii:
                case ST_Theme.MinorHAnsi:
                    if (pwo != null && pws.TryGetValue(pwo, out font))
                        return font;
                    return pwl;
                case ST_Theme.MinorBidi:
                    if (pwp != null && pws.TryGetValue(pwp, out font))
                        return font;
                    return pwm;
                // The default branch covers MinorEastAsia and any other ST_Theme value, all
                // resolved through pwq and pws with pwn as the fallback.
                default:
                    if (pwq != null && pws.TryGetValue(pwq, out font))
                        return font;
                    return pwn;
            }
        }
        #endregion
    }
}
