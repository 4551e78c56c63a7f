/*
 * Stores three integers and converts between doubles and 16.16 fixed-point ints; Save writes them
 * as 12 bytes in X, Y, Depth order.
 */
using System;
using System.IO;

internal sealed class FixedVector
{
	public static readonly int SerializedSize = 12;

	public int X;

	public int Y;

	public int Depth;

	public FixedVector(int x, int y, int depth)
	{
		this.X = x;
		this.Y = y;
		this.Depth = depth;
	}

	public static int ToFixed(double value)
	{
		// Rounds to nearest, so 1.5 gives 98304 and 0.00001 gives 1.
		return (int)Math.Floor(value * 65536.0 + 0.5);
	}

	public static double ToDouble(int value)
	{
		return value / 65536.0;
	}

	public void Save(FileStream stream)
	{
		new BinaryWriter(stream).Write(this.X);
		new BinaryWriter(stream).Write(this.Y);
		new BinaryWriter(stream).Write(this.Depth);
	}

	public override string ToString()
	{
		return StringTable.Z(401671435) + this.X.ToString() + StringTable.Z(401671646) + this.Y.ToString() + StringTable.Z(401671646) + this.Depth.ToString() + StringTable.Z(401671443);
	}
}
