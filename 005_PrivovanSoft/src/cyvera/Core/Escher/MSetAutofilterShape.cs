/*
 * Callback that attaches an untyped shape object to a cell given as a row and column.
 */
using System;
namespace cyvera.Core.Escher {
  public delegate void MSetAutofilterShape(int row, int col, System.Object Shape);
}
