/*
 * Represents a WMF pattern-brush record that holds embedded brush data and raw pattern bytes, and
 * it extends the base text description with both.
 */
using System.Text;

namespace PrivovanSoft.Document
{
	[RecordAttribute2(y = MetaRecordType.META_CREATEPATTERNBRUSH, b = true)]
	internal sealed class PatternBrushRecord : RecordBase
	{
		public EmbeddedData GetBrush()
		{
			return this.brush;
		}

		public void SetBrush(EmbeddedData value)
		{
			this.brush = value;
		}

		public byte[] GetPatternBytes()
		{
			return this.patternBytes;
		}

		public void SetPatternBytes(byte[] value)
		{
			this.patternBytes = value;
		}

		protected override void AppendDescription(StringBuilder builder)
		{
			// The base text comes first, then the brush writes its own lines, and then a labelled
			// line shows the pattern bytes formatted by lX.Z. Both values must be set before this
			// runs.
			base.AppendDescription(builder);
			this.GetBrush().ebFgZ(builder);
			builder.AppendLine(StringTable.Z(-1807012207) + lX.Z(this.GetPatternBytes()));
		}

		private EmbeddedData brush;

		private byte[] patternBytes;
	}
}
