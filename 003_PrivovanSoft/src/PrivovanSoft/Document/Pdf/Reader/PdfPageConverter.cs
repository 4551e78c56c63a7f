/*
 * Turns positioned PDF character chunks and vector shapes into text structures. MakeTextLines
 * groups chunks into lines by baseline and font size, merges lines sharing a vertical band where
 * CheckForLineRule allows it, and sends the rest through MakeSingleLineParagraphs and
 * CreateShapeTextItems into standalone text shapes in _shapeItems. UnderlinesDetection matches
 * solid horizontal line polygons against the chunk list text0, sets underline or strikeout,
 * appends filled-space chunks and returns unconverted lines to the polygons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
	//
	// PdfPageConverter
	// Конвертер графического контекста PDF страницы в блоки текста, изображений таблиц и фигур.
	//
	partial class PdfPageConverter : IRenderListener
	{
		/// <summary>
		/// Wraps each CTextLine of block, and through recursion those of its Partition sub-blocks,
		/// into its own CParagraph indented by the line's edges; other items stay. Paragraphs are
		/// appended after the scan and the block is re-sorted vertically.
		/// </summary>
		protected void MakeSingleLineParagraphs(CTextBlock block)
		{
			List<CFrame> paragraphs = new List<CFrame>();

			int index = 0;
			while (index < block.ItemsCount)
			{
				CFrame item = block[index];

				if ((item is CTextBlock) && (item as CTextBlock).type == EBlockType.Partition)
				{
					foreach (CTextBlock part in (item as CTextBlock).list)
					{
						MakeSingleLineParagraphs(part);
					}
				}
				else if (item is CTextLine)
				{
					CTextLine line = item as CTextLine;
					CParagraph par = new CParagraph(block);
					par.Linespacing = line.Linespacing = -line.Height;
					par.FirstLineIndent = line.Left;
					par.LeftIndent = line.Left;
					par.RightIndent = line.Right;
					par.list.Add(line);
					par.ComputeBounds();
					paragraphs.Add(par);
					// Removal shifts the next item into this slot, so index must not advance.
					block.list.RemoveAt(index);
					continue;
				}
				index++;
			}

			block.list.AddRange(paragraphs);
			paragraphs.Clear();
			block.SortByVertically(false);
		}

		/// <summary>
		/// Returns true when inserted may join line. An overlapping chunk rejects it if one
		/// contains the other, and a partial overlap rejects it when it exceeds
		/// charoverlap_linerule of either width; e.g. inserted 10..20 against 18..30 overlaps 2,
		/// giving ratios 0.2 and about 0.17. An empty line accepts anything.
		/// </summary>
		private bool CheckForLineRule(CTextLine line, CChunk inserted)
		{
			foreach (CChunk chunk in line.list)
			{
				if ((inserted.Left < chunk.Right) && (inserted.Right > chunk.Left))
				{
					if ((inserted.Left <= chunk.Left && inserted.Right >= chunk.Right) ||
						(inserted.Left > chunk.Left && inserted.Right < chunk.Right))
						return false;

					float overlap = (inserted.Left < chunk.Left)
						? (inserted.Right - chunk.Left)
						: (chunk.Right - inserted.Left);

					if ((overlap / inserted.Width > charoverlap_linerule) ||
						(overlap / chunk.Width > charoverlap_linerule))
						return false;
				}
			}
			return true;
		}
		protected virtual void MakeTextLines(CTextBlock textlines, CTextBlock chars, int angle)
		{
			CTextBlock par = new CTextBlock();

			// After this sort a line is a run of chunks with exactly equal baselines; any
			// difference starts a new line.
			chars.SortByBaseline();

			int index = 0;
			while (index < chars.list.Count)
			{
				CTextBlock line = new CTextBlock(null, EBlockType.Unknown);

				float baseline = (chars[index] as CChunk).Baseline;

				// collect one line
				do
				{
					line.list.Add(chars[index]);
					index++;
				}
				while (index < chars.list.Count && (chars[index] as CChunk).Baseline == baseline);

				line.SortByHorizontally(true);

				// create new CTextLine for each font size change

				CChunk prevline = null;
				// Each FontSize change between neighbours starts a new CTextLine, so sizes 10, 10,
				// 12, 10 give three lines.
				CTextLine txtline = null;
				foreach (CChunk chunk in line.list)
				{
					if (txtline == null || chunk.FontSize != prevline.FontSize)
					{
						txtline = new CTextLine(null);
						par.list.Add(txtline);

						txtline.baseline = chunk.Baseline;
					}

					prevline = chunk;
					txtline.list.Add(prevline);
				}
			}

			foreach (CTextLine line in par.list)
			{
				line.ComputeBounds();
				line.ComputeStats();
			}

			// split slanted text into paragraphs
			CTextBlock newpar = new CTextBlock();
			List<CFrame> split1 = new List<CFrame>();

			// Each line is judged against lines already accepted into split1, so this order
			// decides which of two colliding lines is kept.
			par.SortByCharNumber();

			// split matching lines with overlaped charseq into paragraphs

			var filledlines = new List<CFrame>();
			var paralines = new List<CFrame>();

			float overlap = 1.0f;
			foreach (CTextLine line in par.list)
			{
				bool slant = false;
				CTextLine followed = null;

				if (line.FirstChar.PdfFont.FontFamily.IndexOf("code" , StringComparison.InvariantCultureIgnoreCase) > -1)
				{
					// place code into separate paragraph
					slant = true;
				}

				foreach (CTextLine split in split1)
				{
					// True when the spans overlap by more than overlap; e.g. an accepted span
					// 100..112 against LowerBaseline 95 and Top 103 collides since 102 > 100 and
					// 95 < 111. Colliding with two accepted lines sends the line to newpar.
					if ((line.Top - overlap > split.LowerBaseline) &&
						(line.LowerBaseline < split.Top - overlap))
					{
						if (followed != null)
						{
							slant = true;
							break;
						}
						followed = split;
					}
				}

				if (slant)
				{
					// special line go to serarate paragraph
					line.parent = null;
					newpar.AddItem(line);
					continue;
				}
				else if (followed == null)
				{
					split1.Add(line);
					continue;
				}

				// Chunks are checked only against followed's chunks from before this line, as
				// merging happens afterwards; fitting ones join followed, clashing ones form a new
				// line in newpar.
				foreach (CChunk chunk in line.list)
				{
					if (CheckForLineRule(followed, chunk))
					{
						filledlines.Add(chunk);
					}
					else
					{
						paralines.Add(chunk);
					}
				}

				if (filledlines.Count > 0)
				{
					followed.list.AddRange(filledlines);
					followed.ComputeBounds();
					followed.ComputeStats();
				}

				if (paralines.Count > 0)
				{
					CTextLine txtline1 = new CTextLine(null);

					txtline1.list.AddRange(paralines);
					txtline1.ComputeBounds();
					txtline1.ComputeStats();

					newpar.AddItem(txtline1);
				}

				filledlines.Clear();
				paralines.Clear();
			}

			// Merged chunks were appended at the end, so accepted lines are re-sorted left to
			// right.
			foreach (CFrame frame in split1)
			{
				(frame as CTextLine).SortByHorizontally(true);
			}

			textlines.list.AddRange(split1);

			if (newpar.ItemsCount > 0)
			{
				foreach (CFrame frame in newpar.list)
				{
					(frame as CTextLine).SortByHorizontally(true);
				}

				// float.MinValue as merge distance makes every finite gap open a new column, so
				// each separated line becomes its own text shape.
				MakeSingleLineParagraphs(newpar);
				CreateShapeTextItems(newpar, angle, float.MinValue);
			}
		}
		protected CBlock MakeRecursivePartition(CTextBlock block, int maxdepth, float minvgap, float minhgap)
		{
			CBlock element = new CBlock();
			block.ComputeBounds();
			element.Bounds = block.Bounds;

			SplitBlockRecursive(element, 1, maxdepth, block, EOrder.None, minvgap, minhgap);

			return element;
		}
		/// <summary>
		/// Tries a vertical split at maxvgap first; on success each part gets its own child CBlock,
		/// otherwise the whole block goes into one child, so the root always has a child level.
		/// </summary>
		protected CBlock MakeRecursivePartition(CTextBlock block, int maxdepth, float maxvgap, float minvgap, float minhgap)
		{
			CBlock element = new CBlock();
			block.ComputeBounds();
			element.Bounds = block.Bounds;

			if (SplitBlockVertically(block, maxvgap, true))
			{
				foreach (CTextBlock partblock in block.list)
				{
					CBlock part = new CBlock();
					element.AddItem(part);
					SplitBlockRecursive(part, 1, maxdepth, partblock, EOrder.None, minvgap, minhgap);
				}
			}
			else
			{
				CBlock part = new CBlock();
				element.AddItem(part);
				SplitBlockRecursive(part, 1, maxdepth, block, EOrder.None, minvgap, minhgap);
			}

			return element;
		}
		protected virtual void FillCellText(CMergedRegion mrgreg)
		{
		}
		protected void CreateShapeTextItems(CTextBlock block, int angle, float mergedistance)
		{
			// split parallel paragraphs into columns
			CBlock columns = new CBlock();
			CParagraph prevparagraph = null;
			CTextBlock column = null;
			foreach (CFrame item in block.list)
			{
				if ((item is CTextBlock) && (item as CTextBlock).type == EBlockType.Partition)
				{
					foreach (CTextBlock part in (item as CTextBlock).list)
					{
						CreateShapeTextItems(part, angle, mergedistance);
					}
					prevparagraph = null;
				}
				else if (item is CParagraph)
				{
					CParagraph para = item as CParagraph;
					// A new column starts when the previous Bottom minus this Top exceeds
					// mergedistance; e.g. 500 and 488 give 12, which opens one when mergedistance
					// is 10. Partitions and other items break the chain.
					if (prevparagraph == null || prevparagraph.Bottom - para.Top > mergedistance)
					{
						column = new CTextBlock(block, EBlockType.Column);
						columns.AddItem(column);
					}
					column.list.Add(para);
					prevparagraph = para;
				}
				else
				{
					prevparagraph = null;
				}
			}

			foreach (CTextBlock columnblock in columns.list)
			{
				columnblock.ComputeBounds();
				PrivovanSoft.Document.Drawing.Shape shape = new PrivovanSoft.Document.Drawing.Shape(_document, new PrivovanSoft.Document.Drawing.GroupLayout(default(PrivovanSoft.Document.Drawing.Point), default(PrivovanSoft.Document.Drawing.Size)));
				shape.Outline.Fill.SetEmpty();
				CShapeText element = new CShapeText(shape);
				_shapeItems.AddItem(element);
				element.ZOrder = columnblock.ZOrder;
				element.Angle = angle;

				PrivovanSoft.Document.Drawing.ShapeText text = shape.Text;
				text.AutoFit = PrivovanSoft.Document.Drawing.ShapeAutoFit.FitShapeToText;
				text.Margins = new PrivovanSoft.Document.Padding(0);

				FillColumnText(text.Blocks, columnblock, false);

				// For 90 and 270 the column is mapped back to page coordinates with width and
				// height swapped; at 90, page width 600 with Top 400, Right 300, Height 50 and
				// Width 200 gives bounds (200, 300, 50, -200). Other angles count as unrotated.
				switch (angle)
				{
					case 90:
						text.TextDirection = PrivovanSoft.Document.TextDirection.BottomToTop;
						element.Bounds = new System.Drawing.RectangleF(pageSize.Width - columnblock.Top, columnblock.Right, columnblock.Height, -columnblock.Width);
						break;
					case 270:
						text.TextDirection = PrivovanSoft.Document.TextDirection.TopToBottom;
						element.Bounds = new System.Drawing.RectangleF(columnblock.Bottom, pageSize.Height - columnblock.Left, columnblock.Height, -columnblock.Width);
						break;
					default:
						text.TextDirection = PrivovanSoft.Document.TextDirection.LeftToRight;
						element.Bounds = new System.Drawing.RectangleF(columnblock.Left, columnblock.Top, columnblock.Width, -columnblock.Height);
						break;
				}
			}
		}
		/// <summary>
		/// Covers spacelength from xpos with copies of chunk spacewidth wide, the last absorbing
		/// the remainder: length 10 at width 3 gives 3, 3 and 4, and length 2 gives a single 2. The
		/// loop ends only for a positive spacewidth.
		/// </summary>
		private void CreateFilledSpace(List<CFrame> space, CChunk chunk, float xpos, float spacewidth, float spacelength, UnderlineType underline, bool strikeout, System.Drawing.Color forecolor)
		{
			while (spacelength > 0)
			{
				CChunk spacechunk = new CChunk(chunk);

				space.Add(spacechunk);

				spacechunk.Underline = underline;
				spacechunk.Strikeout = strikeout;
				spacechunk.ForeColor = forecolor;

				spacelength -= spacewidth;
				if (spacelength < spacewidth)
				{
					spacewidth += spacelength;
					spacelength = 0;
				}

				spacechunk.Left = xpos;
				spacechunk.Right = spacechunk.Left + spacewidth;

				xpos += spacewidth;
			}
		}
		/// <summary>
		/// Converts solid horizontal line polygons into decoration of text0 chunks plus
		/// filled-space chunks; converted lines are dropped and the rest go back to polygons. With
		/// onlycrossed, lines crossing no text are skipped.
		/// </summary>
		protected void UnderlinesDetection(CBlock polygons, bool onlycrossed)
		{
			CBlock horzlines = new CBlock();

			foreach (CPolygon poly in polygons.list)
			{
				if (poly.IsSolidHLine)
				{
					horzlines.list.Add(poly);
				}
			}

			if (horzlines.ItemsCount == 0)
				return;

			polygons.RemoveItems(horzlines.list);
			horzlines.SortByVertically(false);

			var space = new List<CFrame>();

			var removing = new List<CFrame>();

			foreach (CPolygon line in horzlines.list)
			{
				space.Clear();

				CBlock covered = new CBlock();
				CChunk prev = null;
				CChunk next = null;

				foreach (CChunk chunk in text0.list)
				{
					// Only chunks whose Bottom is below line.Top and whose XLine is at or above it
					// count; overlapping ones are covered, while the nearest one ending within 5
					// units to the left becomes prev and the nearest starting within 5 units to
					// the right becomes next.
					if (chunk.XLine >= line.Top && chunk.Bottom < line.Top)
					{
						if ((chunk.Left < line.Right) && (chunk.Right > line.Left))
						{
							covered.list.Add(chunk);
						}
						else if (chunk.Right < line.Left && (line.Left - chunk.Right) < 5.0)
						{
							if (prev == null || chunk.Right > prev.Right)
							{
								prev = chunk;
							}
						}
						else if (chunk.Left > line.Right && (chunk.Left - line.Right) < 5.0)
						{
							if (next == null || chunk.Left < next.Left)
							{
								next = chunk;
							}
						}
					}
				}

				bool passing = false;

				if (covered.list.Count > 0)
				{
					// A crossed line touching another polygon, or whose area holds items other
					// than the covered chunks, stays a polygon.
					if (line.IntersectWith(polygons.list, 0f))
						continue;

					covered.ComputeBounds();
					if (text0.FindItems(null, new System.Drawing.RectangleF(line.Left, covered.Top, line.Width, -covered.Height), false, true) != covered.list.Count)
						continue;

					passing = true;

					covered.SortByHorizontally(true);

					for (int index = 0; index < covered.list.Count; index++)
					{
						CChunk chunk = covered.list[index] as CChunk;

						if (line.Top <= chunk.Baseline)
						{
							chunk.Underline = (chunk.Underline != UnderlineType.None) ? UnderlineType.Double : UnderlineType.Single;
						}
						else
						{
							chunk.Strikeout = true;
						}

						if (index < covered.list.Count - 1)
						{
							CChunk end = covered.list[index + 1] as CChunk;
							float endpos = end.Left;
							float spacelength = endpos - chunk.Right;

							float spacewidth = chunk.PdfFont.GetSpaceWidth(chunk.FontSize);

							// Gaps between crossed chunks are filled when at least spacefactor
							// spaces wide or at a word boundary not already filled; a negative gap
							// adds nothing.
							if (spacelength >= spacewidth * spacefactor ||
								((end.FirstInWord || chunk.LastInWord) && !(end.IsFilledSpace)))
							{
								CreateFilledSpace(
									space,
									chunk,
									chunk.Right,
									spacewidth,
									spacelength,
									chunk.Underline,
									chunk.Strikeout,
									line.color
								);
							}
						}
					}

					// Now prev is the last covered chunk and next the first, so the steps below
					// fill the line's tail after the text and its head before it.
					next = covered.list[0] as CChunk;
					prev = covered.list[covered.list.Count - 1] as CChunk;

				 	removing.Add(line);
				}
				else if (onlycrossed)
				{
					continue;
				}

				// process chunk before line
				if (prev != null)
				{
					float startpos = Math.Max(line.Left, prev.Right);
					float spacelength = line.Right - startpos;

					float spacewidth = prev.PdfFont.GetSpaceWidth(prev.FontSize) * spacefactor;
					UnderlineType underline = UnderlineType.None;
					bool strikeout = false;

					// Baseline 100 and XLine 108 put the threshold at 102, so a line at 101
					// underlines and one at 104 strikes out.
					double vcenter = prev.XLine - prev.Baseline;
					if (line.Top < prev.Baseline + (vcenter / 4))
					{
						underline = UnderlineType.Single;
					}
					else
					{
						strikeout = true;
					}

					if (passing)
					{
						if (spacelength >= spacewidth)
						{
							CreateFilledSpace(
								space,
								prev,
								startpos,
								spacewidth,
								spacelength,
								underline,
								strikeout,
								line.color
							);
						}
					}
					else
					{
						// A line only near text converts only if it touches no polygon, is an
						// underline, spans at least one piece and covers no text; clearing next
						// stops the following step filling it again.
						if (line.IntersectWith(polygons.list, 0f))
							continue;

						System.Drawing.RectangleF prevRect =
							new System.Drawing.RectangleF(startpos, prev.Top, spacelength, -prev.Height);
						if (underline == UnderlineType.Single && spacelength >= spacewidth &&
							text0.FindItems(null, prevRect, true) == 0)
						{
							CreateFilledSpace(
								space,
								prev,
								startpos,
								spacewidth,
								spacelength,
								underline,
								false,
								line.color
							);

							removing.Add(line);
							next = null;
						}
						else
							continue;
					}
				}

				if (next != null)
				{
					// process chunk after line
					float startpos = line.Left;
					float spacelength = Math.Min(line.Right, next.Left) - startpos;

					float spacewidth = next.PdfFont.GetSpaceWidth(next.FontSize) * spacefactor;
					UnderlineType underline = UnderlineType.None;
					bool strikeout = false;

					if (line.Top <= next.Baseline)
						underline = UnderlineType.Single;
					else
						strikeout = true;

					if (passing)
					{
						if (spacelength >= spacewidth)
						{
							CreateFilledSpace(
								space,
								next,
								startpos,
								spacewidth,
								spacelength,
								underline,
								strikeout,
								line.color
							);
						}
					}
					else
					{
						if (line.IntersectWith(polygons.list, 0f))
							continue;

						System.Drawing.RectangleF nextRect =
							new System.Drawing.RectangleF(startpos, next.Top, spacelength, -next.Height);
						if (underline == UnderlineType.Single && spacelength >= spacewidth &&
							text0.FindItems(null, nextRect, true) == 0)
						{
							CreateFilledSpace(
								space,
								next,
								startpos,
								spacewidth,
								spacelength,
								underline,
								false,
								line.color
							);

							removing.Add(line);
						}
					}
				}

				// Later lines see these space chunks when scanning text0.
				text0.list.AddRange(space);
			}

			horzlines.RemoveItems(removing);
			polygons.AddItems(horzlines);
		}
		private static int VOrthoLinesComparer(COrthoLine line1, COrthoLine line2)
		{
			return line1.minpos.CompareTo(line2.minpos);
		}
		private static int HOrthoLinesComparer(COrthoLine line1, COrthoLine line2)
		{
			return -line1.maxpos.CompareTo(line2.maxpos);
		}
	}
}
