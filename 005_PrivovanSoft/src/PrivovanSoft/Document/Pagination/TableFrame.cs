/*
 * Lays out one page fragment of a document table and draws it. Format computes grid column widths
 * once per table through ComputeTableWidthBegin and caches them on the table element. It then
 * places the fragment inline, aligned, or floating (using the text-wrapping registry and a
 * NeedRestart round trip), and formats row frames until one does not fit. Widths come from three
 * steps: ComputeMaxMinWidth collects point and percentage constraints, ComputeMaxMinWidthBegin
 * measures content on scratch rows, and SetColumns turns both into fractions and a scale factor.
 * Render draws repeated header rows and the rows, then RenderGrid rebuilds a border grid with
 * corner-merge flags and strokes every edge through RenderLine.
 */
namespace PrivovanSoft.Document.Pagination
{
	using System;
	using System.Collections.Generic;
	using Element = PrivovanSoft.Document.Element;
	using Tables = PrivovanSoft.Document.Tables;
	using Drawing = PrivovanSoft.Document.Drawing;
	using System.Linq;
	/// <summary>
	/// Represents the table inside a page.
	/// </summary>
	internal sealed class TableFrame : FramesContainer
	{
		/// <summary>
		/// Table element laid out by this fragment. ParentElement returns it, and Format reads and
		/// fills its CachedColumnWidths, so every fragment of the same table shares one set of
		/// column widths.
		/// </summary>
		PrivovanSoft.Document.Tables.Table tbl;
		/// <summary>
		/// Position kept for a floating table. Format copies it from the wrap item on the second
		/// pass and then shrinks Bounds to an empty rectangle in the text flow; Render copies it
		/// back into Bounds before drawing.
		/// </summary>
		public Drawing.Rectangle FloatingBounds;
		/// <summary>
		/// Direct table formatting with base formatting merged in, captured once in the
		/// constructor; later changes to the element's TableFormat are not seen by this frame.
		/// </summary>
		Tables.TableFormatData tableFormatData;
		/// <summary>
		/// Border grid indexed [row, grid column, slot]. Slots 0 to 3 hold the left, top, right and
		/// bottom edges after conflict resolution, and slots 4 to 7 are copied from the cell. Slots
		/// 6 and 7 are drawn as diagonals. RenderGrid sets this to null and rebuilds it on every
		/// call.
		/// </summary>
		SingleBorder[,,] borders4Dot2;
		SingleBorder[][,] borders4Dot3 = new SingleBorder[4][,];
		/// <summary>
		/// Corner flags indexed [corner row, corner column], one larger than the border grid in
		/// each direction. Each entry holds four flags from SearchDots for the arms meeting at that
		/// corner, in the order left, up, right, down. A set flag marks an arm that merges with the
		/// corner's dominant border.
		/// </summary>
		bool[,][] crosshairDots4Dot2;
		bool[,][] crosshairDots4Dot3 = new bool[2, 3][];

		/// <summary>
		/// Keeps the table element and resolves its format data at once, so the element must
		/// already carry its final TableFormat when the frame is created.
		/// </summary>
		public TableFrame(FramesContainer parent, Tables.Table element)
			: base(parent)
		{
			this.tbl = element;

			// Combine local and a base formatting to get a pure direct one.
			this.tableFormatData = element.TableFormat.GetInheritedData(true);
		}

		public override Element ParentElement
		{
			get { return tbl; }
		}

		/// <summary>
		/// Inherited table formatting resolved in the constructor; the table-level width, indent,
		/// padding and alignment rules in this class read this snapshot.
		/// </summary>
		public Tables.TableFormatData TableFormat
		{
			get { return this.tableFormatData; }
		}

		internal SingleBorder[,,] BordersMatrix
		{
			get { return borders4Dot2; }
			set { borders4Dot2 = value; }
		}

		internal SingleBorder[][,] BordersMatrix3
		{
			get { return borders4Dot3; }
			set { borders4Dot3 = value; }
		}

		internal bool[,][] CrosshairMatrix2
		{
			get { return crosshairDots4Dot3; }
			set { crosshairDots4Dot3 = value; }
		}

		internal bool[,][] CrosshairMatrix
		{
			get { return crosshairDots4Dot2; }
			set { crosshairDots4Dot2 = value; }
		}

		/// <summary>
		/// True when the document's compatibility mode is below 15. Several rules branch on it. In
		/// this mode, percentage widths ignore IndentFromLeft, the available width includes the
		/// first and last cell paddings, inline tables move left by the first cell's left padding,
		/// and right-aligned floating tables move right by the last cells' right padding.
		/// </summary>
		internal bool IsOldVersion
		{
			get
			{
				return  ParentElement.Document.Settings.CompatibilityMode < 15;
			}
		}

		#region Overrided methods

		/// <summary>
		/// Reports whether rows remain after this fragment. A table without rows never continues.
		/// The table does continue when the fragment holds no row yet, when the last row element
		/// has a following row, or when the last row frame itself continues. The last child is cast
		/// to a row element, so only row frames are expected as children.
		/// </summary>
		public override bool HasFollowFragment
		{
			get
			{
				if (tbl.Rows.Count == 0)
					return false;

				if (this.LastChild == null || ((Tables.TableRow)LastChild.ParentElement).NextSibling != null || this.LastChild.HasFollowFragment)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Clip padding is 3 on the left and right and 0 on top and bottom. When the table sits
		/// anywhere inside a table cell, the left side also gets the inherited left padding of this
		/// table's own first cell. For example, a first-cell left padding of 5.4 gives left 8.4 and
		/// right 3.
		/// </summary>
		public override Padding GetClipPadding()
		{
			Padding padding = new Padding(3, 0, 3, 0);

			if (this.Ancestors(false).Any(a => a is TableCellFrame))
			{
				PrivovanSoft.Document.Tables.TableCell cell = this.ParentElement.GetChildElements(true).FirstOrDefault(a => a is Tables.TableCell) as PrivovanSoft.Document.Tables.TableCell;
				if (cell != null)
					padding = new Padding(padding.Left + cell.CellFormat.GetInheritedData(true).Padding.Value.Left, 0, padding.Right, 0);
			}

			return padding;
		}

		#endregion

		#region Tables layouting



		/// <summary>
		/// Turns per-column base widths into fractions of the table width that sum to about 1, and
		/// returns through koef the factor from base-width total to table width. Callers pass, in
		/// order: the content widths as AllContetnMinWidths, the percentage fractions from
		/// ComputeMaxMinWidth as preferredmin, its point widths as foundExpandWidths, and then the
		/// minimum and preferred width arrays as preferred and minwidth. Percentage columns keep
		/// their fraction; the other columns share what remains by base width.
		/// </summary>
		private List<double> SetColumns(double[] AllContetnMinWidths, List<double> preferredmin, List<double> foundExpandWidths, double[] preferred, double[] minwidth, out double koef, double pagewidth)
		{
			int i, j, k;
			double found_expanded = 0;
			double sum_expanded_constants = 0;

			List<double> widths = new List<double>();
			List<double> normalWidthsPercent = new List<double>();
			double allConstantWidths = AllContetnMinWidths.Sum();

			double sumAutoFit = 1;

			double sumExpWidth = 0;

			// First pass. A percentage column lowers the free share sumAutoFit. If its percentage
			// is below its natural share of the base total, the table must be at least base
			// divided by percentage wide for that column to keep its base width. Other columns add
			// to sumExpWidth, and those without a point width also add to sum_expanded_constants.
			// Example: bases [100, 100] with column 0 at 0.25 give sumAutoFit 0.75 and a required
			// width of 100 / 0.25 = 400.
			for (i = 0; i < AllContetnMinWidths.Length; i++)
			{
				normalWidthsPercent.Add(AllContetnMinWidths[i] / allConstantWidths);

				if (preferredmin[i] != 0.0)
				{
					sumAutoFit -= preferredmin[i];
					if (preferredmin[i] < normalWidthsPercent[i])
						found_expanded = Math.Max(found_expanded, AllContetnMinWidths[i] / preferredmin[i]);
				}
				else
				{
					if (foundExpandWidths[i] == 0.0)
						sum_expanded_constants += AllContetnMinWidths[i];

					sumExpWidth += AllContetnMinWidths[i];
				}

			}

			// Guards against division by zero in the fraction and koef formulas below by using 1
			// in place of an empty total.
			if (sumExpWidth == 0)
				sumExpWidth = 1.0;

			if (allConstantWidths == 0.0)
				allConstantWidths = 1.0;

			// If the free share left by percentage columns is no larger than the other columns'
			// natural share, the table must widen until that share holds their base total:
			// sumExpWidth / sumAutoFit. The small epsilon lets values that are equal up to
			// rounding pass the test.
			if (sumAutoFit <= sumExpWidth / (AllContetnMinWidths.Sum()) + 0.0000001 && sumExpWidth != 0 && sumAutoFit != 0)
				found_expanded = Math.Max(found_expanded, (sumExpWidth / sumAutoFit));

			double IndentFromLlength = 0.0;

			// When some columns have neither a percentage nor a point width and the required width
			// is below the target pagewidth, the gap, scaled by the share not claimed by
			// percentages, becomes extra width for those free columns.
			if (sum_expanded_constants != 0 && found_expanded < pagewidth)
            {
				IndentFromLlength = (pagewidth - found_expanded) * (1 - preferredmin.Sum());
            }

			// From here the required width is at least pagewidth, so a positive base total times
			// koef never falls below the target.
			found_expanded = Math.Max(found_expanded, pagewidth);

			// Second pass assigns fractions. Percentage columns take their percentage. When there
			// is extra width, free columns share it in proportion to base, and point-width columns
			// take the rest of the free share minus the extra. Without extra width, every
			// non-percentage column gets sumAutoFit times its base share. In the running example
			// column 1 gets 0.75 and koef is 400 / 200 = 2.
			for (i = 0; i < AllContetnMinWidths.Length; i++)
			{
				if (preferredmin[i] != 0.0)
					widths.Add(preferredmin[i]);
				else if (foundExpandWidths[i] == 0.0 && IndentFromLlength > 0.0)
				{
					widths.Add((IndentFromLlength + AllContetnMinWidths[i]) / (pagewidth) * (AllContetnMinWidths[i] / sum_expanded_constants));
				}
				else if (foundExpandWidths[i] != 0.0 && IndentFromLlength > 0.0)
				{
					widths.Add((sumAutoFit - (IndentFromLlength) / pagewidth) * (AllContetnMinWidths[i] / sumExpWidth));
				}
				else
				{
					widths.Add(sumAutoFit * (AllContetnMinWidths[i] / sumExpWidth));
				}

			}
			koef = found_expanded / allConstantWidths;

			// If the fractions fall short of 1, the remainder is spread in proportion to each
			// eligible column's band: its preferred width minus its minimum width. Percentage
			// columns are eligible only when every column has a percentage. The 1e-8 term keeps a
			// band above zero when both widths are equal, so such columns still get a share; with
			// all-zero arrays the remainder is split evenly.
			if (widths.Sum() < 0.99999)
			{
				double forAdd = 1 - widths.Sum();
				List<double> band = new List<double>(AllContetnMinWidths);
				bool pr = preferredmin.Contains(0);

				for (j = 0; j < AllContetnMinWidths.Length; j++)
				{
					if (preferredmin[j] == 0)
						band[j] = (minwidth[j]) - (preferred[j]) + 0.00000001;
                    else if (!pr)
						band[j] = (minwidth[j]) - (preferred[j]) + 0.00000001;
					else band[j] = 0;
				}
				double bandsum = band.Sum();

				for (k = 0; k < AllContetnMinWidths.Length; k++)
				{
					if (band[k] != 0.0)
						widths[k] += ((band[k]) / bandsum) * forAdd;
				}
			}
			return widths;
		}

		/// <summary>
		/// True when the table has a point or percentage preferred width and the target width from
		/// PageWidthNew is below the available width from PreferredValue; Auto always gives false.
		/// Example: 300 points in a 450-wide text area gives true, 500 points gives false.
		/// ComputeTableWidthBegin uses it to decide how to treat minimum widths that reach the
		/// target.
		/// </summary>
		bool HasComplicated()
		{
			double preferred = PreferredValue();
			double pagewidth = PageWidthNew();

			switch (TableFormat.PreferredWidth.Value.Unit)
			{
				case Tables.TableWidthUnit.Point:
					if (preferred < pagewidth)
						return true;
					break;
				case Tables.TableWidthUnit.Percentage:
					if (preferred < pagewidth)
						return true;
					break;
				case Tables.TableWidthUnit.Auto:
					break;
			}
			return false;
		}

		/// <summary>
		/// Target table width taken from the table's preferred width. A point width is used as is,
		/// a percentage is taken of the available width from PreferredValue, and Auto gives 0,
		/// which callers read as no target. Example: 50 percent of 500 with IndentFromLeft 10 gives
		/// 240, or 250 in old compatibility mode.
		/// </summary>
		double PageWidthNew()
		{
			double preferred = PreferredValue();
			double IndentFromLeft = 0;

			switch (TableFormat.PreferredWidth.Value.Unit)
			{
				case Tables.TableWidthUnit.Point:

					IndentFromLeft = TableFormat.PreferredWidth.Value.Value;

					// A zero point width becomes 0.0001, so the pageWidth == 0 test in the
					// auto-fit branch of ComputeTableWidthBegin does not treat it as Auto. The
					// fixed-layout branch tests below 0.001 and still treats it as no target.
					if (IndentFromLeft == 0)
						IndentFromLeft = 0.0001;
					break;
				case Tables.TableWidthUnit.Percentage:

					if (IsOldVersion)
						IndentFromLeft = TableFormat.PreferredWidth.Value.Value / 100 * preferred;
					else IndentFromLeft = TableFormat.PreferredWidth.Value.Value / 100 * preferred - TableFormat.IndentFromLeft.Value;
					break;
				case Tables.TableWidthUnit.Auto:
					break;
			}
			return IndentFromLeft;
		}

		/// <summary>
		/// Получаяем ширину страницы
		/// </summary>
		double PreferredValue()
		{
			// Measures from the nearest TextBlock ancestor; First throws if there is none. Under a
			// section frame the narrowest of its child frames is used. Inside a table cell, the
			// cell's own left and right padding is removed from the cell width. In any other case
			// the text block's own width is used.
			TextBlock textBlock = (TextBlock)this.Ancestors(false).First(p => p is TextBlock);
			double width = 0;

			if (textBlock.Parent is SectionFrame)
				width = textBlock.Parent.ChildFrames.Min(f => f.Bounds.Width);
			else if (textBlock.Parent is Page)
				width = textBlock.Bounds.Width;
			else if (textBlock.Parent != null && textBlock.Parent is TableCellFrame)
			{
				Tables.TableCell parentCell = (Tables.TableCell)((TableCellFrame)textBlock.Parent).ParentElement;
				width = textBlock.Parent.Bounds.Width - (parentCell.CellFormat.Padding.Left + parentCell.CellFormat.Padding.Right);
			}
			else
				width = textBlock.Bounds.Width;

			// In old compatibility mode, adds back the inherited left padding of the first cell
			// found among the table's descendants and the right padding of the last cell in its
			// first row.
			if (IsOldVersion)
			{
				var cell = this.ParentElement.GetChildElements(true).FirstOrDefault(a => a is Tables.TableCell) as PrivovanSoft.Document.Tables.TableCell;
				PrivovanSoft.Document.Tables.TableCell cell2 = ((PrivovanSoft.Document.Tables.TableRow)this.ParentElement.GetChildElements(true).FirstOrDefault(a => a is Tables.TableRow)).GetChildElements(true).LastOrDefault(a => a is Tables.TableCell) as PrivovanSoft.Document.Tables.TableCell;
				if (cell != null)
					width = width + cell.CellFormat.GetInheritedData(true).Padding.Value.Left + cell2.CellFormat.GetInheritedData(true).Padding.Value.Right;
			}

			return width;
		}

		//Шаг 1.
		void ComputeMaxMinWidth(List<double> maxwidth, List<double> minwidth, List<bool> ready)
		{
			int i, j;
			Tables.TableCell cell;
			Tables.TableCellFormatData fc;
			List<int> cells = new List<int>();
			bool EndTable = true;
			List<bool> temprelay = new List<bool>();
			List<double> C = new List<double>();
			SingleBorder[] borders;

			int m, n, k, id = 0, l = 1;
			k = 0;
			double newmaxwidth, newminwidth, constmaxwidth = 0, sumc = 0;

			// minCellTextWidth is fixed from the table default here, before defCellPadding is
			// reused for each cell's own padding below.
			Padding defCellPadding = this.TableFormat.DefaultCellPadding.Value;
			double minCellTextWidth = defCellPadding.Left + defCellPadding.Right;

			// Repeats until a pass fixes no new column and l cannot grow further. l is the largest number of still-unfixed
			// columns a spanning cell may share its width among. It starts at 1, so single columns
			// get fixed first, and l grows only when a pass makes no progress.
			while (EndTable)
			{
				EndTable = false;
				for (i = 0; i < tbl.Rows.Count; i++)
				{
					PrivovanSoft.Document.Tables.TableRow row = tbl.Rows[i];
					// The grid position starts after the row's GridBefore skipped columns and
					// moves past each cell's span.
					id = row.RowFormat.GridBefore;
					for (j = 0; j < row.Cells.Count; j++)
					{
						cell = row.Cells[j];
						fc = cell.CellFormat.GetInheritedData(true);
						borders = cell.CellFormat.GetInheritedBorders(true);

						while (maxwidth.Count < id + cell.ColumnSpan + row.RowFormat.GridAfter)
						{
							maxwidth.Add(0);
							minwidth.Add(0);
							C.Add(0);
							ready.Add(false);
							temprelay.Add(true);
						}
						newmaxwidth = 0;
						newminwidth = 0;
						constmaxwidth = 0;
						sumc = 0;
						// myid ends as the last spanned column whose point width is still 0, or as
						// the span's last column; it is used only when every spanned column is
						// already fixed. constmaxwidth, sumc and newminwidth sum the point widths,
						// percentages and C values already present in the span, so a new
						// constraint only adds what is missing.
						int myid = id + cell.ColumnSpan - 1;
						cells.Clear();
						for (m = 0; m < cell.ColumnSpan; m++)
						{
							if (maxwidth[id + m] == 0)
								myid = id + m;
							else constmaxwidth += maxwidth[id + m];

							sumc += minwidth[id + m];
							newminwidth += C[id + m];

							if (ready[id + m] == false)
								cells.Add(id + m);

						}

						id += cell.ColumnSpan - 1;


						// A cell is applied only when its unfixed columns number no more than l,
						// so narrow spans settle first. Example: a 200-point cell whose column 0
						// is already fixed at 80 leaves one unfixed column, and column 1 becomes
						// (200 - 80 + 0) / 1 = 120. Over two unfixed columns the cell waits until
						// l reaches 2, and then each column gets 100.
						if (l >= cells.Count)
						{
							if (cells.Count == 0)
								cells.Add(myid);

							// Cell minimum from its edges: on each side, the larger of half the
							// rendered border (0 without a border) and the padding. Borders index
							// 2 is used as the right side and index 0 as the left, as in
							// SearchEqualColumnSpans.
							double PYA = borders[2].Style == BorderStyle.None ? 0 : borders[2].RenderedWidth * 0.5;
							defCellPadding = fc.Padding.Value;
							double PY1 = Math.Max(PYA, defCellPadding.Right);
							double PYA2 = borders[0].Style == BorderStyle.None ? 0 : borders[0].RenderedWidth * 0.5;
							defCellPadding = fc.Padding.Value;

							newmaxwidth = PY1 + Math.Max(PYA2, defCellPadding.Left);
							// Each unfixed column's C grows by an equal share of the gap between
							// the cell minimum and the C already summed over the span; without
							// auto-fit, one extra unit is added. Example: a single-column cell
							// with padding 5.4 on each side and no borders gives C = 10.8, or 11.8
							// without auto-fit.
							for (n = 0; n < cells.Count; n++)
							{
								if (TableFormat.AutomaticallyResizeToFitContents.Value == true)
									C[cells[n]] = Math.Max(C[cells[n]], (newmaxwidth - newminwidth + C[cells[n]]) / cells.Count);

								else
									C[cells[n]] = Math.Max(C[cells[n]], (1 + newmaxwidth - newminwidth + C[cells[n]]) / cells.Count);
							}

							// Point cells: each unfixed column gets an equal share of the width
							// not already covered by fixed columns, never less than its C, and
							// becomes ready. Any newly ready column makes the outer loop run
							// another pass.
							if (fc.PreferredWidth.Value.Unit == Tables.TableWidthUnit.Point)
							{
								for (k = 0; k < cells.Count; k++)
								{
									maxwidth[cells[k]] = Math.Max(maxwidth[cells[k]], ((fc.PreferredWidth.Value.Value - constmaxwidth + maxwidth[cells[k]]) / (cells.Count)));
									maxwidth[cells[k]] = Math.Max(maxwidth[cells[k]], C[cells[k]]);

									temprelay[cells[k]] = false;
									if (ready[cells[k]] == false)
									{
										ready[cells[k]] = true;
										EndTable = true;
									}
								}
							}
							// Percentage cells store their percentage as a fraction minus the
							// fractions already fixed in the span. Each unfixed column receives
							// that whole remainder; for example, 60 percent over a span already
							// holding 0.25 gives 0.35.
							if (fc.PreferredWidth.Value.Unit == Tables.TableWidthUnit.Percentage)
							{
								for (k = 0; k < cells.Count; k++)
								{
                                    minwidth[cells[k]] = Math.Max(minwidth[cells[k]], fc.PreferredWidth.Value.Value / 100 - sumc);

                                    temprelay[cells[k]] = false;
									if (ready[cells[k]] == false)
									{
										ready[cells[k]] = true;
										EndTable = true;
									}
								}
							}
						}

						id++;
					}
				}

				// When no column was fixed in a pass and some remain unfixed, spans with one more
				// unfixed column are allowed and the pass runs again. The loop stops when l
				// exceeds the column count, or when a pass fixes nothing and all columns are
				// ready.
				if (!ready.All(p => p == true) && !EndTable)
				{
					l++;
					EndTable = true;
				}

				if (l > (ready.Count))
					break;

				k++;
			}

			// Without auto-fit, columns that no point or percentage cell touched take the grid
			// column's preferred width, at least the default padding sum, as their point width.
			// Their ready flag stays false, so later steps still treat them as flexible.
			for (int t = 0; t < maxwidth.Count; t++)
			{
				if (TableFormat.AutomaticallyResizeToFitContents.Value == false && temprelay[t] == true)
				{
					maxwidth[t] = Math.Max(tbl.Columns.Count > t ? tbl.Columns[t].PreferredWidth : 0, minCellTextWidth);
				}
			}

		}

		//Шаг 2.
		void ComputeMaxMinWidthBegin(double[] minwidth, double[] preferredwidth, double[] widths, List<double> AllContetnMinWidths, FormatState state)
		{
			FormatState stater = state.Clone();

			int i = 0;

			stater.AutoFittingMode = true;
			stater.AllowHorizontalOverflow = true;
			stater.AllowVerticalOverflow = true;
			stater.AllowFloatings = false;
			stater.AllowNotes = false;
			stater.CurrentCollection = this.tbl.Rows;
			stater.CurrentElement = this.tbl.Rows.GetFirstElement();

			Padding defCellPadding = this.TableFormat.DefaultCellPadding.Value;
			double minCellTextWidth = defCellPadding.Left + defCellPadding.Right;

			// Starting weights for splitting spans: the step-one point width, but at least the
			// default padding sum and at least 1, so a span's weight sum PP is never zero.
			for (i = 0; i < AllContetnMinWidths.Count; i++)
			{
				widths[i] = Math.Max(Math.Max(AllContetnMinWidths[i], minCellTextWidth), 1);
			}

			while (stater.CurrentElement != null)
			{
				FrameBase rowCandidate = stater.CurrentElement.CreateFrame(this, stater);
				rowCandidate.Format(stater);
				TableRowFrame row = rowCandidate as TableRowFrame;

				// Cell positions follow the grid from GridBefore as in step one; the inner loop
				// below advances id by the cell's span.
				int id = ((PrivovanSoft.Document.Tables.TableRow)row.ParentElement).RowFormat.GridBefore;
				foreach (TableCellFrame frame in row.ChildFrames)
				{
					TableCellFrame cellFrame = frame as TableCellFrame;
					Tables.TableCell cellElement = (Tables.TableCell)cellFrame.ParentElement;
					Tables.TableCellFormatData fd = cellElement.CellFormat.GetInheritedData(true);
					defCellPadding = fd.Padding.Value;

					double sizeOfBorders = cellElement.CellFormat.Borders[SingleBorderType.Left].RenderedWidth * 0.5 + cellElement.CellFormat.Borders[SingleBorderType.Right].RenderedWidth * 0.5;

					double cellIndents = defCellPadding.Left + defCellPadding.Right + sizeOfBorders;
					double Cmax = 0;
					double Cmin = 0;

					double Min1 = 0;
					if (cellFrame.CellText.ChildFrames.Any())
					{
						Min1 = this.MinCellWidth(cellFrame.CellText);
						Cmin = Min1 + defCellPadding.Left + defCellPadding.Right;
						Cmax = cellIndents + MinCellWidth2(cellFrame.CellText);
					}

					double PP = 0;

					for (int n = 0; n < cellElement.ColumnSpan; n++)
					{
						PP = PP + widths[id + n];
					}

					// Spread by weight: columns 30 and 90 wide with a natural width of 240 get 60
					// and 180. Minimums are recorded only for single-column cells, so spanning
					// cells never raise a column minimum.
					for (int j = 0; j < cellElement.ColumnSpan; j++)
					{
						if (cellElement.ColumnSpan == 1)
							minwidth[id] = Math.Max(minwidth[id], Cmin * widths[id] / PP);

						preferredwidth[id] = Math.Max(preferredwidth[id], Cmax * widths[id] / PP);

						id++;
					}
				}
				stater.CurrentElement = stater.CurrentElement.NextSibling;
			}

			// Final merge: widths becomes the larger of point width and measured minimum.
			// Preferred widths are raised to at least the point width and the grid column's
			// preferred width from GiveMinColumnsWidth.
			double[] tempband = new double[AllContetnMinWidths.Count];
			this.GiveMinColumnsWidth(tempband);
			for (int yu = 0; yu < widths.Length; yu++)
			{
                widths[yu] = Math.Max(AllContetnMinWidths[yu], minwidth[yu]);
				preferredwidth[yu] = Math.Max(AllContetnMinWidths[yu], preferredwidth[yu]);
				preferredwidth[yu] = Math.Max(tempband[yu], preferredwidth[yu]);
			}

		}

		/// <summary>
		/// Fills the array with grid column preferred widths. Columns beyond the table's column
		/// definitions get the table's default left plus right cell padding.
		/// </summary>
		void GiveMinColumnsWidth(double[] minwidth)
		{
			double constWidth = (this.TableFormat.DefaultCellPadding.Value.Left + this.TableFormat.DefaultCellPadding.Value.Right);

			for (int t = 0; t < minwidth.Length; t++)
			{
				if (minwidth.Length > t)
				{
					if (tbl.Columns.Count > t)
					{
						minwidth[t] = tbl.Columns[t].PreferredWidth;
					}
					else minwidth[t] = constWidth;
				}
			}
		}

		/// <summary>
		/// Computes the per-grid-column widths that Format caches on the table element. Q is the
		/// available width, pageWidth the target from the preferred width (0 for Auto), and Q1 the
		/// sum of measured minimums. With auto-fit, content is measured and the table is fitted
		/// between the minimums and the target. Otherwise point widths and grid widths are scaled
		/// to the target through SetColumns.
		/// </summary>
		double[] ComputeTableWidthBegin(FormatState state)
		{

			List<double> AllConetentMaxWidths = new List<double>();
			List<double> AllContetnMinWidths = new List<double>();
			List<bool> ready = new List<bool>();
			double Q, Q1;
			double pageWidth;
			List<double> widths = new List<double>();
			bool HasComplicatedContent;
			double[] maxwidth;
			double[] minwidth;

			Padding defCellPadding = this.TableFormat.DefaultCellPadding.Value;
			double minCellTextWidth = defCellPadding.Left + defCellPadding.Right;

			// Step one fills point widths, percentage fractions and ready flags; the length of
			// these lists sets the column count of every array below.
			ComputeMaxMinWidth(AllConetentMaxWidths, AllContetnMinWidths, ready);

			pageWidth = PageWidthNew();
			Q = PreferredValue();

			HasComplicatedContent = HasComplicated();

			maxwidth = new double[AllConetentMaxWidths.Count];
			// maxwidth here holds grid column preferred widths and is read only by the
			// fixed-layout branch.
			this.GiveMinColumnsWidth(maxwidth);

			minwidth = new double[AllConetentMaxWidths.Count];

			double[] preferredwidth = new double[AllConetentMaxWidths.Count];

			//MAX и MIN
			if (this.TableFormat.AutomaticallyResizeToFitContents.Value == true)
			{
				double[] contentWidths = new double[AllConetentMaxWidths.Count];
				this.ComputeMaxMinWidthBegin(minwidth, preferredwidth, contentWidths, AllConetentMaxWidths, state);
				Q1 = minwidth.Sum();

				List<double> fin_koef = new List<double>();
				// contentWidths were filled by step two as max(point width, minimum). SetColumns
				// returns each column's fraction and koef, the factor that scales their sum to the
				// required table width.
				fin_koef = SetColumns(contentWidths, AllContetnMinWidths, AllConetentMaxWidths, minwidth, preferredwidth, out double koef, pageWidth);

				// No target width and content narrower than the available width Q. If even the
				// preferred widths fit, columns grow to their preferred widths and the fractions
				// follow. Otherwise the free space goes to unfixed columns in proportion to their
				// preferred widths. Example: Q 500, content [100, 100], preferred [300, 400], only
				// column 1 unfixed: column 1 grows by 300 to 400, giving fractions 0.2 and 0.8.
				if (pageWidth == 0 && contentWidths.Sum() < Q)
				{
					if (preferredwidth.Sum() < Q)
					{
						for (int i = 0; i < contentWidths.Length; i++)
							contentWidths[i] = Math.Max(contentWidths[i], preferredwidth[i]);

						if (contentWidths.Sum() < Q)
						{
							for (int i = 0; i < contentWidths.Length; i++)
								fin_koef[i] = contentWidths[i] / contentWidths.Sum();
						}
					}
					else
					{
						double freeSpace = Q - contentWidths.Sum();
						double flexibleSum = 0;
						for (int i = 0; i < contentWidths.Length; i++)
						{
							if (ready[i] == false)
								flexibleSum += preferredwidth[i];
						}
						for (int i = 0; i < contentWidths.Length; i++)
						{
							if (ready[i] == false)
								contentWidths[i] += freeSpace / flexibleSum * preferredwidth[i];
						}
						double newSum = contentWidths.Sum();
						for (int i = 0; i < contentWidths.Length; i++)
							fin_koef[i] = contentWidths[i] / newSum;
					}
				}

				// rightBoard is the width SetColumns asks for. Without a target it becomes the
				// target; with one, koef is raised so the content fills at least the target.
				double rightBoard = contentWidths.Sum() * koef;

				if (pageWidth == 0)
				{
					pageWidth = rightBoard;
				}
				else
				{
					if (koef < (pageWidth / contentWidths.Sum()))
						koef = pageWidth / contentWidths.Sum();
				}

				// The unit decides the final target. Auto uses rightBoard if it fits beside the
				// indent. Otherwise it uses the available width minus the indent, because
				// HasComplicated is always false for Auto.
				switch (this.TableFormat.PreferredWidth.Value.Unit)
				{
					case Tables.TableWidthUnit.Auto:
						if (rightBoard <= (Q - TableFormat.IndentFromLeft.Value))
							pageWidth = rightBoard;
						else
						if (!this.HasComplicated())
							pageWidth = Q - TableFormat.IndentFromLeft.Value;

						break;
					// Point, when minimums reach the target: a target below the available width is
					// replaced by Q1, and any other target is widened to at least the available
					// width minus the indent. When minimums stay below the target, Q1 is used if
					// it covers rightBoard and the point value does too; otherwise the point value
					// is used.
					case Tables.TableWidthUnit.Point:

						if (this.HasComplicated() == true && Q1 >= pageWidth)
							pageWidth = Q1;
						else if (this.HasComplicated() == false && Q1 >= pageWidth)
						{
							if (pageWidth < (Q - TableFormat.IndentFromLeft.Value))
								pageWidth = Q - TableFormat.IndentFromLeft.Value;
							break;
						}
						else
						{
							if (Q1 >= rightBoard)
							{
								if (this.TableFormat.PreferredWidth.Value.Value >= rightBoard)
								{
									pageWidth = Q1;
									break;
								}
							}

							pageWidth = this.TableFormat.PreferredWidth.Value.Value;
						}

						break;
					// Percentage: the base is the available width, minus the indent outside old
					// mode. When minimums cover the base, Q1 is used if the table is narrower than
					// available; otherwise the base stays. When minimums do not cover it, the
					// percentage of the base (with indent handling per mode) is used, unless Q1
					// covers rightBoard and that percentage width does too.
					case Tables.TableWidthUnit.Percentage:

						if (IsOldVersion)
							pageWidth = Q;
						else pageWidth = Q - TableFormat.IndentFromLeft.Value;


						if (this.HasComplicated() == true && Q1 >= pageWidth)
							pageWidth = Q1;
						else if (this.HasComplicated() == false && Q1 >= pageWidth)
						{
							break;
						}
						else
						{
							if (Q1 >= rightBoard)
							{
								if (((this.TableFormat.PreferredWidth.Value.Value / 100) * (pageWidth + TableFormat.IndentFromLeft) - TableFormat.IndentFromLeft) >= rightBoard)
								{
									pageWidth = Q1;
									break;
								}
							}

							if (IsOldVersion)
								pageWidth = (this.TableFormat.PreferredWidth.Value.Value / 100) * (pageWidth);
							else pageWidth = (this.TableFormat.PreferredWidth.Value.Value / 100) * (pageWidth + TableFormat.IndentFromLeft.Value) - TableFormat.IndentFromLeft.Value;
						}
						break;
				}

				// Early exits on the minimums: when they already reach the target, a table
				// narrower than available, or one whose minimums still fit inside Q, returns them
				// unchanged.
				if (this.HasComplicated() == true && Q1 >= pageWidth)
				{
					return minwidth.ToArray();
				}
				if (this.HasComplicated() == false && Q1 >= pageWidth && Q1 <= Q)
				{
					return minwidth.ToArray();
				}

				// Minimums above both the target and Q are scaled down to the target: [300, 300]
				// with target 500 become [250, 250].
				if (this.HasComplicated() == false && Q1 >= pageWidth)
				{
					double newK = pageWidth / Q1;
					for (int i = 0; i < minwidth.Length; i++)
					{
						minwidth[i] = minwidth[i] * newK;
					}
					return minwidth.ToArray();
				}

				// TempW holds each column's slack: its share of the expanded width minus its
				// minimum.
				List<double> TempW = new List<double>();
				double expandedWidth = contentWidths.Sum() * koef;

				for (int y = 0; y < contentWidths.Length; y++)
				{
					TempW.Add(fin_koef[y] * expandedWidth - minwidth[y]);
				}

				// The expanded width fits the target, so columns take their fractions of it.
				if (expandedWidth <= pageWidth)
				{
					for (int i = 0; i < contentWidths.Length; i++)
					{
						minwidth[i] = fin_koef[i] * expandedWidth;
					}
					return minwidth.ToArray();
				}

				// Too wide: each column keeps its minimum plus the same fraction of its slack,
				// chosen so the total equals the target. Example: expanded 600 at fractions [0.5,
				// 0.5], minimums [100, 200], target 450. The slack is [200, 100], the factor is
				// (450 - 300) / 300 = 0.5, and the widths are [200, 250].
				if (expandedWidth > pageWidth)
				{
					double shrink = (pageWidth - minwidth.Sum()) / TempW.Sum();
					for (int i = 0; i < contentWidths.Length; i++)
					{
						minwidth[i] = minwidth[i] + TempW[i] * shrink;
					}
					return minwidth.ToArray();
				}
			}
			else
			{
				// Fixed layout: unfixed columns take the grid preferred width, at least the
				// padding sum, and every weight is at least 1. The minimum and preferred arrays
				// are still all zero here, so any top-up in SetColumns is split evenly among
				// eligible columns.
				double[] tempwidths = new double[AllConetentMaxWidths.Count];
				for (int i = 0; i < AllConetentMaxWidths.Count; i++)
				{
					if (ready[i] == false)
						AllConetentMaxWidths[i] = Math.Max(maxwidth[i], minCellTextWidth);

					tempwidths[i] = Math.Max(AllConetentMaxWidths[i], 1);
				}
				List<double> fin_koef = new List<double>();
				double Rk;

				fin_koef = SetColumns(tempwidths, AllContetnMinWidths, AllConetentMaxWidths, minwidth, preferredwidth, out Rk, pageWidth);

				// No usable target: the table takes the width SetColumns asks for. If that exceeds
				// the available width Q, it falls back to Q, or to the plain weight sum when that
				// sum is itself wider than Q.
				if (pageWidth < 0.001)
				{
					pageWidth = tempwidths.Sum() * Rk;
					if (pageWidth > Q)
					{
						if (tempwidths.Sum() > Q)
							pageWidth = tempwidths.Sum();
						else
							pageWidth = Q;
					}
				}

				// Widths are fractions of the final width; for example, 0.25 and 0.75 of 400 give
				// 100 and 300.
				for (int i = 0; i < tempwidths.Length; i++)
				{
					widths.Add(fin_koef[i] * pageWidth);
				}

				return widths.ToArray();
			}

			// Reached only when expandedWidth is NaN, because both comparisons above are then
			// false; NaN widths become 0.
			for (int i = 0; i < minwidth.Length; i++)
			{
				if (double.IsNaN(minwidth[i]))
					minwidth[i] = 0;
			}
			return minwidth.ToArray();
		}

		/// <summary>
		/// Minimum width of content, found by recursing through containers. A cell frame adds its
		/// inherited left and right padding and half of each side border to its text. Nested row
		/// frames contribute the sum of their cells, and paragraphs their widest child frame. A
		/// nested table with a point preferred width returns that width at once, ignoring its
		/// siblings. Any other child yields the container's own width.
		/// </summary>
		double MinCellWidth(FramesContainer frameContainer)
		{
			double newminwidth = 0;

			if (frameContainer is TableCellFrame)
			{
				Tables.TableCellFormatData fd = ((Tables.TableCell)frameContainer.ParentElement).CellFormat.GetInheritedData(true);
				Tables.TableCell cell = (Tables.TableCell)frameContainer.ParentElement;

				newminwidth = fd.Padding.Value.Left + fd.Padding.Value.Right + cell.CellFormat.Borders[SingleBorderType.Left].RenderedWidth * 0.5 + cell.CellFormat.Borders[SingleBorderType.Right].RenderedWidth * 0.5 + this.MinCellWidth(((TableCellFrame)frameContainer).CellText);

				return newminwidth;
			}

			foreach (var item in frameContainer.ChildFrames)
			{
				if (item is TableRowFrame)
				{
					newminwidth = Math.Max(newminwidth, ((TableRowFrame)item).ChildFrames.Sum(k => MaxCellWidthTextFrame(k)));
				}
				else
				if (item is ParagraphFrame)
				{
					if (((ParagraphFrame)item).HasChildren == true)
						newminwidth = Math.Max(newminwidth, ((ParagraphFrame)item).ChildFrames.Max(g => g.Bounds.Width));
				}
				else
				if (item is FramesContainer)
				{
					if (item is TableFrame && ((TableFrame)item).TableFormat.PreferredWidth.HasValue)
						if (((TableFrame)item).TableFormat.PreferredWidth.Value.Unit == Tables.TableWidthUnit.Point)
							return ((TableFrame)item).TableFormat.PreferredWidth.Value.Value;

					newminwidth = Math.Max(newminwidth, MinCellWidth((FramesContainer)item));
				}
				else
					newminwidth = Math.Max(newminwidth, frameContainer.Bounds.Width);
			}
			return newminwidth;
		}

		/// <summary>
		/// Natural width, the counterpart of MinCellWidth, used for preferred widths. A cell with a
		/// point preferred width returns that value directly; otherwise padding and half borders
		/// are added to its text. Paragraphs contribute the sum of their child frame widths instead
		/// of the widest one, and nested tables get no special case.
		/// </summary>
		double MinCellWidth2(FramesContainer frameContainer)
		{
			double newminwidth = 0;

			if (frameContainer is TableCellFrame)
			{
				if (((Tables.TableCell)frameContainer.ParentElement).CellFormat.PreferredWidth.Unit == Tables.TableWidthUnit.Point)
					return ((Tables.TableCell)frameContainer.ParentElement).CellFormat.PreferredWidth.Value;

				Tables.TableCellFormatData fd = ((Tables.TableCell)frameContainer.ParentElement).CellFormat.GetInheritedData(true);
				Tables.TableCell cell = (Tables.TableCell)frameContainer.ParentElement;

				newminwidth = fd.Padding.Value.Left + fd.Padding.Value.Right + cell.CellFormat.Borders[SingleBorderType.Left].RenderedWidth * 0.5 + cell.CellFormat.Borders[SingleBorderType.Right].RenderedWidth * 0.5 + this.MinCellWidth2(((TableCellFrame)frameContainer).CellText);

				return newminwidth;
			}

			foreach (var item in frameContainer.ChildFrames)
			{
				if (item is TableRowFrame)
				{
					newminwidth = Math.Max(newminwidth, ((TableRowFrame)item).ChildFrames.Sum(k => MaxCellWidthTextFrame2(k)));
				}
				else
				if (item is ParagraphFrame)
				{
					newminwidth = Math.Max(newminwidth, ((ParagraphFrame)item).ChildFrames.Sum(g => g.Bounds.Width));
				}
				else
				if (item is FramesContainer)
				{
					newminwidth = Math.Max(newminwidth, MinCellWidth2((FramesContainer)item));
				}
				else
					newminwidth = Math.Max(newminwidth, frameContainer.Bounds.Width);
			}
			return newminwidth;
		}
		#endregion

		#region Auxilary methods

		/// <summary>
		/// Moves each cell's text block down for bottom or center alignment once rows have their
		/// heights. Top-aligned cells and cells continuing a vertical merge are skipped, so a
		/// merged block is aligned once against the merged height. Offsets are clamped at 0.
		/// Horizontal text measures along the cell height minus row paddings; other directions
		/// measure along the cell width minus a side indent.
		/// </summary>
		public void CalcVerticalAlign()
		{
			if (LastChild == null)
				return;

			foreach (TableRowFrame rowFrame in this.ChildFrames)
				foreach (TableCellFrame cellFrame in rowFrame.ChildFrames)
				{
					if (cellFrame.CellFormat.VerticalAlignment.Value == VerticalAlignment.Top)
						continue;

					//merge cells are aligned form the first to last cell only.
					if (cellFrame.VerticalMergeRootCell != null && cellFrame.VerticalMergeRootCell != cellFrame)
						continue;

					double X, Y, leftIndent, rightIndent;

					if (cellFrame.CellFormat.TextDirection.Value == TextDirection.LeftToRight)
					{
						// Merge root: measured against the merged rectangle and the bottom padding
						// of the row that is the parent of the frame GetBoundsVerticalMerge
						// returns. Bottom alignment places the text at height minus bottom padding
						// minus text height; center uses half of that.
						if (cellFrame.VerticalMergeRootCell != null)
						{
							Drawing.Rectangle rect;
							var p = ((TableRowFrame)cellFrame.GetBoundsVerticalMerge(out rect).Parent).PaddingTopBottom;

							X = cellFrame.CellText.Bounds.Left;

							double Y1 = 0;
							double Y2;

							if (cellFrame.VerticalMergeRootCell.CellFormat.VerticalAlignment.Value != VerticalAlignment.Center)
								Y2 = rect.Height - p.Bottom - cellFrame.CellText.Bounds.Height;
							else
								Y2 = ((rect.Height - p.Bottom - cellFrame.CellText.Bounds.Height) / 2);

							Y = Math.Max(Y1, Y2);



							cellFrame.CellText.Bounds = new Drawing.Rectangle(X, Y, cellFrame.CellText.Bounds.Width, cellFrame.CellText.Bounds.Height);
						}
						else
						{
							// Non-wrapping floating frames inside the text that overlap the cell
							// text area stretch the text block's height down to their bottom,
							// capped at the cell height, before the alignment offset is computed
							// from that height.
							var Y1_0 = cellFrame.CellText.Bounds.Top;

							foreach (FloatingFrame floatingFrame in cellFrame.CellText.GetChildFrames(true).Where(lastBlockInCell => lastBlockInCell is FloatingFrame))
								if (floatingFrame.HasWrapping == false && floatingFrame._floatingBounds.HasValue)
								{
									var relatedithFloating = cellFrame.GetRelativeBounds(a => a is CellText);

									if (floatingFrame._floatingBounds.Value.Right >= relatedithFloating.Left
										&& floatingFrame._floatingBounds.Value.Left <= relatedithFloating.Right
										&& floatingFrame._floatingBounds.Value.Top <= relatedithFloating.Bottom
										&& floatingFrame._floatingBounds.Value.Bottom >= relatedithFloating.Top)
									{
										double heigh = 0;
										heigh = floatingFrame._floatingBounds.Value.Bottom - relatedithFloating.Top;

										heigh = Math.Min(cellFrame.Bounds.Height, heigh);

										cellFrame.CellText.Bounds = new Drawing.Rectangle(
											cellFrame.CellText.Bounds.Left,
											cellFrame.CellText.Bounds.Top,
											cellFrame.CellText.Bounds.Width,
											heigh);
									}
								}


							X = cellFrame.CellText.Bounds.Left;
							var Y2_0 = 0.0;

							// Example: cell height 60, row paddings 2 and 2, text height 20.
							// Bottom alignment gives 60 - 2 - 20 = 38, and center gives 2 + (60 -
							// 2 - 2 - 20) / 2 = 20.
							if (cellFrame.CellFormat.VerticalAlignment.Value != VerticalAlignment.Center)
								Y2_0 = cellFrame.Bounds.Height - ((TableRowFrame)cellFrame.Parent).PaddingTopBottom.Bottom - cellFrame.CellText.Bounds.Height;
							else
								Y2_0 = ((TableRowFrame)cellFrame.Parent).PaddingTopBottom.Top + ((cellFrame.Bounds.Height - ((TableRowFrame)cellFrame.Parent).PaddingTopBottom.Bottom - ((TableRowFrame)cellFrame.Parent).PaddingTopBottom.Top - cellFrame.CellText.Bounds.Height) / 2);


							Y = Math.Max(0, Y2_0);

							cellFrame.CellText.Bounds = new Drawing.Rectangle(X, Y, cellFrame.CellText.Bounds.Width, cellFrame.CellText.Bounds.Height);

							// Non-wrapping floatings move down by the same offset as the text,
							// keeping their place relative to it.
							var offsetY = cellFrame.CellText.Bounds.Top - Y1_0;
							foreach (FloatingFrame floatingFrame in cellFrame.CellText.GetChildFrames(true).Where(p => p is FloatingFrame))
								if (!floatingFrame.HasWrapping)
								{
									var ff = floatingFrame;
									ff._floatingBounds = new Drawing.Rectangle(
										ff._floatingBounds.Value.Left,
										ff._floatingBounds.Value.Top + offsetY,
										ff._floatingBounds.Value.Width,
										ff._floatingBounds.Value.Height);
								}


							continue;
						}
					}
					else
					if (cellFrame.VerticalMergeRootCell != null && cellFrame.VerticalMergeRootCell == cellFrame.Parent)
					{
						Drawing.Rectangle rect;
						var p = ((TableRowFrame)cellFrame.GetBoundsVerticalMerge(out rect).Parent).PaddingTopBottom;

						if (cellFrame.CellFormat.TextDirection.Value != TextDirection.TopToBottom)
						{
							leftIndent = Math.Max(cellFrame.Borders[2].RenderedWidth * 0.5, cellFrame.CellFormat.Padding.Value.Right);
							rightIndent = 0;
						}
						else
						{
							leftIndent = 0;
							rightIndent = Math.Max(cellFrame.Borders[0].RenderedWidth * 0.5, cellFrame.CellFormat.Padding.Value.Left);
						}

						X = cellFrame.CellText.Bounds.Left;

						double Y1 = 0;
						double Y2;

						if (cellFrame.VerticalMergeRootCell.CellFormat.VerticalAlignment.Value != VerticalAlignment.Center)
							Y2 = cellFrame.Bounds.Width - leftIndent - rightIndent - cellFrame.CellText.Bounds.Height;
						else
							Y2 = ((cellFrame.Bounds.Width - leftIndent - rightIndent - cellFrame.CellText.Bounds.Height) / 2);


						Y = Math.Max(Y1, Y2);
						cellFrame.CellText.Bounds = new Drawing.Rectangle(X, Y, cellFrame.CellText.Bounds.Width, cellFrame.CellText.Bounds.Height);
					}
					else
					{
						if (cellFrame.CellFormat.TextDirection.Value != TextDirection.TopToBottom)
						{
							leftIndent = Math.Max(cellFrame.Borders[2].RenderedWidth * 0.5, cellFrame.CellFormat.Padding.Value.Right);
							rightIndent = 0;
						}
						else
						{
							leftIndent = 0;
							rightIndent = Math.Max(cellFrame.Borders[0].RenderedWidth * 0.5, cellFrame.CellFormat.Padding.Value.Left);
						}

						X = cellFrame.CellText.Bounds.Left;
						var Y2 = 0.0;

						if (cellFrame.CellFormat.VerticalAlignment.Value != VerticalAlignment.Center)
							Y2 = cellFrame.Bounds.Width - leftIndent - rightIndent - cellFrame.CellText.Bounds.Height;
						else
							Y2 = ((cellFrame.Bounds.Width - leftIndent - rightIndent - cellFrame.CellText.Bounds.Height) / 2);


						Y = Math.Max(0, Y2);

						cellFrame.CellText.Bounds = new Drawing.Rectangle(X, Y, cellFrame.CellText.Bounds.Width, cellFrame.CellText.Bounds.Height);
					}
				}
		}

		/// <summary>
		/// Делает дополнительное форматирование ячеек для значения TextDirection.TopToBottom.
		/// </summary>
		public void FormatTopToBottom(FormatState state)
		{
			if (LastChild == null)
				return;


			foreach (TableRowFrame rowFrame in this.ChildFrames)
				foreach (TableCellFrame cellFrame in rowFrame.ChildFrames.Where(p => ((TableCellFrame)p).CellFormat.TextDirection.Value == TextDirection.TopToBottom))
				{
					// Only unmerged cells and merge roots are reformatted; other cells in a
					// vertical merge are skipped.
					if (cellFrame.VerticalMergeRootCell != null && cellFrame != cellFrame.VerticalMergeRootCell)
						continue;


					// The cellFrame.CellText has wrong bounds. 
					// On this stage we have only horizontal bounds and have no the vertical ones yet.
					// Now we should format text inside and get true bounds.

					FormatState stateCopy = state.Clone();
					// The reformat runs on a cloned state with floatings off and this cell as the
					// current table cell.
					stateCopy.AllowFloatings = false;
					stateCopy.TableCell = cellFrame;

					// Before formatting, the text block's height is set to the room the text may
					// use. For a merge root this is the merged rectangle's height minus this row's
					// top padding and the ending row's bottom padding; otherwise it is the cell
					// height minus both paddings of its row.
					if (cellFrame.VerticalMergeRootCell != null && cellFrame == cellFrame.VerticalMergeRootCell)
					{
						// Scale...
						Drawing.Rectangle rect;
						var scale1 = ((TableRowFrame)cellFrame.GetBoundsVerticalMerge(out rect).Parent).PaddingTopBottom;
						var scale2 = ((TableRowFrame)cellFrame.Parent).PaddingTopBottom;
						cellFrame.CellText.Bounds = new Drawing.Rectangle(cellFrame.CellText.Bounds.Left, cellFrame.CellText.Bounds.Top, cellFrame.CellText.Bounds.Width, rect.Height - scale2.Top - scale1.Bottom);
					}
					else
					{
						// Scale...
						var scale = ((TableRowFrame)cellFrame.Parent).PaddingTopBottom;
						cellFrame.CellText.Bounds = new Drawing.Rectangle(cellFrame.CellText.Bounds.Left, cellFrame.CellText.Bounds.Top, cellFrame.CellText.Bounds.Width, cellFrame.Bounds.Height - scale.Top - scale.Bottom);
					}

					// This call changes cellText height...
					cellFrame.CellText.Format(stateCopy);
				}
		}
		public bool IsVisible
		{
			get
			{
				// True when any row frame is visible; every child is cast to a row frame.
				return ChildFrames.Cast<TableRowFrame>().Any(cr => cr.IsVisible);
			}
		}

		/// <summary>
		/// True when this fragment holds no row frames.
		/// </summary>
		public bool IsEmpty
		{
			get { return !HasChildren; }
		}

		/// <summary>
		/// The row frame drawn as repeated header at the top of this fragment, under the same rule
		/// Render uses: a later fragment of a non-floating table whose first row repeats on each
		/// page. Null otherwise.
		/// </summary>
		public TableRowFrame HeaderFrame
		{
			get
			{
				Tables.Table table = ParentElement as Tables.Table;
				if (table == null || table.Positioning.IsFloating || table.Rows.Count == 0 ||
					table.Rows[0].RowFormat.RepeatOnEachPage != true ||
					PreviousFragment == null || !((TableFrame)PreviousFragment).HasChildren)
					return null;
				// The header row is the first child of the first TableFrame that
				// FragmentsBefore(true) yields.
				return ((TableFrame)FragmentsBefore(true).FirstOrDefault(k => k is TableFrame)).FirstChild as TableRowFrame;
			}
		}
		#endregion

		#region FormatTable

		/// <summary>
		/// Lays out this fragment: computes and caches column widths if needed, places the
		/// fragment, then formats rows from where the previous fragment stopped. NeedRestart comes
		/// back when a row asks for it or when a floating table registers its wrap area. A fragment
		/// holding rows that could not all fit reports Done, and an invisible table reports
		/// DoneAndContinue.
		/// </summary>
		public override FormatResult Format(FormatState state)
		{
			FormatState stateCopy = state.Clone();

			// Widths are computed once per table and shared by all its fragments. In auto-fitting
			// mode, which ComputeMaxMinWidthBegin switches on for its scratch rows, nothing is
			// cached, and the fragment later takes its widest row as its width.
			if (tbl.CachedColumnWidths == null && !stateCopy.AutoFittingMode)
				tbl.CachedColumnWidths = ComputeTableWidthBegin(stateCopy);

			TextWrapItem wrapItem = null;

			double top;

			// A fragment starts below its previous sibling; floating tables overwrite top below.
			if (this.PreviousSibling != null)
				top = this.PreviousSibling.Bounds.Bottom;
			else top = 0;

			FormatResult result;
			double widthOfNext;
			double width;

			// Inline tables start at IndentFromLeft; the floating placement below overwrites left.
			double left = this.TableFormat.IndentFromLeft.Value;

			if (((PrivovanSoft.Document.Tables.Table)ParentElement).Positioning.IsFloating == true)
			{
				// A wrap entry for this table means this is a second pass. A rejected entry ends
				// formatting with OutOfBounds, and any other entry is marked Fixed.
				if (state.TextWrapping != null)
					if (state.TextWrapping.TryGetValue(tbl, out wrapItem))
						if (wrapItem.State == AnchorState.Rejected)
							return FormatResult.OutOfBounds;

				if (wrapItem != null)
					wrapItem.State = AnchorState.Fixed;

				// The ancestor text block is made taller for the row loop: by 5000 with several
				// text columns, or by the page's bottom margin on a single-column first pass.
				// After the loop, the same amount is taken back once under the same conditions, so
				// both places must change together.
				if (state.Section.PageSetup.TextColumns.Count > 1)
				{
					TextBlock parentframe = (TextBlock)this.Ancestors(false).First(p => p is TextBlock);
					parentframe.Bounds = new Drawing.Rectangle(parentframe.Bounds.Left, parentframe.Bounds.Top, parentframe.Bounds.Width, parentframe.Bounds.Height + 5000);

				}
				else if (wrapItem == null)
				{
					TextBlock parentframe = (TextBlock)this.Ancestors(false).First(p => p is TextBlock);
					parentframe.Bounds = new Drawing.Rectangle(parentframe.Bounds.Left, parentframe.Bounds.Top, parentframe.Bounds.Width, parentframe.Bounds.Height + state.Page.PageSetup.PageMargins.Bottom);
				}


				if (wrapItem == null)
				{
					double X;
					X = 0;

					// Horizontal placement for the first floating pass, skipped in auto-fitting
					// mode. Page-relative anchors cancel the parent's left offset so the value
					// counts from the page. Center and Right place the table within a reference
					// width X: the page width, or the parent width for column and margin anchors,
					// else 0. Example: a page 600 wide and a centered table 400 wide add (600 -
					// 400) / 2 = 100 to left.
					if (state.AutoFittingMode == false)
						switch (((Tables.Table)ParentElement).Positioning.HorizontalPosition.PositionType)
						{
							case HorizontalPositionType.Absolute:
								if (this.Parent is CellText)
								{
									left = (((Tables.Table)this.ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ? 0 : -this.Parent.Bounds.Left) + ((Tables.Table)ParentElement).Positioning.HorizontalPosition.Value;
								}
								else
								{
									left = (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ? (
	((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.Column ? 0 :
	0) : -this.Parent.GetRelativeBounds(a => a is CellText).Left) + ((Tables.Table)ParentElement).Positioning.HorizontalPosition.Value;
								}
								break;
							case HorizontalPositionType.Left:
							case HorizontalPositionType.Inside:
								if (Parent is CellText)
								{

									left = (((Tables.Table)ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ?
										0 :
										(0) - this.Parent.Bounds.Left);
								}
								else
								{
									left = (((Tables.Table)ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ?
									(((Tables.Table)ParentElement).Positioning.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.Column ?
										this.Parent.GetRelativeBounds(a => a is TableCellFrame).Left :
										0) :
										(0) - this.Parent.GetRelativeBounds(a => a is SectionFrame).Left);
								}
								break;
							case HorizontalPositionType.Center:
								if (this.Parent is CellText)
								{
									left = (((Tables.Table)this.ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ? (((Tables.Table)this.ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Column ? (((Tables.Table)this.ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Margin ? 0 : (this.GetRelativeBounds(a => a is SectionFrame).Left)) : (this.GetRelativeBounds(a => a is SectionFrame).Left)) : 0);
									X = (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ? (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Column ? (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Margin ? 0 : this.Parent.Bounds.Width) : this.Parent.Bounds.Width) : state.Page.Bounds.Width);
									left = left + (X - tbl.CachedColumnWidths.Sum()) / 2;
								}
								else
								{
									left = (((Tables.Table)ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ?
										(((Tables.Table)ParentElement).Positioning.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.Column ?
											0 :
										0) :
											0 - this.Parent.GetRelativeBounds(a => a is Page).Left);
									X = ((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ? (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Column ? (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Margin ? 0 : Parent.Bounds.Width) : Parent.Bounds.Width) : state.Page.Bounds.Width;
									left = left + (X - tbl.CachedColumnWidths.Sum()) / 2;
								}
								break;
							case HorizontalPositionType.Right:
							case HorizontalPositionType.Outside:
								if (this.Parent is CellText)
								{
									left = (((Tables.Table)this.ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ? (((Tables.Table)this.ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Column ? (((Tables.Table)this.ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Margin ? 0 : (this.GetRelativeBounds(a => a is SectionFrame).Left)) : (this.GetRelativeBounds(a => a is SectionFrame).Left)) : 0);
									X = ((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ? (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Column ? (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Margin ? 0 : this.Parent.Bounds.Width) : this.Parent.Bounds.Width) : state.Page.Bounds.Width - this.Parent.GetRelativeBounds(a => a is SectionFrame).Left;
									left = left + X - tbl.CachedColumnWidths.Sum();
								}
								else
								{
									left = (((Tables.Table)ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ?
										(((Tables.Table)ParentElement).Positioning.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.Column ?
											0 :
										0) :
											0 - this.Parent.GetRelativeBounds(a => a is Page).Left);
									X = ((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page ? (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Column ? (((Tables.Table)(this.ParentElement)).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Margin ? 0 : Parent.Bounds.Width) : Parent.Bounds.Width) : state.Page.Bounds.Width - this.Parent.GetRelativeBounds(a => a is SectionFrame).Left;
									left = left + X - tbl.CachedColumnWidths.Sum();

									// In old compatibility mode, a right-aligned table not
									// anchored to the page moves right by the smallest right
									// padding among the rows' last cells. An exception here is
									// caught and left keeps its value.
									try
									{
										if (IsOldVersion)
											if (((Tables.Table)ParentElement).Positioning.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page)
											{
												double constSum = double.MaxValue;
												foreach (var rows in ((Tables.Table)ParentElement).Rows)
													constSum = Math.Min(constSum, ((Tables.TableCell)rows.Cells.GetLastElement()).CellFormat.Padding.Right);

												left += constSum;
											}
									}
									catch { }


								}
								break;
						}

					// Vertical placement. Absolute adds the value to the previous sibling's bottom
					// for paragraph anchors and uses it as is otherwise. Top uses the value for
					// page anchors, and the frame's section-relative or page-relative top for
					// paragraph and margin anchors. Bottom and Center start below the previous
					// sibling plus the bottom margin and are moved after layout.
					switch (((Tables.Table)ParentElement).Positioning.VerticalPosition.PositionType)
					{
						case VerticalPositionType.Absolute:
							top = (((Tables.Table)ParentElement).Positioning.VerticalPosition.RelativeTo != VerticalPositionAnchor.Page ? (((Tables.Table)ParentElement).Positioning.VerticalPosition.RelativeTo != VerticalPositionAnchor.Paragraph ? (((Tables.Table)ParentElement).Positioning.VerticalPosition.RelativeTo != VerticalPositionAnchor.Paragraph ? ((Tables.Table)ParentElement).Positioning.VerticalPosition.Value : ((Tables.Table)ParentElement).Positioning.VerticalPosition.Value) : (this.PreviousSibling == null ? 0 : this.PreviousSibling.Bounds.Bottom) + ((Tables.Table)ParentElement).Positioning.VerticalPosition.Value) : ((Tables.Table)ParentElement).Positioning.VerticalPosition.Value);
							break;
						case VerticalPositionType.Top:
							top = (((Tables.Table)ParentElement).Positioning.VerticalPosition.RelativeTo != VerticalPositionAnchor.Page ? (((Tables.Table)ParentElement).Positioning.VerticalPosition.RelativeTo != VerticalPositionAnchor.Paragraph ? (((Tables.Table)ParentElement).Positioning.VerticalPosition.RelativeTo != VerticalPositionAnchor.Margin ? 0 : this.Parent.GetRelativeBounds(a => a is Page).Top) : (this.GetRelativeBounds(a => a is SectionFrame).Top)) : ((Tables.Table)ParentElement).Positioning.VerticalPosition.Value);
							break;
						case VerticalPositionType.Bottom:
						case VerticalPositionType.Center:
							top = this.PreviousSibling == null ? 0 : this.PreviousSibling.Bounds.Bottom + state.Page.PageSetup.PageMargins.Bottom;
							break;
						case VerticalPositionType.Inside:
							break;
						case VerticalPositionType.Outside:
							break;
					}

					// A continuation fragment with nothing before it on its page starts at the
					// top.
					if (PreviousSibling == null && PreviousFragment != null)
						top = 0;

				}
				else
				{
					// Second pass: the table starts at the stored floating origin, and its wrap
					// bounds are cleared until they are set again after layout.
					FloatingBounds = wrapItem.FloatingBounds;
					wrapItem.WrapBounds = default(Drawing.Rectangle);
					Bounds = new Drawing.Rectangle(wrapItem.FloatingBounds.Left, wrapItem.FloatingBounds.Top, 0, 0);
				}
			}

			if (wrapItem == null)
			{
				// In old compatibility mode, an inline table outside a cell text block moves left
				// by its first cell's left padding. A table nested inside a cell moves left by
				// that padding as well, so a table meeting both conditions moves twice.
				if (IsOldVersion)
				{
					if (!(Parent is CellText) && ((Tables.Table)ParentElement).Positioning.IsFloating == false)
					{
						Tables.TableCell cell = this.ParentElement.GetChildElements(true).FirstOrDefault(a => a is Tables.TableCell) as PrivovanSoft.Document.Tables.TableCell;
						if (cell != null)
							left = left - cell.CellFormat.GetInheritedData(true).Padding.Value.Left;
					}
				}


				widthOfNext = Parent.Bounds.Width;

				if (this.Ancestors(false).Any(a => a is TableCellFrame))
				{
					PrivovanSoft.Document.Tables.TableCell cell = this.ParentElement.GetChildElements(true).FirstOrDefault(a => a is Tables.TableCell) as PrivovanSoft.Document.Tables.TableCell;
					if (cell != null)
						left = left - cell.CellFormat.GetInheritedData(true).Padding.Value.Left;
				}

				Bounds = new Drawing.Rectangle(left, top, 0, 0);

				// Width is the sum of the cached column widths, or the parent width when none are
				// cached.
				if (tbl.CachedColumnWidths != null)
					Bounds = new Drawing.Rectangle(left, top + 0.01, tbl.CachedColumnWidths.Sum(), 0);
				else Bounds = new Drawing.Rectangle(left, top + 0.01, Parent.Bounds.Width, 0);

				if (state.TextWrapping != null)
					state.TextWrapping.WrapTable(this);
			}

			bool blockHeightRestored = false;

			// The row loop repeats only when the text-wrapping check returns true and the parent
			// holds other frames; every other path leaves after one pass.
			while (true)
			{

				// Formatting resumes after the last row already in this fragment: on the same row
				// element if that row continues, or else with the next row. An empty fragment
				// starts from the table's first row.
				FrameBase last = FindLastLower();
				if (last != null)
				{
					stateCopy.CurrentCollection = last.ParentElement.ParentCollection;
					stateCopy.CurrentElement = last.HasFollowFragment ? last.ParentElement : last.ParentElement.NextSibling;
				}
				else
				{
					stateCopy.CurrentCollection = tbl.Rows;
					stateCopy.CurrentElement = stateCopy.CurrentCollection.GetFirstElement();
				}

				result = FormatResult.DoneAndContinue;

				// Each row frame is added before it is formatted, so a row that fails can be
				// removed with TruncateBeforeSelf.
				while (stateCopy.CurrentElement != null)
				{
					FrameBase frame = stateCopy.CurrentElement.CreateFrame(this, stateCopy);

					this.AddChild(frame);

					result = frame.Format(stateCopy);

					if (result == FormatResult.NeedRestart)
						return FormatResult.NeedRestart;

					// A row that did not fit, or that returned Done while its format forbids
					// breaking across pages (unless single-paragraph mode is allowed), is
					// truncated. The new last row is then formatted again and the loop stops.
					if (result == FormatResult.OutOfBounds || (result == FormatResult.Done && !((Tables.TableRow)frame.ParentElement).RowFormat.AllowBreakAcrossPages && !stateCopy.AllowSingleParagraphMode))
					{
						frame.TruncateBeforeSelf();
						if (LastChild == null)
							break;
						stateCopy.CurrentElement = LastChild.ParentElement;
						LastChild.Format(stateCopy);
						break;
					}

					// Single-paragraph mode is cleared after the first row that is kept, so later
					// rows cannot use it.
					stateCopy.AllowSingleParagraphMode = false;
					stateCopy.SingleParagraphMode = false;

					// Done means the row continues in a later fragment; the last row is formatted
					// once more before stopping.
					if (result == FormatResult.Done)
					{
						if (LastChild == null)
							break;
						LastChild.Format(stateCopy);
						break;
					}

					stateCopy.CurrentElement = stateCopy.CurrentElement.NextSibling;
				}

				// Takes back the extra text-block height added before the loop, once per Format
				// call.
				if (((PrivovanSoft.Document.Tables.Table)ParentElement).Positioning.IsFloating == true && !blockHeightRestored)
				{
					blockHeightRestored = true;
					if (state.Section.PageSetup.TextColumns.Count > 1)
					{
						TextBlock parentframe = (TextBlock)this.Ancestors(false).First(p => p is TextBlock);
						parentframe.Bounds = new Drawing.Rectangle(parentframe.Bounds.Left, parentframe.Bounds.Top, parentframe.Bounds.Width, parentframe.Bounds.Height - 5000);
					}
					else if (wrapItem == null)
					{
						TextBlock parentframe = (TextBlock)this.Ancestors(false).First(p => p is TextBlock);
						parentframe.Bounds = new Drawing.Rectangle(parentframe.Bounds.Left, parentframe.Bounds.Top, parentframe.Bounds.Width,
							parentframe.Bounds.Height - state.Page.PageSetup.PageMargins.Bottom);
					}
				}

				// The Left value of the last row's PaddingTopBottom is added below the rows in the
				// frame height.
				double bottomIndent = 0;
				if (this.LastChild != null)
					bottomIndent = ((TableRowFrame)this.LastChild).PaddingTopBottom.Left;

				Drawing.Rectangle childBounds = GetChildBounds();

				// Without cached widths the frame keeps its first size, and no alignment or
				// wrapping is tried.
				if (tbl.CachedColumnWidths == null)
					break;

				// Non-left alignment: X is the free space in the reference width, halved for
				// center. Example: reference 500 and columns 400 give X 50 when centered and 100
				// when right-aligned. Inside a shape, the reference is the shape's width minus its
				// left and right distance from text.
				if (this.TableFormat.Alignment.Value != HorizontalAlignment.Left)
				{
					TextBlock textBlock = (TextBlock)this.Ancestors(false).First(p => p is TextBlock);

					if (textBlock.Parent is SectionFrame)
						width = textBlock.Parent.ChildFrames.Min(f => f.Bounds.Width);
					else
					if (textBlock.Parent is Page)
						width = ((Page)textBlock.Parent).TextBounds.Width;
					else
					if (textBlock.Parent == null)
					{
						width = tbl.CachedColumnWidths.Sum();

						if (this.ParentElement.Parent is Drawing.Shape)
						{
							width = ((Drawing.Shape)this.ParentElement.Parent).Layout.Size.Width;
							if (((Drawing.Shape)this.ParentElement.Parent).Layout is Drawing.FloatingLayout)
								width = width - ((Drawing.FloatingLayout)((Drawing.Shape)this.ParentElement.Parent).Layout).DistanceFromText.Left - ((Drawing.FloatingLayout)((Drawing.Shape)this.ParentElement.Parent).Layout).DistanceFromText.Right;
						}
					}
					else
						width = textBlock.Bounds.Width;

					double X = width - tbl.CachedColumnWidths.Sum();

					if (this.TableFormat.Alignment.Value != HorizontalAlignment.Right)
						X = X / 2;

					Bounds = new Drawing.Rectangle(X, Bounds.Top, childBounds.Width, childBounds.Bottom + bottomIndent);
				}
				else Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, childBounds.Width, childBounds.Bottom + bottomIndent);

				// If wrapping reports a move and the parent holds other frames, TruncateBeforeSelf
				// is called on the first row and the loop lays the rows out again. Otherwise the
				// layout is final.
				if (state.TextWrapping != null && state.TextWrapping.WrapTable(this) == true)
				{
					if (FirstChild != null && (Parent.ChildFrames.Count() > 1))
						FirstChild.TruncateBeforeSelf();
					else break;
				}
				else break;

			}

			// Top-to-bottom cells are reformatted before vertical alignment, because that reformat
			// changes the text heights that CalcVerticalAlign reads.
			if (tbl.CachedColumnWidths != null)
			{
				FormatTopToBottom(stateCopy);

				CalcVerticalAlign();
			}
			else
				Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top,
					ChildFrames.Max(a => a.Bounds.Width),
					Bounds.Height);


			// A table whose rows are all invisible gives up its space: its bounds are cleared, the
			// frame is truncated, and DoneAndContinue is returned.
			if (IsVisible == false && HasChildren && result != FormatResult.OutOfBounds)
			{
				Bounds = default(Drawing.Rectangle);
				this.TruncateBeforeSelf();
				return FormatResult.DoneAndContinue;
			}

			// A fragment that holds some rows reports Done even if a later row did not fit.
			if (result == FormatResult.OutOfBounds && HasChildren)
				result = FormatResult.Done;

			// First floating pass: the final rectangle is stored as a wrap item and NeedRestart is
			// returned. When layout runs again, this method finds the item and takes the
			// second-pass branch.
			if (((PrivovanSoft.Document.Tables.Table)ParentElement).Positioning.IsFloating == true)
				if (state.AutoFittingMode == false)
				{
					if (state.TextWrapping != null && wrapItem == null)
					{
						// With several text columns, the table moves up to keep its bottom within
						// the page height minus the top margin, but not above minus the top
						// margin.
						if (state.Section.PageSetup.TextColumns.Count > 1)
						{
							double newBottom = state.Page.PageSetup.PageHeight - state.Page.Margins.Top;
							if ((Bounds.Top + Bounds.Height) > newBottom)
								Bounds = new Drawing.Rectangle(Bounds.Left, Math.Max(-state.Page.Margins.Top, newBottom - Bounds.Height), Bounds.Width, Bounds.Height);
							else Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height);
						}

						if (this.PreviousFragment == null)
						{
							// Bottom and Center anchors on the first fragment are resolved now
							// that the height is known. Center removes the top margin and halves
							// the result; when rows remain for another fragment, it returns
							// OutOfBounds instead.
							if (((Tables.Table)ParentElement).Positioning.VerticalPosition.PositionType == VerticalPositionType.Bottom ||
								((Tables.Table)ParentElement).Positioning.VerticalPosition.PositionType == VerticalPositionType.Center)
							{
								Drawing.Rectangle rel = GetRelativeBounds(a => a is SectionFrame);
								Drawing.Rectangle aD1 = this.Ancestors(false).First(p => p is Page).Bounds;

								double newTop1 = rel.Top;
								if (((Tables.Table)ParentElement).Positioning.VerticalPosition.RelativeTo == VerticalPositionAnchor.Page)
									newTop1 = state.Page.PageSetup.PageHeight - rel.Height - state.Page.PageSetup.PageMargins.Top;

								if (((Tables.Table)ParentElement).Positioning.VerticalPosition.RelativeTo == VerticalPositionAnchor.Margin)
									newTop1 = state.Page.PageSetup.PageHeight - state.Page.PageSetup.PageMargins.Bottom - state.Page.PageSetup.PageMargins.Top - Bounds.Bottom;

								if (((Tables.Table)ParentElement).Positioning.VerticalPosition.PositionType == VerticalPositionType.Center)
								{
									newTop1 = (newTop1 - state.Page.PageSetup.PageMargins.Top) / 2;
									if (result == FormatResult.Done)
										return FormatResult.OutOfBounds;
								}

								Bounds = new Drawing.Rectangle(Bounds.Left, newTop1, Bounds.Width, Bounds.Height);
							}
						}

						var tw = new TextWrapItem();
						tw.FloatingBounds = Bounds;
						tw.WrapBounds = GetRelativeBounds(a => a is SectionFrame);

						state.TextWrapping.Add(tbl, tw);

						return FormatResult.NeedRestart;
					}
					else
						if (state.TextWrapping != null && wrapItem != null)
					{
						// Second floating pass: wrap bounds are recorded and the frame collapses
						// to an empty rectangle below the previous sibling, so it takes no room in
						// the flow. Render later restores FloatingBounds.
						Bounds = this.FloatingBounds;
						wrapItem.WrapBounds = GetRelativeBounds(a => a is TableCellFrame || a is TableFrame || a is SectionFrame);
						double newTop = 0;
						if (this.PreviousSibling != null)
							newTop = PreviousSibling.Bounds.Bottom;
						Bounds = new Drawing.Rectangle(0, newTop, 0, 0);
					}
				}


			return result;
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Draws a floating table at its section-relative bounds and translates into the frame. On
		/// continuation fragments it draws the repeated header rows first, then the rows through
		/// the base class, and the border grid last, over the rows.
		/// </summary>
		public override void Render(IRenderer renderer, RenderState state, Drawing.Matrix matrix)
		{
			if (tbl.Positioning.IsFloating == true)
			{
				Bounds = this.FloatingBounds;
				if (this.Parent is CellText)
					Bounds = this.GetRelativeBounds(e => e is SectionFrame);
				else
					Bounds = this.GetRelativeBounds(e => e is SectionFrame);
			}

			matrix = matrix.Clone();
			matrix.Translate(Bounds.Left, Bounds.Top);

			if (tbl.Positioning.IsFloating == false)
			{
				if (((Tables.Table)ParentElement).Rows.Count > 0)
				{
					if (((Tables.Table)ParentElement).Rows[0].RowFormat.RepeatOnEachPage == true && this.PreviousFragment != null)
						if (((TableFrame)this.PreviousFragment).HasChildren == true)
						{
							Tables.TableRow row1 = ((Tables.Table)ParentElement).Rows[0] as Tables.TableRow;

							TableRowFrame row = ((TableFrame)FragmentsBefore(true).FirstOrDefault(k => k is TableFrame)).FirstChild as TableRowFrame;

							// The header loop runs while i is below count (the rows reached by row
							// spans of earlier header rows) or while row i is marked to repeat.
							// Example: row 0 repeats and has a cell with RowSpan 2, so count
							// becomes 2 and row 1 is drawn too, even if it is not marked.
							int count = 1, i = 0;
							while (i < count || ((Tables.Table)ParentElement).Rows[i].RowFormat.RepeatOnEachPage == true)
							{
								row1 = ((Tables.Table)ParentElement).Rows[i] as Tables.TableRow;
								count = Math.Max(count, (i + row1.Cells.Max(q => q.RowSpan)));
								row.Render(renderer, state, matrix);
								row = row.NextSibling as TableRowFrame;
								if (row == null)
									break;
								i++;
							}
						}
				}
			}

			base.Render(renderer, state, matrix);

			RenderGrid(renderer, matrix);
		}

		/// <summary>
		/// Builds a per-fragment border grid on each call, and then draws
		/// every cell edge from it. Each vertical and horizontal edge is drawn by exactly one cell,
		/// so shared edges are not doubled.
		/// </summary>
		private void RenderGrid(IRenderer renderer, Drawing.Matrix matrix)
		{
			int i = 0;

			this.BordersMatrix = null;

			if (this.BordersMatrix == null)
			{
				// countRows counts the header rows taken from the first fragment, by the same rule
				// as Render; they occupy the first grid rows.
				int countRows = 0;

				if (tbl.Positioning.IsFloating == false)
				{
					if (((Tables.Table)ParentElement).Rows.Count > 0)
					{
						if (((Tables.Table)ParentElement).Rows[0].RowFormat.RepeatOnEachPage == true && this.PreviousFragment != null)
							if (((TableFrame)this.PreviousFragment).HasChildren == true)
							{
								Tables.TableRow row1 = ((Tables.Table)ParentElement).Rows[0] as Tables.TableRow;

								TableRowFrame row = ((TableFrame)FragmentsBefore(true).FirstOrDefault(k => k is TableFrame)).FirstChild as TableRowFrame;
								countRows = 1;
								int j = 0;
								while (j < countRows || ((Tables.Table)ParentElement).Rows[j].RowFormat.RepeatOnEachPage == true)
								{
									row1 = ((Tables.Table)ParentElement).Rows[j] as Tables.TableRow;
									countRows = Math.Max(countRows, j + row1.Cells.Max(q => q.RowSpan));
									row = row.NextSibling as TableRowFrame;
									if (row == null)
										break;
									j++;
								}

							}
					}
				}

				List<double> columnsMerge = new List<double>();
				int RowCount;
				double ActX = 0;
				TableFrame tableFrame = this;

				RowCount = tableFrame.ChildFrames.Count();
				if (RowCount == 0)
					return;


				ActX = 0;

				// columnsMerge holds each column's right edge as a running sum, with duplicates
				// from zero-width columns dropped. Example: widths [100, 50, 0] give [100, 150].
				foreach (var i0 in ((Tables.Table)(tableFrame.ParentElement)).CachedColumnWidths)
				{
					ActX = ActX + i0;
					if (!columnsMerge.Contains(ActX))
						columnsMerge.Add(ActX);
				}

				columnsMerge.Sort();

				// One grid row per header row and per row frame, one column per distinct edge, and
				// eight border slots per cell.
				BordersMatrix = new SingleBorder[RowCount + countRows, columnsMerge.Count, 8];

				// Borders must be filled before the corner flags, which are computed from them.
				SearchEqualColumnSpans(columnsMerge);

				CrosshairMatrix = new bool[RowCount + countRows + 1, columnsMerge.Count + 1][];

				FillCrosschairMatrix(this.BordersMatrix);


				TableRowFrame row2;

				// row2 walks the row frames whose top and bottom give each grid row's vertical
				// range: header rows first, then this fragment's rows.
				if (countRows != 0)
					row2 = ((TableFrame)FragmentsBefore(true).FirstOrDefault(k => k is TableFrame)).FirstChild as TableRowFrame;
				else row2 = ChildFrames.FirstOrDefault() as TableRowFrame;

				double First_Y;
				for (int m = 0; m <= this.BordersMatrix.GetUpperBound(0); m++)
				{
					First_Y = 0;
					i = 0;
					for (; i <= this.BordersMatrix.GetUpperBound(1); i++)
					{

						//Top
						double maxY = Math.Max(BordersMatrix[m, i, 1].RenderedWidth, i > 0 ?
						   BordersMatrix[m, i - 1, 1].RenderedWidth : 0);

						// maxY and maxY1 are the joint thicknesses at the line's two ends: the
						// thicker of the two crossing segments, or just one of them when the
						// corner flags say that side merges with the dominant border.
						if (CrosshairMatrix[m, i][0] == true && i > 0)
							maxY = BordersMatrix[m, i - 1, 1].RenderedWidth;

						if (CrosshairMatrix[m, i][2] == true)
							maxY = BordersMatrix[m, i, 1].RenderedWidth;

						//Bottom
						double maxY1 = Math.Max(BordersMatrix[m, i, 3].RenderedWidth, i > 0 ?
							BordersMatrix[m, i - 1, 3].RenderedWidth : 0);

						if (CrosshairMatrix[m + 1, i][0] == true && i > 0)
							maxY1 = BordersMatrix[m, i - 1, 3].RenderedWidth;

						if (CrosshairMatrix[m + 1, i][2] == true)
							maxY1 = BordersMatrix[m, i, 3].RenderedWidth;

						// The left edge runs from the row's top to its bottom at x = First_Y, the
						// previous column's right edge; each end is offset by half the joint
						// thickness.
						Drawing.Point point1 = new Drawing.Point(First_Y, row2.Bounds.Top + (maxY * 0.5));
						Drawing.Point point2 = new Drawing.Point(First_Y, row2.Bounds.Bottom + (maxY1 * 0.5));

						RenderLine(renderer, matrix, new Drawing.Point[] { point1, point2 }, this.BordersMatrix[m, i, 0], CrosshairMatrix[m, i], CrosshairMatrix[m + 1, i], maxY, maxY1);


						//Left
						maxY = Math.Max(BordersMatrix[m, i, 0].RenderedWidth, m > 0 ?
						   BordersMatrix[m - 1, i, 0].RenderedWidth : 0);

						if (CrosshairMatrix[m, i][1] == true && m > 0)
							maxY = BordersMatrix[m - 1, i, 0].RenderedWidth;

						if (CrosshairMatrix[m, i][3] == true)
							maxY = BordersMatrix[m, i, 0].RenderedWidth;

						//Right
						maxY1 = Math.Max(BordersMatrix[m, i, 2].RenderedWidth, m > 0 ?
						   BordersMatrix[m - 1, i, 2].RenderedWidth : 0);

						if (CrosshairMatrix[m, i + 1][1] == true && m > 0)
							maxY1 = BordersMatrix[m - 1, i, 2].RenderedWidth;

						if (CrosshairMatrix[m, i + 1][3] == true)
							maxY1 = BordersMatrix[m, i, 2].RenderedWidth;

						// The top edge runs from the previous column edge to this column's right
						// edge, lowered by half its own width.
						point1 = new Drawing.Point(First_Y, (row2.Bounds.Top + BordersMatrix[m, i, 1].RenderedWidth * 0.5));
						point2 = new Drawing.Point(columnsMerge[i], (row2.Bounds.Top + BordersMatrix[m, i, 1].RenderedWidth * 0.5));
						RenderLine(renderer, matrix, new Drawing.Point[] { point1, point2 }, this.BordersMatrix[m, i, 1],
						   CrosshairMatrix[m, i], CrosshairMatrix[m, i + 1], maxY, maxY1);


						// Slots 6 and 7 are drawn as the two diagonals across the cell, with zero
						// joint thickness at their ends.
						if (BordersMatrix[m, i, 6] != SingleBorder.None)
						{
							maxY = 0;
							maxY1 = 0;

							point1 = new Drawing.Point(First_Y, (row2.Bounds.Top + BordersMatrix[m, i, 1].RenderedWidth * 0.5));
							point2 = new Drawing.Point(columnsMerge[i], row2.Bounds.Bottom + maxY1 * 0.5);
							RenderLine(renderer, matrix, new Drawing.Point[] { point1, point2 }, this.BordersMatrix[m, i, 6],
								CrosshairMatrix[m, i], CrosshairMatrix[m + 1, i + 1], maxY, maxY1);
						}
						if (BordersMatrix[m, i, 7] != SingleBorder.None)
						{
							maxY = 0;
							maxY1 = 0;

							point1 = new Drawing.Point(columnsMerge[i], (row2.Bounds.Top + BordersMatrix[m, i, 1].RenderedWidth * 0.5));
							point2 = new Drawing.Point(First_Y, row2.Bounds.Bottom + maxY1 * 0.5);
							RenderLine(renderer, matrix, new Drawing.Point[] { point1, point2 }, this.BordersMatrix[m, i, 7],
								CrosshairMatrix[m, i], CrosshairMatrix[m + 1, i + 1], maxY, maxY1);
						}

						// Only the last column draws its right edge, and only the last grid row
						// draws its bottom edge; elsewhere those lines are drawn as the next
						// cell's left or top edge.
						if (i == this.BordersMatrix.GetUpperBound(1))
						{
							maxY = BordersMatrix[m, i, 1].RenderedWidth;
							maxY1 = BordersMatrix[m, i, 3].RenderedWidth;

							point1 = new Drawing.Point(columnsMerge[i], (row2.Bounds.Top + maxY * 0.5));
							point2 = new Drawing.Point(columnsMerge[i], (row2.Bounds.Bottom + maxY1 * 0.5));
							RenderLine(renderer, matrix, new Drawing.Point[] { point1, point2 }, this.BordersMatrix[m, i, 2],
								CrosshairMatrix[m, i + 1], CrosshairMatrix[m + 1, i + 1], maxY, maxY1);
						}

						if (m == this.BordersMatrix.GetUpperBound(0))
						{
							maxY = BordersMatrix[m, i, 0].RenderedWidth;
							maxY1 = BordersMatrix[m, i, 2].RenderedWidth;

							point1 = new Drawing.Point(First_Y, row2.Bounds.Bottom + BordersMatrix[m, i, 3].RenderedWidth * 0.5);
							point2 = new Drawing.Point(columnsMerge[i], row2.Bounds.Bottom + BordersMatrix[m, i, 3].RenderedWidth * 0.5);
							RenderLine(renderer, matrix, new Drawing.Point[] { point1, point2 }, this.BordersMatrix[m, i, 3],
								CrosshairMatrix[m + 1, i], CrosshairMatrix[m + 1, i + 1], maxY, maxY1);
						}

						First_Y = columnsMerge[i];
					}
					// After the last header row, drawing continues with this fragment's first row
					// frame.
					if (m == countRows - 1)
						row2 = ChildFrames.FirstOrDefault() as TableRowFrame;
					else
						row2 = row2.Next as TableRowFrame;
				}
			}

		}

		/// <summary>
		/// Computes the corner flags for every grid corner. An interior corner's arms are the left
		/// neighbour's top, the upper cell's left, this cell's top and this cell's left. The bottom
		/// row, right column and bottom-right corner use bottom and right edges instead, with
		/// missing arms passed as SingleBorder.None.
		/// </summary>
		private void FillCrosschairMatrix(SingleBorder[,,] Borders)
		{
			int i = 0, j = 0;
			for (; i <= Borders.GetUpperBound(0); i++)
			{
				j = 0;
				for (; j <= Borders.GetUpperBound(1); j++)
				{
					CrosshairMatrix[i, j] = SearchDots(j > 0 ? Borders[i, j - 1, 1] : SingleBorder.None,
						i > 0 ? Borders[i - 1, j, 0] : SingleBorder.None, Borders[i, j, 1], Borders[i, j, 0]);
				}
			}
			j = 0;
			i--;
			for (; j <= Borders.GetUpperBound(1); j++)
			{
				CrosshairMatrix[i + 1, j] = SearchDots(j > 0 ? Borders[i, j - 1, 3] : SingleBorder.None,
					Borders[i, j, 0], Borders[i, j, 3], SingleBorder.None);
			}
			i = 0;
			j--;
			for (; i <= Borders.GetUpperBound(0); i++)
			{
				CrosshairMatrix[i, j + 1] = SearchDots(Borders[i, j, 1], i > 0 ? Borders[i - 1, j, 2] : SingleBorder.None, SingleBorder.None, Borders[i, j, 2]);
			}
			// The index is taken before the decrement, so this writes the bottom-right corner
			// while the arguments read the last row's bottom and right edges.
			CrosshairMatrix[i--, j + 1] = SearchDots(Borders[i, j, 3], Borders[i, j, 2], SingleBorder.None, SingleBorder.None);

		}


		/// <summary>
		/// True when two borders share style and width; color is not compared.
		/// </summary>
		public bool IsCanMerge(SingleBorder border1, SingleBorder border2)
		{
			if (border1.Style == border2.Style && border1.Width == border2.Width)
				return true;
			return false;
		}

		/// <summary>
		/// Chooses the dominant border at a corner. After sorting by SingleBorder's ordering, it
		/// takes the highest-sorted border that merges with at least one lower border, or the
		/// highest one if none merges. Merging is decided by SingleBorder.IsCanMerge. The result
		/// tells, for the four arms in argument order, whether each merges with the chosen border.
		/// </summary>
		private bool[] SearchDots(SingleBorder border1, SingleBorder border2, SingleBorder border3, SingleBorder border4)
		{
			List<SingleBorder> sort = new List<SingleBorder>() { border1, border2, border3, border4 };
			sort.Sort();

			if (sort[3].IsCanMerge(sort[2]) || sort[3].IsCanMerge(sort[1]) || sort[3].IsCanMerge(sort[0]))
				return new bool[] { sort[3].IsCanMerge(border1), sort[3].IsCanMerge(border2), sort[3].IsCanMerge(border3), sort[3].IsCanMerge(border4) };
			else
			if (sort[2].IsCanMerge(sort[1]) || sort[2].IsCanMerge(sort[0]))
				return new bool[] { sort[2].IsCanMerge(border1), sort[2].IsCanMerge(border2), sort[2].IsCanMerge(border3), sort[2].IsCanMerge(border4) };
			else
			if (sort[1].IsCanMerge(sort[0]))
				return new bool[] { sort[1].IsCanMerge(border1), sort[1].IsCanMerge(border2), sort[1].IsCanMerge(border3), sort[1].IsCanMerge(border4) };
			return new bool[] { sort[3].IsCanMerge(border1), sort[3].IsCanMerge(border2), sort[3].IsCanMerge(border3), sort[3].IsCanMerge(border4) };
		}

		/// <summary>
		/// Fills the border grid. It walks header rows, then fragment rows, and for each grid
		/// column from the row's GridBefore finds the covering cell and its neighbours above,
		/// below, left and right. Each edge is written as TableCellFrame.ConflictBorder of the
		/// cell's side and the neighbour's facing side, or with SingleBorder.None when there is no
		/// neighbour.
		/// </summary>
		private void SearchEqualColumnSpans(List<double> columnsMerge)
		{
			TableCellFrame cell, neighborCellAbove, neighborCellBeside, neighborCellLower, neighborCellBeside_2;

			int j;
			int countRows = 0;

			TableRowFrame row = this.ChildFrames.FirstOrDefault() as TableRowFrame;
			if (row == null)
				return;

			TableRowFrame row1, row3;



			if (this.tbl.Positioning.IsFloating == false)
			{
				if (((Tables.Table)ParentElement).Rows.Count > 0)
				{
					if (((Tables.Table)ParentElement).Rows[0].RowFormat.RepeatOnEachPage == true && this.PreviousFragment != null)
						if (((TableFrame)this.PreviousFragment).HasChildren == true)
						{
							Tables.TableRow row1_0 = ((Tables.Table)ParentElement).Rows[0] as Tables.TableRow;

							TableRowFrame headerRow = ((TableFrame)FragmentsBefore(true).FirstOrDefault(k => k is TableFrame)).FirstChild as TableRowFrame;
							row = headerRow;
							countRows = 1;
							int j0 = 0;
							while (j0 < countRows || ((Tables.Table)ParentElement).Rows[j0].RowFormat.RepeatOnEachPage == true)
							{
								row1_0 = ((Tables.Table)ParentElement).Rows[j0] as Tables.TableRow;
								countRows = Math.Max(countRows, j0 + row1_0.Cells.Max(q => q.RowSpan));
								headerRow = headerRow.NextSibling as TableRowFrame;
								if (headerRow == null)
									break;
								j0++;
							}

						}
				}
			}

			neighborCellAbove = null;
			neighborCellLower = null;
			neighborCellBeside = null;
			neighborCellBeside_2 = null;

			for (int m = 0; m <= this.BordersMatrix.GetUpperBound(0); m++)
			{
				if (row == null)
					break;

				row1 = row.Previous as TableRowFrame;
				row3 = row.NextSibling as TableRowFrame;

				if (m == countRows - 1)
				{
					row3 = ChildFrames.FirstOrDefault() as TableRowFrame;
				}

				j = row.RowFormat.GridBefore.Value;
				cell = row.ChildFrames.FirstOrDefault() as TableCellFrame;
				for (; j <= this.BordersMatrix.GetUpperBound(1); j++)
				{
					if (cell == null)
						break;

					if (row1 != null && neighborCellAbove == null)
						neighborCellAbove = row1.ChildFrames.FirstOrDefault() as TableCellFrame;

					// A neighbour that starts after column j leaves no neighbour there; otherwise
					// the pointer moves forward until that cell's span covers j.
					if (neighborCellAbove != null && neighborCellAbove.CellIndex > j)
						neighborCellAbove = null;
					else
						while (neighborCellAbove != null && neighborCellAbove.CellIndex + ((Tables.TableCell)neighborCellAbove.ParentElement).ColumnSpan <= j)
							neighborCellAbove = neighborCellAbove.Next as TableCellFrame;

					if (row3 != null && neighborCellLower == null)
					{
						neighborCellLower = row3.ChildFrames.FirstOrDefault() as TableCellFrame;
					}

					if (neighborCellLower != null && neighborCellLower.CellIndex > j)
						neighborCellLower = null;
					else
						while (neighborCellLower != null && neighborCellLower.CellIndex + ((Tables.TableCell)neighborCellLower.ParentElement).ColumnSpan <= j)
							neighborCellLower = neighborCellLower.Next as TableCellFrame;

					// Right neighbour: the next cell when it starts at j + 1, none when this is
					// the row's last cell and it ends at j + 1, and otherwise the cell itself,
					// inside its span, where no right edge is written.
					neighborCellBeside_2 = cell;

					if (cell.NextSibling != null && ((TableCellFrame)cell.NextSibling).CellIndex == j + 1)
						neighborCellBeside_2 = cell.Next as TableCellFrame;

					else
					if (cell.NextSibling == null && cell.CellIndex + ((Tables.TableCell)cell.ParentElement).ColumnSpan <= j + 1)
						neighborCellBeside_2 = null;

					// Left neighbour: the previous cell when this cell starts at j, the cell
					// itself when j is inside its span, and none for a first cell starting at j.
					if (cell.Previous != null && cell.CellIndex == j)
						neighborCellBeside = cell.Previous as TableCellFrame;

					else if (cell.CellIndex != j)
						neighborCellBeside = cell;

					else neighborCellBeside = null;

					//Top border
					if (cell.CellText.Parent == cell)
						this.BordersMatrix[m, j, 1] = TableCellFrame.ConflictBorder(cell.Borders[1], neighborCellAbove != null ?
							neighborCellAbove.Borders[3] : SingleBorder.None);

					//Left border
					if (cell != neighborCellBeside)
						this.BordersMatrix[m, j, 0] = TableCellFrame.ConflictBorder(cell.Borders[0], neighborCellBeside != null ?
							neighborCellBeside.Borders[2] : SingleBorder.None);

					//Right border                          
					if (cell != neighborCellBeside_2)
						this.BordersMatrix[m, j, 2] = TableCellFrame.ConflictBorder(cell.Borders[2], neighborCellBeside_2 != null ?
							neighborCellBeside_2.Borders[0] : SingleBorder.None);

					//Bottom border
					if (cell.VerticalMergeNeedSpan == 1 || cell.NextFragment != null || cell.Parent.NextSibling == null)
						this.BordersMatrix[m, j, 3] = TableCellFrame.ConflictBorder(cell.Borders[3], neighborCellLower != null ?
							neighborCellLower.Borders[1] : SingleBorder.None);

					// Slots 4 to 7 are copied from the cell without conflict resolution. Above,
					// the left and right edges are written only at span boundaries. The bottom
					// edge is written only when VerticalMergeNeedSpan is 1, the cell continues in
					// another fragment, or its row is the last; unwritten slots keep their default
					// array value.
					this.BordersMatrix[m, j, 4] = cell.Borders[4];
					this.BordersMatrix[m, j, 5] = cell.Borders[5];
					this.BordersMatrix[m, j, 6] = cell.Borders[6];
					this.BordersMatrix[m, j, 7] = cell.Borders[7];

					//Если окончилось слияние ячеек, начинаем новую.
					if (neighborCellAbove != null && neighborCellAbove.CellIndex + ((Tables.TableCell)neighborCellAbove.ParentElement).ColumnSpan <= j + 1)
						neighborCellAbove = neighborCellAbove.Next as TableCellFrame;

					if (neighborCellLower != null && neighborCellLower.CellIndex + ((Tables.TableCell)neighborCellLower.ParentElement).ColumnSpan <= j + 1)
						neighborCellLower = neighborCellLower.Next as TableCellFrame;

					// The cell pointer moves to the next cell once column j is its last spanned
					// column.
					if (cell != null && cell.CellIndex + ((Tables.TableCell)cell.ParentElement).ColumnSpan <= j + 1)
					{
						cell = cell.Next as TableCellFrame;
					}

				}
				// Moving down, the lower row becomes the current row; after the last header row,
				// row3 was already switched to this fragment's first row.
				row1 = row;
				row = row3;
				if (row3 != null)
					row3 = row3.NextSibling as TableRowFrame;
			}
		}




		/// <summary>
		/// Draws a table's border.
		/// </summary>
		/// <param name="renderer">GDI+ renderer.</param>
		public static void RenderLine(IRenderer renderer, Drawing.Matrix matrix, Drawing.Point[] points, SingleBorder framebordet, bool[] Up_Left, bool[] Rigth_Down, double maxY, double maxY1)
		{
			// Nothing is drawn for Nil or None styles or for zero rendered width. Up_Left and
			// Rigth_Down are the corner flags at the start and end points, in the order left, up,
			// right, down; maxY and maxY1 are the joint thicknesses there.
			if (framebordet.Style == BorderStyle.Nil || framebordet.Style == BorderStyle.None || framebordet.RenderedWidth == 0) return;


			Drawing.Pen pen = null;

			// An auto or empty color draws black.
			if (framebordet.Color.IsAuto || framebordet.Color.IsEmpty)
				pen = new Drawing.Pen(Color.Black);
			else
				pen = new Drawing.Pen(framebordet.Color);


			// dx and dy select the case: dx 0 is a vertical line and dy 0 a horizontal one. Other
			// lines get a plain or sloped variant per style.
			double dxC0_1 = points[0].X - points[1].X;
			double dyC0_1 = points[0].Y - points[1].Y;

			double lasdifYfor2 = 0.0, lasdifXfor2 = 0.0;
			double lasdifYfor3 = 0.0, lasdifXfor3 = 0.0;

			double lasdifYfor4 = 0.0, lasdifXfor4 = 0.0;
			double lasdifYfor5 = 0.0;

			double lasdifXfor6 = 0.0;
			double lasdifXfor7 = 0.0;

			double lasdifYfor8 = 0.0;
			double lasdifYfor9 = 0.0;

			double lasdifXfor10 = 0.0;
			double lasdifYfor11 = 0.0;

			double lasdifXfor12 = 0.0;
			double lasdifXfor13 = 0.0;

			double lasdifYfor14 = 0.0, lasdifXfor14 = 0.0;
			double lasdifXfor15 = 0.0;


			// Dashed styles: each end extends by half the joint thickness when the line's own arm
			// at that corner is flagged, and is otherwise pulled back by the same amount; a
			// positive offset lengthens the line. Example: with joint thickness 1 and a flagged
			// start, a vertical line starts 0.5 higher.
			if (framebordet.Style == BorderStyle.Dotted || framebordet.Style == BorderStyle.Dashed ||
				framebordet.Style == BorderStyle.DashSmallGap || framebordet.Style == BorderStyle.DashDotStroked ||
				framebordet.Style == BorderStyle.DotDash || framebordet.Style == BorderStyle.DotDotDash)
			{

				if (dxC0_1 == 0 && dyC0_1 != 0)
				{
					lasdifYfor4 = -maxY / 2;
					lasdifYfor5 = -maxY1 / 2;

					if (Up_Left[3])
						lasdifYfor4 = maxY * 0.5;

					if (Rigth_Down[1])
						lasdifYfor5 = maxY1 * 0.5;

					points = new Drawing.Point[] { new Drawing.Point(points[0].X, points[0].Y - lasdifYfor4),
						new Drawing.Point(points[1].X, points[1].Y + lasdifYfor5) };
				}
				else
	if (dyC0_1 == 0 && dxC0_1 != 0)
				{
					lasdifXfor2 = maxY * -0.5;
					lasdifXfor3 = maxY1 * -0.5;

					if (Up_Left[2])
						lasdifXfor2 = maxY * 0.5;

					if (Rigth_Down[0])
						lasdifXfor3 = maxY1 * 0.5;

					points = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor2, points[0].Y),
					new Drawing.Point(points[1].X + lasdifXfor3, points[1].Y) };
				}
			}


			pen.Width = framebordet.RenderedWidth;
			// Sets the dash style per border style. Multi-line and wave styles draw their own
			// sub-lines and return; the rest fall through to the single line at the end.
			switch (framebordet.Style)
			{
				case BorderStyle.Dotted:
					pen.DashStyle = Drawing.LineDashStyle.Dot;
					break;
				case BorderStyle.Dashed:
				case BorderStyle.DashSmallGap:
					pen.DashStyle = Drawing.LineDashStyle.Dash;
					break;
				case BorderStyle.DotDash:
				case BorderStyle.DashDotStroked:
					pen.DashStyle = Drawing.LineDashStyle.DashDot;
					break;
				case BorderStyle.DotDotDash:
					pen.DashStyle = Drawing.LineDashStyle.DashDotDot;
					break;
				// Wave: a 0.5-wide zigzag of 3-unit steps alternating 1.5 to either side of the
				// line, with partial first and last segments so it ends exactly at the end point.
				case BorderStyle.Wave:
					pen.DashStyle = Drawing.LineDashStyle.Solid;
					if (points.Length == 2)
					{
						pen.Width = 0.5;
						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							Drawing.Point point2, point1;

							double y = points[0].Y;
							double x = points[0].X;

							x = x + ((points[0].Y + 66) % 6 > 3 ? 1.5 - (points[0].Y % 3) : (points[0].Y % 3) - 1.5);
							point1 = new Drawing.Point(x, y);

							y = points[0].Y - (points[0].Y % 3) + 3;
							x = points[0].X + (y % 6) - 1.5;

							while (y < points[1].Y)
							{
								point2 = new Drawing.Point(x, y);

								renderer.DrawPolygon(new Drawing.Point[] { point1, point2 }, pen, null, matrix);

								point1 = point2;
								y += 3;

								x = points[0].X + (y % 6) - 1.5;
							}

							x = points[0].X + (points[1].Y % 6 > 3 ? 1.5 - (points[1].Y % 3) : (points[1].Y % 3) - 1.5);
							y = points[1].Y;

							point2 = new Drawing.Point(x, y);

							renderer.DrawPolygon(new Drawing.Point[] { point1, point2 }, pen, null, matrix);

						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							Drawing.Point point1;
							Drawing.Point point2;

							double y = points[0].Y;
							double x = points[0].X;

							y = y + ((points[0].X + 666) % 6 >= 3 ? 1.5 - ((points[0].X + 333) % 3) : ((points[0].X + 333) % 3) - 1.5);
							point1 = new Drawing.Point(x, y + 1.5);

							x = points[0].X - ((points[0].X + 33) % 3) + 3;
							y = points[0].Y + ((x + 666) % 6) - 1.5;

							while (x < points[1].X)
							{
								point2 = new Drawing.Point(x, y + 1.5);

								renderer.DrawPolygon(new Drawing.Point[] { point1, point2 }, pen, null, matrix);

								point1 = point2;
								x += 3;
								y = points[0].Y + ((x + 666) % 6) - 1.5;
							}

							y = points[0].Y;
							y = y + ((points[1].X + 666) % 6 >= 3 ? 1.5 - ((points[1].X + 333) % 3) : ((points[1].X + 333) % 3) - 1.5);
							x = points[1].X;

							point2 = new Drawing.Point(x, y + 1.5);

							renderer.DrawPolygon(new Drawing.Point[] { point1, point2 }, pen, null, matrix);
						}
						return;
					}

					break;
				// Double wave: the same zigzag drawn twice, 1.5 apart, after the ends are trimmed
				// by half the joint thickness unless the line's own arm is flagged.
				case BorderStyle.DoubleWave:
					pen.DashStyle = Drawing.LineDashStyle.Solid;
					if (points.Length == 2)
					{
						pen.Width = 0.5;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							double y = 0;
							double x = 0;

							lasdifYfor2 = maxY * -0.5;
							lasdifYfor3 = maxY1 * -0.5;

							if (Up_Left[3])
								lasdifYfor2 = maxY * 0;

							if (Rigth_Down[1])
								lasdifYfor3 = maxY1 * 0;

							points = new Drawing.Point[] { new Drawing.Point(points[0].X, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X, points[1].Y + lasdifYfor3) };

							y = points[0].Y;
							x = points[0].X;

							x = x + (points[0].Y % 6 >= 3 ? 1.5 - (points[0].Y % 3) : (points[0].Y % 3) - 1.5);
							Drawing.Point point1 = new Drawing.Point(x, y);


							y = points[0].Y - (points[0].Y % 3) + 3;
							x = points[0].X + (y % 6) - 1.5;

							while (y <= points[1].Y)
							{
								Drawing.Point point2 = new Drawing.Point(x, y);

								renderer.DrawPolygon(new Drawing.Point[] { new Drawing.Point(point1.X + 0.75, point1.Y), new Drawing.Point(point2.X + 0.75, point2.Y) }, pen, null, matrix);
								renderer.DrawPolygon(new Drawing.Point[] { new Drawing.Point(point1.X - 0.75, point1.Y), new Drawing.Point(point2.X - 0.75, point2.Y) }, pen, null, matrix);

								point1 = point2;
								y += 3;
								x = points[0].X + (y % 6) - 1.5;
							}

							x = points[0].X;
							x = x + (points[1].Y % 6 >= 3 ? 1.5 - (points[1].Y % 3) : (points[1].Y % 3) - 1.5);
							Drawing.Point point3 = new Drawing.Point(x, points[1].Y);

							renderer.DrawPolygon(new Drawing.Point[] { new Drawing.Point(point1.X + 0.75, point1.Y), new Drawing.Point(point3.X + 0.75, point3.Y) }, pen, null, matrix);
							renderer.DrawPolygon(new Drawing.Point[] { new Drawing.Point(point1.X - 0.75, point1.Y), new Drawing.Point(point3.X - 0.75, point3.Y) }, pen, null, matrix);
						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							double y = 0;
							double x = 0;

							lasdifXfor2 = maxY * -0.5;
							lasdifXfor3 = maxY1 * -0.5;

							if (Up_Left[2])
								lasdifXfor2 = maxY * 0;

							if (Rigth_Down[0])
								lasdifXfor3 = maxY1 * 0;

							points = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor2, points[0].Y), new Drawing.Point(points[1].X + lasdifXfor3, points[1].Y) };

							y = points[0].Y;
							x = points[0].X;

							y = y + ((points[0].X + 666) % 6 >= 3 ? 1.5 - (points[0].X % 3) : (points[0].X % 3) - 1.5);
							Drawing.Point point1 = new Drawing.Point(x, y + 1.5);

							x = points[0].X - ((points[0].X + 333) % 3) + 3;
							y = points[0].Y + ((x + 666) % 6) - 1.5;


							while (x <= points[1].X)
							{
								Drawing.Point point2 = new Drawing.Point(x, y + 1.5);

								renderer.DrawPolygon(new Drawing.Point[] { new Drawing.Point(point1.X, point1.Y + 0.75), new Drawing.Point(point2.X, point2.Y + 0.75) }, pen, null, matrix);
								renderer.DrawPolygon(new Drawing.Point[] { new Drawing.Point(point1.X, point1.Y + (0.75 * 3)), new Drawing.Point(point2.X, point2.Y + (0.75 * 3)) }, pen, null, matrix);

								point1 = point2;
								x += 3;
								y = points[0].Y + ((x + 666) % 6) - 1.5;
							}

							y = points[0].Y;
							y = y + ((points[1].X + 666) % 6 >= 3 ? 1.5 - ((points[1].X + 333) % 3) : ((points[1].X + 333) % 3) - 1.5);
							Drawing.Point point3 = new Drawing.Point(points[1].X, y + 1.5);

							renderer.DrawPolygon(new Drawing.Point[] { new Drawing.Point(point1.X, point1.Y + 0.75), new Drawing.Point(point3.X, point3.Y + (0.75)) }, pen, null, matrix);
							renderer.DrawPolygon(new Drawing.Point[] { new Drawing.Point(point1.X, point1.Y + (0.75 * 3)), new Drawing.Point(point3.X, point3.Y + (0.75 * 3)) }, pen, null, matrix);

						}
						return;
					}

					break;
				// Two-line styles split the rendered width into bands, and each sub-line's ends
				// are extended or pulled back on their own, depending on whether the arm on its
				// side at the corner also merges. Here lines of 4/6 and 1/6 width are centred at
				// -1/6 and +2.5/6 of it; width 6 gives a 4-wide line at -1 and a 1-wide line at
				// +2.5.
				case BorderStyle.ThinThickSmallGap:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						double min = framebordet.RenderedWidth / 6;
						pen.Width = framebordet.RenderedWidth / 6 * 4;


						Drawing.Point[] points1, points2;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor8 = maxY * 0.5;

							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor9 = maxY1 * 0.5;

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X + 2.5 * min, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X + 2.5 * min, points[1].Y + lasdifYfor9) };
							renderer.DrawPolygon(points1, pen, null, matrix);

							pen.Width = framebordet.RenderedWidth / 6;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor12 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor14 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1])
								lasdifXfor4 = maxY * -0.1666666 * 2;

							if (Up_Left[2] && Up_Left[3])
								lasdifXfor12 = maxY * -0.1666666 * 2;

							if (Rigth_Down[0] && Rigth_Down[1])
								lasdifXfor6 = maxY1 * 0.1666666;

							if (Rigth_Down[0] && Rigth_Down[3])
								lasdifXfor14 = maxY1 * 0.1666666;

							if (Up_Left[2] && !Up_Left[1])
								lasdifXfor4 = maxY * 0.5;

							if (Up_Left[2] && !Up_Left[3])
								lasdifXfor12 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1])
								lasdifXfor6 = maxY1 * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[3])
								lasdifXfor14 = maxY1 * 0.5;

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - min), new Drawing.Point(points[1].X
								+ lasdifXfor6, points[1].Y - min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor12, points[0].Y + 2.5 * min),
							new Drawing.Point(points[1].X + lasdifXfor14,
							points[1].Y + 2.5 * min) };


							renderer.DrawPolygon(points1, pen, null, matrix);
							pen.Width = framebordet.RenderedWidth / 6;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else
							renderer.DrawPolygon(points, pen, null, matrix);
						return;
					}

					break;
				// Mirror of the previous style: a 1/6-width line at -2.5/6 and a 4/6-width line at
				// +1/6 of the rendered width.
				case BorderStyle.ThickThinSmallGap:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						double min = framebordet.RenderedWidth / 6;
						pen.Width = framebordet.RenderedWidth / 6;


						Drawing.Point[] points1, points2;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor8 = maxY * 0.5;

							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor9 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - 2.5 * min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - 2.5 * min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X + min, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X + min, points[1].Y + lasdifYfor9) };
							renderer.DrawPolygon(points1, pen, null, matrix);

							pen.Width = framebordet.RenderedWidth / 6 * 4;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor12 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor14 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1])
								lasdifXfor4 = maxY * -0.1666666 * 2;

							if (Up_Left[2] && Up_Left[3])
								lasdifXfor12 = maxY * -0.1666666 * 2;

							if (Rigth_Down[0] && Rigth_Down[1])
								lasdifXfor6 = maxY1 * 0.1666666;

							if (Rigth_Down[0] && Rigth_Down[3])
								lasdifXfor14 = maxY1 * 0.1666666;

							if (Up_Left[2] && !Up_Left[1])
								lasdifXfor4 = maxY * 0.5;

							if (Up_Left[2] && !Up_Left[3])
								lasdifXfor12 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1])
								lasdifXfor6 = maxY1 * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[3])
								lasdifXfor14 = maxY1 * 0.5;

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - 2.5 * min), new Drawing.Point(points[1].X
								+ lasdifXfor6, points[1].Y - 2.5 * min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor12,
							points[0].Y + min), new Drawing.Point(points[1].X + lasdifXfor14,
							points[1].Y + min) };


							renderer.DrawPolygon(points1, pen, null, matrix);
							pen.Width = framebordet.RenderedWidth / 6 * 4;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else
							renderer.DrawPolygon(points, pen, null, matrix);
						return;
					}

					break;
				// A half-width line at -1/4 and a quarter-width line at +1.5/4 of the rendered
				// width.
				case BorderStyle.ThinThickMediumGap:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						double min = framebordet.RenderedWidth / 4;
						pen.Width = framebordet.RenderedWidth / 2;

						Drawing.Point[] points1, points2;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor8 = maxY * 0.5;

							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor9 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X + 1.5 * min, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X + 1.5 * min, points[1].Y + lasdifYfor9) };
							renderer.DrawPolygon(points1, pen, null, matrix);

							pen.Width = framebordet.RenderedWidth / 4;
							renderer.DrawPolygon(points2, pen, null, matrix);

						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor12 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor14 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1])
								lasdifXfor4 = maxY * -0.25;

							if (Up_Left[2] && Up_Left[3])
								lasdifXfor12 = maxY * -0.25;

							if (Rigth_Down[0] && Rigth_Down[1])
								lasdifXfor6 = maxY1 * 0;

							if (Rigth_Down[0] && Rigth_Down[3])
								lasdifXfor14 = maxY1 * 0;

							if (Up_Left[2] && !Up_Left[1])
								lasdifXfor4 = maxY * 0.5;

							if (Up_Left[2] && !Up_Left[3])
								lasdifXfor12 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1])
								lasdifXfor6 = maxY1 * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[3])
								lasdifXfor14 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - min), new Drawing.Point(points[1].X + lasdifXfor6,
							points[1].Y - min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor12, points[0].Y + 1.5 * min),
							new Drawing.Point(points[1].X + lasdifXfor14, points[1].Y + 1.5 * min) };


							renderer.DrawPolygon(points1, pen, null, matrix);
							pen.Width = framebordet.RenderedWidth / 4;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else
							renderer.DrawPolygon(points, pen, null, matrix);
						return;
					}
					break;
				// A quarter-width line at -1.5/4 and a half-width line at +1/4 of the rendered
				// width.
				case BorderStyle.ThickThinMediumGap:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						double min = framebordet.RenderedWidth / 4;
						pen.Width = framebordet.RenderedWidth / 4;

						Drawing.Point[] points1, points2;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor8 = maxY * 0.5;

							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor9 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - 1.5 * min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - 1.5 * min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X + min, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X + min, points[1].Y + lasdifYfor9) };
							renderer.DrawPolygon(points1, pen, null, matrix);

							pen.Width = framebordet.RenderedWidth / 2;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor12 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor14 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1])
								lasdifXfor4 = maxY * -0;

							if (Up_Left[2] && Up_Left[3])
								lasdifXfor12 = maxY * -0;

							if (Rigth_Down[0] && Rigth_Down[1])
								lasdifXfor6 = maxY1 * -0.25;

							if (Rigth_Down[0] && Rigth_Down[3])
								lasdifXfor14 = maxY1 * -0.25;

							if (Up_Left[2] && !Up_Left[1])
								lasdifXfor4 = maxY * 0.5;

							if (Up_Left[2] && !Up_Left[3])
								lasdifXfor12 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1])
								lasdifXfor6 = maxY1 * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[3])
								lasdifXfor14 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - 1.5 * min), new Drawing.Point(points[1].X + lasdifXfor6,
							points[1].Y - 1.5 * min) };
							points2 = new Drawing.Point[] {
								new Drawing.Point(points[0].X - lasdifXfor12, points[0].Y + (min)),
								new Drawing.Point(points[1].X + lasdifXfor14, points[1].Y + min) };


							renderer.DrawPolygon(points1, pen, null, matrix);
							pen.Width = framebordet.RenderedWidth / 2;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else
							renderer.DrawPolygon(points, pen, null, matrix);
						return;
					}

					break;
				// Lines of 2/7 and 1/7 width at -2.5/7 and +3/7 of the rendered width.
				case BorderStyle.ThinThickLargeGap:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						double min = framebordet.RenderedWidth / 7;
						pen.Width = framebordet.RenderedWidth / (7) * (2);

						Drawing.Point[] points1, points2;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor8 = maxY * 0.5;

							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor9 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - 2.5 * min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - 2.5 * min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X + 3.0 * min, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X + 3.0 * min, points[1].Y + lasdifYfor9) };
							renderer.DrawPolygon(points1, pen, null, matrix);

							pen.Width = framebordet.RenderedWidth / (7);
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor12 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor14 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1])
								lasdifXfor4 = maxY * -2.5 / (7);

							if (Up_Left[2] && Up_Left[3])
								lasdifXfor12 = maxY * -2.5 / (7);

							if (Rigth_Down[0] && Rigth_Down[1])
								lasdifXfor6 = maxY1 * -1.5 / (7);

							if (Rigth_Down[0] && Rigth_Down[3])
								lasdifXfor14 = maxY1 * -1.5 / (7);

							if (Up_Left[2] && !Up_Left[1])
								lasdifXfor4 = maxY * 0.5;

							if (Up_Left[2] && !Up_Left[3])
								lasdifXfor12 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1])
								lasdifXfor6 = maxY1 * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[3])
								lasdifXfor14 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - 2.5 * min), new Drawing.Point(points[1].X + lasdifXfor6,
							points[1].Y - 2.5 * min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor12, points[0].Y + 3  * min),
							new Drawing.Point(points[1].X + lasdifXfor14, points[1].Y + 3 * min) };


							renderer.DrawPolygon(points1, pen, null, matrix);
							pen.Width = framebordet.RenderedWidth / (7);
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else
							renderer.DrawPolygon(points, pen, null, matrix);
						return;
					}
					break;
				// Lines of 1/7 and 2/7 width at -3/7 and +2.5/7 of the rendered width.
				case BorderStyle.ThickThinLargeGap:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						double min = framebordet.RenderedWidth / 7.0;
						pen.Width = framebordet.RenderedWidth / (7);

						Drawing.Point[] points1, points2;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor8 = maxY * 0.5;

							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor9 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - 3.0 * min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - 3.0 * min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X + 2.5 * min, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X + 2.5 * min, points[1].Y + lasdifYfor9) };
							renderer.DrawPolygon(points1, pen, null, matrix);

							pen.Width = framebordet.RenderedWidth / (7) * 2;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor12 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor14 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1])
								lasdifXfor4 = maxY * -1.5 / 7;

							if (Up_Left[2] && Up_Left[3])
								lasdifXfor12 = maxY * -1.5 / 7;

							if (Rigth_Down[0] && Rigth_Down[1])
								lasdifXfor6 = maxY1 * -2.5 / 7;

							if (Rigth_Down[0] && Rigth_Down[3])
								lasdifXfor14 = maxY1 * -2.5 / 7;

							if (Up_Left[2] && !Up_Left[1])
								lasdifXfor4 = maxY * 0.5;

							if (Up_Left[2] && !Up_Left[3])
								lasdifXfor12 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1])
								lasdifXfor6 = maxY1 * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[3])
								lasdifXfor14 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - 3.0 * min), new Drawing.Point(points[1].X + lasdifXfor6,
							points[1].Y - 3.0 * min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor12,
							points[0].Y + 2.5 * min), new Drawing.Point(points[1].X + lasdifXfor14, points[1].Y + 2.5 * min) };


							renderer.DrawPolygon(points1, pen, null, matrix);
							pen.Width = framebordet.RenderedWidth / (7) * (2);
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else
							renderer.DrawPolygon(points, pen, null, matrix);
						return;
					}
					break;
				// Two lines, each a third of the width, at -1/3 and +1/3, leaving a third between
				// them; width 3 gives 1-wide lines centred at -1 and +1. Ends shift by a sixth of
				// the joint thickness: inward when the side arm merges, outward when it does not,
				// and inward by half when the line's own arm is not flagged.
				case BorderStyle.Double:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						double min = framebordet.RenderedWidth / 3;
						pen.Width = framebordet.RenderedWidth / 3;

						Drawing.Point[] points1, points2;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;

							if (Up_Left[3] && Up_Left[0]) lasdifYfor2 = maxY * -0.1666666;
							if (Up_Left[3] && Up_Left[2]) lasdifYfor8 = maxY * -0.1666666;

							if (Rigth_Down[1] && Rigth_Down[0]) lasdifYfor3 = maxY1 * -0.1666666;
							if (Rigth_Down[1] && Rigth_Down[2]) lasdifYfor9 = maxY1 * -0.1666666;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.1666666;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor8 = maxY * 0.1666666;

							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.1666666;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor9 = maxY1 * 0.1666666;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X + min, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X + min, points[1].Y + lasdifYfor9) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points2, pen, null, matrix);
						}

						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor12 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor14 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1]) lasdifXfor4 = maxY * -0.1666;
							if (Up_Left[2] && Up_Left[3]) lasdifXfor12 = maxY * -0.1666;

							if (Rigth_Down[0] && Rigth_Down[1]) lasdifXfor6 = maxY1 * -0.1666;
							if (Rigth_Down[0] && Rigth_Down[3]) lasdifXfor14 = maxY1 * -0.1666;

							if (Up_Left[2] && !Up_Left[1]) lasdifXfor4 = maxY * 0.5;
							if (Up_Left[2] && !Up_Left[3]) lasdifXfor12 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1]) lasdifXfor6 = maxY1 * 0.5;
							if (Rigth_Down[0] && !Rigth_Down[3]) lasdifXfor14 = maxY1 * 0.5;

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - min), new Drawing.Point(points[1].X + lasdifXfor6, points[1].Y - min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor12, points[0].Y + min), new Drawing.Point(points[1].X + lasdifXfor14, points[1].Y + min) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else
						{
							// Sloped line: the two copies are offset by min weighted with dy / (dx
							// + dy) and dx / (dx + dy).
							double koefX = dyC0_1 / (dxC0_1 + dyC0_1);
							double koefY = dxC0_1 / (dxC0_1 + dyC0_1);

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X + (min * koefX), points[0].Y + (min * koefY)), new Drawing.Point(points[1].X + (min * koefX), points[1].Y + (min * koefY)) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - (min * koefX), points[0].Y - (min * koefY)), new Drawing.Point(points[1].X - (min * koefX), points[1].Y - (min * koefY)) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						return;
					}
					break;
				// Three lines, each a fifth of the width, at -2/5, 0 and +2/5; the middle line
				// extends by a tenth of the joint thickness when its own arm merges.
				case BorderStyle.Triple:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						pen.Width = framebordet.RenderedWidth / 5;
						double min = framebordet.RenderedWidth / 5 * 2;

						Drawing.Point[] points1, points2, points3;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;
							lasdifYfor11 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;
							lasdifYfor14 = lasdifYfor3;

							if (Up_Left[3] && Up_Left[0]) lasdifYfor2 = maxY * -0.3;
							if (Up_Left[3] && Up_Left[2]) lasdifYfor11 = maxY * -0.3;

							if (Rigth_Down[1] && Rigth_Down[0]) lasdifYfor3 = maxY1 * -0.3;
							if (Rigth_Down[1] && Rigth_Down[2]) lasdifYfor14 = maxY1 * -0.3;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3]) lasdifYfor8 = maxY * 0.1;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor11 = maxY * 0.5;



							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1]) lasdifYfor9 = maxY1 * 0.1;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor14 = maxY1 * 0.5;



							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X, points[1].Y + lasdifYfor9) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X + min, points[0].Y - lasdifYfor11), new Drawing.Point(points[1].X + min, points[1].Y + lasdifYfor14) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points2, pen, null, matrix);
							renderer.DrawPolygon(points3, pen, null, matrix);
						}

						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor10 = lasdifXfor4;
							lasdifXfor13 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor7 = lasdifXfor6;
							lasdifXfor15 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1]) lasdifXfor4 = maxY * -0.3;
							if (Up_Left[2] && Up_Left[3]) lasdifXfor13 = maxY * -0.3;

							if (Rigth_Down[0] && Rigth_Down[1]) lasdifXfor6 = maxY1 * -0.3;
							if (Rigth_Down[0] && Rigth_Down[3]) lasdifXfor15 = maxY1 * -0.3;

							if (Up_Left[2] && !Up_Left[1]) lasdifXfor4 = maxY * 0.5;
							if (Up_Left[2]) lasdifXfor10 = maxY * 0.1;
							if (Up_Left[2] && !Up_Left[3]) lasdifXfor13 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1]) lasdifXfor6 = maxY1 * 0.5;
							if (Rigth_Down[0]) lasdifXfor7 = maxY1 * 0.1;
							if (Rigth_Down[0] && !Rigth_Down[3]) lasdifXfor15 = maxY1 * 0.5;

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - min), new Drawing.Point(points[1].X + lasdifXfor6,
							points[1].Y - min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor10, points[0].Y), new Drawing.Point(points[1].X + lasdifXfor7,
							points[1].Y) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor13, points[0].Y + min), new Drawing.Point(points[1].X + lasdifXfor15,
							points[1].Y + min) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points2, pen, null, matrix);
							renderer.DrawPolygon(points3, pen, null, matrix);
						}
						else
						{
							double koefX = dyC0_1 / (dxC0_1 + dyC0_1);
							double koefY = dxC0_1 / (dxC0_1 + dyC0_1);

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X + min * koefX, points[0].Y + min * koefY), new Drawing.Point(points[1].X + min * koefX, points[1].Y + min * koefY) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X, points[0].Y), new Drawing.Point(points[1].X, points[1].Y) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X - (min * koefX), points[0].Y - (min * koefY)), new Drawing.Point(points[1].X - (min * koefX), points[1].Y - (min * koefY)) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points2, pen, null, matrix);
							renderer.DrawPolygon(points3, pen, null, matrix);
						}
						return;
					}
					break;
				// Outer lines a sixth of the width at about plus or minus 5/12 of it, and a middle
				// line a third wide, drawn last with the wider pen.
				case BorderStyle.ThinThickThinMediumGap:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						pen.Width = framebordet.RenderedWidth / 6;
						double min = framebordet.RenderedWidth * 0.41666666666;

						Drawing.Point[] points1, points2, points3;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;
							lasdifYfor11 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;
							lasdifYfor14 = lasdifYfor3;

							if (Up_Left[3] && Up_Left[0]) lasdifYfor2 = maxY * -0.33333333333;
							if (Up_Left[3] && Up_Left[2]) lasdifYfor11 = maxY * -0.33333333333;

							if (Rigth_Down[1] && Rigth_Down[0]) lasdifYfor3 = maxY1 * -0.33333333333;
							if (Rigth_Down[1] && Rigth_Down[2]) lasdifYfor14 = maxY1 * -0.33333333333;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3]) lasdifYfor8 = maxY * 0.16666666666;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor11 = maxY * 0.5;



							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1]) lasdifYfor9 = maxY1 * 0.16666666666;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor14 = maxY1 * 0.5;



							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X, points[1].Y + lasdifYfor9) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X + min, points[0].Y - lasdifYfor11), new Drawing.Point(points[1].X + min, points[1].Y + lasdifYfor14) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points3, pen, null, matrix);


							pen.Width = framebordet.RenderedWidth / 3;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}

						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor10 = lasdifXfor4;
							lasdifXfor13 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor7 = lasdifXfor6;
							lasdifXfor15 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1]) lasdifXfor4 = maxY * -0.33333333333;
							if (Up_Left[2] && Up_Left[3]) lasdifXfor13 = maxY * -0.33333333333;

							if (Rigth_Down[0] && Rigth_Down[1]) lasdifXfor6 = maxY1 * -0.33333333333;
							if (Rigth_Down[0] && Rigth_Down[3]) lasdifXfor15 = maxY1 * -0.33333333333;

							if (Up_Left[2] && !Up_Left[1]) lasdifXfor4 = maxY * 0.5;
							if (Up_Left[2]) lasdifXfor10 = maxY * 0.16666666666;
							if (Up_Left[2] && !Up_Left[3]) lasdifXfor13 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1]) lasdifXfor6 = maxY1 * 0.5;
							if (Rigth_Down[0]) lasdifXfor7 = maxY1 * 0.16666666666;
							if (Rigth_Down[0] && !Rigth_Down[3]) lasdifXfor15 = maxY1 * 0.5;

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - min), new Drawing.Point(points[1].X + lasdifXfor6,
							points[1].Y - min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor10, points[0].Y), new Drawing.Point(points[1].X + lasdifXfor7,
							points[1].Y) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor13, points[0].Y + min), new Drawing.Point(points[1].X + lasdifXfor15,
							points[1].Y + min) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points3, pen, null, matrix);


							pen.Width = framebordet.RenderedWidth / 3;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else
						{

							double koefX = dyC0_1 / (dxC0_1 + dyC0_1);
							double koefY = dxC0_1 / (dxC0_1 + dyC0_1);

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X + min * koefX, points[0].Y + min * koefY), new Drawing.Point(points[1].X + min * koefX, points[1].Y + min * koefY) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X, points[0].Y), new Drawing.Point(points[1].X, points[1].Y) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X - min * koefX, points[0].Y - min * koefY), new Drawing.Point(points[1].X - min * koefX, points[1].Y - min * koefY) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points3, pen, null, matrix);


							pen.Width = framebordet.RenderedWidth / 3;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						return;
					}
					break;
				// Outer lines a twelfth of the width at plus or minus 5.5/12 of it, and a middle
				// line a sixth wide.
				case BorderStyle.ThinThickThinLargeGap:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						pen.Width = framebordet.RenderedWidth / 12;
						double min = framebordet.RenderedWidth / 12;

						Drawing.Point[] points1, points2, points3;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;
							lasdifYfor11 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;
							lasdifYfor14 = lasdifYfor3;

							if (Up_Left[3] && Up_Left[0]) lasdifYfor2 = maxY * (-5.0 / 12.0);
							if (Up_Left[3] && Up_Left[2]) lasdifYfor11 = maxY * (-5.0 / 12.0);

							if (Rigth_Down[1] && Rigth_Down[0]) lasdifYfor3 = maxY1 * (-5.0 / 12.0);
							if (Rigth_Down[1] && Rigth_Down[2]) lasdifYfor14 = maxY1 * (-5.0 / 12.0);

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3]) lasdifYfor8 = maxY / 12.0;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor11 = maxY * 0.5;



							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1]) lasdifYfor9 = maxY1 / 12.0;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor14 = maxY1 * 0.5;



							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - 5.5 * min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - 5.5 * min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X, points[1].Y + lasdifYfor9) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X + 5.5 * min, points[0].Y - lasdifYfor11), new Drawing.Point(points[1].X + 5.5 * min, points[1].Y + lasdifYfor14) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points3, pen, null, matrix);


							pen.Width = framebordet.RenderedWidth / 6;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}

						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor10 = lasdifXfor4;
							lasdifXfor13 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor7 = lasdifXfor6;
							lasdifXfor15 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1]) lasdifXfor4 = maxY * (-5.0 / 12.0);
							if (Up_Left[2] && Up_Left[3]) lasdifXfor13 = maxY * (-5.0 / 12.0);

							if (Rigth_Down[0] && Rigth_Down[1]) lasdifXfor6 = maxY1 * (-5.0 / 12.0);
							if (Rigth_Down[0] && Rigth_Down[3]) lasdifXfor15 = maxY1 * (-5.0 / 12.0);

							if (Up_Left[2] && !Up_Left[1]) lasdifXfor4 = maxY * 0.5;
							if (Up_Left[2]) lasdifXfor10 = maxY / 12.0;
							if (Up_Left[2] && !Up_Left[3]) lasdifXfor13 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1]) lasdifXfor6 = maxY1 * 0.5;
							if (Rigth_Down[0]) lasdifXfor7 = maxY1 / 12.0;
							if (Rigth_Down[0] && !Rigth_Down[3]) lasdifXfor15 = maxY1 * 0.5;

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - 5.5 * min), new Drawing.Point(points[1].X + lasdifXfor6,
							points[1].Y - 5.5 * min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor10, points[0].Y), new Drawing.Point(points[1].X + lasdifXfor7,
							points[1].Y) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor13, points[0].Y + 5.5 * min), new Drawing.Point(points[1].X + lasdifXfor15,
							points[1].Y + 5.5 * min) };
							renderer.DrawPolygon(points1, pen, null, matrix);
							renderer.DrawPolygon(points3, pen, null, matrix);


							pen.Width = framebordet.RenderedWidth / 6;
							renderer.DrawPolygon(points2, pen, null, matrix);
						}
						else
							renderer.DrawPolygon(points, pen, null, matrix);
						return;
					}
					break;
				// Three lines, a quarter, a half and a quarter of the width, at -1.5/4, 0 and
				// +1.5/4, each with its own pen: the border color, then its channels times 0.66,
				// then times 0.33. With an auto color they are grey (170,170,170), grey (85,85,85)
				// and black.
				case BorderStyle.Emboss3D:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						Drawing.Pen pen1, pen2, pen3;
						pen.Width = framebordet.RenderedWidth / 4;
						double min = framebordet.RenderedWidth / 4 * 1.5;

						Drawing.Point[] points1, points2, points3;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;
							lasdifYfor11 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;
							lasdifYfor14 = lasdifYfor3;

							if (Up_Left[3] && Up_Left[0]) lasdifYfor2 = maxY * -0.25;
							if (Up_Left[3] && Up_Left[2]) lasdifYfor11 = maxY * -0.25;

							if (Rigth_Down[1] && Rigth_Down[0]) lasdifYfor3 = maxY1 * -0.25;
							if (Rigth_Down[1] && Rigth_Down[2]) lasdifYfor14 = maxY1 * -0.25;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3]) lasdifYfor8 = 0;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor11 = maxY * 0.5;


							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1]) lasdifYfor9 = 0;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor14 = maxY1 * 0.5;

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X, points[1].Y + lasdifYfor9) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X + min, points[0].Y - lasdifYfor11), new Drawing.Point(points[1].X + min, points[1].Y + lasdifYfor14) };
						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor10 = lasdifXfor4;
							lasdifXfor13 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor7 = lasdifXfor6;
							lasdifXfor15 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1]) lasdifXfor4 = maxY * (-1.0 / 4.0);
							if (Up_Left[2] && Up_Left[3]) lasdifXfor13 = maxY * (-1.0 / 4.0);

							if (Rigth_Down[0] && Rigth_Down[1]) lasdifXfor6 = maxY1 * (-1.0 / 4.0);
							if (Rigth_Down[0] && Rigth_Down[3]) lasdifXfor15 = maxY1 * (-1.0 / 4.0);

							if (Up_Left[2] && !Up_Left[1]) lasdifXfor4 = maxY * 0.5;
							if (Up_Left[2]) lasdifXfor10 = 0;
							if (Up_Left[2] && !Up_Left[3]) lasdifXfor13 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1]) lasdifXfor6 = maxY1 * 0.5;
							if (Rigth_Down[0]) lasdifXfor7 = 0;
							if (Rigth_Down[0] && !Rigth_Down[3]) lasdifXfor15 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - min), new Drawing.Point(points[1].X + lasdifXfor6,
							points[1].Y - min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor10, points[0].Y), new Drawing.Point(points[1].X + lasdifXfor7,
							points[1].Y) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor13, points[0].Y + min), new Drawing.Point(points[1].X + lasdifXfor15,
							points[1].Y + min) };
						}
						else
						{
							renderer.DrawPolygon(points, pen, null, matrix);
							return;
						}

						if (framebordet.Color.IsAuto || framebordet.Color.IsEmpty)
							pen1 = new Drawing.Pen(new Color(170, 170, 170));
						else
							pen1 = new Drawing.Pen(new Color(framebordet.Color.R, framebordet.Color.G, framebordet.Color.B));

						pen1.Width = framebordet.RenderedWidth / 4;
						renderer.DrawPolygon(points1, pen1, null, matrix);

						if (framebordet.Color.IsAuto || framebordet.Color.IsEmpty)
							pen2 = new Drawing.Pen(new Color(85, 85, 85));
						else
							pen2 = new Drawing.Pen(new Color((byte)(framebordet.Color.R * 0.66), (byte)(framebordet.Color.G * 0.66), (byte)(framebordet.Color.B * 0.66)));

						pen2.Width = framebordet.RenderedWidth / 2;
						renderer.DrawPolygon(points2, pen2, null, matrix);

						if (framebordet.Color.IsAuto || framebordet.Color.IsEmpty)
							pen3 = new Drawing.Pen(Color.Black);
						else
							pen3 = new Drawing.Pen(new Color((byte)(framebordet.Color.R * 0.33), (byte)(framebordet.Color.G * 0.33), (byte)(framebordet.Color.B * 0.33)));

						pen3.Width = framebordet.RenderedWidth / 4;
						renderer.DrawPolygon(points3, pen3, null, matrix);
						return;
					}
					break;
				// Same geometry as Emboss3D with the outer colors swapped: the darkest pen first
				// and the full color last.
				case BorderStyle.Engrave3D:
					pen.DashStyle = Drawing.LineDashStyle.Solid;

					if (points.Length == 2)
					{
						Drawing.Pen pen1, pen2, pen3;
						pen.Width = framebordet.RenderedWidth / 4;
						double min = framebordet.RenderedWidth / 4 * 1.5;

						Drawing.Point[] points1, points2, points3;

						if (dxC0_1 == 0 && dyC0_1 != 0)
						{
							lasdifYfor2 = maxY * -0.5;
							lasdifYfor8 = lasdifYfor2;
							lasdifYfor11 = lasdifYfor2;

							lasdifYfor3 = maxY1 * -0.5;
							lasdifYfor9 = lasdifYfor3;
							lasdifYfor14 = lasdifYfor3;

							if (Up_Left[3] && Up_Left[0]) lasdifYfor2 = maxY * -0.25;
							if (Up_Left[3] && Up_Left[2]) lasdifYfor11 = maxY * -0.25;

							if (Rigth_Down[1] && Rigth_Down[0]) lasdifYfor3 = maxY1 * -0.25;
							if (Rigth_Down[1] && Rigth_Down[2]) lasdifYfor14 = maxY1 * -0.25;

							if (Up_Left[3] && !Up_Left[0]) lasdifYfor2 = maxY * 0.5;
							if (Up_Left[3]) lasdifYfor8 = 0;
							if (Up_Left[3] && !Up_Left[2]) lasdifYfor11 = maxY * 0.5;


							if (Rigth_Down[1] && !Rigth_Down[0]) lasdifYfor3 = maxY1 * 0.5;
							if (Rigth_Down[1]) lasdifYfor9 = 0;
							if (Rigth_Down[1] && !Rigth_Down[2]) lasdifYfor14 = maxY1 * 0.5;

							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - min, points[0].Y - lasdifYfor2), new Drawing.Point(points[1].X - min, points[1].Y + lasdifYfor3) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X, points[0].Y - lasdifYfor8), new Drawing.Point(points[1].X, points[1].Y + lasdifYfor9) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X + min, points[0].Y - lasdifYfor11), new Drawing.Point(points[1].X + min, points[1].Y + lasdifYfor14) };
						}
						else if (dyC0_1 == 0 && dxC0_1 != 0)
						{
							lasdifXfor4 = maxY * -0.5;
							lasdifXfor10 = lasdifXfor4;
							lasdifXfor13 = lasdifXfor4;

							lasdifXfor6 = maxY1 * -0.5;
							lasdifXfor7 = lasdifXfor6;
							lasdifXfor15 = lasdifXfor6;

							if (Up_Left[2] && Up_Left[1]) lasdifXfor4 = maxY * (-1.0 / 4.0);
							if (Up_Left[2] && Up_Left[3]) lasdifXfor13 = maxY * (-1.0 / 4.0);

							if (Rigth_Down[0] && Rigth_Down[1]) lasdifXfor6 = maxY1 * (-1.0 / 4.0);
							if (Rigth_Down[0] && Rigth_Down[3]) lasdifXfor15 = maxY1 * (-1.0 / 4.0);

							if (Up_Left[2] && !Up_Left[1]) lasdifXfor4 = maxY * 0.5;
							if (Up_Left[2]) lasdifXfor10 = 0;
							if (Up_Left[2] && !Up_Left[3]) lasdifXfor13 = maxY * 0.5;

							if (Rigth_Down[0] && !Rigth_Down[1]) lasdifXfor6 = maxY1 * 0.5;
							if (Rigth_Down[0]) lasdifXfor7 = 0;
							if (Rigth_Down[0] && !Rigth_Down[3]) lasdifXfor15 = maxY1 * 0.5;


							points1 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor4, points[0].Y - min), new Drawing.Point(points[1].X + lasdifXfor6,
							points[1].Y - min) };
							points2 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor10, points[0].Y), new Drawing.Point(points[1].X + lasdifXfor7,
							points[1].Y) };
							points3 = new Drawing.Point[] { new Drawing.Point(points[0].X - lasdifXfor13, points[0].Y + min), new Drawing.Point(points[1].X + lasdifXfor15,
							points[1].Y + min) };
						}
						else
						{
							renderer.DrawPolygon(points, pen, null, matrix);
							return;
						}

						if (framebordet.Color.IsAuto || framebordet.Color.IsEmpty)
							pen1 = new Drawing.Pen(Color.Black);
						else
							pen1 = new Drawing.Pen(new Color((byte)(framebordet.Color.R * 0.33), (byte)(framebordet.Color.G * 0.33), (byte)(framebordet.Color.B * 0.33)));

						pen1.Width = framebordet.RenderedWidth / 4;
						renderer.DrawPolygon(points1, pen1, null, matrix);

						if (framebordet.Color.IsAuto || framebordet.Color.IsEmpty)
							pen2 = new Drawing.Pen(new Color(85, 85, 85));
						else
							pen2 = new Drawing.Pen(new Color((byte)(framebordet.Color.R * 0.66), (byte)(framebordet.Color.G * 0.66), (byte)(framebordet.Color.B * 0.66)));

						pen2.Width = framebordet.RenderedWidth / 2;
						renderer.DrawPolygon(points2, pen2, null, matrix);

						if (framebordet.Color.IsAuto || framebordet.Color.IsEmpty)
							pen3 = new Drawing.Pen(new Color(170, 170, 170));
						else
							pen3 = new Drawing.Pen(new Color(framebordet.Color.R, framebordet.Color.G, framebordet.Color.B));

						pen3.Width = framebordet.RenderedWidth / 4;
						renderer.DrawPolygon(points3, pen3, null, matrix);
						return;
					}
					break;
				// Any other style draws one solid line.
				default:
					pen.DashStyle = Drawing.LineDashStyle.Solid;
					break;
			}
			// Single-line draw for simple styles, and for multi-line styles given a point count
			// other than two.
			renderer.DrawPolygon(points, pen, null, matrix);
		}

		/// <summary>
		/// Applies MinCellWidth to one child of a row frame, treated as a container.
		/// </summary>
		private double MaxCellWidthTextFrame(FrameBase frame)
		{
			return MinCellWidth(frame as FramesContainer);
		}
		/// <summary>
		/// Applies MinCellWidth2 to one child of a row frame, treated as a container.
		/// </summary>
		private double MaxCellWidthTextFrame2(FrameBase frame)
		{
			return MinCellWidth2(frame as FramesContainer);

		}
		#endregion
	}
}
