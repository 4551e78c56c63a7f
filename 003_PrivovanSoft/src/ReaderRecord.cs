/// <summary>
/// EMR_SETBRUSHORGEX record whose field parsing is handed entirely to a BlockRecord payload, which
/// the constructor creates and WordCount exposes.
/// </summary>
[EmfRecordAttribute(y = EmfRecordType.EMR_SETBRUSHORGEX, U = 16)]
internal sealed class ReaderRecord : EmfRecordBase
{
	public new BlockRecord WordCount()
	{
		return this.payload;
	}

	public void SetPayload(BlockRecord payload)
	{
		this.payload = payload;
	}

	public ReaderRecord()
	{
		this.SetPayload(new BlockRecord());
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		this.WordCount().jWFgZ(reader);
	}

	private BlockRecord payload;
}
