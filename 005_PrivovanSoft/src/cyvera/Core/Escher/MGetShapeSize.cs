/*
 * Callback that takes a two-corner cell rectangle and returns its width and height as doubles.
 */
namespace cyvera.Core.Escher {
  public delegate void MGetShapeSize(ushort row1, ushort row1offset, ushort row2, ushort row2offset,
    ushort col1, ushort col1offset, ushort col2, ushort col2offset, bool keep_prop,
    out double width, out double height);
}
