/// <summary>
/// Holds static stream defaults (a key, a one-element key list, a layout resolver, a filter node
/// and a display mode) shared by all callers.
/// </summary>
internal static class StreamDefaults
{

	
	public static string DefaultKey;

	
	public static readonly string[] DefaultKeys = new string[1] { StringTable.JA };

	
	public static IResolver DefaultLayout = RuleSets.NodeRuleBN;

	
	public static INode DefaultFilter = PropertyDefaults.PropertyDefault131;

	
	public static DisplayMode2 DefaultDepth;

	static StreamDefaults()
	{
		DefaultKey = StringTable.KA;
		DefaultDepth = (DisplayMode2)8;
	}
}
