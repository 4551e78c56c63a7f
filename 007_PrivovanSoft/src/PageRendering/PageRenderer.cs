/*
 * Rasterizes one PDF page into a GDI+ bitmap at the DPI and colour depth taken from the image
 * options. RenderPage sizes the bitmap and paints it white. It then passes this object as the
 * listener to a content parser, which calls RenderText, RenderGraphics and RenderImage on it while
 * it processes the page. Those callbacks draw through the shared graphics field, so they only work
 * during that ProcessContent call. Path operators build up the shared path across successive
 * RenderGraphics calls until a paint operator draws it and resets it. Each callback that draws
 * sets the clip and a y-flipping transform from the graphics state, then clears both again before
 * returning.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using cyvera.pdf;

namespace PageRendering
{
    internal class PageRenderer : IRenderListener
    {
        private readonly PdfReader pdfReader;
        /// <summary>
        /// Assigned only inside RenderPage's using block and disposed when that block ends. The
        /// callbacks depend on it being live while they draw.
        /// </summary>
        private Graphics graphics;
        /// <summary>
        /// Its Height is used in every transform to turn PDF's upward y axis into GDI+'s downward
        /// one.
        /// </summary>
        private RectangleF pageSize;
        private int pageRotation;
        private PrivovanSoft.PdfFocus.CImageOptions options;
        /// <summary>
        /// Shared across RenderGraphics calls. Construction operators add to it, paint operators
        /// draw it and Reset it, and clip operators read it without resetting it.
        /// </summary>
        private GraphicsPath path;
        /// <summary>
        /// End point of the last segment added. It is the start point for the next line or Bézier.
        /// </summary>
        private PointF currentPoint;
        /// <summary>
        /// Size of one output pixel in points. For example, at 144 DPI it is 72 / 144 = 0.5. It
        /// serves as the minimum line width, dash length and rectangle side, so very thin items
        /// still show up.
        /// </summary>
        private float pixelSize;
       
        public PageRenderer(PdfReader reader, PrivovanSoft.PdfFocus.CImageOptions imageOptions) {
            pdfReader = reader;
            options = imageOptions;
            path = new System.Drawing.Drawing2D.GraphicsPath();
            pixelSize = 72f / imageOptions.Dpi;
        }

        
        /// <summary>
        /// Converts the page size from points to pixels, truncating toward zero. For example, a 612
        /// x 792 page at 150 DPI gives 8.5 * 150 = 1275 by 11 * 150 = 1650 pixels.
        /// </summary>
        public Bitmap RenderPage(int pageNumber) {
            pageSize = pdfReader.GetPageSize(pageNumber);
            pageRotation = pdfReader.GetPageRotation(pageNumber);
            int width = (int)(pageSize.Width / 72f * options.Dpi);
            int height = (int)(pageSize.Height / 72f * options.Dpi);
            Bitmap bitmap = null;
            // The two listed colour depths get a 32bpp bitmap and every other depth gets 24bpp.
            if (
                options.ColorDepth == PrivovanSoft.PdfFocus.CImageOptions.eColorDepth.Grayscale32bpp
                || options.ColorDepth == PrivovanSoft.PdfFocus.CImageOptions.eColorDepth.Rgb132bpp
            ) {
                bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            } else {
                bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            }

            // Setting the resolution lets GraphicsUnit.Point below map points to pixels at the
            // chosen DPI.
            bitmap.SetResolution((float)options.Dpi, (float)options.Dpi);
            using (graphics = Graphics.FromImage(bitmap)) {
                // This runs before PageUnit is switched, so width and height are taken in the
                // bitmap's default pixel unit and the whole bitmap is covered.
                graphics.FillRectangle(new SolidBrush(Color.White), 0, 0, width, height);
                // Working in points lets PDF user-space coordinates be drawn directly, and GDI+
                // scales them by the resolution.
                graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
                graphics.CompositingQuality =
                    System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                graphics.CompositingMode =
                    System.Drawing.Drawing2D.CompositingMode.SourceOver;
                // The parser calls back into this object's Render methods for the page content,
                // which all draw on graphics before it is disposed.
                PdfReaderContentParser parser = new PdfReaderContentParser(pdfReader);
                parser.ProcessContent(pageNumber, pdfReader.GetCropBox(pageNumber), 1f, this);
            }

            // Rotation is applied to the finished bitmap. Any value other than 90, 180 or 270
            // leaves the bitmap unrotated, and the 90 and 270 cases swap its width and height.
            switch (pageRotation) {
                case 90:
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case 180:
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
                case 270:
                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
            }

            return bitmap;
        }

        /// <summary>
        /// Draws each character separately so its measured GDI+ width can be stretched to the width
        /// the PDF font assigns it. After each glyph it advances the text matrix.
        /// </summary>
        public void RenderText(TextRenderInfo textRenderInfo) {
            if (textRenderInfo.GetText().Length == 0) { return; }
            cyvera.pdf.GraphicsState state = textRenderInfo.GetGraphicsState();
            cyvera.pdf.Matrix textMatrix = textRenderInfo.GetTextMatrix();
            if (state.yLRFGC9v0 == 3) return;//отображение текста под рендер 'невидимо':RenderMode.INVISIBLE
            System.Drawing.StringFormat stringFormat = System.Drawing.StringFormat.GenericTypographic;
            char[] chars = textRenderInfo.GetText().ToCharArray();
            DocumentFont documentFont = state.DdRSE8XiD;
            // Without a document font, or without a GDI+ font from it, the run is skipped and
            // nothing is drawn.
            if (documentFont == null) return;
            var drawingFont = documentFont.GetDrawingFont(true);
          if(drawingFont==null)return;
            float[] charWidths = null;
            charWidths = new float[chars.Length];
            // measureFormat is the same object as stringFormat, so the range set here also applies
            // to the format used for measuring and drawing.
            StringFormat measureFormat = stringFormat;
            System.Drawing.CharacterRange[] ranges = new CharacterRange[1];
            // One range covering the first character is enough because each measured string is a
            // single character.
            ranges[0] = new System.Drawing.CharacterRange(0, 1);
            measureFormat.SetMeasurableCharacterRanges(ranges);
            // Measures every character on its own inside a 1000 x 1000 box. The widths come out in
            // the graphics' page unit, which is points.
            for (int i = 0; i < chars.Length; i++) {
                System.Drawing.Region[] regions = graphics.MeasureCharacterRanges(
                    chars[i].ToString(), drawingFont, new Rectangle(0, 0, 1000, 1000), stringFormat
                );
                RectangleF bounds = regions[0].GetBounds(graphics);
                charWidths[i] = bounds.Width;
            }
          
            // An empty fill colour falls back to black.
            Color fillColor = state.W1qiT8slp;
            System.Drawing.Brush brush;
            if (fillColor.IsEmpty) {
                brush = new SolidBrush(Color.Black);
            } else {
                brush = new SolidBrush(fillColor);
            }
            Region clip = state.pGhccEKy1;
            graphics.Clip = clip;
            // Builds the GDI+ transform from the text matrix, with y flipped against the page
            // height. For example, a text origin at y = 700 on a 792-point page is placed 92
            // points from the top.
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(
                textMatrix[0], -textMatrix[1], -textMatrix[3], textMatrix[4], textMatrix[6], pageSize.Height - textMatrix[7]
            );
            // Font metrics come in design units and are scaled by Ma9Wy6jcL / emHeight. For
            // example, em 2048, descent 434, line spacing 2355 and Ma9Wy6jcL 12 give a shift of
            // -(13.80 - 2.54) = -11.26, which moves the drawn cell up from the text origin.
            int emHeight = drawingFont.FontFamily.GetEmHeight(drawingFont.Style);
            int cellDescent = drawingFont.FontFamily.GetCellDescent(drawingFont.Style);
            int lineSpacing = drawingFont.FontFamily.GetLineSpacing(drawingFont.Style);
            float descent = cellDescent * (state.Ma9Wy6jcL / emHeight);
            float lineHeight = lineSpacing * (state.Ma9Wy6jcL / emHeight);
            matrix.Translate(0, -lineHeight + descent);
            for (int index = 0; index < chars.Length; index++) {
               char ch = chars[index];
                
                //Геометрическая ширина символа шрифта
                float measuredWidth = 0;
                // PDF glyph widths are in thousandths, so dividing by 1000 gives the width per
                // unit of font size.
                float glyphWidth = documentFont.GetWidth(ch) / 1000f;
                float scaleX = 1f;
                measuredWidth = charWidths[index];
                // A glyph with no width in the font falls back to the measured width, and then to
                // ZXdkwVlau / 1000.
                if (glyphWidth == 0) {
                    glyphWidth = ((measuredWidth != 0) ? measuredWidth : documentFont.ZXdkwVlau/1000f);
                }
                // Setting a space's measured width equal to its glyph width makes its scale 1.
                if (ch == ' ') {
                    measuredWidth = glyphWidth;
                }
                // Stretches or squeezes the GDI+ glyph to the PDF width. For example, a glyph
                // width of 0.5 with a measured width of 0.6 gives a scale of about 0.833, and a
                // zero measured width leaves the scale at 1.
                scaleX = (measuredWidth != 0) ? 
                    glyphWidth / measuredWidth : 1f;
                // The transform is reset from matrix for every character, so the per-glyph scale
                // never builds up from one glyph to the next.
                graphics.Transform = matrix;
                // The absolute value on x keeps glyphs from being mirrored horizontally, while the
                // vertical factor keeps its sign.
                graphics.ScaleTransform(scaleX * Math.Abs(state.Ma9Wy6jcL), state.Ma9Wy6jcL);
                graphics.DrawString(ch.ToString(), drawingFont, brush, 0, 0, stringFormat);
                // For example, glyph width 0.5, Ma9Wy6jcL 12, tnHKe3BQG 0, a non-space character
                // and bcg 1 give an advance of 6. Matrix.Translate prepends by default, so the
                // move happens along the text's own x axis.
                float advance = (glyphWidth * state.Ma9Wy6jcL +
                    state.tnHKe3BQG + ((ch == ' ') ? state.di3dIwGIS : 0)) * state.bcg;
                matrix.Translate(advance, 0);
            }

            if (brush != null) { brush.Dispose(); }
            graphics.ResetTransform();
           // A new Region() is unbounded, so this removes the clip before the next callback.
           graphics.Clip = new Region();
        }

        /// <summary>
        /// Handles one path operator for each call. It builds the pen and brush from the graphics
        /// state, then either extends the shared path, paints it and resets it, or intersects the
        /// clip region with it.
        /// </summary>
        public void RenderGraphics(GraphicsRenderInfo graphicsRenderInfo) {
            PointF point1, point2, point3;
            System.Drawing.Pen pen = new System.Drawing.Pen(Color.Black);
            System.Drawing.Brush brush = new SolidBrush(Color.White);
            cyvera.pdf.GraphicsState state = graphicsRenderInfo.GetGraphicsState();
            // A zero line width becomes one output pixel so that hairlines stay visible.
            if (state.W0nopYsxt == 0f) {
                state.W0nopYsxt = pixelSize;
            }
            pen = new Pen(
                state.wDtmlQ1jc,
                state.W0nopYsxt
            );
            // No dash array means a solid line, and a single entry gives GDI+'s Dot style. Longer
            // arrays are divided by the pen width because GDI+ measures dashes in multiples of
            // that width. For example, [3, 2] with width 2 becomes [1.5, 1], and each entry is at
            // least pixelSize before the division.
            if (state.rHuBAIJ8s == null ||
                state.rHuBAIJ8s.Length == 0) {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            } else if (state.rHuBAIJ8s.Length > 1) {
                float[] dashPattern = new float[state.rHuBAIJ8s.Length];
                for (int i = 0; i < dashPattern.Length; i++) {
                    dashPattern[i] = Math.Max(state.rHuBAIJ8s[i], pixelSize) / pen.Width;
                }
                pen.DashOffset = state.QnI6ZHKsp / pen.Width;
                pen.DashPattern = dashPattern;
            } else {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            }

            // Cap code 1 is round, 2 is square and anything else is flat. The same cap is then
            // used at both ends.
            switch (state.BokZOMTrQ) {
                case 1:
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                    break;
                case 2:
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.Square;
                    break;
                default:
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
                    break;
            }

            pen.EndCap = pen.StartCap;
            // Join code 1 is round, 2 is bevel and anything else is miter, which is the only case
            // that also takes a miter limit from bch.
            switch (state.bONy8Kres) {
                case 1:
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                    break;
                case 2:
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                    break;
                default:
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                    pen.MiterLimit = state.bch;
                    break;
            }

            brush = new SolidBrush(state.W1qiT8slp);
           
           Region clip = state.pGhccEKy1;
            graphics.Clip = clip;
            cyvera.pdf.Matrix ctm = state.Pdh3k5Vme;
            // Maps user space to GDI+ points with y flipped: the y-related terms are negated and
            // the y offset is the page height minus ctm[7].
            graphics.Transform = new System.Drawing.Drawing2D.Matrix(
                ctm[0],
                -ctm[1],
                ctm[3],
                -ctm[4],
                ctm[6],
                pageSize.Height - ctm[7]
            );
            //Actions
            switch (graphicsRenderInfo.Operator) {
                ////Begin Operator (m): (0); Указывает начало path-объекта и задает начальную точку пути. Контуры (замкнутые подпути) не являются связанными друг с другом и начинаются с начальной точки, установленной этим оператором
                case GraphicsRenderInfo.GraphicOperator.PathBegin:
                    currentPoint = new PointF(
                        graphicsRenderInfo.Args[0],
                        graphicsRenderInfo.Args[1]
                    );
                    // StartFigure keeps the next segment from being joined to the previous figure.
                    path.StartFigure();
                    break;
                
                //AppendLine Operator(l): (2); Добавляет к объекту path прямую и устанавливает текущую точку в конечной точке оператора 'l'
                case GraphicsRenderInfo.GraphicOperator.PathAppendLine:
                    point1 = new PointF(
                        graphicsRenderInfo.Args[0],
                        graphicsRenderInfo.Args[1]
                    );
                    // A zero-length line is skipped and leaves the current point as it was.
                    if (point1 != currentPoint) {
                        path.AddLine(currentPoint, point1);
                        currentPoint = path.GetLastPoint();
                    }
                    break;
                
                
                //AppendCubicBezier123 (c):(6) Добавляет кривую Безье в path-объект, ограниченную заданными точками, и делает точку(x3, y3) текущей точкой
                case GraphicsRenderInfo.GraphicOperator.PathAppendCubicBezier123:
                    point1 = new PointF(
                        graphicsRenderInfo.Args[0],
                        graphicsRenderInfo.Args[1]
                    );
                    point2 = new PointF(
                        graphicsRenderInfo.Args[2],
                        graphicsRenderInfo.Args[3]
                    );
                    point3 = new PointF(
                        graphicsRenderInfo.Args[4],
                        graphicsRenderInfo.Args[5]
                    );
                    path.AddBezier(currentPoint, point1, point2, point3);
                    currentPoint = path.GetLastPoint();
                    break;
                //AppendCubicBezier23 (v):(4) Добавляет кривую Безье в path-объект, ограниченную текущей точкой и точками указанными в операторе.
                case GraphicsRenderInfo.GraphicOperator.PathAppendCubicBezier23:
                    point2 = new PointF(
                        graphicsRenderInfo.Args[0],
                        graphicsRenderInfo.Args[1]
                    );
                    point3 = new PointF(
                        graphicsRenderInfo.Args[2],
                        graphicsRenderInfo.Args[3]
                    );
                    // In this form the first control point is the current point itself.
                    path.AddBezier(currentPoint, currentPoint, point2, point3);
                    currentPoint = path.GetLastPoint();
                    break;
                //AppendCubicBezier13 (y):(4)  Добавляет кривую Безье в path-объект, ограниченную заданными точками, и делает конечную точку(x3, y3) текущей точкой
                case GraphicsRenderInfo.GraphicOperator.PathAppendCubicBezier13:
                    point1 = new PointF(
                        graphicsRenderInfo.Args[0],
                        graphicsRenderInfo.Args[1]
                    );
                    point2 = new PointF(
                        graphicsRenderInfo.Args[2],
                        graphicsRenderInfo.Args[3]
                    );
                    // In this form the second control point doubles as the end point.
                    path.AddBezier(currentPoint, point1, point2, point2);
                    currentPoint = path.GetLastPoint();
                    break;
                
                
                // AppendRectangle (re):(4) Добавляет к path-объекту новый контур прямоугольника. Прямоугольник задается координатами нижнего левого угла (x, y) и размером (width, height)
                case GraphicsRenderInfo.GraphicOperator.PathAppendRectangle:
                    // A zero width or height adds nothing. A side smaller than a pixel is raised
                    // to pixelSize and keeps its sign, and a negative side moves the origin back.
                    // For example, x = 10 with width -4 becomes x = 6 with width 4.
                    float rectX = graphicsRenderInfo.Args[0];
                    //x
                    float rectY = graphicsRenderInfo.Args[1];
                    //y
                    float rectWidth = graphicsRenderInfo.Args[2];
                    //width
                    if (rectWidth != 0) {
                        if (Math.Abs(rectWidth) < pixelSize) {
                            rectWidth = (rectWidth < 0) ? -pixelSize : pixelSize;
                        }
                        if (rectWidth < 0) {
                            rectX = rectX + rectWidth;
                            rectWidth = -rectWidth;
                        }
                        float rectHeight = graphicsRenderInfo.Args[3];
                        //height
                        if (rectHeight != 0) {
                            if (Math.Abs(rectHeight) < pixelSize) {
                                rectHeight = (rectHeight < 0) ? -pixelSize : pixelSize;
                            }
                            if (rectHeight < 0) {
                                rectY = rectY + rectHeight;
                                rectHeight = -rectHeight;
                            }
                            path.AddRectangle(new RectangleF(rectX, rectY, rectWidth, rectHeight));
                            currentPoint = path.GetLastPoint();
                        }
                    }
                    break;
                
                
                //	Close (h):(0). Закрывает текущий path-объект, добавляя отрезок прямой, который соединяет текущую точку с начальной точкой контура, начатого последней operator(m)
                case GraphicsRenderInfo.GraphicOperator.PathClose:
                    path.CloseFigure();
                    break;
                
                //Останавливает текущий path-объект. (S)от STROKE) 
                case GraphicsRenderInfo.GraphicOperator.PathStroke:
                    // Every paint operator ends with path.Reset, so the next path starts empty.
                    graphics.DrawPath(pen, path);
                    path.Reset();
                    break;
                //Закрывает и останавливает текущий path-объект.
                case GraphicsRenderInfo.GraphicOperator.PathCloseStroke:
                    path.CloseFigure();
                    graphics.DrawPath(pen, path);
                    path.Reset();
                    break;
                //Заполняет path-объект используя ненулевое правило 'winding number'. Любые незаполненные подпути (контуры), которые могут содержатся в объекте, неявно закрыты перед его заполнением
                case GraphicsRenderInfo.GraphicOperator.PathFillNonZeroWinding:
                    // Winding is GDI+'s nonzero rule and Alternate is its even-odd rule.
                    path.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
                    graphics.FillPath(brush, path);
                    path.Reset();
                    break;
                //Заполняет path-объект используя метод parity-rule (даже-нечетное) (f*)
                case GraphicsRenderInfo.GraphicOperator.PathFillEvenOdd:
                    path.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
                    graphics.FillPath(brush, path);
                    path.Reset();
                    break;
                //Заполняет и останавливает path-объект, используя ненулевое правило 'winding number'
                case GraphicsRenderInfo.GraphicOperator.PathFillStrokeNonZeroWinding:
                    path.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
                    graphics.FillPath(brush, path);
                    graphics.DrawPath(pen, path);
                    path.Reset();
                    break;
                
                //Заполняет и останавливает path-объект, используя метод parity-rule (даже-нечетное) (B*)
                case GraphicsRenderInfo.GraphicOperator.PathFillStrokeEvenOdd:
                    path.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
                    graphics.FillPath(brush, path);
                    graphics.DrawPath(pen, path);
                    path.Reset();
                    break;
               //Закрывает path-объект, заполняет и останавливает его, используя ненулевое правило 'winding number' (b)
                case GraphicsRenderInfo.GraphicOperator.PathCloseFillStrokeNonZeroWinding:
                    path.CloseFigure();
                    path.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
                    graphics.FillPath(brush, path);
                    graphics.DrawPath(pen, path);
                    path.Reset();
                    break;
                
                //Закрывает path-объект, заполняет и останавливает его, используя метод parity-rule (даже-нечетное)
                case GraphicsRenderInfo.GraphicOperator.PathCloseFillStrokeEvenOdd:
                    path.CloseFigure();
                    path.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
                    graphics.FillPath(brush, path);
                    graphics.DrawPath(pen, path);
                    path.Reset();
                    break;
                
                
                //0x0057 Modify current clipping path by intersecting it with current path, uses the nonzero winding number rule to determine the region to clip to (W)
                case GraphicsRenderInfo.GraphicOperator.ClippingPathModifyNonZeroWinding:
                    // A clone is used so the shared path keeps its untransformed coordinates and
                    // is not reset. The same path is therefore still there for whatever operator
                    // follows.
                    var windingPath = (GraphicsPath)path.Clone();
                    windingPath.Transform(graphics.Transform);
                    windingPath.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
                    clip.Intersect(windingPath);
                    break;
                //Modify current clipping path by intersecting it with current path, uses the even-odd rule to determine the region to clip to (W*)
                case GraphicsRenderInfo.GraphicOperator.ClippingPathModifyEvenOdd:
                    var evenOddPath = (GraphicsPath)path.Clone();
                    evenOddPath.Transform(graphics.Transform);
                    evenOddPath.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
                    clip.Intersect(evenOddPath);
                    break;
                default:
                    // Any other operator throws away the path built so far without drawing it.
                    path.Reset();
                    break;
            }

            // Only the pen and brush assigned last are disposed here.
            if (pen != null) { pen.Dispose(); }
            if (brush != null) { brush.Dispose(); }
            graphics.ResetTransform();
            graphics.Clip = new Region();
        }

        /// <summary>
        /// Draws one image through the state's transform and clip. If fetching or converting the
        /// image fails, it is skipped without drawing.
        /// </summary>
        public void RenderImage(ImageRenderInfo renderInfo) {
            PdfImageObject imageObject = renderInfo.GetImage();
            if (imageObject == null) { return; }
            cyvera.pdf.GraphicsState state = renderInfo.GetGraphicsState();
            Image image = null;
            try {
                image = imageObject.GetDrawingImage(state);
            } catch (Exception) { }

            if (image == null) { return; }
            Region clip = state.pGhccEKy1;
            graphics.Clip = clip;
            cyvera.pdf.Matrix ctm = state.Pdh3k5Vme;
            graphics.Transform = new System.Drawing.Drawing2D.Matrix(
                ctm[0],
                -ctm[1],
                ctm[3],
                -ctm[4],
                ctm[6],
                pageSize.Height - ctm[7]
            );
            // The image is drawn into the unit square with a negative height, which flips it
            // vertically. The transform then stretches it to its place on the page.
            graphics.DrawImage(image, new RectangleF(0, 1, 1, -1));
            graphics.ResetTransform();
            graphics.Clip = new Region();
        }
    }
}
