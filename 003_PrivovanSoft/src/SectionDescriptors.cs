/// <summary>
/// Two static holders of default values. Each pairs resource-key strings, a ColorDefaults binding,
/// a Catalog node and an ElementKind3 cast from a number. Assignments to these mutable fields are
/// shared process-wide.
/// </summary>
internal static class DefaultSettings3
{
	public static string DefaultLabel=ResourceKeys.v9;
	public static Binding DefaultStyle=ColorDefaults.x;
	public static INode DefaultFormat=Catalog.q9;
	public static ElementKind3 DefaultKind=(ElementKind3)1;
}

internal static class AlternateSettings
{
	public static string DefaultCaption=ResourceKeys.pA;
	public static string[] DefaultNames=new[] {ResourceKeys.xA,ResourceKeys.CA,ResourceKeys.dA};
	public static Binding DefaultMode=ColorDefaults.equ;
	public static INode DefaultPriority=Catalog.r;
	public static ElementKind3 DefaultCode=(ElementKind3)12;
}
