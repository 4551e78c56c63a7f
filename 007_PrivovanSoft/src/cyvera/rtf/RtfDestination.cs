namespace cyvera.rtf
{
	/// <summary>
	/// Counts nested groups inside one destination. A new destination starts at level 1, and it is
	/// closed when the count returns to 0.
	/// </summary>
	public class RtfDestination {
		#region Private fields
		
		private RtfKeyword name;
		private int groupLevel;

		#endregion

		#region Constructors
		
		internal RtfDestination (RtfKeyword name)
		{
			this.name = name;
			this.groupLevel = 1;
		}
		
		#endregion

		#region Public properties
		
		/// <summary>
		/// Returns a name of the current destination.
		/// </summary>
		public RtfKeyword Name
		{
			get 
			{ 
				return name; 
			}
		}

		/// <summary>
		/// Returns a counter for group levels.
		/// </summary>
		public int GroupLevel
		{
			get 
			{ 
				return groupLevel; 
			}
		}
		
		/// <summary>
		/// Determines whether destination closed.
		/// </summary>
		public bool Closed
		{
			get { return (this.groupLevel == 0); }
		}

		#endregion
		#region Public methods
		
		public void BeginGroup ()
		{
			this.groupLevel ++;
		}

		/// <summary>
		/// The count never goes below zero, so extra group ends keep the destination closed.
		/// </summary>
		public void EndGroup ()
		{
			if (this.groupLevel > 0)
				this.groupLevel --;
		}
		#endregion
	}
}
