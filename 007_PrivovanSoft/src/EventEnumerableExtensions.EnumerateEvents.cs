/*
 * Lazily runs a GP scanner over the source, using s3.hzj when no transform is given and
 * registering the optional handler. It yields every result, including the final EndOfInput one.
 */
using System;
using System.Collections.Generic;

internal static partial class EventEnumerableExtensions
{
	internal static IEnumerable<SourceScanner> EnumerateEvents(this WE source, IStringTransform transform, EventHandler handler)
	{
		IStringTransform effectiveTransform = transform ?? s3.hzj;
		GP scanner = new GP(source, effectiveTransform);
		SourceScanner current = null;
		if (handler != null)
		{
			scanner.Z(handler);
		}
		do
		{
			current = scanner.jvb();
			yield return current;
		}
		while (current.GetKind() != KeyKind.EndOfInput);
	}
}
