/*
 * Returns the given element as a one-item sequence, or an empty sequence when it is null.
 */
using System.Collections.Generic;
using AngleSharp.Dom;

internal abstract class SingleElementHolder
{
    public IEnumerable<IElement> GetElements(IElement element)
    {
        if (element != null)
            yield return element;
    }
}
