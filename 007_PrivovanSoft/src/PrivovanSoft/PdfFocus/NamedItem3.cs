
/// <summary>
/// Holds a name and an optional scope and precomputes a full name of scope, separator and name.
/// When the scope is empty or StringUtil.Z matches it against a fixed string, the full name is the
/// bare name. GetScopedName uses another separator and checks only for an empty scope.
/// </summary>
internal abstract class NamedItem3
{
	private readonly string name;

	private readonly string scope;

	private readonly string fullName;

	public NamedItem3(string name, string scope)
	{
		this.name = name;
		this.scope = scope;
		if (!string.IsNullOrEmpty(scope) && !StringUtil.Z(scope, EmbeddedStrings.GetString(-1352013781)))
		{
			fullName = scope + EmbeddedStrings.GetString(-1352013753) + name;
		}
		else
		{
			fullName = name;
		}
	}

	public PackedVector4 Kind()
	{
		return PackedVector4.UnitZ;
	}

	protected string GetScopedName()
	{
		if (string.IsNullOrEmpty(scope))
		{
			return name;
		}
		return scope + EmbeddedStrings.GetString(-1352011483) + name;
	}

	protected string GetFullName()
	{
		return fullName;
	}
}
