/// <summary>
/// Groups the settings for one property: its name, a single alias, the RuleSets.ScaleRule resolver,
/// a default INode value and the Animatable kind.
/// </summary>
internal static class AlternateSettings3
{
    public static string AlternateName = StringTable.AlternatePropertyName;
    public static string[] AlternateNames = new string[] { StringTable.AlternateAlias };
    public static IResolver AlternateMode = RuleSets.ScaleRule;
    public static INode AlternateStyle = PropertyDefaults.PropertyDefault093;
    public static DisplayMode2 AlternateKind = DisplayMode2.Animatable;
}
