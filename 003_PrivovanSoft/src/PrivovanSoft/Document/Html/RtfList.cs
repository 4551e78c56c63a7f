/*
 * Models one list definition from an RTF list table: its ordered level definitions plus id,
 * template id, simple or hybrid flag, style id and name. While parsing, keyword values arrive
 * through Dispatch and levels through AddListLevel. Render writes the whole list group with its
 * levels in stored order.
 */
using System.Collections.Generic;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfList : RtfRenderable, IEnumerable<RtfListLevel>
	{
		internal List<RtfListLevel> listLevels;
		internal int listid;
		internal string listname;
		internal int listtemplateid;
		internal bool listsimple;
		internal int liststyleid;

		public int ID
		{
			get
			{
				return listid;
			}
		}
		public string Name
		{
			get
			{
				return listname;
			}
			set
			{
				listname = value;
			}
		}
		public int TemplateID
		{
			get
			{
				return listtemplateid;
			}
			set
			{
				listtemplateid = value;
			}
		}
		public bool IsSimple
		{
			get
			{
				return listsimple;
			}
			set
			{
				listsimple = value;
			}
		}
		public int StyleID
		{
			get
			{
				return liststyleid;
			}
			set
			{
				liststyleid = value;
			}
		}
		public int Count
		{
			get
			{
				return listLevels.Count;
			}
		}
		/// <summary>
		/// An out-of-range index returns null instead of throwing; for example, index 3 on a
		/// three-level list gives null.
		/// </summary>
		public RtfListLevel this[int index]
		{
			get
			{
				if (index > -1 && index < Count)
					return listLevels[index];
				else
					return null;
			}
		}

		/// <summary>
		/// The ID stays 0 unless Dispatch sets it or the list table's AddList assigns one.
		/// </summary>
		internal RtfList()
		{
			listLevels = new List<RtfListLevel>();
			listtemplateid = 0;
		}

		internal void AddListLevel(RtfListLevel level)
		{
			listLevels.Add(level);
		}

		public RtfListLevel AddListLevel()
		{
			RtfListLevel level = new RtfListLevel();
			AddListLevel(level);
			return level;
		}
		
		public void Clear()
		{
			listLevels.Clear();
		}
		
		/// <summary>
		/// The listsimple and listhybrid keywords ignore the value and only flip the flag. Keywords
		/// not listed here are ignored.
		/// </summary>
		internal void Dispatch(RtfKeyword keyword, int value)
		{
			if (keyword == RtfKeyword.kw_listid)
				listid = value;
			else if (keyword == RtfKeyword.kw_listtemplateid)
				listtemplateid = value;
			else if (keyword == RtfKeyword.kw_listsimple)
				listsimple = true;
			else if (keyword == RtfKeyword.kw_listhybrid)
				listsimple = false;
			else if (keyword == RtfKeyword.kw_liststyleid)
				liststyleid = value;
		}

		/// <summary>
		/// Output order is template id, simple or hybrid flag, each level, id, name group, then
		/// style id.
		/// </summary>
		internal override void Render(RtfState state, StringBuilder sb)
		{
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_list.Render(sb);
			RtfKeyword.kw_listtemplateid.Render(sb, listtemplateid);
			if (listsimple)
				RtfKeyword.kw_listsimple.Render(sb);
			else
				RtfKeyword.kw_listhybrid.Render(sb);
			for (int i = 0; i < Count; i++)
				this[i].Render(state, sb);
			RtfKeyword.kw_listid.Render(sb, listid);
			// A missing name is replaced with "List" plus the ID and kept in the field, so ID 5
			// becomes "List5" from then on. An empty name skips the listname group.
			if (listname == null)
				listname = string.Format("List{0}", ID);
			if (listname.Length > 0) {
				RtfKeyword.kw_groupbegin.Render(sb);
				RtfKeyword.kw_listname.Render(sb);
				sb.Append(string.Format(" {0};", listname));
				RtfKeyword.kw_groupend.Render(sb);
			}
			RtfKeyword.kw_liststyleid.Render(sb, liststyleid);
			RtfKeyword.kw_groupend.Render(sb);
		}

		public IEnumerator<RtfListLevel> GetEnumerator() {
			return listLevels.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return listLevels.GetEnumerator();
		}
	}
}
