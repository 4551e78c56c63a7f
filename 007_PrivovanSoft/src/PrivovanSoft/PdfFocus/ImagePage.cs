/*
 * Holds an image resource as a page element and controls whether it is interpolated. Setting
 * content and turning interpolation on share one stream check and lock, and both setters run it
 * before changing state. Drawing passes the page and its format matrix to a visitor. Duplication
 * rebuilds the page through the same setters, and export decodes the image once and writes it
 * through SkiaSharp.
 */
using SkiaSharp;
using System;
using System.Linq;
using System.IO;

    internal sealed class ImagePage : StyledObject2
    {
        private ImageResource _content;
        private bool _interpolateImage;

        internal ImagePage(
            Document4 _pdfDocument,
            bool interpolateImage,
            ImageResource _content = null
        ) : base(
            _pdfDocument,
            null
        )
        {
            this._interpolateImage = interpolateImage;

            // The content is stored whether or not it is null; the node is locked only when
            // content is given and interpolation is on, and the stream check the setters run is
            // skipped here.
            if ((this._content = _content) != null & interpolateImage)
                ((ClonableNode)((DeferredBase)this._content).GetOrCreateResult()).SetLocked(true);
        }

        /// <summary>
        /// Always the image state for image pages.
        /// </summary>
        public override StateKind Refresh() => StateKind.Image;

        /// <summary>
        /// Unit bounds transformed by the format matrix.
        /// </summary>
        public override Rectangle ReadStyle() => GetFormat().TransformQuad(Rectangle.Z(0, 0, 1, 1));

        /// <summary>
        /// Gets the image content.
        /// </summary>
        public ImageResource Key() => this._content;

        /// <summary>
        /// Sets the image content.
        /// </summary>
        public void SetClipPath(ImageResource value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            // The content is rebuilt from the value's result node with this page's key assigned,
            // and that node, not value itself, is what gets stored.
            var pd = (PdfStreamObject)NodeKeyExtensions.AssignKeyToNode((ClonableNode)((HashDictionary)((DeferredBase)value).GetOrCreateResult()).GetEmpty(), ((LayoutNode3)this).Key());

            // With interpolation on, the stream is checked first, so a rejected image throws
            // before _content changes.
            if (this.IsLocked())
            {
                ReplaceUsedImageStreamWithNewStream(pd.GetDictionary());
                ((ClonableNode)((ClonableNode)pd).GetEmpty()).SetLocked(true);
            }

            ((LayoutNode3)this).Refresh();
            this._content = ImageResource.Z(pd);
        }

        /// <summary>
        /// Gets whether image is interpolated or not.
        /// </summary>
        public bool IsLocked() => this._interpolateImage;

        /// <summary>
        /// Sets whether image is interpolated or not.
        /// </summary>
        public void Descendants(bool value)
        {
            // Only turning interpolation on with content present checks and locks the content;
            // turning it off leaves an earlier lock in place, and a failing check leaves the flag
            // unchanged.
            if (this._content != null & value)
            {
                var pd = ElementExtensions2.AsYhElement((DeferredBase)this._content);

                ReplaceUsedImageStreamWithNewStream(pd);
                ((ClonableNode)((DeferredBase)this._content).GetOrCreateResult()).SetLocked(true);
            }

            ((LayoutNode3)this).Refresh();
            this._interpolateImage = value;
        }

        /// <summary>
        /// Throws ArgumentException when any filter is DctDecode or Jbig2Decode or when the
        /// dictionary holds an indirect reference; otherwise it returns without changing anything.
        /// </summary>
        private static void ReplaceUsedImageStreamWithNewStream(
            HashDictionary _imageXObject
        )
        {
            if (System.Linq.Enumerable.Any(_imageXObject.GetEmpty().GetFilters(), (FilterBase2 filter) => filter.ZNFgZ() == FilterType.DctDecode || filter.ZNFgZ() == FilterType.Jbig2Decode))
            {
                throw new ArgumentException(nameof(_imageXObject));
            }

            if (((TreeNodeBase)_imageXObject).ContainsIndirectReference())
            {
                throw new ArgumentException(nameof(_imageXObject));
            }
        }

        /// <summary>
        /// Maps Gray8 to Gray8 and Argb32 to Rgba8888; every other pixel format falls back to
        /// Rgb888x.
        /// </summary>
        private static SKColorType ToColorType(Wr pixelFormat)
        {
            return pixelFormat == Wr.Gray8 ? SKColorType.Gray8
                : pixelFormat == Wr.Argb32 ? SKColorType.Rgba8888
                : SKColorType.Rgb888x;
        }

        /// <summary>
        /// Saves image in a specific format.
        /// </summary>
        /// <param name="image">Image to save.</param>
        /// <param name="format">Format to save in.</param>
        public void ExportToStream(Stream image, ExportSettings format)
        {
            // Decoded once; every branch builds its bitmap from this same data.
            var imageData = ImageDecoder.Decode(this);

            switch (format.CreateInstance())
            {
                case cH.Png:
                    // PNG is written at quality 100 and JPEG at 90, each bitmap disposed after its
                    // save.
                    using (var bitmap = PathFlattener.ToSkiaBitmap(imageData))
                        BitmapExtensions.SavePng(bitmap, image, 100);
                    break;
                case cH.Jpeg:
                    using (var bitmap = PathFlattener.ToSkiaBitmap(imageData))
                        BitmapExtensions.SaveJpeg(bitmap, image, 90);
                    break;
                case cH.Bmp:
                    using (var bitmap = PathFlattener.ToSkiaBitmap(imageData))
                        BitmapExtensions.SaveBmp(bitmap, image, ToColorType(format.Kernel()), format.Threshold(), format.Ceiling());
                    break;
                case cH.Tiff:
                    // TIFF gets a one-element loader array, so the output has one page and the
                    // bitmap is created when the saver invokes the loader.
                    SKBitmap LoadBitmap() => PathFlattener.ToSkiaBitmap(imageData);

                    var func = new Func<SKBitmap>[]
                    {
                        LoadBitmap
                    };

                    // CCITT3, CCITT4, CCITTRLE, Deflate and None map to their own compression
                    // codes; any other filter value gets LZW.
                    BitmapExtensions.SaveTiffPages(
                        func,
                        image,
                        format.Filter() == ep.CCITT3 ? UD.CCITTFAX3 :
                            format.Filter() == ep.CCITT4 ? UD.CCITTFAX4 :
                            format.Filter() == ep.CCITTRLE ? UD.CCITTRLE :
                            format.Filter() == ep.Deflate ? UD.DEFLATE :
                            format.Filter() == ep.None ? UD.NONE :
                            UD.LZW,
                        ToColorType(format.Kernel()),
                        format.Threshold(),
                        format.Ceiling()
                    );
                    break;
                case cH.Gif:
                    SKBitmap LoadGifBitmap() => PathFlattener.ToSkiaBitmap(imageData);

                    var func2 = new Func<SKBitmap>[]
                    {
                        LoadGifBitmap
                    };
                    // GIF output also passes a single loader, with the settings' delay and a true
                    // flag.
                    BitmapExtensions.SaveMultiPageTiff(func2, image, format.Delay(), true);
                    break;
                default:
                    throw new NotSupportedException(nameof(format) + " = " + format.CreateInstance());
            }
        }

        /// <summary>
        /// Saves image in path with the specific format
        /// </summary>
        /// <param name="path">Path to save in.</param>
        /// <param name="format">Format of image</param>
        public void ExportToFile(string path, ExportSettings format)
        {
            // FileMode.Create truncates an existing file; the stream is closed on return, also
            // when export throws.
            using var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            this.ExportToStream(fileStream, format);
        }

        /// <summary>
        /// Saves image in path with the format based on path extension 
        /// </summary>
        /// <param name="path">Path to save in.</param>
        public void ExportByExtension(string path)
        {
            var ext = Path.GetExtension(path).ToLower();
            // The extension is lowercased, so photo.JPEG maps to Jpeg; only .jpg, .jpeg, .jfif and
            // .gif are recognised, and any other extension, or none, writes PNG.
            var format = (ext == ".jpg" || ext == ".jpeg" || ext == ".jfif") ? cH.Jpeg
                    : ext == ".gif" ? cH.Gif
                    : cH.Png;

            var settings = new ExportSettings();
            settings.Format(format);
            this.ExportToFile(path, settings);
        }

        internal override void WriteStyle(
            IDrawingVisitor _visitor,
            Matrix2D _matrix
        )
        {
            // The page's own format is combined with the incoming matrix, so the visitor receives
            // the full transform.
            _matrix = Matrix2D.Multiply(GetFormat(), _matrix);

            _visitor.PFFgZ(
                this,
                _matrix
            );
        }

        /// <summary>
        /// Creates a duplicate of this image page.
        /// </summary>
        /// <param name="target">The document for which to create the duplicate.</param>
        /// <returns>A new image page.</returns>
        internal override LayoutNode3 CreateChild(Document4 target)
        {
            // The copy starts with interpolation off, so SetClipPath does not check or lock.
            // Descendants then applies the source's flag last, and a true flag checks and locks
            // the copied content.
            var result = new ImagePage(target, false);
            result.SetStyle(this.GetStyleAccessor());
            result.SetFormat(this.GetFormat());
            if (this.Key() != null)
                result.SetClipPath(this.Key());
            result.Descendants(this.IsLocked());

            return result;
        }
    }
