/*
 * Fills an area with a picture held as ImageData, and counts as empty when the image format is
 * Unknown.
 */
namespace PrivovanSoft.Excel.Drawing
{
    public sealed class PictureFillBrush : Brush
    {
        private ImageData _image;

        internal PictureFillBrush(IBrushTarget instance, ImageData image) : base(instance)
        {
            _image = image;
        }

        public override bool IsEmpty
        {
            get { return _image.Format == ExcelPictureFormat.Unknown; }
        }

        public ImageData ImageData
        {
            get { return _image; }
        }

        /// <summary>
        /// The image bytes are copied, so the new owner's brush does not share them.
        /// </summary>
        internal override Brush CreateForOwner(IBrushTarget instance)
        {
            return new PictureFillBrush(instance, ImageData.Copy());
        }
    }
}
