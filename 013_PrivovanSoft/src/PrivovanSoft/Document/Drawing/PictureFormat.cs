namespace PrivovanSoft.Document.Drawing
{
    /// <summary>Specifies format of a picture.</summary>
    internal enum PictureFormat
    {
        /// <summary>Picture has an undefined format.</summary>
        Unknown = 0,

        /// <summary>Picture in JPEG format.</summary>
        Jpeg,

        /// <summary>Picture in GIF format.</summary>
        Gif,

        /// <summary>Picture in PNG format.</summary>
        Png,

        /// <summary>Picture in TIFF format.</summary>
        Tiff,

        /// <summary>Picture in BMP format.</summary>
        Bmp,

        /// <summary>Picture in SVG format.</summary>
        Svg,

        Wmf,

        Emf,

        /// <summary>
        /// Picture data whose format was not recognised (Unknown: no picture yet).
        /// </summary>
        Undefined
    }
}
