/*
 * Holds a fixed-size binary record of twelve 16-bit values, which ReadFields reads in order and
 * each value exposes through a getter and setter pair. The 24 in the attribute equals twelve
 * values of 2 bytes each.
 */
using System;
using System.IO;
using PrivovanSoft.Document;

namespace PrivovanSoft.Document
{
	[FieldSizeAttribute(C = 24)]
	internal sealed class StyleRecord : BinaryRecordBase
	{
		public StyleRecord()
		{
		}

		public ushort Style()
		{
			return this.style;
		}

		public void Style(ushort value)
		{
			this.style = value;
		}

		public OW Mode()
		{
			return this.mode;
		}

		public void Mode(OW value)
		{
			this.mode = value;
		}

		public YW Alignment()
		{
			return this.alignment;
		}

		public void Alignment(YW value)
		{
			this.alignment = value;
		}

		public uint Width()
		{
			return this.width;
		}

		public void Width(uint value)
		{
			this.width = value;
		}

		public uint Height()
		{
			return this.height;
		}

		public void Height(uint value)
		{
			this.height = value;
		}

		public uint X()
		{
			return this.x;
		}

		public void X(uint value)
		{
			this.x = value;
		}

		public uint Y()
		{
			return this.y;
		}

		public void Y(uint value)
		{
			this.y = value;
		}

		public uint Left()
		{
			return this.left;
		}

		public void Left(uint value)
		{
			this.left = value;
		}

		public uint Top()
		{
			return this.top;
		}

		public void Top(uint value)
		{
			this.top = value;
		}

		public uint Right()
		{
			return this.right;
		}

		public void Right(uint value)
		{
			this.right = value;
		}

		public uint Bottom()
		{
			return this.bottom;
		}

		public void Bottom(uint value)
		{
			this.bottom = value;
		}

		public uint Count()
		{
			return this.count;
		}

		public void Count(uint value)
		{
			this.count = value;
		}

		/// <summary>
		/// The read order fixes the byte layout: style, mode, alignment, width, height, x, y, left,
		/// top, right, bottom, count. Moving one read shifts every later value.
		/// </summary>
		public override void ReadFields(BinaryReader reader)
		{
			this.Style(reader.ReadUInt16());
			// Mode and alignment are cast from the raw number, so a value is kept even when OW or
			// YW defines no member for it.
			this.Mode((OW)reader.ReadUInt16());
			this.Alignment((YW)reader.ReadUInt16());
			// The last nine values are read as 16-bit and widened to uint, so after a read they
			// lie in 0..65535, although the setters accept larger values.
			this.Width((uint)reader.ReadUInt16());
			this.Height((uint)reader.ReadUInt16());
			this.X((uint)reader.ReadUInt16());
			this.Y((uint)reader.ReadUInt16());
			this.Left((uint)reader.ReadUInt16());
			this.Top((uint)reader.ReadUInt16());
			this.Right((uint)reader.ReadUInt16());
			this.Bottom((uint)reader.ReadUInt16());
			this.Count((uint)reader.ReadUInt16());
		}

		private ushort style;

		private OW mode;

		private YW alignment;

		private uint width;

		private uint height;

		private uint x;

		private uint y;

		private uint left;

		private uint top;

		private uint right;

		private uint bottom;

		private uint count;
	}
}
