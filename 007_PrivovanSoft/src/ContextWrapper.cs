/// <summary>
/// Passes an ExtraChunkReader to the RecordHeader4 base constructor, with Create as a static
/// factory.
/// </summary>
internal sealed class ContextWrapper : RecordHeader4
{
	protected internal ContextWrapper(ExtraChunkReader reader) : base(reader)
	{
	}
	public static ContextWrapper Create(ExtraChunkReader reader)
	{
		return new ContextWrapper(reader);
	}
}
