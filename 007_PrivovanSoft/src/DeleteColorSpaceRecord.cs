/*
 * Reads the payload of a delete-color-space record as one little-endian unsigned 32-bit handle.
 */
using System.IO;

[Record(Type = RecordType.EMR_DELETECOLORSPACE, Size = 12u)]
internal sealed class DeleteColorSpaceRecord : RecordBase5
{
	private uint colorSpaceHandle;

	public uint ColorSpaceHandle
	{
		get
		{
			return colorSpaceHandle;
		}
		set
		{
			colorSpaceHandle = value;
		}
	}

	public override void ReadPayload(BinaryReader reader)
	{
		ColorSpaceHandle = reader.ReadUInt32();
	}
}
