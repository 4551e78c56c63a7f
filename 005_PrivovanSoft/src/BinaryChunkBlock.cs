/*
 * Produces a record payload from one of two sources: bytes the base already holds, or the added
 * chunks joined once and then cached. GetLength and WritePayload choose the source in the same
 * way, so the reported length matches what is written.
 */
using System.Collections;
using System.IO;

internal sealed class BinaryChunkBlock : Record
{
	private static oG recordType = Zu.Z(StringDecoder.Z(-1320919460));

	private byte[] data;

	private ArrayList chunks = new ArrayList();

	/// <summary>
	/// The reading constructor passes only the type, offset and reader to the base; parent and
	/// context are ignored.
	/// </summary>
	public BinaryChunkBlock(int offset, BinaryReader reader, IRecord parent, Bb context)
		: base(recordType, offset, reader)
	{
	}

	public BinaryChunkBlock()
		: base(recordType)
	{
		base.Z((byte[])null);
	}

	public void AddChunk(wK chunk)
	{
		chunks.Add(chunk);
	}

	protected override int ResolveIndex(object[] first, object[] second, int index)
	{
		return index;
	}

	protected override int GetLength()
	{
		if (((IRecord)this).SJFgZ() == null)
		{
			BuildData();
			return this.data.Length;
		}
		return ((IRecord)this).SJFgZ().Length;
	}

	protected override void WritePayload(BinaryWriter writer)
	{
		if (((IRecord)this).SJFgZ() != null)
		{
			writer.Write(((IRecord)this).SJFgZ());
			return;
		}
		BuildData();
		writer.Write(data);
	}

	private void BuildData()
	{
		// The data is built at most once, so chunks must be added before the first GetLength or
		// WritePayload call that reaches this method.
		if (this.data == null)
		{
			FX fX = new FX();
			int num = 0;
			foreach (object item in chunks)
			{
				byte[] array = ((wK)item).wKFgZ();
				// Each chunk is passed at the running offset: chunks of 3 and 5 bytes go in at
				// offsets 0 and 3.
				fX.Z(array, num);
				num += array.Length;
			}
			data = fX.Z();
		}
	}
}
