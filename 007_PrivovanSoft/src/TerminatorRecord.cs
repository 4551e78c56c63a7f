/// <summary>
/// Record with no content, tagged by its attribute as META_EOF with options 3.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_EOF, Options = 3U)]
internal sealed class TerminatorRecord : BinaryRecord6
{
	public TerminatorRecord()
	{
	}
}
