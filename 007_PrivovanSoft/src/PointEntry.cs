/*
 * A record holding two signed 16-bit values, read from the stream as the first value and then the
 * second, four bytes in total.
 */
using System.IO;

[OptionAttribute(Priority = 4)]
internal sealed class PointEntry : RecordBase2
{
	private short firstValue;

	private short secondValue;

	public PointEntry()
	{
	}

	public short FirstValue()
	{
		return this.firstValue;
	}

	public void FirstValue(short value)
	{
		this.firstValue = value;
	}

	public short SecondValue()
	{
		return this.secondValue;
	}

	public void SecondValue(short value)
	{
		this.secondValue = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		this.FirstValue(reader.ReadInt16());
		this.SecondValue(reader.ReadInt16());
	}
}
