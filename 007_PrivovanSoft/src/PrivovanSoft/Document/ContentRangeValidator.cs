using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
	static partial class ContentRangeValidator
	{
		/// <summary>
		/// Returns true when start comes at or before end in the same tree, comparing ancestor
		/// paths from the root downwards.
		/// </summary>
		public static bool Validate(Element start, Element end)
		{
			// Trivial case 1.
			if (start == end)
				return true;

			// Building bi-index master representation.
			var idx1 = new Stack<Local>();
			while (start != null && start.ParentCollection != null)
			{
				var oParentCol = start.ParentCollection;
				idx1.Push(new Local { col = oParentCol, pos = oParentCol.IndexOf(start) });
				start = start.Parent;
			}
			var idx2 = new Stack<Local>();
			while (end != null && end.ParentCollection != null)
			{
				var oParentCol = end.ParentCollection;
				idx2.Push(new Local { col = oParentCol, pos = oParentCol.IndexOf(end) });
				end = end.Parent;
			}

			// Takes the most first & the lowest branches - element and collection.
			if (idx1.Count == 0 || idx2.Count == 0)
				return false;

			while (idx1.Count > 0 && idx2.Count > 0)
			{
				var loc1 = idx1.Pop(); 
				var loc2 = idx2.Pop();
				if (loc1.col != loc2.col || loc1.pos > loc2.pos)
					return false;
				else if (loc1.pos < loc2.pos)	// no need to check deeper
					break;
			}

			// Falg is raised when the deeper-down-equal core tree condition is checked. 
			return true;
		}

		sealed partial class Local
		{
			public int pos;
		}
	}
}
