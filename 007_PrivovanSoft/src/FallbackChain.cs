/*
 * Holds a name and four optional ResourceLoader slots. It picks one slot from two preference flags
 * and enumerates only the slots that are set, in slot order.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed partial class FallbackChain : IEnumerable<ResourceLoader>
{
    public FallbackChain(string name)
    {
        this.name = name;
    }

    public string GetName() => name;

    public ResourceLoader GetFirstItem() => firstItem;

    public void SetFirstItem(ResourceLoader item) => firstItem = item;

    public ResourceLoader GetSecondItem() => secondItem;

    public void SetSecondItem(ResourceLoader item) => secondItem = item;

    public ResourceLoader GetThirdItem() => thirdItem;

    public void SetThirdItem(ResourceLoader item) => thirdItem = item;

    public ResourceLoader GetFourthItem() => fourthItem;

    public void SetFourthItem(ResourceLoader item) => fourthItem = item;

    /// <summary>
    /// The fourth slot wins only when both flags are set, then the second, then the third, and the
    /// first is the fallback. A preferred slot that is null is skipped. For example, with both
    /// flags true, fourth null and second set, the second slot is returned. The first slot is
    /// returned even when it is null.
    /// </summary>
    public ResourceLoader SelectItem(bool preferSecond, bool preferThird)
    {
        if (preferSecond && preferThird && GetFourthItem() != null)
            return GetFourthItem();
        
        if (preferSecond && GetSecondItem() != null)
            return GetSecondItem();
        
        if (preferThird && GetThirdItem() != null)
            return GetThirdItem();
        
        return GetFirstItem();
    }

    /// <summary>
    /// Yields first through fourth, skipping nulls, so a chain with no slots set yields nothing.
    /// </summary>
    IEnumerator<ResourceLoader> IEnumerable<ResourceLoader>.GetEnumerator()
    {
        if (GetFirstItem() != null)
            yield return GetFirstItem();

        if (GetSecondItem() != null)
            yield return GetSecondItem();

        if (GetThirdItem() != null)
            yield return GetThirdItem();

        if (GetFourthItem() != null)
            yield return GetFourthItem();
    }

    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<ResourceLoader>)this).GetEnumerator();
}
