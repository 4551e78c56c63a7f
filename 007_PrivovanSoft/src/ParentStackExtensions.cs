/*
 * Only when item.U is non-null and StringUtil.Z accepts its u with KeyNames.hh does it push each
 * ElementNode along the u chain from item.u. The last ElementNode reached ends on top; otherwise
 * the stack is empty.
 */
using System.Collections.Generic;
internal static class ParentStackExtensions
{
    public static Stack<ElementNode> ToParentStack(this ILayoutItem item)
    {
        IMeasurable attr = item.U;
        Stack<ElementNode> stack = new Stack<ElementNode>();
        if (attr != null && StringUtil.Z(attr.u, KeyNames.hh))
        {
            ElementNode element = item.u as ElementNode;
            while (element != null)
            {
                stack.Push(element);
                element = (element.u as ElementNode);
            }
        }

        return stack;
    }
}
