/*
 * Builds a lookup from every BuiltInDocumentProperty value, taken from Enum.GetValues, passing
 * string.Empty to the base table.
 */
using System;
using PrivovanSoft.Document;

internal sealed class BuiltInPropertyLookup : LookupTable<BuiltInDocumentProperty, string>
{
	internal BuiltInPropertyLookup()
		: base(true, (BuiltInDocumentProperty[])Enum.GetValues(typeof(BuiltInDocumentProperty)), string.Empty)
	{
	}
}
