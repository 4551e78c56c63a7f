/*
 * Reads and writes one fixed binary header record and prints it as text. Write emits version,
 * depth, rank, a format code that is always 1, the bit-count format, identifier, stride, left,
 * top, checksum and reserved, in that order. Each field is 4 bytes except the two 2-byte format
 * fields, 40 bytes in all. ReadFields consumes the same order, can skip the leading version when a
 * caller has already read it, and rejects any format code other than 1. AppendDescription prints
 * one labelled line per field after the base text.
 */
using System.IO;
using System.Text;

[Processing(Priority = 40)]
internal sealed class FileHeader2 : VersionedRecord, Lp, Vp
{
		
		/// <summary>
		/// Set to 40 by the constructor, which equals the byte count Write produces:
		/// 4+4+4+2+2+4+4+4+4+4+4.
		/// </summary>
		uint version;

		int depth;

		int rank;

		BitmapBitCount format;

		ip identifier;

		uint stride;

		int left;

		int top;

		uint checksum;

		uint reserved;

		
		public FileHeader2()
		{
			this.SetVersion(40u);
		}

		
		public uint GetVersion()
		{
			return version;
		}

		
		public void SetVersion(uint value)
		{
			version = value;
		}

		
		public int GetDepth()
		{
			return depth;
		}

		
		public void SetDepth(int value)
		{
			depth = value;
		}

		
		public int GetRank()
		{
			return rank;
		}

		
		public void SetRank(int value)
		{
			rank = value;
		}

		
		/// <summary>
		/// Fixed at 1 with no backing field or setter. Write always emits it and ReadFields
		/// requires it, so a header written here passes the check on read.
		/// </summary>
		public ushort GetFormatCode()
		{
			return 1;
		}

		
		public BitmapBitCount GetFormat()
		{
			return format;
		}

		
		public void SetFormat(BitmapBitCount value)
		{
			format = value;
		}

		
		public ip GetIdentifier()
		{
			return this.identifier;
		}

		
		public void SetIdentifier(ip value)
		{
			this.identifier = value;
		}

		
		public uint GetStride()
		{
			return this.stride;
		}

		
		public void SetStride(uint value)
		{
			this.stride = value;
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

		
		public uint GetChecksum()
		{
			return this.checksum;
		}

		
		public void SetChecksum(uint value)
		{
			this.checksum = value;
		}

		
		public uint GetReserved()
		{
			return this.reserved;
		}

		
		public void SetReserved(uint value)
		{
			this.reserved = value;
		}

		
		public override void Read(BinaryReader rdr)
		{
			this.ReadFields(rdr, true);
		}

		
		/// <summary>
		/// With readType false the version bytes are not read and the current value is kept, 40
		/// unless set. The stream must then already be past those 4 bytes, or every later field
		/// shifts.
		/// </summary>
		public void ReadFields(BinaryReader rdr, bool readType)
		{
		if (readType)
		{
		this.SetVersion(rdr.ReadUInt32());
		}
		this.SetDepth(rdr.ReadInt32());
		this.SetRank(rdr.ReadInt32());
		// A code other than 1 throws RenderException before format and the rest are read, and by
		// then depth and rank have already been overwritten with the new values.
		if (rdr.ReadUInt16() != this.GetFormatCode())
		{
		throw new RenderException(EmbeddedStrings.GetString(-1351788250));
		}
		this.SetFormat((BitmapBitCount)rdr.ReadUInt16());
		// The raw 32-bit value is cast straight to ip with no range check.
		this.SetIdentifier((ip)rdr.ReadUInt32());
		this.SetStride(rdr.ReadUInt32());
		this.SetLeft(rdr.ReadInt32());
		this.SetTop(rdr.ReadInt32());
		this.SetChecksum(rdr.ReadUInt32());
		this.SetReserved(rdr.ReadUInt32());
		}

		
		/// <summary>
		/// Order and widths must match ReadFields exactly. Format is narrowed back to 16 bits and
		/// identifier to an unsigned 32-bit value by casts.
		/// </summary>
		public override void Write(BinaryWriter wtr)
		{
		wtr.Write(this.GetVersion());
		wtr.Write(this.GetDepth());
		wtr.Write(this.GetRank());
		wtr.Write(this.GetFormatCode());
		wtr.Write((ushort)this.GetFormat());
		wtr.Write((uint)this.GetIdentifier());
		wtr.Write(this.GetStride());
		wtr.Write(this.GetLeft());
		wtr.Write(this.GetTop());
		wtr.Write(this.GetChecksum());
		wtr.Write(this.GetReserved());
		}

		
		/// <summary>
		/// Base text comes first, then one line per field in write order, each an embedded label
		/// joined to the value's ToString.
		/// </summary>
		public override void AppendDescription(StringBuilder writer)
		{
		base.AppendDescription(writer);
		writer.AppendLine(EmbeddedStrings.GetString(-1351788276) + this.GetVersion().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351786898) + this.GetDepth().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351786911) + this.GetRank().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351786819) + this.GetFormatCode().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351788232) + this.GetFormat().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351788184) + this.GetIdentifier().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351788139) + this.GetStride().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351788160) + this.GetLeft().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351788117) + this.GetTop().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351788078) + this.GetChecksum().ToString());
		writer.AppendLine(EmbeddedStrings.GetString(-1351788095) + this.GetReserved().ToString());
		}
}
