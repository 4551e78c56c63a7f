/*
 * Reads one extended clip-region select record from a binary stream. The record is tagged with the
 * EMR_EXTSELECTCLIPRGN type. It has a 32-bit length, a 32-bit value read as ResourceHeader, and a
 * SectionRecord body. The body is read only when the length is nonzero.
 */
using System.IO;

[Record(y = RecordType.EMR_EXTSELECTCLIPRGN, b = true)]
internal sealed class ComplexRecord : RecordBase5
{
	private uint length;

	private ResourceHeader header;

	private SectionRecord body;

	/// <summary>
	/// A body is created here, so ReadFrom can call GetBody() without a null check unless
	/// SetBody(null) was called.
	/// </summary>
	public ComplexRecord()
	{
		SetBody(new SectionRecord());
	}

	public uint Length()
	{
		return length;
	}

	public void Length(uint value)
	{
		length = value;
	}

	public ResourceHeader GetHeader()
	{
		return header;
	}

	public void SetHeader(ResourceHeader value)
	{
		header = value;
	}

	public SectionRecord GetBody()
	{
		return body;
	}

	public void SetBody(SectionRecord value)
	{
		body = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		Length(reader.ReadUInt32());
		SetHeader((ResourceHeader)reader.ReadUInt32());
		// With a length of zero the body keeps its current contents and no further bytes are
		// consumed.
		if (Length() > 0u)
		{
			GetBody().ReadFrom(reader);
		}
	}
}
