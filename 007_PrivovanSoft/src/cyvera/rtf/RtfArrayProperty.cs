/*
 * Holds an integer array property and renders it as the item size, the item count, then each item,
 * all separated by semicolons.
 */
using System.Text;

namespace cyvera.rtf
{
  public class RtfArrayProperty : RtfProperty
  {
    private int itemSize;
    private int[] items;

    protected override int[] GetArray()
    {
      return this.items;
    }

    protected override void SetArray(int[] array)
    {
      this.items = array;
    }

    /// <summary>
    /// For itemSize 2 and items {5, 7} this writes "2;2;5;7". The items must have been set through
    /// SetArray first, because Length is read with no check.
    /// </summary>
    protected internal override void RenderValue(StringBuilder sb)
    {
      sb.Append(this.itemSize);
      sb.Append(';');
      sb.Append(this.items.Length);
      for (int index = 0; index < this.items.Length; ++index)
      {
        sb.Append(';');
        sb.Append(this.items[index]);
      }
    }

    public RtfArrayProperty(string name, int itemSize)
      : base(name)
    {
      this.type = RtfPropertyType.Array;
      this.itemSize = itemSize;
    }

    public int ItemSize
    {
      get
      {
        return this.itemSize;
      }
    }
  }
}
