/*
 * Builds table style objects for two families: four MediumGrid3 accent variants and seven DarkList
 * variants. Each private static factory takes a DocumentModel and returns a new CompositeElement
 * as a Binding. Every factory follows the same sequence: create the element from one shared
 * embedded-string key, parent it to the document's NormalTable style, apply spacing, band and
 * margin settings, shade the body part, then add six StyleBundle children in a fixed order (first
 * row, last row, first column, last column, odd column band, odd row band). The methods share no
 * state and only read from the document. Within each family the variants differ only in their
 * color values.
 */
#nullable enable

internal static partial class ChartTemplates {


		/// <summary>
		/// Builds the Accent3 medium-grid style. It uses three colors: -1642795 for the body part,
		/// -6571175 for all four edge bundles, and -3285588 for both odd bands. The other three
		/// MediumGrid3 factories repeat this sequence with their own three values, so a structural
		/// change here must be made in all four.
		/// </summary>
		private static Binding CreateMediumGrid3Accent3(DocumentModel document)
		{
			// Every factory in this file passes this same key to EmbeddedStrings, so this argument
			// does not tell the variants apart.
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			// The owner is the document's NormalTable style, read through GetPageSetup. A null
			// document throws here. The explicit cast throws InvalidCastException unless that
			// style is a CompositeElement, so callers need a document whose NormalTable style has
			// that form.
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			// The footer part gets only spacing: zero space after and line spacing 1.0 under the
			// Multiple rule. The rule and the value are set as a pair, and a change to one should
			// be checked against the other.
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			// The footnote part holds the table-wide settings: row and column band sizes of 1, a
			// zero left indent, the outer and inner border sets, and cell margins.
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			// Outside lines use 1.0 and inside lines use 0.75 in the fourth argument. Both are
			// single and white. The two calls name different flag groups.
			style.GetFootnote().GetBorders().SetBorder(BorderFlag.Outside, EdgeKind.Single, Color.White, 1.0, 0.0);
			style.GetFootnote().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.Single, Color.White, 0.75, 0.0);
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// Body shading is one of the three colors in this method and differs from the values
			// set on the bundles below.
			style.GetBody().SetShading(new Color(-1642795));
			// Each edge bundle sets text attributes through GetContext and borders and shading
			// through TextStyle. Italic is set to false explicitly rather than left unset.
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.GetContext().SetItalic(false);
			firstRow.GetContext().SetColor(Color.White);
			// Left, top, right and the vertical inner lines get 1.0, the bottom gets 3.0, and the
			// horizontal inner lines are cleared with EdgeKind.None, Color.Empty and zero numbers.
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.InsideVertical, EdgeKind.Single, Color.White, 1.0, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 3.0, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.InsideHorizontal, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstRow.TextStyle().SetShading(new Color(-6571175));
			// The last row mirrors the first row. The 3.0 line moves from Bottom to Top, and
			// Bottom joins the 1.0 group.
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.GetContext().SetBold(true);
			lastRow.GetContext().SetItalic(false);
			lastRow.GetContext().SetColor(Color.White);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.InsideVertical, EdgeKind.Single, Color.White, 1.0, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 3.0, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.InsideHorizontal, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastRow.TextStyle().SetShading(new Color(-6571175));
			// The first column sets only Left (1.0), Right (3.0) and Inside (none). Top and Bottom
			// are left unset in this bundle.
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.GetContext().SetBold(true);
			firstColumn.GetContext().SetItalic(false);
			firstColumn.GetContext().SetColor(Color.White);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 1.0, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 3.0, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstColumn.TextStyle().SetShading(new Color(-6571175));
			// The last column sets Left to 3.0 and clears every other edge, including its outer
			// Right. The first column instead keeps a 1.0 outer Left.
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.GetContext().SetBold(true);
			lastColumn.GetContext().SetItalic(false);
			lastColumn.GetContext().SetColor(Color.White);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 3.0, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-6571175));
			// The odd column band keeps a 1.0 white outline and clears its inner lines. It gets no
			// text attributes, only borders and shading.
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.Outside, EdgeKind.Single, Color.White, 1.0, 0.0);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddColumnBand.TextStyle().SetShading(new Color(-3285588));
			// The odd row band sets every edge in one call with BorderFlag.All. Its shading value
			// matches the odd column band.
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.Single, Color.White, 1.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-3285588));
			// No caching is done; every call builds and returns a new element.
			return style;
		}


		/// <summary>
		/// Builds the Accent4 medium-grid style with the same sequence as Accent3. Its colors are
		/// -2107160 for the body, -8362846 for the edge bundles, and -4214320 for both odd bands.
		/// </summary>
		private static Binding CreateMediumGrid3Accent4(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			// This has the same owner lookup and cast as the other factories, so it carries the
			// same NormalTable requirement on the document.
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			style.GetFootnote().GetBorders().SetBorder(BorderFlag.Outside, EdgeKind.Single, Color.White, 1.0, 0.0);
			// The 0.75 inner and 1.0 outer footnote lines are identical in all four MediumGrid3
			// variants.
			style.GetFootnote().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.Single, Color.White, 0.75, 0.0);
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// Only this body value and the two bundle values below change relative to the Accent3
			// method.
			style.GetBody().SetShading(new Color(-2107160));
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.GetContext().SetItalic(false);
			firstRow.GetContext().SetColor(Color.White);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.InsideVertical, EdgeKind.Single, Color.White, 1.0, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 3.0, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.InsideHorizontal, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The value -8362846 is also the body shading of CreateDarkListAccent4, so the two
			// families share this color number.
			firstRow.TextStyle().SetShading(new Color(-8362846));
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.GetContext().SetBold(true);
			lastRow.GetContext().SetItalic(false);
			lastRow.GetContext().SetColor(Color.White);
			// Bottom and both sides get 1.0 and Top gets 3.0, matching the Accent3 last row.
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.InsideVertical, EdgeKind.Single, Color.White, 1.0, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 3.0, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.InsideHorizontal, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastRow.TextStyle().SetShading(new Color(-8362846));
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.GetContext().SetBold(true);
			firstColumn.GetContext().SetItalic(false);
			firstColumn.GetContext().SetColor(Color.White);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 1.0, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 3.0, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstColumn.TextStyle().SetShading(new Color(-8362846));
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.GetContext().SetBold(true);
			lastColumn.GetContext().SetItalic(false);
			lastColumn.GetContext().SetColor(Color.White);
			// As in every MediumGrid3 variant, the last column's only line is the 3.0 Left edge.
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 3.0, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-8362846));
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.Outside, EdgeKind.Single, Color.White, 1.0, 0.0);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The odd column and odd row bands both use -4214320. A change to one without the
			// other would make the two band directions differ.
			oddColumnBand.TextStyle().SetShading(new Color(-4214320));
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.Single, Color.White, 1.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-4214320));
			return style;
		}


		/// <summary>
		/// Builds the Accent5 medium-grid style with the shared MediumGrid3 sequence. Its colors
		/// are -2954511 for the body, -11817786 for the edge bundles, and -5909022 for the odd
		/// bands.
		/// </summary>
		private static Binding CreateMediumGrid3Accent5(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			style.GetFootnote().GetBorders().SetBorder(BorderFlag.Outside, EdgeKind.Single, Color.White, 1.0, 0.0);
			style.GetFootnote().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.Single, Color.White, 0.75, 0.0);
			// The cell margins (5.4, 0.0, 5.4, 0.0) are the same in every factory in this file, in
			// both families.
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// The body shading here is the only body value unique to this variant.
			style.GetBody().SetShading(new Color(-2954511));
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.GetContext().SetItalic(false);
			firstRow.GetContext().SetColor(Color.White);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.InsideVertical, EdgeKind.Single, Color.White, 1.0, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 3.0, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.InsideHorizontal, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The value -11817786 is reused as the body shading of CreateDarkListAccent5.
			firstRow.TextStyle().SetShading(new Color(-11817786));
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.GetContext().SetBold(true);
			lastRow.GetContext().SetItalic(false);
			lastRow.GetContext().SetColor(Color.White);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.InsideVertical, EdgeKind.Single, Color.White, 1.0, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 3.0, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.InsideHorizontal, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastRow.TextStyle().SetShading(new Color(-11817786));
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.GetContext().SetBold(true);
			firstColumn.GetContext().SetItalic(false);
			// Text in all four edge bundles is bold, non-italic and white in every MediumGrid3
			// variant.
			firstColumn.GetContext().SetColor(Color.White);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 1.0, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 3.0, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstColumn.TextStyle().SetShading(new Color(-11817786));
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.GetContext().SetBold(true);
			lastColumn.GetContext().SetItalic(false);
			lastColumn.GetContext().SetColor(Color.White);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 3.0, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-11817786));
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.Outside, EdgeKind.Single, Color.White, 1.0, 0.0);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// Both bands share -5909022, which differs from the edge color and from the body
			// color.
			oddColumnBand.TextStyle().SetShading(new Color(-5909022));
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.Single, Color.White, 1.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-5909022));
			return style;
		}


		/// <summary>
		/// Builds the Accent6 medium-grid style with the shared MediumGrid3 sequence. Its colors
		/// are -138032 for the body, -551354 for the edge bundles, and -275806 for the odd bands.
		/// </summary>
		private static Binding CreateMediumGrid3Accent6(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			style.GetFootnote().GetBorders().SetBorder(BorderFlag.Outside, EdgeKind.Single, Color.White, 1.0, 0.0);
			style.GetFootnote().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.Single, Color.White, 0.75, 0.0);
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// The body value applies to the whole body part; the bundles added below each set
			// their own shading.
			style.GetBody().SetShading(new Color(-138032));
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.GetContext().SetItalic(false);
			firstRow.GetContext().SetColor(Color.White);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.InsideVertical, EdgeKind.Single, Color.White, 1.0, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 3.0, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.InsideHorizontal, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The value -551354 is reused as the body shading of CreateDarkListAccent6.
			firstRow.TextStyle().SetShading(new Color(-551354));
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.GetContext().SetBold(true);
			lastRow.GetContext().SetItalic(false);
			lastRow.GetContext().SetColor(Color.White);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.InsideVertical, EdgeKind.Single, Color.White, 1.0, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 3.0, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.InsideHorizontal, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastRow.TextStyle().SetShading(new Color(-551354));
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.GetContext().SetBold(true);
			firstColumn.GetContext().SetItalic(false);
			firstColumn.GetContext().SetColor(Color.White);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 1.0, 0.0);
			// The first column's 3.0 line sits on Right, the side that faces the other columns,
			// and its Left stays at 1.0.
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 3.0, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstColumn.TextStyle().SetShading(new Color(-551354));
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.GetContext().SetBold(true);
			lastColumn.GetContext().SetItalic(false);
			lastColumn.GetContext().SetColor(Color.White);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 3.0, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-551354));
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.Outside, EdgeKind.Single, Color.White, 1.0, 0.0);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// Both band bundles take -275806, keeping row and column bands in step.
			oddColumnBand.TextStyle().SetShading(new Color(-275806));
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.Single, Color.White, 1.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-275806));
			// The result is returned through the Binding return type, like every other factory
			// here.
			return style;
		}


		/// <summary>
		/// Builds the plain DarkList style, where every shading value is Color.Black. This family
		/// differs from MediumGrid3 in four ways: the header part gets white text, the footnote
		/// part gets no borders, only the first row is bold, and each edge bundle draws a single
		/// 2.25 white rule while the bands clear all lines.
		/// </summary>
		private static Binding CreateDarkList(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			// Text color is set once on the header part rather than per bundle. No edge bundle in
			// this family sets a text color through GetContext.
			style.GetHeader().SetColor(Color.White);
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			// Unlike MediumGrid3, no SetBorder call is made on the footnote part in any DarkList
			// variant. Only band sizes, indent and margins are set.
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// The body shading is Black here, which is the same value the bands and edge bundles
			// use in this variant, so no shading contrast comes from this method.
			style.GetBody().SetShading(Color.Black);
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			// The first row is the only bundle whose GetContext is touched, and only bold is set.
			// Italic and color are left unset.
			firstRow.GetContext().SetBold(true);
			// The single 2.25 white rule under the first row is this bundle's only line. The next
			// call clears left, top, right and the inner lines.
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstRow.TextStyle().SetShading(Color.Black);
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			// The last row gets no bold. Its only line is a 2.25 rule on Top, and every other edge
			// is cleared.
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastRow.TextStyle().SetShading(Color.Black);
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			// The first column's only line is a 2.25 rule on Right. Left, Top, Bottom and Inside
			// are cleared in one call.
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstColumn.TextStyle().SetShading(Color.Black);
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			// The last column mirrors the first: a 2.25 rule on Left and all other edges cleared.
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(Color.Black);
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			// Both band bundles clear every edge with BorderFlag.All and EdgeKind.None, so bands
			// differ from the body by shading alone.
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddColumnBand.TextStyle().SetShading(Color.Black);
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddRowBand.TextStyle().SetShading(Color.Black);
			// The returned element holds six bundles in the shared order, as in every factory in
			// this file.
			return style;
		}


		/// <summary>
		/// Builds DarkListAccent1. The first row stays Black, the body is -11566659, the last row
		/// gets its own value -14401696, and the first column, last column and both bands share
		/// -13213807.
		/// </summary>
		private static Binding CreateDarkListAccent1(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			style.GetHeader().SetColor(Color.White);
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// The body value is distinct from every bundle value in this method.
			style.GetBody().SetShading(new Color(-11566659));
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// In every DarkList variant the first-row shading is Color.Black whatever the accent,
			// so only the other bundles carry accent values.
			firstRow.TextStyle().SetShading(Color.Black);
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The last row is the one bundle with a value used nowhere else in the method.
			lastRow.TextStyle().SetShading(new Color(-14401696));
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// This value is shared by four bundles: the first column, the last column and both
			// bands.
			firstColumn.TextStyle().SetShading(new Color(-13213807));
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-13213807));
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddColumnBand.TextStyle().SetShading(new Color(-13213807));
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-13213807));
			// Apart from colors this is the same sequence as CreateDarkList, so a structural
			// change must be made in all seven DarkList factories.
			return style;
		}


		/// <summary>
		/// Builds DarkListAccent2. Its colors are -4173747 for the body, -10345437 for the last
		/// row, and -7064012 for the first column, last column and both bands, with the first row
		/// kept Black.
		/// </summary>
		private static Binding CreateDarkListAccent2(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			style.GetHeader().SetColor(Color.White);
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// Only the body, last-row and shared bundle values change from DarkListAccent1.
			style.GetBody().SetShading(new Color(-4173747));
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstRow.TextStyle().SetShading(Color.Black);
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The last row gets its own value, following the DarkList pattern.
			lastRow.TextStyle().SetShading(new Color(-10345437));
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// This is the first of four uses of -7064012. All four must change together to keep
			// the bands and the side columns matched.
			firstColumn.TextStyle().SetShading(new Color(-7064012));
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-7064012));
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddColumnBand.TextStyle().SetShading(new Color(-7064012));
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-7064012));
			// The element is returned with the same six children in the same order as the other
			// factories.
			return style;
		}


		/// <summary>
		/// Builds DarkListAccent3. Its colors are -6571175 for the body, -11640536 for the last
		/// row, and -9006532 for the side columns and bands, with the first row Black.
		/// </summary>
		private static Binding CreateDarkListAccent3(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			style.GetHeader().SetColor(Color.White);
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// The value -6571175 is also the edge-bundle shading in CreateMediumGrid3Accent3.
			style.GetBody().SetShading(new Color(-6571175));
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstRow.TextStyle().SetShading(Color.Black);
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The last row's value appears only in this bundle.
			lastRow.TextStyle().SetShading(new Color(-11640536));
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The value -9006532 repeats on the first column, last column and both bands.
			firstColumn.TextStyle().SetShading(new Color(-9006532));
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-9006532));
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddColumnBand.TextStyle().SetShading(new Color(-9006532));
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-9006532));
			return style;
		}


		/// <summary>
		/// Builds DarkListAccent4. Its colors are -8362846 for the body, -12635823 for the last
		/// row, and -10532486 for the side columns and bands, with the first row Black.
		/// </summary>
		private static Binding CreateDarkListAccent4(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			style.GetHeader().SetColor(Color.White);
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// The value -8362846 is the same value CreateMediumGrid3Accent4 uses for its edge
			// bundles.
			style.GetBody().SetShading(new Color(-8362846));
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstRow.TextStyle().SetShading(Color.Black);
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The last row again takes its own value, distinct from the four shared bundles.
			lastRow.TextStyle().SetShading(new Color(-12635823));
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The value -10532486 is shared by the first column, last column and both bands.
			firstColumn.TextStyle().SetShading(new Color(-10532486));
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-10532486));
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddColumnBand.TextStyle().SetShading(new Color(-10532486));
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-10532486));
			return style;
		}


		/// <summary>
		/// Builds DarkListAccent5. Its colors are -11817786 for the body, -14657433 for the last
		/// row, and -13532005 for the side columns and bands, with the first row Black.
		/// </summary>
		private static Binding CreateDarkListAccent5(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			style.GetHeader().SetColor(Color.White);
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// The value -11817786 matches the edge-bundle shading of CreateMediumGrid3Accent5.
			style.GetBody().SetShading(new Color(-11817786));
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstRow.TextStyle().SetShading(Color.Black);
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// This value is used by the last row only.
			lastRow.TextStyle().SetShading(new Color(-14657433));
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The value -13532005 covers the first column, last column and both bands.
			firstColumn.TextStyle().SetShading(new Color(-13532005));
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-13532005));
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddColumnBand.TextStyle().SetShading(new Color(-13532005));
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-13532005));
			return style;
		}


		/// <summary>
		/// Builds DarkListAccent6. Its colors are -551354 for the body, -6863098 for the last row,
		/// and -1872886 for the side columns and bands, with the first row Black.
		/// </summary>
		private static Binding CreateDarkListAccent6(DocumentModel document)
		{
			CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
			style.SetOwner((CompositeElement)document.GetPageSetup().GetStyle(ChartItemKind.NormalTable));
			style.GetHeader().SetColor(Color.White);
			style.GetFooter().SetSpaceAfter(0.0);
			style.GetFooter().SetLineSpacingRule(AlignmentMode.Multiple);
			style.GetFooter().SetLineSpacing(1.0);
			style.GetFootnote().SetRowBandSize(1);
			style.GetFootnote().SetColumnBandSize(1);
			style.GetFootnote().SetLeftIndent(0.0);
			style.GetFootnote().SetCellMargins(new Margins(5.4, 0.0, 5.4, 0.0));
			// The value -551354 matches the edge-bundle shading of CreateMediumGrid3Accent6.
			style.GetBody().SetShading(new Color(-551354));
			StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
			style.GetChildren().Add(firstRow);
			firstRow.GetContext().SetBold(true);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Bottom, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Right | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			firstRow.TextStyle().SetShading(Color.Black);
			StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
			style.GetChildren().Add(lastRow);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Top, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastRow.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The last row's value differs from both the body and the shared bundle value.
			lastRow.TextStyle().SetShading(new Color(-6863098));
			StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
			style.GetChildren().Add(firstColumn);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Right, EdgeKind.Single, Color.White, 2.25, 0.0);
			firstColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left | BorderFlag.Top | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			// The value -1872886 is set on four bundles: the first column, last column and both
			// bands.
			firstColumn.TextStyle().SetShading(new Color(-1872886));
			StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
			style.GetChildren().Add(lastColumn);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Left, EdgeKind.Single, Color.White, 2.25, 0.0);
			lastColumn.TextStyle().GetBorders().SetBorder(BorderFlag.Top | BorderFlag.Right | BorderFlag.Bottom | BorderFlag.Inside, EdgeKind.None, Color.Empty, 0.0, 0.0);
			lastColumn.TextStyle().SetShading(new Color(-1872886));
			StyleBundle oddColumnBand = new StyleBundle(SeriesKind.OddColumnBand);
			style.GetChildren().Add(oddColumnBand);
			oddColumnBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddColumnBand.TextStyle().SetShading(new Color(-1872886));
			StyleBundle oddRowBand = new StyleBundle(SeriesKind.OddRowBand);
			style.GetChildren().Add(oddRowBand);
			oddRowBand.TextStyle().GetBorders().SetBorder(BorderFlag.All, EdgeKind.None, Color.Empty, 0.0, 0.0);
			oddRowBand.TextStyle().SetShading(new Color(-1872886));
			// Like every factory here, each call returns a separately built element, and the
			// document is only read.
			return style;
		}
	}
