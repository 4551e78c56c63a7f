/// <summary>
/// Text holder that keeps a flag, returned by Owner, defaulting to false.
/// </summary>
internal sealed class TextLabel : Holder
{
	private readonly bool flag;

	public TextLabel(string text, bool flag = false)
		: base(SymbolKind.Text, text)
	{
		this.flag = flag;
	}

	public bool Owner()
	{
		return flag;
	}
}
