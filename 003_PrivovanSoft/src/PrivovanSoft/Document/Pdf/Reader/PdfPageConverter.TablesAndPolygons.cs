/*
 * Turns the page's stroked and filled paths into CPolygon objects and finds tables among them.
 * FillPath and StrokePath clip the current graphicsPath against the graphics state's clipping path
 * through the shared Clipper instance and pass each piece to CreatePolygon. CreatePolygon rotates
 * the points into page space, marks axis-aligned shapes as orthogonal and stamps them with a
 * running z-order. TablesDetection then takes thin orthogonal polygons, groups the ones that
 * touch, and lets MakeTable build a grid of row and column edges, cell borders, merged regions and
 * cell text, which it takes out of text0, text90 and text270. JoinNestedTables then nests tables
 * whose bounds overlap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using ClipperLib;
using System.Linq;
using PrivovanSoft.Document;


namespace PrivovanSoft.Document.Pdf.Reader
{

	internal partial class PdfPageConverter : IRenderListener
	{
		#region Tables Detection

		/// <summary>
		/// Builds a CTable from one group of touching polygons, or returns null when the group is
		/// not a usable table: too few edges, a single cell, no text, or text that falls outside
		/// every merged region.
		/// </summary>
		private CTable MakeTable(CBlock tableregion)
		{
			// Every orthogonal segment of every polygon goes into the list for its direction.
			List<COrthoLine> hlines = new List<COrthoLine>();
			List<COrthoLine> vlines = new List<COrthoLine>();
			foreach (CPolygon polygon in tableregion.list)
			{
				foreach (COrthoLine ortholine in polygon.ortholines)
				{
					if (ortholine.order == EOrder.Horizontal)
					{
						hlines.Add(ortholine);
						// A long enough line also adds a zero-length line of the other direction
						// at each of its ends, so its endpoints can open or join a row or column
						// edge.
						if (ortholine.Length >= ortholineroundrange)
						{
							// correcting ends of horizontal orthogonal lines to reduce count of table columns
							// may not be correct for curved tables edges
							vlines.Add(new COrthoLine(ortholine.start, EOrder.Vertical));
							vlines.Add(new COrthoLine(ortholine.end, EOrder.Vertical));
						}
					}
					else
					{
						vlines.Add(ortholine);
						if (ortholine.Length >= ortholineroundrange)
						{
							// correcting ends of vertical orthogonal lines to reduce count of table rows
							// may not be correct for curved tables edges
							hlines.Add(new COrthoLine(ortholine.start, EOrder.Horizontal));
							hlines.Add(new COrthoLine(ortholine.end, EOrder.Horizontal));
						}
					}
				}
			}

			// At least one horizontal and one vertical line are needed to form any grid.
			if (hlines.Count == 0 || vlines.Count == 0) return null;

			List<CTableEdge> rows = new List<CTableEdge>();

			// Groups horizontal lines into row edges; each new edge starts only below the running
			// threshold, so row positions fall strictly from first to last.
			hlines.Sort(HOrthoLinesComparer);

			{
				CTableEdge rowedge = null;
				float previous = float.MaxValue;
				foreach (COrthoLine hline in hlines)
				{
					// Example with ortholineroundrange 2: a line at 500 opens an edge and sets the
					// threshold to 498; a line at 499 joins that edge; a line at 480 opens the
					// next one.
					if (hline.maxpos <= previous)
					{
						previous = hline.maxpos - ortholineroundrange;
						rowedge = new CTableEdge(hline.maxpos, EOrder.Horizontal);
						rows.Add(rowedge);
					}
					// Only lines that carry a polygon are added to the edge, and the edge's width
					// pushes the threshold further down so a thick rule is not split into two
					// rows.
					if (hline.polygon != null)
					{
						rowedge.AddLine(hline);
						previous = Math.Min(previous, rowedge.position - rowedge.width);
					}
				}

				List<CTableEdge> columns = new List<CTableEdge>();
				vlines.Sort(VOrthoLinesComparer);
				{
					CTableEdge columnedge = null;
					float previous2 = float.MinValue;
					float previous3 = 0;
					foreach (COrthoLine vline in vlines)
					{
						// Columns mirror the rows but run upward by minpos: with range 2, lines at
						// 100 and 101 share one edge and a line at 150 opens a new one.
						if (vline.minpos >= previous2)
						{
							previous2 = vline.minpos + ortholineroundrange;
							previous3 = vline.minpos;
							columnedge = new CTableEdge(vline.position, EOrder.Vertical);
							columns.Add(columnedge);
						}
						if (vline.polygon != null)
						{
							columnedge.AddLine(vline);
							// Once real lines are added, the column position is recentred on the
							// middle of the edge's width, measured from the minpos of the line
							// that opened it.
							columnedge.position = previous3 + columnedge.width / 2;
							previous2 = Math.Max(previous2, previous3 + columnedge.width);
						}
					}

					hlines.Clear();
					vlines.Clear();

					// N edges bound N-1 rows or columns.
					int rcount = rows.Count - 1;
					int ccount = columns.Count - 1;
					// A grid with no inner cells, or a lone 1x1 box, is not treated as a table.
					if (rcount < 1 || ccount < 1 || (rcount == 1 && ccount == 1)) return null;

					CTable table = new CTable(rcount, ccount);
					List<CPolygon> cellbkgrds = new List<CPolygon>();
					for (int r = 0; r < rcount; r++)
					{
						CTableRow rowtbl = table.GetRow(r);
						CTableEdge rtop = rows[r];
						CTableEdge rbottom = rows[r + 1];

						// Rows are ordered top to bottom with falling positions, so this
						// difference is positive.
						rowtbl.height = rtop.position - rbottom.position;

						for (int c = 0; c < ccount; c++)
						{
							CTableCell celltbl = rowtbl[c];
							CTableEdge cleft = columns[c];
							CTableEdge cright = columns[c + 1];

							celltbl.width = cright.position - cleft.position;

							// cell fill color
							cleft.UpdateFillPolygons(cellbkgrds, rbottom.position, rtop.position - rtop.width);
							CPolygon cellbkgrd = null;
							// Picks the fill polygon with the highest ZOrder, the one drawn last,
							// as the visible cell background.
							foreach (CPolygon polygon in cellbkgrds)
							{
								if ((cellbkgrd == null) || (cellbkgrd.ZOrder < polygon.ZOrder))
								{
									cellbkgrd = polygon;
								}
							}
							if (cellbkgrd != null)
							{
								celltbl.fillcolor = cellbkgrd.color;
								celltbl.fillorder = cellbkgrd.ZOrder;
							}
							else
							{
								// With no fill polygon, a wide line on the top edge, then on the
								// left edge, inside the cell gives the colour; otherwise the cell
								// gets Color.Empty.
								COrthoLine wideline = rtop.GetWideOrthoLine(cleft.position, cright.position, 
												                            rbottom.position, rtop.position - rtop.width);
								if (wideline == null)
								{
									wideline = cleft.GetWideOrthoLine(rbottom.position, rtop.position - rtop.width, cleft.position, cright.position);
								}
								if (wideline != null)
								{
									celltbl.fillcolor = wideline.polygon.color;
								}
								else
								{
									celltbl.fillcolor = Color.Empty;
								}
							}

							if (c > 0)
							{
								// Neighbouring cells share one border object, so a later change to
								// one cell's side is seen from the other cell.
								celltbl.brdleft = rowtbl[c - 1].brdright;
							}
							else
							{
								// Only outer sides get a virtual border when no line is found; an
								// inner side left null means no border there, and null sides are
								// what the merge step joins across.
								celltbl.brdleft = cleft.GetCellBorder(rbottom.position, rtop.position - rtop.width, celltbl.fillcolor);
								if (celltbl.brdleft == null)
								{
									celltbl.brdleft = new CCellBorder(); // virtual
								}
							}
							celltbl.brdright = cright.GetCellBorder(rbottom.position, rtop.position - rtop.width, celltbl.fillcolor);
							if ((c == ccount - 1) && (celltbl.brdright == null))
							{
								celltbl.brdright = new CCellBorder(); // virtual
							}
							if (r > 0)
							{
								celltbl.brdtop = table[r - 1, c].brdbottom;
							}
							else
							{
								// Horizontal lookups run between the centres of the two column
								// edges, inset by half their widths.
								celltbl.brdtop = rtop.GetCellBorder(cleft.position + cleft.width / 2, cright.position - cright.width / 2, celltbl.fillcolor);
								if (celltbl.brdtop == null)
								{
									celltbl.brdtop = new CCellBorder(); // virtual
								}
							}
							celltbl.brdbottom = rbottom.GetCellBorder(cleft.position + cleft.width / 2, cright.position - cright.width / 2, celltbl.fillcolor);
							if ((r == rcount - 1) && (celltbl.brdbottom == null))
							{
								celltbl.brdbottom = new CCellBorder(); // virtual
							}
						}
						cellbkgrds.Clear();
					}

					// align borders
					for (int r = 0; r < rcount; r++)
					{
						// A border whose colour equals the fill of both cells it separates cannot
						// be seen, so it is dropped from both sides and the cells can merge.
						for (int c = 1; c < ccount; c++)
						{
							CTableCell cell1 = table[r, c - 1];
							CTableCell cell2 = table[r, c];
							// merge virtual vertical borders into one
							if ((cell1.fillcolor == cell2.fillcolor) &&
								(cell1.brdright != null && cell2.brdleft != null) &&
								(cell1.fillcolor == cell1.brdright.color) &&
								(cell1.brdright.color == cell2.brdleft.color))
							{
								cell1.brdright = null;
								cell2.brdleft = null;
							}
						}
					}
					for (int c = 0; c < ccount; c++)
					{
						for (int r = 1; r < rcount; r++)
						{
							CTableCell cell1 = table[r - 1, c];
							CTableCell cell2 = table[r, c];
							// merge virtual horizontal borders into one
							if ((cell1.fillcolor == cell2.fillcolor) &&
								(cell1.brdbottom != null && cell2.brdtop != null) &&
								(cell1.fillcolor == cell1.brdbottom.color) &&
								(cell1.brdbottom.color == cell2.brdtop.color))
							{
								cell1.brdbottom = null;
								cell2.brdtop = null;
							}
						}
					}
					// Here r indexes columns. Where two top-row cells have no border between them
					// but their top borders differ, being present on only one or not Equal,
					// SetBVBorder is called for the left cell; the bottom row does the same with
					// SetTVBorder.
					for (int r = 0; r < ccount - 1; r++)
					{
						CTableCell cell1 = table[0, r];
						CTableCell cell2 = table[0, r + 1];
						if (cell1.brdright == null)
						{
							if (cell1.brdtop != null ^ cell2.brdtop != null)
							{
								table.SetBVBorder(0, r);
							}
							else if ((cell1.brdtop != null) && (!cell1.brdtop.Equals(cell2.brdtop)))
							{
								table.SetBVBorder(0, r);
							}
						}
						cell1 = table[rcount - 1, r];
						cell2 = table[rcount - 1, r + 1];
						if (cell1.brdright == null)
						{
							if (cell1.brdbottom != null ^ cell2.brdbottom != null)
							{
								table.SetTVBorder(rcount - 1, r);
							}
							else if ((cell1.brdbottom != null) && (!cell1.brdbottom.Equals(cell2.brdbottom)))
							{
								table.SetTVBorder(rcount - 1, r);
							}
						}

					}
					// Looks at each 2x2 block through its top-left and bottom-right cells: when
					// both inner vertical sides are open and the horizontal sides differ, Set
					// calls are made for the block.
					for (int r = 0; r < rcount - 1; r++)
					{
						for (int c = 0; c < ccount - 1; c++)
						{
							CTableCell cell1 = table[r, c];
							CTableCell cell2 = table[r + 1, c + 1];
							if ((cell1.brdright == null) && (cell2.brdleft == null))
							{
								if (cell1.brdbottom != null ^ cell2.brdtop != null)
								{
									table.SetTVBorder(r, c);
									table.SetBVBorder(r + 1, c);
								}
								else if ((cell1.brdbottom != null) && (!cell1.brdbottom.Equals(cell2.brdtop)))
								{
									table.SetBVBorder(r + 1, c);
								}
							}
						}
					}
					// Same test down the first and last columns, comparing the outer vertical
					// borders of vertically adjacent cells whose shared horizontal side is open.
					for (int r = 0; r < rcount - 1; r++)
					{
						CTableCell cell1 = table[r, 0];
						CTableCell cell2 = table[r + 1, 0];
						if (cell1.brdbottom == null)
						{
							if (cell1.brdleft == null ^ cell2.brdleft == null)
							{
								table.SetRVBorder(r, 0);
							}
							else if ((cell1.brdleft != null) && (!cell1.brdleft.Equals(cell2.brdleft)))
							{
								table.SetRVBorder(r, 0);
							}
						}
						cell1 = table[r, ccount - 1];
						cell2 = table[r + 1, ccount - 1];
						if (cell1.brdbottom == null)
						{
							if (cell1.brdright == null ^ cell2.brdright == null)
							{
								table.SetLVBorder(r, ccount - 1);
							}
							else if ((cell1.brdright != null) && (!cell1.brdright.Equals(cell2.brdright)))
							{
								table.SetLVBorder(r, ccount - 1);
							}
						}
					}
					// When a 2x2 block has open horizontal sides, a real vertical border on only
					// one side, or two that differ, leads to Set calls for the open side.
					for (int r = 0; r < rcount - 1; r++)
					{
						for (int c = 0; c < ccount - 1; c++)
						{
							CTableCell cell1 = table[r, c];
							CTableCell cell2 = table[r + 1, c + 1];
							if ((cell1.brdbottom == null) && (cell2.brdtop == null))
							{
								if ((cell2.brdleft != null) && (!cell2.brdleft.IsVirtual))
								{
									if (cell1.brdright == null)
									{
										table.SetLVBorder(r, c);
										table.SetRVBorder(r, c + 1);
									}
									else if (cell1.brdright.IsVirtual || !cell1.brdright.Equals(cell2.brdleft))
									{
										table.SetRVBorder(r, c + 1);
									}
								}
								else if ((cell1.brdright != null) && (!cell1.brdright.IsVirtual))
								{
									if (cell2.brdleft == null)
									{
										table.SetLVBorder(r, c);
										table.SetRVBorder(r, c + 1);
									}
									else if (cell2.brdleft.IsVirtual || !cell2.brdleft.Equals(cell1.brdright))
									{
										table.SetLVBorder(r, c);
									}
								}
							}
						}
					}
					// When exactly one of the two inner vertical sides is open, a real horizontal
					// border on only one side leads to a Set call for the other cell.
					for (int r = 0; r < rcount - 1; r++)
					{
						for (int c = 0; c < ccount - 1; c++)
						{
							CTableCell cell1 = table[r, c];
							CTableCell cell2 = table[r + 1, c + 1];
							if ((cell1.brdright == null) ^ (cell2.brdleft == null))
							{
								if (cell1.brdbottom != null && !cell1.brdbottom.IsVirtual && cell2.brdtop == null)
								{
									table.SetRVBorder(r, c + 1);
								}
								else if (cell2.brdtop != null && !cell2.brdtop.IsVirtual && cell1.brdbottom == null)
								{
									table.SetLVBorder(r, c);
								}
							}
						}
					}

					// Builds merged regions row by row: an open top side extends the region above
					// downward, and otherwise a new region opens and grows right across open right
					// sides.
					for (int r = 0; r < rcount; r++)
					{
						int c = 0;
						while (c < ccount)
						{
							CTableCell cell = table[r, c];
							if (cell.brdtop == null)
							{
								// Reads row r-1 only for a cell with no top border; row 0 cells
								// were given a top border, virtual if none was found, when they
								// were built.
								CMergedRegion region = table[r - 1, c].region;
								for (int i = c; i < c + region.mc; i++)
								{
									table[r, i].region = region; // merge by rows
								}
								region.Bottom = rows[r + 1].position;
								region.mr = region.mr + 1;
								if (region.brdleft != null && !region.brdleft.Equals(table[r, c].brdleft))
								{
									region.brdleft = null;
								}
								if (region.brdright != null && !region.brdright.Equals(table[r, c + region.mc - 1].brdright))
								{
									region.brdright = null;
								}
								// The region's bottom border is kept only if every spanned column
								// in this row has the same one.
								if (table[r, c].brdbottom != null)
								{
									region.Bottom = rows[r + 1].position;
									region.brdbottom = table[r, c].brdbottom;
									if (region.brdbottom != null)
									{
										for (int i = c; i < c + region.mc; i++)
										{
											if (!region.brdbottom.Equals(table[r, i].brdbottom))
											{
												region.brdbottom = null;
												break;
											}
										}
									}
								}
								// Skips the columns already covered by the region that was
								// extended.
								c += region.mc;
							}
							else
							{
								CMergedRegion region = new CMergedRegion();
								region.text = new CTextBlock();
								table.MergedRegions.AddItem(region);
								region.sr = r;
								region.sc = c;
								table[r, c].region = region;
								region.fillcolor = table[r, c].fillcolor;
								region.ZOrder = table[r, c].fillorder;
								region.brdleft = table[r, c].brdleft; // borders for merged regions
								region.brdtop = table[r, c].brdtop;
								region.brdbottom = table[r, c].brdbottom;
								region.Left = columns[c].position;
								region.Top = rows[r].position;
								region.Bottom = rows[r + 1].position;
								// The post-increment tests cell c and then moves on. Example: cell
								// 0 has no right border and cell 1 has one, so cell 1 joins, the
								// loop stops with c at 2, and the region's right side comes from
								// cell 1.
								while (table[r, c++].brdright == null)
								{
									table[r, c].region = region; // merge by columns
									if ((region.brdtop != null) && (!region.brdtop.Equals(table[r, c].brdtop)))
									{
										region.brdtop = null;
									}
									if ((region.brdbottom != null) && (!region.brdbottom.Equals(table[r, c].brdbottom)))
									{
										region.brdbottom = null;
									}
									region.mc = region.mc + 1;
								}
								region.brdright = table[r, c - 1].brdright;
								// After the loop c is one past the last merged cell, so columns[c]
								// is the region's right edge.
								region.Right = columns[c].position;
							}
						}
					}

					table.Left = table.MergedRegions.Left = columns[0].position;
					table.Right = table.MergedRegions.Right = columns[columns.Count - 1].position;
					table.Top = table.MergedRegions.Top = rows[0].position;
					CTableEdge lastrow = rows[rows.Count - 1];
					// The table bottom includes the thickness of the last rule, while the
					// merged-region bottom stays on the edge position.
					table.Bottom = lastrow.position - lastrow.width; // use actual table bounds
					table.MergedRegions.Bottom = lastrow.position;

					rows.Clear();
					columns.Clear();

					table.RemoveDubRC();

					// The grid is checked again because RemoveDubRC may have changed its size.
					if (table.RowCount < 1 || table.ColCount < 1 || (table.RowCount == 1 && table.ColCount == 1)) return null;

					// find text in table and combine it into nested TextBlocks
					CTextBlock text_h = new CTextBlock();
					CTextBlock text_r90 = new CTextBlock();
					CTextBlock text_r270 = new CTextBlock();

					//find all text blocks on page within table bounds
					text0.FindItems(text_h.list, table.Bounds, true);
					// A grid with no horizontal text inside its bounds is treated as plain
					// graphics.
					if (text_h.IsEmpty) return null; // false table (containing regions having no text)

					// and assign them to merged regions
					{
						CBlock blocks_h = new CBlock();
						blocks_h.AddItems(text_h);
						foreach (CMergedRegion region in table.MergedRegions.list)
						{
							// Each region takes the horizontal text it contains; matched items are
							// removed so that only text outside every region is left.
							if (blocks_h.FindItems2(region.text.list, region.Bounds, false, true, 1f, 0.5f) > 0)
							{
								region.text.Bounds = region.Bounds; // expand to region bounds
								blocks_h.RemoveItems(region.text.list);
							}
						}
						// Any text left over means the grid does not hold the text around it, so
						// no table is returned.
						if (blocks_h.ItemsCount > 0) return null; // there are some free text blocks

						// The table rectangle with its axes swapped, to match the coordinates of
						// the text rotated by 90 degrees; the 270-degree box below is built the
						// same way.
						RectangleF cropBox90 = new RectangleF(table.Bottom, pageSize.Width - table.Left, table.Top - table.Bottom, table.Left - table.Right);
						{
							// process vertical text rotated by 90 degrees, analogously
							CTextBlock text_90 = new CTextBlock();
							if (text90.FindItems(text_90.list, cropBox90, true) > 0)
							{
								foreach (CMergedRegion region in table.MergedRegions.list)
								{
									// Only regions that got no horizontal text are searched for
									// rotated text.
									if (region.text.IsEmpty)
									{
										cropBox90 = new RectangleF(region.Bottom, pageSize.Width - region.Left, region.Top - region.Bottom, region.Left - region.Right);
										if (text_90.FindItems(region.text.list, cropBox90, false) > 0)
										{
											region.textflow = TextDirection.BottomToTop;
											region.text.Bounds = cropBox90;
											text_r90.AddItems(region.text);
										}
									}
								}
							}
							RectangleF cropBox270 = new RectangleF(pageSize.Height - table.Top, table.Right, table.Top - table.Bottom, table.Left - table.Right);
							{
								CTextBlock text_270 = new CTextBlock();
								if (text270.FindItems(text_270.list, cropBox270, true) > 0)
								{
									foreach (CMergedRegion region in table.MergedRegions.list)
									{
										if (region.text.IsEmpty)
										{
											cropBox270 = new RectangleF(pageSize.Height - region.Top, region.Right, region.Top - region.Bottom, region.Left - region.Right);
											if (text_270.FindItems(region.text.list, cropBox270, false) > 0)
											{
												region.textflow = TextDirection.TopToBottom;
												region.text.Bounds = cropBox270;
												text_r270.AddItems(region.text);
											}
										}
									}
								}
								// The table's z-order is the highest among its region block and
								// the three text groups.
								text_h.ComputeZOrder();
								text_r90.ComputeZOrder();
								text_r270.ComputeZOrder();
								table.ZOrder = Math.Max(tableregion.ZOrder, Math.Max(text_h.ZOrder, Math.Max(text_r90.ZOrder, text_r270.ZOrder)));
								// Text that now belongs to the table leaves the page-level
								// collections so later steps do not place it again.
								text0.RemoveItems(text_h.list);
								text90.RemoveItems(text_r90.list);
								text270.RemoveItems(text_r270.list);
								foreach (CMergedRegion region in table.MergedRegions.list)
								{
									if (!region.text.IsEmpty)
									{
										FillCellText(region);
									}
								}

								return table;
							}
						}
					}
				}
			}
		}

		#endregion


		#region Nested Tables Aggregation

		protected CBlock SelectOrthogonalPolygons(CBlock polygons)
		{
			// Keeps orthogonal polygons with a line width of at most 2.5 that are stroked or are
			// rectangles; these are the candidate table edges.
			CBlock blocks = new CBlock(); // to keep table edges remaining in polygons
			foreach (CPolygon polygon in polygons.list)
			{
				if (polygon.orthogonal && (polygon.linewidth <= 2.5))
				{
					if (polygon.stroke || polygon.IsRectangle)
					{
						blocks.AddItem(polygon);
					}
				}
			}
			return blocks;
		}

		protected CBlock TablesDetection(CBlock polygons)
		{
			CBlock table_edges = SelectOrthogonalPolygons(polygons);

			// Walks backwards so that RemoveItem does not shift items not yet checked. Pure white
			// edges are dropped whatever their alpha and stay with the plain polygons.
			for (int i = table_edges.ItemsCount - 1; i >= 0; i--)
			{
				if (table_edges[i] != null && table_edges[i] is CPolygon)
				{
					var p = (CPolygon)table_edges[i];
					if (p.color.R == 255 && p.color.G == 255 && p.color.B == 255)
						table_edges.RemoveItem(i);
				}
			}


			// Candidate edges leave the plain polygon list; groups that fail to form a table are
			// put back below.
			polygons.RemoveItems(table_edges.list);

			// Polygons that touch within ortholineroundrange end up in the same group.
			CBlock groups = GetIntersectingPolygons(table_edges, ortholineroundrange);

			groups.SortByArea(); // smaller tables should be on the top of table stack

			// find tables and underlying belonging lines
			CBlock tables = new CBlock();
			foreach (CBlock group in groups.list)
			{
				CTable table = MakeTable(group);
				if (table != null)
				{
					// Inserting at index 0 returns the tables in the reverse of the order they
					// were processed.
					tables.InsertItem(table, 0);
				}
				else
				{
					polygons.AddItems(group);
				}
			}

			return tables;
		}

		/// <summary>
		/// Moves every later table whose bounds meet table i into its NestedTables and recomputes
		/// its bounds.
		/// </summary>
		protected void JoinNestedTables(CBlock tables)
		{
			//correct tables bounds and make nested tables consistent;
			for (int i = 0; i < tables.ItemsCount; i++)
			{
				int j = i + 1;
				var table = tables[i] as CTable;
				while (j < tables.ItemsCount)
				{
					// After RemoveItem the next table moves into slot j, so j advances only when
					// nothing was removed.
					if (table.IntersectWith(tables[j].Bounds, 0))
					{
						table.NestedTables.InsertItem(tables[j], 0);
						tables.RemoveItem(j);
					}
					else j++;
				}

				if (table.NestedTables.ItemsCount > 0)
				{
					table.ComputeBounds();
				}
			}
		}

		#endregion


		#region Polygons Extraction

		/// <summary>
		/// Turns one point sequence into a CPolygon and appends it to polygons; the caller's array
		/// is rewritten with the rotated points.
		/// </summary>
		private void CreatePolygon(PointF[] points, bool stroke, GraphicsState gs)
		{
			// Fewer than two points, or a fully transparent colour, produce nothing.
			if (points.Length < 2) return;
			Color color = stroke ? gs.GetStrokingColor() : gs.GetNonStrokingColor();
			if (color.A == 0) return;
			PointF[] polygon = new PointF[points.Length];

			int i, j;
			bool orthogonal = true;
			j = 0; i = 0;
			while (j < points.Length)
			{
				points[j] = GetRotatedPoint(points[j].X, points[j].Y);
				// When three points in a row lie on one vertical or horizontal line with the
				// middle point between the others, the middle point is overwritten. Example:
				// (0,0),(0,5),(0,10) becomes (0,0),(0,10).
				if (j > 1)
				{
					if (((points[j].X == points[j - 1].X) && (points[j].X == points[j - 2].X) &&
						 (points[j].Y >= points[j - 1].Y && points[j - 1].Y >= points[j - 2].Y ||
						  points[j].Y <= points[j - 1].Y && points[j - 1].Y <= points[j - 2].Y)) ||
						((points[j].Y == points[j - 1].Y) && (points[j].Y == points[j - 2].Y) &&
						 (points[j].X >= points[j - 1].X && points[j - 1].X >= points[j - 2].X ||
						  points[j].X <= points[j - 1].X && points[j - 1].X <= points[j - 2].X)))
					{
						i--; // remove point from polygon - not needed
					}
				}
				polygon[i] = points[j];
				// The shape stays orthogonal only if every kept segment changes X or Y by no more
				// than ortholinesmoothing.
				orthogonal &= (i == 0 || Math.Abs(polygon[i].X - polygon[i - 1].X) <= ortholinesmoothing ||
							          Math.Abs(polygon[i].Y - polygon[i - 1].Y) <= ortholinesmoothing);
				j++; i++;
			}
			// Shrinks the array only when points were dropped.
			if (j != i)
			{
				Array.Resize(ref polygon, i);
			}

			float linewidth = gs.GetScaledLineWidth();
			int linecap = gs.lineCap;

			// Five points with the first equal to the last form a closed orthogonal box whose
			// opposite corners are points 0 and 2.
			if ((polygon.Length == 5) && orthogonal && (polygon[0] == polygon[polygon.Length - 1]))
			{
				// treat thin bar as filled line
				float dx = Math.Abs(polygon[0].X - polygon[2].X);
				float dy = Math.Abs(polygon[0].Y - polygon[2].Y);
				float lw = linewidth;
				// A box no thicker than 2.5 becomes a two-point stroked line through its middle.
				// Example: a fill from (10,100) to (200,101.5) gives a line at y 100.75 from x 10
				// to 200 with width 1.5.
				if ((dx <= 2.5) || (dy <= 2.5))
				{
					if (dx <= dy)
					{
						PointF[] line = new PointF[2];
						// The line width is the box thickness, plus the pen width when the box was
						// stroked; a stroked box's line is also extended by half the pen width at
						// each end.
						linewidth = stroke ? dx + linewidth : dx; // to compute correct line path width
						float x = Math.Min(polygon[0].X, polygon[2].X) + dx / 2;
						float lw2 = stroke ? lw / 2 : 0;
						float y1 = Math.Min(polygon[0].Y, polygon[2].Y) - lw2;
						float y2 = Math.Max(polygon[0].Y, polygon[2].Y) + lw2;
						line[0] = new PointF(x, y1);
						line[1] = new PointF(x, y2);
						polygon = line;
						// A flat cap keeps the line's length equal to the box it came from.
						linecap = 0; // flat
						stroke = true;
					}
					else
					{
						PointF[] line = new PointF[2];
						linewidth = stroke ? dy + linewidth : dy;
						float y = Math.Min(polygon[0].Y, polygon[2].Y) + dy / 2;
						float lw2 = stroke ? lw / 2 : 0;
						float x1 = Math.Min(polygon[0].X, polygon[2].X) - lw2;
						float x2 = Math.Max(polygon[0].X, polygon[2].X) + lw2;
						line[0] = new PointF(x1, y);
						line[1] = new PointF(x2, y);
						polygon = line;
						linecap = 0;
						stroke = true;
					}
				}
			}

			CPolygon p = new CPolygon();
			p.points = polygon;
			p.ComputeBounds();
			p.stroke = stroke;
			p.color = color;
			p.linewidth = linewidth;
			p.linejoin = gs.lineJoin;
			p.linecap = linecap;
			p.miterlimit = gs.miterLimit;
			p.linedashing = (gs.dashArray != null) && (gs.dashArray.Length > 0);
			if (p.linedashing)
			{
				p.dashphase = gs.dashPhase;
				// The dash array is cloned so later changes to the graphics state do not reach
				// this polygon.
				p.dasharray = (float[])gs.dashArray.Clone();
			}
			p.orthogonal = orthogonal;
			if (orthogonal)
			{
				p.CreateOrthoLines();
			}
			// The running counter records drawing order; higher values were drawn later and lie on
			// top.
			p.ZOrder = zordercounter++;
			polygons.list.Add(p);
		}

		#endregion


		#region Polygons Clipping

		private List<IntPoint> PointsToPolygon(PointF[] points)
		{
			List<IntPoint> polygon = new List<IntPoint>(points.Length);
			for (int i = 0; i < points.Length; i++)
			{
				// Clipper works in integers, so coordinates are scaled by 10000 and truncated,
				// keeping four decimal places; PolygonToPoints divides by the same factor.
				polygon.Add(new ClipperLib.IntPoint((long)(points[i].X * 10000), (long)(points[i].Y * 10000)));

			}
			return polygon;
		}

		private PointF[] PolygonToPoints(List<IntPoint> polygon)
		{
			PointF[] points = new PointF[polygon.Count];
			for (int i = 0; i < polygon.Count; i++)
			{
				points[i].X = polygon[i].X / 10000f;
				points[i].Y = polygon[i].Y / 10000f;
			}
			return points;
		}


		/// <summary>
		/// Moves a point to the crop box origin and turns it by the page rotation. Example:
		/// rotation 90 with crop box (0,0,600,800) maps (100,200) to (200,500). Other rotation
		/// values only translate.
		/// </summary>
		private PointF GetRotatedPoint(float x, float y)
		{
			switch (pageRotation)
			{
				case 90: return new PointF((y - cropBox.Y), (cropBox.Width - (x - cropBox.X)));
				case 180: return new PointF((cropBox.Width - x + cropBox.X), (cropBox.Height - y + cropBox.Y));
				case 270: return new PointF((cropBox.Height - y + cropBox.Y), (x - cropBox.X));
				default: return new PointF(x - cropBox.X, y - cropBox.Y);
			}
		}

		/// <summary>
		/// Adds each subpath with more than two points to the shared clipper under the given role;
		/// subpaths of two points or fewer are skipped.
		/// </summary>
		private void UpdateClipper(GraphicsPath path, PolyType polytype)
		{
			bool connected;
			GraphicsPath sp = new GraphicsPath();
			GraphicsPathIterator iterator = new GraphicsPathIterator(path);
			iterator.Rewind();
			while (iterator.NextSubpath(sp, out connected) > 0)
			{
				if (sp.PointCount > 2)
				{
					clipper.AddPolygon(PointsToPolygon(sp.PathPoints), polytype);
				}
			}
			iterator.Dispose();
		}

		private PointF[] ExPolygonToPoints(ExPolygon polygon)
		{
			// Appends the first point to close the outer ring; this changes the ExPolygon that was
			// passed in.
			polygon.outer.Add(polygon.outer[0]);
			if (polygon.holes.Count > 0)
			{
				PointF[] outer = PolygonToPoints(polygon.outer);
				PointF[][] holes = new PointF[polygon.holes.Count][];
				for (int i = 0; i < polygon.holes.Count; i++)
				{
					holes[i] = PolygonToPoints(polygon.holes[i]);
				}
				// Holes are handed to PolygonHoleFixer together with the outer ring, and its
				// single point array is returned.
				return PolygonHoleFixer.Execute(outer, holes);
			}
			return PolygonToPoints(polygon.outer);
		}

		private GraphicsPath GetTranslatedPath(GraphicsPath path, float dx, float dy)
		{
			// Works on a clone, so the caller's path keeps its coordinates; the matrix is a pure
			// translation by dx and dy.
			var ntp = (GraphicsPath)path.Clone();
			ntp.Transform(new Matrix(1, 0, 0, 1, dx, dy));
			return ntp;
		}

		/// <summary>
		/// Enlarges a clipping subpath by half the line width, so strokes lying on the clip edge
		/// are not cut away. It clears the shared clipper and overwrites clipperSolution.
		/// </summary>
		private PointF[] GetOuterPolygon(GraphicsPath path, float lineWidth)
		{
			float offset = lineWidth / 2;
			clipper.Clear();
			// add offset to outside rectangle for each complex path point (need to bypass pixels round effect)
			UpdateClipper(path, PolyType.ptSubject);
			// The union of the path shifted in eight directions approximates an outward offset of
			// the outline.
			UpdateClipper(GetTranslatedPath(path, offset, offset), PolyType.ptSubject);
			UpdateClipper(GetTranslatedPath(path, -offset, -offset), PolyType.ptSubject);
			UpdateClipper(GetTranslatedPath(path, offset, -offset), PolyType.ptSubject);
			UpdateClipper(GetTranslatedPath(path, -offset, offset), PolyType.ptSubject);
			UpdateClipper(GetTranslatedPath(path, 0, offset), PolyType.ptSubject);
			UpdateClipper(GetTranslatedPath(path, 0, -offset), PolyType.ptSubject);
			UpdateClipper(GetTranslatedPath(path, offset, 0), PolyType.ptSubject);
			UpdateClipper(GetTranslatedPath(path, -offset, 0), PolyType.ptSubject);

			clipper.Execute(ClipType.ctUnion, clipperSolution, PolyFillType.pftPositive, PolyFillType.pftPositive);

			// If the union yields nothing, the raw path points are used; otherwise only the first
			// result polygon is returned.
			if (clipperSolution.Count == 0)
			{
				return path.PathPoints;
			}
			else
			{
				return ExPolygonToPoints(clipperSolution[0]);
			}
		}

		/// <summary>
		/// Clips each subpath of the current path, as an open polyline, against each enlarged
		/// clipping subpath and turns every piece that survives into a stroked polygon.
		/// </summary>
		private void StrokePath(GraphicsState gs)
		{
			Color color = gs.GetStrokingColor();
			// An empty or fully transparent stroke colour, or an empty clipping path, means
			// nothing visible is drawn.
			if (color.IsEmpty || (color.A == 0) || (gs.clippingPath.PointCount == 0))
				return;
			bool connected;

			GraphicsPathIterator iteratorClip = new GraphicsPathIterator(gs.clippingPath);
			GraphicsPath sp = new GraphicsPath();
			GraphicsPathIterator iteratorPath = new GraphicsPathIterator(graphicsPath);
			GraphicsPath pp = new GraphicsPath();
			iteratorClip.Rewind();
			while (iteratorClip.NextSubpath(sp, out connected) > 0)
			{
				PointF[] clippingPolygon = GetOuterPolygon(sp, gs.lineWidth);
				iteratorPath.Rewind();
				while (iteratorPath.NextSubpath(pp, out connected) > 0)
				{
					PointF[][] clippingResult = null;
					if (PolylineClippper.Execute(											            // Subject - the path being stroked
														pp.PathPoints, 								    // Lines
														clippingPolygon,						    	// Outer polygon (GetOuterPolygon(sp))
														ref clippingResult))
					{
						for (int i = 0; i < clippingResult.Length; i++)
						{
							CreatePolygon(clippingResult[i], true, gs);
						}
					}
				}
			}
			iteratorClip.Dispose();
			iteratorPath.Dispose();
		}

		/// <summary>
		/// Intersects the current path with the clipping path and creates a filled polygon for each
		/// resulting piece, or a pattern polygon when the fill is a pattern without a plain colour.
		/// </summary>
		private void FillPath(GraphicsState gs)
		{
			Color color = gs.GetNonStrokingColor();
			if (gs.clippingPath.PointCount == 0)
				return;
			// For pattern fills the colour may be empty, so the colour check applies only to other
			// colour spaces.
			if (!(gs.nonstrokingColorSpace is PatternColorSpace))
			{
				if (color.IsEmpty || (color.A == 0))
					return;
			}

			clipper.Clear();
			UpdateClipper(gs.clippingPath, PolyType.ptClip);
			UpdateClipper(graphicsPath, PolyType.ptSubject);
			// GDI+ Alternate mode is the even-odd rule and Winding is non-zero, so the subject
			// uses the matching Clipper rule.
			PolyFillType filltype = (graphicsPath.FillMode == FillMode.Alternate) ? PolyFillType.pftEvenOdd : PolyFillType.pftNonZero;
			clipper.Execute(ClipType.ctIntersection, clipperSolution, filltype, PolyFillType.pftPositive);

			foreach (ExPolygon expolygon in clipperSolution)
			{
				PointF[] polygon = ExPolygonToPoints(expolygon);
				if ((gs.nonstrokingColorSpace is PatternColorSpace) && (color.IsEmpty))
				{
					// Marks the first point as the start, the inner points as lines and the last
					// as a line that closes the subpath, which gives the pattern a closed outline.
					byte[] types = new byte[polygon.Length];
					types[0] = (byte)PathPointType.Start;
					types[types.Length - 1] = (byte)((int)PathPointType.Line | (int)PathPointType.CloseSubpath);
					for (int i = 1; i < types.Length - 1; i++)
					{
						types[i] = (byte)PathPointType.Line;
					}
					var gp = new GraphicsPath(polygon, types);
					CreatePatternPolygon(gs, ((PatternColorSpace)gs.nonstrokingColorSpace).pattern, gp, new Matrix());

				}
				else
				{
					CreatePolygon(polygon, false, gs);
				}
			}
		}

		#endregion

	}

}
