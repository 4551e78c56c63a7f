/*
 * Registers a record for the META_SAVEDC type whose body reading consumes nothing.
 */
using System.IO;

[RecordAttribute2(y = MetaRecordType.META_SAVEDC, U = 2u)]
internal sealed class NoOpRecord2 : RecordBase
{
	public override void ReadBody(BinaryReader reader)
	{
	}
}
