using System;

internal sealed class IndexedStringValue : FieldBase
{
  private ushort sheetIndex;
  private Worksheet sheet;

  public IndexedStringValue(FieldKind2 kind, Worksheet sheet)
    : base(kind, 5, (FieldFlags) 3)
  {
    this.sheet = sheet;
  }

  public override void LoadArguments(object[] arguments)
  {
    string name = arguments[0] as string;
    Worksheet worksheet = arguments[1] as Worksheet;
    // Stores the 0-based position of name, as LoadBytes does; a name that is not found gives
    // IndexOf −1, which wraps to 65535 and is written as 0.
    this.sheetIndex = (ushort) Array.IndexOf<string>(worksheet.GetAutoFilter().Z(), name);
  }

  public override void LoadBytes(byte[] data, int offset)
  {
    // Subtracts 1 with ushort wrap-around, so a stored 0 becomes 65535.
    this.sheetIndex = (ushort) ((int) BitConverter.ToUInt16(data, offset) - 1);
  }

  public override byte[] GetSize()
  {
    byte[] numArray = base.GetSize();
    // The index plus 1 is written at byte 1 of the base buffer in host byte order.
    BitConverter.GetBytes((ushort) (this.sheetIndex + 1)).CopyTo((Array) numArray, 1);
    return numArray;
  }

  /// <summary>Return the name stored at the referenced index.</summary>
  public override string ToString()
  {
    // An index past the end of U returns null rather than throwing.
    if (this.sheet.GetParentBook().U.Count <= (int) this.sheetIndex)
      return (string) null;
    return this.sheet.GetParentBook().U[(int) this.sheetIndex];
  }
}
