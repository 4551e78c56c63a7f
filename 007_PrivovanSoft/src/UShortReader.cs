/*
 * Binary blob whose definition is looked up by name in PacketRegistry.
 */
using System.IO;

internal sealed class UShortReader : BinaryBlob
{
	public UShortReader(int size, BinaryReader reader, BiffRecord record, Binding2 binding) : base(UShortReader.Definition, size, reader)
	{
	}

	public UShortReader(object[] values) : base(UShortReader.Definition)
	{
		this.SetValues(values);
	}

	protected override int MatchArguments(object[] values, object[] arguments, int count)
	{
		// Returns the first value, which must be a boxed ushort; any other boxed type throws
		// InvalidCastException.
		return (ushort)values[0];
	}

	private static ErrorRecord Definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351986148));
}
