/*
 * Reads a color-specification record from a BinaryStreamBase when it is constructed and exposes
 * the result, which is either an enumerated color space or raw ICC profile bytes. The constructor
 * runs ReadContents at once, so the getters only reflect what that single read produced. A value
 * not set by the chosen branch keeps its default, so profileData is null for enumerated spaces.
 * The static constructor sets the static GridBase2.u once, before the first instance is built.
 */
using System;
using System.Text;

internal sealed class ColorSpaceInfo : GridBase2
{
	private ExtraChunkReader.u colorType;
	private ExtraChunkReader.aon colorSpace;
	private byte[] profileData;

	public ColorSpaceInfo(BinaryStreamBase stream, int offset) : base(stream, offset)
	{
		ReadContents();
	}

	static ColorSpaceInfo()
	{
		GridBase2.u = 1668246642;
	}

	public ExtraChunkReader.u ColorType()
	{
		return colorType;
	}

	public ExtraChunkReader.aon ColorSpace()
	{
		return colorSpace;
	}

	public string ColorSpaceName()
	{
		return colorSpace.ToString();
	}

	public string ColorTypeName()
	{
		return colorType.ToString();
	}

	public byte[] ProfileData()
	{
		return profileData;
	}

	private void ReadContents()
	{
		// Only the first 11 bytes of this buffer are filled and used. Byte 0 picks the method, and
		// bytes 3 to 6 hold a big-endian integer whose meaning depends on that method.
		byte[] header = new byte[256];
		y.kMFgZ(D);
		y.kMFgZ(header, 0, 11);
		switch (header[0])
		{
			case 1:
			case 3:
				// Methods 1 and 3 both take the enumerated path. Codes 16, 17, 18 and 20 map to
				// known spaces and return straight away.
				colorType = ExtraChunkReader.u.ENUMERATED;
				int code = RecordHeader4.ReadBigEndianInt32(header, 3);
				int messageId;
				switch (code)
				{
					case 16:
						colorSpace = ExtraChunkReader.aon.sRGB;
						return;
					case 17:
						colorSpace = ExtraChunkReader.aon.GreyScale;
						return;
					case 18:
						colorSpace = ExtraChunkReader.aon.sYCC;
						return;
					case 20:
						colorSpace = ExtraChunkReader.aon.esRGB;
						return;
					// Each listed code picks its own message, which is reported below at level 2
					// before the space is set to Unknown. Unlisted codes instead report a message
					// built around the code value itself.
					case 3:
						messageId = -1352114482;
						break;
					case 4:
						messageId = -1352115966;
						break;
					case 9:
						messageId = -1352115850;
						break;
					case 11:
						messageId = -1352115798;
						break;
					case 12:
						messageId = -1352115739;
						break;
					case 13:
						messageId = -1352116131;
						break;
					case 14:
						messageId = -1352116075;
						break;
					case 15:
						messageId = -1352116021;
						break;
					case 19:
						messageId = -1352115398;
						break;
					case 21:
						messageId = -1352115344;
						break;
					case 22:
						messageId = -1352115292;
						break;
					case 23:
						messageId = -1352115694;
						break;
					case 24:
						messageId = -1352115648;
						break;
					default:
						HandlerRegistry4.CurrentFormat().FMFgZ(2, EmbeddedStrings.GetString(-1352115530) + code.ToString() + EmbeddedStrings.GetString(-1352115504));
						colorSpace = ExtraChunkReader.aon.Unknown;
						return;
				}
				HandlerRegistry4.CurrentFormat().FMFgZ(2, EmbeddedStrings.GetString(messageId));
				colorSpace = ExtraChunkReader.aon.Unknown;
				return;
			case 2:
				colorType = ExtraChunkReader.u.ICC_PROFILED;
				// Here the big-endian integer is the profile length. A negative value makes the
				// array allocation throw, and zero gives an empty profile.
				int length = RecordHeader4.ReadBigEndianInt32(header, 3);
				profileData = new byte[length];
				y.kMFgZ(D + 3);
				y.kMFgZ(profileData, 0, length);
				return;
			default:
				// Any method byte other than 1, 2 or 3 stops construction with a ContentException
				// naming that byte.
				throw new ContentException(EmbeddedStrings.GetString(-1352115473) + header[0].ToString() + EmbeddedStrings.GetString(-1352121076) + ToString());
		}
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(EmbeddedStrings.GetString(-1352121088));
		builder.Append(EmbeddedStrings.GetString(-1352121054)).Append(Convert.ToString((object)colorType)).Append(EmbeddedStrings.GetString(-1352013694));
		builder.Append(EmbeddedStrings.GetString(-1352121003)).Append(Convert.ToString((object)colorSpace)).Append(']');
		return builder.ToString();
	}
}
