using System;
using System.Runtime.InteropServices;

/// <summary>Generic immutable 32-bit unsigned integer value type made of four byte components.</summary>
[StructLayout(LayoutKind.Explicit, Pack = 1, CharSet = CharSet.Unicode)]
internal readonly struct PackedVector4 : IEquatable<PackedVector4>, IComparable<PackedVector4>
{
	/// <summary>Range: [0, 255]</summary>
	[FieldOffset(0)]
	private readonly byte w;

	/// <summary>Range: [0, 255]</summary>
	[FieldOffset(1)]
	private readonly byte z;

	/// <summary>Range: [0, 255]</summary>
	[FieldOffset(2)]
	private readonly byte y;

	/// <summary>Range: [0, 255]</summary>
	[FieldOffset(3)]
	private readonly byte x;

	/// <summary>
	/// W sits at the lowest address, so on a little-endian machine it is the least significant byte
	/// and X the most.
	/// </summary>
	[FieldOffset(0)]
	private readonly uint packed;

	/// <summary>Constructor.</summary>
	public PackedVector4(uint value)
	{
		// Every field must be assigned in a struct constructor; the byte writes come first so the
		// last write, packed, sets the value.
		w = 0;
		z = 0;
		y = 0;
		x = 0;
		packed = value;
	}

	/// <summary>Constructor.</summary>
	public PackedVector4(byte x, byte y, byte z, byte w)
	{
		// Packed is cleared first and then overwritten byte by byte, leaving the four components
		// as the value.
		packed = 0u;
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	/// <summary>All components zero.</summary>
	public static readonly PackedVector4 Zero = new PackedVector4(0u);

	/// <summary>Unit value along W.</summary>
	public static readonly PackedVector4 UnitW = new PackedVector4(0, 0, 0, 1);

	/// <summary>Unit value along Z.</summary>
	public static readonly PackedVector4 UnitZ = new PackedVector4(0, 0, 1, 0);

	/// <summary>Unit value along Y.</summary>
	public static readonly PackedVector4 UnitY = new PackedVector4(0, 1, 0, 0);

	/// <summary>Unit value along X.</summary>
	public static readonly PackedVector4 UnitX = new PackedVector4(1, 0, 0, 0);

	/// <summary>Returns the W component.</summary>
	/// <returns>The W component.</returns>
	public byte ComponentW()
	{
		return w;
	}

	/// <summary>Returns the Z component.</summary>
	/// <returns>The Z component.</returns>
	public byte ComponentZ()
	{
		return z;
	}

	/// <summary>Returns the Y component.</summary>
	/// <returns>The Y component.</returns>
	public byte ComponentY()
	{
		return y;
	}

	/// <summary>Returns the X component.</summary>
	/// <returns>The X component.</returns>
	public byte ComponentX()
	{
		return x;
	}

	/// <summary>Adds two <see cref="PackedVector4" /> structures together.</summary>
	/// <param name="left">Value <see cref="PackedVector4" />.</param>
	/// <param name="right">Value <see cref="PackedVector4" /> to add.</param>
	/// <returns>A new value that is the sum of the packed values.</returns>
	public static PackedVector4 operator +(PackedVector4 left, PackedVector4 right)
	{
		// Adds the full integers, so a component that passes 255 carries into the next one; 255 in
		// W plus UnitW gives W 0 and Z 1.
		return new PackedVector4(left.packed + right.packed);
	}

	/// <summary>Returns if two values are the same.</summary>
	/// <param name="left">Value <see cref="PackedVector4" />.</param>
	/// <param name="right">Value <see cref="PackedVector4" /> to compare.</param>
	/// <returns>true/false.</returns>
	public static bool operator ==(PackedVector4 left, PackedVector4 right)
	{
		return left.packed == right.packed;
	}

	/// <summary>Returns if one value is greater than another value.</summary>
	/// <param name="left">Value <see cref="PackedVector4" />.</param>
	/// <param name="right">Value <see cref="PackedVector4" /> to compare.</param>
	/// <returns>true/false.</returns>
	public static bool operator >(PackedVector4 left, PackedVector4 right)
	{
		// Order follows the packed integer, which makes X the most significant component on a
		// little-endian machine.
		return left.packed > right.packed;
	}

	/// <summary>Returns if one value is greater than or equal to another value.</summary>
	/// <param name="left">Value <see cref="PackedVector4" />.</param>
	/// <param name="right">Value <see cref="PackedVector4" /> to compare.</param>
	/// <returns>true/false.</returns>
	public static bool operator >=(PackedVector4 left, PackedVector4 right)
	{
		return left.packed >= right.packed;
	}

	/// <summary>Returns if one value is less than another value.</summary>
	/// <param name="left">Value <see cref="PackedVector4" />.</param>
	/// <param name="right">Value <see cref="PackedVector4" /> to compare.</param>
	/// <returns>true/false.</returns>
	public static bool operator <(PackedVector4 left, PackedVector4 right)
	{
		return left.packed < right.packed;
	}

	/// <summary>Returns if one value is less than or equal to another value.</summary>
	/// <param name="left">Value <see cref="PackedVector4" />.</param>
	/// <param name="right">Value <see cref="PackedVector4" /> to compare.</param>
	/// <returns>true/false.</returns>
	public static bool operator <=(PackedVector4 left, PackedVector4 right)
	{
		return left.packed <= right.packed;
	}

	/// <summary>Returns if two values are not the same.</summary>
	/// <param name="left">Value <see cref="PackedVector4" />.</param>
	/// <param name="right">Value <see cref="PackedVector4" /> to compare.</param>
	/// <returns>true/false.</returns>
	public static bool operator !=(PackedVector4 left, PackedVector4 right)
	{
		return left.packed != right.packed;
	}

	/// <inheritdoc />
	public bool Equals(PackedVector4 other)
	{
		return packed == other.packed;
	}

	/// <inheritdoc />
	public override bool Equals(object obj)
	{
		PackedVector4 other;
		if (obj is PackedVector4)
		{
			other = (PackedVector4)obj;
		}
		else
		{
			return false;
		}
		return Equals(other);
	}

	/// <inheritdoc />
	public override int GetHashCode()
	{
		// The packed bits themselves serve as the hash, which agrees with equality.
		return (int)packed;
	}

	/// <inheritdoc />
	public int CompareTo(PackedVector4 other)
	{
		if (this == other)
		{
			return 0;
		}
		if (this > other)
		{
			return 1;
		}
		return -1;
	}

	/// <summary>Returns a string representation of this <see cref="PackedVector4" />.</summary>
	/// <returns>A string representation of this <see cref="PackedVector4" />.</returns>
	public override string ToString()
	{
		return $"{EmbeddedStrings.GetString(-1352013637)}{x}{EmbeddedStrings.GetString(-1352013694)}{y}{EmbeddedStrings.GetString(-1352013694)}{z}{EmbeddedStrings.GetString(-1352013694)}{w}{EmbeddedStrings.GetString(-1352013645)}";
	}
}
