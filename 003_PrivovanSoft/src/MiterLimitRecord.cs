/*
 * An EMF set-miter-limit record whose field reading stores one 32-bit value read from the stream.
 */
using System.IO;

[EmfRecordAttribute(y = EmfRecordType.EMR_SETMITERLIMIT, U = 12u)]
internal sealed class MiterLimitRecord : EmfRecordBase
{
	private uint wordCount;

	public new uint WordCount()
	{
		return wordCount;
	}

	public new void WordCount(uint value)
	{
		wordCount = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		WordCount(reader.ReadUInt32());
	}
}
