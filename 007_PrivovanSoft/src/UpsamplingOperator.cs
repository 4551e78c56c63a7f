/*
 * Expands components that a source transform holds at reduced resolution back to full block size
 * by repeating each source sample, with a factor of 1 or 2 on each axis. A requested block is
 * mapped to the smaller source region, fetched from the source, and copied row by row into the
 * block's int or float array. Size and offset queries multiply the source's answers by the
 * component's factor, and the factors themselves are reported as 1.
 */
using System;
using System.Text;

internal sealed class UpsamplingOperator : ComponentDecoder
{
	private int minScaleX;

	private int minScaleY;

	private int maxScaleX;

	private int maxScaleY;

	internal int StartOffset;

	internal int StepSize;

	/// <summary>
	/// Only the largest horizontal (Measure) and vertical (Scale) factor across all components is
	/// checked. Each must be 1 or 2, or construction throws ContentException.
	/// </summary>
	protected internal UpsamplingOperator(ICellTransform transform, ExtraChunkReader reader)
		: base(transform, reader)
	{
		int minX = ((ICodec2)transform).Measure(0);
		int minY = ((ICodec2)transform).Scale(0);
		int maxX = minX;
		int maxY = minY;
		for (int i = 1; i < componentCount; i++)
		{
			minX = Math.Min(minX, ((ICodec2)transform).Measure(i));
			minY = Math.Min(minY, ((ICodec2)transform).Scale(i));
			maxX = Math.Max(maxX, ((ICodec2)transform).Measure(i));
			maxY = Math.Max(maxY, ((ICodec2)transform).Scale(i));
		}
		if ((maxX != 1 && maxX != 2) || (maxY != 1 && maxY != 2))
		{
			throw new ContentException("xScale or yScale outside of [1,2], value out of range");
		}
		minScaleX = minX;
		minScaleY = minY;
		maxScaleX = maxX;
		maxScaleY = maxY;
	}

	public static ICellTransform Create(ICellTransform transform, ExtraChunkReader reader)
	{
		return new UpsamplingOperator(transform, reader);
	}

	public override SampleFormat Transform(SampleFormat block, int component)
	{
		// A component with factor 1 on both axes needs no expansion, so the source fills the
		// caller's block directly.
		if (((ICodec2)source).Measure(component) == 1 && ((ICodec2)source).Scale(component) == 1)
		{
			return source.Transform(block, component);
		}
		int scaleX = ((ICodec2)source).Measure(component);
		int scaleY = ((ICodec2)source).Scale(component);
		if ((scaleX != 2 && scaleX != 1) || (scaleY != 2 && scaleY != 1))
		{
			throw new ArgumentException("xScale or yScale outside of [1,2], value out of range");
		}
		int rowEnd = -1;
		int srcStart = -1;
		// In this code, Stride is the first row, Offset the row count, Channels the first column
		// and Length the column count. With scaleX 2, first column 3 and Length 4, columns 3..6
		// map to source columns 1..3, so srcWidth is 3.
		int firstRow = block.Stride;
		int firstColumn;
		int lastRow = firstRow + block.Offset - 1;
		firstColumn = block.Channels;
		int lastColumn = firstColumn + block.Length - 1;
		int srcFirstRow = firstRow / scaleY;
		int srcLastRow = lastRow / scaleY;
		int srcFirstColumn = firstColumn / scaleX;
		int srcWidth = lastColumn / scaleX - srcFirstColumn + 1;
		int srcHeight = srcLastRow - srcFirstRow + 1;
		switch (block.GetDataType())
		{
		case 3:
		{
			ChannelState intBlock = new ChannelState(srcFirstColumn, srcFirstRow, srcWidth, srcHeight);
			intBlock = (ChannelState)source.Transform(intBlock, component);
			lowIndices[component] = intBlock.Values;
			// The block's existing array is reused only if its length is exactly Length times
			// Offset. Otherwise a new array is created and stored back through WriteValue.
			int[] intData = (int[])block.GetData();
			if (intData == null || intData.Length != block.Length * block.Offset)
			{
				intData = new int[block.Offset * block.Length];
				block.WriteValue(intData);
			}
			for (int row = firstRow; row <= lastRow; row++)
			{
				int srcRow = row / scaleY;
				// Each destination row reads source row row / scaleY, so with scaleY 2 two
				// consecutive rows share one source row. Padding and Depth give each buffer's
				// start index and row pitch.
				srcStart = intBlock.Padding + (srcRow - srcFirstRow) * intBlock.Depth;
				int destStart = block.Padding + (row - firstRow) * block.Depth;
				rowEnd = destStart + block.Length;
				int src = srcStart;
				int dest = destStart;
				if (scaleX == 1)
				{
					Array.Copy(lowIndices[component], src, intData, dest, block.Length);
					continue;
				}
				// With scaleX 2, an odd first column is the second copy of its source sample, so
				// it is written alone. An even last column is the first copy of the next sample,
				// so the pair loop stops one short and that column is written after the loop. For
				// columns 3..6 the row gets sources 1, 2, 2, 3.
				if ((firstColumn & 1) == 1)
				{
					intData[dest++] = lowIndices[component][src++];
				}
				if ((lastColumn & 1) == 0)
				{
					rowEnd--;
				}
				while (dest < rowEnd)
				{
					intData[dest++] = lowIndices[component][src];
					intData[dest++] = lowIndices[component][src++];
				}
				if ((lastColumn & 1) == 0)
				{
					intData[dest++] = lowIndices[component][src];
				}
			}
			block.IsSigned = intBlock.IsSigned;
			break;
		}
		case 4:
		{
			// The float path mirrors the integer one, using FloatMatrix and lowCoefficients.
			FloatMatrix floatBlock = new FloatMatrix(srcFirstColumn, srcFirstRow, srcWidth, srcHeight);
			floatBlock = (FloatMatrix)source.Transform(floatBlock, component);
			lowCoefficients[component] = floatBlock.Values;
			float[] floatData = (float[])block.GetData();
			if (floatData == null || floatData.Length != block.Length * block.Offset)
			{
				floatData = new float[block.Offset * block.Length];
				block.WriteValue(floatData);
			}
			for (int row = firstRow; row <= lastRow; row++)
			{
				int srcRow = row / scaleY;
				srcStart = floatBlock.Padding + (srcRow - srcFirstRow) * floatBlock.Depth;
				int destStart = block.Padding + (row - firstRow) * block.Depth;
				rowEnd = destStart + block.Length;
				int src = srcStart;
				int dest = destStart;
				if (scaleX == 1)
				{
					Array.Copy(lowCoefficients[component], src, floatData, dest, block.Length);
					continue;
				}
				if ((firstColumn & 1) == 1)
				{
					floatData[dest++] = lowCoefficients[component][src++];
				}
				if ((lastColumn & 1) == 0)
				{
					rowEnd--;
				}
				while (dest < rowEnd)
				{
					floatData[dest++] = lowCoefficients[component][src];
					floatData[dest++] = lowCoefficients[component][src++];
				}
				if ((lastColumn & 1) == 0)
				{
					floatData[dest++] = lowCoefficients[component][src];
				}
			}
			block.IsSigned = floatBlock.IsSigned;
			break;
		}
		case 0:
		default:
			throw new ArgumentException("src.fmt not in {INT32, FLOAT}, something horrible has happened!");
		}
		return block;
	}

	public override string ToString()
	{
		// Lists the component count and, for each component, its horizontal and vertical factor as
		// read from inner.
		StringBuilder stringBuilder = new StringBuilder("ScaleFilter: " + componentCount);
		StringBuilder stringBuilder2 = new StringBuilder("scales");
		for (int i = 0; i < componentCount; i++)
		{
			stringBuilder2.Append(ComponentDecoder.NewLine);
			stringBuilder2.Append("b");
			stringBuilder2.Append(i);
			stringBuilder2.Append("-> [");
			stringBuilder2.Append(inner.Measure(i));
			stringBuilder2.Append(",");
			stringBuilder2.Append(inner.Scale(i));
		}
		stringBuilder.Append(ExtraChunkReader.Indent("scales", stringBuilder2));
		return stringBuilder.Append(']').ToString();
	}

	public override SampleFormat InverseTransform(SampleFormat block, int component)
	{
		return Transform(block, component);
	}

	/// <summary>
	/// Source sizes and offsets are in reduced units, so they are multiplied by a factor. For
	/// example, 100 with vertical factor 2 becomes 200. Rotate and Blend use the vertical factor;
	/// Shift and Assign use the horizontal one.
	/// </summary>
	public override int Rotate(int component)
	{
		return ((ICodec2)source).Rotate(component) * ((ICodec2)source).Scale(component);
	}

	public override int Shift(int component)
	{
		return ((ICodec2)source).Shift(component) * ((ICodec2)source).Measure(component);
	}

	/// <summary>
	/// Blocks returned here are already expanded, so both factors read as 1 to any transform above
	/// this one.
	/// </summary>
	public override int Measure(int component)
	{
		return 1;
	}

	public override int Scale(int component)
	{
		return 1;
	}

	public override int Blend(int tile, int component)
	{
		return ((ICodec2)source).Blend(tile, component) * ((ICodec2)source).Scale(component);
	}

	public override int Assign(int tile, int component)
	{
		return ((ICodec2)source).Assign(tile, component) * ((ICodec2)source).Measure(component);
	}
}
