/*
 * Holds an arc-to record made of a bounds header followed by a start point and an end point. The
 * constructor fills each part with an empty instance, and ReadFields then populates those same
 * instances from a binary stream.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_ARCTO, b = true)]
internal sealed class ArcToRecord : RecordBase5
{
	private BoundsRecord2 header;

	private Int32PairRecord startPoint;

	private Int32PairRecord endPoint;

	public ArcToRecord()
	{
		SetHeader(new BoundsRecord2());
		SetStartPoint(new Int32PairRecord());
		SetEndPoint(new Int32PairRecord());
	}

	public BoundsRecord2 GetHeader()
	{
		return header;
	}

	public void SetHeader(BoundsRecord2 value)
	{
		header = value;
	}

	public Int32PairRecord GetStartPoint()
	{
		return startPoint;
	}

	public void SetStartPoint(Int32PairRecord value)
	{
		startPoint = value;
	}

	public Int32PairRecord GetEndPoint()
	{
		return endPoint;
	}

	public void SetEndPoint(Int32PairRecord value)
	{
		endPoint = value;
	}

	/// <summary>
	/// Each part reads itself from the shared reader, so the header, start and end must keep this
	/// order to stay aligned with the stream layout.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		GetHeader().ReadFrom(reader);
		GetStartPoint().ReadFrom(reader);
		GetEndPoint().ReadFrom(reader);
	}
}
