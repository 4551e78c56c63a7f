/*
 * A versioned record holding two 16-bit values, major then minor. Read and Write handle them in
 * that same order through BinaryReader and BinaryWriter, and AppendDescription adds them as two
 * labelled lines after the base description.
 */
using System.IO;
using System.Text;

[Processing(Priority = 4)]
internal sealed class ShortPairRecord : VersionedRecord
{
	private short major;
	private short minor;

	public ShortPairRecord()
	{
	}

	public short Major()
	{
		return major;
	}

	public void Major(short value)
	{
		major = value;
	}

	public short Minor()
	{
		return minor;
	}

	public void Minor(short value)
	{
		minor = value;
	}

	public override void Read(BinaryReader reader)
	{
		Major(reader.ReadInt16());
		Minor(reader.ReadInt16());
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(Major());
		writer.Write(Minor());
	}

	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787945) + Major().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787958) + Minor().ToString());
	}
}
