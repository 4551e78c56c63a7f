/// <summary>
/// Pairs two keys; CombinedKey joins the first key's CombinedKey, a fixed separator and the
/// second's, so nested pairs build longer chains.
/// </summary>
internal sealed class KeyPair : KeyBase, IKey
{
	private readonly IKey first;

	private readonly IKey second;

	public KeyPair(IKey first, IKey second)
	{
		this.first = first;
		this.second = second;
	}

	public IKey First()
	{
		return this.first;
	}

	public IKey Second()
	{
		return this.second;
	}

	public string CombinedKey
	{
		get
		{
			return this.first.CombinedKey + StringTable.Z(401680219) + this.second.CombinedKey;
		}
	}
}
