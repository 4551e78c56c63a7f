/// <summary>
/// Holds twenty-seven read-only strings, each fetched once from EmbeddedStrings when the class is
/// first used. The fields differ only in the identifier passed to GetString, so changing a value
/// means changing its identifier. Every read of a field returns the same instance for the life of
/// the program.
/// </summary>
internal static class StringConstants2
{
	// Fields
	public static readonly string   Text01             = EmbeddedStrings.GetString(-1352021778);
	public static readonly string   Text02             = EmbeddedStrings.GetString(-1352021788);
	public static readonly string   Text03             = EmbeddedStrings.GetString(-1352021219);
	public static readonly string   Text04             = EmbeddedStrings.GetString(-1352021230);
	public static readonly string   Text05             = EmbeddedStrings.GetString(-1352021238);
	public static readonly string   Text06             = EmbeddedStrings.GetString(-1352021247);
	public static readonly string   Text07             = EmbeddedStrings.GetString(-1352021193);
	public static readonly string   Text08             = EmbeddedStrings.GetString(-1352021206);
	public static readonly string   Text09             = EmbeddedStrings.GetString(-1352021216);
	public static readonly string   Text10             = EmbeddedStrings.GetString(-1352021159);
	public static readonly string   Text11             = EmbeddedStrings.GetString(-1352021170);
	public static readonly string   Text12             = EmbeddedStrings.GetString(-1352021177);
	public static readonly string   Text13             = EmbeddedStrings.GetString(-1352021124);
	public static readonly string   Text14             = EmbeddedStrings.GetString(-1352021131);
	public static readonly string   Text15             = EmbeddedStrings.GetString(-1352021142);
	public static readonly string   Text16             = EmbeddedStrings.GetString(-1352021149);
	public static readonly string   Text17             = EmbeddedStrings.GetString(-1352021096);
	public static readonly string   Text18             = EmbeddedStrings.GetString(-1352021103);
	public static readonly string   Text19             = EmbeddedStrings.GetString(-1352021116);
	public static readonly string   Text20             = EmbeddedStrings.GetString(-1352021061);
	public static readonly string   Text21             = EmbeddedStrings.GetString(-1352021071);
	public static readonly string   Text22             = EmbeddedStrings.GetString(-1352021084);
	public static readonly string   Text23             = EmbeddedStrings.GetString(-1352021029);
	public static readonly string   Text24             = EmbeddedStrings.GetString(-1352021040);
	public static readonly string   Text25             = EmbeddedStrings.GetString(-1352021050);
	public static readonly string   Text26             = EmbeddedStrings.GetString(-1352020993);
	public static readonly string   Text27             = EmbeddedStrings.GetString(-1352019626);
}
#nullable restore
