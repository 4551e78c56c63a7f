/*
 * Turns a PDF content stream's path, clipping and image events into RTF drawing shapes placed
 * behind the text of the document's last paragraph. RenderGraphics builds one GraphicsPath from
 * path operators, mapping each point through the state's matrix, and painting operators flatten
 * that path, pass it to StrokePath, FillPath or FillAndStrokePath, then reset it. Filling and
 * clipping intersect polygons with the state's clip path through a shared Clipper that works on
 * integer coordinates scaled by 10000; stroking clips polylines separately. Every vertex is
 * converted to twips by ToRtfPoint, so Rotation, PageSize and CropBox must be set before
 * rendering. Images are masked by the clip path when it has points, then inserted as picture
 * frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using cyvera.pdf;
using cyvera.rtf;
using cyvera.utils;

namespace PdfRtfGraphics {
	internal class RtfGraphicsRenderer : IRenderListener {
		public RtfGraphicsRenderer(RtfDocument document) {
			this.Document = document;
			// measureGraphics draws on a 1×1 bitmap at 1000 dpi with the point as its page unit,
			// so it is a measuring surface rather than a drawing target.
			Bitmap image = new Bitmap(1, 1);
			image.SetResolution(1000f, 1000f);
			this.measureGraphics = Graphics.FromImage(image);
			this.measureGraphics.PageUnit = GraphicsUnit.Point;
			this.currentPath = new GraphicsPath();
			this.clipper = new Clipper();
		}

		/// <summary>
		/// Converts a page point to twips (1 point = 20 twips), flipping or swapping axes by page
		/// rotation. With rotation 0, page height 792, crop origin (0,0), the point (72, 720)
		/// becomes (1440, 1440), because the y axis is flipped. Only 90, 180 and 270 get their own
		/// formula; any other value falls through to the unrotated case.
		/// </summary>
		private Point ToRtfPoint(float x, float y) {
			int rotation = this.Rotation;
			Point result;
			if (rotation != 90) {
				if (rotation != 180) {
					if (rotation != 270) {
						result = new Point((int)((x - this.CropBox.X) * 20f), (int)((this.PageSize.Height - y - this.CropBox.Y) * 20f));
					} else {
						// At 270 both axes are swapped and mirrored against the page size; the
						// crop box offset is not subtracted here.
						result = new Point((int)((this.PageSize.Height - y) * 20f), (int)((this.PageSize.Width - x) * 20f));
					}
				} else {
					// At 180 x is mirrored against the page width and y is kept without the flip
					// used at 0.
					result = new Point((int)((this.PageSize.Width - x) * 20f), (int)(y * 20f));
				}
			} else {
				// At 90 the axes swap and are offset by the crop box, with no mirroring.
				result = new Point((int)((y - this.CropBox.X) * 20f), (int)((x - this.CropBox.Y) * 20f));
			}
			return result;
		}

		/// <summary>
		/// Scales by 10000 and truncates to long so the Clipper, which works on integers, keeps
		/// four decimal places; ToPointFs divides by the same factor to reverse this.
		/// </summary>
		private List<IntPoint> ToIntPoints(PointF[] points) {
			List<IntPoint> list = new List<IntPoint>(points.Length);
			for (int i = 0; i < points.Length; i++) {
				list.Add(new IntPoint((long)(points[i].X * 10000f), (long)(points[i].Y * 10000f)));
			}
			return list;
		}

		private PointF[] ToPointFs(List<IntPoint> points) {
			PointF[] array = new PointF[points.Count];
			for (int i = 0; i < points.Count; i++) {
				array[i].X = (float)points[i].X / 10000f;
				array[i].Y = (float)points[i].Y / 10000f;
			}
			return array;
		}

		/// <summary>
		/// Returns the smallest axis-aligned rectangle holding all points; a single point gives
		/// width and height 0.
		/// </summary>
		private Rectangle GetBoundingRectangle(Point[] points) {
			int minX = int.MaxValue;
			int minY = int.MaxValue;
			int maxX = int.MinValue;
			int maxY = int.MinValue;
			for (int i = 0; i < points.Length; i++) {
				if (points[i].X < minX) {
					minX = points[i].X;
				}
				if (points[i].X > maxX) {
					maxX = points[i].X;
				}
				if (points[i].Y < minY) {
					minY = points[i].Y;
				}
				if (points[i].Y > maxY) {
					maxY = points[i].Y;
				}
			}
			return new Rectangle(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Applies an affine matrix stored as nine values in row order: entries 0,1 and 3,4 hold
		/// the linear part and 6,7 the translation. With entries 0 and 4 equal to 2 and 6 equal to
		/// 10, (1,1) maps to (12,2).
		/// </summary>
		private PointF TransformPoint(float x, float y, cyvera.pdf.Matrix matrix) {
			float resultX = x * matrix[0] + y * matrix[3] + matrix[6];
			float resultY = x * matrix[1] + y * matrix[4] + matrix[7];
			return new PointF(resultX, resultY);
		}

		/// <summary>
		/// Emits one open freeform shape for a polyline. Without a group it goes straight into the
		/// last paragraph and is marked behind the text itself; inside a group the group carries
		/// that flag.
		/// </summary>
		protected void AddPolylineShape(PointF[] points, GraphicsState state, RtfShapeGroup group) {
			RtfShape rtfShape = new RtfShape(ShapeType.Freeform);
			if (group != null) {
				group.AddShape(rtfShape);
			} else {
				this.Document.LastSection.LastParagraph.AddItem(rtfShape);
				rtfShape.Properties[RtfProperty.sp_fBehindDocument].AsBool = true;
			}
			Point[] vertices = new Point[points.Length];
			for (int i = 0; i < points.Length; i++) {
				vertices[i] = this.ToRtfPoint(points[i].X, points[i].Y);
			}
			rtfShape.Properties[RtfProperty.sp_pVerticies].AsPoints = vertices;
			// The segment array holds 2n+1 entries for n vertices: a start value, then alternating
			// pairs, then an end value that overwrites the last slot. For 3 vertices that is 7
			// entries, with index 0 the start value, 45824 at 1, 3 and 5, 1 at 2 and 4, and 32768
			// at 6.
			int[] segmentInfo = new int[2 + vertices.Length * 2 - 1];
			for (int j = 1; j < segmentInfo.Length - 1; j += 2) {
				segmentInfo[j] = 45824;
				segmentInfo[j + 1] = 1;
			}
			segmentInfo[0] = 16384;
			segmentInfo[segmentInfo.Length - 1] = 32768;
			rtfShape.Properties[RtfProperty.sp_pSegmentInfo].AsArray = segmentInfo;
			Rectangle rectangle = this.GetBoundingRectangle(vertices);
			if (group != null) {
				Rectangle bounds = group.Bounds;
				// An empty group bounds is replaced rather than unioned, so the rectangle at the
				// origin does not get pulled into the group's extent.
				if (bounds.IsEmpty) {
					group.Bounds = rectangle;
				} else {
					group.Bounds = Rectangle.Union(bounds, rectangle);
				}
			}
			rtfShape.Bounds = rectangle;
			rtfShape.Properties[RtfProperty.sp_fLine].AsBool = true;
			rtfShape.Properties[RtfProperty.sp_fLineOK].AsBool = true;
			rtfShape.Properties[RtfProperty.sp_lineColor].AsColor = state.WSfGOP8Va;
			// The width from state.bfe is scaled by the matrix's x scale, then converted to EMUs
			// at 12700 per point; 0.5 with scale 2 gives 1 point, or 12700.
			float lineWidth = state.bfe * state.nxGIFaGxG.GetXScale();
			rtfShape.Properties[RtfProperty.sp_lineWidth].AsInt = (int)(lineWidth * 12700f);
			rtfShape.Properties[RtfProperty.sp_lineMiterLimit].AsFixed = state.YM6WM7dUC;
			rtfShape.Properties[RtfProperty.sp_fFilled].AsBool = false;
			//lineendcap
			int asInt;
			// Cap codes are remapped: bff 1 becomes 0, 2 becomes 1, and any other value becomes 2.
			switch (state.bff) {
			case 1:
				asInt = 0;
				break;
			case 2:
				asInt = 1;
				break;
			default:
				asInt = 2;
				break;
			}
			rtfShape.Properties[RtfProperty.sp_lineEndCapStyle].AsInt = asInt;
			//linejoinstyle
			switch (state.OgeXwSAPr) {
			case 1:
				asInt = 2;
				break;
			case 2:
				asInt = 0;
				break;
			default:
				asInt = 1;
				break;
			}
			rtfShape.Properties[RtfProperty.sp_lineJoinStyle].AsInt = asInt;
			//linedash
			if (state.sYyw9u8rZ == null || state.sYyw9u8rZ.Length == 0) {
				rtfShape.Properties[RtfProperty.sp_lineDashing].AsInt = 0;
				return;
			}
			rtfShape.Properties[RtfProperty.sp_lineDashing].AsInt = 2;
		}

		/// <summary>
		/// Nothing is stroked when the line colour in WSfGOP8Va is empty or when the state's clip
		/// path has no points; past those checks every subpath is clipped.
		/// </summary>
		protected void StrokePath(GraphicsState state, RtfShapeGroup group) {
			if (state.WSfGOP8Va.IsEmpty) {
				return;
			}
			bool hasClip = false;
			PointF[] clipPoints = null;
			GraphicsPath clipPath = state.ifY5elhoI;
			if (clipPath.PointCount > 0) {
				clipPoints = clipPath.PathPoints;
				hasClip = true;
			} else {
				return;
			}
			GraphicsPathIterator graphicsPathIterator = new GraphicsPathIterator(this.currentPath);
			graphicsPathIterator.Rewind();
			// Since hasClip is true here, a group is always used, and one is created and added to
			// the paragraph if the caller passed none.
			if (graphicsPathIterator.SubpathCount > 1 || hasClip) {
				if (group == null) {
					group = new RtfShapeGroup();
					group.Properties[RtfProperty.sp_fBehindDocument].AsBool = true;
					this.Document.LastSection.LastParagraph.AddItem(group);
				}
			}
			bool closed;
			GraphicsPath graphicsPath = new GraphicsPath();
			// NextSubpath refills the same graphicsPath each time, so each subpath is processed
			// before the next call overwrites it.
			while (graphicsPathIterator.NextSubpath(graphicsPath, out closed) > 0) {
				PointF[] subpathPoints;
				// A closed subpath whose last point differs from its first gets the first point
				// appended, so the polyline visibly returns to its start.
				if (closed && graphicsPath.GetLastPoint() != graphicsPath.PathPoints[0]) {
					subpathPoints = new PointF[graphicsPath.PointCount + 1];
					graphicsPath.PathPoints.CopyTo(subpathPoints, 0);
					subpathPoints[subpathPoints.Length - 1] = subpathPoints[0];
				} else {
					subpathPoints = graphicsPath.PathPoints;
				}
				if (hasClip) {
					PointF[][] clippedLines = null;
					// Clipping can split one polyline into several pieces, and each piece becomes
					// its own shape; a false result adds nothing.
					if (PolylineClippper.Execute(subpathPoints, clipPoints, ref clippedLines)) {
						for (int i = 0; i < clippedLines.Length; i++) {
							this.AddPolylineShape(clippedLines[i], state, group);
						}
					}
				} else {
					this.AddPolylineShape(subpathPoints, state, group);
				}
			}
			graphicsPathIterator.Dispose();
		}

		/// <summary>
		/// Fills the flattened current path with the colour in bfd, limited to the state's clip
		/// path; an empty colour or a clip path with no points draws nothing.
		/// </summary>
		protected void FillPath(GraphicsState state, RtfShapeGroup group) {
			if (state.bfd.IsEmpty) {
				return;
			}
			List<IntPoint> clipPolygon;
			GraphicsPath clipPath = state.ifY5elhoI;
			if (clipPath.PointCount > 0) {
				clipPolygon = this.ToIntPoints(clipPath.PathPoints);
			} else {
				return;
			}
			GraphicsPathIterator graphicsPathIterator = new GraphicsPathIterator(this.currentPath);
			graphicsPathIterator.Rewind();
			// The subject fill rule follows the path's FillMode (nonzero for Winding, even-odd for
			// Alternate), while the clip polygon uses the positive rule.
			PolyFillType subjectFillType = this.currentPath.FillMode == FillMode.Winding ? PolyFillType.pftNonZero : PolyFillType.pftEvenOdd;
			bool closed;
			GraphicsPath graphicsPath = new GraphicsPath();
			this.clipper.Clear();
			this.clipper.AddPolygon(clipPolygon, PolyType.ptClip);
			// All subpaths go in as subjects of one operation, so overlapping subpaths are
			// combined by the fill rule before intersecting.
			while (graphicsPathIterator.NextSubpath(graphicsPath, out closed) > 0) {
				this.clipper.AddPolygon(this.ToIntPoints(graphicsPath.PathPoints), PolyType.ptSubject);
			}
			List<ExPolygon> polygons = new List<ExPolygon>();
			this.clipper.Execute(ClipType.ctIntersection, polygons, subjectFillType, PolyFillType.pftPositive);
			// A group is made only for more than one result polygon; a single polygon is added
			// directly.
			if (polygons.Count > 1 && group == null) {
				group = new RtfShapeGroup();
				group.Properties[RtfProperty.sp_fBehindDocument].AsBool = true;
				this.Document.LastSection.LastParagraph.AddItem(group);
			}
			foreach (ExPolygon exPolygon in polygons) {
				RtfShape rtfShape = new RtfShape(ShapeType.Freeform);
				if (group != null) {
					group.AddShape(rtfShape);
				} else {
					this.Document.LastSection.LastParagraph.AddItem(rtfShape);
					rtfShape.Properties[RtfProperty.sp_fBehindDocument].AsBool = true;
				}
				PointF[] outline;
				// A freeform shape takes a single vertex list, so holes are merged into the outer
				// ring by PolygonHoleFixer before conversion.
				if (exPolygon.holes.Count > 0) {
					PointF[] polygon = this.ToPointFs(exPolygon.outer);
					PointF[][] holes = new PointF[exPolygon.holes.Count][];
					for (int i = 0; i < exPolygon.holes.Count; i++) {
						holes[i] = this.ToPointFs(exPolygon.holes[i]);
					}
					outline = PolygonHoleFixer.Execute(polygon, holes);
				} else {
					outline = this.ToPointFs(exPolygon.outer);
				}
				Point[] vertices = new Point[outline.Length];
				for (int j = 0; j < outline.Length; j++) {
					vertices[j] = this.ToRtfPoint(outline[j].X, outline[j].Y);
				}
				rtfShape.Properties[RtfProperty.sp_pVerticies].AsPoints = vertices;
				Rectangle rectangle = this.GetBoundingRectangle(vertices);
				if (group != null) {
					Rectangle bounds = group.Bounds;
					if (bounds.IsEmpty) {
						group.Bounds = rectangle;
					} else {
						group.Bounds = Rectangle.Union(bounds, rectangle);
					}
				}
				rtfShape.Bounds = rectangle;
				rtfShape.Properties[RtfProperty.sp_fLine].AsBool = false;
				rtfShape.Properties[RtfProperty.sp_fFilled].AsBool = true;
				rtfShape.Properties[RtfProperty.sp_fillColor].AsColor = state.bfd;
				rtfShape.Properties[RtfProperty.sp_fLine].AsBool = true;
				rtfShape.Properties[RtfProperty.sp_fLineOK].AsBool = true;
				// The outline uses the fill colour, so the edge drawn around each polygon does not
				// show a different colour.
				rtfShape.Properties[RtfProperty.sp_lineColor].AsColor = state.bfd;
			}
			graphicsPathIterator.Dispose();
		}

		/// <summary>
		/// Narrows the clip path to its intersection with the current path and stores the result
		/// back in the state's own GraphicsPath object. A clip path with no points is left as it
		/// is, so it is never narrowed, and an empty current path leaves it unchanged.
		/// </summary>
		protected void ApplyClipPath(GraphicsState state) {
			List<IntPoint> clipPolygon;
			GraphicsPath clipPath = state.ifY5elhoI;
			if (clipPath.PointCount > 0) {
				clipPolygon = this.ToIntPoints(clipPath.PathPoints);
			} else {
				return;
			}
			if (this.currentPath.PointCount == 0) {
				return;
			}
			// Flattening first turns curves into line segments, since PathPoints of a curve would
			// otherwise give control points to the Clipper.
			this.currentPath.Flatten();
			PolyFillType type = this.currentPath.FillMode == FillMode.Winding ? PolyFillType.pftNonZero : PolyFillType.pftEvenOdd;
			this.clipper.Clear();
			this.clipper.AddPolygon(clipPolygon, PolyType.ptClip);
			this.clipper.AddPolygon(this.ToIntPoints(this.currentPath.PathPoints), PolyType.ptSubject);
			List<List<IntPoint>> solution = new List<List<IntPoint>>();
			this.clipper.Execute(ClipType.ctIntersection, solution, type, PolyFillType.pftPositive);
			// The old clip path is cleared and refilled with each result polygon; currentPath is
			// not reset here, so the next operator or the default case clears it.
			clipPath.Reset();
			foreach (List<IntPoint> points in solution) {
				PointF[] polygonPoints = this.ToPointFs(points);
				clipPath.AddPolygon(polygonPoints);
			}
		}

		/// <summary>
		/// Both parts share one group made up front, and the fill is emitted before the stroke, so
		/// the outline lies on top of the fill.
		/// </summary>
		protected void FillAndStrokePath(GraphicsState state) {
			RtfShapeGroup rtfShapeGroup = new RtfShapeGroup();
			rtfShapeGroup.Properties[RtfProperty.sp_fBehindDocument].AsBool = true;
			this.Document.LastSection.LastParagraph.AddItem(rtfShapeGroup);
			this.FillPath(state, rtfShapeGroup);
			this.StrokePath(state, rtfShapeGroup);
		}

		/// <summary>
		/// Returns a new transparent bitmap of the image's pixel size containing only the part of
		/// the image inside the clip path. The clip path is cloned so the state's path is not
		/// changed.
		/// </summary>
		protected Image ClipImageToPath(ImageRenderInfo renderInfo, Image image) {
			GraphicsState graphicsState = renderInfo.GetGraphicsState();
			GraphicsPath graphicsPath = (GraphicsPath)graphicsState.ifY5elhoI.Clone();
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
			// Subtracting the matrix translation moves the path origin to where the image is
			// placed.
			matrix.Translate(-graphicsState.nxGIFaGxG[6], -graphicsState.nxGIFaGxG[7]);
			graphicsPath.Transform(matrix);
			SizeF size = renderInfo.GetSize();
			Vector xAxis = graphicsState.nxGIFaGxG.GetOrientationVector(new Vector(1f, 0f, 1f));
			Vector yAxis = graphicsState.nxGIFaGxG.GetOrientationVector(new Vector(0f, 1f, 1f));
			// The axis vectors map the path into image space, and the negated y terms with a
			// size.Height offset flip it to a top-down raster.
			matrix = new System.Drawing.Drawing2D.Matrix(xAxis[0], -yAxis[0], xAxis[1], -yAxis[1], 0f, size.Height);
			graphicsPath.Transform(matrix);
			Bitmap bitmap = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			// Scale from image units to pixels; an image of 200×100 pixels placed at size 100×50
			// gives 2 on each axis.
			float scaleX = (float)image.Width / size.Width;
			float scaleY = (float)image.Height / size.Height;
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = GraphicsUnit.Pixel;
			graphics.Clear(Color.FromArgb(0, Color.White));
			int pointCount = graphicsPath.PointCount;
			PointF[] pathPoints = graphicsPath.PathPoints;
			Point[] points = new Point[pointCount];
			for (int i = 0; i < pointCount; i++) {
				points[i] = new Point((int)(pathPoints[i].X * scaleX), (int)(pathPoints[i].Y * scaleY));
			}
			graphicsPath.Reset();
			graphicsPath.AddPolygon(points);
			graphics.Clip = new Region(graphicsPath);
			graphics.DrawImage(image, new Point(0, 0));
			graphicsPath.Dispose();
			graphics.Dispose();
			return bitmap;
		}

		public virtual void RenderText(TextRenderInfo renderInfo) {
		}

		/// <summary>
		/// Path operators append to currentPath in page coordinates and move currentPoint; painting
		/// operators flatten, draw and then reset the path.
		/// </summary>
		public void RenderGraphics(GraphicsRenderInfo renderInfo) {
			PointF p1;
			PointF p2;
			PointF p3;
			PointF p4;
			GraphicsState graphicsState = renderInfo.GetGraphicsState();
			cyvera.pdf.Matrix ctm = graphicsState.nxGIFaGxG;
			switch (renderInfo.Operator) {
				case GraphicsRenderInfo.GraphicOperator.PathBegin:
					this.currentPoint = this.TransformPoint(renderInfo.Args[0], renderInfo.Args[1], ctm);
					this.currentPath.StartFigure();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathAppendLine:
					p1 = this.TransformPoint(renderInfo.Args[0], renderInfo.Args[1], ctm);
					// A line to the current point adds nothing; break leaves the switch without
					// resetting the path.
					if (p1 != this.currentPoint) {
						this.currentPath.AddLine(this.currentPoint, p1);
						this.currentPoint = this.currentPath.GetLastPoint();
						return;
					}
					break;
				case GraphicsRenderInfo.GraphicOperator.PathAppendCubicBezier123:
					p2 = this.TransformPoint(renderInfo.Args[0], renderInfo.Args[1], ctm);
					p3 = this.TransformPoint(renderInfo.Args[2], renderInfo.Args[3], ctm);
					p4 = this.TransformPoint(renderInfo.Args[4], renderInfo.Args[5], ctm);
					this.currentPath.AddBezier(this.currentPoint, p2, p3, p4);
					this.currentPoint = this.currentPath.GetLastPoint();
					return;
				// Here the first control point equals the current point.
				case GraphicsRenderInfo.GraphicOperator.PathAppendCubicBezier23:
					p3 = this.TransformPoint(renderInfo.Args[0], renderInfo.Args[1], ctm);
					p4 = this.TransformPoint(renderInfo.Args[2], renderInfo.Args[3], ctm);
					this.currentPath.AddBezier(this.currentPoint, this.currentPoint, p3, p4);
					this.currentPoint = this.currentPath.GetLastPoint();
					return;
				// Here the second control point equals the end point.
				case GraphicsRenderInfo.GraphicOperator.PathAppendCubicBezier13:
					p2 = this.TransformPoint(renderInfo.Args[0], renderInfo.Args[1], ctm);
					p3 = this.TransformPoint(renderInfo.Args[2], renderInfo.Args[3], ctm);
					this.currentPath.AddBezier(this.currentPoint, p2, p3, p3);
					this.currentPoint = this.currentPath.GetLastPoint();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathAppendRectangle: {
					float x = renderInfo.Args[0];
					float y = renderInfo.Args[1];
					float width = renderInfo.Args[2];
					// A zero width or height is replaced by half of state.bfe, so width 0 with bfe
					// 2 becomes 1; a negative size moves the origin and flips its sign, turning x
					// 10 with width -4 into x 6 with width 4.
					if (width == 0f) {
						width = graphicsState.bfe / 2f;
					}
					if (width < 0f) {
						x += width;
						width = -width;
					}
					float height = renderInfo.Args[3];
					if (height == 0f) {
						height = graphicsState.bfe / 2f;
					}
					if (height < 0f) {
						y += height;
						height = -height;
					}
					// If bfe is also 0 a side can stay 0, and then no rectangle is added.
					if (width != 0f) {
						if (height == 0f) {
							break;
						}
						this.currentPath.StartFigure();
						p1 = this.TransformPoint(x, y, ctm);
						p2 = this.TransformPoint(x + width, y, ctm);
						p3 = this.TransformPoint(x + width, y + height, ctm);
						p4 = this.TransformPoint(x, y + height, ctm);
						this.currentPath.AddLine(p1, p2);
						this.currentPath.AddLine(p2, p3);
						this.currentPath.AddLine(p3, p4);
						this.currentPath.CloseFigure();
						this.currentPoint = this.currentPath.GetLastPoint();
						return;
					}
					break;
				}
				case GraphicsRenderInfo.GraphicOperator.PathClose:
					this.currentPath.CloseFigure();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathStroke:
					this.currentPath.Flatten();
					this.StrokePath(graphicsState, null);
					this.currentPath.Reset();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathCloseStroke:
					this.currentPath.CloseFigure();
					this.currentPath.Flatten();
					this.StrokePath(graphicsState, null);
					this.currentPath.Reset();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathFillNonZeroWinding:
					this.currentPath.FillMode = FillMode.Winding;
					this.currentPath.Flatten();
					this.FillPath(graphicsState, null);
					this.currentPath.Reset();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathFillEvenOdd:
					this.currentPath.FillMode = FillMode.Alternate;
					this.currentPath.Flatten();
					this.FillPath(graphicsState, null);
					this.currentPath.Reset();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathFillStrokeNonZeroWinding:
					this.currentPath.FillMode = FillMode.Winding;
					this.currentPath.Flatten();
					this.FillAndStrokePath(graphicsState);
					this.currentPath.Reset();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathFillStrokeEvenOdd:
					this.currentPath.FillMode = FillMode.Alternate;
					this.currentPath.Flatten();
					this.FillAndStrokePath(graphicsState);
					this.currentPath.Reset();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathCloseFillStrokeNonZeroWinding:
					this.currentPath.CloseFigure();
					this.currentPath.FillMode = FillMode.Winding;
					this.currentPath.Flatten();
					this.FillAndStrokePath(graphicsState);
					this.currentPath.Reset();
					return;
				case GraphicsRenderInfo.GraphicOperator.PathCloseFillStrokeEvenOdd:
					this.currentPath.CloseFigure();
					this.currentPath.FillMode = FillMode.Alternate;
					this.currentPath.Flatten();
					this.FillAndStrokePath(graphicsState);
					this.currentPath.Reset();
					return;
				case GraphicsRenderInfo.GraphicOperator.ClippingPathModifyNonZeroWinding:
					this.currentPath.FillMode = FillMode.Winding;
					this.ApplyClipPath(graphicsState);
					return;
				case GraphicsRenderInfo.GraphicOperator.ClippingPathModifyEvenOdd:
					this.currentPath.FillMode = FillMode.Alternate;
					this.ApplyClipPath(graphicsState);
					return;
				// Any other operator throws away the path being built.
				default:
					this.currentPath.Reset();
					break;
			}
		}

		/// <summary>
		/// A failure or null result while getting or converting the image skips it silently, so one
		/// bad image does not stop the page.
		/// </summary>
		public void RenderImage(ImageRenderInfo renderInfo) {
			GraphicsState graphicsState = renderInfo.GetGraphicsState();
			PdfImageObject image;
			try {
				image = renderInfo.GetImage();
				if (image == null) {
					return;
				}
			} catch {
				return;
			}
			Image drawingImage;
			try {
				drawingImage = image.GetDrawingImage(graphicsState);
				if (drawingImage == null) {
					return;
				}
				// When clipping applies, the unclipped image is disposed and the masked copy
				// replaces it.
				if (graphicsState.ifY5elhoI.PointCount > 0) {
					Image clippedImage = this.ClipImageToPath(renderInfo, drawingImage);
					drawingImage.Dispose();
					drawingImage = clippedImage;
				}
			} catch {
				return;
			}
			int rotation;
			RotateFlipType rotateFlipType;
			RtfShape rtfShape = new RtfShape(ShapeType.PictureFrame);
			this.Document.LastSection.LastParagraph.AddItem(rtfShape);
			// GetBounds also returns the rotation and flip to apply; the bitmap is flipped in
			// place before it is wrapped in the picture.
			rtfShape.Bounds = renderInfo.GetBounds(this.Rotation, this.PageSize, this.CropBox, out rotation, out rotateFlipType);
			drawingImage.RotateFlip(rotateFlipType);
			rtfShape.Properties[RtfProperty.sp_rotation].AsFixed = rotation;
			rtfShape.Properties[RtfProperty.sp_fBehindDocument].AsBool = true;
			RtfPicture picture = new RtfPicture(drawingImage);
			rtfShape.Properties[RtfProperty.sp_pib].AsPicture = picture;
		}

		/// <summary>
		/// Rebuilds cropPolygon from the four corners of CropBox in Clipper units, so it must run
		/// after CropBox is set.
		/// </summary>
		public virtual void Reset() {
			PointF[] corners = new PointF[4];
			corners[0] = this.CropBox.Location;
			corners[1].X = corners[0].X + this.CropBox.Width;
			corners[1].Y = corners[0].Y;
			corners[2].X = corners[1].X;
			corners[2].Y = corners[0].Y + this.CropBox.Height;
			corners[3].X = corners[0].X;
			corners[3].Y = corners[2].Y;
			this.cropPolygon = this.ToIntPoints(corners);
		}

		/// <summary>
		/// Holds the path built across operators until a painting or default operator resets it.
		/// </summary>
		private GraphicsPath currentPath;
		private List<IntPoint> cropPolygon;
		/// <summary>
		/// Shared by FillPath and ApplyClipPath, which each clear it before adding polygons.
		/// </summary>
		private Clipper clipper;
		/// <summary>
		/// Current point in page coordinates, used as the start of the next line or curve.
		/// </summary>
		private PointF currentPoint;
		protected Graphics measureGraphics;
		protected RtfDocument Document;
		internal RectangleF PageSize;
		internal RectangleF CropBox;
		/// <summary>
		/// Page rotation in degrees; only 90, 180 and 270 change the mapping in ToRtfPoint.
		/// </summary>
		internal int Rotation;
	}
}
