/*
 * Turns one tile-and-component block of coefficients into sign-magnitude integers, shifted so that
 * Rank bits of magnitude end just below the sign bit. TransformPointInverse, which TransformPoint
 * forwards to, gets either an integer block or a float block from inner and copies the float
 * block's shape into the target. It then takes one of three paths chosen through mineField: a
 * plain left shift, or a multiplication by a scale built from a patternGrid step size.
 * OnCellCreated assigns leaf weights by the same three-way choice, and MapIndex reports the
 * largest Rank over a cell tree.
 */
using System;

internal sealed class FloorDecoder : MappedTableBase
{
	/// <summary>
	/// EncodeFloat results keep an 11-bit fraction in the low bits and a 5-bit exponent above it.
	/// </summary>
	public static readonly int MantissaMask = 2047;
	public static readonly int ExponentMask = 31;
	private static double Ln2 = Math.Log(2);

	private MineField mineField;
	private PatternGrid patternGrid;
	private PuzzleBoard puzzleBoard;
	/// <summary>
	/// Float block kept between calls to TransformPointInverse and replaced by whatever inner
	/// returns; the constructor leaves it null.
	/// </summary>
	private FloatArrayItem floatItem;

	public FloorDecoder(CellTable table, ComponentSet components) : base(table)
	{
		this.mineField = components.u;
		this.patternGrid = components.C;
		this.puzzleBoard = components.y;
	}

	public MineField GetLookupTable2()
	{
		return this.mineField;
	}

	public override int GetBookIndex(int tile, int component)
	{
		return (int) ((CellGrid) this.puzzleBoard).CellType(tile, component);
	}

	public override bool IsInRange(int tile, int component)
	{
		return this.mineField.IsMine(tile, component);
	}

	public override bool IsFlagged(int tile, int component)
	{
		return this.mineField.IsFlagged(tile, component);
	}

	public override StatisticsBase TransformPoint(int index, StatisticsBase target)
	{
		return this.TransformPointInverse(index, target);
	}

	public override StatisticsBase TransformPointInverse(int index, StatisticsBase target)
	{
		FloatArrayItem source;
		int position;
		int value;
		int[] data;
		CellValue cell;
		int width;
		int height;
		int sourceIndex;
		float scale;
		float step;
		int shift;
		float stepSize;
		int rowStart;
		int level;
		float[] floats = null;
		level = (int) ((CellGrid) this.puzzleBoard).CellType(this.cachedValue, index);
		bool isInteger = this.inner.d6FgZ(this.cachedValue, index) == 3;
		// A null target gets a new IntArrayTag, so callers may pass null and use the return value.
		if (target == null)
		{
			target = new IntArrayTag();
		}
		source = this.floatItem;
		if (isInteger)
		{
			target = this.inner.d6FgZ(index, target);
			if (target == null)
			{
				return null;
			}
			data = (int[]) target.p6FgZ();
		}
		else
		{
			source = (FloatArrayItem) this.inner.d6Fgu(index, source);
			if (source == null)
			{
				this.floatItem.ApplyValue(null);
				return null;
			}
			this.floatItem = source;
			floats = (float[]) ((StatisticsBase) source).p6FgZ();
			data = (int[]) target.p6FgZ();
			// The int buffer is replaced only when it is missing or shorter than Level × Priority.
			// For example, a 32 × 16 block needs 512 ints, so an existing 600-entry buffer is
			// kept.
			if (data == null || data.Length < source.Level * source.Priority)
			{
				data = new int[source.Level * source.Priority];
				target.ApplyValue(data);
			}
			target.Length = source.Length;
			target.Extent = source.Extent;
			target.Parent = source.Parent;
			target.Index = source.Index;
			target.Offset = source.Offset;
			target.Level = source.Level;
			target.Priority = source.Priority;
			target.Scale = source.Scale;
			// Count 0 and Capacity Level describe the int buffer as packed rows starting at index
			// 0. The float source keeps its own Count start and Capacity row pitch, which the copy
			// below uses.
			target.Count = 0;
			target.Capacity = target.Level;
		}
		width = target.Level;
		height = target.Priority;
		cell = target.Parent;
		if (this.IsInRange(this.cachedValue, index))
		{
			// Shifting by 31 − Rank moves a Rank-bit magnitude up so it ends at bit 30. For
			// example, level 9, NvFgU 2 and NodeLevel 1 give Rank 11 and shift 20, making Minimum
			// 1 << 20.
			target.Rank = level - 1 + ((ICodec2) this.inner).NvFgU(index) + ((QuadTreeNode2) cell).NodeLevel;
			shift = 31 - target.Rank;
			target.Minimum = 1 << shift;
			for (position = width * height - 1; position >= 0; position--)
			{
				value = data[position] << shift;
				// Converts two's complement to sign-magnitude: a negative value becomes the sign
				// bit OR its absolute value, so −3 becomes 0x80000003.
				data[position] = (value < 0 ? Int32.MinValue | -value : value);
			}
		}
		else
		{
			stepSize = (float) ((CellGrid) this.patternGrid).CellType(this.cachedValue, index);
			if (this.IsFlagged(this.cachedValue, index))
			{
				// Flagged cells add the tree Depth and subtract floor(log2 stepSize). For example,
				// level 9, Depth 2 and stepSize 3 give 8 + 2 − 1 = 9, with step 0.75.
				target.Rank = level - 1 + ((QuadTreeNode2) cell).Depth - (int) Math.Floor(Math.Log(stepSize) / Ln2);
				step = stepSize / (1 << ((QuadTreeNode2) cell).Depth);
			}
			else
			{
				// Otherwise stepSize is first divided by t × 2^NodeLevel. For example, stepSize 3,
				// t 1 and NodeLevel 1 give log2 1.5, whose floor is 0, so Rank = level − 1.
				target.Rank = level - 1 - (int) Math.Floor(Math.Log(stepSize / (cell.t * (1 << ((QuadTreeNode2) cell).NodeLevel))) / Ln2);
				step = stepSize / (cell.t * (1 << ((QuadTreeNode2) cell).NodeLevel));
			}
			shift = 31 - target.Rank;
			step = DecodeFloat(EncodeFloat(step));
			// C# binds + and − tighter than <<, so this is 1 / (2^(NvFgU + NodeLevel) × step),
			// multiplied on the next line by 2^(shift − d6FgZ(index)).
			scale = 1f / ((1L << ((ICodec2) this.inner).NvFgU(index) + ((QuadTreeNode2) cell).NodeLevel) * step);
			scale *= 1 << shift - this.inner.d6FgZ(index);
			target.Minimum = scale;
			target.Maximum = (1L << ((ICodec2) this.inner).NvFgU(index) + ((QuadTreeNode2) cell).NodeLevel) * step;
			if (isInteger)
			{
				for (position = width * height - 1; position >= 0; position--)
				{
					value = (int) (data[position] * scale);
					data[position] = (value < 0 ? Int32.MinValue | -value : value);
				}
			}
			else
			{
				position = width * height - 1;
				// Copies backwards from the last element of the last row and skips Capacity −
				// width padding after each row. For example, width 4, height 2, Capacity 6 and
				// Count 0 start at 9, copy 9 down to 6, then jump to 3.
				sourceIndex = source.Count + (height - 1) * source.Capacity + width - 1;
				rowStart = width * (height - 1);
				while (position >= 0)
				{
					while (position >= rowStart)
					{
						value = (int) (floats[sourceIndex] * scale);
						data[position] = (value < 0 ? Int32.MinValue | -value : value);
						sourceIndex--;
						position--;
					}
					sourceIndex -= source.Capacity - width;
					rowStart -= width;
				}
			}
		}
		return target;
	}

	protected internal override void OnCellCreated(CellValue cell, int index)
	{
		// A positive M marks a cell as already weighted, and inner nodes get 1, so a repeated call
		// on the same tree returns at once.
		if (cell.M > 0)
		{
			return;
		}
		if (!((QuadTreeNode2) cell).HasChildren)
		{
			if (this.IsInRange(this.cachedValue, index))
			{
				// Computes 2^(−2·NvFgU) × t²; e.g. NvFgU 1 and t 2 give 0.25 × 4 = 1.
				cell.M = (float) Math.Pow(2, -(((ICodec2) this.inner).NvFgU(index) << 1)) * cell.t * cell.t;
				return;
			}
			float stepSize = (float) ((CellGrid) this.patternGrid).CellType(this.cachedValue, index);
			if (this.IsFlagged(this.cachedValue, index))
			{
				// The << applies to NodeLevel − Depth as a whole, giving 2^(2·(NodeLevel −
				// Depth)).
				cell.M = stepSize * stepSize * (float) Math.Pow(2, ((QuadTreeNode2) cell).NodeLevel - ((QuadTreeNode2) cell).Depth << 1) * cell.t * cell.t;
				return;
			}
			cell.M = stepSize * stepSize;
			return;
		}
		this.OnCellCreated((CellValue) ((QuadTreeNode2) cell).oMFgu(), index);
		this.OnCellCreated((CellValue) cell.GetFirstChild(), index);
		this.OnCellCreated((CellValue) cell.GetSecondChild(), index);
		this.OnCellCreated((CellValue) cell.GetThirdChild(), index);
		cell.M = 1;
	}

	/// <summary>
	/// Packs value as an exponent e = ceil(−log2 value) and a rounded 11-bit fraction of value ×
	/// 2^e − 1, with both factors negated so the product is positive. For example, 0.75 gives e 1,
	/// fraction 1024 and code 3072. An exponent above 31 returns 31 with a zero fraction.
	/// </summary>
	public static int EncodeFloat(float value)
	{
		int exponent = (int) Math.Ceiling(-Math.Log(value) / Ln2);
		if (exponent > ExponentMask)
		{
			return (ExponentMask << 11);
		}
		return (exponent << 11) | (int) ((-value * (-1 << exponent) - 1f) * 2048f + 0.5f);
	}

	/// <summary>
	/// Computes (1 + fraction/2048) / 2^exponent, again with both signs flipped; 3072 decodes back
	/// to 0.75.
	/// </summary>
	private static float DecodeFloat(int value)
	{
		return (-1f - (value & MantissaMask) / 2048f) / (-1 << (value >> 11 & ExponentMask));
	}

	/// <summary>
	/// Returns the largest Rank any leaf under this tile's cell would get, choosing the formula the
	/// same way TransformPointInverse does.
	/// </summary>
	public override int MapIndex(int index)
	{
		QuadTreeNode2 node = this.GetCellAt(this.cachedValue, index);
		if (this.IsInRange(this.cachedValue, index))
		{
			return this.ComputeMaxReversible(node, index);
		}
		if (this.IsFlagged(this.cachedValue, index))
		{
			return this.ComputeMaxDerived(node, this.cachedValue, index);
		}
		return this.ComputeMaxExpounded(node, this.cachedValue, index);
	}

	/// <summary>
	/// A leaf returns the shift-path Rank, and an inner node returns the maximum over its four
	/// children.
	/// </summary>
	private int ComputeMaxReversible(QuadTreeNode2 node, int index)
	{
		int candidate;
		int result = 0;
		int level = (int) ((CellGrid) this.puzzleBoard).CellType(this.cachedValue, index);
		if (!node.HasChildren)
		{
			return level - 1 + ((ICodec2) this.inner).NvFgU(index) + node.NodeLevel;
		}
		result = this.ComputeMaxReversible(node.oMFgu(), index);
		candidate = this.ComputeMaxReversible(node.GetSecondChild(), index);
		if (candidate > result)
		{
			result = candidate;
		}
		candidate = this.ComputeMaxReversible(node.GetFirstChild(), index);
		if (candidate > result)
		{
			result = candidate;
		}
		candidate = this.ComputeMaxReversible(node.GetThirdChild(), index);
		if (candidate > result)
		{
			result = candidate;
		}
		return result;
	}

	private int ComputeMaxDerived(QuadTreeNode2 node, int tile, int component)
	{
		int candidate;
		int result = 0;
		int level = (int) ((CellGrid) this.puzzleBoard).CellType(tile, component);
		if (!node.HasChildren)
		{
			float stepSize = (float) ((CellGrid) this.patternGrid).CellType(tile, component);
			return level - 1 + node.Depth - (int) Math.Floor(Math.Log(stepSize) / Ln2);
		}
		result = this.ComputeMaxDerived(node.oMFgu(), tile, component);
		candidate = this.ComputeMaxDerived(node.GetSecondChild(), tile, component);
		if (candidate > result)
		{
			result = candidate;
		}
		candidate = this.ComputeMaxDerived(node.GetFirstChild(), tile, component);
		if (candidate > result)
		{
			result = candidate;
		}
		candidate = this.ComputeMaxDerived(node.GetThirdChild(), tile, component);
		if (candidate > result)
		{
			result = candidate;
		}
		return result;
	}

	private int ComputeMaxExpounded(QuadTreeNode2 node, int tile, int component)
	{
		int candidate;
		int result = 0;
		int level = (int) ((CellGrid) this.puzzleBoard).CellType(tile, component);
		if (!node.HasChildren)
		{
			float stepSize = (float) ((CellGrid) this.patternGrid).CellType(tile, component);
			return level - 1 - (int) Math.Floor(Math.Log(stepSize / (((CellValue) node).t * (1 << node.NodeLevel))) / Ln2);
		}
		result = this.ComputeMaxExpounded(node.oMFgu(), tile, component);
		candidate = this.ComputeMaxExpounded(node.GetSecondChild(), tile, component);
		if (candidate > result)
		{
			result = candidate;
		}
		candidate = this.ComputeMaxExpounded(node.GetFirstChild(), tile, component);
		if (candidate > result)
		{
			result = candidate;
		}
		candidate = this.ComputeMaxExpounded(node.GetThirdChild(), tile, component);
		if (candidate > result)
		{
			result = candidate;
		}
		return result;
	}
}
