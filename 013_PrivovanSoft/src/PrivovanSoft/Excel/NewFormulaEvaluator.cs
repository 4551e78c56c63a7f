/*
 * Holds small support types for the Excel code. One formats byte arrays as hex text, cutting long
 * input down to its first and last bytes. The others are abstract bases for worksheet converters
 * and fixed-size byte buffers, a set of label strings fetched once from StringTable, and a
 * six-byte record header packed into two bitfield bytes plus an offset. The types share no state
 * and need no set order of calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PrivovanSoft.Excel
{
	internal sealed class HexDump
	{
		/// <summary>
		/// Input under 192 bytes (twice edgeCount) is dumped whole. Otherwise only the first and
		/// last 96 bytes are dumped, and the count of skipped bytes goes between them. For 200
		/// bytes that is indices 0–95, a gap note for 8 bytes, then indices 104–199. At exactly 192
		/// bytes the else branch runs, the gap note is skipped, and every byte appears. data must
		/// not be null.
		/// </summary>
		internal static string FormatHex(byte[] data)
		{
			int edgeCount = 96;
			StringBuilder builder = new StringBuilder(edgeCount * 2);
			int i = 0;
			if (edgeCount * 2 > data.Length)
			{
				i = 0;
				while (i < data.Length)
				{
					// A newline goes before every 16th byte, and this count restarts at each
					// section.
					if (i != 0 && i % 16 == 0)
					{
						builder.Append('\n');
					}
					builder.Append(string.Format(StringTable.Z(401781108), data[i]));
					i++;
				}
			}
			else
			{
				i = 0;
				while (i < edgeCount)
				{
					if (i != 0 && i % 16 == 0)
					{
						builder.Append('\n');
					}
					builder.Append(string.Format(StringTable.Z(401781108), data[i]));
					i++;
				}
				if (data.Length > edgeCount * 2)
				{
					builder.Append(string.Format(StringTable.Z(401780998), data.Length - edgeCount * 2));
				}
				i = 0;
				while (i < edgeCount)
				{
					if (i != 0 && i % 16 == 0)
					{
						builder.Append('\n');
					}
					// data.Length - edgeCount is the start of the tail window.
					builder.Append(string.Format(StringTable.Z(401781108), data[data.Length - edgeCount + i]));
					i++;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// count must lie between 0 and data.Length, or the allocation or Array.Copy throws.
		/// </summary>
		internal static string FormatHexHead(byte[] data, int count)
		{
			byte[] head = new byte[count];
			Array.Copy(data, 0, head, 0, count);
			return HexDump.FormatHex(head);
		}
	}

	/// <summary>
	/// Subclasses share the source context and options set here. They must supply a map keyed by
	/// int for a worksheet, and they may override the scale factor.
	/// </summary>
	internal abstract class WorksheetConverter
	{
		protected DocumentContext Source;
		protected MappingOptions Options;

		internal WorksheetConverter(DocumentContext source, MappingOptions options)
		{
			Source = source;
			this.Options = options;
		}

		/// <summary>
		/// The default of 1.0 leaves values unscaled.
		/// </summary>
		internal virtual double GetScaleFactor()
		{
			return 1.0;
		}

		internal abstract Dictionary<int, CellBounds> BuildRowMap(ExcelWorksheet worksheet);
	}

	/// <summary>
	/// Each value is fetched once, when the type is first initialized.
	/// </summary>
	internal static class LabelTable
	{
		public static readonly string Label01 = StringTable.Z(401679945);

		public static readonly string Label02 = StringTable.Z(401679959);

		public static readonly string Label03 = StringTable.Z(401679964);

		public static readonly string Label04 = StringTable.Z(401679973);

		public static readonly string Label05 = StringTable.Z(401679981);

		public static readonly string Label06 = StringTable.Z(401679992);

		public static readonly string Label07 = StringTable.Z(401679878);

		public static readonly string Label08 = StringTable.Z(401679885);

		public static readonly string Label09 = StringTable.Z(401679899);

		public static readonly string Label10 = StringTable.Z(401679904);

		public static readonly string Label11 = StringTable.Z(401679913);

		public static readonly string Label12 = StringTable.Z(401679926);

		public static readonly string Label13 = StringTable.Z(401679935);

		public static readonly string Label14 = StringTable.Z(401680068);

		public static readonly string Label15 = StringTable.Z(401680077);

		public static readonly string Label16 = StringTable.Z(401680090);

		public static readonly string Label17 = StringTable.Z(401680099);

		public static readonly string Label18 = StringTable.Z(401680104);

		public static readonly string Label19 = StringTable.Z(401680119);

		public static readonly string Label20 = StringTable.Z(401680002);

		public static readonly string Label21 = StringTable.Z(401680008);

		public static readonly string Label22 = StringTable.Z(401680023);

		public static readonly string Label23 = StringTable.Z(401680034);

		public static readonly string Label24 = StringTable.Z(401680043);

		public static readonly string Label25 = StringTable.Z(401680049);

		public static readonly string Label26 = StringTable.Z(401680062);

		public static readonly string Label27 = StringTable.Z(401685514);
	}

	internal abstract class ByteBufferBase
	{
		protected internal byte[] Data;

		/// <summary>
		/// Data is sized at construction. GetSize is left to subclasses and is not bound to
		/// Data.Length here.
		/// </summary>
		protected internal ByteBufferBase(int size)
		{
			this.Data = new byte[size];
		}

		public abstract int GetSize();

		/// <summary>
		/// An index outside Data throws IndexOutOfRangeException.
		/// </summary>
		public virtual byte GetByte(int index)
		{
			return this.Data[index];
		}
	}

	/// <summary>
	/// Serialized form, 6 bytes: a ushort whose low 14 bits are kind, bit 14 compressed and bit 15
	/// encrypted, followed by a uint32 data offset.
	/// </summary>
	internal sealed class RecordHeader2
	{
		private ushort kind;

		private bool compressed;

		private bool encrypted;

		private uint dataOffset;

		public RecordHeader2()
		{
		}

		/// <summary>
		/// BinaryReader reads little-endian. For example, 0xC123 gives kind 0x0123 with both flags
		/// set.
		/// </summary>
		public RecordHeader2(BinaryReader reader)
		{
			ushort value = reader.ReadUInt16();
			kind = (ushort)((uint)value & 0x3FFF);
			compressed = (value & 0x4000) != 0;
			this.encrypted = (value & 0x8000) != 0;
			this.dataOffset = reader.ReadUInt32();
		}

		public ShapePropertyId GetKind()
		{
			return (ShapePropertyId)kind;
		}

		public void SetKind(ShapePropertyId value)
		{
			kind = (ushort)value;
		}

		public bool GetCompressed()
		{
			return compressed;
		}

		public void SetCompressed(bool value)
		{
			compressed = value;
		}

		public bool GetEncrypted()
		{
			return this.encrypted;
		}

		public void SetEncrypted(bool value)
		{
			this.encrypted = value;
		}

		public uint GetDataOffset()
		{
			return this.dataOffset;
		}

		public void SetDataOffset(uint value)
		{
			this.dataOffset = value;
		}

		/// <summary>
		/// The kind is masked to 14 bits, so a value above 0x3FFF loses its high bits and adding a
		/// flag bit can never carry into the other flag. BitConverter follows machine byte order,
		/// which matches the reader's little-endian layout on little-endian hosts.
		/// </summary>
		public byte[] ToBytes()
		{
			byte[] result = new byte[6];
			ushort header = (ushort)((ushort)GetKind() & 0x3FFF);
			if (GetCompressed())
			{
				header += 16384;
			}
			if (GetEncrypted())
			{
				header += 0x8000;
			}
			BitConverter.GetBytes(header).CopyTo(result, 0);
			BitConverter.GetBytes(GetDataOffset()).CopyTo(result, 2);
			return result;
		}
	}
}
