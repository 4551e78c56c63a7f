/*
 * Record that owns an ordered list of child records, reading them until the stream ends and
 * writing them back one after another as its body. Both constructors set the low flag bits to 15,
 * and also set the high bits to 1 for kind 61441.
 */
using System.Collections;
using System.IO;

internal sealed class ContainerRecord2 : FlaggedRecord
{
	protected ArrayList children = new ArrayList();

	public ContainerRecord2(ErrorRecord error, RecordKind kind)
		: base(error, kind)
	{
		ApplyKind(kind);
		SetBytes(null);
	}

	public ContainerRecord2(ErrorRecord error, BinaryReader reader, RecordKind kind)
		: base(error, reader, kind)
	{
		ApplyKind(kind);
	}

	internal ArrayList Values()
	{
		return children;
	}

	public void Parent(FlaggedRecord child)
	{
		children.Add(child);
	}

	public override int ReadHeader(BinaryReader reader)
	{
		int result = base.ReadHeader(reader);
		// Every record left in the stream, up to its end, becomes a child.
		while (reader.BaseStream.Position < reader.BaseStream.Length)
		{
			FlaggedRecord record = RecordFactory2.ReadRecord(reader);
			Parent(record);
		}
		return result;
	}

	protected override byte[] BuildBody(ListGroup group)
	{
		BufferWriter writer = new BufferWriter();
		int offset;
		int length = (offset = 0);
		int level = group.Level();
		for (int i = 0; i < children.Count; i++)
		{
			// Each child is serialized with the group level set to the starting level plus the
			// bytes written so far plus 8.
			group.Level(level + offset + 8);
			byte[] array = (children[i] as FlaggedRecord).Serialize(group);
			writer.WriteBytesRange(array, offset, 0, array.Length);
			length = array.Length;
			offset += length;
		}
		return writer.ToByteArray();
	}

	private void ApplyKind(RecordKind kind)
	{
		SetLowBits(15);
		if (kind == (RecordKind)61441)
		{
			SetHighBits(1);
		}
	}
}
