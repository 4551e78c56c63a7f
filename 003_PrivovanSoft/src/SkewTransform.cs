/*
 * Skew transform with two optional operands. It chooses its name and serialized form by which
 * operands are present, and turns angle operands into a 2D skew matrix.
 */
using System;

internal sealed class SkewTransform : INamedItem, IChildHost, INode
{
	private readonly INode first;
	private readonly INode second;

	public SkewTransform(INode first, INode second)
	{
		this.first = first;
		this.second = second;
	}

	public string GetName()
	{
		// Both null, or the same reference, give Skew; only a second operand gives SkewY, and only
		// a first gives SkewX.
		if (first != second)
		{
			if (first == null)
				return CommonStrings.SkewY;
			if (second == null)
				return CommonStrings.SkewX;
		}
		return CommonStrings.Skew;
	}

	public INode[] GetChildren()
	{
		return new INode[0];
	}

	public string Serialize()
	{
		string text = first?.Serialize() ?? string.Empty;
		// The same reference is serialized once; two different non-null operands are joined by a
		// fixed separator.
		if (first != second)
		{
			if (first == null)
				text = second.Serialize();
			else if (second != null)
				text = string.Concat(text, StringTable.Get(-1806760902), second.Serialize());
		}
		return Convert2.FormatCall(GetName(), text);
	}

	public INode GetFirst()
	{
		return first;
	}

	public INode GetSecond()
	{
		return second;
	}

	public Matrix2 ToMatrix(IRenderSettings settings)
	{
		// An operand that is not an Angle counts as zero, so its tangent is 0; a 45° angle gives
		// 1.
		Angle? angle = first as Angle?;
		double skewX = Math.Tan((angle ?? Angle.Zero).ToRadians());
		angle = second as Angle?;
		double skewY = Math.Tan((angle ?? Angle.Zero).ToRadians());
		return new Matrix2(1d, skewX, 0d, skewY, 1d, 0d, 0d, 0d, 1d, 0d, 0d, 0d, 0d, 0d, 0d);
	}
}
