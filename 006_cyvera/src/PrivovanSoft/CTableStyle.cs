/*
 * Holds table border and width settings as plain fields behind read-write properties, with no
 * checks on assigned values.
 */
namespace PrivovanSoft
{
	/// <summary>
	/// Summary description for CTableStyle.
	/// </summary>
	public class CTableStyle
	{


		#region FIELD HIDING...
		eTableBorderType	borderType;
		eTableWidthType		widthType;
		#endregion

		public CTableStyle()
		{
			borderType = eTableBorderType.SameAsInRtf;
			widthType = eTableWidthType.Pixels;
		}


		/// <summary>
		/// Setters store whatever enum value is given, including values cast from integers outside
		/// the declared members.
		/// </summary>
		public eTableBorderType BorderType
		{
			set
			{
				borderType = value;
			}
			get
			{
				return borderType;
			}
		}

		public eTableWidthType WidthType
		{
			set
			{
				widthType = value;
			}
			get
			{
				return widthType;
			}
		}
	}
}
