/*
 * Wraps one item as a sequence: empty for null, otherwise one element.
 */
using System.Collections.Generic;

internal abstract class ItemProvider
{
    internal static IEnumerable<IFontItem> AsSequence(IFontItem item)
    {
        if (item == null)
            yield break;
        yield return item;
    }
}
