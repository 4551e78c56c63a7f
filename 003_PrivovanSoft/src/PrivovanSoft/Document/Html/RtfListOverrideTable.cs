/*
 * Keeps the document's list overrides in insertion order, hands out new ls indexes, and renders
 * them as the listoverridetable destination. AddListOverride(list, overrideFormat) numbers each
 * new entry one past the highest index already present. When overrideFormat is set, it also copies
 * every level of the list into fresh level objects, so later edits to the override's levels leave
 * the list definition untouched.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfListOverrideTable : RtfRenderable, IEnumerable<RtfListOverride>
	{
		private List<RtfListOverride> listovrtable;

		public int Count
		{
			get
			{
				return listovrtable.Count;
			}
		}
		
		public RtfListOverride this[int index]
		{
			get
			{
				if (index > -1 && index < Count)
					return listovrtable[index];
				else
					return null;
			}
		}
		
		/// <summary>
		/// The maximum starts at 0, so an empty table gives the first new entry ls 1. Existing
		/// indexes 1 and 4 give 5.
		/// </summary>
		private int GetListOverrideMaxIndex()
		{
			int maxMi = 0;
			foreach (RtfListOverride lstOvr in listovrtable) {
				maxMi = Math.Max(maxMi, lstOvr.Index);
			}
			return maxMi;
		}
	
		internal void AddListOverride(RtfListOverride listoverride)
		{
			listovrtable.Add(listoverride);
		}
		
		public RtfListOverride AddListOverride(RtfList list, bool overrideFormat)
		{
			RtfListOverride listOverride = new RtfListOverride();
			listOverride.list = list;
			listOverride.ls = GetListOverrideMaxIndex() + 1;
			if (overrideFormat)
			{
				foreach (RtfListLevel lvl in list.listLevels)
				{
					RtfListLevel lvlNew = new RtfListLevel();
					lvlNew.CopyFrom(lvl);
					listOverride.listLevels.Add(lvlNew);
				}
				// This keeps the stored format count consistent with what RtfListOverride.Render
				// writes: 0 for simple lists, otherwise the level count.
				if (list.IsSimple)
					listOverride.listoverrideformat = 0;
				else
					listOverride.listoverrideformat = list.listLevels.Count;
			}
			AddListOverride(listOverride);
			return listOverride;
		}

		/// <summary>
		/// The search is by ls index, not by position, and returns the first match or null.
		/// </summary>
		public RtfListOverride GetListOverride(int id)
		{
			return listovrtable.Find(delegate (RtfListOverride s) { return s.Index == id; });
		}
		
		public void Clear()
		{
			listovrtable.Clear();
		}
		
		internal RtfListOverrideTable()
		{
			listovrtable = new List<RtfListOverride>();
		}
	
		/// <summary>
		/// An empty table writes nothing. Otherwise a newline follows the closing group.
		/// </summary>
		internal override void Render(RtfState state, StringBuilder sb)
		{
			if (Count > 0)
			{
				RtfKeyword.kw_groupbegin.Render(sb);
				RtfKeyword.kw_star.Render(sb);
				RtfKeyword.kw_listoverridetable.Render(sb);
				for (int i = 0; i < Count; i++)
					this[i].Render(state, sb);
				RtfKeyword.kw_groupend.Render(sb);
				sb.Append('\n');
			}
		}

		public IEnumerator<RtfListOverride> GetEnumerator() {
			return listovrtable.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return listovrtable.GetEnumerator();
		}
	}
}
