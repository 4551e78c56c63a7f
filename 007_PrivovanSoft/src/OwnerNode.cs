/*
 * Yields items starting at kio and following gpv(), stopping at null or at the first link that is
 * not an rn.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed partial class OwnerNode
{
    internal IEnumerable<rn> LinkedItems()
    {
        for (rn item = this.kio; item != null; item = item.gpv() as rn)
        {
            yield return item;
        }
    }
}
