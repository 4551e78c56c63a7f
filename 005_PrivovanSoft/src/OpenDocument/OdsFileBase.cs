/*
 * Shared groundwork for reading and writing OpenDocument spreadsheet packages: fixed part paths
 * and namespace URIs, a four-by-three integer table built once in the static constructor, and
 * protected helpers. Sheet references travel as text such as "$Sheet1.$A$1:.$C$5".
 * CellReferenceFormatter builds that text from a CellRange, and CellReferenceParser splits it back
 * into a sheet name and two cell names by calling ReadQuotedPart and its own cell reader on one
 * shared position cursor. StyleKey, DimensionProperties, TableProperties and MasterPageKey
 * override Equals and GetHashCode together, so instances with equal contents compare and hash
 * alike. GetStyleFamilyName and ParseStyleFamily map the four style families to and from their
 * names.
 */
namespace OpenDocument;

using System;
using System.Text;
using Utc5yMlpOjMiMLrVZ3l;
using cyvera.Spreadsheet;

internal abstract partial class OdsFileBase : lmd9tLyNKRThbuhVIR8.pURCLryrx5PFuCEp2IT
{
    /// <summary>
    /// Package part paths, each starting with "/" as RootPath does.
    /// </summary>
    public const string ManifestPath = "/META-INF/manifest.xml";

    /// <summary>
    /// ManifestNamespace and MetaNamespace both begin with this prefix.
    /// </summary>
    public const string NamespacePrefix = "urn:oasis:names:tc:opendocument:xmlns:";

    public const string ManifestNamespace = "urn:oasis:names:tc:opendocument:xmlns:manifest:1.0";

    protected const string MetaNamespace = "urn:oasis:names:tc:opendocument:xmlns:meta:1.0";

    public const string MimeType = "application/vnd.oasis.opendocument.spreadsheet";

    public const string RootPath = "/";

    public const string ContentPath = "/content.xml";

    public const string StylesPath = "/styles.xml";

    public const string SettingsPath = "/settings.xml";

    public const string MetaPath = "/meta.xml";

    public const string MimeTypePath = "/mimetype";

    protected static int[,] PaperSizes;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected OdsFileBase(Vq68f2PDO3Yl2VJFIDE.DWxx4rPSxd9qtSCRWTf format, ExcelFile excelFile)
        : base(format, excelFile)
    {
        UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
    }

    /// <summary>
    /// Reads one name from text, starting at position, and advances position past it. Position is
    /// left on the unquoted separator that ended the read (not consumed), or at the end of text.
    /// Example with separator '.': for "'Bob''s'.A1" from index 0, the apostrophes at 0 and 7 open
    /// and close quoting, the pair at 4 and 5 yields one apostrophe, and the read stops at index 8,
    /// returning "Bob's".
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected static string ReadQuotedPart(string text, char separator, ref int position)
    {
        // At the end of text the result is empty rather than null, and position is left unchanged.
        if (position == text.Length)
        {
            return "";
        }

        // A single leading '$' is dropped from the name.
        if (text[position] == '$')
        {
            position++;
        }

        StringBuilder result = new System.Text.StringBuilder(text.Length);
        bool quoted = false;
        while (position < text.Length)
        {
            char current = text[position];
            // Apostrophes are never appended as read. An unquoted one opens quoting wherever it
            // appears. A quoted one either closes quoting or, when doubled, contributes one
            // apostrophe. A quoted apostrophe that is the last character changes nothing, and the
            // loop ends with quoting still open.
            if (current == '\'')
            {
                if (!quoted)
                {
                    quoted = true;
                }
                else if (position + 1 < text.Length)
                {
                    if (text[position + 1] != '\'')
                    {
                        quoted = false;
                    }
                    else
                    {
                        // Steps onto the second apostrophe of the pair so that the shared
                        // position++ below moves past both.
                        position++;
                        result.Append(text[position]);
                    }
                }
            }
            else
            {
                // Inside quotes the separator is ordinary text, so "'a.b'" read with '.' returns
                // "a.b".
                if (current == separator && !quoted)
                {
                    // Breaking here skips the position++ below, so the separator stays in place
                    // for the caller to consume.
                    break;
                }

                result.Append(current);
            }

            position++;
        }

        return result.ToString();
    }

    /// <summary>
    /// Gives the name used for each of the four style families; ParseStyleFamily is its inverse.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected static string GetStyleFamilyName(DKU1mMy5hccmBbNZ9QV family)
    {
        DKU1mMy5hccmBbNZ9QV value = family;
        switch (value)
        {
            case DKU1mMy5hccmBbNZ9QV.Table:
                return "table";
            case DKU1mMy5hccmBbNZ9QV.Column:
                return "table-column";
            case DKU1mMy5hccmBbNZ9QV.Row:
                return "table-row";
            case DKU1mMy5hccmBbNZ9QV.Cell:
                return "table-cell";
            default:
                // Any other value, including the -1 that ParseStyleFamily returns for unknown
                // names, ends in a SpreadsheetException.
                throw new SpreadsheetException("Error: Unknown style family type!");
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected static DKU1mMy5hccmBbNZ9QV ParseStyleFamily(string name)
    {
        string value;
        if ((value = name) != null)
        {
            switch (value)
            {
                case "table":
                    return DKU1mMy5hccmBbNZ9QV.Table;
                case "table-column":
                    return DKU1mMy5hccmBbNZ9QV.Column;
                case "table-row":
                    return DKU1mMy5hccmBbNZ9QV.Row;
                case "table-cell":
                    return DKU1mMy5hccmBbNZ9QV.Cell;
            }
        }

        // Null and unrecognised names do not throw. They yield -1 cast to the enum, which matches
        // none of the four families.
        return (DKU1mMy5hccmBbNZ9QV)(-1);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static OdsFileBase()
    {
        UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        // Four rows of three integers, filled once when the type is first used.
        PaperSizes = new int[4, 3]
        {
            {
                216, 279, 1
            },
            {
                297, 420, 8
            },
            {
                210, 297, 9
            },
            {
                148, 210, 11
            }
        };
    }
	
    /// <summary>
    /// Family is always set by the constructors. The other three parts may be null, and each null
    /// part counts as 0 in the hash and equals only another null.
    /// </summary>
    protected class StyleKey
    {
        public DKU1mMy5hccmBbNZ9QV Family;

        public CellStyle Style;

        public DimensionProperties Dimensions;

        public TableProperties Table;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StyleKey(DKU1mMy5hccmBbNZ9QV family)
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            Family = family;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private StyleKey(DKU1mMy5hccmBbNZ9QV family, CellStyle style, DimensionProperties dimensions, TableProperties table)
            : this(family)
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            Style = style;
            Dimensions = dimensions;
            Table = table;
        }

        /// <summary>
        /// Cell style keys carry only a CellStyle, with the dimension and table parts left null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StyleKey(CellStyle style)
            : this(DKU1mMy5hccmBbNZ9QV.Cell, style, null, null)
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Style contributes the hash of its yelhFiO2CY() result, not of the CellStyle itself.
            // This matches Equals, which compares those results, so distinct CellStyle objects
            // giving equal results make equal keys.
            return (int)Family ^ ((Style == null) ? 0 : Style.yelhFiO2CY().GetHashCode()) ^ ((Dimensions == null) ? 0 : Dimensions.GetHashCode()) ^ ((Table == null) ? 0 : Table.GetHashCode());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // Style passes when both references are the same (including both null), or when both
            // are non-null with equal yelhFiO2CY() results. Dimensions and Table use
            // object.Equals, which treats two nulls as equal.
            if (!(obj is StyleKey other) || Family != other.Family || ((object)Style != (object)other.Style && (Style == null || other.Style == null || !object.Equals(Style.yelhFiO2CY(), other.Style.yelhFiO2CY()))) || !object.Equals(Dimensions, other.Dimensions))
            {
                return false;
            }

            return object.Equals(Table, other.Table);
        }
    }

    /// <summary>
    /// A value-equal pair of a size and an optimal-size flag; a null Size hashes as 0.
    /// </summary>
    protected class DimensionProperties
    {
        public ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC Size;

        public bool UseOptimalSize;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DimensionProperties()
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DimensionProperties(ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC size, bool useOptimalSize)
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            Size = size;
            UseOptimalSize = useOptimalSize;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return ((Size == null) ? 0 : Size.GetHashCode()) ^ UseOptimalSize.GetHashCode();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (!(obj is DimensionProperties other))
            {
                return false;
            }

            return object.Equals(Size, other.Size) && UseOptimalSize == other.UseOptimalSize;
        }
    }

    /// <summary>
    /// Display starts true in the public constructor. Two instances are equal when the master page
    /// names match by string value and Display agrees.
    /// </summary>
    protected class TableProperties
    {
        public string MasterPageName;

        public bool Display;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TableProperties()
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            Display = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private TableProperties(string masterPageName, bool display)
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            Display = true;
            MasterPageName = masterPageName;
            Display = display;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return ((MasterPageName == null) ? 0 : MasterPageName.GetHashCode()) ^ Display.GetHashCode();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (!(obj is TableProperties other))
            {
                return false;
            }

            return MasterPageName == other.MasterPageName && Display == other.Display;
        }
    }

    /// <summary>
    /// Equal when Name matches by string value and HeaderFooter matches by object.Equals; a null
    /// part hashes as 0.
    /// </summary>
    protected class MasterPageKey
    {
        public string Name;

        public SheetHeaderFooter HeaderFooter;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return ((Name == null) ? 0 : Name.GetHashCode()) ^ ((HeaderFooter == null) ? 0 : HeaderFooter.GetHashCode());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (!(obj is MasterPageKey other))
            {
                return false;
            }

            if (Name != other.Name)
            {
                return false;
            }

            return object.Equals(HeaderFooter, other.HeaderFooter);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MasterPageKey()
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }
    }

    protected static class CellReferenceFormatter
    {
        /// <summary>
        /// Returns the name unchanged when every character is a letter or digit, an empty name
        /// included. Otherwise it wraps the name in apostrophes and doubles each inner apostrophe,
        /// so "My Sheet" becomes "'My Sheet'" and "Bob's" becomes "'Bob''s'". ReadQuotedPart turns
        /// either back into the plain name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string QuoteSheetName(string name)
        {
            bool needsQuotes = false;
            string text = name;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (!char.IsLetterOrDigit(ch))
                {
                    needsQuotes = true;
                    break;
                }
            }

            if (!needsQuotes)
            {
                return name;
            }

            StringBuilder result = new StringBuilder(name.Length * 2);
            result.Append('\'');
            for (int index = 0; index < name.Length; index++)
            {
                char current = name[index];
                if (current == '\'')
                {
                    result.Append('\'');
                }

                result.Append(current);
            }

            result.Append('\'');
            return result.ToString();
        }

        /// <summary>
        /// Joins the quoted sheet name, a '.', the column name and the row name without '$'
        /// markers. For example, with column name B and row name 3 the result is "Sheet1.B3" or
        /// "'My Sheet'.B3".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatCellAddress(string sheetName, AnchorCell cell)
        {
            return QuoteSheetName(sheetName) + "." + ExcelColumnCollection.ColumnIndexToName(cell.Column.Index) + ExcelRowCollection.RowIndexToName(cell.Row.Index);
        }

        /// <summary>
        /// Returns two absolute references: element 0 is only the range's last cell, and element 1
        /// is the whole range. For A1:C5 on sheet Data the results are "$Data.$C$5" and
        /// "$Data.$A$1:.$C$5". For a one-cell range, element 1 is just "$Data.$A$1".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string[] FormatRangeAddresses(CellRange range)
        {
            string sheet = string.Concat('$', QuoteSheetName(range.Parent.Name), '.');
            string first = string.Concat('$', ExcelColumnCollection.ColumnIndexToName(range.FirstColumnIndex), '$', ExcelRowCollection.RowIndexToName(range.FirstRowIndex));
            // last gets the same "$column$row" form as first, so the first == last test below
            // detects a one-cell range.
            string[] parts = new string[4] { "$", null, null, null };
            parts[1] = ExcelColumnCollection.ColumnIndexToName(range.LastColumnIndex);
            parts[2] = "$";
            parts[3] = ExcelRowCollection.RowIndexToName(range.LastRowIndex);
            string last = string.Concat(parts);
            return new string[2]
            {
                sheet + last,
                sheet + first + ((first == last) ? "" : (":." + last))
            };
        }
    }

    /// <summary>
    /// Splits a reference into sheet name, first cell and last cell inside the constructor. It
    /// walks text with one position field shared by ReadSheetName and ReadCell; the properties only
    /// return what was stored.
    /// </summary>
    protected class CellReferenceParser
    {
        private string sheetName;

        private string firstCell;

        private string lastCell;

        private int position;

        private string text;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CellReferenceParser(string reference)
            : this(reference, '.')
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }

        /// <summary>
        /// The four reads must run in this order on the shared position. For "$Sheet1.$A$1:.$C$5",
        /// the sheet read drops '$' and stops at the first '.', giving "Sheet1". ReadCell skips
        /// that '.', collects "A1" and consumes ':'. The second sheet read meets '.' at once and
        /// returns "", which is discarded. The last ReadCell gives "C5".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CellReferenceParser(string reference, char separator)
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            text = reference;
            // Text with no unquoted separator, such as "A1", is read entirely as the sheet name,
            // and both cells come back null.
            sheetName = ReadSheetName(separator);
            firstCell = ReadCell(separator);
            ReadSheetName(separator);
            lastCell = ReadCell(separator);
        }

        public string SheetName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return sheetName;
            }
        }

        public string FirstCell
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return firstCell;
            }
        }

        public string LastCell
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // For a single-cell reference such as "Sheet1.A1", the second ReadCell starts at
                // the end and stores null, so LastCell falls back to FirstCell.
                if (lastCell != null)
                {
                    return lastCell;
                }

                return firstCell;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ReadSheetName(char separator)
        {
            return ReadQuotedPart(text, separator, ref position);
        }

        /// <summary>
        /// Returns null only when already at the end of text. Otherwise it drops '$' characters and
        /// stops after the first '.' or ':', whatever separator was passed. For example, "$A$1:"
        /// yields "A1" with the ':' consumed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ReadCell(char separator)
        {
            if (position == text.Length)
            {
                return null;
            }

            // Only one leading separator is skipped: the one ReadQuotedPart left in place.
            if (text[position] == separator)
            {
                position++;
            }

            StringBuilder cell = new StringBuilder(4);
            while (position < text.Length)
            {
                char current = text[position];
                if (current == '.' || current == ':')
                {
                    position++;
                    break;
                }

                if (current != '$')
                {
                    cell.Append(current);
                }

                position++;
            }

            return cell.ToString();
        }
    }
}
