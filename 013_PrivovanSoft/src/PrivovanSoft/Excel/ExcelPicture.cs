using SkiaSharp;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Picture placed on a worksheet. It spans from TopLeftCell to BottomRightCell; a picture
    /// without a bottom-right anchor takes the size of its BoundingRectangle, in points.
    /// </summary>
    public sealed class ExcelPicture
    {
        private byte[] imageBytes;
        private ExcelPictureFormat format;

        internal ExcelPicture(byte[] imageBytes, ExcelPictureFormat format, AnchorCell topLeftCell, AnchorCell bottomRightCell, SKRect boundingRectangle)
        {
            this.imageBytes = imageBytes;
            this.format = format;
            TopLeftCell = topLeftCell;
            BottomRightCell = bottomRightCell;
            BoundingRectangle = boundingRectangle;
        }

        /// <summary>
        /// The encoded image, as stored in the file.
        /// </summary>
        public byte[] ImageBytes
        {
            get { return imageBytes; }
        }

        public ExcelPictureFormat PictureFormat
        {
            get { return format; }
        }

        public AnchorCell TopLeftCell { get; set; }

        public AnchorCell BottomRightCell { get; set; }

        public SKRect BoundingRectangle { get; set; }
    }
}
