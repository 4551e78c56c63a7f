/*
 * Turns one block of integer samples from the source into output values for a given index.
 * TransformRange reads per-index settings (quantized, derived, a scale matrix) from the setup
 * tables. Data type 3 rescales ints in place in the slot, and type 4 copies from a strided
 * LayerData into a contiguous float buffer. layerData and dataType are kept in fields, so the same
 * LayerData object is handed back to the source on the next call.
 */
using System;

internal sealed class DequantizedLayer : IndexMapView
{
	private ContextSource contextSource;

	private ScaleTable scaleTable;

	private OffsetTable offsetTable;

	private LayerData layerData;

	private int dataType;

	public DequantizedLayer(IndexSource source, int[] indexes, LayerSetup setup)
		: base(source, indexes, setup)
	{
		// The index array needs exactly one entry per entry the source reports, because
		// ActiveIndexes[index] is read later during scaling.
		if (indexes.Length != ((IIndexSourceBase)source).foFgC())
		{
			throw new ArgumentException(StringTable.Z(-1806871952));
		}
		scaleTable = setup.y;
		contextSource = setup.C;
		offsetTable = setup.U;
	}

	public override int GetIndex(int index)
	{
		return 0;
	}

	public override ItemSlot Transform(int index, int x, int y, QuadNode node, ItemSlot slot)
	{
		return TransformRange(index, x, y, node, slot);
	}

	public override ItemSlot TransformRange(int index, int x, int y, QuadNode node, ItemSlot slot)
	{
		bool quantized = contextSource.EMFgu(((MappedElement)this).Z, index);
		bool derived = contextSource.EMFgZ(((MappedElement)this).Z, index);
		ScaleMatrix scale = (ScaleMatrix)((BlockSource)scaleTable).ToFgZ(((MappedElement)this).Z, index);
		_ = (int)((BlockSource)offsetTable).ToFgZ(((MappedElement)this).Z, index);
		dataType = slot.VzFgZ();
		// Quantized output is only produced as integers, so a quantized index with any data type
		// other than 3 is rejected.
		if (quantized && dataType != 3)
		{
			throw new ArgumentException(StringTable.Z(-1806871978));
		}
		int[] intData = null;
		float[] floatData = null;
		int[] sourceData = null;
		switch (dataType)
		{
		case 3:
			slot = base.Source.qzFgZ(index, x, y, node, slot);
			intData = (int[])slot.VzFgZ();
			break;
		case 4:
		{
			layerData = (LayerData)(object)base.Source.qzFgu(index, x, y, node, layerData);
			sourceData = layerData.LzFgZ();
			if (slot == null)
			{
				slot = new LayerBuffer();
			}
			// The output slot takes its geometry from the source data, but with offset 0 and
			// stride equal to the width, so the float buffer is packed row by row.
			slot.dzm = layerData.dzm;
			slot.u = layerData.u;
			slot.C = layerData.C;
			slot.y = layerData.y;
			slot.U = 0;
			slot.b = slot.C;
			slot.D = layerData.D;
			floatData = (float[])slot.VzFgZ();
			// The float buffer is reused when it is large enough and replaced only when it is
			// missing or shorter than width × height.
			if (floatData == null || floatData.Length < slot.C * slot.y)
			{
				floatData = new float[slot.C * slot.y];
				slot.VzFgZ(floatData);
			}
			break;
		}
		}
		int level = node.level;
		int i;
		if (quantized)
		{
			// Samples use sign and magnitude form: the low 31 bits are the magnitude and the top
			// bit is the sign. For example, at level 29 the shift is 2, so magnitude 12 with the
			// sign bit set becomes -3.
			int shift = 31 - level;
			for (i = intData.Length - 1; i >= 0; i--)
			{
				int sample = intData[i];
				intData[i] = ((sample < 0) ? (-((sample & int.MaxValue) >> shift)) : (sample >> shift));
			}
		}
		else
		{
			float factor;
			if (derived)
			{
				int offset = ((IIndexProvider)base.Source).foFgZ(foFgy(), index).y;
				// Shift counts add up before the shift is applied, so the factor is the scale
				// entry times 2 to the power (ActiveIndexes[index] + b + offset − C).
				factor = scale.u[0][0] * (float)(1L << base.ActiveIndexes[index] + ((LayerParams)node).b + offset - node.C);
			}
			else
			{
				// Non-derived scaling takes its scale entry from the node's own row and column.
				// For example, scale 0.5, ActiveIndexes 2 and b 1 give 0.5 × 8 = 4, and at level
				// 30 the line below halves this to 2.
				factor = scale.u[node.y][((LayerParams)node).D] * (float)(1L << base.ActiveIndexes[index] + ((LayerParams)node).b);
			}
			int shift = 31 - level;
			factor /= (float)(1 << shift);
			switch (dataType)
			{
			case 3:
				for (i = intData.Length - 1; i >= 0; i--)
				{
					int sample = intData[i];
					intData[i] = (int)((float)((sample >= 0) ? sample : (-(sample & int.MaxValue))) * factor);
				}
				break;
			case 4:
			{
				int width = slot.C;
				int height = slot.y;
				i = width * height - 1;
				// The copy walks backwards from the last sample of the last row. With width 3,
				// height 2, source stride 5 and U 0, it starts at source 7 and fills outputs 5, 4,
				// 3 from sources 7, 6, 5.
				int sourceIndex = layerData.U + (height - 1) * layerData.b + width - 1;
				int rowStart = width * (height - 1);
				while (i >= 0)
				{
					while (i >= rowStart)
					{
						int sample = sourceData[sourceIndex];
						floatData[i] = (float)((sample >= 0) ? sample : (-(sample & int.MaxValue))) * factor;
						sourceIndex--;
						i--;
					}
					// This skips the stride padding between rows: in the example, the pointer goes
					// from 4 back to 2, so outputs 2, 1, 0 are filled from sources 2, 1, 0.
					sourceIndex -= layerData.b - width;
					rowStart -= width;
				}
				break;
			}
			}
		}
		return slot;
	}
}
