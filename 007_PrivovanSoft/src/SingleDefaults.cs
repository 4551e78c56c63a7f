/// <summary>
/// Default metadata for a single-valued property: a name, one alias, a converter grouping
/// NodeRuleF, a default value and display mode None.
/// </summary>
internal static class SingleDefaults {
   public static string Name = StringTable.t;
   public static string[] Aliases = new string[1] { StringTable.b };
   public static IResolver Converter = QueryExtensions.AsGroup(RuleSets.NodeRuleF);
   public static INode DefaultValue = PropertyDefaults.PropertyDefault053;
   public static DisplayMode2 DefaultKind = DisplayMode2.None;
}
