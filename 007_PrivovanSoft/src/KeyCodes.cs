/// <summary>
/// Holds fourteen read-only strings that are resolved once from EmbeddedStrings and then shared by
/// any code that reads them.
/// </summary>
internal static class KeyCodes
{

	
	public static readonly string EncodedName01;

	
	public static readonly string EncodedName02;

	
	public static readonly string EncodedName03;

	
	public static readonly string EncodedName04;

	
	public static readonly string EncodedName05;

	
	public static readonly string EncodedName06;

	
	public static readonly string EncodedName07;

	
	public static readonly string EncodedName08;

	
	public static readonly string EncodedName09;

	
	public static readonly string EncodedName10;

	
	public static readonly string EncodedName11;

	
	public static readonly string EncodedName12;

	
	public static readonly string EncodedName13;

	
	public static readonly string EncodedName14;

	/// <summary>
	/// The static constructor runs once, before the first access to any field, and fills each field
	/// through EmbeddedStrings.GetString with a fixed integer key. Because the fields are readonly,
	/// no later code can replace them. An exception thrown inside GetString here would surface as a
	/// TypeInitializationException on first use of the type.
	/// </summary>
	static KeyCodes()
	{
		EncodedName01 = EmbeddedStrings.GetString(-1352010006);
		EncodedName02 = EmbeddedStrings.GetString(-1352010014);
		EncodedName03 = EmbeddedStrings.GetString(-1352011493);
		EncodedName04 = EmbeddedStrings.GetString(-1352011504);
		EncodedName05 = EmbeddedStrings.GetString(-1352011511);
		EncodedName06 = EmbeddedStrings.GetString(-1352011458);
		EncodedName07 = EmbeddedStrings.GetString(-1352011465);
		EncodedName08 = EmbeddedStrings.GetString(-1352011476);
		EncodedName09 = EmbeddedStrings.GetString(-1352011483);
		EncodedName10 = EmbeddedStrings.GetString(-1352011427);
		EncodedName11 = EmbeddedStrings.GetString(-1352011435);
		EncodedName12 = EmbeddedStrings.GetString(-1352011443);
		EncodedName13 = EmbeddedStrings.GetString(-1352011453);
		EncodedName14 = EmbeddedStrings.GetString(-1352011397);
	}
}
