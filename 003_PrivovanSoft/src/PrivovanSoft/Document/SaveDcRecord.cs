/*
 * Marks an EMR_SAVEDC record; ReadFields consumes no bytes, so the record has no fields of its
 * own.
 */
using System.IO;
using PrivovanSoft.Document;

namespace PrivovanSoft.Document
{
	[EmfRecordAttribute(y = EmfRecordType.EMR_SAVEDC, b = true)]
	internal sealed class SaveDcRecord : EmfRecordBase
	{
		public SaveDcRecord()
		{
		}

		public override void ReadFields(BinaryReader reader)
		{
		}
	}
}
