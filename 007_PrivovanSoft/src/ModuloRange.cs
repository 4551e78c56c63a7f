/*
 * An indexed rule built with StringConstants.NthChild that tests an element's position among its
 * parent's children against GetIndex and GetOffset.
 */
using System;

internal sealed class ModuloRange : IndexedReference, IRule
{
    public ModuloRange(int step, int offset, IRule rule)
        : base(StringConstants.NthChild, step, offset, rule)
    {
    }

    /// <summary>
    /// Adds up ItemCount over the IMarkup children up to and including the element; other children
    /// are skipped. Each position the element spans is then tried, working backwards. For example,
    /// with GetIndex 2, GetOffset 1 and the third one-item child, distance 3 - 1 = 2 is divisible
    /// by 2 and has the same sign, so the result is true. An element without a parent gives false.
    /// When GetIndex is 0, only distance 0 matches, which is tested before any modulo.
    /// </summary>
    public bool IsReachable(IMeasurable element, IMeasurable root)
    {
        IMeasurable parent = ((CompletionOption)element).Parent;
        if (parent != null)
        {
            int direction = Math.Sign(GetIndex());
            int position = 0;
            for (int i = 0; i < ((CompletionOption)parent).Children.Length; i++)
            {
                IMarkup markup = ((CompletionOption)parent).Children[i] as IMarkup;
                if (markup != null)
                {
                    int span = markup.ItemCount;
                    position += span;
                    if ((object)markup == (object)element)
                    {
                        int distance = position - GetOffset();
                        for (int k = 0; k < span; k++, distance--)
                        {
                            if (distance == 0 || Math.Sign(distance) == direction && distance % GetIndex() == 0)
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                }
            }
        }
        return false;
    }
}
