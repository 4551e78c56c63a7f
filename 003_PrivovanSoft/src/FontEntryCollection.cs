/*
 * Flattens a tree of entries lazily and depth first, keeping order. Direct IFontEntry children are
 * yielded as they are met, and any other child is treated as a nested collection whose entries are
 * yielded in its place.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed partial class FontEntryCollection : FontNodeBase, IList<IFontEntry>, ICollection<IFontEntry>, IEnumerable<IFontEntry>, IEnumerable
{
    private IEnumerable<IFontEntry> GetEntries(bool countVisible)
    {
        // Counting happens only at the top call, when asked and ChartContext.xxl() is nonzero;
        // both branches yield the same entries.
        if (countVisible && ChartContext.xxl() != 0)
        {
            int count = 0;
            foreach (FontNodeBase node in thw().xwb(false))
            {
                IFontEntry entry = node as IFontEntry;
                if (entry != null)
                {
                    // Only entries whose kind is not Unspecified add to count.
                    if (PropertyAccess.mfh((ChartNode)entry).pqd().ampy() != NodeKind2.Unspecified)
                    {
                        count++;
                        if (count > int.MaxValue)
                            throw new CountOverflowError();
                    }
                    yield return entry;
                }
                else
                {
                    // A child that is not an IFontEntry must be a FontEntryCollection, or this
                    // cast throws; nested calls pass false, so they never count on their own.
                    foreach (IFontEntry nested in ((FontEntryCollection)node).GetEntries(false))
                    {
                        if (PropertyAccess.mfh((ChartNode)nested).pqd().ampy() != NodeKind2.Unspecified)
                        {
                            count++;
                            if (count > int.MaxValue)
                                throw new CountOverflowError();
                        }
                        yield return nested;
                    }
                }
            }
        }
        else
        {
            foreach (FontNodeBase node in thw().xwb(false))
            {
                IFontEntry entry = node as IFontEntry;
                if (entry != null)
                {
                    yield return entry;
                }
                else
                {
                    foreach (IFontEntry nested in ((FontEntryCollection)node).GetEntries(false))
                        yield return nested;
                }
            }
        }
    }
}
