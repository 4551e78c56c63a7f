/// <summary>
/// Its constructor casts the given context to RecordWriter and passes RecordCode.NotSupported to Z;
/// the cast throws if the context is not a RecordWriter.
/// </summary>
internal sealed class NotSupportedHandler : HandlerBase
{
public NotSupportedHandler(RecordContext context)
{
((RecordWriter)context).Z(RecordCode.NotSupported);
}
}
