/*
 * Field holding a string. ParseFrom reads a length byte, a Unicode flag byte and the text starting
 * at offset + 2. GetBytes always writes a type byte, the length, flag 1 and the text as UTF-16
 * little-endian.
 */
using System.Text;

internal sealed class UnicodeStringValue : FieldBase
{
	// Fields
	private string text;
	private bool isUnicode;
	// Constructors
	public UnicodeStringValue() : base(FieldKind2.UnicodeString, 9, FieldFlags.ReadWrite) {
	}
#nullable disable
	public override void AssignFromValues(object[] values)
	{
		this.text = (string)values[0];
	}

	public override void ParseFrom(byte[] data, int offset)
	{
		this.isUnicode = data[offset + 1] == 1;
		byte length = data[offset];
		this.text = DataConvert.DecodeText(this.isUnicode, data, offset + 2, length);
	}

	public override byte[] GetBytes()
	{
		byte[] result = new byte[this.text.Length * 2 + 3];
		result[0] = this.GetTypeByte();
		result[1] = (byte)this.text.Length;
		result[2] = 1;
		Encoding.Unicode.GetBytes(this.text).CopyTo(result, 3);
		return result;
	}

	public override string ToString()
	{
		return EmbeddedStrings.GetString(-1352068081) + this.text + EmbeddedStrings.GetString(-1352068081);
	}
	#nullable restore
	public override int Size()
	{
		// Size uses the flag set by ParseFrom: a 10-character text counts 13 bytes when not
		// Unicode and 23 when Unicode.
		int length = this.text.Length;
		if (!this.isUnicode)
		{
			return length + 3;
		}
		return length * 2 + 3;
	}
}
#nullable enable
