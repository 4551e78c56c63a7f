/// <summary>
/// Parses a 14-byte header block containing big-endian numbers when the object is constructed, and
/// renders its fields as one bracketed text line. The constructor passes the stream and position to
/// GridBase2 and then calls ReadFields, so all fields are set once the object exists.
/// </summary>
sealed class FileHeader4: GridBase2
{
	internal long stamp;

	internal long offset;

	internal int count;

	internal short width;

	internal short height;

	internal bool isHidden;

	internal bool isDefault;

	static FileHeader4()
	{
		// Assigns the static GridBase2.u the first time FileHeader4 is used. That value is shared
		// with every other GridBase2 type.
		GridBase2.u = 69686472;
	}

	public FileHeader4(BinaryStreamBase stream, int position): base(stream, position)
	{
		ReadFields();
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(EmbeddedStrings.GetString(-1352120916)).Append(GridBase2.dmn).Append(EmbeddedStrings.GetString(-1352114549));
		stringBuilder.Append(EmbeddedStrings.GetString(-1352120873)).Append(System.Convert.ToString(stamp)).Append(EmbeddedStrings.GetString(-1352013694));
		stringBuilder.Append(EmbeddedStrings.GetString(-1352120890)).Append(System.Convert.ToString(offset)).Append(GridBase2.dmn).Append(EmbeddedStrings.GetString(-1352114549));
		stringBuilder.Append(EmbeddedStrings.GetString(-1352120840)).Append(System.Convert.ToString(count)).Append(EmbeddedStrings.GetString(-1352013694));
		stringBuilder.Append(EmbeddedStrings.GetString(-1352120849)).Append(System.Convert.ToString(width)).Append(EmbeddedStrings.GetString(-1352013694));
		stringBuilder.Append(EmbeddedStrings.GetString(-1352120861)).Append(System.Convert.ToString(height)).Append(GridBase2.dmn).Append(EmbeddedStrings.GetString(-1352114549));
		stringBuilder.Append(EmbeddedStrings.GetString(-1352121319)).Append(new System.Text.StringBuilder(isHidden ? EmbeddedStrings.GetString(-1352121298) : EmbeddedStrings.GetString(-1352121284)).ToString());
		stringBuilder.Append(EmbeddedStrings.GetString(-1352121310)).Append(new System.Text.StringBuilder(isDefault ? EmbeddedStrings.GetString(-1352121223) : EmbeddedStrings.GetString(-1352121263)).ToString()).Append(EmbeddedStrings.GetString(-1352121239)).Append(']');
		return stringBuilder.ToString();
	}

	internal void ReadFields()
	{
		byte[] array = new byte[14];
		// base.y is called with base.D, and WriteBytes is then given the 14-byte array. The
		// decoding below reads bytes 0–3 as stamp, 4–7 as offset and 8–9 as count, all big-endian.
		base.y.WriteInt2(base.D);
		base.y.WriteBytes(array, 0, 14);
		stamp = RecordHeader4.ReadBigEndianInt32(array, 0);
		offset = RecordHeader4.ReadBigEndianInt32(array, 4);
		count = RecordHeader4.ReadBigEndianInt16(array, 8);
		// Bytes 10 and 11 give width and height in the range 0–255. isHidden is true when byte 12
		// is zero. isDefault is true only when byte 13 is exactly 1, so a value of 2 counts as not
		// default.
		width = (short)(array[10] & 0xFF);
		height = (short)(array[11] & 0xFF);
		isHidden = array[12] == 0;
		isDefault = array[13] == 1;
	}
}
