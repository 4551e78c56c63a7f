/*
 * Callback that returns a row and column pair through two ushort out parameters.
 */
namespace cyvera.Core.Escher {
  public delegate void MGetCurRowCol(out ushort row, out ushort col);
}
