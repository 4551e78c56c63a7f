/*
 * Binding that turns a string picked from a character cursor into a name node.
 */
using System;

internal sealed class ValueSelectorRule : Binding
{
    private readonly Func<CharCursor, string> selector;

    public ValueSelectorRule(Func<CharCursor, string> selector)
    {
        this.selector = selector;
    }

    public INode Evaluate(CharCursor cursor)
    {
        string text = this.selector(cursor);
        // Only null means no match; an empty string still yields a node.
        if (text != null)
        {
            INode node = new NameNode(text);
            return node;
        }

        return null;
    }
}
