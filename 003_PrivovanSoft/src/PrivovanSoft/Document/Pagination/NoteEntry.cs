/*
 * Links a note to the section and the page it belongs to.
 */
namespace PrivovanSoft.Document.Pagination
{
	#region Using Directives


	#endregion

	#region NoteEntry

	internal sealed class NoteEntry
    {
		#region Data

		public Section ParentSection;
		public Page ParentPage;
		public Note Note;
		#endregion
	}

	#endregion
}
