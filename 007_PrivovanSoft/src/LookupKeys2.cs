/// <summary>
/// Ten string keys, each resolved once during type initialization through EmbeddedStrings.GetString
/// with a fixed integer identifier. Callers read these fields rather than calling the lookup
/// themselves, so each key's text depends entirely on what that lookup returns.
/// </summary>
internal static class LookupKeys2
{
	public static readonly string LookupKey01 = EmbeddedStrings.GetString(-1352021686);

	public static readonly string LookupKey02 = EmbeddedStrings.GetString(-1352021633);

	public static readonly string LookupKey03 = EmbeddedStrings.GetString(-1352021645);

	public static readonly string LookupKey04 = EmbeddedStrings.GetString(-1352021659);

	public static readonly string LookupKey05 = EmbeddedStrings.GetString(-1352021611);

	public static readonly string LookupKey06 = EmbeddedStrings.GetString(-1352021630);

	public static readonly string LookupKey07 = EmbeddedStrings.GetString(-1352021583);

	public static readonly string LookupKey08 = EmbeddedStrings.GetString(-1352021539);

	public static readonly string LookupKey09 = EmbeddedStrings.GetString(-1352009242);

	public static readonly string LookupKey10 = EmbeddedStrings.GetString(-1352021561);
}
