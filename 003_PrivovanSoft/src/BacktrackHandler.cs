/// <summary>
/// Overrides the Tm hooks to update an ArchiveReader: passing its read buffer at offset 0 to Z,
/// recording headerSize before jqz, and deriving entryCount and headerSize from position.
/// </summary>
internal sealed class BacktrackHandler : Tm
{
	private ArchiveReader reader;

	public BacktrackHandler(ArchiveReader reader)
	{
		this.reader = reader;
	}

	public override void TmFgZ()
	{
		Z(reader.readBuffer, 0);
	}

	public override bool TmFgZ()
	{
		reader.headerSize = reader.position;
		reader.jqz();
		Z(reader.readBuffer, 0);
		return true;
	}

	public override void TmFgu()
	{
		reader.entryCount = reader.position - Z();
		reader.headerSize = reader.position - Z();
	}
}
