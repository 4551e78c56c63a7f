/*
 * Builds a display string for a byte that the debugger does not expand, showing the value, its
 * three octal digits and a readable form of the character.
 */
using System;

internal readonly struct OctalEscape
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly string display;

  public OctalEscape(byte value)
  {
    // The octal digits come from bits 6–7, 3–5 and 0–2; for 65 they are 1, 0 and 1.
    this.display = string.Format(StringTable.Z(401956454), value, value, Convert.ToString(value >> 6 & 7, 8), Convert.ToString(value >> 3 & 7, 8), Convert.ToString(value & 7, 8), OctalEscape.Describe((char) value));
  }

  private static string Describe(char value)
  {
    switch (value)
    {
      case '\0':
        return StringTable.Z(401956366);
      case '\a':
        return StringTable.Z(401956375);
      case '\b':
        return StringTable.Z(401760484);
      case '\t':
        return StringTable.Z(401757446);
      case '\n':
        return StringTable.Z(401760479);
      case '\v':
        return StringTable.Z(401956380);
      case '\f':
        return StringTable.Z(401765001);
      case '\r':
        return StringTable.Z(401760470);
      default:
        return value >= ' ' && value != '\u009C' ? value.ToString() : string.Format(StringTable.Z(401956389), (int) value);
    }
  }
}
