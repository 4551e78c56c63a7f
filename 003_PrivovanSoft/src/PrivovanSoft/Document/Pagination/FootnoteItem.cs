/*
 * Tracks a note entry and the size and anchor decisions made for it while the notes for a page are
 * laid out.
 */
namespace PrivovanSoft.Document.Pagination
{
	#region Using Directives


	#endregion

    #region FootnoteItem

    internal sealed class FootnoteItem
    {
		#region Data

		public NoteEntry NoteEntry;
		public AnchorState State;
		public bool HoldAnchorOnPage;
		public double MinHeight;
		public double MaxHeight;
		public double? EstimatedHeight;
		public double? ValidHeight;
		#endregion
	}

	#endregion
}
