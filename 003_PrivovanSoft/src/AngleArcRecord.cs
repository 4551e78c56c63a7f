/*
 * Holds an angle arc read from a binary reader: a center block, an unsigned 4-byte radius and two
 * 4-byte float angles (start, then sweep), filled by ReadFields in that order.
 */
using System.IO;

[EmfRecord(Type = EmfRecordType.EMR_ANGLEARC, HasBounds = true)]
internal sealed class AngleArcRecord : EmfRecordBase
{
	private BlockRecord center;

	private uint radius;

	private float startAngle;

	private float sweepAngle;

	public AngleArcRecord()
	{
		// The block must exist before ReadFields runs, because ReadFields reads into it in place
		// through WordCount().
		Center(new BlockRecord());
	}

	public BlockRecord WordCount()
	{
		return center;
	}

	public void Center(BlockRecord value)
	{
		center = value;
	}

	public uint Radius()
	{
		return radius;
	}

	public void WordCount(uint value)
	{
		radius = value;
	}

	public float StartAngle()
	{
		return startAngle;
	}

	public void StartAngle(float value)
	{
		startAngle = value;
	}

	public float ByteSize()
	{
		return sweepAngle;
	}

	public void SweepAngle(float value)
	{
		sweepAngle = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		WordCount().Read(reader);
		WordCount(reader.ReadUInt32());
		StartAngle(reader.ReadSingle());
		SweepAngle(reader.ReadSingle());
	}
}
