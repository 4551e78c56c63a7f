/*
 * Turns the items collected from one PDF page into document content. CreatePage runs the page
 * clean-up passes on the converter's shared collections such as polygons, pictures and text0:
 * background detection, rectangle z-order cutting, sliced-image merging, rasterizing of complex
 * vector figures, OCR and hidden-text removal. It then appends a new Section sized to the page.
 * PDF y grows upward, so floating layouts flip positions against pageSize.Height or a paragraph's
 * top. ShapeGrouping shapes _shapeItems into blocks that the two inline builders turn into
 * floating shapes or shape groups behind text, and UpdatePageMargins reads the page setup that
 * CreatePage stores in _defaultPageSetup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal partial class PdfPageConverter : IRenderListener
	{
		/// <summary>
		/// Builds page-anchored floating inlines from the blocks in items.list. With grouping on, a
		/// block of two or more frames becomes one ShapeGroup; otherwise every frame becomes its
		/// own shape. Frames for which CreateShape returns null are dropped, so the result may be
		/// empty.
		/// </summary>
		protected List<Inline> CreateShapeInlines(CBlock items, bool grouping)
		{
			var inlines = new List<Inline>();
			foreach (CBlock block in items.list)
			{
				if (grouping && block.ItemsCount > 1)  // group
				{
					// Sorting first makes the children enter the group in z-order.
					block.SortByZOrder();
					// The vertical offset flips PDF's upward y into a distance from the page top:
					// on a 792-point page a block with Top 700 is placed 92 points down.
					var layout = new FloatingLayout(new HorizontalPosition(block.Left, LengthUnit.Point, HorizontalPositionAnchor.Page),
						new VerticalPosition(pageSize.Height - block.Top, LengthUnit.Point, VerticalPositionAnchor.Page),
						new Drawing.Size(block.Width, block.Height)) {
						WrappingStyle = Drawing.WrappingStyle.BehindText,
						AllowOverlap = true,
						LayoutInCell = false,
						ZOrder = (int)block.ZOrder
					};

					var group = new ShapeGroup(_document, layout) { ChildSize = layout.Size };
					foreach (CFrame child in block.list)
					{
						// CreateShape gets the block as its reference frame, so each child is
						// positioned inside the group rather than on the page.
						ShapeBase shape = CreateShape(child, block);
						if (shape != null)
							group.ChildShapes.Add(shape);
					}
					inlines.Add(group);
				}
				else
				{
					foreach (CFrame child in block.list)
					{
						// The frame is passed as its own reference, and the layout CreateShape
						// gives the shape is then replaced by a page-anchored one that keeps only
						// its size.
						ShapeBase shape = CreateShape(child, child);
						if (shape != null)
						{
							var layout = new FloatingLayout(new HorizontalPosition(child.Left, LengthUnit.Point, HorizontalPositionAnchor.Page),
								new VerticalPosition(pageSize.Height - child.Top, LengthUnit.Point, VerticalPositionAnchor.Page),
								shape.Layout.Size) {
								WrappingStyle = Drawing.WrappingStyle.BehindText,
								AllowOverlap = true,
								LayoutInCell = false,
								ZOrder = (int)child.ZOrder
							};
							shape.Layout = layout;
							inlines.Add(shape);
						}
					}
				}
			}
			return inlines;
		}

		/// <summary>
		/// Works like CreateShapeInlines, except the vertical position is anchored to the paragraph
		/// as bounds.Top minus the frame's Top: with bounds.Top 500 and a block Top 480 the shape
		/// sits 20 points below the paragraph top. Horizontal positions stay page-relative, and
		/// each item is cast to CBlock by the foreach.
		/// </summary>
		protected List<Inline> CreateAnchoredShapeInlines(List<CFrame> items, RectangleF bounds, bool grouping)
		{
			var inlines = new List<Inline>();
			foreach (CBlock block in items)
			{
				if (grouping && block.ItemsCount > 1)  // group
				{
					block.SortByZOrder();
					var layout = new FloatingLayout(new HorizontalPosition(block.Left, LengthUnit.Point, HorizontalPositionAnchor.Page),
						new VerticalPosition(bounds.Top - block.Top, LengthUnit.Point, VerticalPositionAnchor.Paragraph),
						new Drawing.Size(block.Width, block.Height)) {
						WrappingStyle = Drawing.WrappingStyle.BehindText,
						AllowOverlap = true,
						LayoutInCell = false,
						ZOrder = (int)block.ZOrder
					};

					var group = new ShapeGroup(_document, layout) { ChildSize = layout.Size };
					foreach (CFrame child in block.list)
					{
						ShapeBase shape = CreateShape(child, block);
						if (shape != null)
							group.ChildShapes.Add(shape);
					}
					inlines.Add(group);
				}
				else
				{
					foreach (CFrame child in block.list)
					{
						ShapeBase shape = CreateShape(child, child);
						if (shape != null)
						{
							var layout = new FloatingLayout(new HorizontalPosition(child.Left, LengthUnit.Point, HorizontalPositionAnchor.Page),
								new VerticalPosition(bounds.Top - child.Top, LengthUnit.Point, VerticalPositionAnchor.Paragraph),
								shape.Layout.Size) {
								WrappingStyle = Drawing.WrappingStyle.BehindText,
								AllowOverlap = true,
								LayoutInCell = false,
								ZOrder = (int)child.ZOrder
							};
							shape.Layout = layout;
							inlines.Add(shape);
						}
					}
				}
			}
			return inlines;
		}

		/// <summary>
		/// Rebuilds _shapeItems as a list of blocks, the form CreateShapeInlines iterates. With
		/// ShapeGrouping on, the shapes are split into the regions GetIntersectingRegions returns
		/// for a 2f tolerance. Otherwise all shapes go into a single block, which becomes one group
		/// when grouping is requested and it holds more than one item.
		/// </summary>
		protected void ShapeGrouping()
		{
			if (_options.ShapeGrouping)
			{
				var filter = GetIntersectingRegions(_shapeItems, 2f);
				_shapeItems.Clear();
				_shapeItems = filter;
			}
			else
			{
				var group = new CBlock();
				group.AddItems(_shapeItems);
				_shapeItems.Clear();
				_shapeItems.AddItem(group);
			}
		}

		// paragraph covering the whole page in background
		private void UpdatePageBackground(Section section)
		{
			var paragraph = new Paragraph(_document);
			// A 1-point paragraph mark keeps the paragraph that carries the shape from taking
			// noticeable height in the header.
			paragraph.CharacterFormatForParagraphMark.Size = 1d;
			var layout = new FloatingLayout(new HorizontalPosition(0, LengthUnit.Point, HorizontalPositionAnchor.Page),
				new VerticalPosition(0, LengthUnit.Point, VerticalPositionAnchor.Page),
				new Drawing.Size(pageSize.Width, pageSize.Height)) {
				WrappingStyle = Drawing.WrappingStyle.BehindText,
				ZOrder = 0
			};
			var shape = new Shape(_document, layout);
			shape.Outline.Fill.SetEmpty();
			shape.Fill.SetSolid(new Color(_pageBackground.ToArgb()));
			paragraph.Inlines.Add(shape);

			var header = new HeaderFooter(_document, HeaderFooterType.HeaderDefault);
			header.Blocks.Add(paragraph);
			section.HeadersFooters.Clear();
			section.HeadersFooters.Add(header);
			section.PageSetup.PageMargins.Header = 0;
		}

		// need to compare with DefaultPageMargins
		protected void UpdatePageMargins(CTextBlock page)
		{
			PageMargins margins = _defaultPageSetup.PageMargins;

			margins.Left = Math.Min(margins.Left, NumericUtils.Round(20d, page.Left));
			page.Left = (float)margins.Left;

			margins.Right = Math.Min(margins.Right, NumericUtils.Round(20d, pageSize.Width - page.Right));
			page.Right = pageSize.Width - (float)margins.Right;

			margins.Top = Math.Min(margins.Top, NumericUtils.Round(20d, pageSize.Height - page.Top));
			page.Top = pageSize.Height - (float)margins.Top;

			margins.Bottom = Math.Min(margins.Bottom, NumericUtils.Round(20d, page.Bottom - 3));  // text baselines are at an approximately 3 point height
			page.Bottom = (float)margins.Bottom;
		}

		public virtual void CreatePage()
		{
			// Background detection runs first, so the page-covering rectangles it removes from
			// polygons take no part in the rectangle cutting and hidden-text removal below.
			PageBackgroundDetection();
			ZOrderOptimization();

			// Merging and figure rasterizing come before OCR, so OCR works on the merged pictures
			// and on the pictures made from vector figures.
			if (_options.PreserveImages)
			{
				// It is time to merge image slices and detect complex figures that must be rasterized.
                if (_options.OptimizeImages)
					MergeSlicedPictures(pictures);

                if (_options.RasterizeVectorGraphics)
				{
					CBlock complexGfx = ComplexFiguresDetection(polygons);
					pictures.AddItems(complexGfx);
				}

				// OCR
				if (_options.OCRMode != OCRMode.Disabled)
					PerformOCR();
			}
			// Runs after OCR, so text0 already holds any recognized text; the flag tells it
			// whether text over scanned pages must be kept.
			RemoveHiddenText(_options.OCRMode == OCRMode.Disabled);

			// Each page becomes its own section: the first starts continuously and later ones
			// start on a new page. When the previous section has headers or footers, the new one
			// gets an empty default header.
			Section section = _document.Sections.LastOrDefault();
			if (section == null)
			{
				section = new Section(_document);
				section.PageSetup.SectionStart = SectionStart.Continuous;
			}
			else
			{
				bool hasHeaderFooter = section.HeadersFooters.Count > 0;
				section = new Section(_document);
				section.PageSetup.SectionStart = SectionStart.NewPage;
				if (hasHeaderFooter)
				{
					var htf = new HeaderFooter(_document, HeaderFooterType.HeaderDefault);
					section.HeadersFooters.Add(htf);
				}
			}

			section.PageSetup.PageWidth = NumericUtils.Round(20d, pageSize.Width);
			section.PageSetup.PageHeight = NumericUtils.Round(20d, pageSize.Height);
			// Orientation is set before the default margins are looked up, because
			// GetDefaultMargins takes it as an argument.
			if (pageSize.Width > pageSize.Height)
				section.PageSetup.SetOrientation(Orientation.Landscape);

			PageMargins margins = PageMargins.GetDefaultMargins(section.PageSetup.PaperType, section.PageSetup.Orientation);
			if (margins != null)
			{
				// With a clone, the margin edits below and those made later by UpdatePageMargins
				// go to this section's copy and not to the object GetDefaultMargins returned.
				margins = margins.Clone();
				section.PageSetup.PageMargins = margins;
			}
			else margins = section.PageSetup.PageMargins;
			margins.Footer = margins.Gutter = margins.Header = 0;

			// Only a non-white detected background needs the header shape.
			if (!IsSameColor(_pageBackground, System.Drawing.Color.White))
				UpdatePageBackground(section);

			_document.Sections.Add(section);
			// Kept for UpdatePageMargins, which narrows this section's margins to the page
			// content.
			_defaultPageSetup = section.PageSetup;
		}

		/// <summary>
		/// Replaces pictures that look like scans with recognized text. Pictures whose angle is
		/// within 3 degrees of 0, 90, 180, 270 or 360 qualify, and all others are skipped. In Auto
		/// mode only the first qualifying picture covering at least CharOverlapMinThresholdH of the
		/// page is used; in Enabled mode all qualifying pictures are drawn into one bitmap. The
		/// bitmap goes to the OCR handler as PNG, and the first page of the PDF it returns is
		/// parsed by a nested converter and mapped back onto the pictures' bounds.
		/// </summary>
		protected void PerformOCR()
		{
			var text = new CBlock();
			var rotateFlip = new List<int>();
			foreach (CPicture picture in pictures.list)
			{
				// angle is the snapped right-angle rotation applied to the bitmap before OCR;
				// angles near 0 or 360 leave it at 0.
				int angle = 0;
				if (Math.Abs(picture.Angle - 270) <= 3)
					angle = 270;
				else if (Math.Abs(picture.Angle - 180) <= 3)
					angle = 180;
				else if (Math.Abs(picture.Angle - 90) <= 3)
					angle = 90;
				else if (Math.Abs(picture.Angle - 360) > 3 && Math.Abs(picture.Angle) > 3)
					continue;  // rotated picture

				if (_options.OCRMode == OCRMode.Auto)
				{
					// Only the part of the picture inside the page counts: a picture covering
					// 0..612 by 0..792 on a 612 by 792 page gives a ratio of 1.
					float w = Math.Min(pageSize.Width, picture.Right) - Math.Max(0f, picture.Left);
					float h = Math.Min(pageSize.Height, picture.Top) - Math.Max(0f, picture.Bottom);
					if (w * h / (pageSize.Width * pageSize.Height) < CharOverlapMinThresholdH)
						continue;
				}

				text.AddItem(picture);
				rotateFlip.Add(angle);
				if (_options.OCRMode == OCRMode.Auto)
					break;  // any image is sufficient for OCR
			}
			if (text.ItemsCount == 0)  // no pictures
				return;

			text.ComputeBounds();

			#region Create a Bitmap containing all overlapping images (OCR operates with bitmaps)

			Bitmap bitmap = null;
			if (_options.OCRMode == OCRMode.Enabled)
			{
				// The composite uses the highest vertical DPI among the pictures: bounds of 612 by
				// 792 points at 300 dpi give 2550 by 3300 pixels, since a point is 1/72 inch.
				int vRes = 0;  // vertical resolution
				foreach (CPicture picture in text.list)
					vRes = Math.Max(vRes, (int)picture.Picture.VerticalResolution);
                
				int bw = (int)(Math.Abs(text.Width) / 72f * vRes);
				int bh = (int)(Math.Abs(text.Height) / 72f * vRes);
				// Bounds that round to zero pixels end the method without OCR.
				if (bw == 0 || bh == 0)
					return;

				bitmap = new Bitmap(bw, bh, PixelFormat.Format32bppArgb);
				bitmap.SetResolution(vRes, vRes);
				System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(bitmap);
				// Point units let picture bounds in points serve directly as drawing coordinates.
				gfx.PageUnit = System.Drawing.GraphicsUnit.Point;
				gfx.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
				gfx.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

				// Pictures are drawn in z-order so the topmost image wins where they overlap;
				// rotateFlip is indexed by each picture's position before sorting.
				var unsorted = text.list.ToList();
				text.SortByZOrder();
				for (int k = 0; k < text.ItemsCount; k++)
				{
					CPicture picture = text[k] as CPicture;
					System.Drawing.Image image = picture.Picture;
					int ra = rotateFlip[unsorted.IndexOf(picture)];
					if (ra != 0)
					{
						Bitmap ir = new Bitmap(image);  // image rotated about ra
						if (ra == 270)
							ir.RotateFlip(RotateFlipType.Rotate270FlipNone);
						else if (ra == 180)
							ir.RotateFlip(RotateFlipType.Rotate180FlipNone);
						else
							ir.RotateFlip(RotateFlipType.Rotate90FlipNone);
						image = ir;
					}
					// x is measured from text.Left and y is flipped against text.Top because
					// bitmap y grows downward; one extra point is added to the width and height.
					var destRect = new RectangleF(picture.Left - text.Left, text.Top - picture.Top, picture.Width + 1, picture.Height + 1);
					gfx.DrawImage(image, destRect);
				}
			}
			else  // no overlapping
			{
				// In Auto mode the loop stops after the first accepted picture, so this uses that
				// single picture, or a rotated copy of it.
				bitmap = (text[0] as CPicture).Picture as Bitmap;
				int angle = rotateFlip[0];
				if (angle != 0)
				{
					Bitmap ir = new Bitmap(bitmap);
					if (angle == 270)
						ir.RotateFlip(RotateFlipType.Rotate270FlipNone);
					else if (angle == 180)
						ir.RotateFlip(RotateFlipType.Rotate180FlipNone);
					else
						ir.RotateFlip(RotateFlipType.Rotate90FlipNone);
					bitmap = ir;
				}
			}

			var stream = new MemoryStream();
			bitmap.Save(stream, ImageFormat.Png);
			var ocr = new OCREventArgs(ImageData.Load(stream, Drawing.PictureFormat.Png));

			#endregion

			#region Perform OCR and process the result

			// The handler fills OutputPdf; a cancel or an empty result returns early and leaves
			// the pictures in place.
			_options.InvokeOCR(_document, ocr);
			if (ocr.Cancel || ocr.OutputPdf == null || ocr.OutputPdf.Length == 0)
				return;

			var reader = new PdfContentReader(ocr.OutputPdf);
			// A separate converter collects the text of the OCR output without touching this
			// page's collections, with embedded fonts not preserved.
			var page = new PdfPageConverter(_document, new PdfLoadOptions { PreserveEmbeddedFonts = false });
			var cs = new PdfContentStreamProcessor(page, null, new PdfLoadOptions { PreserveEmbeddedFonts = false });
			cs.PopulateXObjectDoHandlers();

			page.mediaBox = reader.GetMediaBox(1);
			page.cropBox = reader.GetCropBox(1);
			page.pageSize = reader.GetPageSizeWithRotation(1);
			page.pageRotation = reader.GetPageRotation(1);
			page.Reset();
			cs.Reset();

			PdfDictionary resources = reader.GetPageN(1).GetAsDict(PdfName.RESOURCES);
			GraphicsState gs = cs.Gs();
			// The CTM scales the OCR page onto the picture bounds and moves it to their lower-left
			// corner: an OCR page 612 points wide mapped onto bounds 306 points wide gives sw =
			// 0.5.
			float sw = text.Width / page.pageSize.Width;
			float sh = text.Height / page.pageSize.Height;
			gs.ctm = gs.ctm.Multiply(new Matrix(sw, 0, 0, sh, text.Left, text.Bottom));
			// The clip is the crop box passed through the same CTM, so only content within the
			// mapped page is kept.
			gs.clippingPath.AddRectangle(page.cropBox);
			gs.clippingPath.Flatten();
			gs.clippingPath.Transform(gs.GetCTM());
			cs.ProcessContent(ContentByteUtils.GetContentBytesForPage(reader, 1), resources);
			if (page.text0.ItemsCount == 0)  // no OCR?
				return;
			
			// Recognized text joins this page's text0 and the source pictures are removed, so the
			// page carries the text in place of the images.
			text0.AddItems(page.text0);
			pictures.RemoveItems(text.list);

			#endregion
		}

		/// <summary>
		/// For each filled, unstroked rectangle in polygons, removes hidden text and trims the
		/// earlier rectangles it overlaps. text90 and text270 get the rectangle's bounds rewritten
		/// into their rotated coordinate frames. An earlier rectangle that the current one spans
		/// across its whole width or height is replaced by the strips left uncovered, and strips of
		/// 1 point or less are dropped; other overlaps stay as they are.
		/// </summary>
		protected void ZOrderOptimization()
		{
			// Every filled rectangle hides the text below it and cuts the earlier rectangles it overlaps.
			int k = 0;
			while (k < polygons.ItemsCount)
			{
				CPolygon polygon = polygons[k] as CPolygon;
				if (polygon.stroke || !polygon.IsRectangle)
				{
					k++;
					continue;
				}

				text0.RemoveItems(0, polygon.ZOrder, polygon.Bounds, false);

				RectangleF b = new RectangleF(polygon.Bottom, pageSize.Width - polygon.Left, polygon.Top - polygon.Bottom, polygon.Left - polygon.Right);
				text90.RemoveItems(0, polygon.ZOrder, b, false);

				b = new RectangleF(pageSize.Height - polygon.Top, polygon.Right, polygon.Top - polygon.Bottom, polygon.Left - polygon.Right);
				text270.RemoveItems(0, polygon.ZOrder, b, false);

				int j = 0;
				while (j < k)
				{
					var overlapped = polygons[j] as CPolygon;
					if (overlapped.IsRectangle && overlapped.IntersectWith(polygon.Bounds, 0f))
					{
						if (polygon.Left <= overlapped.Left && polygon.Right >= overlapped.Right)
						{
							// the overlapped rectangle is covered across its whole width: keep the parts below and above
							int added = 0;
							// Example: an earlier rectangle from y 100 to 200, cut by one spanning
							// 130 to 170 across its width, leaves a lower strip 100..130 and an
							// upper strip 170..200. Each strip is built from its upper y with a
							// negative height.
							polygons.RemoveItem(j);
							if (polygon.Bottom - overlapped.Bottom > 1f)
							{
								var part = new CPolygon(overlapped);
								part.PointsFromRectangle(new RectangleF(overlapped.Left, polygon.Bottom, overlapped.Width, overlapped.Bottom - polygon.Bottom));
								part.ComputeBounds();
								polygons.InsertItem(part, j);
								added++;
							}
							if (overlapped.Top - polygon.Top > 1f)
							{
								var part = new CPolygon(overlapped);
								part.PointsFromRectangle(new RectangleF(overlapped.Left, overlapped.Top, overlapped.Width, polygon.Top - overlapped.Top));
								part.ComputeBounds();
								polygons.InsertItem(part, j);
								added++;
							}
							// Skipping the inserted strips keeps them from being cut again. k
							// moves by added - 1 because one item before it was removed and added
							// ones were inserted, so it still points at the covering rectangle;
							// two strips move k by 1.
							j += added;
							k += added - 1;
							continue;
						}

						if (polygon.Bottom <= overlapped.Bottom && polygon.Top >= overlapped.Top)
						{
							// the overlapped rectangle is covered across its whole height: keep the parts left and right
							int added = 0;
							polygons.RemoveItem(j);
							// The left strip runs from the overlapped rectangle's left edge to the
							// cover's left edge, and the right strip from the cover's right edge
							// to its right edge, both at the full overlapped height.
							if (polygon.Left - overlapped.Left > 1f)
							{
								var part = new CPolygon(overlapped);
								part.PointsFromRectangle(new RectangleF(overlapped.Left, overlapped.Top, polygon.Left - overlapped.Left, -overlapped.Height));
								part.ComputeBounds();
								polygons.InsertItem(part, j);
								added++;
							}
							if (overlapped.Right - polygon.Right > 1f)
							{
								var part = new CPolygon(overlapped);
								part.PointsFromRectangle(new RectangleF(polygon.Right, overlapped.Top, overlapped.Right - polygon.Right, -overlapped.Height));
								part.ComputeBounds();
								polygons.InsertItem(part, j);
								added++;
							}
							j += added;
							k += added - 1;
							continue;
						}
					}
					j++;
				}
				k++;
			}
		}

		/// <summary>
		/// Removes text from text0 that lies beneath pictures whose angle is within 3 degrees of a
		/// multiple of 90, and beneath opaque filled rectangles. Stroked rectangles, or ones with
		/// alpha below 255, hide no text.
		/// </summary>
		protected void RemoveHiddenText(bool ocrDisabled)
		{
			// It is time to remove hidden text.
			for (int k = 0; k < pictures.ItemsCount; k++)
			{
				CPicture pic = pictures[k] as CPicture;
				if (Math.Abs(pic.Angle - 270) <= 3 || Math.Abs(pic.Angle - 180) <= 3 || Math.Abs(pic.Angle - 90) <= 3 || Math.Abs(pic.Angle - 360) <= 3 || Math.Abs(pic.Angle) <= 3)
				{
					if (ocrDisabled)
					{
						float w = Math.Min(pageSize.Width, pic.Right) - Math.Max(0f, pic.Left);
						float h = Math.Min(pageSize.Height, pic.Top) - Math.Max(0f, pic.Bottom);
						if (w * h / (pageSize.Width * pageSize.Height) >= CharOverlapMinThresholdH)
							// A picture covering at least CharOverlapMinThresholdH of the page's area is a scanned page,
							// so the text over it must be left.
							continue;
					}
					text0.RemoveItems(0, pic.ZOrder, pic.Bounds, false);
				}
			}

			for (int i = 0; i < polygons.ItemsCount; i++)
			{
				CPolygon rect = polygons[i] as CPolygon;
				if (rect.IsRectangle && !rect.stroke && rect.color.A == 255)
					text0.RemoveItems(0, rect.ZOrder, rect.Bounds, false);
			}
		}

		/// <summary>
		/// Finds the filled, unstroked rectangle that covers the page, taking the last such one in
		/// list order. It removes every polygon from the start of the list up to the first whose
		/// ZOrder is greater than that rectangle's, and stores the rectangle's color in
		/// _pageBackground unless it is white. CreatePage then draws that color through
		/// UpdatePageBackground.
		/// </summary>
		protected void PageBackgroundDetection()
		{
			// Let's find the minimum Z-Order for the rectangles that entirely cover the page.
			// So the page background has been detected in this way.
			CPolygon bottom = null;
			foreach (CPolygon polygon in polygons.list)
			{
				if (polygon.stroke || !polygon.IsRectangle)
					continue;

				float w = Math.Min(pageSize.Width, polygon.Right) - Math.Max(0f, polygon.Left);
				float h = Math.Min(pageSize.Height, polygon.Top) - Math.Max(0f, polygon.Bottom);
				// The visible size may fall short of the page by up to 2 points: on a 612 by 792
				// page, a visible size of 610.5 by 790 still counts as covering.
				if (w >= pageSize.Width - 2 && h >= pageSize.Height - 2)
					bottom = polygon;
			}

			// bottom might be null
			if (bottom == null)
				return;

			// find index
			int j = 0;
			while (j < polygons.ItemsCount && polygons[j].ZOrder <= bottom.ZOrder)
				j++;  // searches for the first index whose ZOrder is greater than bottom.ZOrder

			polygons.list.RemoveRange(0, j);

			if (IsSameColor(bottom.color, System.Drawing.Color.White))
				return;

			_pageBackground = bottom.color;
		}

		/// <summary>
		/// Rasterizes dense vector drawings. Polygons are walked in runs of consecutive ZOrder
		/// values, and a large figure with few lines for its area ends a run without joining it.
		/// Each run is split by GetIntersectingRegions, and regions of at least 5 points on both
		/// sides whose total LinesCount reaches both cpxfigureminln and five times area over
		/// cpxfigureareaunit become pictures through ConvertFigureToPicture. Converted polygons are
		/// removed from polygons, and the new pictures are returned for the caller to add.
		/// </summary>
		protected CBlock ComplexFiguresDetection(CBlock polygons)
		{
			int j = 0;
			var gfx = new CBlock();
			var variants = new CBlock();
			var allRemove = new CBlock();
			for (; j < polygons.ItemsCount; j++)
			{
				// A run continues only while each next polygon's ZOrder is exactly one above the
				// previous one.
				for (uint zOrder = polygons[j].ZOrder; j < polygons.ItemsCount && polygons[j].ZOrder == zOrder; zOrder++, j++)
				{
					// any complicated figure is passed at this point without "break"
					if (polygons[j].Width > cpxfiguremaxside || polygons[j].Height > cpxfiguremaxside)
					{
						// Squiggle
						var f = polygons[j] as CPolygon;
						if (f.LinesCount < (int)(f.Area / cpxfigureareaunit * 5))  // if figure has few points and has a large area, then this is not squiggle
							break;  // this figure shouldn't be changed to a picture
					}
					variants.AddItem(polygons[j]);
				}
				foreach (CBlock vr in GetIntersectingRegions(variants, 2f).list)
				{
					if (vr.Width < 5f || vr.Height < 5f)
						continue;

					int k = 0;
					foreach (CPolygon p in vr.list)
						k += p.LinesCount;

					// Example: a region whose area equals 4 cpxfigureareaunit needs a LinesCount
					// total of at least 20, and also at least cpxfigureminln.
					if (k >= cpxfigureminln && k >= (int)(vr.Area / cpxfigureareaunit * 5))  // complexity?
					{
						CPicture pic = ConvertFigureToPicture(vr);
						if (pic != null)
						{
							gfx.AddItem(pic);  // new Picture
							// Removal is deferred until the end, so indices into polygons stay
							// valid during the walk.
							allRemove.list.AddRange(vr.list);  // All list items from "vr" will be removed.
						}
					}
				}

				variants.Clear();
			}

			// Only CPictures are stored in gfx
			polygons.RemoveItems(allRemove.list);  // complex graphics detected and processed

			return gfx;
		}

		/// <summary>
		/// Rejoins pictures cut into strips. The horizontal pass groups pictures whose Left lies
		/// within 1.5 points of the group's first one and splits them by width within 1 point. It
		/// then chains pictures where each one's bottom is within 1.5 points of the previous one's
		/// top. The vertical pass does the same with bottoms, heights and left and right edges.
		/// Chains of two or more are replaced by the result of CreateCombinedPicture, and the loop
		/// repeats while the vertical pass merges anything.
		/// </summary>
		protected void MergeSlicedPictures(CBlock pictures)
		{
			var merge = new CBlock();
			var remove = new CBlock();
			bool recurse;
			do
			{
				#region horizontal merge

				pictures.SortByHorizontally(true);

				for (int j = 0; j < pictures.ItemsCount; )
				{
					int start = j;
					do
					{
						// A rotated picture ends the current group.
						if ((pictures[j] as CPicture).Angle != 0)
						{
							j++;  // skip rotated picture
							break;
						}
						j++;
					}
					while (j < pictures.ItemsCount && (pictures[j].Left - pictures[start].Left) < 1.5f);

					if ((j - start) >= 2)
					{
						var equalLefts = new CBlock();
						equalLefts.AddItems(pictures, start, j - start);

						// Within the rectangle [left; left + 1.5), all pictures are arranged in width descending order.
						equalLefts.SortByWidth();

						for (int k = 0; k < equalLefts.ItemsCount; )
						{
							int start1 = k;

							while (k < equalLefts.ItemsCount && (equalLefts[k].Width - equalLefts[start1].Width) < 1f) k++;

							if ((k - start1) >= 2)
							{
								// A new rectangle limitation: the width of the rectangle is in the range of [start1; start1 + 1).
								// Now we get the stack of vertically aligned rectangles sliced from a whole picture.
								var verticalSlicedPictures = new CBlock();
								verticalSlicedPictures.AddItems(equalLefts, start1, k - start1);
								verticalSlicedPictures.SortByVertically(true);
								var arranged = new CBlock();

								while (verticalSlicedPictures.ItemsCount > 0)
								{
									arranged.AddItem(verticalSlicedPictures[0]);  // the first item is sure
																				  // Finding the sequence of pictures corresponded by height weight order
									float bottom = verticalSlicedPictures[0].Top;
									// The scan stops at the first picture whose bottom is 1.5
									// points or more above the chain's top. With the top at 400, a
									// picture whose bottom is 399 joins, since it lies within
									// 398.5..401.5, and the chain's top moves to that picture's
									// top.
									for (int index = 1; index < verticalSlicedPictures.ItemsCount && verticalSlicedPictures[index].Bottom < bottom + 1.5f; index++)
									{
										var overlap = verticalSlicedPictures[index].Bottom > bottom - 1.5f;
										if (overlap)
										{
											// have been found "vertically sliced pictures", however, we need consider an actual overlapping
											// justified by a subsequent horizontal slice: (verticalSlicedPictures[k].Right - verticalSlicedPictures[index1].Left < 5f)
											arranged.AddItem(verticalSlicedPictures[index]);
											bottom = verticalSlicedPictures[index].Top;
										}
									}

									// prepare for the further searching
									if (arranged.ItemsCount > 1)
									{
										arranged.ComputeBounds();
										CPicture picture = CreateCombinedPicture(arranged);
										if (picture != null)
										{
											merge.AddItem(picture);
											remove.AddItems(arranged);
										}
									}
									// The first picture always belongs to arranged, so each round
									// removes at least one item and the loop ends.
									verticalSlicedPictures.RemoveItems(arranged.list);
									arranged.Clear();
								}
							}
						}
					}
				}

				// Merged pictures replace their parts as soon as the pass ends, so the vertical
				// pass already sees them.
				pictures.RemoveItems(remove.list);
				pictures.AddItems(merge);
				remove.Clear();
				merge.Clear();

				#endregion

				// Only the vertical pass decides whether another round is needed.
				recurse = false;
				#region vertical merge

				pictures.SortByVertically(true);

				for (int j = 0; j < pictures.ItemsCount; )
				{
					int start = j;
					do
					{
						if ((pictures[j] as CPicture).Angle != 0)
						{
							j++;  // skip rotated picture
							break;
						}
						j++;
					}
					while (j < pictures.ItemsCount && (pictures[j].Bottom - pictures[start].Bottom) < 1.5f);

					if ((j - start) >= 2)
					{
						var equalBottoms = new CBlock();
						equalBottoms.AddItems(pictures, start, j - start);

						// Within the rectangle [bottom; bottom + 1.5), all pictures are arranged in height descending order.
						equalBottoms.SortByHeight();

						for (int k = 0; k < equalBottoms.ItemsCount; )
						{
							int start1 = k;

							while (k < equalBottoms.ItemsCount && (equalBottoms[k].Height - equalBottoms[start1].Height) < 1f) k++;

							if ((k - start1) >= 2)
							{
								// A new rectangle limitation: the height of the rectangle is in the range of [start1; start1 + 1).
								// Now we get the stack of horizontally aligned rectangles sliced from a whole picture.
								var horizontalSlicedPictures = new CBlock();
								horizontalSlicedPictures.AddItems(equalBottoms, start1, k - start1);
								horizontalSlicedPictures.SortByHorizontally(true);
								var arranged = new CBlock();

								while (horizontalSlicedPictures.ItemsCount > 0)
								{
									arranged.AddItem(horizontalSlicedPictures[0]);  // the first item is sure
																					// Finding the sequence of pictures corresponded by width weight order
									float right = horizontalSlicedPictures[0].Right;
									// Mirrors the vertical chain: a picture whose left edge is
									// within 1.5 points of the chain's right edge joins it, and
									// the right edge moves to that picture's right edge.
									for (int index = 1; index < horizontalSlicedPictures.ItemsCount && horizontalSlicedPictures[index].Left < right + 1.5f; index++)
									{
										var overlap = horizontalSlicedPictures[index].Left > right - 1.5f;
										if (overlap)
										{
											// have been found "horizontally sliced pictures", however, we need consider an actual overlapping
											// justified by a subsequent vertical slice: (horizontalSlicedPictures[k].Bottom - horizontalSlicedPictures[index1].Top < 5f)
											arranged.AddItem(horizontalSlicedPictures[index]);
											right = horizontalSlicedPictures[index].Right;
										}
									}

									// prepare for the further searching
									if (arranged.ItemsCount > 1)
									{
										arranged.ComputeBounds();
										CPicture picture = CreateCombinedPicture(arranged);
										if (picture != null)
										{
											merge.AddItem(picture);
											remove.AddItems(arranged);
											recurse = true;
										}
									}
									horizontalSlicedPictures.RemoveItems(arranged.list);
									arranged.Clear();
								}
							}
						}
					}
				}

				pictures.RemoveItems(remove.list);
				pictures.AddItems(merge);
				remove.Clear();
				merge.Clear();

				#endregion
			}
			while (recurse);
		}

		/// <summary>
		/// Gives every text0 item that FindItems returns for a URI action's Rect that action as its
		/// Uri, casting each item to CChunk. Nothing happens when uriActions is null.
		/// </summary>
		protected void AppplyURIActions()
		{
			if (uriActions == null)
				return;
			
			for (int k = 0; k < uriActions.Length; k++)
			{
				var list = new List<CFrame>();
				if (text0.FindItems(list, uriActions[k].Rect, true) > 0)
				{
					foreach (CFrame frame in list)
						(frame as CChunk).Uri = uriActions[k];
				}
			}
		}
	}
}
