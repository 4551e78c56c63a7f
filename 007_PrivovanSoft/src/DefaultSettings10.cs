/// <summary>
/// Holds the default font name, font name list, style resolver, color node and display mode in
/// readonly static fields, each set once when the class is initialized.
/// </summary>
internal static class DefaultSettings10
{
	public static readonly string DefaultFontName = StringTable.Jh;

	public static readonly string[] DefaultFontNames = new string[1] { StringTable.Qh };

	public static readonly IResolver DefaultStyle = RuleSets.NodeRuleCY;

	public static readonly INode DefaultColor = PropertyDefaults.PropertyDefault123; 

	public static readonly DisplayMode2 DefaultMode = default;
}
