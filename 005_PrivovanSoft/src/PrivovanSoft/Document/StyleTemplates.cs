/*
 * Builds preset paragraph and table styles for a DocumentCore. Each method creates a new
 * ParagraphStyle or TableStyle, sets its character, paragraph, table and border settings, and
 * returns it as a plain Style. A method reads the document only to fetch a parent through
 * dc.Styles.GetOrAdd: Normal for most paragraph styles and TableNormal for the Grid tables.
 * Because of that parent, a derived style sets only what differs from it. The five Accent table
 * methods share one layout of conditional formats and differ only in their color values.
 */
using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Paragraph style on top of Normal with the largest font size in this group (26, against
        /// 12 in Designer), wider letter spacing, kerning and a bottom rule. Spacing, line rule and
        /// line spacing are set after construction rather than inside the initializer.
        /// </summary>
        private static Style Reviewer(DocumentCore dc)
        {
            // The cast to ParagraphStyle throws InvalidCastException if GetOrAdd returns anything
            // else for Normal. CharacterFormat = { ... } has no new, so it is a nested
            // initializer: it sets properties on the CharacterFormat object the new style already
            // holds and leaves that object's other properties as they were.
            ParagraphStyle style = new ParagraphStyle(t.afc(945896917))
            {
                BaseStyle = (ParagraphStyle)dc.Styles.GetOrAdd(StyleTemplateType.Normal),
                CharacterFormat =
                {
                    FontColor = new Color(-15255971),
                    Spacing = 0.25,
                    Kerning = 14,
                    Size = 26
                },                
            };
            // Only the bottom edge is bordered. The color value is the same one used for the
            // Section border and for the Designer and Section font color, so these styles share
            // one accent. Width 1 makes this rule twice as heavy as the 0.5 rule under Section.
            style.ParagraphFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 4);            
            // SpaceAfter 15 overrides the 0 that Normal sets. The line rule and line spacing below
            // repeat Normal's values, which holds Reviewer at single spacing even if Normal's own
            // values are later edited.
            style.ParagraphFormat.SpaceAfter = 15;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;
            // ContributorParagraph sets the same flag. It applies to runs of consecutive
            // paragraphs that use this one style.
            style.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = true;

            // The ParagraphStyle is returned through the Style base type, as every method here
            // does.
            return style;
        }
        /// <summary>
        /// Italic paragraph style over Normal, in the same color as the Reviewer and Section
        /// borders. Letter spacing is 0.75, three times Reviewer's 0.25, and the size is 12. No
        /// borders or later settings are needed, so the initializer expression is returned
        /// directly.
        /// </summary>
        private static Style Designer(DocumentCore dc)
        {
            return 
                new ParagraphStyle(t.afc(945896917))
                {
                   BaseStyle = (ParagraphStyle)dc.Styles.GetOrAdd(StyleTemplateType.Normal),
                   CharacterFormat =
                   {
                       Italic = true,
                       FontColor = new Color(-11566659),
                       Spacing = 0.75,
                       Size = 12
                   }
                };                
        }
        /// <summary>
        /// 'Normal' paragraph style.
        /// </summary>
        private static Style Normal(DocumentCore dc)
        {
            // Sets no BaseStyle, so this is the root that Reviewer, Designer, Contributor and
            // Section reach through GetOrAdd(StyleTemplateType.Normal). SpaceAfter 0, the Multiple
            // rule and LineSpacing 1 give single-spaced paragraphs with no trailing gap. The
            // styles derived from it keep these values unless they set their own.
            return new ParagraphStyle(t.afc(945896917))
            {
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                }
            };
        }
        /// <summary>
        /// Changes only character settings: italic text in Color.Black. All paragraph layout comes
        /// from Normal through BaseStyle. ContributorParagraph, by contrast, sets no parent.
        /// </summary>
        private static Style Contributor(DocumentCore dc)
        {
            // The same cast rule applies as in the other Normal-based styles: a non-ParagraphStyle
            // result from GetOrAdd fails here, before any formatting is set.
            return
                new ParagraphStyle(t.afc(945896917))
                {
                    BaseStyle = (ParagraphStyle)dc.Styles.GetOrAdd(StyleTemplateType.Normal),
                    CharacterFormat =
                   {
                       Italic = true,
                       FontColor = Color.Black
                   }
                };
        }
        /// <summary>
        /// Bold italic paragraph style over Normal, in the shared accent color. It has a thinner
        /// bottom rule than Reviewer, uneven space above and below, and equal indents on both
        /// sides.
        /// </summary>
        private static Style Section(DocumentCore dc)
        {
            // Bold and Italic are both set in the nested CharacterFormat initializer. The font
            // color matches the border color set just after construction.
            ParagraphStyle style = new ParagraphStyle(t.afc(945896917))
            {
                BaseStyle = (ParagraphStyle)dc.Styles.GetOrAdd(StyleTemplateType.Normal),
                CharacterFormat =
                {
                    Bold = true,
                    Italic =true,
                    FontColor = new Color(-11566659)
                }
            };
            // Same border color and same last argument (4) as Reviewer, but width 0.5, which is
            // half of Reviewer's 1.
            style.ParagraphFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 0.5, 4);
            // SpaceBefore 20 is larger than SpaceAfter 14, so a Section paragraph sits 6 units
            // closer to the text that follows than to the text before it.
            style.ParagraphFormat.SpaceBefore = 20;
            style.ParagraphFormat.SpaceAfter = 14;
            // Left and right indentation are both 46.8, so the paragraph is narrowed by the same
            // amount on each side.
            style.ParagraphFormat.LeftIndentation = 46.8;
            style.ParagraphFormat.RightIndentation = 46.8;

            // The caller receives the fully configured style. Nothing here registers it in
            // dc.Styles.
            return style;
        }
		/// <summary>
		/// Paragraph style with a left indentation of 36 and the same-style spacing flag. It sets
		/// no character format.
		/// </summary>
		private static Style ContributorParagraph(DocumentCore dc)
		{
			// No BaseStyle is assigned, unlike Contributor. Its spacing and line rule therefore do
			// not come from Normal's explicit settings.
			return new ParagraphStyle(t.afc(945896917))
			{
				ParagraphFormat =
				{				
					LeftIndentation = 36,
					NoSpaceBetweenParagraphsOfSameStyle = true
				}
			};
		}
        #region Data table

		/// <summary>
		/// 'Data' table style.
		/// </summary>
		private static Style Data(DocumentCore dc)
		{
			// Minimal table style with no parent, no borders and no conditional formats. It sets
			// only a left indent of 0 and a default cell padding whose first and third values are
			// 5.4 and whose second and fourth are 0. Every Grid style below reuses that same
			// padding.
			return new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917))
			{
				TableFormat =
				{
					IndentFromLeft = 0.0,
					DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
				}
			};
		}

		#endregion

		#region Grid tables

		/// <summary>
		/// 'Grid Table 1 Light' table style.
		/// </summary>
		private static Style GridTable1Light(DocumentCore dc)
		{
			// Table style over TableNormal. The cast throws if GetOrAdd does not return a
			// TableStyle. The ParagraphFormat block repeats Normal's single spacing for text
			// inside cells, because this style does not chain to Normal.
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				ParagraphFormat =
				{
					SpaceAfter = 0.0,
					LineSpacingRule = LineSpacingRule.Multiple,
					LineSpacing = 1.0
				},
				TableFormat =
				{
					IndentFromLeft = 0.0
				}
			};
			// The six border kinds are combined with | and set in one call: all four outer edges
			// plus inside horizontal and inside vertical. Every cell is therefore outlined in
			// single black lines of width 0.5. This style adds no conditional formats, so first
			// rows, last rows and bands look the same as body cells.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 0.5, 0.0);
			// Padding is assigned after the initializer. The values are the same as in Data: 5.4
			// in the first and third positions, 0 in the second and fourth.
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);


			// Only the outer table settings were changed, so the returned style has no entries in
			// ConditionalFormats.
			return style;
		}

		/// <summary>
		/// 'Grid Table 1 Light, Accent 1' table style.
		/// </summary>
		private static Style GridTable1LightAccent1(DocumentCore dc)
		{
			// First of five Accent variants that share one structure. The text is black, the table
			// has top and bottom rules only, both bands are one unit wide, and six conditional
			// formats are added. Any structural change here has to be repeated in Accent2 through
			// Accent5.
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat =
				{
					FontColor = Color.Black
				},
				ParagraphFormat =
				{
					SpaceAfter = 0.0,
					LineSpacingRule = LineSpacingRule.Multiple,
					LineSpacing = 1.0
				},
				TableFormat =
				{
					RowBandSize = 1,
					ColumnBandSize = 1,
					IndentFromLeft = 0.0
				}
			};
			// Only Top and Bottom are set, at width 1.0 (twice the plain Grid style's 0.5). The
			// table is framed by two horizontal rules, with no side or inside lines at table
			// level.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Each conditional format is created for one TableStyleFormatType and passed to
			// AddOrReplace before its properties are filled. The six formats in this method use
			// six different types.
			PrivovanSoft.Document.Tables.TableStyleFormat cf1 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(cf1);
			// Header text is bold. The spacing lines that follow repeat the table's own zero
			// spacing and single spacing for this row.
			cf1.CharacterFormat.Bold = true;
			cf1.ParagraphFormat.SpaceBefore = 0.0;
			cf1.ParagraphFormat.SpaceAfter = 0.0;
			cf1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf1.ParagraphFormat.LineSpacing = 1.0;
			// The two SetBorders calls cover separate edge sets: Top and Bottom in one, Left,
			// Right and both inside kinds in the other. Their order does not matter. The second
			// call sets Nil with no color and zero width, so a first-row cell shows only
			// horizontal rules.
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// The LastRow format repeats the FirstRow settings exactly: bold text, zero spacing,
			// single line spacing, and horizontal rules only.
			PrivovanSoft.Document.Tables.TableStyleFormat cf2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(cf2);
			cf2.CharacterFormat.Bold = true;
			cf2.ParagraphFormat.SpaceBefore = 0.0;
			cf2.ParagraphFormat.SpaceAfter = 0.0;
			cf2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf2.ParagraphFormat.LineSpacing = 1.0;
			// The rule color and width here are the same as the table-level top and bottom
			// borders, so the rules on the last row match the outer frame.
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// The first column gets bold text only. Its borders, spacing and fill come from the
			// table and band settings.
			PrivovanSoft.Document.Tables.TableStyleFormat cf3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(cf3);
			cf3.CharacterFormat.Bold = true;
			// The last column has the same single bold setting as the first column.
			PrivovanSoft.Document.Tables.TableStyleFormat cf4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(cf4);
			cf4.CharacterFormat.Bold = true;
			// Odd column bands clear all side and inside borders and take a fill. Because
			// ColumnBandSize is 1, each band is a single column wide.
			PrivovanSoft.Document.Tables.TableStyleFormat cf5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(cf5);
			cf5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			cf5.CellFormat.BackgroundColor = new Color(-4144960);
			// Odd row bands use the same fill value as odd column bands. Where an odd row crosses
			// an odd column, the cell gets that one color whichever band is applied.
			PrivovanSoft.Document.Tables.TableStyleFormat cf6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(cf6);
			cf6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			cf6.CellFormat.BackgroundColor = new Color(-4144960);

			// The style is returned with all six conditional formats attached to its
			// ConditionalFormats collection.
			return style;
		}

		/// <summary>
		/// 'Grid Table 1 Light, Accent 2' table style.
		/// </summary>
		private static Style GridTable1LightAccent2(DocumentCore dc)
		{
			// Same structure as Accent1. Only the colors differ: text -13213807, rules -11566659
			// and band fill -2891794. The rule value is the accent shared with the Reviewer and
			// Section paragraph styles.
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat =
				{
					FontColor = new Color(-13213807)
				},
				ParagraphFormat =
				{
					SpaceAfter = 0.0,
					LineSpacingRule = LineSpacingRule.Multiple,
					LineSpacing = 1.0
				},
				TableFormat =
				{
					RowBandSize = 1,
					ColumnBandSize = 1,
					IndentFromLeft = 0.0
				}
			};
			// This border color is used again for the FirstRow and LastRow rules below, so the
			// header and total rules match the outer frame. Changing one without the others would
			// break that match.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf1 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(cf1);
			cf1.CharacterFormat.Bold = true;
			cf1.ParagraphFormat.SpaceBefore = 0.0;
			cf1.ParagraphFormat.SpaceAfter = 0.0;
			cf1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf1.ParagraphFormat.LineSpacing = 1.0;
			// First-row rules use the same accent value as the table frame, and the second call
			// below clears the vertical and inside edges.
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(cf2);
			cf2.CharacterFormat.Bold = true;
			cf2.ParagraphFormat.SpaceBefore = 0.0;
			cf2.ParagraphFormat.SpaceAfter = 0.0;
			cf2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf2.ParagraphFormat.LineSpacing = 1.0;
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(cf3);
			// The first and last columns are bold only, as in Accent1.
			cf3.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat cf4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(cf4);
			cf4.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat cf5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(cf5);
			cf5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// The band fill for this variant. It is set to the same value for odd columns and odd
			// rows.
			cf5.CellFormat.BackgroundColor = new Color(-2891794);
			PrivovanSoft.Document.Tables.TableStyleFormat cf6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(cf6);
			cf6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			cf6.CellFormat.BackgroundColor = new Color(-2891794);

			// The returned style has the same six formats as Accent1, with the Accent2 colors.
			return style;
		}

		/// <summary>
		/// 'Grid Table 1 Light, Accent 3' table style.
		/// </summary>
		private static Style GridTable1LightAccent3(DocumentCore dc)
		{
			// Third Accent variant with text -7064012, rules -4173747 and band fill -1059886.
			// Bands, spacing and conditional-format layout are the same as in Accent1.
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat =
				{
					FontColor = new Color(-7064012)
				},
				ParagraphFormat =
				{
					SpaceAfter = 0.0,
					LineSpacingRule = LineSpacingRule.Multiple,
					LineSpacing = 1.0
				},
				TableFormat =
				{
					RowBandSize = 1,
					ColumnBandSize = 1,
					IndentFromLeft = 0.0
				}
			};
			// Table-level top and bottom rules at width 1.0. The same color value is repeated in
			// the FirstRow and LastRow borders.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf1 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(cf1);
			cf1.CharacterFormat.Bold = true;
			cf1.ParagraphFormat.SpaceBefore = 0.0;
			cf1.ParagraphFormat.SpaceAfter = 0.0;
			cf1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf1.ParagraphFormat.LineSpacing = 1.0;
			// The header row's top and bottom rules share the frame color, and its side and inside
			// edges are cleared to Nil.
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(cf2);
			cf2.CharacterFormat.Bold = true;
			cf2.ParagraphFormat.SpaceBefore = 0.0;
			cf2.ParagraphFormat.SpaceAfter = 0.0;
			cf2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf2.ParagraphFormat.LineSpacing = 1.0;
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(cf3);
			cf3.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat cf4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(cf4);
			cf4.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat cf5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(cf5);
			cf5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// Odd column bands fill with -1059886. Odd row bands use the same value, so
			// overlapping bands give one color.
			cf5.CellFormat.BackgroundColor = new Color(-1059886);
			PrivovanSoft.Document.Tables.TableStyleFormat cf6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(cf6);
			cf6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			cf6.CellFormat.BackgroundColor = new Color(-1059886);

			// Returns the third Accent variant.
			return style;
		}

		/// <summary>
		/// 'Grid Table 1 Light, Accent 4' table style.
		/// </summary>
		private static Style GridTable1LightAccent4(DocumentCore dc)
		{
			// Fourth Accent variant with text -9006532, rules -6571175 and band fill -1642795. The
			// structure is the same as in the other Accent methods.
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat =
				{
					FontColor = new Color(-9006532)
				},
				ParagraphFormat =
				{
					SpaceAfter = 0.0,
					LineSpacingRule = LineSpacingRule.Multiple,
					LineSpacing = 1.0
				},
				TableFormat =
				{
					RowBandSize = 1,
					ColumnBandSize = 1,
					IndentFromLeft = 0.0
				}
			};
			// Frame rules only on top and bottom. This color is repeated in both the first-row and
			// last-row borders.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf1 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(cf1);
			cf1.CharacterFormat.Bold = true;
			cf1.ParagraphFormat.SpaceBefore = 0.0;
			cf1.ParagraphFormat.SpaceAfter = 0.0;
			cf1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf1.ParagraphFormat.LineSpacing = 1.0;
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(cf2);
			cf2.CharacterFormat.Bold = true;
			cf2.ParagraphFormat.SpaceBefore = 0.0;
			cf2.ParagraphFormat.SpaceAfter = 0.0;
			cf2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf2.ParagraphFormat.LineSpacing = 1.0;
			// The last-row rules use the frame color. The following call removes the vertical and
			// inside borders on those cells.
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(cf3);
			cf3.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat cf4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(cf4);
			cf4.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat cf5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(cf5);
			cf5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// Band fill shared by odd columns and odd rows.
			cf5.CellFormat.BackgroundColor = new Color(-1642795);
			PrivovanSoft.Document.Tables.TableStyleFormat cf6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(cf6);
			cf6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			cf6.CellFormat.BackgroundColor = new Color(-1642795);

			// Returns the fourth Accent variant.
			return style;
		}

		/// <summary>
		/// 'Grid Table 1 Light, Accent 5' table style.
		/// </summary>
		private static Style GridTable1LightAccent5(DocumentCore dc)
		{
			// Fifth Accent variant with text -10532486, rules -8362846 and band fill -2107160.
			// Band sizes of 1 and zero left indent match the earlier variants.
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat =
				{
					FontColor = new Color(-10532486)
				},
				ParagraphFormat =
				{
					SpaceAfter = 0.0,
					LineSpacingRule = LineSpacingRule.Multiple,
					LineSpacing = 1.0
				},
				TableFormat =
				{
					RowBandSize = 1,
					ColumnBandSize = 1,
					IndentFromLeft = 0.0
				}
			};
			// Top and bottom frame rules. The first-row and last-row formats below repeat this
			// color so all horizontal rules agree.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf1 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(cf1);
			cf1.CharacterFormat.Bold = true;
			cf1.ParagraphFormat.SpaceBefore = 0.0;
			cf1.ParagraphFormat.SpaceAfter = 0.0;
			cf1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf1.ParagraphFormat.LineSpacing = 1.0;
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
			cf1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(cf2);
			cf2.CharacterFormat.Bold = true;
			cf2.ParagraphFormat.SpaceBefore = 0.0;
			cf2.ParagraphFormat.SpaceAfter = 0.0;
			cf2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			cf2.ParagraphFormat.LineSpacing = 1.0;
			// The last-row rules keep the frame color and width 1.0. Side and inside edges are
			// cleared in the call after.
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
			cf2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			PrivovanSoft.Document.Tables.TableStyleFormat cf3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(cf3);
			cf3.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat cf4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(cf4);
			cf4.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat cf5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(cf5);
			cf5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// Odd column bands take -2107160 and clear their borders. Odd rows repeat both
			// settings.
			cf5.CellFormat.BackgroundColor = new Color(-2107160);
			PrivovanSoft.Document.Tables.TableStyleFormat cf6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(cf6);
			cf6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			cf6.CellFormat.BackgroundColor = new Color(-2107160);

			// Returns the fifth Accent variant with its six conditional formats.
			return style;
		}

		#endregion
	}
}
