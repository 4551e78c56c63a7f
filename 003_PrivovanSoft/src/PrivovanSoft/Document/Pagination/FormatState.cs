/*
 * Carries the settings, the current page, section and cell context, and the shared tables and
 * lists used while pages are formatted. The Allow and Mode flags switch features of formatting on
 * or off. The Current fields mark where in the element tree formatting is. Clone gives nested
 * formatting a copy whose flags can change without touching the caller's copy.
 */
namespace PrivovanSoft.Document.Pagination
{
	#region Using Directives

	using System.Collections.Generic;

	#endregion

	#region FormatState

	internal sealed class FormatState
	{
		#region Data

		public PaginatorOptions Options;

		public DocumentCore Document;
		public Section Section;
		public Page Page;
		public TableCellFrame TableCell;
		public TextWrapping TextWrapping;
		public AutoUpdateFields AutoUpdateFields;
		public List<FootnoteItem> Footnotes;
		public List<NoteEntry> Endnotes;
		public bool AllowHorizontalOverflow;
		public bool AllowVerticalOverflow;
		public bool AllowPageAndColumnBreak = true;
		public bool AllowFloatings = true;
		public bool AllowNotes = true;
		public bool AllowTextWrapping = true;
		public bool AllowSingleParagraphMode;
		public bool SingleParagraphMode;
		public bool AutoFittingMode;
		public AutoUpdateFieldsMode AutoUpdateFieldsMode;

		public ElementCollection CurrentCollection;
		public Element CurrentElement;
		public int CurrentChar;
		public InlineFlags InlineFlags;
		#endregion

		#region Methods

		/// <summary>
		/// MemberwiseClone is shallow: value fields are copied, but the lists, the TextWrapping
		/// table and the other objects stay shared with the original.
		/// </summary>
		public FormatState Clone()
		{
			return this.MemberwiseClone() as FormatState;
		}

		#endregion
	}

	#endregion
}
