/*
 * A compact record type tagged for META_CREATEPATTERNBRUSH. It carries an owning BoundsRecord3 and
 * a raw byte payload, both set after construction through paired getter and setter methods.
 */
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_CREATEPATTERNBRUSH, IsCompact = true)]
internal sealed class PayloadRecord2 : BinaryRecord6
{
    #region Public Methods

    public PayloadRecord2()
    {
    }

    private BoundsRecord3 owner;
    private byte[] data;

    public BoundsRecord3 Owner() => this.owner;

    public void Owner(BoundsRecord3 owner) => this.owner = owner;

    public byte[] Data() => this.data;

    public void Data(byte[] data) => this.data = data;

    /// <summary>
    /// Writes the base description, then the owner's, then a line with the payload bytes. Owner
    /// must be set before this runs.
    /// </summary>
    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        this.Owner().AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351794288) + EmfRecordFactory.DescribeBytes(this.Data()));
    }

    #endregion Public Methods
}
