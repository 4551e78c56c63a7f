/*
 * Adapts the document's drawing types to SkiaSharp and encodes rendered bitmaps into GIF, BMP and
 * TIFF streams. The conversion helpers (matrix, rectangle, points, path, colour, brush, pen) are
 * stateless: each builds a new Skia object from the values it is given. Brush conversion feeds pen
 * conversion, because the pen copies its colour from an already converted paint. Font lookup
 * shares one static cache across all callers: the first ToSKFont call runs SKFonts_Load, which
 * scans font directories and splits TrueType collections through IterTrueTypeCollection. After
 * that, lookups only search the cache. The encoders write straight to the caller's stream and
 * never close it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using Gif.Components;
using SkiaSharp;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Shared by all callers; the font cache below is process-wide static state.
    /// </summary>
    internal static class SkiaExtensions
    {
        /// <summary>
        /// Set to true only after SKFonts_Load has scanned every directory, so ToSKFont triggers
        /// the scan at most once per successful load.
        /// </summary>
        public static Boolean SKFonts_Loaded = false;

        /// <summary>
        /// Filled by SKFonts_GenerateCache in scan order; ToSKFont searches it linearly and returns
        /// its entries directly.
        /// </summary>
        private static Collection<SKFont> SKFonts = new Collection<SKFont>();

        /// <summary>
        /// Stretches the whole source onto a new bitmap of the requested size, keeping the source
        /// colour and alpha types; Width and Height are truncated to int. The caller owns and must
        /// dispose the returned bitmap.
        /// </summary>
        public static SKBitmap Scale(this SKBitmap bitmap, Drawing.Size scale)
        {
            SKBitmap newBmp = new SKBitmap((int) scale.Width, (int) scale.Height, bitmap.ColorType, bitmap.AlphaType);
            using (var canvas = new SKCanvas(newBmp))
            {
                // Clearing first gives a transparent background where the source has transparent
                // pixels.
                canvas.Clear();
                canvas.DrawBitmap(bitmap, new SKRect(0, 0, (float) scale.Width, (float) scale.Height));
            }
            return newBmp;
        }

        /// <summary>
        /// Frames are produced lazily, so only one bitmap is alive at a time: each fetch result is
        /// added and then disposed before the next fetch runs.
        /// </summary>
        public static void EncodeToGif(this IEnumerable<Func<SKBitmap>> frameFetches, Stream stream, Int32 frameDelay, Boolean loop = true)
        {
            using (AnimatedGifEncoder gifEncoder = new AnimatedGifEncoder())
            {
                // Start, delay and repeat must be set before the first AddFrame, and Finish must
                // come after the last frame to complete the GIF.
                gifEncoder.Start(stream);
                gifEncoder.SetDelay(frameDelay);
                // loop=true passes 0 and loop=false passes -1 as the repeat count.
                gifEncoder.SetRepeat(loop ? 0 : -1);
                foreach (Func<SKBitmap> frameFetch in frameFetches)
                {
                    using (SKBitmap frame = frameFetch())
                    {
                        gifEncoder.AddFrame(frame);
                    }
                }
                gifEncoder.Finish();
            }            
        }

        /// <summary>
        /// Writes either a full BMP (isMonochrome false) or only raw pixel rows (isMonochrome true,
        /// no header and no palette, rows top-down). Bitmaps with one byte per pixel become 8-bit
        /// grayscale with a palette; all other bitmaps become 3-channel rows. Multi-byte pixels
        /// have their channels reversed per pixel. With useBlackThreshold, each channel byte
        /// becomes one bit.
        /// </summary>
        public static void EncodeToBmp(this SKBitmap bmp, Stream stream, Boolean isMonochrome, Boolean useBlackThreshold = false)
        {
            Int32 fileHeaderSize = 14; // Size of bitmap's file header
            Int32 infoHeaderSize = 40; // Size of bitmap's info header
            Int32 colorTableSize = 256; // Amount of entries in the grayscale color table
            Int32 colorChannels = bmp.BytesPerPixel == 1 ? 1 : 3; // Amount of channels: 1 for grayscale, 3 for R, G and B
            // Example: width 5 with 3 channels gives 15 bytes, plus 3 is 18, divided by 4 is 4,
            // times 4 is 16 bytes per row.
            Int32 stride = (bmp.Width * colorChannels + 3) / 4 * 4; // (Width of the image) * (amount of channels) rounded up to whole dwords
            Int32 imageSize = stride * bmp.Height; // Allocated space in bytes for bitmap image
            // Reused for every row; padding positions past width*channels are never written and
            // stay zero.
            Byte[] row = new Byte[stride];
            Int32 headersSize = fileHeaderSize + infoHeaderSize;
            // The array holds only the 54 fixed header bytes; the palette added to headersSize
            // below is written separately.
            Byte[] bmphdr = new Byte[headersSize];

            // Store vertical and horizontal resolutions as 72dpi
            Int32 resolution = 2835;

            // Get the bitmap data.
            Byte[] data = bmp.PeekPixels().GetPixelSpan().ToArray();

            // The 256 palette entries of 4 bytes (1024 bytes) sit between header and pixels, so
            // both the file size and the pixel data offset must include them.
            if (colorChannels == 1) headersSize += colorTableSize * 4;

            if (!isMonochrome)
            {
                // 'BM' signature
                bmphdr[0x00] = 0x42;
                bmphdr[0x01] = 0x4D;

                // File size: file headers + (stride * bmp.Height) of pixel array
                Array.Copy(BitConverter.GetBytes(headersSize + imageSize), 0, bmphdr, 0x02, 4);

                // Offset from file begining to raster data
                Array.Copy(BitConverter.GetBytes(headersSize), 0, bmphdr, 0x0A, 4);

                // Size of 'bitmap info'
                Array.Copy(BitConverter.GetBytes(infoHeaderSize), 0, bmphdr, 0x0E, 4);
                // Width and height are stored as positive values, which makes the rows bottom-up;
                // that is why the full-BMP branch below walks y from the last row to the first.
                Array.Copy(BitConverter.GetBytes(bmp.Width), 0, bmphdr, 0x12, 4);
                Array.Copy(BitConverter.GetBytes(bmp.Height), 0, bmphdr, 0x16, 4);
                // Number of colour planes, always 1.
                Array.Copy(BitConverter.GetBytes((UInt16)1), 0, bmphdr, 0x1A, 2);

                // Bits per pixel (1, 8 or 24)
                Array.Copy(BitConverter.GetBytes((UInt16)(useBlackThreshold ? 1 : colorChannels * 8)), 0, bmphdr, 0x1C, 2);

                // Compression (none)
                Array.Copy(BitConverter.GetBytes((Int32)0), 0, bmphdr, 0x1E, 4);

                // Size of the raster data (stride * bmp.Height)
                Array.Copy(BitConverter.GetBytes(imageSize), 0, bmphdr, 0x22, 4);
                // Horizontal then vertical resolution in pixels per metre.
                Array.Copy(BitConverter.GetBytes(resolution), 0, bmphdr, 0x26, 4);
                Array.Copy(BitConverter.GetBytes(resolution), 0, bmphdr, 0x2A, 4);

                // Amount of colors in the color table
                Array.Copy(BitConverter.GetBytes(colorChannels == 1 ? colorTableSize : 0), 0, bmphdr, 0x2E, 4);
                // Colours used and important colours are both set to the palette size for
                // grayscale, and to 0 for 24-bit.
                Array.Copy(BitConverter.GetBytes(colorChannels == 1 ? colorTableSize : 0), 0, bmphdr, 0x32, 4);

                // We write headers and stream away.
                stream.Write(bmphdr, 0, bmphdr.Length);
            }

            // In case we have 8bpp, we store the whole 8bpp grayscale palette
            // into the bitmap. 24bpp does not use the color table at all.
            if (colorChannels == 1 && !isMonochrome)
            {
                // Each palette entry is blue, green, red, reserved; entry i gets i in all three
                // colour bytes, so palette index equals gray level.
                Byte[] shade = new Byte[] { 0, 0, 0, 255 };
                for (Int32 i = 0; i < colorTableSize; ++i)
                {
                    shade[0] = shade[1] = shade[2] = (Byte) i;
                    stream.Write(shade, 0, 4);
                }
            }

            // RowBytes can exceed Width*BytesPerPixel, so source rows are addressed with it and
            // never with stride.
            Int32 rowBytes = bmp.RowBytes; // get number of bytes for each scan line.
            Int32 pixSize = bmp.BytesPerPixel; // get number of bytes per pixel.

            // Raw-row mode writes rows in source order (top-down), unlike the full-BMP branch.
            if (isMonochrome)
            {
                // get linescanning direction: from up to the bottom or from bottom up
                for (Int32 y = 0; y <= bmp.Height - 1; y++)
                {
                    Int32 offset = y * rowBytes;
                    // k walks source bytes one pixel at a time and l marks the end of the
                    // destination pixel, so channel i is stored at l-i-1: source bytes k, k+1, k+2
                    // land at row positions 2, 1, 0.
                    Int32 k = 0, l = colorChannels;

                    while (k < rowBytes)
                    {
                        for (Int32 i = 0; i < colorChannels; ++i)
                        {
                            if (useBlackThreshold)
                            {
                                // Channel values 0 to 127 become bit 0 and 128 to 255 become bit
                                // 1.
                                if (data[offset + k + i] < 128)
                                {
                                    row[l - i - 1] = 0;
                                }
                                else
                                {
                                    row[l - i - 1] = 1;
                                }
                            }
                            else
                            {
                                row[l - i - 1] = data[offset + k + i];
                            }
                        }

                        k += pixSize;
                        l += colorChannels;
                    }

                    if (useBlackThreshold)
                    {
                        // Eight row entries pack into one byte, first entry in the high bit.
                        // Example: stride 16 gives 2 bytes. Entries past the last multiple of 8
                        // are not packed (stride 20 still gives 2 bytes).
                        Byte[] monochromeRow = new Byte[row.Length / 8]; // Byte[] that hold the monochrome values

                        for (Int32 i = 0; i < monochromeRow.Length; ++i)
                        {
                            monochromeRow[i] = (Byte) (
                                (row[(i * 8)] * 128) +          // 0b10000000
                                (row[(i * 8) + 1] * 64) +       // 0b01000000
                                (row[(i * 8) + 2] * 32) +       // 0b00100000
                                (row[(i * 8) + 3] * 16) +       // 0b00010000
                                (row[(i * 8) + 4] * 8) +        // 0b00001000
                                (row[(i * 8) + 5] * 4) +        // 0b00000100
                                (row[(i * 8) + 6] * 2) +        // 0b00000010
                                (row[(i * 8) + 7])              // 0b00000001
                                );
                        }
                        stream.Write(monochromeRow, 0, monochromeRow.Length);
                    }
                    else
                    {
                        // Full stride is written so each row keeps its zero padding to the 4-byte
                        // boundary.
                        stream.Write(row, 0, stride);
                    }
                }
            }
            else
            {
                // get linescanning direction: from up to the bottom or from bottom up
                for (Int32 y = bmp.Height - 1; y >= 0; y--)
                {
                    Int32 offset = y * rowBytes;
                    // Same channel reversal as the raw-row loop: pixel bytes k, k+1, k+2 go to row
                    // positions 2, 1, 0.
                    for (Int32 k = 0, l = colorChannels; k < rowBytes; k+= pixSize, l += colorChannels)
                    {
                        for (Int32 i = 0; i < colorChannels; ++i)
                        {
                            if (useBlackThreshold)
                            {
                                if (data[offset + k + i] < 128)
                                {
                                    row[l - i - 1] = 0;
                                }
                                else
                                {
                                    row[l - i - 1] = 1;
                                }
                            }
                            else
                            {
                                row[l - i - 1] = data[offset + k + i];
                            }
                        }
                    }

                    if (useBlackThreshold)
                    {
                        Byte[] monochromeRow = new Byte[row.Length / 8]; // Byte[] that hold the monochrome values

                        for (Int32 i = 0; i < monochromeRow.Length; ++i)
                        {
                            monochromeRow[i] = (Byte) (
                                (row[(i * 8)] * 128) +          // 0b10000000
                                (row[(i * 8) + 1] * 64) +       // 0b01000000
                                (row[(i * 8) + 2] * 32) +       // 0b00100000
                                (row[(i * 8) + 3] * 16) +       // 0b00010000
                                (row[(i * 8) + 4] * 8) +        // 0b00001000
                                (row[(i * 8) + 5] * 4) +        // 0b00000100
                                (row[(i * 8) + 6] * 2) +        // 0b00000010
                                (row[(i * 8) + 7])              // 0b00000001
                                );
                        }
                        stream.Write(monochromeRow, 0, monochromeRow.Length);
                    }
                    else
                    {
                        stream.Write(row, 0, stride);
                    }
                }
            }
        }

        /// <summary>
        /// Approximates a cubic Bézier with about one point per unit of control-polygon length. The
        /// sum of the three leg lengths (at least 1, truncated) sets the sample count. When that
        /// length is under 5, the four control points themselves are returned rather than curve
        /// samples. Example: legs 3, 4 and 5 give 12 points at t = 1/12, 2/12 … 1. The start point
        /// p1 (t=0) is never included, and the last point equals p4.
        /// </summary>
        public static SKPoint[] FlattenCubic(SKPoint p1, SKPoint p2, SKPoint p3, SKPoint p4)
        {
            Int32 distance = (Int32) Math.Max(1, Distance(p1, p2) + Distance(p2, p3) + Distance(p3, p4));

            if (distance < 5) return new SKPoint[] { p1, p2, p3, p4 };

            SKPoint[] points = new SKPoint[distance];

            for (Int32 i = 0; i < distance; ++i)
            {
                // Starting from i+1 skips t=0, so consecutive calls can be chained without
                // repeating the shared endpoint.
                float t = (i + 1f) / distance;

                float x = ((1 - t) * (1 - t) * (1 - t) * p1.X) + (3f * t * (1 - t) * (1 - t) * p2.X) +
                           (3f * t * t * (1 - t) * p3.X) + (t * t * t * p4.X);

                float y = ((1 - t) * (1 - t) * (1 - t) * p1.Y) + (3 * t * (1 - t) * (1 - t) * p2.Y) +
                           (3 * t * t * (1 - t) * p3.Y) + (t * t * t * p4.Y);

                points[i] = new SKPoint(x, y);
            }

            return points;
        }

        /// <summary>
        /// Euclidean distance between two points.
        /// </summary>
        private static Double Distance(SKPoint p1, SKPoint p2)
        {
            return Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
        }

        /// <summary>
        /// Elements 0 to 3 fill the 2×2 part in the order scaleX, skewX, skewY, scaleY, and
        /// elements 4 and 5 become the x and y translation. The fixed last row 0, 0, 1 keeps the
        /// result affine.
        /// </summary>
        public static SKMatrix ToSKMatrix(this Drawing.Matrix matrix)
        {
            return new SKMatrix((float) matrix[0], (float) matrix[1], (float) matrix[4], (float) matrix[2], (float) matrix[3], (float) matrix[5], 0, 0, 1);
        }

        public static SKRect ToSKRect(this Drawing.Rectangle rectangle)
        {
            return new SKRect((float) rectangle.Left, (float) rectangle.Top, (float) rectangle.Right, (float) rectangle.Bottom);
        }

        /// <summary>
        /// Replays the document path into a Skia path. It tracks the current point in position
        /// because ArcTo elements carry no start point and must begin where the previous element
        /// ended. Element types not matched by the switch are skipped.
        /// </summary>
        public static SKPath ToSKPath(this Drawing.CustomPath path)
        {
            Drawing.Point[] bezierCurveArray;
            Int32 i;
            SKPath skiaPath = new SKPath();
            Drawing.Point position = new Drawing.Point(0, 0);

            foreach (Drawing.PathElement pathElement in path)
            {
                switch (pathElement.ElementType)
                {
                    case Drawing.PathElementType.MoveTo:
                        position = (pathElement as Drawing.PathMoveTo).Point;
                        skiaPath.MoveTo((float) position.X,
                            (float) position.Y);
                        break;
                    case Drawing.PathElementType.LineTo:
                        Drawing.Point lineToPoint = (pathElement as Drawing.PathLineTo).Point;
                        skiaPath.LineTo((float) lineToPoint.X,
                            (float) lineToPoint.Y);
                        position = lineToPoint;
                        break;
                    // Close leaves position unchanged.
                    case Drawing.PathElementType.Close:
                        skiaPath.Close();
                        break;
                    case Drawing.PathElementType.ArcTo:
                        Drawing.PathArcTo arc = (Drawing.PathArcTo) pathElement;
                        // The generated curves start at some point chosen by the generator and not
                        // at the current point; they are moved into place below.
                        bezierCurveArray =
                            GraphicsUtils.ArcToBezierCurves(arc.ArcWidthRadius, arc.ArcHeightRadius, arc.ArcStartAngle,
                                arc.ArcSwingAngle);
                        // An arc that yields no curves adds nothing and leaves the current point
                        // unchanged.
                        if (bezierCurveArray.Length == 0)
                        {
                            break;
                        }
                        // Shifts the whole curve chain so its first point lands on the current
                        // point. Example: a first point (10,0) with position (50,50) translates by
                        // (40,50).
                        Drawing.Matrix translationMatrix = new Drawing.Matrix();
                        translationMatrix.Translate((-bezierCurveArray[0].X + position.X),
                            (-bezierCurveArray[0].Y + position.Y));
                        bezierCurveArray = translationMatrix.Transform(bezierCurveArray);
                        // Point 0 is the shared start; each following triple is control point 1,
                        // control point 2 and end point, so i steps by 3.
                        for (i = 1; i < bezierCurveArray.Length; i += 3)
                        {
                            skiaPath.CubicTo((float) bezierCurveArray[i].X,
                                (float) bezierCurveArray[i].Y,
                                (float) bezierCurveArray[i + 1].X,
                                (float) bezierCurveArray[i + 1].Y,
                                (float) bezierCurveArray[i + 2].X,
                                (float) bezierCurveArray[i + 2].Y);
                            position = bezierCurveArray[i + 2];
                        }
                        break;
                    case Drawing.PathElementType.CubicBezierTo:
                        Drawing.Point cPoint1 = (pathElement as Drawing.PathCubicBezierTo).ControlPoint1;
                        Drawing.Point cPoint2 = (pathElement as Drawing.PathCubicBezierTo).ControlPoint2;
                        Drawing.Point ePoint = (pathElement as Drawing.PathCubicBezierTo).EndPoint;
                        skiaPath.CubicTo((float) cPoint1.X, (float) cPoint1.Y, (float) cPoint2.X, (float) cPoint2.Y,
                            (float) ePoint.X, (float) ePoint.Y);
                        position = ePoint;
                        break;
                    case Drawing.PathElementType.QuadBezierTo:
                        Drawing.Point cPoint = (pathElement as Drawing.PathQuadBezierTo).ControlPoint;
                        Drawing.Point eePoint = (pathElement as Drawing.PathQuadBezierTo).EndPoint;
                        skiaPath.QuadTo((float) cPoint.X, (float) cPoint.Y, (float) eePoint.X, (float) eePoint.Y);
                        position = eePoint;
                        break;
                }
            }

            return skiaPath;
        }

        /// <summary>
        /// Builds a closed polygon path through the points.
        /// </summary>
        public static SKPath ToSKPath(this Drawing.Point[] points)
        {
            SKPath path = new SKPath();

            path.AddPoly(points.ToSKPoints(), true);

            return path;
        }

        public static SKPoint[] ToSKPoints(this Drawing.Point[] points)
        {
            SKPoint[] skiaPoints = new SKPoint[points.Length];

            for (Int32 i = 0; i < points.Length; ++i)
            {
                skiaPoints[i] = new SKPoint((float) points[i].X, (float) points[i].Y);
            }

            return skiaPoints;
        }

        /// <summary>
        /// Corners run top-left, top-right, bottom-right, bottom-left. With addStartAsEnd, top-left
        /// is repeated as a fifth point so a polyline through them closes the outline.
        /// </summary>
        public static SKPoint[] ToSKPoints(this Drawing.Rectangle rectangle, Boolean addStartAsEnd)
        {
            SKPoint[] skiaPoints = new SKPoint[addStartAsEnd ? 5 : 4];

            skiaPoints[0] = new SKPoint((float) rectangle.Left, (float) rectangle.Top);
            skiaPoints[1] = new SKPoint((float) rectangle.Right, (float) rectangle.Top);
            skiaPoints[2] = new SKPoint((float) rectangle.Right, (float) rectangle.Bottom);
            skiaPoints[3] = new SKPoint((float) rectangle.Left, (float) rectangle.Bottom);
            if (addStartAsEnd)
            {
                skiaPoints[4] = new SKPoint((float) rectangle.Left, (float) rectangle.Top);
            }

            return skiaPoints;
        }

        /// <summary>
        /// Colours marked empty or auto are replaced by defaultColor before the channels are copied
        /// into the Skia colour.
        /// </summary>
        public static SKColor ToSKColor(this Color color, Color defaultColor)
        {
            color = (color.IsEmpty || color.IsAuto) ? defaultColor : color;

            return new SKColor(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// Solid brushes become a plain colour. Picture brushes with non-empty image data become a
        /// bitmap shader. Any other brush, or a picture brush with an empty stream, falls through
        /// to SKColor.Empty, which is transparent.
        /// </summary>
        public static SKPaint ToSKPaint(this Drawing.Brush brush, Color autoColor)
        {
            SKPaint skiaBrush = new SKPaint();

            if (brush is Drawing.SolidColorBrush)
            {
                skiaBrush.Color = ((Drawing.SolidColorBrush) brush).Color.ToSKColor(autoColor);
                return skiaBrush;
            }
            else if (brush is Drawing.PictureFillBrush)
            {
                MemoryStream stream = ((Drawing.PictureFillBrush) brush).ImageData.GetStream();

                if (stream.Length != 0)
                {
                    skiaBrush.Shader = SKShader.CreateBitmap(SKBitmap.Decode(stream));
                    return skiaBrush;
                }
            }

            skiaBrush.Color = SKColor.Empty;
            return skiaBrush;
        }


        /// <summary>
        /// Only the colour of the given paint is copied; a shader on it, such as one from a picture
        /// brush, is not carried over to the stroke.
        /// </summary>
        public static SKPaint ToSKPaint(Drawing.Pen pen, SKPaint brush)
        {
            SKPaint skiaPen = new SKPaint();
            skiaPen.StrokeWidth = (float) pen.Width;
            skiaPen.Color = brush.Color;
            skiaPen.Style = SKPaintStyle.Stroke;

            switch (pen.CapStyle)
            {
                case Drawing.LineCapStyle.Round:
                    skiaPen.StrokeCap = SKStrokeCap.Round;
                    break;
                case Drawing.LineCapStyle.Square:
                    skiaPen.StrokeCap = SKStrokeCap.Square;
                    break;
                default:
                    // Any cap style other than Round or Square maps to a butt cap.
                    skiaPen.StrokeCap = SKStrokeCap.Butt;
                    break;
            }

            switch (pen.DashStyle)
            {
                case Drawing.LineDashStyle.Dash:
                    skiaPen.PathEffect = SKPathEffect.CreateDash(new float[] {10, 20}, 25);
                    break;
                case Drawing.LineDashStyle.DashDot:
                    skiaPen.PathEffect = SKPathEffect.CreateDash(new float[] {10, 20}, 25);
                    break;
                case Drawing.LineDashStyle.DashDotDot:
                    skiaPen.PathEffect = SKPathEffect.CreateDash(new float[] {10, 20}, 25);
                    break;
                case Drawing.LineDashStyle.Dot:
                    skiaPen.PathEffect = SKPathEffect.CreateDash(new float[] {10, 20}, 25);
                    break;
                default:
                    skiaPen.PathEffect = SKPathEffect.CreateDash(new float[] {10, 20}, 25);
                    break;
            }

            switch (pen.JoinStyle)
            {
                case Drawing.LineJoinStyle.Bevel:
                    skiaPen.StrokeJoin = SKStrokeJoin.Bevel;
                    break;
                case Drawing.LineJoinStyle.Round:
                    skiaPen.StrokeJoin = SKStrokeJoin.Round;
                    break;
                // Join styles other than Bevel and Round leave Skia's default join, which is
                // miter.
                default:
                    break;
            }

            return skiaPen;
        }

        /// <summary>
        /// Loads every .ttf and .otf file, then every .ttc collection, under dir into the cache at
        /// size 12. If any exception occurs, the scan restarts on the top directory only and adds
        /// fonts at size 1. Fonts added before the exception stay in the cache, so the same
        /// typeface can appear twice. An exception during that retry propagates to the caller.
        /// </summary>
        private static void SKFonts_GenerateCache(String dir, SearchOption opt, Boolean increaseBufferIfFail)
        {
            SKTypeface font = null;

            try
            {
                if (!Directory.Exists(dir))
                {
                    // A missing directory is silently skipped, so probing paths for other
                    // platforms is harmless.
                    return;
                }

                DirectoryInfo fontDir = new DirectoryInfo(dir);

                foreach (FileInfo fontFile in ((IEnumerable<FileInfo>) fontDir.GetFiles("*.ttf", opt)).Concat((IEnumerable<FileInfo>) fontDir.GetFiles("*.otf", opt)))
                {
                    font = SKTypeface.FromFile(fontFile.FullName);

                    if (font != null) SKFonts.Add(new SKFont(font, 12));

                    font = null;
                }

                foreach (FileInfo fontFile in fontDir.GetFiles("*.ttc", opt))
                {
                    // Each collection face arrives as its own stream, so each becomes its own
                    // cache entry.
                    foreach (Stream fontCollectionFileStream in IterTrueTypeCollection(() => fontFile.OpenRead(), false))
                    {
                        if (fontCollectionFileStream != null) font = SKTypeface.FromStream(fontCollectionFileStream);

                        if (font != null) SKFonts.Add(new SKFont(font, 12));
                    }

                    // Resetting here keeps a typeface from one file from being re-added when the
                    // next file yields a null stream.
                    font = null;
                }
            }
            catch
            {
                opt = SearchOption.TopDirectoryOnly;

                if (!Directory.Exists(dir))
                {
                    return;
                }

                DirectoryInfo fontDir = new DirectoryInfo(dir);

                foreach (FileInfo fontFile in ((IEnumerable<FileInfo>) fontDir.GetFiles("*.ttf", opt)).Concat((IEnumerable<FileInfo>) fontDir.GetFiles("*.otf", opt)))
                {
                    font = SKTypeface.FromFile(fontFile.FullName);

                    if (font != null) SKFonts.Add(new SKFont(font, 1));

                    font = null;
                }


                foreach (FileInfo fontFile in fontDir.GetFiles("*.ttc", opt))
                {
                    // In the retry path a .ttc file is also loaded directly as a whole file before
                    // its faces are split out.
                    font = SKTypeface.FromFile(fontFile.FullName);

                    if (font != null) SKFonts.Add(new SKFont(font, 1));

                    font = null;

                    foreach (Stream fontCollectionFileStream in IterTrueTypeCollection(() => fontFile.OpenRead(),
                                 false))
                    {
                        if (fontCollectionFileStream != null) font = SKTypeface.FromStream(fontCollectionFileStream);

                        if (font != null) SKFonts.Add(new SKFont(font, 1));
                    }

                    font = null;
                }
            }
        }

        /// <summary>
        /// Yields one stream per font face in a file. A file that does not start with the
        /// collection tag is copied whole into a single stream. tryCreateStream is called again
        /// before every read because SKData.Create consumes the stream it wraps. With
        /// enableBufferIncrease false the outer loop runs once; with true it runs up to four times,
        /// once per size threshold, and each pass yields every face again.
        /// </summary>
        static IEnumerable<Stream> IterTrueTypeCollection(Func<Stream> tryCreateStream, Boolean enableBufferIncrease)
        {
            // Table-length thresholds tried in order when buffer increase is enabled: 1 KiB, 1
            // MiB, 10 MiB and 50 MiB.
            uint[] tryBufferCapacities = new uint[] { 1024, 1024 * 1024, 1024 * 1024 * 10, 1024 * 1024 * 50 };
            Stream stream = null;
            for (Int32 tryIndex = 0; tryIndex < (enableBufferIncrease ? tryBufferCapacities.Length : 1); tryIndex++)
            {
                stream = tryCreateStream();
                using (var tag = SKData.Create(stream).Subset(0, 4))
                {
                    // The first four bytes are read big-endian to compare against the collection
                    // tag.
                    var tagValue = tag.Bytes[0] << 24 | tag.Bytes[1] << 16 | tag.Bytes[2] << 8 | tag.Bytes[3];
                    if (tagValue == 0x74746366) //'ttcf'
                    {
                        stream = tryCreateStream();
                        using (var ttcData = SKData.Create(stream))
                        using (var offset = ttcData.Subset(8, 4))
                        {
                            // The font count is read as the four bytes at offset 8 of the
                            // collection header, big-endian.
                            var fontCount = offset.Bytes[0] << 24 | offset.Bytes[1] << 16 | offset.Bytes[2] << 8 | offset.Bytes[3];
                            // One entry per face, holding that face's byte offset within the
                            // collection file.
                            uint[] offsets = new uint[fontCount];
                            for (int i = 0; i < offsets.Length; ++i)
                            {
                                stream = tryCreateStream();
                                using (var ttcSubData = SKData.Create(stream))
                                using (var sub = ttcSubData.Subset((ulong)(12 + i * sizeof(uint)), sizeof(uint)))
                                {
                                    // The subset is 4 bytes, so only c = 0 satisfies both
                                    // conditions and each face offset is read exactly once.
                                    for (int c = 0; (c < sub.Size) && (c * sizeof(uint) < sub.Size); ++c)
                                    {
                                        var fontOffsetIndex = 4 * c;
                                        offsets[i] = (uint)(sub.Bytes[fontOffsetIndex + 0] << 24 |
                                                            sub.Bytes[fontOffsetIndex + 1] << 16 |
                                                            sub.Bytes[fontOffsetIndex + 2] << 8 |
                                                            sub.Bytes[fontOffsetIndex + 3]);
                                    }
                                }
                            }

                            // Without buffer increase no length can reach uint.MaxValue's
                            // threshold check, so only the other conditions can divert a face into
                            // the rewrite branch.
                            var tableLenThreshold = enableBufferIncrease
                                ? tryBufferCapacities[tryIndex]
                                : uint.MaxValue;
                            for (int i = 0; i < offsets.Length; ++i)
                            {
                                var fontOffset = offsets[i];
                                stream = tryCreateStream();
                                // Collects the rebuilt bytes for this face; one new MemoryStream
                                // is yielded per face.
                                var mStream = new MemoryStream();

                                using (var ttcSubData = SKData.Create(stream))
                                {
                                    using (var outputData =
                                           SKData.CreateCopy(ttcSubData.Subset(fontOffset, 12).Bytes))
                                    {
                                        using (var ntables = outputData.Subset(4, 2))
                                        {
                                            // These are the big-endian header fields that follow
                                            // the 4-byte version in an OpenType offset table:
                                            // table count, search range, entry selector and range
                                            // shift.
                                            var ntable = (uint)(ntables.Bytes[0] << 8 | ntables.Bytes[1]);
                                            var searchRange = (uint)(ntables.Bytes[2] << 8 | ntables.Bytes[3]);
                                            var entrySelector = (uint)(ntables.Bytes[4] << 8 | ntables.Bytes[5]);
                                            var rangeShift = (uint)(ntables.Bytes[6] << 8 | ntables.Bytes[7]);

                                            var tableOffsets = new[]
                                                { 0x1C0000u, 0x0e0000u, 0x070000u, 0x038000u, 0x01c000u, 0x00e000u };
                                            for (var j = 0; j < tableOffsets.Length; ++j)
                                            {
                                                if (0 == (ntable & tableOffsets[j]))
                                                {
                                                    continue;
                                                }

                                                stream = tryCreateStream();
                                                using (var outputDataNew =
                                                       SKData.CreateCopy(ttcSubData.Subset(fontOffset,
                                                           16u * (uint)(1 << (int)entrySelector)).Bytes))
                                                {
                                                    // Table records are 16 bytes each and follow the
                                                    // 12-byte header; their length field sits at byte 12
                                                    // of the record.
                                                    var relativeOffsetForTable0 = 12u + 16u * entrySelector;
                                                    var tableRecord0 =
                                                        ttcSubData.Subset(fontOffset + relativeOffsetForTable0, 16);
                                                    var tLen = BitConverter.ToUInt32(tableRecord0.Bytes, 12);
                                                    // Diverts the face into the rewrite branch when the
                                                    // length bytes of record j are non-zero, the entry
                                                    // selector is 6 or more, or the first length reaches
                                                    // the threshold. That branch always ends in
                                                    // continue, so the normal write below is skipped for
                                                    // this j.
                                                    if (outputDataNew.Bytes[12 + 16 * j + 12] != 0
                                                        || outputDataNew.Bytes[12 + 16 * j + 13] != 0
                                                        || outputDataNew.Bytes[12 + 16 * j + 14] != 0
                                                        || outputDataNew.Bytes[12 + 16 * j + 15] != 0
                                                        || entrySelector >= tableOffsets.Length // too many entries
                                                        || tLen >=
                                                        tableLenThreshold // skip large font table for backcompat
                                                       )
                                                    {
                                                        using (var tableDataNew =
                                                               SKData.CreateCopy(tableRecord0.Bytes))
                                                        {
                                                            if (entrySelector < tableOffsets.Length)
                                                            {
                                                                tableDataNew.Bytes[12 + 12] = 0;
                                                                tableDataNew.Bytes[12 + 13] = 0;
                                                                tableDataNew.Bytes[12 + 14] = 0;
                                                                tableDataNew.Bytes[12 + 15] = 0;

                                                                outputDataNew.SaveTo(mStream);
                                                                tableDataNew.SaveTo(mStream);
                                                            }
                                                            else
                                                            {
                                                                // Recomputes the entry selector as floor(log2(table
                                                                // count)) and the search range as 16 × 2^selector.
                                                                // Example: 20 tables give selector 4 and search
                                                                // range 256, which is stored as high byte 1 and low
                                                                // byte 0.
                                                                uint goodEntrySelector =
                                                                    (uint)(Math.Log(ntable) / Math.Log(2.0));

                                                                int ntableIndex = ntables.Bytes[0];
                                                                // The high nibble of each byte is kept and only the
                                                                // low bits are replaced with the recomputed value.
                                                                ntableIndex &= 0xF0;
                                                                ntableIndex |= (int)goodEntrySelector;
                                                                ntables.Bytes[0] = (byte)ntableIndex;

                                                                searchRange = 16u * (uint)(1 << (int)goodEntrySelector);

                                                                ntableIndex = ntables.Bytes[2];
                                                                ntableIndex &= 0xF0;
                                                                ntableIndex |= (int)searchRange >> 8;
                                                                ntables.Bytes[2] = (byte)ntableIndex;

                                                                ntableIndex = ntables.Bytes[3];
                                                                ntableIndex &= 0x00;
                                                                ntableIndex |= (int)searchRange;
                                                                ntables.Bytes[3] = (byte)ntableIndex;

                                                                entrySelector = goodEntrySelector;

                                                                ntableIndex = ntables.Bytes[4];
                                                                ntableIndex &= 0xF0;
                                                                ntableIndex |= (int)entrySelector >> 8;
                                                                ntables.Bytes[4] = (byte)ntableIndex;

                                                                ntableIndex = ntables.Bytes[5];
                                                                ntableIndex &= 0x00;
                                                                ntableIndex |= (int)entrySelector;
                                                                ntables.Bytes[5] = (byte)ntableIndex;
                                                            }
                                                        }

                                                        continue;
                                                    }

                                                    // The record copy and the table length are both
                                                    // appended to the face stream.
                                                    using (var tLenField = SKData.CreateCopy(
                                                               BitConverter.GetBytes((uint)tLen)))
                                                    {
                                                        outputDataNew.SaveTo(mStream);
                                                        tLenField.SaveTo(mStream);
                                                    }
                                                }
                                            }
                                        }

                                        // The 12-byte header copy is appended after any record
                                        // data written for this face.
                                        outputData.SaveTo(mStream);
                                    }
                                }

                                yield return mStream;
                            }
                        }
                    }
                    else // single font file
                    {
                        // Not a collection: the whole file becomes one stream.
                        stream = tryCreateStream();
                        var mStream = new MemoryStream();

                        using (var fontData = SKData.Create(stream))
                        using (var contentCopy = SKData.CreateCopy(fontData.Bytes)) // Force copy to prevent lazy loading issues
                        {
                            contentCopy.SaveTo(mStream);
                        }

                        yield return mStream;
                    }
                }
            }
        }

        /// <summary>
        /// The user fonts directory, if configured, is scanned first, then the platform
        /// directories. Because ToSKFont keeps the last match, fonts from directories scanned later
        /// take precedence over earlier ones. Relative paths such as Library/Fonts resolve against
        /// the current directory.
        /// </summary>
        public static void SKFonts_Load()
        {
            // Include the path of user's fonts directory.
            if (!string.IsNullOrWhiteSpace(FontSettings.UserFontsDirectory))
                SKFonts_GenerateCache(FontSettings.UserFontsDirectory, SearchOption.AllDirectories, false);

            SKFonts_GenerateCache("/usr/share/fonts/", SearchOption.AllDirectories, true);
            SKFonts_GenerateCache("Library/Fonts", SearchOption.AllDirectories, true);
            SKFonts_GenerateCache("/system/fonts", SearchOption.AllDirectories, true);
            SKFonts_GenerateCache("/usr/share/fonts", SearchOption.AllDirectories, true);

            string windowsEnv = Environment.GetEnvironmentVariable("windir");
            // When windir is unset, this becomes the relative path Fonts.
            SKFonts_GenerateCache(Path.Combine(windowsEnv != null ? windowsEnv : string.Empty, "Fonts"), SearchOption.AllDirectories, true);

            // Set only after all scans finish; if a scan throws, the flag stays false and the next
            // ToSKFont call scans again.
            SKFonts_Loaded = true;
        }

        /// <summary>
        /// Matches on family name, bold and italic together. The loop does not stop at the first
        /// hit, so the last matching cache entry wins. The returned SKFont is the shared cached
        /// instance, so changing it (for example its size) affects later lookups of the same font.
        /// With no match, or any exception during the search, a new default typeface at size 12 is
        /// returned.
        /// </summary>
        public static SKFont ToSKFont(this Fonts.TrueTypeFont font)
        {
            // The load runs outside the try block, so an exception from scanning reaches the
            // caller instead of falling back to the default font.
            if (SKFonts_Loaded == false)
            {
                SKFonts_Load();
            }

            try
            {
                SKFont skFont = new SKFont(SKTypeface.Default, 12);

                foreach (SKFont item in SKFonts)
                {
                    if (item.Typeface.FamilyName == font.FontFamily && item.Typeface.IsBold == font.IsBold && item.Typeface.IsItalic == font.IsItalic)
                    {
                        skFont = item;
                    }
                }

                return skFont;
            }
            catch
            {
                return new SKFont(SKTypeface.Default, 12);
            }

        }


        /// <summary>
        /// Writes each bitmap as one TIFF page (directory) in order, with page numbers 0, 1, 2 …
        /// and a total of 0. Every page is a single LZW-compressed strip at 72 dpi with 8 bits per
        /// sample.
        /// </summary>
        public static void EncodeToTiff(SKBitmap[] bitmaps, Stream stream)
        {
            Tiff tiff = Tiff.ClientOpen("custom", "w", stream, new TiffStream());
            Int32 i = 0;
            
            foreach (SKBitmap bitmap in bitmaps)
            {
                // Works on a copy; the copy is disposed in the finally block even if writing the
                // page fails.
                SKBitmap copy = bitmap.Copy();
                    try
                    {
                        Photometric colorPhotometric = Photometric.RGB;

                        int samplesPerPixel;

                        switch (copy.ColorType)
                        {
                            case SKColorType.Rgba8888:
                                // RGBA keeps all four bytes per pixel and marks the fourth sample
                                // as unassociated alpha below.
                                samplesPerPixel = 4;
                                break;
                            case SKColorType.Gray8:
                                samplesPerPixel = 1;
                                colorPhotometric = Photometric.MINISBLACK;
                                break;
                            // Every other colour type, including Bgra8888, is written as 3 samples
                            // by dropping the fourth byte of each pixel.
                            default:
                                samplesPerPixel = 3;
                                break;
                        }

                        tiff.SetField(TiffTag.IMAGEWIDTH, copy.Width);
                        tiff.SetField(TiffTag.IMAGELENGTH, copy.Height);
                        // One strip holds all rows of the page.
                        tiff.SetField(TiffTag.ROWSPERSTRIP, copy.Height);

                        tiff.SetField(TiffTag.XRESOLUTION, 72d);
                        tiff.SetField(TiffTag.YRESOLUTION, 72d);
                        tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);


                        tiff.SetField(TiffTag.COMPRESSION, Compression.LZW);
                        tiff.SetField(TiffTag.ORIENTATION, 1);
                        tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);

                        tiff.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                        tiff.SetField(TiffTag.PAGENUMBER, i++, 0);

                        tiff.SetField(TiffTag.PHOTOMETRIC, colorPhotometric);

                        if (samplesPerPixel == 1)
                        {
                            tiff.SetField(TiffTag.FILLORDER, FillOrder.MSB2LSB);
                        }

                        tiff.SetField(TiffTag.SAMPLESPERPIXEL, samplesPerPixel);
                        tiff.SetField(TiffTag.BITSPERSAMPLE, 8); // 1 byte


                        byte[] pixels = copy.PeekPixels().GetPixelSpan().ToArray();

                        Int32 j;

                        if (samplesPerPixel == 3) // RGB
                        {
                            Int32 widthStep = copy.RowBytes;
                            // Assumes 4 bytes per source pixel, so RowBytes minus Width equals 3 ×
                            // Width. Example: width 10 gives RowBytes 40 and a 30-byte RGB row.
                            byte[] buffer = new byte[widthStep - copy.Width];

                            for (Int32 y = 0, k = 0; y < copy.Height; y++, k += widthStep)
                            {
                                for (Int32 x = 0, l = 0; x < widthStep; x += 4, l += 3)
                                {
                                    Array.Copy(pixels, k + x, buffer, l, samplesPerPixel);
                                    // Bgra8888 stores blue first, so blue and red are swapped to
                                    // produce RGB order.
                                    if (copy.ColorType == SKColorType.Bgra8888)
                                    {
                                        byte blue = buffer[l];
                                        buffer[l] = buffer[l + 2];
                                        buffer[l + 2] = blue;
                                    }
                                }

                                tiff.WriteScanline(buffer, y, 0);
                            }
                        }
                        else if (samplesPerPixel == 4) // RGBA
                        {
                            // Extra-sample value 2 marks the fourth channel as unassociated alpha.
                            tiff.SetField(TiffTag.EXTRASAMPLES, 1, new short[] { 2 });
                            Int32 widthStep = copy.RowBytes;

                            for (j = 0; j < copy.Height; j++)
                            {
                                // Rows are written straight from the pixel array, starting at
                                // offset j × RowBytes.
                                tiff.WriteScanline(pixels, j * widthStep, j, 0);
                            }
                        }
                        else // Grayscale (1 channel)
                        {
                            Int32 widthStep = copy.RowBytes;

                            for (j = 0; j < copy.Height; j++)
                            {
                                tiff.WriteScanline(pixels, j * widthStep, j, 0);
                            }
                        }

                        // writing current directory to the end of the file
                        tiff.WriteDirectory();
                    }
                    finally
                    {
                        if (copy != null) ((IDisposable) copy).Dispose();
                    }
                }
            
        }
    }
}
