/*
 * Extension tests on a holder's Owner kind: IsEither checks membership in two kinds, while
 * IsNeither and IsNoneOfThree check absence from two or three. Each reads Owner once.
 */
using System.Runtime.CompilerServices;

internal static class StateComparisonExtensions
{
	public static bool IsEither(this Holder holder, SymbolKind first, SymbolKind second)
	{
		SymbolKind kind = holder.Owner();
		return kind == first || kind == second;
	}

	public static bool IsNeither(this Holder holder, SymbolKind first, SymbolKind second)
	{
		SymbolKind kind = holder.Owner();
		return kind != first && kind != second;
	}

	public static bool IsNoneOfThree(this Holder holder, SymbolKind first, SymbolKind second, SymbolKind third)
	{
		SymbolKind kind = holder.Owner();
		return kind != first && kind != second && kind != third;
	}
}
