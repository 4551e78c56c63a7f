/// <summary>
/// Immutable pairing of a real name with an optional alias; the one-argument constructor leaves the
/// alias null.
/// </summary>
internal sealed class NameAlias
{
	private readonly string aliasName;

	private readonly string realName;

	public NameAlias(string realName)
	{
		this.realName = realName;
	}

	public NameAlias(string realName, string aliasName)
	{
		this.realName = realName;
		this.aliasName = aliasName;
	}

	internal string GetAliasName()
	{
		return aliasName;
	}

	public string GetRealName()
	{
		return realName;
	}
}
