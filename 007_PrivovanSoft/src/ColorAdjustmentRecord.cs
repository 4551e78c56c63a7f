/*
 * An EMR_SETCOLORADJUSTMENT record whose body is a single MetricsHeader, created in the
 * constructor and filled from the reader by ReadBody.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_SETCOLORADJUSTMENT, U = 32u)]
sealed class ColorAdjustmentRecord : RecordBase5
{
    private MetricsHeader data;

    public ColorAdjustmentRecord()
    {
        this.SetData(new MetricsHeader());
    }

    public MetricsHeader GetData()
    {
        return this.data;
    }

    public void SetData(MetricsHeader value)
    {
        this.data = value;
    }

    public override void ReadBody(BinaryReader reader)
    {
        this.GetData().ReadFrom(reader);
    }
}
