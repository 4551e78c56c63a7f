/*
 * Serializes a DocumentCore to RTF text. SaveDocument numbers the styles, then fills four
 * StringBuilders through the shared builder field: the header, the sections, the defaults with
 * styles, lists and info, and last the font, color and author tables, which can only be complete
 * once the other parts have registered what they reference. The buffers reach the stream in the
 * order header, tables, defaults and styles, body. Every emitter goes through the WriteControl and
 * WriteChars overloads, which share the lastControlIsWord flag that decides when a space must
 * separate a control word from text. The block, table, inline, shape and revision writers call
 * each other recursively.
 */
namespace PrivovanSoft.Document.Rtf
{
    using PrivovanSoft.Document.Drawing;
    using PrivovanSoft.Document.Tables;
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Text;

    internal partial class RtfWriter : IDocumentWriter
    {
        /// <summary>
        /// Document being saved. SaveDocument assigns it, and it is read by WriteSections,
        /// WritePropertiesTable and the shape and note code that creates temporary elements owned
        /// by it.
        /// </summary>
        private DocumentCore document;
        /// <summary>
        /// Target code page for WriteEncodedChars, which handles font, style, author and list names
        /// and info values. The same encoding's CodePage goes into the ansicpg header, and the
        /// StreamWriter in SaveDocument encodes the final text with it.
        /// </summary>
        private Encoding encoding;
        /// <summary>
        /// Save options cast from the SaveOptions argument. Only CalculateListItems is read in this
        /// class.
        /// </summary>
        private RtfSaveOptions options;
        /// <summary>
        /// Current output target. SaveDocument points it at four StringBuilders in turn, and every
        /// Write* method appends to whichever is current. Where a method runs relative to those
        /// swaps therefore decides which part of the output receives its text.
        /// </summary>
        private StringBuilder builder;
        /// <summary>
        /// True right after a control word (backslash, letters, optional number) has been appended.
        /// WriteChars and WriteEncodedChars then insert one space so the text cannot merge with the
        /// word: \b followed by old would otherwise read as \bold. Single characters, hex escapes
        /// and line breaks clear the flag. Literal text appended by WriteChars leaves it unchanged,
        /// so consecutive WriteChars calls after one control word each start with a space.
        /// </summary>
        private bool lastControlIsWord;
        /// <summary>
        /// Maps a font name to a zero-based font number, in order of first use. Names compare
        /// ordinally, so two spellings that differ only in case get two entries. WriteFontTable
        /// emits them sorted by number.
        /// </summary>
        private Dictionary<string, int> fonts;
        /// <summary>
        /// Maps a color to its 1-based color-table index. Index 0 is kept for the auto color, which
        /// WriteColorTable emits as the lone leading semicolon.
        /// </summary>
        private Dictionary<Color, int> colorIndices;
        /// <summary>
        /// Maps a style to its 1-based index. SaveDocument fills it from document.Styles before
        /// anything is written, so every later indexer lookup expects the style to be present; a
        /// missing style throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Style, int> styleIndices;
        /// <summary>
        /// List formats in the order they were first written. An item's position plus one is the ls
        /// number written on paragraphs, and WriteListTable replays the same order so those numbers
        /// match its list entries.
        /// </summary>
        private List<ListFormat> listFormats;
        /// <summary>
        /// Maps an author name to a 1-based revision author index. Position 0 belongs to the
        /// Unknown entry that WriteAuthorTable writes first.
        /// </summary>
        private Dictionary<string, int> authors;
        /// <summary>
        /// Move revision group currently open in the output, or null. WriteRevisionGroupAndRevision
        /// sets it when a move revision starts and clears it after writing the marker for the group
        /// being left.
        /// </summary>
        private RevisionGroup movedFromRevisionGroup;
        /// <summary>
        /// Name given to each move group once it has been opened. A group present here is never
        /// reopened, and a linked partner group reuses its name.
        /// </summary>
        private Dictionary<RevisionGroup, string> movedGroupNames;
        /// <summary>
        /// Maps a comment to a zero-based index, assigned at whichever of CommentStart or
        /// CommentEnd is met first. This lets atrfstart, atrfend and atnindex for one comment share
        /// a number.
        /// </summary>
        private Dictionary<Comment, int> comments;

        /// <summary>
        /// Creates the lookup tables empty; builder, document, encoding and options stay null until
        /// SaveDocument sets them. SaveDocument adds to these tables and never clears them.
        /// </summary>
        public RtfWriter()
        {
            this.lastControlIsWord = false;
            this.fonts = new Dictionary<string, int>();
            this.authors = new Dictionary<string, int>();
            this.colorIndices = new Dictionary<Color, int>();
            this.styleIndices = new Dictionary<Style, int>();
            this.listFormats = new List<ListFormat>();
            this.movedGroupNames = new Dictionary<RevisionGroup, string>();
            this.comments = new Dictionary<Comment, int>();
        }

        /// <summary>
        /// Maps a value from 0 to 15 to a lower-case hex digit: 9 gives '9', 10 gives 10 + 0x57 =
        /// 97, which is 'a', and 15 gives 'f'. There is no range check, so callers mask with &amp;
        /// 15 first.
        /// </summary>
        public static char ToHex(int a)
        {
            if (a >= 10)
            {
                return (char)(a + '\x0057');
            }
            return (char)(a + '0');
        }

        /// <summary>
        /// Appends a CRLF to keep the output readable. The line break ends the preceding control
        /// word, so no separating space is needed after it.
        /// </summary>
        private void WriteControl()
        {
            this.lastControlIsWord = false;
            this.builder.Append("\r\n");
        }

        /// <summary>
        /// Appends one literal character such as a brace, semicolon, space or '?'. None of these is
        /// a letter or digit, so each ends a control word and the flag is cleared.
        /// </summary>
        private void WriteControl(char a)
        {
            this.lastControlIsWord = false;
            this.builder.Append(a);
        }

        /// <summary>
        /// Writes a hex escape from the low eight bits of the value: 233 becomes \'e9. Higher bits
        /// are dropped, so 300 (0x12C) would be written as \'2c. Used for single characters in
        /// WriteChars, encoded bytes in WriteEncodedChars, and list level text lengths and
        /// positions.
        /// </summary>
        private void WriteControl(int a)
        {
            this.lastControlIsWord = false;
            this.builder.Append("\\'");
            this.builder.Append(ToHex((a >> 4) & 15));
            this.builder.Append(ToHex(a & 15));
        }

        /// <summary>
        /// Appends a bare control word and sets the flag, so any text that follows is separated by
        /// a space.
        /// </summary>
        private void WriteControl(string a)
        {
            this.lastControlIsWord = true;
            this.builder.Append('\\');
            this.builder.Append(a);
        }

        /// <summary>
        /// Appends the word followed by 1 or 0, so an explicit false is written too, for example
        /// \b0.
        /// </summary>
        private void WriteControl(string a, bool b)
        {
            this.lastControlIsWord = true;
            this.builder.Append('\\');
            this.builder.Append(a);
            this.builder.Append(b ? '1' : '0');
        }

        /// <summary>
        /// Appends the word followed by the decimal number, for example \fs24. A negative value
        /// keeps its minus sign, as in \trrh-400.
        /// </summary>
        private void WriteControl(string a, int b)
        {
            this.lastControlIsWord = true;
            this.builder.Append('\\');
            this.builder.Append(a);
            this.builder.Append(b.ToString());
        }

        /// <summary>
        /// Converts the length from unit c to twips, and the int cast truncates toward zero: 12 pt
        /// becomes 240, and 0.74 pt becomes 14 (from 14.8).
        /// </summary>
        private void WriteControl(string a, double b, LengthUnit c)
        {
            this.lastControlIsWord = true;
            this.builder.Append('\\');
            this.builder.Append(a);
            int num = (int)LengthUnitConverter.Convert(b, c, LengthUnit.Twip);
            this.builder.Append(num);
        }

        private void WriteChars(char[] a)
        {
            if (a.Length != 0)
            {
                // A pending control word needs a space before the text. The space is written once,
                // before the first character.
                if (this.lastControlIsWord)
                {
                    this.WriteControl(' ');
                }
                for (int i = 0; i < a.Length; i++)
                {
                    char ch = a[i];
                    // Characters 0x20 to 0x7F are written literally, apart from the three escaped
                    // below.
                    if ((ch >= ' ') && (ch < '\x0080'))
                    {
                        // Backslash and braces would otherwise be read as syntax, so each gets a
                        // leading backslash: { becomes \{.
                        switch (ch)
                        {
                            case '\\':
                            case '{':
                            case '}':
                                this.builder.Append('\\');
                                break;
                        }
                        this.builder.Append(ch);
                    }
                    else if (ch <= 'ÿ')
                    {
                        // Control characters and 0x80 to 0xFF: the code unit value becomes the
                        // escaped byte. A tab (9) becomes \'09, and é (233) becomes \'e9.
                        this.WriteControl((int)ch);
                    }
                    else
                    {
                        this.WriteControl("u", (ch > '翿') ? ((int)(ch - 65536)) : ((int)ch));
                        this.WriteControl('?');
                    }
                }
            }
        }

        /// <summary>
        /// Convenience overload. A null string fails in ToCharArray with NullReferenceException, so
        /// callers pass non-null text.
        /// </summary>
        private void WriteChars(string a)
        {
            this.WriteChars(a.ToCharArray());
        }

        /// <summary>
        /// Writes text converted to this.encoding rather than as Unicode escapes. It is used for
        /// font, style, author and list names and info values. Encoding.Convert turns the UTF-16
        /// bytes into bytes of the target code page, and each byte is then written literally or as
        /// \'hh.
        /// </summary>
        private void WriteEncodedChars(char[] chars)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(chars);
            // Characters the target encoding cannot represent come out as whatever that encoding's
            // fallback produces during Encoding.Convert.
            byte[] buffer2 = Encoding.Convert(Encoding.Unicode, this.encoding, bytes);
            int length = buffer2.Length;
            // Empty input or output writes nothing, so no separating space is added either.
            if (length != 0)
            {
                if (this.lastControlIsWord)
                {
                    this.WriteControl(' ');
                }
                for (int i = 0; i < length; i++)
                {
                    int a = buffer2[i];
                    // Escaped bytes are those at or above 128, control bytes below 0x20, and the
                    // bytes of backslash (0x5C), { (0x7B) and } (0x7D). A byte 0xE9 becomes \'e9,
                    // and a backslash becomes \'5c.
                    if ((a >= 128) || (((a < 0x20) || (a == 0x5c)) || ((a == 0x7b) || (a == 0x7d))))
                    {
                        this.WriteControl(a);
                    }
                    else
                    {
                        // The remaining bytes are ASCII, so casting the byte to char reproduces
                        // the character.
                        this.builder.Append((char)a);
                    }
                }
            }
        }

        /// <summary>
        /// Writes only the text, through WriteEncodedChars. The caller writes the control word in
        /// front of it, as in the font table, where \fnil0 precedes the name.
        /// </summary>
        private void WriteControlAndChars(string a)
        {
            this.WriteEncodedChars(a.ToCharArray());
        }

        /// <summary>
        /// Writes two lower-case hex digits per byte, with no separators or line breaks, so {0x0A,
        /// 0xFF} becomes 0aff. It neither reads nor changes lastControlIsWord, so callers put a
        /// space in front themselves.
        /// </summary>
        private void WriteBytes(byte[] a)
        {
            for (int i = 0; i < a.Length; i++)
            {
                this.builder.Append(ToHex((a[i] >> 4) & 15));
                this.builder.Append(ToHex(a[i] & 15));
            }
        }

        /// <summary>
        /// Registers the font name on first use and returns its number without writing anything.
        /// Numbers start at 0 and follow first use, so the first font seen is 0 and a repeated name
        /// returns its earlier number.
        /// </summary>
        private int WriteFontReference(string a)
        {
            int num;
            if (!this.fonts.TryGetValue(a, out num))
            {
                num = this.fonts.Count;
                this.fonts[a] = num;
            }
            return num;
        }

        /// <summary>
        /// Auto and empty colors map to 0 without being registered. Any other color gets the next
        /// 1-based index on first use, so the first two distinct colors become 1 and 2, and repeats
        /// return the same index.
        /// </summary>
        private int WriteColorReference(Color a)
        {
            if (a.IsAuto || a.IsEmpty)
            {
                return 0;
            }
            if (!this.colorIndices.TryGetValue(a, out int increment))
            {
                increment = this.colorIndices.Count + 1;
                this.colorIndices[a] = increment;
            }
            return increment;
        }

        /// <summary>
        /// Registers an author on first use. Numbers start at 1 so that the leading Unknown entry
        /// of WriteAuthorTable occupies 0.
        /// </summary>
        private int WriteAuthorReference(string a)
        {
            if (!this.authors.TryGetValue(a, out int num))
            {
                num = this.authors.Count + 1;
                this.authors[a] = num;
            }
            return num;
        }

        /// <summary>
        /// Writes one border's style keyword, then its width, color and spacing when set; callers
        /// write the side keyword in front. Some styles share a keyword: DashDotStroked shares one
        /// with DotDash, and DashSmallGap shares one with Dashed. A style absent from the switch
        /// writes no style keyword.
        /// </summary>
        private void WriteBorderStyle(SingleBorder a)
        {
            switch (a.Style)
            {
                case BorderStyle.Nil: this.WriteControl("brdrnil"); break;
                case BorderStyle.None: this.WriteControl("brdrnone"); break;
                case BorderStyle.Single: this.WriteControl("brdrs"); break;
                case BorderStyle.Double: this.WriteControl("brdrdb"); break;
                case BorderStyle.Triple: this.WriteControl("brdrtriple"); break;
                case BorderStyle.Dotted: this.WriteControl("brdrdot"); break;
                case BorderStyle.Dashed: this.WriteControl("brdrdash"); break;
                case BorderStyle.DotDash: this.WriteControl("brdrdashdot"); break;
                case BorderStyle.DotDotDash: this.WriteControl("brdrdashdotdot"); break;
                case BorderStyle.DashDotStroked: this.WriteControl("brdrdashdot"); break;
                case BorderStyle.DashSmallGap: this.WriteControl("brdrdash"); break;
                case BorderStyle.Inset: this.WriteControl("brdrinset"); break;
                case BorderStyle.Outset: this.WriteControl("brdroutset"); break;
                case BorderStyle.Thick: this.WriteControl("brdrth"); break;
                case BorderStyle.ThickThinLargeGap: this.WriteControl("brdrtnthlg"); break;
                case BorderStyle.ThickThinMediumGap: this.WriteControl("brdrtnthmg"); break;
                case BorderStyle.ThickThinSmallGap: this.WriteControl("brdrtnthsg"); break;
                case BorderStyle.ThinThickLargeGap: this.WriteControl("brdrthtnlg"); break;
                case BorderStyle.ThinThickMediumGap: this.WriteControl("brdrthtnmg"); break;
                case BorderStyle.ThinThickSmallGap: this.WriteControl("brdrthtnsg"); break;
                case BorderStyle.ThinThickThinLargeGap: this.WriteControl("brdrtnthtnlg"); break;
                case BorderStyle.ThinThickThinMediumGap: this.WriteControl("brdrtnthtnmg"); break;
                case BorderStyle.ThinThickThinSmallGap: this.WriteControl("brdrtnthtnsg"); break;
                case BorderStyle.Emboss3D: this.WriteControl("brdremboss"); break;
                case BorderStyle.Engrave3D: this.WriteControl("brdrengrave"); break;
                case BorderStyle.Wave: this.WriteControl("brdrwavy"); break;
                case BorderStyle.DoubleWave: this.WriteControl("brdrwavydb"); break;
            }

            // The width is written only when positive, in twips: 0.5 pt gives \brdrw10.
            if (a.Width > 0d)
                this.WriteControl("brdrw", a.Width, LengthUnit.Point);

            // An auto color that is not empty still passes this test and is written as index 0.
            if (!a.Color.IsEmpty)
                this.WriteControl("brdrcf", this.WriteColorReference(a.Color));

            // Spacing is also converted from points to twips, and it is omitted when zero or
            // negative.
            if (a.Spacing > 0d)
                this.WriteControl("brsp", a.Spacing, LengthUnit.Point);
        }

        /// <summary>
        /// Writes table-level properties. multilevel is true when writing a table style in the
        /// stylesheet and false for body table rows; WriteTable calls this once for every row. The
        /// flag decides whether style options and floating position are written (body only) and
        /// whether band sizes are appended (style only). Everything else is common to both.
        /// </summary>
        private void WriteTableFormat(TableFormat format, bool multilevel)
        {
            // The style must be among the indices registered in SaveDocument, or the indexer
            // throws.
            if (format.Style != null)
            {
                this.WriteControl("_stylebasedon", this.styleIndices[(Style)format.Style]);
            }

            // Only centered and right alignment produce a keyword; any other alignment writes
            // nothing.
            switch (format.Alignment)
            {
                case HorizontalAlignment.Center:
                    this.WriteControl("trqc");
                    break;

                case HorizontalAlignment.Right:
                    this.WriteControl("trqr");
                    break;
            }

            // Shading goes through the color table, so a new color is registered here.
            Color backgroundColor = format.BackgroundColor;
            FloatingTablePositioning positioning;
            if (!backgroundColor.IsEmpty)
            {
                this.WriteControl("trcbpat", this.WriteColorReference(backgroundColor));
            }

            // Each nonzero side writes the unit flag 3, the same value used below for point
            // widths, followed by the padding in twips. A zero side writes neither.
            Padding padding = format.DefaultCellPadding;
            if (padding.Left != 0d)
            {
                this.WriteControl("trpaddl", 3);
                this.WriteControl("trpaddfl", padding.Left, LengthUnit.Point);
            }
            if (padding.Top != 0d)
            {
                this.WriteControl("trpaddt", 3);
                this.WriteControl("trpaddft", padding.Top, LengthUnit.Point);
            }
            if (padding.Right != 0d)
            {
                this.WriteControl("trpaddr", 3);
                this.WriteControl("trpaddfr", padding.Right, LengthUnit.Point);
            }
            if (padding.Bottom != 0d)
            {
                this.WriteControl("trpaddb", 3);
                this.WriteControl("trpaddfb", padding.Bottom, LengthUnit.Point);
            }
            // A null or zero spacing is skipped. Otherwise the single value is applied to all four
            // sides, each with unit flag 3.
            double? defaultCellSpacing = format.DefaultCellSpacing;
            if (defaultCellSpacing.HasValue && (defaultCellSpacing.Value != 0))
            {
                this.WriteControl("trspdl", 3);
                this.WriteControl("trspdt", 3);
                this.WriteControl("trspdr", 3);
                this.WriteControl("trspdb", 3);
                this.WriteControl("trspdfl", (double)defaultCellSpacing.Value, LengthUnit.Point);
                this.WriteControl("trspdft", (double)defaultCellSpacing.Value, LengthUnit.Point);
                this.WriteControl("trspdfr", (double)defaultCellSpacing.Value, LengthUnit.Point);
                this.WriteControl("trspdfb", (double)defaultCellSpacing.Value, LengthUnit.Point);
            }

            // The indent is always written, including 0, and trautofit 3 always follows. A further
            // trautofit 1 is added later for body rows that resize to their content.
            this.WriteControl("trleft", format.IndentFromLeft, LengthUnit.Point);
            this.WriteControl("trautofit", 3);
            // Point widths write unit 3 and the width in twips. Percentages write unit 2 and the
            // value times 50, so 100 % gives 5000 and 37.5 % gives 1875. Any other unit writes 1
            // with no width.
            TableWidth preferredWidth = format.PreferredWidth;
            switch (preferredWidth.Unit)
            {
                case TableWidthUnit.Point:
                    this.WriteControl("trftsWidth", 3);
                    this.WriteControl("trwWidth", preferredWidth.Value, LengthUnit.Point);
                    break;

                case TableWidthUnit.Percentage:
                    this.WriteControl("trftsWidth", 2);
                    this.WriteControl("trwWidth", (int)(preferredWidth.Value * 50.0));
                    break;

                default:
                    this.WriteControl("trftsWidth", 1);
                    break;
            }

            // Style options and floating position apply only to body tables.
            if (!multilevel)
            {
                if (format.AutomaticallyResizeToFitContents)
                {
                    this.WriteControl("trautofit", 1);
                }
                // Each set option writes its keyword. The two banding options work the other way
                // round: they write a keyword when they are NOT set.
                TableStyleOptions styleOptions = format.StyleOptions;
                if ((styleOptions & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow)
                {
                    this.WriteControl("tblind");
                }
                if ((styleOptions & TableStyleOptions.LastRow) == TableStyleOptions.LastRow)
                {
                    this.WriteControl("tbllkhdrrows");
                }
                if ((styleOptions & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn)
                {
                    this.WriteControl("tbllkhdrcols");
                }
                if ((styleOptions & TableStyleOptions.LastColumn) == TableStyleOptions.LastColumn)
                {
                    this.WriteControl("tbllklastcol");
                }
                if ((styleOptions & TableStyleOptions.BandedRows) != TableStyleOptions.BandedRows)
                {
                    this.WriteControl("tbllknorowband");
                }
                if ((styleOptions & TableStyleOptions.BandedColumns) != TableStyleOptions.BandedColumns)
                {
                    this.WriteControl("tbllknocolband");
                }
                // Floating placement is written only when the format belongs to a Table whose
                // positioning is floating. The distances from text are written for all four sides,
                // in twips.
                if (((format.Resolving is Table) && (format.Resolving as Table).Positioning.IsFloating))
                {
                    positioning = (format.Resolving as Table).Positioning;
                    padding = positioning.DistanceFromText;
                    this.WriteControl("tdfrmtxtLeft", padding.Left, LengthUnit.Point);
                    this.WriteControl("tdfrmtxtTop", padding.Top, LengthUnit.Point);
                    this.WriteControl("tdfrmtxtRight", padding.Right, LengthUnit.Point);
                    this.WriteControl("tdfrmtxtBottom", padding.Bottom, LengthUnit.Point);
                    // Only margin and page anchors produce a keyword.
                    HorizontalPositionAnchor relativeTo = positioning.HorizontalPosition.RelativeTo;
                    switch (relativeTo)
                    {
                        case HorizontalPositionAnchor.Margin:
                            this.WriteControl("tposxmarg");
                            break;

                        case HorizontalPositionAnchor.Page:
                            this.WriteControl("tposxpage");
                            break;
                    }
                    // Absolute positions use tposx, or tposnegx with the magnitude when negative:
                    // -18 pt gives \tposnegx360. Other position types choose a keyword by
                    // alignment and write no value.
                    if (positioning.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
                    {
                        if (positioning.HorizontalPosition.Value < 0.0)
                        {
                            this.WriteControl("tposnegx", -positioning.HorizontalPosition.Value, LengthUnit.Point);
                        }
                        else
                        {
                            this.WriteControl("tposx", positioning.HorizontalPosition.Value, LengthUnit.Point);
                        }
                    }
                    else
                    {
                        switch (positioning.HorizontalPosition.PositionType)
                        {
                            case HorizontalPositionType.Center:
                                this.WriteControl("tposxc");
                                break;

                            case HorizontalPositionType.Inside:
                                this.WriteControl("tposxi");
                                break;

                            case HorizontalPositionType.Left:
                                this.WriteControl("tposxl");
                                break;

                            case HorizontalPositionType.Outside:
                                this.WriteControl("tposxo");
                                break;

                            case HorizontalPositionType.Right:
                                this.WriteControl("tposxr");
                                break;
                        }
                    }
                    // Vertical placement mirrors the horizontal logic: an anchor keyword for page
                    // or paragraph, then either an absolute value (tposnegy for negatives) or an
                    // alignment keyword.
                    switch (positioning.VerticalPosition.RelativeTo)
                    {
                        case VerticalPositionAnchor.Page:
                            this.WriteControl("tposypg");
                            break;

                        case VerticalPositionAnchor.Paragraph:
                            this.WriteControl("tposypara");
                            break;
                    }
                    if (positioning.VerticalPosition.PositionType == VerticalPositionType.Absolute)
                    {
                        if (positioning.VerticalPosition.Value < 0.0)
                        {
                            this.WriteControl("tposnegy", -positioning.VerticalPosition.Value, LengthUnit.Point);
                        }
                        else
                        {
                            this.WriteControl("tposy", positioning.VerticalPosition.Value, LengthUnit.Point);
                        }
                    }
                    else
                    {
                        switch (positioning.VerticalPosition.PositionType)
                        {
                            case VerticalPositionType.Bottom:
                                this.WriteControl("tposyb");
                                break;

                            case VerticalPositionType.Center:
                                this.WriteControl("tposyc");
                                break;

                            case VerticalPositionType.Inside:
                                this.WriteControl("tposyin");
                                break;

                            case VerticalPositionType.Outside:
                                this.WriteControl("tposyout");
                                break;

                            case VerticalPositionType.Top:
                                this.WriteControl("tposyt");
                                break;
                        }
                    }
                }
            }
            // Borders are resolved through inheritance, and absent or Nil borders are skipped
            // entirely. Each remaining border writes its side keyword and then its style.
            foreach (SingleBorderType type in format.Borders.SupportedBorderTypes)
            {
                SingleBorder? inheritedBorder = format.Borders.GetInheritedBorder(type);
                if (!inheritedBorder.HasValue || inheritedBorder.Value.Style == BorderStyle.Nil)
                {
                    continue;
                }

                switch (type)
                {
                    case SingleBorderType.Top:
                        this.WriteControl("trbrdrt");
                        break;

                    case SingleBorderType.Bottom:
                        this.WriteControl("trbrdrb");
                        break;

                    case SingleBorderType.Left:
                        this.WriteControl("trbrdrl");
                        break;

                    case SingleBorderType.Right:
                        this.WriteControl("trbrdrr");
                        break;

                    case SingleBorderType.InsideHorizontal:
                        this.WriteControl("trbrdrh");
                        break;

                    case SingleBorderType.InsideVertical:
                        this.WriteControl("trbrdrv");
                        break;
                }
                this.WriteBorderStyle(inheritedBorder.Value);
            }
            // Style entries end with the column and row band sizes.
            if (multilevel)
            {
                this.WriteControl("tscellpaddfts", (int)format.ColumnBandSize);
                this.WriteControl("tscellpaddfbs", (int)format.RowBandSize);
            }
        }

        /// <summary>
        /// Writes row-level keywords: trkeep when the row may not break across pages, the row
        /// height, and trhdr for header rows repeated on each page.
        /// </summary>
        private void WriteTableRowFormat(TableRowFormat format)
        {
            if (!format.AllowBreakAcrossPages)
            {
                this.WriteControl("trkeep");
            }
            TableRowHeight height = format.Height;
            // AtLeast heights are written positive and Exact heights negative, both in twips:
            // Exact 20 pt gives \trrh-400. Any other rule writes no height.
            switch (height.Rule)
            {
                case HeightRule.AtLeast:
                    this.WriteControl("trrh", height.Value, LengthUnit.Point);
                    break;

                case HeightRule.Exact:
                    this.WriteControl("trrh", -height.Value, LengthUnit.Point);
                    break;
            }
            if (format.RepeatOnEachPage)
            {
                this.WriteControl("trhdr");
            }
        }

        /// <summary>
        /// Writes cell properties. multilevel selects the table-style (ts) keywords used in the
        /// stylesheet; false selects the body-cell (cl) keywords written inside each row
        /// definition.
        /// </summary>
        private void WriteTableCellFormat(TableCellFormat format, bool multilevel)
        {
            Color backgroundColor = format.BackgroundColor;
            // Shading uses the color table. Without shading, body cells write a bare clwWidth
            // instead.
            if (!backgroundColor.IsEmpty)
            {
                if (multilevel)
                {
                    this.WriteControl("tscellcbpat", this.WriteColorReference(backgroundColor));
                }
                else
                {
                    this.WriteControl("clcbpat", this.WriteColorReference(backgroundColor));
                }
            }
            else if (!multilevel)
            {
                this.WriteControl("clwWidth");
            }
            if (format.FitText)
            {
                this.WriteControl("clFitText");
            }
            // Each nonzero padding side writes its value in twips plus unit 3. In the style
            // variant the same keyword carries both numbers, first the twips and then 3.
            Padding padding = format.Padding;
            if (multilevel)
            {
                if (padding.Top != 0)
                {
                    this.WriteControl("tscellpaddft", padding.Top, LengthUnit.Point);
                    this.WriteControl("tscellpaddft", 3);
                }
                if (padding.Left != 0)
                {
                    this.WriteControl("tscellpaddfl", padding.Left, LengthUnit.Point);
                    this.WriteControl("tscellpaddfl", 3);
                }
                if (padding.Right != 0)
                {
                    this.WriteControl("tscellpaddfr", padding.Right, LengthUnit.Point);
                    this.WriteControl("tscellpaddfr", 3);
                }
                if (padding.Bottom != 0)
                {
                    this.WriteControl("tscellpaddfb", padding.Bottom, LengthUnit.Point);
                    this.WriteControl("tscellpaddfb", 3);
                }
            }
            else
            {
                if (padding.Top != 0)
                {
                    this.WriteControl("clpadt", padding.Top, LengthUnit.Point);
                    this.WriteControl("clpadft", 3);
                }
                if (padding.Left != 0)
                {
                    this.WriteControl("clpadl", padding.Left, LengthUnit.Point);
                    this.WriteControl("clpadfl", 3);
                }
                if (padding.Right != 0)
                {
                    this.WriteControl("clpadr", padding.Right, LengthUnit.Point);
                    this.WriteControl("clpadfr", 3);
                }
                if (padding.Bottom != 0)
                {
                    this.WriteControl("clpadb", padding.Bottom, LengthUnit.Point);
                    this.WriteControl("clpadfb", 3);
                }
            }
            // The preferred width follows the same rule as WriteTableFormat: points as unit 3 with
            // twips, percentages as unit 2 with the value times 50 (50 % gives 2500), anything
            // else as unit 1.
            TableWidth preferredWidth = format.PreferredWidth;
            switch (preferredWidth.Unit)
            {
                case TableWidthUnit.Point:
                    this.WriteControl("clftsWidth", 3);
                    this.WriteControl("clwWidth", preferredWidth.Value, LengthUnit.Point);
                    break;

                case TableWidthUnit.Percentage:
                    this.WriteControl("clftsWidth", 2);
                    this.WriteControl("clwWidth", (int)(preferredWidth.Value * 50.0));
                    break;

                default:
                    this.WriteControl("clftsWidth", 1);
                    break;
            }
            // Only the two vertical text directions write a keyword.
            switch (format.TextDirection)
            {
                case TextDirection.TopToBottom:
                    this.WriteControl("cltxtbrl");
                    break;

                case TextDirection.BottomToTop:
                    this.WriteControl("cltxbtlr");
                    break;
            }
            // Vertical alignment picks from the style or the body keyword set; other values write
            // nothing.
            if (multilevel)
            {
                switch (format.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        this.WriteControl("tscellaligntop");
                        break;

                    case VerticalAlignment.Center:
                        this.WriteControl("tscellaligncenter");
                        break;

                    case VerticalAlignment.Bottom:
                        this.WriteControl("tscellalignbottom");
                        break;
                }
            }
            else
            {
                switch (format.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        this.WriteControl("clvertalt");
                        break;

                    case VerticalAlignment.Center:
                        this.WriteControl("clvertalc");
                        break;

                    case VerticalAlignment.Bottom:
                        this.WriteControl("clvertalb");
                        break;
                }
            }
            // A cell that does not wrap writes a single no-wrap keyword.
            if (!format.WrapText)
            {
                if (multilevel)
                {
                    this.WriteControl("tscellnowrap");
                }
                else
                {
                    this.WriteControl("clNoWrap");
                }
            }
            // Style borders: every border present after inheritance is written, Nil included and
            // diagonals included.
            if (multilevel)
            {
                foreach (SingleBorderType type in format.Borders.SupportedBorderTypes)
                {
                    SingleBorder? inheritedBorder = format.Borders.GetInheritedBorder(type);
                    if (inheritedBorder.HasValue)
                    {
                        switch (type)
                        {
                            case SingleBorderType.Top:
                                this.WriteControl("tscellbrdrt");
                                break;

                            case SingleBorderType.Bottom:
                                this.WriteControl("tscellbrdrb");
                                break;

                            case SingleBorderType.Left:
                                this.WriteControl("tscellbrdrl");
                                break;

                            case SingleBorderType.Right:
                                this.WriteControl("tscellbrdrr");
                                break;

                            case SingleBorderType.InsideHorizontal:
                                this.WriteControl("tscellbrdrh");
                                break;

                            case SingleBorderType.InsideVertical:
                                this.WriteControl("tscellbrdrv");
                                break;

                            case SingleBorderType.DiagonalUp:
                                this.WriteControl("tscellbrdrdgl");
                                break;

                            case SingleBorderType.DiagonalDown:
                                this.WriteControl("tscellbrdrdgc");
                                break;
                        }
                        // Nil here means an explicit absence of border, written as brdrnone rather
                        // than skipped.
                        if (inheritedBorder.Value.Style == BorderStyle.Nil)
                        {
                            this.WriteControl("brdrnone");
                        }
                        else
                        {
                            this.WriteBorderStyle(inheritedBorder.Value);
                        }
                    }
                }
            }
            else
            {
                // Body borders: only the four sides and the two diagonals are handled. Each of
                // them is always written, falling back to brdrnone.
                foreach (SingleBorderType type2 in format.Borders.SupportedBorderTypes)
                {
                    switch (type2)
                    {
                        case SingleBorderType.Top:
                            this.WriteControl("clbrdrt");
                            break;

                        case SingleBorderType.Bottom:
                            this.WriteControl("clbrdrb");
                            break;

                        case SingleBorderType.Left:
                            this.WriteControl("clbrdrl");
                            break;

                        case SingleBorderType.Right:
                            this.WriteControl("clbrdrr");
                            break;

                        case SingleBorderType.DiagonalUp:
                            this.WriteControl("cldglu");
                            break;

                        case SingleBorderType.DiagonalDown:
                            this.WriteControl("cldgll");
                            break;

                        default:
                            // Inside a switch, continue applies to the foreach, so inside borders
                            // skip the lookup and write nothing.
                            continue;
                    }
                    // Absent or Nil borders write brdrnone, so the side is stated as empty.
                    SingleBorder? border2 = format.Borders.GetInheritedBorder(type2);
                    if (border2.HasValue && (border2.Value.Style != BorderStyle.Nil))
                    {
                        this.WriteBorderStyle(border2.Value);
                    }
                    else
                    {
                        this.WriteControl("brdrnone");
                    }
                }
            }
        }

        /// <summary>
        /// Writes paragraph properties; used for body paragraphs, the document default, styles and
        /// list levels. Zero indents and unset flags are mostly skipped. Spacing before and after,
        /// line spacing and widow control are always written, so even a default format produces sb,
        /// sa, sl, slmult and a widow keyword.
        /// </summary>
        private void WriteParagraphFormat(ParagraphFormat format)
        {
            // The style is referenced by the index registered in SaveDocument.
            if (format.Style != null)
            {
                this.WriteControl("s", this.styleIndices[(Style)format.Style]);
            }
            // Every inherited border is written, Nil included. InsideHorizontal is written under
            // the bar keyword, and unlisted types write only their style.
            foreach (SingleBorderType type in format.Borders.SupportedBorderTypes)
            {
                SingleBorder? inheritedBorder = format.Borders.GetInheritedBorder(type);
                if (!inheritedBorder.HasValue)
                {
                    continue;
                }
                switch (type)
                {
                    case SingleBorderType.Top:
                        this.WriteControl("brdrt");
                        break;

                    case SingleBorderType.Bottom:
                        this.WriteControl("brdrb");
                        break;

                    case SingleBorderType.Left:
                        this.WriteControl("brdrl");
                        break;

                    case SingleBorderType.Right:
                        this.WriteControl("brdrr");
                        break;

                    case SingleBorderType.InsideHorizontal:
                        this.WriteControl("brdrbar");
                        break;
                }
                this.WriteBorderStyle(inheritedBorder.Value);
            }

            // Tabs are copied with ToArray and null entries are dropped. Bar tabs write only their
            // position, under tb. Other tabs write their alignment (none for left), their leader
            // (none for no leader) and then the position under tx: a tab at 72 pt gives \tx1440.
            foreach (var tab in format.Tabs.ToArray().Where(x => x != null))
            {
                if (tab.Alignment == TabStopAlignment.Bar)
                {
                    this.WriteControl("tb", tab.Position, LengthUnit.Point);
                    continue;
                }

                switch (tab.Alignment)
                {
                    case TabStopAlignment.Center:
                        this.WriteControl("tqc");
                        break;

                    case TabStopAlignment.Decimal:
                        this.WriteControl("tqdec");
                        break;

                    case TabStopAlignment.Right:
                        this.WriteControl("tqr");
                        break;
                }

                switch (tab.Leader)
                {
                    case TabCharacterLeader.Dot:
                        this.WriteControl("tldot");
                        break;

                    case TabCharacterLeader.Hyphen:
                        this.WriteControl("tlhyph");
                        break;

                    case TabCharacterLeader.Underscore:
                        this.WriteControl("tlul");
                        break;
                }
                this.WriteControl("tx", tab.Position, LengthUnit.Point);
            }

            // Frame properties apply only when the format belongs to a Paragraph whose FrameFormat
            // marks it as a frame.
            if ((format.Resolving is Paragraph) && (format.Resolving as Paragraph).FrameFormat.IsFrame)
            {
                TextFrameFormat formatf = (format.Resolving as Paragraph).FrameFormat;
                Padding padding = formatf.DistanceFromText;
                // One value per axis is written, the larger of its two sides: left 9 pt and right
                // 4 pt give 9 pt, that is 180 twips.
                this.WriteControl("absw", Math.Max(padding.Left, padding.Right), LengthUnit.Point);
                this.WriteControl("abslock", Math.Max(padding.Top, padding.Bottom), LengthUnit.Point);
                this.WriteControl("dxfrtext", formatf.Size.Width, LengthUnit.Point);
                // The frame height uses its magnitude, positive for AtLeast and negated for Exact:
                // a 30 pt height with Exact gives -600 twips. Other rules write no height.
                if (formatf.HeightRule == HeightRule.AtLeast)
                {
                    this.WriteControl("dfrmtxty", Math.Abs(formatf.Size.Height), LengthUnit.Point);
                }
                if (formatf.HeightRule == HeightRule.Exact)
                {
                    this.WriteControl("dfrmtxty", -Math.Abs(formatf.Size.Height), LengthUnit.Point);
                }
                // Only Normal and Margin drop caps write a mode (1 and 2). The number of lines to
                // drop is always written.
                switch (formatf.DropCapPosition)
                {
                    case DropCapPosition.Normal:
                        this.WriteControl("dropcapli", 1);
                        break;
                    case DropCapPosition.Margin:
                        this.WriteControl("dropcapli", 2);
                        break;
                }
                this.WriteControl("dropcapt", formatf.LinesToDrop);
                HorizontalPosition horizontalPosition = formatf.HorizontalPosition;
                HorizontalPositionAnchor anchor2 = horizontalPosition.RelativeTo;
                // Margin and page anchors write their keyword; other anchors write nothing.
                switch (anchor2)
                {
                    case HorizontalPositionAnchor.Margin:
                        this.WriteControl("phmrg");
                        break;
                    case HorizontalPositionAnchor.Page:
                        this.WriteControl("phpg");
                        break;
                }
                horizontalPosition = formatf.HorizontalPosition;
                // Absolute positions write posx, or posnegx with the magnitude for negative
                // values. Other position types write an alignment keyword with no value.
                if (horizontalPosition.PositionType == HorizontalPositionType.Absolute)
                {
                    horizontalPosition = formatf.HorizontalPosition;
                    if (horizontalPosition.Value < 0.0)
                    {
                        string controlName = "posnegx";
                        horizontalPosition = formatf.HorizontalPosition;
                        this.WriteControl(controlName, -horizontalPosition.Value, LengthUnit.Point);
                    }
                    else
                    {
                        string str2 = "posx";
                        horizontalPosition = formatf.HorizontalPosition;
                        this.WriteControl(str2, horizontalPosition.Value, LengthUnit.Point);
                    }
                }
                else
                {
                    horizontalPosition = formatf.HorizontalPosition;
                    switch (horizontalPosition.PositionType)
                    {
                        case HorizontalPositionType.Center:
                            this.WriteControl("posxc");
                            break;
                        case HorizontalPositionType.Inside:
                            this.WriteControl("posxi");
                            break;
                        case HorizontalPositionType.Left:
                            this.WriteControl("posxl");
                            break;
                        case HorizontalPositionType.Outside:
                            this.WriteControl("posxo");
                            break;
                        case HorizontalPositionType.Right:
                            this.WriteControl("posxr");
                            break;
                    }
                }
                VerticalPosition verticalPosition = formatf.VerticalPosition;
                VerticalPositionAnchor anchor3 = verticalPosition.RelativeTo;
                // The page anchor and the paragraph anchor both write the same bare posy keyword;
                // other anchors write nothing.
                if (anchor3 != VerticalPositionAnchor.Page)
                {
                    if (anchor3 == VerticalPositionAnchor.Paragraph)
                    {
                        this.WriteControl("posy");
                    }
                }
                else
                {
                    this.WriteControl("posy");
                }
                verticalPosition = formatf.VerticalPosition;
                // Absolute vertical positions write posy with twips, or posnegy with the magnitude
                // for negatives. The other types write an alignment keyword.
                if (verticalPosition.PositionType == VerticalPositionType.Absolute)
                {
                    verticalPosition = formatf.VerticalPosition;
                    if (verticalPosition.Value < 0.0)
                    {
                        string str3 = "posnegy";
                        verticalPosition = formatf.VerticalPosition;
                        this.WriteControl(str3, -verticalPosition.Value, LengthUnit.Point);
                    }
                    else
                    {
                        string str4 = "posy";
                        verticalPosition = formatf.VerticalPosition;
                        this.WriteControl(str4, verticalPosition.Value, LengthUnit.Point);
                    }
                }
                else
                {
                    verticalPosition = formatf.VerticalPosition;
                    switch (verticalPosition.PositionType)
                    {
                        case VerticalPositionType.Bottom:
                            this.WriteControl("posyb");
                            break;
                        case VerticalPositionType.Center:
                            this.WriteControl("posyc");
                            break;
                        case VerticalPositionType.Inside:
                            this.WriteControl("posyin");
                            break;
                        case VerticalPositionType.Outside:
                            this.WriteControl("posyout");
                            break;
                        case VerticalPositionType.Top:
                            this.WriteControl("posyt");
                            break;
                    }
                }
            }
            // Left alignment writes nothing; only center, justify and right produce a keyword.
            switch (format.Alignment)
            {
                case HorizontalAlignment.Center:
                    this.WriteControl("qc");
                    break;
                case HorizontalAlignment.Justify:
                    this.WriteControl("qj");
                    break;
                case HorizontalAlignment.Right:
                    this.WriteControl("qr");
                    break;
            }
            Color backgroundColor = format.BackgroundColor;
            if (!backgroundColor.IsEmpty)
            {
                this.WriteControl("cbpat", this.WriteColorReference(backgroundColor));
            }
            if (format.KeepLinesTogether)
            {
                this.WriteControl("keep");
            }
            if (format.KeepWithNext)
            {
                this.WriteControl("keepn");
            }
            // Indents are written only when nonzero. A negative first-line value keeps its sign,
            // so -18 pt gives \fi-360.
            double specialIndentation = format.SpecialIndentation;
            if (specialIndentation != 0.0)
            {
                this.WriteControl("fi", specialIndentation, LengthUnit.Point);
            }
            double leftIndentation = format.LeftIndentation;
            if (leftIndentation != 0.0)
            {
                this.WriteControl("li", leftIndentation, LengthUnit.Point);
            }
            double rightIndentation = format.RightIndentation;
            if (rightIndentation != 0.0)
            {
                this.WriteControl("ri", rightIndentation, LengthUnit.Point);
            }
            // Spacing before and after is always written, even when 0.
            double spaceBefore = format.SpaceBefore;
            this.WriteControl("sb", spaceBefore, LengthUnit.Point);
            double spaceAfter = format.SpaceAfter;
            this.WriteControl("sa", spaceAfter, LengthUnit.Point);
            if (format.BeforeAutospacing)
            {
                this.WriteControl("sbauto", 1);
            }
            if (format.AfterAutospacing)
            {
                this.WriteControl("saauto", 1);
            }
            // AtLeast writes the twips positive and Exactly writes them negative, both with slmult
            // 0. Any other rule is a multiple of single spacing, written as the value times 240
            // with slmult 1, so 1.5 lines give \sl360.
            LineSpacingRule lineSpacingRule = format.LineSpacingRule;
            double lineSpacing = format.LineSpacing;
            switch (lineSpacingRule)
            {
                case LineSpacingRule.AtLeast:
                    this.WriteControl("sl", lineSpacing, LengthUnit.Point);
                    this.WriteControl("slmult", 0);
                    break;
                case LineSpacingRule.Exactly:
                    this.WriteControl("sl", -lineSpacing, LengthUnit.Point);
                    this.WriteControl("slmult", 0);
                    break;
                default:
                    this.WriteControl("sl", (int)(lineSpacing * 240.0));
                    this.WriteControl("slmult", 1);
                    break;
            }
            if (format.MirrorIndents)
            {
                this.WriteControl("indmirror");
            }
            if (format.NoSpaceBetweenParagraphsOfSameStyle)
            {
                this.WriteControl("nosnaplinegrid");
            }
            // The enum's numeric value is written minus one, so value 1 becomes \outlinelevel0.
            // Value 0 writes nothing.
            OutlineLevel outlineLevel = format.OutlineLevel;
            if ((int)outlineLevel != 0)
            {
                this.WriteControl("outlinelevel", ((int)outlineLevel) - 1);
            }
            if (format.PageBreakBefore)
            {
                this.WriteControl("pagebb");
            }
            if (format.RightToLeft)
            {
                this.WriteControl("rtlpara");
            }
            // Widow control is always stated, as one of two keywords.
            if (format.WidowControl)
            {
                this.WriteControl("widctlpar");
            }
            else
            {
                this.WriteControl("nowidctlpar");
            }
        }

        /// <summary>
        /// Writes character properties in one of two modes. With writeOnlyDirectFormatting, values
        /// come from GetDirectData and only those set are written, each with an explicit 1 or 0;
        /// the defaults, styles and list levels use this mode. Otherwise resolved values are read,
        /// only true flags are written, and direction and size are always written; runs, fields,
        /// shapes and paragraph marks use this mode. The color, spacing, underline and border tail
        /// is shared by both.
        /// </summary>
        private void WriteCharacterFormat(CharacterFormat format, bool writeOnlyDirectFormatting)
        {
            if (format.Style != null)
            {
                this.WriteControl("cs", this.styleIndices[(Style)format.Style]);
            }

            string fontName, fontHighANSI, fontEastAsian;
            if (writeOnlyDirectFormatting)
            {
                CharacterFormatData data = format.GetDirectData();
                // When the ASCII font differs from the East Asian or the High ANSI font, the two
                // alternative fonts are written first, each after its own marker and only if
                // named, followed by \f5. Two null names compare equal, so a format with no fonts
                // set skips this block.
                if (!string.Equals(data.FontNameASCII, data.FontNameEastAsian) || !string.Equals(data.FontNameASCII, data.FontNameHighANSI))
                {
                    this.WriteControl("fcharset4");
                    if (!string.IsNullOrEmpty(data.FontNameEastAsian))
                    {
                        this.WriteControl("vtef", this.WriteFontReference(data.FontNameEastAsian));
                    }
                    this.WriteControl("fcharset5");
                    if (!string.IsNullOrEmpty(data.FontNameHighANSI))
                    {
                        this.WriteControl("vtef", this.WriteFontReference(data.FontNameHighANSI));
                    }
                    this.WriteControl("f5");
                }
                // The ASCII font is written after the alternatives. An empty name writes nothing
                // and registers no font.
                if (!string.IsNullOrEmpty(data.FontNameASCII))
                {
                    this.WriteControl("f", this.WriteFontReference(data.FontNameASCII));
                }
                // Nullable flags write their state explicitly, so a style that switches bold off
                // produces \b0.
                if (data.Bold.HasValue)
                    this.WriteControl("b", data.Bold.Value);
                if (data.Italic.HasValue)
                    this.WriteControl("i", data.Italic.Value);
                if (data.AllCaps.HasValue)
                    this.WriteControl("caps", data.AllCaps.Value);
                if (data.DoubleStrikethrough.HasValue)
                    this.WriteControl("strikedl", data.DoubleStrikethrough.Value);
                if (data.Hidden.HasValue)
                    this.WriteControl("v", data.Hidden.Value);
                if (data.Outline.HasValue)
                    this.WriteControl("outl", data.Outline.Value);
                if (data.SmallCaps.HasValue)
                    this.WriteControl("scaps", data.SmallCaps.Value);
                if (data.Strikethrough.HasValue)
                    this.WriteControl("strike", data.Strikethrough.Value);
                // Direction is written only when it is set directly.
                if (data.RightToLeft.HasValue)
                {
                    if (data.RightToLeft.Value)
                    {
                        this.WriteControl("rtlch");
                    }
                    else
                    {
                        this.WriteControl("ltrch");
                    }
                }
                // Size is in half-points, truncated by the cast: 11 pt gives \fs22, and 10.75 pt
                // gives 21 (from 21.5).
                if (data.Size.HasValue)
                {
                    this.WriteControl("fs", (int)(data.Size.Value * 2.0));
                }
            }
            else
            {
                fontName = format.FontName;
                fontHighANSI = format.FontHighANSI;
                fontEastAsian = format.FontEastAsian;
                // Same alternate-font rule as the direct branch, using the resolved font names.
                if (!string.Equals(fontName, fontEastAsian) || !string.Equals(fontName, fontHighANSI))
                {
                    this.WriteControl("fcharset4");
                    if (!string.IsNullOrEmpty(fontEastAsian))
                    {
                        this.WriteControl("vtef", this.WriteFontReference(fontEastAsian));
                    }
                    this.WriteControl("fcharset5");
                    if (!string.IsNullOrEmpty(fontHighANSI))
                    {
                        this.WriteControl("vtef", this.WriteFontReference(fontHighANSI));
                    }
                    this.WriteControl("f5");
                }
                if (!string.IsNullOrEmpty(fontName))
                    this.WriteControl("f", this.WriteFontReference(fontName));
                // In resolved mode only true flags write a keyword; false values write nothing.
                if (format.Bold)
                    this.WriteControl("b");
                if (format.Italic)
                    this.WriteControl("i");
                if (format.AllCaps)
                    this.WriteControl("caps");
                if (format.DoubleStrikethrough)
                    this.WriteControl("strikedl", 1);
                if (format.Hidden)
                    this.WriteControl("v");
                if (format.Outline)
                    this.WriteControl("outl");
                if (format.SmallCaps)
                    this.WriteControl("scaps");
                if (format.Strikethrough)
                    this.WriteControl("strike");
                // Direction is always stated in resolved mode.
                if (format.RightToLeft)
                {
                    this.WriteControl("rtlch");
                }
                else
                {
                    this.WriteControl("ltrch");
                }
                // Size is always written in half-points, truncated: 10.5 pt gives \fs21.
                this.WriteControl("fs", (int)(format.Size * 2.0));
            }
            double kerning;
            int scaling;
            // From here on both modes read the format's own properties rather than GetDirectData.
            // Empty colors are skipped, and the others are registered in the color table.
            Color backgroundColor = format.BackgroundColor;
            if (!backgroundColor.IsEmpty)
            {
                this.WriteControl("chcbpat", this.WriteColorReference(backgroundColor));
            }
            Color fontColor = format.FontColor;
            if (!fontColor.IsEmpty)
            {
                this.WriteControl("cf", this.WriteColorReference(fontColor));
            }
            Color highlightColor = format.HighlightColor;
            if (!highlightColor.IsEmpty)
            {
                int num2 = this.WriteColorReference(highlightColor);
                this.WriteControl("highlight", num2);
            }
            // Kerning is in half-points and written only when nonzero: 8 pt gives \kerning16.
            kerning = format.Kerning;
            if (kerning != 0)
            {
                this.WriteControl("kerning", (int)(kerning * 2.0));
            }
            double position = format.Position;
            if (position > 0)
            {
                this.WriteControl("up", (int)(position * 2.0));
            }
            else if (position < 0)
            {
                this.WriteControl("dn", (int)(-position * 2.0));
            }
            // Scaling is a percentage; 100 is skipped.
            scaling = format.Scaling;
            if (scaling != 100)
            {
                this.WriteControl("charscalex", scaling);
            }
            // Spacing is written twice, once in quarter-points and once in twips: 1.5 pt gives
            // \expnd6 and \expndtw30. A negative value keeps its sign in both.
            double spacing = format.Spacing;
            if (spacing != 0)
            {
                this.WriteControl("expnd", (int)(spacing * 4.0));
                this.WriteControl("expndtw", spacing, LengthUnit.Point);
            }
            // Subscript wins when both are set, so at most one of the two keywords is written.
            if (format.Subscript)
            {
                this.WriteControl("sub");
            }
            else if (format.Superscript)
            {
                this.WriteControl("super");
            }
            // None and any unlisted underline style write nothing.
            switch (format.UnderlineStyle)
            {
                case UnderlineType.Single:
                    this.WriteControl("ul");
                    break;
                case UnderlineType.Double:
                    this.WriteControl("uldb");
                    break;
                case UnderlineType.Dotted:
                    this.WriteControl("uld");
                    break;
                case UnderlineType.Dashed:
                    this.WriteControl("uldash");
                    break;
                case UnderlineType.DotDash:
                    this.WriteControl("uldashd");
                    break;
                case UnderlineType.DotDotDash:
                    this.WriteControl("uldashdd");
                    break;
                case UnderlineType.Wave:
                    this.WriteControl("ulwave");
                    break;
                case UnderlineType.DoubleWave:
                    this.WriteControl("ululdbwave");
                    break;
                case UnderlineType.UnderlineNonSpaceCharactersOnly:
                    this.WriteControl("ulw");
                    break;
            }
            Color underlineColor = format.UnderlineColor;
            if (!underlineColor.IsEmpty)
            {
                this.WriteControl("ulc", this.WriteColorReference(underlineColor));
            }
            // The character border is written only for an actual style; None and Nil write
            // nothing.
            SingleBorder border = format.Border;
            if ((border.Style != BorderStyle.None) && (border.Style != BorderStyle.Nil))
            {
                this.WriteControl("chbrdr");
                this.WriteBorderStyle(border);
            }
        }

        /// <summary>
        /// Writes a field's form data inside a nested {\*\fldinst{...}} group; the caller has
        /// already checked that FormData is not null. fftype is 1 for check boxes, 2 for drop-downs
        /// and 0 otherwise. A text field writes fftype a second time, with its TextType.
        /// </summary>
        private void WriteField(Field field)
        {
            FormFieldData formData = field.FormData;
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("fldinst");
            this.WriteControl('{');
            this.WriteControl("fftype", (formData is FormCheckBoxData) ? 1 : ((formData is FormDropDownData) ? 2 : 0));
            // Each flag is written only in its non-default state, for example ffprot 1 for a
            // disabled field.
            if (!formData.Enabled)
                this.WriteControl("ffprot", 1);
            if (formData.CalculateOnExit)
                this.WriteControl("ffrecalc", 1);
            if (!formData.IsHelpTextAutoEntry)
                this.WriteControl("ffhaser");
            if (!formData.IsStatusTextAutoEntry)
                this.WriteControl("ffasr");
            // The name group is always written, so Name must not be null. The optional texts and
            // macros below are written only when non-empty.
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("ffname");
            this.WriteChars(formData.Name);
            this.WriteControl('}');
            if (!string.IsNullOrEmpty(formData.HelpText))
            {
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("ffhelptext");
                this.WriteChars(formData.HelpText);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(formData.StatusText))
            {
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("ffstattext");
                this.WriteChars(formData.StatusText);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(formData.EntryMacro))
            {
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("ffentrymcr");
                this.WriteChars(formData.EntryMacro);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(formData.ExitMacro))
            {
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("ffexitmcr");
                this.WriteChars(formData.ExitMacro);
                this.WriteControl('}');
            }
            // Check box: the size is in half-points, taken from the field's own size if set and
            // otherwise from the field's character size (10 pt gives 20). ffdeftext is fixed at
            // 25, and the default state comes from ValueOrDefault cast to bool.
            if (formData is FormCheckBoxData data)
            {
                if (data.Size.HasValue)
                    this.WriteControl("ffhps", (int)(data.Size.Value * 2.0));
                else
                    this.WriteControl("ffhps", (int)(field.CharacterFormat.Size * 2.0));
                this.WriteControl("ffdeftext", 25);
                this.WriteControl("ffdefres", (bool)data.ValueOrDefault);
            }
            else
            {
                // Drop-down: each item gets its own group, in list order. The default index is
                // written only when above 0, and the selected index only when it is set.
                if (formData is FormDropDownData data2)
                {
                    foreach (var itemText in data2.Items)
                    {
                        this.WriteControl('{');
                        this.WriteControl("*");
                        this.WriteControl("ffl");
                        this.WriteChars(itemText);
                        this.WriteControl('}');
                    }
                    if (data2.DefaultItemIndex > 0)
                        this.WriteControl("ffdefres", data2.DefaultItemIndex);
                    if (data2.SelectedItemIndex.HasValue)
                        this.WriteControl("ffdeftext", data2.SelectedItemIndex.Value);
                }
                else
                {
                    // Any data that is neither a check box nor a drop-down is cast to
                    // FormTextData; another subtype throws InvalidCastException here.
                    FormTextData data3 = (FormTextData)formData;
                    // A MaximumLength of int.MaxValue is not written; any other value is.
                    if (data3.MaximumLength != 0x7fffffff)
                        this.WriteControl("ffmaxlen", data3.MaximumLength);
                    this.WriteControl("fftype", (int)data3.TextType);
                    this.WriteControl('{');
                    this.WriteControl("*");
                    this.WriteControl("ffdeftext");
                    // The default text and the format are always written, so both strings must be
                    // non-null.
                    this.WriteChars(data3.DefaultValue);
                    this.WriteControl('}');
                    this.WriteControl('{');
                    this.WriteControl("*");
                    this.WriteControl("ffformat");
                    this.WriteChars(data3.ValueFormat);
                    this.WriteControl('}');
                }
            }
            // Closes the form-field group and then the fldinst group opened at the top.
            this.WriteControl('}');
            this.WriteControl('}');
        }

        private void WriteProperty(string name, int value)
        {
            this.WriteControl('{');
            this.WriteControl("userprop");
            this.WriteControl('{');
            this.WriteControl("propname");
            this.WriteChars(name);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("staticval");
            this.WriteChars(value.ToString());
            this.WriteControl('}');
            this.WriteControl('}');
        }

        /// <summary>
        /// Boolean properties are written as the text Yes or No.
        /// </summary>
        private void WriteProperty(string name, bool value)
        {
            this.WriteControl('{');
            this.WriteControl("userprop");
            this.WriteControl('{');
            this.WriteControl("propname");
            this.WriteChars(name);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("staticval");
            this.WriteChars(value ? "Yes" : "No");
            this.WriteControl('}');
            this.WriteControl('}');
        }

        /// <summary>
        /// Empty and auto colors fall back to defaultValue. The color is packed as R + G×256 +
        /// B×65536, so pure red gives 255, pure blue 16711680 and white 16777215.
        /// </summary>
        private void WriteProperty(string name, Color value, Color defaultValue)
        {
            this.WriteControl('{');
            this.WriteControl("userprop");
            this.WriteControl('{');
            this.WriteControl("propname");
            this.WriteChars(name);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("staticval");
            value = (value.IsEmpty || value.IsAuto) ? defaultValue : value;
            int num = ((value.R + (value.G << 8)) + (value.B << 0x10));
            this.WriteChars(num.ToString());
            this.WriteControl('}');
            this.WriteControl('}');
        }

        /// <summary>
        /// String values are escaped like any other text; a null value throws in ToCharArray.
        /// </summary>
        private void WriteProperty(string name, string value)
        {
            this.WriteControl('{');
            this.WriteControl("userprop");
            this.WriteControl('{');
            this.WriteControl("propname");
            this.WriteChars(name);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("staticval");
            this.WriteChars(value.ToCharArray());
            this.WriteControl('}');
            this.WriteControl('}');
        }

        /// <summary>
        /// Image properties nest a {\pict ...} group inside staticval, filled by WriteImageData at
        /// the given size. The space before it only separates the control word.
        /// </summary>
        private void WriteProperty(string name, ImageData value, Drawing.Size size)
        {
            this.WriteControl('{');
            this.WriteControl("userprop");
            this.WriteControl('{');
            this.WriteControl("propname");
            this.WriteChars(name);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("staticval");
            this.WriteControl(' ');
            this.WriteControl('{');
            this.WriteControl("pict");
            this.WriteImageData(value, size);
            this.WriteControl('}');
            this.WriteControl('}');
            this.WriteControl('}');
        }

        /// <summary>
        /// Block content is written into staticval at level 0 with no final \par.
        /// </summary>
        private void WriteProperty(string name, BlockCollection value)
        {
            this.WriteControl('{');
            this.WriteControl("userprop");
            this.WriteControl('{');
            this.WriteControl("propname");
            this.WriteChars(name);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("staticval");
            this.WriteBlocks(value, 0, null, 0, null, false, false);
            this.WriteControl('}');
            this.WriteControl('}');
        }

        /// <summary>
        /// Decodes the stream with GDI+ and re-encodes it as PNG into a new MemoryStream, which the
        /// caller owns. The decoded image is disposed; the input stream is not. Decoding errors
        /// propagate to the caller.
        /// </summary>
        private MemoryStream ConvertImageToPNG(Stream stream)
        {
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
            {
                MemoryStream stream2 = new MemoryStream();
                image.Save(stream2, System.Drawing.Imaging.ImageFormat.Png);
                return stream2;
            }
        }

        /// <summary>
        /// Writes picw and pich in twips from the given size, a keyword naming the format, a space,
        /// and the image bytes in hex. Unlisted formats are converted to PNG first; if that throws,
        /// the original bytes are written without a format keyword.
        /// </summary>
        private void WriteImageData(ImageData imageData, Drawing.Size size)
        {
            // A 12 pt by 6 pt size gives \picw240\pich120; the cast truncates fractional twips.
            this.WriteControl("picw", (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Twip));
            this.WriteControl("pich", (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Twip));
            MemoryStream stream = imageData.GetStream();
            switch (imageData.Format)
            {
                case PictureFormat.Emf:
                    this.WriteControl("pngblip");
                    break;

                case PictureFormat.Jpeg:
                    this.WriteControl("jpegblip");
                    break;

                case PictureFormat.Png:
                    this.WriteControl("pngblip");
                    break;

                case PictureFormat.Wmf:
                    this.WriteControl("wmetafile", 1);
                    break;

                // The try covers both the conversion and the keyword, so on failure stream still
                // refers to the original data and no keyword has been written.
                default:
                    try
                    {
                        stream = this.ConvertImageToPNG(stream);
                        this.WriteControl("pngblip");
                    }
                    catch { }
                    break;
            }
            // WriteBytes does not add the separating space itself, so it is written here, after
            // the last control word.
            this.WriteControl(' ');
            // ToArray copies the whole buffer regardless of the stream's current position.
            this.WriteBytes(stream.ToArray());
        }

        /// <summary>
        /// Writes line properties for a shape outline: the line flag, a dash code (Solid 0 through
        /// DashDotDot 4), an end cap code, the width and the line color. Unlisted dash or cap
        /// styles write no property.
        /// </summary>
        private void WriteShapeLine(PrivovanSoft.Document.Drawing.Pen pen)
        {
            this.WriteProperty("fNoLineDrawn", 1);
            switch (pen.DashStyle)
            {
                case LineDashStyle.Solid:
                    this.WriteProperty("lineDashing", 0);
                    break;
                case LineDashStyle.Dash:
                    this.WriteProperty("lineDashing", 1);
                    break;
                case LineDashStyle.Dot:
                    this.WriteProperty("lineDashing", 2);
                    break;
                case LineDashStyle.DashDot:
                    this.WriteProperty("lineDashing", 3);
                    break;
                case LineDashStyle.DashDotDot:
                    this.WriteProperty("lineDashing", 4);
                    break;
            }
            switch (pen.CapStyle)
            {
                case LineCapStyle.Round:
                    this.WriteProperty("lineEndCapStyle", 0);
                    break;
                case LineCapStyle.Square:
                    this.WriteProperty("lineEndCapStyle", 1);
                    break;
                case LineCapStyle.Flat:
                    this.WriteProperty("lineEndCapStyle", 2);
                    break;
            }
            // The width is converted to EMU and skipped when exactly 0.75 pt; 2 pt becomes 25400
            // at 12700 EMU per point.
            if (pen.Width != 0.75d)
                this.WriteProperty("lineWidth", (int)LengthUnitConverter.Convert(pen.Width, LengthUnit.Point, LengthUnit.Emu));
            // A solid brush with a color writes fLine 0 and the color, packed with black as the
            // fallback. A picture brush writes fLine 3. Other brushes write neither.
            if (pen.Fill is SolidColorBrush && !(pen.Fill as SolidColorBrush).Color.IsEmpty)
            {
                this.WriteProperty("fLine", 0);
                this.WriteProperty("lineColor", (pen.Fill as SolidColorBrush).Color, Color.Black);
            }
            else if (pen.Fill is PictureFillBrush)
            {
                this.WriteProperty("fLine", 3);
            }
        }

        /// <summary>
        /// Writes fill properties, starting with the filled flag. A solid brush adds fill code 0
        /// and the color, packed with white as the fallback. A picture brush adds code 3 and the
        /// picture at its physical size. Other brushes write only the flag.
        /// </summary>
        private void WriteShapeFill(PrivovanSoft.Document.Drawing.Brush brush)
        {
            this.WriteProperty("fFilled", 1);
            if (brush is SolidColorBrush && !(brush as SolidColorBrush).Color.IsEmpty)
            {
                this.WriteProperty("fillColor", 0);
                this.WriteProperty("fillColor", (brush as SolidColorBrush).Color, Color.White);
            }
            else if (brush is PictureFillBrush)
            {
                PictureFillBrush picture = brush as PictureFillBrush;
                this.WriteProperty("fillColor", 3);
                this.WriteProperty("pib", picture.ImageData, picture.ImageData.GetPhysicalSize());
            }
        }

        /// <summary>
        /// Writes a shape as {\shape{\*\shpinst ...}}, or a group as shapegroup. Top-level shapes
        /// get bounds and anchoring keywords, while group children get their rectangle as
        /// properties. Flip and rotation follow, then the geometry or picture, line, fill and text.
        /// Group children are written recursively inside their parent's shpinst group, before its
        /// closing braces.
        /// </summary>
        private void WriteShapeBase(ShapeBase shape)
        {
            this.WriteControl('{');
            if (shape is ShapeGroup)
            {
                this.WriteControl("shapegroup");
            }
            else
            {
                this.WriteControl("shape");
            }
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("shpinst");
            Drawing.Point point;
            // Top-level floating shapes take x and y only from absolute positions; an
            // alignment-based position contributes 0. Top-level shapes with any other layout start
            // at the origin. Group children use their GroupLayout position.
            if (shape.IsTopLevel)
            {
                if (shape.Layout is FloatingLayout)
                {
                    FloatingLayout layout = (FloatingLayout)shape.Layout;
                    var xValue = 0d;
                    var yValue = 0d;

                    HorizontalPosition horizontalPosition = layout.HorizontalPosition;
                    if (horizontalPosition.PositionType == HorizontalPositionType.Absolute)
                    {
                        horizontalPosition = layout.HorizontalPosition;
                        xValue = horizontalPosition.Value;
                    }
                    VerticalPosition verticalPosition = layout.VerticalPosition;
                    if (verticalPosition.PositionType == VerticalPositionType.Absolute)
                    {
                        verticalPosition = layout.VerticalPosition;
                        yValue = verticalPosition.Value;
                    }
                    point = new Drawing.Point(xValue, yValue);
                }
                else
                {
                    point = new Drawing.Point(0d, 0d);
                }
            }
            else
            {
                point = (shape.Layout as GroupLayout).Position;
            }
            Drawing.Size size = shape.Layout.Size;
            // For rotations in [45,135) or [225,315), width and height swap around the same
            // center: a 100×40 shape at (0,0) rotated 90 becomes 40×100 at (30,-30). The angle is
            // not normalised, so 405 causes no swap.
            if (((shape.Rotation >= 45d) && (shape.Rotation < 135d)) || ((shape.Rotation >= 225d) && (shape.Rotation < 315d)))
            {
                point = new Drawing.Point(point.X + (size.Width / 2d) - (size.Height / 2d), point.Y + (size.Height / 2d) - (size.Width / 2d));
                size = new Drawing.Size(size.Height, size.Width);
            }
            // Top-level bounds are written in twips; the example above gives shpleft 600, shptop
            // -600, shpright 1400 and shpbottom 1400.
            if (shape.IsTopLevel)
            {
                this.WriteControl("shpleft", (int)LengthUnitConverter.Convert(point.X, LengthUnit.Point, LengthUnit.Twip));
                this.WriteControl("shptop", (int)LengthUnitConverter.Convert(point.Y, LengthUnit.Point, LengthUnit.Twip));
                this.WriteControl("shpright", (int)LengthUnitConverter.Convert(point.X + size.Width, LengthUnit.Point, LengthUnit.Twip));
                this.WriteControl("shpbottom", (int)LengthUnitConverter.Convert(point.Y + size.Height, LengthUnit.Point, LengthUnit.Twip));

                if (shape.Layout is FloatingLayout)
                {
                    FloatingLayout layout2 = (FloatingLayout)shape.Layout;

                    HorizontalPosition horizontalPosition = layout2.HorizontalPosition;
                    // The horizontal anchor writes a keyword for page, margin or column and
                    // nothing for other anchors. shpbxignore always follows.
                    switch (horizontalPosition.RelativeTo)
                    {
                        case HorizontalPositionAnchor.Page:
                            this.WriteControl("shpbxpage");
                            break;
                        case HorizontalPositionAnchor.Margin:
                            this.WriteControl("shpbxmargin");
                            break;
                        case HorizontalPositionAnchor.Column:
                            this.WriteControl("shpbxcolumn");
                            break;
                    }
                    this.WriteControl("shpbxignore");

                    VerticalPosition verticalPosition2 = layout2.VerticalPosition;
                    // The vertical anchor writes a keyword for page, margin or paragraph.
                    // shpbyignore always follows.
                    switch (verticalPosition2.RelativeTo)
                    {
                        case VerticalPositionAnchor.Page:
                            this.WriteControl("shpbypage");
                            break;
                        case VerticalPositionAnchor.Margin:
                            this.WriteControl("shpbymargin");
                            break;
                        case VerticalPositionAnchor.Paragraph:
                            this.WriteControl("shpbypara");
                            break;
                    }
                    this.WriteControl("shpbyignore");

                    // Wrapping codes: top-and-bottom 1, square 2, tight 4, through 5, and 3 for
                    // both behind-text and in-front-of-text. Only square and tight add a wrap
                    // side. Other styles write no wrap keyword.
                    switch (layout2.WrappingStyle)
                    {
                        case WrappingStyle.TopAndBottom:
                            this.WriteControl("shpwr", 1);
                            break;
                        case WrappingStyle.Square:
                        case WrappingStyle.Tight:
                            if (layout2.WrappingStyle == WrappingStyle.Square)
                            {
                                this.WriteControl("shpwr", 2);
                            }
                            else
                            {
                                this.WriteControl("shpwr", 4);
                            }
                            switch (layout2.WrapSide)
                            {
                                case WrapSide.Both:
                                    this.WriteControl("shpwrk", 0);
                                    break;
                                case WrapSide.Left:
                                    this.WriteControl("shpwrk", 1);
                                    break;
                                case WrapSide.Right:
                                    this.WriteControl("shpwrk", 2);
                                    break;
                                case WrapSide.Largest:
                                    this.WriteControl("shpwrk", 3);
                                    break;
                            }
                            break;
                        case WrappingStyle.Through:
                            this.WriteControl("shpwr", 5);
                            break;
                        case WrappingStyle.BehindText:
                        case WrappingStyle.InFrontOfText:
                            this.WriteControl("shpwr", 3);
                            break;
                    }
                    // The z order is written as its integer value.
                    this.WriteControl("shpz", layout2.ZOrder);

                    horizontalPosition = layout2.HorizontalPosition;
                    // For non-absolute positions, the position type's enum value is written as
                    // posh. Absolute positions rely on the bounds written above.
                    if (horizontalPosition.PositionType != HorizontalPositionType.Absolute)
                    {
                        string controlName = "posh";
                        horizontalPosition = layout2.HorizontalPosition;
                        this.WriteProperty(controlName, (int)horizontalPosition.PositionType);
                    }
                    horizontalPosition = layout2.HorizontalPosition;
                    // Whenever the anchor is not Column, its enum value is written under
                    // poshrelColumn.
                    if (horizontalPosition.RelativeTo != HorizontalPositionAnchor.Column)
                    {
                        string str2 = "poshrelColumn";
                        horizontalPosition = layout2.HorizontalPosition;
                        this.WriteProperty(str2, (int)horizontalPosition.RelativeTo);
                    }
                    verticalPosition2 = layout2.VerticalPosition;
                    // Vertical position type and anchor follow the same pattern; Paragraph is the
                    // anchor left unwritten.
                    if (verticalPosition2.PositionType != VerticalPositionType.Absolute)
                    {
                        string str3 = "posv";
                        verticalPosition2 = layout2.VerticalPosition;
                        this.WriteProperty(str3, (int)verticalPosition2.PositionType);
                    }
                    verticalPosition2 = layout2.VerticalPosition;
                    if (verticalPosition2.RelativeTo != VerticalPositionAnchor.Paragraph)
                    {
                        string str4 = "posvrelPara";
                        verticalPosition2 = layout2.VerticalPosition;
                        this.WriteProperty(str4, (int)verticalPosition2.RelativeTo);
                    }
                    // Only behind-text wrapping writes fBehindDocument.
                    if (layout2.WrappingStyle == WrappingStyle.BehindText)
                    {
                        this.WriteProperty("fBehindDocument", true);
                    }
                    this.WriteProperty("fLayoutInCell", layout2.LayoutInCell);
                    this.WriteProperty("fAllowOverlap", layout2.AllowOverlap);
                    this.WriteProperty("fLockAspectRatio", layout2.AspectRatioLocked);
                    // Left and right wrap distances are written in EMU only when they differ from
                    // the 114305 EMU value compared against; top and bottom are written only when
                    // nonzero. 9 pt becomes 114300 EMU.
                    Padding distanceFromText = layout2.DistanceFromText;
                    if (distanceFromText.Left != LengthUnitConverter.ToPoint(114305.0, LengthUnit.Emu))
                    {
                        string str5 = "dxWrapDistLeft";
                        distanceFromText = layout2.DistanceFromText;
                        this.WriteProperty(str5, (int)LengthUnitConverter.Convert(distanceFromText.Left, LengthUnit.Point, LengthUnit.Emu));
                    }
                    distanceFromText = layout2.DistanceFromText;
                    if (distanceFromText.Top != 0.0)
                    {
                        string str6 = "dyWrapDistTop";
                        distanceFromText = layout2.DistanceFromText;
                        this.WriteProperty(str6, (int)LengthUnitConverter.Convert(distanceFromText.Top, LengthUnit.Point, LengthUnit.Emu));
                    }
                    distanceFromText = layout2.DistanceFromText;
                    if (distanceFromText.Right != LengthUnitConverter.ToPoint(114305.0, LengthUnit.Emu))
                    {
                        string str7 = "dxWrapDistRight";
                        distanceFromText = layout2.DistanceFromText;
                        this.WriteProperty(str7, (int)LengthUnitConverter.Convert(distanceFromText.Right, LengthUnit.Point, LengthUnit.Emu));
                    }
                    distanceFromText = layout2.DistanceFromText;
                    if (distanceFromText.Bottom != 0.0)
                    {
                        string str8 = "dyWrapDistBottom";
                        distanceFromText = layout2.DistanceFromText;
                        this.WriteProperty(str8, (int)LengthUnitConverter.Convert(distanceFromText.Bottom, LengthUnit.Point, LengthUnit.Emu));
                    }
                }
                else
                {
                    // Non-floating top-level shapes get a fixed set: column and paragraph anchors,
                    // wrap code 3 with side 0, shpfblwtxt 0, both relative positions set to 3, and
                    // fixed values for overlap, behind-document, layout-in-cell and shape-anchor.
                    this.WriteControl("shpbxcolumn");
                    this.WriteControl("shpbxignore");
                    this.WriteControl("shpbypara");
                    this.WriteControl("shpbyignore");
                    this.WriteControl("shpwr", 3);
                    this.WriteControl("shpwrk", 0);
                    this.WriteControl("shpfblwtxt", 0);
                    this.WriteProperty("poshrelColumn", 3);
                    this.WriteProperty("posvrelPara", 3);
                    this.WriteProperty("fAllowOverlap", true);
                    this.WriteProperty("fBehindDocument", false);
                    this.WriteProperty("fLayoutInCell", true);
                    this.WriteProperty("fUseShapeAnchor", true);
                }
                // Rotation is fixed point with 16 fractional bits: 90 degrees gives 5898240, and
                // 1.5 degrees gives 98304.
                this.WriteProperty("fFlipH", (shape.FlipOrientation & Drawing.FlipOrientation.Horizontal) == Drawing.FlipOrientation.Horizontal);
                this.WriteProperty("fFlipV", (shape.FlipOrientation & Drawing.FlipOrientation.Vertical) == Drawing.FlipOrientation.Vertical);
                this.WriteProperty("rotation", (int)(shape.Rotation * 65536d));
            }
            else
            {
                // Group children are placed by writing their rectangle, in twips, as the
                // text-rectangle properties.
                this.WriteProperty("dxTextLeft", (int)LengthUnitConverter.Convert(point.X, LengthUnit.Point, LengthUnit.Twip));
                this.WriteProperty("dyTextTop", (int)LengthUnitConverter.Convert(point.Y, LengthUnit.Point, LengthUnit.Twip));
                this.WriteProperty("dxTextRight", (int)LengthUnitConverter.Convert(point.X + size.Width, LengthUnit.Point, LengthUnit.Twip));
                this.WriteProperty("dyTextBottom", (int)LengthUnitConverter.Convert(point.Y + size.Height, LengthUnit.Point, LengthUnit.Twip));
                this.WriteProperty("fFlipH", (shape.FlipOrientation & Drawing.FlipOrientation.Horizontal) == Drawing.FlipOrientation.Horizontal);
                this.WriteProperty("fFlipV", (shape.FlipOrientation & Drawing.FlipOrientation.Vertical) == Drawing.FlipOrientation.Vertical);
                this.WriteProperty("rotation", (int)(shape.Rotation * 65536d));
            }
            CustomGeometry geometry;
            Drawing.Picture picture;
            // Groups write their child coordinate size in twips under the wrap-distance names,
            // then each child in order. The children are nested before the group's closing braces.
            if (shape is ShapeGroup)
            {
                ShapeGroup group = (ShapeGroup)shape;
                this.WriteProperty("fEditedWrap", 0);
                this.WriteProperty("fHidden", 0);
                this.WriteProperty("dxWrapDistRight", (int)LengthUnitConverter.Convert(group.ChildSize.Width, LengthUnit.Point, LengthUnit.Twip));
                this.WriteProperty("dyWrapDistBottom", (int)LengthUnitConverter.Convert(group.ChildSize.Height, LengthUnit.Point, LengthUnit.Twip));
                foreach (ShapeBase base2 in group.ChildShapes)
                {
                    this.WriteShapeBase(base2);
                }
            }
            else
            {
                Shape shape2 = (Shape)shape;
                if (shape2 is Drawing.Picture)
                {
                    picture = (Drawing.Picture)shape2;
                    // Pictures use shape type 75 and embed the image at the size computed above,
                    // which is already swapped for quarter-turn rotations.
                    this.WriteProperty("shapeType", 75);
                    this.WriteProperty("pib", picture.ImageData, size);
                }
                else if (shape2.Geometry.IsPreset)
                {
                    // Preset figures are written as their enum value plus one, so the figure with
                    // value 0 becomes type 1.
                    this.WriteProperty("shapeType", ((int)((PresetGeometry)shape2.Geometry).Figure) + 1);
                }
                else
                {
                    // Custom geometry writes type 0. When there is at least one path, it then
                    // writes the coordinate box from the first path's size in EMU, followed by the
                    // vertex and segment lists.
                    this.WriteProperty("shapeType", 0);
                    geometry = (CustomGeometry)shape2.Geometry;
                    if (geometry.Count > 0)
                    {
                        Drawing.Size size2 = geometry[0].Size;
                        this.WriteProperty("geoLeft", 0);
                        this.WriteProperty("geoTop", 0);
                        this.WriteProperty("geoRight", (int)LengthUnitConverter.Convert(size2.Width, LengthUnit.Point, LengthUnit.Emu));
                        this.WriteProperty("geoBottom", (int)LengthUnitConverter.Convert(size2.Height, LengthUnit.Point, LengthUnit.Emu));
                        // builder collects vertices as 8,x,y texts in EMU, placed back to back,
                        // and builder2 collects the segment codes. num4 counts vertices and num5
                        // counts segment entries.
                        StringBuilder builder = new StringBuilder();
                        StringBuilder builder2 = new StringBuilder();
                        int num4 = 0;
                        int num5 = 0;
                        foreach (CustomPath path in geometry)
                        {
                            // Only paths with the first path's size are written. The first path of
                            // another size ends the loop, so the paths after it are not written
                            // either.
                            if (path.Size != size2)
                            {
                                break;
                            }
                            foreach (PathElement element in path)
                            {
                                switch (element.ElementType)
                                {
                                    // MoveTo and LineTo each add one vertex and one segment entry.
                                    case PathElementType.MoveTo:
                                        {
                                            PathMoveTo to = (PathMoveTo)element;
                                            builder.Append(string.Format("8,{0},{1}", (int)LengthUnitConverter.Convert(to.Point.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(to.Point.Y, LengthUnit.Point, LengthUnit.Emu)));
                                            builder2.Append("\0\0");
                                            num4++;
                                            num5++;
                                            break;
                                        }
                                    case PathElementType.LineTo:
                                        {
                                            PathLineTo to2 = (PathLineTo)element;
                                            builder.Append(string.Format("8,{0},{1}", (int)LengthUnitConverter.Convert(to2.Point.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(to2.Point.Y, LengthUnit.Point, LengthUnit.Emu)));
                                            builder2.Append("\x0001\0");
                                            num4++;
                                            num5++;
                                            break;
                                        }
                                    // Close adds a segment entry and no vertex.
                                    case PathElementType.Close:
                                        builder2.Append("\0\x0003");
                                        num5++;
                                        break;

                                    // A cubic Bézier adds its two control points and its end point
                                    // as three vertices, but only one segment entry.
                                    case PathElementType.CubicBezierTo:
                                        {
                                            PathCubicBezierTo to3 = (PathCubicBezierTo)element;
                                            builder.Append(string.Format("8,{0},{1}", (int)LengthUnitConverter.Convert(to3.ControlPoint1.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(to3.ControlPoint1.Y, LengthUnit.Point, LengthUnit.Emu)));
                                            builder.Append(string.Format("8,{0},{1}", (int)LengthUnitConverter.Convert(to3.ControlPoint2.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(to3.ControlPoint2.Y, LengthUnit.Point, LengthUnit.Emu)));
                                            builder.Append(string.Format("8,{0},{1}", (int)LengthUnitConverter.Convert(to3.EndPoint.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(to3.EndPoint.Y, LengthUnit.Point, LengthUnit.Emu)));
                                            builder2.Append("\0\x0005");
                                            num4 += 3;
                                            num5++;
                                            break;
                                        }
                                }
                            }
                            // Every path ends with one more segment entry. A path MoveTo, LineTo,
                            // Close therefore gives num4 2 and num5 4.
                            builder2.Append("\0@");
                            num5++;
                        }
                        // The counts precede the lists, so pVertices starts 8;2 for two vertices.
                        // The segment codes contain characters below 0x20, which WriteChars writes
                        // as \'hh escapes.
                        this.WriteProperty("pVertices", string.Concat("8;", num4.ToString(), builder.ToString()));
                        this.WriteProperty("pSegmentInfo", string.Concat("2;", num5.ToString(), builder2.ToString()));
                    }
                }
                // An empty outline fill writes fNoLineDrawn 0. Otherwise WriteShapeLine writes 1
                // together with the line properties.
                if (shape2.Outline.Fill.IsEmpty)
                {
                    this.WriteProperty("fNoLineDrawn", 0);
                }
                else
                {
                    this.WriteShapeLine(shape2.Outline);
                }
                if (shape2.Fill.IsEmpty)
                {
                    this.WriteProperty("fFilled", 0);
                }
                else
                {
                    this.WriteShapeFill(shape2.Fill);
                }
                // Each auto-fit choice maps to one flag; no auto-fit writes nothing.
                switch (shape2.Text.AutoFit)
                {
                    case ShapeAutoFit.FitTextToShape:
                        this.WriteProperty("fFitTextToShape", true);
                        break;

                    case ShapeAutoFit.FitShapeToText:
                        this.WriteProperty("fAutoTextMargin", true);
                        break;
                }
                // Text margins are written in EMU only when they differ from 7.2 pt (left and
                // right) or 3.6 pt (top and bottom).
                Padding margins = shape2.Text.Margins;
                if (margins.Left != 7.2)
                {
                    string str9 = "dxTextLeft";
                    margins = shape2.Text.Margins;
                    this.WriteProperty(str9, (int)LengthUnitConverter.Convert(margins.Left, LengthUnit.Point, LengthUnit.Emu));
                }
                margins = shape2.Text.Margins;
                if (margins.Top != 3.6)
                {
                    string str11 = "dyTextTop";
                    margins = shape2.Text.Margins;
                    this.WriteProperty(str11, (int)LengthUnitConverter.Convert(margins.Top, LengthUnit.Point, LengthUnit.Emu));
                }
                margins = shape2.Text.Margins;
                if (margins.Right != 7.2)
                {
                    string str13 = "dxTextRight";
                    margins = shape2.Text.Margins;
                    this.WriteProperty(str13, (int)LengthUnitConverter.Convert(margins.Right, LengthUnit.Point, LengthUnit.Emu));
                }
                margins = shape2.Text.Margins;
                if (margins.Bottom != 3.6)
                {
                    string str15 = "dyTextBottom";
                    margins = shape2.Text.Margins;
                    this.WriteProperty(str15, (int)LengthUnitConverter.Convert(margins.Bottom, LengthUnit.Point, LengthUnit.Emu));
                }
                // Non-wrapping text writes WrapText 2; wrapping text writes nothing.
                if (!shape2.Text.WrapText)
                {
                    this.WriteProperty("WrapText", 2);
                }
                if (shape2.Text.RotateWithShape)
                {
                    this.WriteProperty("rotateText", true);
                }
                // Only the two vertical directions write a flow value: 3 for top-to-bottom and 2
                // for bottom-to-top.
                switch (shape2.Text.TextDirection)
                {
                    case TextDirection.TopToBottom:
                        this.WriteProperty("txflTextFlow", 3);
                        break;
                    case TextDirection.BottomToTop:
                        this.WriteProperty("txflTextFlow", 2);
                        break;
                }
                // Unrotated text is written as a nested {\shptxt ...} group of blocks. Rotated
                // text goes into a txbx property instead, and the shape type is written again as
                // 136 after the earlier shapeType.
                if (shape2.Text.Blocks.Count > 0)
                {
                    if (shape2.Rotation == 0.0)
                    {
                        this.WriteControl('{');
                        this.WriteControl("shptxt");
                        this.WriteBlocks(shape2.Text.Blocks, 0, null, 0, null, false, false);
                        this.WriteControl('}');
                    }
                    else
                    {
                        this.WriteProperty("txbx", shape2.Text.Blocks);
                        this.WriteProperty("fFitTextToShape", true);
                        this.WriteProperty("fUsingTextBoxRect", true);
                        this.WriteProperty("shapeType", 136);
                        // The first Run in the text supplies the text font and size. An unfilled
                        // shape is filled with that run's font color, with white as the fallback.
                        Run run = shape2.Text.Blocks.GetElements(true, new ElementType[] { ElementType.Run }).FirstOrDefault() as Run;
                        if (run != null)
                        {
                            if (shape2.Fill.IsEmpty)
                            {
                                this.WriteProperty("fFilled", true);
                                this.WriteProperty("fillColor", run.CharacterFormat.FontColor, Color.White);
                            }
                            // The size is fixed point with 16 fractional bits: 12 pt gives 786432.
                            this.WriteProperty("gtextSize", (int)(run.CharacterFormat.Size * 65536.0));
                            this.WriteProperty("gtextFont", run.CharacterFormat.FontName);
                        }
                    }
                }
            }
            this.WriteControl('}');
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes a picture as {\pict{\*\shppict shape properties} picw pich format bytes}. The
        /// shape properties are the flips, the rotation, layout in cell, shape anchoring for a
        /// picture without a parent, and line and fill when set.
        /// </summary>
        private void WritePicture(Drawing.Picture picture)
        {
            this.WriteControl('{');
            this.WriteControl("pict");
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("shppict");
            this.WriteProperty("shapeType", 75);
            this.WriteProperty("fFlipH", (picture.FlipOrientation & Drawing.FlipOrientation.Horizontal) == Drawing.FlipOrientation.Horizontal);
            this.WriteProperty("fFlipV", (picture.FlipOrientation & Drawing.FlipOrientation.Vertical) == Drawing.FlipOrientation.Vertical);
            this.WriteProperty("rotation", (int)(picture.Rotation * 65536d));
            this.WriteProperty("fLayoutInCell", 1);
            if (picture.Parent == null)
            {
                this.WriteProperty("fUseShapeAnchor", true);
            }
            if (!picture.Outline.Fill.IsEmpty)
            {
                this.WriteShapeLine(picture.Outline);
            }
            if (!picture.Fill.IsEmpty)
            {
                this.WriteShapeFill(picture.Fill);
            }
            this.WriteControl('}');
            Drawing.Size size = picture.Layout.Size;
            // Quarter-turn rotations swap width and height; nothing moves, since no position is
            // written. 100×40 at 90 degrees gives \picw800\pich2000.
            if (((picture.Rotation >= 45d) && (picture.Rotation < 135d)) || ((picture.Rotation >= 225d) && (picture.Rotation < 315d)))
            {
                size = new Drawing.Size(size.Height, size.Width);
            }
            this.WriteImageData(picture.ImageData, size);
            this.WriteControl('}');
        }

        /// <summary>
        /// Chooses how a shape is written. Inline pictures become {\*\shppict pict}. Other inline
        /// shapes become a field with shprslt as instruction text, whose result holds the shape
        /// group and a PNG picture. Floating shapes go straight to WriteShapeBase.
        /// </summary>
        private void WriteShape(ShapeBase shape)
        {
            if (shape.Layout is InlineLayout)
            {
                if (shape is Drawing.Picture)
                {
                    this.WriteControl('{');
                    this.WriteControl("*");
                    this.WriteControl("shppict");
                    this.WritePicture((Drawing.Picture)shape);
                    this.WriteControl('}');
                }
                else
                {
                    this.WriteControl('{');
                    this.WriteControl("field");
                    this.WriteControl('{');
                    this.WriteControl("*");
                    this.WriteControl("fldinst");
                    this.WriteChars("shprslt");
                    this.WriteControl('}');
                    this.WriteControl('{');
                    this.WriteControl("fldrslt");
                    this.WriteShapeBase(shape);
                    // The renderer runs over the shape with this document and an identity matrix,
                    // and its bounds set the size of the PNG bitmap.
                    PrivovanSoft.Document.Pagination.ShapeGeometryRenderer renderer = new PrivovanSoft.Document.Pagination.ShapeGeometryRenderer();
                    renderer.Render(shape, new PrivovanSoft.Document.Pagination.RenderState
                    {
                        Document = this.document
                    }, new Matrix());
                    var bounds = renderer.GetBounds();
                    // The bounds are converted from points to pixels and truncated. A width or
                    // height that truncates to 0 makes the Bitmap constructor throw
                    // ArgumentException.
                    using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)LengthUnitConverter.Convert(bounds.Width, LengthUnit.Point, LengthUnit.Pixel), (int)LengthUnitConverter.Convert(bounds.Height, LengthUnit.Point, LengthUnit.Pixel), PixelFormat.Format32bppArgb))
                    {
                        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                        {
                            graphics.Clear(System.Drawing.Color.FromArgb(0));
                        }
                        MemoryStream stream = new MemoryStream();
                        bitmap.Save(stream, ImageFormat.Png);
                        // The PNG is wrapped in a new inline Picture of the bounds' size, so
                        // WritePicture writes picw and pich from the bounds.
                        Drawing.Picture picture = new Drawing.Picture(this.document, Drawing.Layout.Inline(new Drawing.Size(bounds.Width, bounds.Height)), stream, PictureFormat.Png);
                        this.WritePicture(picture);
                    }
                    this.WriteControl('}');
                    this.WriteControl('}');
                }
            }
            else
            {
                this.WriteShapeBase(shape);
            }
        }

        /// <summary>
        /// Writes the revision keywords for one element, using the author index and the revision
        /// time packed into an int. Each revision type writes its own fixed sequence of keywords.
        /// Null revisions and other types write nothing.
        /// </summary>
        private void WriteRevisionGroup(Revision revision)
        {
            if (revision == null)
            {
                return;
            }
            DateTime dateTime = revision.DateTime;
            // Packs the minute into bits 0-5, the hour into 6-10, the day into 11-15, the month
            // into 16-19 and the year minus 1900 into 20-28, each masked to fit. Hour 2 and minute
            // 5 give 2×64 + 5 = 133 in the low bits.
            int num = (dateTime.Minute & 0x3f) + ((dateTime.Hour & 0x1f) << 6) + ((dateTime.Day & 0x1f) << 11) + ((dateTime.Month & 15) << 0x10) + (((dateTime.Year - 1900) & 511) << 20);
            switch (revision.RevisionType)
            {
                case RevisionType.Insertion:
                    this.WriteControl("insrsid");
                    this.WriteControl("revauth", this.WriteAuthorReference(revision.Author));
                    this.WriteControl("charrsid", num);
                    return;

                case RevisionType.Deletion:
                    this.WriteControl("deleted");
                    this.WriteControl("delrsid", this.WriteAuthorReference(revision.Author));
                    this.WriteControl("delrsid", num);
                    return;

                case RevisionType.MovedFrom:
                    this.WriteControl("deleted");
                    this.WriteControl("movefrom", this.WriteAuthorReference(revision.Author));
                    this.WriteControl("movefrom", num);
                    this.WriteControl("moveto");
                    this.WriteControl("delrsid", this.WriteAuthorReference(revision.Author));
                    this.WriteControl("delrsid", num);
                    return;

                case RevisionType.MovedTo:
                    this.WriteControl("insrsid");
                    this.WriteControl("revauth", this.WriteAuthorReference(revision.Author));
                    this.WriteControl("charrsid", num);
                    this.WriteControl("movefrom", this.WriteAuthorReference(revision.Author));
                    this.WriteControl("movefrom", num);
                    this.WriteControl("movetoend");
                    return;

                default:
                    return;
            }
        }

        /// <summary>
        /// Writes a {\*\moveToRGStart name} or moveFromRGStart marker for the move group being
        /// left. The choice reads movedFromRevisionGroup, so both callers invoke this before
        /// clearing that field.
        /// </summary>
        private void WriteRevisionGroup(string rg)
        {
            this.WriteControl('{');
            this.WriteControl("*");
            if (this.movedFromRevisionGroup.RevisionType == RevisionType.MovedTo)
            {
                this.WriteControl("moveToRGStart");
            }
            else
            {
                this.WriteControl("moveFromRGStart");
            }
            this.WriteChars(rg);
            this.WriteControl('}');
        }

        /// <summary>
        /// Keeps move-revision group markers in step with the content; it is called before each
        /// inline and around each paragraph. A move revision opens its group once, writing a name
        /// plus author and time data. Leaving the group, either for a different group or for
        /// anything that is not a moved element, writes one marker and clears the state. Groups
        /// that already have a name are never reopened.
        /// </summary>
        private void WriteRevisionGroupAndRevision(Revision revision)
        {
            if ((revision != null) && (revision.Group != null))
            {
                if ((revision.RevisionType == RevisionType.MovedFrom) || (revision.RevisionType == RevisionType.MovedTo))
                {
                    // Still inside the same group, so there is nothing to write.
                    if (ReferenceEquals(this.movedFromRevisionGroup, revision.Group))
                    {
                        return;
                    }
                    string str;
                    // Switching groups writes the marker for the old group first.
                    if (this.movedFromRevisionGroup != null)
                    {
                        if (this.movedGroupNames.TryGetValue(this.movedFromRevisionGroup, out str))
                        {
                            this.WriteRevisionGroup(str);
                        }
                        this.movedFromRevisionGroup = null;
                    }
                    // A group that was opened and left earlier is not opened again, and the state
                    // stays cleared.
                    if (this.movedGroupNames.ContainsKey(revision.Group))
                    {
                        return;
                    }
                    this.movedFromRevisionGroup = revision.Group;
                    // A group whose linked partner already has a name reuses it, so both halves of
                    // a move share one name. Otherwise the name is DEST plus the number of names
                    // so far: the first group is DEST0, its linked partner is also DEST0, and a
                    // third unrelated group is DEST2.
                    if ((this.movedFromRevisionGroup.LinkedGroup == null) || !this.movedGroupNames.TryGetValue(this.movedFromRevisionGroup.LinkedGroup, out str))
                    {
                        str = "DEST" + this.movedGroupNames.Count.ToString();
                    }
                    this.movedGroupNames[this.movedFromRevisionGroup] = str;
                    this.WriteControl('{');
                    this.WriteControl("*");
                    if (this.movedFromRevisionGroup.RevisionType == RevisionType.MovedTo)
                    {
                        this.WriteControl("moveToRGStart");
                    }
                    else
                    {
                        this.WriteControl("moveFromRGStart");
                    }
                    this.WriteChars(str);
                    this.WriteChars(" ");
                    int num = this.WriteAuthorReference(revision.Author);
                    DateTime dateTime = revision.DateTime;
                    int num2 = (dateTime.Minute & 0x3f) + ((dateTime.Hour & 0x1f) << 6) + ((dateTime.Day & 0x1f) << 11) + ((dateTime.Month & 15) << 0x10) + (((dateTime.Year - 1900) & 511) << 20);
                    // After the name and a space come the first four characters of the author
                    // index's hex text and then the full hex text of the packed time, both from
                    // StringUtils.ToLittleEndianHex.
                    this.WriteChars(StringUtils.ToLittleEndianHex(num).Substring(0, 4) + StringUtils.ToLittleEndianHex(num2));
                    this.WriteControl('}');
                    return;
                }
            }
            // This element has no move group, so any open group is closed.
            if (this.movedFromRevisionGroup != null)
            {
                string name;
                if (this.movedGroupNames.TryGetValue(this.movedFromRevisionGroup, out name))
                {
                    this.WriteRevisionGroup(name);
                }
                this.movedFromRevisionGroup = null;
            }
        }

        /// <summary>
        /// Writes a comment's annotation: optional initials and author groups, the annotation
        /// keyword, then one {\*\atnref ...} group holding the index, the packed date, an optional
        /// parent marker and the comment's blocks. The index comes from the comments table, which
        /// the caller fills first.
        /// </summary>
        private void WriteComment(Comment comment)
        {
            if (!string.IsNullOrEmpty(comment.Initials))
            {
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("atnid");
                this.WriteChars(comment.Initials);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(comment.Author))
            {
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("atnauthor");
                this.WriteChars(comment.Author);
                this.WriteControl('}');
            }
            this.WriteControl("annotation");
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("atnref");
            // Without a registered index, the atnindex group is omitted.
            if (this.comments.TryGetValue(comment, out int num))
            {
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("atnindex");
                this.WriteChars(num.ToString());
                this.WriteControl('}');
            }
            DateTime date = comment.Date;
            // Uses the same minute, hour, day, month and year packing as the revision marks,
            // written as decimal text.
            int num2 = (date.Minute & 0x3f) + ((date.Hour & 0x1f) << 6) + ((date.Day & 0x1f) << 11) + ((date.Month & 15) << 0x10) + (((date.Year - 1900) & 511) << 20);
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("atndate");
            this.WriteChars(num2.ToString());
            this.WriteControl('}');
            // Replies write an atnparent group containing fixed text.
            if (comment.ReplyTo != null)
            {
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("atnparent");
                this.WriteChars("2H2H");
                this.WriteControl('}');
            }
            // The comment body is written without a final \par and ends inside the atnref group.
            this.WriteBlocks(comment.Blocks, 0, null, 0, null, false, false);
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes inlines from index start to the end. Each inline first passes its revision to
        /// WriteRevisionGroupAndRevision, so move-group markers land before it. Element types with
        /// no case write nothing, though their revision still updates the move-group state. Fields,
        /// hyperlinks, content controls and notes recurse into this method or into WriteBlocks.
        /// </summary>
        private void WriteInlines(InlineCollection paragraphs, int start)
        {
            int count = paragraphs.Count;
            for (int i = start; i < count; i++)
            {
                Inline inline = paragraphs[i];
                this.WriteRevisionGroupAndRevision(inline.Revision);
                switch (inline.ElementType)
                {
                    // A run is its own brace group: full character format, revision keywords, then
                    // the escaped text. Its formatting therefore ends at the closing brace.
                    case ElementType.Run:
                        this.WriteControl('{');
                        Run run = (Run)inline;
                        this.WriteCharacterFormat(run.CharacterFormat, false);
                        this.WriteRevisionGroup(inline.Revision);
                        this.WriteChars(run.Chars.ToString());
                        this.WriteControl('}');
                        break;

                    // Special characters also get their own group and format. Types with no case
                    // write an empty formatted group.
                    case ElementType.SpecialCharacter:
                        {
                            SpecialCharacter character = (SpecialCharacter)inline;
                            this.WriteControl('{');
                            this.WriteCharacterFormat(character.CharacterFormat, false);
                            this.WriteRevisionGroup(inline.Revision);
                            switch (character.CharacterType)
                            {
                                case SpecialCharacterType.Tab:
                                    this.WriteControl("tab");
                                    break;

                                case SpecialCharacterType.LineBreak:
                                    this.WriteControl("line");
                                    break;

                                case SpecialCharacterType.ColumnBreak:
                                    this.WriteControl("column");
                                    break;

                                case SpecialCharacterType.PageBreak:
                                    this.WriteControl("page");
                                    break;

                                case SpecialCharacterType.NoteMark:
                                    this.WriteControl("chftn");
                                    break;

                                case SpecialCharacterType.NoteSeparator:
                                    this.WriteControl("chftnsep");
                                    break;

                                case SpecialCharacterType.NoteContinuationSeparator:
                                    this.WriteControl("chftnsepc");
                                    break;

                                // An absolute tab writes its leader, if any, and then an alignment
                                // keyword relative to the margin or the indent. Alignments other
                                // than center and right fall back to left.
                                case SpecialCharacterType.AbsoluteTab:
                                    {
                                        AbsolutePositionTabCharacter character2 = (AbsolutePositionTabCharacter)character;
                                        switch (character2.Leader)
                                        {
                                            case TabCharacterLeader.Dot:
                                                this.WriteControl("ptabldot");
                                                break;

                                            case TabCharacterLeader.Hyphen:
                                                this.WriteControl("ptabllhyphen");
                                                break;

                                            case TabCharacterLeader.Underscore:
                                                this.WriteControl("ptabllund");
                                                break;
                                        }
                                        if (character2.RelativeTo == AbsolutePositionTabAnchor.Margin)
                                        {
                                            switch (character2.Alignment)
                                            {
                                                case AbsolutePositionTabAlignment.Center:
                                                    this.WriteControl("ptabmargcenter");
                                                    break;

                                                case AbsolutePositionTabAlignment.Right:
                                                    this.WriteControl("ptabmargright");
                                                    break;

                                                default:
                                                    this.WriteControl("ptabmargleft");
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            switch (character2.Alignment)
                                            {
                                                case AbsolutePositionTabAlignment.Center:
                                                    this.WriteControl("ptabindentcenter");
                                                    break;

                                                case AbsolutePositionTabAlignment.Right:
                                                    this.WriteControl("ptabindentright");
                                                    break;

                                                default:
                                                    this.WriteControl("ptabindentleft");
                                                    break;
                                            }
                                        }
                                        break;
                                    }
                            }
                            this.WriteControl('}');
                            break;
                        }
                    // Bookmark names are escaped text that follows the revision keywords inside a
                    // {\*\bkmkstart ...} or bkmkend group.
                    case ElementType.BookmarkStart:
                        this.WriteControl('{');
                        this.WriteControl("*");
                        this.WriteControl("bkmkstart");
                        this.WriteRevisionGroup(inline.Revision);
                        this.WriteChars(((BookmarkStart)inline).Name);
                        this.WriteControl('}');
                        break;

                    case ElementType.BookmarkEnd:
                        this.WriteControl('{');
                        this.WriteControl("*");
                        this.WriteControl("bkmkend");
                        this.WriteRevisionGroup(inline.Revision);
                        this.WriteChars(((BookmarkEnd)inline).Name);
                        this.WriteControl('}');
                        break;

                    // The first time a comment's start is met, the comment gets the next index and
                    // its atrfstart is written; later starts for the same comment are ignored. A
                    // comment without an end has its annotation written right here.
                    case ElementType.CommentStart:
                        {
                            Comment comment = ((CommentStart)inline).Comment;
                            if (!this.comments.ContainsKey(comment))
                            {
                                int num2 = this.comments.Count;
                                this.comments[comment] = num2;
                                this.WriteControl('{');
                                this.WriteControl("*");
                                this.WriteControl("atrfstart");
                                this.WriteRevisionGroup(inline.Revision);
                                this.WriteChars(num2.ToString());
                                this.WriteControl('}');
                                if (comment.End == null)
                                {
                                    this.WriteComment(comment);
                                }
                            }
                            break;
                        }
                    // The end reuses the start's index, or takes the next one if no start was met,
                    // then writes atrfend and the annotation. A comment with both ends therefore
                    // gets its annotation after its end.
                    case ElementType.CommentEnd:
                        {
                            Comment comment2 = ((CommentEnd)inline).Comment;
                            if (!this.comments.TryGetValue(comment2, out int num3))
                            {
                                num3 = this.comments.Count;
                                this.comments[comment2] = num3;
                            }
                            this.WriteControl('{');
                            this.WriteControl("*");
                            this.WriteControl("atrfend");
                            this.WriteRevisionGroup(inline.Revision);
                            this.WriteChars(num3.ToString());
                            this.WriteControl('}');
                            this.WriteComment(comment2);
                            break;
                        }
                    // Writes a field as {\field [flddirty][fldlock] {\*\fldinst {format text}
                    // [form data] [other inlines]} {\*\fldrslt result}}. The instruction text is
                    // the upper-cased FieldType name plus a space (omitted for None), followed by
                    // the text of the leading Run inlines.
                    case ElementType.Field:
                        {
                            Field field = (Field)inline;
                            this.WriteControl('{');
                            this.WriteControl("field");
                            if (field.IsDirty)
                            {
                                this.WriteControl("flddirty");
                            }
                            if (field.IsLocked)
                            {
                                this.WriteControl("fldlock");
                            }
                            this.WriteRevisionGroup(inline.Revision);
                            this.WriteControl('{');
                            this.WriteControl("*");
                            this.WriteControl("fldinst");
                            this.WriteControl('{');
                            this.WriteCharacterFormat(field.CharacterFormat, false);
                            StringBuilder builder = new StringBuilder();
                            if (field.FieldType != FieldType.None)
                            {
                                FieldType fieldType = field.FieldType;
                                // Enum.GetName gives the member name, so a type named Xyz becomes
                                // XYZ followed by a space.
                                builder.Append(Enum.GetName(typeof(FieldType), fieldType).ToUpperInvariant());
                                builder.Append(' ');
                            }
                            int num5 = 0;
                            if (field.InstructionInlines.Count > 0)
                            {
                                // Runs are joined up to the first non-Run inline, and num5 counts
                                // them. That inline and all after it are written as inlines below.
                                foreach (var queryItem in field.InstructionInlines)
                                {
                                    if (!(queryItem is Run))
                                    {
                                        break;
                                    }
                                    Run run3 = (Run)queryItem;
                                    builder.Append(run3.Text);
                                    num5++;
                                }
                            }
                            // The joined text goes through WriteChars, so a switch such as \*
                            // appears as \\* in the output.
                            this.WriteChars(builder.ToString());
                            this.WriteControl('}');
                            if (field.FormData != null)
                            {
                                this.WriteField(field);
                            }
                            if (num5 < field.InstructionInlines.Count)
                            {
                                this.WriteInlines(field.InstructionInlines, num5);
                            }
                            this.WriteControl('}');
                            this.WriteControl('{');
                            this.WriteControl("*");
                            this.WriteControl("fldrslt");
                            // An empty result still gets the field's character format inside
                            // fldrslt.
                            if (field.ResultInlines.Count > 0)
                            {
                                this.WriteInlines(field.ResultInlines, 0);
                            }
                            else
                            {
                                this.WriteCharacterFormat(field.CharacterFormat, false);
                            }
                            this.WriteControl('}');
                            this.WriteControl('}');
                            break;
                        }
                    // A content control writes only its inlines; the control itself leaves no
                    // mark.
                    case ElementType.InlineContentControl:
                        this.WriteInlines(((CustomMarkups.InlineContentControl)inline).Inlines, 0);
                        break;

                    case ElementType.Hyperlink:
                        {
                            Hyperlink run2 = (Hyperlink)inline;
                            this.WriteControl('{');
                            this.WriteControl("field");
                            this.WriteRevisionGroup(inline.Revision);
                            this.WriteControl('{');
                            this.WriteControl("*");
                            this.WriteControl("fldinst");
                            this.WriteChars("HYPERLINK");
                            if (run2.IsBookmarkLink)
                            {
                                this.WriteChars("\\l");
                            }
                            this.WriteChars("\"" + run2.Address + "\"");
                            if (!string.IsNullOrWhiteSpace(run2.ScreenTip))
                            {
                                this.WriteChars("\\o\"" + run2.ScreenTip + "\"");
                            }
                            if (!string.IsNullOrWhiteSpace(run2.TargetFrame))
                            {
                                this.WriteChars("\\t\"" + run2.TargetFrame + "\"");
                            }
                            this.WriteControl('}');
                            this.WriteControl('{');
                            this.WriteControl("*");
                            this.WriteControl("fldrslt");
                            this.WriteInlines(run2.DisplayInlines, 0);
                            this.WriteControl('}');
                            this.WriteControl('}');
                            break;
                        }
                    // Shapes and pictures are wrapped in a group holding their character format
                    // and revision keywords around the WriteShape output.
                    case ElementType.Shape:
                    case ElementType.ShapeGroup:
                    case ElementType.Picture:
                        this.WriteControl('{');
                        this.WriteCharacterFormat(((Drawing.ShapeBase)inline).CharacterFormat, false);
                        this.WriteRevisionGroup(inline.Revision);
                        this.WriteShape((Drawing.ShapeBase)inline);
                        this.WriteControl('}');
                        break;

                    // Writes a note as {format rev mark {\footnote [\ftnalt] blocks} rest}. An
                    // automatic mark writes chftn. A custom mark writes its first character before
                    // the note group and the rest after it, so *a gives * before and a after.
                    case ElementType.Note:
                        {
                            Note note = (Note)inline;
                            this.WriteControl('{');
                            this.WriteCharacterFormat(note.CharacterFormat, false);
                            this.WriteRevisionGroup(inline.Revision);
                            if (string.IsNullOrEmpty(note.CustomMark))
                            {
                                this.WriteControl("chftn");
                            }
                            else
                            {
                                this.WriteChars(new[] { note.CustomMark[0] });
                            }
                            this.WriteControl('{');
                            this.WriteControl("footnote");
                            if (note.NoteType == NoteType.Endnote)
                            {
                                this.WriteControl("ftnalt");
                            }
                            Inline run4 = null;
                            // To show the mark inside the note, an automatic note with no NoteMark
                            // character gets one at the start of its first paragraph, carrying a
                            // clone of the note's character format. A custom mark is inserted as a
                            // run when the first paragraph does not already start with it.
                            if (string.IsNullOrEmpty(note.CustomMark))
                            {
                                var item = note.GetChildElements(true, new[] { ElementType.SpecialCharacter }).Any(x => ((SpecialCharacter)x).CharacterType == SpecialCharacterType.NoteMark);
                                if (!item)
                                {
                                    Paragraph paragraph = note.GetChildElements(true, new[] { ElementType.Paragraph }).FirstOrDefault() as Paragraph;
                                    if (paragraph != null)
                                    {
                                        SpecialCharacter character3 = new SpecialCharacter(this.document, SpecialCharacterType.NoteMark);
                                        character3.CharacterFormat = note.CharacterFormat.Clone();
                                        paragraph.Inlines.Insert(0, character3);
                                        run4 = character3;
                                    }
                                }
                            }
                            else
                            {
                                Paragraph paragraph2 = note.GetChildElements(true, new[] { ElementType.Paragraph }).FirstOrDefault() as Paragraph;
                                if ((paragraph2 != null) && !paragraph2.Content.ToString().StartsWith(note.CustomMark))
                                {
                                    Run run5 = new Run(this.document, note.CustomMark);
                                    run5.CharacterFormat = note.CharacterFormat.Clone();
                                    paragraph2.Inlines.Insert(0, run5);
                                    run4 = run5;
                                }
                            }
                            this.WriteBlocks(note.Blocks, 0, null, 0, null, false, false);
                            // The inserted element is removed after writing, which leaves the
                            // document as it was. There is no try/finally, so an exception from
                            // WriteBlocks leaves the element in the note.
                            if (run4 != null)
                            {
                                run4.ParentCollection.Remove(run4);
                            }
                            this.WriteControl('}');
                            if (!string.IsNullOrEmpty(note.CustomMark) && (note.CustomMark.Length > 1))
                            {
                                this.WriteChars(note.CustomMark.Substring(1));
                            }
                            this.WriteControl('}');
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Writes one table; level is 1 for a top-level table and higher when nested. It first
        /// derives the right edge of each grid column in twips from cell and column widths, then
        /// prepares the table-style conditional formats. Each row then writes its cell contents
        /// followed by the row definition. Top-level rows also write the row definition before
        /// their cells, and nested rows wrap the trailing definition in a nesttableprops group.
        /// </summary>
        private void WriteTable(Tables.Table table, int level)
        {
            // dictionary2 maps a grid column to the last point width seen on a single-span cell in
            // that column. dictionary3 maps a grid column to a vertical merge still in force, as
            // {first row after the merge, column span}.
            Dictionary<int, double> dictionary2 = new Dictionary<int, double>();
            Dictionary<int, int[]> dictionary3 = new Dictionary<int, int[]>();
            int maxColumnCount = 0;
            int rowIndex = 0;
            foreach (TableRow row2 in table.Rows)
            {
                // A row's first cell sits at grid position GridBefore.
                int num20 = row2.RowFormat.GridBefore;
                foreach (TableCell cell2 in row2.Cells)
                {
                    int columnSpan1 = cell2.ColumnSpan;
                    // While an earlier cell at this grid column still spans down (rowIndex below
                    // the stored end), the stored span replaces this cell's span. For example, a
                    // cell at column 1 with RowSpan 3 and span 2 in row 0 makes rows 1 and 2
                    // advance by 2 at column 1.
                    if (dictionary3.TryGetValue(num20, out int[] vertMerge) && (rowIndex < vertMerge[0]))
                    {
                        columnSpan1 = vertMerge[1];
                    }
                    TableWidth preferredWidth = cell2.CellFormat.PreferredWidth;
                    // Only single-column cells with point widths set a column width, and a later
                    // row overwrites an earlier value.
                    if ((columnSpan1 == 1) && (preferredWidth.Unit == TableWidthUnit.Point))
                    {
                        dictionary2[num20] = preferredWidth.Value;
                    }
                    if (cell2.RowSpan > 1)
                    {
                        dictionary3[num20] = new[] { (rowIndex + cell2.RowSpan), columnSpan1 };
                    }
                    num20 += columnSpan1;
                }
                // The grid is as wide as the widest row, counting GridBefore.
                maxColumnCount = Math.Max(maxColumnCount, num20);
                rowIndex++;
            }
            double?[] nullableArray = new double?[maxColumnCount];
            foreach (var pair in dictionary2)
            {
                nullableArray[pair.Key] = pair.Value;
            }
            // tableCellIndices holds each grid column's right edge in twips, accumulated from 0:
            // widths of 100 pt and 50 pt give 2000 and 3000. Columns without a cell width use the
            // table column's preferred width, and columns beyond table.Columns are 20 twips wide.
            int[] tableCellIndices = new int[maxColumnCount];
            int cellRight = 0;
            for (int num = 0; num < maxColumnCount; num++)
            {
                if (nullableArray[num].HasValue)
                {
                    tableCellIndices[num] = cellRight + (int)LengthUnitConverter.Convert(nullableArray[num].Value, LengthUnit.Point, LengthUnit.Twip);
                }
                else if (num < table.Columns.Count)
                {
                    tableCellIndices[num] = cellRight + (int)LengthUnitConverter.Convert(table.Columns[num].PreferredWidth, LengthUnit.Point, LengthUnit.Twip);
                }
                else
                {
                    tableCellIndices[num] = cellRight + 20;
                }
                cellRight = tableCellIndices[num];
            }
            // Conditional style data is prepared only when the table has a style and at least one
            // style option. Otherwise options stays None and no cell gets conditional types.
            TableStyleOptions options = TableStyleOptions.None;
            TableStyleFormatCollection formats = null;
            TableStyleFormatType[] types = null;
            int? styleIndex = null;
            int num17 = 0;
            int num18 = 0;
            int columnBandSize = 0;
            int rowBandSize = 0;
            if (table.TableFormat.Style != null)
            {
                options = table.TableFormat.StyleOptions;
                if (options > TableStyleOptions.None)
                {
                    rowBandSize = table.TableFormat.Style.TableFormat.RowBandSize;
                    columnBandSize = table.TableFormat.Style.TableFormat.ColumnBandSize;
                    styleIndex = this.styleIndices[(Style)table.TableFormat.Style];
                    formats = table.TableFormat.Style.ConditionalFormats;
                    // There are twelve slots. A single cell collects at most ten types (four
                    // corners, two rows, two columns, two bands), and it collects all ten only in
                    // a 1×1 table.
                    types = new TableStyleFormatType[12];
                    // num17 and num18 become -1 when the first row or first column has a format of
                    // its own. This shifts banding so that the header row or column is not
                    // counted.
                    if ((options & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow)
                    {
                        if ((formats.Contains(TableStyleFormatType.FirstRow) || formats.Contains(TableStyleFormatType.TopLeftCell)) || formats.Contains(TableStyleFormatType.TopRightCell))
                        {
                            num17 = -1;
                        }
                    }
                    if ((options & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn)
                    {
                        if ((formats.Contains(TableStyleFormatType.FirstColumn) || formats.Contains(TableStyleFormatType.TopLeftCell)) || formats.Contains(TableStyleFormatType.BottomLeftCell))
                        {
                            num18 = -1;
                        }
                    }
                }
            }
            int num21 = table.Rows.Count - 1;
            // dictionary5 maps the grid index just before a vertically merged cell to {origin
            // cell, last row of the merge}. Rows below the origin find the entry and write
            // continuation cells.
            Dictionary<int, object[]> dictionary5 = new Dictionary<int, object[]>();
            object[] objArray;
            for (int num22 = 0; num22 <= num21; num22++)
            {
                TableRow row = table.Rows[num22];
                int num23 = row.Cells.Count - 1;
                // Top-level rows write the row definition before their cells: trowd; trgaph and
                // trleft, given the row index (trleft shifted by num17); lastrow on the final row;
                // irow; and itap with the right edge of the last skipped grid column when
                // GridBefore is positive. The table format, band sizes and row format follow, then
                // one definition per cell.
                if (level == 1)
                {
                    this.WriteControl();
                    this.WriteControl("trowd");
                    this.WriteControl("trgaph", num22);
                    this.WriteControl("trleft", num22 + num17);
                    if (num22 == num21)
                    {
                        this.WriteControl("lastrow");
                    }
                    this.WriteControl("irow");
                    if (row.RowFormat.GridBefore > 0)
                    {
                        this.WriteControl("itap", tableCellIndices[row.RowFormat.GridBefore - 1]);
                    }
                    this.WriteTableFormat(table.TableFormat, false);
                    if (rowBandSize > 0)
                    {
                        this.WriteControl("tscellpaddfbs", rowBandSize);
                    }
                    if (columnBandSize > 0)
                    {
                        this.WriteControl("tscellpaddfts", columnBandSize);
                    }
                    this.WriteTableRowFormat(row.RowFormat);
                    // num8 starts one before the row's first grid column. Adding each cell's span
                    // moves it to that cell's last column, whose right edge is written. With
                    // GridBefore 0 and spans 1 and 2, cellx uses tableCellIndices[0] and then [2].
                    int num8 = row.RowFormat.GridBefore - 1;
                    for (int num16 = 0; num16 <= num23; num16++)
                    {
                        this.WriteControl();
                        TableCell s = row.Cells[num16];
                        // An open merge at this grid position makes this cell a continuation. Its
                        // own format is written, and then the origin cell is used, so the span and
                        // right edge follow the origin.
                        if (dictionary5.TryGetValue(num8, out objArray))
                        {
                            this.WriteControl("tscellcontinue");
                            this.WriteTableCellFormat(s.CellFormat, false);
                            s = (TableCell)objArray[0];
                        }
                        else
                        {
                            // For top-level tables, a cell spanning several rows registers its
                            // merge here and is marked as the first cell of the merge.
                            if (s.RowSpan > 1)
                            {
                                dictionary5[num8] = new object[] { s, (num22 + s.RowSpan) - 1 };
                                this.WriteControl("tscellfirstmerge");
                            }
                            this.WriteTableCellFormat(s.CellFormat, false);
                        }
                        num8 += s.ColumnSpan;
                        this.WriteControl("tscellx", tableCellIndices[num8]);
                    }
                }
                // Content pass: num9 tracks the same grid position that num8 did, so merge
                // continuations can be found.
                int num9 = row.RowFormat.GridBefore - 1;
                for (int num3 = 0; num3 <= num23; num3++)
                {
                    this.WriteControl();
                    int num4 = 0;
                    // Collects the conditional formats that apply to this cell into types, with
                    // num4 as the count. Each type needs its option and a matching format in the
                    // style. For example, the top-left cell of a table with first row and first
                    // column enabled, and with formats for TopLeftCell, FirstRow and FirstColumn,
                    // collects those three in that order.
                    if (options > TableStyleOptions.None)
                    {
                        if ((((num3 == 0) && (num22 == 0)) && ((options & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn)) && (((options & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow) && formats.Contains(TableStyleFormatType.TopLeftCell)))
                        {
                            types[num4++] = TableStyleFormatType.TopLeftCell;
                        }
                        if ((((num3 == num23) && (num22 == 0)) && ((options & TableStyleOptions.LastColumn) == TableStyleOptions.LastColumn)) && (((options & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow) && formats.Contains(TableStyleFormatType.TopRightCell)))
                        {
                            types[num4++] = TableStyleFormatType.TopRightCell;
                        }
                        if ((((num3 == 0) && (num22 == num21)) && ((options & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn)) && (((options & TableStyleOptions.LastRow) == TableStyleOptions.LastRow) && formats.Contains(TableStyleFormatType.BottomLeftCell)))
                        {
                            types[num4++] = TableStyleFormatType.BottomLeftCell;
                        }
                        if ((((num3 == num23) && (num22 == num21)) && ((options & TableStyleOptions.LastColumn) == TableStyleOptions.LastColumn)) && (((options & TableStyleOptions.LastRow) == TableStyleOptions.LastRow) && formats.Contains(TableStyleFormatType.BottomRightCell)))
                        {
                            types[num4++] = TableStyleFormatType.BottomRightCell;
                        }
                        if (((num22 == 0) && ((options & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow)) && formats.Contains(TableStyleFormatType.FirstRow))
                        {
                            types[num4++] = TableStyleFormatType.FirstRow;
                        }
                        if (((num22 == num21) && ((options & TableStyleOptions.LastRow) == TableStyleOptions.LastRow)) && formats.Contains(TableStyleFormatType.LastRow))
                        {
                            types[num4++] = TableStyleFormatType.LastRow;
                        }
                        if (((num3 == 0) && ((options & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn)) && formats.Contains(TableStyleFormatType.FirstColumn))
                        {
                            types[num4++] = TableStyleFormatType.FirstColumn;
                        }
                        if (((num3 == num23) && ((options & TableStyleOptions.LastColumn) == TableStyleOptions.LastColumn)) && formats.Contains(TableStyleFormatType.LastColumn))
                        {
                            types[num4++] = TableStyleFormatType.LastColumn;
                        }
                        // Banding indexes are shifted by num18 and num17, so a header column or
                        // row, at index -1, is not banded.
                        int num28 = num3 + num18;
                        int num29 = num22 + num17;
                        if (((options & TableStyleOptions.BandedColumns) == TableStyleOptions.BandedColumns) && (num28 >= 0))
                        {
                            int num15 = columnBandSize;
                            // With band size 1 and num18 -1, column 1 maps to 0 and is odd (0 % 2
                            // < 1), and column 2 maps to 1 and is even. Band size 2 makes mapped
                            // columns 0-1 odd and 2-3 even. A band size of 0 makes the modulo
                            // throw DivideByZeroException.
                            if ((num28 % (num15 * 2)) < num15)
                            {
                                if (formats.Contains(TableStyleFormatType.OddBandedColumns))
                                {
                                    types[num4++] = TableStyleFormatType.OddBandedColumns;
                                }
                            }
                            else if (formats.Contains(TableStyleFormatType.EvenBandedColumns))
                            {
                                types[num4++] = TableStyleFormatType.EvenBandedColumns;
                            }
                        }
                        // Row banding follows the same rule, using num17 and rowBandSize.
                        if (((options & TableStyleOptions.BandedRows) == TableStyleOptions.BandedRows) && (num29 >= 0))
                        {
                            int num14 = rowBandSize;
                            if ((num29 % (num14 * 2)) < num14)
                            {
                                if (formats.Contains(TableStyleFormatType.OddBandedRows))
                                {
                                    types[num4++] = TableStyleFormatType.OddBandedRows;
                                }
                            }
                            else if (formats.Contains(TableStyleFormatType.EvenBandedRows))
                            {
                                types[num4++] = TableStyleFormatType.EvenBandedRows;
                            }
                        }
                    }
                    TableCell cell4 = row.Cells[num3];
                    // Continuation cells of a vertical merge write only empty in-table paragraph
                    // markers and advance by the origin's span.
                    if (dictionary5.TryGetValue(num9, out objArray) && (objArray[0] != cell4))
                    {
                        num9 += ((TableCell)objArray[0]).ColumnSpan;
                        this.WriteControl("pard");
                        this.WriteControl("intbl");
                        this.WriteControl("itap", level);
                    }
                    else
                    {
                        // Cell content is written with the table level and the collected
                        // conditional types. The last paragraph gets no \par, because the cell
                        // mark ends it. Empty cells write bare paragraph markers.
                        if (cell4.Blocks.Count > 0)
                        {
                            this.WriteBlocks(cell4.Blocks, level, styleIndex, num4, types, false, false);
                        }
                        else
                        {
                            this.WriteControl("pard");
                            this.WriteControl("intbl");
                            this.WriteControl("itap", level);
                        }
                        num9 += cell4.ColumnSpan;
                    }
                    // Nested cells add a {\nonesttables\par} group after the cell mark; top-level
                    // cells do not.
                    if (level == 1)
                    {
                        this.WriteControl("intbl");
                        this.WriteControl("itap", level);
                        this.WriteControl("cell");
                    }
                    else
                    {
                        this.WriteControl("intbl");
                        this.WriteControl("itap", level);
                        this.WriteControl("cell");
                        this.WriteControl('{');
                        this.WriteControl("nonesttables");
                        this.WriteControl("par");
                        this.WriteControl('}');
                    }
                }
                // Nested rows put their row definition inside {\*\nesttableprops ...}.
                if (level > 1)
                {
                    this.WriteControl('{');
                    this.WriteControl("*");
                    this.WriteControl("nesttableprops");
                }
                // For top-level rows, the row definition written after the cells repeats the
                // keywords of the definition written before them.
                this.WriteControl();
                this.WriteControl("trowd");
                this.WriteControl("trgaph", num22);
                this.WriteControl("trleft", num22 + num17);
                if (num22 == num21)
                {
                    this.WriteControl("lastrow");
                }
                this.WriteControl("irow");
                if (row.RowFormat.GridBefore > 0)
                {
                    this.WriteControl("itap", tableCellIndices[row.RowFormat.GridBefore - 1]);
                }
                this.WriteTableFormat(table.TableFormat, false);
                if (rowBandSize > 0)
                {
                    this.WriteControl("tscellpaddfbs", rowBandSize);
                }
                if (columnBandSize > 0)
                {
                    this.WriteControl("tscellpaddfts", columnBandSize);
                }
                this.WriteTableRowFormat(row.RowFormat);
                int num10 = row.RowFormat.GridBefore - 1;
                for (int num6 = 0; num6 <= num23; num6++)
                {
                    this.WriteControl();
                    TableCell cell = row.Cells[num6];
                    // For a continuation, the merge entry is removed on the row that reaches the
                    // merge's last row, so the next row starts fresh at this grid position. A
                    // RowSpan of 3 starting at row 0 is removed while row 2 is written.
                    if (dictionary5.TryGetValue(num10, out objArray) && (objArray[0] != cell))
                    {
                        if (num22 >= ((int)objArray[1]))
                        {
                            dictionary5.Remove(num10);
                        }
                        this.WriteControl("tscellcontinue");
                        this.WriteTableCellFormat(cell.CellFormat, false);
                        cell = (TableCell)objArray[0];
                    }
                    else
                    {
                        // Top-level merges were already registered in the definition written
                        // before the cells. Nested tables have only this pass, so they register
                        // here.
                        if (cell.RowSpan > 1)
                        {
                            if (level > 1)
                            {
                                dictionary5[num10] = new object[] { cell, (num22 + cell.RowSpan) - 1 };
                            }
                            this.WriteControl("tscellfirstmerge");
                        }
                        this.WriteTableCellFormat(cell.CellFormat, false);
                    }
                    num10 += cell.ColumnSpan;
                    this.WriteControl("tscellx", tableCellIndices[num10]);
                }
                // Nested rows close the nesttableprops group and add a nonesttables paragraph.
                if (level == 1)
                {
                    this.WriteControl("row");
                }
                else
                {
                    this.WriteControl("row");
                    this.WriteControl('}');
                    this.WriteControl('{');
                    this.WriteControl("nonesttables");
                    this.WriteControl("par");
                    this.WriteControl('}');
                }
            }
        }

        /// <summary>
        /// Writes a table of entries as a field. The instruction is the upper-cased field type
        /// name, a space and InstructionText, and the result is the entry blocks. writeFinalPar is
        /// passed through to the last entry paragraph.
        /// </summary>
        private void WriteTableOfEntries(TableOfEntries toe, int level, bool writeFinalPar)
        {
            this.WriteControl("pard");
            this.WriteControl('{');
            this.WriteControl("field");
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("fldinst");
            string text = Enum.GetName(typeof(FieldType), toe.FieldType).ToUpperInvariant();
            this.WriteChars(text + " " + toe.InstructionText);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("fldrslt");
            this.WriteBlocks(toe.Entries, level, null, 0, null, writeFinalPar, false);
            this.WriteControl('}');
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes the computed list label as {\listtext\pard\plain inlines}, in front of the
        /// paragraph it belongs to.
        /// </summary>
        private void WriteListItem(ListItem item)
        {
            this.WriteControl('{');
            this.WriteControl("listtext");
            this.WriteControl("pard");
            this.WriteControl("plain");
            this.WriteInlines(item.Inlines, 0);
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes a sequence of blocks. level is 0 outside tables and n inside an n-deep table
        /// cell. styleIndex, styleCount and types carry the table's conditional formats into cell
        /// paragraphs. writeFinalParagraph decides whether the last paragraph gets \par, and
        /// closeRevisionGroup closes an open move group at the end. Paragraphs are written
        /// directly, tables and content controls recurse, and other block types write nothing.
        /// </summary>
        private void WriteBlocks(BlockCollection blocks, int level, int? styleIndex, int styleCount, TableStyleFormatType[] types, bool writeFinalParagraph, bool closeRevisionGroup)
        {
            int num = blocks.Count;
            for (int i = 0; i < num; i++)
            {
                Block block = blocks[i];
                // When writeFinalParagraph is false, the last block's paragraph mark is left to
                // the caller, for example to a table cell mark.
                bool isLast = i == (num - 1);
                switch (block.ElementType)
                {
                    case ElementType.Paragraph:
                        var paragraph = (Paragraph)block;
                        // Move-group markers for the paragraph go before its properties.
                        this.WriteRevisionGroupAndRevision(paragraph.Revision);
                        bool isList = paragraph.ListFormat.IsList;
                        // The list label is written only for list paragraphs that carry a
                        // ListItem.
                        if (isList && (paragraph.ListItem != null))
                        {
                            this.WriteListItem(paragraph.ListItem);
                        }
                        // pard and plain reset paragraph and character state, so nothing carries
                        // over from the previous block.
                        this.WriteControl("pard");
                        this.WriteControl("plain");
                        if (isList)
                        {
                            // Finds the list entry for this paragraph. Without direct level
                            // overrides, the last registered format matching Details.ExpectedList
                            // is reused. With overrides, or when nothing matches, the format is
                            // appended. The ls number is the 1-based position: a new first format
                            // gives \ls1, and a later paragraph matching it also gives \ls1.
                            var details = new Details();
                            details.ListFormat = paragraph.ListFormat;
                            int item2 = -1;
                            if (!details.ListFormat.ListLevelFormat.GetDirectData().HasOverrides())
                            {
                                item2 = this.listFormats.FindLastIndex(new Predicate<ListFormat>(details.ExpectedList));
                            }
                            if (item2 == -1)
                            {
                                this.listFormats.Add(details.ListFormat);
                                item2 = this.listFormats.Count;
                            }
                            else
                            {
                                item2++;
                            }
                            this.WriteControl("ls", item2);
                            this.WriteControl("ilvl", details.ListFormat.ListLevelNumber);
                        }
                        else if (((paragraph.ParagraphFormat.Style != null) && paragraph.ParagraphFormat.Style.ListFormat.IsList))
                        {
                            this.WriteControl("ls", 0);
                            this.WriteControl("ilvl", 0);
                        }
                        this.WriteParagraphFormat(paragraph.ParagraphFormat);
                        // Paragraphs inside tables write intbl, plus itap when the nesting depth
                        // is above 1.
                        if (level > 0)
                        {
                            this.WriteControl("intbl");
                            if (level > 1)
                            {
                                this.WriteControl("itap", level);
                            }
                            if (styleIndex.HasValue)
                            {
                                // A local index runs down the collected formats, so the conditional
                                // keywords are written for every paragraph of the cell.
                                for (int typeIndex = styleCount - 1; typeIndex >= 0; typeIndex--)
                                {
                                    switch (types[typeIndex])
                                    {
                                        case TableStyleFormatType.BottomLeftCell:
                                            this.WriteControl("tblstlftblttl");
                                            break;

                                        case TableStyleFormatType.BottomRightCell:
                                            this.WriteControl("tblstlftbbtl");
                                            break;

                                        case TableStyleFormatType.EvenBandedColumns:
                                            this.WriteControl("tblstlftvband");
                                            break;

                                        case TableStyleFormatType.EvenBandedRows:
                                            this.WriteControl("tblstlfthband");
                                            break;

                                        case TableStyleFormatType.FirstColumn:
                                            this.WriteControl("tblstlftcol1");
                                            break;

                                        case TableStyleFormatType.FirstRow:
                                            this.WriteControl("tblstlftrow1");
                                            break;

                                        case TableStyleFormatType.LastColumn:
                                            this.WriteControl("tblstlftcoll");
                                            break;

                                        case TableStyleFormatType.LastRow:
                                            this.WriteControl("tblstlftrowl");
                                            break;

                                        case TableStyleFormatType.OddBandedColumns:
                                            this.WriteControl("tblstlftvband1");
                                            break;

                                        case TableStyleFormatType.OddBandedRows:
                                            this.WriteControl("tblstlfthband1");
                                            break;

                                        case TableStyleFormatType.TopLeftCell:
                                            this.WriteControl("tblstlfttlt");
                                            break;

                                        case TableStyleFormatType.TopRightCell:
                                            this.WriteControl("tblstlftbrt");
                                            break;
                                    }
                                }
                                this.WriteControl("cbpat", styleIndex.Value);
                            }
                        }
                        // After the inlines, the paragraph's own revision decides whether an open
                        // move group closes before the paragraph mark. Its revision keywords and
                        // mark formatting then apply to the mark.
                        this.WriteInlines(paragraph.Inlines, 0);
                        this.WriteRevisionGroupAndRevision(paragraph.Revision);
                        if (paragraph.Revision != null)
                        {
                            this.WriteRevisionGroup(paragraph.Revision);
                        }
                        this.WriteCharacterFormat(paragraph.CharacterFormatForParagraphMark, false);
                        // In a cell with two paragraphs and writeFinalParagraph false, only the
                        // first paragraph gets \par.
                        if (!isLast || writeFinalParagraph)
                        {
                            this.WriteControl("par");
                        }
                        continue;

                    case ElementType.Table:
                        // Tables are written one level deeper, so a table in the body gets level
                        // 1.
                        this.WriteTable((Tables.Table)block, level + 1);
                        continue;

                    case ElementType.TableOfEntries:
                        // A table of entries that is not the last block always ends with \par; the
                        // last one follows writeFinalParagraph.
                        if (i < blocks.Count - 1)
                        {
                            this.WriteTableOfEntries((TableOfEntries)block, level, true);
                        }
                        else
                        {
                            this.WriteTableOfEntries((TableOfEntries)block, level, writeFinalParagraph);
                        }
                        continue;

                    case ElementType.BlockContentControl:
                        // A block content control writes its blocks with a final \par, even when
                        // the control is itself the last block.
                        this.WriteBlocks(((CustomMarkups.BlockContentControl)block).Blocks, level, null, 0, null, true, false);
                        continue;
                }
            }
            // Passing null closes any move group the blocks left open.
            if (closeRevisionGroup)
            {
                this.WriteRevisionGroupAndRevision(null);
            }
        }

        /// <summary>
        /// Writes the document-level page, view and note settings, taken from the first section and
        /// the document settings, then the note separators, then every section with its section
        /// keywords, headers and footers, and blocks. A document without sections writes nothing.
        /// </summary>
        private void WriteSections()
        {
            if (this.document.Sections.Count == 0)
            {
                return;
            }
            IEnumerable<ListItem> listItems = null;
            // List labels are computed only when the option asks for them. GC.KeepAlive at the end
            // keeps the result reachable until then.
            if (this.options.CalculateListItems)
            {
                listItems = this.document.CalculateListItems();
            }
            // The first section's page setup becomes the document default, in twips: 612 pt by 792
            // pt gives \paperw12240\paperh15840.
            var page2 = this.document.Sections[0].PageSetup;
            this.WriteControl("paperw", (int)LengthUnitConverter.Convert(page2.PageWidth, LengthUnit.Point, LengthUnit.Twip));
            this.WriteControl("paperh", (int)LengthUnitConverter.Convert(page2.PageHeight, LengthUnit.Point, LengthUnit.Twip));
            this.WriteControl("margl", (int)LengthUnitConverter.Convert(page2.PageMargins.Left, LengthUnit.Point, LengthUnit.Twip));
            this.WriteControl("margr", (int)LengthUnitConverter.Convert(page2.PageMargins.Right, LengthUnit.Point, LengthUnit.Twip));
            this.WriteControl("margt", (int)LengthUnitConverter.Convert(page2.PageMargins.Top, LengthUnit.Point, LengthUnit.Twip));
            this.WriteControl("margb", (int)LengthUnitConverter.Convert(page2.PageMargins.Bottom, LengthUnit.Point, LengthUnit.Twip));
            this.WriteControl("gutter", (int)LengthUnitConverter.Convert(page2.PageMargins.Gutter, LengthUnit.Point, LengthUnit.Twip));
            if (this.document.Settings.HasFacingPages)
            {
                this.WriteControl("facingp");
            }
            if (this.document.Settings.MirrorMargins)
            {
                this.WriteControl("margmirror");
            }
            this.WriteControl("deftab", (int)LengthUnitConverter.Convert(this.document.Settings.DefaultTabStop, LengthUnit.Point, LengthUnit.Twip));
            if (this.document.Settings.CharacterSpacingControl == CharacterSpacingControlType.CompressPunctuation)
            {
                this.WriteControl("horzdoc1");
            }
            if (this.document.Settings.UseIndentAsNumberingTabStop)
            {
                this.WriteControl("oldas");
            }
            if (this.document.Settings.UseHtmlParagraphAutoSpacing)
            {
                this.WriteControl("htmautsp");
                this.WriteControl("contextualspacing");
            }
            // These three keywords are written unconditionally.
            this.WriteControl("hyphhotz");
            this.WriteControl("hyphcaps");
            this.WriteControl("sectdefaultcl");
            if (this.document.Settings.TrackRevisions)
            {
                this.WriteControl("revprop");
            }
            // The zoom percentage is always written; the zoom type only when nonzero.
            this.WriteControl("viewscale", this.document.Settings.ZoomPercentage);
            if ((int)this.document.Settings.ZoomType != 0)
            {
                this.WriteControl("viewkind", (int)this.document.Settings.ZoomType);
            }
            // A page color becomes a {\*\shp ...} background shape, written by WriteShapeBase: a
            // zero-size rectangle anchored absolutely to the page and filled with the page color.
            if (!page2.PageColor.IsEmpty)
            {
                this.WriteControl();
                this.WriteControl("background", 1);
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("shp");
                PrivovanSoft.Document.Drawing.Shape group = new PrivovanSoft.Document.Drawing.Shape(this.document, Drawing.Layout.Floating(new HorizontalPosition(HorizontalPositionType.Absolute, HorizontalPositionAnchor.Page), new VerticalPosition(VerticalPositionType.Absolute, VerticalPositionAnchor.Page), new Drawing.Size()));
                group.Geometry.SetPreset(PrivovanSoft.Document.Drawing.Figure.Rectangle);
                group.Fill = page2.PageColor;
                (group.Layout as FloatingLayout).WrappingStyle = PrivovanSoft.Document.Drawing.WrappingStyle.TopAndBottom;
                (group.Layout as FloatingLayout).WrapSide = PrivovanSoft.Document.Drawing.WrapSide.Both;
                this.WriteShapeBase(group);
                this.WriteControl('}');
                this.WriteControl();
            }
            NoteSettings note = this.document.Settings.Footnote;
            NoteSettings note2 = this.document.Settings.Endnote;
            // Document-wide note settings: only the listed locations, numbering modes and number
            // styles write a keyword, and a start value of 1 is omitted.
            switch (note.NoteLocation)
            {
                case NoteLocation.BottomOfPage:
                    this.WriteControl("ftnbj");
                    break;

                case NoteLocation.BelowText:
                    this.WriteControl("ftntj");
                    break;
            }
            switch (note2.NoteLocation)
            {
                case NoteLocation.EndOfSection:
                    this.WriteControl("aendnotes");
                    break;

                case NoteLocation.EndOfDocument:
                    this.WriteControl("aenddoc");
                    break;
            }
            if (note.StartAt != 1)
            {
                this.WriteControl("ftnstart", note.StartAt);
            }
            if (note2.StartAt != 1)
            {
                this.WriteControl("aftnstart", note2.StartAt);
            }
            switch (note.NoteNumbering)
            {
                case NoteNumbering.RestartEachPage:
                    this.WriteControl("ftnrstpg");
                    break;

                case NoteNumbering.RestartEachSection:
                    this.WriteControl("ftnrestart");
                    break;
            }
            if (note2.NoteNumbering == NoteNumbering.RestartEachSection)
            {
                this.WriteControl("aftnrestart");
            }
            switch (note.NumberStyle)
            {
                case NumberStyle.Decimal:
                    this.WriteControl("ftnnar");
                    break;

                case NumberStyle.UpperLetter:
                    this.WriteControl("ftnnauc");
                    break;

                case NumberStyle.LowerLetter:
                    this.WriteControl("ftnnalc");
                    break;

                case NumberStyle.UpperRoman:
                    this.WriteControl("ftnnruc");
                    break;

                case NumberStyle.LowerRoman:
                    this.WriteControl("ftnnrlc");
                    break;

                case NumberStyle.Chicago:
                    this.WriteControl("ftnnchi");
                    break;
            }
            switch (note2.NumberStyle)
            {
                case NumberStyle.Decimal:
                    this.WriteControl("aftnnar");
                    break;

                case NumberStyle.LowerLetter:
                    this.WriteControl("aftnnalc");
                    break;

                case NumberStyle.UpperLetter:
                    this.WriteControl("aftnnauc");
                    break;

                case NumberStyle.LowerRoman:
                    this.WriteControl("aftnnrlc");
                    break;

                case NumberStyle.UpperRoman:
                    this.WriteControl("aftnnruc");
                    break;

                case NumberStyle.Chicago:
                    this.WriteControl("aftnnchi");
                    break;
            }
            // Each separator is its own {\*\keyword blocks} group, written with a final \par and
            // with any open move group closed.
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("ftnsep");
            this.WriteBlocks(this.document.Settings.FootnoteSeparator, 0, null, 0, null, true, true);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("ftnsepc");
            this.WriteBlocks(this.document.Settings.FootnoteContinuationSeparator, 0, null, 0, null, true, true);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("aftnsep");
            this.WriteBlocks(this.document.Settings.EndnoteSeparator, 0, null, 0, null, true, true);
            this.WriteControl('}');
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("aftnsepc");
            this.WriteBlocks(this.document.Settings.EndnoteContinuationSeparator, 0, null, 0, null, true, true);
            this.WriteControl('}');

            for (int i = 0; i < this.document.Sections.Count; i++)
            {
                var section = this.document.Sections[i];
                var page = section.PageSetup;
                // Each section starts with a line break and sectd; only non-default section starts
                // write a break keyword.
                this.WriteControl();
                this.WriteControl("sectd");
                switch (section.PageSetup.SectionStart)
                {
                    case SectionStart.Continuous:
                        this.WriteControl("sbknone");
                        break;

                    case SectionStart.EvenPage:
                        this.WriteControl("sbkeven");
                        break;

                    case SectionStart.OddPage:
                        this.WriteControl("sbkodd");
                        break;

                    case SectionStart.NewColumn:
                        this.WriteControl("sbkcol");
                        break;
                }
                // Page size and margins are repeated for a section only when at least one of them
                // differs from the first section.
                if (((((page.PageWidth != page2.PageWidth) || (page.PageHeight != page2.PageHeight)) || ((page.PageMargins.Left != page2.PageMargins.Left) || (page.PageMargins.Right != page2.PageMargins.Right))) || ((page.PageMargins.Top != page2.PageMargins.Top) || (page.PageMargins.Bottom != page2.PageMargins.Bottom))) || (page.PageMargins.Gutter != page2.PageMargins.Gutter))
                {
                    this.WriteControl("pgwsxn", (int)LengthUnitConverter.Convert(page.PageWidth, LengthUnit.Point, LengthUnit.Twip));
                    this.WriteControl("pghsxn", (int)LengthUnitConverter.Convert(page.PageHeight, LengthUnit.Point, LengthUnit.Twip));
                    this.WriteControl("marglsxn", (int)LengthUnitConverter.Convert(page.PageMargins.Left, LengthUnit.Point, LengthUnit.Twip));
                    this.WriteControl("margrsxn", (int)LengthUnitConverter.Convert(page.PageMargins.Right, LengthUnit.Point, LengthUnit.Twip));
                    this.WriteControl("margtsxn", (int)LengthUnitConverter.Convert(page.PageMargins.Top, LengthUnit.Point, LengthUnit.Twip));
                    this.WriteControl("margbsxn", (int)LengthUnitConverter.Convert(page.PageMargins.Bottom, LengthUnit.Point, LengthUnit.Twip));
                    this.WriteControl("guttersxn", (int)LengthUnitConverter.Convert(page.PageMargins.Gutter, LengthUnit.Point, LengthUnit.Twip));
                }
                // Header and footer distances are written for every section.
                this.WriteControl("headery", (int)LengthUnitConverter.Convert(page.PageMargins.Header, LengthUnit.Point, LengthUnit.Twip));
                this.WriteControl("footery", (int)LengthUnitConverter.Convert(page.PageMargins.Footer, LengthUnit.Point, LengthUnit.Twip));
                switch (page.PageNumberStyle)
                {
                    case NumberStyle.Decimal:
                        this.WriteControl("pgndec");
                        break;

                    case NumberStyle.LowerRoman:
                        this.WriteControl("pgnlcrm");
                        break;

                    case NumberStyle.LowerLetter:
                        this.WriteControl("pgnlcltr");
                        break;

                    case NumberStyle.UpperRoman:
                        this.WriteControl("pgnucrm");
                        break;

                    case NumberStyle.UpperLetter:
                        this.WriteControl("pgnucltr");
                        break;
                }
                int? pageStartingNumber = page.PageStartingNumber;
                if (pageStartingNumber.HasValue)
                {
                    string controlName = "pgnstarts";
                    pageStartingNumber = page.PageStartingNumber;
                    this.WriteControl(controlName, pageStartingNumber.Value);
                }
                // Line-numbering values are written only when they differ from a distance of 18
                // pt, an increment of 1 and a start of 1.
                if (page.LineNumberDistanceFromText != 18.0)
                {
                    this.WriteControl("linemod", (int)LengthUnitConverter.Convert(page.LineNumberDistanceFromText, LengthUnit.Point, LengthUnit.Twip));
                }
                if (page.LineNumberIncrement != 1)
                {
                    this.WriteControl("linemodlnston", page.LineNumberIncrement);
                }
                if (page.LineStartingNumber != 1)
                {
                    this.WriteControl("linestarts", page.LineStartingNumber);
                }
                switch (page.LineNumberRestartSetting)
                {
                    case LineNumberRestartSetting.Continuous:
                        this.WriteControl("linecont");
                        break;

                    case LineNumberRestartSetting.NewPage:
                        this.WriteControl("linerestart");
                        break;

                    case LineNumberRestartSetting.NewSection:
                        this.WriteControl("lineppage");
                        break;
                }
                if (page.Orientation == Orientation.Landscape)
                {
                    this.WriteControl("landscape");
                }
                if (page.TitlePage)
                {
                    this.WriteControl("titlepg");
                }
                foreach (SingleBorderType type in page.Borders.SupportedBorderTypes)
                {
                    SingleBorder? inheritedBorder = page.Borders.GetInheritedBorder(type);
                    if (inheritedBorder.HasValue)
                    {
                        switch (type)
                        {
                            case SingleBorderType.Top:
                                this.WriteControl("pgbrdrt");
                                break;

                            case SingleBorderType.Bottom:
                                this.WriteControl("pgbrdrb");
                                break;

                            case SingleBorderType.Left:
                                this.WriteControl("pgbrdrl");
                                break;

                            case SingleBorderType.Right:
                                this.WriteControl("pgbrdrr");
                                break;
                        }
                        this.WriteBorderStyle(inheritedBorder.Value);
                    }
                }
                // The column count is written only above 1, and the spacing only when it is not 36
                // pt. Uneven columns write each column's 1-based number, width and space after, in
                // twips.
                if (page.TextColumns.Count > 1)
                {
                    this.WriteControl("cols", page.TextColumns.Count);
                }
                if (page.TextColumns.SpaceBetween != 36.0)
                {
                    this.WriteControl("colsx", (int)LengthUnitConverter.Convert(page.TextColumns.SpaceBetween, LengthUnit.Point, LengthUnit.Twip));
                }
                if (page.TextColumns.LineBetween)
                {
                    this.WriteControl("linebetcol");
                }
                if (!page.TextColumns.EvenlySpaced)
                {
                    for (int j = 0; j < page.TextColumns.Count; j++)
                    {
                        this.WriteControl("col", j + 1);
                        this.WriteControl("colw", (int)LengthUnitConverter.Convert(page.TextColumns[j].Width, LengthUnit.Point, LengthUnit.Twip));
                        this.WriteControl("colsr", (int)LengthUnitConverter.Convert(page.TextColumns[j].SpaceAfter, LengthUnit.Point, LengthUnit.Twip));
                    }
                }
                // Per-section note settings follow the same rules as the document-wide ones.
                NoteSettings footnote = section.FootnoteSettings;
                NoteSettings endnote = section.EndnoteSettings;
                switch (footnote.NoteLocation)
                {
                    case NoteLocation.BottomOfPage:
                        this.WriteControl("sftnbj");
                        break;

                    case NoteLocation.BelowText:
                        this.WriteControl("sftntj");
                        break;
                }
                if (footnote.StartAt != 1)
                {
                    this.WriteControl("sftnstart", footnote.StartAt);
                }
                if (endnote.StartAt != 1)
                {
                    this.WriteControl("saftnstart", endnote.StartAt);
                }
                switch (footnote.NoteNumbering)
                {
                    case NoteNumbering.RestartEachSection:
                        this.WriteControl("sftnrestart");
                        break;

                    case NoteNumbering.RestartEachPage:
                        this.WriteControl("sftnrstpg");
                        break;
                }
                if (endnote.NoteNumbering == NoteNumbering.RestartEachSection)
                {
                    this.WriteControl("saftnrestart");
                }
                switch (footnote.NumberStyle)
                {
                    case NumberStyle.Decimal:
                        this.WriteControl("sftnnar");
                        break;

                    case NumberStyle.LowerLetter:
                        this.WriteControl("sftnnalc");
                        break;

                    case NumberStyle.LowerRoman:
                        this.WriteControl("sftnnrlc");
                        break;

                    case NumberStyle.UpperLetter:
                        this.WriteControl("sftnnauc");
                        break;

                    case NumberStyle.UpperRoman:
                        this.WriteControl("sftnnruc");
                        break;

                    case NumberStyle.Chicago:
                        this.WriteControl("sftnnchi");
                        break;
                }
                switch (endnote.NumberStyle)
                {
                    case NumberStyle.Decimal:
                        this.WriteControl("saftnnar");
                        break;

                    case NumberStyle.LowerLetter:
                        this.WriteControl("saftnnalc");
                        break;

                    case NumberStyle.UpperLetter:
                        this.WriteControl("saftnnauc");
                        break;

                    case NumberStyle.LowerRoman:
                        this.WriteControl("saftnnrlc");
                        break;

                    case NumberStyle.UpperRoman:
                        this.WriteControl("saftnnruc");
                        break;

                    case NumberStyle.Chicago:
                        this.WriteControl("saftnnchi");
                        break;
                }
                HeaderFooter footer;
                // First-page headers and footers are written only for title-page sections, and
                // even-page ones only when the document has facing pages. Each is a brace group
                // whose blocks end with \par and close any open move group.
                if (section.PageSetup.TitlePage)
                {
                    footer = section.HeadersFooters[HeaderFooterType.HeaderFirst];
                    if (footer != null)
                    {
                        this.WriteControl('{');
                        this.WriteControl("headerf");
                        this.WriteBlocks(footer.Blocks, 0, null, 0, null, true, true);
                        this.WriteControl('}');
                    }
                    footer = section.HeadersFooters[HeaderFooterType.FooterFirst];
                    if (footer != null)
                    {
                        this.WriteControl('{');
                        this.WriteControl("footerf");
                        this.WriteBlocks(footer.Blocks, 0, null, 0, null, true, true);
                        this.WriteControl('}');
                    }
                }
                footer = section.HeadersFooters[HeaderFooterType.HeaderDefault];
                if (footer != null)
                {
                    this.WriteControl('{');
                    this.WriteControl("header");
                    this.WriteBlocks(footer.Blocks, 0, null, 0, null, true, true);
                    this.WriteControl('}');
                }
                footer = section.HeadersFooters[HeaderFooterType.FooterDefault];
                if (footer != null)
                {
                    this.WriteControl('{');
                    this.WriteControl("footer");
                    this.WriteBlocks(footer.Blocks, 0, null, 0, null, true, true);
                    this.WriteControl('}');
                }
                if (this.document.Settings.HasFacingPages)
                {
                    footer = section.HeadersFooters[HeaderFooterType.HeaderEven];
                    if (footer != null)
                    {
                        this.WriteControl('{');
                        this.WriteControl("headerr");
                        this.WriteBlocks(footer.Blocks, 0, null, 0, null, true, true);
                        this.WriteControl('}');
                    }
                    footer = section.HeadersFooters[HeaderFooterType.FooterEven];
                    if (footer != null)
                    {
                        this.WriteControl('{');
                        this.WriteControl("footerr");
                        this.WriteBlocks(footer.Blocks, 0, null, 0, null, true, true);
                        this.WriteControl('}');
                    }
                }
                this.WriteControl();
                // Only the last section's last paragraph gets \par. Earlier sections end with
                // \sect, preceded by pard when their last block is not a paragraph.
                this.WriteBlocks(section.Blocks, 0, null, 0, null, i == (this.document.Sections.Count - 1), false);
                if (i < (this.document.Sections.Count - 1))
                {
                    if (!(section.Blocks.LastOrDefault() is Paragraph))
                    {
                        this.WriteControl("pard");
                    }
                    this.WriteControl("sect");
                }
                else
                {
                    // After the last section, any open move group is closed.
                    this.WriteRevisionGroupAndRevision(null);
                }
            }
            // Keeps the computed list items alive until every section has been written.
            GC.KeepAlive(listItems);
        }

        /// <summary>
        /// Writes the fonts registered so far, in number order, as {\fN\fnil0 name;}; the names
        /// pass through the target encoding.
        /// </summary>
        private void WriteFontTable()
        {
            this.WriteControl('{');
            this.WriteControl("fonttbl");
            foreach (var tuple in this.fonts.ToList().OrderBy(x => x.Value))
            {
                this.WriteControl('{');
                this.WriteControl("f", tuple.Value);
                this.WriteControl("fnil", 0);
                this.WriteControlAndChars(tuple.Key + ';');
                this.WriteControl('}');
            }
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes the color table. The leading semicolon is entry 0, the auto color, and registered
        /// colors follow in index order, so the first registered color is entry 1, matching what
        /// WriteColorReference returned.
        /// </summary>
        private void WriteColorTable()
        {
            this.WriteControl('{');
            this.WriteControl("colortbl");
            this.WriteControl(';');
            foreach (var tuple in this.colorIndices.ToList().OrderBy(x => x.Value))
            {
                this.WriteControl("red", (int)tuple.Key.R);
                this.WriteControl("green", (int)tuple.Key.G);
                this.WriteControl("blue", (int)tuple.Key.B);
                this.WriteControl(';');
            }
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes the revision author table with Unknown first, so registered authors, numbered
        /// from 1, line up with their positions.
        /// </summary>
        private void WriteAuthorTable()
        {
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("revtbl");
            this.WriteControl('{');
            this.WriteControlAndChars("Unknown;");
            this.WriteControl('}');
            foreach (var tuple in this.authors.ToList().OrderBy(x => x.Value))
            {
                this.WriteControl('{');
                this.WriteControlAndChars(tuple.Key + ';');
                this.WriteControl('}');
            }
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes the document's default character format, in direct-only mode.
        /// </summary>
        private void WriteDefaultCharacterFormat()
        {
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("defchp");
            this.WriteCharacterFormat(this.document.DefaultCharacterFormat, true);
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes the document's default paragraph format. WriteParagraphFormat always writes
        /// spacing, line spacing and widow control, so these appear even for an empty default.
        /// </summary>
        private void WriteDefaultParagraphFormat()
        {
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("defpap");
            this.WriteParagraphFormat(this.document.DefaultParagraphFormat);
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes the stylesheet in index order, or nothing when no styles were registered.
        /// Character styles write {\*\csN ...}, paragraph styles {\sN ...}, and table styles a
        /// {\*\_stylebasedonN\tsrowd ...} group plus one group per conditional format. Base styles
        /// are referenced by index, and names pass through the target encoding.
        /// </summary>
        private void WriteStyles()
        {
            if (this.styleIndices.Count == 0)
            {
                return;
            }
            this.WriteControl('{');
            this.WriteControl("stylesheet");
            foreach (var pair in this.styleIndices.ToList().OrderBy(x => x.Value))
            {
                switch (pair.Key.StyleType)
                {
                    case StyleType.Character:
                        {
                            CharacterStyle characterStyle = pair.Key as CharacterStyle;
                            this.WriteControl('{');
                            this.WriteControl("*");
                            this.WriteControl("cs", pair.Value);
                            this.WriteCharacterFormat(characterStyle.CharacterFormat, true);
                            if (characterStyle.BaseStyle != null)
                            {
                                this.WriteControl("sbasedon", this.styleIndices[(Style)characterStyle.BaseStyle]);
                            }
                            this.WriteControlAndChars(pair.Key.Name + ';');
                            this.WriteControl('}');
                            break;
                        }
                    // A table style writes its table, row, cell, paragraph and character formats
                    // in style mode, then its base style and its name.
                    case StyleType.Table:
                        {
                            TableStyle tableStyle = pair.Key as TableStyle;
                            this.WriteControl('{');
                            this.WriteControl("*");
                            this.WriteControl("_stylebasedon", pair.Value);
                            this.WriteControl("tsrowd");
                            this.WriteTableFormat(tableStyle.TableFormat, true);
                            this.WriteTableRowFormat(tableStyle.RowFormat);
                            this.WriteTableCellFormat(tableStyle.CellFormat, true);
                            this.WriteParagraphFormat(tableStyle.ParagraphFormat);
                            this.WriteCharacterFormat(tableStyle.CharacterFormat, true);
                            if (tableStyle.BaseStyle != null)
                            {
                                this.WriteControl("sbasedon", this.styleIndices[(Style)tableStyle.BaseStyle]);
                            }
                            this.WriteControlAndChars(pair.Key.Name + ';');
                            this.WriteControl('}');
                            // Each conditional format except WholeTable gets its own group, with
                            // the same index and name plus a keyword naming the format type.
                            foreach (TableStyleFormat conditionalFormat in tableStyle.ConditionalFormats)
                            {
                                if (conditionalFormat.FormatType == TableStyleFormatType.WholeTable)
                                {
                                    continue;
                                }
                                this.WriteControl('{');
                                this.WriteControl("*");
                                this.WriteControl("_stylebasedon", pair.Value);
                                this.WriteControl("tsrowd");
                                this.WriteTableFormat(conditionalFormat.TableFormat, true);
                                this.WriteTableRowFormat(conditionalFormat.RowFormat);
                                this.WriteTableCellFormat(conditionalFormat.CellFormat, true);
                                this.WriteParagraphFormat(conditionalFormat.ParagraphFormat);
                                this.WriteCharacterFormat(conditionalFormat.CharacterFormat, true);
                                switch (conditionalFormat.FormatType)
                                {
                                    case TableStyleFormatType.FirstRow:
                                        this.WriteControl("tblstlftrow1");
                                        break;

                                    case TableStyleFormatType.LastRow:
                                        this.WriteControl("tblstlftrowl");
                                        break;

                                    case TableStyleFormatType.FirstColumn:
                                        this.WriteControl("tblstlftcol1");
                                        break;

                                    case TableStyleFormatType.LastColumn:
                                        this.WriteControl("tblstlftcoll");
                                        break;

                                    case TableStyleFormatType.OddBandedRows:
                                        this.WriteControl("tblstlfthband1");
                                        break;

                                    case TableStyleFormatType.EvenBandedRows:
                                        this.WriteControl("tblstlfthband");
                                        break;

                                    case TableStyleFormatType.OddBandedColumns:
                                        this.WriteControl("tblstlftvband1");
                                        break;

                                    case TableStyleFormatType.EvenBandedColumns:
                                        this.WriteControl("tblstlftvband");
                                        break;

                                    case TableStyleFormatType.TopLeftCell:
                                        this.WriteControl("tblstlfttlt");
                                        break;

                                    case TableStyleFormatType.TopRightCell:
                                        this.WriteControl("tblstlftbrt");
                                        break;

                                    case TableStyleFormatType.BottomLeftCell:
                                        this.WriteControl("tblstlftblttl");
                                        break;

                                    case TableStyleFormatType.BottomRightCell:
                                        this.WriteControl("tblstlftbbtl");
                                        break;
                                }
                                this.WriteControlAndChars(pair.Key.Name + ';');
                                this.WriteControl('}');
                            }
                            break;
                        }
                    // A paragraph style writes its paragraph and character formats, its base style
                    // and its name.
                    case StyleType.Paragraph:
                        {
                            this.WriteControl('{');
                            ParagraphStyle paragraphStyle = pair.Key as ParagraphStyle;
                            this.WriteControl("s", pair.Value);
                            this.WriteParagraphFormat(paragraphStyle.ParagraphFormat);
                            this.WriteCharacterFormat(paragraphStyle.CharacterFormat, true);
                            if (paragraphStyle.BaseStyle != null)
                            {
                                this.WriteControl("sbasedon", this.styleIndices[(Style)paragraphStyle.BaseStyle]);
                            }
                            this.WriteControlAndChars(pair.Key.Name + ';');
                            this.WriteControl('}');
                            break;
                        }
                }
            }
            this.WriteControl('}');
        }

        /// <summary>
        /// Writes the list override table and the list table. Each distinct ListStyle among the
        /// registered formats gets a 1-based number, in first-seen order. The override table writes
        /// each style's levels once. The list table writes one entry per registered format, in the
        /// order whose positions WriteBlocks used for \ls. Nothing is written when no format has a
        /// style.
        /// </summary>
        private void WriteListTable()
        {
            if (this.listFormats.Count == 0)
            {
                return;
            }
            Dictionary<ListStyle, int> listStyleIndices = new Dictionary<ListStyle, int>();
            int listStyleCount = 0;
            foreach (ListFormat listFormat in this.listFormats)
            {
                ListStyle listStyle = listFormat.Style;
                // A style already numbered is skipped, so formats sharing a style share one
                // override entry.
                if (listStyle != null && !listStyleIndices.ContainsKey(listStyle))
                {
                    listStyleIndices.Add(listStyle, ++listStyleCount);
                }
            }
            if (listStyleIndices.Count == 0)
            {
                return;
            }
            this.WriteControl();
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("listoverridetable");
            int item;
            this.WriteControl();
            foreach (var pair in listStyleIndices.ToList().OrderBy(x => x.Value))
            {
                ListStyle style = pair.Key;
                this.WriteControl('{');
                this.WriteControl("listoverride");
                foreach (var level in style.ListLevelFormats)
                {
                    this.WriteControl('{');
                    this.WriteControl("lfolevel");
                    // Number style codes: decimal 0, upper roman 1, lower roman 2, upper letter 3,
                    // lower letter 4, bullet 23. Any other style writes 255.
                    item = 255;
                    switch (level.NumberStyle)
                    {
                        case NumberStyle.Decimal:
                            item = 0;
                            break;

                        case NumberStyle.UpperRoman:
                            item = 1;
                            break;

                        case NumberStyle.LowerRoman:
                            item = 2;
                            break;

                        case NumberStyle.UpperLetter:
                            item = 3;
                            break;

                        case NumberStyle.LowerLetter:
                            item = 4;
                            break;

                        case NumberStyle.Bullet:
                            item = 23;
                            break;
                    }
                    this.WriteControl("levelnfc", item);
                    this.WriteControl("levelnfcn", item);
                    int num4 = 0;
                    // Alignment codes: center 1, right 2, anything else 0.
                    HorizontalAlignment none = level.Alignment;
                    switch (none)
                    {
                        case HorizontalAlignment.Center:
                            num4 = 1;
                            break;

                        case HorizontalAlignment.Right:
                            num4 = 2;
                            break;
                    }
                    this.WriteControl("levelalign", num4);
                    this.WriteControl("levelaligntemplatesource", num4);
                    int num5 = 0;
                    // Trailing character codes: space 1, nothing 2, anything else 0.
                    ListTrailingCharacter character = level.TrailingCharacter;
                    switch (character)
                    {
                        case ListTrailingCharacter.Space:
                            num5 = 1;
                            break;

                        case ListTrailingCharacter.Nothing:
                            num5 = 2;
                            break;
                    }
                    this.WriteControl("levelfollow", num5);
                    this.WriteControl("levelstartat", level.StartAt);
                    // Number and text positions are written in twips: 18 pt gives 360.
                    this.WriteControl("levelindent", (int)LengthUnitConverter.Convert(level.NumberPosition, LengthUnit.Point, LengthUnit.Twip));
                    this.WriteControl("leveltabsource", (int)LengthUnitConverter.Convert(level.TextPosition, LengthUnit.Point, LengthUnit.Twip));
                    if (level.IsOld)
                    {
                        this.WriteControl("levelold");
                    }
                    // Placeholders %1 to %9 become characters 1 to 9, so %1.%2. becomes four
                    // characters: placeholder, dot, placeholder, dot.
                    char[] chars = level.NumberFormat.Replace("%1", "\x0001").Replace("%2", "\x0002").Replace("%3", "\x0003").Replace("%4", "\x0004").Replace("%5", "\x0005").Replace("%6", "\x0006").Replace("%7", "\a").Replace("%8", "\b").Replace("%9", "\t").ToCharArray();
                    this.WriteControl('{');
                    this.WriteControl("leveltext");
                    // leveltext starts with its length as a hex escape (\'04 for the example
                    // above), then the characters, with the placeholders written as \'01 and \'02,
                    // then the semicolon.
                    this.WriteControl(chars.Length);
                    this.WriteChars(chars);
                    this.WriteControl(';');
                    this.WriteControl('}');
                    this.WriteControl('{');
                    this.WriteControl("levelnumbers");
                    // levelnumbers lists the 1-based positions of the characters below '\t' as hex
                    // escapes; the example gives \'01\'03.
                    for (int i = 0; i < chars.Length; i++)
                    {
                        if (chars[i] < '\t')
                        {
                            this.WriteControl(i + 1);
                        }
                    }
                    this.WriteControl(';');
                    this.WriteControl('}');
                    this.WriteParagraphFormat(level.ParagraphFormat);
                    this.WriteCharacterFormat(level.CharacterFormat, true);
                    this.WriteControl('}');
                    this.WriteControl();
                }
                // Each override ends with the style name as its listid, followed by the style's
                // number.
                this.WriteControl('{');
                this.WriteControl("listid");
                this.WriteChars(style.Name + ';');
                this.WriteControl('}');
                this.WriteControl("listoverridecount", pair.Value);
                this.WriteControl('}');
            }
            this.WriteControl('}');
            this.WriteControl();
            this.WriteControl('{');
            this.WriteControl("*");
            this.WriteControl("listtable");
            this.WriteControl();

            int num6 = 1;
            // There is one entry per registered format, in registration order. format.Style is
            // used as a dictionary key, so a format with a null Style makes the indexer throw
            // ArgumentNullException.
            foreach (ListFormat format in this.listFormats)
            {
                this.WriteControl('{');
                this.WriteControl("list");
                this.WriteControl("listoverridecount", listStyleIndices[format.Style]);
                ListLevelFormatData directData = format.ListLevelFormat.GetDirectData();
                // A nonzero level number writes levelnumber 9 when positive and 1 when negative.
                if (format.ListLevelNumber != 0)
                {
                    this.WriteControl("levelnumber", (format.ListLevelNumber > 0) ? 9 : 1);
                }
                // Direct overrides are written only for non-inherited formats that have a direct
                // number format or start value; other formats write levelnumber 0.
                if (!format.IsInherited && (!string.IsNullOrEmpty(directData.NumberFormat) || directData.StartAt.HasValue))
                {
                    this.WriteControl('{');
                    this.WriteControl("listlevel");
                    this.WriteControl('{');
                    this.WriteControl("lfolevel");
                    // Markers for the start and format overrides come first. Each set direct value
                    // follows, using the same codes and units as the override table.
                    if (directData.StartAt.HasValue)
                    {
                        this.WriteControl("listlevelraw_startat");
                    }
                    if (!string.IsNullOrEmpty(directData.NumberFormat))
                    {
                        this.WriteControl("listlevelraw_numberformat");
                    }
                    if (directData.NumberStyle.HasValue)
                    {
                        item = 255;
                        switch (directData.NumberStyle.Value)
                        {
                            case NumberStyle.Decimal:
                                item = 0;
                                break;

                            case NumberStyle.UpperRoman:
                                item = 1;
                                break;

                            case NumberStyle.LowerRoman:
                                item = 2;
                                break;

                            case NumberStyle.UpperLetter:
                                item = 3;
                                break;

                            case NumberStyle.LowerLetter:
                                item = 4;
                                break;

                            case NumberStyle.Bullet:
                                item = 23;
                                break;
                        }
                        this.WriteControl("levelnfc", item);
                        this.WriteControl("levelnfcn", item);
                    }
                    if (directData.Alignment.HasValue)
                    {
                        int num7 = 0;
                        HorizontalAlignment none = directData.Alignment.Value;
                        switch (none)
                        {
                            case HorizontalAlignment.Center:
                                num7 = 1;
                                break;

                            case HorizontalAlignment.Right:
                                num7 = 2;
                                break;
                        }
                        this.WriteControl("levelalign", num7);
                        this.WriteControl("levelaligntemplatesource", num7);
                    }
                    if (directData.TrailingCharacter.HasValue)
                    {
                        int num8 = 0;
                        ListTrailingCharacter character = directData.TrailingCharacter.Value;
                        switch (character)
                        {
                            case ListTrailingCharacter.Space:
                                num8 = 1;
                                break;

                            case ListTrailingCharacter.Nothing:
                                num8 = 2;
                                break;
                        }
                        this.WriteControl("levelfollow", num8);
                    }
                    if (directData.StartAt.HasValue)
                    {
                        this.WriteControl("levelstartat", directData.StartAt.Value);
                    }
                    if (directData.NumberPosition.HasValue)
                    {
                        this.WriteControl("levelindent", (int)LengthUnitConverter.Convert(directData.NumberPosition.Value, LengthUnit.Point, LengthUnit.Twip));
                    }
                    if (directData.TextPosition.HasValue)
                    {
                        this.WriteControl("leveltabsource", (int)LengthUnitConverter.Convert(directData.TextPosition.Value, LengthUnit.Point, LengthUnit.Twip));
                    }
                    if (directData.IsOld.HasValue && directData.IsOld.Value)
                    {
                        this.WriteControl("levelold");
                    }
                    if (!string.IsNullOrEmpty(directData.NumberFormat))
                    {
                        // The direct number format is transformed exactly like a level's
                        // NumberFormat in the override table.
                        char[] chars2 = directData.NumberFormat.Replace("%1", "\x0001").Replace("%2", "\x0002").Replace("%3", "\x0003").Replace("%4", "\x0004").Replace("%5", "\x0005").Replace("%6", "\x0006").Replace("%7", "\a").Replace("%8", "\b").Replace("%9", "\t").ToCharArray();
                        this.WriteControl('{');
                        this.WriteControl("leveltext");
                        this.WriteControl(chars2.Length);
                        this.WriteChars(chars2);
                        this.WriteControl(';');
                        this.WriteControl('}');
                        this.WriteControl('{');
                        this.WriteControl("levelnumbers");
                        for (int j = 0; j < chars2.Length; j++)
                        {
                            if (chars2[j] < '\t')
                            {
                                this.WriteControl(j + 1);
                            }
                        }
                        this.WriteControl(';');
                        this.WriteControl('}');
                        this.WriteControl();
                    }
                    this.WriteControl('}');
                    this.WriteControl('}');
                }
                else
                {
                    this.WriteControl("levelnumber", 0);
                }
                // ls numbers count from 1 in registration order, matching the numbers WriteBlocks
                // wrote.
                this.WriteControl("ls", num6);
                num6++;
                this.WriteControl('}');
            }
            this.WriteControl('}');
            this.WriteControl();
        }

        /// <summary>
        /// Writes the info group: each non-empty built-in text property in its own group through
        /// the target encoding, the creation and last-save times when their text parses as a date,
        /// and then all custom properties as userprops. Writing also changes the document: the
        /// Generator custom property is set, and _GenerationDate is added when missing.
        /// </summary>
        private void WritePropertiesTable()
        {
            this.WriteControl('{');
            this.WriteControl("info");
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Title]))
            {
                this.WriteControl('{');
                this.WriteControl("title");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Title]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]))
            {
                this.WriteControl('{');
                this.WriteControl("subject");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Author]))
            {
                this.WriteControl('{');
                this.WriteControl("author");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Author]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Manager]))
            {
                this.WriteControl('{');
                this.WriteControl("manager");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Manager]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Company]))
            {
                this.WriteControl('{');
                this.WriteControl("company");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Company]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.LastSavedBy]))
            {
                this.WriteControl('{');
                this.WriteControl("operator");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.LastSavedBy]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Category]))
            {
                this.WriteControl('{');
                this.WriteControl("category");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Category]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]))
            {
                this.WriteControl('{');
                this.WriteControl("keywords");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Comments]))
            {
                this.WriteControl('{');
                this.WriteControl("comment");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Comments]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Status]))
            {
                this.WriteControl('{');
                this.WriteControl("doccomm");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.Status]);
                this.WriteControl('}');
            }
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase]))
            {
                this.WriteControl('{');
                this.WriteControl("hlinkbase");
                this.WriteControlAndChars(this.document.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase]);
                this.WriteControl('}');
            }
            DateTime time;
            // The stored text is parsed with DateTime.TryParse, which uses the current culture.
            // Text that does not parse writes no time group.
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated]) && DateTime.TryParse(this.document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated], out time))
            {
                this.WriteControl('{');
                this.WriteControl("creatim");
                this.WriteControl("yr", time.Year);
                this.WriteControl("mo", time.Month);
                this.WriteControl("dy", time.Day);
                this.WriteControl("hr", time.Hour);
                this.WriteControl("min", time.Minute);
                this.WriteControl("sec", time.Second);
                this.WriteControl('}');
            }
            DateTime time2;
            if (!string.IsNullOrEmpty(this.document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved]) && DateTime.TryParse(this.document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved], out time2))
            {
                this.WriteControl('{');
                this.WriteControl("revtim");
                this.WriteControl("yr", time2.Year);
                this.WriteControl("mo", time2.Month);
                this.WriteControl("dy", time2.Day);
                this.WriteControl("hr", time2.Hour);
                this.WriteControl("min", time2.Minute);
                this.WriteControl("sec", time2.Second);
                this.WriteControl('}');
            }
            string assemblyName;
            string fileVersion;
            string str3;
            // The generator value is the assembly name and the file version, joined by a space.
            LicensingV23.GetAssemblyNameAndVersion(out assemblyName, out fileVersion, out str3);
            string str4 = assemblyName + " " + fileVersion;
            // Generator is overwritten on every save. _GenerationDate receives the same generator
            // text, and only when it is absent.
            if (this.document.Properties.Custom.ContainsKey("Generator"))
            {
                this.document.Properties.Custom["Generator"] = str4;
            }
            else
            {
                this.document.Properties.Custom.Add("Generator", str4);
            }
            if (!this.document.Properties.Custom.ContainsKey("_GenerationDate"))
            {
                this.document.Properties.Custom.Add("_GenerationDate", str4);
            }
            // Generator has just been set or added, so the userprops group is written.
            if (this.document.Properties.Custom.Count > 0)
            {
                this.WriteControl('{');
                this.WriteControl("*");
                this.WriteControl("userprops");
                foreach (KeyValuePair<string, object> pair in this.document.Properties.Custom)
                {
                    this.WriteControl('{');
                    this.WriteControl("propname");
                    this.WriteControlAndChars(pair.Key);
                    this.WriteControl('}');
                    // Each property writes a type code chosen by its value's type: bool 11 with
                    // Yes or No, DateTime 64, int 3, double 5, and 30 for anything else. Anything
                    // else is cast to string, so any other non-string value throws
                    // InvalidCastException.
                    if (pair.Value is bool)
                    {
                        this.WriteControl("proptype", 0xb);
                        this.WriteControl('{');
                        this.WriteControl("staticval");
                        if ((bool)pair.Value)
                        {
                            this.WriteControlAndChars("Yes");
                        }
                        else
                        {
                            this.WriteControlAndChars("No");
                        }
                        this.WriteControl('}');
                    }
                    else
                    {
                        DateTime time3;
                        int num;
                        double num2;
                        if (pair.Value is DateTime)
                        {
                            this.WriteControl("proptype", 0x40);
                            this.WriteControl('{');
                            this.WriteControl("staticval");
                            time3 = (DateTime)pair.Value;
                            // DateTime and double values are formatted by ToString with the
                            // current culture.
                            this.WriteControlAndChars(time3.ToString());
                            this.WriteControl('}');
                        }
                        else if (pair.Value is int)
                        {
                            this.WriteControl("proptype", 3);
                            this.WriteControl('{');
                            this.WriteControl("staticval");
                            num = (int)pair.Value;
                            this.WriteControlAndChars(num.ToString());
                            this.WriteControl('}');
                        }
                        else if (pair.Value is double)
                        {
                            this.WriteControl("proptype", 5);
                            this.WriteControl('{');
                            this.WriteControl("staticval");
                            num2 = (double)pair.Value;
                            this.WriteControlAndChars(num2.ToString());
                            this.WriteControl('}');
                        }
                        else
                        {
                            this.WriteControl("proptype", 30);
                            this.WriteControl('{');
                            this.WriteControl("staticval");
                            var text = (string)pair.Value;
                            this.WriteControlAndChars(text);
                            this.WriteControl('}');
                        }
                    }
                }
                this.WriteControl('}');
            }
            this.WriteControl('}');
        }

        /// <summary>
        /// Saves the document as RTF; options must be RtfSaveOptions, or the cast throws
        /// InvalidCastException. Styles other than User styles are numbered from 1 first. Four
        /// buffers are then filled: header, body, defaults with styles, lists and info, and the
        /// font, color and author tables. They are written header, tables, defaults and styles,
        /// body, because the tables are complete only after the other parts have registered fonts,
        /// colors and authors.
        /// </summary>
        public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            RtfSaveOptions options2 = (RtfSaveOptions)options;
            this.options = options2;
            this.document = document;
            this.encoding = options2.Encoding;
            // Numbering follows document.Styles order, so the first non-User style is 1.
            foreach (Style style in document.Styles.Where(x => x.StyleType != StyleType.User))
                this.styleIndices[style] = this.styleIndices.Count + 1;
            var builder = new StringBuilder();
            this.builder = builder;
            // The group opened here is closed by the brace written after WriteSections, which
            // lands in builder2 and is written last.
            this.WriteControl('{');
            this.WriteControl("rtf", 1);
            this.WriteControl("ansi");
            // The header declares this encoding's code page and the LCID of the default language.
            this.WriteControl("ansicpg", this.encoding.CodePage);
            this.WriteControl("deff", 1);
            this.WriteControl("nouicompat", 0);
            this.WriteControl("deflang", document.DefaultCharacterFormat.Language.LCID);
            // The body is written first; it registers fonts, colors, authors, list formats and
            // comments.
            StringBuilder builder2 = new StringBuilder();
            this.builder = builder2;
            this.WriteSections();
            this.WriteControl('}');
            // Defaults, styles, lists and info come next. They can register further fonts and
            // colors, so the tables are built last.
            StringBuilder builder3 = new StringBuilder();
            this.builder = builder3;
            this.WriteDefaultCharacterFormat();
            this.WriteDefaultParagraphFormat();
            this.WriteStyles();
            this.WriteListTable();
            this.WritePropertiesTable();
            // The tables are built only now, from everything registered above.
            StringBuilder builder4 = new StringBuilder();
            this.builder = builder4;
            this.WriteFontTable();
            this.WriteColorTable();
            this.WriteAuthorTable();
            // The StreamWriter is flushed but not disposed, so the caller's stream stays open.
            var writer = new StreamWriter(stream, options2.Encoding);
            // Output order differs from build order: header, then tables, then defaults, styles,
            // lists and info, then the body with the closing brace.
            writer.Write(builder.ToString());
            writer.Write(builder4.ToString());
            writer.Write(builder3.ToString());
            writer.Write(builder2.ToString());
            writer.Flush();
        }

        private sealed partial class Details
        {
            /// <summary>
            /// Set by WriteBlocks before Details.ExpectedList is passed to FindLastIndex, so the
            /// predicate can compare each registered format against this one.
            /// </summary>
            public ListFormat ListFormat;
        }
    }
}
