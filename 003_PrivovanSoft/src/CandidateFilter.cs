/*
 * Lazily yields, in source order, each fragment from tnr().aghx() for which the first check is
 * true and the second is false.
 */
using System.Collections.Generic;

internal sealed partial class CandidateFilter : IFontSource, IFontRenderable, IFontMetrics, IFontItem, IEntry, IFontLayout, IChangeNotifier, IFontKerning, IFontSubset, IComposite, IFontNameTable
{
    internal IEnumerable<Fragment> GetCandidates()
    {
        foreach (Fragment fragment in tnr().aghx())
        {
            if (fragment.__n988122d24d1eab5dfeb8cf05() && !fragment.__n7e642391dd8ccfebdee286d5())
                yield return fragment;
        }
    }
}
