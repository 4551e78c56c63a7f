/*
 * Implements a brush that fills with an image. It counts as empty when its image format is
 * PictureFormat.Unknown, and a clone gets its own copy of the image data under the new parent.
 */
using PrivovanSoft.Document;

namespace PrivovanSoft.Document.Drawing
{
    internal sealed class PictureFillBrush : Brush
    {
        #region Private fields

        private ImageData imageData;

        #endregion

        #region Constructors

        internal PictureFillBrush(IBrushSetter parent, ImageData imageData)
            : base(parent)
        {
            this.imageData = imageData;
        }

        #endregion

        #region Public properties

        public override bool IsEmpty
        {
            get { return this.imageData.Format == PictureFormat.Unknown; }
        }

        public ImageData ImageData
        {
            get { return this.imageData; }
        }

        #endregion

        #region Public methods

        internal override Brush Clone(IBrushSetter parent)
        {
            // The image data is cloned so that the two brushes never share one ImageData instance.
            return new PictureFillBrush(parent, this.ImageData.Clone());
        }

        #endregion
    }
}
