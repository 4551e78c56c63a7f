using System.IO;

/// <summary>Represents an EMR_ABORTPATH record.</summary>
[RecordAttribute(Type = RecordType.EMR_ABORTPATH, Size = 8u)]
internal sealed class AbortPathRecord : RecordBase5
{
	/// <summary>Construction.</summary>
	public AbortPathRecord()
	{
	}

	/// <summary>Reads bytes from the input and applies them to this object.</summary>
	/// <param name="reader">The reader that supplies the bytes.</param>
	public override void ReadFrom(BinaryReader reader)
	{
	}
}
