/*
 * Represents one embedded image as a set of integer layout and encoding properties, a single pixel
 * format and an optional byte payload, and writes that state out as a chunk block. Values arrive
 * either through the constructor that renders a System.Drawing image to PNG bytes, or one chunk at
 * a time through ApplyChunk, which maps each ChunkType to its field. WriteTo then emits the fields
 * in a fixed order, followed by the format chunk and the payload bytes, regardless of the order in
 * which values were applied.
 */
using System.Drawing;
using System.IO;
using System.Text;
using Chunks;
using Configuration;
using Core;
using Markers;
using Pixels;
using Rendering;

namespace Imaging
{
	internal class EmbeddedImage : ImageSource
	{
		private int width;

		private int height;

		private int left;

		private int top;

		private int resolutionX;

		private int resolutionY;

		private int bitDepth;

		private int paletteSize;

		private int compression;

		private int interlace;

		/// <summary>
		/// Holds only one format at a time: any later container-format, Depth, Channels, Cmyk or
		/// Alpha chunk passed to ApplyChunk replaces whatever an earlier one set.
		/// </summary>
		private PixelFormat pixelFormat;

		/// <summary>
		/// Stays null until set by the image constructor or SetPngData, and WriteTo omits the byte
		/// section while it is null. The getter and setter pass the array reference itself rather
		/// than a copy.
		/// </summary>
		private byte[] pngData;

		private Metadata metadata;

		/// <summary>
		/// Gives every instance a fresh empty Metadata and a 100 by 100 resolution. The other
		/// integer fields start at 0, and pixelFormat starts at its enum default.
		/// </summary>
		protected internal EmbeddedImage()
		{
			this.kind = DefaultValues.Image;
			this.metadata = new Metadata();
			this.resolutionX = 100;
			this.resolutionY = 100;
		}

		/// <summary>
		/// Takes width and height from the image and saves the image to PNG bytes in memory,
		/// marking the format as Png whatever the source image's own format was.
		/// </summary>
		public EmbeddedImage(Image image) : this()
		{
			this.width = image.Width;
			this.height = image.Height;
			int resolution;
			this.resolutionY = (resolution = 100);
			this.resolutionX = resolution;
			this.pixelFormat = PixelFormat.Png;
			MemoryStream memoryStream = new MemoryStream();
			image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
			this.pngData = memoryStream.ToArray();
			memoryStream.Dispose();
			memoryStream = null;
		}

		public PixelFormat GetPixelFormat()
		{
			return this.pixelFormat;
		}

		public int GetWidth()
		{
			return this.width;
		}

		public int GetHeight()
		{
			return this.height;
		}

		public int GetLeft()
		{
			return this.left;
		}

		public void SetLeft(int value)
		{
			this.left = value;
		}

		public int GetTop()
		{
			return this.top;
		}

		public void SetTop(int value)
		{
			this.top = value;
		}

		public int GetResolutionX()
		{
			return this.resolutionX;
		}

		public void SetResolutionX(int value)
		{
			this.resolutionX = value;
		}

		public int GetResolutionY()
		{
			return this.resolutionY;
		}

		public void SetResolutionY(int value)
		{
			this.resolutionY = value;
		}

		public int GetBitDepth()
		{
			return this.bitDepth;
		}

		public void SetBitDepth(int value)
		{
			this.bitDepth = value;
		}

		public int GetPaletteSize()
		{
			return this.paletteSize;
		}

		public void SetPaletteSize(int value)
		{
			this.paletteSize = value;
		}

		public int GetCompression()
		{
			return this.compression;
		}

		public void SetCompression(int value)
		{
			this.compression = value;
		}

		public int GetInterlace()
		{
			return this.interlace;
		}

		public void SetInterlace(int value)
		{
			this.interlace = value;
		}

		public byte[] GetPngData()
		{
			return this.pngData;
		}

		public void SetPngData(byte[] value)
		{
			this.pngData = value;
		}

		public Metadata GetMetadata()
		{
			return this.metadata;
		}

		internal void ApplyChunk(ChunkType chunk, int value)
		{
			// For the four container formats, the chunk's code is cast straight to PixelFormat, so
			// this relies on those PixelFormat members sharing the chunk codes' numeric values.
			// The value argument is ignored on this path.
			if (chunk == ChunkType.Bitmap || chunk == ChunkType.Png || chunk == ChunkType.Jpeg || chunk == ChunkType.Gif)
			{
				this.pixelFormat = (PixelFormat)chunk.GetCode();
				return;
			}
			if (chunk == ChunkType.Depth)
			{
				int bits = value;
				// Only the six listed depths are recognized. Any other value, including 4, 0 or
				// 10, becomes Depth4, which WriteTo later writes back as depth 4.
				switch (bits)
				{
				case 8:
					this.pixelFormat = PixelFormat.Depth8;
					break;
				case 12:
					this.pixelFormat = PixelFormat.Depth12;
					break;
				case 16:
					this.pixelFormat = PixelFormat.Depth16;
					break;
				case 20:
					this.pixelFormat = PixelFormat.Depth20;
					break;
				case 24:
					this.pixelFormat = PixelFormat.Depth24;
					break;
				case 28:
					this.pixelFormat = PixelFormat.Depth28;
					break;
				default:
					this.pixelFormat = PixelFormat.Depth4;
					break;
				}
				return;
			}
			if (chunk == ChunkType.Channels)
			{
				int channels = value;
				// Counts 2 through 8 map directly. Anything else, such as 0, 1 or 9, becomes
				// Channels1, which WriteTo writes back as 1 channel.
				switch (channels)
				{
				case 2:
					this.pixelFormat = PixelFormat.Channels2;
					break;
				case 3:
					this.pixelFormat = PixelFormat.Channels3;
					break;
				case 4:
					this.pixelFormat = PixelFormat.Channels4;
					break;
				case 5:
					this.pixelFormat = PixelFormat.Channels5;
					break;
				case 6:
					this.pixelFormat = PixelFormat.Channels6;
					break;
				case 7:
					this.pixelFormat = PixelFormat.Channels7;
					break;
				case 8:
					this.pixelFormat = PixelFormat.Channels8;
					break;
				default:
					this.pixelFormat = PixelFormat.Channels1;
					break;
				}
				return;
			}
			if (chunk == ChunkType.Cmyk)
			{
				this.pixelFormat = PixelFormat.Cmyk;
				return;
			}
			if (chunk == ChunkType.Alpha)
			{
				this.pixelFormat = PixelFormat.Alpha;
				return;
			}
			// The remaining chunks copy value into a field unchanged, with no range check. A chunk
			// matching none of the tests leaves the object untouched.
			if (chunk == ChunkType.Width)
			{
				this.width = value;
				return;
			}
			if (chunk == ChunkType.Height)
			{
				this.height = value;
				return;
			}
			if (chunk == ChunkType.Left)
			{
				this.left = value;
				return;
			}
			if (chunk == ChunkType.Top)
			{
				this.top = value;
				return;
			}
			if (chunk == ChunkType.ResolutionX)
			{
				this.resolutionX = value;
				return;
			}
			if (chunk == ChunkType.ResolutionY)
			{
				this.resolutionY = value;
				return;
			}
			if (chunk == ChunkType.BitDepth)
			{
				this.bitDepth = value;
				return;
			}
			if (chunk == ChunkType.PaletteSize)
			{
				this.paletteSize = value;
				return;
			}
			if (chunk == ChunkType.Compression)
			{
				this.compression = value;
				return;
			}
			if (chunk == ChunkType.Interlace)
			{
				this.interlace = value;
			}
		}

		internal override void WriteTo(WriteContext context, StringBuilder output)
		{
			ChunkType.Open.Write(output);
			ChunkType.ImageTag.Write(output);
			// The metadata block, with its own open, tag, separator and close chunks, is written
			// only when at least one entry exists, so an empty Metadata leaves no trace in the
			// output.
			if (this.metadata.GetCount() > 0)
			{
				ChunkType.Open.Write(output);
				ChunkType.MetadataTag.Write(output);
				ChunkType.Separator.Write(output);
				this.metadata.Write(output);
				ChunkType.Close.Write(output);
			}
			// All ten value chunks are written in this order every time, even when a value is
			// still 0.
			ChunkType.Width.WriteValue(output, this.GetWidth());
			ChunkType.Height.WriteValue(output, this.GetHeight());
			ChunkType.Left.WriteValue(output, this.GetLeft());
			ChunkType.Top.WriteValue(output, this.GetTop());
			ChunkType.ResolutionX.WriteValue(output, this.GetResolutionX());
			ChunkType.ResolutionY.WriteValue(output, this.GetResolutionY());
			ChunkType.BitDepth.WriteValue(output, this.GetBitDepth());
			ChunkType.PaletteSize.WriteValue(output, this.GetPaletteSize());
			ChunkType.Compression.WriteValue(output, this.GetCompression());
			ChunkType.Interlace.WriteValue(output, this.GetInterlace());
			// Depth and Channels formats are written with the number ApplyChunk mapped from, so a
			// Depth16 image writes Depth with 16, and a Channels3 image writes Channels with 3.
			switch (this.pixelFormat)
			{
			case PixelFormat.Bitmap:
				ChunkType.Bitmap.Write(output);
				break;
			case PixelFormat.Png:
				ChunkType.Png.Write(output);
				break;
			case PixelFormat.Jpeg:
				ChunkType.Jpeg.Write(output);
				break;
			case PixelFormat.Gif:
				ChunkType.Gif.Write(output);
				break;
			case PixelFormat.Cmyk:
				ChunkType.Cmyk.Write(output);
				break;
			case PixelFormat.Alpha:
				ChunkType.Alpha.Write(output);
				break;
			case PixelFormat.Depth4:
				ChunkType.Depth.WriteValue(output, 4);
				break;
			case PixelFormat.Depth8:
				ChunkType.Depth.WriteValue(output, 8);
				break;
			case PixelFormat.Depth12:
				ChunkType.Depth.WriteValue(output, 12);
				break;
			case PixelFormat.Depth16:
				ChunkType.Depth.WriteValue(output, 16);
				break;
			case PixelFormat.Depth20:
				ChunkType.Depth.WriteValue(output, 20);
				break;
			case PixelFormat.Depth24:
				ChunkType.Depth.WriteValue(output, 24);
				break;
			case PixelFormat.Depth28:
				ChunkType.Depth.WriteValue(output, 28);
				break;
			case PixelFormat.Channels1:
				ChunkType.Channels.WriteValue(output, 1);
				break;
			case PixelFormat.Channels2:
				ChunkType.Channels.WriteValue(output, 2);
				break;
			case PixelFormat.Channels3:
				ChunkType.Channels.WriteValue(output, 3);
				break;
			case PixelFormat.Channels4:
				ChunkType.Channels.WriteValue(output, 4);
				break;
			case PixelFormat.Channels5:
				ChunkType.Channels.WriteValue(output, 5);
				break;
			case PixelFormat.Channels6:
				ChunkType.Channels.WriteValue(output, 6);
				break;
			case PixelFormat.Channels7:
				ChunkType.Channels.WriteValue(output, 7);
				break;
			case PixelFormat.Channels8:
				ChunkType.Channels.WriteValue(output, 8);
				break;
			}
			if (this.pngData != null)
			{
				// A decoded separator goes before the bytes, and each byte is then appended using
				// a decoded format string.
				output.Append(Strings.Decode("IAAKAA=="));
				for (int i = 0; i < this.pngData.Length; i++)
				{
					output.Append(this.pngData[i].ToString(Strings.Decode("eAAyAA==")));
					// A newline follows every fiftieth byte. For 120 bytes, breaks come after
					// bytes 50 and 100, and the last 20 bytes end without one.
					if ((i + 1) % 50 == 0)
					{
						output.Append('\n');
					}
				}
			}
			// Closes the block opened at the start, whether or not any payload bytes were written.
			ChunkType.Close.Write(output);
		}
	}
}
