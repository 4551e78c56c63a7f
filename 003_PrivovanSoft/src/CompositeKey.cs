/// <summary>
/// Combines the keys of two nodes into one string key; two special ordered pairs map to fixed keys
/// and identical keys are collapsed to one.
/// </summary>
internal sealed class CompositeKey : ShorthandBase, INode
{
	private readonly INode first;
	
	private readonly INode second;
	
	public CompositeKey(INode first, INode second) : base()
	{
		this.first = first;
		this.second = second;
	}
	
	public INode FirstKey()
	{
		return this.first;
	}
	
	public INode SecondKey()
	{
		return this.second;
	}
	
	public string Key
	{
		get
		{
			string text = this.first.Key;
			string text2 = this.second.Key;
			if (Convert2.u(text, FlagOptions.xA) && Convert2.u(text2, FlagOptions.dA))
			{
				return FlagOptions.EA;
			}
			if (Convert2.u(text2, FlagOptions.xA) && Convert2.u(text, FlagOptions.dA))
			{
				return FlagOptions.vA;
			}
			// Checked after the special pairs; for example, two keys with the same text return
			// that text once instead of joining it with itself.
			if (text == text2)
			{
				return text;
			}
			return text + StringTable.Z(-1806754316) + text2;
		}
	}
}
