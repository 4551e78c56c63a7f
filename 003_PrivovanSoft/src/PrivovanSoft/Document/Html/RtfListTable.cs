/*
 * Keeps the document's list definitions, gives each new list an id, finds lists by name or id, and
 * renders them as the listtable destination.
 */
using System.Collections.Generic;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfListTable : RtfRenderable, IEnumerable<RtfList>
	{
		private List<RtfList> listTable;

		public int Count
		{
			get
			{
				return listTable.Count;
			}
		}
		public RtfList this[int index]
		{
			get
			{
				if (index > -1 && index < Count)
					return listTable[index];
				else
					return null;
			}
		}

		/// <summary>
		/// The maximum starts at -1, so the first new list gets id 0. Existing ids 0 and 7 give 8.
		/// </summary>
		internal int GetMaxListID()
		{
			int maxId = -1;
			for (int i = 0; i < Count; i++)
			{
				if (maxId < this[i].ID)
					maxId = this[i].ID;
			}
			return maxId;
		}
	
		internal void AddList(RtfList list)
		{
			listTable.Add(list);
		}

		public RtfList AddList()
		{
			RtfList list = new RtfList();
			list.listid = GetMaxListID() + 1;
			AddList(list);
			return list;
		}
		
		/// <summary>
		/// Nullable, so a missing name returns null rather than a sentinel id.
		/// </summary>
		public int? GetListID(string name)
		{
			RtfList list = GetList(name);
			if (list == null)
				return null;
			return list.ID;
		}
		
		/// <summary>
		/// The first list whose name equals the argument by == wins, and a null name matches lists
		/// with no name.
		/// </summary>
		public RtfList GetList(string name)
		{
			return listTable.Find(delegate (RtfList s) { return s.Name == name; });
		}
		
		public RtfList GetList(int id)
		{
			return listTable.Find(delegate (RtfList s) { return s.ID == id; });
		}
		
		public void Clear()
		{
			listTable.Clear();
		}

		internal RtfListTable()
		{
			listTable = new List<RtfList>();
		}
	
		/// <summary>
		/// An empty table writes nothing; otherwise a newline follows the closing group.
		/// </summary>
		internal override void Render(RtfState state, StringBuilder sb)
		{
			if (Count > 0)
			{
				RtfKeyword.kw_groupbegin.Render(sb);
				RtfKeyword.kw_star.Render(sb);
				RtfKeyword.kw_listtable.Render(sb);
				for (int i = 0; i < Count; i++)
					this[i].Render(state, sb);
				RtfKeyword.kw_groupend.Render(sb);
				sb.Append('\n');
			}
		}

		public IEnumerator<RtfList> GetEnumerator() {
			return listTable.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return listTable.GetEnumerator();
		}
	}
}
