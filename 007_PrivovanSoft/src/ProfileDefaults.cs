/// <summary>
/// Public, writable static defaults shared by every caller; assigning one changes it for all later
/// readers.
/// </summary>
internal static class ProfileDefaults
{
	public static string DefaultTitle = StringTable.o;

	public static string[] DefaultTitles = new string[1] { StringTable.xA };

	public static DisplayMode2 DefaultMode = DisplayMode2.x;

	public static IResolver DefaultSchema = RuleSets.ThreeWayMatch(PropertyDefaults.PropertyDefault031, PropertyDefaults.PropertyDefault035, PropertyDefaults.PropertyDefault039);

	/// <summary>
	/// Starts null, so readers of the default profile must handle its absence.
	/// </summary>
	public static INode DefaultProfile = null;

	public static string[] DefaultKeys = new string[3] { StringTable.kA, StringTable.tA, StringTable.yA };
}
