/*
 * Declares callbacks that the Escher drawing code uses to query the current cell, custom colours
 * and shape geometry, and to report parse progress.
 */
namespace cyvera.Core.Escher
{
	delegate void MGetCurRowCol(out ushort row, out ushort col);

	delegate PrivovanSoft.Document.Color MGetCustomColor(int index);

	/// <summary>
	/// Turns a cell plus a width and height into two corner cells with offsets; MGetShapeSize maps
	/// such corners back to a width and height.
	/// </summary>
	delegate void MGetShapeRect(ushort row, ushort col, double width, double height, out ushort row1, out ushort col1, out ushort dx1, out ushort dy1, out ushort row2, out ushort col2, out ushort dx2, out ushort dy2);

	delegate void MGetShapeRect2(ushort row1, ushort col1, ushort dx1, ushort dy1, double width, double height, bool moveWithCells, out ushort row2, out ushort col2, out ushort dx2, out ushort dy2);

	delegate void MGetShapeSize(ushort row1, ushort col1, ushort dx1, ushort dy1, ushort row2, ushort col2, ushort dx2, ushort dy2, bool moveWithCells, out double width, out double height);

	delegate void MOnEndParse();

	delegate void MOnEndParseItem(MSOHeader header, bool isContainer);

	delegate void MOnParseItem(MSOHeader header, Blob data);

	/// <summary>
	/// The ref flag lets the handler set skip.
	/// </summary>
	delegate void MOnStartParseItem(MSOHeader header, bool isContainer, ref bool skip);

	delegate void MSetAutofilterShape(int row, int col, object shape);

	delegate int getfontsaveindex(int index);
}
