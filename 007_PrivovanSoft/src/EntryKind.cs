/// <summary>
/// Twenty-five public string values, each fetched from EmbeddedStrings by a fixed integer key when
/// the class is first initialized. After that they are read-only, so every use sees the same string
/// instance for the life of the process.
/// </summary>
static class EntryKind
{
	/// <summary>
	/// The keys are neither in numeric order nor tied to the field numbering. Changing a key
	/// changes the text this field holds.
	/// </summary>
	public static readonly string lookupKey01 = EmbeddedStrings.GetString(-1352014447);

	public static readonly string lookupKey02 = EmbeddedStrings.GetString(-1352015407);

	public static readonly string lookupKey03 = EmbeddedStrings.GetString(-1352068051);

	public static readonly string lookupKey04 = EmbeddedStrings.GetString(-1352068002);

	public static readonly string lookupKey05 = EmbeddedStrings.GetString(-1352009886);

	public static readonly string lookupKey06 = EmbeddedStrings.GetString(-1352068012);

	public static readonly string lookupKey07 = EmbeddedStrings.GetString(-1352068024);

	public static readonly string lookupKey08 = EmbeddedStrings.GetString(-1352030225);

	public static readonly string lookupKey09 = EmbeddedStrings.GetString(-1352067973);

	public static readonly string lookupKey10 = EmbeddedStrings.GetString(-1352067996);

	public static readonly string lookupKey11 = EmbeddedStrings.GetString(-1352067941);

	public static readonly string lookupKey12 = EmbeddedStrings.GetString(-1352067953);

	public static readonly string lookupKey13 = EmbeddedStrings.GetString(-1352035905);

	public static readonly string lookupKey14 = EmbeddedStrings.GetString(-1352067966);

	public static readonly string lookupKey15 = EmbeddedStrings.GetString(-1352067913);

	public static readonly string lookupKey16 = EmbeddedStrings.GetString(-1352011963);

	public static readonly string lookupKey17 = EmbeddedStrings.GetString(-1352067925);

	public static readonly string lookupKey18 = EmbeddedStrings.GetString(-1352067878);

	public static readonly string lookupKey19 = EmbeddedStrings.GetString(-1352067890);

	public static readonly string lookupKey20 = EmbeddedStrings.GetString(-1352028576);

	public static readonly string lookupKey21 = EmbeddedStrings.GetString(-1352018731);

	public static readonly string lookupKey22 = EmbeddedStrings.GetString(-1352028449);

	public static readonly string lookupKey23 = EmbeddedStrings.GetString(-1352034607);

	public static readonly string lookupKey24 = EmbeddedStrings.GetString(-1352067899);

	/// <summary>
	/// Static readonly initializers run in textual order, so GetString is called 25 times from
	/// lookupKey01 down to this field.
	/// </summary>
	public static readonly string lookupKey25 = EmbeddedStrings.GetString(-1352067857);
}
