/// <summary>
/// Static defaults: a label resource key, a converter binding, a style node and the Inherited
/// precedence.
/// </summary>
internal static class DefaultOptions3
{
	public static string DefaultLabel = ResourceKeys.p9;

	public static Binding DefaultConverter = ColorDefaults.oA;

	public static INode DefaultStyle = Catalog.nA;

	public static ElementKind3 DefaultPrecedence = ElementKind3.Inherited;
}
