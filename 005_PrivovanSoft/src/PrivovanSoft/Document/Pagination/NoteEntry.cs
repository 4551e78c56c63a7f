/*
 * Bundles a note with the section and page it is laid out for.
 */
namespace PrivovanSoft.Document.Pagination
{
	internal sealed class NoteEntry
	{
		public Section ParentSection;
		public Page ParentPage;
		public Note Note;
	}
}
