/*
 * Reads nothing for the record tagged EMR_SAVEDC, whose body carries no fields.
 */
using System.IO;

[Record(y = RecordType.EMR_SAVEDC, b = true)]
internal sealed class SaveDcRecord : RecordBase5
{
	public override void ReadBody(BinaryReader reader)
	{
	}
}
