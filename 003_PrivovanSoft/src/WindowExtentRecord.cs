/// <summary>
/// An enhanced-metafile window-extent record whose only data is a PairRecord, created up front and
/// filled in place.
/// </summary>
[EmfRecordAttribute(y = EmfRecordType.EMR_SETWINDOWEXTEX, b = true)]
internal sealed class WindowExtentRecord : EmfRecordBase
{
	private PairRecord extent;

	public WindowExtentRecord()
	{
		Extent(new PairRecord());
	}

	/// <summary>
	/// Returns the extent pair; it hides the base WordCount member.
	/// </summary>
	public new PairRecord WordCount()
	{
		return extent;
	}

	public void Extent(PairRecord value)
	{
		extent = value;
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		WordCount().ReadFields(reader);
	}
}
