/*
 * Holds a boolean property that can also be read or written as an integer, and renders it as the
 * single character 1 or 0.
 */
using System.Text;

namespace cyvera.rtf
{
  public class RtfBoolProperty : RtfProperty
  {
    private bool boolValue;

    protected override bool GetBool()
    {
      return this.boolValue;
    }

    protected override void SetBool(bool value)
    {
      this.boolValue = value;
    }

    protected override int GetInt()
    {
      if (!this.boolValue)
        return 0;
      return 1;
    }

    /// <summary>
    /// Any nonzero value counts as true, so 5 and -1 both store true and GetInt then returns 1.
    /// </summary>
    protected override void SetInt(int value)
    {
      this.boolValue = value != 0;
    }

    protected internal override void RenderValue(StringBuilder sb)
    {
      if (this.boolValue)
        sb.Append('1');
      else
        sb.Append('0');
    }

    public RtfBoolProperty(string name, bool value)
      : base(name)
    {
      this.boolValue = value;
      this.useDefault = true;
      this.type = RtfPropertyType.Bool;
    }

    /// <summary>
    /// Unlike the two-argument constructor, this one leaves useDefault untouched and the value
    /// false.
    /// </summary>
    public RtfBoolProperty(string name)
      : base(name)
    {
      this.type = RtfPropertyType.Bool;
    }
  }
}
