/*
 * Reads an EMR_SETWINDOWORGEX record: the constructor creates an Int32PairRecord payload, which
 * SetPayload can replace, and ReadFromBinary has that payload read the stream.
 */
using System.IO;

/// <summary>
/// EMF record SetWindowOrgEx.
/// </summary>
[Record(y = RecordType.EMR_SETWINDOWORGEX, b = true)]
internal sealed class BinaryRecord5 : RecordBase5
{
	private Int32PairRecord payload;
	
	public BinaryRecord5()
	{
		SetPayload(new Int32PairRecord());
	}

	public Int32PairRecord GetPayload()
	{
		return payload;
	}

	public void SetPayload(Int32PairRecord value)
	{
		payload = value;
	}

	public override void ReadFromBinary(BinaryReader emfReader)
	{
		GetPayload().ReadFrom(emfReader);
	}
}
