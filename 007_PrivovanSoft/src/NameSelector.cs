/// <summary>
/// Wraps a single name and returns it both as one StringKey child and as text combined with Prefix
/// through StringUtil.mol.
/// </summary>
internal sealed class NameSelector : IAxisLike, INode
{
	private readonly string name;

	public string Prefix { get { return CharSets.e; } }

	public INode[] Children
	{
		get
		{
			return new INode[]
			{
				new StringKey(name)
			};
		}
	}

	public NameSelector(string name)
	{
		this.name = name;
	}

	public string GetName()
	{
		return this.name;
	}

	public string Text
	{
		get
		{
			return StringUtil.mol(this.Prefix, this.name);
		}
	}
}
