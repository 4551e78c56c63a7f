/*
 * An entry of the document colour table. Its Number is its position in that table, and blr writes
 * its red, green and blue components as keywords.
 */
using System.Drawing;
using System.Text;

namespace cyvera.rtf
{
  public class RtfColor : RtfRenderable
  {
    private int number;
    private System.Drawing.Color color;

    /// <summary>
    /// RtfColorCollection.AddColor passes the entry's list position as the number.
    /// </summary>
    internal RtfColor(int number, System.Drawing.Color color)
    {
      this.number = number;
      this.color = color;
    }

    public int Number
    {
      get
      {
        return this.number;
      }
    }

    public System.Drawing.Color Color
    {
      get
      {
        return this.color;
      }
    }

    internal override void blr(RtfState state, StringBuilder sb)
    {
      RtfKeyword.kw_red.bnc(sb, (int) this.color.R, true);
      RtfKeyword.kw_green.bnc(sb, (int) this.color.G, true);
      RtfKeyword.kw_blue.bnc(sb, (int) this.color.B, true);
    }
  }
}
