/*
 * Holds the space to the right of a column and the column width for one section. Values arrive
 * from parsed keywords through SetValue or from the public setters, and Render writes both back
 * out as keywords.
 */
using System.Text;

namespace cyvera.rtf
{
	/// <summary>
	/// Contains a columns formatting information of an RTF section.
	/// </summary>
	public class RtfColumnsFormat : RtfRenderable
	{
		#region Internal constructors

		internal RtfColumnsFormat (RtfColumnsFormat format)
		{
		}
		#endregion

		#region SpaceToRight space between cols

		private int spaceToRight;
		
		/// <summary>
		/// Space beetween cols.
		/// </summary>
		public int SpaceToRight
		{
			get 
			{ 
				return spaceToRight; 
			}
			set 
			{ 
				spaceToRight = value; 
			}
		}
		#endregion

		#region Width of col
		
		private int width;
		
		/// <summary>
		/// Width of col.
		/// </summary>
		public int Width
		{
			get 
			{ 
				return width; 
			}
			set 
			{ 
				width = value; 
			}
		}
		#endregion

		#region Internal methods

		internal void SetValue (RtfKeyword keyword, int value)
		{
			// Only kw_colsr and kw_colw are recognised; any other keyword leaves both fields
			// unchanged.
			if (keyword == RtfKeyword.kw_colsr)
				this.spaceToRight = value;
			else if (keyword == RtfKeyword.kw_colw)
				this.width = value;
		}
		
		#endregion
		
		#region RtfRenderable Members
		
		internal override void Render (RtfState state, StringBuilder sb)
		{
			// Both values are always written, even when still zero, with spaceToRight first.
			RtfKeyword.kw_colsr.Render (sb, spaceToRight, true);
			RtfKeyword.kw_colw.Render (sb, width, true);
		}
		#endregion
	}
}
