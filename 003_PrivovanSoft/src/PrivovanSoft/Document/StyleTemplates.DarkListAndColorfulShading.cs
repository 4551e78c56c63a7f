using System;
using System.Linq;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
	internal static partial class StyleTemplates
	{
		/// <summary>
		/// Builds the dark list style for accent 3. Every cell gets white text on a green fill.
		/// Header, total row, edge columns and odd bands each draw only the borders set here, and
		/// every other side is blanked with Nil.
		/// </summary>
		private static Style DarkListAccent3(DocumentCore document)
		{
			TableStyle style = new TableStyle("NewStyle");
			// The cast throws InvalidCastException if GetOrAdd returns a style that is not a
			// TableStyle. TableNormal is expected to give a table style.
			style.BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			
			// # Character Formatting: Font that is applied to everything in this style!
			style.CharacterFormat.FontColor = Color.White;
			
			// # Paragraph Formatting: Paragraph formatting that is applied to everything in this style!
			style.ParagraphFormat.SpaceAfter = 0;
			// The rule is set before the value so that 1 is read as a multiple of a line, which
			// gives single spacing. With another rule the same 1 would mean something else.
			style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			style.ParagraphFormat.LineSpacing = 1;
			
			// # Table formatting
			style.TableFormat.RowBandSize = 1;
			// A band size of 1 makes each odd band one row or one column wide. Odd and even lines
			// then alternate one by one.
			style.TableFormat.ColumnBandSize = 1;
			style.TableFormat.IndentFromLeft = 0;
			// Two opposite sides get 5.4 of padding and the other two get none, so rows stay tight
			// vertically.
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			
			// # Cell formatting: Do not remove this line!
			style.CellFormat.BackgroundColor = new Color(155, 187, 89);
			
			// #Conditional Formatting: FirstRow
			TableStyleFormat format1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(format1); //Important! Must added to collection!
			
			//Character formatting
			format1.CharacterFormat.Bold = true;
			
			//Borders formatting
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Bottom, BorderStyle.Single , Color.White, 2.25);
			// The mask leaves out Bottom, so the white 2.25 line set just above survives. The two
			// calls touch disjoint sides, so their order does not matter. Adding Bottom here would
			// erase the header rule.
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format1.CellFormat.BackgroundColor = new Color(0, 0, 0);

			
			// #Conditional Formatting: LastRow
			TableStyleFormat format2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(format2); //Important! Must added to collection!
			
			//Borders formatting
			format2.CellFormat.Borders.SetBorders( MultipleBorderTypes.Top, BorderStyle.Single , Color.White, 2.25);
			// Top is left out of this mask so the white separator above the total row is kept.
			// Every other side is cleared to Nil with no colour and zero width.
			format2.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format2.CellFormat.BackgroundColor = new Color(78, 97, 40);

			
			// #Conditional Formatting: FirstColumn
			TableStyleFormat format3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(format3); //Important! Must added to collection!
			
			//Borders formatting
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.Right, BorderStyle.Single , Color.White, 2.25);
			// Right is the only side not cleared, which keeps the white line between the first
			// column and the body.
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format3.CellFormat.BackgroundColor = new Color(118, 146, 60);

			
			// #Conditional Formatting: LastColumn
			TableStyleFormat format4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(format4); //Important! Must added to collection!
			
			//Borders formatting
			format4.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left, BorderStyle.Single , Color.White, 2.25);
			// Left is the only side not cleared, which keeps the white line between the body and
			// the last column.
			format4.CellFormat.Borders.SetBorders( MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format4.CellFormat.BackgroundColor = new Color(118, 146, 60);

			
			// #Conditional Formatting: OddBandedColumns
			TableStyleFormat format5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			// Odd columns use the same darker green as the edge columns. With a band size of 1,
			// columns alternate between the base green (155,187,89) and (118,146,60).
			style.ConditionalFormats.AddOrReplace(format5); //Important! Must added to collection!
			
			//Borders formatting
			format5.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format5.CellFormat.BackgroundColor = new Color(118, 146, 60);

			
			// #Conditional Formatting: OddBandedRows
			TableStyleFormat format6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			// Odd rows repeat the column band colour. The body therefore shows two shades only:
			// the base fill and (118,146,60).
			style.ConditionalFormats.AddOrReplace(format6); //Important! Must added to collection!
			
			//Borders formatting
			format6.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format6.CellFormat.BackgroundColor = new Color(118, 146, 60);
			
			// Every builder names its style "NewStyle", so the name alone does not tell one
			// template from another.
			return style;
		}
		/// <summary>
		/// Builds the accent 4 variant. Its layout and borders match accent 3, and only the fills
		/// change: purple base (128,100,162), bands and edge columns (95,73,122), total row
		/// (63,49,81), black header.
		/// </summary>
		private static Style DarkListAccent4(DocumentCore document)
		{
			TableStyle style = new TableStyle("NewStyle");
			style.BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			
			// # Character Formatting: Font that is applied to everything in this style!
			style.CharacterFormat.FontColor = Color.White;
			
			// # Paragraph Formatting: Paragraph formatting that is applied to everything in this style!
			style.ParagraphFormat.SpaceAfter = 0;
			style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			style.ParagraphFormat.LineSpacing = 1;
			
			// # Table formatting
			style.TableFormat.RowBandSize = 1;
			// A band size of 1 makes odd banded rows and columns alternate every single line.
			style.TableFormat.ColumnBandSize = 1;
			style.TableFormat.IndentFromLeft = 0;
			// Two sides get 5.4 of padding and the other two get zero, the same as the other dark
			// list templates.
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			
			// # Cell formatting: Do not remove this line!
			style.CellFormat.BackgroundColor = new Color(128, 100, 162);
			
			// #Conditional Formatting: FirstRow
			TableStyleFormat format1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(format1); //Important! Must added to collection!
			
			//Character formatting
			format1.CharacterFormat.Bold = true;
			
			//Borders formatting
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Bottom, BorderStyle.Single , Color.White, 2.25);
			// Bottom is not in this mask, so the white 2.25 header rule set above stays.
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format1.CellFormat.BackgroundColor = new Color(0, 0, 0);

			
			// #Conditional Formatting: LastRow
			TableStyleFormat format2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(format2); //Important! Must added to collection!
			
			//Borders formatting
			format2.CellFormat.Borders.SetBorders( MultipleBorderTypes.Top, BorderStyle.Single , Color.White, 2.25);
			// Top is not cleared, which keeps the white rule above the total row.
			format2.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format2.CellFormat.BackgroundColor = new Color(63, 49, 81);

			
			// #Conditional Formatting: FirstColumn
			TableStyleFormat format3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(format3); //Important! Must added to collection!
			
			//Borders formatting
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.Right, BorderStyle.Single , Color.White, 2.25);
			// Only Right keeps a line here, which separates the first column from the body.
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format3.CellFormat.BackgroundColor = new Color(95, 73, 122);

			
			// #Conditional Formatting: LastColumn
			TableStyleFormat format4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(format4); //Important! Must added to collection!
			
			//Borders formatting
			format4.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left, BorderStyle.Single , Color.White, 2.25);
			// Only Left keeps a line here, which separates the last column from the body.
			format4.CellFormat.Borders.SetBorders( MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format4.CellFormat.BackgroundColor = new Color(95, 73, 122);

			
			// #Conditional Formatting: OddBandedColumns
			TableStyleFormat format5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(format5); //Important! Must added to collection!
			
			//Borders formatting
			format5.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format5.CellFormat.BackgroundColor = new Color(95, 73, 122);

			
			// #Conditional Formatting: OddBandedRows
			TableStyleFormat format6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(format6); //Important! Must added to collection!
			
			//Borders formatting
			format6.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format6.CellFormat.BackgroundColor = new Color(95, 73, 122);
			
			return style;
		}
		/// <summary>
		/// Builds the accent 5 variant with the same structure. The base fill is blue (75,172,198),
		/// bands and edge columns are (49,132,155), the total row is (32,88,103) and the header is
		/// black.
		/// </summary>
		private static Style DarkListAccent5(DocumentCore document)
		{
			TableStyle style = new TableStyle("NewStyle");
			style.BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			
			// # Character Formatting: Font that is applied to everything in this style!
			style.CharacterFormat.FontColor = Color.White;
			
			// # Paragraph Formatting: Paragraph formatting that is applied to everything in this style!
			style.ParagraphFormat.SpaceAfter = 0;
			style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			style.ParagraphFormat.LineSpacing = 1;
			
			// # Table formatting
			style.TableFormat.RowBandSize = 1;
			style.TableFormat.ColumnBandSize = 1;
			style.TableFormat.IndentFromLeft = 0;
			// Two sides get 5.4 of padding and the other two get zero.
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			
			// # Cell formatting: Do not remove this line!
			style.CellFormat.BackgroundColor = new Color(75, 172, 198);
			
			// #Conditional Formatting: FirstRow
			TableStyleFormat format1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(format1); //Important! Must added to collection!
			
			//Character formatting
			format1.CharacterFormat.Bold = true;
			
			//Borders formatting
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Bottom, BorderStyle.Single , Color.White, 2.25);
			// Bottom is excluded from the Nil mask so the header's white rule is kept.
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format1.CellFormat.BackgroundColor = new Color(0, 0, 0);

			
			// #Conditional Formatting: LastRow
			TableStyleFormat format2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(format2); //Important! Must added to collection!
			
			//Borders formatting
			format2.CellFormat.Borders.SetBorders( MultipleBorderTypes.Top, BorderStyle.Single , Color.White, 2.25);
			// Top is excluded from the Nil mask so the total row's white rule is kept.
			format2.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format2.CellFormat.BackgroundColor = new Color(32, 88, 103);

			
			// #Conditional Formatting: FirstColumn
			TableStyleFormat format3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(format3); //Important! Must added to collection!
			
			//Borders formatting
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.Right, BorderStyle.Single , Color.White, 2.25);
			// Right is the single side kept for the first column.
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format3.CellFormat.BackgroundColor = new Color(49, 132, 155);

			
			// #Conditional Formatting: LastColumn
			TableStyleFormat format4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(format4); //Important! Must added to collection!
			
			//Borders formatting
			format4.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left, BorderStyle.Single , Color.White, 2.25);
			// Left is the single side kept for the last column.
			format4.CellFormat.Borders.SetBorders( MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format4.CellFormat.BackgroundColor = new Color(49, 132, 155);

			
			// #Conditional Formatting: OddBandedColumns
			TableStyleFormat format5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(format5); //Important! Must added to collection!
			
			//Borders formatting
			format5.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format5.CellFormat.BackgroundColor = new Color(49, 132, 155);

			
			// #Conditional Formatting: OddBandedRows
			TableStyleFormat format6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(format6); //Important! Must added to collection!
			
			//Borders formatting
			format6.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format6.CellFormat.BackgroundColor = new Color(49, 132, 155);
			
			return style;
		}
		/// <summary>
		/// Builds the accent 6 variant with the same structure. The base fill is orange
		/// (247,150,70), bands and edge columns are (227,108,10), the total row is (151,71,6) and
		/// the header is black.
		/// </summary>
		private static Style DarkListAccent6(DocumentCore document)
		{
			TableStyle style = new TableStyle("NewStyle");
			style.BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			
			// # Character Formatting: Font that is applied to everything in this style!
			style.CharacterFormat.FontColor = Color.White;
			
			// # Paragraph Formatting: Paragraph formatting that is applied to everything in this style!
			style.ParagraphFormat.SpaceAfter = 0;
			style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			style.ParagraphFormat.LineSpacing = 1;
			
			// # Table formatting
			style.TableFormat.RowBandSize = 1;
			style.TableFormat.ColumnBandSize = 1;
			style.TableFormat.IndentFromLeft = 0;
			// Two sides get 5.4 of padding and the other two get zero.
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			
			// # Cell formatting: Do not remove this line!
			style.CellFormat.BackgroundColor = new Color(247, 150, 70);
			
			// #Conditional Formatting: FirstRow
			TableStyleFormat format1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(format1); //Important! Must added to collection!
			
			//Character formatting
			format1.CharacterFormat.Bold = true;
			
			//Borders formatting
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Bottom, BorderStyle.Single , Color.White, 2.25);
			// Bottom is excluded from the Nil mask so the header's white rule is kept.
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format1.CellFormat.BackgroundColor = new Color(0, 0, 0);

			
			// #Conditional Formatting: LastRow
			TableStyleFormat format2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(format2); //Important! Must added to collection!
			
			//Borders formatting
			format2.CellFormat.Borders.SetBorders( MultipleBorderTypes.Top, BorderStyle.Single , Color.White, 2.25);
			// Top is excluded from the Nil mask so the total row's white rule is kept.
			format2.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format2.CellFormat.BackgroundColor = new Color(151, 71, 6);

			
			// #Conditional Formatting: FirstColumn
			TableStyleFormat format3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(format3); //Important! Must added to collection!
			
			//Borders formatting
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.Right, BorderStyle.Single , Color.White, 2.25);
			// Right is the single side kept for the first column.
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format3.CellFormat.BackgroundColor = new Color(227, 108, 10);

			
			// #Conditional Formatting: LastColumn
			TableStyleFormat format4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(format4); //Important! Must added to collection!
			
			//Borders formatting
			format4.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left, BorderStyle.Single , Color.White, 2.25);
			// Left is the single side kept for the last column.
			format4.CellFormat.Borders.SetBorders( MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format4.CellFormat.BackgroundColor = new Color(227, 108, 10);

			
			// #Conditional Formatting: OddBandedColumns
			TableStyleFormat format5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(format5); //Important! Must added to collection!
			
			//Borders formatting
			format5.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format5.CellFormat.BackgroundColor = new Color(227, 108, 10);

			
			// #Conditional Formatting: OddBandedRows
			TableStyleFormat format6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(format6); //Important! Must added to collection!
			
			//Borders formatting
			format6.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format6.CellFormat.BackgroundColor = new Color(227, 108, 10);
			
			return style;
		}
		/// <summary>
		/// Builds the colourful shading style. It has black text on a light grey fill and its own
		/// table borders. The header has a white fill, while the total row and both edge columns
		/// are black with white text.
		/// </summary>
		private static Style ColorfulShading(DocumentCore document)
		{
			TableStyle style = new TableStyle("NewStyle");
			style.BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			
			// # Character Formatting: Font that is applied to everything in this style!
			style.CharacterFormat.FontColor = Color.Black;
			
			// # Paragraph Formatting: Paragraph formatting that is applied to everything in this style!
			style.ParagraphFormat.SpaceAfter = 0;
			style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			style.ParagraphFormat.LineSpacing = 1;
			
			// # Table formatting
			style.TableFormat.RowBandSize = 1;
			style.TableFormat.ColumnBandSize = 1;
			style.TableFormat.IndentFromLeft = 0;
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			
			// #Table borders: Important! Any formatting here, style should added into StyleCollection manually!
			style.TableFormat.Borders.SetBorders( MultipleBorderTypes.Top, BorderStyle.Single, new Color(192, 80, 77), 3);
			// The top edge is drawn just above in red at width 3. Only the other three outer sides
			// get the thin black line.
			style.TableFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 0.5);
			// Inside covers the lines between cells, unlike the separate InsideHorizontal and
			// InsideVertical flags used in the conditional formats.
			style.TableFormat.Borders.SetBorders( MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5); //Special borders, which available only in tables

			// # Cell formatting: Do not remove this line!
			style.CellFormat.BackgroundColor = new Color(230, 230, 230);
			
			// #Conditional Formatting: FirstRow
			TableStyleFormat format1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(format1); //Important! Must added to collection!
			
			//Character formatting
			format1.CharacterFormat.Bold = true;
			
			//Borders formatting
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Bottom, BorderStyle.Single , new Color(192, 80, 77), 3);
			// Bottom is excluded so the red width-3 rule under the header stays. It matches the
			// table's top edge in colour and width.
			format1.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format1.CellFormat.BackgroundColor = new Color(255, 255, 255);

			
			// #Conditional Formatting: LastRow
			TableStyleFormat format2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(format2); //Important! Must added to collection!
			
			//Character formatting
			format2.CharacterFormat.Bold = true;
			// White text is needed because this row's fill is black, and the style's default text
			// colour is black.
			format2.CharacterFormat.FontColor = Color.White;
			
			//Borders formatting
			format2.CellFormat.Borders.SetBorders( MultipleBorderTypes.Top, BorderStyle.Single , Color.White, 0.75);
			
			//Shading formatting
			format2.CellFormat.BackgroundColor = new Color(0, 0, 0);

			
			// #Conditional Formatting: FirstColumn
			TableStyleFormat format3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			// The first column also has a black fill, so its text is switched to white further
			// down.
			style.ConditionalFormats.AddOrReplace(format3); //Important! Must added to collection!
			
			//Text formatting
			format3.CharacterFormat.FontColor = Color.White;
			
			//Borders formatting
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.InsideHorizontal, BorderStyle.Single , Color.Black, 0.5);
			// InsideHorizontal is not in this mask, which keeps thin black lines between the cells
			// of the first column. All other sides are Nil.
			format3.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format3.CellFormat.BackgroundColor = new Color(0, 0, 0);

			
			// #Conditional Formatting: LastColumn
			TableStyleFormat format4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			// The last column clears every side, so unlike the first column it draws no lines
			// between its cells.
			style.ConditionalFormats.AddOrReplace(format4); //Important! Must added to collection!
			
			//Text formatting
			format4.CharacterFormat.FontColor = Color.White;
			
			//Borders formatting
			format4.CellFormat.Borders.SetBorders( MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0 );
			
			//Shading formatting
			format4.CellFormat.BackgroundColor = new Color(0, 0, 0);

			
			// #Conditional Formatting: OddBandedColumns
			TableStyleFormat format5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			// This format sets only shading and no borders, so the band cells keep the border
			// settings from elsewhere in the style. Odd columns are lighter (153) than odd rows
			// (128).
			style.ConditionalFormats.AddOrReplace(format5); //Important! Must added to collection!
			
			//Shading formatting
			format5.CellFormat.BackgroundColor = new Color(153, 153, 153);

			
			// #Conditional Formatting: OddBandedRows
			TableStyleFormat format6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(format6); //Important! Must added to collection!
			
			//Shading formatting
			format6.CellFormat.BackgroundColor = new Color(128, 128, 128);
			
			// Corner cells get black text again. The first and last columns set white text, but
			// the header row's fill is white, so white text would vanish where they cross it.
			TableStyleFormat format7 = new TableStyleFormat(TableStyleFormatType.TopRightCell);
			style.ConditionalFormats.AddOrReplace(format7);
			format7.CharacterFormat.FontColor = Color.Black;
			
			// The top-left corner is where the white header fill meets the white text of the first
			// column.
			TableStyleFormat format8 = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(format8);
			format8.CharacterFormat.FontColor = Color.Black;
			
			// The style is returned without being added to the document's collection. The comment
			// on the table borders says that step is needed whenever table borders are set.
			return style;
		}
	}
}
