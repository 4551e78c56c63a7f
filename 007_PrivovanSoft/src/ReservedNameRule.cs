/*
 * Configures a NamedValueCollection with a fixed kind, a lookup key and a set of reserved names
 * that are compared case-insensitively.
 */
using System;
using System.Collections.Generic;

internal sealed class ReservedNameRule : NamedValueCollection
{
	internal ReservedNameRule(Context2 context) : base(context, (ElementKind4)15, LookupKeys.FifthName, ReservedNames)
	{
	}

	private static readonly HashSet<string> ReservedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
	{
		StringTable.d9,
		StringTable.O9,
		StringTable.Yg,
		StringTable.I9,
		StringTable.p9,
		StringTable.qh,
		StringTable.Lg,
		StringTable.lg,
		StringTable.og,
		StringTable.ZB,
		StringTable.uB
	};

	/// <summary>
	/// Does nothing, so this rule attaches no node state.
	/// </summary>
	protected override void AttachNode(ElementState state)
	{
	}
}
