namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Vertical anchor and justify in shape's text frame.
    /// </summary>
    internal enum TextAnchoringType
    {
        /// <summary>
        /// Top Anchored text flow from the top of the text body down.
        /// </summary>
        Top, 

        /// <summary>
        /// Bottom Anchored text flow from the bottom of the text body up.
        /// </summary>
        Bottom, 

        /// <summary>
        /// Centered text flows out from the middle of the text area.
        /// </summary>
        Center,

        /// <summary>
        /// Vertically Distributed (for vertical sections) text stretch top to bottom of a vertically anchored text area.
        /// </summary>
        Distributed,

        /// <summary>
        /// Vertical Justified text stretches top to bottom of a vertically anchored text area.
        /// </summary>
        Justified
    }
}
