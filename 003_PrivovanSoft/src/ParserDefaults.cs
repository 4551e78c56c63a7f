/*
 * Holds static defaults for name, parser, resolver and kind, all reassignable by callers.
 */
using PrivovanSoft.Document;

internal static class ParserDefaults
{
	public static string DefaultName = ResourceKeys.o9;

	public static Binding DefaultParser = ColorDefaults.T;

	public static INode DefaultResolver = Catalog.g9;

	public static ElementKind3 DefaultKind = ElementKind3.Z;
}
