/// <summary>
/// Publicly reassignable static defaults for font name, fallback font names, brush, pen and display
/// mode, taken from other tables.
/// </summary>
static class DefaultSettings30
{
    public static string DefaultFontName = StringTable.MA;

    public static string[] DefaultFontNames = new string[] { StringTable.xA, StringTable.CA, StringTable.Q };
    public static IResolver DefaultBrush = RuleSets.NodeRuleB;
    public static INode DefaultPen = PropertyDefaults.PropertyDefault038;
    public static DisplayMode2 DefaultMode = DisplayMode2.HQuarter;
}
