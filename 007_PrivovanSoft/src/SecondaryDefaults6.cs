static class SecondaryDefaults6
{
	public static string SecondaryName = StringTable.B9;
	/// <summary>
	/// Defaults used for the secondary entry.
	/// </summary>
	public static IResolver SecondaryRule = RuleSets.TimeRule;
	public static INode SecondaryAction = PropertyDefaults.PropertyDefault189;
	public static DisplayMode2 SecondaryMode = DisplayMode2.lpu;
}
