/*
 * Renders a string as a barcode image and returns it PNG-encoded in a memory stream. GetPattern
 * maps each supported character to a 12-byte module pattern, with 0 for black and 255 for white.
 * RenderToStream writes every module four times, puts four white bytes after the start guard and
 * after each character, and frames the text with the '*' pattern. That byte row becomes a Gray8
 * strip, stretched onto a white bitmap sized from the row length and scale. With showText a larger
 * bitmap adds side margins and the text below, and any unsupported character makes the whole call
 * return null.
 */
using System.IO;
using SkiaSharp;

internal static class Code39Barcode
{

	/// <summary>
	/// Returns a PNG stream, or null when text holds a character GetPattern does not know; a null
	/// text throws at the foreach. At scale 400 each byte of the row becomes one pixel, and at
	/// scale 100 each four-byte module becomes one pixel and the image is 60 pixels tall.
	/// </summary>
	public static Stream RenderToStream(string text, bool showText, int scale)
	{
		// Each byte written here becomes one grayscale pixel of the strip, so the stream's length
		// is the barcode's width in bytes.
		MemoryStream memoryStream = new MemoryStream();
		// The same '*' pattern serves as both start and stop guard, so it is fetched once and
		// reused by both loops.
		byte[] startStop = Code39Barcode.GetPattern('*');
		int i;
		// Every module is written four times, so a 12-module pattern becomes 48 bytes.
		for (i = 0; i < startStop.Length; i++)
		{
			memoryStream.WriteByte(startStop[i]);
			memoryStream.WriteByte(startStop[i]);
			memoryStream.WriteByte(startStop[i]);
			memoryStream.WriteByte(startStop[i]);
		}
		// Four 255 bytes make a one-module white gap; one follows the start guard and one follows
		// every data character.
		memoryStream.WriteByte(byte.MaxValue);
		memoryStream.WriteByte(byte.MaxValue);
		memoryStream.WriteByte(byte.MaxValue);
		memoryStream.WriteByte(byte.MaxValue);
		// Characters are encoded in order with no check character and no case folding, so a
		// lowercase letter reaches the default branch and ends the render.
		foreach (char c in text)
		{
			// '*' is also a valid case in GetPattern, so a '*' inside text is drawn as an extra
			// guard pattern in the middle of the code.
			byte[] array = Code39Barcode.GetPattern(c);
			if (array != null)
			{
				for (int j = 0; j < array.Length; j++)
				{
					memoryStream.WriteByte(array[j]);
					memoryStream.WriteByte(array[j]);
					memoryStream.WriteByte(array[j]);
					memoryStream.WriteByte(array[j]);
				}
			}
			else
			{
				// Stops at the first unsupported character, before any bitmap exists, so the
				// caller gets null rather than a partial barcode.
				return null;
			}
			memoryStream.WriteByte(byte.MaxValue);
			memoryStream.WriteByte(byte.MaxValue);
			memoryStream.WriteByte(byte.MaxValue);
			memoryStream.WriteByte(byte.MaxValue);
		}
		// The stop guard has no trailing gap, so n characters give 48 + 4 + 52n + 48 = 100 + 52n
		// bytes; "AB" gives 204.
		for (i = 0; i < startStop.Length; i++)
		{
			memoryStream.WriteByte(startStop[i]);
			memoryStream.WriteByte(startStop[i]);
			memoryStream.WriteByte(startStop[i]);
			memoryStream.WriteByte(startStop[i]);
		}
		byte[] array2 = memoryStream.ToArray();
		// Integer arithmetic truncates before the float cast: 204 bytes at scale 100 give width
		// 20400 / 400 = 51 and height 6000 / 100 = 60, and at scale 400 they give 204 by 240. At
		// scale 1 the same 204 bytes give 204 / 400 = 0 for the width.
		SkiaSharp.SKSize sksize = new SkiaSharp.SKSize((float)(array2.Length * scale / 400), (float)(60 * scale / 100));
		// The bitmap is disposed when this block ends, so both return paths encode it to PNG
		// before leaving the block.
		using (SkiaSharp.SKBitmap skbitmap = new SkiaSharp.SKBitmap((int)sksize.Width, (int)sksize.Height, true))
		{
			using (SkiaSharp.SKCanvas skcanvas = new SkiaSharp.SKCanvas(skbitmap))
			{
				skcanvas.Clear(new SkiaSharp.SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue));
				// In Gray8, 0 is black and 255 is white, so bar modules come out black and gap
				// bytes white; the helper receives array2.Length and 1 along with that type.
				using (SkiaSharp.SKBitmap skbitmap2 = BitmapExtensions.CreateBitmapFromBytes(array2, array2.Length, 1, SkiaSharp.SKColorType.Gray8, SkiaSharp.SKAlphaType.Opaque))
				{
					// Stretches the strip from its own bounds over the whole white bitmap, so it
					// fills the bar height and its width is resampled, e.g. 204 bytes onto 51
					// pixels at scale 100.
					skcanvas.DrawBitmap(skbitmap2, new SkiaSharp.SKRect(0f, 0f, (float)skbitmap2.Width, (float)skbitmap2.Height), new SkiaSharp.SKRect(0f, 0f, (float)skbitmap.Width, (float)skbitmap.Height), null);
				}
			}
			// The bar canvas is already disposed here, so drawing into skbitmap is finished before
			// it is copied.
			if (showText)
			{
				// Both dimensions grow by 20% and are truncated to int, so a 51 by 60 barcode gets
				// a 61 by 72 canvas.
				using (SkiaSharp.SKBitmap skbitmap3 = new SkiaSharp.SKBitmap((int)(skbitmap.Width * 1.2), (int)(skbitmap.Height * 1.2), true))
				{
					using (SkiaSharp.SKCanvas skcanvas2 = new SkiaSharp.SKCanvas(skbitmap3))
					{
						skcanvas2.Clear(new SkiaSharp.SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue));
						// The offset is 10% of the barcode width (51 * 0.1 = 5.1, truncated to 5),
						// which leaves 5 pixels on each side of 61; the top edge is kept, so the
						// extra height lies below.
						skcanvas2.DrawBitmap(skbitmap, new SkiaSharp.SKPoint((float)((int)(skbitmap.Width * 0.1)), 0f), null);
						// Centred at half the new width with its baseline on the bottom edge, so
						// glyphs rise into the added band; the '*' guards are shown to match the
						// encoded start and stop.
						skcanvas2.DrawText("*" + text + "*", new SkiaSharp.SKPoint((float)(skbitmap3.Width / 2), (float)skbitmap3.Height), new SkiaSharp.SKPaint
						{
							TextAlign = SkiaSharp.SKTextAlign.Center
						});
					}
					// Encoded after the text canvas is disposed but while skbitmap3 is still
					// alive; nothing here rewinds the returned stream after SavePng.
					MemoryStream memoryStream2 = new MemoryStream();
					BitmapExtensions.SavePng(skbitmap3, memoryStream2, 100);
					return memoryStream2;
				}
			}
			// Without showText, the bare barcode bitmap is encoded at its computed size.
			MemoryStream memoryStream3 = new MemoryStream();
			BitmapExtensions.SavePng(skbitmap, memoryStream3, 100);
			return memoryStream3;
		}
	}

	/// <summary>
	/// Returns a new 12-byte array on each call, or null for any character outside the cases below.
	/// Every array begins and ends with a 0 byte, so in the rendered row the white gap bytes are
	/// what separate neighbouring characters.
	/// </summary>
	private static byte[] GetPattern(char symbol)
	{
		switch (symbol)
		{
			// The outer switch covers space, the symbols $ % * + - . / and the digits; letters
			// fall through to the nested switch in the default branch.
			case ' ':
				return new byte[]
				{
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0
				};
			case '$':
				return new byte[]
				{
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0
				};
			case '%':
				return new byte[]
				{
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0
				};
			// This entry supplies both guard patterns and also matches a '*' in the input text.
			case '*':
				return new byte[]
				{
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0
				};
			case '+':
				return new byte[]
				{
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0
				};
			case '0':
				return new byte[]
				{
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0
				};
			case '-':
				return new byte[]
				{
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0,
					0
				};
			case '.':
				return new byte[]
				{
					0,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0
				};
			case '/':
				return new byte[]
				{
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0
				};
			case '1':
				return new byte[]
				{
					0,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0
				};
			case '2':
				return new byte[]
				{
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0
				};
			case '3':
				return new byte[]
				{
					0,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0
				};
			case '4':
				return new byte[]
				{
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0
				};
			case '5':
				return new byte[]
				{
					0,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0
				};
			case '6':
				return new byte[]
				{
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0
				};
			case '7':
				return new byte[]
				{
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0,
					0
				};
			case '8':
				return new byte[]
				{
					0,
					0,
					byte.MaxValue,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0
				};
			case '9':
				return new byte[]
				{
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					byte.MaxValue,
					0,
					byte.MaxValue,
					0,
					0,
					byte.MaxValue,
					0
				};
			// Only uppercase A to Z are handled here; everything else, including lowercase,
			// reaches the inner default.
			default:
				switch (symbol)
				{
					case 'A':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0
						};
					case 'B':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0
						};
					case 'C':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0
						};
					case 'D':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0
						};
					case 'E':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0
						};
					case 'F':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0
						};
					case 'G':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							0
						};
					case 'H':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0
						};
					case 'I':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0
						};
					case 'J':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0
						};
					case 'K':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0
						};
					case 'L':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0
						};
					case 'M':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0
						};
					case 'N':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0
						};
					case 'O':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0
						};
					case 'P':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0
						};
					case 'Q':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0
						};
					case 'R':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0
						};
					case 'S':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0
						};
					case 'T':
						return new byte[]
						{
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0
						};
					case 'U':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0
						};
					case 'V':
						return new byte[]
						{
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0
						};
					case 'W':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0
						};
					case 'X':
						return new byte[]
						{
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0
						};
					case 'Y':
						return new byte[]
						{
							0,
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0
						};
					case 'Z':
						return new byte[]
						{
							0,
							byte.MaxValue,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							0,
							byte.MaxValue,
							0,
							byte.MaxValue,
							0
						};
					// Null marks a character that cannot be encoded, and RenderToStream turns it
					// into a null result for the whole string.
					default:
						return null;
				}
		}
	}
}
