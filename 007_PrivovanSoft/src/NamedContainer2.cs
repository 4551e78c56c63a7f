using System.Collections.Generic;
using System.IO;

/// <summary>
/// Comment control.
/// </summary>
internal sealed class NamedContainer2 : ObjectNode, ItemSource, ElementState, IWritable
{
    private readonly NodeRegistry registry;
    private string subject;
    private Context2 container;

    internal NamedContainer2(Context2 field) : base(field, ElementKind4.Comment)
    {
        registry = new NodeRegistry(((ElementFlags3)field).MxFgZ());
    }

    string ItemSource.Z => subject;

    /// <summary>
    /// Sets the subject of the control (optional).
    /// </summary>
    public void LookupResource(string value)
    {
        subject = value;
    }

    IMediaList ItemSource.u => registry;

    /// <summary>
    /// Gets the items of the control.
    /// </summary>
    public NodeRegistry GetDocument() => registry;

    Context2 ItemSource.C => container;

    /// <summary>
    /// Sets a reference to the container owning the comment.
    /// </summary>
    public void SetContainer(Context2 value)
    {
        container = value;
        // The owning container is told about this node only when it is not null.
        container?.exFgZ(((ObjectNode)this).OnFgZ());
    }

    protected override void AttachNode(ElementState value)
    {
        var source = (ItemSource)value;
        // Attaching copies the source's items, subject and container into this control.
        registry.Z((IEnumerable<TextItem2>)source.u);
        subject = source.Z;
        container = source.C;
    }

    public override void WriteTo(TextWriter writer, WriteContext preferences)
    {
        string tot = GetDocument().zxFgZ();
        // The separator is added only when there is item text, so an empty item list leaves no
        // trailing separator.
        string separator = string.IsNullOrEmpty(tot) ? string.Empty : EmbeddedStrings.GetString(-1352011435);
        string value = StringExtensions.NormalizeWithTable(this.subject) + separator + tot;

        writer.Write(preferences.RAFgZ(LookupKeys.SixthName, value));
    }
}
