/*
 * Plain holder of image fields on top of DataBlockInfo. ToString renders the base Major, Minor and
 * Revision and each field as label=value pairs on one line.
 */
using System;

internal sealed class ImageInfo : DataBlockInfo
{
	public int Columns;
	public int Rows;
	public int Depth;
	public int Stride;
	public int Channels;
	public bool IsCompressed;
	public int BitDepth;
	public int Offset;
	public int Flags;
	public int[] Values;
	public ImageInfo()
	{
	}
	public override string ToString()
	{
		string text = "  <Image WidthInPixels=" + base.Major.ToString() + " HeightInPixels=" + base.Minor.ToString() + " X=" + base.Revision.ToString() + " Y=" + this.Channels.ToString() + " DocOrder=" + this.Flags.ToString() + " DocPageIndex=" + this.BitDepth.ToString() + " ThisIsSeal=" + this.IsCompressed.ToString() + " RawCompressionType=" + this.Columns.ToString() + " RawDataSize=" + this.Rows.ToString() + " RawDataOffset=" + this.Depth.ToString() + " RawBitsPerPixel=" + this.Stride.ToString() + " RawHeaderSize=" + this.Offset.ToString();
		// The palette part appears only when Values is non-null; an empty array yields
		// RawPalette={ }.
		bool hasValues = this.Values != null;
		if (hasValues)
		{
			text += " RawPalette={";
			for (int i = 0; i < this.Values.Length; i++)
			{
				text = text + " " + this.Values[i].ToString();
			}
			text += " }";
		}
		return text;
	}
}
