/*
 * Builds a comparer over every value of the BuiltInDocumentProperty enum, passing true, an empty
 * string and null to the base constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PrivovanSoft.Document;

internal sealed class BuiltInPropertyMap : EqualityComparerBase<BuiltInDocumentProperty, string>
{
	internal BuiltInPropertyMap()
		: base(true, (BuiltInDocumentProperty[])Enum.GetValues(typeof(BuiltInDocumentProperty)), string.Empty, null)
	{
	}
}
