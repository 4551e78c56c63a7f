/*
 * Reads and writes a pattern-brush metafile record made of a brush style, a hatch value and a
 * bitmap, each held behind a getter and setter pair.
 */
using System.IO;
using System.Text;

namespace PrivovanSoft.Document
{
	[RecordAttribute2(y = MetaRecordType.META_DIBCREATEPATTERNBRUSH, b = true)]
	internal sealed class DibPatternBrushRecord : RecordBase
	{
		public DibPatternBrushRecord()
		{
		}

		public si BrushStyle()
		{
			return this.brushStyle;
		}

		public void BrushStyle(si value)
		{
			this.brushStyle = value;
		}

		public Fi Hatch()
		{
			return this.hatch;
		}

		public void Hatch(Fi value)
		{
			this.hatch = value;
		}

		public BitmapSource Dib()
		{
			return this.dib;
		}

		public void Dib(BitmapSource value)
		{
			this.dib = value;
		}

		/// <summary>
		/// Fields are read in the same order that WriteFields writes them: two 16-bit values, then
		/// the bitmap.
		/// </summary>
		public override void ReadFields(BinaryReader reader)
		{
			this.BrushStyle((si)reader.ReadUInt16());
			this.Hatch((Fi)reader.ReadUInt16());
			this.Dib(ReaderHelper.Z<BitmapSource>(reader));
		}

		public override void WriteFields(BinaryWriter writer)
		{
			// Before the base fields are written, u receives 10 plus the bitmap's GetVersion
			// value, for example 50 for a value of 40, so a null bitmap fails here.
			this.u((uint)(10 + ((Describable)this.Dib()).GetVersion()));
			base.WriteFields(writer);
			writer.Write((ushort)this.BrushStyle());
			writer.Write((ushort)this.Hatch());
			BinaryWriterExtensions.WriteTo<BitmapSource>(writer, this.Dib());
		}

		protected override void AppendDescription(StringBuilder builder)
		{
			base.AppendDescription(builder);
			builder.AppendLine(StringTable.Z(-1807012124) + this.BrushStyle().ToString());
			builder.AppendLine(StringTable.Z(-1807012138) + this.Hatch().ToString());
			builder.AppendLine(StringTable.Z(-1807012593) + ((Describable)this.Dib()).GetVersion().ToString());
		}

		private si brushStyle;

		private Fi hatch;

		private BitmapSource dib;
	}
}
