/*
 * A CellReference subtype built from a field kind, whose ToString always returns one fixed
 * embedded string.
 */
using System.Data;
using System.Text;
using SkiaSharp;
using Svg.Skia;

internal sealed class LabelCaption : CellReference
{
  public LabelCaption( FieldKind2 kind ) : base( kind )
  {
  }

  public override string ToString()
  {
    return EmbeddedStrings.GetString(-1351972561);
  }
}
