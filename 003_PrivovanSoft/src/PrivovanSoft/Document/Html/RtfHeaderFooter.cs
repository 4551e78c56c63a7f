/*
 * Writes a header or footer group: the keyword chosen by Kind, a space, then the text content
 * rendered by the base class.
 */
using System.Linq;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfHeaderFooter : RtfTextContent
	{
		//
		// implementation
		//
		internal HeaderFooterKind _kind;
		public HeaderFooterKind Kind
		{
			get { return this._kind; }
			set { this._kind = value; }
		}

		//
		// Rendering methods
		//

		internal override void Render(RtfState state, StringBuilder sb)
		{
			RtfKeyword.kw_groupbegin.Render(sb);
			// A Kind outside these cases writes no keyword, leaving the content in a bare group.
			switch (_kind)
			{
				case HeaderFooterKind.Header:
					RtfKeyword.kw_header.Render(sb);
					break;
				case HeaderFooterKind.Footer:
					RtfKeyword.kw_footer.Render(sb);
					break;
				case HeaderFooterKind.HeaderLeftPages:
					RtfKeyword.kw_headerl.Render(sb);
					break;
				case HeaderFooterKind.HeaderRightPages:
					RtfKeyword.kw_headerr.Render(sb);
					break;
				case HeaderFooterKind.HeaderFirstPages:
					RtfKeyword.kw_headerf.Render(sb);
					break;
				case HeaderFooterKind.FooterLeftPages:
					RtfKeyword.kw_footerl.Render(sb);
					break;
				case HeaderFooterKind.FooterRightPages:
					RtfKeyword.kw_footerr.Render(sb);
					break;
				case HeaderFooterKind.FooterFirstPages:
					RtfKeyword.kw_footerf.Render(sb);
					break;
			}
			// The space ends the keyword so the following text is not read as part of it.
			sb.Append(' ');
			base.Render(state, sb);
			RtfKeyword.kw_groupend.Render(sb);
		}

		internal RtfHeaderFooter(HeaderFooterKind kind)
		{
			objectType = RtfObjectType.HeaderFooter;
			this._kind = kind;
		}
	}
}
