/*
 * Loads thirteen strings from EmbeddedStrings when the class initializes, then answers exact,
 * case-sensitive membership tests against two fixed subsets of them.
 */
using System;
using System.Linq;

static class NameFilterLists
{
	public static readonly string TokenA
	  = EmbeddedStrings.GetString(-1352035500);
	public static readonly string TokenB
	  = EmbeddedStrings.GetString(-1352089029);
	public static readonly string TokenC
	  = EmbeddedStrings.GetString(-1352089041);
	public static readonly string TokenD
	  = EmbeddedStrings.GetString(-1352089051);
	public static readonly string TokenE
	  = EmbeddedStrings.GetString(-1352025426);
	public static readonly string TokenF
	  = EmbeddedStrings.GetString(-1352089006);
	public static readonly string TokenG
	  = EmbeddedStrings.GetString(-1352067890);
	public static readonly string TokenH
	  = EmbeddedStrings.GetString(-1352089017);
	public static readonly string TokenI
	  = EmbeddedStrings.GetString(-1352088964);
	public static readonly string TokenJ
	  = EmbeddedStrings.GetString(-1352088974);
	public static readonly string TokenK
	  = EmbeddedStrings.GetString(-1352088985);
	public static readonly string TokenL
	  = EmbeddedStrings.GetString(-1352088931);
	public static readonly string TokenM = EmbeddedStrings.GetString(-1352088946);

	/// <summary>
	/// The strict set is the basic set plus TokenG, so every basic token is also strict. TokenD,
	/// TokenE, TokenF, TokenJ, TokenK and TokenM belong to neither set.
	/// </summary>
	private static readonly string[] strictTokens = { TokenA, TokenB, TokenC, TokenG, TokenH, TokenI, TokenL };
	private static readonly string[] basicTokens = { TokenA, TokenB, TokenC, TokenH, TokenI, TokenL };

	/// <summary>
	/// StringComparer.Ordinal compares exact characters, so a value that differs only in case is
	/// rejected.
	/// </summary>
	public static bool IsStrictToken( string value )
	{
		return strictTokens.Contains( value, StringComparer.Ordinal );
	}

	public static bool IsBasicToken( string value )
	{
		return basicTokens.Contains( value, StringComparer.Ordinal );
	}
}
