/*
 * Keeps a fixed array snapshot of the Bn sequence, with bounds-checked index access, lookup by Z
 * value and a count.
 */
using System.Linq;
using System.Collections.Generic;

internal sealed class BnCollection : on
{
    private readonly Bn[] items;

    public BnCollection(IEnumerable<Bn> source)
    {
        items = source.ToArray();
    }

    public Bn this[int index]
    {
        get
        {
            // Out-of-range indexes, negative ones included, return null instead of throwing.
            if (index < 0 || index >= items.Length)
                return null;

            return items[index];
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Bn FindByName(string name)
    {
        return items.FirstOrDefault(item => item.Z == name);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Length()
    {
        return items.Length;
    }
}
