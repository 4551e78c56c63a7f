/*
 * Lazily enumerates resource streams under an embedded name, passes each name to Ws.Z, and yields
 * only the non-null FontFace results.
 */
using System.Collections.Generic;

internal static partial class PackageLocator
{
	public static IEnumerable<FontFace> GetPrimaryEntries()
	{
		foreach (string culture in PrivovanSoft.Common.ResourceUtils.EnumerateResourceStreams(EmbeddedStrings.GetString(-1351746166)))
		{
			FontFace cultureInformation = Ws.Z(culture);
			if (cultureInformation != null)
			{
				yield return cultureInformation;
			}
		}
	}
}
