/*
 * Callback that maps an integer color index to a System.Drawing.Color value.
 */
using System.Drawing;
namespace cyvera.Core.Escher {
  public delegate System.Drawing.Color MGetCustomColor(int ColorIndex);
}
