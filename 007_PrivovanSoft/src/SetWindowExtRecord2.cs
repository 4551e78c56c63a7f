/*
 * Reads a set-window-extent record by passing its whole body to one BodyRecord, which the
 * constructor creates so that ReadFrom has an object to fill.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_SETWINDOWEXTEX, b = true)]
internal sealed class SetWindowExtRecord2 : RecordBase5
{
	public SetWindowExtRecord2()
	{
		this.Record(new BodyRecord());
	}

	public BodyRecord Record()
	{
		return this.record;
	}

	public void Record(BodyRecord value)
	{
		this.record = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		this.Record().ReadFrom(reader);
	}

	private BodyRecord record;
}
