/*
 * Holds a paragraph's list marker text and renders it as a listtext group.
 */
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfListText : RtfContent
	{
		internal RtfListText()
		{
			objectType = RtfObjectType.ListText;
		}
		
		internal override void Render(RtfState state, StringBuilder sb)
		{
			// The destination switch must be paired with the Restore below, which undoes it after
			// the base content is written.
			state.NewDestination(RtfKeyword.kw_listtext);
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_listtext.Render(sb);
			sb.Append(' ');
			base.Render (state, sb);
			RtfKeyword.kw_groupend.Render(sb);
			state.Restore();
		}
	}
}
