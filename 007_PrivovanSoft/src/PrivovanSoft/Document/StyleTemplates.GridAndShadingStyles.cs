/*
 * Builds seven table styles, three from the grid family and four from the shading family, each
 * through its own private factory that takes a DocumentCore and returns a new TableStyle typed as
 * Style. Every factory follows the same steps. It derives from the document's TableNormal style,
 * then sets paragraph spacing, one-row and one-column banding and zero indent. Next it lays down
 * base borders, padding and cell shading, and finally registers one TableStyleFormat per
 * conditional region and fills in that region's text, border and shading overrides. The factories
 * share no state, and the only thing they read from the document is TableNormal from dc.Styles.
 * The grid factories differ only in colors, while the shading factories also remove borders on the
 * last row and on the first and last columns.
 */
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        // ========================== Table Styles =============================
        // -------------------------- Grid tables:-------------------------
        private static Style Table_GridTable5Dark_Accent5(DocumentCore dc)
        {
            // A new object is built on every call, so two calls return two separate styles. The
            // nested ParagraphFormat and TableFormat blocks are C# member initializers: they set
            // properties on the objects those getters already return instead of assigning new
            // ones, so the constructor must have created them. dc must be non-null because
            // dc.Styles is read here. The explicit cast throws InvalidCastException if GetOrAdd
            // returns a Style that is not a TableStyle. A RowBandSize and ColumnBandSize of 1 make
            // every band one row or one column wide.
            PrivovanSoft.Document.Tables.TableStyle ts = new PrivovanSoft.Document.Tables.TableStyle("GridTable5Dark_Accent5")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };

            #region base style

            // The six flags cover all four outer edges and both inner directions, so every cell
            // edge gets a single line of width 1. The same color value is reused for the last-row
            // top rule below, so the two stay matched only if both are edited together.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-6321479), 1, 0);
            // The first and third arguments are 5.4 and the second and fourth are 0. The same
            // padding is used in all seven factories in this file.
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Base shading for every cell that no conditional format overrides. Both odd-band
            // formats below replace it with a second value, and that produces the alternating
            // pattern.
            ts.CellFormat.BackgroundColor = new Color(-2107160);
            
            #endregion

            #region table style conditional formatting

            #region FirstRow
            // Each conditional region gets its own TableStyleFormat, built with its region type
            // and passed to AddOrReplace before its properties are set. Each region type appears
            // once in this method.
            TableStyleFormat csFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(csFirstRow);

            // Only the text weight changes for the first row. With no background or border
            // override, it keeps the base shading and grid lines.
            csFirstRow.CharacterFormat.Bold = true;
            #endregion

            #region LastRow
            // The last row is the only region in this style that changes borders as well as text.
            TableStyleFormat csLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(csLastRow);

            csLastRow.CharacterFormat.Bold = true;
            // The top edge is drawn at 2.25, wider than the base width of 1, in the same color as
            // the table grid. The other sides are not named, so they keep the base grid lines.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-6321479), 2.25,0);
            #endregion

            #region FirstColumn
            // The first column only turns bold; its cells keep the base shading and borders.
            TableStyleFormat csFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(csFirstColumn);

            csFirstColumn.CharacterFormat.Bold = true;
            #endregion

            #region LastColumn
            // The last column is made bold here, like the first row and first column. In the
            // shading styles the same region is set to non-bold instead.
            TableStyleFormat csLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(csLastColumn);

            csLastColumn.CharacterFormat.Bold = true;
            #endregion

            #region OddBandedColumns
            // Because ColumnBandSize is 1, each column band is a single column. This shading
            // therefore falls on every other column: with banded columns 1 to 4, columns 1 and 3
            // take this value and 2 and 4 keep the base value.
            TableStyleFormat csOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(csOddBandedColumns);

            csOddBandedColumns.CellFormat.BackgroundColor = new Color(-4214320);
            #endregion

            #region OddBandedRows
            // Odd rows get the same value as odd columns. A cell that lies in both an odd row band
            // and an odd column band gets the same color either way.
            TableStyleFormat csOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(csOddBandedRows);

            csOddBandedRows.CellFormat.BackgroundColor = new Color(-4214320);
            #endregion

            #endregion

            // The result is returned through the base type Style, so a caller that needs
            // TableStyle members has to cast it back.
            return ts;
        }

        /// <summary>
        /// The layout matches GridTable5Dark_Accent5 line for line. Only the name and three color
        /// values differ: the grid color, the base shading and the band shading.
        /// </summary>
        private static Style Table_GridTable5Dark_Accent6(DocumentCore dc)
        {
            PrivovanSoft.Document.Tables.TableStyle ts = new PrivovanSoft.Document.Tables.TableStyle("GridTable5Dark_Accent6")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };

            #region base style

            // This grid color is repeated in the last-row top border below. If the two values
            // drift apart, the thick rule no longer matches the grid.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8863532), 1, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // This base shading shows wherever the odd-band value below does not apply.
            ts.CellFormat.BackgroundColor =  new Color(-2954511);
            
            #endregion

            #region table style conditional formatting

            #region FirstRow
            // The first-row override only sets bold text, exactly as in the other grid factories.
            TableStyleFormat csFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(csFirstRow);

            csFirstRow.CharacterFormat.Bold = true;
            #endregion

            #region LastRow
            // The last row gets bold text and a thicker top edge.
            TableStyleFormat csLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(csLastRow);

            csLastRow.CharacterFormat.Bold = true;
            // The width of 2.25 and the color taken from the grid line give the last row the same
            // divider as the Accent5 variant.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8863532), 2.25,0);
            #endregion

            #region FirstColumn
            // The first column only gets bold text.
            TableStyleFormat csFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(csFirstColumn);

            csFirstColumn.CharacterFormat.Bold = true;
            #endregion

            #region LastColumn
            // The last column only gets bold text.
            TableStyleFormat csLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(csLastColumn);

            csLastColumn.CharacterFormat.Bold = true;
            #endregion

            #region OddBandedColumns
            // One-column bands mean alternate columns take this shading.
            TableStyleFormat csOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(csOddBandedColumns);

            // This band value replaces the base shading on odd bands. It is used twice in this
            // method, here and for odd rows.
            csOddBandedColumns.CellFormat.BackgroundColor = new Color(-5909022);
            #endregion

            #region OddBandedRows
            // Odd rows share the odd-column value, so overlapping bands stay consistent.
            TableStyleFormat csOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(csOddBandedRows);

            csOddBandedRows.CellFormat.BackgroundColor = new Color(-5909022);
            #endregion

            #endregion

            // A new, independent style object is returned on each call.
            return ts;
        }

        /// <summary>
        /// Although the name comes from another series, the code is structurally identical to the
        /// two preceding grid factories. Only the name and its three color values differ.
        /// </summary>
        private static Style Table_GridTable4Accent4(DocumentCore dc)
        {
            PrivovanSoft.Document.Tables.TableStyle ts = new PrivovanSoft.Document.Tables.TableStyle("GridTable4Accent4")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };

            #region base style

            // The grid color is used again for the last-row top rule.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-413580), 1, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // This is the base shading for this style's cells.
            ts.CellFormat.BackgroundColor = new Color(-138032);
            
            #endregion

            #region table style conditional formatting

            #region FirstRow
            // The first row gets bold text with no shading or border change.
            TableStyleFormat csFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(csFirstRow);

            csFirstRow.CharacterFormat.Bold = true;
            #endregion

            #region LastRow
            // The last row gets bold text and a top rule that is wider than the grid.
            TableStyleFormat csLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(csLastRow);

            csLastRow.CharacterFormat.Bold = true;
            // The rule has width 2.25 and reuses the grid color from the base borders.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-413580), 2.25,0);
            #endregion

            #region FirstColumn
            // The first column only gets bold text.
            TableStyleFormat csFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(csFirstColumn);

            csFirstColumn.CharacterFormat.Bold = true;
            #endregion

            #region LastColumn
            // The last column only gets bold text.
            TableStyleFormat csLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(csLastColumn);

            csLastColumn.CharacterFormat.Bold = true;
            #endregion

            #region OddBandedColumns
            // Each odd single-column band takes this shading.
            TableStyleFormat csOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(csOddBandedColumns);

            // This value differs from the base shading, which is what makes adjacent columns
            // alternate.
            csOddBandedColumns.CellFormat.BackgroundColor = new Color(-275806);
            #endregion

            #region OddBandedRows
            TableStyleFormat csOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(csOddBandedRows);

            // Odd rows use the same value as odd columns.
            csOddBandedRows.CellFormat.BackgroundColor = new Color(-275806);
            #endregion

            #endregion

            // The style is returned as Style, matching the other factories.
            return ts;
        }

        // --------------------Light Shading---------------------

        private static Style Table_LightShadingAccent3(DocumentCore dc)
        {
            // The shading family sets FontColor to Color.Black on the style itself, which the grid
            // family leaves untouched. Each shading region below also sets black text explicitly.
            // Here the grid color is Color.Black rather than a numeric Color value.
            PrivovanSoft.Document.Tables.TableStyle ts = new PrivovanSoft.Document.Tables.TableStyle("LightShadingAccent3")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };

            #region base style

            // The base grid is a single black line of width 1 on every edge. Several regions below
            // remove it again with BorderStyle.Nil.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // This is the base shading. Unlike the grid family, several regions below replace it
            // with white or with their own value.
            ts.CellFormat.BackgroundColor = new Color(-4144960);
            
            #endregion

            #region table style conditional formatting

            #region FirstRow
            // Unlike the grid styles, the first row here overrides text weight, text color and
            // background.
            TableStyleFormat csFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(csFirstRow);

            csFirstRow.CharacterFormat.Bold = true;
            csFirstRow.CharacterFormat.FontColor = Color.Black;
            // The first row has its own background value, which differs from both the base shading
            // and the band shading.
            csFirstRow.CellFormat.BackgroundColor = new Color(-1644826);
            #endregion

            #region LastRow
            // The last row keeps only a top rule and drops every other border.
            TableStyleFormat csLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(csLastRow);

            csLastRow.CharacterFormat.Bold = true;
            csLastRow.CharacterFormat.FontColor = Color.Black;
            // The top rule has width 1.5 and is set before the call that clears the remaining
            // sides.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5,0);
            // The mask deliberately leaves out Top. If Top were included, this Nil call would
            // erase the rule set just above. Nil, Color.Empty and width 0 together remove the base
            // grid on these sides.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // A white background sets the last row apart from the shaded body.
            csLastRow.CellFormat.BackgroundColor = Color.White;
            #endregion

            #region FirstColumn
            // The first column gets bold black text, no borders at all and a white background.
            TableStyleFormat csFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(csFirstColumn);

            csFirstColumn.CharacterFormat.Bold = true;
            csFirstColumn.CharacterFormat.FontColor = Color.Black;
            // All six border kinds are set to Nil, so the base grid lines do not reach this
            // column.
            csFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            csFirstColumn.CellFormat.BackgroundColor = Color.White;
            #endregion

            #region LastColumn
            // The last column clears its borders like the first column but keeps its own shading.
            TableStyleFormat csLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(csLastColumn);

            // The last column's text is set non-bold here, unlike the grid family, where the same
            // region is bold.
            csLastColumn.CharacterFormat.Bold = false;
            csLastColumn.CharacterFormat.FontColor = Color.Black;
            csLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // This is a separate background value used only by the last column.
            csLastColumn.CellFormat.BackgroundColor = new Color(-3355444);
            #endregion

            #region OddBandedColumns
            // With ColumnBandSize 1, every other column takes this shading.
            TableStyleFormat csOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(csOddBandedColumns);

            csOddBandedColumns.CellFormat.BackgroundColor = new Color(-8355712);
            #endregion

            #region OddBandedRows
            // Odd rows add inner borders as well as shading.
            TableStyleFormat csOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(csOddBandedRows);

            // This call uses the single Inside flag, not the InsideHorizontal and InsideVertical
            // pair used elsewhere. Its width of 0.75 is thinner than the base line of 1. In this
            // style the color is black, the same as the base grid.
            csOddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.Black, 0.75, 0);
            // Odd rows share the odd-column value.
            csOddBandedRows.CellFormat.BackgroundColor = new Color(-8355712);
            #endregion

            #region TopLeftCell
            // The corner cell gets its own entry with a white background, matching the first
            // column rather than the first row's own shading.
            TableStyleFormat csTopLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            ts.ConditionalFormats.AddOrReplace(csTopLeftCell);

            csTopLeftCell.CellFormat.BackgroundColor = Color.White;
            #endregion

            #endregion

            // The seven conditional entries registered above travel with the returned style.
            return ts;
        }

        /// <summary>
        /// The structure is identical to LightShadingAccent3. The difference is that the table grid
        /// and the odd-row inner borders use a numeric color value instead of Color.Black, while
        /// the last-row top rule stays black.
        /// </summary>
        private static Style Table_LightShadingAccent4(DocumentCore dc)
        {
            PrivovanSoft.Document.Tables.TableStyle ts = new PrivovanSoft.Document.Tables.TableStyle("LightShadingAccent4")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };

            #region base style

            // This grid color is reused for the odd-row inner borders below, but not for the
            // last-row rule.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11566659), 1, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // This is the base shading for cells without a conditional override.
            ts.CellFormat.BackgroundColor = new Color(-2891794);
            
            #endregion

            #region table style conditional formatting

            #region FirstRow
            // The first row gets bold black text on its own background.
            TableStyleFormat csFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(csFirstRow);

            csFirstRow.CharacterFormat.Bold = true;
            csFirstRow.CharacterFormat.FontColor = Color.Black;
            // This first-row value differs from both the base shading and the band shading.
            csFirstRow.CellFormat.BackgroundColor = new Color(-1182984);
            #endregion

            #region LastRow
            // The last row keeps only a top rule; every other side is cleared.
            TableStyleFormat csLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(csLastRow);

            csLastRow.CharacterFormat.Bold = true;
            csLastRow.CharacterFormat.FontColor = Color.Black;
            // The rule stays Color.Black at width 1.5 even though the table grid here uses a
            // different color.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5,0);
            // Top is left out of this mask so the rule set on the line above survives. Every other
            // side is removed with Nil, Color.Empty and width 0.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The last row is shaded white.
            csLastRow.CellFormat.BackgroundColor = Color.White;
            #endregion

            #region FirstColumn
            // The first column has no borders, bold black text and a white background.
            TableStyleFormat csFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(csFirstColumn);

            csFirstColumn.CharacterFormat.Bold = true;
            csFirstColumn.CharacterFormat.FontColor = Color.Black;
            // All six border kinds are cleared, so the base grid does not show in this column.
            csFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            csFirstColumn.CellFormat.BackgroundColor = Color.White;
            #endregion

            #region LastColumn
            // The last column has no borders and non-bold text.
            TableStyleFormat csLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(csLastColumn);

            csLastColumn.CharacterFormat.Bold = false;
            csLastColumn.CharacterFormat.FontColor = Color.Black;
            csLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // This background value is specific to the last column.
            csLastColumn.CellFormat.BackgroundColor = new Color(-2365967);
            #endregion

            #region OddBandedColumns
            // Alternate single columns get the band shading.
            TableStyleFormat csOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(csOddBandedColumns);

            csOddBandedColumns.CellFormat.BackgroundColor = new Color(-5783586);
            #endregion

            #region OddBandedRows
            // Odd rows add inner borders and band shading.
            TableStyleFormat csOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(csOddBandedRows);

            // The inner borders use the same value as the table grid at width 0.75. In Accent3
            // this color is black instead.
            csOddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-11566659), 0.75, 0);
            // This value is shared with the odd-column band.
            csOddBandedRows.CellFormat.BackgroundColor = new Color(-5783586);
            #endregion

            #region TopLeftCell
            // The corner cell is set to white.
            TableStyleFormat csTopLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            ts.ConditionalFormats.AddOrReplace(csTopLeftCell);

            // This white background matches the first column and the last row.
            csTopLeftCell.CellFormat.BackgroundColor = Color.White;
            #endregion

            #endregion

            // Returns the finished style with its seven conditional entries.
            return ts;
        }

        /// <summary>
        /// The structure matches LightShadingAccent4: the grid and odd-row inner borders share one
        /// numeric color, while the last-row rule stays black. Only the name and the color values
        /// differ.
        /// </summary>
        private static Style Table_LightShadingAccent2(DocumentCore dc)
        {
            PrivovanSoft.Document.Tables.TableStyle ts = new PrivovanSoft.Document.Tables.TableStyle("LightShadingAccent2")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };

            #region base style

            // This grid color is repeated for the odd-row inner borders below.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-4173747), 1, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // This is the base cell shading.
            ts.CellFormat.BackgroundColor = new Color(-1059886);
            
            #endregion

            #region table style conditional formatting

            #region FirstRow
            // The first row gets bold black text on its own background.
            TableStyleFormat csFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(csFirstRow);

            csFirstRow.CharacterFormat.Bold = true;
            csFirstRow.CharacterFormat.FontColor = Color.Black;
            // This is the first row's own background value.
            csFirstRow.CellFormat.BackgroundColor = new Color(-463379);
            #endregion

            #region LastRow
            // The last row keeps a single black top rule and clears every other border.
            TableStyleFormat csLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(csLastRow);

            csLastRow.CharacterFormat.Bold = true;
            csLastRow.CharacterFormat.FontColor = Color.Black;
            // The rule has width 1.5 and is set before the sides are cleared.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5,0);
            // Top is excluded from this mask so the 1.5 rule remains. All other sides are cleared
            // to Nil.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The last row gets a white background.
            csLastRow.CellFormat.BackgroundColor = Color.White;
            #endregion

            #region FirstColumn
            // The first column has no borders, bold black text and white shading.
            TableStyleFormat csFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(csFirstColumn);

            csFirstColumn.CharacterFormat.Bold = true;
            csFirstColumn.CharacterFormat.FontColor = Color.Black;
            // All six border kinds are cleared in this column.
            csFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            csFirstColumn.CellFormat.BackgroundColor = Color.White;
            #endregion

            #region LastColumn
            // The last column has no borders and non-bold text.
            TableStyleFormat csLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(csLastColumn);

            csLastColumn.CharacterFormat.Bold = false;
            csLastColumn.CharacterFormat.FontColor = Color.Black;
            csLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // This shading value is used only by the last column.
            csLastColumn.CellFormat.BackgroundColor = new Color(-861221);
            #endregion

            #region OddBandedColumns
            // With bands one column wide, every other column takes this value.
            TableStyleFormat csOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(csOddBandedColumns);

            csOddBandedColumns.CellFormat.BackgroundColor = new Color(-2119770);
            #endregion

            #region OddBandedRows
            // Odd rows get inner borders plus band shading.
            TableStyleFormat csOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(csOddBandedRows);

            // The inner borders reuse the grid color at width 0.75.
            csOddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-4173747), 0.75, 0);
            // This value is the same as the odd-column shading.
            csOddBandedRows.CellFormat.BackgroundColor = new Color(-2119770);
            #endregion

            #region TopLeftCell
            // The corner cell is set to white.
            TableStyleFormat csTopLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            ts.ConditionalFormats.AddOrReplace(csTopLeftCell);

            csTopLeftCell.CellFormat.BackgroundColor = Color.White;
            #endregion

            #endregion

            // Returns the style through the base type Style.
            return ts;
        }

        /// <summary>
        /// This follows the same steps as the three Light Shading factories above. The grid color
        /// is reused for the odd-row inner borders, and the last-row rule is black.
        /// </summary>
        private static Style Table_MediumShading1(DocumentCore dc)
        {
            PrivovanSoft.Document.Tables.TableStyle ts = new PrivovanSoft.Document.Tables.TableStyle("MediumShading1")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };

            #region base style

            // This grid color appears again for the odd-row inner borders.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-6571175), 1, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // This is the base shading used wherever no region overrides it.
            ts.CellFormat.BackgroundColor = new Color(-1642795);
            
            #endregion

            #region table style conditional formatting

            #region FirstRow
            // The first row gets bold black text and its own background.
            TableStyleFormat csFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(csFirstRow);

            csFirstRow.CharacterFormat.Bold = true;
            csFirstRow.CharacterFormat.FontColor = Color.Black;
            // This background value belongs to the first row only.
            csFirstRow.CellFormat.BackgroundColor = new Color(-657170);
            #endregion

            #region LastRow
            // The last row keeps only a black top rule.
            TableStyleFormat csLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(csLastRow);

            csLastRow.CharacterFormat.Bold = true;
            csLastRow.CharacterFormat.FontColor = Color.Black;
            // The rule has width 1.5; the next call must not include Top or it would erase it.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5,0);
            // This clears the remaining outer and inner sides with Nil, Color.Empty and width 0.
            csLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The last row is shaded white.
            csLastRow.CellFormat.BackgroundColor = Color.White;
            #endregion

            #region FirstColumn
            // The first column gets bold black text, no borders and a white background.
            TableStyleFormat csFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(csFirstColumn);

            csFirstColumn.CharacterFormat.Bold = true;
            csFirstColumn.CharacterFormat.FontColor = Color.Black;
            // All six border kinds are set to Nil in this column.
            csFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            csFirstColumn.CellFormat.BackgroundColor = Color.White;
            #endregion

            #region LastColumn
            // The last column has no borders and non-bold text.
            TableStyleFormat csLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(csLastColumn);

            csLastColumn.CharacterFormat.Bold = false;
            csLastColumn.CharacterFormat.FontColor = Color.Black;
            csLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // This is the last column's own shading value.
            csLastColumn.CellFormat.BackgroundColor = new Color(-1379875);
            #endregion

            #region OddBandedColumns
            // Alternate single columns get the band shading.
            TableStyleFormat csOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(csOddBandedColumns);

            csOddBandedColumns.CellFormat.BackgroundColor = new Color(-3285588);
            #endregion

            #region OddBandedRows
            // Odd rows get thinner inner borders and band shading.
            TableStyleFormat csOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(csOddBandedRows);

            // The inner borders have width 0.75 in the grid color, drawn with the single Inside
            // flag.
            csOddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-6571175), 0.75, 0);
            // Odd rows use the same shading as odd columns.
            csOddBandedRows.CellFormat.BackgroundColor = new Color(-3285588);
            #endregion

            #region TopLeftCell
            // The corner cell gets its own entry.
            TableStyleFormat csTopLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            ts.ConditionalFormats.AddOrReplace(csTopLeftCell);

            // The corner is white, like the first column.
            csTopLeftCell.CellFormat.BackgroundColor = Color.White;
            #endregion

            #endregion

            // Returns a new style with seven conditional entries.
            return ts;
        }
    }
}
