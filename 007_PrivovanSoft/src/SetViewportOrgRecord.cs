using System.IO;

/// <summary>Represents an EMR_SETVIEWPORTORGEX record.</summary>
[RecordAttribute(Type = RecordType.EMR_SETVIEWPORTORGEX, HasPayload = true)]
internal sealed class SetViewportOrgRecord : RecordBase5
{
	/// <summary>
	/// Holds the origin payload that ReadFrom fills; the constructor installs an empty pair first,
	/// so reading never meets null.
	/// </summary>
	private Int32PairRecord origin;

	public SetViewportOrgRecord()
	{
		SetPayload(new Int32PairRecord());
	}

	/// <summary>Gets the x and y coordinates of the viewport origin.</summary>
	public Int32PairRecord GetPayload()
	{
		return origin;
	}

	/// <summary>Sets the x and y values of viewport origin.</summary>
	public void SetPayload(Int32PairRecord value)
	{
		origin = value;
	}

	/// <summary>Reads bytes from the input and applies them to this object.</summary>
	/// <param name="reader">The reader that supplies the bytes.</param>
	public override void ReadFrom(BinaryReader reader)
	{
		// The record header is handled elsewhere; only the coordinate pair is read here.
		GetPayload().ReadFrom(reader);
	}
}
