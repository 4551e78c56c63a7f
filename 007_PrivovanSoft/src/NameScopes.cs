/// <summary>
/// Holds nine read-only key strings. Each is looked up from EmbeddedStrings by its own number once,
/// during static initialization, so every use reads the same string instance.
/// </summary>
internal static class NameScopes
{
	public static readonly string KeyOne = EmbeddedStrings.GetString(-1352029959);

	public static readonly string KeyTwo = EmbeddedStrings.GetString(-1352029420);

	public static readonly string KeyThree = EmbeddedStrings.GetString(-1352029392);

	public static readonly string KeyFour = EmbeddedStrings.GetString(-1352029361);

	public static readonly string KeyFive = EmbeddedStrings.GetString(-1352029342);

	public static readonly string KeySix = EmbeddedStrings.GetString(-1352029309);

	public static readonly string KeySeven = EmbeddedStrings.GetString(-1352029224);

	public static readonly string KeyEight = EmbeddedStrings.GetString(-1352029236);

	public static readonly string KeyNine = EmbeddedStrings.GetString(-1352029248);
}
