/*
 * Edits the border style and two colors of the entry behind a StyleHandle. Each setter calls
 * MakeWritable on the handle, writes one entry field and ORs its bit from XfEntry.aql into
 * ChangedFlags. CopyAppearanceTo carries the three values, and exactly those three bits, over to
 * another handle.
 */
#nullable disable
using SkiaSharp;

#nullable enable
internal sealed class BorderAppearance
{
  private StyleHandle style;

  internal BorderAppearance(StyleHandle style) => this.style = style;

  public void SetBorderColor(SKColor color)
  {
    // Setting only a color also resets the style to Thin, overwriting any style set before.
    this.SetBorderStyle(AnchorKind.Thin);
    this.SetPrimaryColor(color);
  }

  public void SetBorder(AnchorKind borderStyle, SKColor primaryColor, SKColor secondaryColor)
  {
    this.SetBorderStyle(borderStyle);
    this.SetPrimaryColor(primaryColor);
    this.SetSecondaryColor(secondaryColor);
  }

  public AnchorKind GetBorderStyle() => this.style.Entry().y;

  public void SetBorderStyle(AnchorKind borderStyle)
  {
    this.style.MakeWritable();
    this.style.Entry().y = borderStyle;
    this.style.ChangedFlags |= XfEntry.aql.BorderStyle;
  }

  public SKColor GetPrimaryColor() => this.style.Entry().b;

  public void SetPrimaryColor(SKColor color)
  {
    this.style.MakeWritable();
    this.style.Entry().b = color;
    this.style.ChangedFlags |= XfEntry.aql.PrimaryColor;
  }

  public SKColor GetSecondaryColor() => this.style.Entry().U;

  public void SetSecondaryColor(SKColor color)
  {
    this.style.MakeWritable();
    this.style.Entry().U = color;
    this.style.ChangedFlags |= XfEntry.aql.SecondaryColor;
  }

  internal void CopyAppearanceTo(StyleHandle target)
  {
    target.Entry().y = this.style.Entry().y;
    target.Entry().b = this.style.Entry().b;
    target.Entry().U = this.style.Entry().U;
    // Clears the target's three border bits before ORing in this handle's, so a bit unset here
    // ends unset there; the target's other bits are untouched.
    target.ChangedFlags &= ~(XfEntry.aql.BorderStyle | XfEntry.aql.SecondaryColor | XfEntry.aql.PrimaryColor);
    target.ChangedFlags |= this.style.ChangedFlags & (XfEntry.aql.BorderStyle | XfEntry.aql.SecondaryColor | XfEntry.aql.PrimaryColor);
  }
}
