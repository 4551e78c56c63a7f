using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed partial class ResourceStrings
{
	private static ResourceManager resourceManager;

	private static CultureInfo culture;

	internal ResourceStrings()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (resourceManager == null)
		{
			resourceManager = new ResourceManager(EmbeddedStrings.GetString(-1351786525), typeof(ResourceStrings).Assembly);
		}
		return resourceManager;
	}

	internal static CultureInfo GetCulture()
	{
		return culture;
	}

	internal static void SetCulture(CultureInfo cultureInfo)
	{
		culture = cultureInfo;
	}

	internal static string GetDefaultText()
	{
		return GetResourceManager().GetString(EmbeddedStrings.GetString(-1351787002), culture);
	}
}
