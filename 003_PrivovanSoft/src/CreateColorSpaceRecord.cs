/// <summary>
/// Parses an enhanced-metafile color-space creation record in this order: a 32-bit value, a
/// LogColorSpace that reads its own fields, two 32-bit sizes, and a color-profile byte block whose
/// length is the second size.
/// </summary>
[EmfRecordAttribute(Type = EmfRecordType.EMR_CREATECOLORSPACEW, IsSupported = true)]
internal sealed class CreateColorSpaceRecord : EmfRecordBase
{
	private uint wordCount;

	private LogColorSpace logColorSpace;

	private uint byteSize;

	private uint dataSize;

	private byte[] colorProfile;

	/// <summary>
	/// ReadFields reads into this existing instance rather than creating one, so it must be
	/// non-null before parsing.
	/// </summary>
	public CreateColorSpaceRecord()
	{
		SetLogColorSpace(new LogColorSpace());
	}

	public uint WordCount()
	{
		return wordCount;
	}

	public void WordCount(uint value)
	{
		wordCount = value;
	}

	public LogColorSpace GetLogColorSpace()
	{
		return logColorSpace;
	}

	public void SetLogColorSpace(LogColorSpace value)
	{
		logColorSpace = value;
	}

	public uint ByteSize()
	{
		return byteSize;
	}

	public void ByteSize(uint value)
	{
		byteSize = value;
	}

	public uint GetDataSize()
	{
		return dataSize;
	}

	public void SetDataSize(uint value)
	{
		dataSize = value;
	}

	public byte[] GetColorProfile()
	{
		return colorProfile;
	}

	public void SetColorProfile(byte[] value)
	{
		colorProfile = value;
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		WordCount(reader.ReadUInt32());
		GetLogColorSpace().ReadFields(reader);
		ByteSize(reader.ReadUInt32());
		SetDataSize(reader.ReadUInt32());
		// Only dataSize bounds the profile, and byteSize is stored unchecked. A short stream
		// yields a shorter array. A dataSize above int.MaxValue turns negative in the cast, and
		// ReadBytes then throws.
		SetColorProfile(reader.ReadBytes((int)GetDataSize()));
	}
}
