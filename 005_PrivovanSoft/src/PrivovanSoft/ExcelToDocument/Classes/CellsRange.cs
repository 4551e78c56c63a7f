namespace PrivovanSoft.ExcelToDocument.Classes
{
	/// <summary>
	/// A rectangle of sheet cells that becomes one page table; Start gives the offsets used to map
	/// table cells back to the sheet.
	/// </summary>
	class CellsRange
	{
		/// <summary>
		/// Address Start
		/// </summary>
		Address address;

		/// <summary>
		/// Address End
		/// </summary>
		Address addressEnd;

		public CellsRange()
		{
		}

		/// <summary>
		/// Address Start
		/// </summary>
		internal Address Start
		{
			get
			{
				return address;
			}

			set
			{
				address = value;
			}
		}

		/// <summary>
		/// Address End
		/// </summary>
		internal Address End
		{
			get
			{
				return addressEnd;
			}

			set
			{
				addressEnd = value;
			}
		}
	}
}
