/*
 * Builds fourteen table style templates as CompositeElement trees and returns each as a Binding,
 * taking only a DocumentModel whose page setup supplies the owner. Every builder runs the same
 * sequence: create the element, set its owner, configure the header, footer and footnote parts,
 * then create StyleBundle children for the row, column and banded regions, adding each to
 * GetChildren() before configuring it. Three layouts recur, and the footnote edge mask tells them
 * apart: Top | Bottom in three builders, Outside with corner bundles in seven, and All with a body
 * color in four. Within one layout, the builders differ only in the colors they pass.
 */
using System;

internal static partial class ChartTemplates
{
	/// <summary>
	/// Top-and-bottom edge layout with six region bundles. The edge color -8362846 is passed four
	/// times: to the footnote, first row, last row and last column. The banded color -2107160 is
	/// passed twice. Changing either color means editing every occurrence. CreateCharcoalStyle
	/// passes the same two values in the outside-edge layout.
	/// </summary>
	private static Binding CreateBlueStyle(DocumentModel document)
	{
		// The name argument comes from EmbeddedStrings with key -1351967348, the same key every
		// builder in this class passes.
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		// The owner is the page setup's Z result for ChartItemKind.BaseTable, cast to
		// CompositeElement. In every builder it is set right after construction and before any
		// part is configured.
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		// GetHeader().u gets Color.Black here. The four all-edge builders (CreateSoftBlueStyle,
		// CreatePlumStyle, CreateGreenTintStyle, CreateAmberStyle) make no header call at all.
		style.GetHeader().u(Color.Black);
		// The three footer calls pass 0.0, AlignmentMode.Center and 1.0, identically in all
		// fourteen builders.
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		// Z is called once with the int 1 and once with 0.0. The literal's type decides which
		// overload C# binds, so rewriting 1 as 1.0 or 0.0 as 0 can change the method that is
		// called.
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote edges use one combined mask, BorderFlag.Top | BorderFlag.Bottom, with
		// EdgeKind.Single, the accent color, 1.0 and 0.0. Left and Right are not passed in this
		// layout.
		style.GetFootnote().naw().u(BorderFlag.Top | BorderFlag.Bottom, EdgeKind.Single, new Color(-8362846), 1.0, 0.0);
		// Margins takes four double? values. Every builder passes 5.4, 0.0, 5.4, 0.0, each wrapped
		// as a non-null value.
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		// Each region bundle is constructed with its SeriesKind and added through GetChildren().Z,
		// then configured through the local variable. The adds follow a fixed order: first row,
		// last row, first column, last column, banded column, banded row.
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		// First row: Bottom gets a Single edge in the accent color. The next call gives Top
		// EdgeKind.None with Color.Empty and zeros. The two masks share no bit.
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, new Color(-8362846), 1.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		// Last row: GetContext().u is called first with true, then with the color -14726787. That
		// color is the same in all three top-and-bottom builders, whatever their accent.
		lastRow.GetContext().u(true);
		lastRow.GetContext().u(new Color(-14726787));
		// The last row's edges repeat the footnote's Top | Bottom mask and accent color.
		lastRow.TextStyle().ocd().u(BorderFlag.Top | BorderFlag.Bottom, EdgeKind.Single, new Color(-8362846), 1.0, 0.0);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		// The first column receives only GetContext().u(true), with no edge call.
		firstColumn.GetContext().u(true);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		// The last column gets the same context flag as the first column, plus Top | Bottom edges
		// in the accent.
		lastColumn.GetContext().u(true);
		lastColumn.TextStyle().ocd().u(BorderFlag.Top | BorderFlag.Bottom, EdgeKind.Single, new Color(-8362846), 1.0, 0.0);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		// The banded column and banded row both pass -2107160 to TextStyle().Z.
		bandedColumn.TextStyle().Z(new Color(-2107160));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().Z(new Color(-2107160));
		// style is declared as CompositeElement but returned as Binding. This compiles only
		// because a conversion from CompositeElement to Binding exists.
		return style;
	}

	/// <summary>
	/// Same body as CreateBlueStyle with two swaps: accent -11817786 replaces -8362846 in all four
	/// edge calls, and banded -2954511 replaces -2107160. CreateTealStyle passes this same pair in
	/// the outside-edge layout.
	/// </summary>
	private static Binding CreateSteelBlueStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetHeader().u(Color.Black);
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote edges in this builder's accent. The first-row, last-row and last-column edge
		// calls below must carry the same integer.
		style.GetFootnote().naw().u(BorderFlag.Top | BorderFlag.Bottom, EdgeKind.Single, new Color(-11817786), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, new Color(-11817786), 1.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.GetContext().u(true);
		// The last-row color -14726787 is unchanged from CreateBlueStyle; only the edge and banded
		// colors vary between these three builders.
		lastRow.GetContext().u(new Color(-14726787));
		lastRow.TextStyle().ocd().u(BorderFlag.Top | BorderFlag.Bottom, EdgeKind.Single, new Color(-11817786), 1.0, 0.0);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.GetContext().u(true);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.GetContext().u(true);
		lastColumn.TextStyle().ocd().u(BorderFlag.Top | BorderFlag.Bottom, EdgeKind.Single, new Color(-11817786), 1.0, 0.0);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		// Banded fill -2954511, also used for CreateTealStyle's banded regions.
		bandedColumn.TextStyle().Z(new Color(-2954511));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().Z(new Color(-2954511));
		return style;
	}

	/// <summary>
	/// Same body as CreateBlueStyle with accent -551354 and banded -138032. CreateSandStyle passes
	/// this pair in the outside-edge layout.
	/// </summary>
	private static Binding CreateOliveStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetHeader().u(Color.Black);
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Accent -551354 repeats on the first-row Bottom, last-row and last-column edge calls
		// below.
		style.GetFootnote().naw().u(BorderFlag.Top | BorderFlag.Bottom, EdgeKind.Single, new Color(-551354), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, new Color(-551354), 1.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.GetContext().u(true);
		lastRow.GetContext().u(new Color(-14726787));
		lastRow.TextStyle().ocd().u(BorderFlag.Top | BorderFlag.Bottom, EdgeKind.Single, new Color(-551354), 1.0, 0.0);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.GetContext().u(true);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.GetContext().u(true);
		lastColumn.TextStyle().ocd().u(BorderFlag.Top | BorderFlag.Bottom, EdgeKind.Single, new Color(-551354), 1.0, 0.0);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		// Both banded bundles pass -138032.
		bandedColumn.TextStyle().Z(new Color(-138032));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().Z(new Color(-138032));
		return style;
	}

	/// <summary>
	/// Outside-edge layout with Color.Black as the accent. The footnote uses BorderFlag.Outside,
	/// and eight bundles are added: the six region bundles plus TopRightCell and BottomRightCell.
	/// Each of the four edge regions sets one edge to Single and every other flag in BorderFlag.All
	/// to EdgeKind.None, then passes Color.White to TextStyle().Z. CreateMidnightStyle,
	/// CreateSlateStyle, CreateIndigoStyle, CreateCharcoalStyle, CreateTealStyle and
	/// CreateSandStyle repeat this body with other colors.
	/// </summary>
	private static Binding CreateDefaultDarkStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetHeader().u(Color.Black);
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// BorderFlag.Outside takes the place of the Top | Bottom mask the first three builders
		// use. The accent here is Color.Black rather than a Color built from an integer.
		style.GetFootnote().naw().u(BorderFlag.Outside, EdgeKind.Single, Color.Black, 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		// C(12.0) goes to the first row's context and to no other bundle in this layout.
		firstRow.GetContext().C(12.0);
		// The first row's Bottom edge gets 3.0 as its fourth argument, where the other edge calls
		// pass 1.0. The next call sets None on BorderFlag.All & ~BorderFlag.Bottom. For example,
		// if All held only Top, Bottom, Left and Right, that mask would be Top | Left | Right,
		// leaving Bottom to this call alone.
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, Color.Black, 3.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Bottom, EdgeKind.None, Color.Empty, 0.0, 0.0);
		// Color.White goes to TextStyle().Z on each of the four edge regions and on the top-right
		// cell.
		firstRow.TextStyle().Z(Color.White);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		// Last row: Top is Single with 1.0, and every other flag in All is set to None. The two
		// masks share no bits, as in the first row.
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, Color.Black, 1.0, 0.0);
		lastRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastRow.TextStyle().Z(Color.White);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		// The first column keeps only Right, and the last column below keeps only Left. Each
		// border region therefore ends up with one Single edge.
		firstColumn.TextStyle().ocd().u(BorderFlag.Right, EdgeKind.Single, Color.Black, 1.0, 0.0);
		firstColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Right, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstColumn.TextStyle().Z(Color.White);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.TextStyle().ocd().u(BorderFlag.Left, EdgeKind.Single, Color.Black, 1.0, 0.0);
		lastColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Left, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastColumn.TextStyle().Z(Color.White);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		// The banded column sets None on every flag except Top and Bottom, so this call leaves
		// those two untouched. The banded row below does the mirror image, sparing Left and Right.
		bandedColumn.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Top | BorderFlag.Bottom), EdgeKind.None, Color.Empty, 0.0, 0.0);
		// The banded fill -4144960 is also the value CreateSoftBlueStyle passes as its body color.
		bandedColumn.TextStyle().Z(new Color(-4144960));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Left | BorderFlag.Right), EdgeKind.None, Color.Empty, 0.0, 0.0);
		bandedRow.TextStyle().Z(new Color(-4144960));
		// TopRightCell receives only Color.White through TextStyle().Z, with no edge call.
		StyleBundle topRightCell = new StyleBundle(SeriesKind.TopRightCell);
		style.GetChildren().Z(topRightCell);
		topRightCell.TextStyle().Z(Color.White);
		// BottomRightCell makes one edge call, giving Top EdgeKind.None with Color.Empty and
		// zeros. It makes no TextStyle().Z call.
		StyleBundle bottomRightCell = new StyleBundle(SeriesKind.BottomRightCell);
		style.GetChildren().Z(bottomRightCell);
		bottomRightCell.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// CreateDefaultDarkStyle's body with Color.Black replaced by -11566659 in all five edge calls:
	/// footnote, first row, last row, first column and last column. The banded fill is -2891794,
	/// which CreatePlumStyle uses as its body color.
	/// </summary>
	private static Binding CreateMidnightStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetHeader().u(Color.Black);
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote Outside edges in the accent -11566659; the four region edge calls below repeat
		// it.
		style.GetFootnote().naw().u(BorderFlag.Outside, EdgeKind.Single, new Color(-11566659), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.GetContext().C(12.0);
		// As in every outside-edge builder, the first row's Bottom edge takes 3.0 while the other
		// edge calls take 1.0.
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, new Color(-11566659), 3.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Bottom, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstRow.TextStyle().Z(Color.White);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-11566659), 1.0, 0.0);
		lastRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastRow.TextStyle().Z(Color.White);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.TextStyle().ocd().u(BorderFlag.Right, EdgeKind.Single, new Color(-11566659), 1.0, 0.0);
		firstColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Right, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstColumn.TextStyle().Z(Color.White);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.TextStyle().ocd().u(BorderFlag.Left, EdgeKind.Single, new Color(-11566659), 1.0, 0.0);
		lastColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Left, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastColumn.TextStyle().Z(Color.White);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		bandedColumn.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Top | BorderFlag.Bottom), EdgeKind.None, Color.Empty, 0.0, 0.0);
		// Both banded bundles pass -2891794 to TextStyle().Z.
		bandedColumn.TextStyle().Z(new Color(-2891794));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Left | BorderFlag.Right), EdgeKind.None, Color.Empty, 0.0, 0.0);
		bandedRow.TextStyle().Z(new Color(-2891794));
		StyleBundle topRightCell = new StyleBundle(SeriesKind.TopRightCell);
		style.GetChildren().Z(topRightCell);
		topRightCell.TextStyle().Z(Color.White);
		StyleBundle bottomRightCell = new StyleBundle(SeriesKind.BottomRightCell);
		style.GetChildren().Z(bottomRightCell);
		bottomRightCell.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// Outside-edge layout with accent -4173747 in the five edge calls. The banded fill is
	/// -1059886, the value CreateGreenTintStyle uses for its body.
	/// </summary>
	private static Binding CreateSlateStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetHeader().u(Color.Black);
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote Outside edge in the accent. Any accent change must also reach the four region
		// edge calls below.
		style.GetFootnote().naw().u(BorderFlag.Outside, EdgeKind.Single, new Color(-4173747), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.GetContext().C(12.0);
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, new Color(-4173747), 3.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Bottom, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstRow.TextStyle().Z(Color.White);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-4173747), 1.0, 0.0);
		lastRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastRow.TextStyle().Z(Color.White);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.TextStyle().ocd().u(BorderFlag.Right, EdgeKind.Single, new Color(-4173747), 1.0, 0.0);
		firstColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Right, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstColumn.TextStyle().Z(Color.White);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.TextStyle().ocd().u(BorderFlag.Left, EdgeKind.Single, new Color(-4173747), 1.0, 0.0);
		lastColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Left, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastColumn.TextStyle().Z(Color.White);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		bandedColumn.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Top | BorderFlag.Bottom), EdgeKind.None, Color.Empty, 0.0, 0.0);
		// Banded fill -1059886, repeated for the banded row two calls later.
		bandedColumn.TextStyle().Z(new Color(-1059886));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Left | BorderFlag.Right), EdgeKind.None, Color.Empty, 0.0, 0.0);
		bandedRow.TextStyle().Z(new Color(-1059886));
		StyleBundle topRightCell = new StyleBundle(SeriesKind.TopRightCell);
		style.GetChildren().Z(topRightCell);
		topRightCell.TextStyle().Z(Color.White);
		StyleBundle bottomRightCell = new StyleBundle(SeriesKind.BottomRightCell);
		style.GetChildren().Z(bottomRightCell);
		bottomRightCell.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// Outside-edge layout with accent -6571175 in the five edge calls. The banded fill is
	/// -1642795, the value CreateAmberStyle passes as its body color.
	/// </summary>
	private static Binding CreateIndigoStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetHeader().u(Color.Black);
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote Outside edge in -6571175, matching the region edges below.
		style.GetFootnote().naw().u(BorderFlag.Outside, EdgeKind.Single, new Color(-6571175), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.GetContext().C(12.0);
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, new Color(-6571175), 3.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Bottom, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstRow.TextStyle().Z(Color.White);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-6571175), 1.0, 0.0);
		lastRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastRow.TextStyle().Z(Color.White);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.TextStyle().ocd().u(BorderFlag.Right, EdgeKind.Single, new Color(-6571175), 1.0, 0.0);
		firstColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Right, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstColumn.TextStyle().Z(Color.White);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.TextStyle().ocd().u(BorderFlag.Left, EdgeKind.Single, new Color(-6571175), 1.0, 0.0);
		lastColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Left, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastColumn.TextStyle().Z(Color.White);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		bandedColumn.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Top | BorderFlag.Bottom), EdgeKind.None, Color.Empty, 0.0, 0.0);
		// Banded column and banded row both pass -1642795.
		bandedColumn.TextStyle().Z(new Color(-1642795));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Left | BorderFlag.Right), EdgeKind.None, Color.Empty, 0.0, 0.0);
		bandedRow.TextStyle().Z(new Color(-1642795));
		StyleBundle topRightCell = new StyleBundle(SeriesKind.TopRightCell);
		style.GetChildren().Z(topRightCell);
		topRightCell.TextStyle().Z(Color.White);
		StyleBundle bottomRightCell = new StyleBundle(SeriesKind.BottomRightCell);
		style.GetChildren().Z(bottomRightCell);
		bottomRightCell.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// Outside-edge layout using CreateBlueStyle's color pair: accent -8362846 in the five edge
	/// calls and banded fill -2107160.
	/// </summary>
	private static Binding CreateCharcoalStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetHeader().u(Color.Black);
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote Outside edge in -8362846, the accent CreateBlueStyle uses for its Top | Bottom
		// edges.
		style.GetFootnote().naw().u(BorderFlag.Outside, EdgeKind.Single, new Color(-8362846), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.GetContext().C(12.0);
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, new Color(-8362846), 3.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Bottom, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstRow.TextStyle().Z(Color.White);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-8362846), 1.0, 0.0);
		lastRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastRow.TextStyle().Z(Color.White);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.TextStyle().ocd().u(BorderFlag.Right, EdgeKind.Single, new Color(-8362846), 1.0, 0.0);
		firstColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Right, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstColumn.TextStyle().Z(Color.White);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.TextStyle().ocd().u(BorderFlag.Left, EdgeKind.Single, new Color(-8362846), 1.0, 0.0);
		lastColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Left, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastColumn.TextStyle().Z(Color.White);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		bandedColumn.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Top | BorderFlag.Bottom), EdgeKind.None, Color.Empty, 0.0, 0.0);
		// Banded fill -2107160, also used in CreateBlueStyle.
		bandedColumn.TextStyle().Z(new Color(-2107160));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Left | BorderFlag.Right), EdgeKind.None, Color.Empty, 0.0, 0.0);
		bandedRow.TextStyle().Z(new Color(-2107160));
		StyleBundle topRightCell = new StyleBundle(SeriesKind.TopRightCell);
		style.GetChildren().Z(topRightCell);
		topRightCell.TextStyle().Z(Color.White);
		StyleBundle bottomRightCell = new StyleBundle(SeriesKind.BottomRightCell);
		style.GetChildren().Z(bottomRightCell);
		bottomRightCell.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// All-edge layout. It makes no header call and puts footnote edges on BorderFlag.All in
	/// -12566464. GetBody().Z gets -4144960, the four edge regions get GetContext().u(true), and
	/// the last row gets a Top edge with 2.25. The banded bundles pass -8355712. CreatePlumStyle,
	/// CreateGreenTintStyle and CreateAmberStyle repeat this body with other colors.
	/// </summary>
	private static Binding CreateSoftBlueStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		// Unlike the other two layouts, no GetHeader().u call comes before the footer settings.
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote edges cover BorderFlag.All in -12566464, the same value the last row's Top edge
		// uses below.
		style.GetFootnote().naw().u(BorderFlag.All, EdgeKind.Single, new Color(-12566464), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		// GetBody().Z is called only in the four all-edge builders; here it gets -4144960.
		style.GetBody().Z(new Color(-4144960));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		// Each edge region receives GetContext().u(true). The last row is the only region that
		// also gets an edge call.
		firstRow.GetContext().u(true);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.GetContext().u(true);
		// The last row's Top edge uses EdgeKind.Single, the footnote color and 2.25 as fourth
		// argument. No clearing call with EdgeKind.None follows, unlike the outside-edge layout.
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-12566464), 2.25, 0.0);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.GetContext().u(true);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.GetContext().u(true);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		// Banded fill -8355712 for both banded bundles.
		bandedColumn.TextStyle().Z(new Color(-8355712));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().Z(new Color(-8355712));
		return style;
	}

	/// <summary>
	/// Outside-edge layout using CreateSteelBlueStyle's color pair: accent -11817786 in the five
	/// edge calls and banded fill -2954511.
	/// </summary>
	private static Binding CreateTealStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetHeader().u(Color.Black);
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote Outside edge in -11817786, the accent CreateSteelBlueStyle uses for its Top |
		// Bottom edges.
		style.GetFootnote().naw().u(BorderFlag.Outside, EdgeKind.Single, new Color(-11817786), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.GetContext().C(12.0);
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, new Color(-11817786), 3.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Bottom, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstRow.TextStyle().Z(Color.White);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-11817786), 1.0, 0.0);
		lastRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastRow.TextStyle().Z(Color.White);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.TextStyle().ocd().u(BorderFlag.Right, EdgeKind.Single, new Color(-11817786), 1.0, 0.0);
		firstColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Right, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstColumn.TextStyle().Z(Color.White);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.TextStyle().ocd().u(BorderFlag.Left, EdgeKind.Single, new Color(-11817786), 1.0, 0.0);
		lastColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Left, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastColumn.TextStyle().Z(Color.White);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		bandedColumn.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Top | BorderFlag.Bottom), EdgeKind.None, Color.Empty, 0.0, 0.0);
		// Banded fill -2954511, repeated for the banded row two calls later.
		bandedColumn.TextStyle().Z(new Color(-2954511));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Left | BorderFlag.Right), EdgeKind.None, Color.Empty, 0.0, 0.0);
		bandedRow.TextStyle().Z(new Color(-2954511));
		StyleBundle topRightCell = new StyleBundle(SeriesKind.TopRightCell);
		style.GetChildren().Z(topRightCell);
		topRightCell.TextStyle().Z(Color.White);
		StyleBundle bottomRightCell = new StyleBundle(SeriesKind.BottomRightCell);
		style.GetChildren().Z(bottomRightCell);
		bottomRightCell.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// Outside-edge layout using CreateOliveStyle's color pair: accent -551354 in the five edge
	/// calls and banded fill -138032.
	/// </summary>
	private static Binding CreateSandStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetHeader().u(Color.Black);
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote Outside edge in -551354, matching the four region edge calls below.
		style.GetFootnote().naw().u(BorderFlag.Outside, EdgeKind.Single, new Color(-551354), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.GetContext().C(12.0);
		firstRow.TextStyle().ocd().u(BorderFlag.Bottom, EdgeKind.Single, new Color(-551354), 3.0, 0.0);
		firstRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Bottom, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstRow.TextStyle().Z(Color.White);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-551354), 1.0, 0.0);
		lastRow.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastRow.TextStyle().Z(Color.White);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.TextStyle().ocd().u(BorderFlag.Right, EdgeKind.Single, new Color(-551354), 1.0, 0.0);
		firstColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Right, EdgeKind.None, Color.Empty, 0.0, 0.0);
		firstColumn.TextStyle().Z(Color.White);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.TextStyle().ocd().u(BorderFlag.Left, EdgeKind.Single, new Color(-551354), 1.0, 0.0);
		lastColumn.TextStyle().ocd().u(BorderFlag.All & ~BorderFlag.Left, EdgeKind.None, Color.Empty, 0.0, 0.0);
		lastColumn.TextStyle().Z(Color.White);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		bandedColumn.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Top | BorderFlag.Bottom), EdgeKind.None, Color.Empty, 0.0, 0.0);
		// Banded column and banded row both pass -138032.
		bandedColumn.TextStyle().Z(new Color(-138032));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().ocd().u(BorderFlag.All & ~(BorderFlag.Left | BorderFlag.Right), EdgeKind.None, Color.Empty, 0.0, 0.0);
		bandedRow.TextStyle().Z(new Color(-138032));
		StyleBundle topRightCell = new StyleBundle(SeriesKind.TopRightCell);
		style.GetChildren().Z(topRightCell);
		topRightCell.TextStyle().Z(Color.White);
		StyleBundle bottomRightCell = new StyleBundle(SeriesKind.BottomRightCell);
		style.GetChildren().Z(bottomRightCell);
		bottomRightCell.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.None, Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// All-edge layout like CreateSoftBlueStyle. The edge color -8675123 goes on the footnote and
	/// on the last row's Top edge, with body -2891794 and banded fill -5783586.
	/// </summary>
	private static Binding CreatePlumStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote edges on BorderFlag.All in -8675123, the same value as the last-row Top edge
		// below.
		style.GetFootnote().naw().u(BorderFlag.All, EdgeKind.Single, new Color(-8675123), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		// Body color -2891794, the same integer CreateMidnightStyle passes as its banded fill.
		style.GetBody().Z(new Color(-2891794));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.GetContext().u(true);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.GetContext().u(true);
		// The last row's Top edge with 2.25, in the footnote's color.
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-8675123), 2.25, 0.0);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.GetContext().u(true);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.GetContext().u(true);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		// Both banded bundles pass -5783586.
		bandedColumn.TextStyle().Z(new Color(-5783586));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().Z(new Color(-5783586));
		return style;
	}

	/// <summary>
	/// All-edge layout like CreateSoftBlueStyle. The edge color -3179655 goes on the footnote and
	/// on the last row's Top edge, with body -1059886 and banded fill -2119770.
	/// </summary>
	private static Binding CreateGreenTintStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote edges on BorderFlag.All in -3179655, repeated on the last row's Top edge.
		style.GetFootnote().naw().u(BorderFlag.All, EdgeKind.Single, new Color(-3179655), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		// Body color -1059886, the same integer CreateSlateStyle passes as its banded fill.
		style.GetBody().Z(new Color(-1059886));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.GetContext().u(true);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.GetContext().u(true);
		// The last row's Top edge with 2.25, in the footnote's color.
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-3179655), 2.25, 0.0);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.GetContext().u(true);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.GetContext().u(true);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		// Both banded bundles pass -2119770.
		bandedColumn.TextStyle().Z(new Color(-2119770));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().Z(new Color(-2119770));
		return style;
	}

	/// <summary>
	/// All-edge layout like CreateSoftBlueStyle. The edge color -4993918 goes on the footnote and
	/// on the last row's Top edge, with body -1642795 and banded fill -3285588.
	/// </summary>
	private static Binding CreateAmberStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)document.GetPageSetup().Z(ChartItemKind.BaseTable));
		style.GetFooter().y(0.0);
		style.GetFooter().Z(AlignmentMode.Center);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Footnote edges on BorderFlag.All in -4993918, repeated on the last row's Top edge.
		style.GetFootnote().naw().u(BorderFlag.All, EdgeKind.Single, new Color(-4993918), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0)));
		// Body color -1642795, the same integer CreateIndigoStyle passes as its banded fill.
		style.GetBody().Z(new Color(-1642795));
		StyleBundle firstRow = new StyleBundle(SeriesKind.FirstRow);
		style.GetChildren().Z(firstRow);
		firstRow.GetContext().u(true);
		StyleBundle lastRow = new StyleBundle(SeriesKind.LastRow);
		style.GetChildren().Z(lastRow);
		lastRow.GetContext().u(true);
		// The last row's Top edge with 2.25, in the footnote's color.
		lastRow.TextStyle().ocd().u(BorderFlag.Top, EdgeKind.Single, new Color(-4993918), 2.25, 0.0);
		StyleBundle firstColumn = new StyleBundle(SeriesKind.FirstColumn);
		style.GetChildren().Z(firstColumn);
		firstColumn.GetContext().u(true);
		StyleBundle lastColumn = new StyleBundle(SeriesKind.LastColumn);
		style.GetChildren().Z(lastColumn);
		lastColumn.GetContext().u(true);
		StyleBundle bandedColumn = new StyleBundle(SeriesKind.BandedColumn);
		style.GetChildren().Z(bandedColumn);
		// Both banded bundles pass -3285588.
		bandedColumn.TextStyle().Z(new Color(-3285588));
		StyleBundle bandedRow = new StyleBundle(SeriesKind.BandedRow);
		style.GetChildren().Z(bandedRow);
		bandedRow.TextStyle().Z(new Color(-3285588));
		return style;
	}
}
