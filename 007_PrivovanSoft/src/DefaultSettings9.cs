/// <summary>
/// Shared default values: a name, a one-item name array, a resolver, a node and display level 8.
/// Only DefaultMode can be reassigned.
/// </summary>
internal static class DefaultSettings9
{
    public static readonly string DefaultName = StringTable.Lh;

    public static readonly string[] DefaultNames = new string[]
    {
        StringTable.Sh
    };

    public static readonly IResolver DefaultStyle = RuleSets.NodeRuleBN;

    public static INode DefaultMode = PropertyDefaults.PropertyDefault129;

    public static readonly DisplayMode2 DefaultLevel = (DisplayMode2)8;
}
