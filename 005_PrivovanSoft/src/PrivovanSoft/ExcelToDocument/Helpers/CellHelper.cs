/*
 * Converts spreadsheet cells read through EPPlus (OfficeOpenXml) into document-model table cells,
 * paragraphs, runs, borders and character formats. The main path is ExcelCellValueToTableCell. It
 * first sets the cell format (text direction, vertical alignment, background and wrapping). It
 * then fills one paragraph, either from the rich-text pieces or from the cell's display text split
 * on line feeds. Last, it applies indentation measured in SheetHelper.MaxFontWidth units. The
 * border, colour, alignment and underline conversions are stateless mappings, and a scale factor
 * is passed down to shrink font sizes and, only when below 1, border widths.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using Sautinsoft.ExcelToDocument.Helpers;
using System;
using PrivovanSoft.ExcelToDocument.Classes;



namespace PrivovanSoft.ExcelToDocument.Helpers
{
    using Color = PrivovanSoft.Document.Color;

    /// <summary>
    /// Every member is static and the class has no fields, so calls share no state here; the only
    /// outside value read is SheetHelper.MaxFontWidth.
    /// </summary>
    internal class CellHelper
    {
        /// <summary>
        /// Rebuilds DocumentBorder from an Excel border. Each side whose style is not None is
        /// added, and its style and width both come from BorderStyleFromOpenXmlBorderStyle, with
        /// its colour from ColorFromOpenXmlColor. The right edge may come from endBorderType
        /// instead, so a caller can take the right side from a second border while keeping the
        /// other sides from the first.
        /// </summary>
        public static void SetBordersFromOpenXml(OfficeOpenXml.Style.Border OpenXmlBorderType, 
            PrivovanSoft.Document.MultipleBorders DocumentBorder, OfficeOpenXml.Style.Border endBorderType = null, double scaleFacor = 1)
        {

            // Clearing first means a side that is None in the source ends up empty, instead of
            // keeping whatever an earlier call put on the same object.
            DocumentBorder.ClearBorders();

            if (OpenXmlBorderType.Bottom.Style != ExcelBorderStyle.None)
                DocumentBorder.Add(MultipleBorderTypes.Bottom, BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Bottom.Style, scaleFacor).Item1,
                    ColorFromOpenXmlColor(OpenXmlBorderType.Bottom.Color), 
                    BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Bottom.Style, scaleFacor).Item2);

            if (OpenXmlBorderType.Top.Style != ExcelBorderStyle.None)
                DocumentBorder.Add(MultipleBorderTypes.Top, BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Top.Style, scaleFacor).Item1,
                    ColorFromOpenXmlColor(OpenXmlBorderType.Top.Color),
                    BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Top.Style, scaleFacor).Item2);

            if (OpenXmlBorderType.Left.Style != ExcelBorderStyle.None)
                DocumentBorder.Add(MultipleBorderTypes.Left, BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Left.Style, scaleFacor).Item1,
                    ColorFromOpenXmlColor(OpenXmlBorderType.Left.Color),
                    BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Left.Style, scaleFacor).Item2);

            // endBorderType wins only when it is non-null and its right side has a style; if it is
            // given but its right side is None, the first border's right side is used.
            if (endBorderType != null && endBorderType.Right.Style != ExcelBorderStyle.None)
                DocumentBorder.Add(MultipleBorderTypes.Right, BorderStyleFromOpenXmlBorderStyle(endBorderType.Right.Style, scaleFacor).Item1,
                    ColorFromOpenXmlColor(endBorderType.Right.Color),
                    BorderStyleFromOpenXmlBorderStyle(endBorderType.Right.Style, scaleFacor).Item2);
            else if (OpenXmlBorderType.Right.Style != ExcelBorderStyle.None)
                DocumentBorder.Add(MultipleBorderTypes.Right, BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Right.Style, scaleFacor).Item1,
                    ColorFromOpenXmlColor(OpenXmlBorderType.Right.Color),
                    BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Right.Style, scaleFacor).Item2);

            // At most one diagonal is added. DiagonalDown takes precedence over DiagonalUp through
            // the early returns, and the plain Diagonal type is used when neither flag is set. The
            // diagonal is handled last, so the returns skip nothing else.
            if (OpenXmlBorderType.Diagonal.Style != ExcelBorderStyle.None)
            {
                if (OpenXmlBorderType.DiagonalDown)
                {
                    DocumentBorder.Add(MultipleBorderTypes.DiagonalDown, BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Diagonal.Style, scaleFacor).Item1,
                    ColorFromOpenXmlColor(OpenXmlBorderType.Diagonal.Color),
                    BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Diagonal.Style, scaleFacor).Item2);
                    return;
                }
                if (OpenXmlBorderType.DiagonalUp)
                {
                    DocumentBorder.Add(MultipleBorderTypes.DiagonalUp, BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Diagonal.Style, scaleFacor).Item1,
                    ColorFromOpenXmlColor(OpenXmlBorderType.Diagonal.Color),
                    BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Diagonal.Style, scaleFacor).Item2);
                    return;
                }
                DocumentBorder.Add(MultipleBorderTypes.Diagonal, BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Diagonal.Style, scaleFacor).Item1,
                    ColorFromOpenXmlColor(OpenXmlBorderType.Diagonal.Color),
                    BorderStyleFromOpenXmlBorderStyle(OpenXmlBorderType.Diagonal.Style, scaleFacor).Item2);
            }
        }

        /// <summary>
        /// Returns the document border style together with a width multiplier: 1 for the thin
        /// family (Hair, Thin, Dashed, Dotted, DashDot, DashDotDot, Double), 1.5 for the Medium
        /// variants, and 2 for Thick. Hair and Thin give the same result. None and any unlisted
        /// style give BorderStyle.None at width 1.
        /// </summary>
        public static Tuple<PrivovanSoft.Document.BorderStyle, double> BorderStyleFromOpenXmlBorderStyle(ExcelBorderStyle type,
            double scaleFactor = 1)
        {
            PrivovanSoft.Document.BorderStyle borderStyle = PrivovanSoft.Document.BorderStyle.None;
            double borderSpace = 1;
            switch (type)
            {
                case ExcelBorderStyle.Hair:
                    borderStyle = PrivovanSoft.Document.BorderStyle.Single;
                    break;
                case ExcelBorderStyle.DashDot:
                    borderStyle = PrivovanSoft.Document.BorderStyle.DotDash;
                    break;
                case ExcelBorderStyle.DashDotDot:
                    borderStyle = PrivovanSoft.Document.BorderStyle.DotDotDash;
                    break;
                case ExcelBorderStyle.Dashed:
                    borderStyle = PrivovanSoft.Document.BorderStyle.Dashed;
                    break;
                case ExcelBorderStyle.Dotted:
                    borderStyle = PrivovanSoft.Document.BorderStyle.Dotted;
                    break;
                case ExcelBorderStyle.Double:
                    borderStyle = PrivovanSoft.Document.BorderStyle.Double;
                    break;
                case ExcelBorderStyle.Medium:
                    borderStyle = PrivovanSoft.Document.BorderStyle.Single;
                    borderSpace = 1.5;
                    break;
                case ExcelBorderStyle.MediumDashDot:
                    borderStyle = PrivovanSoft.Document.BorderStyle.DotDash;
                    borderSpace = 1.5;
                    break;
                case ExcelBorderStyle.MediumDashDotDot:
                    borderStyle = PrivovanSoft.Document.BorderStyle.DotDotDash;
                    borderSpace = 1.5;
                    break;
                case ExcelBorderStyle.MediumDashed:
                    borderStyle = PrivovanSoft.Document.BorderStyle.Dashed;
                    borderSpace = 1.5;
                    break;
                case ExcelBorderStyle.Thick:
                    borderStyle = PrivovanSoft.Document.BorderStyle.Thick;
                    borderSpace = 2;
                    break;
                case ExcelBorderStyle.Thin:
                    borderStyle = PrivovanSoft.Document.BorderStyle.Single;
                    break;
                default:
                    borderStyle = PrivovanSoft.Document.BorderStyle.None;
                    break;
            }
            // The scale is applied only when it is below 1, so borders can shrink but never grow.
            // For example, Medium at scale 0.5 gives 1.5 × 0.5 = 0.75, while at scale 2 it stays
            // 1.5.
            return new Tuple<PrivovanSoft.Document.BorderStyle, double> (borderStyle, scaleFactor < 1 ? borderSpace * scaleFactor : borderSpace);
        }

        /// <summary>
        /// All of the conversion is done by ColorsHelper.GetColor; this wrapper adds nothing, so
        /// its behaviour on theme, indexed or empty colours is whatever that helper does.
        /// </summary>
        public static PrivovanSoft.Document.Color ColorFromOpenXmlColor(OfficeOpenXml.Style.ExcelColor color)
        {
            return Sautinsoft.ExcelToDocument.Helpers.ColorsHelper.GetColor(color);
        }

        /// <summary>
        /// Reads the paragraph's Alignment, so it must run after the alignment has been set. The
        /// aligned side gets Indent × MaxFontWidth. When the text does not wrap, the opposite side
        /// gets a negative indentation of one MaxFontWidth, which is split in half on both sides
        /// for centred text. For example, with Indent 2 and MaxFontWidth 7, a left-aligned
        /// unwrapped paragraph gets left 14 and right −7, and a centred one gets −3.5 on each side.
        /// </summary>
        public static void SetParagraphIndentation(PrivovanSoft.Document.Paragraph p, ExcelStyle style)
        {
            switch (p.ParagraphFormat.Alignment)
            {
                case HorizontalAlignment.Left:
                case HorizontalAlignment.Justify:
                    if (!style.WrapText) 
                        p.ParagraphFormat.RightIndentation = Convert.ToDouble(-SheetHelper.MaxFontWidth);
                    p.ParagraphFormat.LeftIndentation = style.Indent * (double)SheetHelper.MaxFontWidth;
                    break;
                case HorizontalAlignment.Right:
                    if (!style.WrapText)
                        p.ParagraphFormat.LeftIndentation = Convert.ToDouble(-SheetHelper.MaxFontWidth);
                    p.ParagraphFormat.RightIndentation = style.Indent * (double)SheetHelper.MaxFontWidth;
                    break;
                // Centred text ignores the Indent level, and any alignment not listed here leaves
                // the indentation unchanged.
                case HorizontalAlignment.Center:
                    if (!style.WrapText)
                    {
                        p.ParagraphFormat.LeftIndentation = Convert.ToDouble(-SheetHelper.MaxFontWidth) / 2;
                        p.ParagraphFormat.RightIndentation = Convert.ToDouble(-SheetHelper.MaxFontWidth) / 2;
                    }
                    break;

            }


        }
        

        /// <summary>
        /// Builds one paragraph from the range's first cell. The cell format is always written
        /// first, even when the row or column is hidden. For a hidden cell the empty paragraph is
        /// returned without being added to Cell.Blocks; in every other case the paragraph is added
        /// to Cell.Blocks and then returned.
        /// </summary>
        public static Document.Paragraph ExcelCellValueToTableCell(OfficeOpenXml.ExcelRange Range, PrivovanSoft.Document.Tables.TableCell Cell,
            double scaleFacotr = 1)
        {
            Document.Paragraph p = new Document.Paragraph(Cell.Document);
            ExcelCellFormatToCellFormat(Range.Style, Cell.CellFormat);

            // Only Range.Start is checked, so a multi-cell range counts as hidden only when its
            // top-left cell's row or column is hidden.
            if (Range.Worksheet.Row(Range.Start.Row).Hidden || Range.Worksheet.Column(Range.Start.Column).Hidden)
                return p;

            // The value's type name lets General alignment tell text from other values: "String"
            // maps to Left, and anything else maps to Right. A null value gives an empty name, so
            // an empty General cell also maps to Right.
            p.ParagraphFormat.Alignment = ExcelHorizontalAlignmentToHorizontalAlignment(Range.Style.HorizontalAlignment, Range.Value != null ? Range.Value.GetType().Name : string.Empty);


            // The rich-text branch keeps the paragraph's default spacing and does not re-derive
            // the alignment for vertical text, unlike the plain branch below.
            if (Range.IsRichText)
            {
                ExcelRangeToParagraph(Range, p, scaleFacotr);
                p.CharacterFormatForParagraphMark = CharacterFormatFromOpenXml(Range, scaleFacotr);
                SetParagraphIndentation(p, Range.Style);
                Cell.Blocks.Add(p);
                return p;
            }
            else
            {

                //DisableParagraphSpacing.
                p.ParagraphFormat.AfterAutospacing = false;
                // These spacing settings are applied only to plain-text cells. They zero the space
                // before and after, turn off autospacing and use single multiple line spacing.
                p.ParagraphFormat.BeforeAutospacing = false;
                p.ParagraphFormat.SpaceAfter = 0;
                p.ParagraphFormat.SpaceBefore = 0;
                p.ParagraphFormat.LineSpacingRule = Document.LineSpacingRule.Multiple;
                p.ParagraphFormat.LineSpacing = 1;
                p.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = true;

                // Uses Range.Text, the formatted display string rather than the raw Value. Tabs
                // become spaces, and each '\n' splits the text into separate runs. For example,
                // "a\tb\nc" gives the run "a b", a line break, then the run "c". Empty text still
                // yields one empty run.
                var values = Range.Text.Replace('\t',' ').Split('\n');
                int valueIndex = 0;
                foreach (string value in values)
                {
                    // Each run gets the same whole-cell character format, built fresh for every
                    // piece, so no two runs share a format object.
                    Run r = new Run(Cell.Document, value, CharacterFormatFromOpenXml(Range, scaleFacotr));
                    p.Inlines.Add(r);
                    // The pre-increment places a break only between pieces: three pieces get two
                    // breaks, and none follows the last piece.
                    if (++valueIndex < values.Length)
                        p.Inlines.Add(new Document.SpecialCharacter(Cell.Document, SpecialCharacterType.LineBreak));
                }
                
                // For vertical text this replaces the alignment set earlier with one derived from
                // the Excel vertical alignment: Top gives Right, Bottom gives Left, and the
                // centre-like values give Center. Horizontal text recomputes the same value as
                // before.
                if (Cell.CellFormat.TextDirection == TextDirection.BottomToTop ||
                    Cell.CellFormat.TextDirection == TextDirection.TopToBottom)
                    p.ParagraphFormat.Alignment = ExcelHorizontalAlignmentToVerticalAlignment(Range.Style.VerticalAlignment);
                else p.ParagraphFormat.Alignment = ExcelHorizontalAlignmentToHorizontalAlignment(Range.Style.HorizontalAlignment, Range.Value != null ? Range.Value.GetType().Name : string.Empty);
                

                // The paragraph mark gets the same format as the runs, so even a paragraph with
                // empty text carries the cell's font and scaled size.
                p.CharacterFormatForParagraphMark = CharacterFormatFromOpenXml(Range, scaleFacotr);
                SetParagraphIndentation(p, Range.Style);
                Cell.Blocks.Add(p);
                return p;
            }
        }

        /// <summary>
        /// Writes into the given format and returns that same object. The text direction is decided
        /// first because it selects which Excel alignment drives the cell's vertical alignment. For
        /// rotated text, the Excel horizontal alignment is turned into a vertical one, because the
        /// line then runs along the cell's height.
        /// </summary>
        public static PrivovanSoft.Document.Tables.TableCellFormat ExcelCellFormatToCellFormat(OfficeOpenXml.Style.ExcelStyle style, 
            PrivovanSoft.Document.Tables.TableCellFormat format)
        {
                        
            format.TextDirection = ExcelTextRotationToTextDirection(style.TextRotation);


            // With BottomToTop, Left becomes Bottom and Right or General becomes Top. TopToBottom
            // passes isTopReverse, which swaps those two ends.
            if (format.TextDirection == TextDirection.BottomToTop)
                format.VerticalAlignment = ExcelHorizontalAlignmentToVerticalAlignment(style.HorizontalAlignment);
            else if (format.TextDirection == TextDirection.TopToBottom)
                format.VerticalAlignment = ExcelHorizontalAlignmentToVerticalAlignment(style.HorizontalAlignment, true);
            else format.VerticalAlignment = ExcelVerticalAlignmentToVerticalAlignment(style.VerticalAlignment);

            // A background is converted only when a pattern fill exists; with no fill the cell is
            // set to explicit white rather than left unset.
            if (style.Fill.PatternType != ExcelFillStyle.None)
            {
                // A pattern fill with no explicit RGB, no theme and a lookup colour of white is
                // switched to white RGB (EPPlus 4.5.3.3 sets no theme colour, and theme colours are
                // not read) before the conversion. This writes back into the source workbook's
                // style, so the change is visible to any later reader of that style.
                if (style.Fill.BackgroundColor.Rgb == string.Empty)
                {
                    if (string.IsNullOrEmpty(style.Fill.BackgroundColor.Theme) &&
                        style.Fill.BackgroundColor.LookupColor() == "#FFFFFFFF")
                        style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);
                }

                format.BackgroundColor = ColorFromOpenXmlColor(style.Fill.BackgroundColor);

            }
            else format.BackgroundColor = Color.White;

            // Copied as is; SetParagraphIndentation reads the same style flag to decide whether
            // unwrapped text may spill past the cell edges.
            format.WrapText = style.WrapText;
 
            return format;
        }

        /// <summary>
        /// Divides the rotation by 90 and rounds it with Math.Round's default round-half-to-even
        /// rule. Only a result of 1 gives BottomToTop, which covers rotations 46 to 134: 45/90 =
        /// 0.5 rounds to 0, and 135/90 = 1.5 rounds to 2. Every other value, such as 0, 180 or 255,
        /// stays LeftToRight.
        /// </summary>
        public static PrivovanSoft.Document.TextDirection ExcelTextRotationToTextDirection(int rotation)
        {
            PrivovanSoft.Document.TextDirection dir = PrivovanSoft.Document.TextDirection.LeftToRight;
            if (Math.Round(rotation / 90d) == 1d)
                dir = PrivovanSoft.Document.TextDirection.BottomToTop;
            return dir;
        }

        /// <summary>
        /// valueType is compared with nameof(String), which is "String", so it must be a short type
        /// name such as Value.GetType().Name. The default empty string sends General to Right, and
        /// any alignment not listed stays Left.
        /// </summary>
        public static PrivovanSoft.Document.HorizontalAlignment ExcelHorizontalAlignmentToHorizontalAlignment(ExcelHorizontalAlignment alignment, string valueType = "")
        {
            PrivovanSoft.Document.HorizontalAlignment align = PrivovanSoft.Document.HorizontalAlignment.Left;
            switch (alignment)
            {
                case ExcelHorizontalAlignment.General:
                    if (valueType == nameof(String))
                        align = PrivovanSoft.Document.HorizontalAlignment.Left;
                    else align = PrivovanSoft.Document.HorizontalAlignment.Right;
                    break;
                case ExcelHorizontalAlignment.Left:
                    align = PrivovanSoft.Document.HorizontalAlignment.Left;
                    break;
                case ExcelHorizontalAlignment.Center:
                case ExcelHorizontalAlignment.CenterContinuous:
                    align = PrivovanSoft.Document.HorizontalAlignment.Center;
                    break;
                case ExcelHorizontalAlignment.Right:
                    align = PrivovanSoft.Document.HorizontalAlignment.Right;
                    break;
                case ExcelHorizontalAlignment.Fill:
                case ExcelHorizontalAlignment.Distributed:
                case ExcelHorizontalAlignment.Justify:
                    align = PrivovanSoft.Document.HorizontalAlignment.Justify;
                    break;
            }
            return align;
        }

        /// <summary>
        /// Despite the name, maps an Excel vertical alignment to a paragraph's horizontal alignment
        /// for vertical text: Top gives Right, Bottom gives Left, and Center, Distributed or
        /// Justify give Center. Any other value stays Left.
        /// </summary>
        public static PrivovanSoft.Document.HorizontalAlignment ExcelHorizontalAlignmentToVerticalAlignment(ExcelVerticalAlignment alignment)
        {
            PrivovanSoft.Document.HorizontalAlignment align = PrivovanSoft.Document.HorizontalAlignment.Left;
            switch (alignment)
            {
                case ExcelVerticalAlignment.Top:
                    align = PrivovanSoft.Document.HorizontalAlignment.Right;
                    break;
                case ExcelVerticalAlignment.Center:
                case ExcelVerticalAlignment.Distributed:
                case ExcelVerticalAlignment.Justify:
                    align = PrivovanSoft.Document.HorizontalAlignment.Center;
                    break;
                case ExcelVerticalAlignment.Bottom:
                    align = PrivovanSoft.Document.HorizontalAlignment.Left;
                    break;

            }
            return align;
        }

        /// <summary>
        /// A direct mapping in which Distributed and Justify collapse to Center; any value not
        /// listed falls back to Bottom.
        /// </summary>
        public static VerticalAlignment ExcelVerticalAlignmentToVerticalAlignment(ExcelVerticalAlignment alignment)
        {

            PrivovanSoft.Document.VerticalAlignment align = PrivovanSoft.Document.VerticalAlignment.Bottom;
            switch (alignment)
            {
                case ExcelVerticalAlignment.Top:
                    align = PrivovanSoft.Document.VerticalAlignment.Top;
                    break;
                case ExcelVerticalAlignment.Center:
                case ExcelVerticalAlignment.Distributed:
                case ExcelVerticalAlignment.Justify:
                    align = PrivovanSoft.Document.VerticalAlignment.Center;
                    break;
                case ExcelVerticalAlignment.Bottom:
                    align = PrivovanSoft.Document.VerticalAlignment.Bottom;
                    break;

            }
            return align;
        }

        /// <summary>
        /// Used for rotated cells. By default Left maps to Bottom and Right or General maps to Top;
        /// isTopReverse swaps these two ends. The centre, fill, distributed and justify values all
        /// give Center, and any unlisted value stays Bottom.
        /// </summary>
        public static VerticalAlignment ExcelHorizontalAlignmentToVerticalAlignment(ExcelHorizontalAlignment alignment, bool isTopReverse = false)
        {

            PrivovanSoft.Document.VerticalAlignment align = PrivovanSoft.Document.VerticalAlignment.Bottom;
            switch (alignment)
            {
                case ExcelHorizontalAlignment.Left:
                    align = isTopReverse ? PrivovanSoft.Document.VerticalAlignment.Top : PrivovanSoft.Document.VerticalAlignment.Bottom;
                    break;
                case ExcelHorizontalAlignment.Center:
                case ExcelHorizontalAlignment.CenterContinuous:
                    align = PrivovanSoft.Document.VerticalAlignment.Center;
                    break;
                case ExcelHorizontalAlignment.General:
                case ExcelHorizontalAlignment.Right:
                    align = isTopReverse ? PrivovanSoft.Document.VerticalAlignment.Bottom : PrivovanSoft.Document.VerticalAlignment.Top;
                    break;
                case ExcelHorizontalAlignment.Fill:
                case ExcelHorizontalAlignment.Distributed:
                case ExcelHorizontalAlignment.Justify:
                    align = PrivovanSoft.Document.VerticalAlignment.Center;
                    break;

            }
            return align;
        }
        


        /// <summary>
        /// Builds a whole-cell character format from the range's style. The scaled size is cast to
        /// int, which truncates it: 11 × 0.9 = 9.9 becomes 9. The background is set only when a
        /// pattern fill exists. The underline type is read only when the UnderLine flag is set;
        /// otherwise the underline is None.
        /// </summary>
        public static PrivovanSoft.Document.CharacterFormat CharacterFormatFromOpenXml(ExcelRange range, double scaleFacotr = 1)
        {
            PrivovanSoft.Document.CharacterFormat format = new CharacterFormat();
            format.FontName = range.Style.Font.Name;
            format.Size = (int)(range.Style.Font.Size * scaleFacotr);
            format.Bold = range.Style.Font.Bold;
            format.FontColor = ColorFromOpenXmlColor(range.Style.Font.Color);

            if (range.Style.Fill.PatternType != ExcelFillStyle.None)
                format.BackgroundColor = ColorFromOpenXmlColor(range.Style.Fill.BackgroundColor);

            format.Italic = range.Style.Font.Italic;
            format.Strikethrough = range.Style.Font.Strike;
            format.UnderlineStyle = range.Style.Font.UnderLine ? ExcelUnderLineTypeToUnderlineType(range.Style.Font.UnderLineType) : UnderlineType.None;
            
            return format;
        }
        /// <summary>
        /// Converts an ExcelParagraph's own formatting, as used by
        /// ExcelParagraphCollectionToParagraph. The scaled size is truncated to int, the same way
        /// as for cell fonts.
        /// </summary>
        public static PrivovanSoft.Document.CharacterFormat ExcelParagraphToCharacterFormat(ExcelParagraph paragraph, double scaleFactor = 1)
        {
            PrivovanSoft.Document.CharacterFormat format = new CharacterFormat();

            // The font name is chosen in this order: the complex-script font, then the Latin font
            // (EPPlus 4.5.3.3 gives no East Asian font). If both are empty, the format's default
            // font is kept.
            if (!String.IsNullOrEmpty(paragraph.ComplexFont))
                format.FontName = paragraph.ComplexFont;
            else if (!String.IsNullOrEmpty(paragraph.LatinFont))
                format.FontName = paragraph.LatinFont;

            format.Size = (int)(paragraph.Size * scaleFactor);
            format.Bold = paragraph.Bold;
            // EPPlus 4.5.3.3 gives the text colour as a plain Color, not a fill. A font with no
            // colour is shown as black so the text stays visible; the alpha is dropped.
            format.FontColor = paragraph.Color.IsEmpty ? Color.Black : new Color(paragraph.Color.R, paragraph.Color.G, paragraph.Color.B);
            format.Italic = paragraph.Italic;
            // Any strike type other than No, single or double, becomes a plain strikethrough.
            format.Strikethrough = paragraph.Strike != OfficeOpenXml.Style.eStrikeType.No;
            format.UnderlineStyle = ExcelUnderLineTypeToUnderlineType(paragraph.UnderLine);

            return format;
        }

        /// <summary>
        /// A fill with no colour gives a colour with all four components zero, rather than a
        /// default opaque colour.
        /// </summary>
        public static PrivovanSoft.Document.Color ExcelDrawingFillToDocumentColor(OfficeOpenXml.Drawing.ExcelDrawingFill fill)
        {
            // EPPlus 4.5.3.3 gives a fill's colour only as a plain Color (no scheme or system
            // colour); its alpha is dropped.
            if (!fill.Color.IsEmpty)
                return new PrivovanSoft.Document.Color(fill.Color.R, fill.Color.G, fill.Color.B);

            return new PrivovanSoft.Document.Color(0,0,0,0);
        }

        /// <summary>
        /// The accounting underline variants collapse to their plain single and double forms, and
        /// any unlisted value stays None.
        /// </summary>
        public static PrivovanSoft.Document.UnderlineType ExcelUnderLineTypeToUnderlineType(ExcelUnderLineType type)
        {
            PrivovanSoft.Document.UnderlineType uType = UnderlineType.None;
            switch (type)
            {
                case ExcelUnderLineType.None:
                    uType = UnderlineType.None;
                    break;
                case ExcelUnderLineType.Single:
                case ExcelUnderLineType.SingleAccounting:
                    uType = UnderlineType.Single;
                    break;
                case ExcelUnderLineType.Double:
                case ExcelUnderLineType.DoubleAccounting:
                    uType = UnderlineType.Double;
                    break;
            }
            return uType;
        }

        /// <summary>
        /// Heavy and long variants collapse to their base pattern, so DashHeavy and DashLong both
        /// give Dashed, and Heavy gives Single. Any value not listed stays None.
        /// </summary>
        public static PrivovanSoft.Document.UnderlineType ExcelUnderLineTypeToUnderlineType(OfficeOpenXml.Style.eUnderLineType type)
        {
            PrivovanSoft.Document.UnderlineType uType = UnderlineType.None;
            switch (type)
            {
                case OfficeOpenXml.Style.eUnderLineType.Double:
                    uType = UnderlineType.Double;
                    break;
                case OfficeOpenXml.Style.eUnderLineType.Dash:
                case OfficeOpenXml.Style.eUnderLineType.DashHeavy:
                case OfficeOpenXml.Style.eUnderLineType.DashLong:
                case OfficeOpenXml.Style.eUnderLineType.DashLongHeavy:
                    uType = UnderlineType.Dashed;
                    break;
                case OfficeOpenXml.Style.eUnderLineType.DotDash:
                case OfficeOpenXml.Style.eUnderLineType.DotDashHeavy:
                    uType = UnderlineType.DotDash;
                    break;
                case OfficeOpenXml.Style.eUnderLineType.DotDotDash:
                case OfficeOpenXml.Style.eUnderLineType.DotDotDashHeavy:
                    uType = UnderlineType.DotDotDash;
                    break;
                case OfficeOpenXml.Style.eUnderLineType.Dotted:
                case OfficeOpenXml.Style.eUnderLineType.DottedHeavy:
                    uType = UnderlineType.Dotted;
                    break;
                case OfficeOpenXml.Style.eUnderLineType.Heavy:
                case OfficeOpenXml.Style.eUnderLineType.Single:
                    uType = UnderlineType.Single;
                    break;
                case OfficeOpenXml.Style.eUnderLineType.None:
                    uType = UnderlineType.None;
                    break;
                case OfficeOpenXml.Style.eUnderLineType.Wavy:
                case OfficeOpenXml.Style.eUnderLineType.WavyHeavy:
                    uType = UnderlineType.Wave;
                    break;
                case OfficeOpenXml.Style.eUnderLineType.WavyDbl:
                    uType = UnderlineType.DoubleWave;
                    break;
                case OfficeOpenXml.Style.eUnderLineType.Words:
                    uType = UnderlineType.UnderlineNonSpaceCharactersOnly;
                    break;

            }
            return uType;
        }

        /// <summary>
        /// Passes the range's style along so that rich-text pieces with no font name of their own
        /// fall back to the cell's font.
        /// </summary>
        public static void ExcelRangeToParagraph(OfficeOpenXml.ExcelRange range, Document.Paragraph paragraph, double scaleFactor = 1)
        {
            ExcelRichTextToParagraph(range.RichText, paragraph, scaleFactor, range.Style);
        }

        /// <summary>
        /// Appends runs to an existing paragraph, one format per rich-text piece. A piece that is
        /// exactly "\n" becomes a single line break. A piece with an empty font name takes all of
        /// its formatting from excelStyle when a style is given. Otherwise the piece's own values
        /// are used, which includes an empty font name when no style is passed. In both branches
        /// the underline is either Single or None, with no other type.
        /// </summary>
        public static void ExcelRichTextToParagraph(OfficeOpenXml.Style.ExcelRichTextCollection richText, Document.Paragraph paragraph, 
            double scaleFactor = 1, OfficeOpenXml.Style.ExcelStyle excelStyle = null)
        {
            PrivovanSoft.Document.CharacterFormat format;

            foreach (OfficeOpenXml.Style.ExcelRichText text in richText)
            {
                format = new CharacterFormat();
                if (text.Text == "\n")
                {
                    paragraph.Inlines.Add(new Document.SpecialCharacter(paragraph.Document, SpecialCharacterType.LineBreak));
                    continue;
                }


                if (text.FontName == string.Empty && excelStyle != null)
                {
                    format.Bold = excelStyle.Font.Bold;
                    format.FontColor = ColorFromOpenXmlColor(excelStyle.Font.Color);
                    format.FontName = excelStyle.Font.Name;
                    format.Italic = excelStyle.Font.Italic;
                    format.Strikethrough = excelStyle.Font.Strike;
                    format.Size = (int)(excelStyle.Font.Size * scaleFactor);
                    format.UnderlineStyle = excelStyle.Font.UnderLine ? UnderlineType.Single : UnderlineType.None;
                }
                else
                {
                    format.Bold = text.Bold;
                    // The alpha of the piece's colour is dropped and only R, G and B are kept.
                    format.FontColor = new Color(text.Color.R, text.Color.G, text.Color.B);
                    format.FontName = text.FontName;
                    format.Italic = text.Italic;
                    format.Strikethrough = text.Strike;
                    format.Size = (int)(text.Size * scaleFactor);
                    format.UnderlineStyle = text.UnderLine ? UnderlineType.Single : UnderlineType.None;
                }

                // Line feeds inside a piece are split the same way as in the plain-cell path, so
                // "x\ny" gives two runs with a break between them.
                string textValue = text.Text.Replace('\t',' ');
                var values = textValue.Split('\n');
                int valueIndex = 0;
                foreach(string value in values)
                { 
                    // Clone gives each run its own copy, because format is reused for every piece
                    // of the current rich-text element.
                    Run r = new Run(paragraph.Document, value, format.Clone());
                    paragraph.Inlines.Add(r);
                    if (++valueIndex < values.Length)
                        paragraph.Inlines.Add(new Document.SpecialCharacter(paragraph.Document, SpecialCharacterType.LineBreak));
                }

            }
        }

        /// <summary>
        /// Merges all of the ExcelParagraphs into one document paragraph. No break is inserted
        /// between them; breaks come only from '\n' inside a paragraph's text. The character format
        /// is rebuilt for every run from that run's ExcelParagraph.
        /// </summary>
        public static void ExcelParagraphCollectionToParagraph(OfficeOpenXml.Style.ExcelParagraphCollection excelParagraphs, Document.Paragraph paragraph,
           double scaleFactor = 1)
        {
            foreach (OfficeOpenXml.Style.ExcelParagraph excelParagraph in excelParagraphs)
            {
                var values = excelParagraph.Text.Replace('\t', ' ').Split('\n');
                int valueIndex = 0;
                foreach (string value in values)
                {
                    paragraph.Inlines.Add(new Run(paragraph.Document, value, ExcelParagraphToCharacterFormat(excelParagraph, scaleFactor)));
                    if (++valueIndex < values.Length)
                        paragraph.Inlines.Add(new Document.SpecialCharacter(paragraph.Document, SpecialCharacterType.LineBreak));
                }
            }
            
        }

        /// <summary>
        /// Both ends are inclusive: a range from column 2, row 3 to column 4, row 5 contains (4, 5)
        /// but not (5, 5). A range whose start lies after its end contains no point at all.
        /// </summary>
        public static bool CheckInnerPoint (CellsRange range ,int column ,int row)
        {
            if (column >= range.Start.Column && column <= range.End.Column 
                && row >= range.Start.Row && row <= range.End.Row)
                return true;
            else return false;
        }
    }
}
