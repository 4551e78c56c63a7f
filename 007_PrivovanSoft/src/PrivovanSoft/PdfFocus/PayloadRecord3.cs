/*
 * Wraps an optional ListPayload as a record whose id and name come from a registry entry found
 * once per type. The reading constructor parses a payload only when length is positive and uses
 * none of its other arguments. With no payload, the size is 0 and nothing is written.
 */
using System.IO;


internal sealed class PayloadRecord3 : BiffRecord
{
	public ListPayload Payload;

	private static ErrorRecord recordInfo = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1352031670));

	public PayloadRecord3(int length, BinaryReader reader, BiffRecord parent, Binding2 binding)
	{
		if (length > 0)
		{
			Payload = new ListPayload(reader);
		}
	}

	public PayloadRecord3(ListPayload payload)
	{
		Payload = payload;
	}

	internal override int RecordId()
	{
		return recordInfo.Start;
	}

	protected override int ComputeSize()
	{
		if (Payload != null)
		{
			return Payload.GetSize();
		}
		return 0;
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		if (Payload != null)
		{
			Payload.WriteTo(writer);
		}
	}

	public override string Name()
	{
		return recordInfo.Name;
	}

	public override string Description()
	{
		// A null payload leaves only the fixed prefix.
		return EmbeddedStrings.GetString(-1351985681) + Payload;
	}
}
