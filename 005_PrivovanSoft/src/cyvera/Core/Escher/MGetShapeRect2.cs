/*
 * Callback that takes a start cell with offsets and a size, and returns only the end corner.
 */
namespace cyvera.Core.Escher {
  public delegate void MGetShapeRect2(ushort row, ushort rowoffset, ushort col, ushort coloffset, double height, double width, bool keep_prop,
    out ushort row2, out ushort row2offset, out ushort col2, out ushort col2offset);
}
