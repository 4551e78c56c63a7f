/*
 * Holds a colour property, exposed either as a Color or as an ARGB integer, and renders it as a
 * single integer.
 */
using System.Drawing;
using System.Text;

namespace cyvera.rtf
{
  public class RtfColorProperty : RtfProperty
  {
    private Color color;

    protected override int GetInt()
    {
      return this.color.ToArgb();
    }

    protected override void SetInt(int value)
    {
      this.color = Color.FromArgb(value);
    }

    protected override Color GetColor()
    {
      return this.color;
    }

    protected override void SetColor(Color value)
    {
      this.color = value;
    }

    protected internal override void RenderValue(StringBuilder sb)
    {
      // Red sits in the low byte and blue in the high byte, so pure red (255, 0, 0) writes 255 and
      // pure blue writes 16711680. This differs from GetInt, which returns the ARGB value
      // including alpha.
      int num = (int) this.color.B * 65536 + (int) this.color.G * 256 + (int) this.color.R;
      sb.Append(num);
    }

    public RtfColorProperty(string name, Color value)
      : base(name)
    {
      this.color = value;
      this.useDefault = true;
      this.type = RtfPropertyType.Color;
    }

    public RtfColorProperty(string name)
      : base(name)
    {
      this.type = RtfPropertyType.Color;
    }
  }
}
