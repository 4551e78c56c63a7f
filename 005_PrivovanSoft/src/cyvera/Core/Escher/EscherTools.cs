/*
 * Rotates blob bytes in place: DataEncrypt rotates each byte after the first four right by three
 * bits (0x0F becomes 0xE1), and DataDecrypt rotates every byte left by three, the inverse
 * rotation.
 */
namespace cyvera.Core.Escher
{
	public class EscherTools
	{
		public static void DataEncrypt (Blob data)
		{
			int Size = (int)data.DataLength;
			if (Size > 4)
			{
				byte b;
				for (uint i = 4; i < Size; i ++)
				{
					b = data.GetByte(i);
					b = (byte)(((b & 0x07) << 5) | ((b & 0xF8) >> 3));
					data.SetByte(b, i);
				}
			}
		}

		public static void DataDecrypt (Blob data)
		{
			int Size = (int)data.DataLength;
			byte b;
			for (uint i = 0; i < Size; i ++)
			{
				b = data.GetByte(i);
				b = (byte)(((b & 0xE0) >> 5) | ((b & 0x1F) << 3));
				data.SetByte(b, i);
			}
		}

	}
}
