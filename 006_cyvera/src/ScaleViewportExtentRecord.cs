/*
 * Holds the four signed 32-bit scale factors of an EMR_SCALEVIEWPORTEXTEX record. ReadFrom fills
 * them from a BinaryReader through the setters, and the getters return them unchanged.
 */
using System.IO;

[Record(y = MetafileRecordType.EMR_SCALEVIEWPORTEXTEX, U = 24u)]
internal sealed class ScaleViewportExtentRecord : MetafileRecord
{
	private int xNumerator;

	private int xDenominator;

	private int yNumerator;

	private int yDenominator;

	public ScaleViewportExtentRecord()
	{
	}

	public int GetXNumerator()
	{
		return this.xNumerator;
	}

	public void SetXNumerator(int value)
	{
		this.xNumerator = value;
	}

	public int GetXDenominator()
	{
		return this.xDenominator;
	}

	public void SetXDenominator(int value)
	{
		this.xDenominator = value;
	}

	public int GetYNumerator()
	{
		return this.yNumerator;
	}

	public void SetYNumerator(int value)
	{
		this.yNumerator = value;
	}

	public int GetYDenominator()
	{
		return this.yDenominator;
	}

	public void SetYDenominator(int value)
	{
		this.yDenominator = value;
	}

	/// <summary>
	/// Reads exactly 16 bytes as little-endian Int32 values in the order x numerator, x
	/// denominator, y numerator, y denominator, so the stream must be positioned at that data. A
	/// stream that ends early throws EndOfStreamException, and any fields read before that point
	/// keep their new values. Values, zero denominators included, are stored as read.
	/// </summary>
	public override void ReadFrom(BinaryReader reader)
	{
		this.SetXNumerator(reader.ReadInt32());
		this.SetXDenominator(reader.ReadInt32());
		this.SetYNumerator(reader.ReadInt32());
		this.SetYDenominator(reader.ReadInt32());
	}
}
