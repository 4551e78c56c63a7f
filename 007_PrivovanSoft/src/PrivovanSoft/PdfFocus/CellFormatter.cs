
/*
 * Turns spreadsheet cells into layout nodes for rendering, and translates spreadsheet
 * number-format codes into .NET format strings. BuildCell evaluates a cell's formula when it has
 * one, writes alignment onto the group and picks horizontal alignment. It then emits text runs and
 * line breaks into a ControlNode, taken either from rich-text parts or from a value formatted by
 * FormatValue. FormatValue parses each new format code once into a FormatSpec and caches it under
 * the code as passed. Later calls format numbers, dates, time spans or text from that spec, or
 * send fractions to FormatFraction. The format cache, the built-in-format flag and formatCulture
 * are static state shared by every call, and a cache hit restores the culture stored with its
 * spec.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
/// <summary>
/// All members are static; the public constructor holds no state, so an instance adds nothing to
/// what the static methods already do.
/// </summary>
internal sealed class CellFormatter
{
    /// <summary>
    /// Parsed form of one format code. Tokens holds one .NET format string per semicolon-separated
    /// section, and kind chooses which formatting path FormatValue takes. Being a struct, a spec
    /// read from the cache is a copy, but its tokens list is the same list object that is stored in
    /// the cache.
    /// </summary>
    private struct FormatSpec
    {
        /// <summary>
        /// Chosen by bracket sections or by the built-in entries; FormatValue's switches read it
        /// only when kind is Date.
        /// </summary>
        private DateStyle dateStyle;
        public readonly DateStyle GetDateStyle() => this.dateStyle;
        public void SetDateStyle(DateStyle value) => this.dateStyle = value; 
        /// <summary>
        /// Sections in source order; FormatValue reads index 0 for positive and general values,
        /// index 1 for negatives and index 2 for zero.
        /// </summary>
        private List<string> tokens;
        public readonly List<string> GetTokens() => this.tokens;
        public void SetTokens(List<string> value) => this.tokens = value; 
        /// <summary>
        /// Set when the code contains '@', which makes non-numeric values go through string.Format
        /// with the first token.
        /// </summary>
        private bool hasText;
        public readonly bool GetHasText() => this.hasText;
        public void SetHasText(bool value) => this.hasText = value; 
        /// <summary>
        /// Text around the first '/' in a number format, for example "?/8"; when it is non-empty,
        /// numbers are sent to FormatFraction.
        /// </summary>
        private string fractionPattern;
        public readonly string GetFractionPattern() => this.fractionPattern;
        public void SetFractionPattern(string value) => this.fractionPattern = value; 
        /// <summary>
        /// Culture captured from a bracketed locale section at parse time, restored into
        /// formatCulture on every cache hit.
        /// </summary>
        private CultureInfo culture;
        public readonly CultureInfo GetCulture() => this.culture;
        public void SetCulture(CultureInfo value) => this.culture = value;
        /// <summary>
        /// Stays Default until the parser meets a digit placeholder, a decimal point or a date
        /// letter; the first of these decides it.
        /// </summary>
        private FormatKind kind;
        public readonly FormatKind GetKind() => this.kind;
        public void SetKind(FormatKind value) => this.kind = value; 
    }

    public CellFormatter()
    {
    }

    /// <summary>
    /// Culture used when formatting numbers and dates. FormatValue resets it to null before parsing
    /// each new format code, and a bracketed locale section may set it. A cached format restores
    /// the culture stored with it.
    /// </summary>
    private static System.Globalization.CultureInfo formatCulture = System.Globalization.CultureInfo.CurrentCulture;
    /// <summary>
    /// Keyed by the format code exactly as passed to FormatValue, before any rewriting, and never
    /// emptied. Dictionary.Add throws on a repeated key, so every insert is guarded by a
    /// ContainsKey check or by builtInFormatsLoaded.
    /// </summary>
    private static Dictionary<string, FormatSpec> formatCache = new Dictionary<string, FormatSpec>();
    /// <summary>
    /// Lets LoadBuiltInFormats run once; a second run would throw, because it adds keys that are
    /// already present.
    /// </summary>
    private static bool builtInFormatsLoaded = false;
  
    private static Dictionary<double, CacheSettings> textStyleCache = new Dictionary<double, CacheSettings>();
    /// <summary>
    /// Resets flags, then fills one flag entry per border side whose style value is non-zero. Kind
    /// and width come from GetBorderWeight and colour from ToArgbColor. The right edge prefers
    /// rightBorders when that collection is given and its right side is set, and otherwise falls
    /// back to the cell's own right side. The two diagonals are handled independently, so both can
    /// be set at once.
    /// </summary>
    public static void ApplyBorders(BorderCollection borders, FlagValueSet flags, BorderCollection rightBorders, double scale)
    {
        // Reset comes first so that sides absent from this cell do not keep values left on the
        // same flags object by an earlier call.
        flags.Reset();
        if (borders[BorderSide2.Bottom].mvo() != 0)
        {
            flags.AssignFlagsDefault(BorderFlag.Bottom, CellFormatter.GetBorderWeight(borders[BorderSide2.Bottom].mvo(), scale).Item1, CellFormatter.ToArgbColor(borders[BorderSide2.Bottom].Z()), CellFormatter.GetBorderWeight(borders[BorderSide2.Bottom].mvo(), scale).Item2);
        }

        if (borders[BorderSide2.Top].mvo() != 0)
        {
            flags.AssignFlagsDefault(BorderFlag.Top, CellFormatter.GetBorderWeight(borders[BorderSide2.Top].mvo(), scale).Item1, CellFormatter.ToArgbColor(borders[BorderSide2.Top].Z()), CellFormatter.GetBorderWeight(borders[BorderSide2.Top].mvo(), scale).Item2);
        }

        if (borders[BorderSide2.Left].mvo() != 0)
        {
            flags.AssignFlagsDefault(BorderFlag.Left, CellFormatter.GetBorderWeight(borders[BorderSide2.Left].mvo(), scale).Item1, CellFormatter.ToArgbColor(borders[BorderSide2.Left].Z()), CellFormatter.GetBorderWeight(borders[BorderSide2.Left].mvo(), scale).Item2);
        }

        // The null check lets callers pass no second collection; the else branch then uses the
        // cell's own right border.
        if (rightBorders != null && rightBorders[BorderSide2.Right].mvo() != 0)
        {
            flags.AssignFlagsDefault(BorderFlag.Right, CellFormatter.GetBorderWeight(rightBorders[BorderSide2.Right].mvo(), scale).Item1, CellFormatter.ToArgbColor(rightBorders[BorderSide2.Right].Z()), CellFormatter.GetBorderWeight(rightBorders[BorderSide2.Right].mvo(), scale).Item2);
        }
        else if (borders[BorderSide2.Right].mvo() != 0)
        {
            flags.AssignFlagsDefault(BorderFlag.Right, CellFormatter.GetBorderWeight(borders[BorderSide2.Right].mvo(), scale).Item1, CellFormatter.ToArgbColor(borders[BorderSide2.Right].Z()), CellFormatter.GetBorderWeight(borders[BorderSide2.Right].mvo(), scale).Item2);
        }

        if (borders[BorderSide2.DiagonalDown].mvo() != 0 || borders[BorderSide2.DiagonalUp].mvo() != 0)
        {
            if (borders[BorderSide2.DiagonalDown].mvo() != 0)
            {
                flags.AssignFlagsDefault(BorderFlag.DiagonalDown, CellFormatter.GetBorderWeight(borders[BorderSide2.DiagonalDown].mvo(), scale).Item1, CellFormatter.ToArgbColor(borders[BorderSide2.DiagonalDown].Z()), CellFormatter.GetBorderWeight(borders[BorderSide2.DiagonalDown].mvo(), scale).Item2);
            }

            if (borders[BorderSide2.DiagonalUp].mvo() != 0)
            {
                flags.AssignFlagsDefault(BorderFlag.DiagonalUp, CellFormatter.GetBorderWeight(borders[BorderSide2.DiagonalUp].mvo(), scale).Item1, CellFormatter.ToArgbColor(borders[BorderSide2.DiagonalUp].Z()), CellFormatter.GetBorderWeight(borders[BorderSide2.DiagonalUp].mvo(), scale).Item2);
            }
        }
    }
    /// <summary>
    /// Maps a border style to a dash pattern and a line width. The base width is 0.5 for Hair, 1.5
    /// for the Medium family, 2 for Thick and 1 otherwise. Unlisted styles give EdgeKind.None with
    /// width 1.
    /// </summary>
    public static Tuple<EdgeKind, double> GetBorderWeight(BorderStyle3 style, double scale)
    {
        EdgeKind edgeKind = EdgeKind.None;
        var weight = 1d;
        switch (style)
        {
            case BorderStyle3.Hair:
                edgeKind = EdgeKind.Dotted;
                weight = 0.5;
                break;

            case BorderStyle3.DashDot:
                edgeKind = EdgeKind.DashDot;
                break;

            case BorderStyle3.DashDotDot:
                edgeKind = EdgeKind.DashDotDot;
                break;

            case BorderStyle3.Dashed:
                edgeKind = EdgeKind.Dash;
                break;

            case BorderStyle3.Dotted:
                edgeKind = EdgeKind.Dotted;
                break;

            case BorderStyle3.Double:
                edgeKind = EdgeKind.Double;
                break;

            case BorderStyle3.Medium:
                edgeKind = EdgeKind.Thin;
                weight = 1.5;
                break;

            case BorderStyle3.MediumDashDot:
                edgeKind = EdgeKind.DashDot;
                weight = 1.5;
                break;

            case BorderStyle3.MediumDashDotDot:
                edgeKind = EdgeKind.DashDotDot;
                weight = 1.5;
                break;

            case BorderStyle3.MediumDashed:
                edgeKind = EdgeKind.Dash;
                weight = 1.5;
                break;

            case BorderStyle3.Thick:
                edgeKind = EdgeKind.Medium;
                weight = 2d;
                break;

            case BorderStyle3.Thin:
                edgeKind = EdgeKind.Thin;
                break;
            default:
                edgeKind = EdgeKind.None;
                break;
        }

        // Scale can only shrink a line: below 1 it multiplies the width, at 1 or above it is
        // ignored. For example, Medium with scale 0.5 gives (Thin, 0.75), and with scale 2 gives
        // (Thin, 1.5).
        return new Tuple<EdgeKind, double>(edgeKind, scale < 1 ? weight * scale : weight);
    }
    /// <summary>
    /// Builds the layout colour channel by channel, passing alpha first and then red, green and
    /// blue.
    /// </summary>
    public static Color ToArgbColor(SkiaSharp.SKColor color) => new Color(color.Alpha, color.Red, color.Green, color.Blue);
    /// <summary>
    /// Adjusts the horizontal offsets on the node's PrimaryLink from its current alignment and the
    /// style's indent, in units of SheetLayout's character-width scale. An indent below 1 is
    /// replaced by 0.3. For example, with a scale of 7, indent 0 gives 2.1 and indent 2 gives 14.
    /// </summary>
    public static void ApplyIndent(ControlNode node, StyleHandle style)
    {
        // Left and Justify put the indent on Z and, unless the style shrinks to fit, a negative
        // scale on C; Right mirrors this onto the other call.
        switch (node.PrimaryLink().mcz())
        {
            case HorizontalAlign.Left:
            case HorizontalAlign.Justify:
                if (!style.ShrinkToFit())
                {
                    node.PrimaryLink().C(System.Convert.ToDouble(-SheetLayout.GetCharWidthScale()));
                }

                node.PrimaryLink().Z((style.Indent() < 1 ? 0.3 : style.Indent()) * System.Convert.ToDouble(SheetLayout.GetCharWidthScale()));
                break;

            case HorizontalAlign.Right:
                if (!style.ShrinkToFit())
                {
                    node.PrimaryLink().Z(System.Convert.ToDouble(-SheetLayout.GetCharWidthScale()));
                }

                node.PrimaryLink().C((style.Indent() < 1 ? 0.3 : style.Indent()) * System.Convert.ToDouble(SheetLayout.GetCharWidthScale()));
                break;

            // Centered text gets no indent; without shrink-to-fit, both offsets get half of the
            // negative scale, so the text stays centered.
            case HorizontalAlign.Center:
                if (!style.ShrinkToFit())
                {
                    node.PrimaryLink().Z(System.Convert.ToDouble(-SheetLayout.GetCharWidthScale()) / 2d);
                    node.PrimaryLink().C(System.Convert.ToDouble(-SheetLayout.GetCharWidthScale()) / 2d);
                }

                break;
        }

        // Runs after the switch, so for Left-aligned text without shrink-to-fit it replaces the
        // value C received above with -50. Justify is not included in this.
        if (node.PrimaryLink().mcz() == HorizontalAlign.Left && !style.ShrinkToFit())
        {
            node.PrimaryLink().C(-50d);
        }
    }
    /// <summary>
    /// Builds one ControlNode for the cell at the given zero-based row and column, adds it to
    /// group's children and returns it. It returns null when cell.sKFgZ() is null or no value can
    /// be obtained. Rich-text values go through AppendRichText, and other values are turned into
    /// one text run per line. The same text style from BuildTextStyle is also set as the node's
    /// secondary link.
    /// </summary>
    public static ControlNode BuildCell(Cell cell, GroupNode2 group, double scale, int row, int column)
    {
        // Runs before the null check so that the group's appearance is written for every cell.
        // With a null style, hasStyle is false and WriteAlignment changes nothing.
        CellFormatter.WriteAlignment(cell.sKFgZ(), group.GetAppearance(), cell.sKFgZ() != null);
        if (cell.sKFgZ() == null)
        {
            return null;
        }

        var cellNode = new ControlNode(group.Context2());
        object value = cell.sKFgZ();
        try
        {
            // A formula is evaluated only when jwd() is present and its lwh() differs from a fixed
            // embedded string. The row and column are passed one-based, so the evaluator sees row
            // 0 as 1.
            if (cell.jwd() != null && cell.jwd().lwh() != EmbeddedStrings.GetString(-1352010006))
            {
                // The static key list is replaced before each evaluation, so keys collected for
                // one cell do not carry over to the next.
                FormulaEvaluator.ActiveCellKeys = new List<string>();
                var evaluator = new FormulaEvaluator(cell.Context(), cell.jwd().lwh(), row + 1, column + 1);
                // A non-null result replaces the cell's drawn object. A null result clears the
                // text and falls back to cell.sKFgZ() as the value. Any exception in this block is
                // caught, value keeps what it last held and layout goes on.
                value = evaluator.Evaluate(-1, false);
                if (value != null)
                {
                    cell.DrawText(null);
                    cell.DrawObject(value);
                }
                else
                {
                    cell.DrawText(null);
                    value = cell.sKFgZ();
                }
            }
        }
        catch
        {
        }

        // Also covers a formula that fails before a fallback value is set, so no empty node is
        // added to the group.
        if (value == null)
        {
            return null;
        }

        // typeName only steers GetHorizontalAlignment. It becomes the fixed marker string that
        // GetHorizontalAlignment checks under General alignment, so such cells are right-aligned.
        // That happens when the number format differs from one fixed string and is non-empty, or
        // when a non-rich value parses as a double.
        var typeName = cell.sKFgZ() != null ? cell.sKFgZ().GetType().Name : string.Empty;
        if (cell.sKFgZ().NumberFormat() != EmbeddedStrings.GetString(-1351929765))
        {
            if (cell.sKFgZ().NumberFormat() != null && cell.sKFgZ().NumberFormat() != string.Empty || !(value is TextPartCollection) && double.TryParse(value.ToString(), out _))
            {
                typeName = EmbeddedStrings.GetString(-1352006267);
            }
        }

        cellNode.PrimaryLink().Z(CellFormatter.GetHorizontalAlignment(cell.sKFgZ().Font(), typeName));
        if (value is TextPartCollection)
        {
            // Rich text: each part is emitted as its own styled runs. The rotated case replaces
            // the alignment set above by mapping the cell's vertical alignment, where DEG90 counts
            // as rotated down.
            CellFormatter.AppendRichText(cell, cellNode, scale);
            cellNode.SetSecondaryLink(CellFormatter.BuildTextStyle(cell, scale));
            if (group.GetAppearance().GetWeight() == FontWeight2.DEG270 || group.GetAppearance().GetWeight() == FontWeight2.DEG90)
            {
                cellNode.PrimaryLink().Z(CellFormatter.MapVerticalToHorizontal(cell.sKFgZ().Fill(), group.GetAppearance().GetWeight() == FontWeight2.DEG90));
            }
            else
            {
                cellNode.PrimaryLink().Z(CellFormatter.GetHorizontalAlignment(cell.sKFgZ().Font(), EmbeddedStrings.GetString(-1352006218)));
            }

            CellFormatter.ApplyIndent(cellNode, cell.sKFgZ());
            group.GetChildren().Add(cellNode);
        }
        else
        {
            // Plain values: the link is reset to fixed flags, zero offsets and top alignment
            // before any text is added.
            cellNode.PrimaryLink().D(false);
            cellNode.PrimaryLink().t(false);
            cellNode.PrimaryLink().y(0d);
            cellNode.PrimaryLink().U(0d);
            cellNode.PrimaryLink().Z(AlignmentMode.Top);
            cellNode.PrimaryLink().u(1d);
            cellNode.PrimaryLink().y(true);
            // Only values that parse as a double, or DateTime values, are formatted, and only when
            // the style has a non-empty number format. A null result from FormatValue, such as a
            // negative date serial, becomes an empty string.
            if (double.TryParse(value.ToString(), out _) || value is DateTime)
            {
                if (cell.sKFgZ().NumberFormat() != null && cell.sKFgZ().NumberFormat() != string.Empty)
                {
                    value = CellFormatter.FormatValue(value, cell.sKFgZ().NumberFormat(), true) ?? string.Empty;
                }
            }

            // Tabs become spaces and one fixed substring is removed before splitting on '\n'. Each
            // line becomes a run with its own style from BuildTextStyle.
            var lines = value.ToString().Replace('\t', ' ').Replace(EmbeddedStrings.GetString(-1351913223), string.Empty).Split('\n');
            foreach (var line in lines)
            {
                var run = new TextRun5(group.Context2(), line, CellFormatter.BuildTextStyle(cell, scale));
                cellNode.Context2().Add(run);
                // Line breaks go between lines only, so a single-line value gets exactly one run
                // and no break.
                if (line != lines.Last())
                {
                    cellNode.Context2().Add(new LineBreak(group.Context2(), BreakKind.New));
                }
            }

            if (group.GetAppearance().GetWeight() == FontWeight2.DEG270 || group.GetAppearance().GetWeight() == FontWeight2.DEG90)
            {
                cellNode.PrimaryLink().Z(CellFormatter.MapVerticalToHorizontal(cell.sKFgZ().Fill(), group.GetAppearance().GetWeight() == FontWeight2.DEG90));
            }
            else
            {
                // Recomputed from the value after formatting, which is usually a string by now.
                // Here a parsable double alone is enough to get the right-align marker, without
                // the rich-text check used above.
                typeName = value != null ? value.GetType().Name : string.Empty;
                if (cell.sKFgZ().NumberFormat() != EmbeddedStrings.GetString(-1351929765))
                {
                    if (cell.sKFgZ().NumberFormat() != null && cell.sKFgZ().NumberFormat() != string.Empty || double.TryParse(value.ToString(), out _))
                    {
                        typeName = EmbeddedStrings.GetString(-1352006267);
                    }
                }

                cellNode.PrimaryLink().Z(CellFormatter.GetHorizontalAlignment(cell.sKFgZ().Font(), typeName));
            }

            // Set after the runs exist; ApplyIndent then reads the alignment chosen just above.
            cellNode.SetSecondaryLink(CellFormatter.BuildTextStyle(cell, scale));
            CellFormatter.ApplyIndent(cellNode, cell.sKFgZ());
            group.GetChildren().Add(cellNode);
        }

        return cellNode;
    }
    /// <summary>
    /// Seeds the cache with four fixed codes so they skip parsing. Three are dates with a preset
    /// DateStyle and one is a number. The spec is reset to default before each entry so no field
    /// leaks into the next one, and each entry gets its own tokens list. The third entry uses the
    /// same embedded string as both key and token.
    /// </summary>
    private static void LoadBuiltInFormats()
    {
        FormatSpec spec;
        spec = default;
        spec.SetTokens(new List<string>());
        spec.GetTokens().Add(EmbeddedStrings.GetString(-1352006231));
        spec.SetKind(FormatKind.Date);
        spec.SetDateStyle(DateStyle.Standard);
        spec.SetHasText(false);
        CellFormatter.formatCache.Add(EmbeddedStrings.GetString(-1351986724), spec);
        spec = default;
        spec.SetTokens(new List<string>());
        spec.GetTokens().Add(EmbeddedStrings.GetString(-1352006179));
        spec.SetKind(FormatKind.Number);
        spec.SetHasText(false);
        CellFormatter.formatCache.Add(EmbeddedStrings.GetString(-1352006208), spec);
        spec = default;
        spec.SetTokens(new List<string>());
        spec.GetTokens().Add(EmbeddedStrings.GetString(-1351986808));
        spec.SetKind(FormatKind.Date);
        spec.SetDateStyle(DateStyle.ShortDate);
        CellFormatter.formatCache.Add(EmbeddedStrings.GetString(-1351986808), spec);
        spec = default;
        spec.SetTokens(new List<string>());
        spec.GetTokens().Add(EmbeddedStrings.GetString(-1352006169));
        spec.SetKind(FormatKind.Date);
        spec.SetDateStyle(DateStyle.ShortDateTime);
        CellFormatter.formatCache.Add(EmbeddedStrings.GetString(-1351987181), spec);
        // Set only after all four Adds succeed; if one throws, the next FormatValue call retries
        // and throws again on the keys already added.
        CellFormatter.builtInFormatsLoaded = true;
    }

    /// <summary>
    /// Formats value with a spreadsheet number-format code. The code is parsed once into a
    /// FormatSpec and cached. The value's runtime type then picks the path: decimals and primitives
    /// as numbers or OA date serials, DateTime, TimeSpan, or anything else as text. It returns null
    /// for some empty-section and out-of-range cases, which BuildCell turns into an empty string.
    /// asText is not read here.
    /// </summary>
    internal static string FormatValue(object value, string formatCode, bool asText)
    {
        // Lazy seeding: the built-in entries must be in the cache before the first lookup, or
        // those codes would be parsed like any other.
        if (!CellFormatter.builtInFormatsLoaded)
        {
            CellFormatter.LoadBuiltInFormats();
        }

        FormatSpec spec;
        // The parse path below runs once per distinct code. cacheKey keeps the code as passed,
        // because the twelve-hour step rewrites formatCode before parsing.
        if (!CellFormatter.formatCache.ContainsKey(formatCode))
        {
            var cacheKey = formatCode;
            var inQuotes = false;
            var inBracket = false;
            var bracketText = string.Empty;
            var escaped = false;
            var hasHours = false;
            var skipFill = false;
            var skipWidth = false;
            // Twelve-hour mode is detected by one fixed substring. That substring is removed with
            // Regex.Replace, which treats it as a pattern, and the kind is forced to Date. A fixed
            // suffix is then appended to every section's token.
            var twelveHour = formatCode.Contains(EmbeddedStrings.GetString(-1351967213));
            var decimalPositions = new List<int>();
            var builder = new StringBuilder();
            // Cleared so that a culture from an earlier code cannot leak into this one. A null
            // culture passed to ToString means the current culture is used.
            CellFormatter.formatCulture = null;
            var sectionCount = 0;
            spec = default;
            spec.SetKind(FormatKind.Default);
            spec.SetTokens(new List<string>());
            if (twelveHour)
            {
                formatCode = Regex.Replace(formatCode, EmbeddedStrings.GetString(-1351967213), string.Empty);
                spec.SetKind(FormatKind.Date);
            }

            // A single pass reads the code one character at a time. The order of the checks
            // matters: a quote always toggles and is copied, and then a pending fill skip, quoted
            // text, bracket text and a pending width skip take precedence over ordinary
            // characters.
            for (var index = 0; index < formatCode.Length; index++)
            {
                var ch = formatCode[index];
                if (ch == '"')
                {
                    inQuotes = !inQuotes;
                    builder.Append(ch);
                }
                else if (skipFill)
                {
                    skipFill = false;
                }
                else if (inQuotes && !inBracket)
                {
                    builder.Append(ch);
                }
                else if (inBracket)
                {
                    if (ch == ']')
                    {
                        inBracket = false;
                        // A '$' bracket is split by a fixed pattern into an optional symbol after
                        // the '$', which is copied into the token between fixed delimiters, and an
                        // optional qualifier.
                        if (bracketText[0] == '$')
                        {
                            var parts = Regex.Split(bracketText, EmbeddedStrings.GetString(-1352013697));
                            if (parts[0].Length > 1)
                            {
                                builder.Append(EmbeddedStrings.GetString(-1352068081) + parts[0].Substring(1, parts[0].Length - 1) + EmbeddedStrings.GetString(-1352068081));
                            }

                            // The qualifier is tried in order: a date-only marker, a time-only
                            // marker, a hex locale ID, and finally a culture name.
                            if (parts.Length > 1)
                            {
                                if (parts[1].Equals(EmbeddedStrings.GetString(-1352006639), StringComparison.OrdinalIgnoreCase))
                                {
                                    spec.SetDateStyle(DateStyle.OnlyDate);
                                }
                                else if (parts[1].Equals(EmbeddedStrings.GetString(-1352006652), StringComparison.OrdinalIgnoreCase))
                                {
                                    spec.SetDateStyle(DateStyle.OnlyTime);
                                }
                                else if (int.TryParse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var localeId))
                                {
                                    try
                                    {
                                        // Only the low 16 bits of the hex ID are used, so "10409"
                                        // parses to 0x10409 and is masked to 0x409. An unknown ID
                                        // leaves the culture null.
                                        CellFormatter.formatCulture = CultureInfo.GetCultureInfo(localeId & 65535);
                                    }
                                    catch
                                    {
                                        CellFormatter.formatCulture = null;
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // Names that GetCultureInfo rejects leave the culture
                                        // null, so formatting uses the current culture.
                                        CellFormatter.formatCulture = CultureInfo.GetCultureInfo(parts[1]);
                                    }
                                    catch
                                    {
                                        CellFormatter.formatCulture = null;
                                    }
                                }
                            }
                        }
                        else if (bracketText.StartsWith(EmbeddedStrings.GetString(-1351913285)) || bracketText.StartsWith(EmbeddedStrings.GetString(-1352011453)) || bracketText.StartsWith(EmbeddedStrings.GetString(-1352010006)))
                        {
                            // Brackets with these fixed prefixes are dropped from the token and
                            // only mark the spec as Localized.
                            spec.SetDateStyle(DateStyle.Localized);
                        }
                        else
                        {
                            // Any other bracket content is copied into the token without its
                            // brackets.
                            builder.Append(bracketText);
                            spec.SetDateStyle(DateStyle.Localized);
                        }
                    }
                    else
                    {
                        // Appends the current character; the bracket text is rebuilt as a new
                        // string for each character.
                        var text = bracketText;
                        var current = ch;
                        bracketText = string.Concat(text, new ReadOnlySpan<char>(in current));
                    }
                }
                else if (skipWidth)
                {
                    // The character after '_' is a width placeholder and is dropped without
                    // output.
                    skipWidth = false;
                }
                else if (ch == ';')
                {
                    // Each ';' closes one section; its token gets the twelve-hour suffix too, and
                    // a fresh builder starts the next section.
                    sectionCount++;
                    spec.GetTokens().Add(builder.ToString() + (twelveHour ? EmbeddedStrings.GetString(-1352034338) : string.Empty));
                    builder = new StringBuilder();
                }
                else
                {
                    // The lower-cased copy lets date letters match in either case, while ch keeps
                    // the original case for the output.
                    var lower = char.ToString(ch).ToLower(CultureInfo.InvariantCulture)[0];
                    // The first digit placeholder or decimal point makes the spec Number, and the
                    // first y, m, d, h or s makes it Date. Because this only runs while the kind
                    // is Default, "0.00" stays Number and "dd.mm" stays Date.
                    if (spec.GetKind() == FormatKind.Default)
                    {
                        if (ch == '0' || ch == '#' || ch == '.')
                        {
                            spec.SetKind(FormatKind.Number);
                        }
                        else if (lower == 'y' || lower == 'm' || lower == 'd' || lower == 'h' || lower == 's')
                        {
                            spec.SetKind(FormatKind.Date);
                        }
                    }

                    // An escaped '.' or ',' keeps its backslash so .NET prints it literally
                    // instead of as a decimal or group separator; any other escaped character is
                    // copied plain.
                    if (escaped)
                    {
                        if (ch == '.' || ch == ',')
                        {
                            builder.Append('\\');
                        }

                        builder.Append(ch);
                        escaped = false;
                    }
                    else if (ch == '[')
                    {
                        bracketText = string.Empty;
                        inBracket = true;
                    }
                    else if (ch == '\\')
                    {
                        escaped = true;
                    }
                    else if (ch == '0' || ch == '#' || ch == '.' || ch == ',' || ch == '%' || lower == 's')
                    {
                        // Decimal points are recorded by builder position so that
                        // QuoteDecimalPoints can quote them later in date formats.
                        builder.Append(ch);
                        if (ch == '.')
                        {
                            decimalPositions.Add(builder.Length - 1);
                        }
                    }
                    else if (lower == 'h')
                    {
                        // Hours become 'H', a 24-hour clock, unless twelve-hour mode is on. Seeing
                        // any hour makes later 'm' mean minutes.
                        if (twelveHour)
                        {
                            builder.Append('h');
                        }
                        else
                        {
                            builder.Append('H');
                        }

                        hasHours = true;
                    }
                    else if (lower == 'm')
                    {
                        // 'm' means minutes only after an hour has been seen, otherwise month. For
                        // example, "h:mm" becomes "H:mm" and "d-mmm" becomes "d-MMM".
                        if (hasHours)
                        {
                            builder.Append('m');
                        }
                        else
                        {
                            builder.Append('M');
                        }
                    }
                    else if (ch == '_')
                    {
                        skipWidth = true;
                    }
                    else if (ch == '?')
                    {
                        // A '?' digit slot becomes a space, so it takes up room without printing a
                        // digit.
                        builder.Append(' ');
                    }
                    else if (ch == '/')
                    {
                        // In a number format, '/' starts a fraction. Numerator placeholders are
                        // cut from the token and the whole fraction becomes fractionPattern. For
                        // "# ?/8": start stops at the space (index 1), one character is removed
                        // from the builder, the denominator scan ends at 5, the pattern is "?/8"
                        // and the token ends as "# ?".
                        if (spec.GetKind() == FormatKind.Number)
                        {
                            int start;
                            // Scans left over '?', '#' and '0' to find where the numerator begins.
                            for (start = index - 1; start >= 0; start--)
                            {
                                if (formatCode[start] != '?' && formatCode[start] != '#' && formatCode[start] != '0')
                                {
                                    break;
                                }
                            }

                            // When the numerator reaches the start of the code, start is -1 and
                            // nothing is removed from the builder.
                            if (start > 0)
                            {
                                builder.Remove(builder.Length - (index - start - 1), index - start - 1);
                            }

                            int end;
                            // The denominator may be placeholders or literal digits; a fixed digit
                            // denominator such as 8 is what FormatFraction reads with
                            // int.TryParse.
                            for (end = index + 1; end < formatCode.Length && (formatCode[end] == '?' || formatCode[end] == '#' || formatCode[end] >= '0' && formatCode[end] <= '9'); end++)
                            {
                            }

                            // Stepping back one lets the outer loop's ++ land on the character at
                            // end, the one right after the denominator, often a space or the end
                            // of the string.
                            index = end - 1;
                            // Only the last fraction in the code is kept, since each '/' in a
                            // number format overwrites this.
                            spec.SetFractionPattern(formatCode.Substring(start + 1, end - start - 1));
                            builder.Append('?');
                        }
                        else
                        {
                            // Outside number formats, '/' is kept as a literal date separator.
                            builder.Append('/');
                        }
                    }
                    else if (ch == '*')
                    {
                        // The fill character after '*' is skipped by the check at the top of the
                        // loop.
                        skipFill = true;
                    }
                    else if (ch == '@')
                    {
                        // '@' becomes a fixed placeholder and marks the spec as text-bearing; both
                        // string.Format calls below depend on that placeholder.
                        builder.Append(EmbeddedStrings.GetString(-1352100247));
                        spec.SetHasText(true);
                    }
                    else if (ch == 'D')
                    {
                        // Upper-case D and Y are lowered because .NET custom formats only accept
                        // 'd' and 'y' for day and year.
                        builder.Append('d');
                    }
                    else if (ch == 'Y')
                    {
                        builder.Append('y');
                    }
                    else
                    {
                        builder.Append(ch);
                    }
                }
            }

            // Only in date formats: there a '.' would otherwise not print as a plain literal
            // point.
            if (spec.GetKind() == FormatKind.Date)
            {
                CellFormatter.QuoteDecimalPoints(decimalPositions, builder);
            }

            // The last section is always added, so tokens holds one more entry than there are ';'
            // characters, and an empty code gives one empty token.
            spec.GetTokens().Add(builder.ToString() + (twelveHour ? EmbeddedStrings.GetString(-1352034338) : string.Empty));
            // Stored so that a cache hit can restore the culture without parsing the code again.
            spec.SetCulture(CellFormatter.formatCulture);
            CellFormatter.formatCache.Add(cacheKey, spec);
        }
        else
        {
            // A cache hit skips parsing but must still restore formatCulture, which the last parse
            // of another code may have changed.
            spec = CellFormatter.formatCache[formatCode];
            CellFormatter.formatCulture = spec.GetCulture();
        }

        // The first section is the default token for every path below.
        var format = spec.GetTokens()[0];
        // Decimals and all primitive types use the numeric path. A null value fails both tests and
        // goes to the else branch.
        if (value is decimal || value != null && value.GetType().IsPrimitive)
        {
            double number;
            try
            {
                number = System.Convert.ToDouble(value);
            }
            catch
            {
                return string.Empty;
            }

            // Sections are chosen by sign. Zero uses the third section when there is one,
            // negatives the second, and everything else the first.
            if (spec.GetKind() == FormatKind.Number)
            {
                if (string.IsNullOrEmpty(spec.GetFractionPattern()))
                {
                    string text;
                    if (number == 0d)
                    {
                        text = number.ToString(spec.GetTokens().Count > 2 ? spec.GetTokens()[2] : format, CellFormatter.formatCulture);
                    }
                    else if (number < 0d)
                    {
                        // When the negative section has no '-', the sign is dropped and the
                        // section supplies its own presentation. For example, "0;(0)" with -5
                        // formats 5 with "(0)" and gives "(5)".
                        if (spec.GetTokens().Count > 1 && !spec.GetTokens()[1].Contains('-'))
                        {
                            number = -number;
                        }

                        text = number.ToString(spec.GetTokens().Count > 1 ? spec.GetTokens()[1] : format, CellFormatter.formatCulture);
                    }
                    else
                    {
                        text = number.ToString(format, CellFormatter.formatCulture);
                    }

                    // Drops the first character of text when the text and the format start with
                    // particular fixed prefixes.
                    if (!string.IsNullOrEmpty(text) && (text.StartsWith(EmbeddedStrings.GetString(-1352013774)) && format.StartsWith(EmbeddedStrings.GetString(-1352013697)) || (text.StartsWith(EmbeddedStrings.GetString(-1352006597), StringComparison.OrdinalIgnoreCase) && format.StartsWith(EmbeddedStrings.GetString(-1352013637), StringComparison.OrdinalIgnoreCase) && format.IndexOf(EmbeddedStrings.GetString(-1352013645), StringComparison.OrdinalIgnoreCase) > 0)))
                    {
                        return text.Substring(1);
                    }

                    return text;
                }

                // Fraction formats bypass the sections: the signed number and the first token go
                // to FormatFraction.
                return CellFormatter.FormatFraction(number, spec.GetFractionPattern(), format);
            }

            if (spec.GetKind() == FormatKind.Date)
            {
                // Only serials from 0 up to the largest OA date convert; negatives and larger
                // values return null.
                if (number >= 0d && number <= DateTime.MaxValue.ToOADate())
                {
                    var dateTime = DateTime.FromOADate(number);
                    // The preset styles use the DateTime shortcut methods, which follow the
                    // current culture rather than formatCulture.
                    switch (spec.GetDateStyle())
                    {
                        case DateStyle.OnlyDate:
                            return dateTime.ToLongDateString();

                        case DateStyle.OnlyTime:
                            return dateTime.ToLongTimeString();

                        case DateStyle.ShortDate:
                            return dateTime.ToShortDateString();

                        case DateStyle.ShortDateTime:
                            return dateTime.ToShortDateString() + EmbeddedStrings.GetString(-1352011435) + dateTime.ToShortTimeString();

                        default:
                            // Certain exact tokens return the bare day, month or minute number,
                            // formatted without formatCulture.
                            if (format == EmbeddedStrings.GetString(-1351912687) || format == EmbeddedStrings.GetString(-1351913239))
                            {
                                return dateTime.Day.ToString();
                            }

                            if (format == EmbeddedStrings.GetString(-1351913247))
                            {
                                return dateTime.Month.ToString();
                            }

                            if (format == EmbeddedStrings.GetString(-1351912695))
                            {
                                return dateTime.Minute.ToString();
                            }

                            // Two token spellings, compared in lower case, map onto one fixed
                            // format string; the next test does the same for another pair.
                            if (format.ToLower() == EmbeddedStrings.GetString(-1351912703) || format.ToLower() == EmbeddedStrings.GetString(-1351987943))
                            {
                                return dateTime.ToString(EmbeddedStrings.GetString(-1351987943), CellFormatter.formatCulture);
                            }

                            if (format.ToLower() == EmbeddedStrings.GetString(-1352006608) || format.ToLower() == EmbeddedStrings.GetString(-1351987875))
                            {
                                return dateTime.ToString(EmbeddedStrings.GetString(-1352006608), CellFormatter.formatCulture);
                            }

                            return dateTime.ToString(format, CellFormatter.formatCulture);
                    }
                }

                // A date-kind number outside the OA range returns null.
                return null;
            }

            // Default kind: with more than two sections and an empty first one, the result is
            // null.
            if (spec.GetTokens().Count > 2 && string.IsNullOrEmpty(format))
            {
                return null;
            }

            // A non-empty first token is used directly; one that holds the '@' placeholder goes
            // through string.Format as a composite format.
            if (!string.IsNullOrEmpty(format))
            {
                if (format.IndexOf(EmbeddedStrings.GetString(-1352100247)) >= 0)
                {
                    return string.Format(format, number);
                }

                // No culture is passed here, so the current culture applies rather than
                // formatCulture.
                return number.ToString(format);
            }
        }
        else
        {
            // DateTime values use the same style switch as OA serials, except that ShortDateTime
            // has no case here and falls to the default token.
            if (value is DateTime)
            {
                var dateTime = (DateTime)value;
                if (spec.GetKind() == FormatKind.Date)
                {
                    switch (spec.GetDateStyle())
                    {
                        case DateStyle.OnlyDate:
                            return dateTime.ToLongDateString();

                        case DateStyle.OnlyTime:
                            return dateTime.ToLongTimeString();

                        case DateStyle.ShortDate:
                            return dateTime.ToShortDateString();

                        default:
                            if (format == EmbeddedStrings.GetString(-1351912687) || format == EmbeddedStrings.GetString(-1351913239))
                            {
                                return dateTime.Day.ToString();
                            }

                            if (format == EmbeddedStrings.GetString(-1351913247))
                            {
                                return dateTime.Month.ToString();
                            }

                            if (format == EmbeddedStrings.GetString(-1351912695))
                            {
                                return dateTime.Minute.ToString();
                            }

                            if (format.ToLower() == EmbeddedStrings.GetString(-1351912703) || format.ToLower() == EmbeddedStrings.GetString(-1351987943))
                            {
                                return dateTime.ToString(EmbeddedStrings.GetString(-1351987943), CellFormatter.formatCulture);
                            }

                            if (format.ToLower() == EmbeddedStrings.GetString(-1352006608) || format.ToLower() == EmbeddedStrings.GetString(-1351987875))
                            {
                                return dateTime.ToString(EmbeddedStrings.GetString(-1352006608), CellFormatter.formatCulture);
                            }

                            return dateTime.ToString(format, CellFormatter.formatCulture);
                    }
                }
                else
                {
                    // With a non-date format, the DateTime is written as its OA serial, so a
                    // number or fraction format shows the serial.
                    var oADate = dateTime.ToOADate();
                    if (string.IsNullOrEmpty(spec.GetFractionPattern()))
                    {
                        return oADate.ToString(format, CellFormatter.formatCulture);
                    }

                    return CellFormatter.FormatFraction(oADate, spec.GetFractionPattern(), format);
                }
            }
            else if (value is TimeSpan)
            {
                var timeSpan = (TimeSpan)value;
                if (spec.GetKind() == FormatKind.Date)
                {
                    // The span's ticks are read as a date from year 1, so 1 day 2 hours becomes
                    // January 2 at 02:00.
                    var dateTime = new DateTime(timeSpan.Ticks);
                    switch (spec.GetDateStyle())
                    {
                        case DateStyle.OnlyDate:
                            return dateTime.ToLongDateString();

                        case DateStyle.OnlyTime:
                            return dateTime.ToLongTimeString();

                        case DateStyle.ShortDate:
                            return dateTime.ToShortDateString();

                        default:
                            if (format == EmbeddedStrings.GetString(-1351912687) || format == EmbeddedStrings.GetString(-1351913239))
                            {
                                return dateTime.Day.ToString();
                            }

                            if (format == EmbeddedStrings.GetString(-1351913247))
                            {
                                return dateTime.Month.ToString();
                            }

                            if (format == EmbeddedStrings.GetString(-1351912695))
                            {
                                return dateTime.Minute.ToString();
                            }

                            if (format.ToLower() == EmbeddedStrings.GetString(-1351912703) || format.ToLower() == EmbeddedStrings.GetString(-1351987943))
                            {
                                return dateTime.ToString(EmbeddedStrings.GetString(-1351987943), CellFormatter.formatCulture);
                            }

                            if (format.ToLower() == EmbeddedStrings.GetString(-1352006608) || format.ToLower() == EmbeddedStrings.GetString(-1351987875))
                            {
                                return dateTime.ToString(EmbeddedStrings.GetString(-1352006608), CellFormatter.formatCulture);
                            }

                            return dateTime.ToString(format, CellFormatter.formatCulture);
                    }
                }
                else
                {
                    // For non-date formats, a span shorter than one day converts to its fraction
                    // of a day, so 6 hours gives 0.25.
                    var dateTime = new DateTime(0L);
                    dateTime = dateTime.Add(timeSpan);
                    var oADate = dateTime.ToOADate();
                    if (string.IsNullOrEmpty(spec.GetFractionPattern()))
                    {
                        return oADate.ToString(format, CellFormatter.formatCulture);
                    }

                    return CellFormatter.FormatFraction(oADate, spec.GetFractionPattern(), format);
                }
            }
            else
            {
                // Other values, including strings and null, are handled here; text with more than
                // three sections and an empty first one returns null.
                if (spec.GetTokens().Count > 3 && string.IsNullOrEmpty(format))
                {
                    return null;
                }

                // Text formats remove the fixed '$' delimiters and then insert the value at the
                // '@' placeholder.
                if (spec.GetHasText())
                {
                    return string.Format(format.Replace(EmbeddedStrings.GetString(-1352068081), string.Empty), value);
                }

                if (value == null)
                {
                    return string.Empty;
                }

                return value.ToString();
            }
        }

        // Reached when the numeric path ends in Default kind with an empty first token; the
        // original value's ToString is returned.
        return value.ToString();
    }
    /// <summary>
    /// Writes value as an optional sign, a whole part formatted with wholeFormat, and numerator and
    /// denominator padded to the shapes in pattern. A literal denominator is used as given;
    /// otherwise a best fit is found from continued-fraction convergents, limited by how many
    /// denominator placeholders there are.
    /// </summary>
    private static string FormatFraction(double value, string pattern, string wholeFormat)
    {
        // The whole part is taken from the magnitude; the sign is added separately as a prefix.
        var wholePart = (int)Math.Abs(value);
        // parts[0] is the numerator shape and parts[1] the denominator shape; a pattern without
        // '/' makes parts[1] fail with an index error.
        var parts = pattern.Split('/');
        // A denominator made of placeholders such as "??" does not parse, so 0 selects the
        // best-fit search.
        if (!int.TryParse(parts[1], out var fixedDenominator))
        {
            fixedDenominator = 0;
        }

        // Zero or NaN shows blanks when both parts have no digit placeholders. Otherwise it shows
        // "0/1" padded to each part's pattern.
        if (value == 0d || double.IsNaN(value))
        {
            // Blank shapes on both sides give spaces as wide as the pattern, so columns still line
            // up.
            if (parts[0].Trim() == string.Empty && parts[1].Trim() == string.Empty)
            {
                return new string(' ', pattern.Length);
            }

            return CellFormatter.PadFractionPart(0, parts[0]) + EmbeddedStrings.GetString(-1352030071) + CellFormatter.PadFractionPart(1, parts[1]);
        }

        // The count of denominator characters sets the largest allowed numerator and denominator.
        var length = parts[1].Length;
        var sign = value < 0d ? EmbeddedStrings.GetString(-1352013697) : string.Empty;

        int numerator;
        int denominator;
        // The two seed pairs (1,0) and (0,1) start the convergent recurrence, where each term is
        // the new quotient times the previous term plus the one before it.
        if (fixedDenominator == 0)
        {
            var numerators = new List<double>
            {
                1d,
                0d
            };
            var denominators = new List<double>
            {
                0d,
                1d
            };
            if (length < 1 && length > 12)
            {
                throw new System.ArgumentException(EmbeddedStrings.GetString(-1352006618));
            }

            // All nines for the digit count: length 1 gives 9, and length 2 gives 9 + 90 = 99.
            var maxDigits = 0;
            for (var index = 0; index < length; index++)
            {
                maxDigits += 9 * (int)Math.Pow(10d, index);
            }

            // The expansion runs on the fractional part only. For 0.75, the remainder starts at
            // 1/0.75 = 1.333.
            var remainder = 1d / (Math.Abs(value) - wholePart);
            var previous = double.NaN;
            var best = 1;
            var step = 1;
            // For 0.75 with "?/?": step 2 gives 1/1 and the remainder becomes 3. Step 3 gives 3/4,
            // which equals the value, so the loop stops with best = 3.
            while (true)
            {
                ++step;
                var term = Math.Floor(remainder);
                // The numerator is checked before the denominator is added, so when the numerator
                // breaks the limit, best still points to the last convergent whose parts both fit.
                var nextNumerator = term * numerators[step - 1] + numerators[step - 2];
                numerators.Add(nextNumerator);
                if (numerators[step] > maxDigits)
                {
                    break;
                }

                var nextDenominator = term * denominators[step - 1] + denominators[step - 2];
                denominators.Add(nextDenominator);
                var approximation = numerators[step] / denominators[step];
                if (denominators[step] > maxDigits)
                {
                    break;
                }

                best = step;
                // The loop also stops when a convergent repeats, once floating-point error stops
                // any further change.
                if (approximation == previous || approximation == value)
                {
                    break;
                }

                previous = approximation;
                remainder = 1d / (remainder - term);
            }

            // best starts at 1, which is the seed pair 0/1, so a fraction that cannot fit the
            // limit gives a numerator of 0.
            numerator = (int)numerators[best];
            denominator = (int)denominators[best];
        }
        else
        {
            // A fixed denominator rounds the fractional part with Math.Round's default
            // midpoint-to-even rule. For example, 0.3125 × 8 = 2.5 rounds to 2, giving 2/8.
            numerator = (int)Math.Round((Math.Abs(value) - wholePart) / (1d / fixedDenominator), 0);
            denominator = fixedDenominator;
        }

        // A fraction that rounds to a whole, such as 0.97 with /8 giving 8/8, adds one to the
        // whole part. A zero numerator shows the whole part alone, with blanks as wide as the
        // pattern.
        if (numerator == denominator || numerator == 0)
        {
            if (numerator == denominator)
            {
                ++wholePart;
            }

            return sign + wholePart.ToString(wholeFormat).Replace(EmbeddedStrings.GetString(-1352030079), new string(' ', pattern.Length));
        }

        // With no whole part, only the padded fraction is returned, so 0.75 with "?/?" gives 3 and
        // 4 on either side of the fixed separator.
        if (wholePart == 0)
        {
            return sign + CellFormatter.PadFractionPart(numerator, parts[0]) + EmbeddedStrings.GetString(-1352030071) + CellFormatter.PadFractionPart(denominator, parts[1]);
        }

        // For mixed numbers, the whole part is formatted first and a fixed substring in it is
        // replaced by the padded fraction.
        return sign + wholePart.ToString(wholeFormat).Replace(EmbeddedStrings.GetString(-1352030079), CellFormatter.PadFractionPart(numerator, parts[0]) + EmbeddedStrings.GetString(-1352030071) + CellFormatter.PadFractionPart(denominator, parts[1]));
    }
    /// <summary>
    /// Returns number's digits with padding in front for the pattern positions that the digits do
    /// not fill. Each '?' or space there adds a fixed padding string, and '#' and '0' add nothing.
    /// </summary>
    private static string PadFractionPart(double number, string pattern)
    {
        // For example, 3 against the pattern "??" leaves index 0 unfilled, and because that index
        // holds '?', one padding string is added.
        var digits = number.ToString(EmbeddedStrings.GetString(-1352013653));
        var padding = string.Empty;
        if (digits.Length < pattern.Length)
        {
            // The scan runs from just left of where the digits start back to index 0; when the
            // digits are as long as the pattern or longer, nothing is padded.
            for (var index = pattern.Length - digits.Length - 1; index >= 0; index--)
            {
                if (pattern[index] == '?')
                {
                    padding += EmbeddedStrings.GetString(-1352011435);
                }
                else if (pattern[index] == ' ')
                {
                    padding += EmbeddedStrings.GetString(-1352016283);
                }
            }
        }

        return padding + digits;
    }
    /// <summary>
    /// Wraps each recorded decimal point in single quotes so .NET date formatting prints it
    /// literally. A single point is left as it is.
    /// </summary>
    private static void QuoteDecimalPoints(List<int> positions, StringBuilder builder)
    {
        if (positions.Count > 1)
        {
            // Working from the last position backwards keeps earlier positions valid as text is
            // inserted. Inserting after each point and then before it turns "a.b.c" into
            // "a'.'b'.'c".
            for (var index = positions.Count - 1; index >= 0; index--)
            {
                builder.Insert(positions[index] + 1, '\'');
                builder.Insert(positions[index], '\'');
            }
        }
    }
    /// <summary>
    /// Copies rotation, stacking and vertical alignment of a cell style onto the group appearance.
    /// The fill colour is applied even when hasStyle is false, provided style is non-null.
    /// </summary>
    public static void WriteAlignment(StyleHandle style, ElementStyle appearance, bool hasStyle)
    {
        // A non-zero rotation sets the orientation, and stacked text then forces DEG90 over any
        // rotation.
        if (hasStyle)
        {
            if (style.Rotation() != 0)
            {
                appearance.SetWeight(CellFormatter.GetOrientation(style.Rotation()));
            }

            if (style.IsStacked())
            {
                appearance.SetWeight(FontWeight2.DEG90);
            }

            // Rotated text takes its spacing from the horizontal alignment, with DEG270 counted as
            // rotated up; upright text uses the vertical alignment.
            if (appearance.GetWeight() == FontWeight2.DEG270)
            {
                appearance.SetSpacing(CellFormatter.MapHorizontalAlignment(style.Font(), true));
            }
            else if (appearance.GetWeight() == FontWeight2.DEG90)
            {
                appearance.SetSpacing(CellFormatter.MapHorizontalAlignment(style.Font(), false));
            }
            else
            {
                // The spacing is assigned only when it differs from the current value.
                var spacing = CellFormatter.MapVerticalAlignment(style.Fill());
                if (appearance.GetSpacing() != spacing)
                {
                    appearance.SetSpacing(spacing);
                }
            }

            appearance.SetEnabled(false);
        }

        // Checks style for null directly, because this step also runs when hasStyle is false.
        if (style != null && style.GetBorders().Z() != 0)
        {
            appearance.SetSize(CellFormatter.ToArgbColor(style.GetBorders().lxy()));
        }
    }
    /// <summary>
    /// Rounds rotation to whole quarter turns with midpoint-to-even rounding. 60 or 90 gives
    /// DEG270, -90 gives DEG90, and 45 rounds 0.5 down to 0, giving Standard, as does 135.
    /// </summary>
    public static FontWeight2 GetOrientation(int rotation)
    {
        var result = FontWeight2.Standard;
        var quarterTurns = Math.Round(rotation / 90d);
        if (quarterTurns == 1)
        {
            result = FontWeight2.DEG270;
        }

        if (quarterTurns == -1)
        {
            result = FontWeight2.DEG90;
        }

        return result;
    }
    /// <summary>
    /// General alignment depends on typeName: the fixed numeric marker from BuildCell aligns right
    /// and anything else aligns left. Alignments with no case here stay Left.
    /// </summary>
    public static HorizontalAlign GetHorizontalAlignment(HorizontalAlignment alignment, string typeName)
    {
        var result = HorizontalAlign.Left;
        switch (alignment)
        {
            case HorizontalAlignment.General:
                if (typeName == EmbeddedStrings.GetString(-1352006267))
                {
                    result = HorizontalAlign.Right;
                }
                else
                {
                    result = HorizontalAlign.Left;
                }

                break;
            case HorizontalAlignment.Left:
                result = HorizontalAlign.Left;
                break;
            case HorizontalAlignment.Center:
            case HorizontalAlignment.CenterAcross:
                result = HorizontalAlign.Center;
                break;
            case HorizontalAlignment.Right:
                result = HorizontalAlign.Right;
                break;
            case HorizontalAlignment.Fill:
            case HorizontalAlignment.Justify:
            case HorizontalAlignment.Distributed:
                result = HorizontalAlign.Justify;
                break;
        }

        return result;
    }
    /// <summary>
    /// For rotated text, the vertical alignment becomes horizontal. rotatedDown is true for DEG90,
    /// which puts Top on the left, and false for DEG270, which puts Top on the right.
    /// </summary>
    public static HorizontalAlign MapVerticalToHorizontal(JustificationKind alignment, bool rotatedDown)
    {
        var result = HorizontalAlign.Left;
        switch (alignment)
        {
            case JustificationKind.Top:
                result = rotatedDown ? HorizontalAlign.Left : HorizontalAlign.Right;
                break;
            case JustificationKind.Center:
            case JustificationKind.Justify:
            case JustificationKind.Distributed:
                result = HorizontalAlign.Center;
                break;
            case JustificationKind.Bottom:
                result = rotatedDown ? HorizontalAlign.Right : HorizontalAlign.Left;
                break;
        }

        return result;
    }
    /// <summary>
    /// Vertical alignments with no case here, along with Bottom, fall back to Bottom.
    /// </summary>
    public static BreakKind2 MapVerticalAlignment(JustificationKind alignment)
    {
        var result = BreakKind2.Bottom;
        switch (alignment)
        {
            case JustificationKind.Top:
                result = BreakKind2.TOP;
                break;
            case JustificationKind.Center:
            case JustificationKind.Justify:
            case JustificationKind.Distributed:
                result = BreakKind2.MIDDLE;
                break;
            case JustificationKind.Bottom:
                result = BreakKind2.Bottom;
                break;
        }

        return result;
    }
    /// <summary>
    /// rotatedUp is true for DEG270. Left then maps to the top and General or Right to the bottom,
    /// and false swaps the two.
    /// </summary>
    public static BreakKind2 MapHorizontalAlignment(HorizontalAlignment alignment, bool rotatedUp)
    {
        var result = BreakKind2.Bottom;
        switch (alignment)
        {
            case HorizontalAlignment.Left:
                result = rotatedUp ? BreakKind2.TOP : BreakKind2.Bottom;
                break;
            case HorizontalAlignment.Center:
            case HorizontalAlignment.CenterAcross:
                result = BreakKind2.MIDDLE;
                break;
            case HorizontalAlignment.General:
            case HorizontalAlignment.Right:
                result = rotatedUp ? BreakKind2.Bottom : BreakKind2.TOP;
                break;
            case HorizontalAlignment.Fill:
            case HorizontalAlignment.Justify:
            case HorizontalAlignment.Distributed:
                result = BreakKind2.MIDDLE;
                break;
        }

        return result;
    }
    /// <summary>
    /// Builds a new cell-level text style from the cell's font settings on each call, so nodes and
    /// runs never share one instance.
    /// </summary>
    public static CacheSettings BuildTextStyle(Cell cell, double scale)
    {
        var textStyle = new CacheSettings();
        textStyle.SetForced(cell.sKFgZ().Alignment().oag() == ScriptPosition.Subscript);
        textStyle.SetDeferred(cell.sKFgZ().Alignment().oag() == ScriptPosition.Superscript);
        textStyle.SetAllTexts(cell.sKFgZ().Alignment().Z());
        // If the scaled size truncates to 0, a base of 10 is used instead. For example, 11 at
        // scale 0.5 gives 5, and 1 at scale 0.5 gives 10 × 0.5 = 5.
        textStyle.SetInterval((int)(((int)(cell.sKFgZ().Alignment().oae() * scale) == 0 ? 10d : cell.sKFgZ().Alignment().oae()) * scale));
        // A weight of 700 or more counts as locked, and 699 or less does not.
        textStyle.SetLocked(cell.sKFgZ().Alignment().oad() >= 700);
        textStyle.SetDefaultMode(CellFormatter.ToArgbColor(cell.sKFgZ().Alignment().oac()));
        if (cell.sKFgZ().GetBorders().Z() != 0)
        {
            textStyle.SetMode(CellFormatter.ToArgbColor(cell.sKFgZ().GetBorders().lxy()));
        }

        textStyle.SetSealed(cell.sKFgZ().Alignment().oaf());
        textStyle.SetAsync(cell.sKFgZ().Alignment().u());
        // A zero underline style skips the mapping and gives None.
        textStyle.SetScope(cell.sKFgZ().Alignment().oah() != 0 ? CellFormatter.MapBorderLineStyle(cell.sKFgZ().Alignment().oah()) : Alignment2.None);
        return textStyle;
    }
    /// <summary>
    /// Maps underline styles: single and accounting-single become Single, double and
    /// accounting-double become Double, and anything else None.
    /// </summary>
    public static Alignment2 MapBorderLineStyle(UnderlineStyle underline)
    {
        var result = Alignment2.None;
        switch (underline)
        {
            case UnderlineStyle.Single:
            case UnderlineStyle.SingleAccounting:
                result = Alignment2.Single;
                break;
            case UnderlineStyle.Double:
            case UnderlineStyle.DoubleAccounting:
                result = Alignment2.Double;
                break;
        }

        return result;
    }
    /// <summary>
    /// Takes its parts from cell.sKFgZ() cast to TextPartCollection, with the same object also
    /// serving as the fallback style.
    /// </summary>
    public static void AppendRichText(Cell cell, ControlNode node, double scale)
    {
        CellFormatter.AppendRunStyles(cell.sKFgZ() as TextPartCollection, node, scale, cell.sKFgZ());
    }
    /// <summary>
    /// Emits styled runs for each rich-text part. Each setting comes from the part's Details when
    /// present, and otherwise from the cell style.
    /// </summary>
    public static void AppendRunStyles(TextPartCollection parts, ControlNode node, double scale, StyleHandle style)
    {
        foreach (NamedContainer part in parts)
        {
            var textStyle = new CacheSettings();
            // A null from Details means no override, so the cell style's value is used instead.
            textStyle.SetLocked(part.Details.Z() ?? style.Alignment().oad() >= 700);
            textStyle.SetDefaultMode(CellFormatter.ToArgbColor(part.Details.kdp() ?? style.Alignment().oac()));
            textStyle.SetAllTexts(part.Details.kdq() == null ? style.Alignment().Z() : part.Details.kdq());
            textStyle.SetSealed(part.Details.u() ?? style.Alignment().oaf());
            textStyle.SetAsync(part.Details.C() ?? style.Alignment().u());
            // -1 means inherit the cell size. Either size is scaled and truncated, so small
            // results can reach 0.
            textStyle.SetInterval(part.Details.kdr() == -1d ? (int)(style.Alignment().oae() * scale) : (int)(part.Details.kdr() * scale));
            textStyle.SetForced(part.Details.y() ?? style.Alignment().oag() == ScriptPosition.Subscript);
            textStyle.SetDeferred(part.Details.U() ?? style.Alignment().oag() == ScriptPosition.Superscript);
            // Sizes below 1 are raised to 1. For example, 11 at scale 0.05 truncates to 0 and
            // becomes 1.
            if (textStyle.GetInterval() < 1)
            {
                textStyle.SetInterval(1d);
            }

            // Underline values with no case here leave the scope unchanged.
            switch (part.Details.kds() ?? style.Alignment().oah())
            {
                case UnderlineStyle.None:
                    textStyle.SetScope(Alignment2.None);
                    break;
                case UnderlineStyle.Single:
                case UnderlineStyle.SingleAccounting:
                    textStyle.SetScope(Alignment2.Single);
                    break;
                case UnderlineStyle.Double:
                case UnderlineStyle.DoubleAccounting:
                    textStyle.SetScope(Alignment2.Double);
                    break;
            }

            // The same tab and substring clean-up as plain values, then a split on '\n'.
            var lines = part.Label.Replace('\t', ' ').Replace(EmbeddedStrings.GetString(-1351913223), string.Empty).Split('\n');
            for (var index = 0; index < lines.Length; index++)
            {
                // Empty lines add no run, but breaks still go between lines, so "a\n\nb" gives run
                // a, break, break, run b.
                if (lines[index] != string.Empty)
                {
                    var run = new TextRun5(node.Context2(), lines[index], textStyle.Clone());
                    node.Context2().Add(run);
                }

                // Each run gets its own clone of the style, and the break between lines gets the
                // part's size.
                if (index < lines.Length - 1)
                {
                    var lineBreak = new LineBreak(node.Context2(), BreakKind.New);
                    lineBreak.kit().C(textStyle.GetInterval());
                    node.Context2().Add(lineBreak);
                }
            }
        }
    }
    /// <summary>
    /// Inclusive on both ends, so a one-cell span contains exactly its own cell. The row is checked
    /// against the first coordinate of start and end, and the column against the second.
    /// </summary>
    public static bool ContainsCell(Span2 span, int row, int column)
    {
        if (row >= span.GetStart().Z() && row <= span.GetEnd().Z() && column >= span.GetStart().u() && column <= span.GetEnd().u())
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Decides which formatting path FormatValue takes; Default means no digit placeholder, decimal
    /// point or date letter has been seen.
    /// </summary>
    internal enum FormatKind
    {
        Default = 0,
        Number = 1,
        Date = 2
    }
    /// <summary>
    /// Standard appears only in a built-in entry. Neither Standard nor Localized has a case in
    /// FormatValue's switches, so both use the default token path.
    /// </summary>
    internal enum DateStyle
    {
        Standard,
        OnlyDate,
        OnlyTime,
        Localized,
        ShortDate,
        ShortDateTime
    }
}
