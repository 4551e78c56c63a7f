/*
 * Binary record holding Major, Minor and a list of SegmentNode records. While no raw bytes are
 * set, its length is 16 bytes plus 4 per record; otherwise it is the byte array length.
 */
using System.Collections;
using System.IO;

internal sealed class RecordSerializer : BinaryBlob
{
	public int Major = -1;

	public int Minor = -1;

	public ArrayList Records = new ArrayList();

	private static ErrorRecord recordType = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985971));

	public RecordSerializer(int id, BinaryReader reader, BiffRecord parent, Binding2 binding)
		: base(recordType, id, reader)
	{
	}

	public RecordSerializer()
		: base(recordType)
	{
		SetBytes((byte[])null);
	}

	protected override int MatchArguments(object[] values, object[] arguments, int count)
	{
		// This gives the number of 4-byte entries after the first 16 bytes; for example, 24 bytes
		// give 2.
		return (Description() - 16) / 4;
	}

	protected override int Description()
	{
		if (Bytes() == null)
		{
			return 16 + Records.Count * 4;
		}
		return Bytes().Length;
	}

	protected override void ThrowIfMissing()
	{
		// Major, Minor and each record's brl are packed as uint values; the default -1 becomes
		// 4294967295.
		object[] obj = new object[Records.Count];
		for (int i = 0; i < Records.Count; i++)
		{
			SegmentNode segment = (SegmentNode)Records[i];
			obj[i] = (uint)segment.brl;
		}
		UpdateValues(new object[3]
		{
			(uint)Major,
			(uint)Minor,
			obj
		});
	}
}
