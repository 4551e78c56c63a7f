namespace PrivovanSoft.Document.CustomMarkups
{
    /// <summary>
    /// BoundingBox is zero, so it is what an uninitialized field holds, which matches its role as
    /// the default display mode. Appending new members keeps existing values stable.
    /// </summary>
    public enum ContentControlDisplayMode
    {
        /// <summary>
        /// Specifies that the content control shall be displayed using the style provided.
        /// This is the default display mode for all content controls.
        /// </summary>
        BoundingBox,

        /// <summary>
        /// Specifies that the content control shall always be removed from the document.
        /// </summary>
        None,

        /// <summary>
        /// Specifies that only the content control's start and end tags be shown using the color provided
        /// The style information shall not be used and the content within the content control shall be displayed normally.
        /// </summary>
        StartEndTag
    }
}
