/*
 * Builds seven table-style templates from one shared shape. Three light-shading variants differ
 * only in their text, border and fill colors, and four light-list variants differ only in their
 * accent color. Each method creates a TableStyle based on the document's TableNormal style and
 * sets table-wide character, paragraph, banding, border and padding values. It then adds
 * conditional formats for the first and last rows, first and last columns and the two banded sets,
 * and returns the style. The document is used only to obtain the base style, and the methods keep
 * no state between calls, so they can run in any order.
 */
using System;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region LightShading-Accent4

        /// <summary>
        /// Returns a TableStyle typed as Style. The document is read only once, at the base-style
        /// lookup. A null document therefore throws NullReferenceException there, and the only
        /// object built before that is a local style that is then abandoned.
        /// </summary>
        private static Style LightShadingAccent4(DocumentCore document)
        {
            // Every template in this file gives the same name, NewStyle, so the name alone does
            // not tell the returned styles apart.
            TableStyle tableStyle = new TableStyle("NewStyle");
            // The explicit cast throws InvalidCastException if the style that GetOrAdd returns for
            // TableNormal is not a TableStyle.
            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // The table-wide text color is built from a raw integer. The shading variants differ
            // here and in the border and fill integers further down.
            tableStyle.CharacterFormat.FontColor = new Color(-10532486);
            // Cell paragraphs get no space after and single spacing, which is Multiple with a
            // factor of 1.0. SpaceBefore is not set at table level; the header and total row
            // formats pin it to 0 themselves.
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;
            // Band sizes of 1 make each band one row or one column wide. The OddBandedRows and
            // OddBandedColumns formats added below therefore fall on every other row and every
            // other column, for example rows 1, 3 and 5 of a body.
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // Only the top and bottom edges of the whole table get a single border; this call
            // names no left, right or inside edge. The same color integer is reused for the header
            // and total row borders, three uses in all, and they must change together.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
            // This is the default padding for cells that set none of their own. Two of the four
            // values are 5.4 and two are 0, in the order that Padding's constructor defines.
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Each conditional format is created with its type and passed to AddOrReplace, and
            // only then are its properties set through the same reference. Any new format added
            // here follows that same order.
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            // The header row pins SpaceBefore as well as SpaceAfter, unlike the table-wide
            // paragraph format.
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Cell-level top and bottom borders on the header repeat the table border style and
            // color, giving one rule above the header and one between it and the body.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
            // BorderStyle.Nil with Color.Empty and zero values turns off the left, right and
            // inside edges of these cells. Only the two horizontal rules from the previous call
            // are left drawn by this format.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            // The total row format mirrors the header row setting for setting, including the
            // border color, so the last row is also set off by rules above and below.
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            // The first and last columns only become bold; no border, fill or spacing is set for
            // them.
            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            // The format held in oddRowBanding is of type OddBandedColumns, and the one in
            // oddColumnBanding is OddBandedRows. Both clear the side and inside edges and fill
            // with one shared color.
            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The odd banded rows below use this same fill integer. A cell in both an odd row and
            // an odd column gets the same shade whichever of the two formats applies to it.
            oddRowBanding.CellFormat.BackgroundColor = new Color(-2107160);

            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumnBanding);
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddColumnBanding.CellFormat.BackgroundColor = new Color(-2107160);

            return tableStyle;
        }

        #endregion

        #region LightShading-Accent5

        /// <summary>
        /// Same structure and values as LightShadingAccent4; only the font, border and fill
        /// integers differ. A structural change made to one shading variant has to be repeated in
        /// the other two for them to stay alike.
        /// </summary>
        private static Style LightShadingAccent5(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle("NewStyle");
            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // This variant's text color is a different integer from its border color two
            // statements below.
            tableStyle.CharacterFormat.FontColor = new Color(-13532005);
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // This variant's border color is reused for the header and total row cell borders,
            // three uses in all.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // This variant's banding fill is shared with the odd banded rows format below, so both
            // bands shade the same.
            oddRowBanding.CellFormat.BackgroundColor = new Color(-2954511);

            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumnBanding);
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddColumnBanding.CellFormat.BackgroundColor = new Color(-2954511);

            return tableStyle;
        }

        #endregion

        #region LightShading-Accent6

        /// <summary>
        /// The third shading variant keeps the same layout; only the three color integers change.
        /// </summary>
        private static Style LightShadingAccent6(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle("NewStyle");
            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // This text color differs from both the border color and the banding fill of this
            // variant.
            tableStyle.CharacterFormat.FontColor = new Color(-1872886);
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // This border integer appears again in the header and total row border calls and has
            // to change with them.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // This variant's fill is also repeated for the odd banded rows, so rows and columns
            // shade alike.
            oddRowBanding.CellFormat.BackgroundColor = new Color(-138032);

            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumnBanding);
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddColumnBanding.CellFormat.BackgroundColor = new Color(-138032);

            return tableStyle;
        }

        #endregion

        #region LightList

        /// <summary>
        /// Builds the black-and-white list style. It has a border round the whole table, a header
        /// row with white bold text on a black fill, and a total row with a double rule above it.
        /// Its banded formats outline cells instead of shading them.
        /// </summary>
        private static Style LightList(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle("NewStyle");
            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // Unlike the shading styles, no table-wide font color is set; the header row is the
            // only place in this style that sets one.
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // The Outside flag is used here, where the shading styles name only Top and Bottom.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // The header format sets no cell borders of its own; it distinguishes the header only
            // by bold white text and a solid fill.
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            // White text is paired with the black header fill set a few statements below. Changing
            // one without the other can leave the header text unreadable.
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.BackgroundColor = Color.Black;

            // The total row gets bold text and the same zeroed spacing as the header, but borders
            // instead of a fill.
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // The total row's top edge is a Double border with the value 0.75, where every other
            // border call in this file passes 1. This double rule separates the totals from the
            // body.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            // Left, right and bottom edges of total row cells get an ordinary single border.
            // Together with the Double top from the previous call, every side of the row is set.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);

            // As in the shading styles, the first and last columns only turn bold.
            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            // Banding here uses cell borders rather than a fill. The format held in oddRowBanding
            // is of type OddBandedColumns, so with a band size of 1 the cells of every other
            // column are outlined.
            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);

            // The same outline is applied for odd banded rows. A cell lying in both an odd row and
            // an odd column gets identical borders from either format.
            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumnBanding);
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);

            return tableStyle;
        }
        #endregion

        #region LightList-Accent1

        /// <summary>
        /// Same layout as LightList, with a numeric accent color in place of Black; the header text
        /// stays Color.White in every list variant. The accent integer is used six times and all
        /// six must change together: the table border, the header fill, both total row border calls
        /// and both banded border calls.
        /// </summary>
        private static Style LightListAccent1(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle("NewStyle");
            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // This accent border color is also used as the header fill, so border and header show
            // as one color.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // The header fill is the same integer as the table border, and the white header text
            // from a few statements above is drawn on it.
            firstRow.CellFormat.BackgroundColor = new Color(-11566659);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // The Double top rule with value 0.75 is kept from LightList, only recolored.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-11566659), 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddRowBanding);
            // Odd banded columns are outlined in the accent color instead of shaded.
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1, 0);

            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumnBanding);
            // Odd banded rows use the same accent outline as the columns above.
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1, 0);

            return tableStyle;
        }
        #endregion

        #region LightList-Accent2

        /// <summary>
        /// Differs from LightListAccent1 only in its accent integer, which is used in the same six
        /// places.
        /// </summary>
        private static Style LightListAccent2(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle("NewStyle");
            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // This accent integer recurs in the header fill, the total row borders and the banded
            // borders of this method.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // The header fill matches this variant's table border color.
            firstRow.CellFormat.BackgroundColor = new Color(-4173747);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-4173747), 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1, 0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1, 0);

            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumnBanding);
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1, 0);

            return tableStyle;
        }
        #endregion

        #region LightList-Accent3

        /// <summary>
        /// Differs from the other list variants only in its accent integer, again used in six
        /// places.
        /// </summary>
        private static Style LightListAccent3(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle("NewStyle");
            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // This accent integer recurs in the header fill, the total row borders and the banded
            // borders of this method.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // The header fill matches this variant's table border, with the white text set above
            // drawn on it.
            firstRow.CellFormat.BackgroundColor = new Color(-6571175);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-6571175), 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddRowBanding);
            oddRowBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1, 0);

            TableStyleFormat oddColumnBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumnBanding);
            // Odd banded rows are outlined in the accent color, matching the odd banded columns
            // format above.
            oddColumnBanding.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1, 0);

            return tableStyle;
        }
        #endregion
    }
}
