/*
 * Declares the EMF widen-path record; its Read takes nothing from the stream.
 */
using System.IO;

[Record(y = EmfRecordType.EMR_WIDENPATH, U = 8u)]
internal sealed class WidenPathRecord : MetafileRecord {
    public WidenPathRecord() {
    }

    // MS-EMF 2.3.3.2 EMR_WIDENPATH Record
    // http://msdn.microsoft.com/en-us/library/dd145125(v=office.12).aspx
    public override void Read(BinaryReader reader) {
    }

}
