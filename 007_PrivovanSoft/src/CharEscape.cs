/*
 * Turns a byte into one descriptive text, built once in the constructor: two formatted forms of
 * the value, its octal digits and a readable form of the byte as a character, joined by embedded
 * string pieces.
 */
using System;

internal readonly struct CharEscape
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string text;

	public CharEscape(byte value)
	{
		// Bits 6-7, 3-5 and 0-2 each give one octal digit, so the octal part always has three
		// digits: 10 yields "012" and 255 yields "377".
		text = value.ToString(EmbeddedStrings.GetString(-1351765092)) + EmbeddedStrings.GetString(-1351765099) + value.ToString(EmbeddedStrings.GetString(-1352086205)) + EmbeddedStrings.GetString(-1351765109) + Convert.ToString((value >> 6) & 7, 8) + Convert.ToString((value >> 3) & 7, 8) + Convert.ToString(value & 7, 8) + EmbeddedStrings.GetString(-1351947097) + Describe((char)value) + EmbeddedStrings.GetString(-1351881717);
	}

	/// <summary>
	/// Codes below space that have no named case, and 0x9C, get a prefix plus their code number
	/// formatted; any other character is returned as itself.
	/// </summary>
	private static string Describe(char value)
	{
		return value switch
		{
			'\0' => EmbeddedStrings.GetString(-1351765119), 
			'\u0007' => EmbeddedStrings.GetString(-1351765066), 
			'\b' => EmbeddedStrings.GetString(-1351971810), 
			'\f' => EmbeddedStrings.GetString(-1351967173), 
			'\n' => EmbeddedStrings.GetString(-1351971351), 
			'\r' => EmbeddedStrings.GetString(-1351971344), 
			'\t' => EmbeddedStrings.GetString(-1351960420), 
			'\v' => EmbeddedStrings.GetString(-1351765073), 
			_ => (value < ' ' || value == '\u009c') ? (EmbeddedStrings.GetString(-1351765084) + ((int)value).ToString(EmbeddedStrings.GetString(-1351765027))) : value.ToString(), 
		};
	}
}
