/*
 * Record carrying one ushort: SetValue stores it and ThrowIfMissing pushes it into UpdateValues;
 * the reading constructor ignores its record and binding arguments.
 */
using System.IO;

internal sealed class ShortValueRecord : BinaryBlob
{
	private ushort value;

	private static ErrorRecord Descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351983155));

	public ShortValueRecord(int length, BinaryReader reader, BiffRecord record, Binding2 binding)
		: base(Descriptor, length, reader)
	{
	}

	public ShortValueRecord()
		: base(Descriptor)
	{
		SetBytes(null);
	}

	public void SetValue(ushort value)
	{
		this.value = value;
	}

	protected override void ThrowIfMissing()
	{
		UpdateValues(new object[] { value });
	}
}
