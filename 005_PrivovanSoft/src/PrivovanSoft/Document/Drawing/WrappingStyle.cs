namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Enumerates types of wraping.
    /// </summary>
    internal enum WrappingStyle
    {
        /// <summary>
        /// Wrap text like  square.
        /// </summary>
        Square, 

        /// <summary>
        /// Wrap text like around picture.
        /// </summary>
        Tight,

        /// <summary>
        /// Draw text through image.
        /// </summary>
        Through, 
        /// <summary>
        /// Draw text on top and on bottom of shape.
        /// </summary>
        TopAndBottom, 

        /// <summary>
        /// Draw text behind shape.
        /// </summary>
        BehindText, 

        /// <summary>
        /// Draw text in front of shape.
        /// </summary>
        InFrontOfText
    }
}
