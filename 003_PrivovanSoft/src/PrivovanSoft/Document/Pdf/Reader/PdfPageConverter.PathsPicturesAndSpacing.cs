/*
 * Turns PDF drawing events into document content: vector paths, clipping, clipped images and axial
 * or radial shadings, plus the empty paragraphs, spaces and tabs that stand in for measured gaps.
 * Stroke and fill events flatten the shared graphicsPath with the current CTM before handing it to
 * StrokePath or FillPath, and clip events replace the graphics state's clippingPath with its
 * intersection with the new path. DoClipImage masks a decoded image with that clipping path.
 * Shading patterns are rasterized at 200 dpi into CPicture items in pictures, each taking the next
 * zordercounter value. The grouping helpers split a block into islands of touching items, and the
 * two picture builders rasterize polygons or merge pictures into one bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PdfIFilter;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Pdf.Reader
{
    using CBlock = PdfPageConverter.CBlock;
    using CPicture = PdfPageConverter.CPicture;

    partial class PdfPageConverter : IRenderListener
    {
        void DoStrokePath(GraphicsState gs)
        {
            // When graphics are not kept, path events are dropped without flattening, so
            // graphicsPath keeps its curves.
            if (!_options.PreserveGraphics)
                return;

            // Flattening with the CTM turns curves into line segments in transformed space, so
            // StrokePath and FillPath work on the shared graphicsPath as plain polygons.
            graphicsPath.Flatten(gs.GetCTM(), CurveFlatness);
            StrokePath(gs);
        }

        void DoFillPath(GraphicsState gs)
        {
            if (!_options.PreserveGraphics)
                return;

            graphicsPath.Flatten(gs.GetCTM(), CurveFlatness);
            FillPath(gs);
        }

        void DoFillStroke(GraphicsState gs)
        {
            if (!_options.PreserveGraphics)
                return;

            graphicsPath.Flatten(gs.GetCTM(), CurveFlatness);
            // Fill comes first so the stroke is drawn over the filled interior and the outline
            // stays visible.
            FillPath(gs);
            StrokePath(gs);
        }

        void DoModifyClippingPath(GraphicsState gs, GraphicsPath gp)
        {
            // An empty path leaves the current clipping untouched rather than clipping everything
            // away.
            if (gp.PointCount == 0) return;

            // The subject fill rule follows the path's GDI+ fill mode: Alternate maps to even-odd
            // and Winding to non-zero. The clip side always uses the positive rule.
            PolyFillType polyfill = gp.FillMode == FillMode.Alternate ? PolyFillType.pftEvenOdd : PolyFillType.pftNonZero;

            clipper.Clear();

            // The existing clip is the clip operand, or defaultClipping when none is set yet, so
            // the new path is always intersected with something.
            if (gs.clippingPath.PointCount > 0) UpdateClipper(gs.clippingPath, PolyType.ptClip);
            else clipper.AddPolygon(defaultClipping, PolyType.ptClip);

            gp.Flatten(gs.GetCTM(), CurveFlatness);
            UpdateClipper(gp, PolyType.ptSubject);

            // The result replaces gs.clippingPath. Nested clip operators therefore only ever
            // shrink the clip area.
            clipper.Execute(ClipType.ctIntersection, clipperSolution, polyfill, PolyFillType.pftPositive);
            
            gs.clippingPath.Reset();
            foreach (ExPolygon expolygon in clipperSolution)
            {
                // Repeats the first vertex at the end so the outer ring is explicitly closed
                // before conversion.
                expolygon.outer.Add(expolygon.outer[0]);

                PointF[] points;
                if (expolygon.holes.Count > 0)
                {
                    PointF[] outerpoints = PolygonToPoints(expolygon.outer);
                    PointF[][] holepoints = new PointF[expolygon.holes.Count][];
                    for (int i = 0; i < expolygon.holes.Count; i++)
                    {
                        holepoints[i] = PolygonToPoints(expolygon.holes[i]);
                    }
                    // Holes are merged with the outer ring into one point sequence by
                    // PolygonHoleFixer, because the path receives a single polygon per result.
                    points = PolygonHoleFixer.Execute(outerpoints, holepoints);
                }
                else
                {
                    points = PolygonToPoints(expolygon.outer);
                }
                gs.clippingPath.AddPolygon(points);
            }
        }
        Image DoClipImage(ImageRenderInfo renderInfo, Image source)
        {
            GraphicsState gs = renderInfo.GetGraphicsState();
            // A clone is transformed so the graphics state's clipping path stays in page space for
            // later events.
            GraphicsPath clipPath = (GraphicsPath)gs.clippingPath.Clone();
            SizeF originalSize = renderInfo.GetSize();

            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            // Moves the path so the CTM's translation entries, indexes 6 and 7, become the origin
            // of the image.
            matrix.Translate(-gs.ctm[6], -gs.ctm[7]);
            clipPath.Transform(matrix);

            Vector vx = gs.ctm.GetOrientationVector(new Vector(1, 0, 1));
            Vector vy = gs.ctm.GetOrientationVector(new Vector(0, 1, 1));
            // Builds a matrix from the CTM's orientation vectors with the y terms negated and an
            // offset of the image height, flipping the path from PDF's upward y into the image's
            // downward y.
            matrix = new System.Drawing.Drawing2D.Matrix(vx[0], -vy[0], vx[1], -vy[1], 0, originalSize.Height);
            clipPath.Transform(matrix);
            matrix = new System.Drawing.Drawing2D.Matrix();
            // Scales from the rendered size to the source's pixel size. For example, a 100 by 50
            // unit image with a 400 by 200 pixel source is scaled by 4 on both axes.
            matrix.Scale(source.Width / originalSize.Width, source.Height / originalSize.Height);
            clipPath.Transform(matrix);

            Bitmap clipbase = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            clipbase.SetResolution(source.HorizontalResolution, source.VerticalResolution);

            using (Graphics gdc = Graphics.FromImage(clipbase))
            {
                gdc.PageUnit = GraphicsUnit.Pixel;
                gdc.CompositingQuality = CompositingQuality.HighQuality;
                // SourceCopy together with the transparent clear means pixels outside the clip
                // stay fully transparent, and pixels inside copy the source, alpha included.
                gdc.CompositingMode = CompositingMode.SourceCopy;
                gdc.SmoothingMode = SmoothingMode.None;

                ImageAttributes attr = new ImageAttributes();
                attr.SetWrapMode(WrapMode.Tile);

                gdc.Clear(Color.FromArgb(0, Color.Transparent));
                gdc.Clip = new Region(clipPath);
                gdc.DrawImage(source, new Rectangle(0, 0, clipbase.Width, clipbase.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attr);
            }

            clipPath.Dispose();
            return clipbase;
        }

        /// <summary>
        /// Colors count as equal when each RGB channel differs by less than 4 and alpha matches
        /// exactly. For example, R 10 and 13 match, but 10 and 14 do not.
        /// </summary>
        static bool IsSameColor(Color color1, Color color2)
        {
            return Math.Abs(color1.R - color2.R) < 4 &&
                   Math.Abs(color1.G - color2.G) < 4 &&
                   Math.Abs(color1.B - color2.B) < 4 &&
                   color1.A == color2.A;
        }

        void DrawPolygon(Graphics graph, PdfPageConverter.CPolygon polygon)
        {
            if (polygon.stroke)
            {
                // Cap and join numbers follow PDF codes: cap 1 is round and cap 2 is projecting
                // square, and join 1 is round and join 2 is bevel. Anything else falls back to
                // flat caps or a miter join with the polygon's limit.
                Pen pen = new Pen(polygon.color, polygon.linewidth);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                switch (polygon.linecap)
                {
                    case 1: 
                        pen.StartCap = LineCap.Round;
                        break; 
                    case 2:
                        pen.StartCap = LineCap.Square; 
                        break;
                    default: 
                        pen.StartCap = LineCap.Flat;
                        break;
                }
                pen.EndCap = pen.StartCap;
                switch (polygon.linejoin)
                {
                    case 1:
                        pen.LineJoin = LineJoin.Round;
                        break;
                    case 2:
                        pen.LineJoin = LineJoin.Bevel;
                        break;
                    default:
                        pen.LineJoin = LineJoin.Miter;
                        pen.MiterLimit = polygon.miterlimit;
                        break;
                }
                // Stroked polygons are drawn as an open polyline, so a closing segment is drawn
                // only if the points repeat the start.
                graph.DrawLines(pen, polygon.points);
            }
            else
            {
                // Unstroked polygons are treated as filled with a solid color.
                Brush brush = new SolidBrush(polygon.color);
                graph.FillPolygon(brush, polygon.points);
            }
        }
        PdfPageConverter.CPicture ConvertFigureToPicture(PdfPageConverter.CBlock figure)
        {
            // Sizes the bitmap at 200 dpi from point units with one extra point. For example, a
            // figure 71 points wide gives (71+1)/72*200 = 200 pixels.
            int R = (int)(((figure.Width)+1) / 72f * 200f);
            int C = (int)(((figure.Height)+1) / 72f * 200f);

            // A figure that rounds to zero pixels on either axis yields null instead of a bitmap.
            if (R == 0 || C == 0) return null;

            Bitmap picture = new Bitmap(R, C, PixelFormat.Format32bppArgb);

            picture.SetResolution(200f, 200f);

            Graphics gdc = Graphics.FromImage(picture);
            // Drawing in points at 200 dpi lets the polygon coordinates be used unscaled. The
            // transform flips y and shifts so the figure's Left and Top map to the bitmap's
            // top-left corner.
            gdc.PageUnit = GraphicsUnit.Point;
            gdc.CompositingQuality = CompositingQuality.HighSpeed;
            gdc.CompositingMode = CompositingMode.SourceOver;
            gdc.Transform = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, -figure.Left, +figure.Top);


            // Polygons are drawn in z order so that later items paint over earlier ones, and the
            // picture keeps the figure's bounds and ZOrder.
            figure.SortByZOrder();
            foreach (CPolygon polygon in figure.list)
            {
                DrawPolygon(gdc, polygon);
            }

            
            return new PdfPageConverter.CPicture(picture) { Bounds = figure.Bounds, ZOrder = figure.ZOrder };
        }
        PdfPageConverter.CPicture CreateCombinedPicture(PdfPageConverter.CBlock slices)
        {
            //determine island resolution
            int dpi = (int)
                (from f in slices.list 
                 select (f as CPicture).Picture.VerticalResolution).Max();

            //find picture size
            int R = (int)(Math.Abs(slices.Width) / 72 * dpi);
            // Every item in slices is read as a CPicture. The combined bitmap uses the highest
            // vertical resolution among them, so no slice is downsampled; for example, 144 points
            // at 150 dpi gives 300 pixels.
            int C = (int)(Math.Abs(slices.Height) / 72 * dpi);

            if (R == 0 || C == 0) return null;

            Bitmap bmp = new Bitmap(R, C, PixelFormat.Format32bppArgb);
            bmp.SetResolution(dpi, dpi);
            using (Graphics gdc = Graphics.FromImage(bmp))
            {
                gdc.PageUnit = GraphicsUnit.Pixel;
                gdc.CompositingQuality = CompositingQuality.HighQuality;
                // With SourceCopy each slice replaces the pixels under it, alpha included, instead
                // of blending with slices drawn before it.
                gdc.CompositingMode = CompositingMode.SourceCopy;
                gdc.SmoothingMode = SmoothingMode.None;


                ImageAttributes attr = new ImageAttributes();
                attr.SetWrapMode(WrapMode.Tile);

                slices.SortByZOrder();
                foreach (CPicture slice in slices.list)
                {
                    // Slice offsets are measured from the group's left and top edges. Top minus
                    // slice top is used because PDF y grows upward while bitmap rows grow
                    // downward.
                    Rectangle rect = new Rectangle((int)((slice.Left - slices.Left) / 72f * dpi),
                                                   (int)((slices.Top - slice.Top) / 72f * dpi),
                                                   (int)(Math.Abs(slice.Width + 1) / 72f * dpi),
                                                   (int)(Math.Abs(slice.Height + 1) / 72f * dpi));

                    gdc.DrawImage(slice.Picture, rect, 0, 0, slice.Picture.Width, slice.Picture.Height, GraphicsUnit.Pixel, attr);
                }
            }


            // The merged picture takes the lowest ZOrder of its slices, so it sits where the
            // bottom-most slice was.
            return new PdfPageConverter.CPicture(bmp) { Bounds = slices.Bounds, ZOrder = slices.list.Min(f => f.ZOrder) };
        }





        /// <summary>
        /// Consumes block, leaving it empty, and returns a block of islands. Each island is a
        /// connected group whose bounds touch within roundrange, directly or through other members.
        /// </summary>
        protected PdfPageConverter.CBlock GetIntersectingRegions(PdfPageConverter.CBlock block, float roundrange)
        {
            PdfPageConverter.CBlock islands = new PdfPageConverter.CBlock();

            while (block.ItemsCount > 0)
            {
                PdfPageConverter.CBlock island = new PdfPageConverter.CBlock();
                islands.AddItem(island);

                island.AddItem(block[0]);
                block.RemoveItem(0);

                // Each pass scans only the members added in the previous pass, starting at i. For
                // example, if A touches B and B touches C but A does not touch C, pass one adds B
                // from A, pass two adds C from B, and pass three adds nothing and stops.
                for (int i = 0; ; )
                {
                    int c = island.ItemsCount;

                    for (int j = i; j < c; j++)
                    {
                        int k = 0;
                        RectangleF rect = island[j].Bounds;
                        while (k < block.ItemsCount)
                        {
                            if (block[k].IntersectWith(rect, roundrange))
                            {
                                island.AddItem(block[k]);
                                // After a removal k is not advanced, because the next candidate
                                // has shifted into slot k.
                                block.RemoveItem(k);
                            }
                            else k++;
                        }
                    }

                    i = c;
                    // The island is complete when a pass adds no members or nothing is left to
                    // test.
                    if (i >= island.ItemsCount || block.ItemsCount <= 0) break;
                }

                // Bounds are recomputed once the membership is final, so the island's rectangle
                // covers all its members.
                island.ComputeBounds();
            }

            return islands;
        }
        /// <summary>
        /// Same grouping as GetIntersectingRegions, but membership is tested polygon against
        /// polygon instead of by bounding rectangles. Every item in block is read as a CPolygon.
        /// </summary>
        PdfPageConverter.CBlock GetIntersectingPolygons(PdfPageConverter.CBlock block, float roundrange)
        {
            PdfPageConverter.CBlock islands = new PdfPageConverter.CBlock();

            while (block.ItemsCount > 0)
            {
                PdfPageConverter.CBlock island = new PdfPageConverter.CBlock();
                islands.AddItem(island);

                island.AddItem(block[0]);
                block.RemoveItem(0);

                for (int i = 0; ; )
                {
                    int c = island.ItemsCount;

                    for (int j = i; j < c; j++)
                    {
                        int k = 0;
                        PdfPageConverter.CPolygon region = island[j] as PdfPageConverter.CPolygon;
                        while (k < block.ItemsCount)
                        {
                            CPolygon polygon = block[k] as PdfPageConverter.CPolygon;
                            if (polygon.IntersectWith(region, roundrange))
                            {
                                island.AddItem(polygon);
                                block.RemoveItem(k);
                            }
                            else k++;
                        }
                    }

                    i = c;
                    if (i >= island.ItemsCount || block.ItemsCount <= 0) break;
                }

                island.ComputeBounds();
            }

            return islands;
        }

        /// <summary>
        /// Rasterizes an axial or radial shading clipped to path into a 200 dpi bitmap sized to the
        /// path's bounds. The result is added to pictures with page-rotation-adjusted bounds and
        /// the next z order. Any other pattern type, or a size that rounds to zero pixels, adds
        /// nothing.
        /// </summary>
        void CreatePatternPolygon(GraphicsState gs, BasePattern pattern, GraphicsPath path, System.Drawing.Drawing2D.Matrix ctm)
        {

            Bitmap picture = null;
            RectangleF bounds = new RectangleF();
            if (pattern is AxialShading)
            {
                AxialShading shading = pattern as AxialShading;
                
                bounds = path.GetBounds();
                float width = Math.Abs(bounds.Width);
                float height = Math.Abs(bounds.Height);
                int X = (int)(width / 72f * 200f);
                int Y = (int)(height / 72f * 200f);

                if (X == 0 || Y == 0)
                    return;

                picture = new Bitmap(X, Y, PixelFormat.Format32bppArgb);
                picture.SetResolution(200f, 200f);

                using (Graphics gdc = Graphics.FromImage(picture))
                {
                    
                    gdc.PageUnit = GraphicsUnit.Point;
                    gdc.CompositingQuality = CompositingQuality.HighSpeed;
                    gdc.CompositingMode = CompositingMode.SourceOver;

                    System.Drawing.Drawing2D.Matrix matrix;
                    matrix = new System.Drawing.Drawing2D.Matrix();
                    matrix.Translate(-bounds.Left, -bounds.Top);
                    GraphicsPath pathclone = new GraphicsPath();
                    // The path is copied and moved so its bounds start at the origin, and the
                    // caller's path is left unchanged.
                    pathclone.AddPath(path, false);
                    pathclone.Transform(matrix);

                    // Matrix.Multiply prepends by default, so a point passes through ctm, then the
                    // shading matrix, then the origin shift.
                    matrix.Multiply(shading.GetMatrix());
                    matrix.Multiply(ctm);
                    PointF p1 = new PointF(shading.coords[0], shading.coords[1]);
                    PointF p2 = new PointF(shading.coords[2], shading.coords[3]);
                    PointF[] transform = new PointF[] { p1, p2 };
                    matrix.TransformPoints(transform);
                    p1 = transform[0]; p2 = transform[1];
                    // The gradient axis is extended on both sides by the larger path dimension so
                    // the brush covers the whole path. For example, an axis of 50 with a 100 by 40
                    // path is pushed 100 units past each end, a ratio of 2 for each side.
                    float dist_p = Math.Max(width, height);
                    float len = (float)Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
                    float bigdist = dist_p;
                    PointF p1_ext = new PointF(p1.X - bigdist * (p2.X - p1.X) / len, p1.Y - bigdist * (p2.Y - p1.Y) / len);
                    PointF p2_ext = new PointF(p2.X + bigdist * (p2.X - p1.X) / len, p2.Y + bigdist * (p2.Y - p1.Y) / len);

                    LinearGradientBrush gbrush = new LinearGradientBrush(p1_ext, p2_ext, Color.Empty, Color.Empty);
                    // Colors are sampled at 1000 steps, and the extension ratios tell the shading
                    // how much of the brush lies beyond each end of the axis.
                    gbrush.InterpolationColors = shading.GetInterpolationColors(1000,dist_p/len,dist_p/len);

                    // Together these two transforms flip y inside the bitmap (y' = height - y),
                    // matching PDF's upward y axis.
                    gdc.TranslateTransform(0, bounds.Height);
                    gdc.ScaleTransform(1, -1);

                    GraphicsPath clipPath = new GraphicsPath();
                    // A shading bBox is mapped with the same matrix as the coordinates. Without
                    // one, the clip is the whole path area.
                    if (shading.bBox != RectangleF.Empty)
                    {
                        clipPath.AddRectangle(shading.bBox);
                        clipPath.Transform(matrix);
                    }
                    else
                    {
                        clipPath.AddRectangle(new RectangleF(0, 0, width, height));
                    }
                    Region clip = new Region(clipPath);
                    gdc.Clip = clip;
                    gdc.FillPath(gbrush, pathclone);
                }
            }
            else if (pattern is RadialShading)
            {
                RadialShading shading = pattern as RadialShading;

                bounds = path.GetBounds();
                float width = Math.Abs(bounds.Width);
                float height = Math.Abs(bounds.Height);
                int X = (int)(width / 72f * 200f);
                int Y = (int)(height / 72f * 200f);

                if (X == 0 || Y == 0)
                    return;

                picture = new Bitmap(X, Y, PixelFormat.Format32bppArgb);
                picture.SetResolution(200f, 200f);

                using (Graphics gdc = Graphics.FromImage(picture))
                {
                    gdc.PageUnit = GraphicsUnit.Point;
                    gdc.CompositingQuality = CompositingQuality.HighSpeed;
                    gdc.CompositingMode = CompositingMode.SourceOver;

                    System.Drawing.Drawing2D.Matrix matrix;
                    matrix = new System.Drawing.Drawing2D.Matrix();
                    matrix.Translate(-bounds.Left, -bounds.Top);
                    GraphicsPath pathclone = new GraphicsPath();
                    pathclone.AddPath(path, false);
                    pathclone.Transform(matrix);

                    matrix.Multiply(shading.GetMatrix());
                    matrix.Multiply(ctm);
                    PointF[] transform = new PointF[] { new PointF(shading.coords[0], shading.coords[1]) };
                    matrix.TransformPoints(transform);
                    PointF center = transform[0];
                    // Radii are taken from coords[2] and coords[5], the PDF r0 and r1 entries, and
                    // transformed as vectors so the translation does not change their length.
                    transform = new PointF[] { new PointF(shading.coords[2], 0), new PointF(shading.coords[5], 0) };
                    matrix.TransformVectors(transform);
                    float radius0 = (float)Math.Sqrt(transform[0].X * transform[0].X + transform[0].Y * transform[0].Y);
                    float radius1 = (float)Math.Sqrt(transform[1].X * transform[1].X + transform[1].Y * transform[1].Y);
                    float outerRadius = Math.Max(radius0, radius1);
                    float innerRadius = Math.Min(radius0, radius1);
                    // For example, r0 = 10 and r1 = 30 give outer 30, inner 10, a ring of 20, and
                    // an inner ratio of 0.5 passed to the color sampler.
                    float ringWidth = Math.Abs(radius1 - radius0);

                    GraphicsPath gradientPath = new GraphicsPath();
                    gradientPath.AddEllipse(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2f, outerRadius * 2f);
                    // The gradient ellipse uses the outer radius around the first center, and the
                    // colors run across it.
                    PathGradientBrush gbrush = new PathGradientBrush(gradientPath);
                    Color centercolor;
                    gbrush.InterpolationColors = shading.GetInterpolationColors(1000, innerRadius / ringWidth, out centercolor);

                    gdc.TranslateTransform(0, bounds.Height);
                    gdc.ScaleTransform(1, -1);

                    GraphicsPath clipPath = new GraphicsPath();
                    if (shading.bBox != RectangleF.Empty)
                    {
                        clipPath.AddRectangle(shading.bBox);
                        clipPath.Transform(matrix);
                    }
                    else
                    {
                        clipPath.AddRectangle(new RectangleF(0, 0, width, height));
                    }
                    Region clip = new Region(clipPath);
                    gdc.Clip = clip;

                    // When the shading reports a center color, everything except the inner circle
                    // is first painted with it. Otherwise a non-empty background is painted under
                    // the gradient.
                    if (!centercolor.IsEmpty)
                    {
                        GraphicsPath centerPath = new GraphicsPath();
                        centerPath.AddEllipse(new RectangleF(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2f, innerRadius * 2f));
                        Region complement = clip.Clone();
                        complement.Exclude(centerPath);
                        gdc.Clip = complement;
                        gdc.FillPath(new SolidBrush(centercolor), pathclone);
                        // The original clip is restored so the gradient fill below is limited only
                        // by the bBox or path area.
                        gdc.Clip = clip;
                    }
                    else if (!shading.background.IsEmpty)
                    {
                        gdc.FillPath(new SolidBrush(shading.background), pathclone);
                    }

                    gdc.FillPath(gbrush, pathclone);
                }
            }
            if (picture != null)
            {
                CPicture cpic = new CPicture(picture);
                
                // Bounds are stored relative to the crop box, with a negative height or width
                // marking the edge the picture extends from. The bitmap is turned to match the
                // page rotation.
                switch (pageRotation)
                {
                    case 90:
                        cpic.Bounds = new RectangleF(bounds.Y - cropBox.Y, cropBox.Width - (bounds.X - cropBox.X), 
                                                     bounds.Height, -bounds.Width);
                        cpic.Picture.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    case 180:
                        cpic.Bounds = new RectangleF(cropBox.Width - bounds.X - bounds.Width + cropBox.X, cropBox.Height - bounds.Y + cropBox.Y, 
                                                     bounds.Width, -bounds.Height);
                        cpic.Picture.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        break;
                    case 270:
                        cpic.Bounds = new RectangleF(cropBox.Height - bounds.Bottom + cropBox.Y, bounds.X + bounds.Width - cropBox.X, 
                                                     bounds.Height, -bounds.Width);
                        cpic.Picture.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                    default:
                        // For example, path bounds (100, 200, 50, 30) with the crop box at the
                        // origin give (100, 230, 50, -30): the top edge sits at y 230 and the
                        // picture extends down 30.
                        cpic.Bounds = new RectangleF(bounds.Left - cropBox.X, bounds.Bottom - cropBox.Y, 
                                                     bounds.Width, -bounds.Height);
                        break;
                }
                
                cpic.ZOrder = zordercounter++;

                pictures.AddItem(cpic);
            }
        }
      

   

        //for little paragraph creation
        protected int CreateEmptyParagraphs(BlockCollection bc, ref Double space, int maxParHeight, int minParHeight, bool forcePar)
        {
            // Empty paragraphs inherit the previous paragraph's mark format without color, bold,
            // italic or underline. With no previous paragraph, all four font slots use the default
            // family.
            Paragraph lastpar = bc.LastOrDefault() as Paragraph;
            CharacterFormatData cfEmpty;
            if (lastpar == null)
            {
                cfEmpty = new CharacterFormatData();
                cfEmpty.FontNameASCII = InstalledFonts.DefaultFontFamily;
                cfEmpty.FontNameComplexScript = cfEmpty.FontNameASCII;
                cfEmpty.FontNameEastAsian = cfEmpty.FontNameASCII;
                cfEmpty.FontNameHighANSI = cfEmpty.FontNameASCII;
            }
            else
            {
                cfEmpty = lastpar.CharacterFormatForParagraphMark.GetDirectData().Clone();
                cfEmpty.FontColor = Color.Empty;
                cfEmpty.Italic = false;
                cfEmpty.Bold = false;
                cfEmpty.UnderlineStyle = UnderlineType.None;
            }

            ParagraphFormatData pfEmpty = new ParagraphFormatData();
            
            int empties = 0;
            Paragraph par = null;
            // Greedily fills space with paragraphs of exact line height, from maxParHeight down to
            // minParHeight. For example, space 25 with heights 12 to 10 gives two 12-point
            // paragraphs and leaves 1.
            for (int sh = maxParHeight; sh >= minParHeight; sh--)
            {
                while (space >= sh)
                {
                    par = new Paragraph(_document);
                    bc.Add(par);
                    pfEmpty.LineSpacingRule = LineSpacingRule.Exactly; pfEmpty.LineSpacing = sh;
                    pfEmpty.SpaceAfter = 0; pfEmpty.SpaceBefore = 0;
                    par.ParagraphFormat.SetDirectData(pfEmpty.Clone());
                    cfEmpty.Size = sh;
                    par.CharacterFormatForParagraphMark.SetDirectData(cfEmpty.Clone());
                    empties += 1;
                    space -= sh;
                }
            }
            // A leftover of at least 0.05 becomes SpaceAfter on the last empty paragraph. With
            // none created, a small forced paragraph is added only when forcePar is set; otherwise
            // the leftover stays in space.
            if (space >= 0.05)
            {
                if (par == null)
                {
                    if (forcePar)
                    {
                        par = new Paragraph(_document);
                        bc.Add(par);
                        // The forced paragraph's font size is at least 1, so a tiny gap still
                        // yields a valid size.
                        cfEmpty.Size = Math.Max(1, NumericUtils.Round49(space));
                        par.CharacterFormatForParagraphMark.SetDirectData(cfEmpty.Clone());
                        pfEmpty.LineSpacingRule = LineSpacingRule.Exactly;
                        double remainder = 0;
                        // The rounding leftover is written back to space so the caller can carry
                        // it into the next gap.
                        pfEmpty.LineSpacing = NumericUtils.Round(20, space, ref remainder); space = remainder;
                        pfEmpty.SpaceAfter = 0; pfEmpty.SpaceBefore = 0;
                        par.ParagraphFormat.SetDirectData(pfEmpty.Clone());
                        empties += 1;
                    }
                }
                else
                {
                    double remainder = 0;
                    pfEmpty.SpaceAfter = NumericUtils.Round(20, space, ref remainder); space = remainder;
                    pfEmpty.SpaceBefore = 0;
                    par.ParagraphFormat.SetDirectData(pfEmpty.Clone());
                }
            }
            return empties;
        }
              
        
        /// <summary>
        /// Fills spacelength with spaces of width singlespace. When character spacing is kept, the
        /// last space is widened or narrowed so the total matches the measured gap.
        /// </summary>
        private void CreateWhiteSpace(PdfPageConverter.InlineBuilder ib, CharacterFormatData cf, float singlespace, float spacelength, ref double remainder)
        {
            int numOfSP = (int)(spacelength / singlespace);

            if (_options.KeepCharScaleAndSpacing)
            {
                if (numOfSP > 3)
                {
                    cf.Spacing = 0;
                    // Runs of more than three whole spaces are emitted with zero spacing, and only
                    // the leftover width is kept for the adjusting space.
                    ib.AddWhitespace(numOfSP, cf);

                    spacelength %= singlespace;
                }
                if (spacelength > 0)
                {
                    // Spacing may be negative. For example, singlespace 3 and gap 14 give four
                    // plain spaces, then one space with spacing 2 - 3 = -1, for a total of 12 + 3
                    // - 1 = 14.
                    cf.Spacing = NumericUtils.Round(20, spacelength - singlespace, ref remainder);
                    ib.AddWhitespace(1, cf);
                }
            }
            else if (spacelength > 0)
            {
                // Without spacing adjustment, a gap narrower than one space still produces a
                // single space.
                if (numOfSP > 0)
                    ib.AddWhitespace(numOfSP, cf);
                else
                    ib.AddWhitespace(1, cf);
            }
        }
        private void CreateTabsSpace(PdfPageConverter.InlineBuilder ib, ParagraphFormat pf, CharacterFormatData cf,
                                            CFrame region, CParagraph par, CTextLine line, Dictionary<TabStop, double> tabStarts,
                                            float singlespace, float startPos, float endPos, bool firstline, ref double remainder)
        {
            // Positions on later lines are shifted by the line's offset from the paragraph's left
            // indent, so all lines share one reference.
            if (!firstline) startPos += line.Left - par.LeftIndent;
            float spacelength;
            while (true)
            {
                spacelength = endPos - startPos;
                // Gaps within vmergenotexactdist, or of at most three space widths, are written as
                // spaces instead of tabs.
                if (spacelength <= vmergenotexactdist || (int)(spacelength / singlespace) <= 3) 
                    break;
                // On the first line, a gap that crosses the left indent is bridged with a tab up
                // to the indent, and the rest of the gap is handled on the next loop pass.
                if (firstline && startPos < par.LeftIndent && endPos >= par.LeftIndent)
                {
                    ib.AddSpecialCharacter(SpecialCharacterType.Tab, cf);
                    startPos = par.LeftIndent;
                }
                else
                {
                    double startRelative = NumericUtils.Round(20, startPos - region.Left), endRelative = NumericUtils.Round(20, endPos - region.Left);

                    // Each custom tab at or after the start must have an entry in tabStarts, which
                    // records the leftmost gap start it has served. This method adds an entry for
                    // every tab it creates.
                    foreach (TabStop tab in pf.Tabs.GetCustomTabs())
                    {
                        if (tab.Position >= startRelative)
                        {
                            double leftEdge = tabStarts[tab];

                            //end of char is too far, need left tab
                            if (endRelative < leftEdge)
                            {
                                TabStop _tab = new TabStop(endRelative, TabStopAlignment.Left);
                                pf.Tabs.Add(_tab);
                                tabStarts[_tab] = startRelative;
                            }
                            else if (Math.Abs(endRelative - tab.Position) > 1)
                            {
                                CreateWhiteSpace(ib, cf, singlespace, spacelength, ref remainder);
                                return;
                            }
                            else
                                tabStarts[tab] = Math.Min(leftEdge, startRelative);


                            ib.AddSpecialCharacter(SpecialCharacterType.Tab, cf);
                            // A tab absorbs the gap exactly, so the rounding remainder carried
                            // from earlier spacing is cleared.
                            remainder = 0;
                            return;
                        }
                    }
                    // With no tab at or after the start, a new left tab is placed at the gap's
                    // end.
                    TabStop tabstop = new TabStop(endRelative, TabStopAlignment.Left);
                    pf.Tabs.Add(tabstop);
                    tabStarts[tabstop] = startRelative;

                    ib.AddSpecialCharacter(SpecialCharacterType.Tab, cf);
                    remainder = 0;
                    return;
                }
            }
            CreateWhiteSpace(ib, cf, singlespace, spacelength, ref remainder);
        }



    }
}
