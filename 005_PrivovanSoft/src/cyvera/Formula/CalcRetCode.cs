/*
 * Result codes for formula calculation, grouped in three bands with no overlapping values:
 * negative codes for internal failures, 1 for success, and Excel cell error codes from 0x00 to
 * 0x2A.
 */
namespace cyvera.Formula {
	public enum CalcRetCode 
	{
		ErrorNotSupported = -100,
		ErrorCircumRef = -101,
		ErrorOther = -102,
		Ok = 1,
		/// <summary>
		/// Because xlsErrorNull is 0, it is the default value of the enum, so an uninitialized
		/// result reads as #NULL and not as Ok.
		/// </summary>
		xlsErrorNull = 0x00,      /* #NULL     */
		xlsErrorDIV0 = 0x07,      /* #DIV/0    */
		xlsErrorValue = 0x0F,     /* #VALUE    */
		xlsErrorRef = 0x17,       /* #REF      */
		xlsErrorName = 0x1D,      /* #NAME?    */
		xlsErrorNum = 0x24,       /* #NUM      */
		xlsErrorNA = 0x2A         /* #N/A      */
	}

}
