namespace cyvera.HtmlToRtf
{
	// <remarks>
	/// This will check what kind of tag it is.
	/// e.g. if '&lt;' is detected, it will try to find out
	/// what kind of tag it is. If it is paragraph tag
	/// value for the identifier will be 'p'.	
	/// 
	/// They also in the order of their apperarance in the HTML 4.01 DTD,
	/// so they are easy to look up in the DTD
	///
	/// </remarks>
	///

	public enum eTagName {
		/// <summary>
		/// Values come from position, so inserting a name mid-list renumbers every later tag. b and
		/// strong, and i and cite, are separate entries.
		/// </summary>
		p,
		span,
		div,
		dl,
		dd,
		dt,
		br,
		td,
		tr,
		th,
		thead,
		table,
		img,
		ul,
		ol,
		li,
		pre,		
		font,
		h,
		h1,
		h2,
		nobr,
		h3,
		h4,
		h5,
		h6,
		em,
		b, // strong <-> b
		i, // cite  <-> i
		input,
		strong,
		strike, 
		sub,
		sup,
		s, // strike
		u,
		hr,
		blockquote,
		center,
		a,
		body,
		textarea,
		cite,
		caption,
		colgroup,
		col,
		label,
		undefined
	}	
}
