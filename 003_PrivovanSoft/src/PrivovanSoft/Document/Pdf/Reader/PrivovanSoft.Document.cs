/*
 * Turns the characters and blocks collected from a PDF page into a layout of partitions, columns,
 * text lines and paragraphs. AddNewChar feeds characters into a text block and folds overprinted
 * duplicates into one bold or shadowed character. MakeRoughPartition cuts a block into bands by
 * vertical gaps and each band into columns by horizontal gaps, optionally rejoining bands with
 * BlockVMerge; SplitBlockRecursive alternates the same two cuts down to a depth limit.
 * MakePageLayout builds a Page block from the bands, BlockHMerge folds sparse columns into
 * neighbours, and MakeParagraphs groups lines into aligned paragraphs with measured line spacing.
 * Every comparison treats a frame's Top as numerically greater than its Bottom.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal partial class PdfPageConverter : IRenderListener
	{
		protected const float spacefactor = 0.8f;
		protected const float recttolinerange = 2.5f;
		protected const float underlinemaxdist = 5f;
		protected const float regiongroupingdist = 2f;
		protected const float ortholineroundrange = 3.5f;
		protected const float ortholinesmoothing = 0.02f;
		protected const float tablelinewidthconstraint = 2.5f;
		protected const float dbllineminwhitespace = 0.4f;
		protected const float tabletextarearatio = 0.1f;
		protected const float cpxfigureminside = 5f;
		protected const float cpxfiguremaxside = 150f;
		protected const float cpxfigureareaunit = 400f;
		protected const int cpxfigureavgln = 5;
		protected const int cpxfigureminln = 50;
		protected const int cpxfiguredpi = 200;
		protected const float slicedpictlocdiff = 1.5f;
		protected const float slicedpictsizesdiff = 1f;
		protected const float charoverlap_linerule = 0.2f;
		/// <summary>
		/// Minimum share of the existing character's height that a new identical character must
		/// overlap before AddNewChar treats the two as one overprinted glyph.
		/// </summary>
		protected const float CharOverlapMinThresholdV = 0.6666667f;
		/// <summary>
		/// Same rule as the vertical threshold, but measured against the existing character's
		/// width.
		/// </summary>
		protected const float CharOverlapMinThresholdH = 0.75f;
		protected const float vmergenotexactdist = 10f;
		protected const float parextraindent = 3f;
		protected const float CurveFlatness = 0.025f;
		protected const float ParHorizJustDiff = 1.5f;
		protected const float CharAutoSpacingPercent = 20f;
		/// <summary>
		/// MakeParagraphs repeats 0.85, 1.5, 0.15, 0.1 and 3 as literals rather than reading these
		/// constants, so a change here alone does not alter those tests.
		/// </summary>
		protected const float MinLinespacing = 0.85f;
		protected const float MaxLinespacing = 1.5f;
		/// <summary>
		/// Bisection in MakeParagraphs stops once the lower and upper spacing guesses differ by
		/// less than this.
		/// </summary>
		protected const float MultLinespacingLimit = 0.005f;
		protected const float MultLinespacingDiff = 0.15f;
		protected const float ExactLineHeightDiff = 0.1f;
		protected PdfPageConverter.CTextBlock text0;
		protected PdfPageConverter.CTextBlock text90;
		protected PdfPageConverter.CTextBlock text270;
		protected PdfPageConverter.CBlock polygons;
		protected PdfPageConverter.CBlock pictures;
		protected PdfPageConverter.CBlock wordarts;
		protected System.Drawing.Color _pageBackground;
		private System.Drawing.Drawing2D.GraphicsPath graphicsPath;
		private System.Collections.Generic.List<IntPoint> defaultClipping;
		private System.Collections.Generic.List<ExPolygon> clipperSolution;
		private Clipper clipper;
		private System.Drawing.PointF firstPoint;
		private System.Drawing.PointF lastPoint;
		private uint zordercounter;
		protected DocumentCore _document;
		protected PdfLoadOptions _options;
		protected PageSetup _defaultPageSetup;
		protected System.Drawing.Graphics graphics;
		internal System.Drawing.RectangleF mediaBox;
		internal System.Drawing.RectangleF cropBox;
		internal System.Drawing.SizeF pageSize;
		internal int pageRotation;
		internal URIAction[] uriActions;
		protected PdfPageConverter.CBlock _shapeItems;
		private System.Drawing.Drawing2D.GraphicsPath clippingTextOutline;

		/// <summary>
		/// Adds a character chunk to the block, or replaces the first existing chunk that draws the
		/// same character at the same font size over almost the same box. Example: existing height
		/// 10 and vertical overlap 8 gives 0.8, which passes the 0.6667 threshold; the width test
		/// must also reach 0.75. Every item in the block is cast to CChunk.
		/// </summary>
		private void AddNewChar(PdfPageConverter.CTextBlock text, PdfPageConverter.CChunk nchr)
		{
			for (int i = 0; i < text.ItemsCount; i++)
			{
				PdfPageConverter.CChunk existing = text[i] as PdfPageConverter.CChunk;
				// Both boxes must intersect on each axis, and the overlap, divided by the existing
				// chunk's height and width, must reach the two thresholds.
				if (existing.chunk == nchr.chunk && existing.FontSize == nchr.FontSize && nchr.Top > existing.Bottom && nchr.Bottom < existing.Top && !(Math.Abs(Math.Min(nchr.Top, existing.Top) - Math.Max(nchr.Bottom, existing.Bottom)) / existing.Height < CharOverlapMinThresholdV) && nchr.Left < existing.Right && nchr.Right > existing.Left && !(Math.Abs(Math.Max(nchr.Left, existing.Left) - Math.Min(nchr.Right, existing.Right)) / existing.Width < CharOverlapMinThresholdH))
				{
					// A same-colour repeat is drawn over the same glyph to thicken it, so the new
					// chunk becomes bold and inherits the shadow flag; a different colour marks it
					// as a shadow and keeps the bold flag.
					if (nchr.ForeColor == existing.ForeColor)
					{
						nchr.ForceBold = true;
						nchr.Shadow = existing.Shadow;
					}
					else
					{
						nchr.Shadow = true;
						nchr.ForceBold = existing.ForceBold;
					}
					// The new chunk takes the old chunk's slot, so only one copy remains and the
					// search stops at the first match.
					text.ReplaceItem(nchr, i);
					return;
				}
			}
			text.AddItem(nchr);
		}

		/// <summary>
		/// Rejoins adjacent bands of a vertically ordered block when VCompatibilityWith accepts
		/// them and the upper or lower band was split into columns, then re-splits the joined
		/// contents into columns. Returns true when at least one merge happened; a block not in
		/// Vertical order is left alone.
		/// </summary>
		private bool BlockVMerge(PdfPageConverter.CTextBlock block, float minhgap)
		{
			if (block.order != PdfPageConverter.EOrder.Vertical)
			{
				return false;
			}
			bool result = false;
			int index = 0;
			// Forward pass: a Horizontal band absorbs the band below it.
			while (index < block.ItemsCount - 1)
			{
				PdfPageConverter.CTextBlock upper = block[index] as PdfPageConverter.CTextBlock;
				if (upper.order == PdfPageConverter.EOrder.Horizontal)
				{
					PdfPageConverter.CTextBlock lower = block[index + 1] as PdfPageConverter.CTextBlock;
					// Gap between the bands; positive when the lower band starts below the upper
					// one.
					float distance = upper.Bottom - lower.Top;
					if (upper.VCompatibilityWith(lower, minhgap, distance))
					{
						// Flattens the upper band's columns, splicing in the children of any
						// vertically split column, so the re-split sees the original pieces.
						System.Collections.Generic.List<PdfPageConverter.CFrame> frames = new System.Collections.Generic.List<PdfPageConverter.CFrame>();
						foreach (PdfPageConverter.CTextBlock child in upper.list)
						{
							if (child.order == PdfPageConverter.EOrder.Vertical)
							{
								frames.AddRange(child.list);
							}
							else
							{
								frames.Add(child);
							}
						}
						// A lower band with Unknown order was never split and joins as a single
						// piece; otherwise its children are flattened the same way.
						if (lower.order == PdfPageConverter.EOrder.Unknown)
						{
							frames.Add(lower);
						}
						else
						{
							foreach (PdfPageConverter.CTextBlock child in lower.list)
							{
								if (child.order == PdfPageConverter.EOrder.Vertical)
								{
									frames.AddRange(child.list);
								}
								else
								{
									frames.Add(child);
								}
							}
						}
						upper.list = frames;
						this.SplitBlockHorizontally(upper, minhgap);
						// Every column produced by the re-split is tagged Vertical.
						foreach (PdfPageConverter.CFrame frame in upper.list)
						{
							(frame as PdfPageConverter.CTextBlock).order = PdfPageConverter.EOrder.Vertical;
						}
						block.RemoveItem(index + 1);
						result = true;
						// The index is not advanced, so the grown band is tested again against its
						// new neighbour below.
						continue;
					}
				}
				index++;
			}
			// Backward pass: a Horizontal band absorbs the band above it, walking from the last
			// band towards the first.
			for (index = block.ItemsCount - 1; index > 0; index--)
			{
				PdfPageConverter.CTextBlock current = block[index] as PdfPageConverter.CTextBlock;
				if (current.order == PdfPageConverter.EOrder.Horizontal)
				{
					PdfPageConverter.CTextBlock previous = block[index - 1] as PdfPageConverter.CTextBlock;
					float distance = previous.Bottom - current.Top;
					if (current.VCompatibilityWith(previous, minhgap, distance))
					{
						System.Collections.Generic.List<PdfPageConverter.CFrame> frames = new System.Collections.Generic.List<PdfPageConverter.CFrame>();
						foreach (PdfPageConverter.CTextBlock child in current.list)
						{
							if (child.order == PdfPageConverter.EOrder.Vertical)
							{
								frames.AddRange(child.list);
							}
							else
							{
								frames.Add(child);
							}
						}
						if (previous.order == PdfPageConverter.EOrder.Unknown)
						{
							frames.Add(previous);
						}
						else
						{
							foreach (PdfPageConverter.CTextBlock child in previous.list)
							{
								if (child.order == PdfPageConverter.EOrder.Vertical)
								{
									frames.AddRange(child.list);
								}
								else
								{
									frames.Add(child);
								}
							}
						}
						current.list = frames;
						this.SplitBlockHorizontally(current, minhgap);
						foreach (PdfPageConverter.CFrame frame in current.list)
						{
							(frame as PdfPageConverter.CTextBlock).order = PdfPageConverter.EOrder.Vertical;
						}
						block.RemoveItem(index - 1);
						result = true;
					}
				}
			}
			// True if either pass merged anything.
			return result;
		}

		/// <summary>
		/// Within one partition, merges each sparse column into a neighbouring column until no such
		/// column remains or one column is left. A column is sparse when it holds exactly one text
		/// line or when every line has at most 6 characters; a column with no lines is skipped.
		/// </summary>
		private void BlockHMerge(PdfPageConverter.CTextBlock partition)
		{
			int index = 0;
			while (index < partition.ItemsCount && partition.ItemsCount > 1)
			{
				PdfPageConverter.CTextBlock column = partition.list[index] as PdfPageConverter.CTextBlock;
				bool singleLine = true;
				bool shortLines = true;
				int lineCount = 0;
				// The scan stops early once a column has a second line and a line longer than 6
				// characters.
				foreach (PdfPageConverter.CFrame frame in column.list)
				{
					PdfPageConverter.CTextLine line = frame as PdfPageConverter.CTextLine;
					if (line != null)
					{
						shortLines &= (line.CharNumber <= 6);
						lineCount++;
						singleLine = (lineCount == 1);
					}
					if (!(singleLine | shortLines))
					{
						break;
					}
				}
				if (!(singleLine | shortLines) || lineCount == 0)
				{
					index++;
				}
				else
				{
					PdfPageConverter.CTextBlock target = null;
					// The first column can only join its right neighbour, the last only its left;
					// a middle column tries the nearer side first by horizontal gap and falls back
					// to the other side.
					if (index == 0)
					{
						PdfPageConverter.CTextBlock next = partition.list[index + 1] as PdfPageConverter.CTextBlock;
						if (column.HCompatibilityWith(next))
						{
							target = next;
						}
					}
					else if (index == partition.ItemsCount - 1)
					{
						PdfPageConverter.CTextBlock previous = partition.list[index - 1] as PdfPageConverter.CTextBlock;
						if (column.HCompatibilityWith(previous))
						{
							target = previous;
							// Moving the index to the left neighbour means RemoveAt below takes
							// out that neighbour and the column slides into its slot.
							index--;
						}
					}
					else
					{
						PdfPageConverter.CTextBlock previous = partition.list[index - 1] as PdfPageConverter.CTextBlock;
						PdfPageConverter.CTextBlock next = partition.list[index + 1] as PdfPageConverter.CTextBlock;
						if (next.Left - column.Right < column.Left - previous.Right)
						{
							if (column.HCompatibilityWith(next))
							{
								target = next;
							}
							else if (column.HCompatibilityWith(previous))
							{
								target = previous;
								index--;
							}
						}
						else if (column.HCompatibilityWith(previous))
						{
							target = previous;
							index--;
						}
						else if (column.HCompatibilityWith(next))
						{
							target = next;
						}
					}
					if (target == null)
					{
						index++;
					}
					else
					{
						// For the first column this removes the column itself and the right
						// neighbour shifts into its slot; either way the pair collapses to one
						// entry at the lower index, holding the column object.
						partition.list.RemoveAt(index);
						PdfPageConverter.CTextBlock merged = new PdfPageConverter.CTextBlock(null, PdfPageConverter.EBlockType.Unknown);
						merged.list.AddRange(column.list);
						merged.list.AddRange(target.list);
						column.list.Clear();
						// With a gap of 0 each group is a run of lines whose boxes overlap
						// vertically, so lines that sit side by side across the two columns end up
						// in the same group.
						if (this.SplitBlockVertically(merged, 0f, false))
						{
							foreach (PdfPageConverter.CTextBlock group in merged.list)
							{
								// Lines in a group are joined into one new line, their chunks
								// sorted left to right; groups of other frames are kept as they
								// are.
								if (group.list[0] is PdfPageConverter.CTextLine)
								{
									PdfPageConverter.CTextLine newLine = new PdfPageConverter.CTextLine(column);
									column.list.Add(newLine);
									foreach (PdfPageConverter.CTextLine groupLine in group.list)
									{
										newLine.list.AddRange(groupLine.list);
										groupLine.list.Clear();
									}
									newLine.SortByHorizontally(true);
									newLine.ComputeBounds();
									newLine.ComputeStats();
								}
								else
								{
									column.list.AddRange(group.list);
								}
								group.list.Clear();
							}
						}
						else
						{
							PdfPageConverter.CTextLine newLine = new PdfPageConverter.CTextLine(column);
							column.list.Add(newLine);
							foreach (PdfPageConverter.CTextBlock group in merged.list)
							{
								newLine.list.AddRange(group.list);
								group.list.Clear();
							}
							newLine.SortByHorizontally(true);
							newLine.ComputeBounds();
							newLine.ComputeStats();
						}
						merged.list.Clear();
						column.SortByVertically(false);
						column.ComputeBounds();
						// The index is not advanced, so the merged column is tested again and can
						// absorb further neighbours.
						partition.list[index] = column;
					}
				}
			}
		}

		/// <summary>
		/// Groups the items of a block into bands separated by vertical gaps of at least mingap,
		/// and makes those bands the block's children in Vertical order. Returns false, leaving the
		/// block's items unchanged apart from sorting, when fewer than two bands result or the
		/// block is empty. Example with mingap 5: A (700..690), B (688..678) and C (650..640) make
		/// two bands, A+B with gap 2 and C after gap 28.
		/// </summary>
		private bool SplitBlockVertically(PdfPageConverter.CTextBlock block, float mingap, bool rough)
		{
			if (block.ItemsCount == 0)
			{
				return false;
			}
			PdfPageConverter.CBlock groups = new PdfPageConverter.CBlock();
			block.SortByVertically(false);
			// bottomLimit is the lowest bottom of the current band; an item whose top reaches it
			// overlaps the band and only lowers the limit.
			float bottomLimit = float.MaxValue;
			PdfPageConverter.CTextBlock current = null;
			for (int i = 0; i < block.ItemsCount; i++)
			{
				PdfPageConverter.CFrame frame = block[i];
				float top = frame.Top;
				// Rough mode measures with the full Bottom, otherwise with InnerBottom.
				float bottom = rough ? frame.Bottom : frame.InnerBottom;
				if (top >= bottomLimit)
				{
					bottomLimit = Math.Min(bottomLimit, bottom);
				}
				else
				{
					// A table whose successor starts below its bottom, or that is the last item,
					// gets a band of its own, and resetting the limit forces the next item into a
					// new band.
					if (frame is PdfPageConverter.CTable && (i == block.ItemsCount - 1 || block[i + 1].Top < frame.Bottom))
					{
						groups.AddItem(new PdfPageConverter.CTextBlock(block, PdfPageConverter.EBlockType.Unknown));
						(groups.LastChild as PdfPageConverter.CBlock).AddItem(frame);
						bottomLimit = float.MaxValue;
						continue;
					}
					// A gap below mingap keeps the item in the current band, whose limit then
					// becomes this item's bottom.
					if (bottomLimit - top >= mingap)
					{
						current = new PdfPageConverter.CTextBlock(block, PdfPageConverter.EBlockType.Unknown);
						groups.AddItem(current);
					}
					bottomLimit = bottom;
				}
				current.AddItem(frame);
			}
			// Items were only moved into the groups, so clearing the block and adopting the groups
			// keeps every item exactly once.
			if (groups.ItemsCount > 1)
			{
				block.Clear();
				block.AddItems(groups);
				foreach (PdfPageConverter.CFrame group in block.list)
				{
					group.ComputeBounds();
				}
				block.order = PdfPageConverter.EOrder.Vertical;
				block.SortByVertically(false);
				block.ComputeBounds();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Groups the items of a block into columns separated by horizontal gaps of at least
		/// mingap, sets Horizontal order and computes the gaps between the new columns. Returns
		/// false when fewer than two columns result or the block is empty.
		/// </summary>
		private bool SplitBlockHorizontally(PdfPageConverter.CTextBlock block, float mingap)
		{
			if (block.ItemsCount == 0)
			{
				return false;
			}
			PdfPageConverter.CBlock groups = new PdfPageConverter.CBlock();
			block.SortByHorizontally(true);
			// rightLimit is the rightmost edge of the current column; an item starting at or
			// before it overlaps and only extends it.
			float rightLimit = float.MinValue;
			PdfPageConverter.CTextBlock current = null;
			for (int i = 0; i < block.ItemsCount; i++)
			{
				PdfPageConverter.CFrame frame = block[i];
				if (frame.Left <= rightLimit)
				{
					rightLimit = Math.Max(rightLimit, frame.Right);
				}
				else
				{
					// A table whose successor starts right of its right edge, or that is the last
					// item, gets a column of its own.
					if (frame is PdfPageConverter.CTable && (i == block.ItemsCount - 1 || block[i + 1].Left > frame.Right))
					{
						groups.AddItem(new PdfPageConverter.CTextBlock(block, PdfPageConverter.EBlockType.Unknown));
						(groups.LastChild as PdfPageConverter.CBlock).AddItem(frame);
						rightLimit = float.MinValue;
						continue;
					}
					if (frame.Left - rightLimit >= mingap)
					{
						current = new PdfPageConverter.CTextBlock(block, PdfPageConverter.EBlockType.Unknown);
						groups.AddItem(current);
					}
					rightLimit = frame.Right;
				}
				current.AddItem(frame);
			}
			if (groups.ItemsCount > 1)
			{
				block.Clear();
				block.AddItems(groups);
				foreach (PdfPageConverter.CFrame group in block.list)
				{
					group.ComputeBounds();
				}
				block.order = PdfPageConverter.EOrder.Horizontal;
				block.SortByHorizontally(true);
				block.ComputeBounds();
				block.ComputeGaps();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Splits a block by alternating vertical and horizontal cuts and adds the resulting leaves
		/// to list; level counts cuts and maxdepth caps them. Unknown order tries a vertical cut
		/// first and then a horizontal one; Vertical or Horizontal order tries only that cut.
		/// </summary>
		private void SplitBlockRecursive(PdfPageConverter.CBlock list, int level, int maxdepth, PdfPageConverter.CTextBlock block, PdfPageConverter.EOrder order, float minvgap, float minhgap)
		{
			if (order != PdfPageConverter.EOrder.Horizontal)
			{
				if (this.SplitBlockVertically(block, minvgap, true))
				{
					// At the depth limit the bands themselves are added as leaves without further
					// cutting.
					if (level >= maxdepth)
					{
						list.AddItems(block);
						return;
					}
					foreach (PdfPageConverter.CTextBlock child in block.list)
					{
						// Each band is cut next in the other direction.
						this.SplitBlockRecursive(list, level + 1, maxdepth, child, PdfPageConverter.EOrder.Horizontal, minvgap, minhgap);
					}
					return;
				}
				else if (order == PdfPageConverter.EOrder.Vertical)
				{
					// A block that cannot be cut vertically when a vertical cut was required is a
					// leaf.
					list.AddItem(block);
					return;
				}
			}
			if (this.SplitBlockHorizontally(block, minhgap))
			{
				// With Unknown order the failed vertical attempt still counts as one level.
				if (order == PdfPageConverter.EOrder.Unknown)
				{
					level++;
				}
				if (level >= maxdepth)
				{
					list.AddItems(block);
					return;
				}
				foreach (PdfPageConverter.CTextBlock child in block.list)
				{
					this.SplitBlockRecursive(list, level + 1, maxdepth, child, PdfPageConverter.EOrder.Vertical, minvgap, minhgap);
				}
				return;
			}
			// Neither cut applied, so the block is a leaf.
			list.AddItem(block);
		}

		/// <summary>
		/// Builds a two-level layout: bands from a rough vertical split, each band then split into
		/// columns. The returned block always has Vertical order; when no vertical split is
		/// possible the original block is wrapped as the only band of a new block.
		/// </summary>
		protected PdfPageConverter.CTextBlock MakeRoughPartition(PdfPageConverter.CTextBlock block, float minvgap, float minhgap, bool vmerge)
		{
			block.ComputeBounds();
			if (this.SplitBlockVertically(block, minvgap, true))
			{
				bool split = false;
				foreach (PdfPageConverter.CTextBlock child in block.list)
				{
					split |= this.SplitBlockHorizontally(child, minhgap);
				}
				// Band merging runs only when requested and at least one band was split into
				// columns.
				if (vmerge & split)
				{
					this.BlockVMerge(block, minhgap);
				}
			}
			else
			{
				PdfPageConverter.CTextBlock original = block;
				block = new PdfPageConverter.CTextBlock(null, PdfPageConverter.EBlockType.Unknown);
				block.order = PdfPageConverter.EOrder.Vertical;
				block.list.Add(original);
				this.SplitBlockHorizontally(original, minhgap);
			}
			return block;
		}

		/// <summary>
		/// Builds a Page block from a rough partition: a band split into columns becomes a
		/// Partition with one Column per piece, and any other band is turned into text lines
		/// directly on the page. MakeTextLines does the line building for the given text angle.
		/// </summary>
		protected PdfPageConverter.CTextBlock MakePageLayout(PdfPageConverter.CTextBlock block, bool hmerge, int angle)
		{
			PdfPageConverter.CTextBlock page = new PdfPageConverter.CTextBlock(null, PdfPageConverter.EBlockType.Page);
			foreach (PdfPageConverter.CFrame frame in block.list)
			{
				PdfPageConverter.CTextBlock row = frame as PdfPageConverter.CTextBlock;
				if (row.order == PdfPageConverter.EOrder.Horizontal)
				{
					PdfPageConverter.CTextBlock partition = new PdfPageConverter.CTextBlock(page, PdfPageConverter.EBlockType.Partition);
					foreach (PdfPageConverter.CFrame columnFrame in row.list)
					{
						PdfPageConverter.CTextBlock source = columnFrame as PdfPageConverter.CTextBlock;
						PdfPageConverter.CTextBlock column = new PdfPageConverter.CTextBlock(partition, PdfPageConverter.EBlockType.Column);
						partition.list.Add(column);
						// A column that was itself split vertically contributes each of its pieces
						// in turn.
						if (source.order == PdfPageConverter.EOrder.Vertical)
						{
							foreach (PdfPageConverter.CFrame part in source.list)
							{
								this.MakeTextLines(column, part as PdfPageConverter.CTextBlock, angle);
							}
						}
						else
						{
							this.MakeTextLines(column, source, angle);
						}
						column.SortByVertically(false);
						column.ComputeBounds();
					}
					if (hmerge)
					{
						this.BlockHMerge(partition);
					}
					// A partition reduced to one column is dissolved and its lines move straight
					// onto the page.
					if (partition.ItemsCount == 1)
					{
						PdfPageConverter.CTextBlock onlyColumn = partition.list[0] as PdfPageConverter.CTextBlock;
						page.list.AddRange(onlyColumn.list);
						onlyColumn.list.Clear();
						partition.list.Clear();
					}
					else
					{
						partition.ComputeBounds();
						page.list.Add(partition);
					}
				}
				else
				{
					this.MakeTextLines(page, row, angle);
				}
			}
			page.SortByVertically(false);
			page.ComputeBounds();
			return page;
		}

		/// <summary>
		/// Stretches the outer columns of each partition to the page's left and right edges, widens
		/// the inner columns by 0.05 on the right, and gives every column the partition's top and
		/// bottom.
		/// </summary>
		protected void CorrectPartitionsBounds(PdfPageConverter.CTextBlock page)
		{
			foreach (PdfPageConverter.CFrame frame in page.list)
			{
				PdfPageConverter.CTextBlock partition;
				if ((partition = (frame as PdfPageConverter.CTextBlock)) != null && partition.type == PdfPageConverter.EBlockType.Partition)
				{
					for (int i = 0; i < partition.list.Count; i++)
					{
						PdfPageConverter.CTextBlock column = partition[i] as PdfPageConverter.CTextBlock;
						if (i == 0)
						{
							column.Left = page.Left;
						}
						if (i == partition.list.Count - 1)
						{
							column.Right = page.Right;
						}
						else
						{
							column.Right += 0.05f;
						}
						column.Top = partition.Top;
						column.Bottom = partition.Bottom;
					}
				}
			}
		}

		/// <summary>
		/// Groups the text lines of a block into paragraphs and recurses into partitions' columns.
		/// First each line gets a spacing ratio, then consecutive lines with compatible spacing are
		/// split by alignment into paragraphs, and finally each paragraph's spacing is fitted so
		/// its last line keeps its position. Paragraphs replace their lines in the block, which is
		/// re-sorted vertically.
		/// </summary>
		protected void MakeParagraphs(PdfPageConverter.CTextBlock block)
		{
			for (int i = 0; i < block.list.Count; i++)
			{
				PdfPageConverter.CFrame frame = block.list[i];
				PdfPageConverter.CTextLine line;
				if ((line = (frame as PdfPageConverter.CTextLine)) != null)
				{
					PdfPageConverter.CChunk tallestChar = line.GetTallestChar();
					float nextTop;
					// The distance is measured to the next item's top; the last item on a page
					// measures to 0, otherwise to the block's bottom.
					if (i < block.list.Count - 1)
					{
						nextTop = block.list[i + 1].Top;
					}
					else if (block.type == PdfPageConverter.EBlockType.Page)
					{
						nextTop = 0f;
					}
					else
					{
						nextTop = block.Bottom;
					}
					// Ratio of line pitch to the tallest character's own line spacing. Example:
					// bottom 700, next top 697, height 10, line spacing 13 gives (3+10)/13 = 1.0.
					line.Linespacing = (line.Bottom - nextTop + tallestChar.Height) / tallestChar.Linespacing;
					if (line.Linespacing < 0.85f)
					{
						// Below 0.85 the ratio is replaced by the negative distance between tops,
						// e.g. tops 700 and 688 give -12; negative values later mean an exact
						// spacing.
						line.Linespacing = nextTop - line.Top;
					}
					PdfPageConverter.CChunk lastChar = line.LastChar;
					// Unless the last character is a filled space or has code 45, the line records
					// the width of one space in its font as trailing room.
					if (!lastChar.IsFilledSpace && lastChar.chunk != 45)
					{
						line.ExtraSpace = lastChar.PdfFont.GetSpaceWidth(lastChar.FontSize);
					}
				}
			}
			System.Collections.Generic.List<PdfPageConverter.CFrame> paragraphs = new System.Collections.Generic.List<PdfPageConverter.CFrame>();
			int index = 0;
			while (index < block.ItemsCount)
			{
				PdfPageConverter.CFrame item = block.list[index];
				PdfPageConverter.CTextBlock partition;
				PdfPageConverter.CTextLine firstLine;
				if ((partition = (item as PdfPageConverter.CTextBlock)) == null || partition.type != PdfPageConverter.EBlockType.Partition)
				{
					if ((firstLine = (item as PdfPageConverter.CTextLine)) != null)
					{
						System.Collections.Generic.List<PdfPageConverter.CTextLine> lines = new System.Collections.Generic.List<PdfPageConverter.CTextLine>();
						PdfPageConverter.CTextLine line = firstLine;
						float linespacing = line.Linespacing;
						float upperLinespacing = linespacing;
						// Lines with exact spacing are gathered while their values stay within 0.1
						// of the first; a following positive-ratio line whose height matches that
						// distance joins as the last line.
						if (linespacing < 0f)
						{
							lines.Add(line);
							block.RemoveItem(index);
							while (index < block.ItemsCount && block[index] is PdfPageConverter.CTextLine)
							{
								line = (block[index] as PdfPageConverter.CTextLine);
								if (line.Linespacing < 0f && Math.Abs(linespacing - line.Linespacing) <= 0.1f)
								{
									lines.Add(line);
									block.RemoveItem(index);
								}
								else
								{
									if (!(line.Linespacing > 0f) || !(Math.Abs(line.Height + linespacing) <= 0.1f))
									{
										break;
									}
									lines.Add(line);
									block.RemoveItem(index);
									break;
								}
							}
						}
						else if (!(linespacing <= 1.5f))
						{
							linespacing = (line.Linespacing = 1f);
							lines.Add(line);
							block.list.RemoveAt(index);
						}
						else
						{
							// The first pass handles the starting line itself. The run continues
							// while ratios stay within a 0.15 band from 0.85 upward, tracking the
							// lowest value in linespacing and the highest in upperLinespacing.
							do
							{
								line = (block.list[index] as PdfPageConverter.CTextLine);
								if (line.Linespacing < linespacing)
								{
									if (line.Linespacing < 0.85f || upperLinespacing - line.Linespacing > 0.15f)
									{
										break;
									}
									linespacing = line.Linespacing;
								}
								else if (line.Linespacing > upperLinespacing)
								{
									// A clearly larger ratio marks the last line before a wider
									// gap: it joins the run with the band's average ratio and ends
									// it.
									if (line.Linespacing - linespacing > 0.15f)
									{
										lines.Add(line);
										block.list.RemoveAt(index);
										line.Linespacing = (upperLinespacing + linespacing) / 2f;
										break;
									}
									upperLinespacing = line.Linespacing;
								}
								lines.Add(line);
								block.list.RemoveAt(index);
							}
							while (index < block.list.Count && block.list[index] is PdfPageConverter.CTextLine);
						}
						// Splits the gathered lines into paragraphs, testing each next line
						// against left, centre and right alignment with a 1.5 tolerance; the
						// paragraph ends when no alignment survives.
						int j = 0;
						while (j < lines.Count)
						{
							PdfPageConverter.CParagraph paragraph = new PdfPageConverter.CParagraph(block);
							paragraph.Linespacing = linespacing;
							paragraphs.Add(paragraph);
							PdfPageConverter.CTextLine prevLine = lines[j++];
							paragraph.FirstLineIndent = prevLine.Left;
							paragraph.list.Add(prevLine);
							bool canLeft = true;
							bool canCenter = true;
							bool canRight = true;
							float leftRightLimit = float.MaxValue;
							float leftEdge = prevLine.Left;
							float leftRightEdge = prevLine.Right;
							float centerWidthLimit = float.MaxValue;
							float centerMaxWidth = prevLine.Width;
							float center = prevLine.Left + prevLine.Width / 2f;
							float rightLeftLimit = float.MinValue;
							float rightMinLeft = prevLine.Left;
							float rightEdge = prevLine.Right;
							float extraSpace = prevLine.ExtraSpace;
							int rightAlignedCount = 1;
							// A line ending in a filled space always closes its paragraph.
							if (!prevLine.LastChar.IsFilledSpace)
							{
								while (j < lines.Count)
								{
									PdfPageConverter.CTextLine nextLine = lines[j];
									if (nextLine.FirstChar.IsFilledSpace || nextLine.LastChar.IsFilledSpace)
									{
										break;
									}
									bool nextLeft = false;
									bool nextCenter = false;
									bool nextRight = false;
									// ExtraWidth is the width the previous line would need to also
									// hold the next line's first word; a wrap is only plausible if
									// the next line does not reach past that point.
									prevLine.ExtraWidth = prevLine.Width + prevLine.ExtraSpace + nextLine.GetFirstWordWidth();
									extraSpace = Math.Max(extraSpace, nextLine.ExtraSpace);
									if (canLeft)
									{
										nextLeft = true;
										// Example: left 72, line width 400, space 3 and next word
										// 40 give a limit of 72+443 = 515; a next line ending at
										// 470 fits, one ending at 520 means the word would have
										// fitted and the lines do not continue.
										float newRightLimit = Math.Min(leftRightLimit, leftEdge + prevLine.ExtraWidth);
										// For the second line the left edge is re-anchored to it,
										// so the first line may carry its own indent.
										if (paragraph.ItemsCount == 1)
										{
											float newRight = Math.Max(nextLine.Right, leftRightEdge);
											if (newRight < newRightLimit)
											{
												leftEdge = nextLine.Left;
												leftRightEdge = newRight;
												leftRightLimit = newRightLimit;
											}
											else
											{
												nextLeft = false;
											}
										}
										else if (Math.Abs(leftEdge - nextLine.Left) > 1.5f)
										{
											nextLeft = false;
										}
										else
										{
											float newRight = Math.Max(leftEdge + nextLine.Width, leftRightEdge);
											if (newRight < newRightLimit)
											{
												leftRightEdge = newRight;
												leftRightLimit = newRightLimit;
											}
											else
											{
												nextLeft = false;
											}
										}
									}
									if (canCenter)
									{
										nextCenter = true;
										// Centres must agree within 1.5 and each line must stay
										// narrower than the room the previous line left for the
										// next word.
										if (Math.Abs(center - (nextLine.Left + nextLine.Width / 2f)) > 1.5f)
										{
											nextCenter = false;
										}
										else
										{
											float newWidthLimit = Math.Min(centerWidthLimit, prevLine.ExtraWidth);
											if (nextLine.Width < newWidthLimit)
											{
												centerMaxWidth = Math.Max(centerMaxWidth, nextLine.Width);
												centerWidthLimit = newWidthLimit;
											}
											else
											{
												nextCenter = false;
											}
										}
									}
									if (canRight)
									{
										nextRight = true;
										if (Math.Abs(rightEdge - nextLine.Right) > 1.5f)
										{
											nextRight = false;
										}
										else
										{
											// rightAlignedCount counts the lines, including the
											// first, that passed the right-edge test.
											float newLeftLimit = Math.Max(rightLeftLimit, rightEdge - prevLine.ExtraWidth);
											float newLeft = Math.Min(rightEdge - nextLine.Width, rightMinLeft);
											if (newLeft > newLeftLimit)
											{
												rightMinLeft = newLeft;
												rightLeftLimit = newLeftLimit;
												rightAlignedCount++;
											}
											else
											{
												nextRight = false;
											}
										}
									}
									if (!(nextLeft | nextCenter | nextRight))
									{
										break;
									}
									canLeft = nextLeft;
									canCenter = nextCenter;
									canRight = nextRight;
									paragraph.list.Add(nextLine);
									prevLine = nextLine;
									j++;
								}
							}
							if (paragraph.ItemsCount > 1)
							{
								// Justified when both edges line up across more than two lines, or
								// when only the last line fails the right-edge test.
								if (canLeft && ((canRight && rightAlignedCount > 2) || (!canRight && rightAlignedCount > 1 && rightAlignedCount >= paragraph.ItemsCount - 1)))
								{
									paragraph.LeftIndent = leftEdge;
									paragraph.RightIndent = leftRightEdge;
									paragraph.Align = PdfPageConverter.CParagraph.Alignment.Justified;
								}
								else if (canRight)
								{
									paragraph.Align = PdfPageConverter.CParagraph.Alignment.Right;
									// For right alignment ExtraWidth becomes the slack between
									// each line's wrap width and the left indent minus 3, or 0.
									paragraph.LeftIndent = rightMinLeft - extraSpace;
									paragraph.RightIndent = rightEdge;
									foreach (PdfPageConverter.CFrame paragraphFrame in paragraph.list)
									{
										PdfPageConverter.CTextLine paragraphLine = paragraphFrame as PdfPageConverter.CTextLine;
										if (paragraph.LeftIndent - 3f < rightEdge - paragraphLine.ExtraWidth)
										{
											paragraphLine.ExtraWidth = rightEdge - paragraphLine.ExtraWidth - (paragraph.LeftIndent - 3f);
										}
										else
										{
											paragraphLine.ExtraWidth = 0f;
										}
									}
								}
								else
								{
									if (canCenter)
									{
										paragraph.Align = PdfPageConverter.CParagraph.Alignment.Centered;
										float halfWidth = centerMaxWidth / 2f;
										paragraph.LeftIndent = center - halfWidth;
										paragraph.FirstLineIndent = paragraph.LeftIndent;
										paragraph.RightIndent = center + halfWidth + extraSpace;
									}
									else
									{
										paragraph.Align = PdfPageConverter.CParagraph.Alignment.Left;
										paragraph.LeftIndent = leftEdge;
										paragraph.RightIndent = leftRightEdge + extraSpace;
									}
									// For centred and left paragraphs ExtraWidth becomes the room
									// left before the right indent plus 3, starting from the
									// first-line indent and then from the left indent.
									float lineStart = paragraph.FirstLineIndent;
									foreach (PdfPageConverter.CFrame paragraphFrame in paragraph.list)
									{
										PdfPageConverter.CTextLine paragraphLine = paragraphFrame as PdfPageConverter.CTextLine;
										if (lineStart + paragraphLine.ExtraWidth < paragraph.RightIndent + 3f)
										{
											paragraphLine.ExtraWidth = paragraph.RightIndent + 3f - (lineStart + paragraphLine.ExtraWidth);
										}
										else
										{
											paragraphLine.ExtraWidth = 0f;
										}
										lineStart = paragraph.LeftIndent;
									}
								}
							}
							else
							{
								// A single-line paragraph spans to the block's right edge and its
								// spacing ratio is capped at 1.
								paragraph.LeftIndent = leftEdge;
								paragraph.RightIndent = block.Right;
								if (paragraph.Linespacing > 1f)
								{
									paragraph.Linespacing = 1f;
									(paragraph.FirstChild as PdfPageConverter.CTextLine).Linespacing = 1f;
								}
							}
						}
						lines.Clear();
					}
					else
					{
						index++;
					}
				}
				else
				{
					// A partition ends where the next item starts, or at 0 when it is last.
					partition.Bottom = ((index < block.list.Count - 1) ? block.list[index + 1].Top : 0f);
					foreach (PdfPageConverter.CTextBlock column in partition.list)
					{
						this.MakeParagraphs(column);
						column.ComputeBounds();
					}
					partition.ComputeBounds();
					index++;
				}
			}
			foreach (PdfPageConverter.CParagraph paragraph in paragraphs)
			{
				if (paragraph.Linespacing > 0f)
				{
					if (paragraph.ItemsCount > 1)
					{
						float minSpacing = float.MaxValue;
						float maxSpacing = float.MinValue;
						foreach (PdfPageConverter.CTextLine paragraphLine in paragraph.list)
						{
							minSpacing = Math.Min(minSpacing, paragraphLine.Linespacing);
							maxSpacing = Math.Max(maxSpacing, paragraphLine.Linespacing);
						}
						// Bisects the paragraph spacing between the smallest and largest line
						// ratios until ComputeBounds puts the last line's top back at its measured
						// position; a top below the target means the spacing is too large.
						float targetTop = paragraph.LastLine.Top;
						while (true)
						{
							// Once the range is below 0.005 the lower bound is taken.
							if (maxSpacing - minSpacing < MultLinespacingLimit)
							{
								paragraph.Linespacing = minSpacing;
								paragraph.ComputeBounds();
								break;
							}
							paragraph.Linespacing = (minSpacing + maxSpacing) / 2f;
							paragraph.ComputeBounds();
							float top = paragraph.LastLine.Top;
							if (top < targetTop)
							{
								maxSpacing = paragraph.Linespacing;
							}
							else
							{
								if (!(top > targetTop))
								{
									break;
								}
								minSpacing = paragraph.Linespacing;
							}
						}
					}
					else
					{
						paragraph.Linespacing = paragraph.FirstLine.Linespacing;
						paragraph.ComputeBounds();
					}
				}
				else
				{
					paragraph.ComputeBounds();
				}
				// The last line of a paragraph keeps no trailing space or slack width.
				PdfPageConverter.CTextLine lastLine = paragraph.list.LastOrDefault<PdfPageConverter.CFrame>() as PdfPageConverter.CTextLine;
				lastLine.ExtraSpace = 0f;
				lastLine.ExtraWidth = 0f;
			}
			block.list.AddRange(paragraphs);
			paragraphs.Clear();
			block.SortByVertically(false);
		}
	}
}
