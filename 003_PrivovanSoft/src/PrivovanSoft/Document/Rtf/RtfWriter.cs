/*
 * Turns a DocumentCore into RTF text. SaveDocument drives one run: WriteDocumentBody walks the
 * sections, and WriteBlocks, WriteTable, WriteInlines and WriteShape recurse through paragraphs,
 * tables, fields, notes and drawings. Every piece of output goes through a few Write helpers that
 * append control words, escaped text and group braces to the buffer held in _sb. Those helpers
 * share the _needSpace flag, which records that a control word was just emitted so the next
 * literal text gets a delimiting space. Style numbers are fixed before any output, but fonts,
 * colours and list overrides are numbered the first time a body or format writer uses them, so
 * their tables can only be produced afterwards.
 */
using PrivovanSoft.Document.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Rtf
{
    /// <summary>
    /// Not safe to share between threads: all writing state lives in instance fields that each
    /// Write helper reads and changes.
    /// </summary>
    internal class RtfWriter : IDocumentWriter
    {
        /// <summary>
        /// Document being saved, set at the start of SaveDocument. Body, default formats and
        /// properties read from it, and it owns the temporary note-mark inlines created in
        /// WriteInlines.
        /// </summary>
        private DocumentCore _document;
        /// <summary>
        /// Encoding from the save options. It supplies the \ansicpg code page in the header, drives
        /// the byte conversion in WriteAnsiText and is used for the output StreamWriter. WriteText
        /// escapes everything outside printable ASCII, so its output does not depend on this
        /// encoding.
        /// </summary>
        private Encoding _encoding;
        /// <summary>
        /// Buffer every Write helper appends to. SaveDocument points it at a different
        /// StringBuilder for each section of output and copies the buffers to the stream at the
        /// end.
        /// </summary>
        private StringBuilder _sb;
        /// <summary>
        /// True right after a control word. A following letter or digit would otherwise be read as
        /// part of that word, for example "\b" then "Hi" must become "\b Hi" and not "\bHi".
        /// Write7, Write8 and WriteCRLF clear it, because braces, escapes and line breaks end a
        /// control word without a space.
        /// </summary>
        private bool _needSpace = false;

        /// <summary>
        /// Font name mapped to its \f number. Numbers are zero-based and follow first use, so the
        /// \deff0 in the header refers to whichever font was registered first.
        /// </summary>
        private Dictionary<string, int> _fonts = new Dictionary<string, int>();
        /// <summary>
        /// Colour mapped to its colour-table index. Indexes start at 1 because entry 0 of the table
        /// is the empty auto colour.
        /// </summary>
        private Dictionary<Color, int> _colors = new Dictionary<Color, int>();
        /// <summary>
        /// Style mapped to its 1-based \s, \cs or \ts number. SaveDocument fills it before any
        /// output, and the dictionary indexer is used directly, so every style referenced by a
        /// format must already be present or a KeyNotFoundException is thrown.
        /// </summary>
        private Dictionary<Style, int> _styles = new Dictionary<Style, int>();
        /// <summary>
        /// List formats in the order paragraphs first needed them. An entry's \ls number is its
        /// position plus one. WriteBlocks appends to it and WriteLists emits one \listoverride per
        /// entry in the same order.
        /// </summary>
        private List<ListFormat> _listOverrides = new List<ListFormat>();

        #region Methods

        /// <summary>
        /// Returns hex char for 4-bit number;
        /// </summary>
        public static char ToHex(int i)
        {
            // Adds 0x30 ('0') for 0–9 and 0x57 for 10–15, so that 10 lands on 0x61 ('a') and the
            // digits come out lower case. For example, 11 gives 0x62, 'b'. Inputs outside 0–15 do
            // not give hex digits, which is why every caller masks with 0xf first.
            return (char)(i + (i < 0xa ? 0x30 : 0x57));
        }

        /// <summary>
        /// RTF readers ignore a bare CR/LF in text, so this only breaks the output into readable
        /// lines. It still ends a pending control word, so _needSpace is cleared.
        /// </summary>
        private void WriteCRLF()
        {
            _needSpace = false;
            _sb.Append('\r');
            _sb.Append('\n');
        }

        /// <summary>
        /// Appends one character with no escaping. Callers use it only for group braces, delimiting
        /// spaces, semicolons and the '?' fallback, all of which must reach the output unchanged.
        /// </summary>
        private void Write7(char ch)
        {
            _needSpace = false;
            _sb.Append(ch);
        }

        /// <summary>
        /// Emits the \'hh escape for the low byte of ch, for example 200 becomes \'c8. Bits above
        /// the lowest eight are dropped by the masks. The escape ends any preceding control word,
        /// so no space is needed before it.
        /// </summary>
        private void Write8(int ch)
        {
            _needSpace = false;
            _sb.Append('\\');
            _sb.Append('\'');
            _sb.Append(ToHex((ch >> 4) & 0xf));
            _sb.Append(ToHex(ch & 0xf));
        }

        /// <summary>
        /// A control word with no parameter. The delimiter is deferred through _needSpace, so
        /// several keywords in a row need no separators: each new backslash already ends the
        /// previous word.
        /// </summary>
        private void Write(string keyword)
        {
            _needSpace = true;

            _sb.Append('\\');
            _sb.Append(keyword);
        }

        /// <summary>
        /// Boolean toggle written as 1 or 0, for example Write("b", false) gives \b0. Direct
        /// formats use this to switch a toggle off explicitly.
        /// </summary>
        private void Write(string keyword, bool value)
        {
            _needSpace = true;

            _sb.Append('\\');
            _sb.Append(keyword);
            _sb.Append(value ? '1' : '0');
        }

        /// <summary>
        /// The integer is the control word's parameter and may be negative, as in \trrh-400 for an
        /// exact row height.
        /// </summary>
        private void Write(string keyword, int value)
        {
            _needSpace = true;

            _sb.Append('\\');
            _sb.Append(keyword);
            _sb.Append(value.ToString());
        }

        /// <summary>
        /// Converts the length to twips and truncates toward zero with the int cast. For example,
        /// 12.5 pt becomes 250, and 0.04 pt becomes 0.8 and is written as 0.
        /// </summary>
        private void Write(string keyword, double value, LengthUnit sourceUnit)
        {
            _needSpace = true;
            _sb.Append('\\');
            _sb.Append(keyword);
            int val = (int) LengthUnitConverter.Convert(value, sourceUnit, LengthUnit.Twip);
            _sb.Append(val);
        }

        /// <summary>
        /// Escapes literal text for the body. Printable ASCII is copied directly, with RTF's three
        /// special characters backslashed, and everything else goes through an escape. An empty
        /// array returns before the deferred space is written, so nothing at all is emitted.
        /// </summary>
        private void WriteText(char[] chars)
        {
            if (chars.Length == 0)
                return;

            if (_needSpace)
                Write7(' ');

            for (int i = 0; i < chars.Length; i++)
            {
                char ch = chars[i];
                // Characters from 32 to 127 are the only ones copied as they are. Control
                // characters and all of UTF-16 above ASCII are escaped here.
                if (ch < 32 || ch >= 128)
                {
                    // Values 0-31 are emitted as their raw code point in \'hh. Values from 128 up
                    // are written as \u with a '?' fallback, so they do not depend on _encoding.
                    // For example, 'é' (0xE9) becomes \u233?.
                    if (ch < 128)
                        Write8(ch);
                    else
                    {
                        Write("u", ch > 32767 ? ch - 65536 : ch);
                        Write7('?');
                    }
                }
                else
                {
                    // A backslash or brace in the text gets a leading backslash, so "{x}" is
                    // written as \{x\}.
                    if (ch == '\\' || ch == '{' || ch == '}')
                        _sb.Append('\\');
                    _sb.Append(ch);
                }
            }
        }

        /// <summary>
        /// Convenience overload. A null string throws because ToCharArray is called on it, so
        /// callers must pass at least an empty string.
        /// </summary>
        private void WriteText(string text)
        {
            WriteText(text.ToCharArray());
        }

        /// <summary>
        /// Writes text that RTF reads in the document code page: font and style names, list names
        /// in the style sheet, and info fields. The text is converted to bytes of _encoding, and
        /// only the bytes are escaped, so the result depends on that encoding.
        /// </summary>
        private void WriteAnsiText(char[] chars)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(chars);
            // Re-encodes the UTF-16 bytes into _encoding. Characters the code page cannot
            // represent are handled by that encoding's own fallback.
            byte[] encbytes = Encoding.Convert(Encoding.Unicode, _encoding, bytes);

            // Empty input, or input that encodes to no bytes, writes nothing, not even the pending
            // space.
            if (encbytes.Length == 0) return;

            if (_needSpace)
                Write7(' ');

            for (int i = 0; i < encbytes.Length; i++)
            {
                int chval = encbytes[i];
                // The values 92, 123 and 125 are the ASCII backslash and braces. These bytes,
                // control bytes and every byte from 128 up are written as \'hh, for example byte
                // 0xE9 becomes \'e9. All other bytes are copied as characters.
                if (chval >= 128 || chval < 32 || chval == 92 || chval == 123 || chval == 125)
                    Write8(chval);
                else
                    _sb.Append((char)chval);
            }
        }

        private void WriteAnsiText(string text)
        {
            WriteAnsiText(text.ToCharArray());
        }

        /// <summary>
        /// Two lower-case hex digits per byte, with no separators or line breaks. It neither writes
        /// nor clears the delimiting space, so callers must write one first, as WriteImageData
        /// does.
        /// </summary>
        private void WriteHexData(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                _sb.Append(ToHex((data[i] >> 4) & 0xf));
                _sb.Append(ToHex(data[i] & 0xf));
            }
        }

        /// <summary>
        /// Uses the count before inserting as the new number. The first font becomes 0 and the next
        /// new name 1, and a repeated name returns its existing number. The name is the key, so
        /// names differing only in case get separate entries.
        /// </summary>
        private int GetOrAddFont(string fontName)
        {
            int number;
            if (!_fonts.TryGetValue(fontName, out number))
            {
                number = _fonts.Count;
                _fonts[fontName] = number;
            }
            return number;
        }

        /// <summary>
        /// Auto and empty colours return 0, the leading empty entry of the colour table. Other
        /// colours are numbered from 1 in first-use order, so the first distinct colour is written
        /// as \cf1 and appears as the second colour-table entry.
        /// </summary>
        private int GetOrAddColor(Color color)
        {
            if (color.IsAuto || color.IsEmpty)
                return 0;

            int number;
            if (!_colors.TryGetValue(color, out number))
            {
                number = _colors.Count + 1;
                _colors[color] = number;
            }
            return number;
        }
        
        /// <summary>
        /// Writes one border description after the side keyword chosen by the caller: a style
        /// keyword, then width, colour and spacing. Styles without a case write no style keyword.
        /// Width and spacing are written in twips only when positive, for example 0.5 pt gives
        /// \brdrw10. Any non-empty colour, including auto, is written as \brdrcf with its table
        /// index, which is 0 for auto.
        /// </summary>
        private void WriteSingleBorder(SingleBorder border)
        {
            // border style
            switch (border.Style)
            {
                case BorderStyle.Nil:
                    Write("brdrnil");
                    break;
                case BorderStyle.None:
                    Write("brdrnone");
                    break;
                case BorderStyle.Single:
                    Write("brdrs");
                    break;
                case BorderStyle.Double:
                    Write("brdrdb");
                    break;
                case BorderStyle.Triple:
                    Write("brdrtriple");
                    break;
                case BorderStyle.Dotted:
                    Write("brdrdot");
                    break;
                case BorderStyle.Dashed:
                    Write("brdrdash");
                    break;
                case BorderStyle.DotDash:
                    Write("brdrdashd");
                    break;
                case BorderStyle.DotDotDash:
                    Write("brdrdashdd");
                    break;
                case BorderStyle.DashDotStroked:
                    Write("brdrdashd");
                    break;
                case BorderStyle.DashSmallGap:
                    Write("brdrdash");
                    break;
                case BorderStyle.Inset:
                    Write("brdrinset");
                    break;
                case BorderStyle.Outset:
                    Write("brdroutset");
                    break;
                case BorderStyle.Thick:
                    Write("brdrth");
                    break;
                case BorderStyle.ThickThinLargeGap:
                    Write("brdrtnthlg");
                    break;
                case BorderStyle.ThickThinMediumGap:
                    Write("brdrtnthmg");
                    break;
                case BorderStyle.ThickThinSmallGap:
                    Write("brdrtnthsg");
                    break;
                case BorderStyle.ThinThickLargeGap:
                    Write("brdrthtnlg");
                    break;
                case BorderStyle.ThinThickMediumGap:
                    Write("brdrthtnmg");
                    break;
                case BorderStyle.ThinThickSmallGap:
                    Write("brdrthtnsg");
                    break;
                case BorderStyle.ThinThickThinLargeGap:
                    Write("brdrtnthtnlg");
                    break;
                case BorderStyle.ThinThickThinMediumGap:
                    Write("brdrtnthtnmg");
                    break;
                case BorderStyle.ThinThickThinSmallGap:
                    Write("brdrtnthtnsg");
                    break;
                case BorderStyle.Emboss3D:
                    Write("brdremboss");
                    break;
                case BorderStyle.Engrave3D:
                    Write("brdrengrave");
                    break;
                case BorderStyle.Wave:
                    Write("brdrwavy");
                    break;
                case BorderStyle.DoubleWave:
                    Write("brdrwavydb");
                    break;
            }

            // border width
            if (border.Width > 0)
                Write("brdrw", border.Width, LengthUnit.Point);

            // border color
            if (!border.Color.IsEmpty)
                Write("brdrcf", GetOrAddColor(border.Color));

            // border space
            if (border.Spacing > 0)
                Write("brsp", border.Spacing, LengthUnit.Point);
        }

        /// <summary>
        /// Writes table-level properties. With style true the output belongs to a table style in
        /// the style sheet and ends with band sizes. With style false it belongs to a row
        /// definition and adds autofit, conditional-format look flags and floating position.
        /// WriteTable calls it once per row definition, which means twice per row for a top-level
        /// table.
        /// </summary>
        private void WriteTableFormat(Tables.TableFormat format, bool style)
        {
            // table style
            if (format.Style != null)
                Write("ts", _styles[format.Style]);

            // alignment
            HorizontalAlignment alignment = format.Alignment;
            // Only centre and right alignment write a keyword; left and any other value leave the
            // reader's default.
            switch (alignment)
            {
                case HorizontalAlignment.Center:
                    Write("trqc");
                    break;
                case HorizontalAlignment.Right:
                    Write("trqr");
                    break;
            }

            // background
            Color bc = format.BackgroundColor;
            if (!bc.IsEmpty)
                Write("trcbpat", GetOrAddColor(bc));

            // default cell padding
            Padding pad = format.DefaultCellPadding;
            // Each non-zero side is written as a unit flag of 3 followed by the value converted to
            // twips, the same pairing used for cell spacing and \tblindtype below. Sides equal to
            // zero are left out entirely.
            if (pad.Left != 0)
            {
                Write("trpaddfl", 3);
                Write("trpaddl", pad.Left, LengthUnit.Point);
            }
            if (pad.Top != 0)
            {
                Write("trpaddft", 3);
                Write("trpaddt", pad.Top, LengthUnit.Point);
            }
            if (pad.Right != 0)
            {
                Write("trpaddfr", 3);
                Write("trpaddr", pad.Right, LengthUnit.Point);
            }
            if (pad.Bottom != 0)
            {
                Write("trpaddfb", 3);
                Write("trpaddb", pad.Bottom, LengthUnit.Point);
            }

            // default cell spacing
            double spacing = format.DefaultCellSpacing ?? 0;
            // A null DefaultCellSpacing counts as zero and writes nothing. Otherwise the one value
            // is written for all four sides, each with its own unit flag of 3.
            if (spacing != 0)
            {
                Write("trspdfl", 3);
                Write("trspdft", 3);
                Write("trspdfr", 3);
                Write("trspdfb", 3);
                Write("trspdl", spacing, LengthUnit.Point);
                Write("trspdt", spacing, LengthUnit.Point);
                Write("trspdr", spacing, LengthUnit.Point);
                Write("trspdb", spacing, LengthUnit.Point);
            }

            // indent from left
            Write("tblind", format.IndentFromLeft, LengthUnit.Point);
            // Written even when the indent is zero, unlike the padding and spacing above.
            Write("tblindtype", 3);

            // preffered width
            TableWidth width = format.PreferredWidth;
            // \trftsWidth selects the unit: 1 for auto, 2 for fiftieths of a percent, 3 for twips.
            // For example, 100% is written as \trwWidth5000 and 33.3% truncates to 1665. Any other
            // unit writes neither keyword.
            switch (width.Unit)
            {
                case TableWidthUnit.Auto:
                    Write("trftsWidth", 1);
                    break;
                case TableWidthUnit.Percentage:
                    Write("trftsWidth", 2);
                    Write("trwWidth", (int)(width.Value * 50));
                    break;
                case TableWidthUnit.Point:
                    Write("trftsWidth", 3);
                    Write("trwWidth", width.Value, LengthUnit.Point);
                    break;
            }

            // Row definitions only: these keywords describe one table instance, not a reusable
            // style.
            if (!style)
            {
                if (format.AutomaticallyResizeToFitContents)
                    Write("trautofit", 1);

                TableStyleOptions options = format.StyleOptions;
                // The first/last row and column flags are written when set. The two banding
                // keywords are inverted: they are written when the banding option is absent,
                // because they switch banding off.
                if (options.HasFlag(TableStyleOptions.FirstRow))
                    Write("tbllkhdrrows");
                if (options.HasFlag(TableStyleOptions.LastRow))
                    Write("tbllklastrow");
                if (options.HasFlag(TableStyleOptions.FirstColumn))
                    Write("tbllkhdrcols");
                if (options.HasFlag(TableStyleOptions.LastColumn))
                    Write("tbllklastcol");
                if (!options.HasFlag(TableStyleOptions.BandedRows))
                    Write("tbllknorowband");
                if (!options.HasFlag(TableStyleOptions.BandedColumns))
                    Write("tbllknocolband");

                // Only a format that belongs to a Table can be floating. Its distances from
                // surrounding text are written for all four sides, including zeros.
                if (format.Resolving is Table && (format.Resolving as Table).Positioning.IsFloating)
                {
                    FloatingTablePositioning floatTabPos = (format.Resolving as Table).Positioning;

                    // distance from text
                    Padding padding = floatTabPos.DistanceFromText;
                    Write("tdfrmtxtLeft", padding.Left, LengthUnit.Point);
                    Write("tdfrmtxtTop", padding.Top, LengthUnit.Point);
                    Write("tdfrmtxtRight", padding.Right, LengthUnit.Point);
                    Write("tdfrmtxtBottom", padding.Bottom, LengthUnit.Point);

                    // horizontal position

                    switch (floatTabPos.HorizontalPosition.RelativeTo)
                    {
                        // Only margin and page anchors write a keyword; any other anchor writes
                        // none.
                        case HorizontalPositionAnchor.Margin:
                            Write("tphmrg");
                            break;
                        case HorizontalPositionAnchor.Page:
                            Write("tphpg");
                            break;
                    }

                    // RTF keeps the sign in the keyword, so a negative absolute offset is written
                    // as a positive magnitude under \tposnegx. For example, -10 pt gives
                    // \tposnegx200 and 10 pt gives \tposx200.
                    if (floatTabPos.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
                    {
                        if (floatTabPos.HorizontalPosition.Value < 0)
                            Write("tposnegx", -floatTabPos.HorizontalPosition.Value, LengthUnit.Point);
                        else
                            Write("tposx", floatTabPos.HorizontalPosition.Value, LengthUnit.Point);
                    }
                    else
                    {
                        // Relative placements map one-to-one to keywords; any other type writes
                        // nothing.
                        switch (floatTabPos.HorizontalPosition.PositionType)
                        {
                            case HorizontalPositionType.Center:
                                Write("tposxc");
                                break;
                            case HorizontalPositionType.Inside:
                                Write("tposxi");
                                break;
                            case HorizontalPositionType.Left:
                                Write("tposxl");
                                break;
                            case HorizontalPositionType.Outside:
                                Write("tposxo");
                                break;
                            case HorizontalPositionType.Right:
                                Write("tposxr");
                                break;
                        }
                    }

                    // vertical position
                    switch (floatTabPos.VerticalPosition.RelativeTo)
                    {
                        // Only page and paragraph anchors write a keyword.
                        case VerticalPositionAnchor.Page:
                            Write("tpvpg");
                            break;
                        case VerticalPositionAnchor.Paragraph:
                            Write("tpvpara");
                            break;
                    }

                    // Same sign rule as the horizontal offset: -5 pt is written as \tposnegy100.
                    if (floatTabPos.VerticalPosition.PositionType == VerticalPositionType.Absolute)
                    {
                        if (floatTabPos.VerticalPosition.Value < 0)
                            Write("tposnegy", -floatTabPos.VerticalPosition.Value, LengthUnit.Point);
                        else
                            Write("tposy", floatTabPos.VerticalPosition.Value, LengthUnit.Point);
                    }
                    else
                    {
                        switch (floatTabPos.VerticalPosition.PositionType)
                        {
                            case VerticalPositionType.Bottom:
                                Write("tposyb");
                                break;
                            case VerticalPositionType.Center:
                                Write("tposyc");
                                break;
                            case VerticalPositionType.Inside:
                                Write("tposyin");
                                break;
                            case VerticalPositionType.Outside:
                                Write("tposyout");
                                break;
                            case VerticalPositionType.Top:
                                Write("tposyt");
                                break;
                        }
                    }
                }
            }

            // borders
            foreach (SingleBorderType type in format.Borders.SupportedBorderTypes)
            {
                // The inherited border is resolved first. Null and Nil borders are skipped, so a
                // row only carries table borders that have a real style.
                SingleBorder? border = format.Borders.GetInheritedBorder(type);
                if (border == null)
                    continue;
                if (border.Value.Style == BorderStyle.Nil)
                    continue;
                // Six side types have a keyword here. The side keyword is written immediately
                // before the border description it applies to.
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

                WriteSingleBorder(border.Value);
            }

            // Band sizes go into the style only. Row definitions get them from WriteTable, which
            // writes them after calling this method.
            if (style)
            {
                Write("tscbandsv", format.ColumnBandSize);
                Write("tscbandsh", format.RowBandSize);
            }
        }

        /// <summary>
        /// Row-level properties for a row definition or a table style. \trkeep is written when the
        /// row must not break across pages, and \trhdr when it repeats as a header row.
        /// </summary>
        private void WriteTableRowFormat(TableRowFormat format)
        {
            // row does not break across pages
            if (!format.AllowBreakAcrossPages)
                Write("trkeep");

            TableRowHeight tabRowHeight = format.Height;

            // The sign carries the height rule: positive means at least, negative means exact. For
            // example, an exact 20 pt gives \trrh-400. Any other rule writes nothing, which leaves
            // the row height automatic.
            switch (tabRowHeight.Rule)
            {
                case HeightRule.AtLeast:
                    Write("trrh", tabRowHeight.Value, LengthUnit.Point);
                    break;

                case HeightRule.Exact:
                    Write("trrh", -tabRowHeight.Value, LengthUnit.Point);
                    break;
            }

            // row is a header
            if (format.RepeatOnEachPage)
                Write("trhdr");
        }

        /// <summary>
        /// Writes one cell's properties. With style true it uses the table-style \ts… keywords;
        /// with style false it uses the \cl… keywords of a row definition. In a row definition the
        /// output must come before the cell's \cellx, which is why WriteTable calls this just
        /// before writing \cellx.
        /// </summary>
        private void WriteTableCellFormat(TableCellFormat format, bool style)
        {
            // background color
            Color bc = format.BackgroundColor;
            // A cell with no background in a row definition gets \clshdrawnil. Table styles write
            // nothing for an empty background.
            if (!bc.IsEmpty)
            {
                if (style)
                    Write("tscellcbpat", GetOrAddColor(bc));
                else
                    Write("clcbpat", GetOrAddColor(bc));
            }
            else
            {
                if (!style)
                    Write("clshdrawnil");
            }

            // fit text
            if (format.FitText)
                Write("clFitText");
            
            // cell's internal margin
            Padding pad = format.Padding;
            // Padding: zero sides are omitted, and every written side is paired with a unit flag
            // of 3 next to a value in twips.
            if (style)
            {                
                if (pad.Top != 0)
                {
                    Write("tscellpaddl", pad.Top, LengthUnit.Point);
                    Write("tscellpaddfl", 3);
                }
                if (pad.Left != 0)
                {
                    Write("tscellpaddt", pad.Left, LengthUnit.Point);
                    Write("tscellpaddft", 3);
                }
                if (pad.Right != 0)
                {
                    Write("tscellpaddr", pad.Right, LengthUnit.Point);
                    Write("tscellpaddfr", 3);
                }
                if (pad.Bottom != 0)
                {
                    Write("tscellpaddb", pad.Bottom, LengthUnit.Point);
                    Write("tscellpaddfb", 3);
                }
            }
            else
            {
                if (pad.Top != 0)
                {
                    Write("clpadl", pad.Top, LengthUnit.Point);
                    Write("clpadfl", 3);
                }
                if (pad.Left != 0)
                {
                    Write("clpadt", pad.Left, LengthUnit.Point);
                    Write("clpadft", 3);
                }
                if (pad.Right != 0)
                {
                    Write("clpadr", pad.Right, LengthUnit.Point);
                    Write("clpadfr", 3);
                }
                if (pad.Bottom != 0)
                {
                    Write("clpadb", pad.Bottom, LengthUnit.Point);
                    Write("clpadfb", 3);
                }
            }

            // preffered width
            TableWidth width = format.PreferredWidth;
            // Same unit scheme as the table width: 50% is written as \clwWidth2500, and a point
            // width is converted to twips.
            switch (width.Unit)
            {
                case TableWidthUnit.Auto:
                    Write("clftsWidth", 1);
                    break;
                case TableWidthUnit.Percentage:
                    Write("clftsWidth", 2);
                    Write("clwWidth", (int)(width.Value * 50));
                    break;
                case TableWidthUnit.Point:
                    Write("clftsWidth", 3);
                    Write("clwWidth", width.Value, LengthUnit.Point);
                    break;
            }

            // text direction
            switch(format.TextDirection)
            {
                // Only the two vertical text directions write a keyword; horizontal text writes
                // none.
                case TextDirection.TopToBottom:
                    Write("cltxtbrl");
                    break;
                case TextDirection.BottomToTop:
                    Write("cltxbtlr");
                    break;
            }

            // The same three alignments are written with the style prefix or the cell prefix; any
            // other value writes nothing.
            if (style)
            {
                switch (format.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        Write("tsvertalt");
                        break;
                    case VerticalAlignment.Center:
                        Write("tsvertalc");
                        break;
                    case VerticalAlignment.Bottom:
                        Write("tsvertalb");
                        break;
                }
            }
            else
            {
                switch (format.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        Write("clvertalt");
                        break;
                    case VerticalAlignment.Center:
                        Write("clvertalc");
                        break;
                    case VerticalAlignment.Bottom:
                        Write("clvertalb");
                        break;
                }
            }

            // no text wrapping
            if (!format.WrapText)
            {
                // No-wrap is written only when wrapping is off, with the style or cell keyword.
                if (style)
                    Write("tsnowrap");
                else
                    Write("clNoWrap");
            }

            // borders
            if (style)
            {
                // Table styles write every supported side whose inherited border is non-null,
                // including the inside lines and diagonals. A Nil border becomes \brdrnone so that
                // it overrides an inherited border.
                foreach (SingleBorderType type in format.Borders.SupportedBorderTypes)
                {
                    SingleBorder? border = format.Borders.GetInheritedBorder(type);
                    if (border == null)
                        continue;
                    switch (type)
                    {
                        case SingleBorderType.Top:
                            Write("tsbrdrt");
                            break;
                        case SingleBorderType.Bottom:
                            Write("tsbrdrb");
                            break;
                        case SingleBorderType.Left:
                            Write("tsbrdrl");
                            break;
                        case SingleBorderType.Right:
                            Write("tsbrdrr");
                            break;
                        case SingleBorderType.InsideHorizontal:
                            Write("tsbrdrh");
                            break;
                        case SingleBorderType.InsideVertical:
                            Write("tsbrdrv");
                            break;
                        case SingleBorderType.DiagonalUp:
                            Write("tsbrdrdgr");
                            break;
                        case SingleBorderType.DiagonalDown:
                            Write("tsbrdrdgl");
                            break;
                    }

                    if (border.Value.Style == BorderStyle.Nil)
                        Write("brdrnone");
                    else
                        WriteSingleBorder(border.Value);
                }
            }
            else
            {
                // Row definitions handle only the four outer sides and the two diagonals. Any
                // other type reaches the default branch, whose continue moves to the next border
                // type.
                foreach (SingleBorderType type in format.Borders.SupportedBorderTypes)
                {
                    switch (type)
                    {
                        case SingleBorderType.Top:
                            Write("clbrdrt");
                            break;
                        case SingleBorderType.Bottom:
                            Write("clbrdrb");
                            break;
                        case SingleBorderType.Left:
                            Write("clbrdrl");
                            break;
                        case SingleBorderType.Right:
                            Write("clbrdrr");
                            break;
                        case SingleBorderType.DiagonalUp:
                            Write("cldgll");
                            break;
                        case SingleBorderType.DiagonalDown:
                            Write("cldglu");
                            break;
                        default:
                            continue;
                    }

                    // Every handled side is written even when nothing is set. A missing or Nil
                    // border becomes \brdrnone, so each written cell has its sides stated
                    // explicitly.
                    SingleBorder? border = format.Borders.GetInheritedBorder(type);
                    if (border == null || border.Value.Style == BorderStyle.Nil)
                        Write("brdrnone");
                    else
                        WriteSingleBorder(border.Value);
                }
            }
        }

        /// <summary>
        /// Writes paragraph properties in a fixed order: style, borders, tabs, frame, alignment,
        /// spacing, then the flags at the end. It serves real paragraphs, the \defpap defaults,
        /// paragraph and table styles, and list levels. Space before and after, line spacing and
        /// widow control are written every time, with widow control as exactly one of \widctlpar or
        /// \nowidctlpar.
        /// </summary>
        private void WriteParagraphFormat(ParagraphFormat format)
        {
            // style
            if (format.Style != null)
                Write("s", _styles[format.Style]);

            // borders
            foreach (SingleBorderType type in format.Borders.SupportedBorderTypes)
            {
                // Null borders are skipped. Nil borders are still written, as \brdrnil through
                // WriteSingleBorder.
                SingleBorder? border = format.Borders.GetInheritedBorder(type);
                if (border == null)
                    continue;
                // Only five border types have a paragraph keyword; any other type writes its
                // border description with no side keyword before it.
                switch (type)
                {
                    case SingleBorderType.Top:
                        Write("brdrt");
                        break;
                    case SingleBorderType.Bottom:
                        Write("brdrb");
                        break;
                    case SingleBorderType.Left:
                        Write("brdrl");
                        break;
                    case SingleBorderType.Right:
                        Write("brdrr");
                        break;
                    case SingleBorderType.InsideHorizontal:
                        Write("brdrbtw");
                        break;
                }
                WriteSingleBorder(border.Value);
            }

            // tabs
            foreach (TabStop tab in format.Tabs.ToArray().Where(t => t.Alignment != TabStopAlignment.Clear))
            {
                // Clear tabs were filtered out above. A bar tab is written as \tb and its position
                // only, with no alignment or leader. Other tabs write their alignment (left writes
                // none) and leader before \tx, because \tx ends each tab definition.
                if (tab.Alignment == TabStopAlignment.Bar)
                    Write("tb", tab.Position, LengthUnit.Point);
                else
                {
                    switch (tab.Alignment)
                    {
                        case TabStopAlignment.Center:
                            Write("tqc");
                            break;
                        case TabStopAlignment.Decimal:
                            Write("tqdec");
                            break;
                        case TabStopAlignment.Right:
                            Write("tqr");
                            break;
                    }

                    switch(tab.Leader)
                    {
                        case TabCharacterLeader.Dot:
                            Write("tldot");
                            break;
                        case TabCharacterLeader.Hyphen:
                            Write("tlhyph");
                            break;
                        case TabCharacterLeader.Underscore:
                            Write("tlul");
                            break;
                    }

                    Write("tx", tab.Position, LengthUnit.Point);
                }
            }

            // frame properties
            if ((format.Resolving is Paragraph) && (format.Resolving as Paragraph).FrameFormat.IsFrame)
            {
                // Frame properties apply only to a Paragraph whose frame format is switched on.
                TextFrameFormat frm = (format.Resolving as Paragraph).FrameFormat;

                Padding pad = frm.DistanceFromText;
                // RTF has one horizontal and one vertical distance from text, so the larger of
                // each pair is used. For example, left 4 pt and right 9 pt give \dfrmtxtx180.
                Write("dfrmtxtx", Math.Max(pad.Left, pad.Right), LengthUnit.Point);
                Write("dfrmtxty", Math.Max(pad.Top, pad.Bottom), LengthUnit.Point);

                Write("absw", frm.Size.Width, LengthUnit.Point);
                // Math.Abs makes the sign depend only on the rule: at least 30 pt gives \absh600
                // and exact 30 pt gives \absh-600. Any other height rule writes no \absh.
                if (frm.HeightRule == HeightRule.AtLeast)
                    Write("absh", Math.Abs(frm.Size.Height), LengthUnit.Point);
                if (frm.HeightRule == HeightRule.Exact)
                    Write("absh", -Math.Abs(frm.Size.Height), LengthUnit.Point);

                // Only Normal and Margin drop caps write \dropcapt. \dropcapli is written in every
                // case, even when no drop cap is set.
                switch (frm.DropCapPosition)
                {
                    case DropCapPosition.Normal:
                        Write("dropcapt", 1);
                        break;
                    case DropCapPosition.Margin:
                        Write("dropcapt", 2);
                        break;
                }

                Write("dropcapli", frm.LinesToDrop);

                // Only margin and page anchors write a keyword.
                switch (frm.HorizontalPosition.RelativeTo)
                {
                    case HorizontalPositionAnchor.Margin:
                        Write("phmrg");
                        break;
                    case HorizontalPositionAnchor.Page:
                        Write("phpg");
                        break;
                }

                // Negative absolute offsets are written as a positive value under \posnegx, for
                // example -3 pt gives \posnegx60.
                if (frm.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
                {
                    if (frm.HorizontalPosition.Value < 0)
                        Write("posnegx", -frm.HorizontalPosition.Value, LengthUnit.Point);
                    else
                        Write("posx", frm.HorizontalPosition.Value, LengthUnit.Point);
                }
                else
                {
                    switch (frm.HorizontalPosition.PositionType)
                    {
                        case HorizontalPositionType.Center:
                            Write("posxc");
                            break;
                        case HorizontalPositionType.Inside:
                            Write("posxi");
                            break;
                        case HorizontalPositionType.Left:
                            Write("posxl");
                            break;
                        case HorizontalPositionType.Outside:
                            Write("posxo");
                            break;
                        case HorizontalPositionType.Right:
                            Write("posxr");
                            break;
                    }
                }

                // Only page and paragraph vertical anchors write a keyword.
                switch (frm.VerticalPosition.RelativeTo)
                {
                    case VerticalPositionAnchor.Page:
                        Write("pvpg");
                        break;
                    case VerticalPositionAnchor.Paragraph:
                        Write("pvpara");
                        break;
                }

                // Same sign rule as the horizontal frame offset.
                if (frm.VerticalPosition.PositionType == VerticalPositionType.Absolute)
                {
                    if (frm.VerticalPosition.Value < 0)
                        Write("posnegy", -frm.VerticalPosition.Value, LengthUnit.Point);
                    else
                        Write("posy", frm.VerticalPosition.Value, LengthUnit.Point);
                }
                else
                {
                    switch (frm.VerticalPosition.PositionType)
                    {
                        case VerticalPositionType.Bottom:
                            Write("posyb");
                            break;
                        case VerticalPositionType.Center:
                            Write("posyc");
                            break;
                        case VerticalPositionType.Inside:
                            Write("posyin");
                            break;
                        case VerticalPositionType.Outside:
                            Write("posyout");
                            break;
                        case VerticalPositionType.Top:
                            Write("posyt");
                            break;
                    }
                }
            }

            // alignment
            switch (format.Alignment)
            {
                // Left alignment and any value without a case write nothing.
                case HorizontalAlignment.Center:
                    Write("qc");
                    break;
                case HorizontalAlignment.Justify:
                    Write("qj");
                    break;
                case HorizontalAlignment.Right:
                    Write("qr");
                    break;
            }

            // background
            Color bc = format.BackgroundColor;
            // An empty colour writes nothing; auto maps to \cbpat0.
            if (!bc.IsEmpty)
                Write("cbpat", GetOrAddColor(bc));

            // keep lines together
            if (format.KeepLinesTogether)
                Write("keep");

            // keep with next
            if (format.KeepWithNext)
                Write("keepn");

            // first line indent
            double firstLineIndent = format.SpecialIndentation;
            // Zero indents are omitted. Non-zero values are written in twips with their sign, for
            // example 18 pt gives \fi360 and -18 pt gives \fi-360.
            if (firstLineIndent != 0)
                Write("fi", firstLineIndent, LengthUnit.Point);

            // left indent
            double leftIndent = format.LeftIndentation;
            if (leftIndent != 0)
                Write("li", leftIndent, LengthUnit.Point);

            // right indent
            double rightIndent = format.RightIndentation;
            if (rightIndent != 0)
                Write("ri", rightIndent, LengthUnit.Point);

            // space before
            double spaceBefore = format.SpaceBefore;
            // Written even when zero, unlike the indents, so an explicit zero still reaches the
            // output.
            Write("sb", spaceBefore, LengthUnit.Point);

            // space after
            double spaceAfter = format.SpaceAfter;
            Write("sa", spaceAfter, LengthUnit.Point);

            // line spacing
            if (format.BeforeAutospacing)
                Write("sbauto", 1);
            if (format.AfterAutospacing)
                Write("saauto", 1);
            // \slmult0 means \sl is an absolute length: positive for at least, negative for
            // exactly. For example, exactly 14 pt gives \sl-280\slmult0. Multiple spacing and
            // every other rule take the default branch, where the value counts lines scaled by
            // 240: 1.15 lines gives \sl276\slmult1.
            LineSpacingRule lsr = format.LineSpacingRule;
            double ls = format.LineSpacing;
            switch (lsr)
            {
                case LineSpacingRule.AtLeast:
                    Write("sl", ls, LengthUnit.Point);
                    Write("slmult", 0);
                    break;
                case LineSpacingRule.Exactly:
                    Write("sl", -ls, LengthUnit.Point);
                    Write("slmult", 0);
                    break;
                default:
                    Write("sl", (int)(ls * 240));
                    Write("slmult", 1);
                    break;
            }

            // mirror indents
            if (format.MirrorIndents)
                Write("indmirror");

            // don't add space between paragraph of the same style
            if (format.NoSpaceBetweenParagraphsOfSameStyle)
                Write("contextualspace");

            // outlineLvl
            OutlineLevel ol = format.OutlineLevel;
            // Body text writes nothing. Any other level is written as one less than the enum's
            // numeric value.
            if (ol != OutlineLevel.BodyText)
                Write("outlinelevel", (int)ol - 1);

            // page break before
            if (format.PageBreakBefore)
                Write("pagebb");

            // right to left
            if (format.RightToLeft)
                Write("rtlpar");

            // widow control
            if (format.WidowControl)
                Write("widctlpar");
            else
                Write("nowidctlpar");
        }

        /// <summary>
        /// With forceDirect true, used for style and default definitions, only directly set values
        /// are written, each with an explicit on or off. With forceDirect false, used for runs and
        /// paragraph marks, resolved values are written: toggles only when on, direction always as
        /// \rtlch or \ltrch, and size always. Colours, spacing, position, scripts, underline,
        /// border and language are written the same way in both modes. Subscript wins when both
        /// subscript and superscript are set.
        /// </summary>
        private void WriteCharacterFormat(CharacterFormat format, bool forceDirect)
        {
            // The style must be registered in _styles, or the indexer throws.
            if (format.Style != null)
                Write("cs", _styles[format.Style]);

            // font
            if (forceDirect)
            {
                // Nullable direct data: a property not set on this format writes nothing, so a
                // style can leave bold unspecified, or turn it off with \b0.
                CharacterFormatData data = format.GetDirectData();
                // The static string.Equals accepts nulls. If either the East Asian or the
                // high-ANSI font differs from the ASCII font, each gets its own \af after \dbch
                // and \hich, and \loch resets the font class before \f sets the ASCII font. Every
                // font named here is registered, so it appears in the font table.
                if (!string.Equals(data.FontNameASCII, data.FontNameEastAsian) ||
                    !string.Equals(data.FontNameASCII, data.FontNameHighANSI))
                {
                    Write("dbch");
                    if (!string.IsNullOrEmpty(data.FontNameEastAsian))
                        Write("af", GetOrAddFont(data.FontNameEastAsian));
                    Write("hich");
                    if (!string.IsNullOrEmpty(data.FontNameHighANSI))
                        Write("af", GetOrAddFont(data.FontNameHighANSI));
                    Write("loch");
                }

                if (!string.IsNullOrEmpty(data.FontNameASCII))
                    Write("f", GetOrAddFont(data.FontNameASCII));

                // bold
                if (data.Bold.HasValue)
                    Write("b", data.Bold.Value);

                // italic
                if (data.Italic.HasValue)
                    Write("i", data.Italic.Value);

                // all caps
                if (data.AllCaps.HasValue)
                    Write("caps", data.AllCaps.Value);

                // double strikethrough
                if (data.DoubleStrikethrough.HasValue)
                    Write("striked", data.DoubleStrikethrough.Value);

                // hidden
                if (data.Hidden.HasValue)
                    Write("v", data.Hidden.Value);

                // outline
                if (data.Outline.HasValue)
                    Write("outl", data.Outline.Value);

                // smallcaps
                if (data.SmallCaps.HasValue)
                    Write("scaps", data.SmallCaps.Value);

                // strikethrough
                if (data.Strikethrough.HasValue)
                    Write("strike", data.Strikethrough.Value);

                // text directionality
                if (data.RightToLeft.HasValue)
                {
                    // Direction is written only when set directly.
                    if (data.RightToLeft.Value)
                        Write("rtlch");
                    else
                        Write("ltrch");
                }

                // size
                if (data.Size.HasValue)
                    Write("fs", (int)(data.Size.Value * 2));
            }
            else
            {
                // Resolved font names, which may come from styles or defaults. The size is always
                // written in half-points and truncated: 10.5 pt gives \fs21 and 10.25 pt gives
                // \fs20.
                string fontNameASCII = format.FontName;
                string fontNameHighANSI = format.FontHighANSI;
                string fontNameEastAsian = format.FontEastAsian;

                // Same three-font rule as in the direct branch.
                if (!string.Equals(fontNameASCII, fontNameEastAsian) ||
                    !string.Equals(fontNameASCII, fontNameHighANSI))
                {
                    Write("dbch");
                    if (!string.IsNullOrEmpty(fontNameEastAsian))
                        Write("af", GetOrAddFont(fontNameEastAsian));
                    Write("hich");
                    if (!string.IsNullOrEmpty(fontNameHighANSI))
                        Write("af", GetOrAddFont(fontNameHighANSI));
                    Write("loch");
                }

                if (!string.IsNullOrEmpty(fontNameASCII))
                    Write("f", GetOrAddFont(fontNameASCII));

                // bold
                if (format.Bold)
                    Write("b");
                // italic
                if (format.Italic)
                    Write("i");
                // all caps
                if (format.AllCaps)
                    Write("caps");
                // double strikethrough
                if (format.DoubleStrikethrough)
                    Write("striked", 1);
                // hidden
                if (format.Hidden)
                    Write("v");
                // outline text
                if (format.Outline)
                    Write("outl");
                // small caps
                if (format.SmallCaps)
                    Write("scaps");
                // strikethrough
                if (format.Strikethrough)
                    Write("strike");
                // text directionality
                if (format.RightToLeft)
                    Write("rtlch");
                else
                    Write("ltrch");

                // size
                Write("fs", (int)(format.Size * 2));
            }

            // background color
            Color bc = format.BackgroundColor;
            // An empty colour writes nothing; an auto colour maps to index 0.
            if (!bc.IsEmpty)
                Write("chcbpat", GetOrAddColor(bc));

            // font color
            Color fc = format.FontColor;
            if (!fc.IsEmpty)
                Write("cf", GetOrAddColor(fc));

            // highlight color
            Color hc = format.HighlightColor;
            // The highlight colour's index is written both as \chcbpat and as \highlight. This
            // \chcbpat comes after any background written above.
            if (!hc.IsEmpty)
            {
                int hcindex = GetOrAddColor(hc);
                Write("chcbpat", hcindex);
                Write("highlight", hcindex);
            }

            // kerning
            double kerning = format.Kerning;
            // Kerning is written in half-points: a 12 pt threshold gives \kerning24.
            if (kerning != 0)
                Write("kerning", (int)(kerning * 2));

            // position
            double position = format.Position;
            if (position > 0)
                Write("up", (int)(position * 2));
            else if (position < 0)
                Write("dn", (int)(-position * 2));

            // scaling
            int scaling = format.Scaling;
            // 100 is the unscaled default and is omitted.
            if (scaling != 100)
                Write("charscalex", scaling);

            // spacing
            double spacing = format.Spacing;
            // The same spacing is written twice, in quarter-points and in twips. For example, 1.5
            // pt gives \expnd6 and \expndtw30, and -0.5 pt gives \expnd-2 and \expndtw-10.
            if (spacing != 0)
            {
                Write("expnd", (int)(spacing * 4));
                Write("expndtw", spacing, LengthUnit.Point);
            }

            // subscript
            if (format.Subscript)
                Write("sub");
            // superscript
            else if (format.Superscript)
                Write("super");

            // underline
            switch (format.UnderlineStyle)
            {
                // Only the listed underline types write a keyword; any other value, including
                // none, writes nothing.
                case UnderlineType.Single:
                    Write("ul");
                    break;
                case UnderlineType.Double:
                    Write("uldb");
                    break;
                case UnderlineType.Dotted:
                    Write("uld");
                    break;
                case UnderlineType.Dashed:
                    Write("uldash");
                    break;
                case UnderlineType.DotDash:
                    Write("uldashd");
                    break;
                case UnderlineType.DotDotDash:
                    Write("uldashdd");
                    break;
                case UnderlineType.Wave:
                    Write("ulwave");
                    break;
                case UnderlineType.DoubleWave:
                    Write("ululdbwave");
                    break;
                case UnderlineType.UnderlineNonSpaceCharactersOnly:
                    Write("ulw");
                    break;
            }

            // underline color
            Color uc = format.UnderlineColor;
            // The underline colour is written only when set; auto maps to 0.
            if (!uc.IsEmpty)
                Write("ulc", GetOrAddColor(uc));

            // border
            SingleBorder border = format.Border;
            // A border is written only when its style is neither None nor Nil, and \chbrdr must
            // precede its description.
            if (border.Style != BorderStyle.None && border.Style != BorderStyle.Nil)
            {
                Write("chbrdr");
                WriteSingleBorder(border);
            }

            // language
            var language = format.Language;
            // Written only when a language is set, as its numeric LCID.
            if (language != null)
                Write("lang", language.LCID);
        }

        /// <summary>
        /// Writes the form field description group. WriteInlines calls it inside the field
        /// instruction group, after the instruction text and before any remaining instruction
        /// inlines.
        /// </summary>
        private void WriteFormFieldData(Field field)
        {
            FormFieldData data = field.FormData;

            Write7('{');

            Write("*");
            Write("formfield");
            {
                Write7('{');

                // The type code comes from the data's runtime type: 1 for a check box, 2 for a
                // drop-down, 0 for anything else. The else-branch below casts anything else to
                // FormTextData.
                Write("fftype", 
                    (data is FormCheckBoxData) ? 1 : 
                    (data is FormDropDownData) ? 2 : 0);

                // Flags are written only when they differ from the reader's default: protected
                // when disabled, recalculate on exit, and own help or status text when the text is
                // not automatic.
                if (!data.Enabled)
                    Write("ffprot", 1);

                if (data.CalculateOnExit)
                    Write("ffrecalc", 1);

                if (!data.IsHelpTextAutoEntry)
                    Write("ffownhelp");

                if (!data.IsStatusTextAutoEntry)
                    Write("ffownstat");

                {
                    // The name group is always written. An empty name gives a group with only its
                    // keyword, and a null name throws in WriteText.
                    Write7('{');

                    Write("*");
                    Write("ffname");
                    WriteText(data.Name);

                    Write7('}');
                }

                // Help, status and macro texts each get a group only when non-empty.
                if (!string.IsNullOrEmpty(data.HelpText))
                {
                    Write7('{');

                    Write("*");
                    Write("ffhelptext");
                    WriteText(data.HelpText);

                    Write7('}');
                }

                if (!string.IsNullOrEmpty(data.StatusText))
                {
                    Write7('{');

                    Write("*");
                    Write("ffstattext");
                    WriteText(data.StatusText);

                    Write7('}');
                }

                if (!string.IsNullOrEmpty(data.EntryMacro))
                {
                    Write7('{');

                    Write("*");
                    Write("ffentrymcr");
                    WriteText(data.EntryMacro);

                    Write7('}');
                }

                if (!string.IsNullOrEmpty(data.ExitMacro))
                {
                    Write7('{');

                    Write("*");
                    Write("ffexitmcr");
                    WriteText(data.ExitMacro);

                    Write7('}');
                }

                if (data is FormCheckBoxData)
                {
                    FormCheckBoxData formData = (FormCheckBoxData)data;

                    // The check-box size in half-points falls back to the field's own character
                    // size, for example 10 pt gives \ffhps20.
                    if (formData.Size != null)
                        Write("ffhps", (int)(formData.Size.Value * 2));
                    else
                        Write("ffhps", (int)(field.CharacterFormat.Size * 2));
                    Write("ffres", 25);
                    Write("ffdefres", formData.ValueOrDefault);
                }
                else if (data is FormDropDownData)
                {
                    FormDropDownData formData = (FormDropDownData)data;

                    // One \*\ffl group per item in list order; that order defines the indexes used
                    // by \ffdefres and \ffres below.
                    foreach (string item in formData.Items)
                    {
                        Write7('{');

                        Write("*");
                        Write("ffl");
                        WriteText(item);

                        Write7('}');
                    }

                    // A default index of 0 is omitted, and the selected index is written only when
                    // it has a value.
                    if (formData.DefaultItemIndex > 0)
                        Write("ffdefres", formData.DefaultItemIndex);
                    if (formData.SelectedItemIndex != null)
                        Write("ffres", formData.SelectedItemIndex.Value);
                }
                else
                {
                    FormTextData formData = (FormTextData)data;

                    // int.MaxValue means no length limit, so it writes no \ffmaxlen.
                    if (formData.MaximumLength != int.MaxValue)
                        Write("ffmaxlen", formData.MaximumLength);
                    Write("fftypetxt", (int)formData.TextType);

                    {
                        // The default-text and format groups are written even when empty;
                        // WriteText returns at once on an empty string.
                        Write7('{');

                        Write("*");
                        Write("ffdeftext");
                        WriteText(formData.DefaultValue);

                        Write7('}');
                    }

                    {
                        Write7('{');

                        Write("*");
                        Write("ffformat");
                        WriteText(formData.ValueFormat);

                        Write7('}');
                    }
                }

                Write7('}');
            }

            Write7('}');
        }

        /// <summary>
        /// Each shape property is a group {\sp{\sn name}{\sv value}}. For example, ("fLine", 1)
        /// gives {\sp{\sn fLine}{\sv 1}}. Name and value go through WriteText, which writes the
        /// space after \sn or \sv and escapes the text.
        /// </summary>
        private void WriteShapeProperty(string name, int value)
        {
            Write7('{');

            Write("sp");

            {
                Write7('{');
                Write("sn");
                WriteText(name);
                Write7('}');
            }

            {
                Write7('{');
                Write("sv");
                WriteText(value.ToString());
                Write7('}');
            }

            Write7('}');
        }

        /// <summary>
        /// A boolean is stored as the text "1" or "0".
        /// </summary>
        private void WriteShapeProperty(string name, bool value)
        {
            Write7('{');

            Write("sp");

            {
                Write7('{');
                Write("sn");
                WriteText(name);
                Write7('}');
            }

            {
                Write7('{');
                Write("sv");
                WriteText(value ? "1" : "0");
                Write7('}');
            }

            Write7('}');
        }

        /// <summary>
        /// Empty or auto colours are replaced by the caller's fallback. The colour is then packed
        /// as R + G·256 + B·65536 and written as decimal: (255, 128, 0) gives 255 + 32768 = 33023,
        /// and pure blue gives 16711680.
        /// </summary>
        private void WriteShapeProperty(string name, Color value, Color emptyOrAuto)
        {
            Write7('{');

            Write("sp");

            {
                Write7('{');
                Write("sn");
                WriteText(name);
                Write7('}');
            }

            {
                Write7('{');
                Write("sv");
                value = (value.IsEmpty || value.IsAuto) ? emptyOrAuto : value;
                int rgb = value.R + (value.G << 8) + (value.B << 16);
                WriteText(rgb.ToString());
                Write7('}');
            }

            Write7('}');
        }

        /// <summary>
        /// The string is written through WriteText, so it is escaped; a null value throws.
        /// </summary>
        private void WriteShapeProperty(string name, string value)
        {
            Write7('{');

            Write("sp");

            {
                Write7('{');
                Write("sn");
                WriteText(name);
                Write7('}');
            }

            {
                Write7('{');
                Write("sv");
                WriteText(value.ToCharArray());
                Write7('}');
            }

            Write7('}');
        }

        /// <summary>
        /// The property value holds a complete {\pict …} group built by WriteImageData. The space
        /// after \sv keeps the brace from touching the control word.
        /// </summary>
        private void WriteShapeProperty(string name, ImageData value, Drawing.Size size)
        {
            Write7('{');

            Write("sp");

            {
                Write7('{');
                Write("sn");
                WriteText(name);
                Write7('}');
            }

            {
                Write7('{');
                Write("sv");

                Write7(' ');
                Write7('{');
                Write("pict");
                WriteImageData(value, size);
                Write7('}');

                Write7('}');
            }

            Write7('}');
        }

        /// <summary>
        /// Nested blocks are written at body level, with no table-style data and no forced final
        /// \par.
        /// </summary>
        private void WriteShapeProperty(string name, BlockCollection bc)
        {
            Write7('{');

            Write("sp");

            {
                Write7('{');
                Write("sn");
                WriteText(name);
                Write7('}');
            }

            {
                Write7('{');
                Write("sv");
                WriteBlocks(bc, 0, null, 0, null, false);
                Write7('}');
            }

            Write7('}');
        }
        
        /// <summary>
        /// Decodes the image with System.Drawing and re-encodes it as PNG into a new MemoryStream.
        /// The decoded image is disposed; the input stream is not. The caller reads the result with
        /// ToArray, which ignores the stream position.
        /// </summary>
        private System.IO.MemoryStream ConvertToPng(System.IO.Stream imageStream)
        {
            using (var img = System.Drawing.Image.FromStream(imageStream))
            {
                var ms = new System.IO.MemoryStream();

                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

                return ms;
            }
        }

        /// <summary>
        /// Writes the display size, a format keyword, a space, then the whole image as hex. The
        /// goal size is in twips: 72 × 36 pt gives \picwgoal1440\pichgoal720. Any format without
        /// its own case is converted to PNG first.
        /// </summary>
        private void WriteImageData(ImageData blip, Drawing.Size size)
        {
            Write("picwgoal", (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Twip));
            Write("pichgoal", (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Twip));
            var ms = blip.GetStream();
            switch (blip.Format)
            {
                case PictureFormat.Emf:
                    Write("emfblip");
                    break;
                case PictureFormat.Jpeg:
                    Write("jpegblip");
                    break;
                case PictureFormat.Png:
                    Write("pngblip");
                    break;
                case PictureFormat.Wmf:
                    // WMF is marked with \wmetafile and a parameter of 1 instead of a blip
                    // keyword.
                    Write("wmetafile", 1);
                    break;
                default:
                    try
                    {
                        ms = ConvertToPng(ms);
                        Write("pngblip");
                    }
                    catch {}
                    break;
            }
            // WriteHexData writes no delimiter, so this space ends the last keyword before the
            // data.
            Write7(' ');
            WriteHexData(ms.ToArray());
        }

        /// <summary>
        /// Writes the outline as shape properties: fLine 1 first, then dashing and cap style. Dash
        /// and cap styles without a case write no property.
        /// </summary>
        private void WritePen(Drawing.Pen pen)
        {
            WriteShapeProperty("fLine", 1);
            switch (pen.DashStyle)
            {
                case Drawing.LineDashStyle.Solid:
                    WriteShapeProperty("lineDashing", 0);
                    break;
                case Drawing.LineDashStyle.Dash:
                    WriteShapeProperty("lineDashing", 1);
                    break;
                case Drawing.LineDashStyle.Dot:
                    WriteShapeProperty("lineDashing", 2);
                    break;
                case Drawing.LineDashStyle.DashDot:
                    WriteShapeProperty("lineDashing", 3);
                    break;
                case Drawing.LineDashStyle.DashDotDot:
                    WriteShapeProperty("lineDashing", 4);
                    break;
            }
            switch (pen.CapStyle)
            {
                case Drawing.LineCapStyle.Round:
                    WriteShapeProperty("lineEndCapStyle", 0);
                    break;
                case Drawing.LineCapStyle.Square:
                    WriteShapeProperty("lineEndCapStyle", 1);
                    break;
                case Drawing.LineCapStyle.Flat:
                    WriteShapeProperty("lineEndCapStyle", 2);
                    break;
            }
            // A 0.75 pt width is omitted. Any other width is written in EMU, where 1 pt is 12700,
            // so 2.25 pt gives 28575.
            if (pen.Width != 0.75)
                WriteShapeProperty("lineWidth", (int)LengthUnitConverter.Convert(pen.Width, LengthUnit.Point, LengthUnit.Emu));
            // A solid pen with a colour writes lineType 0 and its colour, with auto falling back
            // to black. A picture brush writes only lineType 3, with no image. Any other fill
            // writes neither.
            if (pen.Fill is Drawing.SolidColorBrush && 
                ((pen.Fill as Drawing.SolidColorBrush).Color.IsEmpty == false))
            {
                WriteShapeProperty("lineType", 0);
                WriteShapeProperty("lineColor", (pen.Fill as Drawing.SolidColorBrush).Color, Color.Black);
            }
            else if (pen.Fill is Drawing.PictureFillBrush)
            {
                WriteShapeProperty("lineType", 3);
            }
            
        }

        /// <summary>
        /// Writes fFilled 1, then the fill. A solid colour writes fillType 0 and its colour, with
        /// auto falling back to white. A picture brush writes fillType 3 and embeds its image at
        /// the image's physical size. Any other brush adds nothing after fFilled.
        /// </summary>
        private void WriteBrush(Drawing.Brush brush)
        {
            WriteShapeProperty("fFilled", 1);
            if (brush is Drawing.SolidColorBrush && 
                ((brush as Drawing.SolidColorBrush).Color.IsEmpty == false))
            {
                WriteShapeProperty("fillType", 0);
                WriteShapeProperty("fillColor", (brush as Drawing.SolidColorBrush).Color, Color.White);
            }
            else if (brush is Drawing.PictureFillBrush)
            {
                var pb = brush as Drawing.PictureFillBrush;
                WriteShapeProperty("fillType", 3);
                WriteShapeProperty("fillBlip", pb.ImageData, pb.ImageData.GetPhysicalSize());
            }
        }

        /// <summary>
        /// Writes a shape or group as {\shp…} or {\shpgrp…} holding one {\*\shpinst…} group:
        /// bounds, layout properties, then either the child shapes (for a group) or the geometry,
        /// line, fill and text. Groups recurse, so child shapes end up nested inside their parent's
        /// \shpinst group.
        /// </summary>
        private void WriteShape(Drawing.ShapeBase sb)
        {
            Write7('{');

            if (sb is Drawing.ShapeGroup)
                Write("shpgrp");
            else
                Write("shp");

            {
                Write7('{');

                Write("*");
                Write("shpinst");

                Drawing.Point pos;
                // A top-level floating shape takes only absolute offsets; a relative placement
                // leaves 0 here and is expressed by posh or posv below. A top-level inline shape
                // sits at (0, 0). A child shape must have a GroupLayout, because the as-cast
                // result is dereferenced at once.
                if (sb.IsTopLevel)
                {
                    if (sb.Layout is Drawing.FloatingLayout)
                    {
                        var fl = (Drawing.FloatingLayout)sb.Layout;
                        double posx = (fl.HorizontalPosition.PositionType == HorizontalPositionType.Absolute) ? fl.HorizontalPosition.Value : 0.0;
                        double posy = (fl.VerticalPosition.PositionType == VerticalPositionType.Absolute) ? fl.VerticalPosition.Value : 0.0;
                        pos = new Drawing.Point(posx, posy);
                    }
                    else
                        pos = new Drawing.Point(0, 0);
                }
                else
                    pos = (sb.Layout as Drawing.GroupLayout).Position;
                var size = sb.Layout.Size;
                Drawing.Size rsize;
                Drawing.Point rpos;
                // Rotations in [45, 135) or [225, 315) store swapped width and height around the
                // same centre. For example, a 100 × 40 pt shape at (0, 0) rotated 90° gets size 40
                // × 100 and origin (0 + 50 − 20, 0 + 20 − 50) = (30, −30). Any other angle keeps
                // the original bounds.
                if ((sb.Rotation >= 45 && sb.Rotation < 135) || (sb.Rotation >= 225 && sb.Rotation < 315))
                {
                    rsize = new Drawing.Size(size.Height, size.Width);
                    rpos = new Drawing.Point(pos.X + size.Width / 2 - size.Height / 2, 
                                             pos.Y + size.Height / 2 - size.Width / 2);
                }
                else
                {
                    rsize = size;
                    rpos = pos;
                }

                // Top-level bounds are written as left, top, right and bottom in twips. Continuing
                // the rotated example: \shpleft600\shptop-600\shpright1400\shpbottom1400.
                if (sb.IsTopLevel)
                {
                    Write("shpleft", (int)LengthUnitConverter.Convert(rpos.X, LengthUnit.Point, LengthUnit.Twip));
                    Write("shptop", (int)LengthUnitConverter.Convert(rpos.Y, LengthUnit.Point, LengthUnit.Twip));
                    Write("shpright", (int)LengthUnitConverter.Convert(rpos.X + rsize.Width, LengthUnit.Point, LengthUnit.Twip));
                    Write("shpbottom", (int)LengthUnitConverter.Convert(rpos.Y + rsize.Height, LengthUnit.Point, LengthUnit.Twip));

                    if (sb.Layout is Drawing.FloatingLayout)
                    {
                        var fl = (Drawing.FloatingLayout)sb.Layout;
                        // Anchor keywords for page, margin and column; \shpbxignore is then
                        // written after any of them.
                        switch (fl.HorizontalPosition.RelativeTo)
                        {
                            case HorizontalPositionAnchor.Page:
                                Write("shpbxpage");
                                break;
                            case HorizontalPositionAnchor.Margin:
                                Write("shpbxmargin");
                                break;
                            case HorizontalPositionAnchor.Column:
                                Write("shpbxcolumn");
                                break;
                        }
                        Write("shpbxignore");
                        
                        // Vertical anchors for page, margin and paragraph, followed by
                        // \shpbyignore.
                        switch (fl.VerticalPosition.RelativeTo)
                        {
                            case VerticalPositionAnchor.Page:
                                Write("shpbypage");
                                break;
                            case VerticalPositionAnchor.Margin:
                                Write("shpbymargin");
                                break;
                            case VerticalPositionAnchor.Paragraph:
                                Write("shpbypara");
                                break;
                        }
                        Write("shpbyignore");

                        // Wrapping codes: top-and-bottom 1, square 2, tight 4, through 5. Square
                        // and tight also write the wrap side as \shpwrk 0–3. Behind and in front
                        // of text both map to 3; behind is told apart later by the fBehindDocument
                        // property.
                        switch (fl.WrappingStyle)
                        {
                            case Drawing.WrappingStyle.TopAndBottom:
                                Write("shpwr", 1);
                                break;
                            case Drawing.WrappingStyle.Square:
                            case Drawing.WrappingStyle.Tight:
                                if (fl.WrappingStyle == Drawing.WrappingStyle.Square)
                                    Write("shpwr", 2);
                                else
                                    Write("shpwr", 4);
                                switch (fl.WrapSide)
                                {
                                    case Drawing.WrapSide.Both:
                                        Write("shpwrk", 0);
                                        break;
                                    case Drawing.WrapSide.Left:
                                        Write("shpwrk", 1);
                                        break;
                                    case Drawing.WrapSide.Right:
                                        Write("shpwrk", 2);
                                        break;
                                    case Drawing.WrapSide.Largest:
                                        Write("shpwrk", 3);
                                        break;
                                }
                                break;
                            case Drawing.WrappingStyle.Through:
                                Write("shpwr", 5);
                                break;
                            case Drawing.WrappingStyle.BehindText:
                            case Drawing.WrappingStyle.InFrontOfText:
                                Write("shpwr", 3);
                                break;
                        }
                        // The z-order is written as it stands.
                        Write("shpz", fl.ZOrder);

                        // advanced layout
                        if (fl.HorizontalPosition.PositionType != HorizontalPositionType.Absolute)
                            WriteShapeProperty("posh", (int)fl.HorizontalPosition.PositionType);
                        // Advanced layout properties are written as the enum's numeric value, each
                        // only when it differs from what the code treats as the default: absolute
                        // placement, column anchor, paragraph anchor.
                        if (fl.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Column)
                            WriteShapeProperty("posrelh", (int)fl.HorizontalPosition.RelativeTo);
                        if (fl.VerticalPosition.PositionType != VerticalPositionType.Absolute)
                            WriteShapeProperty("posv", (int)fl.VerticalPosition.PositionType);
                        if (fl.VerticalPosition.RelativeTo != VerticalPositionAnchor.Paragraph)
                            WriteShapeProperty("posrelv", (int)fl.VerticalPosition.RelativeTo);
                        // Only behind-text wrapping sets this flag; in-front-of-text shares shpwr
                        // 3 and stays unflagged.
                        if (fl.WrappingStyle == Drawing.WrappingStyle.BehindText)
                            WriteShapeProperty("fBehindDocument", true);
                        WriteShapeProperty("fLayoutInCell", fl.LayoutInCell);
                        WriteShapeProperty("fAllowOverlap", fl.AllowOverlap);
                        WriteShapeProperty("fLockAspectRatio", fl.AspectRatioLocked);
                        // Left and right wrap distances are omitted when equal to 114305 EMU
                        // expressed in points; top and bottom are omitted when zero. Written
                        // values are converted from points to EMU.
                        if (fl.DistanceFromText.Left != LengthUnitConverter.ToPoint(114305, LengthUnit.Emu))
                            WriteShapeProperty("dxWrapDistLeft", (int)LengthUnitConverter.Convert(fl.DistanceFromText.Left, LengthUnit.Point, LengthUnit.Emu));
                        if (fl.DistanceFromText.Top != 0)
                            WriteShapeProperty("dyWrapDistTop", (int)LengthUnitConverter.Convert(fl.DistanceFromText.Top, LengthUnit.Point, LengthUnit.Emu));
                        if (fl.DistanceFromText.Right != LengthUnitConverter.ToPoint(114305, LengthUnit.Emu))
                            WriteShapeProperty("dxWrapDistRight", (int)LengthUnitConverter.Convert(fl.DistanceFromText.Right, LengthUnit.Point, LengthUnit.Emu));
                        if (fl.DistanceFromText.Bottom != 0)
                            WriteShapeProperty("dyWrapDistBottom", (int)LengthUnitConverter.Convert(fl.DistanceFromText.Bottom, LengthUnit.Point, LengthUnit.Emu));
                    }
                    // Flip flags are taken from the flag set. The rotation is fixed-point with
                    // 65536 units per degree: 90° gives 5898240 and 30.5° gives 1998848.
                    WriteShapeProperty("fFlipH", (sb.FlipOrientation & Drawing.FlipOrientation.Horizontal) == Drawing.FlipOrientation.Horizontal);
                    WriteShapeProperty("fFlipV", (sb.FlipOrientation & Drawing.FlipOrientation.Vertical) == Drawing.FlipOrientation.Vertical);
                    WriteShapeProperty("rotation", (int)(sb.Rotation * 65536.0));
                }
                else
                {
                    // Child bounds go into rel… properties in twips, measured in the parent
                    // group's coordinate space.
                    WriteShapeProperty("relLeft", (int)LengthUnitConverter.Convert(rpos.X, LengthUnit.Point, LengthUnit.Twip));
                    WriteShapeProperty("relTop", (int)LengthUnitConverter.Convert(rpos.Y, LengthUnit.Point, LengthUnit.Twip));
                    WriteShapeProperty("relRight", (int)LengthUnitConverter.Convert(rpos.X + rsize.Width, LengthUnit.Point, LengthUnit.Twip));
                    WriteShapeProperty("relBottom", (int)LengthUnitConverter.Convert(rpos.Y + rsize.Height, LengthUnit.Point, LengthUnit.Twip));
                    WriteShapeProperty("fRelFlipH", (sb.FlipOrientation & Drawing.FlipOrientation.Horizontal) == Drawing.FlipOrientation.Horizontal);
                    WriteShapeProperty("fRelFlipV", (sb.FlipOrientation & Drawing.FlipOrientation.Vertical) == Drawing.FlipOrientation.Vertical);
                    WriteShapeProperty("rotation", (int)(sb.Rotation * 65536.0));
                }

                // The group's coordinate space runs from 0, 0 to its ChildSize in twips, and each
                // child is written recursively inside this \shpinst group.
                if (sb is Drawing.ShapeGroup)
                {
                    var gr = (Drawing.ShapeGroup)sb;
                    WriteShapeProperty("groupLeft", 0);
                    WriteShapeProperty("groupTop", 0);
                    WriteShapeProperty("groupRight", (int)LengthUnitConverter.Convert(gr.ChildSize.Width, LengthUnit.Point, LengthUnit.Twip));
                    WriteShapeProperty("groupBottom", (int)LengthUnitConverter.Convert(gr.ChildSize.Height, LengthUnit.Point, LengthUnit.Twip));
                    foreach (Drawing.ShapeBase child in gr.ChildShapes)
                    {
                        WriteShape(child);
                    }
                }
                else
                {
                    var sh = (Drawing.Shape)sb;

                    // Pictures write the fixed shape type 75 and embed their image at the rotated
                    // size rsize.
                    if (sh is Drawing.Picture)
                    {
                        var sp = (Drawing.Picture)sh;
                        WriteShapeProperty("shapeType", 75);
                        WriteShapeProperty("pib", sp.ImageData, rsize);
                    }
                    else if (sh.Geometry.IsPreset)
                    {
                        // A preset figure's shape type is its enum value plus one.
                        WriteShapeProperty("shapeType", (int)(sh.Geometry as Drawing.PresetGeometry).Figure + 1);
                    }
                        else
                        {
                            // Custom geometry writes shape type 0 and then describes the paths. A
                            // geometry with no paths writes no vertices or segments.
                            WriteShapeProperty("shapeType", 0);
                            var geo = (Drawing.CustomGeometry)sh.Geometry;
                            if (geo.Count > 0)
                            {
                                // The first path's size sets the coordinate range, in EMU. Paths
                                // are written in order until the first one whose size differs;
                                // that one and all after it are skipped.
                                Drawing.Size path_size = geo[0].Size;
                                WriteShapeProperty("geoLeft", 0);
                                WriteShapeProperty("geoTop", 0);
                                WriteShapeProperty("geoRight", (int)LengthUnitConverter.Convert(path_size.Width, LengthUnit.Point, LengthUnit.Emu));
                                WriteShapeProperty("geoBottom", (int)LengthUnitConverter.Convert(path_size.Height, LengthUnit.Point, LengthUnit.Emu));
                                // sbv collects ";(x,y)" vertex texts and sbsi ";code" segment
                                // texts. v and si count them for the prefixes written at the end.
                                System.Text.StringBuilder sbv = new System.Text.StringBuilder(),      // verticies
                                    sbsi = new System.Text.StringBuilder();         // segmentinfo
                                int v = 0,                                          // count of vertices
                                    si = 0;                                         // count of segments
                                foreach (Drawing.CustomPath path in geo)
                                {
                                    if (path.Size != path_size)
                                        break;
                                    foreach (Drawing.PathElement pathEl in path)
                                    {
                                        switch (pathEl.ElementType)
                                        {
                                            // Close adds a segment code and no vertex.
                                            case Drawing.PathElementType.Close:
                                                sbsi.Append(";24577");      // :end (with fill)
                                                si++;
                                                break;
                                            case Drawing.PathElementType.MoveTo:
                                                {
                                                    // Move-to and line-to each add one vertex in EMU and
                                                    // one segment code.
                                                    Drawing.PathMoveTo mp = (Drawing.PathMoveTo)pathEl;
                                                    sbv.Append(string.Format(";({0},{1})", 
                                                        (int)LengthUnitConverter.Convert(mp.Point.X, LengthUnit.Point, LengthUnit.Emu),
                                                        (int)LengthUnitConverter.Convert(mp.Point.Y, LengthUnit.Point, LengthUnit.Emu)));
                                                    sbsi.Append(";16384");  // :moveto (with fill)
                                                    v++;
                                                    si++;
                                                }
                                                break;
                                            case Drawing.PathElementType.LineTo:
                                                {
                                                    Drawing.PathLineTo lp = (Drawing.PathLineTo)pathEl;
                                                    sbv.Append(string.Format(";({0},{1})", 
                                                        (int)LengthUnitConverter.Convert(lp.Point.X, LengthUnit.Point, LengthUnit.Emu),
                                                        (int)LengthUnitConverter.Convert(lp.Point.Y, LengthUnit.Point, LengthUnit.Emu)));;
                                                    sbsi.Append(";1");  // :lineto
                                                    v++;
                                                    si++;
                                                }
                                                break;
                                            case Drawing.PathElementType.CubicBezierTo:
                                                {
                                                    // A cubic Bézier adds three vertices (two control
                                                    // points and the end point) and one segment code.
                                                    Drawing.PathCubicBezierTo bp = (Drawing.PathCubicBezierTo)pathEl;
                                                    sbv.Append(string.Format(";({0},{1})", 
                                                        (int)LengthUnitConverter.Convert(bp.ControlPoint1.X, LengthUnit.Point, LengthUnit.Emu),
                                                        (int)LengthUnitConverter.Convert(bp.ControlPoint1.Y, LengthUnit.Point, LengthUnit.Emu)));
                                                    sbv.Append(string.Format(";({0},{1})", 
                                                        (int)LengthUnitConverter.Convert(bp.ControlPoint2.X, LengthUnit.Point, LengthUnit.Emu),
                                                        (int)LengthUnitConverter.Convert(bp.ControlPoint2.Y, LengthUnit.Point, LengthUnit.Emu)));
                                                    sbv.Append(string.Format(";({0},{1})", 
                                                        (int)LengthUnitConverter.Convert(bp.EndPoint.X, LengthUnit.Point, LengthUnit.Emu),
                                                        (int)LengthUnitConverter.Convert(bp.EndPoint.Y, LengthUnit.Point, LengthUnit.Emu)));
                                                    sbsi.Append(";8193");   // :curveto
                                                    v += 3;
                                                    si++;
                                                }
                                                break;
                                        }
                                    }
                                    // Every written path ends with an end segment, even one with
                                    // no elements.
                                    sbsi.Append(";32768");  // :end
                                    si++;
                                }
                                // For example, one 10 × 10 pt path of move-to (0,0), line-to
                                // (10,0), line-to (10,10) and close gives
                                // "8;3;(0,0);(127000,0);(127000,127000)" and
                                // "2;5;16384;1;1;24577;32768".
                                WriteShapeProperty("pVerticies", string.Format("8;{0}{1}", v, sbv.ToString()));
                                WriteShapeProperty("pSegmentInfo", string.Format("2;{0}{1}", si, sbsi.ToString()));
                            }
                        }

                    // An empty outline fill or shape fill turns that part off explicitly;
                    // otherwise the pen or brush writer adds the details.
                    if (sh.Outline.Fill.IsEmpty)
                        WriteShapeProperty("fLine", 0);
                    else
                        WritePen(sh.Outline);

                    if (sh.Fill.IsEmpty)
                        WriteShapeProperty("fFilled", 0);
                    else
                        WriteBrush(sh.Fill);

                    switch (sh.Text.AutoFit)
                    {
                        case Drawing.ShapeAutoFit.FitTextToShape:
                            WriteShapeProperty("fFitTextToShape", true);
                            break;
                        case Drawing.ShapeAutoFit.FitShapeToText:
                            WriteShapeProperty("fFitShapeToText", true);
                            break;
                    }
                    // Text margins of 7.2 pt left and right and 3.6 pt top and bottom are omitted.
                    // Other values are written in EMU, so 0 pt is written as 0.
                    if (sh.Text.Margins.Left != 7.2)
                        WriteShapeProperty("dxTextLeft", (int)LengthUnitConverter.Convert(sh.Text.Margins.Left, LengthUnit.Point, LengthUnit.Emu));
                    if (sh.Text.Margins.Top != 3.6)
                        WriteShapeProperty("dyTextTop", (int)LengthUnitConverter.Convert(sh.Text.Margins.Top, LengthUnit.Point, LengthUnit.Emu));
                    if (sh.Text.Margins.Right != 7.2)
                        WriteShapeProperty("dxTextRight", (int)LengthUnitConverter.Convert(sh.Text.Margins.Right, LengthUnit.Point, LengthUnit.Emu));
                    if (sh.Text.Margins.Bottom != 3.6)
                        WriteShapeProperty("dyTextBottom", (int)LengthUnitConverter.Convert(sh.Text.Margins.Bottom, LengthUnit.Point, LengthUnit.Emu));

                    // Non-wrapping text is written as WrapText 2; wrapping text writes nothing.
                    if(!sh.Text.WrapText)
                        WriteShapeProperty("WrapText", 2);

                    if (sh.Text.RotateWithShape)
                        WriteShapeProperty("fRotateText", true);

                    // Only the two vertical text flows write a property.
                    switch(sh.Text.TextDirection)
                    {
                        case TextDirection.TopToBottom:
                            WriteShapeProperty("txflTextFlow", 3);
                            break;
                        case TextDirection.BottomToTop:
                            WriteShapeProperty("txflTextFlow", 2);
                            break;
                    }

                    // Unrotated text is written as a {\shptxt …} group of normal blocks. Rotated
                    // text is written as gtext properties instead, and its shapeType 136 comes
                    // after the shapeType written above.
                    if (sh.Text.Blocks.Count > 0)
                    {
                        if (sh.Rotation == 0)
                        {
                            Write7('{');
                            Write("shptxt");
                            WriteBlocks(sh.Text.Blocks, 0, null, 0, null, false);
                            Write7('}');
                        }
                        else
                        {
                            WriteShapeProperty("gtextUNICODE", sh.Text.Blocks);
                            WriteShapeProperty("gtextFStretch", true);
                            WriteShapeProperty("fGtext", true);
                            WriteShapeProperty("shapeType", 136);
                            // The first run in the text supplies the size and font. When the shape
                            // has no fill of its own, that run's font colour becomes the fill,
                            // with auto falling back to white. With no run at all, only the gtext
                            // flags are written.
                            var run = sh.Text.Blocks.GetElements(true, ElementType.Run).FirstOrDefault() as Run;
                            if (run != null)
                            {
                                if (sh.Fill.IsEmpty)
                                {
                                    WriteShapeProperty("fFilled", true);
                                    WriteShapeProperty("fillColor", run.CharacterFormat.FontColor, 
                                        Color.White);
                                }
                                // The size uses the same ×65536 fixed-point scale as rotation: 12
                                // pt gives 786432.
                                WriteShapeProperty("gtextSize", (int)(run.CharacterFormat.Size * 65536.0));
                                WriteShapeProperty("gtextFont", run.CharacterFormat.FontName);
                            }
                        }
                    }
                }
                Write7('}');
            }

            Write7('}');
        }

        /// <summary>
        /// Picks the RTF form for a drawing: inline pictures become a \shppict group, other inline
        /// drawings a SHAPE field, and floating drawings a plain \shp group.
        /// </summary>
        private void WriteDrawing(Drawing.ShapeBase sb)
        {
            if (sb.Layout is Drawing.InlineLayout)
            {
                // Inline pictures get no \shp group: \picprop carries their shape properties and
                // the image follows inside the same \pict group.
                if (sb is Drawing.Picture)
                {
                    var pict = (Drawing.Picture)sb;
                    
                    Write7('{');
                    Write("*");
                    Write("shppict");
                    
                    {
                        Write7('{');
                        Write("pict");

                        {
                            Write7('{');
                            Write("*");
                            Write("picprop");

                            // Inline pictures always write fLayoutInCell 1, and a line or fill
                            // only when those are non-empty.
                            WriteShapeProperty("shapeType", 75);
                            WriteShapeProperty("fFlipH", (pict.FlipOrientation & Drawing.FlipOrientation.Horizontal) == Drawing.FlipOrientation.Horizontal);
                            WriteShapeProperty("fFlipV", (pict.FlipOrientation & Drawing.FlipOrientation.Vertical) == Drawing.FlipOrientation.Vertical);
                            WriteShapeProperty("rotation", (int)(pict.Rotation * 65536.0));
                            WriteShapeProperty("fLayoutInCell", 1);
                            if (!pict.Outline.Fill.IsEmpty)
                                WritePen(pict.Outline);
                            if (!pict.Fill.IsEmpty)
                                WriteBrush(pict.Fill);

                            Write7('}');
                        }

                        Drawing.Size rsize = sb.Layout.Size;
                        // Same rotation ranges as WriteShape: a 100 × 40 pt picture at 90° is
                        // written with a 40 × 100 pt goal size.
                        if ((pict.Rotation >= 45 && pict.Rotation < 135) || (pict.Rotation >= 225 && pict.Rotation < 315))
                            rsize = new Drawing.Size(rsize.Height, rsize.Width);
                        WriteImageData(pict.ImageData, rsize);

                        Write7('}');
                    }

                    Write7('}');
                }
                else
                {
                    // convert drawing to field
                    Write7('{');
                    // Any other inline drawing is wrapped in a field whose result holds the shape,
                    // so it stays in the text flow.
                    Write("field");

                    {
                        Write7('{');
                        Write("*");
                        Write("fldinst");
                        // The C# string holds one backslash, and WriteText doubles it, so the
                        // instruction reads SHAPE \\* MERGEFORMAT in the output.
                        WriteText("SHAPE \\* MERGEFORMAT");
                        Write7('}');
                    }

                    {
                        Write7('{');
                        Write("fldrslt");
                        WriteShape(sb);
                        Write7('}');
                    }

                    Write7('}');
                }
            }
            else
            {
                // write floating
                WriteShape(sb);
            }
        }

        /// <summary>
        /// Writes inlines from index start to the end of the collection. WriteInlines recurses for
        /// the leftover field instruction inlines, field results and hyperlink display text. Runs,
        /// special characters, bookmarks and notes each get their own group, so their character
        /// formatting ends with the group.
        /// </summary>
        private void WriteInlines(InlineCollection inlines, int start)
        {
            int count = inlines.Count;
            for (int i = start; i < count; i++)
            {
                Inline inl = inlines[i];
                switch (inl.ElementType)
                {
                    case ElementType.Run:
                        // Format first, then text: WriteCharacterFormat leaves _needSpace set, so
                        // the text gets its delimiting space.
                        Write7('{');

                        Run run = (Run)inl;
                        WriteCharacterFormat(run.CharacterFormat, false);
                        WriteText(run.Chars.ToString());

                        Write7('}');
                        break;
                    case ElementType.SpecialCharacter:
                        // Special characters are written as control words inside their own
                        // formatted group.
                        SpecialCharacter specChar = (SpecialCharacter)inl;
                        Write7('{');
                        WriteCharacterFormat(specChar.CharacterFormat, false);
                        switch (specChar.CharacterType)
                        {
                            case SpecialCharacterType.Tab:
                                Write("tab");
                                break;
                            case SpecialCharacterType.LineBreak:
                                Write("line");
                                break;
                            case SpecialCharacterType.ColumnBreak:
                                Write("column");
                                break;
                            case SpecialCharacterType.PageBreak:
                                Write("page");
                                break;
                            case SpecialCharacterType.NoteMark:
                                Write("chftn");
                                break;
                            case SpecialCharacterType.NoteSeparator:
                                Write("chftnsep");
                                break;
                            case SpecialCharacterType.NoteContinuationSeparator:
                                Write("chftnsepc");
                                break;
                            case SpecialCharacterType.AbsoluteTab:
                                // An absolute tab writes its leader, if any, then one alignment
                                // keyword. Margin-relative tabs use the pmartab… family, and every
                                // other anchor uses pindtab…. Left and any other alignment fall
                                // back to the left-aligned keyword.
                                var absTab = (AbsolutePositionTabCharacter)specChar;
                                switch (absTab.Leader)
                                {
                                    case TabCharacterLeader.Dot:
                                        Write("ptabldot");
                                        break;
                                    case TabCharacterLeader.Hyphen:
                                        Write("ptablminus");
                                        break;
                                    case TabCharacterLeader.Underscore:
                                        Write("ptabluscore");
                                        break;
                                }
                                if (absTab.RelativeTo == AbsolutePositionTabAnchor.Margin)
                                {
                                    switch (absTab.Alignment)
                                    {
                                        case AbsolutePositionTabAlignment.Center:
                                            Write("pmartabqc");
                                            break;
                                        case AbsolutePositionTabAlignment.Right:
                                            Write("pmartabqr");
                                            break;
                                        default:
                                            Write("pmartabql");
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (absTab.Alignment)
                                    {
                                        case AbsolutePositionTabAlignment.Center:
                                            Write("pindtabqc");
                                            break;
                                        case AbsolutePositionTabAlignment.Right:
                                            Write("pindtabqr");
                                            break;
                                        default:
                                            Write("pindtabql");
                                            break;
                                    }
                                }
                                break;
                        }
                        Write7('}');
                        break;
                    case ElementType.BookmarkStart:
                        // Bookmark starts and ends are ignorable destinations that carry only the
                        // bookmark name.
                        Write7('{');

                        Write("*");
                        Write("bkmkstart");
                        WriteText((inl as BookmarkStart).Name);

                        Write7('}');
                        break;
                    case ElementType.BookmarkEnd:
                        Write7('{');

                        Write("*");
                        Write("bkmkend");
                        WriteText((inl as BookmarkEnd).Name);

                        Write7('}');
                        break;
                    case ElementType.Field:
                        {
                            // Written as {\field{\*\fldinst{format text}[form field][other
                            // inlines]}{\*\fldrslt …}}.
                            var fld = (Field)inl;

                            Write7('{');
                            Write("field");
                            {
                                Write7('{');

                                Write("*");
                                Write("fldinst");

                                Write7('{');
                                WriteCharacterFormat(fld.CharacterFormat, false);

                                StringBuilder args = new StringBuilder();
                                // The instruction starts with the field type's enum name in upper
                                // case plus a space, unless the type is Unknown. The texts of the
                                // leading Run inlines follow, up to the first inline that is not a
                                // Run. For example, a type named Page followed by a run " \*
                                // Arabic" gives "PAGE  \* Arabic".
                                if (fld.FieldType != FieldType.Unknown)
                                {
                                    args.Append(Enum.GetName(typeof(FieldType), fld.FieldType).ToUpperInvariant());
                                    args.Append(' ');
                                }
                                // x counts the runs already folded into the instruction text, so
                                // the recursive call below resumes at the first inline that was
                                // not a Run.
                                int x = 0;
                                if (fld.InstructionInlines.Count > 0)
                                {
                                    foreach (Inline tmp in fld.InstructionInlines)
                                    {
                                        if (!(tmp is Run))
                                            break;
                                        Run arg = (Run)tmp;
                                        args.Append(arg.Text);
                                        x++;
                                    }
                                }
                                WriteText(args.ToString());
                                Write7('}');

                                if (fld.FormData != null)
                                    WriteFormFieldData(fld);
                                if (x < fld.InstructionInlines.Count)
                                    WriteInlines(fld.InstructionInlines, x);

                                Write7('}');
                            }

                            {
                                Write7('{');

                                Write("*");
                                Write("fldrslt");

                                // With no result inlines, only the field's character format is
                                // written into the result group.
                                if (fld.ResultInlines.Count > 0)
                                    WriteInlines(fld.ResultInlines, 0);
                                else
                                    WriteCharacterFormat(fld.CharacterFormat, false);

                                Write7('}');
                            }

                            Write7('}');
                            break;
                        }
                    case ElementType.Hyperlink:
                        {
                            // The instruction is HYPERLINK, then \l for a bookmark target, then
                            // the quoted address, with optional \o screen tip and \t target frame.
                            // For example, a bookmark link to Top gives HYPERLINK \\l "Top",
                            // because WriteText doubles the backslash.
                            Hyperlink hl = (Hyperlink)inl;
                            Write7('{');
                            Write("field");
                            {
                                Write7('{');

                                Write("*");
                                Write("fldinst");
                                WriteText("HYPERLINK ");
                            
                                if (hl.IsBookmarkLink)
                                    WriteText(@"\l ");
                                WriteText("\"" + hl.Address + "\"");
                                if (!string.IsNullOrWhiteSpace(hl.ScreenTip))
                                    WriteText(@" \o """ + hl.ScreenTip + @"""");
                                if (!string.IsNullOrWhiteSpace(hl.TargetFrame))
                                    WriteText(@" \t """ + hl.TargetFrame + @"""");

                                Write7('}');
                            }

                            {
                                Write7('{');

                                Write("*");
                                Write("fldrslt");
                                WriteInlines(hl.DisplayInlines, 0);

                                Write7('}');
                            }

                            Write7('}');
                            break;
                        }
                    case ElementType.Shape:
                    case ElementType.ShapeGroup:
                    case ElementType.Picture:
                        // Shapes, groups and pictures in the text flow all go through
                        // WriteDrawing, which chooses inline or floating output.
                        WriteDrawing((Drawing.ShapeBase)inl);
                        break;
                    case ElementType.Note:
                        {
                            // The note reference is written in the main text, followed by the
                            // \footnote group, with \ftnalt marking an endnote. A custom mark is
                            // split: its first character goes before the group and the remaining
                            // characters after it. For example, "*)" writes "*" before the note
                            // and ")" after it.
                            Note note = (Note)inl;
                            Write7('{');
                            WriteCharacterFormat(note.CharacterFormat, false);
                            if (string.IsNullOrEmpty(note.CustomMark))
                                Write("chftn");
                            else
                                WriteText(new char[] { note.CustomMark[0] });
                            Write7('{');
                            Write("footnote");
                            if (note.NoteType == NoteType.Endnote)
                                Write("ftnalt");
                            // If the note's first paragraph does not already show the mark, a copy
                            // of it is inserted temporarily: a NoteMark for automatic numbering,
                            // or a Run holding the custom mark. nm remembers the inserted inline,
                            // and it is removed after the blocks are written, so the model is
                            // unchanged once this note is done.
                            Inline nm = null;
                            if (string.IsNullOrEmpty(note.CustomMark))
                            {
                                bool contentContainsSc = note.GetChildElements(true, ElementType.SpecialCharacter).Any(sc =>
                                    (sc as SpecialCharacter).CharacterType == SpecialCharacterType.NoteMark);
                                if (!contentContainsSc)
                                {
                                    Paragraph par = note.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                                    if (par != null)
                                    {
                                        SpecialCharacter tmpNm = new SpecialCharacter(_document, SpecialCharacterType.NoteMark);
                                        tmpNm.CharacterFormat = note.CharacterFormat.Clone();
                                        par.Inlines.Insert(0, tmpNm);
                                        nm = tmpNm;
                                    }
                                }
                            }
                            else
                            {
                                Paragraph par = note.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                                if (par != null && !par.Content.ToString().StartsWith(note.CustomMark))
                                {
                                    Run tmpRun = new Run(_document, note.CustomMark);
                                    tmpRun.CharacterFormat = note.CharacterFormat.Clone();
                                    par.Inlines.Insert(0, tmpRun);
                                    nm = tmpRun;
                                }
                            }

                            // Note text is written like body text at level 0, with its last
                            // paragraph left without \par.
                            WriteBlocks(note.Blocks, 0, null, 0, null, false);

                            if (nm != null)
                                nm.ParentCollection.Remove(nm);
                            Write7('}');

                            if (!string.IsNullOrEmpty(note.CustomMark) && note.CustomMark.Length > 1)
                                WriteText(note.CustomMark.Substring(1));
                            Write7('}');
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Writes one table at nesting level (1 for top level). Pass 0 collects column widths and
        /// the grid size, and pass 1 turns the widths into cumulative \cellx edges. Pass 2 writes
        /// each row: a row definition before the cells (top level only), the cell contents, then
        /// the row definition again to end the row. Cells merged vertically are tracked by their
        /// grid position.
        /// </summary>
        private void WriteTable(Table table, int level)
        {
            // pass 0: merge cell widths and spans, get columns count
            Dictionary<int, double> colWidth = new Dictionary<int, double>(); // column index -> width
            // Key is the grid column where a vertical merge starts. The value is { first row after
            // the merge, merged column span }, so the covered rows below reuse the span of the
            // cell that started the merge.
            Dictionary<int, int[]> vMergedWidths = new Dictionary<int, int[]>(); // column index -> rowSpan, colSpan

            int colsCount = 0;
            int rowsCount = 0;
            foreach (TableRow row in table.Rows)
            {
                // GridBefore skips leading grid columns, so the first cell starts at that column
                // index.
                int col = row.RowFormat.GridBefore;
                foreach (TableCell cell in row.Cells)
                {
                    int tmpColSpan = cell.ColumnSpan;
                    int[] tmpSA;
                    // In a row covered by a vertical merge, the merge's column span replaces the
                    // cell's own. For example, a 2 × 2 merge starting at row 0, column 1 stores
                    // {2, 2}; in row 1 at column 1, 1 < 2, so the span is 2.
                    if (vMergedWidths.TryGetValue(col, out tmpSA) && rowsCount < tmpSA[0])
                        tmpColSpan = tmpSA[1];
                    TableWidth tmpWidth = cell.CellFormat.PreferredWidth;
                    // Only cells spanning one column with a width in points define a column's
                    // width; a later row overwrites an earlier one for the same column.
                    if (tmpColSpan == 1 && tmpWidth.Unit == TableWidthUnit.Point)
                        colWidth[col] = tmpWidth.Value;
                    if (cell.RowSpan > 1)
                        vMergedWidths[col] = new int[] { rowsCount + cell.RowSpan, tmpColSpan };
                    col += tmpColSpan;
                }
                // colsCount ends as the largest right edge reached by any row, counting
                // GridBefore.
                colsCount = Math.Max(colsCount, col);
                rowsCount++;
            }

            // pass 1: calculate columns widths
            double?[] cellx = new double?[colsCount];
            // Columns without a collected width stay null here and get a fallback width in the
            // next loop.
            foreach (var pair in colWidth)
                cellx[pair.Key] = pair.Value;
            int[] cellxTwips = new int[colsCount];
            // n holds the previous right edge, and the loop's increment copies the current edge
            // into n before moving on. For example, widths of 72 and 144 pt, plus a third column
            // with no width and no table column entry, give edges 1440, 4320, 4340.
            for (int i = 0, n = 0; i < colsCount; n = cellxTwips[i++])
            {
                if (cellx[i].HasValue)
                    cellxTwips[i] = n + (int)LengthUnitConverter.Convert(cellx[i].Value, LengthUnit.Point, LengthUnit.Twip);
                else if (i < table.Columns.Count)
                    cellxTwips[i] = n + (int)LengthUnitConverter.Convert(table.Columns[i].PreferredWidth, LengthUnit.Point, LengthUnit.Twip);
                else
                    cellxTwips[i] = n + 20;
            }

            // pass 2: write rows
            TableStyleOptions options = TableStyleOptions.None;
            // Conditional-format state is filled below only when the table has a style and at
            // least one style option set.
            TableStyleFormatCollection tsc = null;
            TableStyleFormatType[] tscArr3 = null;

            // Set to -1 when the first row, or the first column, has its own conditional format.
            // This shifts band numbering: the header row is written with \irowband-1, and banding
            // counts from the next row.
            int tscFlFirstRowMsk = 0;
            int tscFlFirstCellMsk = 0;

            // The table style's number, written as \yts after each in-table paragraph's
            // conditional keywords.
            int? yts = null;

            int rowBandSize = 0, colBandSize = 0;

            if (table.TableFormat.Style != null)
            {
                options = table.TableFormat.StyleOptions;

                if (options != TableStyleOptions.None)
                {
                    rowBandSize = table.TableFormat.Style.TableFormat.RowBandSize;
                    colBandSize = table.TableFormat.Style.TableFormat.ColumnBandSize;

                    yts = _styles[table.TableFormat.Style];
                    tsc = table.TableFormat.Style.ConditionalFormats;
                    // Scratch array for the conditional types that apply to one cell, reused for
                    // every cell. The corner checks and the row, column and band checks together
                    // can add at most this many entries.
                    tscArr3 = new TableStyleFormatType[12];

                    if (options.HasFlag(TableStyleOptions.FirstRow))
                    {
                        if (tsc.Contains(TableStyleFormatType.FirstRow) ||
                            tsc.Contains(TableStyleFormatType.TopLeftCell) ||
                            tsc.Contains(TableStyleFormatType.TopRightCell))
                            tscFlFirstRowMsk = -1;
                    }
                    if (options.HasFlag(TableStyleOptions.FirstColumn))
                    {
                        if (tsc.Contains(TableStyleFormatType.FirstColumn) ||
                            tsc.Contains(TableStyleFormatType.TopLeftCell) ||
                            tsc.Contains(TableStyleFormatType.BottomLeftCell))
                            tscFlFirstCellMsk = -1;
                    }
                }
            }

            // vmergeTmp maps a cell's starting position to { first cell of the merge, index of the
            // last row it covers }.
            int lastRow = table.Rows.Count - 1;
            Dictionary<int, Object[]> vmergeTmp = new Dictionary<int, Object[]>();

            for (int idxRow = 0; idxRow <= lastRow; idxRow++)
            {
                TableRow row = table.Rows[idxRow];

                int maxCellInd = row.Cells.Count - 1;

                // Top-level rows write their definition before the cell contents as well as after
                // them. Nested rows skip this and write theirs only after the cells.
                if (level == 1)
                {
                    // pass 2.1 - write initial part of the row definition
                    Write("trowd");
                    // \irowband is the row index shifted by the header mask. \trleft moves the
                    // row's left edge to the right edge of the last skipped grid column.
                    Write("irow", idxRow);
                    Write("irowband", idxRow + tscFlFirstRowMsk);
                    if (idxRow == lastRow)
                        Write("lastrow");
                    Write("ltrrow");
                    if (row.RowFormat.GridBefore > 0)
                        Write("trleft", cellxTwips[row.RowFormat.GridBefore - 1]);

                    WriteTableFormat(table.TableFormat, false);
                    // Band sizes come from the table style, because WriteTableFormat writes them
                    // only for style definitions.
                    if (rowBandSize > 0)
                        Write("tscbandsh", rowBandSize);
                    if (colBandSize > 0)
                        Write("tscbandsv", colBandSize);
                    WriteTableRowFormat(row.RowFormat);

                    // pass 2.2 - write cells definitions
                    for (int idxCell = 0, col = row.RowFormat.GridBefore - 1; idxCell <= maxCellInd; idxCell++)
                    {
                        // col starts one before the first grid column, so col + span is the index
                        // of the cell's last grid column in cellxTwips. For example, with
                        // GridBefore 0 and spans 1 and 2, the cells write cellxTwips[0] and
                        // cellxTwips[2].
                        TableCell cell = row.Cells[idxCell];

                        Object[] tmpAO;
                        // Lookups use col before the span is added, the same key under which the
                        // merge was stored. A covered cell writes \clvmrg with its own format, but
                        // its span comes from the first cell.
                        if (vmergeTmp.TryGetValue(col, out tmpAO))
                        {
                            Write("clvmrg");
                            WriteTableCellFormat(cell.CellFormat, false);
                            cell = tmpAO[0] as TableCell;
                        }
                        else
                        {
                            if (cell.RowSpan > 1)
                            {
                                // Stores the last row the merge covers: a cell in row 2 with
                                // RowSpan 3 stores 4.
                                vmergeTmp[col] = new Object[] { cell, idxRow + cell.RowSpan - 1 };
                                Write("clvmgf");
                            }
                            WriteTableCellFormat(cell.CellFormat, false);
                        }
                        col += cell.ColumnSpan;
                        Write("cellx", cellxTwips[col]);
                    }
                }

                // pass 2.3 - write cells content
                for (int idxCell = 0, col = row.RowFormat.GridBefore - 1; idxCell <= maxCellInd; idxCell++)
                {
                    // Number of conditional types collected for this cell. It restarts at zero for
                    // each cell, and entries of tscArr3 beyond it are ignored.
                    int tscFlAddMsk = 0;

                    if (tsc != null)
                    {
                        int r = idxRow, c = idxCell;                        

                        // Corner formats need both matching style options and a matching
                        // conditional format in the style.
                        if (idxCell == 0 && idxRow == 0)
                        {
                            if (options.HasFlag(TableStyleOptions.FirstColumn) &&
                                options.HasFlag(TableStyleOptions.FirstRow))
                            {
                                if (tsc.Contains(TableStyleFormatType.TopLeftCell))
                                    tscArr3[tscFlAddMsk++] = TableStyleFormatType.TopLeftCell;
                            }
                        }
                        if (idxCell == maxCellInd && idxRow == 0)
                        {
                            if (options.HasFlag(TableStyleOptions.LastColumn) &&
                                options.HasFlag(TableStyleOptions.FirstRow))
                            {
                                if (tsc.Contains(TableStyleFormatType.TopRightCell))
                                    tscArr3[tscFlAddMsk++] = TableStyleFormatType.TopRightCell;
                            }
                        }
                        if (idxCell == 0 && idxRow == lastRow)
                        {
                            if (options.HasFlag(TableStyleOptions.FirstColumn) &&
                                options.HasFlag(TableStyleOptions.LastRow))
                            {
                                if (tsc.Contains(TableStyleFormatType.BottomLeftCell))
                                    tscArr3[tscFlAddMsk++] = TableStyleFormatType.BottomLeftCell;
                            }
                        }
                        if (idxCell == maxCellInd && idxRow == lastRow)
                        {
                            if (options.HasFlag(TableStyleOptions.LastColumn) &&
                                options.HasFlag(TableStyleOptions.LastRow))
                            {
                                if (tsc.Contains(TableStyleFormatType.BottomRightCell))
                                    tscArr3[tscFlAddMsk++] = TableStyleFormatType.BottomRightCell;
                            }
                        }

                        // Whole-row and whole-column conditional formats follow the corners, each
                        // gated by its own style option.
                        if (idxRow == 0 && options.HasFlag(TableStyleOptions.FirstRow))
                        {
                            if (tsc.Contains(TableStyleFormatType.FirstRow))
                                tscArr3[tscFlAddMsk++] = TableStyleFormatType.FirstRow;
                        }
                        if (idxRow == lastRow && options.HasFlag(TableStyleOptions.LastRow))
                        {
                            if (tsc.Contains(TableStyleFormatType.LastRow))
                                tscArr3[tscFlAddMsk++] = TableStyleFormatType.LastRow;
                        }

                        if (idxCell == 0 && options.HasFlag(TableStyleOptions.FirstColumn))
                        {
                            if (tsc.Contains(TableStyleFormatType.FirstColumn))
                                tscArr3[tscFlAddMsk++] = TableStyleFormatType.FirstColumn;
                        }
                        if (idxCell == maxCellInd && options.HasFlag(TableStyleOptions.LastColumn))
                        {
                            if (tsc.Contains(TableStyleFormatType.LastColumn))
                                tscArr3[tscFlAddMsk++] = TableStyleFormatType.LastColumn;
                        }

                        // nr and nc are band positions after the header row or first column is
                        // skipped; a negative value (the header itself) gets no band format.
                        var nr = r + tscFlFirstRowMsk;
                        var nc = c + tscFlFirstCellMsk;

                        if (options.HasFlag(TableStyleOptions.BandedColumns) && nc >= 0)
                        {
                            int k = colBandSize;
                            // Band membership alternates every k rows or columns. With k = 1,
                            // positions 0, 2, 4 are odd bands; with k = 2, positions 0 and 1 are
                            // odd and 2 and 3 even.
                            if (nc % (k * 2) < k)
                            {
                                if (tsc.Contains(TableStyleFormatType.OddBandedColumns))
                                    tscArr3[tscFlAddMsk++] = TableStyleFormatType.OddBandedColumns;
                            }
                            else
                                if(tsc.Contains(TableStyleFormatType.EvenBandedColumns))
                                    tscArr3[tscFlAddMsk++] = TableStyleFormatType.EvenBandedColumns;
                        }
                        if (options.HasFlag(TableStyleOptions.BandedRows) && nr >= 0)
                        {
                            int k = rowBandSize;
                            if (nr % (k * 2) < k)
                            {
                                if (tsc.Contains(TableStyleFormatType.OddBandedRows))
                                    tscArr3[tscFlAddMsk++] = TableStyleFormatType.OddBandedRows;
                            }
                            else
                                if (tsc.Contains(TableStyleFormatType.EvenBandedRows))
                                    tscArr3[tscFlAddMsk++] = TableStyleFormatType.EvenBandedRows;
                        }
                    }

                    TableCell cell = row.Cells[idxCell];
                    Object[] tmpAO;
                    // A position covered by a vertical merge writes only an empty in-table
                    // paragraph, and col moves on by the first cell's span. Other cells write
                    // their blocks, or an empty paragraph when they have none.
                    if (vmergeTmp.TryGetValue(col, out tmpAO) && tmpAO[0] != cell)
                    {
                        col += (tmpAO[0] as TableCell).ColumnSpan;
                        Write("pard");
                        Write("intbl");
                        Write("itap", level);
                    }
                    else
                    {
                        if (cell.Blocks.Count > 0)
                            WriteBlocks(cell.Blocks, level, yts, tscFlAddMsk, tscArr3, false);
                        else
                        {
                            Write("pard");
                            Write("intbl");
                            Write("itap", level);
                        }

                        col += cell.ColumnSpan;
                    }

                    // Top-level cells end with \cell. Nested cells use \nestcell, followed by a
                    // \nonesttables group holding a plain \par.
                    if (level == 1)
                    {
                        Write("cell");
                    }
                    else
                    {
                        Write("nestcell");
                        Write7('{');
                        Write("nonesttables");
                        Write("par");
                        Write7('}');
                    }
                }

                // pass 2.4 - write end of row
                if (level > 1)
                {
                    // Nested row properties go inside an ignorable \*\nesttableprops group that is
                    // closed after \nestrow.
                    Write7('{');
                    Write("*");
                    Write("nesttableprops");
                }
                // The closing row definition repeats the same row keywords as the opening one.
                Write("trowd");
                Write("irow", idxRow);
                Write("irowband", idxRow + tscFlFirstRowMsk);
                if (idxRow == lastRow)
                    Write("lastrow");
                Write("ltrrow");
                if (row.RowFormat.GridBefore > 0)
                    Write("trleft", cellxTwips[row.RowFormat.GridBefore - 1]);

                WriteTableFormat(table.TableFormat, false);
                if (rowBandSize > 0)
                    Write("tscbandsh", rowBandSize);
                if (colBandSize > 0)
                    Write("tscbandsv", colBandSize);
                WriteTableRowFormat(row.RowFormat);

                int idxCell2 = 0, col2 = row.RowFormat.GridBefore - 1;
                for (; idxCell2 <= maxCellInd; idxCell2++)
                {
                    TableCell cell = row.Cells[idxCell2];
                    Object[] tmpAO;
                    if (vmergeTmp.TryGetValue(col2, out tmpAO) && tmpAO[0] != cell)
                    {
                        // Once the last covered row is reached, the merge entry is removed, so the
                        // next row at this position starts fresh.
                        if(idxRow >= (int)tmpAO[1])
                            vmergeTmp.Remove(col2);
                        Write("clvmrg");
                        WriteTableCellFormat(cell.CellFormat, false);
                        cell = tmpAO[0] as TableCell;
                    }
                    else
                    {
                        if (cell.RowSpan > 1)
                        {
                            // Nested tables register merges only here, because the opening
                            // definition is skipped for them. The first row's content pass has
                            // already run by then, so it is unaffected.
                            if (level > 1)
                                vmergeTmp[col2] = new Object[] { cell, idxRow + cell.RowSpan - 1 };
                            Write("clvmgf");
                        }
                        WriteTableCellFormat(cell.CellFormat, false);
                    }
                    col2 += cell.ColumnSpan;
                    Write("cellx", cellxTwips[col2]);
                }

                // \row ends a top-level row. A nested row ends with \nestrow, the brace closing
                // \nesttableprops, and another \nonesttables paragraph.
                if (level == 1)
                {
                    Write("row");
                }
                else
                {
                    Write("nestrow");
                    Write7('}');
                    Write7('{');
                    Write("nonesttables");
                    Write("par");
                    Write7('}');
                }
            }
        }

        /// <summary>
        /// Writes a table of entries as a field after \pard. The instruction is the upper-cased
        /// field type name plus the stored instruction text, and the entries become the field
        /// result.
        /// </summary>
        private void WriteTableOfEntries(TableOfEntries toe, int level, bool forceLastPar)
        {
            Write("pard");

            // write field
            {
                Write7('{');

                Write("field");
                Write7('{');
                Write("*");
                Write("fldinst");
                string fldTypeName = Enum.GetName(typeof(FieldType), toe.FieldType).ToUpperInvariant();
                WriteText(fldTypeName + " " + toe.InstructionText);
                Write7('}');
                Write7('{');
                Write("fldrslt");
                // forceLastPar is passed through, so the last entry gets \par under the same rule
                // the caller applied to this block.
                WriteBlocks(toe.Entries, level, null, 0, null, forceLastPar);
                Write7('}');

                Write7('}');
            }
        }

        /// <summary>
        /// The list number text goes in a \listtext group ahead of the paragraph. \pard and \plain
        /// reset formatting first, so the number is not formatted by the previous paragraph's
        /// settings.
        /// </summary>
        private void WriteListText(ListItem listItem)
        {
            Write7('{');
            Write("listtext");
            Write("pard");
            Write("plain");
            WriteInlines(listItem.Inlines, 0);
            Write7('}');
        }

        /// <summary>
        /// Writes blocks at nesting level: 0 for the body, 1 inside a top-level table cell, higher
        /// for nested tables. yts, tscLength and tsc carry a cell's table-style conditional formats
        /// from WriteTable. forceLastPar makes the last paragraph end with \par.
        /// </summary>
        private void WriteBlocks(BlockCollection blocks, int level, int? yts, int tscLength, TableStyleFormatType[] tsc, bool forceLastPar)
        {
            int count = blocks.Count;
            for (int i = 0; i < count; i++)
            {
                Block block = blocks[i];
                bool isLast = i == count - 1;
                switch (block.ElementType)
                {
                    case ElementType.Paragraph:
                        {
                            Paragraph par = (Paragraph)block;

                            bool isList = par.ListFormat.IsList;
                            // The number text is written only when a computed list item exists;
                            // the \ls reference below is written regardless.
                            if (isList && par.ListItem != null)
                                WriteListText(par.ListItem);

                            Write("pard");
                            Write("plain");
                            if (isList)
                            {
                                ListFormat parListFormat = par.ListFormat;
                                // An existing override is reused only if it is not owned by a
                                // paragraph style, and matches on IsInherited, the list style, the
                                // level number and the directly set level data.
                                int lisOvIndex = _listOverrides.FindIndex(lf =>
                                    !(lf.Resolving is ParagraphStyle) &&
                                    lf.IsInherited == parListFormat.IsInherited &&
                                    lf.Style == parListFormat.Style &&
                                    lf.ListLevelNumber == parListFormat.ListLevelNumber &&
                                    lf.ListLevelFormat.GetDirectData().Equals(parListFormat.ListLevelFormat.GetDirectData()));
                                // \ls numbers are 1-based. A new format is appended and takes the
                                // new count; a match takes its index plus one. For example, the
                                // first list paragraph gets \ls1, and a later paragraph with
                                // identical settings also gets \ls1.
                                if (lisOvIndex == -1)
                                {
                                    _listOverrides.Add(parListFormat);
                                    lisOvIndex = _listOverrides.Count;
                                }
                                else
                                    lisOvIndex++;
                                Write("ls", lisOvIndex);
                                Write("ilvl", parListFormat.ListLevelNumber);
                            }
                            else if (par.ParagraphFormat.Style != null && 
                                par.ParagraphFormat.Style.ListFormat.IsList)
                            {
                                // A paragraph whose style defines a list, but which is not itself
                                // in a list, writes \ls0, which WriteLists never defines.
                                Write("ls", 0);
                                Write("ilvl", 0);
                            }
                            WriteParagraphFormat(par.ParagraphFormat);
                            // Paragraphs in a table cell write \intbl; \itap gives the nesting
                            // depth for nested tables only.
                            if (level > 0)
                            {
                                Write("intbl");
                                if (level > 1)
                                    Write("itap", level);
                                if (yts != null)
                                {
                                    // Conditional keywords are written in reverse of the order
                                    // they were collected, and \yts follows them.
                                    for (int tscIndex = tscLength - 1; tscIndex >= 0; tscIndex--)
                                    {
                                        switch(tsc[tscIndex])
                                        {
                                            case TableStyleFormatType.BottomLeftCell:
                                                Write("tscswcell");
                                                break;
                                            case TableStyleFormatType.BottomRightCell:
                                                Write("tscsecell");
                                                break;
                                            case TableStyleFormatType.EvenBandedColumns:
                                                Write("tscbandverteven");
                                                break;
                                            case TableStyleFormatType.EvenBandedRows:
                                                Write("tscbandhorzeven");
                                                break;
                                            case TableStyleFormatType.FirstColumn:
                                                Write("tscfirstcol");
                                                break;
                                            case TableStyleFormatType.FirstRow:
                                                Write("tscfirstrow");
                                                break;
                                            case TableStyleFormatType.LastColumn:
                                                Write("tsclastcol");
                                                break;
                                            case TableStyleFormatType.LastRow:
                                                Write("tsclastrow");
                                                break;
                                            case TableStyleFormatType.OddBandedColumns:
                                                Write("tscbandvertodd");
                                                break;
                                            case TableStyleFormatType.OddBandedRows:
                                                Write("tscbandhorzodd");
                                                break;
                                            case TableStyleFormatType.TopLeftCell:
                                                Write("tscnwcell");
                                                break;
                                            case TableStyleFormatType.TopRightCell:
                                                Write("tscnecell");
                                                break;
                                        }
                                    }
                                    Write("yts", yts.Value);
                                }
                            }
                            // The paragraph-mark format goes after the inlines, so the \par that
                            // ends the paragraph carries it.
                            WriteInlines(par.Inlines, 0);
                            WriteCharacterFormat(par.CharacterFormatForParagraphMark, false);

                            // Tables in the middle of a collection end themselves; tables of
                            // entries pass this same test on to their last entry.
                            if (!isLast || forceLastPar)
                                Write("par");

                            break;
                        }
                    case ElementType.Table:
                        // A table inside this collection is one level deeper, so a table in the
                        // body is written at level 1.
                        WriteTable((Table)block, level + 1);
                        break;
                    case ElementType.TableOfEntries:
                        // The entries' last paragraph gets \par exactly when a paragraph in this
                        // position would.
                        WriteTableOfEntries((TableOfEntries)block, level, !isLast || forceLastPar);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the document-wide settings, the note separators and then each section. With no
        /// sections nothing is written, and the output is just the header group and its closing
        /// brace.
        /// </summary>
        private void WriteDocumentBody()
        {
            if (_document.Sections.Count == 0) return;

            // calculate default list numbers, _listOverrides, _styles and write document body
            IEnumerable<ListItem> listItems = _document.CalculateListItems();

            // The first section's page setup becomes the document default; later sections write
            // their own values only when they differ.
            PageSetup firstSectionPageSetup = _document.Sections[0].PageSetup;

            // default section settings
            Write("paperw", (int)LengthUnitConverter.Convert(firstSectionPageSetup.PageWidth, LengthUnit.Point, LengthUnit.Twip));
            Write("paperh", (int)LengthUnitConverter.Convert(firstSectionPageSetup.PageHeight, LengthUnit.Point, LengthUnit.Twip));
            Write("margl", (int)LengthUnitConverter.Convert(firstSectionPageSetup.PageMargins.Left, LengthUnit.Point, LengthUnit.Twip));
            Write("margr", (int)LengthUnitConverter.Convert(firstSectionPageSetup.PageMargins.Right, LengthUnit.Point, LengthUnit.Twip));
            Write("margt", (int)LengthUnitConverter.Convert(firstSectionPageSetup.PageMargins.Top, LengthUnit.Point, LengthUnit.Twip));
            Write("margb", (int)LengthUnitConverter.Convert(firstSectionPageSetup.PageMargins.Bottom, LengthUnit.Point, LengthUnit.Twip));
            Write("gutter", (int)LengthUnitConverter.Convert(firstSectionPageSetup.PageMargins.Gutter, LengthUnit.Point, LengthUnit.Twip));

            // document-wide settings
            if (_document.Settings.HasFacingPages)
                Write("facingp");
            if (_document.Settings.MirrorMargins)
                Write("margmirror");
            // The default tab width is always written, in twips.
            Write("deftab", (int)LengthUnitConverter.Convert(_document.Settings.DefaultTabStop, LengthUnit.Point, LengthUnit.Twip));

            if (_document.Settings.CharacterSpacingControl == CharacterSpacingControl.CompressPunctuation)
                Write("jexpand");

            if (_document.Settings.UseIndentAsNumberingTabStop)
                Write("noindnmbrts");

            if (_document.Settings.UseHtmlParagraphAutoSpacing)
            {
                Write("htmautsp");
                Write("nocxsptable");
            }

            // other settings
            Write("spltpgpar");
            Write("noultrlspc");

            // protection
            Write("formshade");

            // view
            Write("viewscale", _document.Settings.ZoomPercentage);
            // \viewscale is always written. \viewzk is written as the enum's numeric value, except
            // for full-page zoom.
            if (_document.Settings.ZoomType != ZoomType.FullPage)
                Write("viewzk", (int)_document.Settings.ZoomType);

            // footnote and endnote settings
            NoteSettings fnSettings = _document.Settings.Footnote;
            NoteSettings enSettings = _document.Settings.Endnote;

            // Only the listed note locations write a keyword.
            switch (fnSettings.NoteLocation)
            {
                case NoteLocation.BottomOfPage:
                    Write("ftnbj");
                    break;
                case NoteLocation.BelowText:
                    Write("ftntj");
                    break;
            }
            switch (enSettings.NoteLocation)
            {
                case NoteLocation.EndOfDocument:
                    Write("aenddoc");
                    break;
                case NoteLocation.EndOfSection:
                    Write("aendnotes");
                    break;
            }
            // A start number of 1 is the default and is omitted.
            if (fnSettings.StartAt != 1)
                Write("ftnstart", fnSettings.StartAt);
            if (enSettings.StartAt != 1)
                Write("aftnstart", enSettings.StartAt);
            switch (fnSettings.NoteNumbering)
            {
                case NoteNumbering.RestartEachSection:
                    Write("ftnrestart");
                    break;
                case NoteNumbering.RestartEachPage:
                    Write("ftnrstpg");
                    break;
            }
            // Endnotes have no per-page restart; only a per-section restart is written for them.
            if (enSettings.NoteNumbering == NoteNumbering.RestartEachSection)
                Write("aftnrestart");
            switch (fnSettings.NumberStyle)
            {
                case NumberStyle.Decimal:
                    Write("ftnnar");
                    break;
                case NumberStyle.LowerLetter:
                    Write("ftnnalc");
                    break;
                case NumberStyle.UpperLetter:
                    Write("ftnnauc");
                    break;
                case NumberStyle.LowerRoman:
                    Write("ftnnrlc");
                    break;
                case NumberStyle.UpperRoman:
                    Write("ftnnruc");
                    break;
                case NumberStyle.Chicago:
                    Write("ftnnchi");
                    break;
            }
            switch (enSettings.NumberStyle)
            {
                case NumberStyle.Decimal:
                    Write("aftnnar");
                    break;
                case NumberStyle.LowerLetter:
                    Write("aftnnalc");
                    break;
                case NumberStyle.UpperLetter:
                    Write("aftnnauc");
                    break;
                case NumberStyle.LowerRoman:
                    Write("aftnnrlc");
                    break;
                case NumberStyle.UpperRoman:
                    Write("aftnnruc");
                    break;
                case NumberStyle.Chicago:
                    Write("aftnnchi");
                    break;
            }
            {
                // Each separator is written in its own ignorable group, with the last paragraph
                // ending in \par.
                Write7('{');
                Write("*");
                Write("ftnsep");
                BlockCollection blocks = _document.Settings.FootnoteSeparator;
                WriteBlocks(blocks, 0, null, 0, null, true);
                Write7('}');

                Write7('{');
                Write("*");
                Write("ftnsepc");
                blocks = _document.Settings.FootnoteContinuationSeparator;
                WriteBlocks(blocks, 0, null, 0, null, true);
                Write7('}');

                Write7('{');
                Write("*");
                Write("aftnsep");
                blocks = _document.Settings.EndnoteSeparator;
                WriteBlocks(blocks, 0, null, 0, null, true);
                Write7('}');

                Write7('{');
                Write("*");
                Write("aftnsepc");
                blocks = _document.Settings.EndnoteContinuationSeparator;
                WriteBlocks(blocks, 0, null, 0, null, true);
                Write7('}');
            }

            // sections
            SectionCollection sections = _document.Sections;
            for (int k = 0; k < sections.Count; k++)
            {                
                Section section = sections[k];
                PageSetup pageSetup = section.PageSetup;

                // \sectd resets section properties to defaults, so each section states its own
                // settings from scratch.
                WriteCRLF();
                Write("sectd");
                switch (section.PageSetup.SectionStart)
                {
                    case SectionStart.Continuous:
                        Write("sbknone");
                        break;
                    case SectionStart.EvenPage:
                        Write("sbkeven");
                        break;
                    case SectionStart.OddPage:
                        Write("sbkodd");
                        break;
                    case SectionStart.NewColumn:
                        Write("sbkcol");
                        break;
                }

                // Page size and margins are written per section only when any of them differs from
                // the first section.
                if (pageSetup.PageWidth != firstSectionPageSetup.PageWidth ||
                    pageSetup.PageHeight != firstSectionPageSetup.PageHeight ||
                    pageSetup.PageMargins.Left != firstSectionPageSetup.PageMargins.Left ||
                    pageSetup.PageMargins.Right != firstSectionPageSetup.PageMargins.Right ||
                    pageSetup.PageMargins.Top != firstSectionPageSetup.PageMargins.Top ||
                    pageSetup.PageMargins.Bottom != firstSectionPageSetup.PageMargins.Bottom ||
                    pageSetup.PageMargins.Gutter != firstSectionPageSetup.PageMargins.Gutter)
                {
                    Write("pgwsxn", (int)LengthUnitConverter.Convert(pageSetup.PageWidth, LengthUnit.Point, LengthUnit.Twip));
                    Write("pghsxn", (int)LengthUnitConverter.Convert(pageSetup.PageHeight, LengthUnit.Point, LengthUnit.Twip));
                    Write("marglsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Left, LengthUnit.Point, LengthUnit.Twip));
                    Write("margrsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Right, LengthUnit.Point, LengthUnit.Twip));
                    Write("margtsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Top, LengthUnit.Point, LengthUnit.Twip));
                    Write("margbsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Bottom, LengthUnit.Point, LengthUnit.Twip));
                    Write("guttersxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Gutter, LengthUnit.Point, LengthUnit.Twip));
                }
                // Header and footer distances are written for every section.
                Write("headery", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Header, LengthUnit.Point, LengthUnit.Twip));
                Write("footery", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Footer, LengthUnit.Point, LengthUnit.Twip));

                switch (pageSetup.PageNumberStyle)
                {
                    case NumberStyle.LowerLetter:
                        Write("pgnlcltr");
                        break;
                    case NumberStyle.LowerRoman:
                        Write("pgnlcrm");
                        break;
                    case NumberStyle.UpperLetter:
                        Write("pgnucltr");
                        break;
                    case NumberStyle.UpperRoman:
                        Write("pgnucrm");
                        break;
                    case NumberStyle.Decimal:
                        Write("pgndec");
                        break;
                }

                if (pageSetup.PageStartingNumber.HasValue)
                    Write("pgnstarts", pageSetup.PageStartingNumber.Value);

                // Line-numbering defaults (18 pt from text, count by 1, start at 1) are omitted.
                if (pageSetup.LineNumberDistanceFromText != 18)
                    Write("linex", (int)LengthUnitConverter.Convert(pageSetup.LineNumberDistanceFromText, LengthUnit.Point, LengthUnit.Twip));

                if (pageSetup.LineNumberIncrement != 1)
                    Write("linemod", pageSetup.LineNumberIncrement);

                if (pageSetup.LineStartingNumber != 1)
                    Write("linestarts", pageSetup.LineStartingNumber);

                switch (pageSetup.LineNumberRestartSetting)
                {
                    case LineNumberRestartSetting.Continuous:
                        Write("linecont");
                        break;
                    case LineNumberRestartSetting.NewPage:
                        Write("lineppage");
                        break;
                    case LineNumberRestartSetting.NewSection:
                        Write("linerestart");
                        break;
                }

                if (pageSetup.Orientation == Orientation.Landscape)
                    Write("lndscpsxn");

                if (pageSetup.TitlePage)
                    Write("titlepg");

                // Page borders skip null sides and write the four outer sides; any other type
                // writes its border description with no side keyword.
                foreach (SingleBorderType type in pageSetup.Borders.SupportedBorderTypes)
                {
                    SingleBorder? border = pageSetup.Borders.GetInheritedBorder(type);
                    if (border == null)
                        continue;
                    switch (type)
                    {
                        case SingleBorderType.Top:
                            Write("pgbrdrt");
                            break;
                        case SingleBorderType.Bottom:
                            Write("pgbrdrb");
                            break;
                        case SingleBorderType.Left:
                            Write("pgbrdrl");
                            break;
                        case SingleBorderType.Right:
                            Write("pgbrdrr");
                            break;
                    }
                    WriteSingleBorder(border.Value);
                }

                // \cols is written only for more than one column, and \colsx unless the spacing is
                // 36 pt. Unevenly spaced columns also list each column's 1-based number, width and
                // space after, in twips.
                if (pageSetup.TextColumns.Count > 1)
                    Write("cols", pageSetup.TextColumns.Count);
                if (pageSetup.TextColumns.SpaceBetween != 36)
                    Write("colsx", (int)LengthUnitConverter.Convert(pageSetup.TextColumns.SpaceBetween, LengthUnit.Point, LengthUnit.Twip));
                if (pageSetup.TextColumns.LineBetween)
                    Write("linebetcol");
                if (!pageSetup.TextColumns.EvenlySpaced)
                {
                    for (int i = 0; i < pageSetup.TextColumns.Count; i++)
                    {
                        Write("colno", i + 1);
                        Write("colw", (int)LengthUnitConverter.Convert(pageSetup.TextColumns[i].Width, LengthUnit.Point, LengthUnit.Twip));
                        Write("colsr", (int)LengthUnitConverter.Convert(pageSetup.TextColumns[i].SpaceAfter, LengthUnit.Point, LengthUnit.Twip));
                    }
                }

                // footnote and endnote settings
                {
                    // Per-section note settings use the s-prefixed forms of the document-wide
                    // keywords.
                    NoteSettings fnSettingsSect = section.FootnoteSettings;
                    NoteSettings enSettingsSect = section.EndnoteSettings;

                    switch (fnSettingsSect.NoteLocation)
                    {
                        case NoteLocation.BottomOfPage:
                            Write("sftnbj");
                            break;
                        case NoteLocation.BelowText:
                            Write("sftntj");
                            break;
                    }
                    if (fnSettingsSect.StartAt != 1)
                        Write("sftnstart", fnSettingsSect.StartAt);
                    if (enSettingsSect.StartAt != 1)
                        Write("saftnstart", enSettingsSect.StartAt);
                    switch (fnSettingsSect.NoteNumbering)
                    {
                        case NoteNumbering.RestartEachSection:
                            Write("sftnrestart");
                            break;
                        case NoteNumbering.RestartEachPage:
                            Write("sftnrstpg");
                            break;
                    }
                    if (enSettingsSect.NoteNumbering == NoteNumbering.RestartEachSection)
                        Write("saftnrestart");
                    switch (fnSettingsSect.NumberStyle)
                    {
                        case NumberStyle.Decimal:
                            Write("sftnnar");
                            break;
                        case NumberStyle.LowerLetter:
                            Write("sftnnalc");
                            break;
                        case NumberStyle.UpperLetter:
                            Write("sftnnauc");
                            break;
                        case NumberStyle.LowerRoman:
                            Write("sftnnrlc");
                            break;
                        case NumberStyle.UpperRoman:
                            Write("sftnnruc");
                            break;
                        case NumberStyle.Chicago:
                            Write("sftnnchi");
                            break;
                    }
                    switch (enSettingsSect.NumberStyle)
                    {
                        case NumberStyle.Decimal:
                            Write("saftnnar");
                            break;
                        case NumberStyle.LowerLetter:
                            Write("saftnnalc");
                            break;
                        case NumberStyle.UpperLetter:
                            Write("saftnnauc");
                            break;
                        case NumberStyle.LowerRoman:
                            Write("saftnnrlc");
                            break;
                        case NumberStyle.UpperRoman:
                            Write("saftnnruc");
                            break;
                        case NumberStyle.Chicago:
                            Write("saftnnchi");
                            break;
                    }
                }

                // write headers and footers
                if (section.PageSetup.TitlePage)
                {
                    // First-page headers and footers are written only when the section has a title
                    // page.
                    HeaderFooter hf = section.HeadersFooters[HeaderFooterType.HeaderFirst];
                    if (hf != null)
                    {
                        Write7('{');
                        Write("headerf");
                        WriteBlocks(hf.Blocks, 0, null, 0, null, true);
                        Write7('}');
                    }
                    hf = section.HeadersFooters[HeaderFooterType.FooterFirst];
                    if (hf != null)
                    {
                        Write7('{');
                        Write("footerf");
                        WriteBlocks(hf.Blocks, 0, null, 0, null, true);
                        Write7('}');
                    }
                }
                {
                    // Default headers and footers are written whenever present. Even-page ones are
                    // written only when the document has facing pages.
                    HeaderFooter hf = section.HeadersFooters[HeaderFooterType.HeaderDefault];
                    if (hf != null)
                    {
                        Write7('{');
                        Write("headerr");
                        WriteBlocks(hf.Blocks, 0, null, 0, null, true);
                        Write7('}');
                    }
                    hf = section.HeadersFooters[HeaderFooterType.FooterDefault];
                    if (hf != null)
                    {
                        Write7('{');
                        Write("footerr");
                        WriteBlocks(hf.Blocks, 0, null, 0, null, true);
                        Write7('}');
                    }

                    if (_document.Settings.HasFacingPages)
                    {
                        hf = section.HeadersFooters[HeaderFooterType.HeaderEven];
                        if (hf != null)
                        {
                            Write7('{');
                            Write("headerl");
                            WriteBlocks(hf.Blocks, 0, null, 0, null, true);
                            Write7('}');
                        }
                        hf = section.HeadersFooters[HeaderFooterType.FooterEven];
                        if (hf != null)
                        {
                            Write7('{');
                            Write("footerl");
                            WriteBlocks(hf.Blocks, 0, null, 0, null, true);
                            Write7('}');
                        }
                    }
                }

                // section body
                WriteCRLF();

                BlockCollection blocks = section.Blocks;
                // Only the last section forces a final \par. Earlier sections end with \sect,
                // which also ends their last paragraph.
                WriteBlocks(blocks, 0, null, 0, null, k == sections.Count - 1);

                // write section break
                if (k < sections.Count - 1)
                {
                    // If the section does not end in a paragraph, \pard resets the paragraph state
                    // before \sect.
                    if (!(section.Blocks.LastOrDefault() is Paragraph))
                        Write("pard");
                    Write("sect");
                }
            }
            // Keeps the computed list items reachable until the whole body has been written.
            GC.KeepAlive(listItems);
        }

        /// <summary>
        /// Writes fonts in number order, each with \fcharset0 and its name ending in a semicolon.
        /// The names pass through the code-page writer.
        /// </summary>
        private void WriteFontTable()
        {
            Write7('{');
            Write("fonttbl");

            foreach (KeyValuePair<string, int> pair in _fonts.ToList().OrderBy(f => f.Value))
            {
                Write7('{');
                Write("f", pair.Value);
                Write("fcharset", 0);
                WriteAnsiText(pair.Key + ";");
                Write7('}');
            }

            Write7('}');
        }

        /// <summary>
        /// Writes the colours in index order as \red, \green and \blue decimal components, so the
        /// written position matches each colour's index.
        /// </summary>
        private void WriteColorTable()
        {
            Write7('{');
            Write("colortbl");

            // Each color definition is terminated with a semicolon, even the first one, which represents the auto color.
            Write7(';');

            foreach (KeyValuePair<Color, int> pair in _colors.ToList().OrderBy(f => f.Value))
            {
                Write("red", pair.Key.R);
                Write("green", pair.Key.G);
                Write("blue", pair.Key.B);
                Write7(';');
            }

            Write7('}');
        }

        /// <summary>
        /// Document defaults are written with direct values only.
        /// </summary>
        private void WriteDefaultCharacterFormat()
        {
            Write7('{');
            Write("*");
            Write("defchp");
            WriteCharacterFormat(_document.DefaultCharacterFormat, true);
            Write7('}');
        }

        /// <summary>
        /// Default paragraph properties go in an ignorable \*\defpap group.
        /// </summary>
        private void WriteDefaultParagraphFormat()
        {
            Write7('{');
            Write("*");
            Write("defpap");
            WriteParagraphFormat(_document.DefaultParagraphFormat);
            Write7('}');
        }

        /// <summary>
        /// Writes the style sheet in number order. With no styles, no \stylesheet group is written.
        /// </summary>
        private void WriteStyles()
        {
            if (_styles.Count == 0)
                return;

            Write7('{');
            Write("stylesheet");

            foreach (KeyValuePair<Style, int> pair in _styles.ToList().OrderBy(f => f.Value))
            {
                switch (pair.Key.StyleType)
                {
                    case StyleType.Character:
                        {
                            // Character styles use the ignorable \*\cs form. \sbasedon refers to
                            // the base style's number, so the base must be registered too.
                            CharacterStyle cs = pair.Key as CharacterStyle;

                            Write7('{');
                            Write("*");
                            Write("cs", pair.Value);
                            WriteCharacterFormat(cs.CharacterFormat, true);
                            if (cs.BaseStyle != null)
                                Write("sbasedon", _styles[cs.BaseStyle]);
                            WriteAnsiText(pair.Key.Name + ";");
                            Write7('}');
                            break;
                        }
                    case StyleType.Table:
                        {
                            TableStyle ts = pair.Key as TableStyle;

                            // A table style writes its whole-table definition first, covering the
                            // table, row, cell, paragraph and character formats.
                            Write7('{');
                            Write("*");
                            Write("ts", pair.Value);
                            Write("tsrowd");
                            WriteTableFormat(ts.TableFormat, true);
                            WriteTableRowFormat(ts.RowFormat);
                            WriteTableCellFormat(ts.CellFormat, true);
                            WriteParagraphFormat(ts.ParagraphFormat);
                            WriteCharacterFormat(ts.CharacterFormat, true);
                            if (ts.BaseStyle != null)
                                Write("sbasedon", _styles[ts.BaseStyle]);
                            WriteAnsiText(pair.Key.Name + ";");
                            Write7('}');

                            // Each conditional format other than the whole table gets its own
                            // group, with the same \ts number and name and its condition keyword
                            // after the formats.
                            foreach (TableStyleFormat tsf in ts.ConditionalFormats)
                            {
                                if (tsf.FormatType == TableStyleFormatType.WholeTable)
                                    continue;
                                Write7('{');
                                Write("*");
                                Write("ts", pair.Value);
                                Write("tsrowd");
                                WriteTableFormat(tsf.TableFormat, true);
                                WriteTableRowFormat(tsf.RowFormat);
                                WriteTableCellFormat(tsf.CellFormat, true);
                                WriteParagraphFormat(tsf.ParagraphFormat);
                                WriteCharacterFormat(tsf.CharacterFormat, true);

                                switch (tsf.FormatType)
                                {
                                    case TableStyleFormatType.FirstRow:
                                        Write("tscfirstrow");
                                        break;
                                    case TableStyleFormatType.LastRow:
                                        Write("tsclastrow");
                                        break;
                                    case TableStyleFormatType.FirstColumn:
                                        Write("tscfirstcol");
                                        break;
                                    case TableStyleFormatType.LastColumn:
                                        Write("tsclastcol");
                                        break;
                                    case TableStyleFormatType.OddBandedRows:
                                        Write("tscbandhorzodd");
                                        break;
                                    case TableStyleFormatType.EvenBandedRows:
                                        Write("tscbandhorzeven");
                                        break;
                                    case TableStyleFormatType.OddBandedColumns:
                                        Write("tscbandvertodd");
                                        break;
                                    case TableStyleFormatType.EvenBandedColumns:
                                        Write("tscbandverteven");
                                        break;
                                    case TableStyleFormatType.TopLeftCell:
                                        Write("tscnwcell");
                                        break;
                                    case TableStyleFormatType.TopRightCell:
                                        Write("tscnecell");
                                        break;
                                    case TableStyleFormatType.BottomLeftCell:
                                        Write("tscswcell");
                                        break;
                                    case TableStyleFormatType.BottomRightCell:
                                        Write("tscsecell");
                                        break;
                                }

                                WriteAnsiText(pair.Key.Name + ";");
                                Write7('}');
                            }

                            break;
                        }
                    case StyleType.Paragraph:
                        {
                            // Paragraph styles are written as \s groups with paragraph and
                            // character formats, an optional \sbasedon, and the name.
                            Write7('{');
                            ParagraphStyle ps = pair.Key as ParagraphStyle;
                            Write("s", pair.Value);
                            WriteParagraphFormat(ps.ParagraphFormat);
                            WriteCharacterFormat(ps.CharacterFormat, true);
                            if (ps.BaseStyle != null)
                                Write("sbasedon", _styles[ps.BaseStyle]);
                            WriteAnsiText(pair.Key.Name + ";");
                            Write7('}');
                            break;
                        }
                }
            }
            Write7('}');
        }

        /// <summary>
        /// Writes the list table and list override table. Both are omitted when no paragraph used a
        /// list, or when none of the used formats has a list style.
        /// </summary>
        private void WriteLists()
        {
            if (_listOverrides.Count == 0)
                return;
            // Each distinct list style gets a 1-based \listid in the order its first override
            // appears; overrides with no style are skipped.
            Dictionary<ListStyle, int> nums = new Dictionary<ListStyle, int>();
            int lastNum = 0;
            foreach (ListFormat l in _listOverrides)
            {
                ListStyle s = l.Style;
                if (s == null || nums.ContainsKey(s))
                    continue;
                nums.Add(s, ++lastNum);
            }
            if (nums.Count == 0)
                return;

            Write7('{');
            Write("*");
            Write("listtable");
            foreach (KeyValuePair<ListStyle, int> pair in nums.ToList().OrderBy(f => f.Value))
            {
                ListStyle st = pair.Key;
                Write7('{');
                Write("list");
                // One \listlevel group per level format of the style, in the order the style lists
                // them.
                foreach (ListLevelFormat llf in st.ListLevelFormats)
                {
                    Write7('{');
                    Write("listlevel");

                    // Number styles map to \levelnfc codes: decimal 0, upper Roman 1, lower Roman
                    // 2, upper letter 3, lower letter 4, bullet 23. Every other style falls back
                    // to 255, and the same code is repeated in \levelnfcn.
                    int nfc = 255;
                    switch (llf.NumberStyle)
                    {
                        case NumberStyle.Decimal: nfc = 0; break;
                        case NumberStyle.UpperRoman: nfc = 1; break;
                        case NumberStyle.LowerRoman: nfc = 2; break;
                        case NumberStyle.UpperLetter: nfc = 3; break;
                        case NumberStyle.LowerLetter: nfc = 4; break;
                        case NumberStyle.Bullet: nfc = 23; break;
                    }
                    Write("levelnfc", nfc);
                    Write("levelnfcn", nfc);

                    // Left and any other alignment write 0; centre is 1 and right is 2.
                    int jc = 0;
                    switch (llf.Alignment)
                    {
                        case HorizontalAlignment.Center: jc = 1; break;
                        case HorizontalAlignment.Right: jc = 2; break;
                    }
                    Write("leveljc", jc);
                    Write("leveljcn", jc);

                    // A tab after the number is 0, the default; a space is 1 and nothing is 2.
                    int fo = 0;
                    switch (llf.TrailingCharacter)
                    {
                        case ListTrailingCharacter.Space: fo = 1; break;
                        case ListTrailingCharacter.Nothing: fo = 2; break;
                    }
                    Write("levelfollow", fo);

                    Write("levelstartat", llf.StartAt);

                    // The number and text positions are written in twips.
                    Write("levelspace", (int)LengthUnitConverter.Convert(llf.NumberPosition, LengthUnit.Point, LengthUnit.Twip));
                    Write("levelindent", (int)LengthUnitConverter.Convert(llf.TextPosition, LengthUnit.Point, LengthUnit.Twip));

                    if (llf.IsOld)
                        Write("levelold");

                    // Level placeholders %1 to %9 become the characters 0 to 8, which RTF level
                    // text uses to stand for level numbers.
                    char[] lt = llf.NumberFormat.Replace("%1", "\x0").Replace("%2", "\x1").Replace("%3", "\x2").Replace(
                        "%4", "\x3").Replace("%5", "\x4").Replace("%6", "\x5").Replace("%7", "\x6").Replace(
                        "%8", "\x7").Replace("%9", "\x8").ToCharArray();
                    Write7('{');
                    Write("leveltext");
                    // The level text starts with its length as a \'hh escape, which holds at most
                    // 255 characters. For example, "%1.%2." becomes the characters 0, '.', 1, '.'
                    // and is written as \'04\'00.\'01.;.
                    Write8(lt.Length);
                    WriteText(lt);
                    Write7(';');
                    Write7('}');

                    Write7('{');
                    Write("levelnumbers");
                    // Lists the 1-based positions of the placeholder characters in the level text;
                    // in the example above, positions 1 and 3 give \'01\'03.
                    for (int j = 0; j < lt.Length; j++)
                        if (lt[j] < 0x9)
                            Write8(j + 1);
                    Write7(';');
                    Write7('}');

                    WriteParagraphFormat(llf.ParagraphFormat);
                    WriteCharacterFormat(llf.CharacterFormat, true);

                    Write7('}');
                }
                // After the levels come the list's name and its \listid.
                Write7('{');
                Write("listname");
                WriteText(st.Name + ";");
                Write7('}');
                Write("listid", pair.Value);
                Write7('}');
            }
            Write7('}');
            Write7('{');
            Write("*");
            Write("listoverridetable");
            // Overrides are written in _listOverrides order, numbered from 1, so each \ls here
            // matches the number WriteBlocks assigned.
            int ls = 1;
            foreach (ListFormat l in _listOverrides)
            {
                Write7('{');
                Write("listoverride");
                Write("listid", nums[l.Style]);
                // A start-at override is written only for a format that is not inherited and has a
                // directly set start value; all others declare zero overrides.
                if (!l.IsInherited && l.ListLevelFormat.GetDirectData().StartAt.HasValue)
                {
                    Write("listoverridecount", 1);
                    Write7('{');
                    Write("lfolevel");
                    Write("listoverridestartat");
                    Write("levelstartat", l.ListLevelFormat.GetDirectData().StartAt.Value);
                    Write7('}');
                }
                else
                    Write("listoverridecount", 0);
                Write("ls", ls++);
                Write7('}');
            }
            Write7('}');
        }

        /// <summary>
        /// Writes the \info group. Each built-in text property gets a group only when non-empty,
        /// and its text passes through the code-page writer.
        /// </summary>
        private void WriteDocumentProperties()
        {
            Write7('{');
            Write("info");

            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.Title]))
            {
                Write7('{');
                Write("title");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.Title]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]))
            {
                Write7('{');
                Write("subject");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.Author]))
            {
                Write7('{');
                Write("author");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.Author]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.Manager]))
            {
                Write7('{');
                Write("manager");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.Manager]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.Company]))
            {
                Write7('{');
                Write("company");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.Company]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.LastSavedBy]))
            {
                Write7('{');
                Write("operator");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.LastSavedBy]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.Category]))
            {
                Write7('{');
                Write("category");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.Category]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]))
            {
                Write7('{');
                Write("keywords");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.Comments]))
            {
                Write7('{');
                Write("comment");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.Comments]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.Status]))
            {
                Write7('{');
                Write("doccomm");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.Status]);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase]))
            {
                Write7('{');
                Write("hlinkbase");
                WriteAnsiText(_document.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase]);
                Write7('}');
            }

            DateTime dt;
            // Creation and last-saved dates are parsed with DateTime.TryParse under the current
            // culture. A value that does not parse is omitted, and a parsed one is split into
            // year, month, day, hour, minute and second.
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated]) &&
                DateTime.TryParse(_document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated], out dt))
            {
                Write7('{');
                Write("creatim");
                Write("yr", dt.Year);
                Write("mo", dt.Month);
                Write("dy", dt.Day);
                Write("hr", dt.Hour);
                Write("min", dt.Minute);
                Write("sec", dt.Second);
                Write7('}');
            }
            if (!string.IsNullOrEmpty(_document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved]) &&
                DateTime.TryParse(_document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved], out dt))
            {
                Write7('{');
                Write("revtim");
                Write("yr", dt.Year);
                Write("mo", dt.Month);
                Write("dy", dt.Day);
                Write("hr", dt.Hour);
                Write("min", dt.Minute);
                Write("sec", dt.Second);
                Write7('}');
            }
            // Custom properties each write a name, a \proptype chosen by the value's runtime type,
            // and a \staticval text.
            if (_document.Properties.Custom.Count > 0)
            {
                Write7('{');
                Write("*");
                Write("userprops");
                foreach (KeyValuePair<string, object> p in _document.Properties.Custom)
                {
                    Write7('{');
                    Write("propname");
                    WriteAnsiText(p.Key);
                    Write7('}');
                    // bool is type 11, DateTime 64, int 3, double 5. Any other value is cast to
                    // string with type 30, so a value of another type throws InvalidCastException.
                    if (p.Value is bool)
                    {
                        Write("proptype", 11);
                        Write7('{');
                        Write("staticval");
                        if ((bool)p.Value)
                            WriteAnsiText("1");
                        else
                            WriteAnsiText("0");
                        Write7('}');
                    }
                    else if (p.Value is DateTime)
                    {
                        Write("proptype", 64);
                        Write7('{');
                        Write("staticval");
                        DateTime d = (DateTime)p.Value;
                        // Dates and doubles are formatted with the current culture.
                        WriteAnsiText(d.ToString());
                        Write7('}');
                    }
                    else if (p.Value is int)
                    {
                        Write("proptype", 3);
                        Write7('{');
                        Write("staticval");
                        int i = (int)p.Value;
                        WriteAnsiText(i.ToString());
                        Write7('}');
                    }
                    else if (p.Value is double)
                    {
                        Write("proptype", 5);
                        Write7('{');
                        Write("staticval");
                        double d = (double)p.Value;
                        WriteAnsiText(d.ToString());
                        Write7('}');
                    }
                    else
                    {
                        Write("proptype", 30);
                        Write7('{');
                        Write("staticval");
                        string s = (string)p.Value;
                        WriteAnsiText(s);
                        Write7('}');
                    }
                }
                Write7('}');
            }

            Write7('}');
        }

        #endregion

        #region IDocumentWriter Members

        /// <summary>
        /// Writes the document as RTF in four buffers and concatenates them out of order. The
        /// header goes into headerText and the body into bodyText. Default formats, styles, lists and
        /// info go into formatText, and the font and colour tables into tableText. The body and
        /// formatText must be written before tableText, because writing them is what fills _fonts
        /// and _colors; the tables can only list what has been used. The stream receives
        /// headerText, tableText, formatText, bodyText, which is the order RTF requires.
        /// </summary>
        public void SaveDocument(DocumentCore document, System.IO.Stream stream, SaveOptions options)
        {
            // initialization
            RtfSaveOptions rtfopts = (RtfSaveOptions)options;
            // The document must be set before any Write method runs, since the body, formats and
            // properties all read it. The options must be RtfSaveOptions, or the cast above
            // throws.
            _document = document;
            _encoding = rtfopts.Encoding;

            // list styles are not part of the style sheet
            foreach (Style s in document.Styles.Where(s => !(s is ListStyle)))
                _styles[s] = _styles.Count + 1;

            // write sections and calculate used styles and lists
            StringBuilder headerText = new StringBuilder();
            // By now every non-list style has its 1-based number in document order, so body
            // references and style-sheet entries agree.
            _sb = headerText;
            Write7('{');
            Write("rtf", 1);
            Write("ansi");
            Write("ansicpg", _encoding.CodePage);
            Write("uc", 1);
            Write("deff", 0);

            StringBuilder bodyText = new StringBuilder();
            _sb = bodyText;
            // Writing the body fills _fonts, _colors and _listOverrides; WriteLists depends on the
            // last of these.
            WriteDocumentBody();
            // The brace closing the whole document goes at the end of the body buffer, which is
            // copied to the stream last.
            Write7('}');

            // write default character format, default paragraph format, styles, lists and properties
            StringBuilder formatText = new StringBuilder();
            _sb = formatText;
            WriteDefaultCharacterFormat();
            WriteDefaultParagraphFormat();
            WriteStyles();
            // Lists are written after styles and defaults, but only the overrides collected from
            // the body appear.
            WriteLists();
            WriteDocumentProperties();

            // write font table and color table
            StringBuilder tableText = new StringBuilder();
            _sb = tableText;
            WriteFontTable();
            WriteColorTable();

            // write to stream
            System.IO.StreamWriter sw = new System.IO.StreamWriter(stream, rtfopts.Encoding);
            sw.Write(headerText.ToString());
            sw.Write(tableText.ToString());
            sw.Write(formatText.ToString());
            sw.Write(bodyText.ToString());
            sw.Flush();
        }
        #endregion
    }
}
