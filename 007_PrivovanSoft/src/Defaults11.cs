/// <summary>
/// Default title, labels, resolver, selector and kind for this style.
/// </summary>
static class Defaults11
{
    public static string Title = StringTable.tA;
    public static string[] Labels = new string[]
{
            StringTable.xA,
            StringTable.o,
            StringTable.Q
};
    public static IResolver Category = RuleSets.NodeRuleB;
    public static INode Selector = PropertyDefaults.PropertyDefault035;
    public static DisplayMode2 Kind = (DisplayMode2)0;
}
