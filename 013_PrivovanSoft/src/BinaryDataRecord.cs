/// <summary>
/// Record whose payload is a YV content object behind a 36-byte header holding a type-code byte,
/// the payload length at offset 20, the value 1 at offset 24 and zero padding. ReadFrom keeps only
/// the type code from the header before parsing content, and SerializeContent writes the same
/// layout back.
/// </summary>
internal sealed class BinaryDataRecord : ProtectionOptions
{
	private byte typeCode;

	private static RecordInfo recordInfo;

	private YV content;

	static BinaryDataRecord()
	{
		recordInfo = RecordRegistry.FindByName(StringTable.Z(401783151));
	}

	public BinaryDataRecord()
		: base(recordInfo, (SV)61447)
	{
		base.Z((byte[])null);
	}

	public BinaryDataRecord(System.IO.BinaryReader reader, ushort instance)
		: base(recordInfo, reader, (SV)61447)
	{
		base.C = instance;
	}

	public sV GetKind()
	{
		return (sV)u();
	}

	public void SetKind(sV kind)
	{
		u((int)kind);
	}

	public YV GetContent()
	{
		return content;
	}

	public void SetContent(YV value)
	{
		content = value;
	}

	public void SetTypeCode(byte value)
	{
		typeCode = value;
	}

	public override int ReadFrom(System.IO.BinaryReader reader)
	{
		int num = base.ReadFrom(reader);
		// A base result of 36 means only the 36 header bytes are skipped, and content keeps its
		// previous value.
		if (num == 36)
		{
			reader.ReadBytes(36);
			return num;
		}
		typeCode = reader.ReadByte();
		reader.ReadBytes(19);
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadBytes(4);
		reader.ReadUInt16();
		reader.ReadUInt16();
		content = new YV();
		content.WVFgZ(reader);
		return num;
	}

	protected override byte[] SerializeContent(RV context)
	{
		EJ writer = new EJ();
		byte[] array = GetContent().WVFgZ(context);
		// The payload is built first so that kdc() reflects it, and kind 5 then becomes 6.
		if (u() == 5 && GetContent().kdc())
		{
			u(6);
		}
		writer.Z(typeCode, 0);
		byte zero = 0;
		for (int i = 0; i < 19; i++)
		{
			writer.Z(zero, 1 + i);
		}
		writer.Z((uint)array.Length, 20);
		writer.Z(1u, 24);
		for (int j = 0; j < 8; j++)
		{
			writer.Z(zero, 28 + j);
		}
		// The payload starts at offset 36, right after the header, so its length at offset 20
		// tells a reader how far it runs.
		writer.Z(array, 36, 0, array.Length);
		return writer.Z();
	}
}
