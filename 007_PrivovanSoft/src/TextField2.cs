/*
 * Node holding an entry collection and optional path data, which is parsed from text on set and
 * rendered back to text on get. AttachNode takes another FrameNode's entries and path data.
 * WriteTo renders the entries and writes them together with the path text through the write
 * context.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class TextField2 : ObjectNode, FrameNode, ElementState, IWritable
{
    private readonly EntryCollection entries;

    private ISeriesBase pathData;

    internal TextField2(Context2 context)
    : base(context, (ElementKind4)8)
    {
        entries = new EntryCollection(this);
    }

    public string TextValue
    {
        get
        {
            // Without path data the text is null rather than empty.
            ISeriesBase data = this.pathData;
            if (data == null)
            {
                return null;
            }
            return DocumentTextExtensions.ToDocumentText((IWritable)data);
        }
        set
        {
            this.pathData = PathDataParser.ParsePathData(value);
        }
    }

    public ISeriesBase PathData
    {
        get
        {
            return this.pathData;
        }
    }

    ElementKind2 FrameNode.Context
    {
        get
        {
            return entries;
        }
    }

    public EntryCollection GetDocument()
    {
        return entries;
    }

    protected override void AttachNode(ElementState node)
    {
        // The cast throws if the node is not a FrameNode. Its entries are merged into this
        // collection, while its path data replaces the current value.
        FrameNode val = (FrameNode)node;
        this.entries.MergeEntries((IEnumerable<NodeBase2>)val.Context);
        this.pathData = val.PathData;
    }

    public override void WriteTo(TextWriter writer, WriteContext context)
    {
        string text = this.entries.RenderEntries(context);
        writer.Write(context.RAFgZ(this.TextValue, (string)null, text));
    }
}
