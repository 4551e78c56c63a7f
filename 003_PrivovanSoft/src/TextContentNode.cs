/*
 * Text node whose content lives in an item collection built from the context's item source.
 * Reading and setting the text goes through that collection. CopyFrom replaces its items with
 * those of a source state, and WriteTo writes a span holding the text and an escaped name.
 */
using System.IO;

internal sealed class TextContentNode : NodeBase, ITextSource, ITextNode, INamedNode, ICopySource, ITextWritable
{
    private readonly ItemCollection3 _items;

    internal TextContentNode(ElementContext context)
        : base(context, ElementKind4.Text)
    {
        // The cast assumes the context is a ContentTree; any other context throws
        // InvalidCastException.
        _items = new ItemCollection3(((ContentTree)context).GetItemSource());
    }

    public string Text()
    {
        return _items.Count();
    }

    public void SetText(string value)
    {
        _items.Text(value);
    }

    IItemList ITextSource.Items
    {
        get
        {
            return _items;
        }
    }

    public ItemCollection3 Content()
    {
        return _items;
    }

    protected override void CopyFrom(ICopySource source)
    {
        base.CopyFrom(source);
        // The base class copies its state first. The source must be a TextNodeState or the cast
        // throws.
        TextNodeState state = (TextNodeState)source;
        _items.SetItems(state.Items);
    }

    public override void WriteTo(TextWriter writer, TextOutputContext context)
    {
        // Only the name is escaped here. The text goes to FormatElement as it is.
        string name = context.Escape(GetName());
        writer.Write(context.FormatElement(CssNames.Span, Text(), name));
    }
}
