/// <summary>
/// Holds the alternate key, resolver, default node and block display mode as mutable static fields.
/// </summary>
internal static class AlternateDefaults2
{
    public static string AlternateName = StringTable.AlternateKey;

    public static IResolver AlternateHandler = RuleSets.TimeRule;

    public static INode AlternateValue = PropertyDefaults.PropertyDefault192;

    public static DisplayMode2 AlternateMode = DisplayMode2.Block;
}
