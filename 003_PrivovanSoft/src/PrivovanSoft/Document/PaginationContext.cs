/*
 * Carries pagination state in one mutable object: options, the document and current section,
 * layout helpers, per-format style caches and flags. Clone makes a shallow copy, so the copy
 * shares every list, dictionary and referenced object with the original, while the flags are
 * copied independently.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
	internal sealed class PaginationContext
	{
		public PaginationContext Clone()
		{
			// MemberwiseClone copies field values only, so setting a flag on the copy leaves the
			// original unchanged, but adding to Lines or to a style map affects both.
			return (PaginationContext)base.MemberwiseClone();
		}

		/// <summary>
		/// These four flags start true, while the other bools start false.
		/// </summary>
		public bool AllowWrap = true;

		public bool AllowBreak = true;

		public bool AllowHyphen = true;

		public bool AllowOverflow = true;

		public PaginatorOptions Options;

		public DocumentCore Document;

		public Section CurrentSection;

		public PageLayout Layout;

		public CellLayout2 Pager;

		public WrapLayout Renderer;

		public PageFieldUpdater Cache;

		/// <summary>
		/// No collection is created here, so each stays null until it is assigned.
		/// </summary>
		public List<FloatItem> Lines;

		public List<FloatReference> Pages;

		public Dictionary<TabStopCollection, TabStop[]> TabStopMap;

		public Dictionary<MultipleBorders, SingleBorder[]> BorderMap;

		public Dictionary<Format, TextStyle> CharacterStyles;

		public Dictionary<Format, ParagraphStyle2> ParagraphStyles;

		public Dictionary<Format, ListLevelProperties> ListStyles;

		public Dictionary<Format, CellFormat> TableStyles;

		public Dictionary<Format, TableRowOptions> ImageStyles;

		public Dictionary<Format, TableFormat2> ShapeStyles;

		public bool IsDirty;

		public bool IsLocked;

		public bool HasFloats;

		public bool KeepTogether;

		public bool IsFinished;

		public nY Context;

		public ElementFlags2 Measure;

		public ContextScope Analyzer;
	}
}
