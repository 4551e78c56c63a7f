/*
 * Target formats for saving; xlNormal is 0.
 */
namespace cyvera
{
	public enum XlFileFormat 
	{
		xlNormal = 0,
		xlExcel5 = 1,
		xlExcel97 = 2,
		xlHtml = 3,
		xlCSV = 4,
		xlText = 5,
		xlUnicodeCSV = 6,
		xlUnicodeText = 7
	}
}
