/*
 * Declares callbacks that set font, format and border properties by position, plus one that reads
 * border properties.
 */
namespace cyvera.Core
{
	delegate int SetFontProperty(int pos, object val);

	delegate int SetFormatProperty(int pos, object val);

	delegate int SetBordersFormatProperty(int pos, int borderIndex, object val);

	delegate object GetBorderFormatProperty(int row0, XlBordersIndex index);
}
