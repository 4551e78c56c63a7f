/*
 * Yields the option elements under aaeu in document order, counting both direct option children
 * and options directly inside an option group. Only one level of grouping is opened: a group
 * itself is never yielded, and any non-option node, at the top level or inside a group, is
 * skipped. Since enumeration is lazy, the result reflects the tree at the time it is iterated.
 */
using System.Collections;
using System.Collections.Generic;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;

internal sealed partial class OptionsCollection : IHtmlOptionsCollection
{
    public IEnumerable<IHtmlOptionElement> GetOptions()
    {
        using (var enumerator = aaeu.ChildNodes.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var node = enumerator.Current;
                // A group is not an option here, so only its option children are returned and the
                // group element is left out.
                if (node is IHtmlOptionsGroupElement group)
                {
                    using (var groupEnumerator = group.ChildNodes.GetEnumerator())
                    {
                        while (groupEnumerator.MoveNext())
                        {
                            var subOption = groupEnumerator.Current as IHtmlOptionElement;
                            if (subOption == null)
                                continue;

                            yield return subOption;
                        }
                    }
                }
                else
                {
                    var option = node as IHtmlOptionElement;
                    if (option == null)
                        continue;

                    yield return option;
                }
            }
        }
    }
}
