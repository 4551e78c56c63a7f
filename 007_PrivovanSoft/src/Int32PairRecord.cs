/*
 * Reads a record of two little-endian signed 32-bit integers, first then second, and stores each
 * through its setter.
 */
using System.IO;

[Option(Priority = 8)]
internal sealed class Int32PairRecord : RecordBase2
{
	private int firstValue;
	private int secondValue;

	public Int32PairRecord()
	{
	}

	public int FirstValue()
	{
		return firstValue;
	}

	public void FirstValue(int value)
	{
		firstValue = value;
	}

	public int SecondValue()
	{
		return secondValue;
	}

	public void SecondValue(int value)
	{
		secondValue = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		FirstValue(reader.ReadInt32());
		SecondValue(reader.ReadInt32());
	}
}
