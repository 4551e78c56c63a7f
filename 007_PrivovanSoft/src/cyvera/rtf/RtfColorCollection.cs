/*
 * Builds the document colour table. Colours are stored once per ARGB value, numbered by their
 * position in the list, and rendered as a colortbl group.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace cyvera.rtf
{
  public class RtfColorCollection : RtfRenderable
  {
    private List<RtfColor> colors;

    /// <summary>
    /// Black is added first as entry 0, which blr never writes out, so a table holding only black
    /// renders nothing.
    /// </summary>
    internal RtfColorCollection()
    {
      this.colors = new List<RtfColor>();
      this.AddColor(Color.Black);
    }

    public int Count
    {
      get
      {
        return this.colors.Count;
      }
    }

    /// <summary>
    /// An index outside the list returns null instead of throwing.
    /// </summary>
    public RtfColor this[int index]
    {
      get
      {
        if (index > -1 && index < this.Count)
          return this.colors[index];
        return (RtfColor) null;
      }
    }

    public bool Exists(Color color)
    {
      for (int index = 0; index < this.Count; ++index)
      {
        if (this[index].Color.ToArgb() == color.ToArgb())
          return true;
      }
      return false;
    }

    public RtfColor GetColor(Color color)
    {
      for (int index = 0; index < this.Count; ++index)
      {
        if (this[index].Color.ToArgb() == color.ToArgb())
          return this[index];
      }
      return (RtfColor) null;
    }

    public RtfColor GetColor(int number)
    {
      for (int index = 0; index < this.Count; ++index)
      {
        if (this[index].Number == number)
          return this[index];
      }
      return (RtfColor) null;
    }

    /// <summary>
    /// Lookup is by ARGB, so adding an existing colour returns the stored entry. A new colour gets
    /// a Number equal to the current Count, for example 1 for the first colour after black.
    /// </summary>
    public RtfColor AddColor(Color color)
    {
      RtfColor color1 = this.GetColor(color);
      if (color1 != null)
        return color1;
      RtfColor color2 = new RtfColor(this.Count, color);
      this.AppendColor(color2);
      return color2;
    }

    /// <summary>
    /// After Clear even black is gone, and the next colour added becomes number 0.
    /// </summary>
    public void Clear()
    {
      this.colors.Clear();
    }

    internal void AppendColor(RtfColor color)
    {
      this.colors.Add(color);
    }

    internal override void blr(RtfState state, StringBuilder sb)
    {
      if (this.Count < 2)
        return;
      RtfKeyword.kw_groupbegin.bne(sb);
      RtfKeyword.kw_colortbl.bne(sb);
      // This semicolon stands for entry 0, so the entries written after it keep their numbers,
      // starting at 1.
      sb.Append(';');
      for (int index = 1; index < this.Count; ++index)
      {
        this[index].blr(state, sb);
        sb.Append(';');
      }
      RtfKeyword.kw_groupend.bne(sb);
      sb.Append('\n');
    }
  }
}
