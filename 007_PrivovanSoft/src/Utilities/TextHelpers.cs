/*
 * Scales floats by 20 or 2 with Convert.ToInt32 rounding, where halves go to even, and re-encodes
 * text in code page 950, escaping some bytes.
 */
using System;
using System.Text;

namespace Utilities
{
	internal static class TextHelpers
	{
		public static int ScaleToTwentyInt(float value)
		{
			return Convert.ToInt32(value * 20f);
		}

		public static int ScaleToTwoInt(float value)
		{
			return Convert.ToInt32(value * 2f);
		}

		public static string EncodeEscaped(string value)
		{
			string text = "";
			Encoding encoding = Encoding.GetEncoding(950);
			Encoding aSCII = Encoding.ASCII;
			byte[] bytes = encoding.GetBytes(value);
			foreach (byte b in bytes)
			{
				// Bytes below 32, from 128 up, or equal to 92, 123 or 125 go through the format
				// string; all other bytes are appended as ASCII.
				if (b < 32 || b >= 128 || b == 92 || b == 123 || b == 125)
				{
					string format = TextResources.GetString("HBBQBQBQBExTNH00MjE=");
					text += string.Format(format, b);
				}
				else
				{
					text += aSCII.GetChars(new byte[] { b })[0];
				}
			}
			return text;
		}
	}
}
