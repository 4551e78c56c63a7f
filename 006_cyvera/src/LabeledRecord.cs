/// <summary>
/// Record type that passes its context and description to ObjectRecord, using DefaultNames.FA when
/// no name is given, with kind 2.
/// </summary>
internal sealed class LabeledRecord : ObjectRecord, IRecordSource, IRecordPayload, ISizeable, INamedEntry, IValueHolder, IRecordTarget, IRecordLayout, IRecordWriter, IRecordReader, IRecordIdentity
{
	public LabeledRecord(ObjectContext context, string name = null, string description = null) : base(context, name ?? DefaultNames.FA, description, (ObjectKind)2)
	{
	}
}
