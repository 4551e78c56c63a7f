namespace PrivovanSoft.Excel
{
    /// <summary>Specifies format of a picture.</summary>
    public enum ExcelPictureFormat
    {
        /// <summary>
        /// JPEG/JPG format.
        /// </summary>
        Jpeg,

        /// <summary>
        /// PNG format.
        /// </summary>
        Png,

        /// <summary>
        /// TIFF format.
        /// </summary>
        Tiff,

        /// <summary>
        /// GIF format.
        /// </summary>
        Gif,

        /// <summary>
        /// Enhanced Metafile Format.
        /// </summary>
        Emf,

        /// <summary>
        /// Windows Metafile Format.
        /// </summary>
        Wmf,

        /// <summary>
        /// BMP digital format of pictures.
        /// </summary>
        Bmp,

        /// <summary>
        /// Exchangeable Image File Format (Exif).
        /// </summary>
        Exif,

        /// <summary>
        /// Windows ICO format.
        /// </summary>
        Ico,

        /// <summary>
        /// Undefined format. The document may contains pictures in the formats above.
        /// </summary>
        Unknown
    }
}
