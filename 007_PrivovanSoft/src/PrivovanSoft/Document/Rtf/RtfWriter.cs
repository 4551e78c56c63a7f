/*
 * Turns a DocumentCore into RTF text. SaveDocument walks the sections, blocks, inlines, tables,
 * shapes and styles, and each element writer appends control words and escaped text to the
 * StringBuilder currently held in m_str. While the body is written, fonts, colors, revision
 * authors and list formats are registered in dictionaries that hand out the numbers the body
 * refers to. The font, color, author, style and list tables are built from those dictionaries only
 * afterwards. SaveDocument therefore fills four separate buffers and joins them in RTF order at
 * the end. The low-level Write overloads share the prev_control flag, and move revisions, comment
 * references and vertical table merges keep running state across calls, so elements must be
 * written in document order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.CustomMarkups;
using ss = PrivovanSoft.Document.Tables;
using numberFormat = PrivovanSoft.Document.NumberFormatString;
using TrailingCharacter = PrivovanSoft.Document.ListTrailingCharacter;
using stz = System.Text.Encoding;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Pagination;
using PrivovanSoft.Document.Rtf;
using Point = PrivovanSoft.Document.Drawing.Point;
using Size = PrivovanSoft.Document.Drawing.Size;

namespace PrivovanSoft.Document.Rtf
{
    /// <summary>
    /// Writer for one RTF save. The constructor creates the index dictionaries empty and
    /// SaveDocument fills them while it writes. Every method below appends to m_str, never to the
    /// output stream, so the order in which SaveDocument swaps buffers decides where each piece
    /// lands in the file.
    /// </summary>
    class RtfWriter : IDocumentWriter
    {
        /// <summary>
        /// The document being saved, set by SaveDocument before any writing. The body, defaults,
        /// metadata and the shape and table layout helpers read it, and WriteMetadata also changes
        /// its custom properties.
        /// </summary>
        private DocumentCore m_document;

        /// <summary>
        /// Target encoding from the save options. Its CodePage is declared in \ansicpg, WriteTxt
        /// converts names and metadata into it byte by byte, and the final StreamWriter uses it
        /// too, so the declaration and the escaped bytes agree.
        /// </summary>
        private Encoding dst_encoding;
        /// <summary>
        /// Save options cast to RtfSaveOptions. WriteImg reads the embedded image format and JPEG
        /// quality from them, and WriteBody reads CalculateListItems.
        /// </summary>
        private RtfSaveOptions dst_saveOptions;
        /// <summary>
        /// Buffer that every writer appends to. SaveDocument points it at four different
        /// StringBuilders in turn and never writes to the stream until all four are complete.
        /// </summary>
        private StringBuilder m_str;

        /// <summary>
        /// true - означает, что предыдущим символом записан управляющий символ.
        /// </summary>
        private bool prev_control;

        /// <summary>
        /// A dictionary with all used fonts during writing.
        /// </summary>
        private Dictionary<string, int> m_dictFonts;
        /// <summary>
        /// A dictionary with all used colors during writing.
        /// </summary>
        private Dictionary<Color, int> m_dictColors;
        /// <summary>
        /// A dictionary with all used named styles during writing.
        /// </summary>
        private Dictionary<Style, int> m_dictStyles;
        /// <summary>
        /// A list with all unique list formats referenced by paragraphs.
        /// </summary>
        private List<ListFormat> m_dictLists;
        /// <summary>
        /// A dictionary with all revision authors used during writing.
        /// </summary>
        private Dictionary<string, int> m_dictAuthors;
        /// <summary>Active revision group (linked movement).</summary>
        private RevisionGroup m_activeRevisionGroup;
        /// <summary>Generated identifiers for revision groups.</summary>
        private Dictionary<RevisionGroup, string> m_dictRevisionGroupIds;
        /// <summary>Dictionary used for indexing comments written to a file.</summary>
        private Dictionary<Comment, int> m_dictComments;

        /// <summary>
        /// Prefixes of the custom geometry vertex and segment strings. Each is followed by the
        /// element count and then the entries, all joined with semicolons, as built in
        /// Write(ShapeBase).
        /// </summary>
        private const string rtfShapeVertices = "8;";
        private const string rtfShapeSegments = "2;";
        /// <summary>
        /// Format of one vertex entry: a semicolon, then the X and Y coordinates in EMU inside
        /// parentheses. For example, (12700, 25400) gives ";(12700,25400)".
        /// </summary>
        private const string rtfShapeVertexPoint = ";({0},{1})";
        /// <summary>
        /// Segment codes appended once per path element or per path. The RTF shape reader gives
        /// them their meaning; this writer only concatenates them in element order.
        /// </summary>
        private const string rtfShapeLineMoveTo = ";16384";
        private const string rtfShapeLineLineTo = ";1";
        private const string rtfShapeLineCurveTo = ";8193";
        private const string rtfShapeLineEnd = ";24577";
        private const string rtfShapePathEnd = ";32768";

        /// <summary>
        /// Starts with no control word pending and all lookup tables empty. Font numbering will
        /// begin at 0 and the other tables at 1.
        /// </summary>
        public RtfWriter()
        {
            this.prev_control = false;

            m_dictFonts = new Dictionary<string, int>();
            m_dictAuthors = new Dictionary<string, int>();
            m_dictColors = new Dictionary<Color, int>();
            m_dictStyles = new Dictionary<Style, int>();
            m_dictLists = new List<ListFormat>();
            m_dictRevisionGroupIds = new Dictionary<RevisionGroup, string>();
            m_dictComments = new Dictionary<Comment, int>();
        }
        #region THELPERS!!!
        /// <summary>
        /// Returns the lowercase hex digit for a value from 0 to 15: below 10 it adds 0x30 ('0'),
        /// otherwise 0x57, so 10 maps to 0x61 ('a') and 15 to 'f'. Every caller masks with &amp; 15
        /// first, so larger values never reach it.
        /// </summary>
        public static char ToHex(int a)
        {
            return (char)(a + (a < 10 ? 0x30 : 0x57));
        }
        #endregion
        #region PRINTERS
        /// <summary>
        /// Appends CR LF to keep the output readable. It clears prev_control because the line break
        /// already ends a preceding control word, so no extra space is needed before the following
        /// text.
        /// </summary>
        private void Write()
        {
            this.prev_control = false;

            this.m_str.Append('\r');
            this.m_str.Append('\n');
        }
        private void Write(char a)
        {
            this.prev_control = false;
            this.m_str.Append(a);
        }
        /// <summary>
        /// Writes a byte as an RTF hex escape \'hh using only the low eight bits. For example, 233
        /// (0xE9) gives \'e9, while 300 keeps only 0x2C and gives \'2c. It counts as text, so
        /// prev_control is cleared.
        /// </summary>
        private void Write(int a)
        {
            this.prev_control = false;
            this.m_str.Append('\\');
            this.m_str.Append('\'');
            this.m_str.Append(RtfWriter.ToHex((a >> 4) & 15));
            this.m_str.Append(RtfWriter.ToHex((a >> 0) & 15));
        }
        /// <summary>
        /// Writes a bare control word: a backslash and the name. It sets prev_control, so the next
        /// text run starts with a delimiting space. Passing "*" produces the \* marker that opens
        /// ignorable destinations.
        /// </summary>
        private void Write(string a)
        {
            this.prev_control = true;

            this.m_str.Append('\\');
            this.m_str.Append(a);
        }
        /// <summary>
        /// Writes a toggle control word with 1 or 0 appended. For example, ("b", false) gives \b0,
        /// which switches an inherited bold off.
        /// </summary>
        private void Write(string a, bool b)
        {
            this.prev_control = true;

            this.m_str.Append('\\');
            this.m_str.Append(a);
            this.m_str.Append(b ? '1' : '0');
        }
        /// <summary>
        /// Writes a control word with an integer parameter appended in invariant digits. For
        /// example, ("fs", 24) gives \fs24, and a negative value keeps its sign, as in \sl-240.
        /// </summary>
        private void Write(string a, int b)
        {
            this.prev_control = true;

            this.m_str.Append('\\');
            this.m_str.Append(a);
            this.m_str.Append(b.ToString());
        }
        /// <summary>
        /// Converts a length to twips, truncating toward zero, and appends it as the parameter. For
        /// example, 12 points gives 240, so ("sb", 12, Point) writes \sb240. Passing
        /// LengthUnit.Twip leaves an already-converted value unchanged.
        /// </summary>
        private void Write(string a, double b, LengthUnit unit)
        {
            this.prev_control = true;

            this.m_str.Append('\\');
            this.m_str.Append(a);
            
            var int32 = (int) LengthUnitConverter.Convert(b, unit, LengthUnit.Twip);

            this.m_str.Append(int32);
        }
        private void Write(char[] a)
        {
            int i, c;

            // An empty array writes nothing, not even the delimiter space, so an empty run leaves
            // the previous control word to be closed by the next output.
            if (a.Length == 0)
                return;

            if (this.prev_control)
                this.Write(' ');

            for (i = 0; i < a.Length; i++)
            {
                c = a[i];

                // This branch covers the printable ASCII range 0x20 to 0x7F. Only the three RTF
                // special characters need a preceding backslash.
                if (c >= 0x20 && c < 0x80)
                {
                    switch (c)
                    {
                        case '\\':
                        case '{':
                        case '}':
                            this.m_str.Append('\\');
                            break;
                        default:
                            break;
                    }
                    this.m_str.Append((char)c);
                }
                else if (c <= 0xFF)
                {
                    if (0xA0 == c)
                    {
                        this.Write("u", c);
                        this.Write((char)'?');
                    }
                    else
                    {
                        this.Write(c);
                    }
                }
                else
                {
                    this.Write("u", (int)(c > 0x7FFF ? c - 0x10000 : c));
                    this.Write((char)'?');
                }
            }
        }
        /// <summary>
        /// Convenience wrapper that escapes a string through Write(char[]). It is used for body
        /// text, field instructions, bookmark names and similar content.
        /// </summary>
        private void WriteText(string a)
        {
            this.Write(a.ToCharArray());
        }
        /// <summary>
        /// Writes text converted to the target code page rather than as Unicode escapes. It is used
        /// for the font, style, author and metadata tables. The characters are first encoded as
        /// UTF-16 and then converted with Encoding.Convert, and each resulting byte is emitted on
        /// its own.
        /// </summary>
        private void WriteTxt(char[] a)
        {
            int i, c;
            byte[] sl = stz.Unicode.GetBytes(a);
            byte[] encodedBytes = stz.Convert(stz.Unicode, this.dst_encoding, sl);

            int len = encodedBytes.Length;

            if (len == 0)
                return;

            if (this.prev_control)
                this.Write(' ');

            for (i = 0; i < len; i++)
            {
                c = encodedBytes[i];

                // Bytes outside printable ASCII, and the three RTF special characters 0x5C '\',
                // 0x7B '{' and 0x7D '}', become \'hh escapes. Everything else is appended as a
                // plain character. A multi-byte code page character therefore becomes several
                // consecutive escapes.
                if (c >= 0x80 || c < 0x20 || 0x5C == c || 0x7B == c || 0x7D == c)
                {
                    this.Write((int)c);
                }
                else
                {
                    this.m_str.Append((char)c);
                }
            }
        }
        private void WriteTxt(string a)
        {
            this.WriteTxt(a.ToCharArray());
        }
        /// <summary>
        /// Appends raw hex digits with no escape prefix or separators. For example, bytes 0x89 0x50
        /// give "8950". It is used only for picture payloads, which WriteImg starts with a space
        /// after the blip keyword.
        /// </summary>
        private void Write(byte[] a)
        {
            int i;

            for (i = 0; i < a.Length; i++)
            {
                this.m_str.Append(ToHex((a[i] >> 4) & 15));
                this.m_str.Append(ToHex((a[i] >> 0) & 15));
            }
        }
        #endregion
        #region TOOL_FUNCTIONS
        /// <summary>
        /// Returns the \f number for a font name, adding the name on first use. Numbers start at 0
        /// and follow first-use order, so the first font seen becomes \f0. Names are matched
        /// exactly, so different spellings get separate entries.
        /// </summary>
        private int CalculateFontIndex(string font_name)
        {
            int id;

            if (!this.m_dictFonts.TryGetValue(font_name, out id))
            {
                id = this.m_dictFonts.Count;
                this.m_dictFonts[font_name] = id;
            }

            return id;
        }
        /// <summary>
        /// Returns the color table index. Auto and empty colors map to 0, which is the empty first
        /// entry that WriteColorTable writes with a bare ';'. Real colors are numbered from 1 in
        /// first-use order, and repeats reuse their number.
        /// </summary>
        private int CalculateColorIndex(Color a)
        {
            int id;

            if (a.IsAuto || a.IsEmpty)
                return 0;

            if (!this.m_dictColors.TryGetValue(a, out id))
            {
                id = this.m_dictColors.Count + 1;
                this.m_dictColors[a] = id;
            }
            return id;
        }
        /// <summary>
        /// Returns the revision author index, numbered from 1 in first-use order. WriteAuthorTable
        /// fills slot 0 with a fixed entry, so these numbers line up with the table positions.
        /// </summary>
        private int CalculateAuthorIndex(string name)
        {
            int authorIndex;

            if (!this.m_dictAuthors.TryGetValue(name, out authorIndex))
            {
                authorIndex = this.m_dictAuthors.Count + 1;
                this.m_dictAuthors[name] = authorIndex;
            }

            return authorIndex;
        }
        #endregion
        #region WRITE_EACH_ELEMENT
        /// <summary>
        /// Writes one border: the style keyword, then the width, color and spacing. Some styles
        /// share a keyword (for example, DotDash and DashDotStroked both give \brdrdashd), and
        /// styles not listed here, such as NotDefined, write no style keyword at all.
        /// </summary>
        private void Write(SingleBorder a)
        {
            switch (a.Style)
            {
                case BorderStyle.Nil: this.Write(@"brdrnil"); break;
                case BorderStyle.None: this.Write(@"brdrnone"); break;
                case BorderStyle.Single: this.Write(@"brdrs"); break;
                case BorderStyle.Double: this.Write(@"brdrdb"); break;
                case BorderStyle.Triple: this.Write(@"brdrtriple"); break;
                case BorderStyle.Dotted: this.Write(@"brdrdot"); break;
                case BorderStyle.Dashed: this.Write(@"brdrdash"); break;
                case BorderStyle.DotDash: this.Write(@"brdrdashd"); break;
                case BorderStyle.DotDotDash: this.Write(@"brdrdashdd"); break;
                case BorderStyle.DashDotStroked: this.Write(@"brdrdashd"); break;
                case BorderStyle.DashSmallGap: this.Write(@"brdrdash"); break;
                case BorderStyle.Inset: this.Write(@"brdrinset"); break;
                case BorderStyle.Outset: this.Write(@"brdroutset"); break;
                case BorderStyle.Thick: this.Write(@"brdrth"); break;
                case BorderStyle.ThickThinLargeGap: this.Write(@"brdrtnthlg"); break;
                case BorderStyle.ThickThinMediumGap: this.Write(@"brdrtnthmg"); break;
                case BorderStyle.ThickThinSmallGap: this.Write(@"brdrtnthsg"); break;
                case BorderStyle.ThinThickLargeGap: this.Write(@"brdrthtnlg"); break;
                case BorderStyle.ThinThickMediumGap: this.Write(@"brdrthtnmg"); break;
                case BorderStyle.ThinThickSmallGap: this.Write(@"brdrthtnsg"); break;
                case BorderStyle.ThinThickThinLargeGap: this.Write(@"brdrthtnthlg"); break;
                case BorderStyle.ThinThickThinMediumGap: this.Write(@"brdrthtnthmg"); break;
                case BorderStyle.ThinThickThinSmallGap: this.Write(@"brdrthtnthsg"); break;
                case BorderStyle.Emboss3D: this.Write(@"brdremboss"); break;
                case BorderStyle.Engrave3D: this.Write(@"brdrengrave"); break;
                case BorderStyle.Wave: this.Write(@"brdrwavy"); break;
                case BorderStyle.DoubleWave: this.Write(@"brdrwavydb"); break;
            }

            // Width and spacing are given in points and written in twips only when positive, so
            // 0.5 points gives \brdrw10, and a zero width is omitted.
            if (a.Width > 0)
            {
                this.Write(@"brdrw", a.Width, LengthUnit.Point);
            }

            if (!a.Color.IsEmpty)
            {
                this.Write(@"brdrcf", CalculateColorIndex(a.Color));
            }

            if (a.Spacing > 0)
            {
                this.Write(@"brdrsp", a.Spacing, LengthUnit.Point);
            }
        }
        /// <summary>
        /// Writes table-level properties. It is used once per row definition with conditionalFormat
        /// false, and from the style table with true for a table style and each of its conditional
        /// formats. The conditional form skips autofit, style options and floating position, and
        /// adds the band sizes.
        /// </summary>
        private void Write(ss.TableFormat a, bool conditionalFormat)
        {
            // If the table has a style then set that style
            if (a.Style != null)
                this.Write(@"ts", this.m_dictStyles[a.Style]);

            // Left alignment is the RTF default, so only center and right write a keyword.
            switch (a.Alignment)
            {
                case HorizontalAlignment.Center:
                    this.Write(@"trqc");
                    break;
                case HorizontalAlignment.Right:
                    this.Write(@"trqr");
                    break;
            }

            // Write the table background color
            var c = a.BackgroundColor;
            if (!c.IsEmpty)
                this.Write(@"trcbpat", CalculateColorIndex(c));

            // Padding sides are written only when not zero. Each one is preceded by its unit flag
            // 3, which marks the following value as twips. For example, 5.4 points of left padding
            // gives \trpaddfl3\trpaddl108.
            var p = a.DefaultCellPadding;
            if (p.Left != 0)
            {
                this.Write(@"trpaddfl", 3);
                this.Write(@"trpaddl", p.Left, LengthUnit.Point);
            }

            if (p.Top != 0)
            {
                this.Write(@"trpaddft", 3);
                this.Write(@"trpaddt", p.Top, LengthUnit.Point);
            }

            if (p.Right != 0)
            {
                this.Write(@"trpaddfr", 3);
                this.Write(@"trpaddr", p.Right, LengthUnit.Point);
            }

            if (p.Bottom != 0)
            {
                this.Write(@"trpaddfb", 3);
                this.Write(@"trpaddb", p.Bottom, LengthUnit.Point);
            }

            // A single spacing value applies to all four sides, with the same twips unit flag on
            // each side. A null or zero spacing writes nothing.
            var space = a.DefaultCellSpacing;
            if (space != null && space.Value != 0)
            {
                this.Write(@"trspdfl", 3);
                this.Write(@"trspdft", 3);
                this.Write(@"trspdfr", 3);
                this.Write(@"trspdfb", 3);
                this.Write(@"trspdl", space.Value, LengthUnit.Point);
                this.Write(@"trspdt", space.Value, LengthUnit.Point);
                this.Write(@"trspdr", space.Value, LengthUnit.Point);
                this.Write(@"trspdb", space.Value, LengthUnit.Point);
            }

            // Control the position of the table relative to its indentation from the left margin
            this.Write(@"trleft", a.IndentFromLeft, LengthUnit.Point);
            this.Write(@"trftsWidthA", 3);

            // Sets the width unit from the preferred width. Points are written in twips,
            // percentages in fiftieths of a percent (75% gives \trwWidth3750), and any other unit
            // writes only the auto flag 1 with no width.
            var width = a.PreferredWidth;
            switch (width.Unit)
            {
                case ss.TableWidthUnit.Point:
                    this.Write(@"trftsWidthA", 3);
                    this.Write(@"trwWidth", width.Value, LengthUnit.Point);
                    break;
                case ss.TableWidthUnit.Percentage:
                    this.Write(@"trftsWidthA", 2);
                    this.Write(@"trwWidth", (int)(width.Value * 50));
                    break;
                default: // Table.AutomaticWidth
                    this.Write(@"trftsWidthA", 1);
                    break;
            }

            // Row-level settings that a style entry must not carry: autofit, the band switches and
            // floating placement.
            if (!conditionalFormat)
            {
                //Allow resizing of table by Autofit
                if (a.AutomaticallyResizeToFitContents)
                    this.Write(@"trautofit", 1);

                // Write the style options
                var opt = a.StyleOptions;
                // Each style option maps to one keyword exactly as listed. The four edge options
                // write their keyword when set, and the two banding options write theirs when
                // clear.
                if ((opt & ss.TableStyleOptions.FirstRow) == ss.TableStyleOptions.FirstRow)
                    this.Write(@"nofirstrowband");

                if ((opt & ss.TableStyleOptions.LastRow) == ss.TableStyleOptions.LastRow)
                    this.Write(@"nolastrowband");

                if ((opt & ss.TableStyleOptions.FirstColumn) == ss.TableStyleOptions.FirstColumn)
                    this.Write(@"nofirstcolband");

                if ((opt & ss.TableStyleOptions.LastColumn) == ss.TableStyleOptions.LastColumn)
                    this.Write(@"nolastcolband");

                if (!((opt & ss.TableStyleOptions.BandedRows) == ss.TableStyleOptions.BandedRows))
                    this.Write(@"noband");

                if (!((opt & ss.TableStyleOptions.BandedColumns) == ss.TableStyleOptions.BandedColumns))
                    this.Write(@"noflband");

                // Set Table as Floating
                if (a.Resolving is ss.Table && ((a.Resolving as ss.Table).Positioning.IsFloating))
                {
                    ss.FloatingTablePositioning positioning = (a.Resolving as ss.Table).Positioning;
                    
                    this.Write(@"tdfrmtxtLeft", positioning.DistanceFromText.Left, LengthUnit.Point);
                    this.Write(@"tdfrmtxtTop", positioning.DistanceFromText.Top, LengthUnit.Point);
                    this.Write(@"tdfrmtxtRight", positioning.DistanceFromText.Right, LengthUnit.Point);
                    this.Write(@"tdfrmtxtBottom", positioning.DistanceFromText.Bottom, LengthUnit.Point);

                    HorizontalPosition htz = positioning.HorizontalPosition;
                    switch (htz.RelativeTo)
                    {
                        case HorizontalPositionAnchor.Margin:
                            this.Write(@"tposxmargin");
                            break;
                        case HorizontalPositionAnchor.Page:
                            this.Write(@"tposxpage");
                            break;
                    }

                    htz = positioning.HorizontalPosition;
                    switch (htz.PositionType)
                    {
                        case HorizontalPositionType.Absolute:
                            htz = positioning.HorizontalPosition;
                            // A negative absolute offset uses the separate neg keyword with the
                            // magnitude. For example, -36 points gives \tposnegx720, while +36
                            // gives \tposx720.
                            if (htz.Value < 0)
                            {
                                htz = positioning.HorizontalPosition;
                                this.Write(@"tposnegx", -htz.Value, LengthUnit.Point);
                            }
                            else
                            {
                                htz = positioning.HorizontalPosition;
                                this.Write(@"tposx", htz.Value, LengthUnit.Point);
                            }
                            break;
                        case HorizontalPositionType.Center:
                            this.Write(@"tposxc");
                            break;
                        case HorizontalPositionType.Outside:
                            this.Write(@"tposxo");
                            break;
                        case HorizontalPositionType.Right:
                            this.Write(@"tposxr");
                            break;
                        case HorizontalPositionType.Inside:
                            this.Write(@"tposxi");
                            break;
                        case HorizontalPositionType.Left:
                            this.Write(@"tposxl");
                            break;
                    }

                    var vp = positioning.VerticalPosition;
                    switch (vp.RelativeTo)
                    {
                        case VerticalPositionAnchor.Page:
                            this.Write(@"tposypage");
                            break;
                        case VerticalPositionAnchor.Paragraph:
                            this.Write(@"tposypara");
                            break;
                    }

                    vp = positioning.VerticalPosition;
                    switch (vp.PositionType)
                    {
                        case VerticalPositionType.Absolute:
                            vp = positioning.VerticalPosition;
                            if (vp.Value < 0)
                            {
                                vp = positioning.VerticalPosition;
                                this.Write(@"tposnegy", -vp.Value, LengthUnit.Point);
                            }
                            else
                            {
                                vp = positioning.VerticalPosition;
                                this.Write(@"tposy", vp.Value, LengthUnit.Point);
                            }
                            break;
                        case VerticalPositionType.Top:
                            this.Write(@"tposyt");
                            break;
                        case VerticalPositionType.Center:
                            this.Write(@"tposyc");
                            break;
                        case VerticalPositionType.Bottom:
                            this.Write(@"tposyb");
                            break;
                        case VerticalPositionType.Inside:
                            this.Write(@"tposyil");
                            break;
                        case VerticalPositionType.Outside:
                            this.Write(@"tposyout");
                            break;
                    }
                }
            }

            // Write the borders
            foreach (var type in a.Borders.SupportedBorderTypes)
            {
                var border = a.Borders.GetInheritedBorder(type);
                if (border != null && border.Value.Style != BorderStyle.Nil)
                {
                    switch (type)
                    {
                        case SingleBorderType.Top:
                            Write("trbrdrt");
                            break;
                        case SingleBorderType.Bottom:
                            Write("trbrdrb");
                            break;
                        case SingleBorderType.Left:
                            Write("trbrdrl");
                            break;
                        case SingleBorderType.Right:
                            Write("trbrdrr");
                            break;
                        case SingleBorderType.InsideHorizontal:
                            Write("trbrdrh");
                            break;
                        case SingleBorderType.InsideVertical:
                            Write("trbrdrv");
                            break;
                    }
                    this.Write(border.Value);
                }
            }

            // Style entries carry their band sizes here. The row writer writes the table's own
            // band sizes separately after this call.
            if (conditionalFormat)
            {
                this.Write(@"tscbandhorzodd", a.ColumnBandSize);
                this.Write(@"tscbandhorzeven", a.RowBandSize);
            }
        }
        /// <summary>
        /// Writes row properties. An Exact height is written as a negative \trrh, so 20 points
        /// exact gives \trrh-400, while AtLeast gives \trrh400. Any other rule writes no height.
        /// </summary>
        private void Write(ss.TableRowFormat a)
        {
            if (!a.AllowBreakAcrossPages)
                this.Write(@"trkeep");

            var h = a.Height;
            switch (h.Rule)
            {
                case HeightRule.AtLeast:
                    this.Write(@"trrh", h.Value, LengthUnit.Point);
                    break;
                case HeightRule.Exact:
                    this.Write(@"trrh", -h.Value, LengthUnit.Point);
                    break;
            }

            if (a.RepeatOnEachPage)
                this.Write(@"trhdr");
        }
        /// <summary>
        /// Writes cell properties. In style entries (conditionalFormat true) the \tsc… variants are
        /// used and unset values are left out. In real cells (false) some values are always written
        /// so that no neighbour's setting carries over.
        /// </summary>
        private void Write(ss.TableCellFormat a, bool conditionalFormat)
        {
            var c = a.BackgroundColor;
            if (!c.IsEmpty)
            {
                if (conditionalFormat)
                    this.Write(@"tscellcbpat", CalculateColorIndex(c));
                else
                    this.Write(@"clcbpat", CalculateColorIndex(c));
            }
            else if (!conditionalFormat)
                this.Write(@"clcbpatraw");
            
            if (a.FitText)
                this.Write(@"clFitText");

            var p = a.Padding;
            
            // Each side is written only when not zero. The twips unit flag 3 follows the value,
            // and this block writes in top, left, right, bottom order.
            if (conditionalFormat)
            {
                if (p.Top != 0)
                {
                    this.Write(@"tscellpaddt", p.Top, LengthUnit.Point);
                    this.Write(@"tscellpaddft", 3);
                }
                if (p.Left != 0)
                {
                    this.Write(@"tscellpaddl", p.Left, LengthUnit.Point);
                    this.Write(@"tscellpaddfl", 3);
                }
                if (p.Right != 0)
                {
                    this.Write(@"tscellpaddr", p.Right, LengthUnit.Point);
                    this.Write(@"tscellpaddfr", 3);
                }
                if (p.Bottom != 0)
                {
                    this.Write(@"tscellpaddb", p.Bottom, LengthUnit.Point);
                    this.Write(@"tscellpaddfb", 3);
                }
            }
            else
            {
                if (p.Top != 0)
                {
                    this.Write(@"clpadt", p.Top, LengthUnit.Point);
                    this.Write(@"clpadft", 3);
                }
                if (p.Left != 0)
                {
                    this.Write(@"clpadl", p.Left, LengthUnit.Point);
                    this.Write(@"clpadfl", 3);
                }
                if (p.Right != 0)
                {
                    this.Write(@"clpadr", p.Right, LengthUnit.Point);
                    this.Write(@"clpadfr", 3);
                }
                if (p.Bottom != 0)
                {
                    this.Write(@"clpadb", p.Bottom, LengthUnit.Point);
                    this.Write(@"clpadfb", 3);
                }
            }

            // Same unit mapping as the table width: points become twips, percentages are
            // multiplied by 50, and anything else is auto.
            var width = a.PreferredWidth;
            switch (width.Unit)
            {
                case ss.TableWidthUnit.Point:
                    this.Write(@"clftsWidth", 3);
                    this.Write(@"clwWidth", width.Value, LengthUnit.Point);
                    break;
                case ss.TableWidthUnit.Percentage:
                    this.Write(@"clftsWidth", 2);
                    this.Write(@"clwWidth", (int) (width.Value*50));
                    break;
                default: // Table.AutomaticWidth
                    this.Write(@"clftsWidth", 1);
                    break;
            }

            // Only the two vertical text directions write a keyword. Horizontal text needs none.
            var direction = a.TextDirection;
            switch (direction)
            {
                case TextDirection.TopToBottom:
                    this.Write(@"cltxlrtb");
                    break;
                case TextDirection.BottomToTop:
                    this.Write(@"cltxbtlr");
                    break;
            }

            // Style entries use the cellts… alignment keywords and real cells the clvertal… ones.
            // Any alignment other than top, center or bottom writes nothing.
            if (conditionalFormat)
            {
                switch (a.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        this.Write(@"cltsvertalt");
                        break;
                    case VerticalAlignment.Center:
                        this.Write(@"cltsvertalc");
                        break;
                    case VerticalAlignment.Bottom:
                        this.Write(@"cltsvertalb");
                        break;
                }
            }
            else
            {
                switch (a.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        this.Write(@"clvertalt");
                        break;
                    case VerticalAlignment.Center:
                        this.Write(@"clvertalc");
                        break;
                    case VerticalAlignment.Bottom:
                        this.Write(@"clvertalb");
                        break;
                }
            }

            if (!a.WrapText)
            {
                if (conditionalFormat)
                    this.Write(@"tscellnowrap");
                else
                    this.Write(@"clNoWrap");
            }

            // Write the borders
            if (conditionalFormat)
            {
                // Style entries write only the borders that have an inherited value. A Nil border
                // becomes an explicit \brdrnone so that it overrides the base style.
                foreach (var type in a.Borders.SupportedBorderTypes)
                {
                    var border = a.Borders.GetInheritedBorder(type);
                    
                    if (border != null)
                    {
                        switch (type)
                        {
                            case SingleBorderType.Top :
                                Write(@"tscbordert");
                                break;
                            case SingleBorderType.Left :
                                Write(@"tscborderl");
                                break;
                            case SingleBorderType.Bottom :
                                Write(@"tscborderb");
                                break;
                            case SingleBorderType.Right :
                                Write(@"tscborderr");
                                break;
                            case SingleBorderType.InsideHorizontal:
                                Write(@"tscbandhorzinside");
                                break;
                            case SingleBorderType.InsideVertical:
                                Write(@"tscbandvertinside");
                                break;
                            case SingleBorderType.DiagonalUp:
                                Write(@"tscbarnw");
                                break;
                            case SingleBorderType.DiagonalDown:
                                Write(@"tscbarsw");
                                break;
                        }

                        if (border.Value.Style == BorderStyle.Nil)
                            Write(@"brdrnone");
                        else 
                            Write(border.Value);
                    }
                }
            }
            else
            {
                // Real cells write every edge and diagonal that the border collection supports,
                // with \brdrnone for missing or Nil borders. Inside borders are skipped here
                // because the table format carries them.
                foreach (var type in a.Borders.SupportedBorderTypes)
                {
                    switch (type)
                    {
                        case SingleBorderType.Top:
                            this.Write(@"clbrdrt");
                            break;
                        case SingleBorderType.Bottom:
                            this.Write(@"clbrdrb");
                            break;
                        case SingleBorderType.Left:
                            this.Write(@"clbrdrl");
                            break;
                        case SingleBorderType.Right:
                            this.Write(@"clbrdrr");
                            break;
                        case SingleBorderType.DiagonalUp:
                            this.Write(@"cldglu");
                            break;
                        case SingleBorderType.DiagonalDown:
                            this.Write(@"cldgll");
                            break;
                        default:
                            continue;
                    }

                    var border = a.Borders.GetInheritedBorder(type);
                    if (border == null || border.Value.Style == BorderStyle.Nil)
                        this.Write(@"brdrnone");
                    else
                        this.Write(border.Value);
                }
            }
        }
        /// <summary>
        /// Writes paragraph properties in a fixed order: style, borders, tabs, frame, alignment,
        /// shading, keep flags, indents, spacing, line spacing and flow flags. It is used for body
        /// paragraphs, styles, list levels and the document defaults.
        /// </summary>
        private void Write(ParagraphFormat a)
        {
            // Write the paragraph style
            if (a.Style != null)
                this.Write(@"s", this.m_dictStyles[a.Style]);

            // Write the paragraph border
            foreach (var type in a.Borders.SupportedBorderTypes)
            {
                // A paragraph border is written only when it has an inherited value. Unlike the
                // table writer, Nil borders are not filtered out here.
                var border = a.Borders.GetInheritedBorder(type);
                if (border != null)
                {
                    switch (type)
                    {
                        case SingleBorderType.Top:
                            this.Write(@"brdrt");
                            break;
                        case SingleBorderType.Bottom:
                            this.Write(@"brdrb");
                            break;
                        case SingleBorderType.Left:
                            this.Write(@"brdrl");
                            break;
                        case SingleBorderType.Right:
                            this.Write(@"brdrr");
                            break;
                        case SingleBorderType.InsideHorizontal:
                            this.Write(@"brdrbar");
                            break;
                    }
                    this.Write(border.Value);
                }
            }

            // Write the tab stops
            foreach (var tabStop in a.Tabs.ToArray().Where(x => x.Position > 0))
            {
                if (tabStop.Alignment == TabStopAlignment.Bar)
                    this.Write(@"tb", tabStop.Position, LengthUnit.Point);
                else
                {
                    switch (tabStop.Alignment)
                    {
                        case TabStopAlignment.Center:
                            this.Write(@"tqc");
                            break;
                        case TabStopAlignment.Decimal:
                            this.Write(@"tqdec");
                            break;
                        case TabStopAlignment.Right:
                            this.Write(@"tqr");
                            break;
                    }

                    switch (tabStop.Leader)
                    {
                        case TabCharacterLeader.Dot:
                            this.Write(@"tldot");
                            break;
                        case TabCharacterLeader.Hyphen:
                            this.Write(@"tlhyph");
                            break;
                        case TabCharacterLeader.Underscore:
                            this.Write(@"tlul");
                            break;
                    }
                    this.Write(@"tx", tabStop.Position, LengthUnit.Point);
                }
            }

            // Frame properties apply only when the format's Resolving object is a Paragraph whose
            // FrameFormat marks it as a frame. Styles and list levels never reach this block.
            if (a.Resolving is Paragraph && ((Paragraph)a.Resolving).FrameFormat.IsFrame)
            {
                TextFrameFormat tff = ((Paragraph)a.Resolving).FrameFormat;
                Padding p = tff.DistanceFromText;
                this.Write(@"absw", Math.Max(p.Left, p.Right), LengthUnit.Point);
                this.Write(@"absh", Math.Max(p.Top, p.Bottom), LengthUnit.Point);
                this.Write(@"abswts", tff.Size.Width, LengthUnit.Point);
                // The frame height is converted to twips first and then written with unit Twip, so
                // no second conversion happens. AtLeast keeps it positive and Exact forces it
                // negative, matching the sign rule used by \trrh.
                if (tff.HeightRule == HeightRule.AtLeast)
                    this.Write(@"absh",
                        LengthUnitConverter.Convert(Math.Abs(tff.Size.Height), LengthUnit.Point, LengthUnit.Twip), LengthUnit.Twip);
                if (tff.HeightRule == HeightRule.Exact)
                    this.Write(@"absh",
                        LengthUnitConverter.Convert(-Math.Abs(tff.Size.Height), LengthUnit.Point, LengthUnit.Twip), LengthUnit.Twip);

                switch (tff.DropCapPosition)
                {
                    case DropCapPosition.Normal:
                        this.Write(@"dropcapli", 1);
                        break;
                    case DropCapPosition.Margin:
                        this.Write(@"dropcapli", 2);
                        break;
                }

                // The drop cap line count is always written for a frame, even when no drop cap
                // position keyword was chosen above.
                this.Write(@"dropcapt", tff.LinesToDrop);

                HorizontalPosition htf = tff.HorizontalPosition;

                switch (htf.RelativeTo)
                {
                    case HorizontalPositionAnchor.Margin:
                        this.Write(@"phmrg");
                        break;
                    case HorizontalPositionAnchor.Page:
                        this.Write(@"phpg");
                        break;
                }
                htf = tff.HorizontalPosition;
                switch (htf.PositionType)
                {
                    case HorizontalPositionType.Absolute:
                        htf = tff.HorizontalPosition;
                        // The frame position follows the same sign rule as floating tables:
                        // negative absolute offsets use the neg keywords with the magnitude.
                        if (htf.Value < 0)
                        {
                            htf = tff.HorizontalPosition;
                            this.Write(@"posnegx", -htf.Value, LengthUnit.Point);
                        }
                        else
                        {
                            htf = tff.HorizontalPosition;
                            this.Write(@"posx", htf.Value, LengthUnit.Point);
                        }
                        break;
                    case HorizontalPositionType.Center:
                        this.Write(@"posxc");
                        break;
                    case HorizontalPositionType.Outside:
                        this.Write(@"posxo");
                        break;
                    case HorizontalPositionType.Right:
                        this.Write(@"posxr");
                        break;
                    case HorizontalPositionType.Inside:
                        this.Write(@"posxi");
                        break;
                    case HorizontalPositionType.Left:
                        this.Write(@"posxl");
                        break;
                }

                VerticalPosition vtf = tff.VerticalPosition;
                switch (vtf.RelativeTo)
                {
                    case VerticalPositionAnchor.Page:
                        this.Write(@"pvpg");
                        break;
                    case VerticalPositionAnchor.Paragraph:
                        this.Write(@"pvpara");
                        break;
                }

                vtf = tff.VerticalPosition;
                switch (vtf.PositionType)
                {
                    case VerticalPositionType.Absolute:
                        vtf = tff.VerticalPosition;

                        if (vtf.Value < 0)
                        {
                            vtf = tff.VerticalPosition;
                            this.Write(@"posnegy", -vtf.Value, LengthUnit.Point);
                        }
                        else
                        {
                            vtf = tff.VerticalPosition;
                            this.Write(@"posy", vtf.Value, LengthUnit.Point);
                        }
                        break;
                    case VerticalPositionType.Top:
                        this.Write(@"posyt");
                        break;
                    case VerticalPositionType.Center:
                        this.Write(@"posyc");
                        break;
                    case VerticalPositionType.Bottom:
                        this.Write(@"posyb");
                        break;
                    case VerticalPositionType.Inside:
                        this.Write(@"posyil");
                        break;
                    case VerticalPositionType.Outside:
                        this.Write(@"posyout");
                        break;
                }
            }
            // Paragraph alignment
            switch (a.Alignment)
            {
                case HorizontalAlignment.Center:
                    this.Write(@"qc");
                    break;
                case HorizontalAlignment.Justify:
                    this.Write(@"qj");
                    break;
                case HorizontalAlignment.Right:
                    this.Write(@"qr");
                    break;
            }

            // Paragraph background
            var c = a.BackgroundColor;
            if (!c.IsEmpty)
                this.Write(@"cbpat", CalculateColorIndex(c));

            if (a.KeepLinesTogether)
                this.Write(@"keep");

            if (a.KeepWithNext)
                this.Write(@"keepn");

            // Paragraph Indent
            var d = a.SpecialIndentation;
            // First-line, left and right indents are written only when not zero. A negative
            // first-line indent (a hanging indent) keeps its sign, so -18 points gives \fi-360.
            if (d != 0)
                this.Write(@"fi", d, LengthUnit.Point);

            var li = a.LeftIndentation;
            if (li != 0)
                this.Write(@"li", li, LengthUnit.Point);

            var ri = a.RightIndentation;
            if (ri != 0)
                this.Write(@"ri", ri, LengthUnit.Point);

            // Space before and after are always written, even at zero, so a paragraph never
            // inherits them from an earlier \pard state in the reader.
            var ssb = a.SpaceBefore;
            this.Write(@"sb", ssb, LengthUnit.Point);

            var sa = a.SpaceAfter;
            this.Write(@"sa", sa, LengthUnit.Point);

            if (a.BeforeAutospacing)
                this.Write(@"sbauto", 1);

            if (a.AfterAutospacing)
                this.Write(@"saauto", 1);

            // Line spacing property
            var lsr = a.LineSpacingRule;
            var lineSpacing = a.LineSpacing;
            // AtLeast writes a positive \sl and Exactly a negative one, both in twips with
            // \slmult0. Any other rule is treated as a multiple of single spacing at 240 per line,
            // so 1.5 gives \sl360\slmult1.
            switch (lsr)
            {
                case LineSpacingRule.AtLeast:
                    {
                        this.Write(@"sl", lineSpacing, LengthUnit.Point);
                        this.Write(@"slmult", 0);
                    }
                    break;
                case LineSpacingRule.Exactly:
                    {
                        this.Write(@"sl", -lineSpacing, LengthUnit.Point);
                        this.Write(@"slmult", 0);
                    }
                    break;
                default:
                    {
                        this.Write(@"sl", (int)(lineSpacing * 240));
                        this.Write(@"slmult", 1);
                    }
                    break;
            }

            // Mirror all the indents for facing pages
            if (a.MirrorIndents)
                this.Write(@"indmirror");

            if (a.NoSpaceBetweenParagraphsOfSameStyle)
                this.Write(@"nosnaplinegrid");

            // Outline level
            var ol = a.OutlineLevel;
            // The outline level is written as the enum's numeric value minus one. None writes
            // nothing.
            if (ol != OutlineLevel.None)
                this.Write(@"outlinelevel", (int) ol - 1);

            if (a.PageBreakBefore)
                this.Write(@"pagebb");

            if (a.RightToLeft)
                this.Write(@"rtlpar");

            // Exactly one of the two widow keywords is always written, so the paragraph states its
            // widow setting explicitly.
            if (a.WidowControl)
                this.Write(@"widctlpar");
            else
                this.Write(@"nowidctlpar");
        }
        /// <summary>
        /// Writes character properties. With direct true, only values set directly on the format
        /// are written (each nullable value is checked) and booleans carry explicit 1 or 0. With
        /// direct false, resolved values are written, and only the true flags are emitted.
        /// </summary>
        private void Write(CharacterFormat a, bool direct)
        {
            if (a.Style != null)
                this.Write(@"cs", this.m_dictStyles[a.Style]);

            if (direct)
            {
                var d = a.GetDirectData();

                // When the ASCII font differs from either the East Asian or the high-ANSI font,
                // each slot gets its own \af inside rtlch, ltrch and loch scopes before the plain
                // \f. A null or empty name skips its \af.
                if (!string.Equals(d.FontNameASCII, d.FontNameEastAsian) || !string.Equals(d.FontNameASCII, d.FontNameHighANSI))
                {
                    // Write font for every different font slot
                    this.Write(@"rtlch");
                    if (!string.IsNullOrEmpty(d.FontNameEastAsian))
                        this.Write(@"af", this.CalculateFontIndex(d.FontNameEastAsian));
                    this.Write(@"ltrch");
                    if (!string.IsNullOrEmpty(d.FontNameHighANSI))
                        this.Write(@"af", this.CalculateFontIndex(d.FontNameHighANSI));
                    this.Write(@"loch");
                }
                if (!string.IsNullOrEmpty(d.FontNameASCII))
                    this.Write(@"f", this.CalculateFontIndex(d.FontNameASCII));

                if (d.Bold != null)
                    this.Write(@"b", d.Bold.Value);

                if (d.Italic != null)
                    this.Write(@"i", d.Italic.Value);

                if (d.AllCaps != null)
                    this.Write(@"caps", d.AllCaps.Value);

                if (d.DoubleStrikethrough != null)
                    this.Write(@"striked", d.DoubleStrikethrough.Value);

                if(d.Hidden != null)
                    this.Write(@"v", d.Hidden.Value);

                if (d.Outline != null)
                    this.Write(@"outl", d.Outline.Value);

                if (d.SmallCaps != null)
                    this.Write(@"scaps", d.SmallCaps.Value);

                if (d.Strikethrough != null)
                    this.Write(@"strike", d.Strikethrough.Value);

                if (d.RightToLeft != null)
                {
                    if (d.RightToLeft.Value)
                        this.Write(@"rtlch");
                    else
                        this.Write(@"ltrch");
                }

                // \fs is in half points, so 10.5 points gives \fs21. The cast truncates any finer
                // fraction.
                if (d.Size != null)
                    this.Write(@"fs", (int)(d.Size.Value * 2));
            }
            else
            {
                // The resolved path repeats the font-slot logic with inherited names. It always
                // writes the direction and size, because a run is written as a self-contained
                // group.
                string fontNameASCII = a.FontName;
                string fontNameHighAscii = a.FontHighANSI;
                string fontNameEastAsian = a.FontEastAsian;

                if (!string.Equals(fontNameASCII, fontNameEastAsian) || !string.Equals(fontNameASCII, fontNameHighAscii))
                {
                    // Write font for every different font slot
                    this.Write(@"rtlch");
                    if (!string.IsNullOrEmpty(fontNameEastAsian))
                        this.Write(@"af", this.CalculateFontIndex(fontNameEastAsian));
                    this.Write(@"ltrch");
                    if (!string.IsNullOrEmpty(fontNameHighAscii))
                        this.Write(@"af", this.CalculateFontIndex(fontNameHighAscii));
                    this.Write(@"loch");
                }
                if (!string.IsNullOrEmpty(fontNameASCII))
                    this.Write(@"f", this.CalculateFontIndex(fontNameASCII));

                if (a.Bold)
                    this.Write(@"b");

                if (a.Italic)
                    this.Write(@"i");

                if (a.AllCaps)
                    this.Write("caps");

                if (a.DoubleStrikethrough)
                    this.Write(@"striked", 1);

                if (a.Hidden)
                    this.Write(@"v");

                if (a.Outline)
                    this.Write(@"outl");

                if (a.SmallCaps)
                    this.Write(@"scaps");

                if (a.Strikethrough)
                    this.Write(@"strike");

                if (a.RightToLeft)
                    this.Write(@"rtlch");
                else
                    this.Write(@"ltrch");

                this.Write(@"fs", (int)(a.Size * 2));
            }

            // Colors are registered in the color table on first use here, which is why
            // WriteColorTable runs only after the body has been written.
            var bg = a.BackgroundColor;
            if (!bg.IsEmpty)
                this.Write(@"cb", CalculateColorIndex(bg));

            var fg = a.FontColor;
            if (!fg.IsEmpty)
                this.Write(@"cf", this.CalculateColorIndex(fg));

            var hl = a.HighlightColor;
            if (!hl.IsEmpty)
            {
                var idx = this.CalculateColorIndex(hl);
                this.Write(@"highlight", idx);
            }

            var kerning = a.Kerning;
            if (kerning != 0)
                this.Write(@"kerning", (int)(kerning * 2));

            var position = a.Position;
            if (position > 0)
                this.Write(@"up", (int)(position * 2));
            else if (position < 0)
                this.Write(@"dn", (int)(-position * 2));

            var scaling = a.Scaling;
            // The horizontal scaling percentage is written only when it differs from 100.
            if (scaling != 100)
                this.Write(@"charscalex", scaling);

            var spacing = a.Spacing;
            if (spacing != 0)
            {
                // Spacing is written twice: once as the scaled \expnd value and once converted
                // to twips for \expndtw.
                this.Write(@"expnd", (int)(spacing * 4));
                // With 1.5 points of spacing, \expnd gets 6 (quarter points) and \expndtw gets 30
                // (twips).
                this.Write(@"expndtw", spacing, LengthUnit.Point);
            }

            // Subscript takes precedence, so a format marked as both writes only \sub.
            if (a.Subscript)
                this.Write(@"sub");
            else if (a.Superscript)
                this.Write(@"super");

            // Underline
            switch (a.UnderlineStyle)
            {
                case UnderlineType.Single:
                    this.Write(@"ul");
                    break;
                case UnderlineType.Double:
                    this.Write(@"uldb");
                    break;
                case UnderlineType.Dotted:
                    this.Write(@"uld");
                    break;
                case UnderlineType.Dashed:
                    this.Write(@"uldash");
                    break;
                case UnderlineType.DotDash:
                    this.Write(@"uldashd");
                    break;
                case UnderlineType.DotDotDash:
                    this.Write(@"uldashdd");
                    break;
                case UnderlineType.Wave:
                    this.Write(@"ulwave");
                    break;
                case UnderlineType.DoubleWave:
                    this.Write(@"ulwaveldb");
                    break;
                case UnderlineType.UnderlineNonSpaceCharactersOnly:
                    this.Write(@"ulw");
                    break;
            }

            var ul = a.UnderlineColor;
            if (!ul.IsEmpty)
                this.Write(@"ulc", CalculateColorIndex(ul));

            // A character border is written only when its style is neither NotDefined nor Nil, as
            // \chbrdr followed by the full border definition.
            var br = a.Border;
            if (br.Style != BorderStyle.NotDefined && br.Style != BorderStyle.Nil)
            {
                this.Write(@"chbrdr");
                this.Write(br);
            }

            _ = a.Language;
        }

        /// <summary>
        /// Writes the {\*\formfield …} destination for a field that has form data, nested inside
        /// the field instruction. The type code is written first (1 for check box, 2 for drop-down,
        /// 0 for text), followed by flags, the name and optional texts, and then the data specific
        /// to each type.
        /// </summary>
        private void Write(Field field)
        {
            FormFieldData formdata = field.FormData;

            this.Write('{');
            this.Write(@"*");
            this.Write(@"formfield");
            this.Write('{');
            this.Write(@"ffdeftext",
                formdata is FormCheckBoxData ? 1 : formdata is FormDropDownData ? 2 : 0);
            if (!formdata.Enabled)
                this.Write(@"ffprot", 1);
            if (formdata.CalculateOnExit)
                this.Write(@"ffprevpage", 1);
            if (!formdata.IsHelpTextAutoEntry)
                this.Write(@"ffhaslistbox");
            if (!formdata.IsStatusTextAutoEntry)
                this.Write(@"ffhashtml");

            this.Write('{');
            this.Write(@"*");
            this.Write(@"ffname");
            this.WriteText(formdata.Name);
            this.Write('}');
            if (!string.IsNullOrEmpty(formdata.HelpText))
            {
                this.Write('{');
                this.Write(@"*");
                this.Write(@"ffhelptext");
                this.WriteText(formdata.HelpText);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(formdata.StatusText))
            {
                this.Write('{');
                this.Write(@"*");
                this.Write(@"ffstattext");
                this.WriteText(formdata.StatusText);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(formdata.EntryMacro))
            {
                this.Write('{');
                this.Write(@"*");
                this.Write(@"ffentrmcr");
                this.WriteText(formdata.EntryMacro);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(formdata.ExitMacro))
            {
                this.Write('{');
                this.Write(@"*");
                this.Write(@"ffexitmcr");
                this.WriteText(formdata.ExitMacro);
                this.Write('}');
            }

            // The check box size is in half points and falls back to the field's own character
            // size when no explicit size is set. The check box \ffres is always 25, and \ffdefres
            // takes the default checked state.
            if (formdata is FormCheckBoxData)
            {
                FormCheckBoxData checkbox = (FormCheckBoxData)formdata;
                if(checkbox.Size != null)
                    this.Write(@"ffhps",
                        (int)(checkbox.Size.Value * 2));
                else
                    this.Write(@"ffhps",
                        (int)(field.CharacterFormat.Size * 2));
                this.Write(@"ffres", 25);
                this.Write(@"ffdefres", (bool)checkbox.ValueOrDefault);
            }
            else if (formdata is FormDropDownData)
            {
                FormDropDownData dropdown = (FormDropDownData)formdata;
                foreach (string item in dropdown.Items)
                {
                    this.Write('{');
                    this.Write(@"*");
                    this.Write(@"ffl");
                    this.WriteText(item);
                    this.Write('}');
                }
                // The drop-down default index is written only when greater than 0, so item 0 is
                // the implied default. The selected index is written only when one is set.
                if (dropdown.DefaultItemIndex > 0)
                    this.Write(@"ffdefres", dropdown.DefaultItemIndex);
                if (dropdown.SelectedItemIndex != null)
                    this.Write(@"ffres", dropdown.SelectedItemIndex.Value);
            }
            else
            {
                FormTextData textdata = (FormTextData)formdata;
                // int.MaxValue stands for an unlimited length and is left out, and any other limit
                // is written as \ffmaxlen.
                if (textdata.MaximumLength != int.MaxValue)
                    this.Write(@"ffmaxlen", textdata.MaximumLength);

                this.Write(@"ffrecalc", (int)textdata.TextType);

                this.Write('{');
                this.Write(@"*");
                this.Write(@"ffdeftext");
                this.WriteText(textdata.DefaultValue);
                this.Write('}');
                this.Write('{');
                this.Write(@"*");
                this.Write(@"ffformat");
                this.WriteText(textdata.ValueFormat);
                this.Write('}');
            }
            this.Write('}');
            this.Write('}');
        }

        /// <summary>
        /// Writes one shape property as a nested group: an outer group opened by the "026" control
        /// word, a name group under "023", and a value group under "024". The other overloads
        /// repeat this layout and differ only in how they write the value.
        /// </summary>
        private void WriteFtnType(string name, int value)
        {
            this.Write('{');
            this.Write(@"026");
            this.Write('{');
            this.Write(@"023");
            this.WriteText(name);
            this.Write('}');
            this.Write('{');
            this.Write(@"024");
            this.WriteText(value.ToString());
            this.Write('}');
            this.Write('}');
        }

        /// <summary>
        /// Booleans are written as the literal text "true" or "false".
        /// </summary>
        private void WriteFtnType(string name, bool value)
        {
            this.Write('{');
            this.Write(@"026");
            this.Write('{');
            this.Write(@"023");
            this.WriteText(name);
            this.Write('}');
            this.Write('{');
            this.Write(@"024");
            this.WriteText(value ? "true" : "false");
            this.Write('}');
            this.Write('}');
        }

        /// <summary>
        /// Empty and auto colors are replaced by the given default before packing. Colors are
        /// packed as R + (G &lt;&lt; 8) + (B &lt;&lt; 16) and written as decimal text, so pure red
        /// gives 255 and pure blue gives 16711680.
        /// </summary>
        private void WriteFtnType(string name, Color value, Color dv)
        {
            this.Write('{');
            this.Write(@"026");
            this.Write('{');
            this.Write(@"023");
            this.WriteText(name);
            this.Write('}');
            this.Write('{');
            this.Write(@"024");
            value = value.IsEmpty || value.IsAuto ? dv : value;
            var color = (int)(value.R + (value.G << 8) + (value.B << 16));
            this.WriteText(color.ToString());
            this.Write('}');
            this.Write('}');
        }

        /// <summary>
        /// The string value goes through the same escaping as WriteText, so braces and backslashes
        /// in a font name or path are escaped.
        /// </summary>
        private void WriteFtnType(string name, string value)
        {
            this.Write('{');
            this.Write(@"026");
            this.Write('{');
            this.Write(@"023");
            this.WriteText(name);
            this.Write('}');
            this.Write('{');
            this.Write(@"024");
            this.Write(value.ToCharArray());
            this.Write('}');
            this.Write('}');
        }

        /// <summary>
        /// The value group holds a complete {\pict …} built by WriteImg at the given display size
        /// in points.
        /// </summary>
        private void WriteFtnType(string name, ImageData imageData, Size dim)
        {
            this.Write('{');
            this.Write(@"026");
            this.Write('{');
            this.Write(@"023");
            this.WriteText(name);
            this.Write('}');
            this.Write('{');
            this.Write(@"024");
            this.Write(' ');
            this.Write('{');
            this.Write(@"pict");
            this.WriteImg(imageData, dim);
            this.Write('}');
            this.Write('}');
            this.Write('}');
        }

        /// <summary>
        /// The value is a full block collection written at table level 0 with no conditional
        /// formats. Its last paragraph gets no trailing \par.
        /// </summary>
        private void WriteFtnType(string name, BlockCollection blocks)
        {
            this.Write('{');
            this.Write(@"026");
            this.Write('{');
            this.Write(@"023");
            this.WriteText(name);
            this.Write('}');
            this.Write('{');
            this.Write(@"024");
            this.Write(blocks, 0, null, 0, null, false, false);
            this.Write('}');
            this.Write('}');
        }

        /// <summary>
        /// Decodes an image with SkiaSharp and re-encodes it losslessly as PNG, which keeps any
        /// alpha channel. The returned stream is left positioned at its end. That is harmless here
        /// because WriteImg reads it only through ToArray.
        /// </summary>
        private MemoryStream RecompileWithTransparency(Stream src)
        {
            using (SkiaSharp.SKBitmap image = SkiaSharp.SKBitmap.Decode(src))
            {
                var newStream = new MemoryStream();
                image.Encode(newStream, SkiaSharp.SKEncodedImageFormat.Png, quality: 100);
                return newStream;
            }
        }

        /// <summary>
        /// Writes the goal size in twips, an optional JPEG conversion, the blip type keyword, a
        /// space and then the image bytes in hex. It must be called inside an open \pict group.
        /// </summary>
        private void WriteImg(ImageData imageData, Size dim)
        {
            this.Write(@"picwgoal", (int)LengthUnitConverter.Convert(dim.Width, LengthUnit.Point, LengthUnit.Twip));
            this.Write(@"pichgoal", (int)LengthUnitConverter.Convert(dim.Height, LengthUnit.Point, LengthUnit.Twip));

            // An image that is neither transparent nor already JPEG is converted to JPEG when the
            // options ask for JPEG or for FromDocument. The two enum types are compared by their
            // numeric values.
            if (!imageData.HasTransparentPixels && imageData.Format != PictureFormat.Jpeg)
                if ((int) this.dst_saveOptions.EmbeddedImageFormat == (int) RtfSaveOptions.EmbeddedImagesFormat.Jpeg ||
                    (int) this.dst_saveOptions.EmbeddedImageFormat == (int) SaveOptions.EmbeddedImagesFormat.FromDocument)
                    imageData = imageData.ConvertToJpeg(this.dst_saveOptions.EmbeddedJpegQuality);

            MemoryStream img_stream = imageData.GetStream();

            switch (imageData.Format)
            {
                case PictureFormat.Jpeg:
                    this.Write(@"jpegblip");
                    break;
                case PictureFormat.Png:
                    this.Write(@"pngblip");
                    break;
                // Formats other than JPEG and PNG are re-encoded to PNG. If decoding fails, the
                // original bytes are written with no blip keyword at all.
                default:
                    try
                    {
                        img_stream = RecompileWithTransparency(img_stream);
                        this.Write(@"pngblip");
                    }
                    catch
                    {
                        // The format could not be converted, the stream is written as is
                    }
                    break;
            }
            // The space ends the last control word so that the hex data that follows is read as
            // picture data.
            this.Write(' ');
            this.Write(img_stream.ToArray());
        }

        /// <summary>
        /// Writes a pen as shape line properties. The line is always switched on, and dash and cap
        /// styles map to small integer codes. Values not listed here write nothing, so the reader's
        /// defaults apply.
        /// </summary>
        private void Write(Pen a)
        {
            this.WriteFtnType(@"fLine", 1);
            switch (a.DashStyle)
            {
                case LineDashStyle.Solid:
                    this.WriteFtnType(@"spLinestyle", 0);
                    break;
                case LineDashStyle.Dash:
                    this.WriteFtnType(@"spLinestyle", 1);
                    break;
                case LineDashStyle.Dot:
                    this.WriteFtnType(@"spLinestyle", 2);
                    break;
                case LineDashStyle.DashDot:
                    this.WriteFtnType(@"spLinestyle", 3);
                    break;
                case LineDashStyle.DashDotDot:
                    this.WriteFtnType(@"spLinestyle", 4);
                    break;
            }

            switch (a.CapStyle)
            {
                case LineCapStyle.Round:
                    this.WriteFtnType(@"spLineendcap", 0);
                    break;
                case LineCapStyle.Square:
                    this.WriteFtnType(@"spLineendcap", 1);
                    break;
                case LineCapStyle.Flat:
                    this.WriteFtnType(@"spLineendcap", 2);
                    break;
            }

            // A width of 0.75 points is left out as the default. Other widths are written in EMU
            // at 12700 per point, so 2 points gives 25400.
            if (a.Width != 0.75)
                this.WriteFtnType(@"spLinewidth",
                    (int)LengthUnitConverter.Convert(a.Width, LengthUnit.Point, LengthUnit.Emu));

            // A solid pen writes its fill type and color only when the color is not empty, with
            // black as the fallback for auto. A picture pen writes only fill type 3.
            if (a.Fill is SolidColorBrush)
            {
                if (!((SolidColorBrush) a.Fill).Color.IsEmpty)
                {
                    this.WriteFtnType(@"spLineFillType", 0);
                    this.WriteFtnType("linecolor", ((SolidColorBrush) a.Fill).Color, Color.Black);
                }
            }
            else if (a.Fill is PictureFillBrush)
            {
                this.WriteFtnType(@"spLineFillType", 3);
            }
        }

        /// <summary>
        /// Writes a brush as shape fill properties. The fill is always switched on, a solid brush
        /// adds its color with white as the fallback, and a picture brush embeds its image at the
        /// image's physical size.
        /// </summary>
        private void Write(Brush a)
        {
            this.WriteFtnType(@"fFilled", 1);

            if (a is SolidColorBrush)
            {
                if (!((SolidColorBrush) a).Color.IsEmpty)
                {
                    this.WriteFtnType(@"spFillType", 0);
                    this.WriteFtnType("fillColor", ((SolidColorBrush) a).Color, Color.White);
                }
            }
            else if (a is PictureFillBrush)
            {
                var picBrush = (PictureFillBrush) a;
                this.WriteFtnType(@"spFillType", 3);
                this.WriteFtnType("fillBlip", picBrush.ImageData, picBrush.ImageData.GetPhysicalSize());
            }
        }

        /// <summary>
        /// Writes a shape, or a group as \sp, with its {\*\shpinst …} properties. Top-level shapes
        /// get page coordinates and wrapping. Child shapes get coordinates relative to their group.
        /// Groups recurse into their children, and other shapes add geometry, outline, fill and
        /// text.
        /// </summary>
        private void Write(ShapeBase a)
        {
            this.Write('{');
            if (a is ShapeGroup)
                this.Write(@"sp");
            else
                this.Write(@"shp");
            this.Write('{');
            this.Write(@"*");
            this.Write(@"shpinst");

            Point ss;

            // The origin is the absolute floating offset when one is set (other position types use
            // 0), (0,0) for non-floating top-level shapes, and the stored position for shapes
            // inside a group.
            if (a.IsTopLevel)
            {
                if (a.Layout is FloatingLayout)
                {
                    FloatingLayout layout = (FloatingLayout)a.Layout;
                    double x = 0, y = 0;
                    if (layout.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
                        x = layout.HorizontalPosition.Value;
                    if (layout.VerticalPosition.PositionType == VerticalPositionType.Absolute)
                        y = layout.VerticalPosition.Value;
                    ss = new Point(x, y);
                }
                else
                    ss = new Point(0, 0);
            }
            else
                ss = ((GroupLayout) a.Layout).Position;

            var s = a.Layout.Size;

            Size s2;
            Point ss2;
            // For rotations of 45 to 135 or 225 to 315 degrees the bounding box is written with
            // width and height swapped and kept at the same center. For example, 100 by 50 at
            // (0,0) rotated 90 degrees gives 50 by 100 at (25,-25).
            if ((a.Rotation >= 45 && a.Rotation < 135) || (a.Rotation >= 225 && a.Rotation < 315))
            {
                s2 = new Size(s.Height, s.Width);
                ss2 = new Point(ss.X + s.Width/2 - s.Height/2, ss.Y + s.Height/2 - s.Width/2);
            }
            else
            {
                s2 = s;
                ss2 = ss;
            }

            // Top-level shapes write their bounding box as page coordinates in twips: left and top
            // from the adjusted origin, right and bottom from origin plus size.
            if (a.IsTopLevel)
            {
                this.Write(@"shpleft", (int)LengthUnitConverter.Convert(ss2.X, LengthUnit.Point, LengthUnit.Twip));
                this.Write(@"shptop", (int)LengthUnitConverter.Convert(ss2.Y, LengthUnit.Point, LengthUnit.Twip));
                this.Write(@"shpright", (int)LengthUnitConverter.Convert(ss2.X + s2.Width, LengthUnit.Point, LengthUnit.Twip));
                this.Write(@"shpbottom", (int)LengthUnitConverter.Convert(ss2.Y + s2.Height, LengthUnit.Point, LengthUnit.Twip));

                if (a.Layout is FloatingLayout)
                {
                    FloatingLayout fl = (FloatingLayout)a.Layout;

                    switch (fl.HorizontalPosition.RelativeTo)
                    {
                        case HorizontalPositionAnchor.Page:
                            this.Write(@"shpbxpage");
                            break;
                        case HorizontalPositionAnchor.Margin:
                            this.Write(@"shpbxmargin");
                            break;
                        case HorizontalPositionAnchor.Column:
                            this.Write(@"shpbxcolumn");
                            break;
                    }

                    this.Write(@"shpbxignore");

                    switch (fl.VerticalPosition.RelativeTo)
                    {
                        case VerticalPositionAnchor.Page:
                            this.Write(@"shpbypage");
                            break;
                        case VerticalPositionAnchor.Margin:
                            this.Write(@"shpbymargin");
                            break;
                        case VerticalPositionAnchor.Paragraph:
                            this.Write(@"shpbypara");
                            break;
                    }

                    this.Write(@"shpbyignore");

                    // Set wrapping type according to the RTF logic
                    switch (fl.WrappingStyle)
                    {
                        case WrappingStyle.TopAndBottom:
                            this.Write(@"shpwr", 1);
                            break;
                        case WrappingStyle.Square:
                        case WrappingStyle.Tight:
                            // Square and Tight share the wrap side logic and differ only in the
                            // \shpwr code, 2 or 4. BehindText and InFrontOfText both use 3, and
                            // the behind-text property below tells them apart.
                            if (fl.WrappingStyle == WrappingStyle.Square)
                                this.Write(@"shpwr", 2);
                            else
                                this.Write(@"shpwr", 4);

                            switch (fl.WrapSide)
                            {
                                case WrapSide.Both:
                                    this.Write(@"shpwrk", 0);
                                    break;
                                case WrapSide.Left:
                                    this.Write(@"shpwrk", 1);
                                    break;
                                case WrapSide.Right:
                                    this.Write(@"shpwrk", 2);
                                    break;
                                case WrapSide.Largest:
                                    this.Write(@"shpwrk", 3);
                                    break;
                            }
                            break;
                        case WrappingStyle.Through:
                            this.Write(@"shpwr", 5);
                            break;
                        case WrappingStyle.BehindText:
                        case WrappingStyle.InFrontOfText:
                            this.Write(@"shpwr", 3);
                            break;
                    }

                    // Z order is written as stored, and these property groups then repeat the
                    // anchor and position settings with their enum values as integers.
                    this.Write(@"shpz", fl.ZOrder);

                    if (fl.HorizontalPosition.PositionType != HorizontalPositionType.Absolute)
                        this.WriteFtnType(@"shpbxpage", (int)fl.HorizontalPosition.PositionType);

                    if (fl.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Column)
                        this.WriteFtnType(@"shpbxcolumn", (int)fl.HorizontalPosition.RelativeTo);

                    if (fl.VerticalPosition.PositionType != VerticalPositionType.Absolute)
                        this.WriteFtnType(@"shpbypara", (int)fl.VerticalPosition.PositionType);

                    if (fl.VerticalPosition.RelativeTo != VerticalPositionAnchor.Paragraph)
                        this.WriteFtnType(@"shpbypara", (int)fl.VerticalPosition.RelativeTo);

                    if (fl.WrappingStyle == WrappingStyle.BehindText)
                        this.WriteFtnType(@"shpbehindtxt", true);

                    this.WriteFtnType(@"shplockanchor",fl.LayoutInCell);

                    this.WriteFtnType(@"shpfbelowtxt", fl.AllowOverlap);

                    this.WriteFtnType(@"shpfllock", fl.AspectRatioLocked);

                    // The left and right wrap distances are compared with 114305 EMU in points,
                    // and top and bottom with 0. Only differing values are written, converted to
                    // EMU.
                    if (fl.DistanceFromText.Left != LengthUnitConverter.ToPoint(114305, LengthUnit.Emu))
                        this.WriteFtnType(@"shpdxWrapDistLeft", (int)LengthUnitConverter.Convert(fl.DistanceFromText.Left, LengthUnit.Point, LengthUnit.Emu));

                    if (fl.DistanceFromText.Top != 0)
                        this.WriteFtnType(@"shpdyWrapDistTop", (int)LengthUnitConverter.Convert(fl.DistanceFromText.Top, LengthUnit.Point, LengthUnit.Emu));

                    if (fl.DistanceFromText.Right != LengthUnitConverter.ToPoint(114305, LengthUnit.Emu))
                        this.WriteFtnType(@"shpdxWrapDistRight", (int)LengthUnitConverter.Convert(fl.DistanceFromText.Right, LengthUnit.Point, LengthUnit.Emu));

                    if (fl.DistanceFromText.Bottom != 0)
                        this.WriteFtnType(@"shpdyWrapDistBottom", (int)LengthUnitConverter.Convert(fl.DistanceFromText.Bottom, LengthUnit.Point, LengthUnit.Emu));
                }
                else
                {
                    // Top-level shapes that are not floating get a fixed set: anchored to column
                    // and paragraph, wrap code 3, and layout in cell switched on.
                    this.Write(@"shpbxcolumn");
                    this.Write(@"shpbxignore");
                    this.Write(@"shpbypara");
                    this.Write(@"shpbyignore");
                    this.Write(@"shpwr", 3);
                    this.Write(@"shpwrk", 0);
                    this.Write(@"shpfblwtxt", 0);
                    this.WriteFtnType(@"shpbxcolumn", 3);
                    this.WriteFtnType(@"shpbypara", 3);
                    this.WriteFtnType(@"shpfbelowtxt", true);
                    this.WriteFtnType(@"shpbehindtxt", false);
                    this.WriteFtnType(@"shplockanchor", true);
                    this.WriteFtnType(@"fLayoutInCell", true);
                }

                this.WriteFtnType(@"shpfliph", (a.FlipOrientation & FlipOrientation.Horizontal) == FlipOrientation.Horizontal);
                this.WriteFtnType(@"shpflipv", (a.FlipOrientation & FlipOrientation.Vertical) == FlipOrientation.Vertical);

                // Rotation is written as a 16.16 fixed-point number, so 90 degrees gives 5898240.
                this.WriteFtnType(@"shprotation", (int)(a.Rotation * 65536));
            }
            else
            {
                // Child shapes write their position and far corner in twips as properties instead
                // of \shpleft and related keywords. The far corner is origin plus size, not the
                // size alone.
                this.WriteFtnType(@"sphlwidth", (int)LengthUnitConverter.Convert(ss2.X, LengthUnit.Point, LengthUnit.Twip));
                this.WriteFtnType(@"sphlheight", (int)LengthUnitConverter.Convert(ss2.Y, LengthUnit.Point, LengthUnit.Twip));
                this.WriteFtnType(@"spwidth", (int)LengthUnitConverter.Convert(ss2.X + s2.Width, LengthUnit.Point, LengthUnit.Twip));
                this.WriteFtnType(@"spheight", (int)LengthUnitConverter.Convert(ss2.Y + s2.Height, LengthUnit.Point, LengthUnit.Twip));
                this.WriteFtnType(@"spflipH", (a.FlipOrientation & FlipOrientation.Horizontal) == FlipOrientation.Horizontal);
                this.WriteFtnType(@"spflipV", (a.FlipOrientation & FlipOrientation.Vertical) == FlipOrientation.Vertical);
                this.WriteFtnType(@"shprotation", (int)(a.Rotation * 65536));
            }

            if (a is ShapeGroup)
            {
                ShapeGroup sg = (ShapeGroup)a;
                // Write the group save attributes
                this.WriteFtnType(@"spcer", 0);
                this.WriteFtnType(@"spcgr", 0);

                // The group's child coordinate space is written in twips. Each child is then
                // written recursively inside this group's \shpinst.
                this.WriteFtnType(@"spgcw", (int)LengthUnitConverter.Convert(sg.ChildSize.Width,
                    LengthUnit.Point, LengthUnit.Twip));
                this.WriteFtnType(@"spgch", (int)LengthUnitConverter.Convert(sg.ChildSize.Height,
                    LengthUnit.Point, LengthUnit.Twip));

                foreach (ShapeBase childShape in sg.ChildShapes)
                    // Write the child shapes
                    this.Write(childShape);
            }
            else
            {
                Shape shape = (Shape)a;
                // Pictures use shape type 75 and embed the image in the "pib" property at the
                // rotation-adjusted size. Preset figures write their enum value plus one, and
                // custom geometry uses 0 with explicit vertices and segments.
                if (shape is Picture)
                {
                    var pic = (Picture) shape;
                    var imageData = pic.ImageData;
                    this.WriteFtnType(@"spshapetype", 75);
                    this.WriteFtnType("pib", imageData, s2);
                }
                else if (shape.Geometry.IsPreset)
                {
                    PresetGeometry g = (PresetGeometry) shape.Geometry;
                    this.WriteFtnType(@"spshapetype", (int) g.Figure + 1);
                }
                else
                {
                    // Only custom geometry with at least one path writes vertices and segments.
                    // The first path's size sets the geometry extent in EMU.
                    this.WriteFtnType(@"spshapetype", 0);
                    CustomGeometry g = (CustomGeometry) shape.Geometry;
                    if (g.Count > 0)
                    {
                        Size pathSize = g[0].Size;
                        this.WriteFtnType(@"spsegmentinfoInfo", 0);
                        this.WriteFtnType(@"spsegmentinfoTypes", 0);
                        this.WriteFtnType(@"spgeoLeft", (int) LengthUnitConverter.Convert(pathSize.Width, LengthUnit.Point, LengthUnit.Emu));
                        this.WriteFtnType(@"spgeoTop", (int) LengthUnitConverter.Convert(pathSize.Height, LengthUnit.Point, LengthUnit.Emu));

                        // Write the vertices
                        StringBuilder vertices = new StringBuilder();
                        // Write the segments
                        StringBuilder segments = new StringBuilder();
                        // Count
                        int vertices_count = 0;
                        int segments_count = 0;
                        foreach (CustomPath path in g)
                        {
                            // Processing stops at the first path whose size differs from the first
                            // path, so later paths are dropped along with it.
                            if (path.Size != pathSize)
                                break;
                            // Each element adds its vertices and one segment code. A cubic Bezier
                            // adds three vertices (two control points and the end point) for a
                            // single segment. A triangle written as MoveTo, LineTo, LineTo, Close
                            // gives 3 vertices and, with the path end code, 5 segments.
                            foreach (PathElement data in path)
                            {
                                switch (data.ElementType)
                                {
                                    case PathElementType.Close:
                                        segments.Append(rtfShapeLineEnd);
                                        segments_count += 1;
                                        break;
                                    case PathElementType.MoveTo:
                                        PathMoveTo d5 = (PathMoveTo)data;
                                        vertices.Append(string.Format(rtfShapeVertexPoint,
                                            (int)LengthUnitConverter.Convert(d5.Point.X, LengthUnit.Point, LengthUnit.Emu),
                                            (int)LengthUnitConverter.Convert(d5.Point.Y, LengthUnit.Point, LengthUnit.Emu)));
                                        segments.Append(rtfShapeLineMoveTo);
                                        vertices_count += 1;
                                        segments_count += 1;
                                        break;
                                    case PathElementType.LineTo:
                                        PathLineTo d = (PathLineTo)data;
                                        vertices.Append(string.Format(rtfShapeVertexPoint,
                                            (int)LengthUnitConverter.Convert(d.Point.X, LengthUnit.Point, LengthUnit.Emu),
                                            (int)LengthUnitConverter.Convert(d.Point.Y, LengthUnit.Point, LengthUnit.Emu)));
                                        segments.Append(rtfShapeLineLineTo);
                                        vertices_count += 1;
                                        segments_count += 1;
                                        break;
                                    case PathElementType.CubicBezierTo:
                                        PathCubicBezierTo d2 = (PathCubicBezierTo)data;
                                        vertices.Append(string.Format(rtfShapeVertexPoint,
                                            (int)LengthUnitConverter.Convert(d2.ControlPoint1.X, LengthUnit.Point, LengthUnit.Emu),
                                            (int)LengthUnitConverter.Convert(d2.ControlPoint1.Y, LengthUnit.Point, LengthUnit.Emu)));
                                        vertices.Append(string.Format(rtfShapeVertexPoint,
                                            (int)LengthUnitConverter.Convert(d2.ControlPoint2.X, LengthUnit.Point, LengthUnit.Emu),
                                            (int)LengthUnitConverter.Convert(d2.ControlPoint2.Y, LengthUnit.Point, LengthUnit.Emu)));
                                        vertices.Append(string.Format(rtfShapeVertexPoint,
                                            (int)LengthUnitConverter.Convert(d2.EndPoint.X, LengthUnit.Point, LengthUnit.Emu),
                                            (int)LengthUnitConverter.Convert(d2.EndPoint.Y, LengthUnit.Point, LengthUnit.Emu)));
                                        segments.Append(rtfShapeLineCurveTo);
                                        vertices_count += 3;
                                        segments_count += 1;
                                        break;
                                }
                            }
                            segments.Append(rtfShapePathEnd);
                            segments_count += 1;
                        }
                        // Counts are written after the prefix and before the entries. For example,
                        // two vertices give "8;2;(…);(…)".
                        this.WriteFtnType(@"spgeoVertices", string.Concat(rtfShapeVertices, vertices_count.ToString(), vertices.ToString()));
                        this.WriteFtnType(@"spgeoSegments", string.Concat(rtfShapeSegments, segments_count.ToString(), segments.ToString()));
                    }
                }

                //Outline
                if (shape.Outline.Fill.IsEmpty)
                    this.WriteFtnType(@"fLine", 0);
                else
                    this.Write(shape.Outline);

                //Fill
                if(shape.Fill.IsEmpty)
                    this.WriteFtnType(@"fFilled", 0);
                else
                    this.Write(shape.Fill);

                // Only the two autofit modes write a property. No autofit leaves both unset.
                switch (shape.Text.AutoFit)
                {
                    case ShapeAutoFit.FitTextToShape:
                        this.WriteFtnType(@"sptxbxAutosize", true);
                        break;
                    case ShapeAutoFit.FitShapeToText:
                        this.WriteFtnType(@"fAutoTextMargin", true);
                        break;
                }

                //Margin
                if (shape.Text.Margins.Left != 7.2)
                    this.WriteFtnType(@"dxTextLeft",
                        (int)LengthUnitConverter.Convert(shape.Text.Margins.Left, LengthUnit.Point, LengthUnit.Emu));

                // Text margins of 7.2 points left and right and 3.6 points top and bottom are
                // skipped. Other values are written in EMU.
                if (shape.Text.Margins.Top != 3.6)
                    this.WriteFtnType(@"dyTextTop",
                        (int)LengthUnitConverter.Convert(shape.Text.Margins.Top, LengthUnit.Point, LengthUnit.Emu));

                if (shape.Text.Margins.Right != 7.2)
                    this.WriteFtnType(@"dxTextRight",
                        (int)LengthUnitConverter.Convert(shape.Text.Margins.Right, LengthUnit.Point, LengthUnit.Emu));

                if (shape.Text.Margins.Bottom != 3.6)
                    this.WriteFtnType(@"dyTextBottom",
                        (int)LengthUnitConverter.Convert(shape.Text.Margins.Bottom, LengthUnit.Point, LengthUnit.Emu));

                if (!shape.Text.WrapText)
                    this.WriteFtnType(@"fWrapText", 2);

                if (shape.Text.RotateWithShape)
                    this.WriteFtnType(@"fRotateText", true);

                switch (shape.Text.TextDirection)
                {
                    case TextDirection.TopToBottom:
                        this.WriteFtnType(@"txflTextFlow", 3);
                        break;
                    case TextDirection.BottomToTop:
                        this.WriteFtnType(@"txflTextFlow", 2);
                        break;
                }

                // Unrotated shapes write their text as a {\shptxt …} group. Rotated ones write it
                // as a property and switch to shape type 136, which overrides the type written
                // above.
                if (shape.Text.Blocks.Count > 0)
                {
                    if (shape.Rotation == 0)
                    {
                        this.Write('{');
                        this.Write(@"shptxt");
                        this.Write(shape.Text.Blocks, 0, null, 0, null, false, false);
                        this.Write('}');
                    }
                    else
                    {
                        //If shape is rotated, the text is written as shape properties
                        this.WriteFtnType(@"shptxt", shape.Text.Blocks);
                        this.WriteFtnType(@"txbxtwAlign", true);
                        this.WriteFtnType(@"dptxbxtextAlign", true);
                        this.WriteFtnType(@"spshapetype", 136);

                        // For rotated text the first run in the text sets the text size (as 16.16
                        // fixed point) and the font. If the shape has no fill, a fill is switched
                        // on using that run's font color.
                        Run firstRun = shape.Text.Blocks.GetElements(true, ElementType.Run).FirstOrDefault() as Run;
                        if (firstRun != null)
                        {
                            if (shape.Fill.IsEmpty)
                            {
                                this.WriteFtnType(@"fFilled", true);
                                this.WriteFtnType("fillColor", firstRun.CharacterFormat.FontColor, Color.White);
                            }
                            this.WriteFtnType(@"txs", (int)(firstRun.CharacterFormat.Size * 65536));
                            this.WriteFtnType(@"txfont", firstRun.CharacterFormat.FontName);
                        }
                    }
                }
            }
            this.Write('}');
            this.Write('}');
        }

        /// <summary>
        /// Writes a picture as a {\pict …} group: a {\*\picprop …} block with the shape type, flip,
        /// rotation, optional outline and fill, then the image itself. The goal size is swapped for
        /// near-vertical rotations, as in Write(ShapeBase).
        /// </summary>
        private void Write(Picture picture)
        {
            this.Write('{');
            this.Write(@"pict");
            this.Write('{');
            this.Write(@"*");
            this.Write(@"picprop");

            this.WriteFtnType(@"spshapetype", 75);

            this.WriteFtnType(@"shpfliph", (picture.FlipOrientation & FlipOrientation.Horizontal) == FlipOrientation.Horizontal);
            this.WriteFtnType(@"shpflipv", (picture.FlipOrientation & FlipOrientation.Vertical) == FlipOrientation.Vertical);
            this.WriteFtnType(@"shprotation", (int)(picture.Rotation * 65536));

            this.WriteFtnType(@"shplockanchor", 1);

            // A picture with no parent gets layout in cell switched on.
            if (picture.Parent == null)
                this.WriteFtnType(@"fLayoutInCell", true);

            // Outline
            if (!picture.Outline.Fill.IsEmpty)
                this.Write(picture.Outline);

            // Brush
            if (!picture.Fill.IsEmpty)
                this.Write(picture.Fill);

            this.Write('}');
            Size pict_size = picture.Layout.Size;

            if ((picture.Rotation >= 45 && picture.Rotation < 135) || (picture.Rotation >= 225 && picture.Rotation < 315))
                pict_size = new Size(pict_size.Height, pict_size.Width);
            this.WriteImg(picture.ImageData, pict_size);

            this.Write('}');
        }

        /// <summary>
        /// Inline pictures are written as {\*\shppict …}. Other inline shapes become a field whose
        /// instruction is the text "shpinst" and whose result holds the shape plus a PNG picture
        /// sized from the renderer's bounds. Floating shapes go straight to Write(ShapeBase).
        /// </summary>
        private void WriteShape(ShapeBase a)
        {
            if (a.Layout is InlineLayout)
            {
                if (a is Picture)
                {
                    this.Write('{');
                    this.Write(@"*");
                    this.Write(@"shppict");
                    this.Write((Picture)a);
                    this.Write('}');
                }
                else
                {
                    this.Write('{');
                    this.Write(@"field");

                    this.Write('{');
                    this.Write(@"*");
                    this.Write(@"fldinst");
                    this.WriteText(@"shpinst");
                    this.Write('}');

                    this.Write('{');
                    this.Write(@"fldrslt");

                    this.Write(a);

                    // Draw vector graphics to bitmap
                    var state = new RenderState()
                    {
                        Document = m_document,
                        Options = new PaginatorOptions()
                    };

                    // The geometry renderer runs over the shape to get its bounds in points. Those
                    // bounds are converted to pixels for the bitmap and also used as the inline
                    // size of the picture that is written.
                    var renderer = new PrivovanSoft.Document.Pagination.ShapeGeometryRenderer();
                    renderer.Render(a, state, new Matrix());
                    var bounds = renderer.GetBounds();

                    using (SkiaSharp.SKBitmap bitm = new SkiaSharp.SKBitmap((int)LengthUnitConverter.Convert(bounds.Width, LengthUnit.Point, LengthUnit.Pixel), (int)LengthUnitConverter.Convert(bounds.Height, LengthUnit.Point, LengthUnit.Pixel), false))
                    {
                        MemoryStream ms = new MemoryStream();

                        bitm.Encode(ms, SkiaSharp.SKEncodedImageFormat.Png, 100);
                        Picture p = new Picture(m_document, Layout.Inline(new Size(bounds.Width, bounds.Height)), ms, PictureFormat.Png);
                        this.Write(p);
                    }

                    this.Write('}');
                    this.Write('}');
                }
            }
            else
                this.Write(a);
        }
        /// <summary>
        /// Written as the first entry of the revision author table so that real authors, numbered
        /// from 1, line up with their table positions.
        /// </summary>
        private const string RtfRevisionAuthorTable = @"*";
        /// <summary>
        /// Writes the revision marks for one element: the insert or delete keyword, the author
        /// index and the packed date and time. Move revisions add both author and time pairs plus a
        /// move marker. A null revision writes nothing.
        /// </summary>
        private void Write(Revision a)
        {
            if (a == null)
                return;

            var nd = a.DateTime;
            // Packs the date and time into one integer: minutes in bits 0 to 5, hours in bits 6 to
            // 10, day in bits 11 to 15, month in bits 16 to 19 and years since 1900 from bit 20,
            // each masked to its field width. WriteRevisionGroup and WriteComment use the same
            // packing.
            var m_dateTime = (nd.Minute & 63) + ((nd.Hour & 31) << 6) + ((nd.Day & 31) << 11) + ((nd.Month & 15) << 16) + ((nd.Year - 1900 & 511) << 20);
            switch (a.RevisionType)
            {
                case RevisionType.Insertion:
                    this.Write("revised");
                    this.Write("revauth", CalculateAuthorIndex(a.Author));
                    this.Write("revdttm", m_dateTime);
                    break;
                case RevisionType.Deletion:
                    this.Write("deleted");
                    this.Write("revauthdel", CalculateAuthorIndex(a.Author));
                    this.Write("revdttmdel", m_dateTime);
                    break;
                case RevisionType.MovedFrom:
                    this.Write("deleted");
                    this.Write("revauthdel", CalculateAuthorIndex(a.Author));
                    this.Write("revdttmdel", m_dateTime);
                    this.Write("moveFromRunStart");
                    this.Write("revauthdel", CalculateAuthorIndex(a.Author));
                    this.Write("revdttmdel", m_dateTime);
                    break;
                case RevisionType.MovedTo:
                    this.Write("revised");
                    this.Write("revauth", CalculateAuthorIndex(a.Author));
                    this.Write("revdttm", m_dateTime);
                    this.Write("revauthdel", CalculateAuthorIndex(a.Author));
                    this.Write("revdttmdel", m_dateTime);
                    this.Write("moveToRunStart");
                    break;
            }
        }

        /// <summary>
        /// Closes the move range of the active revision group, choosing the keyword from that
        /// group's type. Both callers check that m_activeRevisionGroup is set before calling.
        /// </summary>
        private void WriteMoveEnd(string id)
        {
            this.Write('{');
            this.Write(@"*");
            if (m_activeRevisionGroup.RevisionType == RevisionType.MovedTo)
                this.Write(@"moveToRangeEnd");
            else
                this.Write(@"moveFromRangeEnd");
            this.WriteText(id);
            this.Write('}');
        }

        /// <summary>
        /// Keeps the move range bookmarks around moved content. Entering a move revision of a new
        /// group closes any open range and opens a new one. Any other revision, or null, closes the
        /// open range. WriteBody and the block writer call it with null to close whatever is still
        /// open.
        /// </summary>
        private void WriteRevisionGroup(Revision r)
        {
            if (r != null && r.Group != null)
            {
                if (r.RevisionType == RevisionType.MovedFrom || r.RevisionType == RevisionType.MovedTo)
                {
                    // These revision types both are parts of (possibly linked) move
                    if (m_activeRevisionGroup == null || m_activeRevisionGroup != r.Group)
                    {
                        // We entered a new revision group
                        // Close any open one
                        if (m_activeRevisionGroup != null)
                        {
                            string oldGroupID;
                            if (m_dictRevisionGroupIds.TryGetValue(m_activeRevisionGroup, out oldGroupID))
                                WriteMoveEnd(oldGroupID);
                            m_activeRevisionGroup = null;
                        }

                        // Check if group was already written
                        if (!m_dictRevisionGroupIds.ContainsKey(r.Group))
                        {
                            m_activeRevisionGroup = r.Group;
                            string groupID;
                            // The first group becomes "_RtfWriterGeneratedID0", the next "…1", and
                            // so on. A group whose linked group already has an ID reuses it, which
                            // pairs the from and to ranges of one move, but the counter still
                            // advances.
                            if (m_activeRevisionGroup.LinkedGroup == null || !m_dictRevisionGroupIds.TryGetValue(m_activeRevisionGroup.LinkedGroup, out groupID)) // Reuse ID if group is linked
                                groupID = @"_RtfWriterGeneratedID" + m_dictRevisionGroupIds.Count.ToString();
                            m_dictRevisionGroupIds[m_activeRevisionGroup] = groupID;
                            this.Write('{');
                            this.Write(@"*");
                            if (m_activeRevisionGroup.RevisionType == RevisionType.MovedTo)
                                this.Write(@"moveToRangeStart");
                            else
                                this.Write(@"moveFromRangeStart");

                            //Id is combination of Author and DateTime in hexadecimal form
                            this.WriteText(groupID);
                            this.WriteText(" ");
                            // After the ID comes the first four characters of the author index in
                            // little-endian hex, then the packed date and time in the same hex
                            // form.
                            this.WriteText(  StringUtils.ToLittleEndianHex(CalculateAuthorIndex(r.Author)).Substring(0,4) + 
                                            StringUtils.ToLittleEndianHex((r.DateTime.Minute & 63) + ((r.DateTime.Hour & 31) << 6) + ((r.DateTime.Day & 31) << 11) + ((r.DateTime.Month & 15) << 16) + ((r.DateTime.Year - 1900 & 511) << 20)));
                            this.Write('}');
                        }
                    }
                    // Move revisions never fall through to the closing code below, so consecutive
                    // inlines of one group stay in a single range.
                    return;
                }
            }

            // Simple revisions have been met. Close the move tag if it is being written
            if (m_activeRevisionGroup != null)
            {
                string groupId;
                if (m_dictRevisionGroupIds.TryGetValue(m_activeRevisionGroup, out groupId))
                    this.WriteMoveEnd(groupId);
                m_activeRevisionGroup = null;
            }
        }
        /// <summary>
        /// Writes the annotation for a comment: optional initials and author, the \chatn mark, then
        /// the {\*\annotation …} group with the reference number, packed date, a reply flag and the
        /// comment's blocks.
        /// </summary>
        private void WriteComment(Comment comment)
        {
            if (!string.IsNullOrEmpty(comment.Initials))
            {
                this.Write('{');
                this.Write(@"*");
                this.Write(@"atnicn");
                this.WriteText(comment.Initials);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(comment.Author))
            {
                this.Write('{');
                this.Write(@"*");
                this.Write(@"atnauthor");
                this.WriteText(comment.Author);
                this.Write('}');
            }
            this.Write(@"chatn");
            this.Write('{');
            this.Write(@"*");
            this.Write(@"annotation");

            int refID;
            // The reference number is the one given when the comment start or end was met, so the
            // annotation ties to its \atrfstart and \atrfend markers.
            if (m_dictComments.TryGetValue(comment, out refID))
            {
                this.Write('{');
                this.Write(@"*");
                this.Write(@"atnref");
                this.WriteText(refID.ToString());
                this.Write('}');
            }
            var nd = comment.Date;
            int m_dateTime = (nd.Minute & 63) + ((nd.Hour & 31) << 6) + ((nd.Day & 31) << 11) + ((nd.Month & 15) << 16) + ((nd.Year - 1900 & 511) << 20);
            this.Write('{');
            this.Write(@"*");
            this.Write(@"atndate");
            this.WriteText(m_dateTime.ToString());
            this.Write('}');
            // Replies only mark that a parent exists. The parent is always written as "0".
            if (comment.ReplyTo != null)
            {
                this.Write('{');
                this.Write(@"*");
                this.Write(@"atnparent");
                this.WriteText("0");
                this.Write('}');
            }
            this.Write(comment.Blocks, 0, null, 0, null, false, false);
            this.Write('}');
        }

        /// <summary>
        /// Writes inlines from index beg to the end, each in its own group where it carries
        /// formatting. Fields call it with a later start index to write the instruction inlines
        /// left over after the plain text runs.
        /// </summary>
        private void Write(InlineCollection a, int beg)
        {
            int j = a.Count;
            for (var i = beg; i < j; i++)
            {
                var elem = a[i];

                // The move range state is updated before every inline, so a move range opens or
                // closes exactly at the boundary where revisions change.
                this.WriteRevisionGroup(elem.Revision);

                switch (elem.ElementType)
                {
                    // Each run is a self-contained group: the resolved character format, then
                    // revision marks, then the escaped text. Formatting therefore never leaks into
                    // the next run.
                    case ElementType.Run:
                    {
                        this.Write('{');
                        var d = ((Run) elem);
                        this.Write(d.CharacterFormat, false);
                        this.Write(elem.Revision);

                        this.WriteText(d.Chars.ToString());
                        this.Write('}');
                        break;
                    }
                    case ElementType.SpecialCharacter:
                    {
                        var d = ((SpecialCharacter) elem);
                        this.Write('{');
                        this.Write(d.CharacterFormat, false);
                        this.Write(elem.Revision);

                        switch (d.CharacterType)
                        {
                            case SpecialCharacterType.Tab:
                                this.Write(@"tab");
                                break;
                            case SpecialCharacterType.LineBreak:
                                this.Write(@"line");
                                break;
                            case SpecialCharacterType.ColumnBreak:
                                this.Write(@"column");
                                break;
                            case SpecialCharacterType.PageBreak:
                                this.Write(@"page");
                                break;
                            case SpecialCharacterType.NoteMark:
                                this.Write(@"chftn");
                                break;

                            case SpecialCharacterType.NoteSeparator:
                                this.Write(@"ftnsep");
                                break;
                            case SpecialCharacterType.NoteContinuationSeparator:
                                this.Write(@"ftnsepc");
                                break;
                            // An absolute position tab writes its leader, then an alignment
                            // keyword chosen by whether it is anchored to the margin or the
                            // indent. Alignments other than center and right fall back to left.
                            case SpecialCharacterType.AbsoluteTab:
                                AbsolutePositionTabCharacter ptab = (AbsolutePositionTabCharacter)d;
                                switch (ptab.Leader)
                                {
                                    case TabCharacterLeader.Dot:
                                        this.Write(@"pvaldot");
                                        break;
                                    case TabCharacterLeader.Hyphen:
                                        this.Write(@"pvalhyph");
                                        break;
                                    case TabCharacterLeader.Underscore:
                                        this.Write(@"pvalul");
                                        break;
                                }

                                if (ptab.RelativeTo == AbsolutePositionTabAnchor.Margin)
                                {
                                    switch (ptab.Alignment)
                                    {
                                        case AbsolutePositionTabAlignment.Center:
                                            this.Write(@"pmartabqc");
                                            break;
                                        case AbsolutePositionTabAlignment.Right:
                                            this.Write(@"pmartabqr");
                                            break;
                                        default:
                                            this.Write(@"pmartabql");
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (ptab.Alignment)
                                    {
                                        case AbsolutePositionTabAlignment.Center:
                                            this.Write(@"pindtabqc");
                                            break;
                                        case AbsolutePositionTabAlignment.Right:
                                            this.Write(@"pindtabqr");
                                            break;
                                        default:
                                            this.Write(@"pindtabql");
                                            break;
                                    }
                                }
                                break;
                        }
                        this.Write('}');

                        break;
                    }
                    // Bookmarks
                    case ElementType.BookmarkStart:
                    {
                        // Bookmark names are written as escaped text, with any revision marks
                        // placed between the keyword and the name.
                        this.Write('{');
                        this.Write(@"*");
                        this.Write(@"bkmkstart");
                        this.Write(elem.Revision);
                        this.WriteText(((BookmarkStart) elem).Name);
                        this.Write('}');
                        break;
                    }
                    case ElementType.BookmarkEnd:
                    {
                        this.Write('{');
                        this.Write(@"*");
                        this.Write(@"bkmkend");
                        this.Write(elem.Revision);
                        this.WriteText(((BookmarkEnd) elem).Name);
                        this.Write('}');
                        break;
                    }
                    // Comments are written as annotations.
                    // There may be situations when comments may not contain start, though.
                    case ElementType.CommentStart:
                    {
                        // A comment gets its reference number, the count before adding it, the
                        // first time its start is met, so the first comment is 0. A repeated start
                        // for the same comment is skipped entirely.
                        var comment = ((CommentStart) elem).Comment;
                        if (m_dictComments.ContainsKey(comment))
                            continue;
                        int refID = m_dictComments.Count;
                        m_dictComments[comment] = refID;
                        this.Write('{');
                        this.Write(@"*");
                        this.Write(@"atrfstart");
                        this.Write(elem.Revision);
                        this.WriteText(refID.ToString());
                        this.Write('}');
                        // A comment with no end is written in full right after its start, since no
                        // end marker will trigger it.
                        if (comment.End == null)
                            WriteComment(comment);
                        break;
                    }
                    case ElementType.CommentEnd:
                    {
                        // The end marker reuses the start's number, or assigns one if the start
                        // was never met, and is always followed by the full annotation.
                        var comment = ((CommentEnd) elem).Comment;
                        int refID;
                        if (!m_dictComments.TryGetValue(comment, out refID))
                        {
                            refID = m_dictComments.Count;
                            m_dictComments[comment] = refID;
                        }
                        this.Write('{');
                        this.Write(@"*");
                        this.Write(@"atrfend");
                        this.Write(elem.Revision);
                        this.WriteText(refID.ToString());
                        this.Write('}');
                        WriteComment(comment);
                        break;
                    }
                    case ElementType.Field:
                    {
                        // Writes a field as {\field [\flddirty][\fldlock] {\*\fldinst
                        // …}{\*\fldrslt …}}, with revision marks after the flags.
                        Field f = (Field) elem;
                        this.Write('{');
                        this.Write(@"field");

                        if (f.IsDirty)
                        {
                            this.Write(@"flddirty");
                        }

                        if (f.IsLocked)
                        {
                            this.Write(@"fldlock");
                        }

                        this.Write(elem.Revision);
                        {
                            this.Write('{');
                            this.Write(@"*");
                            this.Write(@"fldinst");
                            {
                                this.Write('{');
                                this.Write(f.CharacterFormat, false);
                                var sb = new StringBuilder();

                                // The instruction text starts with the upper-case field type name
                                // and a space, unless the type is NoField.
                                if (f.FieldType != FieldType.NoField)
                                {
                                    sb.Append(Enum.GetName(typeof (FieldType), f.FieldType).ToUpperInvariant());
                                    sb.Append(' ');
                                }

                                // Leading Run inlines are joined into the instruction text.
                                // Counting stops at the first non-Run, and from there the
                                // remaining inlines are written as elements inside the
                                // instruction.
                                var beg2 = 0;
                                if (f.InstructionInlines.Count > 0)
                                    foreach (var elem2 in f.InstructionInlines)
                                    {
                                        if (!(elem2 is Run))
                                            break;
                                        var e = (Run) elem2;
                                        sb.Append(e.Text);
                                        beg2++;
                                    }
                                this.WriteText(sb.ToString());
                                this.Write('}');
                                // Form field data sits inside the instruction destination after
                                // the instruction text.
                                if (f.FormData != null)
                                    this.Write(f);
                                if (beg2 < f.InstructionInlines.Count)
                                    this.Write(f.InstructionInlines, beg2);
                            }
                            this.Write('}');
                            this.Write('{');
                            this.Write(@"*");
                            this.Write(@"fldrslt");
                            {
                                // An empty result still gets a character format so that the result
                                // group is not empty.
                                if (f.ResultInlines.Count > 0)
                                    this.Write(f.ResultInlines, 0);
                                else
                                    this.Write(f.CharacterFormat, false);
                            }
                            this.Write('}');
                        }
                        this.Write('}');
                        break;
                    }
                    case ElementType.InlineContentControl:
                    {
                        // Content controls add no markup of their own. Their inlines are written
                        // in place as if they belonged to the parent.
                        InlineContentControl icc = (InlineContentControl)elem;
                        this.Write(icc.Inlines, 0);
                        break;
                    }
                    case ElementType.Hyperlink:
                    {
                        // Hyperlinks become HYPERLINK fields. The \l switch marks links to
                        // bookmarks, and \o and \t are added only when the screen tip or target
                        // frame is not blank. The address is quoted but any quotes inside it are
                        // not escaped.
                        Hyperlink h = (Hyperlink) elem;
                        this.Write('{');
                        this.Write(@"field");
                        this.Write(elem.Revision);
                        this.Write('{');
                        this.Write(@"*");
                        this.Write(@"fldinst");
                        this.WriteText(@"HYPERLINK ");

                        if (h.IsBookmarkLink)
                            this.WriteText(@"\l ");
                        this.WriteText(@"""" + h.Address + @"""");
                        if (!string.IsNullOrWhiteSpace(h.ScreenTip))
                            this.WriteText(@" \o """ + h.ScreenTip + @"""");
                        if (!string.IsNullOrWhiteSpace(h.TargetFrame))
                            this.WriteText(@" \t """ + h.TargetFrame + @"""");
                        this.Write('}');
                        this.Write('{');
                        this.Write(@"*");
                        this.Write(@"fldrslt");
                        {
                            this.Write(h.DisplayInlines, 0);
                        }
                        this.Write('}');
                        this.Write('}');
                        break;
                    }
                    case ElementType.Shape:
                    case ElementType.ShapeGroup:
                    case ElementType.Picture:
                    {
                        // Shapes, groups and pictures are wrapped in a group with their character
                        // format and revision marks, and WriteShape chooses between inline and
                        // floating output.
                        this.Write('{');
                        this.Write(((ShapeBase) elem).CharacterFormat, false);
                        this.Write(elem.Revision);
                        this.WriteShape((ShapeBase) elem);
                        this.Write('}');
                        break;
                    }
                    case ElementType.Note:
                    {
                        // Writes a footnote or endnote: the reference mark, then a {\footnote …}
                        // group (with \ftnalt for endnotes) holding the note body.
                        Note a2 = (Note) elem;
                        this.Write('{');
                        this.Write(a2.CharacterFormat, false);
                        this.Write(elem.Revision);

                        // With no custom mark the automatic \chftn is used. Otherwise only the
                        // first character of the custom mark goes before the note group.
                        if (string.IsNullOrEmpty(a2.CustomMark))
                            this.Write(@"chftn");
                        else
                            this.Write(new char[] { a2.CustomMark[0] });

                        this.Write('{');
                        this.Write(@"footnote");
                        if (a2.NoteType == NoteType.Endnote)
                            this.Write(@"ftnalt");

                        //The note mark is temporarily inserted into the note body and removed after writing
                        Inline customInline = null;
                        // So that the note body shows its mark, a note mark (or a run with the
                        // custom mark) is inserted at the start of the first paragraph when one is
                        // not already there. It is removed again after writing, so the document
                        // ends up unchanged.
                        if (string.IsNullOrEmpty(a2.CustomMark))
                        {
                            if (!a2.GetChildElements(true, ElementType.SpecialCharacter).Any(x => ((SpecialCharacter)x).CharacterType == SpecialCharacterType.NoteMark))
                            {
                                if (a2.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() is Paragraph firstPar)
                                {
                                    var notemarkInline = new SpecialCharacter(m_document, SpecialCharacterType.NoteMark);
                                    notemarkInline.CharacterFormat = a2.CharacterFormat.Clone();
                                    firstPar.Inlines.Insert(0, notemarkInline);
                                    customInline = notemarkInline;
                                }
                            }
                        }
                        else
                        {
                            Paragraph p = a2.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                            if(p != null && !p.Content.ToString().StartsWith(a2.CustomMark))
                            {
                                var newInline = new Run(m_document, a2.CustomMark);
                                newInline.CharacterFormat = a2.CharacterFormat.Clone();
                                p.Inlines.Insert(0, newInline);

                                customInline = newInline;
                            }
                        }

                        this.Write(a2.Blocks, 0, null, 0, null, false, false);
                        if(customInline != null)
                            customInline.ParentCollection.Remove(customInline);

                        this.Write('}');

                        // The remaining characters of a custom mark of two or more characters
                        // follow the note group. For example, "*a" writes '*' before the group and
                        // "a" after it.
                        if (!string.IsNullOrEmpty(a2.CustomMark) && a2.CustomMark.Length > 1)
                            this.WriteText(a2.CustomMark.Substring(1));
                        this.Write('}');

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stores autofit widths as preferred widths of the table's cells, which changes the
        /// document. Only cells spanning one column get a width, while spanning cells just advance
        /// the column counter. For example, spans [2,1] with widths [50,60,70] give the second cell
        /// 70 points.
        /// </summary>
        private void Write(PrivovanSoft.Document.Tables.Table a, double[] widths)
        {
            foreach (PrivovanSoft.Document.Tables.TableRow row in a.Rows)
            {
                var c = 0;
                foreach (PrivovanSoft.Document.Tables.TableCell cell in row.Cells)
                {
                    if (cell.ColumnSpan == 1 && c < widths.Length)
                        cell.CellFormat.PreferredWidth = new PrivovanSoft.Document.Tables.TableWidth(widths[c], PrivovanSoft.Document.Tables.TableWidthUnit.Point);
                    c += cell.ColumnSpan;
                }
            }
        }

        /// <summary>
        /// Writes a table at nesting level row_indent, where 1 is top level. It computes grid
        /// column edges from an autofit layout and then, row by row, writes the row definition
        /// (before the cells only at top level), the cell contents and the row definition after the
        /// cells, tracking vertical merges across rows.
        /// </summary>
        private void Write(PrivovanSoft.Document.Tables.Table a, int row_indent)
        {
            // Maps a grid position to {row index where the vertical merge ends, column span}, so
            // that covered cells in later rows count with the merged cell's span when the grid is
            // measured.
            var rowSpans = new Dictionary<int, int[]>();

            int rowSpanned, cellSpan;
            int gridCount = 0;

            rowSpanned = 0;
            foreach (PrivovanSoft.Document.Tables.TableRow f in a.Rows)
            {
                var gridPosition = f.RowFormat.GridBefore;
                foreach (PrivovanSoft.Document.Tables.TableCell g in f.Cells)
                {
                    cellSpan = g.ColumnSpan;
                    int[] overflow;
                    // In a covered row the cell at that grid position takes the merging cell's
                    // span. For example, a cell with RowSpan 2 in row 0 stores [2, span], and row
                    // 1 (rowSpanned 1, which is less than 2) uses that span.
                    if (rowSpans.TryGetValue(gridPosition, out overflow) && rowSpanned < overflow[0])
                        cellSpan = overflow[1];

                    //When Vertically merged, save grid position 
                    if (g.RowSpan > 1)
                        rowSpans[gridPosition] = new int[] { rowSpanned + g.RowSpan, cellSpan };

                    gridPosition += cellSpan;
                }
                // The grid width is the widest row, counted from its GridBefore offset.
                gridCount = Math.Max(gridCount, gridPosition);
                ++rowSpanned;
            }

            var gridWidths = new int[gridCount];

            // A throwaway layout state on a page-sized column of the first section is used only to
            // run the table's autofit calculation.
            var formatState = new FormatState() { Document = m_document, Options = new PaginatorOptions(), Page = new Pagination.Page(m_document), Section = m_document.Sections[0] };

            var sect = new SectionFrame(formatState.Page, m_document.Sections[0]);

            var txtc = new TextColumn(sect);

            sect.AddChild(txtc);

            txtc.Bounds = new PrivovanSoft.Document.Drawing.Rectangle(0, 0, m_document.Sections[0].PageSetup.PageWidth, m_document.Sections[0].PageSetup.PageHeight, LengthUnit.Point);

            var calculatedWidths = ((PrivovanSoft.Document.Pagination.TableFrame) a.CreateFrame(txtc, formatState)).CalculateAutoFit(formatState.Clone());

            {
                // Grid entries hold cumulative right edges in twips. Autofit widths of 72 and 144
                // points give [1440, 4320]. Columns beyond the calculated widths add 20 twips
                // each.
                for (int i = 0, current = 0; i < gridCount; i++)
                {
                    if (i < calculatedWidths.Length)
                        gridWidths[i] = current + (int)LengthUnitConverter.Convert(calculatedWidths[i], LengthUnit.Point, LengthUnit.Twip);
                    else
                        gridWidths[i] = current + 20;

                    current = gridWidths[i];
                }
            }

            // Making autofit widths default
            this.Write(a, calculatedWidths);

            // Conditional style data is gathered only when the table has a style and some style
            // options are set. Otherwise tblStyle stays None and no per-cell style markers are
            // written.
            var tblStyle = ss.TableStyleOptions.None;
            ss.TableStyleFormatCollection conditionalFormats = null;
            ss.TableStyleFormatType[] formatTypes = null;
            var styleIndex = default(int?);
            int rowOffset = 0, columnOffset = 0, rowBandSize = 0, columnBandSize = 0;

            if (a.TableFormat.Style != null)
            {
                tblStyle = a.TableFormat.StyleOptions;
                if(tblStyle != ss.TableStyleOptions.None)
                {
                    rowBandSize = a.TableFormat.Style.TableFormat.RowBandSize;
                    columnBandSize = a.TableFormat.Style.TableFormat.ColumnBandSize;
                    styleIndex = this.m_dictStyles[a.TableFormat.Style];
                    conditionalFormats = a.TableFormat.Style.ConditionalFormats;
                    // Twelve slots, enough for every format type a single cell can collect in the
                    // loop below.
                    formatTypes = new ss.TableStyleFormatType[12];

                    // When the style formats the header row (or a corner touching it), row banding
                    // starts counting after that row, so rowOffset -1 makes row 1 the first band.
                    // FirstColumn does the same for columns.
                    if ((tblStyle & ss.TableStyleOptions.FirstRow) == ss.TableStyleOptions.FirstRow)
                    {
                        if (conditionalFormats.Contains(ss.TableStyleFormatType.FirstRow) ||
                            conditionalFormats.Contains(ss.TableStyleFormatType.TopLeftCell) ||
                            conditionalFormats.Contains(ss.TableStyleFormatType.TopRightCell))
                            rowOffset = -1;
                    }
                    if ((tblStyle & ss.TableStyleOptions.FirstColumn) == ss.TableStyleOptions.FirstColumn)
                    {
                        if (conditionalFormats.Contains(ss.TableStyleFormatType.FirstColumn) ||
                            conditionalFormats.Contains(ss.TableStyleFormatType.TopLeftCell) ||
                            conditionalFormats.Contains(ss.TableStyleFormatType.BottomLeftCell))
                            columnOffset = -1;
                    }
                }
            }

            var u = a.Rows.Count - 1;

            // Maps a grid position to {the cell that starts the vertical merge, index of its last
            // covered row}. It persists across rows and is how later rows know to write \clvmrg.
            var mergedVertically = new Dictionary<int, object[]>();
            for (int i = 0; i <= u; ++i)
            {
                var row = a.Rows[i];
                var v = row.Cells.Count - 1;

                // At top level the row definition is also written before the cell contents, and
                // again after them below.
                if (row_indent == 1)
                {
                    //Row properties before the row contents
                    Write();
                    Write(@"trowd");
                    Write(@"irow", i);
                    Write(@"irowband", i + rowOffset);
                    if (i == u)
                        Write(@"lastrow");
                    // A fixed \ts15 is written for every row ahead of the table format, which
                    // writes its own \ts when the table has a style.
                    Write(@"ts15");

                    // A row with GridBefore columns uses the right edge of its last skipped column
                    // as \trgaph.
                    if (row.RowFormat.GridBefore > 0)
                        this.Write(@"trgaph", gridWidths[row.RowFormat.GridBefore - 1]);

                    this.Write(a.TableFormat, false);

                    if (rowBandSize > 0)
                        Write(@"tscbandhorzeven", rowBandSize);
                    if (columnBandSize > 0)
                        Write(@"tscbandhorzodd", columnBandSize);

                    Write(row.RowFormat);

                    // cellPos starts one column before the first cell, so after adding the span it
                    // points at that cell's right edge. For example, GridBefore 0 and a first cell
                    // spanning 2 give \cellx from gridWidths[1].
                    var cellPos = row.RowFormat.GridBefore - 1;
                    for (int j = 0; j <= v; ++j)
                    {
                        Write();

                        PrivovanSoft.Document.Tables.TableCell cell = row.Cells[j];
                        object[] mergedCell;

                        //Check if there was cell before (passed in Rowspan)
                        if (mergedVertically.TryGetValue(cellPos, out mergedCell))
                        {
                            this.Write(@"clvmrg");
                            this.Write(cell.CellFormat, false);

                            cell = (PrivovanSoft.Document.Tables.TableCell)mergedCell[0];
                        }
                        else
                        {
                            //If this cell begins the merge
                            if (cell.RowSpan > 1)
                            {
                                // The merge start is recorded with its last covered row, which is
                                // this row plus RowSpan minus 1.
                                mergedVertically[cellPos] = new object[] { cell, i + cell.RowSpan - 1 };
                                this.Write(@"clvmgf");
                            }

                            this.Write(cell.CellFormat, false);
                        }

                        cellPos += cell.ColumnSpan;

                        this.Write(@"cellx", gridWidths[cellPos]);
                    }
                }

                //Write texts of the cells
                var v2 = row.RowFormat.GridBefore - 1;
                // Second pass over the row: the contents of each cell, ended with \cell at top
                // level or \nestcell for nested tables.
                for (int j = 0; j <= v; ++j)
                {
                    Write();

                    // c counts the conditional formats collected for this cell. The block writer
                    // receives it as arrayPosition and writes the markers from the last collected
                    // to the first.
                    var c = 0;
                    if (tblStyle != ss.TableStyleOptions.None)
                    {
                        if (j == 0 && i == 0 &&
                            (tblStyle & ss.TableStyleOptions.FirstColumn) == ss.TableStyleOptions.FirstColumn &&
                            (tblStyle & ss.TableStyleOptions.FirstRow) == ss.TableStyleOptions.FirstRow &&
                            conditionalFormats.Contains(ss.TableStyleFormatType.TopLeftCell))
                                formatTypes[c++] = ss.TableStyleFormatType.TopLeftCell;

                        if (j == v && i == 0 &&
                            (tblStyle & ss.TableStyleOptions.LastColumn) == ss.TableStyleOptions.LastColumn &&
                            (tblStyle & ss.TableStyleOptions.FirstRow) == ss.TableStyleOptions.FirstRow &&
                            conditionalFormats.Contains(ss.TableStyleFormatType.TopRightCell))
                                formatTypes[c++] = ss.TableStyleFormatType.TopRightCell;

                        if (j == 0 && i == u &&
                            (tblStyle & ss.TableStyleOptions.FirstColumn) == ss.TableStyleOptions.FirstColumn &&
                            (tblStyle & ss.TableStyleOptions.LastRow) == ss.TableStyleOptions.LastRow &&
                            conditionalFormats.Contains(ss.TableStyleFormatType.BottomLeftCell))
                                formatTypes[c++] = ss.TableStyleFormatType.BottomLeftCell;

                        if (j == v && i == u &&
                            (tblStyle & ss.TableStyleOptions.LastColumn) == ss.TableStyleOptions.LastColumn &&
                            (tblStyle & ss.TableStyleOptions.LastRow) == ss.TableStyleOptions.LastRow &&
                            conditionalFormats.Contains(ss.TableStyleFormatType.BottomRightCell))
                                formatTypes[c++] = ss.TableStyleFormatType.BottomRightCell;

                        if (i == 0 && (tblStyle & ss.TableStyleOptions.FirstRow) == ss.TableStyleOptions.FirstRow &&
                            conditionalFormats.Contains(ss.TableStyleFormatType.FirstRow))
                                formatTypes[c++] = ss.TableStyleFormatType.FirstRow;

                        if (i == u && (tblStyle & ss.TableStyleOptions.LastRow) == ss.TableStyleOptions.LastRow &&
                            conditionalFormats.Contains(ss.TableStyleFormatType.LastRow))
                                formatTypes[c++] = ss.TableStyleFormatType.LastRow;

                        if (j == 0 && (tblStyle & ss.TableStyleOptions.FirstColumn) == ss.TableStyleOptions.FirstColumn &&
                            conditionalFormats.Contains(ss.TableStyleFormatType.FirstColumn))
                                formatTypes[c++] = ss.TableStyleFormatType.FirstColumn;

                        if (j == v && (tblStyle & ss.TableStyleOptions.LastColumn) == ss.TableStyleOptions.LastColumn &&
                            conditionalFormats.Contains(ss.TableStyleFormatType.LastColumn))
                                formatTypes[c++] = ss.TableStyleFormatType.LastColumn;

                        // Band position is computed from the column and row indexes shifted by the
                        // header offsets. Negative values are the header row or column and get no
                        // band.
                        int k = j + columnOffset;
                        int q = i + rowOffset;

                        if ((tblStyle & ss.TableStyleOptions.BandedColumns) == ss.TableStyleOptions.BandedColumns && k >= 0)
                        {
                            var colBandSize = columnBandSize;
                            // With band size 1 and column offset -1, column 1 has k 0, so 0 % 2 <
                            // 1 makes it odd, and column 2 has k 1, which makes it even. A band
                            // size of 2 groups columns in pairs.
                            if (k % (colBandSize * 2) < colBandSize)
                            {
                                if (conditionalFormats.Contains(ss.TableStyleFormatType.OddBandedColumns))
                                    formatTypes[c++] = ss.TableStyleFormatType.OddBandedColumns;
                            }
                            else if (conditionalFormats.Contains(ss.TableStyleFormatType.EvenBandedColumns))
                                formatTypes[c++] = ss.TableStyleFormatType.EvenBandedColumns;
                        }

                        if ((tblStyle & ss.TableStyleOptions.BandedRows) == ss.TableStyleOptions.BandedRows && q >= 0)
                        {
                            var bandSize = rowBandSize;
                            if (q % (bandSize * 2) < bandSize)
                            {
                                if (conditionalFormats.Contains(ss.TableStyleFormatType.OddBandedRows))
                                    formatTypes[c++] = ss.TableStyleFormatType.OddBandedRows;
                            }
                            else if (conditionalFormats.Contains(ss.TableStyleFormatType.EvenBandedRows))
                                formatTypes[c++] = ss.TableStyleFormatType.EvenBandedRows;
                        }
                    }

                    PrivovanSoft.Document.Tables.TableCell cell = row.Cells[j];
                    object[] mergedData;
                    // A cell covered by a vertical merge writes only an empty table paragraph, and
                    // the position advances by the merging cell's span.
                    if (mergedVertically.TryGetValue(v2, out mergedData) && mergedData[0] != cell)
                    {
                        //The cell is covered by a vertically merged cell
                        v2 += ((PrivovanSoft.Document.Tables.TableCell)mergedData[0]).ColumnSpan;
                        this.Write(@"pard");
                        this.Write(@"intbl");
                        this.Write(@"itap", row_indent);
                    }
                    else
                    {
                        // Cell blocks are written one nesting level deeper by the block writer,
                        // with the style index and the collected conditional formats. An empty
                        // cell still gets an empty table paragraph.
                        if (cell.Blocks.Count > 0)
                            this.Write(cell.Blocks, row_indent, styleIndex, c, formatTypes, false, false);
                        else
                        {
                            this.Write(@"pard");
                            this.Write(@"intbl");
                            this.Write(@"itap", row_indent);
                        }

                        v2 += cell.ColumnSpan;
                    }

                    // Nested cells end with \nestcell, followed by a {\nonesttables\par} group
                    // that RTF readers without nested table support see as a plain paragraph.
                    if (row_indent == 1)
                    {
                        this.Write(@"intbl");
                        this.Write(@"itap", row_indent);
                        this.Write(@"cell");
                    }
                    else
                    {
                        this.Write(@"intbl");
                        this.Write(@"itap", row_indent);
                        this.Write(@"nestcell");
                        this.Write('{');
                        this.Write(@"nonesttables");
                        this.Write(@"par");
                        this.Write('}');
                    }
                }

                // For nested tables the row definition goes into {\*\nesttableprops …}, which the
                // \nestrow branch below closes.
                if (row_indent > 1)
                {
                    this.Write('{');
                    this.Write(@"*");
                    this.Write(@"nesttableprops");
                }

                //Row properties after the row contents
                Write();
                // The row definition written after the contents is required in every case. It
                // repeats the row properties and cell edges written before the contents at top
                // level.
                Write(@"trowd");
                Write(@"irow", i);
                Write(@"irowband", i + rowOffset);
                if (i == u)
                    Write(@"lastrow");
                Write(@"ts15");

                if (row.RowFormat.GridBefore > 0)
                    this.Write(@"trgaph", gridWidths[row.RowFormat.GridBefore - 1]);

                this.Write(a.TableFormat, false);

                if (rowBandSize > 0)
                    Write(@"tscbandhorzeven", rowBandSize);
                if (columnBandSize > 0)
                    Write(@"tscbandhorzodd", columnBandSize);

                Write(row.RowFormat);

                var cellPosition = row.RowFormat.GridBefore - 1;
                for (int j = 0; j <= v; ++j)
                {
                    Write();

                    PrivovanSoft.Document.Tables.TableCell cell = row.Cells[j];
                    object[] mergedCell;
                    // A merge entry is removed on its last covered row, so rows after the merge
                    // are written normally.
                    if (mergedVertically.TryGetValue(cellPosition, out mergedCell) && mergedCell[0] != cell)
                    {
                        if (i >= (int)mergedCell[1])
                            mergedVertically.Remove(cellPosition);

                        this.Write(@"clvmrg");
                        this.Write(cell.CellFormat, false);
                        cell = (PrivovanSoft.Document.Tables.TableCell)mergedCell[0];
                    }
                    else
                    {
                        if (cell.RowSpan > 1)
                        {
                            // Nested tables record merge starts only here, because the definition
                            // before the contents is written only at top level.
                            if (row_indent > 1)
                                mergedVertically[cellPosition] = new object[] { cell, i + cell.RowSpan - 1 };
                            this.Write(@"clvmgf");
                        }

                        this.Write(cell.CellFormat, false);
                    }

                    cellPosition += cell.ColumnSpan;
                    this.Write(@"cellx", gridWidths[cellPosition]);
                }

                // A top-level row ends with \row. A nested row ends with \nestrow, the closing
                // brace of nesttableprops, and another {\nonesttables\par} group.
                if (row_indent == 1)
                    this.Write(@"row");
                else
                {
                    this.Write(@"nestrow");
                    this.Write('}');
                    this.Write('{');
                    this.Write(@"nonesttables");
                    this.Write(@"par");
                    this.Write('}');
                }
            }
        }

        /// <summary>
        /// Writes a table of contents or similar list as a field: the instruction is the upper-case
        /// field type name, a space and the instruction text, and the result holds the entry
        /// blocks. It starts with \pard so that paragraph state does not carry into the field.
        /// </summary>
        private void Write(TableOfEntries toa, int depth, bool isNotEnd)
        {
            Write(@"pard");
            Write('{');
            Write(@"field");
            Write('{');
            Write(@"*");
            Write(@"fldinst");
            string fieldType = Enum.GetName(typeof(FieldType), toa.FieldType).ToUpperInvariant();

            this.WriteText(string.Concat(fieldType, " ", toa.InstructionText));

            Write('}');
            Write('{');
            Write(@"fldrslt");
            Write(toa.Entries, depth, null, 0, null, isNotEnd, false);
            Write('}');
            Write('}');
        }

        /// <summary>
        /// Writes the computed list label of a paragraph as a {\listtext …} group ahead of the
        /// paragraph, so readers that ignore list tables still show the number or bullet.
        /// </summary>
        private void Write(ListItem a)
        {
            Write('{');
            Write(@"listtext");
            Write(@"pard");
            Write(@"plain");
            Write(a.Inlines, 0);
            Write('}');
        }
        /// <summary>
        /// Writes a collection of blocks.
        /// </summary>
        /// <param name="a">Blocks to write.</param>
        /// <param name="rowLev">Table nesting level, 0 outside of tables.</param>
        /// <param name="styleIndex">Index of the table style, if any.</param>
        /// <param name="arrayPosition">Count of the conditional formats collected in <paramref name="formatType"/>.</param>
        /// <param name="formatType">Conditional formats that apply to the current cell; they are written from the last to the first.</param>
        /// <param name="isNotEnd">Whether a paragraph mark is written after the last paragraph.</param>
        /// <param name="sectionWriting">Whether an open move revision is closed after writing.</param>
        private void Write(BlockCollection a, int rowLev, int? styleIndex, int arrayPosition, ss.TableStyleFormatType[] formatType, bool isNotEnd, bool sectionWriting)
        {
            var length = a.Count;

            // Paragraphs, tables, tables of entries and block content controls are written in
            // order. Other block types write nothing.
            for (var i = 0; i < length; ++i)
            {
                bool lastElement = i == length - 1;

                //Write block
                var block = a[i];

                var blockType = block.ElementType;
                switch (blockType)
                {
                    case ElementType.Paragraph:
                        Paragraph p = (block as Paragraph);
                        // Revision move ranges are updated both before the paragraph's inlines and
                        // again after them, so a range opened by the last inline is evaluated
                        // against the paragraph's own revision.
                        this.WriteRevisionGroup(p.Revision);

                        bool par_format_Listformat = p.ListFormat.IsList;

                        // The list label group is written only when list items were calculated and
                        // attached to the paragraph.
                        if (par_format_Listformat && p.ListItem != null)
                            this.Write(p.ListItem);

                        // Every paragraph starts from \pard\plain, so no paragraph or character
                        // property leaks from the previous paragraph.
                        this.Write(@"pard");
                        this.Write(@"plain");

                        if (par_format_Listformat)
                        {
                            // List formats share an \ls number when an equal one is already
                            // registered and this one has no level overrides. The first list gets
                            // \ls1, an equal later paragraph reuses \ls1, and a paragraph with
                            // overrides always adds a new entry.
                            int part = -1;
                            {
                                ListFormat li = p.ListFormat;

                                if (!li.ListLevelFormat.GetDirectData().HasOverrides())
                                    part = this.m_dictLists.FindLastIndex(li.Equals);
                            }
                            if (part == -1)
                            {
                                this.m_dictLists.Add(p.ListFormat);
                                part = m_dictLists.Count;
                            }
                            else
                                part += 1; //Counter for RTF

                            // \ls is the 1-based position in m_dictLists, which
                            // WriteListStyleTable writes in the same order.
                            Write(@"ls", part);

                            Write(@"ilvl", p.ListFormat.ListLevelNumber);
                        }
                        else if (p.ParagraphFormat.Style != null && p.ParagraphFormat.Style.ListFormat.IsList)
                        {
                            // A paragraph that gets its list only from its style writes \ls0 at
                            // level 0.
                            Write(@"ls", 0);
                            Write(@"ilvl", 0);
                        }

                        this.Write(p.ParagraphFormat);

                        // Paragraphs inside tables get \intbl, and from nesting level 2 on also
                        // \itap with the level.
                        if (rowLev > 0)
                        {
                            this.Write(@"intbl");
                            if (rowLev > 1)
                                Write(@"itap", rowLev);

                            // Table style markers are written only for cells of a styled table,
                            // followed by \tscellcfpat with the style index.
                            if (styleIndex != null)
                            {
                                // Conditional formats are read from the last collected to the
                                // first, with a local index, so every paragraph gets these markers.
                                for (int formatIndex = arrayPosition - 1; formatIndex >= 0; formatIndex--)
                                {
                                    switch (formatType[formatIndex])
                                    {
                                        case (ss.TableStyleFormatType.BottomLeftCell):
                                            Write(@"tscnwcell");
                                            break;
                                        case (ss.TableStyleFormatType.BottomRightCell):
                                            Write(@"tscnecell");
                                            break;
                                        case (ss.TableStyleFormatType.EvenBandedColumns):
                                            Write(@"tscneven");
                                            break;
                                        case (ss.TableStyleFormatType.EvenBandedRows):
                                            Write(@"tscneven");
                                            break;
                                        case (ss.TableStyleFormatType.FirstColumn):
                                            Write(@"tscnfirstcol");
                                            break;
                                        case (ss.TableStyleFormatType.FirstRow):
                                            Write(@"tscnfirstrow");
                                            break;
                                        case (ss.TableStyleFormatType.LastColumn):
                                            Write(@"tscnlastcol");
                                            break;
                                        case (ss.TableStyleFormatType.LastRow):
                                            Write(@"tscnlastrow");
                                            break;
                                        case (ss.TableStyleFormatType.OddBandedColumns):
                                            Write(@"tscnodd");
                                            break;
                                        case (ss.TableStyleFormatType.OddBandedRows):
                                            Write(@"tscnoddrow");
                                            break;
                                        case (ss.TableStyleFormatType.TopLeftCell):
                                            Write(@"tscnnwcell");
                                            break;
                                        case (ss.TableStyleFormatType.TopRightCell):
                                            Write(@"tscnecell");
                                            break;
                                    }
                                }

                                this.Write(@"tscellcfpat", styleIndex.Value);
                            }
                        }

                        this.Write(p.Inlines, 0);
                        this.WriteRevisionGroup(p.Revision);

                        if (p.Revision != null)
                            this.Write(p.Revision);

                        this.Write(p.CharacterFormatForParagraphMark, false);

                        // The last block's paragraph mark is left out unless isNotEnd asks for it,
                        // so a cell or a non-final section does not end with an extra empty
                        // paragraph.
                        if (!lastElement || isNotEnd)
                            this.Write(@"par");
                        break;
                    case ElementType.Table:
                        // A nested table is one level deeper than its container, so a table in the
                        // body (rowLev 0) becomes a top-level table with row_indent 1.
                        this.Write((PrivovanSoft.Document.Tables.Table)block, rowLev + 1);
                        break;
                    case ElementType.TableOfEntries:
                        // A table of entries that is not the last block always ends its entries
                        // with \par. The last one follows the caller's isNotEnd.
                        if(i < a.Count - 1)
                            Write((TableOfEntries)block, rowLev, true);
                        else
                            Write((TableOfEntries)block, rowLev, isNotEnd);
                        break;
                    case ElementType.BlockContentControl:
                        // A block content control's blocks are written in place and always end
                        // with \par.
                        Write(((BlockContentControl)block).Blocks, rowLev, null, 0, null, true, false);
                        break;
                }
            }

            // Header, footer, separator and section writers pass true so that a move range open at
            // the end of these blocks is closed inside the same destination.
            if(sectionWriting)
                this.WriteRevisionGroup(null);

        }

        /// <summary>
        /// Writes document-level settings taken from the first section and the document settings,
        /// the page background, note settings and separators, and then each section with its
        /// properties, headers and footers and blocks. Nothing is written when there are no
        /// sections.
        /// </summary>
        private void WriteBody()
        {
            if (this.m_document.Sections.Count == 0)
                return;

            var pageSetup = this.m_document.Sections[0].PageSetup;

            IEnumerable<ListItem> l = null;
            // List item labels are calculated once, before any paragraph is written, only when the
            // options ask for it.
            if (dst_saveOptions.CalculateListItems)
                l = this.m_document.CalculateListItems();

            // The first section's page setup becomes the document default. Later sections write
            // their own page size and margins only when they differ from it.
            PageSetup setup = this.m_document.Sections[0].PageSetup;
            this.Write(@"paperw", (int)LengthUnitConverter.Convert(setup.PageWidth, LengthUnit.Point, LengthUnit.Twip));
            this.Write(@"paperh", (int)LengthUnitConverter.Convert(setup.PageHeight, LengthUnit.Point, LengthUnit.Twip));
            this.Write(@"margl", (int)LengthUnitConverter.Convert(setup.PageMargins.Left, LengthUnit.Point, LengthUnit.Twip));
            this.Write(@"margr", (int)LengthUnitConverter.Convert(setup.PageMargins.Right, LengthUnit.Point, LengthUnit.Twip));
            this.Write(@"margt", (int)LengthUnitConverter.Convert(setup.PageMargins.Top, LengthUnit.Point, LengthUnit.Twip));
            this.Write(@"margb", (int)LengthUnitConverter.Convert(setup.PageMargins.Bottom, LengthUnit.Point, LengthUnit.Twip));
            this.Write(@"gutter", (int)LengthUnitConverter.Convert(setup.PageMargins.Gutter, LengthUnit.Point, LengthUnit.Twip));
            if (this.m_document.Settings.HasFacingPages)
                this.Write(@"facingp");
            if (this.m_document.Settings.MirrorMargins)
                this.Write(@"margmirror");

            this.Write(@"deftab", (int)LengthUnitConverter.Convert(m_document.Settings.DefaultTabStop, LengthUnit.Point, LengthUnit.Twip));
            if (this.m_document.Settings.CharacterSpacingControl == CharacterSpacingControlType.DoNotCompress)
                this.Write(@"dntblnsbdb");
            if (this.m_document.Settings.UseIndentAsNumberingTabStop)
                this.Write(@"nolnhtadjtbl");
            if (this.m_document.Settings.UseHtmlParagraphAutoSpacing)
            {
                this.Write(@"hspib");
                this.Write(@"hspab");
            }

            this.Write(@"expshrtn");
            this.Write(@"showplaceholdtext");
            this.Write(@"splytwnine");
            if (this.m_document.Settings.TrackRevisions)
                this.Write(@"revruns");
            this.Write(@"viewscale", this.m_document.Settings.ZoomPercentage);
            if (this.m_document.Settings.ZoomType != ViewZoomType.Percent)
                this.Write(@"viewzk", (int)this.m_document.Settings.ZoomType);

            // A page color is written as a background shape: a page-anchored floating rectangle
            // filled with the color inside a {\*\shpbkg…} destination.
            if (!pageSetup.PageColor.IsEmpty)
            {
                Write();
                Write(@"background", 1);
                Write('{');
                Write(@"*");
                Write(@"shpbkgPicchartO");
                Shape background = new Shape(this.m_document, Layout.Floating(new HorizontalPosition(HorizontalPositionType.Absolute, HorizontalPositionAnchor.Page), new VerticalPosition(VerticalPositionType.Absolute, VerticalPositionAnchor.Page), new Size()));
                background.Geometry.SetPreset(Figure.Rectangle);
                background.Fill = pageSetup.PageColor;
                ((FloatingLayout)background.Layout).WrappingStyle = WrappingStyle.TopAndBottom;
                ((FloatingLayout)background.Layout).WrapSide = WrapSide.Both;
                Write(background);
                Write('}');
                Write();
            }

            var notesFootnote = m_document.Settings.Footnote;
            var notesEndnote = m_document.Settings.Endnote;

            // Note locations, start numbers, restart rules and number styles are written only for
            // the values listed. Anything else leaves the reader's default.
            switch (notesFootnote.NoteLocation)
            {
                case NoteLocation.BottomOfPage:
                    Write(@"ftnbj");
                    break;
                case NoteLocation.BelowText:
                    Write(@"ftntj");
                    break;
            }

            switch (notesEndnote.NoteLocation)
            {
                case NoteLocation.EndOfDocument:
                    Write(@"aenddoc");
                    break;
                case NoteLocation.EndOfSection:
                    Write(@"aendnotes");
                    break;
            }

            if (notesFootnote.StartAt != 1)
                Write(@"ftnstart", notesFootnote.StartAt);

            if (notesEndnote.StartAt != 1)
                Write(@"aftnstart", notesEndnote.StartAt);

            switch (notesFootnote.NoteNumbering)
            {
                case NoteNumbering.RestartEachSection:
                    Write(@"ftnrestart");
                    break;
                case NoteNumbering.RestartEachPage:
                    Write(@"ftnrstpg");
                    break;
            }
            if (notesEndnote.NoteNumbering == NoteNumbering.RestartEachSection)
                Write(@"aftnrestart");

            switch (notesFootnote.NumberStyle)
            {
                case NumberStyle.Decimal:
                    Write(@"ftnnar");
                    break;
                case NumberStyle.LowerLetter:
                    Write(@"ftnnalc");
                    break;
                case NumberStyle.UpperLetter:
                    Write(@"ftnnauc");
                    break;
                case NumberStyle.LowerRoman:
                    Write(@"ftnnrlc");
                    break;
                case NumberStyle.UpperRoman:
                    Write(@"ftnnruc");
                    break;
                case NumberStyle.Chicago:
                    Write(@"ftnnchi");
                    break;
            }

            switch (notesEndnote.NumberStyle)
            {
                case NumberStyle.Decimal:
                    Write(@"aftnnar");
                    break;
                case NumberStyle.LowerLetter:
                    Write(@"aftnnalc");
                    break;
                case NumberStyle.UpperLetter:
                    Write(@"aftnnauc");
                    break;
                case NumberStyle.LowerRoman:
                    Write(@"aftnnrlc");
                    break;
                case NumberStyle.UpperRoman:
                    Write(@"aftnnruc");
                    break;
                case NumberStyle.Chicago:
                    Write(@"aftnnchi");
                    break;
            }

            // The four separator destinations are always written, each closing any open move range
            // at its end.
            Write('{');
            Write(@"*");
            Write(@"ftnsep");
            this.Write(this.m_document.Settings.FootnoteSeparator, 0, null, 0, null, true, true);
            Write('}');

            Write('{');
            Write(@"*");
            Write(@"ftnsepc");
            this.Write(this.m_document.Settings.FootnoteContinuationSeparator, 0, null, 0, null, true, true);
            Write('}');

            Write('{');
            Write(@"*");
            Write(@"aftnsep");
            this.Write(this.m_document.Settings.EndnoteSeparator, 0, null, 0, null, true, true);
            Write('}');

            Write('{');
            Write(@"*");
            Write(@"aftnsepc");
            this.Write(this.m_document.Settings.EndnoteContinuationSeparator, 0, null, 0, null, true, true);
            Write('}');

            // Each section starts with \sectd to reset the section properties, then its break
            // type, page settings, line numbering, borders, columns, note settings and headers and
            // footers, and finally its blocks.
            for (var j = 0; j < this.m_document.Sections.Count; j++)
            {
                var sect = this.m_document.Sections[j];
                pageSetup = sect.PageSetup;

                Write();

                Write(@"sectd");

                switch (sect.PageSetup.SectionStart)
                {
                    case SectionStart.Continuous:
                        Write(@"sbknone");
                        break;
                    case SectionStart.EvenPage:
                        Write(@"sbkeven");
                        break;
                    case SectionStart.OddPage:
                        Write(@"sbkodd");
                        break;
                    case SectionStart.NewColumn:
                        Write(@"sbkcol");
                        break;
                }

                // Section page size and margins are written only when any of them differs from the
                // first section.
                if (pageSetup.PageWidth != setup.PageWidth ||
                    pageSetup.PageHeight != setup.PageHeight ||
                    pageSetup.PageMargins.Left != setup.PageMargins.Left ||
                    pageSetup.PageMargins.Right != setup.PageMargins.Right ||
                    pageSetup.PageMargins.Top != setup.PageMargins.Top ||
                    pageSetup.PageMargins.Bottom != setup.PageMargins.Bottom ||
                    pageSetup.PageMargins.Gutter != setup.PageMargins.Gutter)
                {
                    this.Write(@"pgwsxn", (int)LengthUnitConverter.Convert(pageSetup.PageWidth, LengthUnit.Point, LengthUnit.Twip));
                    this.Write(@"pghsxn", (int)LengthUnitConverter.Convert(pageSetup.PageHeight, LengthUnit.Point, LengthUnit.Twip));
                    this.Write(@"marglsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Left, LengthUnit.Point, LengthUnit.Twip));
                    this.Write(@"margrsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Right, LengthUnit.Point, LengthUnit.Twip));
                    this.Write(@"margtsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Top, LengthUnit.Point, LengthUnit.Twip));
                    this.Write(@"margbsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Bottom, LengthUnit.Point, LengthUnit.Twip));
                    this.Write(@"guttersxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Gutter, LengthUnit.Point, LengthUnit.Twip));
                }

                this.Write(@"headery", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Header, LengthUnit.Point, LengthUnit.Twip));

                this.Write(@"footery", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Footer, LengthUnit.Point, LengthUnit.Twip));

                switch (pageSetup.PageNumberStyle)
                {
                    case NumberStyle.LowerLetter:
                        Write(@"pgnlcltr");
                        break;
                    case NumberStyle.LowerRoman:
                        Write(@"pgnlcrm");
                        break;
                    case NumberStyle.UpperLetter:
                        Write(@"pgnucltr");
                        break;
                    case NumberStyle.UpperRoman:
                        Write(@"pgnucrm");
                        break;
                    case NumberStyle.Decimal:
                        Write(@"pgndec");
                        break;
                }

                if (pageSetup.PageStartingNumber != null)
                    this.Write(@"pgnstarts", pageSetup.PageStartingNumber.Value);

                // A line number distance of 18 points and a starting number and increment of 1 are
                // the skipped defaults.
                if (pageSetup.LineNumberDistanceFromText != 18)
                    this.Write(@"linex", (int)LengthUnitConverter.Convert(pageSetup.LineNumberDistanceFromText, LengthUnit.Point, LengthUnit.Twip));

                if (pageSetup.LineNumberIncrement != 1)
                    this.Write(@"linemod", pageSetup.LineNumberIncrement);

                if (pageSetup.LineStartingNumber != 1)
                    this.Write(@"linestarts", pageSetup.LineStartingNumber);

                switch (pageSetup.LineNumberRestartSetting)
                {
                    case LineNumberRestartSetting.Continuous:
                        Write(@"linecont");
                        break;
                    case LineNumberRestartSetting.NewPage:
                        Write(@"linerstpg");
                        break;
                    case LineNumberRestartSetting.NewSection:
                        Write(@"linerestart");
                        break;
                }

                if (pageSetup.Orientation == Orientation.Landscape)
                    Write(@"lndscpsxn");
                if (pageSetup.TitlePage)
                    Write(@"titlepg");

                foreach (var type in pageSetup.Borders.SupportedBorderTypes)
                {
                    var border = pageSetup.Borders.GetInheritedBorder(type);
                    if (border != null)
                    {
                        switch (type)
                        {
                            case SingleBorderType.Top:
                                Write(@"pgbrdrt");
                                break;
                            case SingleBorderType.Bottom:
                                Write(@"pgbrdrb");
                                break;
                            case SingleBorderType.Left:
                                Write(@"pgbrdrl");
                                break;
                            case SingleBorderType.Right:
                                Write(@"pgbrdrr");
                                break;
                        }
                        this.Write(border.Value);
                    }
                }

                // \cols is written only for more than one column, and a column spacing of 36
                // points is skipped.
                if (pageSetup.TextColumns.Count > 1)
                    this.Write(@"cols", pageSetup.TextColumns.Count);

                if (pageSetup.TextColumns.SpaceBetween != 36)
                    this.Write(@"colsx", (int)LengthUnitConverter.Convert(pageSetup.TextColumns.SpaceBetween, LengthUnit.Point, LengthUnit.Twip));

                if (pageSetup.TextColumns.LineBetween)
                    this.Write(@"linebetcol");

                // Columns with uneven spacing list each column's number, width and space after,
                // numbered from 1.
                if (!pageSetup.TextColumns.EvenlySpaced)
                    for (var i = 0; i < pageSetup.TextColumns.Count; i++)
                    {
                        this.Write(@"colno", i + 1);
                        this.Write(@"colw", (int)LengthUnitConverter.Convert(pageSetup.TextColumns[i].Width, LengthUnit.Point, LengthUnit.Twip));
                        this.Write(@"colsr", (int)LengthUnitConverter.Convert(pageSetup.TextColumns[i].SpaceAfter, LengthUnit.Point, LengthUnit.Twip));
                    }

                var notesSectionFootnote = sect.FootnoteSettings;
                var notesSectionEndnote = sect.EndnoteSettings;
                switch (notesSectionFootnote.NoteLocation)
                {
                    case NoteLocation.BottomOfPage:
                        Write(@"sftnbj");
                        break;
                    case NoteLocation.BelowText:
                        Write(@"sftntj");
                        break;
                }

                if (notesSectionFootnote.StartAt != 1)
                    Write(@"sftnstart", notesSectionFootnote.StartAt);

                if (notesSectionEndnote.StartAt != 1)
                    Write(@"saftnstart", notesSectionEndnote.StartAt);

                switch (notesSectionFootnote.NoteNumbering)
                {
                    case NoteNumbering.RestartEachSection:
                        Write(@"sftnrestart");
                        break;
                    case NoteNumbering.RestartEachPage:
                        Write(@"sftnrstpg");
                        break;
                }
                if (notesSectionEndnote.NoteNumbering == NoteNumbering.RestartEachSection)
                    Write(@"saftnrestart");

                switch (notesSectionFootnote.NumberStyle)
                {
                    case NumberStyle.Decimal:
                        Write(@"sftnnar");
                        break;
                    case NumberStyle.LowerLetter:
                        Write(@"sftnnalc");
                        break;
                    case NumberStyle.UpperLetter:
                        Write(@"sftnnauc");
                        break;
                    case NumberStyle.LowerRoman:
                        Write(@"sftnnrlc");
                        break;
                    case NumberStyle.UpperRoman:
                        Write(@"sftnnruc");
                        break;
                    case NumberStyle.Chicago:
                        Write(@"sftnnchi");
                        break;
                }

                switch (notesSectionEndnote.NumberStyle)
                {
                    case NumberStyle.Decimal:
                        Write(@"saftnnar");
                        break;
                    case NumberStyle.LowerLetter:
                        Write(@"saftnnalc");
                        break;
                    case NumberStyle.UpperLetter:
                        Write(@"saftnnauc");
                        break;
                    case NumberStyle.LowerRoman:
                        Write(@"saftnnrlc");
                        break;
                    case NumberStyle.UpperRoman:
                        Write(@"saftnnruc");
                        break;
                    case NumberStyle.Chicago:
                        Write(@"saftnnchi");
                        break;
                }

                HeaderFooter g;

                // First-page headers and footers are written only for sections with a title page,
                // and even-page ones only when facing pages are on. The default header and footer
                // are written whenever they exist.
                if (sect.PageSetup.TitlePage)
                {
                    g = sect.HeadersFooters[HeaderFooterType.HeaderFirst];

                    if (g != null)
                    {
                        Write('{');
                        Write(@"headerf");
                        this.Write(g.Blocks, 0, null, 0, null, true, true);
                        Write('}');
                    }
                    g = sect.HeadersFooters[HeaderFooterType.FooterFirst];
                    if (g != null)
                    {
                        Write('{');
                        Write(@"footerf");
                        this.Write(g.Blocks, 0, null, 0, null, true, true);
                        Write('}');
                    }
                }

                g = sect.HeadersFooters[HeaderFooterType.HeaderDefault];
                if (g != null)
                {
                    Write('{');
                    Write(@"headerr");
                    this.Write(g.Blocks, 0, null, 0, null, true, true);
                    Write('}');
                }
                g = sect.HeadersFooters[HeaderFooterType.FooterDefault];
                if (g != null)
                {
                    Write('{');
                    Write(@"footerr");
                    this.Write(g.Blocks, 0, null, 0, null, true, true);
                    Write('}');
                }
                if (m_document.Settings.HasFacingPages)
                {
                    g = sect.HeadersFooters[HeaderFooterType.HeaderEven];
                    if (g != null)
                    {
                        Write('{');
                        Write(@"headerl");
                        this.Write(g.Blocks, 0, null, 0, null, true, true);
                        Write('}');
                    }
                    g = sect.HeadersFooters[HeaderFooterType.FooterEven];
                    if (g != null)
                    {
                        Write('{');
                        Write(@"footerl");
                        this.Write(g.Blocks, 0, null, 0, null, true, true);
                        Write('}');
                    }
                }

                Write();
                // Only the last section ends its final paragraph with \par. Earlier sections are
                // followed by the section break instead.
                this.Write(sect.Blocks, 0, null, 0, null, j == this.m_document.Sections.Count - 1, false);

                if (j < this.m_document.Sections.Count - 1)
                {
                    // When a section ends with a table or another non-paragraph block, \pard
                    // resets the paragraph state before the break.
                    if (!(sect.Blocks.LastOrDefault() is Paragraph))
                        Write(@"pard");
                    Write(@"sectionbreak");
                }
                else
                    this.WriteRevisionGroup(null);
            }

            // Keeps the calculated list items reachable until all sections are written.
            System.GC.KeepAlive(l);
        }

        #endregion

        #region Header writers

        /// <summary>
        /// Writes \fonttbl ordered by index so that each \fN entry sits where the body refers to
        /// it. Every font gets \fcharset0, and its name is written through the target code page and
        /// ended with ';'.
        /// </summary>
        private void WriteFontTable()
        {
            this.Write('{');
            this.Write(@"fonttbl");
            foreach (var kvp in this.m_dictFonts.ToList().OrderBy(x => x.Value))
            {
                this.Write('{');
                this.Write(@"f", kvp.Value);
                this.Write(@"fcharset", 0);           
                this.WriteTxt(kvp.Key + @";");
                this.Write('}');
            }
            this.Write('}');
        }
        /// <summary>
        /// The leading ';' creates the empty entry 0 that auto colors refer to. Real colors follow
        /// in index order as red, green and blue components.
        /// </summary>
        private void WriteColorTable()
        {
            this.Write('{');
            this.Write(@"colortbl");
            this.Write(';');
            foreach (var kvp in this.m_dictColors.ToList().OrderBy(x => x.Value))
            {
                this.Write(@"red", (int)kvp.Key.R);
                this.Write(@"green", (int)kvp.Key.G);
                this.Write(@"blue", (int)kvp.Key.B);
                this.Write(';');
            }
            this.Write('}');
        }
        /// <summary>
        /// Writes {\*\revtbl …} with the fixed first entry, then the authors in index order, each
        /// ended with ';'.
        /// </summary>
        private void WriteAuthorTable()
        {
            this.Write('{');
            this.Write(@"*");
            this.Write(@"revtbl");
            this.Write('{');
            this.WriteTxt(RtfRevisionAuthorTable);
            this.Write('}');
            foreach (var kvp in this.m_dictAuthors.ToList().OrderBy(x => x.Value))
            {
                this.Write('{');
                this.WriteTxt(kvp.Key + @";");
                this.Write('}');
            }
            this.Write('}');
        }

        /// <summary>
        /// Document default character properties go into {\*\defchp …}, written in direct mode so
        /// that only explicitly set values appear.
        /// </summary>
        private void WriteDocumentDefaults()
        {
            this.Write('{');
            this.Write(@"*");
            this.Write(@"defchp");
            this.Write(this.m_document.DefaultCharacterFormat, true);
            this.Write('}');
        }
        private void WriteParagraphDefaults()
        {
            this.Write('{');
            this.Write(@"*");
            this.Write(@"defpap");
            this.Write(this.m_document.DefaultParagraphFormat);
            this.Write('}');
        }

        /// <summary>
        /// Writes \stylesheet in index order. Character and table styles go in {\*\cs N …} and
        /// {\*\ts N …} groups, paragraph styles in {\s N …}, and each style ends with its base
        /// style and name. Nothing is written when no styles are registered.
        /// </summary>
        private void WriteStyleTable()
        {
            if (m_dictStyles.Count == 0)
                return;

            this.Write('{');
            this.Write(@"stylesheet");

            PrivovanSoft.Document.Tables.TableStyle cond;
            foreach (var kvp in m_dictStyles.ToList().OrderBy(x => x.Value))
            {
                switch (kvp.Key.StyleType)
                {
                    case StyleType.Character:
                        {
                            var character = kvp.Key as CharacterStyle;
                            this.Write('{');
                            this.Write(@"*");
                            this.Write(@"cs", kvp.Value);
                            Write(character.CharacterFormat, true);

                            if (character.BaseStyle != null)
                                this.Write(@"sbasedon", m_dictStyles[character.BaseStyle]);

                            this.WriteTxt(kvp.Key.Name + @";");
                            this.Write('}');
                        }
                        break;
                    case StyleType.Table:
                        {
                            cond = (kvp.Key as PrivovanSoft.Document.Tables.TableStyle);
                            this.Write('{');
                            this.Write(@"*");
                            this.Write(@"ts", kvp.Value);
                            this.Write(@"stylelink");
                            this.Write(cond.TableFormat, true);
                            this.Write(cond.RowFormat);
                            this.Write(cond.CellFormat, true);
                            this.Write(cond.ParagraphFormat);
                            this.Write(cond.CharacterFormat, true);

                            if (cond.BaseStyle != null)
                                this.Write(@"sbasedon", m_dictStyles[cond.BaseStyle]);

                            this.WriteTxt(kvp.Key.Name + @";");
                            this.Write('}');

                            // Each conditional format except WholeTable becomes an extra {\*\ts N
                            // …} entry with the same style number, its own formats and its \tscn…
                            // marker, so the reader merges them into one table style.
                            foreach (var v in cond.ConditionalFormats)
                            {
                                if(v.FormatType != ss.TableStyleFormatType.WholeTable)
                                {
                                    this.Write('{');
                                    this.Write(@"*");
                                    this.Write(@"ts", kvp.Value);
                                    this.Write(@"stylelink");
                                    this.Write(v.TableFormat, true);
                                    this.Write(v.RowFormat);
                                    this.Write(v.CellFormat, true);
                                    this.Write(v.ParagraphFormat);
                                    this.Write(v.CharacterFormat, true);

                                    switch (v.FormatType)
                                    {
                                        case ss.TableStyleFormatType.FirstRow:
                                            this.Write(@"tscnfirstrow");
                                            break;
                                        case ss.TableStyleFormatType.LastRow:
                                            this.Write(@"tscnlastrow");
                                            break;
                                        case ss.TableStyleFormatType.FirstColumn:
                                            this.Write(@"tscnfirstcol");
                                            break;
                                        case ss.TableStyleFormatType.LastColumn:
                                            this.Write(@"tscnlastcol");
                                            break;
                                        case ss.TableStyleFormatType.OddBandedRows:
                                            this.Write(@"tscnoddrow");
                                            break;
                                        case ss.TableStyleFormatType.EvenBandedRows:
                                            this.Write(@"tscneven");
                                            break;
                                        case ss.TableStyleFormatType.OddBandedColumns:
                                            this.Write(@"tscnodd");
                                            break;
                                        case ss.TableStyleFormatType.EvenBandedColumns:
                                            this.Write(@"tscneven");
                                            break;
                                        case ss.TableStyleFormatType.TopLeftCell:
                                            this.Write(@"tscnnwcell");
                                            break;
                                        case ss.TableStyleFormatType.TopRightCell:
                                            this.Write(@"tscnecell");
                                            break;
                                        case ss.TableStyleFormatType.BottomLeftCell:
                                            this.Write(@"tscnwcell");
                                            break;
                                        case ss.TableStyleFormatType.BottomRightCell:
                                            this.Write(@"tscnecell");
                                            break;
                                    }

                                    this.WriteTxt(kvp.Key.Name + @";");
                                    this.Write('}');
                                }
                            }
                        }
                        break;
                    case StyleType.Paragraph:
                        {
                            this.Write('{');
                            var paragraph = kvp.Key as ParagraphStyle;
                            this.Write(@"s", kvp.Value);

                            this.Write(paragraph.ParagraphFormat);
                            this.Write(paragraph.CharacterFormat, true);

                            if (paragraph.BaseStyle != null)
                                this.Write(@"sbasedon", m_dictStyles[paragraph.BaseStyle]);

                            this.WriteTxt(kvp.Key.Name + @";");
                            this.Write('}');
                        }
                        break;
                }
            }
            this.Write('}');
        }

        private void WriteListStyleTable()
        {
            if (m_dictLists.Count == 0)
                return;

            // Gives each distinct list style used by the registered list formats an \listid,
            // numbered from 1 in first-use order. Formats with no style are skipped.
            Dictionary<ListStyle, int> temp = new Dictionary<ListStyle, int>();
            int id = 0;
            
            foreach (ListFormat a in m_dictLists)
            {
                ListStyle s = a.Style;
                if (s != null && temp.ContainsKey(s) == false)
                    temp.Add(s, ++id);
            }

            // With no list styles neither the list table nor the override table is written, even
            // if paragraphs carry \ls numbers.
            if (temp.Count == 0) // Do not insert list if there are no list styles
                return;

            this.Write();
            this.Write('{');
            this.Write(@"*");
            this.Write(@"listtable");

            this.Write();

            // WRITE LIST STYLES
            foreach (KeyValuePair<ListStyle, int> kvp in temp.ToList().OrderBy(x => x.Value))
            {
                ListStyle ls = kvp.Key;
                this.Write('{');
                this.Write(@"list");
                // Every level of the list style becomes one {\listlevel …}: number type,
                // alignment, follow character, start, indents, level text and level numbers, then
                // paragraph and character formats.
                foreach (ListLevelFormat a in ls.ListLevelFormats)
                {
                    this.Write('{');
                    this.Write(@"listlevel");

                    // Number styles outside the six mapped here are written as 255.
                    int lvlType = 255;
                    switch (a.NumberStyle)
                    {
                        case NumberStyle.Decimal: lvlType = 0; break;
                        case NumberStyle.UpperRoman: lvlType = 1; break;
                        case NumberStyle.LowerRoman: lvlType = 2; break;
                        case NumberStyle.UpperLetter: lvlType = 3; break;
                        case NumberStyle.LowerLetter: lvlType = 4; break;
                        case NumberStyle.Bullet: lvlType = 23; break;
                    }

                    Write(@"levelnfc", lvlType);
                    Write(@"levelnfcn", lvlType);

                    int align = 0;
                    switch (a.Alignment)
                    {
                        case HorizontalAlignment.Center: align = 1; break;
                        case HorizontalAlignment.Right: align = 2; break;
                    }
                    Write(@"levelJc", align);
                    Write(@"levelJcn", align);
                    int type_TrailingCharacter = 0;
                    switch (a.TrailingCharacter)
                    {
                        case TrailingCharacter.Space:
                            type_TrailingCharacter = 1;
                            break;
                        case TrailingCharacter.Nothing:
                            type_TrailingCharacter = 2;
                            break;
                    }
                    Write(@"levelfollow", type_TrailingCharacter);

                    this.Write(@"levelstartat", a.StartAt);
                    this.Write(@"levelindent", (int)LengthUnitConverter.Convert(a.NumberPosition, LengthUnit.Point, LengthUnit.Twip));
                    this.Write(@"liN", (int)LengthUnitConverter.Convert(a.TextPosition, LengthUnit.Point, LengthUnit.Twip));
                    if (a.IsOld)
                        this.Write(@"hang");

                    // The level placeholders in the number format are replaced by characters 0 to
                    // 8, which is how RTF level text marks where each level's number goes.
                    char[] nx = a.NumberFormat
                            .Replace(numberFormat.Level1, "\u0000")
                            .Replace(numberFormat.Level2, "\u0001")
                            .Replace(numberFormat.Level3, "\u0002")
                            .Replace(numberFormat.Level4, "\u0003")
                            .Replace(numberFormat.Level5, "\u0004")
                            .Replace(numberFormat.Level6, "\u0005")
                            .Replace(numberFormat.Level7, "\u0006")
                            .Replace(numberFormat.Level8, "\u0007")
                            .Replace(numberFormat.Level9, "\u0008").ToCharArray();
                    this.Write('{');
                    this.Write(@"leveltext");
                    this.Write(nx.Length);
                    this.Write(nx);
                    this.Write(';');
                    this.Write('}');
                    this.Write('{');
                    this.Write(@"levelnumbers");
                    // \levelnumbers lists the 1-based positions of the placeholders inside the
                    // level text, each as a hex byte.
                    for (var j = 0; j < nx.Length; j++)
                        if (nx[j] < 0x09)
                            this.Write(j + 1);

                    this.Write(';');
                    this.Write('}');
                    this.Write(a.ParagraphFormat);
                    this.Write(a.CharacterFormat, true);
                    this.Write('}');
                    this.Write();
                }
                this.Write('{');
                this.Write(@"listname");

                this.WriteText(ls.Name + @";");

                this.Write('}');

                this.Write(@"listid", kvp.Value);

                this.Write('}');
            }
            this.Write('}');

            this.Write();

            this.Write('{');
            this.Write(@"*");
            this.Write(@"listoverridetable");
            this.Write();

            // WRITE LISTS
            {
                int i = 1;

                // Writes one \listoverride for each registered list format, in the same order the
                // body used when it assigned \ls numbers, so the i-th override gets \ls i.
                foreach (var u in m_dictLists)
                {
                    this.Write('{');
                    this.Write(@"listoverride");

                    this.Write(@"listid", temp[u.Style]);

                    ListLevelFormatData av = u.ListLevelFormat.GetDirectData();

                    // A non-zero level number writes an override count of 9 when positive and 1
                    // when negative. Level 0 writes no count here.
                    if (u.ListLevelNumber != 0)
                    {
                        Write(@"listoverridecount", u.ListLevelNumber > 0 ? 9 : 1);
                    }

                    // A level override is written only for non-inherited formats that set a number
                    // format or a start value. Only the properties set directly on the list level
                    // are written inside it.
                    if (u.IsInherited == false && (!string.IsNullOrEmpty(av.NumberFormat) || av.StartAt != null))
                    {
                        this.Write('{');
                        this.Write(@"lvloverride");

                        this.Write('{');
                        this.Write(@"listlevel");

                        // Data format of the list numbering
                        if (av.StartAt != null)
                            Write(@"lvlstartat");
                        if (!string.IsNullOrEmpty(av.NumberFormat))
                            this.Write(@"lvltentative");

                        if (av.NumberStyle != null)
                        {
                            var levelType = 255;
                            switch (av.NumberStyle.Value)
                            {
                                case NumberStyle.Decimal: levelType = 0; break;
                                case NumberStyle.UpperRoman: levelType = 1; break;
                                case NumberStyle.LowerRoman: levelType = 2; break;
                                case NumberStyle.UpperLetter: levelType = 3; break;
                                case NumberStyle.LowerLetter: levelType = 4; break;
                                case NumberStyle.Bullet: levelType = 23; break;
                            }

                            Write(@"levelnfc", levelType);
                            Write(@"levelnfcn", levelType);
                        }

                        if (av.Alignment != null)
                        {
                            var align = 0;
                            switch (av.Alignment.Value)
                            {
                                case HorizontalAlignment.Center:
                                    align = 1;
                                    break;
                                case HorizontalAlignment.Right:
                                    align = 2;
                                    break;
                            }
                            Write(@"levelJc", align);
                            Write(@"levelJcn", align);
                        }

                        if (av.TrailingCharacter != null)
                        {
                            int type_TrailingCharacter = 0;
                            switch (av.TrailingCharacter.Value)
                            {
                                case TrailingCharacter.Space:
                                    type_TrailingCharacter = 1;
                                    break;
                                case TrailingCharacter.Nothing:
                                    type_TrailingCharacter = 2;
                                    break;
                            }
                            Write(@"levelfollow", type_TrailingCharacter);
                        }

                        if (av.StartAt != null)
                        {
                            this.Write(@"levelstartat", av.StartAt.Value);

                        }
                        if (av.NumberPosition != null)
                        {
                            this.Write(@"levelindent", (int)LengthUnitConverter.Convert(av.NumberPosition.Value, LengthUnit.Point, LengthUnit.Twip));

                        }
                        if (av.TextPosition != null)
                        {
                            this.Write(@"liN", (int)LengthUnitConverter.Convert(av.TextPosition.Value, LengthUnit.Point, LengthUnit.Twip));
                        }
                        
                        if (av.IsOld != null)
                        {
                            if (av.IsOld.Value)
                                this.Write(@"hang");
                        }

                        if (!string.IsNullOrEmpty(av.NumberFormat))
                        {
                            char[] strNums = av.NumberFormat
                                .Replace(numberFormat.Level1, "\u0000")
                                .Replace(numberFormat.Level2, "\u0001")
                                .Replace(numberFormat.Level3, "\u0002")
                                .Replace(numberFormat.Level4, "\u0003")
                                .Replace(numberFormat.Level5, "\u0004")
                                .Replace(numberFormat.Level6, "\u0005")
                                .Replace(numberFormat.Level7, "\u0006")
                                .Replace(numberFormat.Level8, "\u0007")
                                .Replace(numberFormat.Level9, "\u0008").ToCharArray();
                            this.Write('{');
                            this.Write(@"leveltext");
                            this.Write(strNums.Length);
                            this.Write(strNums);
                            this.Write(';');
                            this.Write('}');

                            this.Write('{');
                            this.Write(@"levelnumbers");
                            for (var j = 0; j < strNums.Length; j++)
                                if (strNums[j] < 0x09)
                                    this.Write(j + 1);

                            this.Write(';');
                            this.Write('}');

                            this.Write();
                        }

                        this.Write('}');
                        this.Write('}');
                    }
                    else
                    {
                        this.Write(@"listoverridecount", 0);
                    }

                    Write(@"ls", i);

                    i++;
                    this.Write('}');
                }
                this.Write('}');
                this.Write();
            }
        }


        private void WriteMetadata()
        {
            this.Write('{');
            this.Write(@"info");
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Title]))
            {
                this.Write('{');
                this.Write(@"title");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Title]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]))
            {
                this.Write('{');
                this.Write(@"subject");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Author]))
            {
                this.Write('{');
                this.Write(@"author");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Author]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Manager]))
            {
                this.Write('{');
                this.Write(@"manager");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Manager]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Company]))
            {
                this.Write('{');
                this.Write(@"company");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Company]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.LastSavedBy]))
            {
                this.Write('{');
                this.Write(@"operator");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.LastSavedBy]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Category]))
            {
                this.Write('{');
                this.Write(@"category");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Category]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]))
            {
                this.Write('{');
                this.Write(@"keywords");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Comments]))
            {
                this.Write('{');
                this.Write(@"doccomm");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Comments]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Status]))
            {
                this.Write('{');
                this.Write(@"status");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.Status]);
                this.Write('}');
            }
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase]))
            {
                this.Write('{');
                this.Write(@"hlinkbase");
                this.WriteTxt(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase]);
                this.Write('}');
            }
            DateTime creationDate;
            // Dates are parsed from the stored text with DateTime.TryParse, which uses the current
            // culture. Text that does not parse is left out.
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated])
                && DateTime.TryParse(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated], out creationDate))
            {
                this.Write('{');
                this.Write(@"creatim");
                this.Write(@"yr", creationDate.Year);
                this.Write(@"mo", (int)creationDate.Month);
                this.Write(@"dy", creationDate.Day);
                this.Write(@"hr", creationDate.Hour);
                this.Write(@"min", creationDate.Minute);
                this.Write(@"sec", creationDate.Second);
                this.Write('}');
            }
            DateTime modificationDate;
            if (!string.IsNullOrEmpty(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved])
                && DateTime.TryParse(this.m_document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved], out modificationDate))
            {
                this.Write('{');
                this.Write(@"revtim");
                this.Write(@"yr", modificationDate.Year);
                this.Write(@"mo", (int)modificationDate.Month);
                this.Write(@"dy", modificationDate.Day);
                this.Write(@"hr", modificationDate.Hour);
                this.Write(@"min", modificationDate.Minute);
                this.Write(@"sec", modificationDate.Second);
                this.Write('}');
            }
            {
                // Before the custom properties are written, the assembly name and version, joined
                // by a space, are stored in the document's custom properties under fixed keys. The
                // first key is overwritten on every save, and the second is added only if absent,
                // so it keeps its first value.
                LicensingV23.GetAssemblyNameAndVersion(out string assemblyName, out string assemblyVersion, out string assemblyKey);
                string ver = assemblyName + " " + assemblyVersion;

                if (this.m_document.Properties.Custom.ContainsKey("qXVt25CI"))
                    this.m_document.Properties.Custom["qXVt25CI"] = ver;
                else
                    this.m_document.Properties.Custom.Add("qXVt25CI", ver);

                if (!this.m_document.Properties.Custom.ContainsKey("JDJhQ2JZN"))
                    this.m_document.Properties.Custom.Add("JDJhQ2JZN", ver);
            }

            // Since a custom property has just been set, this group is always written. Each
            // property writes its name, a type code and its value as text.
            if (this.m_document.Properties.Custom.Count > 0)
            {
                this.Write('{');
                this.Write(@"*");
                this.Write(@"userprops");
                foreach (var kvp in this.m_document.Properties.Custom)
                {
                    this.Write('{');
                    this.Write(@"propname");
                    this.WriteTxt(kvp.Key);
                    this.Write('}');
                    // Bool, DateTime, int and double each get their own type code. Any other value
                    // takes the string branch.
                    if (kvp.Value is bool)
                    {
                        this.Write(@"proptype", 0xB);
                        this.Write('{');
                        this.Write(@"staticval");
                        if ((bool)kvp.Value == true)
                        {
                            this.WriteTxt(@"true");
                        }
                        else
                        {
                            this.WriteTxt(@"false");
                        }
                        this.Write('}');
                    }
                    else if (kvp.Value is DateTime)
                    {
                        // val vt_filetime
                        this.Write(@"proptype", 0x40);
                        this.Write('{');
                        this.Write(@"staticval");
                        var val = (DateTime)kvp.Value;
                        // Date values are written with DateTime.ToString, so their text follows
                        // the current culture.
                        this.WriteTxt(val.ToString());
                        this.Write('}');
                    }
                    else if (kvp.Value is int)
                    {
                        // val vt_i4
                        this.Write(@"proptype", 0x3);
                        this.Write('{');
                        this.Write(@"staticval");
                        var val = (int)kvp.Value;
                        this.WriteTxt(val.ToString());
                        this.Write('}');
                    }
                    else if (kvp.Value is double)
                    {
                        // val vt_r8
                        this.Write(@"proptype", 0x5);
                        this.Write('{');
                        this.Write(@"staticval");
                        var val = (double)kvp.Value;
                        this.WriteTxt(val.ToString());
                        this.Write('}');
                    }
                    else
                    {
                        // val vt_lpwstr
                        this.Write(@"proptype", 0x1e);
                        this.Write('{');
                        this.Write(@"staticval");
                        var val = (string)kvp.Value;
                        this.WriteTxt(val);
                        this.Write('}');
                    }
                }
                this.Write('}');
            }
            this.Write('}');
        }
        #endregion
        /// <summary>
        /// Saves the document as RTF to the stream. The options must be RtfSaveOptions, since the
        /// cast throws otherwise. Header, body, document tables and font, color and author tables
        /// are built in separate buffers because the body registers the fonts, colors, authors and
        /// lists that the tables must list.
        /// </summary>
        public void SaveDocument(DocumentCore a, Stream b, SaveOptions so)
        {
            var so2 = (RtfSaveOptions) so;

            this.dst_saveOptions = so2;
            this.m_document = a;

            this.dst_encoding = so2.Encoding;

            // Styles are numbered from 1 before anything is written, because paragraph, character
            // and table writers look up their numbers with the indexer. List styles are left out
            // and get their own numbering in WriteListStyleTable.
            foreach (Style style in a.Styles.Where(x => !(x is ListStyle)))
                this.m_dictStyles[style] = this.m_dictStyles.Count + 1;

            var str_h = new StringBuilder();
            this.m_str = str_h;

            Write('{');
            // The header group opened here stays open and is closed by the '}' written after the
            // body, in a different buffer.
            Write(@"rtf", 1);
            Write(@"ansi");
            Write(@"ansicpg", this.dst_encoding.CodePage);
            Write(@"uc", 1);
            Write(@"deflang", 0);
            // The default East Asian language comes from the default character format's language
            // LCID.
            Write(@"deflangfe", (int) a.DefaultCharacterFormat.Language.LCID);

            // The body is written before the tables so that every font, color, author and list
            // format it uses is registered first.
            var str_p = new StringBuilder();
            this.m_str = str_p;
            this.WriteBody();
            Write('}');

            // Defaults, the style sheet, list tables and metadata go into their own buffer. These
            // writers can still register fonts and colors.
            var str_d = new StringBuilder();
            this.m_str = str_d;

            this.WriteDocumentDefaults();
            this.WriteParagraphDefaults();

            this.WriteStyleTable();
            this.WriteListStyleTable();
            this.WriteMetadata();

            // Font, color and author tables are written last, once every index has been assigned.
            var str_f = new StringBuilder();
            this.m_str = str_f;

            this.WriteFontTable();
            this.WriteColorTable();
            this.WriteAuthorTable();

            // Output order is header, font, color and author tables, defaults, styles, lists and
            // metadata, then body. The StreamWriter is flushed but not disposed, so the caller's
            // stream stays open.
            var sw = new StreamWriter(b, so2.Encoding);
            sw.Write(str_h.ToString());
            sw.Write(str_f.ToString());
            sw.Write(str_d.ToString());
            sw.Write(str_p.ToString());
            sw.Flush();
        }
    }
}
