/*
 * Converts one laid-out PDF page into flowing document content. CreatePage gathers pictures, word
 * art, rejected tables and polygons into _shapeItems, lays out rotated text as shape text, and
 * partitions horizontal text (with the accepted tables) into blocks. FillText then turns those
 * blocks into continuous sections, columns, paragraphs and tables in order. Shapes that no
 * paragraph anchored are added as inlines to the first paragraph found. Sections are appended to
 * the shared _document, so CreatePage records the last existing section first and limits its later
 * margin, shape and bookmark work to sections from that one onward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drawing = System.Drawing;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using ElementType = PrivovanSoft.Document.ElementType;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal class FlowingPdfPageConverter : PdfPageConverter
	{
		public FlowingPdfPageConverter(DocumentCore document, PdfLoadOptions options)
			: base(document, options)
		{
		}

		/// <summary>
		/// Moves each block out of blocks into the returned collection when
		/// _shapeItems.FindFirstItem finds an item within the block's bounds, searching z-orders
		/// from block.MZorder up to uint.MaxValue.
		/// </summary>
		private PdfPageConverter.CBlock FitTables(PdfPageConverter.CBlock blocks)
		{
			PdfPageConverter.CBlock shapeblocks = new PdfPageConverter.CBlock();
			foreach (var block in blocks.list)
			{
				if (_shapeItems.FindFirstItem(block.MZorder, uint.MaxValue, block.Bounds, true) != null)
					shapeblocks.AddItem(block);
			}
			blocks.RemoveItems(shapeblocks.list);
			return shapeblocks;
		}

		/// <summary>
		/// Keeps the earliest block of each overlapping group and moves every later block it
		/// intersects into the returned collection; for example, if A meets C but not B, only C is
		/// moved.
		/// </summary>
		private PdfPageConverter.CBlock FitBlocks(PdfPageConverter.CBlock blocks)
		{
			PdfPageConverter.CBlock shapeblocks = new PdfPageConverter.CBlock();

			for (int i = 0; i < blocks.ItemsCount; i++)
			{
				// j advances only when nothing is removed, because RemoveItem shifts the next
				// block into index j.
				for (int j = i + 1; j < blocks.ItemsCount;)
				{
					if (blocks[i].IntersectWith(blocks[j].Bounds, 0f))
					{
						shapeblocks.AddItem(blocks[j]);
						blocks.RemoveItem(j);
					}
					else
						j++;
				}
			}
			return shapeblocks;
		}

		/// <summary>
		/// Walks the page's top-level frames in order and emits document blocks, turning the
		/// vertical gap before each frame into empty paragraphs, spacing or a position shift.
		/// </summary>
		private void FillText(PdfPageConverter.CTextBlock text)
		{
			var shapeitems = new List<PdfPageConverter.CFrame>();
			Section section = _document.Sections.LastOrDefault();
			for (int i = 0; i < text.ItemsCount; i++)
			{
				PdfPageConverter.CFrame block = text[i];
				// The gap is measured from the previous frame's Bottom, or from the container's
				// Top for the first frame; a partition below may shrink that Bottom and so change
				// the next gap.
				double offset = i > 0 ? text[i - 1].Bottom - block.Top : text.Top - block.Top;
				double indent = 0;
				if (block is PdfPageConverter.CTextBlock && (block as PdfPageConverter.CTextBlock).type == PdfPageConverter.EBlockType.Partition)
				{
					#region text partition
					PdfPageConverter.CTextBlock textblock = block as PdfPageConverter.CTextBlock;
					// A gap of 0.05 or more is filled before the partition; single-column text
					// absorbs it as empty paragraphs or as extra SpaceAfter on the last paragraph.
					if (offset >= 0.05)
					{
						// Content after a multi-column section needs its own single-column
						// continuous section, or the gap paragraphs would flow into the columns.
						if (section.PageSetup.TextColumns.Count > 1)
						{
							section = new Section(_document);
							_document.Sections.Add(section);
							section.PageSetup = _defaultPageSetup.Clone();
							section.PageSetup.TextColumns = new TextColumnCollection(1);
							section.PageSetup.SectionStart = SectionStart.Continuous;
							CreateEmptyParagraphs(section.Blocks, ref offset, 12, 6, true);
						}
						else
						{
							Paragraph paragraph = section.Blocks.LastOrDefault() as Paragraph;
							// When no empty paragraph was created, NumericUtils.Round's return
							// value goes into SpaceAfter and the value it writes to indentafter
							// becomes the offset still to place.
							if (CreateEmptyParagraphs(section.Blocks, ref offset, 12, 6, paragraph == null) == 0 && paragraph != null)
							{
								double indentafter = 0d;
								paragraph.ParagraphFormat.SpaceAfter += NumericUtils.Round(20d, offset, ref indentafter);
								offset = indentafter;
							}
						}
						// Whatever offset remains shifts the partition down, and the partition
						// always opens its own continuous section so it can carry its own column
						// settings.
						indent = offset;
						section = new Section(_document);
						_document.Sections.Add(section);
						section.PageSetup = _defaultPageSetup.Clone();
						section.PageSetup.SectionStart = SectionStart.Continuous;
					}
					else
					{
						indent = offset;
						// The first frame reuses the current section instead of starting a new
						// one.
						if (i > 0)
						{
							section = new Section(_document);
							_document.Sections.Add(section);
							section.PageSetup = _defaultPageSetup.Clone();
							section.PageSetup.SectionStart = SectionStart.Continuous;
						}
					}
					offset = 0;
					textblock.Top += (float)indent;
					textblock.Bottom += (float)indent;
					// Each child of a partition becomes one unevenly spaced column; its width is
					// rounded and its SpaceAfter is the distance to the next column's left edge,
					// with 0 for the last column.
					section.PageSetup.TextColumns = new TextColumnCollection(textblock.list.Count);
					section.PageSetup.TextColumns.EvenlySpaced = false;
					var collection = section.PageSetup.TextColumns;
					for (int k = 0; k < textblock.list.Count; k++)
					{
						var item = textblock.list[k] as PdfPageConverter.CTextBlock;
						item.Top = textblock.Top;
						item.Bottom = textblock.Bottom;
						collection[k].Width = NumericUtils.Round(20d, item.Width);
						if (k < textblock.list.Count - 1)
							collection[k].SpaceAfter = NumericUtils.Round(20d, textblock.list[k + 1].Left - item.Right);
						else
							collection[k].SpaceAfter = 0f;
						FillColumnText(section.Blocks, item, k > 0);
						if (item.ItemsCount > 0)
							textblock.Bottom = Math.Min(textblock.Bottom, item[item.ItemsCount - 1].Bottom);
					}
					#endregion
				}
				else
				{
					// A non-partition frame after columns goes into a new single-column continuous
					// section.
					if (section.PageSetup.TextColumns.Count > 1)
					{
						section = new Section(_document);
						_document.Sections.Add(section);
						section.PageSetup = _defaultPageSetup.Clone();
						section.PageSetup.TextColumns = new TextColumnCollection(1);
						section.PageSetup.SectionStart = SectionStart.Continuous;
					}

					if (offset >= 0.05)
						CreateEmptyParagraphs(section.Blocks, ref offset, 12, 6, !(block is PdfPageConverter.CParagraph));

					double newspaceBefore = 0;
					// A gap under 0.05 only shifts the frame; otherwise the rounded part stays in
					// offset for spacing and the part written to newspaceBefore shifts the frame.
					if (offset < 0.05)
					{
						newspaceBefore = offset;
						offset = 0;
					}
					else
						offset = (float)NumericUtils.Round(20d, offset, ref newspaceBefore);
					block.Top += (float)newspaceBefore;
					block.Bottom += (float)newspaceBefore;
					if (block is PdfPageConverter.CParagraph)
					{
						Paragraph par = new Paragraph(_document);
						par.ParagraphFormat.SpaceBefore = offset;
						par.ParagraphFormat.SpaceAfter = 0d;

						section.Blocks.Add(par);
						if (_options.ShapeAnchoring)
						{
							var paritem = block as PdfPageConverter.CParagraph;
							float additionalheight = 0;
							if (i == text.ItemsCount - 1)
								additionalheight = paritem.Bottom - text.Bottom;
							else if (!(text[i + 1] is PdfPageConverter.CParagraph))
								additionalheight = paritem.Bottom - text[i + 1].Top;
							// The anchoring area runs from the paragraph top plus its spacing,
							// across the whole container width, down through the paragraph; it is
							// extended to the container's bottom for the last frame, or to the
							// next frame's top when that frame is a table.
							var shaperect = new Drawing.RectangleF(text.Left, paritem.Top + (float)offset, text.Width, 
							                                       -paritem.Height - (float)offset - additionalheight);
							// Shapes found here are removed from _shapeItems before being added as
							// inlines, so CreatePage will not place them again.
							if (_shapeItems.FindItems(shapeitems, shaperect, true) > 0)
							{
								#region anchored sprites
								_shapeItems.RemoveItems(shapeitems);
								foreach (Inline item in CreateAnchoredShapeInlines(shapeitems, shaperect, _options.ShapeGrouping))
								{
									par.Inlines.Add(item);
								}
								shapeitems.Clear();
								#endregion
							}
						}
						FillParagraph(par, text, block as PdfPageConverter.CParagraph, true);
					}
					else if (block is PdfPageConverter.CTable)
					{
						// A table takes no SpaceBefore, so its bounds are shifted by the rounded
						// spacing before CreateTable.
						block.Top += (float)offset;
						block.Bottom += (float)offset;
						CreateTable(section.Blocks, text, block as PdfPageConverter.CTable);
					}
				}
			}
		}
		
		protected override void FillCellText(PdfPageConverter.CMergedRegion cell)
		{
			// Make text lines from CTextItems and without shape items.
			PdfPageConverter.CTextBlock shapeitemblock = new PdfPageConverter.CTextBlock();
			// The cell's items move into a temporary block and cell.text is emptied, so
			// base.MakeTextLines can fill cell.text with lines.
			shapeitemblock.list = cell.text.list;
			cell.text.list = new List<PdfPageConverter.CFrame>();
			// Calls the base version directly, so this override's table handling never runs for
			// cell text.
			base.MakeTextLines(cell.text, shapeitemblock, cell.TextAngle);
			cell.text.SortByVertically(false);
			// Make paragraphs.
			MakeParagraphs(cell.text);
		}


		/// <summary>
		/// Removes tables from blocks before building lines, then puts each table back into text or
		/// sends it to _shapeItems.
		/// </summary>
		protected override void MakeTextLines(PdfPageConverter.CTextBlock text, PdfPageConverter.CTextBlock blocks, int angle)
		{
			int i;
			var tables = new List<PdfPageConverter.CFrame>();
			for (i = 0; i < blocks.ItemsCount;)
			{
				PdfPageConverter.CFrame block = blocks[i] as PdfPageConverter.CFrame;
				if (block is PdfPageConverter.CTable)
				{
					tables.Add(block);
					blocks.RemoveItem(i);
				}
				else i++;
			}
			// Bounds are taken after the tables are removed, so they cover only the remaining
			// items.
			Drawing.RectangleF bounds = blocks.Bounds;

			// Make text lines from CTextItems and without shape items.
			base.MakeTextLines(text, blocks, angle);

			// Tables that overlap no text line go back to the text; overlapping tables become shapes.
			foreach (PdfPageConverter.CFrame block in tables)
			{
				// The test strip spans the full width at the table's height, so any text line at
				// that height counts as overlap, wherever it lies horizontally.
				Drawing.RectangleF shaperect = new Drawing.RectangleF(bounds.Left, block.Top, bounds.Width, -block.Height);
				if (text.FindItems(null, shaperect, true) == 0)
				{
					text.list.Add(block);
				}
				else if (block is PdfPageConverter.CTable)
					_shapeItems.AddItem(block);
			}
			tables.Clear();
		}

		public override void CreatePage()
		{
			base.CreatePage();
			_shapeItems.AddItems(pictures);
			_shapeItems.AddItems(wordarts);
			// Underline detection runs on polygons before they are added to _shapeItems.
			UnderlinesDetection(polygons, false);

			ApplyURIActions();

			PdfPageConverter.CBlock tableblocks = null;
			if (_options.DetectTables)
			{
				tableblocks = TablesDetection(this.polygons);
				if (tableblocks != null)
				{
					// Overlapping tables and tables that contain shapes go to _shapeItems; the
					// remaining tables are added to text0 so they are laid out with the horizontal
					// text.
					PdfPageConverter.CBlock shapeblocks = FitBlocks(tableblocks);
					PdfPageConverter.CBlock tablesInBlocks = FitTables(tableblocks);
					_shapeItems.AddItems(shapeblocks);
					_shapeItems.AddItems(tablesInBlocks);
					foreach (PdfPageConverter.CFrame table in tableblocks.list)
						text0.AddItem(table);
				}
			}
			_shapeItems.AddItems(polygons);

			#region recognize text lines
			// Text rotated by 90 and 270 degrees is laid out separately and turned into shape text
			// items, not into flowing paragraphs.
			text90 = MakeRoughPartition(text90, 0f, 6f, false);
			var textblock90 = MakePageLayout(text90, false, 90);
			MakeSingleLineParagraphs(textblock90);
			textblock90.ComputeBounds();
			CreateShapeTextItems(textblock90, 90, float.MinValue);

			text270 = MakeRoughPartition(text270, 0f, 6f, false);
			var textblock270 = MakePageLayout(text270, false, 270);
			MakeSingleLineParagraphs(textblock270);
			textblock270.ComputeBounds();
			CreateShapeTextItems(textblock270, 270, float.MinValue);

			// Horizontal text is partitioned with other parameters and becomes the blocks that
			// FillText emits.
			var textblock = MakeRoughPartition(text0, 1f, 7f, true);
			var blocks = MakePageLayout(textblock, true, 0);
			MakeParagraphs(blocks);
			blocks.ComputeBounds();
			UpdatePageMargins(blocks);
			CorrectPartitionsBounds(blocks);
			#endregion

			ShapeGrouping();
			// The last section before filling marks where this page's sections begin; FillText may
			// keep writing into it.
			Section curentSection = _document.Sections.LastOrDefault();
			FillText(blocks);
			if (blocks.ItemsCount > 0)
			{
				// If the content ends 0.05 or more above the layout's bottom, that distance is
				// subtracted from the bottom margin of every section from the marked one onward; a
				// margin of 72 with a distance of 10 goes through NumericUtils.Round(20d, 62).
				float newbottom = blocks.Bottom - blocks[blocks.ItemsCount - 1].Bottom;
				if (newbottom > 0.05)
				{
					for (int i = _document.Sections.IndexOf(curentSection); i < _document.Sections.Count; i++)
					{
						var pagemargins = _document.Sections[i].PageSetup.PageMargins;
						pagemargins.Bottom = NumericUtils.Round(20d, (pagemargins.Bottom - newbottom));
					}
				}
			}
			// Shapes left after paragraph anchoring are placed in the first paragraph found in
			// this page's sections, or in a new paragraph in the marked section.
			List<Inline> shapeinlines = CreateShapeInlines(_shapeItems, _options.ShapeGrouping);
			if (shapeinlines.Count > 0)
			{
				Paragraph paragraph = null;
				for (int i = _document.Sections.IndexOf(curentSection); i < _document.Sections.Count
							&& paragraph == null; i++)
				{
					paragraph = _document.Sections[i].Blocks.GetElements(true, 
					    ElementType.Paragraph).FirstOrDefault() as Paragraph;
				}
				if (paragraph == null)
				{
					paragraph = new Paragraph(_document);
					curentSection.Blocks.Add(paragraph);
				}
				foreach (var item in shapeinlines)
					paragraph.Inlines.Add(item);
			}

			// Every section except the last one gets a trailing empty paragraph.
			for (var i = _document.Sections.IndexOf(curentSection); i < _document.Sections.Count - 1; i++)
			{
				_document.Sections[i].Blocks.Add(new Paragraph(_document));
			}
			
			// The bookmark runs from the start of the marked section to the end of the whole
			// document.
			if (!String.IsNullOrEmpty(PageAnchor))
			{
				curentSection.Content.Start.Insert(new BookmarkStart(_document, PageAnchor));
				_document.Content.End.Insert(new BookmarkEnd(_document, PageAnchor));
			}
		}

	}
}
