/*
 * Helpers that scale floats to rounded integers and escape a string byte by byte: control bytes,
 * bytes of 128 and up, backslash and both braces go through format patterns, and other bytes are
 * written as their ASCII characters.
 */
namespace Conversion
{
	internal static class Conversions
	{
		public static int ScaleByTwenty(float value)
		{
			// Convert.ToInt32 rounds halves to even, so in ScaleByTwo 2.25 becomes 4.5 and then 4,
			// while values outside the int range throw OverflowException.
			return System.Convert.ToInt32(value * 20f);
		}

		public static int ScaleByTwo(float value)
		{
			return System.Convert.ToInt32(value * 2f);
		}

		public static string EscapeText(string value)
		{
			string text = "";
			System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(950);
			System.Text.Encoding ascii = System.Text.Encoding.ASCII;
			// The string is encoded with code page 950 first, so a character that needs several
			// bytes is escaped one byte at a time.
			byte[] bytes = encoding.GetBytes(value);
			foreach (byte b in bytes)
			{
				bool isControl = 0 <= b && b < 32;
				if (isControl)
				{
					text += string.Format(global::Strings.Decode(""), b);
				}
				else
				{
					bool isHigh = 128 <= b && b <= 255;
					if (isHigh)
					{
						text += string.Format(global::Strings.Decode(""), b);
					}
					else
					{
						bool isBackslash = b == 92;
						if (isBackslash)
						{
							text += string.Format(global::Strings.Decode(""), b);
						}
						else
						{
							bool isOpenBrace = b == 123;
							if (isOpenBrace)
							{
								text += string.Format(global::Strings.Decode(""), b);
							}
							else
							{
								bool isCloseBrace = b == 125;
								if (isCloseBrace)
								{
									text += string.Format(global::Strings.Decode(""), b);
								}
								else
								{
									text = text + ascii.GetChars(new byte[]
									{
										b
									})[0];
								}
							}
						}
					}
				}
			}
			return text;
		}
	}
}
