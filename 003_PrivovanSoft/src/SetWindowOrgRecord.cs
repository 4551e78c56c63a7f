/*
 * Holds one origin block, allocated by the constructor so that ReadFields can fill it in place
 * through WordCount().
 */
using System.IO;

[EmfRecord(Type = EmfRecordType.EMR_SETWINDOWORGEX, HasBounds = true)]
internal sealed class SetWindowOrgRecord : EmfRecordBase
{
	private BlockRecord origin;

	public SetWindowOrgRecord()
	{
		Origin(new BlockRecord());
	}

	public BlockRecord WordCount()
	{
		return origin;
	}

	public void Origin(BlockRecord value)
	{
		origin = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		WordCount().Read(reader);
	}
}
