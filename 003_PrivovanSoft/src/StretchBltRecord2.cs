using System.IO;

/// <summary>
/// Represents META_SETSTRETCHBLTMODE record object.
/// </summary>
[RecordAttribute2(y = MetaRecordType.META_SETSTRETCHBLTMODE, b = true)]
internal sealed class StretchBltRecord2 : RecordBase
{
	private StretchMode mode;

	/// <summary>
	/// Gets or sets stretching mode.
	/// </summary>
	public StretchMode GetRecordType()
	{
		return mode;
	}

	/// <summary>
	/// Changes default value of stretching mode.
	/// </summary>
	public void SetRecordType(StretchMode value)
	{
		mode = value;
	}

	/// <summary>
	/// The mode is a 16-bit value; records over 8 carry an extra 16-bit word that is read and
	/// dropped to keep the stream aligned.
	/// </summary>
	public override void ReadRecord(BinaryReader reader)
	{
		SetRecordType((StretchMode)reader.ReadUInt16());
		if (u() > 8u)
		{
			reader.ReadUInt16();
		}
	}
}
