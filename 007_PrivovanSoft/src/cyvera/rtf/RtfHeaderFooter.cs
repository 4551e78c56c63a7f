/*
 * Holds the paragraphs of one header or footer and writes them inside a group that starts with the
 * keyword matching its kind. The kind defaults to Header in the constructor and can be changed
 * only through the internal field. AddParagraph appends children, which the base Render writes in
 * insertion order.
 */
using System.Text;

namespace cyvera.rtf
{

	public class RtfHeaderFooter : RtfContent
	{
		#region Fields

		internal HeaderFooterKind kind;
		
		#endregion

		#region Internal constructors

		internal RtfHeaderFooter ()
		{
			objectType = RtfObjectType.HeaderFooter;
			this.kind = HeaderFooterKind.Header;
		}
		#endregion

		#region Public properties
		
		/// <summary>
		/// Gets the kind of header/footer.
		/// </summary>
		public HeaderFooterKind Kind 
		{
			get 
			{ 
				return kind; 
			}
		}
		#endregion

		#region Public methods
		
		public RtfParagraph AddParagraph ()
		{
			RtfParagraph paragraph = new RtfParagraph ();
			this.AddItem (paragraph);
			return paragraph;
		}
		#endregion

		#region RtfRenderable Members

		internal override void Render (RtfState state, StringBuilder sb)
		{
			RtfKeyword.kw_groupbegin.Render (sb);
			switch (kind)
			{
				case HeaderFooterKind.Header:
					RtfKeyword.kw_header.Render (sb);
					break;
				case HeaderFooterKind.Footer:
					RtfKeyword.kw_footer.Render (sb);
					break;
				case HeaderFooterKind.HeaderLeftPages:
					RtfKeyword.kw_headerl.Render (sb);
					break;
				case HeaderFooterKind.HeaderRightPages:
					RtfKeyword.kw_headerr.Render (sb);
					break;
				case HeaderFooterKind.HeaderFirstPages:
					RtfKeyword.kw_headerf.Render (sb);
					break;
				case HeaderFooterKind.FooterLeftPages:
					RtfKeyword.kw_footerl.Render (sb);
					break;
				case HeaderFooterKind.FooterRightPages:
					RtfKeyword.kw_footerr.Render (sb);
					break;
				case HeaderFooterKind.FooterFirstPages:
					RtfKeyword.kw_footerf.Render (sb);
					break;
			}
			// The space separates the kind keyword from the output of the first child.
			sb.Append (' ');

			// Renders every child paragraph in the order added, between the kind keyword and the
			// closing brace.
			base.Render (state, sb);
			
			RtfKeyword.kw_groupend.Render (sb);
		}
		#endregion
	}
}
