/// <summary>
/// Read-only defaults: a name, one alias, a target node and no display flags. The resolver runs
/// AnyValueMatcher, then PrefixedStringRule limited to 1 through 65535.
/// </summary>
internal static class ResourceDefaults2
{
    public static readonly string DefaultName = StringTable.nh;
    public static readonly string[] DefaultAliases = new string[] { StringTable.Qh };
    public static readonly IResolver DefaultPolicy = RuleSets.Sequence(new IResolver[] { RuleSets.AnyValueMatcher, QueryExtensions.WithLimits(RuleSets.PrefixedStringRule, 1, 65535, null) });
    public static readonly INode DefaultTarget = PropertyDefaults.PropertyDefault125;
    public static readonly DisplayMode2 DefaultFlags = DisplayMode2.None;
}
