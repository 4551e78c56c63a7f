/// <summary>
/// Defaults for AlternateSettingName: parsed as a time, mode Inherited.
/// </summary>
internal static class AlternateSettings4
{
	public static string AlternateName = StringTable.AlternateSettingName;

	public static IResolver AlternateParser = RuleSets.TimeRule;

	public static INode AlternateResult = PropertyDefaults.PropertyDefault191;

	public static DisplayMode2 AlternateMode = DisplayMode2.Inherited;
}
