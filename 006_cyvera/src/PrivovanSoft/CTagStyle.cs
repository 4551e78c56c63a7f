/*
 * Holds one tag setting, defaulting to div, stored and returned unchanged through the Tags
 * property.
 */
namespace PrivovanSoft
{
	/// <summary>
	/// Summary description for CTagStyle.
	/// </summary>
	public class CTagStyle
	{


		#region FIELD HIDING...
		eTags tags;
		#endregion

		public CTagStyle()
		{
			tags = eTags.div;
		}


		public eTags Tags
		{
			set
			{
				tags = value;
			}
			get
			{
				return tags;
			}
		}

	}
}
