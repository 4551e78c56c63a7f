/// <summary>
/// An EMR_SETROP2 metafile record that reads its raster-operation mode into a field with a getter
/// and setter.
/// </summary>
[RecordAttribute(y = EmfRecordType.EMR_SETROP2, U = 12u)]
internal sealed class SetRop2Record : MetafileRecord
{
	private Rop2Mode mode;

	public SetRop2Record()
	{
	}

	public Rop2Mode GetRop2Mode()
	{
		return mode;
	}

	public void SetRop2Mode(Rop2Mode value)
	{
		mode = value;
	}

	public override void ReadFrom(System.IO.BinaryReader reader)
	{
		// The unchecked cast keeps numbers outside Rop2Mode's named values.
		SetRop2Mode((Rop2Mode)reader.ReadUInt32());
	}
}
