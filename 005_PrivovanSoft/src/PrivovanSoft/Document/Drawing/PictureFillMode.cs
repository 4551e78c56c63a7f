namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Pictiure fill mode.
    /// </summary>
    internal enum PictureFillMode
    {
        /// <summary>
        /// Image is tiled -- height and width are determined from the original size of the picture.
        /// </summary>
        Tile,

        /// <summary>
        /// Image is stretched to fill path Height and Width parameters must be supplied for the picture.
        /// </summary>
        Stretch
    }
}
