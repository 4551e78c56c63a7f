/*
 * Parses XML parts, opened by name through idf, into the workbook reached through idg. LoadAll
 * fixes the order: theme colors, the shared string table, styles, then the workbook part with each
 * worksheet and its tables, filters, drawings, comments and header/footer images, and last the
 * document properties. Style sections are gathered into the fonts, fills, borders, numberFormats
 * and cellFormats lists, and ResolveStyles links them by index; cells, rows and columns then reach
 * a format by position through GetStyle. Colors come from direct values, from theme slots in
 * themeColors, or from indexed palette entries resolved after the style sections. When keepSource
 * is set, raw element XML and part names are also kept on ColorPalette and ReportMetadata objects.
 */
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 1572
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using SkiaSharp;

#endregion

/// <summary>
/// Reads a spreadsheet package (styles, theme, sheets, drawings, comments and properties) into a workbook.
/// </summary>
internal sealed class PackageLoader : ProfileBase
{
    /// <summary>
    /// Indexed color table. It is passed by ref to Tu.BuildPalette at the start of LoadStyles,
    /// before ReadColors overwrites entries from index 0 in document order. GetPaletteColor reads
    /// it and falls back to entry 0 for an index past its end.
    /// </summary>
    private SKColor[] palette;

    /// <summary>
    /// Copied from keepSource. When true, raw outer XML, part names and a ColorPalette or
    /// ReportMetadata are kept next to the parsed model. When false, several readers let the loop
    /// walk into elements instead of calling ReadOuterXml, and a formula stops the cached value
    /// element after it from reaching its cell.
    /// </summary>
    private bool preserveSource;

    /// <summary>
    /// Image bytes keyed by part path. LoadDrawing creates the dictionary on first use and
    /// GetImageStream fills it, so pictures that share one image part reuse one MemoryStream.
    /// </summary>
    internal Dictionary<string, MemoryStream> imageCache;

    /// <summary>
    /// A shared formula master: the row and column of the cell that defined it, and its text split
    /// by SplitFormula. ShiftFormula rebuilds each follower cell's formula from these three values.
    /// </summary>
    private sealed class FormulaRef
    {
        private int row;

        private int column;

        /// <summary>
        /// Even positions hold literal text and odd positions hold int[]{row, column}, with -1 for
        /// a part kept as absolute text. ShiftFormula depends on this alternation when it casts
        /// each item.
        /// </summary>
        private List<object> parts;

        public FormulaRef()
        {
        }

        public int GetRow()
        {
            return row;
        }

        public void SetRow(int value)
        {
            row = value;
        }

        public int GetColumn()
        {
            return column;
        }

        public void SetColumn(int value)
        {
            column = value;
        }

        public List<object> GetParts()
        {
            return parts;
        }

        public void SetParts(List<object> value)
        {
            parts = value;
        }
    }

    /// <summary>
    /// Wraps one AssetReference so that MatchesName can be passed to Array.Exists as a predicate
    /// over the sheet names in LoadWorkbook.
    /// </summary>
    private sealed class PendingLink
    {
        public AssetReference Reference;

        public PendingLink()
        {
        }

        /// <summary>
        /// Compares a sheet name with the reference's Path using C# string equality, which is
        /// ordinal and case-sensitive.
        /// </summary>
        internal bool MatchesName(string name)
        {
            return name == Reference.Path;
        }
    }

    /// <summary>
    /// One defined name from the workbook part. Source holds its name attribute, Index its sheet
    /// index or -1, and RawText the element text. When RawText has the shape of a single-area
    /// reference, the constructor splits it into Path and a first and last cell (Name and Version).
    /// IsResolvable tells LoadWorkbook whether to build a range on a sheet or to keep the raw text
    /// in the string table.
    /// </summary>
    private sealed class AssetReference
    {
        /// <summary>
        /// True when the sheet index read by ReadWorkbook is -1, its default for an absent
        /// attribute. LoadWorkbook then finds the sheet by Path and checks that Path names an
        /// existing sheet.
        /// </summary>
        public bool HasNoIndex;

        public int Index;

        public string Source;

        public string Path;

        /// <summary>
        /// First cell of the range, with every occurrence of the string for -1352070532 removed.
        /// Version holds the last cell, or the same text as Name when there is no ':'.
        /// </summary>
        public string Name;

        public string Version;

        public string RawText;

        /// <summary>
        /// True only when all of these hold: the three text checks in the constructor pass,
        /// ParseReference found that marker string in the first cell, CellRange.AreBothValid
        /// accepts both cells, and IsExternalReference rejects the text.
        /// </summary>
        public bool IsResolvable;

        public AssetReference(int index, string source, string rawText)
        {
            RawText = rawText;
            // The text is parsed only when it lacks the string for -1351972791, contains the
            // string for -1351913360, and lacks the separator that TrimAtSeparator searches for.
            // Any other text stays unresolvable, and LoadWorkbook stores it raw instead.
            if (rawText.IndexOf(EmbeddedStrings.GetString(-1351972791)) == -1 && rawText.IndexOf(EmbeddedStrings.GetString(-1351913360)) != -1 && rawText.IndexOf(EmbeddedStrings.GetString(-1352019671)) == -1)
            {
                // ParseReference runs before the two AppendIndexIfMissing calls because it fills
                // Name and Version, which those calls read and extend.
                bool parsed = ParseReference(TrimAtSeparator(rawText));
                // A cell whose last character is not a digit gets a row number appended: Name gets
                // 1 and Version gets 1048576. For example, Name C becomes C1 and Version D becomes
                // D1048576.
                AppendIndexIfMissing(ref Name, 1);
                AppendIndexIfMissing(ref Version, 1048576);
                IsResolvable = parsed && CellRange.AreBothValid(Name, Version) && !IsExternalReference(rawText);
            }
            else
            {
                IsResolvable = false;
            }
            // Index, HasNoIndex and Source are set whatever the parse outcome, so an unresolvable
            // name still carries its scope and name to the string table.
            Index = index;
            HasNoIndex = index == -1;
            Source = source;
        }

        /// <summary>
        /// True when the raw text begins with any of three fixed prefixes. A text starting with one
        /// of them is never marked resolvable, even if its cells parse.
        /// </summary>
        private static bool IsExternalReference(string text)
        {
            return text.StartsWith(EmbeddedStrings.GetString(-1351995024)) || text.StartsWith(EmbeddedStrings.GetString(-1351995034)) || text.StartsWith(EmbeddedStrings.GetString(-1352013737));
        }

        /// <summary>
        /// Checks only the last character of value. An empty value makes Substring(-1, 1) throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void AppendIndexIfMissing(ref string value, int fallback)
        {
            if (!DataConvert.IsAllDigits(value.Substring(value.Length - 1, 1)))
            {
                value = value + fallback.ToString();
            }
        }

        /// <summary>
        /// Returns the text before the first separator whose prefix holds an even number of
        /// apostrophes, so a separator inside a quoted part is passed over. Without such a
        /// separator the whole text is returned. Example: if the first separator follows one
        /// apostrophe (odd count), the loop moves on and cuts at the next separator whose prefix
        /// has an even count.
        /// </summary>
        private string TrimAtSeparator(string text)
        {
            int index = -1;
            string result;
            do
            {
                // Searching from index + 1 starts each pass just past the previous hit. The first
                // pass starts at 0 because index begins at -1.
                index = text.IndexOf(EmbeddedStrings.GetString(-1352019671), index + 1);
                if (index == -1)
                {
                    return text;
                }
                result = text.Substring(0, index);
            } while (DataConvert.CountChar(result, '\'') % 2 != 0);
            return result;
        }

        /// <summary>
        /// Splits at the last '!' into the sheet Path and a cell part, then at ':' into the first
        /// and last cells. When the text starts with the string for -1351881717, Substring(1, index
        /// - 2) drops that first character and the one just before '!'. Every occurrence of the
        /// string for -1351994977 is then replaced by that same prefix string. Text with no '!'
        /// gives index -1, and either Substring call then throws ArgumentOutOfRangeException.
        /// </summary>
        private bool ParseReference(string text)
        {
            string[] array = new string[2];
            int index = text.LastIndexOf('!');
            Path = text.StartsWith(EmbeddedStrings.GetString(-1351881717)) ? text.Substring(1, index - 2) : text.Substring(0, index);
            Path = Path.Replace(EmbeddedStrings.GetString(-1351994977), EmbeddedStrings.GetString(-1351881717));
            array = text.Substring(index + 1).Split(':');
            Name = array[0].Replace(EmbeddedStrings.GetString(-1352070532), string.Empty);
            Version = (array.Length > 1) ? array[1].Replace(EmbeddedStrings.GetString(-1352070532), string.Empty) : Name;
            // Returns true only if removing the marker string made the first cell shorter. A first
            // cell without the marker therefore yields false, which leaves IsResolvable false.
            return Name.Length < array[0].Length;
        }
    }

    /// <summary>
    /// Shared string table in document order. ReadSheetData looks an entry up by the integer stored
    /// in a cell's value, so a string's position in this list is its index.
    /// </summary>
    private List<TextPartCollection> sharedStrings = new List<TextPartCollection>();

    /// <summary>
    /// Custom number format codes stored by numeric id through SetAt. ResolveStyles reads them back
    /// by a format's ParentIndex.
    /// </summary>
    private NameTable numberFormats = new NameTable(true);

    /// <summary>
    /// FontInfo entries in document order, appended by AddFont. ResolveStyles treats a format's
    /// GenerationIndex as a position in this list.
    /// </summary>
    private ArrayList fonts = new ArrayList();

    /// <summary>
    /// Kb entries appended at each closing fill element. ResolveStyles uses a format's
    /// FirstChildIndex as a position here, and only when it is below Count.
    /// </summary>
    private ArrayList fills = new ArrayList();

    /// <summary>
    /// OwnerRef entries appended by AddBorder. A format's LastChildIndex selects one of them by
    /// position.
    /// </summary>
    private ArrayList borders = new ArrayList();

    /// <summary>
    /// One StyleHandle per cell format in document order. GetStyle turns a cell, row or column
    /// style attribute into a position in this list.
    /// </summary>
    private ArrayList cellFormats = new ArrayList();

    /// <summary>
    /// AssetReference per defined name. ReadWorkbook fills it and LoadWorkbook consumes it.
    /// IsDefinedName also searches it so that SplitFormula does not read a defined name as a cell
    /// reference.
    /// </summary>
    private ArrayList definedNames = new ArrayList();

    /// <summary>
    /// Divisor for every drawing offset and extent read in ReadAnchor, ReadGroup and ReadPicture.
    /// For example, an extent of 914400 becomes 914400 / 12700 = 72.
    /// </summary>
    private double emuPerPoint = 12700.0;

    /// <summary>
    /// keepSource decides whether idg.tag receives a ColorPalette. LoadStyles casts idg.tag to
    /// ColorPalette under preserveSource, so it relies on this; ReadColors tests for it with is.
    /// The Description comes from idf.customProperties under the same part name that LoadWorkbook
    /// and ReadWorkbook open as the workbook part.
    /// </summary>
    public PackageLoader(ArchiveWriter archive, Workbook workbook, bool keepSource)
        : base(archive, workbook)
    {
        preserveSource = keepSource;
        if (keepSource)
        {
            ColorPalette colorPalette = new ColorPalette();
            colorPalette.Description = (string)idf.customProperties[EmbeddedStrings.GetString(-1351994988)];
            idg.tag = colorPalette;
        }
    }

    /// <summary>
    /// Twelve default theme color strings that LoadTheme overwrites slot by slot. GetThemeColor
    /// maps a theme number n in 1..11 to slot n - 1, and any other number, 0 included, to slot 11.
    /// </summary>
    private string[] themeColors = new[] { EmbeddedStrings.GetString(-1352119887), EmbeddedStrings.GetString(-1351994945), EmbeddedStrings.GetString(-1351994960), EmbeddedStrings.GetString(-1351994971), EmbeddedStrings.GetString(-1351994922), EmbeddedStrings.GetString(-1351994933), EmbeddedStrings.GetString(-1351994884), EmbeddedStrings.GetString(-1351994895), EmbeddedStrings.GetString(-1351994910), EmbeddedStrings.GetString(-1351995369), EmbeddedStrings.GetString(-1351995384), EmbeddedStrings.GetString(-1351995331) };

    /// <summary>
    /// The call order matters. Theme slots must be filled before shared strings and styles read
    /// theme colors through ReadColor. Shared strings and cell formats must exist before
    /// LoadWorkbook reads sheet data that indexes them. ClearStyleIndices comes after
    /// ResolveStyles, which runs at the end of LoadStyles, has used the LayoutIndices.
    /// </summary>
    public override void LoadAll()
    {
        LoadTheme();
        LoadSharedStrings();
        LoadStyles();
        LoadWorkbook();
        LoadDocumentProperties();
        ClearStyleIndices();
        idg.GetRowBuffer().Z();
    }

    /// <summary>
    /// Builds one TextPartCollection per string item. Plain text is split at each newline into
    /// NamedContainer parts with no formatting. Rich runs collect a RenderOptions from their
    /// property elements and attach it to every piece of their text when the run's closing element
    /// arrives. If the part is absent, sharedStrings stays empty.
    /// </summary>
    private void LoadSharedStrings()
    {
        // Without this part, a cell value of the shared string type later indexes an empty list,
        // and List's indexer throws ArgumentOutOfRangeException.
        if (!idf.customProperties.Contains(EmbeddedStrings.GetString(-1351995346)))
        {
            return;
        }
        using (XmlTextReader xmlTextReader = new XmlTextReader(idf.OpenStream(EmbeddedStrings.GetString(-1351995346))))
        {
            // Clearing XmlResolver stops the reader from fetching external DTDs or entities
            // referenced by the part.
            xmlTextReader.XmlResolver = null;
            // item is the string being built, part the current run container (null outside a run),
            // options the run's formatting, and text the run text waiting for the run's closing
            // element.
            TextPartCollection item = null;
            NamedContainer part = null;
            RenderOptions options = null;
            string text = null;
            while (xmlTextReader.Read())
            {
                string localName;
                if (xmlTextReader.NodeType == XmlNodeType.Element)
                {
                    localName = xmlTextReader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    // An empty item element produces no EndElement from XmlReader, so it is added
                    // here. A non-empty item is added at its closing tag further down.
                    if (localName == EmbeddedStrings.GetString(-1351995310))
                    {
                        item = new TextPartCollection();
                        if (xmlTextReader.IsEmptyElement)
                        {
                            sharedStrings.Add(item);
                        }
                    }
                    else if (localName == EmbeddedStrings.GetString(-1351913589))
                    {
                        // The value attribute is parsed with the invariant culture, so a decimal
                        // point reads the same under any current culture. Opacity writes into the
                        // options created by an earlier run properties element.
                        options.Opacity(double.Parse(xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351910977)), CultureInfo.InvariantCulture));
                    }
                    else if (localName == EmbeddedStrings.GetString(-1351921369))
                    {
                        // Each run properties element starts a fresh RenderOptions, which the
                        // following property elements write into.
                        options = new RenderOptions();
                    }
                    else if (localName == EmbeddedStrings.GetString(-1352011963))
                    {
                        // Starts from black (0,0,0). ReadColor changes it only for a direct or
                        // theme color; an indexed color sets just index, which this branch never
                        // uses.
                        SKColor color = new SKColor(0, 0, 0);
                        int index = -1;
                        ReadColor(xmlTextReader, ref color, ref index);
                        options.Alignment(color);
                    }
                    else if (localName == EmbeddedStrings.GetString(-1351995327))
                    {
                        options.Label(xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351910977)));
                    }
                    else if (localName == "b")
                    {
                        options.Alignment(true);
                    }
                    else if (localName == "i")
                    {
                        options.Italic(true);
                    }
                    else if (localName == "r")
                    {
                        part = new NamedContainer(string.Empty, null);
                    }
                    else if (localName == "t")
                    {
                        // part is null outside a run, so this text belongs to a plain item and is
                        // split and added at once with no options. Inside a run the text is held
                        // until the run closes.
                        if (part == null)
                        {
                            text = DecodeEscapes(xmlTextReader.ReadString());
                            // Every occurrence of the string for -1351913223 is removed, then the
                            // text is split at newline. Each piece but the last gets the string
                            // for -1352016235 appended to its Label, so text with two newlines
                            // becomes three parts and the first two carry that appended string.
                            string[] array = text.Replace(EmbeddedStrings.GetString(-1351913223), string.Empty).Split('\n');
                            for (int i = 0; i < array.Length; i++)
                            {
                                part = new NamedContainer(array[i], null);
                                if (i < array.Length - 1)
                                {
                                    part.Label += EmbeddedStrings.GetString(-1352016235);
                                }
                                item.Add(part);
                                part = null;
                            }
                            text = null;
                        }
                        else
                        {
                            text = DecodeEscapes(xmlTextReader.ReadString());
                        }
                    }
                    else if (localName == "u")
                    {
                        // With no value attribute the run gets UnderlineStyle.Single. With one,
                        // only the two recognised values set a style; any other value leaves the
                        // underline as it was.
                        string attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                        if (attribute != null)
                        {
                            if (attribute == EmbeddedStrings.GetString(-1352013835))
                            {
                                options.Alignment(UnderlineStyle.Double);
                            }
                            if (attribute == EmbeddedStrings.GetString(-1351912267))
                            {
                                options.Alignment(UnderlineStyle.Single);
                            }
                        }
                        else
                        {
                            options.Alignment(UnderlineStyle.Single);
                        }
                    }
                    else if (localName == EmbeddedStrings.GetString(-1352034419))
                    {
                        options.Visible(true);
                    }
                    else if (localName == EmbeddedStrings.GetString(-1351924450))
                    {
                        // A missing value attribute skips the element. One value calls Absolute
                        // and another calls Relative; any other value changes nothing.
                        string attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                        if (attribute == null)
                        {
                            continue;
                        }
                        if (attribute == EmbeddedStrings.GetString(-1351916191))
                        {
                            options.Absolute(true);
                        }
                        if (attribute == EmbeddedStrings.GetString(-1351916175))
                        {
                            options.Relative(true);
                        }
                    }
                    continue;
                }

                if (xmlTextReader.NodeType != XmlNodeType.EndElement)
                {
                    continue;
                }

                localName = xmlTextReader.LocalName;
                // Closes a non-empty item. An item that was an empty element never produces this
                // closing tag, so each item is added only once.
                if (localName == EmbeddedStrings.GetString(-1351995310))
                {
                    sharedStrings.Add(item);
                    continue;
                }
                // Only the closing element for -1351896803 flushes pending run text. Other closing
                // tags are ignored.
                if (localName != EmbeddedStrings.GetString(-1351896803))
                {
                    continue;
                }
                // Run text is split the same way as plain text, but each piece gets the run's
                // options as Details when a run properties element was seen.
                if (text != null)
                {
                    string[] array2 = text.Replace(EmbeddedStrings.GetString(-1351913223), string.Empty).Split('\n');
                    for (int j = 0; j < array2.Length; j++)
                    {
                        part = new NamedContainer(array2[j], null);
                        if (options != null)
                        {
                            part.Details = options;
                        }
                        item.Add(part);
                        if (j < array2.Length - 1)
                        {
                            part.Label += EmbeddedStrings.GetString(-1352016235);
                        }
                        part = null;
                    }
                }
                // Resetting all three after each run keeps one run's formatting and text from
                // leaking into the next run.
                options = null;
                text = null;
                part = null;
            }
        }
    }

    /// <summary>
    /// Walks the styles part once and hands each known section to its reader, then calls
    /// ResolveStyles to link cell formats to the collected fonts, fills, borders and number
    /// formats. The section readers leave the reader inside the section, and this loop carries on
    /// from there. After ReadOuterXml or Skip, which already move past the element, flag is cleared
    /// so the next pass inspects the current node without another Read.
    /// </summary>
    private void LoadStyles()
    {
        Stream stream = idf.OpenStream(EmbeddedStrings.GetString(-1351995292));
        // palette goes by ref to Tu.BuildPalette before any section is read, so ReadColors writes
        // into, and GetPaletteColor reads from, whatever array that call leaves.
        Tu.BuildPalette(ref palette);
        using (XmlTextReader xmlTextReader = new XmlTextReader(stream))
        {
            xmlTextReader.XmlResolver = null;
            xmlTextReader.MoveToContent();
            bool flag = true;
            while (!flag || xmlTextReader.Read())
            {
                flag = true;
                if (xmlTextReader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                string localName = xmlTextReader.LocalName;
                if (localName == EmbeddedStrings.GetString(-1351995247))
                {
                    ReadNumberFormats(xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351995225))
                {
                    ReadFonts(xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351995173))
                {
                    ReadFills(xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351995261))
                {
                    ReadBorders(xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351995211))
                {
                    ReadCellFormats(xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351995185))
                {
                    ReadColors(xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351995200))
                {
                    ReadDifferentialFormats(xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351995145))
                {
                    ReadTableStyles(xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351921518))
                {
                    // With preserveSource false, the element is left to the loop's normal Read,
                    // which walks into its children. With preserveSource true, the whole element
                    // is stored as text on the ColorPalette that the constructor placed in
                    // idg.tag.
                    if (!preserveSource)
                    {
                        continue;
                    }
                    ((ColorPalette)idg.tag).Tag = xmlTextReader.ReadOuterXml();
                    flag = false;
                }
                else
                {
                    // Unknown sections are skipped whole, so their children never reach the name
                    // checks above.
                    xmlTextReader.Skip();
                    flag = false;
                }
            }
        }
        ResolveStyles();
    }

    /// <summary>
    /// Stores each format code under its numeric id until the section's closing tag. An empty
    /// section returns at once because it has no closing tag to stop on.
    /// </summary>
    private void ReadNumberFormats(XmlReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351995247)))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == EmbeddedStrings.GetString(-1351924564))
            {
                int id = DataConvert.GetRequiredInt(reader, EmbeddedStrings.GetString(-1351995163));
                string text = DataConvert.GetRequiredAttribute(reader, EmbeddedStrings.GetString(-1351994604));
                numberFormats.SetAt(id, text);
            }
        }
    }

    /// <summary>
    /// Fills one FontInfo from the children of each font element and appends it through AddFont
    /// when the font element closes or is self-closing. The loop returns at the closing tag of the
    /// fonts section. A boolean child counts as set when its value attribute is missing or equals
    /// the string for -1351913231.
    /// </summary>
    private void ReadFonts(XmlReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        FontInfo font = new FontInfo(null, -1);
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == null)
                {
                    continue;
                }
                if (localName == "b")
                {
                    string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                    if (attribute == null || attribute == EmbeddedStrings.GetString(-1351913231))
                    {
                        // A bold element sets U to 700. An explicit value other than the true
                        // string leaves U unchanged.
                        font.U = 700;
                    }
                }
                else if (localName == "i")
                {
                    string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                    if (attribute == null || attribute == EmbeddedStrings.GetString(-1351913231))
                    {
                        font.b = true;
                    }
                }
                else if (localName == "u")
                {
                    string text2 = reader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                    if (text2 == null)
                    {
                        text2 = EmbeddedStrings.GetString(-1351912267);
                    }
                    // A missing value defaults to the same string that LoadSharedStrings maps to
                    // UnderlineStyle.Single. The text is parsed case-insensitively, and a value
                    // naming no member makes Enum.Parse throw ArgumentException.
                    font.M = (UnderlineStyle)Enum.Parse(typeof(UnderlineStyle), text2, true);
                }
                else if (localName == EmbeddedStrings.GetString(-1352034419))
                {
                    string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                    if (attribute == null || attribute == EmbeddedStrings.GetString(-1351913231))
                    {
                        font.D = true;
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351924450))
                {
                    string text = DataConvert.GetRequiredAttribute(reader, EmbeddedStrings.GetString(-1351910977));
                    // The value equal to the string for -1352014271 is skipped and leaves t
                    // unchanged. Any other value is parsed case-insensitively into ScriptPosition.
                    if (text != EmbeddedStrings.GetString(-1352014271))
                    {
                        font.t = (ScriptPosition)Enum.Parse(typeof(ScriptPosition), text, true);
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351913589))
                {
                    // Size is stored in twentieths and truncated: 11 becomes (int)(20 * 11) = 220,
                    // and 10.5 becomes 210.
                    font.C = (int)(20f * DataConvert.GetRequiredFloat(reader, EmbeddedStrings.GetString(-1351910977)));
                }
                else if (localName == EmbeddedStrings.GetString(-1352011963))
                {
                    // A direct or theme color lands in y. An indexed color sets only Z, which
                    // ResolveStyles later turns into a palette color.
                    ReadColor(reader, ref font.y, ref font.Z);
                }
                else if (localName == EmbeddedStrings.GetString(-1352025810))
                {
                    font.u = DataConvert.GetRequiredAttribute(reader, EmbeddedStrings.GetString(-1351910977));
                }
                else if (localName == EmbeddedStrings.GetString(-1352019285))
                {
                    // A self-closing font element produces no closing tag, so it is added here.
                    // Otherwise the EndElement branch below adds it.
                    if (reader.IsEmptyElement)
                    {
                        AddFont(ref font);
                    }
                }
            }
            else if (reader.NodeType == XmlNodeType.EndElement)
            {
                if (reader.LocalName == EmbeddedStrings.GetString(-1352019285))
                {
                    AddFont(ref font);
                }
                else if (reader.LocalName == EmbeddedStrings.GetString(-1351995225))
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Fills gaps from idg, then resets the caller's variable to a fresh FontInfo so the next font
    /// starts empty. The first font also writes its size and name back to idg through zoomScale and
    /// SetSheetTitle. If that first font has no size or name, it takes idg's current value and
    /// writes that same value back.
    /// </summary>
    private void AddFont(ref FontInfo font)
    {
        // -1 means no size element set C, so the size falls back to idg.zoomScale.
        if (font.C == -1)
        {
            font.C = idg.zoomScale;
        }
        if (font.u == null)
        {
            font.u = idg.GetSheetTitle();
        }
        if (fonts.Count == 0)
        {
            idg.SetSheetTitle(font.u);
            idg.zoomScale = font.C;
        }
        fonts.Add(font);
        font = new FontInfo(null, -1);
    }

    /// <summary>
    /// Reads the theme part, if present, into themeColors and registers each color in
    /// XmlModelLoader.PresetColors under its BlockKind. The slots are not filled in element order:
    /// Dark1 fills slot 0, Light2 slot 1, Dark2 slot 2, Accent1 to Accent6 slots 3 to 8, Hyperlink
    /// and FollowedHyperlink slots 9 and 10, and Light1 slot 11.
    /// </summary>
    private void LoadTheme()
    {
        if (!idf.customProperties.ContainsKey(EmbeddedStrings.GetString(-1351994619)))
        {
            return;
        }
        // PresetColors gets a Placeholder entry of SKColors.Empty before any theme color is read.
        XmlModelLoader.PresetColors.Add(BlockKind.Placeholder, SKColors.Empty);
        Stream stream = idf.OpenStream(EmbeddedStrings.GetString(-1351994619));
        bool flag = false;
        using (XmlTextReader xmlTextReader = new XmlTextReader(stream))
        {
            xmlTextReader.XmlResolver = null;
            while (flag || xmlTextReader.Read())
            {
                flag = false;
                if (xmlTextReader.NodeType == XmlNodeType.EndElement)
                {
                    continue;
                }

                string localName = xmlTextReader.LocalName;
                if (localName == null)
                {
                    continue;
                }
                if (localName == EmbeddedStrings.GetString(-1351916588))
                {
                    ReadThemeColor(xmlTextReader, 0);
                    // ReadThemeColor may overwrite slot 0 first, and SKColor.Parse then reads that
                    // slot, default or not. The slot text must therefore be something
                    // SKColor.Parse accepts.
                    XmlModelLoader.PresetColors.Add(BlockKind.Dark1, SKColor.Parse(themeColors[0]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916598))
                {
                    ReadThemeColor(xmlTextReader, 2);
                    XmlModelLoader.PresetColors.Add(BlockKind.Dark2, SKColor.Parse(themeColors[2]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916564))
                {
                    ReadThemeColor(xmlTextReader, 11);
                    XmlModelLoader.PresetColors.Add(BlockKind.Light1, SKColor.Parse(themeColors[11]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916574))
                {
                    ReadThemeColor(xmlTextReader, 1);
                    XmlModelLoader.PresetColors.Add(BlockKind.Light2, SKColor.Parse(themeColors[1]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916764))
                {
                    ReadThemeColor(xmlTextReader, 3);
                    XmlModelLoader.PresetColors.Add(BlockKind.Accent1, SKColor.Parse(themeColors[3]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916714))
                {
                    ReadThemeColor(xmlTextReader, 4);
                    XmlModelLoader.PresetColors.Add(BlockKind.Accent2, SKColor.Parse(themeColors[4]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916728))
                {
                    ReadThemeColor(xmlTextReader, 5);
                    XmlModelLoader.PresetColors.Add(BlockKind.Accent3, SKColor.Parse(themeColors[5]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916678))
                {
                    ReadThemeColor(xmlTextReader, 6);
                    XmlModelLoader.PresetColors.Add(BlockKind.Accent4, SKColor.Parse(themeColors[6]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916692))
                {
                    ReadThemeColor(xmlTextReader, 7);
                    XmlModelLoader.PresetColors.Add(BlockKind.Accent5, SKColor.Parse(themeColors[7]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916642))
                {
                    ReadThemeColor(xmlTextReader, 8);
                    XmlModelLoader.PresetColors.Add(BlockKind.Accent6, SKColor.Parse(themeColors[8]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916640))
                {
                    ReadThemeColor(xmlTextReader, 9);
                    XmlModelLoader.PresetColors.Add(BlockKind.Hyperlink, SKColor.Parse(themeColors[9]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351916946))
                {
                    ReadThemeColor(xmlTextReader, 10);
                    XmlModelLoader.PresetColors.Add(BlockKind.FollowedHyperlink, SKColor.Parse(themeColors[10]));
                }
                else if (localName == EmbeddedStrings.GetString(-1351923485))
                {
                    // XmlModelLoader.Load consumes this element itself, so flag is set to examine
                    // the node it leaves the reader on instead of reading past it.
                    XmlModelLoader.Load(xmlTextReader);
                    flag = true;
                }
            }
        }
    }

    /// <summary>
    /// Steps to the first content node inside a theme slot element. When that node is one of two
    /// color element kinds, its attribute is copied into themeColors[index]: one kind carries the
    /// color in the attribute for -1351917590, the other in the value attribute. A different child
    /// kind, or a missing attribute, leaves the slot's default in place.
    /// </summary>
    private void ReadThemeColor(XmlTextReader reader, int index)
    {
        // Read enters the slot element, and MoveToContent passes over whitespace and comments to
        // reach the child color element.
        reader.Read();
        reader.MoveToContent();
        string text = null;
        string localName = reader.LocalName;
        if (localName == EmbeddedStrings.GetString(-1351917659))
        {
            text = reader.GetAttribute(EmbeddedStrings.GetString(-1351917590));
            if (text != null)
            {
                themeColors[index] = text;
            }
        }
        else if (localName == EmbeddedStrings.GetString(-1351917634))
        {
            text = reader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
            if (text != null)
            {
                themeColors[index] = text;
            }
        }
    }

    /// <summary>
    /// A theme number n from 1 to 11 selects slot n - 1. Zero, 12 and any other number fall to slot
    /// 11. Example: theme 1 reads slot 0, which LoadTheme fills from the Dark1 element, while theme
    /// 0 reads slot 11, filled from the Light1 element.
    /// </summary>
    private SKColor GetThemeColor(int index)
    {
        string text = null;
        switch (index)
        {
            case 1:
                text = themeColors[0];
                break;
            case 2:
                text = themeColors[1];
                break;
            case 3:
                text = themeColors[2];
                break;
            case 4:
                text = themeColors[3];
                break;
            case 5:
                text = themeColors[4];
                break;
            case 6:
                text = themeColors[5];
                break;
            case 7:
                text = themeColors[6];
                break;
            case 8:
                text = themeColors[7];
                break;
            case 9:
                text = themeColors[8];
                break;
            case 10:
                text = themeColors[9];
                break;
            case 11:
                text = themeColors[10];
                break;
            default:
                text = themeColors[11];
                break;
        }
        return DataConvert.ParseColor(text);
    }

    /// <summary>
    /// Checks three attributes in a fixed order (direct value, then index, then theme) and uses
    /// only the first one present. A direct value replaces color. An index sets only index and
    /// leaves color for ResolveStyles. A theme number replaces color with that slot's color, tinted
    /// when the tint attribute is non-zero. With none of the three, both ref arguments keep their
    /// values.
    /// </summary>
    private void ReadColor(XmlReader reader, ref SKColor color, ref int index)
    {
        string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352018913));
        if (attribute != null)
        {
            color = DataConvert.ParseColor(attribute);
            return;
        }
        string attribute2 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994584));
        if (attribute2 != null)
        {
            // int.Parse uses the current culture and throws FormatException for non-numeric index
            // text.
            index = int.Parse(attribute2);
            return;
        }
        int theme = DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351994534), -1);
        if (theme != -1)
        {
            SKColor themeColor = GetThemeColor(theme);
            float tint = DataConvert.GetFloatAttribute(reader, EmbeddedStrings.GetString(-1351918052), 0f);
            color = (tint == 0f) ? themeColor : ApplyTint(themeColor, tint);
        }
    }

    /// <summary>
    /// Follows the same order as ReadColor but writes into a StrokeStyle. A direct color goes
    /// through SetColor, an index through SetJoin, a theme number through SetCap and its tint
    /// through SetWidth, after which the color becomes the theme color, tinted when that width is
    /// non-zero. The style is returned so callers can assign it back.
    /// </summary>
    private StrokeStyle ReadStrokeColor(XmlReader reader, StrokeStyle style)
    {
        string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352018913));
        if (attribute != null)
        {
            style.SetColor(DataConvert.ParseColor(attribute));
        }
        else
        {
            string attribute2 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994584));
            if (attribute2 != null)
            {
                style.SetJoin(int.Parse(attribute2));
            }
            else
            {
                // SetCap runs even when the theme attribute is absent, storing -1, and the check
                // below then skips the color.
                style.SetCap(DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351994534), -1));
                if (style.GetCap() != -1)
                {
                    SKColor themeColor = GetThemeColor(style.GetCap());
                    style.SetWidth(DataConvert.GetFloatAttribute(reader, EmbeddedStrings.GetString(-1351918052), 0f));
                    style.SetColor((style.GetWidth() == 0f) ? themeColor : ApplyTint(themeColor, style.GetWidth()));
                }
            }
        }
        return style;
    }

    /// <summary>
    /// Tints each RGB channel on its own. SKColor's three-byte constructor sets alpha to 255, so
    /// the result is opaque whatever the input alpha.
    /// </summary>
    private static SKColor ApplyTint(SKColor color, float tint)
    {
        int red = ApplyTintComponent(color.Red, tint);
        int green = ApplyTintComponent(color.Green, tint);
        int blue = ApplyTintComponent(color.Blue, tint);
        return new SKColor((byte)red, (byte)green, (byte)blue);
    }

    /// <summary>
    /// A negative tint darkens toward 0 and a positive one lightens toward 255, truncated by the
    /// int cast. Examples: value 200 with tint -0.25 gives (int)(200 * 0.75) = 150; value 100 with
    /// tint 0.5 gives (int)(100 + 155 * 0.5) = 177. Tints within -1..1 keep the result within
    /// 0..255.
    /// </summary>
    private static int ApplyTintComponent(byte value, float tint)
    {
        if (tint < 0f)
        {
            return (int)(value * (1f + tint));
        }
        int range = 255 - value;
        return (int)(value + range * tint);
    }

    /// <summary>
    /// Collects one Kb per fill element, appending it at the fill's closing tag and starting a new
    /// one; the method returns at the closing tag of the fills section. Inside a fill, only the
    /// pattern element's type attribute and its two color children are read.
    /// </summary>
    private void ReadFills(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        Kb fill = new Kb();
        while (reader.Read())
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    continue;
                }

                if (reader.LocalName == EmbeddedStrings.GetString(-1352012591))
                {
                    fills.Add(fill);
                    fill = new Kb();
                }
                if (reader.LocalName == EmbeddedStrings.GetString(-1351995173))
                {
                    return;
                }

                continue;
            }
            string localName = reader.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351994546))
            {
                string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351994528));
                if (attribute != null)
                {
                    // ParseAnchorKind parses the pattern type name. An unknown name makes
                    // Enum.Parse throw ArgumentException.
                    fill.Z = ParseAnchorKind(attribute);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351994500))
            {
                // The first color child writes color u and index y, and the second writes color C
                // and index U. ResolveStyles resolves the first pair against black and the second
                // against white.
                ReadColor(reader, ref fill.u, ref fill.y);
            }
            else if (localName == EmbeddedStrings.GetString(-1351994514))
            {
                ReadColor(reader, ref fill.C, ref fill.U);
            }
        }
    }

    /// <summary>
    /// Parses the name case-insensitively as a Wu value and casts its number to AnchorKind. The
    /// result is the AnchorKind with the same numeric value, not the same name.
    /// </summary>
    private static AnchorKind ParseAnchorKind(string value)
    {
        return (AnchorKind)(int)Enum.Parse(typeof(Wu), value, true);
    }

    /// <summary>
    /// Builds one OwnerRef per border element, giving each side a slot number: the elements for
    /// -1352009813 and -1352014164 use slots 0 and 1, those for -1352009606 and -1352009615 slots 2
    /// and 3, and the diagonal element slot 4. A color child goes to the slot of the side element
    /// it sits in, and side returns to -1 when that element closes. The border is appended at its
    /// closing tag, or at once when the border element is self-closing.
    /// </summary>
    private void ReadBorders(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        OwnerRef border = new OwnerRef();
        int side = -1;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == null)
                {
                    continue;
                }
                if (localName == EmbeddedStrings.GetString(-1352019486))
                {
                    // Both diagonal flags come from attributes on the border element itself, and
                    // each is set only when its attribute equals the string for -1351913231.
                    if (reader.GetAttribute(EmbeddedStrings.GetString(-1351994495)) == EmbeddedStrings.GetString(-1351913231))
                    {
                        border.C |= BorderEdges.DiagonalUp;
                    }
                    if (reader.GetAttribute(EmbeddedStrings.GetString(-1351994450)) == EmbeddedStrings.GetString(-1351913231))
                    {
                        border.C |= BorderEdges.DiagonalDown;
                    }
                    if (reader.IsEmptyElement)
                    {
                        AddBorder(ref border);
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1352009606))
                {
                    side = 2;
                    ReadBorderSide(reader, border, side);
                }
                else if (localName == EmbeddedStrings.GetString(-1352009615))
                {
                    side = 3;
                    ReadBorderSide(reader, border, side);
                }
                else if (localName == EmbeddedStrings.GetString(-1352009813))
                {
                    side = 0;
                    ReadBorderSide(reader, border, side);
                }
                else if (localName == EmbeddedStrings.GetString(-1352014164))
                {
                    side = 1;
                    ReadBorderSide(reader, border, side);
                }
                else if (localName == EmbeddedStrings.GetString(-1351994482))
                {
                    side = 4;
                    // The diagonal slot gets its style directly, with no flag bit in C, unlike the
                    // four sides that ReadBorderSide marks. A missing style, or the value for
                    // -1352009287, leaves slot 4 unset.
                    string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352025733));
                    if (attribute != null && attribute != EmbeddedStrings.GetString(-1352009287))
                    {
                        border.u[side] = (BorderStyle3)Enum.Parse(typeof(BorderStyle3), attribute, true);
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1352011963))
                {
                    ReadColor(reader, ref border.Z[side], ref border.y[side]);
                }
            }
            else if (reader.NodeType == XmlNodeType.EndElement)
            {
                string localName2 = reader.LocalName;
                if (localName2 == null)
                {
                    continue;
                }
                if (localName2 == EmbeddedStrings.GetString(-1352014164) || localName2 == EmbeddedStrings.GetString(-1352009606) || localName2 == EmbeddedStrings.GetString(-1352009615) || localName2 == EmbeddedStrings.GetString(-1352009813) || localName2 == EmbeddedStrings.GetString(-1351994482))
                {
                    side = -1;
                }
                else if (localName2 == EmbeddedStrings.GetString(-1352019486))
                {
                    AddBorder(ref border);
                }
                else if (localName2 == EmbeddedStrings.GetString(-1351995261))
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Turns each named table style into a LookupEntry appended to idg.extraParts. An unnamed style
    /// is skipped, and the outer loop then walks its children without matching them. A child with a
    /// type and an integer from the attribute for -1351994382 sets EndIndex, StartIndex or
    /// ParentIndex according to the type. A missing type or a negative integer is ignored.
    /// </summary>
    private void ReadTableStyles(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351995145)))
        {
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != EmbeddedStrings.GetString(-1351994403))
            {
                continue;
            }

            string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352025810));
            if (attribute == null)
            {
                continue;
            }
            LookupEntry entry = new LookupEntry(attribute);
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351994403)))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == EmbeddedStrings.GetString(-1351994422))
                {
                    string type = reader.GetAttribute(EmbeddedStrings.GetString(-1352025658));
                    int value = DataConvert.GetRequiredInt(reader, EmbeddedStrings.GetString(-1351994382));
                    if (type != null && value > -1)
                    {
                        if (type == EmbeddedStrings.GetString(-1351915885))
                        {
                            entry.EndIndex = value;
                        }
                        if (type == EmbeddedStrings.GetString(-1351994394))
                        {
                            entry.StartIndex = value;
                        }
                        if (type == EmbeddedStrings.GetString(-1351994858))
                        {
                            entry.ParentIndex = value;
                        }
                    }
                }
            }
            idg.extraParts.Add(entry);
        }
    }

    /// <summary>
    /// Builds one TextStyle2 per differential format and appends it to idg.links in document order.
    /// It reads children that share their names with the font, fill, alignment and border elements
    /// read elsewhere in this class. Most recognised font children make two calls: one setter with
    /// true whatever the value, then a second with the value itself when it applies.
    /// </summary>
    private void ReadDifferentialFormats(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        TextStyle2 style = null;
        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351995200)))
        {
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != EmbeddedStrings.GetString(-1351994871))
            {
                continue;
            }
            style = new TextStyle2();
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351994871)))
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                string localName = reader.LocalName;
                string attribute;
                if (localName == EmbeddedStrings.GetString(-1352019285))
                {
                    while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1352019285)))
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        string fontName = reader.LocalName;
                        if (fontName == "b")
                        {
                            style.Expanded(true);
                            attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                            if (attribute == null || attribute == EmbeddedStrings.GetString(-1351913231))
                            {
                                style.Selected(true);
                            }
                        }
                        else if (fontName == "i")
                        {
                            style.Hyphenated(true);
                            attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                            if (attribute == null || attribute == EmbeddedStrings.GetString(-1351913231))
                            {
                                style.Wrapped(true);
                            }
                        }
                        else if (fontName == "u")
                        {
                            style.Italic(true);
                            attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                            if (attribute == null)
                            {
                                attribute = EmbeddedStrings.GetString(-1351912267);
                            }
                            style.Alignment((UnderlineStyle)Enum.Parse(typeof(UnderlineStyle), attribute, true));
                        }
                        else if (fontName == EmbeddedStrings.GetString(-1352034419))
                        {
                            style.Locked(true);
                            attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351910977));
                            if (attribute == null || attribute == EmbeddedStrings.GetString(-1351913231))
                            {
                                style.Enabled(true);
                            }
                        }
                        else if (fontName == EmbeddedStrings.GetString(-1351924450))
                        {
                            style.Underlined(true);
                            attribute = DataConvert.GetRequiredAttribute(reader, EmbeddedStrings.GetString(-1351910977));
                            if (attribute != EmbeddedStrings.GetString(-1352014271))
                            {
                                style.FontWeight((ScriptPosition)Enum.Parse(typeof(ScriptPosition), attribute, true));
                            }
                        }
                        else if (fontName == EmbeddedStrings.GetString(-1351913589))
                        {
                            style.Strikethrough(true);
                            // Spacing receives the raw size value, not the twentieths that
                            // ReadFonts stores.
                            style.Spacing(DataConvert.GetRequiredFloat(reader, EmbeddedStrings.GetString(-1351910977)));
                        }
                        else if (fontName == EmbeddedStrings.GetString(-1352011963))
                        {
                            style.header = ReadStrokeColor(reader, style.header);
                        }
                        else if (fontName == EmbeddedStrings.GetString(-1352025810))
                        {
                            style.Bulleted(true);
                            style.FontName(DataConvert.GetRequiredAttribute(reader, EmbeddedStrings.GetString(-1351910977)));
                        }
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1352012591))
                {
                    while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1352012591)))
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        string fillName = reader.LocalName;
                        if (fillName == EmbeddedStrings.GetString(-1351994546))
                        {
                            style.Indented(true);
                            attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351994528));
                            if (attribute != null)
                            {
                                style.Anchor(ParseAnchorKind(attribute));
                            }
                        }
                        else if (fillName == EmbeddedStrings.GetString(-1351994500))
                        {
                            // A fill color other than StrokeStyle.Default switches a pattern still
                            // at AnchorKind.None to Solid. A pattern already read from the pattern
                            // element is kept.
                            style.footer = ReadStrokeColor(reader, style.footer);
                            if (style.footer != StrokeStyle.Default && style.Anchor() == AnchorKind.None)
                            {
                                style.Anchor(AnchorKind.Solid);
                            }
                        }
                        else if (fillName == EmbeddedStrings.GetString(-1351994514))
                        {
                            style.body = ReadStrokeColor(reader, style.body);
                            if (style.body != StrokeStyle.Default && style.Anchor() == AnchorKind.None)
                            {
                                style.Anchor(AnchorKind.Solid);
                            }
                        }
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351922327))
                {
                    attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352007726));
                    if (!string.IsNullOrEmpty(attribute))
                    {
                        style.Pinned(true);
                        // The horizontal value for -1351994817 is replaced by the one for
                        // -1351994842 before parsing, as in ReadAlignment.
                        if (attribute == EmbeddedStrings.GetString(-1351994817))
                        {
                            attribute = EmbeddedStrings.GetString(-1351994842);
                        }
                        style.Category((HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), attribute, true));
                    }
                    string attribute2 = reader.GetAttribute(EmbeddedStrings.GetString(-1352007741));
                    if (!string.IsNullOrEmpty(attribute2))
                    {
                        style.Collapsed(true);
                        style.Justification((JustificationKind)Enum.Parse(typeof(JustificationKind), attribute2, true));
                    }
                    string attribute3 = reader.GetAttribute(EmbeddedStrings.GetString(-1351914225));
                    if (!string.IsNullOrEmpty(attribute3))
                    {
                        style.Numbered(true);
                        style.Level(int.Parse(attribute3));
                    }
                    string attribute4 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994795));
                    if (!string.IsNullOrEmpty(attribute4))
                    {
                        int rotation = int.Parse(attribute4);
                        // 255 calls Capitalized and Breakable instead of Order. Values above 90 up
                        // to 180 become 90 - rotation, so 135 gives -45 and 180 gives -90. Any
                        // other value, including 0 to 90, goes to Order unchanged.
                        if (rotation == 255)
                        {
                            style.Capitalized(true);
                            style.Breakable(true);
                        }
                        else if (rotation > 90 && rotation <= 180)
                        {
                            style.Reversed(true);
                            style.Order(90 - rotation);
                        }
                        else
                        {
                            style.Reversed(true);
                            style.Order(rotation);
                        }
                    }
                    // A non-empty attribute calls the first setter whatever its value; only the
                    // true string calls the second.
                    string attribute5 = reader.GetAttribute(EmbeddedStrings.GetString(-1351918394));
                    if (!string.IsNullOrEmpty(attribute5))
                    {
                        style.Shadowed(true);
                    }
                    if (attribute5 == EmbeddedStrings.GetString(-1351913231))
                    {
                        style.Kerned(true);
                    }
                    string attribute6 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994816));
                    if (!string.IsNullOrEmpty(attribute6))
                    {
                        style.Embossed(true);
                    }
                    if (attribute6 == EmbeddedStrings.GetString(-1351913231))
                    {
                        style.Outlined(true);
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1352019486))
                {
                    // A self-closing border is skipped, so style.owner is not set for it.
                    if (reader.IsEmptyElement)
                    {
                        continue;
                    }
                    OwnerRef border = new OwnerRef();
                    int side = -1;
                    if (reader.GetAttribute(EmbeddedStrings.GetString(-1351994495)) == EmbeddedStrings.GetString(-1351913231))
                    {
                        border.C |= BorderEdges.DiagonalUp;
                    }
                    if (reader.GetAttribute(EmbeddedStrings.GetString(-1351994450)) == EmbeddedStrings.GetString(-1351913231))
                    {
                        border.C |= BorderEdges.DiagonalDown;
                    }
                    // Besides the four sides and the diagonal, this reader accepts two more
                    // elements, sides -2 and -3, whose style and color apply at once to slots 2
                    // and 3 or to slots 0 and 1.
                    while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1352019486)))
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string borderName = reader.LocalName;
                            if (borderName == EmbeddedStrings.GetString(-1352009615))
                            {
                                side = 3;
                                ReadBorderSide(reader, border, side);
                            }
                            else if (borderName == EmbeddedStrings.GetString(-1352011963))
                            {
                                // side >= 0 colors one slot, and -2 or -3 color both slots of
                                // their pair. A color outside any side, with side at -1, is
                                // dropped.
                                if (side >= 0)
                                {
                                    ReadColor(reader, ref border.Z[side], ref border.y[side]);
                                }
                                else if (side == -2)
                                {
                                    ReadColor(reader, ref border.Z[2], ref border.y[2]);
                                    ReadColor(reader, ref border.Z[3], ref border.y[3]);
                                }
                                else if (side == -3)
                                {
                                    ReadColor(reader, ref border.Z[0], ref border.y[0]);
                                    ReadColor(reader, ref border.Z[1], ref border.y[1]);
                                }
                            }
                            else if (borderName == EmbeddedStrings.GetString(-1351994482))
                            {
                                side = 4;
                                attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352025733));
                                if (attribute != null && attribute != EmbeddedStrings.GetString(-1352009287))
                                {
                                    border.u[side] = (BorderStyle3)Enum.Parse(typeof(BorderStyle3), attribute, true);
                                }
                            }
                            else if (borderName == EmbeddedStrings.GetString(-1352007741))
                            {
                                side = -2;
                                ReadBorderSide(reader, border, side);
                            }
                            else if (borderName == EmbeddedStrings.GetString(-1352009606))
                            {
                                side = 2;
                                ReadBorderSide(reader, border, side);
                            }
                            else if (borderName == EmbeddedStrings.GetString(-1352009813))
                            {
                                side = 0;
                                ReadBorderSide(reader, border, side);
                            }
                            else if (borderName == EmbeddedStrings.GetString(-1352014164))
                            {
                                side = 1;
                                ReadBorderSide(reader, border, side);
                            }
                            else if (borderName == EmbeddedStrings.GetString(-1352007726))
                            {
                                side = -3;
                                ReadBorderSide(reader, border, side);
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            string endName = reader.LocalName;
                            if (endName == EmbeddedStrings.GetString(-1352009606) || endName == EmbeddedStrings.GetString(-1352009615) || endName == EmbeddedStrings.GetString(-1352009813) || endName == EmbeddedStrings.GetString(-1352014164) || endName == EmbeddedStrings.GetString(-1351994482))
                            {
                                side = -1;
                            }
                        }
                    }
                    style.owner = border;
                }
            }
            // Each differential format element adds one entry in document order, so its position
            // in idg.links follows its place in the part.
            idg.links.Add(style);
        }
    }

    /// <summary>
    /// Appends the border, then replaces the caller's reference with a new OwnerRef, so later side
    /// elements cannot change the stored one.
    /// </summary>
    private void AddBorder(ref OwnerRef border)
    {
        borders.Add(border);
        border = new OwnerRef();
    }

    /// <summary>
    /// Reads a side's style attribute. A missing style, or the value for -1352009287, leaves both
    /// the flag and the slot untouched. For side &gt;= 0 the slot number is cast to BorderSide2 to
    /// get its flag. Side -2 sets the Left and Right flags with slots 2 and 3; side -3 sets Top and
    /// Bottom with slots 0 and 1.
    /// </summary>
    private static void ReadBorderSide(XmlTextReader reader, OwnerRef border, int side)
    {
        string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352025733));
        if (attribute != null && attribute != EmbeddedStrings.GetString(-1352009287))
        {
            if (side >= 0)
            {
                border.C |= ColorSlot.FlagFor((BorderSide2)side);
                border.u[side] = (BorderStyle3)Enum.Parse(typeof(BorderStyle3), attribute, true);
            }
            else if (side == -2)
            {
                border.C |= ColorSlot.FlagFor(BorderSide2.Left);
                border.C |= ColorSlot.FlagFor(BorderSide2.Right);
                border.u[2] = (BorderStyle3)Enum.Parse(typeof(BorderStyle3), attribute, true);
                border.u[3] = (BorderStyle3)Enum.Parse(typeof(BorderStyle3), attribute, true);
            }
            else if (side == -3)
            {
                border.C |= ColorSlot.FlagFor(BorderSide2.Top);
                border.C |= ColorSlot.FlagFor(BorderSide2.Bottom);
                border.u[0] = (BorderStyle3)Enum.Parse(typeof(BorderStyle3), attribute, true);
                border.u[1] = (BorderStyle3)Enum.Parse(typeof(BorderStyle3), attribute, true);
            }
        }
    }

    /// <summary>
    /// Creates one StyleHandle per format entry through ReadCellFormat and adds it to cellFormats.
    /// The alignment and protection children then apply to the most recent entry, each only when
    /// that entry's flags allow it. Each new entry resets both flags, so a child is judged by its
    /// own parent's attributes.
    /// </summary>
    private void ReadCellFormats(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        StyleHandle style = null;
        // These starting values match the defaults ReadCellFormat uses when its attributes are
        // absent.
        bool applyAlignment = true;
        bool applyProtection = false;
        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351995211)))
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string localName = reader.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351994770))
            {
                style = ReadCellFormat(reader, out applyAlignment, out applyProtection);
                cellFormats.Add(style);
            }
            else if (localName == EmbeddedStrings.GetString(-1351922327))
            {
                if (applyAlignment)
                {
                    ReadAlignment(reader, style);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351994777))
            {
                if (applyProtection)
                {
                    style.WrapText(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351925808), true));
                    style.Locked(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1352014447), false));
                }
            }
        }
    }

    /// <summary>
    /// Reads four indices into a fresh LayoutIndices on the new style's entry, for ResolveStyles to
    /// turn into references. Three indices are skipped when their paired flag attribute equals the
    /// string for -1352016283; the fill index has no such check. A non-numeric index raises
    /// ConfigException, which carries all eight attribute values and has the FormatException as its
    /// inner exception.
    /// </summary>
    private StyleHandle ReadCellFormat(XmlTextReader reader, out bool applyAlignment, out bool applyProtection)
    {
        StyleHandle style = new StyleHandle(idg);
        XfEntry entry = style.Entry();
        entry.fkz = new LayoutIndices();
        string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351995163));
        string attribute2 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994732));
        string attribute3 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994743));
        string attribute4 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994694));
        string attribute5 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994707));
        string attribute6 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994667));
        string attribute7 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994683));
        string attribute8 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994635));
        try
        {
            if (attribute5 != EmbeddedStrings.GetString(-1352016283) && !string.IsNullOrEmpty(attribute))
            {
                // Example: an id attribute of 164 whose flag does not equal that string sets
                // ParentIndex to 164, and ResolveStyles then looks up the code stored under id 164
                // in numberFormats.
                entry.fkz.ParentIndex = int.Parse(attribute);
            }
            if (attribute6 != EmbeddedStrings.GetString(-1352016283) && !string.IsNullOrEmpty(attribute2))
            {
                entry.fkz.GenerationIndex = int.Parse(attribute2);
            }
            if (!string.IsNullOrEmpty(attribute3))
            {
                entry.fkz.FirstChildIndex = int.Parse(attribute3);
            }
            if (attribute8 != EmbeddedStrings.GetString(-1352016283) && !string.IsNullOrEmpty(attribute4))
            {
                entry.fkz.LastChildIndex = int.Parse(attribute4);
            }
        }
        catch (FormatException e)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351994653) + attribute + EmbeddedStrings.GetString(-1351992025) + attribute2 + EmbeddedStrings.GetString(-1351991982) + attribute3 + EmbeddedStrings.GetString(-1351991999) + attribute4 + EmbeddedStrings.GetString(-1351991958) + attribute5 + EmbeddedStrings.GetString(-1351991924) + attribute6 + EmbeddedStrings.GetString(-1351991882) + attribute7 + EmbeddedStrings.GetString(-1351991904) + attribute8 + EmbeddedStrings.GetString(-1352013694), e);
        }
        // Alignment defaults to applied, so a format without this attribute still gets the
        // Alignment bit in ChangedFlags. Protection defaults to not applied.
        applyAlignment = DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351991864), true);
        if (applyAlignment)
        {
            style.ChangedFlags |= XfEntry.aql.Alignment;
        }
        applyProtection = DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351991819), false);
        return style;
    }

    /// <summary>
    /// Copies the alignment attributes present onto the style. Absent or empty attributes leave the
    /// style's values as they are.
    /// </summary>
    private void ReadAlignment(XmlTextReader reader, StyleHandle style)
    {
        string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352007726));
        if (!string.IsNullOrEmpty(attribute))
        {
            if (attribute == EmbeddedStrings.GetString(-1351994817))
            {
                attribute = EmbeddedStrings.GetString(-1351994842);
            }
            style.Font((HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), attribute, true));
        }
        string attribute2 = reader.GetAttribute(EmbeddedStrings.GetString(-1352007741));
        if (!string.IsNullOrEmpty(attribute2))
        {
            style.Fill((JustificationKind)Enum.Parse(typeof(JustificationKind), attribute2, true));
        }
        string attribute3 = reader.GetAttribute(EmbeddedStrings.GetString(-1351914225));
        if (!string.IsNullOrEmpty(attribute3))
        {
            style.Indent(int.Parse(attribute3));
        }
        string attribute4 = reader.GetAttribute(EmbeddedStrings.GetString(-1351994795));
        if (!string.IsNullOrEmpty(attribute4))
        {
            int rotation = int.Parse(attribute4);
            // 255 calls Stacked instead of Rotation. Values from 91 to 180 become 90 - rotation,
            // so 150 gives -60. Any other value is passed through unchanged.
            if (rotation == 255)
            {
                style.Stacked(true);
            }
            else if (rotation > 90 && rotation <= 180)
            {
                style.Rotation(90 - rotation);
            }
            else
            {
                style.Rotation(rotation);
            }
        }
        // These two flags are only ever set, never cleared: any value other than the true string
        // leaves them as they were.
        if (reader.GetAttribute(EmbeddedStrings.GetString(-1351918394)) == EmbeddedStrings.GetString(-1351913231))
        {
            style.ShrinkToFit(true);
        }
        if (reader.GetAttribute(EmbeddedStrings.GetString(-1351994816)) == EmbeddedStrings.GetString(-1351913231))
        {
            style.Hidden(true);
        }
    }

    /// <summary>
    /// Overwrites palette from index 0 with each indexed color that has a value attribute, in
    /// document order. Entries after the last one read keep their earlier contents. More colors
    /// than palette has slots makes the array write throw IndexOutOfRangeException.
    /// </summary>
    private void ReadColors(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        int index = 0;
        bool assigned = false;
        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351995185)))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == EmbeddedStrings.GetString(-1351992289))
            {
                string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352018913));
                if (attribute != null)
                {
                    // An 8-character value drops its first two characters, so only the last six
                    // reach ParseColor. Values of other lengths are parsed as they are.
                    if (attribute.Length == 8)
                    {
                        attribute = attribute.Substring(2);
                    }
                    palette[index] = DataConvert.ParseColor(attribute);
                    index++;
                    if (!assigned)
                    {
                        assigned = true;
                        // Arrays are reference types, so ColorPalette.Colors shares this same
                        // array and sees later writes. The link is made only once, on the first
                        // color read.
                        if (idg.tag is ColorPalette colorPalette)
                        {
                            colorPalette.Colors = palette;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// First replaces indexed colors in fonts, fills and borders with palette entries. Then it
    /// points each cell format's entry at its number format, font, fill and border, using the
    /// indices ReadCellFormat stored. Any index greater than -1 is used; a fill index must also be
    /// below fills.Count.
    /// </summary>
    private void ResolveStyles()
    {
        foreach (FontInfo font in fonts)
        {
            // The font color y becomes the palette entry at index Z only while it is still black.
            ResolveIndexedColor(ref font.Z, ref font.y, new SKColor(0, 0, 0));
        }
        foreach (Kb fill in fills)
        {
            ResolveIndexedColor(ref fill.y, ref fill.u, new SKColor(0, 0, 0));
            // The first fill color is compared with black and the second with white. Each is
            // replaced only while it still equals its default.
            ResolveIndexedColor(ref fill.U, ref fill.C, new SKColor(255, 255, 255));
        }
        foreach (OwnerRef border in borders)
        {
            for (int i = 0; i < 5; i++)
            {
                ResolveIndexedColor(ref border.y[i], ref border.Z[i], new SKColor(0, 0, 0));
            }
        }
        foreach (StyleHandle style in cellFormats)
        {
            XfEntry entry = style.Entry();
            LayoutIndices indices = entry.fkz;
            if (indices.ParentIndex > -1)
            {
                // The number format is looked up by the id in ParentIndex, the same key SetAt used
                // in ReadNumberFormats, not by position.
                entry.p = (string)numberFormats[indices.ParentIndex];
                style.ChangedFlags |= XfEntry.aql.NumberFormat;
            }
            if (indices.GenerationIndex > -1)
            {
                entry.O = (FontInfo)fonts[indices.GenerationIndex];
                style.ChangedFlags |= XfEntry.aql.Font;
            }
            if (indices.FirstChildIndex > -1 && indices.FirstChildIndex < fills.Count)
            {
                Kb fill = (Kb)fills[indices.FirstChildIndex];
                entry.y = fill.Z;
                entry.b = fill.u;
                entry.U = fill.C;
                style.ChangedFlags |= XfEntry.aql.Fill;
            }
            if (indices.LastChildIndex > -1)
            {
                // Unlike the other three links, the border link adds no bit to ChangedFlags.
                OwnerRef border = (OwnerRef)borders[indices.LastChildIndex];
                entry.d = border.u;
                entry.I = border.Z;
                entry.x = border.C;
            }
        }
    }

    /// <summary>
    /// Sets fkz to null on every format. Within this class only ReadCellFormat and ResolveStyles
    /// use fkz, and both have run by the time LoadAll calls this.
    /// </summary>
    private void ClearStyleIndices()
    {
        foreach (StyleHandle style in cellFormats)
        {
            style.Entry().fkz = null;
        }
    }

    /// <summary>
    /// Acts only on an index other than -1 and resets it to -1 afterwards, so a second call does
    /// nothing. The color is taken from the palette only while it still equals the default,
    /// compared through ToString. Example: index 10 with the color still black gives palette[10]; a
    /// color that differs from the default is kept.
    /// </summary>
    private void ResolveIndexedColor(ref int index, ref SKColor color, SKColor defaultColor)
    {
        if (index != -1)
        {
            if (color.ToString() == defaultColor.ToString())
            {
                color = GetPaletteColor(index);
            }
            index = -1;
        }
    }

    /// <summary>
    /// An index past the end falls back to entry 0. With a 64-entry palette, for example, index 70
    /// returns palette[0].
    /// </summary>
    private SKColor GetPaletteColor(int index)
    {
        if (index > palette.Length - 1)
        {
            index = 0;
        }
        return palette[index];
    }

    /// <summary>
    /// Reads the workbook part for sheet names, part paths and defined names, and loads each
    /// worksheet part into the sheet at the same position. Then each defined name becomes either a
    /// range on a sheet or a string table entry, and finally the active sheet is selected.
    /// </summary>
    private void LoadWorkbook()
    {
        ColumnCollection2 sheets = idg.GetWorksheets();
        RelationshipMap relationships = new RelationshipMap();
        // The workbook part's relationships are loaded before ReadWorkbook, which resolves each
        // sheet's relationship id through them.
        relationships.Z(EmbeddedStrings.GetString(-1351994988), idf);
        string[] array = ReadWorkbook(sheets, relationships, out int activeIndex);
        for (int i = 0; i < array.Length; i++)
        {
            // The i-th part path goes to sheets[i], so this relies on ReadWorkbook creating the
            // sheets in the same order as it returns their paths.
            LoadWorksheet(sheets[i], array[i]);
        }
        // Sheet names are read after every sheet is loaded. A name without a sheet index must
        // match one of them exactly to be resolved.
        string[] names = sheets.GetColumnNames();
        foreach (AssetReference item in definedNames)
        {
            PendingLink link = new PendingLink();
            link.Reference = item;
            string source = link.Reference.Source;
            string first = link.Reference.Name;
            string last = link.Reference.Version;
            bool global = link.Reference.HasNoIndex;
            int index = link.Reference.Index;
            if (link.Reference.IsResolvable)
            {
                // A name with a sheet index is resolved without checking its Path against the
                // sheet names. A name without one is resolved only when its Path is an existing
                // sheet, and that sheet then receives it.
                if (!global || Array.Exists(names, link.MatchesName))
                {
                    Worksheet sheet;
                    if (global)
                    {
                        sheet = sheets.Z(link.Reference.Path);
                    }
                    else
                    {
                        sheet = sheets[index];
                    }

                    // In this branch the range is built on the sheet named by Path, even when the
                    // receiving sheet was chosen by the name's index.
                    sheet
                        .GetAutoFilter()
                        .Z((object[])null, source, sheets.Z(link.Reference.Path).GetSelection().GetRangeFromAddresses(first, last), global);
                    continue;
                }
            }
            // Unresolvable names, and names without an index whose Path matches no sheet, keep
            // their raw text in the string table together with their name and index.
            idg.GetStringTable().Z(source, link.Reference.RawText, index);
        }
        // activeIndex is used directly as a position, so it has to fall within sheets.
        sheets.Z(sheets[activeIndex]);
    }

    /// <summary>
    /// Walks the workbook part once. Each sheet element creates a sheet by name, sets its
    /// visibility from the state attribute, and adds its part path to the result. Other elements
    /// supply the active tab index, the defined names and one header flag.
    /// </summary>
    private string[] ReadWorkbook(ColumnCollection2 sheets, RelationshipMap relationships, out int activeIndex)
    {
        relationships.jjz(EmbeddedStrings.GetString(-1351992306));

        string[] result;
        using (XmlTextReader xmlTextReader = new XmlTextReader(idf.OpenStream(EmbeddedStrings.GetString(-1351994988))))
        {
            xmlTextReader.XmlResolver = null;
            xmlTextReader.MoveToContent();
            ArrayList arrayList = new ArrayList();
            activeIndex = 0;
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                string localName = xmlTextReader.LocalName;
                if (localName == EmbeddedStrings.GetString(-1351992194))
                {
                    string name = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1352025810));
                    string id = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351992132));
                    // Only the file name of the relationship target is kept and joined to a fixed
                    // prefix, so the folder written in the target does not affect the part path.
                    string item = EmbeddedStrings.GetString(-1351992141) + Path.GetFileName(relationships[id].Label);
                    string state = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351992099));
                    Worksheet sheet = sheets.u(name);
                    if (state != null)
                    {
                        // Two state values set Hidden or VeryHidden. Any other value, or none,
                        // leaves Visibility as the new sheet had it.
                        if (state == EmbeddedStrings.GetString(-1352014447))
                        {
                            sheet.Visibility = StatusCode.Hidden;
                        }
                        else if (state == EmbeddedStrings.GetString(-1351992111))
                        {
                            sheet.Visibility = StatusCode.VeryHidden;
                        }
                    }
                    arrayList.Add(item);
                }
                else if (localName == EmbeddedStrings.GetString(-1351992206))
                {
                    string attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351992066));
                    if (!string.IsNullOrEmpty(attribute))
                    {
                        activeIndex = int.Parse(attribute);
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351992223))
                {
                    int index = DataConvert.GetIntAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351992082), -1);
                    string text = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1352025810));
                    // ReadString returns the element's text, which AssetReference then tries to
                    // parse as a sheet reference.
                    string rawText = xmlTextReader.ReadString();
                    definedNames.Add(new AssetReference(index, text, rawText));
                }
                else if (localName == EmbeddedStrings.GetString(-1351992177))
                {
                    idg.SetHasHeader(DataConvert.GetBoolAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351991523), false));
                }
            }

            result = (string[])arrayList.ToArray(typeof(string));
        }

        return result;
    }

    /// <summary>
    /// Reads a table part into a new DefinedName, adding it to the sheet's style table formatter
    /// and creating that collection on first use. The entry is added before parsing, so a part with
    /// no matching elements still leaves an empty entry. u takes the name attribute of the element
    /// for -1351991540, C a range from the first:last value of the element for -1351991501, and y
    /// the name of the last element for -1351991518 met.
    /// </summary>
    private void LoadTablePart(Worksheet sheet, string partName)
    {
        if (!idf.customProperties.Contains(partName))
        {
            return;
        }
        if (sheet.GetStyleTable().GetFormatter() == null)
        {
            sheet.GetStyleTable().SetFormatter(new NamedItemCollection(sheet.GetStyleTable()));
        }
        DefinedName definedName = new DefinedName(sheet);
        sheet.GetStyleTable().GetFormatter().Add(definedName);

        using (XmlTextReader xmlTextReader = new XmlTextReader(idf.OpenStream(partName)))
        {
            xmlTextReader.XmlResolver = null;
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                string localName = xmlTextReader.LocalName;
                string attribute;
                if (localName == EmbeddedStrings.GetString(-1351991540))
                {
                    attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352025810));
                    if (attribute != null)
                    {
                        definedName.u = attribute;
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351991501))
                {
                    attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352128385));
                    if (attribute == null)
                    {
                        continue;
                    }

                    // The range attribute must contain ':'. With only one address, array[1] throws
                    // IndexOutOfRangeException.
                    string[] array = attribute.Split(':');
                    definedName.C = sheet.GetSelection().GetRangeFromAddresses(array[0], array[1]);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991518))
                {
                    attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352025810));
                    if (attribute != null)
                    {
                        definedName.y = attribute;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as LoadTablePart but attaches to sheet.StyleSheet. Here name and
    /// range both come from one element, and y takes the name of the last element for -1351991480.
    /// </summary>
    private void LoadFilterPart(Worksheet sheet, string partName)
    {
        if (!idf.customProperties.Contains(partName))
        {
            return;
        }
        if (sheet.StyleSheet == null)
        {
            sheet.StyleSheet = new NamedItemCollection(sheet.GetStyleTable());
        }
        DefinedName definedName = new DefinedName(sheet);
        sheet.StyleSheet.Add(definedName);

        using (XmlTextReader xmlTextReader = new XmlTextReader(idf.OpenStream(partName)))
        {
            xmlTextReader.XmlResolver = null;
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                string localName = xmlTextReader.LocalName;
                string attribute;
                if (localName == EmbeddedStrings.GetString(-1352009076))
                {
                    attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352025810));
                    if (attribute != null)
                    {
                        definedName.u = attribute;
                    }
                    attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352128385));
                    if (attribute == null)
                    {
                        continue;
                    }

                    string[] array = attribute.Split(':');
                    definedName.C = sheet.GetSelection().GetRangeFromAddresses(array[0], array[1]);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991480))
                {
                    attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352025810));
                    if (attribute != null)
                    {
                        definedName.y = attribute;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads one worksheet part: first any table and filter parts its relationships point to, then
    /// the part itself in one pass that dispatches each known top-level element. After ReadOuterXml
    /// or Skip consume a whole element, flag is cleared so the next pass inspects the node they
    /// left instead of reading past it; the EOF check stops that extra pass at the end of the
    /// stream. Under preserveSource, the raw XML of several elements and related part names are
    /// kept on the sheet's ReportMetadata.
    /// </summary>
    private void LoadWorksheet(Worksheet sheet, string partName)
    {
        RelationshipMap relationships = new RelationshipMap();
        ReportMetadata metadata = new ReportMetadata();
        relationships.Z(partName, idf);
        foreach (object item in relationships)
        {
            TextEntry entry = item as TextEntry;
            // A relationship whose Label contains one of two substrings loads a part named by a
            // prefix plus the Label without its first two characters. A Label shorter than two
            // characters makes Substring throw.
            if (entry.Label.Contains(EmbeddedStrings.GetString(-1352009076)))
            {
                LoadFilterPart(sheet, EmbeddedStrings.GetString(-1351991435) + entry.Label.Substring(2));
            }
            if (entry.Label.Contains(EmbeddedStrings.GetString(-1351991445)))
            {
                LoadTablePart(sheet, EmbeddedStrings.GetString(-1351991435) + entry.Label.Substring(2));
            }
        }
        // SharedHandle is set before the part is read because ReadSheetProperties, LoadDrawing and
        // LoadCommentsPart cast it back to ReportMetadata under preserveSource.
        if (preserveSource)
        {
            metadata.Author = partName;
            sheet.SharedHandle = metadata;
        }

        using (XmlTextReader xmlTextReader = new XmlTextReader(idf.OpenStream(partName)))
        {
            xmlTextReader.XmlResolver = null;
            xmlTextReader.MoveToContent();
            bool flag = true;
            while ((!flag && !xmlTextReader.EOF) || xmlTextReader.Read())
            {
                flag = true;
                if (xmlTextReader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                string localName = xmlTextReader.LocalName;
                if (localName == EmbeddedStrings.GetString(-1351991400))
                {
                    ReadSheetProperties(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1352025270))
                {
                    ReadColumns(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991414))
                {
                    ReadSheetData(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991350))
                {
                    ReadMergeCells(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991753))
                {
                    ReadPrintOptions(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991366))
                {
                    ReadPageSetup(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991727))
                {
                    ReadPageMargins(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991301))
                {
                    ReadSheetViews(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351924770))
                {
                    LoadDrawing(sheet, relationships[DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351992132))].Label);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991681))
                {
                    LoadCommentsPart(sheet, relationships, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991657))
                {
                    if (preserveSource)
                    {
                        // Under preserveSource, the header/footer drawing part name is recorded
                        // with the same folder prefix that LoadHeaderFooterImages uses to open it.
                        metadata.Subject = Path.Combine(EmbeddedStrings.GetString(-1351991559), Path.GetFileName(relationships[DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351992132))].Label));
                    }
                    LoadHeaderFooterImages(sheet, relationships[DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351992132))].Label);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991701))
                {
                    // One element feeds both readers. ReadDefaultWidth and ReadDefaultHeight each
                    // take their own attribute with their own fallback.
                    ReadDefaultWidth(sheet, xmlTextReader);
                    ReadDefaultHeight(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991679))
                {
                    // When the boolean attribute for -1351992194 is true, the sheet is marked
                    // selected. If the attribute for -1352068024 is also present, its text is read
                    // as hex for the page number, so 1F gives 31. Text that is not valid hex keeps
                    // the current number.
                    if (DataConvert.GetBoolAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351992194), false))
                    {
                        sheet.SetSelected(true);
                        string attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352068024));
                        if (attribute != null)
                        {
                            sheet.SetPageNumber(ushort.TryParse(attribute, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var result) ? result : sheet.GetPageNumber());
                        }
                    }
                    if (preserveSource)
                    {
                        // Priority records the page number after any change above, and the whole
                        // element is then kept as text.
                        metadata.Priority = sheet.GetPageNumber();
                        metadata.Category = xmlTextReader.ReadOuterXml();
                        flag = false;
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351991320))
                {
                    if (preserveSource)
                    {
                        metadata.Keywords = xmlTextReader.ReadOuterXml();
                        flag = false;
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351991595))
                {
                    ReadConditionalFormatting(sheet, xmlTextReader);
                    flag = false;
                }
                else if (localName == EmbeddedStrings.GetString(-1351991783))
                {
                    ReadHyperlinks(sheet, xmlTextReader, relationships);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991774))
                {
                    ReadHeaderFooter(sheet, xmlTextReader);
                }
                else if (localName == EmbeddedStrings.GetString(-1351991637))
                {
                    if (preserveSource)
                    {
                        metadata.Description = xmlTextReader.ReadOuterXml();
                        flag = false;
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351991802))
                {
                    if (preserveSource)
                    {
                        metadata.Owner = xmlTextReader.ReadOuterXml();
                        flag = false;
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351991382))
                {
                    // One reader serves both kinds of page break. The element name passed as
                    // endName tells it where to stop and which collection receives the breaks.
                    ReadPageBreaks(sheet, xmlTextReader, EmbeddedStrings.GetString(-1351991382));
                }
                else if (localName == EmbeddedStrings.GetString(-1351991334))
                {
                    ReadPageBreaks(sheet, xmlTextReader, EmbeddedStrings.GetString(-1351991334));
                }
                else if (localName == EmbeddedStrings.GetString(-1351921518))
                {
                    if (preserveSource)
                    {
                        metadata.Reference = xmlTextReader.ReadOuterXml();
                        flag = false;
                    }
                }
                else
                {
                    // Anything not listed is skipped whole, with flag cleared because Skip already
                    // leaves the reader on the next node.
                    xmlTextReader.Skip();
                    flag = false;
                }
            }
        }
    }

    /// <summary>
    /// Each break element carries an id and a min/max pair. A break with either bound non-zero is
    /// added with both bounds; one with both zero or absent is added with its id alone. Breaks go
    /// to GetPrintSetup when endName is the first of the two element names, and to GetPrintOptions
    /// otherwise.
    /// </summary>
    private static void ReadPageBreaks(Worksheet sheet, XmlTextReader reader, string endName)
    {
        bool rowBreaks = endName == EmbeddedStrings.GetString(-1351991382);
        if (reader.IsEmptyElement)
        {
            return;
        }

        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != endName))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == EmbeddedStrings.GetString(-1351991579))
            {
                int id = DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1352025579), 0);
                int min = DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1352031170), 0);
                int max = DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1352031180), 0);
                if (min != 0 || max != 0)
                {
                    if (rowBreaks)
                    {
                        sheet.GetPrintSetup().Z(id, min, max);
                    }
                    else
                    {
                        sheet.GetPrintOptions().Z(id, min, max);
                    }
                }
                else if (rowBreaks)
                {
                    sheet.GetPrintSetup().oqk(id);
                }
                else
                {
                    sheet.GetPrintOptions().kun(id);
                }
            }
        }
    }

    /// <summary>
    /// Sets four flags from the element's own attributes (the first two default to true, the others
    /// to false), then copies the text of up to six child elements into the sheet's
    /// HeaderFooterSpec. ReadElementString leaves the reader on the following node, so flag stays
    /// false after it and the loop examines that node without reading. Any other node sets flag to
    /// read on.
    /// </summary>
    private static void ReadHeaderFooter(Worksheet sheet, XmlTextReader reader)
    {
        HeaderFooterSpec spec = sheet.GetSheetView();
        spec.Z(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351993061), true));
        spec.y(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351993086), true));
        spec.u(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351993039), false));
        spec.C(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992998), false));
        if (reader.IsEmptyElement)
        {
            return;
        }

        bool flag = true;
        while ((!flag || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351991774)))
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                flag = true;
                continue;
            }
            flag = false;
            string localName = reader.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351993019))
            {
                spec.Z(reader.ReadElementString());
            }
            else if (localName == EmbeddedStrings.GetString(-1351992974))
            {
                spec.u(reader.ReadElementString());
            }
            else if (localName == EmbeddedStrings.GetString(-1351992989))
            {
                spec.C(reader.ReadElementString());
            }
            else if (localName == EmbeddedStrings.GetString(-1351992943))
            {
                spec.y(reader.ReadElementString());
            }
            else if (localName == EmbeddedStrings.GetString(-1351992897))
            {
                spec.U(reader.ReadElementString());
            }
            else if (localName == EmbeddedStrings.GetString(-1351992913))
            {
                spec.b(reader.ReadElementString());
            }
            else
            {
                flag = true;
            }
        }
    }

    /// <summary>
    /// Applies each column range, turning its 1-based min and max into 0-based indexes and scaling
    /// the width by 256 with truncation. Example: min 2, max 4 and width 10 become columns 1 to 3
    /// with 2560. A missing width gives 0, and a style index beyond cellFormats gives a null style.
    /// </summary>
    private void ReadColumns(Worksheet sheet, XmlReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1352025270)))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == EmbeddedStrings.GetString(-1352035181))
            {
                int min = DataConvert.GetRequiredInt(reader, EmbeddedStrings.GetString(-1352031170));
                int max = DataConvert.GetRequiredInt(reader, EmbeddedStrings.GetString(-1352031180));
                bool customWidth = DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992865), false);
                float width = DataConvert.GetFloatAttribute(reader, EmbeddedStrings.GetString(-1352013169), 0f);
                ReadOutline(reader, out int level, out bool collapsed, out bool hidden);
                StyleHandle style = GetStyle(reader, EmbeddedStrings.GetString(-1352025733));
                sheet.GetColumns().ApplyStyle(min - 1, max - 1, 255, customWidth, (int)(width * 256f), level, collapsed, hidden, style);
            }
        }
    }

    /// <summary>
    /// Shared by rows and columns. When the attributes are absent, level defaults to 0 and both
    /// flags to false.
    /// </summary>
    private static void ReadOutline(XmlReader reader, out int level, out bool collapsed, out bool hidden)
    {
        level = DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351992883), 0);
        collapsed = DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992840), false);
        hidden = DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1352014447), false);
    }

    /// <summary>
    /// Walks rows and cells until the section's closing tag, tracking the current row and column so
    /// that rows and cells without a reference attribute take the next position. Formula, value and
    /// inline text elements are read with ReadElementString, which already moves the reader on, so
    /// read is cleared to skip the Read at the end of the pass. Shared formulas are kept as split
    /// masters and shifted for each follower cell.
    /// </summary>
    private void ReadSheetData(Worksheet sheet, XmlTextReader reader)
    {
        Cell cell = null;
        string type = null;
        StyleHandle style = null;
        // With preserveSource false, a formula clears this flag so the cached value element after
        // it is not passed to DrawObject.
        bool assignValue = true;
        // Masters are appended in the order they are met, and followers use their shared index as
        // a position in this list. The n-th master must therefore carry index n.
        List<FormulaRef> sharedFormulas = new List<FormulaRef>();
        if (reader.IsEmptyElement)
        {
            return;
        }
        int row = -1;
        int column = -1;
        string reference = null;
        // The first pass runs on the section's own start tag, which matches no branch, and the
        // loop ends on its closing tag. No Read happens before that first pass.
        while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351991414))
        {
            bool read = true;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == EmbeddedStrings.GetString(-1352009485))
                {
                    string rowReference = reader.GetAttribute(EmbeddedStrings.GetString(-1351896803));
                    if (rowReference != null)
                    {
                        // A row without a reference follows the previous one. row starts at -1, so
                        // a first row without a reference becomes row 0.
                        row = RowCollection.ParseIndex(rowReference);
                    }
                    else
                    {
                        row++;
                    }
                    // Resetting column to -1 puts the first cell of the row without a reference in
                    // column 0.
                    column = -1;
                    float height = DataConvert.GetFloatAttribute(reader, EmbeddedStrings.GetString(-1351992856), 0f);
                    bool customHeight = DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992863), false);
                    bool customFormat = DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351993332), false);
                    ReadOutline(reader, out int level, out bool collapsed, out bool hidden);
                    StyleHandle rowStyle = customFormat ? GetStyle(reader, EmbeddedStrings.GetString(-1352021230)) : null;
                    // Height is stored in twentieths, so 15 becomes 300. A non-zero height marks
                    // the row as custom even without the custom flag.
                    sheet.GetRows()[row].Z(customHeight || height != 0f, (int)(height * 20f), level, collapsed, hidden, rowStyle);
                }
                else if (localName == EmbeddedStrings.GetString(-1352131251))
                {
                    style = null;
                    assignValue = true;
                    reference = reader.GetAttribute(EmbeddedStrings.GetString(-1351896803));
                    if (reference != null)
                    {
                        // A cell reference sets both row and column, so a later cell without a
                        // reference continues from here.
                        CellRange.ParseAddress(reference, out row, out column);
                    }
                    else
                    {
                        column++;
                    }
                    // The cell at (row, column) is obtained before its children are read, and the
                    // formula and value branches below write to it.
                    cell = sheet.GetRows()[row].ooi()[column];
                    type = reader.GetAttribute(EmbeddedStrings.GetString(-1352133684));
                    style = GetStyle(reader, EmbeddedStrings.GetString(-1352021230));
                    if (style != null)
                    {
                        cell.DrawShape(style);
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351920001))
                {
                    string formulaReference = null;
                    string sharedIndex = null;
                    string formulaType = reader.GetAttribute(EmbeddedStrings.GetString(-1352133684));
                    // Only the shared formula type reads the ref and shared index attributes. For
                    // any other type both stay null, and the formula is stored as written.
                    if (formulaType == EmbeddedStrings.GetString(-1351993285))
                    {
                        formulaReference = reader.GetAttribute(EmbeddedStrings.GetString(-1352128385));
                        sharedIndex = reader.GetAttribute(EmbeddedStrings.GetString(-1351995310));
                    }
                    // A fixed prefix string is put in front of the element text. ReadElementString
                    // moves the reader past the formula element, which is why read becomes false.
                    string formula = EmbeddedStrings.GetString(-1352010006) + reader.ReadElementString();
                    read = false;
                    if (!preserveSource)
                    {
                        assignValue = false;
                    }
                    if (formulaType == EmbeddedStrings.GetString(-1351993285))
                    {
                        if (formulaReference != null)
                        {
                            // A master carries a ref attribute: its own text is stored, and its
                            // split form is kept for its followers.
                            cell.DrawText(formula);
                            List<object> parts = SplitFormula(formula);
                            FormulaRef sharedFormula = new FormulaRef();
                            sharedFormula.SetRow(row);
                            sharedFormula.SetColumn(column);
                            sharedFormula.SetParts(parts);
                            sharedFormulas.Add(sharedFormula);
                        }
                        else if (sharedIndex != null)
                        {
                            // A follower has only the shared index, and its formula is rebuilt
                            // from the master with row and column shifted by its distance from the
                            // master. An element with neither attribute stores nothing.
                            cell.DrawText(ShiftFormula(sharedFormulas[Convert.ToInt32(sharedIndex)], row, column));
                        }
                    }
                    else
                    {
                        cell.DrawText(formula);
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1352125590))
                {
                    string text = reader.ReadElementString();
                    read = false;
                    if (type == null)
                    {
                        // A value without a type attribute is treated as the numeric type.
                        type = EmbeddedStrings.GetString(-1352019634);
                    }
                    object value;
                    if (type == EmbeddedStrings.GetString(-1352021230))
                    {
                        // For the shared string type, the value text is an index into
                        // sharedStrings.
                        value = sharedStrings[int.Parse(text)];
                    }
                    else if (type == EmbeddedStrings.GetString(-1352034401))
                    {
                        // The boolean type accepts only 1 and 0. Any other number raises
                        // ConfigException, and non-numeric text raises FormatException from
                        // int.Parse.
                        int number = int.Parse(text);
                        if (number == 1)
                        {
                            value = true;
                        }
                        else if (number == 0)
                        {
                            value = false;
                        }
                        else
                        {
                            throw new ConfigException(EmbeddedStrings.GetString(-1351993262));
                        }
                    }
                    else if (type == EmbeddedStrings.GetString(-1352019634))
                    {
                        // Numbers are parsed with the invariant culture and the Float style, so a
                        // decimal point and an exponent work under any current culture. The result
                        // then goes through DataConvert.NormalizeNumber.
                        value = DataConvert.NormalizeNumber(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
                    }
                    else if (type == EmbeddedStrings.GetString(-1351921645))
                    {
                        value = text;
                    }
                    else if (type == EmbeddedStrings.GetString(-1351993300))
                    {
                        value = text;
                    }
                    else
                    {
                        // An unrecognised type gives null, and null is still assigned when
                        // assignValue is set.
                        value = null;
                    }
                    if (assignValue)
                    {
                        ((Renderer)cell).sKFgZ();
                        cell.DrawObject(value);
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1352133684))
                {
                    // Inline text goes through DecodeEscapes and does not check assignValue, so it
                    // is assigned on formula cells too.
                    cell.DrawObject(DecodeEscapes(reader.ReadElementString()));
                    read = false;
                }
            }
            // Only branches that did not call ReadElementString leave read set. Reading again
            // after those would skip a node.
            if (read)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Splits a formula into alternating literal strings and int[] cell references using three
    /// states. State 0 copies literal characters, state 1 gathers a run of letters, digits and '$',
    /// and state 2 copies a double-quoted string until its closing quote. A run followed by '('
    /// stays as text, as does any run that ParseCellReference rejects. An accepted run ends the
    /// current literal, adds its int[], and starts the next literal with its absolute suffix and
    /// the character that ended the run.
    /// </summary>
    private List<object> SplitFormula(string formula)
    {
        char c = '\0';
        List<object> list = new List<object>();
        StringBuilder stringBuilder = new StringBuilder();
        int state = 0;
        StringBuilder token = null;
        for (int i = 0; i < formula.Length; i++)
        {
            c = formula[i];
            switch (state)
            {
                case 0:
                    if (char.IsLetterOrDigit(c) || c == '$')
                    {
                        state = 1;
                        token = new StringBuilder();
                        token.Append(c);
                        continue;
                    }

                    // An opening quote switches to state 2, so nothing inside a quoted string is
                    // taken for a reference.
                    if (c == '"')
                    {
                        stringBuilder.Append(c);
                        state = 2;
                    }
                    else
                    {
                        stringBuilder.Append(c);
                    }
                    continue;
                case 1:
                    if (char.IsLetterOrDigit(c) || c == '$')
                    {
                        token.Append(c);
                        continue;
                    }

                    string text = token.ToString();
                    // A run directly followed by '(' is never treated as a reference.
                    if (c != '(')
                    {
                        int[] array = ParseCellReference(text, out var prefix, out var suffix);
                        if (array != null)
                        {
                            // An absolute column part stays in the literal before the int[], and
                            // an absolute row part starts the literal after it, so ShiftFormula
                            // writes them back unchanged.
                            if (prefix != null)
                            {
                                stringBuilder.Append(prefix);
                            }
                            list.Add(stringBuilder.ToString());
                            list.Add(array);
                            stringBuilder = new StringBuilder();
                            if (suffix != null)
                            {
                                stringBuilder.Append(suffix);
                            }
                            stringBuilder.Append(c);
                            state = 0;
                            continue;
                        }
                    }
                    stringBuilder.Append(text);
                    stringBuilder.Append(c);
                    state = 0;
                    continue;
                // State 2 copies every character, and a quote returns to state 0. A doubled quote
                // inside the string leaves state 2 and re-enters it, which copies the same
                // characters.
                case 2:
                    break;
                default:
                    continue;
            }
            stringBuilder.Append(c);
            if (c == '"')
            {
                state = 0;
            }
        }
        // A run still open at the end is flushed here. When it is a reference with an absolute
        // row, the suffix is added as a final string, so the list still alternates.
        if (state == 1)
        {
            string text2 = token.ToString();
            int[] array2 = ParseCellReference(text2, out var prefix2, out var suffix2);
            if (array2 != null)
            {
                if (prefix2 != null)
                {
                    stringBuilder.Append(prefix2);
                }
                list.Add(stringBuilder.ToString());
                list.Add(array2);
                if (suffix2 != null)
                {
                    list.Add(suffix2);
                }
                return list;
            }
            stringBuilder.Append(text2);
        }
        list.Add(stringBuilder.ToString());
        return list;
    }

    /// <summary>
    /// Parses a token as an optional '$', letters, an optional '$', then digits. It returns
    /// int[]{row, column} with -1 for each absolute part; that part goes out instead as prefix or
    /// suffix text made of the string for -1352070532 plus the letters or digits. Defined names,
    /// empty letters, unparseable columns or rows, stray characters after the digits, and
    /// references absolute in both parts all return null.
    /// </summary>
    private int[] ParseCellReference(string text, out string prefix, out string suffix)
    {
        prefix = null;
        suffix = null;
        if (IsDefinedName(text))
        {
            return null;
        }
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        int column = 0;
        int state = 0;
        string letters = string.Empty;
        string digits = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (state == 0)
            {
                state = 1;
                if (c == '$')
                {
                    columnAbsolute = true;
                    continue;
                }
            }
            // The ifs are not chained with else, so the first non-letter falls straight through
            // states 2 and 3 and is tested as a '$' or a digit in the same pass.
            if (state == 1)
            {
                if (char.IsLetter(c))
                {
                    letters += c;
                    continue;
                }
                try
                {
                    if (letters == string.Empty)
                    {
                        return null;
                    }
                    column = ColumnCollection.ColumnNameToIndex(letters);
                }
                catch
                {
                    return null;
                }
                state = 2;
            }
            if (state == 2)
            {
                state = 3;
                if (c == '$')
                {
                    rowAbsolute = true;
                    continue;
                }
            }
            if (state == 3)
            {
                if (char.IsDigit(c))
                {
                    digits += c;
                    continue;
                }
                return null;
            }
        }
        if (state != 3 && string.IsNullOrEmpty(digits))
        {
            return null;
        }
        int row;
        try
        {
            row = RowCollection.ParseIndex(digits);
        }
        catch
        {
            return null;
        }
        // A reference absolute in both parts has no relative part to shift, so it goes back to
        // SplitFormula as literal text.
        if (rowAbsolute & columnAbsolute)
        {
            return null;
        }
        // Example: letters then digits with only the row marked '$' give {-1, column} and a
        // suffix; with neither part marked they give {row, column} and no prefix or suffix.
        int[] result = new int[]
        {
            -1,
            -1
        };
        if (rowAbsolute)
        {
            suffix = EmbeddedStrings.GetString(-1352070532) + digits;
        }
        else
        {
            result[0] = row;
        }
        if (columnAbsolute)
        {
            prefix = EmbeddedStrings.GetString(-1352070532) + letters;
        }
        else
        {
            result[1] = column;
        }
        return result;
    }

    /// <summary>
    /// Rebuilds a follower's formula from the master's parts, adding the follower's offset from the
    /// master to every relative part. Example: a master at row 2, column 1 with part {4, 3}, and a
    /// follower at row 5, column 1, gives row 4 + 5 - 2 = 7 and column 3 + 1 - 1 = 3, written
    /// through IndexToColumnName and FormatIndex. A -1 part writes nothing because its absolute
    /// text is already in the neighbouring literals.
    /// </summary>
    private string ShiftFormula(FormulaRef sharedFormula, int row, int column)
    {
        int baseRow = sharedFormula.GetRow();
        int baseColumn = sharedFormula.GetColumn();
        List<object> parts = sharedFormula.GetParts();
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < parts.Count; i++)
        {
            if (i % 2 == 0)
            {
                stringBuilder.Append((string)parts[i]);
                continue;
            }
            int[] cellReference = (int[])parts[i];
            // The column is written before the row, in the order ParseCellReference read them.
            if (cellReference[1] != -1)
            {
                stringBuilder.Append(ColumnCollection.IndexToColumnName(cellReference[1] + column - baseColumn));
            }
            if (cellReference[0] != -1)
            {
                stringBuilder.Append(RowCollection.FormatIndex(cellReference[0] + row - baseRow));
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Checks the token against the names read from this workbook part and against the NamedFormula
    /// entries already in the string table. A match stops SplitFormula from reading the name as a
    /// cell reference. Comparison is exact and case-sensitive.
    /// </summary>
    private bool IsDefinedName(string name)
    {
        foreach (AssetReference item in definedNames)
        {
            if (item.Source == name)
            {
                return true;
            }
        }
        IEnumerator enumerator = idg.GetStringTable().Z();
        try
        {
            while (enumerator.MoveNext())
            {
                if (((NamedFormula)enumerator.Current).Name() == name)
                {
                    return true;
                }
            }
        }
        finally
        {
            (enumerator as IDisposable)?.Dispose();
        }
        return false;
    }

    /// <summary>
    /// Maps a style index attribute to a cell format. A missing attribute, or an index at or beyond
    /// cellFormats.Count, gives null. Non-numeric text makes int.Parse throw FormatException.
    /// </summary>
    private StyleHandle GetStyle(XmlReader reader, string attributeName)
    {
        string attribute = reader.GetAttribute(attributeName);
        if (attribute == null)
        {
            return null;
        }
        int index = int.Parse(attribute);
        if (index >= cellFormats.Count)
        {
            return null;
        }
        return (StyleHandle)cellFormats[index];
    }

    private void ReadMergeCells(Worksheet sheet, XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351991350)))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == EmbeddedStrings.GetString(-1351993190))
            {
                // Splitting into at most two parts keeps any further ':' in the second address. A
                // reference without ':' is ignored.
                string[] array = DataConvert.GetRequiredAttribute(reader, EmbeddedStrings.GetString(-1352128385)).Split(new char[1] { ':' }, 2);
                if (array != null && array.Length == 2)
                {
                    sheet.GetSelection().GetRangeFromAddresses(array[0], array[1]).SetMerged(true);
                }
            }
        }
    }

    /// <summary>
    /// Under preserveSource, the attribute for -1351993206 is stored on the sheet's ReportMetadata
    /// before any child is read. Here flag works the opposite way to the other loops: it is true
    /// after ReadOuterXml, so the next pass uses the current node instead of reading.
    /// </summary>
    private void ReadSheetProperties(Worksheet sheet, XmlTextReader reader)
    {
        if (preserveSource)
        {
            string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351993206));
            if (attribute != null)
            {
                ((ReportMetadata)sheet.SharedHandle).Location = attribute;
            }
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        bool flag = false;
        while ((flag || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351991400)))
        {
            flag = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            string localName = reader.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351993155))
            {
                sheet.GetSheetFormat().U(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351993142), false));
            }
            else if (localName == EmbeddedStrings.GetString(-1351993173))
            {
                // Each attribute defaults to the current value, so an absent attribute leaves that
                // setting unchanged.
                sheet.GetHyperlinks().t(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351993094), sheet.GetHyperlinks().t()));
                sheet.GetHyperlinks().M(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351993111), sheet.GetHyperlinks().M()));
            }
            else if (localName == EmbeddedStrings.GetString(-1351993125))
            {
                if (preserveSource)
                {
                    ((ReportMetadata)sheet.SharedHandle).Notes = reader.ReadOuterXml();
                    flag = true;
                }
            }
        }
    }

    /// <summary>
    /// Copies page setup attributes into the sheet's PageSetupOptions, with defaults for absent
    /// attributes and range checks where shown.
    /// </summary>
    private void ReadPageSetup(Worksheet sheet, XmlTextReader reader)
    {
        PageSetupOptions setup = sheet.GetSheetFormat();
        bool fitToPage = setup.U();
        // A scale outside 10..400 falls back to 100: 5 and 500 both become 100, while 250 is kept.
        int scale = DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1352017928), 100);
        if (scale < 10 || scale > 400)
        {
            scale = 100;
        }
        setup.SetScalePercent(scale);
        // A true value read before SetScalePercent is written back afterwards.
        if (fitToPage)
        {
            setup.U(fitToPage);
        }
        setup.SetPaperSize((kG)DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351992556), 1));
        uint copies = DataConvert.GetUIntAttribute(reader, EmbeddedStrings.GetString(-1351992572), 1u);
        // Copies are read as unsigned and stored only below int.MaxValue, so the int cast cannot
        // turn negative.
        if (copies < int.MaxValue)
        {
            setup.SetCopies((int)copies);
        }
        // Both values are cast to ushort, which in an unchecked context wraps anything above
        // 65535. For example, 70000 becomes 4464.
        sheet.GetSheetFormat().leftMargin = (ushort)DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351992530), 1);
        sheet.GetSheetFormat().rightMargin = (ushort)DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351992481), 1);
        setup.t(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992499), false));
        setup.M(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992455), false));
        setup.m(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992467), false));
        setup.SetTopMargin(ParseLimitedUInt(reader.GetAttribute(EmbeddedStrings.GetString(-1351992430)), 600));
        setup.SetBottomMargin(ParseLimitedUInt(reader.GetAttribute(EmbeddedStrings.GetString(-1351992386)), 600));
        setup.SetFirstPage(DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351992404), 1));
        setup.D(ParseBooleanText(reader.GetAttribute(EmbeddedStrings.GetString(-1352018682)), true));
        // The same attribute feeds two setters: e is true for either of two values, and k only for
        // the second of them.
        setup.e(MatchesEitherMode(reader.GetAttribute(EmbeddedStrings.GetString(-1351992415)), false));
        setup.k(MatchesLastMode(reader.GetAttribute(EmbeddedStrings.GetString(-1351992415)), false));
        setup.b(ParseAlternateBoolean(reader.GetAttribute(EmbeddedStrings.GetString(-1351992372)), false));
    }

    private void ReadPrintOptions(Worksheet sheet, XmlTextReader reader)
    {
        PageSetupOptions setup = sheet.GetSheetFormat();
        setup.y(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992324), false));
        setup.C(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992340), false));
        setup.u(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992801), false));
        setup.Z(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992828), false));
    }

    /// <summary>
    /// Missing or empty text gives the fallback. Otherwise uint.Parse runs, and a value above
    /// int.MaxValue also gives the fallback, so 4294967295 returns 600 at both call sites here.
    /// Negative text throws OverflowException and non-numeric text FormatException from uint.Parse.
    /// </summary>
    private int ParseLimitedUInt(string text, int fallback)
    {
        if (string.IsNullOrEmpty(text))
        {
            return fallback;
        }
        long value = uint.Parse(text);
        if (value <= int.MaxValue)
        {
            return (int)value;
        }
        return fallback;
    }

    /// <summary>
    /// Two exact strings map to true and false. Anything else, null included, returns fallback.
    /// </summary>
    private static bool ParseBooleanText(string text, bool fallback)
    {
        if (text != null)
        {
            if (text == EmbeddedStrings.GetString(-1352012017))
            {
                return true;
            }
            if (text == EmbeddedStrings.GetString(-1352011970))
            {
                return false;
            }
        }
        return fallback;
    }

    /// <summary>
    /// True when text equals either of two strings; otherwise fallback.
    /// </summary>
    private static bool MatchesEitherMode(string text, bool fallback)
    {
        if (text == null || (!(text == EmbeddedStrings.GetString(-1351992785)) && !(text == EmbeddedStrings.GetString(-1351992739))))
        {
            return fallback;
        }
        return true;
    }

    private static bool MatchesLastMode(string text, bool fallback)
    {
        if (text == null || !(text == EmbeddedStrings.GetString(-1351992739)))
        {
            return fallback;
        }
        return true;
    }

    /// <summary>
    /// One exact string maps to true and another to false. Anything else returns fallback.
    /// </summary>
    private static bool ParseAlternateBoolean(string text, bool fallback)
    {
        if (text != null)
        {
            if (text == EmbeddedStrings.GetString(-1351992751))
            {
                return true;
            }
            if (text == EmbeddedStrings.GetString(-1351992708))
            {
                return false;
            }
        }
        return fallback;
    }

    /// <summary>
    /// Reads six margin values with GetRequiredFloat and passes them to six margin setters in a
    /// fixed order, taken as written with no scaling.
    /// </summary>
    private void ReadPageMargins(Worksheet sheet, XmlTextReader reader)
    {
        sheet.GetSheetFormat().margins.Z(DataConvert.GetRequiredFloat(reader, EmbeddedStrings.GetString(-1352009813)));
        sheet.GetSheetFormat().margins.u(DataConvert.GetRequiredFloat(reader, EmbeddedStrings.GetString(-1352014164)));
        sheet.GetSheetFormat().margins.C(DataConvert.GetRequiredFloat(reader, EmbeddedStrings.GetString(-1352009606)));
        sheet.GetSheetFormat().margins.y(DataConvert.GetRequiredFloat(reader, EmbeddedStrings.GetString(-1352009615)));
        sheet.GetSheetFormat().margins.b(DataConvert.GetRequiredFloat(reader, EmbeddedStrings.GetString(-1352035943)));
        sheet.GetSheetFormat().margins.U(DataConvert.GetRequiredFloat(reader, EmbeddedStrings.GetString(-1352035996)));
    }

    /// <summary>
    /// Applies only the view whose required id attribute is 0. firstView records whether the
    /// current view qualified, so a pane element inside any other view is ignored.
    /// </summary>
    private void ReadSheetViews(Worksheet sheet, XmlTextReader reader)
    {
        bool firstView = false;
        if (reader.IsEmptyElement)
        {
            return;
        }
        bool flag = true;
        while ((!flag || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351991301)))
        {
            flag = true;
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            if (reader.LocalName == EmbeddedStrings.GetString(-1351992725))
            {
                if (DataConvert.GetRequiredInt(reader, EmbeddedStrings.GetString(-1351992677)) == 0)
                {
                    ReadTopLeftCell(sheet, reader);
                    // C and y are each called twice with different argument types: first with
                    // integers defaulting to 100, then with booleans defaulting to true, which
                    // reach different overloads.
                    sheet.GetHyperlinks().C(DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351992700), 100));
                    sheet.GetHyperlinks().y(DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351992658), 100));
                    sheet.GetHyperlinks().Z(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992623), false));
                    sheet.GetHyperlinks().u(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992580), true));
                    sheet.GetHyperlinks().C(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351992600), true));
                    sheet.GetHyperlinks().y(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351998192), true));
                    sheet.GetHyperlinks().U(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351998208), false));
                    sheet.GetHyperlinks().b(DataConvert.GetBoolAttribute(reader, EmbeddedStrings.GetString(-1351998162), true));
                    sheet.GetHyperlinks().D(MatchesViewMode(reader.GetAttribute(EmbeddedStrings.GetString(-1352124777)), false));
                    firstView = true;
                }
                else
                {
                    firstView = false;
                }
            }
            else if (reader.LocalName == EmbeddedStrings.GetString(-1351998121) & firstView)
            {
                string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351992099));
                // A missing state gives mG.Split and a missing active pane gives eG.TopLeft. Other
                // values are parsed case-insensitively, and an unknown value makes Enum.Parse
                // throw ArgumentException.
                mG kind = (attribute == null) ? mG.Split : (mG)Enum.Parse(typeof(mG), attribute, true);
                float x = DataConvert.GetFloatAttribute(reader, EmbeddedStrings.GetString(-1351998134), 0f);
                float y = DataConvert.GetFloatAttribute(reader, EmbeddedStrings.GetString(-1351998081), 0f);
                string attribute2 = reader.GetAttribute(EmbeddedStrings.GetString(-1351998096));
                string attribute3 = reader.GetAttribute(EmbeddedStrings.GetString(-1351998050));
                eG activePane = (attribute3 == null) ? eG.TopLeft : (eG)Enum.Parse(typeof(eG), attribute3, true);
                sheet.SetSheetProperties(new FontSpec(kind, x, y, attribute2, activePane));
            }
        }
    }

    /// <summary>
    /// Parses the cell address into row and column and passes them to Z and u on the same object.
    /// Without the attribute nothing changes.
    /// </summary>
    private void ReadTopLeftCell(Worksheet sheet, XmlTextReader reader)
    {
        string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351998096));
        if (attribute != null)
        {
            CellRange.ParseAddress(attribute, out var row, out var column);
            sheet.GetHyperlinks().Z(row);
            sheet.GetHyperlinks().u(column);
        }
    }

    /// <summary>
    /// True only for one exact string; otherwise fallback.
    /// </summary>
    private static bool MatchesViewMode(string text, bool fallback)
    {
        if (text == null || !(text == EmbeddedStrings.GetString(-1351998065)))
        {
            return fallback;
        }
        return true;
    }

    /// <summary>
    /// Reads a drawing part of header and footer pictures with XmlDocument and XPath, registering
    /// three prefixes so the selection expressions can name their namespaces. For each selected
    /// node it collects an id, a size from the style string, a description and a relationship id.
    /// It then decodes the related image from the media folder and adds a FieldEntry to the sheet's
    /// header/footer spec. SKBitmap.Decode returns null for data it cannot decode, and such
    /// pictures are skipped.
    /// </summary>
    private void LoadHeaderFooterImages(Worksheet sheet, string target)
    {
        string partName = Path.Combine(EmbeddedStrings.GetString(-1351991559), Path.GetFileName(target));
        RelationshipMap relationships = new RelationshipMap();
        relationships.Z(partName, idf);
        using XmlReader xmlReader = XmlReader.Create(idf.OpenStream(partName));
        // The type is written as System.Xml.NameTable because the plain NameTable name in this
        // class refers to the different type used for numberFormats.
        XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new System.Xml.NameTable());
        namespaceManager.AddNamespace(EmbeddedStrings.GetString(-1352125590), EmbeddedStrings.GetString(-1351945409));
        namespaceManager.AddNamespace(EmbeddedStrings.GetString(-1352123986), EmbeddedStrings.GetString(-1351946003));
        namespaceManager.AddNamespace(EmbeddedStrings.GetString(-1352088955), EmbeddedStrings.GetString(-1351998026));
        // Insignificant whitespace is not kept, so the InnerText read through GetNodeText does not
        // pick up indentation.
        XmlDocument xmlDocument = new XmlDocument
        {
            PreserveWhitespace = false
        };
        xmlDocument.Load(xmlReader);
        foreach (XmlNode item in xmlDocument.SelectNodes(EmbeddedStrings.GetString(-1351998005), namespaceManager))
        {
            string id = GetNodeText(item, EmbeddedStrings.GetString(-1351997957), namespaceManager);
            double width = GetStyleValue(item, EmbeddedStrings.GetString(-1352013169), namespaceManager);
            double height = GetStyleValue(item, EmbeddedStrings.GetString(-1352013181), namespaceManager);
            string description = GetNodeText(item, EmbeddedStrings.GetString(-1351997967), namespaceManager);
            string relationshipId = GetNodeText(item, EmbeddedStrings.GetString(-1351998444), namespaceManager);
            SKBitmap bitmap = SKBitmap.Decode(idf.OpenStream(Path.Combine(EmbeddedStrings.GetString(-1351984088), Path.GetFileName(relationships[relationshipId].Label))));
            if (bitmap != null)
            {
                FieldEntry entry = new FieldEntry(id, width, height, bitmap, description);
                sheet.GetSheetView().m.Add(entry);
            }
        }
    }

    /// <summary>
    /// Looks up one key in a style string of key:value pairs separated by ';'. The key must match
    /// exactly, with no surrounding spaces. A value ending in the string for -1352021029 loses its
    /// last two characters before parsing. Text that does not parse, or a missing key, gives 0.
    /// </summary>
    private double GetStyleValue(XmlNode node, string key, XmlNamespaceManager namespaceManager)
    {
        string[] array = GetNodeText(node, EmbeddedStrings.GetString(-1351998405), namespaceManager).Split(';');
        foreach (string text in array)
        {
            string[] pair = text.Split(':');
            if (!(pair[0] == key) || pair.Length <= 1)
            {
                continue;
            }

            if (!double.TryParse(pair[1].EndsWith(EmbeddedStrings.GetString(-1352021029)) ? pair[1].Substring(0, pair[1].Length - 2) : pair[1], NumberStyles.Number, CultureInfo.InvariantCulture, out var result))
            {
                return 0.0;
            }
            return result;
        }
        return 0.0;
    }

    /// <summary>
    /// Returns an empty string for a null node or no match. An attribute match gives its Value; an
    /// element match gives its InnerText, which joins the text of all its descendants.
    /// </summary>
    internal string GetNodeText(XmlNode node, string xpath, XmlNamespaceManager namespaceManager)
    {
        if (node == null)
        {
            return string.Empty;
        }
        XmlNode xmlNode = node.SelectSingleNode(xpath, namespaceManager);
        if (xmlNode != null)
        {
            if (xmlNode.NodeType == XmlNodeType.Attribute)
            {
                return xmlNode.Value ?? string.Empty;
            }
            return xmlNode.InnerText;
        }
        return string.Empty;
    }

    /// <summary>
    /// Loads the drawing part named by the file name of target under a fixed folder, then passes
    /// each of three kinds of anchor element at the root to ReadAnchor. Other root children are
    /// ignored. imageCache is created here on first use, before ReadPicture reaches GetImageStream.
    /// </summary>
    private void LoadDrawing(Worksheet sheet, string target)
    {
        string partName = Path.Combine(EmbeddedStrings.GetString(-1351991559), Path.GetFileName(target));
        RelationshipMap relationships = new RelationshipMap();
        if (preserveSource)
        {
            ReportMetadata metadata = (ReportMetadata)sheet.SharedHandle;
            metadata.Name = partName;
            metadata.Rows = 1;
        }

        relationships.Z(partName, idf);
        XElement root = XElement.Load(idf.OpenStream(partName));
        if (imageCache == null)
        {
            imageCache = new Dictionary<string, MemoryStream>();
        }

        foreach (XElement element in root.Elements())
        {
            string localName = element.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351998420) || localName == EmbeddedStrings.GetString(-1351998376) || localName == EmbeddedStrings.GetString(-1351998395))
            {
                ReadAnchor(sheet, element, relationships);
            }
        }
    }

    /// <summary>
    /// Collects the from and to markers, an extent and a position in points, and the shape of one
    /// anchor, then places the shape according to the anchor kind. The kind for -1351998420 uses
    /// both markers and editAs. The kind for -1351998376 uses a rectangle from position and extent.
    /// The kind for -1351998395 builds bounds from the from marker and the extent, then
    /// recalculates the anchors. editAs defaults to TwoCell; an anchor without a readable shape
    /// adds nothing.
    /// </summary>
    private void ReadAnchor(Worksheet sheet, XElement anchor, RelationshipMap relationships)
    {
        Compression2 editAs = Compression2.TwoCell;
        CacheKey from = null;
        CacheKey to = null;
        // Left and top start at -1, meaning not yet read; width and height start at 0.
        DoubleRect bounds = new DoubleRect(-1.0, -1.0, 0.0, 0.0);
        SegmentLayout shape = null;
        foreach (XAttribute attribute in anchor.Attributes())
        {
            if (attribute.Name.LocalName != EmbeddedStrings.GetString(-1351998351))
            {
                continue;
            }

            string value = attribute.Value;
            if (value == EmbeddedStrings.GetString(-1351998366))
            {
                editAs = Compression2.OneCell;
            }
            else if (value == EmbeddedStrings.GetString(-1352014375))
            {
                editAs = Compression2.Absolute;
            }
            else
            {
                editAs = Compression2.TwoCell;
            }
        }
        foreach (XElement child in anchor.Elements())
        {
            string localName = child.Name.LocalName;
            if (localName == null)
            {
                continue;
            }
            if (localName == EmbeddedStrings.GetString(-1352009687))
            {
                from = ReadAnchorMarker(sheet, child, EmbeddedStrings.GetString(-1352009687));
            }
            else if (localName == EmbeddedStrings.GetString(-1352009636))
            {
                to = ReadAnchorMarker(sheet, child, EmbeddedStrings.GetString(-1352009636));
            }
            else if (localName == EmbeddedStrings.GetString(-1351921529))
            {
                int width = 0;
                int height = 0;
                foreach (XAttribute attribute in child.Attributes())
                {
                    string attributeName = attribute.Name.LocalName;
                    if (attributeName == EmbeddedStrings.GetString(-1351920753))
                    {
                        // int.TryParse leaves 0 for text that is not an int, including values
                        // beyond int range.
                        int.TryParse(attribute.Value, out width);
                    }
                    else if (attributeName == EmbeddedStrings.GetString(-1352010289))
                    {
                        int.TryParse(attribute.Value, out height);
                    }
                }
                // Width and height are converted to points, so 1270000 becomes 100.
                bounds = new DoubleRect(bounds.Left(), bounds.Top(), width / emuPerPoint, height / emuPerPoint);
            }
            else if (localName == EmbeddedStrings.GetString(-1351913547))
            {
                int position = 0;
                foreach (XAttribute attribute in child.Attributes())
                {
                    string attributeName = attribute.Name.LocalName;
                    if (attributeName == EmbeddedStrings.GetString(-1352088955))
                    {
                        int.TryParse(attribute.Value, out position);
                        bounds = new DoubleRect(position / emuPerPoint, bounds.Top(), bounds.Width(), bounds.Height());
                    }
                    else if (attributeName == EmbeddedStrings.GetString(-1351912703))
                    {
                        int.TryParse(attribute.Value, out position);
                        bounds = new DoubleRect(bounds.Left(), position / emuPerPoint, bounds.Width(), bounds.Height());
                    }
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351918269) || localName == EmbeddedStrings.GetString(-1351918216) || localName == EmbeddedStrings.GetString(-1351998316) || localName == EmbeddedStrings.GetString(-1351918247))
            {
                shape = ReadShape(sheet.GetCells(), child, relationships);
            }
        }
        if (shape != null)
        {
            string kind = anchor.Name.LocalName;
            if (kind == EmbeddedStrings.GetString(-1351998420))
            {
                shape.SetMinAnchor(from);
                shape.SetMaxAnchor(to);
                shape.SetStyle(editAs);
                sheet.GetCells().AddItem(shape);
            }
            else if (kind == EmbeddedStrings.GetString(-1351998376))
            {
                shape.SetBounds(bounds);
                sheet.GetCells().AddItem(shape);
            }
            else if (kind == EmbeddedStrings.GetString(-1351998395))
            {
                // The bounds are set from the from marker and extent before RecalculateAnchors
                // runs, so the recalculation sees the final size.
                shape.SetBounds(shape.CreateBounds(from, new DoublePoint(bounds.Width(), bounds.Height())));
                shape.RecalculateAnchors();
                shape.SetStyle(editAs);
                sheet.GetCells().AddItem(shape);
            }
        }
    }

    /// <summary>
    /// Dispatches on the element kind. One kind becomes a picture through ReadPicture, two kinds go
    /// to XmlModelLoader.ReadSlide inside a PictureNode, a group recurses through ReadGroup, and
    /// anything else gives null. Each new item takes images.Count() as its index, the collection's
    /// size before the caller adds it.
    /// </summary>
    private SegmentLayout ReadShape(ImageCollection images, XElement element, RelationshipMap relationships)
    {
        string localName = element.Name.LocalName;
        if (localName == EmbeddedStrings.GetString(-1351918216))
        {
            return ReadPicture(images, element, relationships);
        }
        if (localName == EmbeddedStrings.GetString(-1351918269) || localName == EmbeddedStrings.GetString(-1351998316))
        {
            return new PictureNode(images, images.Count(), XmlModelLoader.ReadSlide(element, this, relationships));
        }
        if (localName == EmbeddedStrings.GetString(-1351918247))
        {
            return ReadGroup(images, element, relationships);
        }
        return null;
    }

    /// <summary>
    /// Reads a group's shapes into the group's own Root collection, so nested items are numbered
    /// within that collection rather than the sheet's. The group properties element supplies three
    /// transforms in points, a size, a position and a second size, passed to group.M.Z through
    /// different overloads.
    /// </summary>
    private ChildNode ReadGroup(ImageCollection images, XElement element, RelationshipMap relationships)
    {
        ChildNode group = new ChildNode(images, images.Count());
        foreach (XElement item in element.Elements())
        {
            string localName = item.Name.LocalName;
            if (localName != EmbeddedStrings.GetString(-1351918336))
            {
                if (localName != EmbeddedStrings.GetString(-1351918216) && localName != EmbeddedStrings.GetString(-1351918269) && localName != EmbeddedStrings.GetString(-1351998316) && localName != EmbeddedStrings.GetString(-1351918247))
                {
                    continue;
                }
                SegmentLayout shape = ReadShape(group.Root, item, relationships);
                if (shape != null)
                {
                    group.Root.AddItem(shape);
                }
                continue;
            }
            foreach (XElement properties in item.Elements())
            {
                if (properties.Name.LocalName != EmbeddedStrings.GetString(-1351920764))
                {
                    continue;
                }

                foreach (XElement transform in properties.Elements())
                {
                    string name = transform.Name.LocalName;
                    if (name == EmbeddedStrings.GetString(-1351921529))
                    {
                        int width = 0;
                        int height = 0;
                        foreach (XAttribute attribute in transform.Attributes())
                        {
                            string attributeName = attribute.Name.LocalName;
                            if (attributeName == EmbeddedStrings.GetString(-1351920753))
                            {
                                int.TryParse(attribute.Value, out width);
                            }
                            else if (attributeName == EmbeddedStrings.GetString(-1352010289))
                            {
                                int.TryParse(attribute.Value, out height);
                            }
                        }
                        // Size and position are both divided by emuPerPoint, and an attribute that
                        // fails to parse counts as 0.
                        group.M.Z(new DoublePoint?(new DoublePoint(width / emuPerPoint, height / emuPerPoint)));
                    }
                    else if (name == EmbeddedStrings.GetString(-1352009839))
                    {
                        int x = 0;
                        int y = 0;
                        foreach (XAttribute attribute in transform.Attributes())
                        {
                            string attributeName = attribute.Name.LocalName;
                            if (attributeName == EmbeddedStrings.GetString(-1352088955))
                            {
                                int.TryParse(attribute.Value, out x);
                            }
                            else if (attributeName == EmbeddedStrings.GetString(-1351912703))
                            {
                                int.TryParse(attribute.Value, out y);
                            }
                        }
                        group.M.Z(new PointD?(new PointD(x / emuPerPoint, y / emuPerPoint)));
                    }
                    else if (name == EmbeddedStrings.GetString(-1351920741))
                    {
                        int width = 0;
                        int height = 0;
                        foreach (XAttribute attribute in transform.Attributes())
                        {
                            string attributeName = attribute.Name.LocalName;
                            if (attributeName == EmbeddedStrings.GetString(-1351920753))
                            {
                                int.TryParse(attribute.Value, out width);
                            }
                            else if (attributeName == EmbeddedStrings.GetString(-1352010289))
                            {
                                int.TryParse(attribute.Value, out height);
                            }
                        }
                        group.M.Z(new DoublePoint(width / emuPerPoint, height / emuPerPoint));
                    }
                }
            }
        }
        return group;
    }

    /// <summary>
    /// Collects the image relationship, four crop values, and the size and position from the
    /// picture's child elements. It returns null when no image stream was found, which makes
    /// ReadAnchor add nothing for this anchor. When any crop value is non-zero a new PNG stream is
    /// made, but the format passed to EncodedImage still comes from the original path.
    /// </summary>
    private EncodedImage ReadPicture(ImageCollection images, XElement element, RelationshipMap relationships)
    {
        string localName;
        MemoryStream memoryStream = null;
        string path = null;
        int cropLeft = 0;
        int cropTop = 0;
        int cropRight = 0;
        int cropBottom = 0;
        PointD position = new PointD(-1.0, -1.0);
        DoublePoint extent = new DoublePoint(0.0, 0.0);
        foreach (XElement item in element.Elements())
        {
            string name = item.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1351921441))
            {
                foreach (XElement fill in item.Elements())
                {
                    localName = fill.Name.LocalName;
                    if (localName == EmbeddedStrings.GetString(-1351921555))
                    {
                        foreach (XAttribute attribute in fill.Attributes())
                        {
                            if (attribute.Name.LocalName == EmbeddedStrings.GetString(-1352015595))
                            {
                                // The image path is a fixed folder prefix plus the target's file
                                // name, the same folder that LoadHeaderFooterImages reads images
                                // from.
                                path = EmbeddedStrings.GetString(-1351984088) + Path.GetFileName(relationships[attribute.Value].Label);
                            }
                        }
                        if (path != null)
                        {
                            // For a path seen before, GetImageStream returns the cached stream
                            // rewound to the start.
                            memoryStream = GetImageStream(path);
                        }
                    }
                    else if (localName == EmbeddedStrings.GetString(-1351921568))
                    {
                        foreach (XAttribute attribute in fill.Attributes())
                        {
                            string attributeName = attribute.Name.LocalName;
                            if (attributeName == EmbeddedStrings.GetString(-1351910491))
                            {
                                int.TryParse(attribute.Value, out cropLeft);
                            }
                            else if (attributeName == EmbeddedStrings.GetString(-1352133684))
                            {
                                int.TryParse(attribute.Value, out cropTop);
                            }
                            else if (attributeName == EmbeddedStrings.GetString(-1351896803))
                            {
                                int.TryParse(attribute.Value, out cropRight);
                            }
                            else if (attributeName == EmbeddedStrings.GetString(-1352034401))
                            {
                                int.TryParse(attribute.Value, out cropBottom);
                            }
                        }
                    }
                }
            }
            else if (name == EmbeddedStrings.GetString(-1351920643))
            {
                foreach (XElement properties in item.Elements())
                {
                    if (properties.Name.LocalName != EmbeddedStrings.GetString(-1351920764))
                    {
                        continue;
                    }

                    foreach (XElement transform in properties.Elements())
                    {
                        localName = transform.Name.LocalName;
                        if (localName == EmbeddedStrings.GetString(-1351921529))
                        {
                            int width = 0;
                            int height = 0;
                            foreach (XAttribute attribute in transform.Attributes())
                            {
                                string attributeName = attribute.Name.LocalName;
                                if (attributeName == EmbeddedStrings.GetString(-1351920753))
                                {
                                    int.TryParse(attribute.Value, out width);
                                }
                                else if (attributeName == EmbeddedStrings.GetString(-1352010289))
                                {
                                    int.TryParse(attribute.Value, out height);
                                }
                            }
                            extent = new DoublePoint(width / emuPerPoint, height / emuPerPoint);
                        }
                        else if (localName == EmbeddedStrings.GetString(-1352009839))
                        {
                            int x = 0;
                            int y = 0;
                            foreach (XAttribute attribute in transform.Attributes())
                            {
                                string attributeName = attribute.Name.LocalName;
                                if (attributeName == EmbeddedStrings.GetString(-1352088955))
                                {
                                    int.TryParse(attribute.Value, out x);
                                }
                                else if (attributeName == EmbeddedStrings.GetString(-1351912703))
                                {
                                    int.TryParse(attribute.Value, out y);
                                }
                            }
                            position = new PointD(x / emuPerPoint, y / emuPerPoint);
                        }
                    }
                }
            }
        }
        if (memoryStream == null)
        {
            return null;
        }
        if (cropLeft != 0 || cropRight != 0 || cropBottom != 0 || cropTop != 0)
        {
            // CropImage returns a new stream, so the cached original stays uncropped for any other
            // picture that uses the same part.
            memoryStream = CropImage(memoryStream, cropLeft, cropTop, cropRight, cropBottom);
        }
        EncodedImage image = new EncodedImage(images, images.Count(), memoryStream, EncodedImage.FormatFromPath(path));
        image.M.Z(new DoublePoint?(extent));
        image.M.Z(new PointD?(position));
        return image;
    }

    /// <summary>
    /// Crop values are fractions of the image in units of 1/100000. On a 400 by 200 image, left
    /// 25000 cuts 400 * 25000 / 100000 = 100 pixels and top 10000 cuts 20, giving a 300 by 180
    /// result. The long casts stop Width * left from overflowing int for large images. The cropped
    /// region is drawn onto a cleared bitmap, encoded as PNG, and returned rewound to position 0.
    /// </summary>
    private MemoryStream CropImage(MemoryStream stream, int left, int top, int right, int bottom)
    {
        int divisor = 100000;
        SKBitmap source = SKBitmap.Decode(stream);
        int leftPixels = (int)((long)source.Width * left / divisor);
        int rightPixels = (int)((long)source.Width * right / divisor);
        int topPixels = (int)((long)source.Height * top / divisor);
        int bottomPixels = (int)((long)source.Height * bottom / divisor);
        SKBitmap cropped = new SKBitmap(source.Width - rightPixels - leftPixels, source.Height - bottomPixels - topPixels, false);
        using (SKCanvas canvas = new SKCanvas(cropped))
        {
            // SKColor.Empty is fully transparent, so any pixel the draw does not cover stays
            // transparent.
            canvas.Clear(SKColor.Empty);
            canvas.DrawBitmap(source, new SKRect(leftPixels, topPixels, source.Width - rightPixels, source.Height - bottomPixels), new SKRect(0f, 0f, cropped.Width, cropped.Height));
        }
        stream = new MemoryStream();
        cropped.Encode(stream, SKEncodedImageFormat.Png, 100);
        // Encode leaves the position at the end of the data; rewinding lets the consumer read from
        // the start.
        stream.Position = 0L;
        return stream;
    }

    /// <summary>
    /// Returns the cached stream for path, rewound, or copies the part into a new MemoryStream and
    /// caches it. Every caller for one path gets the same MemoryStream instance, so a reader that
    /// moves its position affects the next caller until this method rewinds it. imageCache must
    /// already exist; LoadDrawing creates it.
    /// </summary>
    internal MemoryStream GetImageStream(string path)
    {
        if (imageCache.TryGetValue(path, out var value))
        {
            value.Seek(0L, SeekOrigin.Begin);
        }
        else
        {
            value = new MemoryStream();
            DataConvert.CopyStreamAndClose(idf.OpenStream(path), value);
            imageCache.Add(path, value);
        }
        return value;
    }

    /// <summary>
    /// Resolves the comment drawing part from the element's relationship id and reads its note
    /// shapes per cell. It then reads the comment texts part whose name relationships.jjy returns,
    /// and attaches each comment to its cell. Shapes are read first because a comment is attached
    /// only when its cell has a shape.
    /// </summary>
    private void LoadCommentsPart(Worksheet sheet, RelationshipMap relationships, XmlTextReader reader)
    {
        string partName = Path.Combine(EmbeddedStrings.GetString(-1351991559), Path.GetFileName(relationships[DataConvert.GetRequiredAttribute(reader, EmbeddedStrings.GetString(-1351992132))].Label));
        if (preserveSource)
        {
            ((ReportMetadata)sheet.SharedHandle).Source = partName;
        }

        Hashtable shapes = ReadCommentShapes(sheet, partName);
        ReadComments(sheet, shapes, relationships.jjy(EmbeddedStrings.GetString(-1351928534)));
    }

    /// <summary>
    /// Reads the authors in order, then each comment's cell reference, author index and the text of
    /// every text element inside it. At the end of each comment, a cell with a shape from
    /// ReadCommentShapes gets the comment with its author and text, and SetLocked receives the
    /// shape's IsAttached value. A linked shape also copies its anchor values.
    /// </summary>
    private void ReadComments(Worksheet sheet, Hashtable shapes, string commentsPart)
    {
        ArrayList authors = new ArrayList();
        string reference = null;
        string text = null;
        int authorIndex = 0;
        bool inComment = false;
        // A null part name means there are no comment texts, and the shapes already read go
        // unused.
        if (commentsPart == null)
        {
            return;
        }

        using XmlTextReader xmlTextReader = new XmlTextReader(idf.OpenStream(EmbeddedStrings.GetString(-1351998328) + Path.GetFileName(commentsPart)));
        xmlTextReader.XmlResolver = null;
        xmlTextReader.MoveToContent();
        while (xmlTextReader.Read())
        {
            if (xmlTextReader.NodeType == XmlNodeType.Element)
            {
                if (xmlTextReader.LocalName == EmbeddedStrings.GetString(-1352067468))
                {
                    authors.Add(xmlTextReader.ReadString());
                }
                else if (xmlTextReader.LocalName == EmbeddedStrings.GetString(-1351913906))
                {
                    reference = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352128385));
                    authorIndex = DataConvert.GetRequiredInt(xmlTextReader, EmbeddedStrings.GetString(-1351998273));
                    inComment = true;
                }
                else if (xmlTextReader.LocalName == EmbeddedStrings.GetString(-1352133684) & inComment)
                {
                    // Text from several text elements of one comment is joined without separators.
                    text = (text != null) ? (text + xmlTextReader.ReadString()) : xmlTextReader.ReadString();
                }
            }
            else
            {
                if (xmlTextReader.NodeType != XmlNodeType.EndElement || xmlTextReader.LocalName != EmbeddedStrings.GetString(-1351913906))
                {
                    continue;
                }
                Cell cell = sheet.GetSelection().GetCell(reference);
                CellRange.ParseAddress(reference, out var row, out var column);
                TextRecord2 shape = (TextRecord2)shapes[cell];
                if (shape != null)
                {
                    ShapeAdapter comment = ((Renderer)cell).sKFgZ();
                    comment.Theme = sheet;
                    TextRecord2 record = comment.GetShape();
                    // authorIndex selects from authors in document order. An index past the list
                    // makes ArrayList throw ArgumentOutOfRangeException.
                    comment.Caption(authors[authorIndex].ToString());
                    comment.Title(text);
                    comment.SetLocked(shape.IsAttached());
                    // The row from the reference goes to SetOffsetX and the column to SetOffsetY,
                    // both cast to ushort.
                    record.SetOffsetX((ushort)row);
                    record.SetOffsetY((ushort)column);
                    // Anchor values are copied with the same setters ReadCommentShapes used, so
                    // each value stays in its slot.
                    if (shape.linked)
                    {
                        ((CellLayout)record).SetOffsetY(((CellLayout)shape).GetOffsetY());
                        record.SetSpacingY(shape.GetSpacingY());
                        record.SetSizeY(shape.GetSizeY());
                        record.SetExtentY(shape.GetExtentY());
                        record.SetSizeX(shape.GetSizeX());
                        record.SetExtentX(shape.GetExtentX());
                        record.SetSpacingX(shape.GetSpacingX());
                        record.SetExtentZ(shape.GetExtentZ());
                        record.linked = true;
                    }
                    inComment = false;
                    text = null;
                }
            }
        }
    }

    /// <summary>
    /// Scans the drawing part for note shapes and maps each cell, taken from the row and column
    /// children, to a TextRecord2 holding its visibility and, when present, its eight anchor
    /// numbers. A shape whose style attribute contains a given substring is marked visible, and a
    /// visibility child can override that. Any exception while reading returns an empty table, so
    /// no comments are attached for that sheet.
    /// </summary>
    private Hashtable ReadCommentShapes(Worksheet sheet, string partName)
    {
        bool inNote = false;
        bool visible = false;
        string localName;
        int row = 0;
        int column = 0;
        Hashtable hashtable = new Hashtable();
        Stream stream = idf.OpenStream(partName);
        string[] anchor = null;
        try
        {
            using XmlTextReader xmlTextReader = new XmlTextReader(stream);
            xmlTextReader.XmlResolver = null;
            xmlTextReader.MoveToContent();
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlTextReader.LocalName == EmbeddedStrings.GetString(-1352026023))
                    {
                        // A shape element without the style attribute makes IndexOf throw here,
                        // and the catch below then returns an empty table.
                        if (xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352025733)).IndexOf(EmbeddedStrings.GetString(-1351998290)) != -1)
                        {
                            visible = true;
                        }
                    }
                    else if (xmlTextReader.LocalName == EmbeddedStrings.GetString(-1351998249))
                    {
                        // Only client data whose type attribute equals the string for -1351998219
                        // is read as a note, and its children are then matched by name.
                        if (string.Equals(xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351998268)), EmbeddedStrings.GetString(-1351998219)))
                        {
                            inNote = true;
                        }
                    }
                    else if (inNote)
                    {
                        localName = xmlTextReader.LocalName;
                        if (localName == EmbeddedStrings.GetString(-1351985492))
                        {
                            row = Convert.ToInt32(xmlTextReader.ReadElementString());
                        }
                        else if (localName == EmbeddedStrings.GetString(-1351981407))
                        {
                            column = Convert.ToInt32(xmlTextReader.ReadElementString());
                        }
                        else if (localName == EmbeddedStrings.GetString(-1351998232))
                        {
                            // The anchor is eight comma-separated integers, trimmed of surrounding
                            // whitespace first.
                            anchor = xmlTextReader.ReadString().Trim().Split(',');
                        }
                        else if (localName == EmbeddedStrings.GetString(-1351997667))
                        {
                            // An empty visibility element counts as visible; otherwise its content
                            // is read as a boolean.
                            visible = xmlTextReader.IsEmptyElement || xmlTextReader.ReadContentAsBoolean();
                        }
                    }
                    continue;
                }
                if (xmlTextReader.NodeType != XmlNodeType.EndElement)
                {
                    continue;
                }
                localName = xmlTextReader.LocalName;
                if (localName == EmbeddedStrings.GetString(-1351998249) & inNote)
                {
                    TextRecord2 record = new TextRecord2();
                    record.SetAttached(visible);
                    // The eight values go, in order, to OffsetY through the CellLayout cast,
                    // SpacingY, SizeX, ExtentX, SizeY, ExtentY, SpacingX and ExtentZ. Fewer than
                    // eight values throws, and the catch then empties the whole table.
                    if (anchor != null)
                    {
                        ((CellLayout)record).SetOffsetY(int.Parse(anchor[0]));
                        record.SetSpacingY(int.Parse(anchor[1]));
                        record.SetSizeX(int.Parse(anchor[2]));
                        record.SetExtentX(int.Parse(anchor[3]));
                        record.SetSizeY(int.Parse(anchor[4]));
                        record.SetExtentY(int.Parse(anchor[5]));
                        record.SetSpacingX(int.Parse(anchor[6]));
                        record.SetExtentZ(int.Parse(anchor[7]));
                        record.linked = true;
                        anchor = null;
                    }
                    // The first shape for a cell wins; later shapes for the same cell are dropped.
                    if (!hashtable.ContainsKey(sheet.GetSelection().GetCell(row, column)))
                    {
                        hashtable.Add(sheet.GetSelection().GetCell(row, column), record);
                    }
                    inNote = false;
                }
                else if (localName == EmbeddedStrings.GetString(-1352026023))
                {
                    // visible is reset when a shape closes, so the next shape starts not visible
                    // unless it sets visibility itself.
                    visible = false;
                }
            }
        }
        catch
        {
            return new Hashtable();
        }

        return hashtable;
    }

    /// <summary>
    /// Reads the column, column offset, row and row offset children, each defaulting to 0, and
    /// returns a CacheKey on the sheet's column and row at those 0-based indexes. Non-numeric text
    /// throws FormatException.
    /// </summary>
    private static CacheKey ReadAnchorMarker(Worksheet sheet, XElement marker, string name)
    {
        int column = 0;
        int row = 0;
        long columnOffset = 0L;
        long rowOffset = 0L;
        foreach (XElement item in marker.Elements())
        {
            string localName = item.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1352035181))
            {
                column = int.Parse(item.Value);
            }
            else if (localName == EmbeddedStrings.GetString(-1351997681))
            {
                columnOffset = long.Parse(item.Value);
            }
            else if (localName == EmbeddedStrings.GetString(-1352009485))
            {
                row = int.Parse(item.Value);
            }
            else if (localName == EmbeddedStrings.GetString(-1351997696))
            {
                rowOffset = long.Parse(item.Value);
            }
        }
        return new CacheKey(sheet.GetColumns()[column], sheet.GetRows()[row], columnOffset, rowOffset);
    }

    /// <summary>
    /// The attribute is scaled by 256 and truncated, so 8.43 gives 2158. When the attribute is
    /// absent, -1 * 256 is negative, and 2340 is stored instead.
    /// </summary>
    private void ReadDefaultWidth(Worksheet sheet, XmlReader reader)
    {
        sheet.SetDefaultRowHeight((int)(DataConvert.GetFloatAttribute(reader, EmbeddedStrings.GetString(-1351997643), -1f) * 256f));
        if (sheet.GetDefaultRowHeight() < 0)
        {
            sheet.SetDefaultRowHeight(2340);
        }
    }

    /// <summary>
    /// An absent attribute leaves -1, which is replaced by 12.75.
    /// </summary>
    private void ReadDefaultHeight(Worksheet sheet, XmlReader reader)
    {
        sheet.SetDefaultRowPoints(DataConvert.GetFloatAttribute(reader, EmbeddedStrings.GetString(-1351997601), -1f));
        if (sheet.GetDefaultRowPoints() < 0.0)
        {
            sheet.SetDefaultRowPoints(12.75);
        }
    }

    /// <summary>
    /// Turns each rule in a conditional formatting block into a FormatRule on sheet.Drawings,
    /// giving every rule all of the block's ranges. Each range is split at ':' into first and last,
    /// with a single cell used as both. A block without the range attribute returns at once.
    /// </summary>
    private void ReadConditionalFormatting(Worksheet sheet, XmlReader reader)
    {
        string attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351997626));
        if (attribute == null)
        {
            return;
        }

        // string.Split with no arguments splits on whitespace characters.
        string[] ranges = attribute.Split();
        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351991595)))
        {
            if (reader.LocalName != EmbeddedStrings.GetString(-1351997574) || reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            FormatRule rule = new FormatRule();
            sheet.Drawings.Add(rule);
            foreach (string range in ranges)
            {
                string[] parts = range.Split(':');
                rule.Z.Add(new ValueTuple<string, string>(parts[0], (parts.Length > 1) ? parts[1] : parts[0]));
            }
            attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1352025658));
            // Two type values map to CellValue and Expression; any other value, or none, gives
            // Custom.
            if (attribute == EmbeddedStrings.GetString(-1351997585))
            {
                rule.Z(RuleKind.CellValue);
            }
            else if (attribute == EmbeddedStrings.GetString(-1351997600))
            {
                rule.Z(RuleKind.Expression);
            }
            else
            {
                rule.Z(RuleKind.Custom);
            }
            attribute = reader.GetAttribute(EmbeddedStrings.GetString(-1351959219));
            // Eight operator strings map to Comparison2 values; anything else gives None.
            if (attribute == EmbeddedStrings.GetString(-1351997551))
            {
                rule.Z(Comparison2.GreaterThan);
            }
            else if (attribute == EmbeddedStrings.GetString(-1351997505))
            {
                rule.Z(Comparison2.LessThan);
            }
            else if (attribute == EmbeddedStrings.GetString(-1351997535))
            {
                rule.Z(Comparison2.GreaterThanOrEqual);
            }
            else if (attribute == EmbeddedStrings.GetString(-1351997498))
            {
                rule.Z(Comparison2.LessThanOrEqual);
            }
            else if (attribute == EmbeddedStrings.GetString(-1351997456))
            {
                rule.Z(Comparison2.Equal);
            }
            else if (attribute == EmbeddedStrings.GetString(-1351997522))
            {
                rule.Z(Comparison2.NotEqual);
            }
            else if (attribute == EmbeddedStrings.GetString(-1351918007))
            {
                rule.Z(Comparison2.Between);
            }
            else if (attribute == EmbeddedStrings.GetString(-1351997468))
            {
                rule.Z(Comparison2.NotBetween);
            }
            else
            {
                rule.Z(Comparison2.None);
            }
            // Two integer attributes default to -1 when absent.
            rule.Z(DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351997931), -1));
            rule.u(DataConvert.GetIntAttribute(reader, EmbeddedStrings.GetString(-1351994382), -1));
            bool flag = true;
            while ((!flag || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351997574)))
            {
                flag = true;
                if (reader.LocalName != EmbeddedStrings.GetString(-1351997948) || reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                // For Between and NotBetween, once kpr() is non-null, further formulas go to
                // u(string); in every other case they go to Z(string).
                if ((rule.kpq() == Comparison2.Between || rule.kpq() == Comparison2.NotBetween) && rule.kpr() != null)
                {
                    rule.u(reader.ReadElementString());
                }
                else
                {
                    rule.Z(reader.ReadElementString());
                }

                // ReadElementString has already moved on, so flag is cleared to inspect the
                // current node.
                flag = false;
            }
        }
    }

    /// <summary>
    /// Reads each hyperlink element's cell range, display text, internal location and relationship
    /// id, resolving the id to its target. A single cell or a merged range gets one link on its
    /// first cell. Any other range gets a link on every cell, so two rows by three columns gives
    /// six links.
    /// </summary>
    private void ReadHyperlinks(Worksheet sheet, XmlReader reader, RelationshipMap relationships)
    {
        while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != EmbeddedStrings.GetString(-1351991783)))
        {
            if (reader.LocalName != EmbeddedStrings.GetString(-1351916959) || reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string[] range = DataConvert.GetRequiredAttribute(reader, EmbeddedStrings.GetString(-1352128385)).Split(':');
            string display = reader.GetAttribute(EmbeddedStrings.GetString(-1351922528));
            string location = reader.GetAttribute(EmbeddedStrings.GetString(-1351991501));
            string id = reader.GetAttribute(EmbeddedStrings.GetString(-1351992132));
            string target = (id == null) ? null : relationships[id].Label;
            CellRange.ParseAddress(range[0], out var firstRow, out var firstColumn);
            // With a single address the short-circuit || skips building the range, so the merged
            // check runs only for two addresses.
            if (range.Length == 1 || sheet.GetSelection().GetRangeFromAddresses(range[0], range[1]).IsMerged())
            {
                SetHyperlink(sheet.GetSelection().GetCell(firstRow, firstColumn).jwf(), firstRow, firstColumn, target, location, display);
                continue;
            }
            CellRange.ParseAddress(range[1], out var lastRow, out var lastColumn);
            for (int i = firstRow; i <= lastRow; i++)
            {
                for (int j = firstColumn; j <= lastColumn; j++)
                {
                    SetHyperlink(sheet.GetSelection().GetCell(i, j).jwf(), i, j, target, location, display);
                }
            }
        }
    }

    /// <summary>
    /// Writes row and column through SetRetryCount and SetTimeoutSeconds, then the display text
    /// when present. An internal location wins over a relationship target, and only a target is
    /// marked valid through SetUriValid.
    /// </summary>
    private static void SetHyperlink(ServiceEndpoint link, int row, int column, string target, string location, string display)
    {
        link.SetRetryCount(row);
        link.SetTimeoutSeconds(column);
        if (display != null)
        {
            link.SetSourceName(display);
        }
        if (location != null)
        {
            link.SetSourceUri(location);
        }
        else if (target != null)
        {
            link.SetSourceUri(target);
            link.SetUriValid(true);
        }
    }

    /// <summary>
    /// Reads up to three property parts into idg.GetSharedCache(): one by a fixed name with
    /// extended false, one whose name ProfileBase.FindKeyForValue finds for idf with extended true,
    /// and a custom properties part. A missing part is skipped.
    /// </summary>
    private void LoadDocumentProperties()
    {
        XmlDocument document;
        if ((document = LoadPartDocument(EmbeddedStrings.GetString(-1351933057))) != null)
        {
            ReadProperties(document, idg.GetSharedCache(), false);
        }

        if ((document = LoadPartDocument(ProfileBase.FindKeyForValue(idf))) != null)
        {
            ReadProperties(document, idg.GetSharedCache(), true);
        }

        if ((document = LoadPartDocument(EmbeddedStrings.GetString(-1351933220))) != null)
        {
            ReadCustomProperties(document, idg.GetSharedCache());
        }
    }

    /// <summary>
    /// Returns null when idf has no part by that name; otherwise the part loaded into an
    /// XmlDocument with XmlResolver cleared.
    /// </summary>
    private XmlDocument LoadPartDocument(string partName)
    {
        if (idf.customProperties.ContainsKey(partName))
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(idf.OpenStream(partName));
            return xmlDocument;
        }
        return null;
    }

    /// <summary>
    /// Each child of the root whose local name and namespace DocumentProperties.FindProperty
    /// recognises is stored under its kind. The value is the child's first node's Value, or an
    /// empty string when the child has no nodes.
    /// </summary>
    private static void ReadProperties(XmlDocument document, MetadataBag properties, bool extended)
    {
        ResourceEntry entry;
        foreach (XmlNode childNode in document.DocumentElement.ChildNodes)
        {
            if ((entry = DocumentProperties.FindProperty(childNode.LocalName, childNode.NamespaceURI, extended)) != null)
            {
                properties.GetNames().Add(entry.GetEntryKind(), (childNode.FirstChild != null) ? childNode.FirstChild.Value : string.Empty);
            }
        }
    }

    /// <summary>
    /// Each custom property's first child element names its value type, and
    /// PrimitiveConverters.FindByName picks a converter for that name. The converted text is stored
    /// under the property's name attribute. Unknown types are skipped; a property with no child
    /// makes FirstChild null and throws NullReferenceException.
    /// </summary>
    private static void ReadCustomProperties(XmlDocument document, MetadataBag properties)
    {
        ValueBinding binding;
        foreach (XmlNode childNode in document.DocumentElement.ChildNodes)
        {
            if ((binding = PrimitiveConverters.FindByName(childNode.FirstChild.LocalName)) != null)
            {
                XmlNode valueNode = childNode.FirstChild.FirstChild;
                string value = (valueNode == null) ? string.Empty : valueNode.Value;
                string key = childNode.Attributes[EmbeddedStrings.GetString(-1352025810)].Value;
                properties.GetProperties().Add(key, binding.GetConverter()(value));
            }
        }
    }

    /// <summary>
    /// Only text that DataConvert.ContainsEscapeSequence flags is rebuilt; any other text is
    /// returned as the same instance.
    /// </summary>
    private static string DecodeEscapes(string text)
    {
        if (!DataConvert.ContainsEscapeSequence(text))
        {
            return text;
        }
        return UnescapeText(text);
    }

    /// <summary>
    /// Replaces each escape sequence with the character whose four hex digits sit at offsets 2 to
    /// 5. A sequence is seven characters long, since i advances by 6 and then by 1. Scanning stops
    /// once fewer than seven characters remain, and that tail is copied unchanged. Example: a
    /// sequence holding hex 0041 becomes 'A', and text shorter than seven characters is copied as
    /// is.
    /// </summary>
    private static string UnescapeText(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        int limit = text.Length - 6;
        int i = 0;
        while (i < limit)
        {
            if (DataConvert.IsEscapedAt(text, i))
            {
                stringBuilder.Append((char)int.Parse(text.Substring(i + 2, 4), NumberStyles.HexNumber));
                i += 6;
            }
            else
            {
                stringBuilder.Append(text[i]);
            }
            i++;
        }
        while (i < text.Length)
        {
            stringBuilder.Append(text[i]);
            i++;
        }
        return stringBuilder.ToString();
    }
}
