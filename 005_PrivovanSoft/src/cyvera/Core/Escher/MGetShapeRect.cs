/*
 * Callback that takes a start cell and a height and width, and returns a two-corner cell rectangle
 * with offsets.
 */
namespace cyvera.Core.Escher {
  public delegate void MGetShapeRect(ushort row, ushort col, double height, double width,
    out ushort row1, out ushort row1offset, out ushort row2, out ushort row2offset,
    out ushort col1, out ushort col1offset, out ushort col2, out ushort col2offset);
}
