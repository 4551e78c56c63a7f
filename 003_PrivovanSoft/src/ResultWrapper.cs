/// <summary>
/// A ByteReader whose static Create passes the IndexTranslator on to the base constructor.
/// </summary>
internal sealed class ResultWrapper : ByteReader
{
	protected internal ResultWrapper(IndexTranslator translator)
		: base(translator)
	{
	}

	public static ResultWrapper Create(IndexTranslator translator)
	{
		return new ResultWrapper(translator);
	}
}
