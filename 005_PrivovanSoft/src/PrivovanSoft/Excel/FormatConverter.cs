/*
 * Turns a spreadsheet cell's stored format and value into renderable output: border edges with
 * pattern, width and colour, paragraph alignment and rotation, fonts, and display text built from
 * spreadsheet number format codes. CreateCellRuns is the main path. It pushes the cell format onto
 * the canvas writer, may re-evaluate the cell's formula, formats numbers and dates through
 * FormatValue, splits the text into runs and line breaks, and then sets alignment and script
 * offsets. FormatValue parses each format code once into a FormatDescriptor and keeps it in the
 * static dict, which BuildFormatTable seeds with four entries on first use; fraction masks go
 * through FormatFraction and Cover. The static culture field is shared between calls and is
 * overwritten on every FormatValue call, so any later formatting step in that call reads the
 * culture chosen for its code.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SkiaSharp;
using System.Globalization;

namespace PrivovanSoft.Excel
{
	internal sealed partial class FormatConverter
	{
        /// <summary>
        /// Starts as the current culture, but FormatValue replaces it on every call with the
        /// culture parsed from, or cached for, that format code, which is often null. A null
        /// provider in ToString means the current culture.
        /// </summary>
        private static CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Parsed format codes, keyed by the code exactly as the caller passed it, before any
        /// marker is removed. Entries are only ever added, so the cache grows by one per distinct
        /// code.
        /// </summary>
        private static Dictionary<string, FormatDescriptor> dict = new Dictionary<string, FormatDescriptor>();
        /// <summary>
        /// Set by BuildFormatTable once its entries are in place. Calling BuildFormatTable a second
        /// time would make dict.Add throw on the keys it already added.
        /// </summary>
        private static bool hasDefaultNumberFormats = false;
        private static Dictionary<double, FontInfo2> fontCache = new Dictionary<double, FontInfo2>();

        /// <summary>
        /// Writes one edge per side whose style is nonzero, in the order bottom, top, left, right,
        /// then the diagonals. rightBorder, when given, can supply the right edge in place of the
        /// cell's own. Each edge calls ToBorderStyle twice, once for the pattern (Item1) and once
        /// for the width (Item2).
        /// </summary>
        public static void WriteCellBorders(CellBorders border, RecordWriter canvas, CellBorders rightBorder, double coeff)
        {
            // Runs before any edge is written, even when no side has a style.
            canvas.lqz();
            // A side whose jsj() compares equal to 0 gets no edge at all, so ToBorderStyle's None
            // result is never drawn from here.
            if (border[BorderSide.Bottom].jsj() != 0)
                canvas.Z(BorderEdge.Bottom, FormatConverter.ToBorderStyle(border[BorderSide.Bottom].jsj(), coeff).Item1,
                    FormatConverter.ToArgbColor(border[BorderSide.Bottom].Z()), FormatConverter.ToBorderStyle(border[BorderSide.Bottom].jsj(), coeff).Item2);
            if (border[BorderSide.Top].jsj() != 0)
                canvas.Z(BorderEdge.Top, FormatConverter.ToBorderStyle(border[BorderSide.Top].jsj(), coeff).Item1,
                    FormatConverter.ToArgbColor(border[BorderSide.Top].Z()), FormatConverter.ToBorderStyle(border[BorderSide.Top].jsj(), coeff).Item2);
            if (border[BorderSide.Left].jsj() != 0)
                canvas.Z(BorderEdge.Left, FormatConverter.ToBorderStyle(border[BorderSide.Left].jsj(), coeff).Item1,
                    FormatConverter.ToArgbColor(border[BorderSide.Left].Z()), FormatConverter.ToBorderStyle(border[BorderSide.Left].jsj(), coeff).Item2);
            // The right edge comes from rightBorder only when it is non-null and its own right
            // side has a style. If rightBorder is null or its right side is 0, the cell's own
            // right side is used instead.
            if (rightBorder != null && rightBorder[BorderSide.Right].jsj() != 0)
                canvas.Z(BorderEdge.Right, FormatConverter.ToBorderStyle(rightBorder[BorderSide.Right].jsj(), coeff).Item1,
                    FormatConverter.ToArgbColor(rightBorder[BorderSide.Right].Z()), FormatConverter.ToBorderStyle(rightBorder[BorderSide.Right].jsj(), coeff).Item2);
            else
                if (border[BorderSide.Right].jsj() != 0)
                    canvas.Z(BorderEdge.Right, FormatConverter.ToBorderStyle(border[BorderSide.Right].jsj(), coeff).Item1,
                        FormatConverter.ToArgbColor(border[BorderSide.Right].Z()), FormatConverter.ToBorderStyle(border[BorderSide.Right].jsj(), coeff).Item2);

            // The two diagonals are tested separately inside, so one can be drawn without the
            // other.
            if ((border[BorderSide.DiagonalDown].jsj() != 0) || (border[BorderSide.DiagonalUp].jsj() != 0))
            {
                if (border[BorderSide.DiagonalDown].jsj() != 0)
                    canvas.Z(BorderEdge.DiagonalDown, FormatConverter.ToBorderStyle(border[BorderSide.DiagonalDown].jsj(), coeff).Item1,
                        FormatConverter.ToArgbColor(border[BorderSide.DiagonalDown].Z()), FormatConverter.ToBorderStyle(border[BorderSide.DiagonalDown].jsj(), coeff).Item2);

                if (border[BorderSide.DiagonalUp].jsj() != 0)
                    canvas.Z(BorderEdge.DiagonalUp, FormatConverter.ToBorderStyle(border[BorderSide.DiagonalUp].jsj(), coeff).Item1,
                         FormatConverter.ToArgbColor(border[BorderSide.DiagonalUp].Z()), FormatConverter.ToBorderStyle(border[BorderSide.DiagonalUp].jsj(), coeff).Item2);

            }

        }

        /// <summary>
        /// Maps a spreadsheet line style to a drawing pattern and a width. The base widths are 0.5
        /// for Hair, 1.5 for the Medium variants, 2.0 for Thick and 1.0 for the rest. The scale
        /// factor is applied only when it is below 1, so borders shrink when zoomed out but never
        /// thicken. Example: Medium with coeff 0.5 gives (Solid, 0.75); Medium with coeff 2 stays
        /// at (Solid, 1.5).
        /// </summary>
        public static Tuple<BorderLineStyle, double> ToBorderStyle(LineStyle borderStyle, double coeff)
        {
            BorderLineStyle lineStyle = BorderLineStyle.None;
            double width = 1.0;


            switch (borderStyle)
            {
                // Hair is drawn as a dotted line at half the normal width.
                case LineStyle.Hair:
                    lineStyle = BorderLineStyle.Dotted;
                    width = 0.5;
                    break;
                case LineStyle.DashDot:
                    lineStyle = BorderLineStyle.DashDot;
                    break;
                case LineStyle.DashDotDot:
                    lineStyle = BorderLineStyle.DashDotDot;
                    break;
                case LineStyle.Dashed:
                    lineStyle = BorderLineStyle.Dashed;
                    break;
                case LineStyle.Dotted:
                    lineStyle = BorderLineStyle.Dotted;
                    break;
                case LineStyle.Double:
                    lineStyle = BorderLineStyle.Double;
                    break;
                case LineStyle.Medium:
                    lineStyle = BorderLineStyle.Solid;
                    width = 1.5;
                    break;
                case LineStyle.MediumDashDot:
                    lineStyle = BorderLineStyle.DashDot;
                    width = 1.5;
                    break;
                case LineStyle.MediumDashDotDot:
                    lineStyle = BorderLineStyle.DashDotDot;
                    width = 1.5;
                    break;
                case LineStyle.MediumDashed:
                    lineStyle = BorderLineStyle.Dashed;
                    width = 1.5;
                    break;
                case LineStyle.Thick:
                    lineStyle = BorderLineStyle.Thick;
                    width = 2.0;
                    break;
                case LineStyle.Thin:
                    lineStyle = BorderLineStyle.Solid;
                    break;
                // An unlisted style yields None but still carries the default width of 1.0, scaled
                // by coeff when coeff is below 1.
                default:
                    lineStyle = BorderLineStyle.None;
                    break;
            }

            return new Tuple<BorderLineStyle, double>(lineStyle, coeff < 1 ? width * coeff : width);
        }

        /// <summary>
        /// The channels are passed in alpha, red, green, blue order; each is taken unchanged from
        /// the SKColor.
        /// </summary>
        public static ArgbColor ToArgbColor(SKColor color)
        {
            return new ArgbColor(color.Alpha, color.Red, color.Green, color.Blue);
        }

        /// <summary>
        /// Sets two paragraph values, through nco().Z and nco().C, from the horizontal alignment.
        /// The amounts are multiples of LengthUnits.nmw(), and cell.U() decides whether a negative
        /// amount is applied. A value from cell.nua() below 1 is replaced by 0.3, so nua() 0 gives
        /// 0.3 × nmw() and nua() 2 gives 2 × nmw(). Far mirrors Near with Z and C swapped, and
        /// Center only changes values when U() is false.
        /// </summary>
        public static void ApplyScriptOffset(CellParagraph textFormat, CellFormat cell)
        {
            switch (textFormat.nco().nke())
            {
                case CellAlignment.Near:
                case CellAlignment.Justify:
                    if (!cell.U())
                    {
                        textFormat.nco().C(Convert.ToDouble(-LengthUnits.nmw()));
                    }

                    textFormat.nco().Z((cell.nua() < 1 ? 0.3 : cell.nua()) * (double)LengthUnits.nmw());
                    break;
                case CellAlignment.Far:
                    if (!cell.U())
                    {
                        textFormat.nco().Z(Convert.ToDouble(-LengthUnits.nmw()));
                    }

                    textFormat.nco().C((cell.nua() < 1 ? 0.3 : cell.nua()) * (double)LengthUnits.nmw());
                    break;
                case CellAlignment.Center:
                    if (!cell.U())
                    {
                        // Center splits the negative amount evenly, half to each value.
                        textFormat.nco().Z(Convert.ToDouble(-LengthUnits.nmw()) / 2);
                        textFormat.nco().C(Convert.ToDouble(-LengthUnits.nmw()) / 2);
                    }

                    break;
            }

            // For Near with U() false, this runs after the switch and replaces the C value set
            // above (−nmw()) with −50. Justify keeps −nmw().
            if (textFormat.nco().nke() == CellAlignment.Near && !cell.U())
            {
                textFormat.nco().C(-50);
            }
        }
        
        /// <summary>
        /// Builds the paragraph for one cell and adds it to the canvas list. It returns null, with
        /// nothing added, when the cell has no format or no value. row_num and col_num are passed
        /// to the formula evaluator one higher, so row_num 0 becomes row 1.
        /// </summary>
        public static CellParagraph CreateCellRuns(Cell t, RenderContext canvas, double coeff, int row_num, int col_num)
        {
            // The format is pushed to the writer before the null check. With a null format the
            // call changes nothing, because ApplyCellFormat needs a non-null format in both of its
            // branches.
            FormatConverter.ApplyCellFormat(((CellData)t).JKFgZ(), canvas.jke(), ((CellData)t).JKFgZ() != null);
            if (((CellData)t).JKFgZ() == null)
            {
                return null;
            }

            CellParagraph paragraph = new CellParagraph(((DocumentContext)canvas).Z());

            // Starts as what ((CellData)t).JKFgZ() returns and is replaced by the formula result
            // when a formula is evaluated.
            object formattedValue = ((CellData)t).JKFgZ();
            try
            {
                // A formula is evaluated only when t.jzb() is non-null and its lea() text differs
                // from a fixed constant.
                if (t.jzb() != null &&
                    t.jzb().lea() != StringDecoder.Z(-1320684353)
                    )
                {
                    // The evaluator's static list is reset before each evaluation, so entries left
                    // by an earlier cell don't carry over.
                    FormulaEvaluator.ito = new List<string>();
                    FormulaEvaluator evaluator = new FormulaEvaluator(((CellData)t).Z(), t.jzb().lea(), row_num + 1, col_num + 1);
                    formattedValue = evaluator.Z(-1, false);
                    // A non-null result is stored back on the cell, with a null-string clear
                    // first. A null result clears the cell and falls back to whatever it then
                    // returns.
                    if (formattedValue != null)
                    {
                        t.JKFgZ((string)null);
                        t.JKFgZ(formattedValue);
                    }
                    else
                    {
                        t.JKFgZ((string)null);
                        formattedValue = ((CellData)t).JKFgZ();
                    }
                }
            }
            catch
            {
            }

            // This also covers a formula that evaluated to nothing and a failed evaluation that
            // left no value, because exceptions above are swallowed.
            if (formattedValue == null)
            {
                return null;
            }

            // objTypeName later chooses between right and left alignment for General. It becomes
            // the constant that ToHorizontalAlignment tests for Far when nub() differs from a
            // fixed constant and either nub() is non-empty or the value parses as a double. Rich
            // text is excluded from the double test.
            string objTypeName = ((CellData)t).JKFgZ() != null ? ((CellData)t).JKFgZ().GetType().Name : string.Empty;

            if (((CellData)t).JKFgZ().nub() != StringDecoder.Z(-1320865442))
            {
                if (((CellData)t).JKFgZ().nub() != null && ((CellData)t).JKFgZ().nub() != string.Empty ||
                    (!(formattedValue is RichTextCollection) &&
                        double.TryParse(formattedValue.ToString(), out double result)))         // if number format is predefined or value is number
                {
                    objTypeName = StringDecoder.Z(-1320942172);
                }
            }

            // This alignment is replaced later in both branches; it only stays in effect if a
            // branch doesn't overwrite it.
            paragraph.nco().Z(FormatConverter.ToHorizontalAlignment(((CellData)t).JKFgZ().ntx(), objTypeName));
            

            // Rich text already carries per-run attributes, so it skips number formatting and the
            // paragraph defaults set in the other branch.
            if (formattedValue is RichTextCollection)
            {
                FormatConverter.AppendCellRuns(t, paragraph, coeff);

                //Most properties for all segments of Data are set the same
                paragraph.Z(FormatConverter.CreateFontInfo(t, coeff));

                // For rotated text the vertical alignment takes the place of the horizontal one,
                // and TopToBottom selects the unrotated mapping in ToVerticalAlignment.
                if (canvas.jke().nlc() == TextDirection.BottomToTop ||
                    canvas.jke().nlc() == TextDirection.TopToBottom)
                {
                    paragraph.nco().Z(FormatConverter.ToVerticalAlignment(((CellData)t).JKFgZ().nty(), canvas.jke().nlc() == TextDirection.TopToBottom));
                }
                else
                {
                    // Here the alignment comes from a fixed constant instead of objTypeName, so
                    // General does not look at the value's type.
                    paragraph.nco().Z(FormatConverter.ToHorizontalAlignment(((CellData)t).JKFgZ().ntx(), StringDecoder.Z(-1320942153)
                        ));
                }

                FormatConverter.ApplyScriptOffset(paragraph, ((CellData)t).JKFgZ());

                canvas.jkd().Add(paragraph);
            }
            else
            {
                // Plain values reset these paragraph settings before runs are added; the rich-text
                // branch leaves them as they are.
                paragraph.nco().D(false);
                paragraph.nco().t(false);
                paragraph.nco().y(0);
                paragraph.nco().U(0);
                paragraph.nco().Z(FontFamily2.Swiss);
                paragraph.nco().u(1.0);
                paragraph.nco().y(true);

                // Only values that parse as a double, or are DateTime, go through FormatValue, and
                // only when nub() is non-empty. A null result becomes an empty string, so a date
                // serial out of range shows as blank. A numeric string such as "12" takes
                // FormatValue's non-primitive path, because its type is string.
                if (double.TryParse(formattedValue.ToString(), out double result2) ||
                    formattedValue is DateTime)
                {
                    if (((CellData)t).JKFgZ().nub() != null && ((CellData)t).JKFgZ().nub() != string.Empty)
                    {
                        formattedValue = FormatConverter.FormatValue(formattedValue, ((CellData)t).JKFgZ().nub(), true) ?? string.Empty;
                    }
                }
                // Tabs become spaces, a fixed constant is removed, and the text is split on '\n'.
                // Every piece becomes a run, including empty ones, with a line break between
                // neighbours: "a\nb" gives run a, a break, then run b.
                string[] array = formattedValue.ToString().Replace('\t', ' ').Replace(StringDecoder.Z(-1320848767), string.Empty).Split(new char[]
                {
                    '\n'
                });
                for (int index = 0; index < array.Length; index++)
                {
                    string text2 = array[index];
                    // Each run gets its own FontInfo2 from CreateFontInfo.
                    TextElement twp2 = new TextElement(((DocumentContext)canvas).Z(), text2, FormatConverter.CreateFontInfo(t, coeff));
                    paragraph.Z().Add(twp2);
                    if (index < array.Length - 1)
                    {
                        paragraph.Z().Add(new LineBreak(((DocumentContext)canvas).Z(), BreakKind.Line));
                    }
                }

                if (canvas.jke().nlc() == TextDirection.BottomToTop ||
                    canvas.jke().nlc() == TextDirection.TopToBottom)
                {
                    paragraph.nco().Z(FormatConverter.ToVerticalAlignment(((CellData)t).JKFgZ().nty(), canvas.jke().nlc() == TextDirection.TopToBottom));
                }
                else
                {
                    // Recomputed from the formatted value, which after FormatValue is usually a
                    // string. Because nub() is non-empty whenever formatting happened, the
                    // constant is still chosen in that case.
                    objTypeName = formattedValue != null ? formattedValue.GetType().Name : string.Empty;
                    if (((CellData)t).JKFgZ().nub() != StringDecoder.Z(-1320865442))
                    {
                        if (((CellData)t).JKFgZ().nub() != null && ((CellData)t).JKFgZ().nub() != string.Empty ||
                            (double.TryParse(formattedValue.ToString(), out result2))
                            )         // if number format is predefined or value is number
                        {
                            objTypeName = StringDecoder.Z(-1320942172);
                        }
                    }
                    paragraph.nco().Z(FormatConverter.ToHorizontalAlignment(((CellData)t).JKFgZ().ntx(), objTypeName));
                }
                // The paragraph font is set after the runs are added and uses the same
                // CreateFontInfo result as the runs.
                paragraph.Z(FormatConverter.CreateFontInfo(t, coeff));

                FormatConverter.ApplyScriptOffset(paragraph, ((CellData)t).JKFgZ());

                canvas.jkd().Add(paragraph);
            }

            return paragraph;
        }

        /// <summary>
        /// Seeds the cache with four descriptors under fixed constant keys, two date-time kinds
        /// with no style, short date and short date-time, and one number kind. The third entry uses
        /// its own section text as its key. The flag is set last, so it stays false if an Add
        /// throws.
        /// </summary>
        private static void BuildFormatTable()
        {
            FormatDescriptor item = default(FormatDescriptor);

            item = default(FormatDescriptor);
            item.SetSections(new List<string>());
            item.GetSections().Add(StringDecoder.Z(-1320942528));
            item.SetSectionKind(FormatKind.DateTime);
            item.SetDateStyle(DateStyle.None);
            item.SetHasText(false);
            dict.Add(StringDecoder.Z(-1320923018), item);

            item = default(FormatDescriptor);
            item.SetSections(new List<string>());
            item.GetSections().Add(StringDecoder.Z(-1320942500));
            item.SetSectionKind(FormatKind.Number);
            item.SetHasText(false);
            dict.Add(StringDecoder.Z(-1320942471), item);

            item = default(FormatDescriptor);
            item.SetSections(new List<string>());
            item.GetSections().Add(StringDecoder.Z(-1320923046));
            item.SetSectionKind(FormatKind.DateTime);
            item.SetDateStyle(DateStyle.ShortDate);
            dict.Add(StringDecoder.Z(-1320923046), item);

            item = default(FormatDescriptor);
            item.SetSections(new List<string>());
            item.GetSections().Add(StringDecoder.Z(-1320942586));
            item.SetSectionKind(FormatKind.DateTime);
            item.SetDateStyle(DateStyle.ShortDateTime);
            dict.Add(StringDecoder.Z(-1320922941), item);

            // FormatValue checks this flag on every call, so the seeding happens once per process.
            hasDefaultNumberFormats = true;
        }

        /// <summary>
        /// Converts a value to display text using a spreadsheet format code. The parse of each code
        /// is cached in the static dict and keyed by the unmodified code. A repeated code therefore
        /// skips parsing and restores the culture stored with its entry.
        /// </summary>
        internal static string FormatValue(object value, string formatCode, bool fromCell)
        {
            // Seeding happens lazily here, before the first lookup, so the seeded keys are in
            // place before any parsed code is added.
            if (hasDefaultNumberFormats == false)
                BuildFormatTable();

            FormatDescriptor descriptor;
            if (!dict.ContainsKey(formatCode))
            {
                // The key is saved before formatCode is edited, so later calls with the same
                // original code hit the cache.
                string key = formatCode;
                bool inQuotes = false;
                bool inBrackets = false;
                string bracketText = string.Empty;
                bool escaped = false;
                bool hasHours = false;
                bool skipNext = false;
                bool skipFill = false;
                // When the code contains this marker, the marker is removed and the kind becomes
                // DateTime. Hours are then written as .NET 'h', the 12-hour specifier, rather than
                // 'H', and every section gets a fixed suffix.
                bool hasTimeMarker = formatCode.Contains(StringDecoder.Z(-1320903943));
                List<int> decimalPositions = new List<int>();
                StringBuilder section = new StringBuilder();
                // Reset so that a code with no locale section stores null, meaning the current
                // culture at format time.
                culture = null;
                FormatDescriptor parsed = default(FormatDescriptor);
                // The kind stays Unknown until the first digit placeholder or date letter appears
                // outside quotes and brackets.
                parsed.SetSectionKind(FormatKind.Unknown);
                parsed.SetSections(new List<string>());
                if (hasTimeMarker)
                {
                    formatCode = Regex.Replace(formatCode, StringDecoder.Z(-1320903943), string.Empty);
                    parsed.SetSectionKind(FormatKind.DateTime);
                }

                // Scans the code one character at a time. The tests are checked in order: quote
                // toggle, fill skip, quoted text, bracket text, underscore skip, section
                // separator, then ordinary characters. A '"' therefore toggles quoting even inside
                // brackets, and the character after '*' is dropped before quoting is considered.
                for (int i = 0; i < formatCode.Length; i++)
                {
                    char ch = formatCode[i];
                    // The quote mark itself is kept, so the .NET format string sees quoted
                    // literals.
                    if (ch == '"')
                    {
                        inQuotes = !inQuotes;
                        section.Append(ch);
                    }
                    else if (skipFill)
                    {
                        skipFill = false;
                    }
                    else if (inQuotes && !inBrackets)
                    {
                        section.Append(ch);
                    }
                    else if (inBrackets)
                    {
                        // Brackets are gathered whole and handled at ']', so their content never
                        // reaches the per-character rules below.
                        if (ch == ']')
                        {
                            inBrackets = false;
                            // A '$' bracket holds currency text and, after the separator, a
                            // date-style word or a locale. The currency text after '$' is appended
                            // wrapped on both sides in a fixed constant.
                            if (bracketText[0] == '$')
                            {
                                // Split with a constant used as a regex pattern; parts[0] is the
                                // text before it.
                                string[] parts = Regex.Split(bracketText, StringDecoder.Z(-1320687103));
                                if (parts[0].Length > 1)
                                {
                                    section.Append(StringDecoder.Z(-1320741294) + parts[0].Substring(1, parts[0].Length - 1) + StringDecoder.Z(-1320741294));
                                }
                                if (parts.Length > 1)
                                {
                                    // The two fixed words select the long date or long time style,
                                    // and the locale is left unchanged.
                                    if (parts[1].Equals(StringDecoder.Z(-1320942552), StringComparison.OrdinalIgnoreCase))
                                    {
                                        parsed.SetDateStyle(DateStyle.LongDate);
                                    }
                                    else if (parts[1].Equals(StringDecoder.Z(-1320942555), StringComparison.OrdinalIgnoreCase))
                                    {
                                        parsed.SetDateStyle(DateStyle.LongTime);
                                    }
                                    else
                                    {
                                        // A locale given in hex keeps only its low 16 bits:
                                        // "F0409" parses to 0xF0409, and & 0xFFFF gives 0x0409.
                                        // Text that is not hex is tried as a culture name. Either
                                        // failure leaves culture null, and with several locale
                                        // brackets the last one wins.
                                        int localeId;
                                        if (int.TryParse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out localeId))
                                        {
                                            try
                                            {
                                                culture = CultureInfo.GetCultureInfo(localeId & 0xFFFF);
                                            }
                                            catch
                                            {
                                                culture = null;
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                culture = CultureInfo.GetCultureInfo(parts[1]);
                                            }
                                            catch
                                            {
                                                culture = null;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (bracketText.StartsWith(StringDecoder.Z(-1320848701)) || bracketText.StartsWith(StringDecoder.Z(-1320684778)) || bracketText.StartsWith(StringDecoder.Z(-1320684353)))
                            {
                                // Brackets starting with one of three fixed prefixes are dropped
                                // from the output and only mark the style as Custom.
                                parsed.SetDateStyle(DateStyle.Custom);
                            }
                            else
                            {
                                // Any other bracket keeps its content, without the brackets, as
                                // literal format text.
                                section.Append(bracketText);
                                parsed.SetDateStyle(DateStyle.Custom);
                            }
                        }
                        else
                        {
                            bracketText += ch.ToString();
                        }
                    }
                    else if (skipNext)
                    {
                        // The character after '_' is dropped entirely; nothing stands in for its
                        // width.
                        skipNext = false;
                    }
                    else if (ch == ';')
                    {
                        // ';' closes a section. FormatValue later reads section 0 as the default
                        // and positive format, section 1 as negative and section 2 as zero.
                        parsed.GetSections().Add(section.ToString() + (hasTimeMarker ? StringDecoder.Z(-1320708733) : string.Empty));
                        section = new StringBuilder();
                    }
                    else
                    {
                        // Lowered with the invariant culture, so letter tests don't depend on the
                        // current culture.
                        char lower = ch.ToString().ToLower(CultureInfo.InvariantCulture)[0];
                        if (parsed.GetSectionKind() == FormatKind.Unknown)
                        {
                            // Example: "0.00" becomes Number, "yyyy" becomes DateTime, and
                            // "General" stays Unknown because none of its letters are y, m, d, h
                            // or s.
                            if (ch == '0' || ch == '#' || ch == '.')
                                parsed.SetSectionKind(FormatKind.Number);
                            else if (lower == 'y' || lower == 'm' || lower == 'd' || lower == 'h' || lower == 's')
                                parsed.SetSectionKind(FormatKind.DateTime);
                        }

                        // Escaped '.' and ',' keep their backslash so .NET treats them literally.
                        // Other escaped characters are appended without a backslash.
                        if (escaped)
                        {
                            if (ch == '.' || ch == ',')
                                section.Append('\\');
                            section.Append(ch);
                            escaped = false;
                        }
                        else if (ch == '[')
                        {
                            bracketText = string.Empty;
                            inBrackets = true;
                        }
                        else if (ch == '\\')
                        {
                            escaped = true;
                        }
                        else if (ch == '0' || ch == '#' || ch == '.' || ch == ',' || ch == '%' || lower == 's')
                        {
                            // Decimal points are recorded by their position in the current section
                            // so that QuoteDecimalPoints can quote them in date formats.
                            section.Append(ch);
                            if (ch == '.')
                                decimalPositions.Add(section.Length - 1);
                        }
                        else if (lower == 'h')
                        {
                            // hasHours is never reset, even across sections, so an hour token
                            // anywhere earlier makes every later 'm' mean minutes.
                            section.Append(hasTimeMarker ? 'h' : 'H');
                            hasHours = true;
                        }
                        else if (lower == 'm')
                        {
                            // 'm' means month unless an hour token came before: "mm/dd" becomes
                            // "MM/dd", and "hh:mm" becomes "HH:mm".
                            section.Append(hasHours ? 'm' : 'M');
                        }
                        else if (ch == '_')
                        {
                            skipNext = true;
                        }
                        else if (ch == '?')
                        {
                            // A '?' digit placeholder turns into one space in the .NET format.
                            section.Append(' ');
                        }
                        else if (ch == '/')
                        {
                            // In number formats '/' starts a fraction. The numerator mask is found
                            // by walking back over '?', '#' and '0', and the denominator by
                            // walking forward over '?', '#' and any digit, so a fixed denominator
                            // like 4 is kept.
                            if (parsed.GetSectionKind() == FormatKind.Number)
                            {
                                // Example "# ?/4": at i = 3 the walk stops at the space at index
                                // 1. One character is removed from "#  " to leave "# ", end
                                // reaches 5, and the fraction pattern becomes "?/4".
                                int start = i - 1;
                                while (start >= 0 && (formatCode[start] == '?' || formatCode[start] == '#' || formatCode[start] == '0'))
                                    start--;
                                if (start > 0)
                                    section.Remove(section.Length - (i - start - 1), i - start - 1);
                                int end = i + 1;
                                while (end < formatCode.Length && (formatCode[end] == '?' || formatCode[end] == '#' || formatCode[end] >= '0' && formatCode[end] <= '9'))
                                    end++;
                                // Stepping back one lets the loop's increment land on the character
                                // right after the denominator.
                                i = end - 1;
                                parsed.SetFractionPattern(formatCode.Substring(start + 1, end - start - 1));
                                // The whole fraction is left as a single '?' in the section, after
                                // the characters the numerator mask had added.
                                section.Append('?');
                            }
                            else
                            {
                                // Outside number formats the '/' is kept; in a .NET date format it
                                // is the culture's date separator.
                                section.Append('/');
                            }
                        }
                        else if (ch == '*')
                        {
                            // The repeat character after '*' is skipped through skipFill at the
                            // top of the loop.
                            skipFill = true;
                        }
                        else if (ch == '@')
                        {
                            // Appends the constant that FormatValue later checks for before
                            // calling string.Format, and marks the descriptor as having text.
                            section.Append(StringDecoder.Z(-1320774455));
                            parsed.SetHasText(true);
                        }
                        else if (ch == 'D')
                        {
                            // .NET date specifiers are case sensitive, so upper-case 'D' and 'Y'
                            // are lowered to the day and year specifiers.
                            section.Append('d');
                        }
                        else if (ch == 'Y')
                        {
                            section.Append('y');
                        }
                        else
                        {
                            // Anything else, such as spaces, other letters or symbols, is copied
                            // as is.
                            section.Append(ch);
                        }
                    }
                }

                // Quoting applies only to DateTime kinds, and only to the positions recorded
                // during the scan.
                if (parsed.GetSectionKind() == FormatKind.DateTime)
                    QuoteDecimalPoints(decimalPositions, section);

                // The last section needs no trailing ';'. The culture is stored with the entry so
                // that later cache hits restore it.
                parsed.GetSections().Add(section.ToString() + (hasTimeMarker ? StringDecoder.Z(-1320708733) : string.Empty));
                parsed.SetCulture(culture);
                dict.Add(key, parsed);
                descriptor = parsed;
            }
            else
            {
                // On a cache hit the stored culture overwrites the static field, even when it is
                // null.
                descriptor = dict[formatCode];
                culture = descriptor.GetCulture();
            }

            // Section 0 is used for positive numbers and for every non-number path.
            string format = descriptor.GetSections()[0];

            // double value
            if (value is decimal ||
                (value != null ? value.GetType().IsPrimitive : false))
            {
                double number;

                try
                {
                    number = Convert.ToDouble(value);
                }
                catch
                {
                    return string.Empty;
                }

                // Number formats pick a section by sign and format it with the parsed culture; a
                // fraction pattern routes to FormatFraction instead.
                if (descriptor.GetSectionKind() == FormatKind.Number)
                {
                    if (string.IsNullOrEmpty(descriptor.GetFractionPattern()))
                    {
                        string text;
                        // Zero uses section 2 only when at least three sections exist; otherwise
                        // it uses section 0.
                        if (number == 0.0)
                            text = number.ToString(descriptor.GetSections().Count > 2 ? descriptor.GetSections()[2] : format, culture);
                        else if (number < 0.0)
                        {
                            // When the negative section has no '-' of its own, the value is made
                            // positive so no minus is added. Example: sections "0.00" and "(0.00)"
                            // with −3.5 give "(3.50)", while a single section "0.00" gives
                            // "-3.50".
                            if (descriptor.GetSections().Count > 1 && !descriptor.GetSections()[1].Contains('-'))
                                number = -number;

                            text = number.ToString(descriptor.GetSections().Count > 1 ? descriptor.GetSections()[1] : format, culture);
                        }
                        else
                            text = number.ToString(format, culture);

                        if (!String.IsNullOrEmpty(text))
                        {
                            // When one of two constant pairs of text prefix and format prefix
                            // match, the first character of the result is dropped.
                            if (text.StartsWith(StringDecoder.Z(-1320687010)) && format.StartsWith(StringDecoder.Z(-1320687103))
                                || text.StartsWith(StringDecoder.Z(-1320942542), StringComparison.OrdinalIgnoreCase) && format.StartsWith(StringDecoder.Z(-1320686907), StringComparison.OrdinalIgnoreCase)
                                && format.IndexOf(StringDecoder.Z(-1320686883), StringComparison.OrdinalIgnoreCase) > 0)
                                return text.Substring(1);
                        }

                        return text;
                    }
                    else
                    {
                        return FormatConverter.FormatFraction(number, descriptor.GetFractionPattern(), format);
                    }
                }
                else if (descriptor.GetSectionKind() == FormatKind.DateTime)
                {
                    // A serial date is accepted from 0 up to the OLE Automation value of
                    // DateTime.MaxValue. The whole part counts days and the fraction is the time
                    // of day, so 0.25 is 06:00.
                    if (number >= 0.0 && number <= DateTime.MaxValue.ToOADate())
                    {
                        DateTime dt = DateTime.FromOADate(number);
                        // The long and short styles use the current culture's patterns rather than
                        // the parsed culture. The fixed single-format cases that follow return the
                        // day, month or minute as a bare number with no padding.
                        if (descriptor.GetDateStyle() == DateStyle.LongDate)
                            return dt.ToLongDateString();
                        else if (descriptor.GetDateStyle() == DateStyle.LongTime)
                            return dt.ToLongTimeString();
                        else if (descriptor.GetDateStyle() == DateStyle.ShortDate)
                            return dt.ToShortDateString();
                        else if (descriptor.GetDateStyle() == DateStyle.ShortDateTime)
                            return dt.ToShortDateString() + StringDecoder.Z(-1320684800) + dt.ToShortTimeString();
                        else if (format == StringDecoder.Z(-1320848711) ||
                            format == StringDecoder.Z(-1320848751))
                            return dt.Day.ToString();
                        else if (format == StringDecoder.Z(-1320848727))
                            return dt.Month.ToString();
                        else if (format == StringDecoder.Z(-1320848719))
                            return dt.Minute.ToString();
                        else if (format.ToLower() == StringDecoder.Z(-1320849079) || format.ToLower() == StringDecoder.Z(-1320923843))
                            return dt.ToString(StringDecoder.Z(-1320923843), culture);
                        else if (format.ToLower() == StringDecoder.Z(-1320942391) || format.ToLower() == StringDecoder.Z(-1320923655))
                            return dt.ToString(StringDecoder.Z(-1320942391), culture);
                        else
                            return dt.ToString(format, culture);
                    }
                    // Negative or out-of-range serials give null, which CreateCellRuns shows as an
                    // empty string.
                    return null;
                }
                else if (descriptor.GetSections().Count > 2 && String.IsNullOrEmpty(format))
                {
                    return null;
                }

                // Unknown kinds reach here. A format containing the text placeholder goes through
                // string.Format; any other format goes through ToString with the current culture,
                // not the parsed one.
                if (!String.IsNullOrEmpty(format))
                {
                    if (format.IndexOf(StringDecoder.Z(-1320774455)) >= 0)
                    {
                        return string.Format(format, number);
                    }
                    else
                        return number.ToString(format);
                }
            }
            else        // DateTime value
            {
                // DateTime values share the date dispatch above, but there is no ShortDateTime
                // branch, so that style falls through to the fixed pattern checks and finally to
                // ToString(format).
                if (value is DateTime)
                {
                    DateTime dt2 = (DateTime)value;
                    if (descriptor.GetSectionKind() == FormatKind.DateTime)
                    {
                        if (descriptor.GetDateStyle() == DateStyle.LongDate)
                            return dt2.ToLongDateString();
                        else if (descriptor.GetDateStyle() == DateStyle.LongTime)
                            return dt2.ToLongTimeString();
                        else if (descriptor.GetDateStyle() == DateStyle.ShortDate)
                            return dt2.ToShortDateString();
                        else if (format == StringDecoder.Z(-1320848711) ||
                            format == StringDecoder.Z(-1320848751))
                            return dt2.Day.ToString();
                        else if (format == StringDecoder.Z(-1320848727))
                            return dt2.Month.ToString();
                        else if (format == StringDecoder.Z(-1320848719))
                            return dt2.Minute.ToString();
                        else if (format.ToLower() == StringDecoder.Z(-1320849079) || format.ToLower() == StringDecoder.Z(-1320923843))
                            return dt2.ToString(StringDecoder.Z(-1320923843), culture);
                        else if (format.ToLower() == StringDecoder.Z(-1320942391) || format.ToLower() == StringDecoder.Z(-1320923655))
                            return dt2.ToString(StringDecoder.Z(-1320942391), culture);
                        else
                            return dt2.ToString(format, culture);
                    }

                    // A non-date kind formats the date's OLE Automation serial as a number or
                    // fraction.
                    double fcd = dt2.ToOADate();

                    if (string.IsNullOrEmpty(descriptor.GetFractionPattern()))
                    {
                        return fcd.ToString(format, culture);
                    }
                    else
                    {
                        return FormatConverter.FormatFraction(fcd, descriptor.GetFractionPattern(), format);
                    }
                }
                else if (value is TimeSpan)        // TimeSpan value
                {
                    TimeSpan span = (TimeSpan)value;
                    if (descriptor.GetSectionKind() == FormatKind.DateTime)
                    {
                        // A date kind treats the span's ticks as a point in time counted from year
                        // 1.
                        DateTime dt2 = new DateTime(span.Ticks);
                        if (descriptor.GetDateStyle() == DateStyle.LongDate)
                            return dt2.ToLongDateString();
                        else if (descriptor.GetDateStyle() == DateStyle.LongTime)
                            return dt2.ToLongTimeString();
                        else if (descriptor.GetDateStyle() == DateStyle.ShortDate)
                            return dt2.ToShortDateString();
                        else if (format == StringDecoder.Z(-1320848711) ||
                            format == StringDecoder.Z(-1320848751))
                            return dt2.Day.ToString();
                        else if (format == StringDecoder.Z(-1320848727))
                            return dt2.Month.ToString();
                        else if (format == StringDecoder.Z(-1320848719))
                            return dt2.Minute.ToString();
                        else if (format.ToLower() == StringDecoder.Z(-1320849079) || format.ToLower() == StringDecoder.Z(-1320923843))
                            return dt2.ToString(StringDecoder.Z(-1320923843), culture);
                        else if (format.ToLower() == StringDecoder.Z(-1320942391) || format.ToLower() == StringDecoder.Z(-1320923655))
                            return dt2.ToString(StringDecoder.Z(-1320942391), culture);
                        else
                            return dt2.ToString(format, culture);
                    }

                    // A non-date kind converts the span to a serial. For a span shorter than one
                    // day ToOADate treats it as a time of day, so 6 hours gives 0.25.
                    DateTime dto = new DateTime(0L);
                    dto = dto.Add(span);
                    double fcd = dto.ToOADate();
                    if (string.IsNullOrEmpty(descriptor.GetFractionPattern()))
                    {
                        return fcd.ToString(format, culture);
                    }
                    else
                    {
                        return FormatConverter.FormatFraction(fcd, descriptor.GetFractionPattern(), format);
                    }
                }

                // Strings and other objects reach here. With more than three sections and an empty
                // first section the result is null.
                if (descriptor.GetSections().Count > 3 && String.IsNullOrEmpty(format))
                {
                    return null;
                }

                // The constant removed is the one that wraps currency text from a '$' bracket, so
                // only the text placeholder is left for string.Format.
                if (descriptor.GetHasText())
                {
                    return string.Format(format.Replace(StringDecoder.Z(-1320741294), string.Empty), value);
                }

                return ((value == null) ? string.Empty : value.ToString());
            }
            // Reached only from the numeric path when the kind is Unknown and section 0 is empty.
            return value.ToString();
        }

        /// <summary>
        /// Renders the value as a whole part plus a fraction following a "numerator
        /// mask/denominator mask" pattern. A denominator mask that parses as an integer fixes the
        /// denominator. Otherwise the closest continued-fraction convergent is used whose terms fit
        /// in as many digits as the denominator mask has. The whole part goes through format, and a
        /// fixed constant inside that text is replaced by the fraction text.
        /// </summary>
        private static string FormatFraction(double value, string pattern, string format)
        {
            int whole = (int)Math.Abs(value);
            string[] parts = pattern.Split(new char[]
                {
                    '/'
                });
            int fixedDenominator;
            if (!Int32.TryParse(parts[1], out fixedDenominator))
                fixedDenominator = 0;

            // Zero or NaN gives blanks when both masks are empty. Otherwise it is shown as 0 over
            // 1, each padded to its own mask.
            if (value == 0.0 || Double.IsNaN(value))
            {
                if (parts[0].Trim() == string.Empty && parts[1].Trim() == string.Empty)
                {
                    return new string(' ', pattern.Length);
                }
                else
                    return (FormatConverter.Cover(0, parts[0]) + StringDecoder.Z(-1320703276) + FormatConverter.Cover(1, parts[1]));
            }

            // maxDenominator is all nines of that many digits: 9 for one digit and 99 for two. The
            // convergent search stops once a numerator or a denominator goes past it.
            int denominatorDigits = parts[1].Length;
            string sign = (value < 0.0) ? StringDecoder.Z(-1320687103) : string.Empty;
            int nom;
            int denom;
            if (fixedDenominator == 0)
            {
                // Seeded so that the first step gives 1/a1, where a1 = floor(1 / fractional part).
                // Each later step applies h = a·h₁ + h₂ to both lists.
                List<double> numerators = new List<double>
                    {
                        1.0,
                        0.0
                    };
                List<double> denominators = new List<double>
                    {
                        0.0,
                        1.0
                    };

                int maxDenominator = 0;
                for (int j = 0; j < denominatorDigits; j++)
                {
                    maxDenominator += 9 * (int)Math.Pow(10.0, j);
                }

                // Example 2.75: whole 2, fraction 0.75, remainder 1.333. Term 1 gives 1/1, term 3
                // gives 3/4, and the next term is huge, so its numerator exceeds 9 and the loop
                // stops with 3/4.
                double remainder = 1.0 / ((double)Math.Abs(value) - whole);
                double previous = Double.NaN;
                int best = 1;
                int index = 1;
                while (true)
                {
                    index++;
                    double term = Math.Floor(remainder);
                    numerators.Add(term * numerators[index - 1] + numerators[index - 2]);
                    if (numerators[index] > ((double)maxDenominator))
                    {
                        break;
                    }

                    denominators.Add(term * denominators[index - 1] + denominators[index - 2]);
                    double approximation = numerators[index] / denominators[index];
                    if (denominators[index] > ((double)maxDenominator))
                    {
                        break;
                    }

                    best = index;
                    // Comparing with the full value can only match when the whole part is 0. Two
                    // equal convergents in a row also end the search.
                    if (approximation == previous || approximation == value)
                    {
                        break;
                    }

                    previous = approximation;
                    remainder = 1.0 / (remainder - term);
                }

                nom = (int)numerators[best];
                denom = (int)denominators[best];

            }
            else
            {
                // With a fixed denominator the fraction is rounded to the nearest step: 2.3 with
                // /4 gives 0.3 / 0.25 = 1.2, so 1/4.
                nom = (int)Math.Round((Math.Abs(value) - (double)whole) / (1.0 / fixedDenominator), 0);
                denom = fixedDenominator;
            }

            // A fraction that rounds up to a full unit carries into the whole part, and a zero
            // numerator shows no fraction. Both replace the fraction with spaces as wide as the
            // pattern: 2.9 with /4 gives 3.6, which rounds to 4, so whole becomes 3.
            if (nom == denom || nom == 0)
            {
                if (nom == denom)
                {
                    whole++;
                }

                return (sign + whole.ToString(format).Replace(StringDecoder.Z(-1320703252), new string(' ', pattern.Length)));
            }
            // With no whole part only the fraction is shown, for example 0.75 becomes 3 and 4
            // joined by the separator constant.
            if (whole == 0)
            {
                return sign + FormatConverter.Cover((double)nom, parts[0]) + StringDecoder.Z(-1320703276) + FormatConverter.Cover((double)denom, parts[1]);
            }
            return sign + whole.ToString(format).Replace(StringDecoder.Z(-1320703252), FormatConverter.Cover((double)nom, parts[0]) + StringDecoder.Z(-1320703276) + FormatConverter.Cover((double)denom, parts[1]));
        }

        /// <summary>
        /// Formats the number with a fixed format and pads it on the left to the mask's width.
        /// Walking the mask from the last unused position down to 0, each '?' adds one constant and
        /// each space adds another. '#' and '0' add nothing. Example: mask "??" and value 3 add one
        /// pad taken from mask[0].
        /// </summary>
        private static string Cover(double number, string mask)
        {
            var textVal = number.ToString(StringDecoder.Z(-1320686891));
            string ret = string.Empty;
            if (textVal.Length < mask.Length)
            {
                for (int i = mask.Length - textVal.Length - 1; i >= 0; i--)
                {
                    if (mask[i] == '?') //looks like we need to pad it
                        ret += StringDecoder.Z(-1320684800);
                    else if (mask[i] == ' ')
                        ret += StringDecoder.Z(-1320690641);
                }
            }

            return ret + textVal;
        }

        private static void QuoteDecimalPoints(List<int> positions, StringBuilder builder)
        {
            // Runs only with more than one recorded point. Each '.' is wrapped in single quotes,
            // which .NET reads as a literal. Positions are handled from last to first so inserting
            // never shifts one still to be processed: "a.b.c" with 1 and 3 becomes "a'.'b'.'c".
            if (positions.Count > 1)
            {
                for (int num = positions.Count - 1; num >= 0; num--)
                {
                    builder.Insert(positions[num] + 1, '\'');
                    builder.Insert(positions[num], '\'');
                }
            }
        }

        /// <summary>
        /// Pushes rotation, direction and placement onto the writer only when canvasProcessed is
        /// true. The format is read without a null check in that branch, so callers must pass false
        /// for a null format. The fill colour is applied in either case when ntz().Z() is nonzero.
        /// </summary>
        public static void ApplyCellFormat(CellFormat textFormat, FormatWriter canvas, bool canvasProcessed)
        {
            if (canvasProcessed)
            {
                if (textFormat.nue() != 0)
                {
                    canvas.Z(FormatConverter.ToTextRotation(textFormat.nue()));
                }

                // Applied after the rotation, so this direction replaces whatever ToTextRotation
                // set.
                if (textFormat.nuf())
                {
                    canvas.Z(TextDirection.TopToBottom);
                }

                // Rotated text takes its placement from the horizontal alignment. BottomToTop uses
                // the unrotated mapping and TopToBottom the mirrored one.
                if (canvas.nlc() == TextDirection.BottomToTop)
                {
                    canvas.Z(FormatConverter.ToHorizontalPlacement(textFormat.ntx(), true));
                }
                else if (canvas.nlc() == TextDirection.TopToBottom)
                {
                    canvas.Z(FormatConverter.ToHorizontalPlacement(textFormat.ntx(), false));
                }
                else
                {
                    // Unrotated text takes its placement from the vertical alignment, and the
                    // writer is only changed when the value differs.
                    AlignmentSide placement = FormatConverter.ToVerticalPlacement(textFormat.nty());
                    if (canvas.nld() != placement)
                        canvas.Z(placement);
                }
                canvas.u(false);
            }

            if (textFormat != null && textFormat.ntz().Z() != 0)
            {
                canvas.Z(FormatConverter.ToArgbColor(textFormat.ntz().jto()));
            }
        }

        /// <summary>
        /// Rounds the angle to a number of quarter turns: 90 gives 1 and BottomToTop, while −90
        /// gives TopToBottom. Math.Round rounds halves to even, so 45 gives 0 and 135 gives 2, and
        /// both stay Horizontal, as does 180.
        /// </summary>
        public static TextDirection ToTextRotation(int degreesOrientation)
        {
            TextDirection result = TextDirection.Horizontal;
            double num = Math.Round((double) degreesOrientation/90);
            if (num == 1.0)
            {
                result = TextDirection.BottomToTop;
            }
            if (num == -1.0)
            {
                result = TextDirection.TopToBottom;
            }
            return result;
        }

        /// <summary>
        /// General alignment goes right only when valueFormat equals the constant CreateCellRuns
        /// uses for numbers and preset formats; any other text goes left. Unlisted styles give
        /// Near.
        /// </summary>
        public static CellAlignment ToHorizontalAlignment(HorizontalAlignmentStyle textAlignment, string valueFormat)
        {
            CellAlignment result = CellAlignment.Near;
            switch (textAlignment)
            {
                case HorizontalAlignmentStyle.General:
                    if (valueFormat == StringDecoder.Z(-1320942172))
                    {
                        result = CellAlignment.Far;
                    }
                    else
                    {
                        result = CellAlignment.Near;
                    }
                    break;
                case HorizontalAlignmentStyle.Left:
                    result = CellAlignment.Near;
                    break;
                case HorizontalAlignmentStyle.Center:
                case HorizontalAlignmentStyle.CenterAcross:
                    result = CellAlignment.Center;
                    break;
                case HorizontalAlignmentStyle.Right:
                    result = CellAlignment.Far;
                    break;
                case HorizontalAlignmentStyle.Fill:
                case HorizontalAlignmentStyle.Justify:
                case HorizontalAlignmentStyle.Distributed:
                    result = CellAlignment.Justify;
                    break;
            }
            return result;
        }

        /// <summary>
        /// doNotRotate true keeps Top as Near and Bottom as Far; false swaps them. Unlisted styles
        /// give Near.
        /// </summary>
        public static CellAlignment ToVerticalAlignment(VerticalAlignmentStyle textAlignment, bool doNotRotate)
        {
            CellAlignment result = CellAlignment.Near;
            switch (textAlignment)
            {
                case VerticalAlignmentStyle.Top:
                    result = doNotRotate ? CellAlignment.Near : CellAlignment.Far;
                    break;
                case VerticalAlignmentStyle.Center:
                case VerticalAlignmentStyle.Justify:
                case VerticalAlignmentStyle.Distributed:
                    result = CellAlignment.Center;
                    break;
                case VerticalAlignmentStyle.Bottom:
                    result = doNotRotate ? CellAlignment.Far : CellAlignment.Near;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Unlisted styles fall back to Far, the same as Bottom.
        /// </summary>
        public static AlignmentSide ToVerticalPlacement(VerticalAlignmentStyle textAlignment)
        {
            AlignmentSide result = AlignmentSide.Far;
            switch (textAlignment)
            {
                case VerticalAlignmentStyle.Top:
                    result = AlignmentSide.Near;
                    break;
                case VerticalAlignmentStyle.Center:
                case VerticalAlignmentStyle.Justify:
                case VerticalAlignmentStyle.Distributed:
                    result = AlignmentSide.Center;
                    break;
                case VerticalAlignmentStyle.Bottom:
                    result = AlignmentSide.Far;
                    break;
            }
            return result;
        }

        /// <summary>
        /// General is handled the same as Right. Fill, Justify and Distributed are centred like
        /// Center. Unlisted styles give Far.
        /// </summary>
        public static AlignmentSide ToHorizontalPlacement(HorizontalAlignmentStyle textAlignment, bool doNotRotate)
        {
            AlignmentSide result = AlignmentSide.Far;
            switch (textAlignment)
            {
                case HorizontalAlignmentStyle.Left:
                    result = doNotRotate ? AlignmentSide.Near : AlignmentSide.Far;
                    break;
                case HorizontalAlignmentStyle.Center:
                case HorizontalAlignmentStyle.CenterAcross:
                    result = AlignmentSide.Center;
                    break;
                case HorizontalAlignmentStyle.General:
                case HorizontalAlignmentStyle.Right:
                    result = doNotRotate ? AlignmentSide.Far : AlignmentSide.Near;
                    break;
                case HorizontalAlignmentStyle.Fill:
                case HorizontalAlignmentStyle.Justify:
                case HorizontalAlignmentStyle.Distributed:
                    result = AlignmentSide.Center;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Builds the font for a whole cell from its format's font settings, scaled by coeff.
        /// </summary>
        public static FontInfo2 CreateFontInfo(Cell cell, double coeff)
        {
            FontInfo2 result = new FontInfo2();
            result.e(((CellData)cell).JKFgZ().nuc().kfp() == ScriptPosition.Subscript);
            result.m(((CellData)cell).JKFgZ().nuc().kfp() == ScriptPosition.Superscript);
            result.U(((CellData)cell).JKFgZ().nuc().Z());
            // A size that scales to less than 1 is replaced by 10 before scaling, and the result
            // is truncated. Example: size 11 with coeff 1.5 gives 16; size 0 with coeff 2 gives
            // 20.
            result.C((int)((((int)(((CellData)cell).JKFgZ().nuc().kfn() * coeff) == 0) ? 10 : ((CellData)cell).JKFgZ().nuc().kfn()) * coeff));
            // True only when kfm() is at least 700.
            result.u(((CellData)cell).JKFgZ().nuc().kfm() >= 700);
            result.u(FormatConverter.ToArgbColor(((CellData) cell).JKFgZ().nuc().kfl()));

            // The background colour is set only when ntz().Z() is nonzero; otherwise FontInfo2
            // keeps its own default.
            if (((CellData) cell).JKFgZ().ntz().Z() != 0)
            {
                result.Z(FormatConverter.ToArgbColor(((CellData)cell).JKFgZ().ntz().jto()));
            }
            result.U(((CellData) cell).JKFgZ().nuc().kfo());
            result.M(((CellData) cell).JKFgZ().nuc().u());
            result.Z(((CellData)cell).JKFgZ().nuc().kfq() != 0 ? FormatConverter.ToUnderlineKind(((CellData)cell).JKFgZ().nuc().kfq()) : UnderlineKind.None);

            return result;
        }

        /// <summary>
        /// The accounting variants collapse into single or double; any other style gives None.
        /// </summary>
        public static UnderlineKind ToUnderlineKind(UnderlineStyle underlineStyle)
        {
            UnderlineKind result = UnderlineKind.None;
            switch (underlineStyle)
            {
                case UnderlineStyle.Single:
                case UnderlineStyle.SingleAccounting:
                    result = UnderlineKind.Single;
                    break;
                case UnderlineStyle.Double:
                case UnderlineStyle.DoubleAccounting:
                    result = UnderlineKind.Double;
                    break;
            }
            return result;
        }

        public static void AppendCellRuns(Cell cell, CellParagraph textElement, double coeff)
        {
            // The rich text and the format both come from the same JKFgZ() accessor on the cell.
            FormatConverter.AppendRichTextRuns(((CellData)cell).JKFgZ() as RichTextCollection, textElement, coeff, ((CellData)cell).JKFgZ());
        }

        /// <summary>
        /// Adds runs for each rich-text item. Every attribute comes from the item's override when
        /// that is non-null, and from the format's font otherwise.
        /// </summary>
        public static void AppendRichTextRuns(RichTextCollection textData, CellParagraph textElement, double coeff, CellFormat textFormat)
        {
            foreach (RichTextItem richText in textData)
            {
                FontInfo2 attr = new FontInfo2();

                // Without an override, the flag is true when the format's kfm() is at least 700,
                // matching CreateFontInfo.
                attr.u(richText.u.Z() != null ? richText.u.Z().Value : textFormat.nuc().kfm() >= 700);

                attr.u(richText.u.myz() != null ?
                    FormatConverter.ToArgbColor(richText.u.myz().Value) :
                    FormatConverter.ToArgbColor(textFormat.nuc().kfl()));

                attr.U(richText.u.mza() == null ? textFormat.nuc().Z() : richText.u.mza());
                attr.U(richText.u.u() != null ? richText.u.u().Value : textFormat.nuc().kfo());
                attr.M(richText.u.C() != null ? richText.u.C().Value : textFormat.nuc().u());
                // −1 means the item has no size of its own, so the format's size is used. Either
                // size is scaled by coeff and truncated.
                attr.C((richText.u.mzb() == -1) ? (int)(textFormat.nuc().kfn() * coeff) : (int)(richText.u.mzb() * coeff));
                attr.e(richText.u.y() != null ? richText.u.y().Value : textFormat.nuc().kfp() == ScriptPosition.Subscript);
                attr.m(richText.u.U() != null ? richText.u.U().Value : textFormat.nuc().kfp() == ScriptPosition.Superscript);

                // Clamped so a tiny scale still gives size 1: size 8 with coeff 0.1 truncates to 0
                // and becomes 1.
                if (attr.muu() < 1)
                    attr.C(1);

                // The item's underline takes precedence. When both are null the default from
                // FontInfo2 stays, and values not listed in the switch also leave it unchanged.
                var curUnd = (richText.u.mzc() == null) ? textFormat.nuc().kfq() : richText.u.mzc();
                if (curUnd != null)
                {
                    switch (curUnd)
                    {
                        case UnderlineStyle.None:
                            attr.Z(UnderlineKind.None);
                            break;
                        case UnderlineStyle.Single:
                        case UnderlineStyle.SingleAccounting:
                            attr.Z(UnderlineKind.Single);
                            break;
                        case UnderlineStyle.Double:
                        case UnderlineStyle.DoubleAccounting:
                            attr.Z(UnderlineKind.Double);
                            break;
                    }
                }

                // Split as in CreateCellRuns, but empty pieces add no run. A line break is still
                // added between pieces, so "a\n\nb" gives a, break, break, b.
                var array = richText.Z.Replace('\t', ' ').Replace(StringDecoder.Z(-1320848767), string.Empty).Split(new char[]
                {
                    '\n'
                });
                for (var strIdx = 0; strIdx < array.Length; strIdx++)
                {
                    if (array[strIdx] != string.Empty)
                    {
                        // Each segment is built from attr.muo() rather than from attr itself.
                        TextElement segment = new TextElement(((DocumentContext)textElement).Z(), array[strIdx], attr.muo());
                        textElement.Z().Add(segment);
                    }
                    if (strIdx < array.Length - 1)
                    {
                        LineBreak newlineSegment = new LineBreak(((DocumentContext)textElement).Z(), BreakKind.Line);
                        // Each break is given the run's size so the empty line keeps that run's
                        // height.
                        newlineSegment.mbb().C(attr.muu());
                        textElement.Z().Add(newlineSegment);
                    }
                }
            }
        }

        /// <summary>
        /// Both bounds are inclusive. With start (2,3) and end (4,5), cell (4,3) is inside and
        /// (5,3) is not. A range whose start is past its end contains nothing.
        /// </summary>
        public static bool ContainsCell(CellRange range, int row, int column)
        {
            if (row >= range.Z().Z() && row <= range.u().Z() && column >= range.Z().u() && column <= range.u().u())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A parsed format code held by value in dict, so each lookup returns a copy of the struct.
        /// The sections list is a reference, though, so all copies share it. FormatValue reads
        /// section 0 as the default and positive format, 1 as negative and 2 as zero.
        /// </summary>
        private struct FormatDescriptor
        {
            private DateStyle dateStyle;
            private List<string> sections;
            private bool hasText;
            private string fractionPattern;
            private CultureInfo culture;
            private FormatKind sectionKind;

            public DateStyle GetDateStyle()
            {
                return dateStyle;
            }

            public void SetDateStyle(DateStyle value)
            {
                dateStyle = value;
            }

            public List<string> GetSections()
            {
                return sections;
            }

            public void SetSections(List<string> value)
            {
                sections = value;
            }

            public bool GetHasText()
            {
                return hasText;
            }

            public void SetHasText(bool value)
            {
                hasText = value;
            }

            public string GetFractionPattern()
            {
                return fractionPattern;
            }

            public void SetFractionPattern(string value)
            {
                fractionPattern = value;
            }

            public CultureInfo GetCulture()
            {
                return culture;
            }

            public void SetCulture(CultureInfo value)
            {
                culture = value;
            }

            public FormatKind GetSectionKind()
            {
                return sectionKind;
            }

            public void SetSectionKind(FormatKind value)
            {
                sectionKind = value;
            }
        }
    }
}
