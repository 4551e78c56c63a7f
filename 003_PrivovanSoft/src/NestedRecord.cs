using System.IO;
using System.Text;

/// <summary>
/// The META_CREATEREGION record defines a region.
/// </summary>
[RecordAttribute2(Type = MetaRecordType.META_CREATEREGION, Is16Bit = true)]
internal sealed class NestedRecord : RecordBase
{
    private ContentRecord content;
    /// <summary>
    /// An optional structure that defines a region.
    /// </summary>
    public ContentRecord GetContent()
    {
        return this.content;
    }

    /// <summary>
    /// An optional structure that defines a region.
    /// </summary>
    public void SetContent(ContentRecord? value)
    {
        this.content = value!;
    }

    #region ReadRecord / WriteRecord

    public override void ReadRecord(BinaryReader reader)
    {
        base.ReadRecord(reader);
        this.SetContent(new ContentRecord());
        this.GetContent().ReadFrom(reader);
    }

    public override void WriteRecord(BinaryWriter writer)
    {
        // length = record size + parameter size
        this.SetSize((uint)(6 + ((Describable)this.GetContent()).GetVersion()));
        base.WriteRecord(writer);
        BinaryWriterExtensions.WriteTo<ContentRecord>(writer, this.GetContent());
    }

    #endregion

    #region DescribeRecord

    protected override void DescribeRecord(StringBuilder builder)
    {
        base.DescribeRecord(builder);
        builder.AppendLine("__________META_CREATEREGION__________");
        this.GetContent().AppendDescription(builder);
    }

    #endregion
}
