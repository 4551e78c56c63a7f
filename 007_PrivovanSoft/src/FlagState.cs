/*
 * Holds a fixed 64-entry short array and one boolean flag with plain accessors.
 */
#nullable disable

#nullable enable
internal sealed class FlagState
{
  internal readonly short[] values = new short[64 /*0x40*/];
  private bool flag;

  internal FlagState()
  {
  }

  public bool GetFlag() => this.flag;

  public void SetFlag(bool value) => this.flag = value;
}
