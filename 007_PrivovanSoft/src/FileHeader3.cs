/*
 * Maps a fixed-length big-endian binary header onto public fields. The static constructor lays out
 * each field's byte offset in sequence, the byte-array constructor reads every field from those
 * offsets, and Save seeks to the same offsets in a file stream and writes each field back.
 * Four-byte integers go through RecordHeader4's reader and WriteBigEndianInt32. The Info, Extra
 * and Footer blocks are read by RecordHeader4 and written by their own types, and the 44-byte
 * Payload is copied raw. RecordSize is the total length a caller must supply before building a
 * header from bytes.
 */
using System;
using System.IO;
using System.Text;

internal sealed class FileHeader3
{
	private static readonly string newLine = Environment.NewLine;
	/// <summary>
	/// Reads the ASCII bytes of an embedded string as a big-endian integer, giving a value in the
	/// same form that Signature holds after a read, so the two can be compared directly. As a
	/// static field initializer it runs before the static constructor body.
	/// </summary>
	public static int ExpectedSignature = RecordHeader4.ReadBigEndianInt32(Encoding.ASCII.GetBytes(EmbeddedStrings.GetString(-1352118363)), 0);
	/// <summary>
	/// Total header length in bytes, set only at the end of the static constructor. The 14
	/// four-byte integers (56 bytes) plus the 44-byte payload make 100, and Tag2.Z,
	/// ShortHeader.Length and Fixed16Triple.Size are added to that.
	/// </summary>
	public static int RecordSize;

	/// <summary>
	/// Byte offsets from the start of the header, filled in by the static constructor; the byte
	/// constructor and Save both use them, which keeps reading and writing in step.
	/// </summary>
	private static int signatureOffset;
	private static int revisionOffset;
	private static int infoOffset;
	private static int checksumOffset;
	private static int typeCodeOffset;
	private static int modeCodeOffset;
	private static int extraOffset;
	private static int flagBitsOffset;
	private static int statusCodeOffset;
	private static int priorityOffset;
	private static int optionBitsOffset;
	private static int channelCountOffset;
	private static int widthOffset;
	private static int heightOffset;
	private static int layerIndexOffset;
	private static int footerOffset;
	private static int weightOffset;
	private static int payloadOffset;

	/// <summary>
	/// Fixed at 44 bytes. The byte constructor copies Payload.Length bytes, but RecordSize uses the
	/// literal 44, so the array size and that literal must change together.
	/// </summary>
	public byte[] Payload = new byte[44];

	public int Signature;

	public int Revision;

	public int Checksum;

	public int TypeCode;

	public int ModeCode;

	public int FlagBits;

	public int StatusCode;

	public int Priority;

	public int OptionBits;

	public int ChannelCount;

	public int Width;

	public int Height;

	public int LayerIndex;

	public int Weight;

	/// <summary>
	/// Info, Extra and Footer are null after the parameterless constructor. Save dereferences each
	/// of them, so they must be set before saving, while ToString tolerates null.
	/// </summary>
	public Tag2 Info;

	public ShortHeader Extra;

	public Fixed16Triple Footer;


	public FileHeader3()
	{
	}

	/// <summary>
	/// sourceBytes is always read from index 0 and must hold at least RecordSize bytes; if it is
	/// shorter, the payload copy at the end throws IndexOutOfRangeException at the latest.
	/// </summary>
	public FileHeader3(byte[] sourceBytes)
	{
		this.Signature = RecordHeader4.ReadBigEndianInt32(sourceBytes, signatureOffset);
		this.Revision = RecordHeader4.ReadBigEndianInt32(sourceBytes, revisionOffset);
		this.Checksum = RecordHeader4.ReadBigEndianInt32(sourceBytes, checksumOffset);
		this.TypeCode = RecordHeader4.ReadBigEndianInt32(sourceBytes, typeCodeOffset);
		this.ModeCode = RecordHeader4.ReadBigEndianInt32(sourceBytes, modeCodeOffset);
		this.FlagBits = RecordHeader4.ReadBigEndianInt32(sourceBytes, flagBitsOffset);
		this.StatusCode = RecordHeader4.ReadBigEndianInt32(sourceBytes, statusCodeOffset);
		this.Priority = RecordHeader4.ReadBigEndianInt32(sourceBytes, priorityOffset);
		this.OptionBits = RecordHeader4.ReadBigEndianInt32(sourceBytes, optionBitsOffset);
		this.ChannelCount = RecordHeader4.ReadBigEndianInt32(sourceBytes, channelCountOffset);
		this.Width = RecordHeader4.ReadBigEndianInt32(sourceBytes, widthOffset);
		this.Height = RecordHeader4.ReadBigEndianInt32(sourceBytes, heightOffset);
		this.LayerIndex = RecordHeader4.ReadBigEndianInt32(sourceBytes, layerIndexOffset);
		this.Weight = RecordHeader4.ReadBigEndianInt32(sourceBytes, weightOffset);
		this.Info = RecordHeader4.ReadTag(sourceBytes, infoOffset);
		this.Extra = RecordHeader4.ReadBounds(sourceBytes, extraOffset);
		this.Footer = RecordHeader4.ReadRange(sourceBytes, footerOffset);
		// Copies Payload.Length bytes starting at payloadOffset into the existing array; this is
		// the last step to run past the end of a short input.
		for (int i = 0; i < this.Payload.Length; i = i + 1)
		{
			this.Payload[i] = sourceBytes[payloadOffset + i];
		}
	}

	/// <summary>
	/// Lays the fields out back to back, each offset being the previous offset plus that field's
	/// width: signature at 0, revision at 4, info at 8, checksum at 8 + Tag2.Z, and so on.
	/// Inserting or reordering a line here moves every later field for both reading and writing.
	/// </summary>
	static FileHeader3()
	{
		signatureOffset = 0;
		revisionOffset = signatureOffset + 4;
		infoOffset = revisionOffset + 4;
		checksumOffset = infoOffset + Tag2.Z;
		typeCodeOffset = checksumOffset + 4;
		modeCodeOffset = typeCodeOffset + 4;
		extraOffset = modeCodeOffset + 4;
		flagBitsOffset = extraOffset + ShortHeader.Length;
		statusCodeOffset = flagBitsOffset + 4;
		priorityOffset = statusCodeOffset + 4;
		optionBitsOffset = priorityOffset + 4;
		channelCountOffset = optionBitsOffset + 4;
		widthOffset = channelCountOffset + 4;
		heightOffset = widthOffset + 4;
		layerIndexOffset = heightOffset + 4;
		footerOffset = layerIndexOffset + 4;
		weightOffset = footerOffset + Fixed16Triple.Size;
		payloadOffset = weightOffset + 4;
		RecordSize = payloadOffset + 44;
	}

	/// <summary>
	/// Each write is preceded by a seek from the start of the stream, so the header always lands at
	/// position 0 and each field starts at its computed offset whatever byte count the previous
	/// writer produced. Existing bytes in that range are overwritten, and the stream is left at
	/// RecordSize, just past the payload. This method neither flushes nor closes the stream.
	/// </summary>
	public void Save(FileStream targetStream)
	{
		targetStream.Seek((long) signatureOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.Signature);

		targetStream.Seek((long) revisionOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.Revision);

		targetStream.Seek((long) infoOffset, SeekOrigin.Begin);
		this.Info.coFgZ(targetStream);

		targetStream.Seek((long) checksumOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.Checksum);

		targetStream.Seek((long) typeCodeOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.TypeCode);

		targetStream.Seek((long) modeCodeOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.ModeCode);

		targetStream.Seek((long) extraOffset, SeekOrigin.Begin);
		this.Extra.WriteTo(targetStream);

		targetStream.Seek((long) flagBitsOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.FlagBits);

		targetStream.Seek((long) statusCodeOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.StatusCode);

		targetStream.Seek((long) priorityOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.Priority);

		targetStream.Seek((long) optionBitsOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.OptionBits);

		targetStream.Seek((long) channelCountOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.ChannelCount);

		targetStream.Seek((long) widthOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.Width);

		targetStream.Seek((long) heightOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.Height);

		targetStream.Seek((long) layerIndexOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.LayerIndex);

		targetStream.Seek((long) footerOffset, SeekOrigin.Begin);
		this.Footer.WriteToStream(targetStream);

		targetStream.Seek((long) weightOffset, SeekOrigin.Begin);
		WriteBigEndianInt32(targetStream, this.Weight);

		targetStream.Seek((long) payloadOffset, SeekOrigin.Begin);
		targetStream.Write(this.Payload, 0, this.Payload.Length);

	}

	/// <summary>
	/// Writes all four bytes of a value in big-endian order, as the header and the tag table read it.
	/// </summary>
	internal static void WriteBigEndianInt32(Stream stream, int value)
	{
		// The byte cast keeps only the low eight bits of each shift, so 0x01020304 is written as
		// 01 02 03 04 and -2 as FF FF FF FE.
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public override string ToString()
	{
		// Starts from an embedded prefix and ends with ']' after the last entry. Convert.ToString
		// with base 16 prints negative values as their two's-complement bits, so -1 appears as
		// ffffffff.
		StringBuilder stringBuilder = new StringBuilder(EmbeddedStrings.GetString(-1352126196));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126158) + Convert.ToString(this.Signature, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126121) + Convert.ToString(this.Revision, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126088) + Convert.ToString(this.Checksum, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126051) + Convert.ToString(this.TypeCode, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126018) + Convert.ToString(this.ModeCode, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126045) + Convert.ToString(this.FlagBits, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126012) + Convert.ToString(this.StatusCode, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352125975) + Convert.ToString(this.Priority, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126454) + Convert.ToString(this.OptionBits, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126417) + Convert.ToString(this.ChannelCount, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126384) + Convert.ToString(this.Width, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126347) + Convert.ToString(this.LayerIndex, 16));
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126314) + Convert.ToString(this.Weight, 16));
		// A null Info, Extra or Footer concatenates as an empty string, so its label is printed
		// with nothing after it.
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126277) + this.Info?.ToString());
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126244) + this.Extra?.ToString());
		stringBuilder.Append(newLine + EmbeddedStrings.GetString(-1352126271) + this.Footer?.ToString());
		stringBuilder.Append(']');
		return stringBuilder.ToString();
	}
}
