/*
 * Float sample buffer with a 4-byte element size. Its array holds Length * Offset values, laid out
 * as Offset blocks that are each Depth values long. WriteValue exposes the same array as an
 * object, and assigning it requires a float[].
 */
using System;

internal sealed class FloatMatrix : SampleFormat
{
	public FloatMatrix()
	{
	}

	public FloatMatrix(int channels, int stride, int length, int offset)
	{
		this.Channels = channels;
		this.Stride = stride;
		this.Length = length;
		this.Offset = offset;
		this.Padding = 0;
		this.Depth = length;
		// Example: length 256 and offset 2 allocate 512 floats; Depth equals length, so block i
		// starts at index i * 256.
		this.data = new float[length * offset];
	}

	public FloatMatrix(FloatMatrix other)
	{
		this.Channels = other.Channels;
		this.Stride = other.Stride;
		this.Length = other.Length;
		this.Offset = other.Offset;
		this.Padding = 0;
		this.Depth = this.Length;
		this.data = new float[this.Length * this.Offset];
		for (int i = 0; i < this.Offset; i++)
		{
			// Reads each source block at other.Depth strides but copies only Length values per
			// block into a freshly allocated array.
			Array.Copy(other.data, i * other.Depth, this.data, i * this.Depth, this.Length);
		}
	}

	public override int ElementSize
	{
		get
		{
			return 4;
		}
	}

	public override object WriteValue
	{
		get
		{
			return this.data;
		}
		set
		{
			this.data = (float[])value;
		}
	}

	public float[] Values
	{
		get
		{
			return this.data;
		}
		set
		{
			this.data = value;
		}
	}

	public override string ToString()
	{
		string str = base.ToString();
		if (this.data != null)
		{
			str = str + EmbeddedStrings.GetString(-1351889272) + this.data.Length.ToString() + EmbeddedStrings.GetString(-1351889219);
		}
		return str;
	}

	private float[] data;
}
