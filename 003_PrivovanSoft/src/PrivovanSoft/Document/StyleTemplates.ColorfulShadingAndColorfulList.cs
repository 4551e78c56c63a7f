/*
 * Builds the predefined table styles ColorfulShadingAccent6, ColorfulList and ColorfulListAccent1
 * to ColorfulListAccent6 as part of the partial StyleTemplates class. Each method creates a new
 * TableStyle that inherits from the document's TableNormal style and sets table-wide character,
 * paragraph, table and cell defaults. It then registers conditional formats for the first and last
 * row, first and last column, and odd banded columns and rows, and fills in their fonts, borders
 * and backgrounds. The methods share no state, and each call returns a fresh object. All seven
 * ColorfulList methods have the same structure and differ only in their RGB values, while
 * ColorfulShadingAccent6 also defines table borders and corner-cell rules.
 */
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
	internal static partial class StyleTemplates
	{
		#region ColorfulShading

		/// <summary>
		/// Builds the style in three stages: table-wide defaults in the object initializer, then
		/// the table's own borders and cell background, then one conditional format per table
		/// region. Unlike the ColorfulList methods, it defines borders at table level and adds
		/// TopLeftCell and TopRightCell formats. The document argument is used only to look up the
		/// TableNormal style to inherit from.
		/// </summary>
		private static Style ColorfulShadingAccent6(DocumentCore document)
		{
			// Every method in this file uses the same style name, "NewStyle". The explicit cast
			// throws InvalidCastException if the TableNormal lookup returns a Style that is not a
			// TableStyle. With band sizes of 1, each row band and column band is one row or one
			// column wide. The padding values (5.4, 0, 5.4, 0) and the black font are repeated
			// unchanged in every method here.
			TableStyle result = new TableStyle("NewStyle")
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
					DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
				}
			};

			// The top edge is the only table border with width 3. The other sides and the inside
			// lines use 0.5. The first row's bottom border below reuses this exact RGB value and
			// width.
			result.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(75, 172, 198), 3, 0);
			// Left, right and bottom are combined into one flag value, so a single call gives all
			// three sides the same style, color and width.
			result.TableFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(247, 150, 70), 0.5, 0);
			// The Inside flag covers the lines between cells, and they are drawn white. The first
			// row and first column use the separate InsideHorizontal and InsideVertical flags to
			// override parts of this.
			result.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5, 0);

			// This is the table-wide cell background. Here it is set after the initializer, but
			// the ColorfulList methods set it inside the initializer. Each conditional format
			// below that sets BackgroundColor gives its region its own fill.
			result.CellFormat.BackgroundColor = new Color(254, 244, 236);

			// Each conditional format is created with its region type, passed to AddOrReplace on
			// the style, and only then given its settings. This register-then-fill order is
			// repeated for every region in this file.
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			result.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(75, 172, 198), 3, 0);
			// Sets the other five sides to Nil with an empty color and zero width. Bottom is then
			// the only side this format gives a visible style.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
												 MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
												 BorderStyle.Nil, Color.Empty, 0, 0);
			firstRow.CellFormat.BackgroundColor = Color.White;

			// The last row combines bold text, a white font and a dark fill. Its dark fill is the
			// same RGB value used for the first and last column backgrounds below.
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			result.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.White;
			// The 0.75 width of this white top rule sits between the 0.5 inside lines and the
			// 3-wide top border.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75, 0);
			lastRow.CellFormat.BackgroundColor = new Color(182, 86, 8);

			// The first column gets a white font on a fill of (182, 86, 8). Its inside horizontal
			// lines use that same RGB value, so they are drawn in the column's own fill color
			// rather than in white.
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			result.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.FontColor = Color.White;
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(182, 86, 8),
				0.5, 0);
			// Every side except InsideHorizontal is set to Nil. This is the complement of the flag
			// set used in the call above.
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
													MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
													BorderStyle.Nil, Color.Empty, 0, 0);
			firstColumn.CellFormat.BackgroundColor = new Color(182, 86, 8);

			// The last column matches the first column in font and fill. It differs in that all
			// six border flags are set to Nil here, including InsideHorizontal, so it defines no
			// visible border at all.
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			result.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.FontColor = Color.White;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
												   MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
												   BorderStyle.Nil, Color.Empty, 0, 0);
			lastColumn.CellFormat.BackgroundColor = new Color(182, 86, 8);

			// Only odd bands get a format in this style, and no even-banded format is added. Even
			// bands therefore have only the table-level settings. The odd columns (251, 212, 180)
			// and odd rows (251, 202, 162) are given different fills.
			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			result.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.BackgroundColor = new Color(251, 212, 180);

			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			result.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.BackgroundColor = new Color(251, 202, 162);

			// The top-left and top-right cells lie in the first row and also in the first or last
			// column, and both column formats set a white font. These two formats set the font
			// back to black for those two corner cells only.
			TableStyleFormat topRight = new TableStyleFormat(TableStyleFormatType.TopRightCell);
			result.ConditionalFormats.AddOrReplace(topRight);
			topRight.CharacterFormat.FontColor = Color.Black;

			TableStyleFormat topLeft = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			result.ConditionalFormats.AddOrReplace(topLeft);
			topLeft.CharacterFormat.FontColor = Color.Black;

			// The TableStyle is returned as the base Style type, so callers need a cast to reach
			// its table-specific members.
			return result;
		}

		#endregion

		#region ColorfulList

		/// <summary>
		/// The ColorfulList family uses no table-level borders. Its borders come only from the
		/// first row, the last row and the odd banded columns. The table-wide cell background is
		/// set inside the initializer, so it is part of the object before any conditional format is
		/// added.
		/// </summary>
		private static Style ColorfulList(DocumentCore document)
		{
			// Apart from the name and TableNormal base, the initializer here matches
			// ColorfulShadingAccent6 except for the CellFormat block. That block sets the
			// table-wide fill to (230, 230, 230).
			TableStyle result = new TableStyle("NewStyle")
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
					DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
				},
				CellFormat =
				{
					BackgroundColor = new Color(230, 230, 230)
				}
			};

			// The header row combines bold text, a white font and a (158, 58, 56) fill. Its bottom
			// border is white with width 1.5.
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			result.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0);
			firstRow.CellFormat.BackgroundColor = new Color(158, 58, 56);

			// The last row takes the header's fill color (158, 58, 56) as its font color and sets
			// a white fill. It is separated from the body by a black top rule of width 1.5.
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			result.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(158, 58, 56);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;

			// The first and last column formats only set Bold. They define no font color, fill or
			// borders, so those come from the table-level settings.
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			result.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;

			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			result.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;

			// All six border sides are set to Nil for odd banded columns before their (192, 192,
			// 192) fill is applied.
			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			result.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
												   MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
												   MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			oddColumns.CellFormat.BackgroundColor = new Color(192, 192, 192);

			// Odd rows get (204, 204, 204), which differs from the (192, 192, 192) used for odd
			// columns, so the two bandings are told apart by fill alone.
			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			result.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.BackgroundColor = new Color(204, 204, 204);

			return result;
		}
		
		#endregion

		#region ColorfulListAccent1

		/// <summary>
		/// Same region list and settings as ColorfulList, with different RGB values. The table-wide
		/// fill is (237, 242, 248) and the band fills are (211, 223, 238) and (219, 229, 241). The
		/// header fill and last-row font are (158, 58, 56), the same value ColorfulList uses.
		/// </summary>
		private static Style ColorfulListAccent1(DocumentCore document)
		{
			TableStyle result = new TableStyle("NewStyle")
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
					DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
				},
				CellFormat =
				{
					BackgroundColor = new Color(237, 242, 248)
				}
			};


			// The header sets its bottom border after its font and before its fill. Changing that
			// order does not change the result, because each call sets a separate property.
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			result.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0);
			firstRow.CellFormat.BackgroundColor = new Color(158, 58, 56);


			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			result.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(158, 58, 56);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;


			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			result.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;


			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			result.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;


			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			result.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
												   MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
												   MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// The odd-column fill (211, 223, 238) and the odd-row fill (219, 229, 241) are close
			// but not equal, so cells where the two bandings cross still differ from the
			// table-wide fill.
			oddColumns.CellFormat.BackgroundColor = new Color(211, 223, 238);


			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			result.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.BackgroundColor = new Color(219, 229, 241);

			return result;
		}

		#endregion

		#region ColorfulListAccent2

		/// <summary>
		/// Same structure as ColorfulList. The table-wide fill is (248, 237, 237) and the bands are
		/// (239, 211, 210) and (242, 219, 219). The header fill and last-row font are again (158,
		/// 58, 56).
		/// </summary>
		private static Style ColorfulListAccent2(DocumentCore document)
		{
			TableStyle result = new TableStyle("NewStyle")
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
					DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
				},
				CellFormat =
				{
					BackgroundColor = new Color(248, 237, 237)
				}
			};


			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			result.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0);
			firstRow.CellFormat.BackgroundColor = new Color(158, 58, 56);


			// The last row uses a black top border of width 1.5 in every ColorfulList variant.
			// Only its font color changes between the variants.
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			result.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(158, 58, 56);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;


			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			result.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;


			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			result.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;


			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			result.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
												   MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
												   MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			oddColumns.CellFormat.BackgroundColor = new Color(239, 211, 210);


			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			result.ConditionalFormats.AddOrReplace(oddRows);
			// Odd rows (242, 219, 219) and odd columns (239, 211, 210) stay distinct here, as they
			// do in the other ColorfulList variants.
			oddRows.CellFormat.BackgroundColor = new Color(242, 219, 219);

			return result;
		}

		#endregion

		#region ColorfulListAccent3

		/// <summary>
		/// Same structure as ColorfulList. The table-wide fill is (245, 248, 238), the header fill
		/// and last-row font are (102, 78, 130), and the bands are (230, 238, 213) and (234, 241,
		/// 221).
		/// </summary>
		private static Style ColorfulListAccent3(DocumentCore document)
		{
			TableStyle result = new TableStyle("NewStyle")
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
					DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
				},
				CellFormat =
				{
					BackgroundColor = new Color(245, 248, 238)
				}
			};


			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			result.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0);
			// This is the first ColorfulList variant whose header fill differs from (158, 58, 56).
			// The same triple is repeated as the last-row font color below.
			firstRow.CellFormat.BackgroundColor = new Color(102, 78, 130);


			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			result.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(102, 78, 130);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;


			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			result.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;


			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			result.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;


			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			result.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
												   MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
												   MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			oddColumns.CellFormat.BackgroundColor = new Color(230, 238, 213);


			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			result.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.BackgroundColor = new Color(234, 241, 221);

			return result;
		}

		#endregion

		#region ColorfulListAccent4

		/// <summary>
		/// Same structure as ColorfulList. The table-wide fill is (242, 239, 246), the header fill
		/// and last-row font are (126, 156, 64), and the bands are (223, 216, 232) and (229, 223,
		/// 236).
		/// </summary>
		private static Style ColorfulListAccent4(DocumentCore document)
		{
			TableStyle result = new TableStyle("NewStyle")
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
					DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
				},
				CellFormat =
				{
					BackgroundColor = new Color(242, 239, 246)
				}
			};


			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			result.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0);
			// The header background here and the last-row font color in the LastRow block below
			// must be edited together, because every variant keeps these two values equal.
			firstRow.CellFormat.BackgroundColor = new Color(126, 156, 64);


			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			result.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(126, 156, 64);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;


			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			result.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;


			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			result.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;


			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			result.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
												   MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
												   MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			oddColumns.CellFormat.BackgroundColor = new Color(223, 216, 232);


			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			result.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.BackgroundColor = new Color(229, 223, 236);

			return result;
		}

		#endregion

		#region ColorfulListAccent5

		/// <summary>
		/// Same structure as ColorfulList. The table-wide fill is (237, 246, 249), the header fill
		/// and last-row font are (242, 115, 10), and the bands are (210, 234, 241) and (218, 238,
		/// 243).
		/// </summary>
		private static Style ColorfulListAccent5(DocumentCore document)
		{
			TableStyle result = new TableStyle("NewStyle")
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
					DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
				},
				CellFormat =
				{
					BackgroundColor = new Color(237, 246, 249)
				}
			};


			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			result.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0);
			firstRow.CellFormat.BackgroundColor = new Color(242, 115, 10);


			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			result.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			// The last-row text takes the header's (242, 115, 10). The last row's white fill keeps
			// the header color off the table's bottom edge.
			lastRow.CharacterFormat.FontColor = new Color(242, 115, 10);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;


			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			result.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;


			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			result.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;


			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			result.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
												   MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
												   MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			oddColumns.CellFormat.BackgroundColor = new Color(210, 234, 241);


			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			result.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.BackgroundColor = new Color(218, 238, 243);

			return result;
		}

		#endregion

		#region ColorfulListAccent6

		/// <summary>
		/// Same structure as ColorfulList. The table-wide fill is (254, 244, 236), the same value
		/// ColorfulShadingAccent6 uses. The header fill and last-row font are (52, 141, 165), and
		/// the bands are (253, 228, 208) and (253, 233, 217).
		/// </summary>
		private static Style ColorfulListAccent6(DocumentCore document)
		{
			TableStyle result = new TableStyle("NewStyle")
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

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
					DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
				},
				CellFormat =
				{
					BackgroundColor = new Color(254, 244, 236)
				}
			};


			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			result.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0);
			firstRow.CellFormat.BackgroundColor = new Color(52, 141, 165);


			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			result.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(52, 141, 165);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;


			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			result.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;


			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			result.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;


			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			result.ConditionalFormats.AddOrReplace(oddColumns);
			// As in every ColorfulList variant, odd columns set all six sides to Nil, so they
			// define no visible border. This is also the only border setting in these styles that
			// covers the table's inside lines.
			oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
												   MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
												   MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			oddColumns.CellFormat.BackgroundColor = new Color(253, 228, 208);


			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			result.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.BackgroundColor = new Color(253, 233, 217);

			// The caller receives a newly built style on each call. Nothing here caches the result
			// or adds it to the document's styles.
			return result;
		}

		#endregion
	}
}
