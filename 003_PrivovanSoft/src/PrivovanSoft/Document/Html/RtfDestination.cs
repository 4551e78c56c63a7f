namespace PrivovanSoft.Document.Html
{
	/// <summary>
	/// RTF file destinations
	/// </summary>
	internal class RtfDestination
	{
		#region Private Members

		private RtfKeyword name;
		private int bc; // counter of braces

		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Name (RTF keyword) of the destination group
		/// </summary>
		public RtfKeyword Name 
		{
			get { return this.name; }
		}
		
		/// <summary>
		/// Returns the destination group level 
		/// (how many open group braces we have since this destination)
		/// </summary>
		public int GroupLevel 
		{ 
			get { return this.bc; } 
		}
		
		/// <summary>
		/// Returns true, if this destination is no longer active
		/// </summary>
		public bool Closed 
		{ 
			// A destination starts at level 1 for its own opening brace and is closed once the
			// matching brace brings the count back to 0.
			get { return this.bc == 0; } 
		}

		/// <summary>
		/// Determines whether rows/cells can reside in this destination
		/// </summary>
		public bool AllowTables
		{
			get { return this.name != RtfKeyword.kw_pn && this.name != RtfKeyword.kw_listtext; }
		}

		#endregion

		#region Constructors
		
		public void BeginGroup()
		{
			++this.bc;
		} 

		public void EndGroup() 
		{
			// Extra closing braces are ignored, so the count never goes below zero.
			if (this.bc > 0)
				--this.bc;
		}
		
		/// <summary>
		/// Creates new destination
		/// </summary>
		internal RtfDestination(RtfKeyword name)
		{
			this.name = name;
			this.bc = 1;
		}

		#endregion
	}
}
