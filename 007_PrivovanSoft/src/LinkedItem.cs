/*
 * Record wrapping an optional list payload. The payload is read only when the declared size is
 * positive. With no payload the record reports a data size of 0 and writes nothing. Its id and
 * name come from a registry entry that is looked up by name once.
 */
#nullable disable

internal sealed class LinkedItem : BiffRecord
{
	public LinkedItem(int size, System.IO.BinaryReader reader, BiffRecord parent, Binding2 binding)
	{
		if (size > 0)
		{
			this.Payload = new ListPayload(reader);
		}
	}

	public LinkedItem(ListPayload payload)
	{
		this.Payload = payload;
	}

	public ListPayload Payload;

	internal override int RecordId => LinkedItem.Entry.Start;

	protected override int DataSize
	{
		get
		{
			if (this.Payload == null)
			{
				return 0;
			}
			return this.Payload.GetSize();
		}
	}

	protected override void WriteData(System.IO.BinaryWriter writer)
	{
		if (this.Payload != null)
		{
			this.Payload.WriteTo(writer);
		}
	}

	public override string RecordName => LinkedItem.Entry.Name;

	public override string Description
	{
		get
		{
			// With a null payload the description is just the prefix.
			return EmbeddedStrings.GetString(-1351982874) + this.Payload?.ToString();
		}
	}

	private static ErrorRecord Entry = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1352031655));
}
