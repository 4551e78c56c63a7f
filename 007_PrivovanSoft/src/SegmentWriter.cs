/// <summary>
/// Filter holding a file collection for an input element; WriteItems adds one builder entry per
/// file under the element's name and type.
/// </summary>
internal sealed class SegmentWriter : FilterBase
{
    // Fields
    private readonly EntryCollection4 items;
    // Constructors
    public SegmentWriter(IInputElement element, string name) : base(element, name, true)
    {
        items = new EntryCollection4();
    }

    // Methods
    public EntryCollection4 GetItems()
    {
        return items;
    }

    public override void WriteItems(PayloadBuilder builder)
    {
        // An empty collection still produces one entry with a null file, so the element always
        // appears in the payload.
        if (items.Count() == 0)
        {
            builder.AddEntry(GetElement().Name, (IFile)null, GetElement().Type);
        }
        else
        {
            foreach (IFile file in items)
            {
                builder.AddEntry(GetElement().Name, file, GetElement().Type);
            }
        }
    }
}
#nullable restore
