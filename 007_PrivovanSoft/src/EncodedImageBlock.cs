/*
 * Image record whose bytes are read after a fixed 17-byte prefix and written back with an MD5 hash
 * of the data in front. The constructor sets the high bits to 1760 and passes null to the base.
 * GetImageFormat returns Png for every input.
 */
using System.IO;
using System.Security.Cryptography;
using SkiaSharp;

internal sealed class EncodedImageBlock : FlaggedRecord
{
	public EncodedImageBlock() : base(EncodedImageBlock.descriptor, RecordKind.BlipPng)
	{
		this.SetHighBits(1760);
		base.Z((byte[])null);
	}

	public byte[] Values()
	{
		return this.data;
	}

	public void SetBytes(byte[] data)
	{
		this.data = data;
	}

	public bool IsActive()
	{
		return this.active;
	}

	public void SetActive(bool active)
	{
		this.active = active;
	}

	public static SKEncodedImageFormat GetImageFormat(ImageFormat2 format)
	{
		return SKEncodedImageFormat.Png;
	}

	public override int ReadHeader(BinaryReader reader)
	{
		int num = base.ReadHeader(reader);
		// The length from the base header includes the 17 skipped bytes, so a length of 117 leaves
		// 100 data bytes.
		reader.ReadBytes(17);
		int count = num - 17;
		this.SetBytes(reader.ReadBytes(count));
		return num;
	}

	protected override byte[] BuildBody(ListGroup group)
	{
		BufferWriter dg = new BufferWriter();
		int num = this.Values().Length;
		// Values() must be non-null here, because its Length and the hash both read the data
		// array.
		byte[] array = new MD5CryptoServiceProvider().ComputeHash(this.data);
		dg.WriteBytesRange(array, 0, 0, array.Length);
		dg.WriteByte((byte)0, array.Length);
		dg.WriteBytesRange(this.data, array.Length + 1, 0, num);
		return dg.ToByteArray();
	}

	private static ErrorRecord descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985156));

	private byte[] data;

	private bool active = true;
}
