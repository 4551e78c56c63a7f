/*
 * Builds table styles for a document. Six private factory methods each create a new TableStyle on
 * top of the document's TableNormal style, give it table-wide defaults, and then register and
 * configure conditional formats for six regions: the first and last rows, the first and last
 * columns, and the odd row and column bands. The methods share no state, and each call returns a
 * fresh style object. All six give their style the same name, so the name alone does not tell
 * which method produced a style. They differ only in colour values; borders, spacing, padding,
 * banding and bold settings are the same in all six.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Every colour in this variant is Color.Black: the table-wide cell background and the
        /// background of each conditional region. Regions therefore differ from ordinary cells only
        /// by their white rules and, in the first row, by bold text. The document parameter is used
        /// only to fetch the TableNormal base style.
        /// </summary>
        private static Style BlackWhiteStyle(DocumentCore document)
        {
            // The nested initializers (CharacterFormat = { ... } and the others) assign into
            // objects the TableStyle constructor has already created rather than replacing them,
            // so those objects must exist before this runs. The cast to TableStyle throws
            // InvalidCastException if GetOrAdd returns a style of another kind.
            // LineSpacingRule.Multiple with LineSpacing 1 gives single spacing, and SpaceAfter 0
            // removes the gap after each paragraph inside a cell.
            TableStyle Light__List_Accent_1 = new TableStyle("Light_List_Accent1")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = Color.Black },
            };

            // setup the default first row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // The six entries added in this method each use a distinct TableStyleFormatType. Each
            // entry is added to ConditionalFormats first and configured afterwards, and the same
            // order is used for every region in all six methods.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstRow);
            // Bold is set only on the first-row entry, in every method. No other region touches
            // character formatting, so the only character setting they carry is the table-wide
            // white font.
            firstRow.CharacterFormat.Bold = true;
            // A white single rule of width 2.25 goes on the bottom edge, which is the side of the
            // first row that touches the rows below it.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            // This call sets the other five edge flags, including the inside horizontal and
            // vertical lines, to Nil with Color.Empty and width 0. Between the two calls, each of
            // the six flags gets exactly one explicit setting. The last row, first column and last
            // column use the same split, with the single rule moved to Top, Right and Left.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // Black here equals the table-wide background, so in this variant the first row shows
            // no change of colour, only its rule and bold text.
            firstRow.CellFormat.BackgroundColor = Color.Black;

            // and the default last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            // The last row mirrors the first row: its rule sits on Top, facing the rows above it.
            // Unlike the first row, it gets no bold.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = Color.Black;

            // and the default first column
            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstColumn);
            // The first column's rule is on its Right edge, the side that faces the remaining
            // columns. The Left edge, which is the table's outer edge, is cleared in the next
            // call.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = Color.Black;

            // and the default last column
            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastColumn);
            // The last column mirrors the first: the rule is on Left, and Right, the outer edge,
            // is cleared together with Top, Bottom and both inside lines.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = Color.Black;

            // and the default odd banded columns
            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddColumnBanding);
            // Banded regions get no rule at all, because every one of the six flags is cleared in
            // a single call. Bands can be told apart only by background, and here that background
            // is black like every other cell, so in this variant the bands are not visible.
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            oddColumnBanding.CellFormat.BackgroundColor = Color.Black;

            // and the default odd banded rows
            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            // Only odd bands get an entry. None of the six methods adds a format for even bands.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0); 
            oddRowBanding.CellFormat.BackgroundColor = Color.Black;

            // The result is returned as the base Style type, so a caller that needs table-specific
            // members has to cast it back to TableStyle.
            return Light__List_Accent_1;
        }

        /// <summary>
        /// Uses four colour levels instead of one: a custom table-wide cell background, black for
        /// the first row, one custom colour for the last row, and a second custom colour shared by
        /// the first and last columns and both odd bands.
        /// </summary>
        private static Style BrandyPunchStyle(DocumentCore document)
        {
            // The hex literal is larger than int.MaxValue, so the unchecked cast is needed to turn
            // it into the int that this Color constructor takes. Without unchecked, a constant
            // conversion like this fails to compile. Every custom colour in the file uses the same
            // pattern.
            TableStyle Light__List_Accent_1 = new TableStyle("Light_List_Accent1")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFF4F81BD)) },
            };

            // setup the default first row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Registered exactly as in BlackWhiteStyle. Only the background assignments further
            // down differ between the two methods.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // The first row is Color.Black rather than any of this method's custom colours, and
            // that holds in all six methods.
            firstRow.CellFormat.BackgroundColor = Color.Black;

            // and the default last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // The last row gets a colour of its own that no other region in this method uses.
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF243F60));

            // and the default first column
            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // From here on, the first column, the last column and both odd bands share one value.
            // Changing that shade means editing four assignments, not one.
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF365F91));

            // and the default last column
            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // Because this equals the first column's colour, both outer columns look alike, and a
            // cell in an outer column outside the first and last rows gets the same background
            // whether or not it also falls in an odd band.
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF365F91));

            // and the default odd banded columns
            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            // A corner cell, such as one in both the last row and the first column, is covered by
            // two entries with different backgrounds. Which one shows is decided wherever
            // conditional formats are applied, not here.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddColumnBanding);
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            oddColumnBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF365F91));

            // and the default odd banded rows
            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            // Odd rows and odd columns both take the side-column shade. A cell in an even row and
            // even column is covered by neither band entry and keeps only the table-wide
            // background.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            oddRowBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF365F91));

            // A new object is returned on every call; nothing is cached between calls.
            return Light__List_Accent_1;
        }

        /// <summary>
        /// Same structure as BrandyPunchStyle. Only three values differ: the table-wide background,
        /// the last-row colour, and the colour shared by the side columns and odd bands. Borders,
        /// spacing, padding and bold settings are identical.
        /// </summary>
        private static Style BondiBlueStyle(DocumentCore document)
        {
            // DefaultCellPadding passes 5.4 as the first and third arguments and 0 as the second
            // and fourth. All six methods use these same values.
            TableStyle Light__List_Accent_1 = new TableStyle("Light_List_Accent1")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFFC0504D)) },
            };

            // setup the default first row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // As in the other methods, the entry is added before being configured. The two
            // SetBorders calls below still cover all six edge flags between them.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstRow);
            // Without this, no region would differ from the others at the character level, since
            // every region shows only the table-wide white font.
            firstRow.CharacterFormat.Bold = true;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // Black again, not a custom shade: all six methods hard-code Color.Black for the first
            // row.
            firstRow.CellFormat.BackgroundColor = Color.Black;

            // and the default last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // Unlike the first row, the last row takes a colour specific to this method, used by
            // no other region here.
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF622423));

            // and the default first column
            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // This shade is assigned four times in this method: first column, last column and both
            // odd bands.
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF943634));

            // and the default last column
            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            // Again a single Left rule, with the outer Right edge cleared. None of the six entries
            // anywhere sets an inside border to a visible style.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF943634));

            // and the default odd banded columns
            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddColumnBanding);
            // Both band entries set every flag to Nil, so neither band adds a rule of its own.
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            oddColumnBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF943634));

            // and the default odd banded rows
            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // The odd-row band ends up with the same colour as the odd-column band and both outer
            // columns.
            oddRowBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF943634));

            // Like every method here, this returns a style named Light_List_Accent1, whatever
            // colours it carries.
            return Light__List_Accent_1;
        }

        /// <summary>
        /// Another four-level variant: its own table-wide background, last-row colour and shared
        /// side-and-band colour, with everything else matching the other methods.
        /// </summary>
        private static Style LittleBoyBlueStyle(DocumentCore document)
        {
            // RowBandSize and ColumnBandSize of 1 make each band one row or one column wide, so
            // the bands alternate on every row and every column. With a size of 2, they would
            // alternate in pairs.
            TableStyle Light__List_Accent_1 = new TableStyle("Light_List_Accent1")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFF9BBB59)) },
            };

            // setup the default first row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // The first-row entry is configured with bold text, a bottom rule and a black
            // background, the same as in the other five methods.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            // The 2.25 width and white colour are repeated literally in every rule call in the
            // file. Changing the rule weight means editing each of these calls.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            firstRow.CellFormat.BackgroundColor = Color.Black;

            // and the default last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // The method-specific last-row colour. It appears only once in this method.
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF4E6128));

            // and the default first column
            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // The shared shade, first assigned here and then repeated for the last column and both
            // odd bands.
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF76923C));

            // and the default last column
            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF76923C));

            // and the default odd banded columns
            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddColumnBanding);
            // This clears all six flags in one call, leaving the band marked by background alone.
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            oddColumnBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF76923C));

            // and the default odd banded rows
            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            // Only the odd-row band is added; even rows carry no conditional entry.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            oddRowBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF76923C));

            // Returns the finished style to the caller as a Style.
            return Light__List_Accent_1;
        }

        /// <summary>
        /// Follows the same four-level layout as BrandyPunchStyle, with its own set of three custom
        /// colours.
        /// </summary>
        private static Style RiverBedStyle(DocumentCore document)
        {
            // The table-wide defaults match the other methods exactly: white font, single spacing,
            // no space after paragraphs, band sizes of 1, no left indent and the same padding.
            // Only CellFormat.BackgroundColor changes.
            TableStyle Light__List_Accent_1 = new TableStyle("Light_List_Accent1")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFF8064A2)) },
            };

            // setup the default first row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Same ConditionalFormats registration order as in the other methods: first row, last
            // row, first column, last column, odd columns, odd rows.
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // Black first row, shared by all six methods.
            firstRow.CellFormat.BackgroundColor = Color.Black;

            // and the default last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // The last-row colour for this method. It differs from both the table-wide background
            // and the side-and-band shade.
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF3F3151));

            // and the default first column
            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // The side-and-band shade, assigned here and repeated for three more regions below.
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF5F497A));

            // and the default last column
            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF5F497A));

            // and the default odd banded columns
            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddColumnBanding);
            // The arguments are split across lines by a blank line, but the call is the same as in
            // the other methods: all six flags set to Nil.
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                
                BorderStyle.Nil, Color.Empty, 0);
            oddColumnBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF5F497A));

            // and the default odd banded rows
            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // Final use of the shared shade in this method.
            oddRowBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF5F497A));

            // Returns a fresh style that shares its name with the other five variants.
            return Light__List_Accent_1;
        }

        /// <summary>
        /// Same four-level layout again, with a different table-wide background, last-row colour
        /// and shared side-and-band colour.
        /// </summary>
        private static Style GrayscaleStyle(DocumentCore document)
        {
            // The structure of this initializer matches every other method, so any change to the
            // shared defaults has to be made in all six places.
            TableStyle Light__List_Accent_1 = new TableStyle("Light_List_Accent1")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFF4BACC6)) },
            };

            // setup the default first row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstRow);
            // Bold on the first row only, as in the other methods.
            firstRow.CharacterFormat.Bold = true;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            firstRow.CellFormat.BackgroundColor = Color.Black;

            // and the default last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // The last row gets its own colour, used once in this method.
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF205867));

            // and the default first column
            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // The first column takes the shared shade that the last column and both odd bands
            // repeat.
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF31849B));

            // and the default last column
            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF31849B));

            // and the default odd banded columns
            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddColumnBanding);
            // The odd-column band clears every border flag and relies on background alone.
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            oddColumnBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF31849B));

            // and the default odd banded rows
            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            Light__List_Accent_1.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0);
            // Last of the four assignments of the shared shade. The odd-row band matches the outer
            // columns.
            oddRowBanding.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF31849B));

            // Returns the configured style as the base Style type, like every factory in this
            // class.
            return Light__List_Accent_1;
        }
    }
}
