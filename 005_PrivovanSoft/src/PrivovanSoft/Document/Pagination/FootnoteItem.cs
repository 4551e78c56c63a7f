using System;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Represents a footnote item. 
    /// </summary>
    internal sealed class FootnoteItem
    {
        /// <summary>
        /// The note.
        /// </summary>
        public NoteEntry NoteEntry;
        /// <summary>
        /// State.
        /// </summary>
        public AnchorState State;
        /// <summary>
        /// Whether the anchor is held on the page.
        /// </summary>
        public bool HoldAnchorOnPage;
        /// <summary>
        /// Minimum available height.
        /// </summary>
        public double MinHeight;
        /// <summary>
        /// Maximum available height.
        /// </summary>
        public double MaxHeight;
        /// <summary>
        /// Estimated height.
        /// </summary>
        public Nullable<double> EstimatedHeight;
        /// <summary>
        /// Fixed height.
        /// </summary>
        public Nullable<double> ValidHeight;
    }
}
