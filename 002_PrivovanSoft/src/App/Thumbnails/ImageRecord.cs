/*
 * Holds one image's caption, size, description, picture, source and kind. A new record starts with
 * empty text, zero size, no picture and Kind set to ImageState.RlBvSXyoF.
 */
namespace App.Thumbnails {
    using System.Drawing;
    using nAfJFse0iNg2LyMwGI;

    internal class ImageRecord
    {
        internal string Caption;
        internal int Width;
        internal int Height;
        internal string Description;
        internal Image Picture;
        internal string Source;
        internal ImageState Kind;
        internal ImageRecord()
        {
            this.Caption = "";
            this.Width = 0;
            this.Height = 0;
            this.Description = "";
            this.Picture = null;
            this.Source = "";
            this.Kind = ImageState.RlBvSXyoF;
        }

        /// <summary>
        /// Only the Image reference is assigned, so both records then point at the same object. A
        /// null target throws.
        /// </summary>
        internal void CopyPictureTo(ImageRecord target)
        {
            target.Picture = this.Picture;
        }
    }
}
