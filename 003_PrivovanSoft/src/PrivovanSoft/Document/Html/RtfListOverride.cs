/*
 * Represents one list override entry, which links an ls index to a list definition. An entry can
 * carry its own copies of the levels or a single start value. Dispatch fills it from parsed
 * keywords and resolves listid through the document's list table. When the entry has no levels of
 * its own, ListOverrideLevels falls back to the list's levels.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfListOverride : RtfRenderable
	{
		internal RtfList list;
		internal List<RtfListLevel> listLevels;
		internal int ls;
		internal int listoverrideformat;
		internal bool listoverridestartat;
		internal int levelstartat;

		public int Index
		{
			get
			{
				return ls;
			}
		}
		
		/// <summary>
		/// Any code reading levels through this property needs list to be set whenever the entry
		/// has no levels of its own.
		/// </summary>
		internal List<RtfListLevel> ListOverrideLevels
		{
			get
			{
				if (listLevels.Count > 0)
					return listLevels;
				else
					return list.listLevels;
			}
		}
		
		internal RtfList List
		{
			get
			{
				return list;
			}
		}
		
		public bool OverrideFormat
		{
			get
			{
				return listLevels.Count > 0;
			}
		}

		/// <summary>
		/// Levels are numbered from 1, so level 1 reads index 0.
		/// </summary>
		public RtfListLevel GetListLevel(int level)
		{
			return ListOverrideLevels[level - 1];
		}

		/// <summary>
		/// Without its own levels the override has one shared start value, so GetLevelStartAt(3)
		/// returns the same number as GetLevelStartAt(1).
		/// </summary>
		public int GetLevelStartAt(int level)
		{
			if (listLevels.Count == 0)
				return levelstartat;
			else if (List.IsSimple)
				return ListOverrideLevels[0].StartAt; // when list is simple only first level is used
			else
				return ListOverrideLevels[level - 1].StartAt;
		}

		/// <summary>
		/// This mirrors GetLevelStartAt, so a value written here is read back by the same branch.
		/// </summary>
		public void SetLevelStartAt(int level, int startAt)
		{
			if (listLevels.Count == 0)
				levelstartat = startAt;
			else if (List.IsSimple)
				ListOverrideLevels[0].StartAt = startAt; // when list is simple only first level is used
			else
				ListOverrideLevels[level - 1].StartAt = startAt;
		}
	
		internal RtfListOverride()
		{
			list = null;
			listLevels = new List<RtfListLevel>();
			// New overrides start at ls 1. The override table replaces this with the next free
			// index.
			ls = 1;
			listoverrideformat = 0;
			listoverridestartat = false;
		}
		
		internal void Dispatch(RtfState state, RtfKeyword keyword, int value)
		{
			if (keyword == RtfKeyword.kw_listid)
				list = state.Document.ListTable.GetList(value);
			else if (keyword == RtfKeyword.kw_ls)
				ls = value;
			else if (keyword == RtfKeyword.kw_listoverrideformat)
				listoverrideformat = value;
			else if (keyword == RtfKeyword.kw_listoverridestartat)
				listoverridestartat = true;
			else if (keyword == RtfKeyword.kw_levelstartat)
				levelstartat = value;
		}

		internal override void Render(RtfState state, StringBuilder sb)
		{
			if (list == null)
				return;
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_listoverride.Render(sb);
			RtfKeyword.kw_listid.Render(sb, list.ID, true);
			RtfKeyword.kw_listoverridecount.Render(sb, listLevels.Count, true);
			RtfKeyword.kw_ls.Render(sb, ls, true);
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_lfolevel.Render(sb);
			// Simple lists write listoverrideformat 0; other lists write the number of their own
			// copied levels.
			if (listLevels.Count > 0) {
				if (list.IsSimple)
					RtfKeyword.kw_listoverrideformat.Render(sb, 0, true);
				else
					RtfKeyword.kw_listoverrideformat.Render(sb, listLevels.Count, true);
				for (int i = 0; i < listLevels.Count; i++)
					listLevels[i].Render(state, sb);
			}
			else {
				RtfKeyword.kw_listoverridestartat.Render(sb);
				RtfKeyword.kw_levelstartat.Render(sb, levelstartat);
			}
			RtfKeyword.kw_groupend.Render(sb);
			RtfKeyword.kw_groupend.Render(sb);
		}

	}
}
